// Stand-in for the reader and the card in it: the virtual card is an XML document read at first
// use from the file that SECURESTORE_CARD names (else card.xml beside this library) and kept in
// memory for the process; nothing is written back.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace SecureStoreMgr
{
	internal static class Store
	{
		public const string ReaderName = "Virtual Reader 0";
		public const int SCARD_E_UNKNOWN_READER = unchecked((int)0x80100009);
		public const int SCARD_E_NO_SMARTCARD = unchecked((int)0x8010000C);
		public const int SCARD_E_INVALID_VALUE = unchecked((int)0x80100011);
		public const int SCARD_E_NO_ACCESS = unchecked((int)0x80100027);
		public const int SCARD_W_SECURITY_VIOLATION = unchecked((int)0x8010006A);
		public const int SCARD_W_WRONG_CHV = unchecked((int)0x8010006B);
		public const int SCARD_W_CHV_BLOCKED = unchecked((int)0x8010006C);

		private static string _path;
		private static XmlDocument _card;

		private static string CardFile
		{
			get
			{
				return Environment.GetEnvironmentVariable("SECURESTORE_CARD")
					?? Path.Combine(Path.GetDirectoryName(typeof(Store).Assembly.Location), "card.xml");
			}
		}

		/// <summary>The reader holds a card while the card file exists.</summary>
		public static bool CardPresent
		{
			get { return CardFile == _path || File.Exists(CardFile); }
		}

		public static XmlDocument Open(string reader)
		{
			if (reader != ReaderName)
				throw new COMException("The specified reader name is not recognized.", SCARD_E_UNKNOWN_READER);
			if (!CardPresent)
				throw new COMException("The operation requires a smart card, but no smart card is currently in the device.", SCARD_E_NO_SMARTCARD);
			if (CardFile != _path)
			{
				XmlDocument card = new XmlDocument();
				card.Load(CardFile);
				_card = card;
				_path = CardFile;
			}
			return _card;
		}
	}
}
