// Stand-in for the SecureStore middleware's COM library: the interfaces and enums as its
// type library declares them, made into COM objects that Mono's interop can release.
using System;
using System.Runtime.InteropServices;

namespace SecureStoreMgr
{
	public enum CardAuthId { Pin, Puk, StorePin }

	public enum CardAuthType { Change, Init }

	[ComImport, Guid("5A3C1F40-7B2E-4C61-9D0A-1E2F3A4B5C60"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICardManager
	{
		string GetListReaders();
	}

	[ComImport, Guid("5A3C1F40-7B2E-4C61-9D0A-1E2F3A4B5C60"), CoClass(typeof(CardManagerClass))]
	public interface CardManager : ICardManager { }

	[ComImport, Guid("5A3C1F41-7B2E-4C61-9D0A-1E2F3A4B5C60")]
	public class CardManagerCom { }

	public class CardManagerClass : CardManagerCom
	{
		static CardManagerClass()
		{
			ExtensibleClassFactory.RegisterObjectCreationCallback(unknown => Marshal.GetIUnknownForObject(new ManagerImpl()));
		}
	}

	/// <summary>
	/// The card: a plain interface, so that its calls stay managed and a COMException reaches the
	/// program with its message as well as its code (see CardImpl).
	/// </summary>
	public interface card
	{
		string GetMetaData(bool reload);
		int GetAuthIdAttempt(CardAuthId id);
		bool GetAuthIdInit(CardAuthId id);
		bool IsCommandHWSupported(CardAuthId id, CardAuthType type);
		void ChangeUnblockAuthId(CardAuthId id, bool unblock, bool hwSupported, string currentPinPuk, string newPin, long hwnd);
		void InitAuthId(CardAuthId id, string pin);
		string GetCertificate(uint hid);
		string GetKeyPair(uint hid, int part);
		string GetFile(uint hid, long hwnd, string reason);
		void ImportCertificate(string b64cert, int type);
		void ImportFile(string name, string b64data, bool isProtected, string pin, long hwnd, string reason);
		void ImportKeyPair(ref string container, bool winlogon, int generationType, int keyLength, bool deleteCerts,
			string p, string q, string iq, string dp, string dq, string e, string n, string d, string file, string password);
		bool DeleteCertificate(uint hid, long hwnd, string reason);
		bool DeleteKeyPair(uint hid, int part, long hwnd, string reason);
		bool DeleteFile(uint hid, long hwnd, string reason);
		bool DeleteContainer(uint hid, long hwnd, string reason);
		void RenameContainer(uint hid, string name);
		void MarkContainerWinlogon(uint hid);
	}

	/// <summary>The COM class that a card object derives from, so that Marshal can release it.</summary>
	[ComImport, Guid("5A3C1F43-7B2E-4C61-9D0A-1E2F3A4B5C60")]
	public class cardCom { }

	public static class CardManagerExtensions
	{
		/// <summary>
		/// The card in the named reader, as a COM object of its own (a COM object handed back through
		/// a COM call would arrive unwrapped).
		/// </summary>
		public static card GetCard(this CardManager manager, string reader)
		{
			return new CardImpl(Store.Open(reader));
		}
	}

	[ComVisible(true)]
	public class ManagerImpl : ICardManager
	{
		public string GetListReaders()
		{
			return "<readers><reader id=\"1\"><hid>1</hid><label>" + Store.ReaderName + "</label><status>"
				+ (Store.CardPresent ? "CARD_PRESENT" : "EMPTY") + "</status></reader></readers>";
		}
	}
}
