// Stand-in for the card that the middleware reaches through the reader: every call works on the
// virtual card's XML (see Store.cs); <secret> elements hold what the metadata does not show.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace SecureStoreMgr
{
	public class CardImpl : cardCom, card
	{
		private readonly XmlDocument _card;

		/// <summary>
		/// The COM object underneath is an empty managed one: the card's calls never go through it.
		/// </summary>
		static CardImpl()
		{
			ExtensibleClassFactory.RegisterObjectCreationCallback(unknown => Marshal.GetIUnknownForObject(new object()));
		}

		public CardImpl(XmlDocument card)
		{
			_card = card;
		}

		public string GetMetaData(bool reload)
		{
			XmlDocument meta = (XmlDocument)_card.CloneNode(true);
			foreach (XmlNode secret in meta.SelectNodes("//secret"))
				secret.ParentNode.RemoveChild(secret);
			return meta.DocumentElement.OuterXml;
		}

		private XmlNode Auth(CardAuthId id)
		{
			return _card.SelectSingleNode("/card/info/" + (id == CardAuthId.Pin ? "pin" : id == CardAuthId.Puk ? "puk" : "storePin"));
		}

		private static int MaxAttempts(CardAuthId id)
		{
			return id == CardAuthId.Puk ? 10 : 3;
		}

		public int GetAuthIdAttempt(CardAuthId id)
		{
			return int.Parse(Auth(id)["attempt"].InnerText);
		}

		public bool GetAuthIdInit(CardAuthId id)
		{
			return Auth(id)["init"].InnerText == "1";
		}

		/// <summary>The reader has a PIN pad for the PIN; the store PIN is asked by the program.</summary>
		public bool IsCommandHWSupported(CardAuthId id, CardAuthType type)
		{
			return id != CardAuthId.StorePin;
		}

		private void Set(CardAuthId id, string pin)
		{
			XmlNode auth = Auth(id);
			auth["init"].InnerText = "1";
			auth["attempt"].InnerText = MaxAttempts(id).ToString();
			if (pin != null)
				auth["secret"].InnerText = pin;
		}

		/// <summary>Counts an attempt of the PIN or PUK given; a wrong one costs an attempt.</summary>
		private void Verify(CardAuthId id, string pin)
		{
			XmlNode auth = Auth(id);
			int attempt = int.Parse(auth["attempt"].InnerText);
			if (attempt == 0)
				throw new COMException("The card cannot be accessed because the maximum number of PIN entry attempts has been reached.", Store.SCARD_W_CHV_BLOCKED);
			if (auth["secret"].InnerText != pin)
			{
				auth["attempt"].InnerText = (attempt - 1).ToString();
				throw new COMException("The card cannot be accessed because the wrong PIN was presented.", Store.SCARD_W_WRONG_CHV);
			}
			auth["attempt"].InnerText = MaxAttempts(id).ToString();
		}

		public void ChangeUnblockAuthId(CardAuthId id, bool unblock, bool hwSupported, string currentPinPuk, string newPin, long hwnd)
		{
			// Empty texts: the reader's PIN pad asks and the holder answers right.
			if (currentPinPuk == "" && newPin == "")
			{
				Set(id, null);
				return;
			}
			Verify(unblock ? CardAuthId.Puk : id, currentPinPuk);
			Set(id, newPin);
		}

		public void InitAuthId(CardAuthId id, string pin)
		{
			Set(id, pin);
		}

		/// <summary>A blocked PIN refuses every change; a blocked store PIN the protected files.</summary>
		private void CheckAccess(CardAuthId id = CardAuthId.Pin)
		{
			if (GetAuthIdAttempt(id) == 0)
				throw new COMException("Access is denied to this file.", Store.SCARD_E_NO_ACCESS);
		}

		private XmlNode Find(uint hid, string names)
		{
			foreach (XmlNode node in _card.SelectNodes("//*[hid='" + hid + "']"))
				if (names.Split('|').Contains(node.Name))
					return node;
			throw new COMException("The supplied handle was invalid.", Store.SCARD_E_INVALID_VALUE);
		}

		public string GetCertificate(uint hid)
		{
			return Find(hid, "myCertificate|otherCertificate|caCertificate")["secret"].InnerText;
		}

		public string GetKeyPair(uint hid, int part)
		{
			return Find(hid, "keyPair")["secret"].InnerText;
		}

		public string GetFile(uint hid, long hwnd, string reason)
		{
			XmlNode file = Find(hid, "publicFile|protectedFile|request");
			if (file.Name == "protectedFile")
			{
				CheckAccess();
				CheckAccess(CardAuthId.StorePin);
			}
			return file["secret"].InnerText;
		}

		private static string FileTime(DateTime time)
		{
			return time.ToFileTimeUtc().ToString("X");
		}

		/// <summary>Appends an object with a new id and hid: its label, metadata and secret.</summary>
		private XmlElement Add(string parentPath, string name, string label, string meta, string secret)
		{
			int id = _card.SelectNodes("//@id").Cast<XmlNode>().Max(a => int.Parse(a.Value)) + 1;
			int hid = _card.SelectNodes("//hid").Cast<XmlNode>().Select(h => int.Parse(h.InnerText)).DefaultIfEmpty(0).Max() + 1;
			XmlElement element = _card.CreateElement(name);
			element.SetAttribute("id", id.ToString());
			element.InnerXml = "<hid>" + hid + "</hid><label/>" + meta + "<secret/>";
			element["label"].InnerText = label;
			element["secret"].InnerText = secret;
			_card.SelectSingleNode(parentPath).AppendChild(element);
			return element;
		}

		private static byte[] Modulus(string keySecret)
		{
			return Convert.FromBase64String(keySecret.Split('\n')[0]);
		}

		public void ImportCertificate(string b64cert, int type)
		{
			CheckAccess();
			X509Certificate2 cer;
			try
			{
				cer = new X509Certificate2(Convert.FromBase64String(b64cert));
			}
			catch (Exception)
			{
				throw new COMException("The supplied data is not a certificate.", Store.SCARD_E_INVALID_VALUE);
			}
			string label = cer.GetNameInfo(X509NameType.SimpleName, false);
			string meta = "<metaCertificate><keyNumber>{0}</keyNumber><validTo>" + FileTime(cer.NotAfter) + "</validTo></metaCertificate>";
			if (type == 1)
			{
				byte[] modulus = ((RSA)cer.PublicKey.Key).ExportParameters(false).Modulus;
				foreach (XmlNode keyPair in _card.SelectNodes("//container/keyPair"))
					if (Modulus(keyPair["secret"].InnerText).SequenceEqual(modulus))
					{
						Add("//container[hid='" + keyPair.ParentNode["hid"].InnerText + "']", "myCertificate", label,
							string.Format(meta, keyPair.SelectSingleNode("metaKeyPair/keySign").InnerText), b64cert);
						return;
					}
				throw new COMException("No key pair on the card belongs to the certificate.", Store.SCARD_W_SECURITY_VIOLATION);
			}
			if (type == 3)
			{
				X509BasicConstraintsExtension constraints = cer.Extensions.OfType<X509BasicConstraintsExtension>().FirstOrDefault();
				if (constraints == null || !constraints.CertificateAuthority)
					throw new COMException("The certificate is not a CA certificate.", Store.SCARD_W_SECURITY_VIOLATION);
				Add("/card/caCertificates", "caCertificate", label, string.Format(meta, 0), b64cert);
				return;
			}
			Add("/card/otherCertificates", "otherCertificate", label, string.Format(meta, 0), b64cert);
		}

		public void ImportFile(string name, string b64data, bool isProtected, string pin, long hwnd, string reason)
		{
			CheckAccess();
			if (isProtected)
			{
				CheckAccess(CardAuthId.StorePin);
				Add("/card/protectedFiles", "protectedFile", name, "", b64data);
			}
			else
				Add("/card/publicFiles", "publicFile", name, "", b64data);
		}

		/// <summary>
		/// A new container with the key pair as exchange key: from the modulus and exponent given, or
		/// from a password-protected PKCS#8 file (DER or PEM).
		/// </summary>
		public void ImportKeyPair(ref string container, bool winlogon, int generationType, int keyLength, bool deleteCerts,
			string p, string q, string iq, string dp, string dq, string e, string n, string d, string file, string password)
		{
			CheckAccess();
			if (string.IsNullOrEmpty(n))
			{
				RsaPrivateCrtKeyParameters key;
				try
				{
					byte[] bytes = File.ReadAllBytes(file);
					if (bytes.Length > 0 && bytes[0] == 0x30)
						key = (RsaPrivateCrtKeyParameters)PrivateKeyFactory.DecryptKey(password.ToCharArray(), bytes);
					else
						key = (RsaPrivateCrtKeyParameters)new PemReader(new StringReader(File.ReadAllText(file)), new Password(password)).ReadObject();
				}
				catch (Exception ex)
				{
					throw new COMException("The key pair file cannot be read: " + ex.Message, Store.SCARD_E_INVALID_VALUE);
				}
				n = Convert.ToBase64String(key.Modulus.ToByteArrayUnsigned());
				e = Convert.ToBase64String(key.PublicExponent.ToByteArrayUnsigned());
			}
			XmlElement created = Add("/card/myCertificates/containers", "container", container, "<winlogon>0</winlogon>", "");
			created.RemoveChild(created["secret"]);
			if (string.IsNullOrEmpty(container))
				created["label"].InnerText = container = "Container " + created["hid"].InnerText;
			Add("//container[@id='" + created.GetAttribute("id") + "']", "keyPair", "Key pair",
				"<metaKeyPair><keySign>1</keySign><creationTime>" + FileTime(DateTime.Now) + "</creationTime></metaKeyPair>",
				n + "\n" + e).SetAttribute("part", "1");
			if (winlogon)
				MarkContainerWinlogon(uint.Parse(created["hid"].InnerText));
		}

		private sealed class Password : IPasswordFinder
		{
			private readonly string _password;

			public Password(string password)
			{
				_password = password;
			}

			public char[] GetPassword()
			{
				return _password.ToCharArray();
			}
		}

		private bool Delete(uint hid, string names)
		{
			CheckAccess();
			XmlNode node = Find(hid, names);
			node.ParentNode.RemoveChild(node);
			return true;
		}

		public bool DeleteCertificate(uint hid, long hwnd, string reason)
		{
			return Delete(hid, "myCertificate|otherCertificate|caCertificate");
		}

		public bool DeleteKeyPair(uint hid, int part, long hwnd, string reason)
		{
			return Delete(hid, "keyPair");
		}

		public bool DeleteFile(uint hid, long hwnd, string reason)
		{
			return Delete(hid, "publicFile|protectedFile|request");
		}

		public bool DeleteContainer(uint hid, long hwnd, string reason)
		{
			return Delete(hid, "container");
		}

		public void RenameContainer(uint hid, string name)
		{
			CheckAccess();
			Find(hid, "container")["label"].InnerText = name;
		}

		public void MarkContainerWinlogon(uint hid)
		{
			CheckAccess();
			Find(hid, "container");
			foreach (XmlNode container in _card.SelectNodes("//container"))
				container["winlogon"].InnerText = container["hid"].InnerText == hid.ToString() ? "1" : "0";
		}
	}
}
