/*
 * Holds every user-facing string as a constant, grouped by where it appears, and builds from some
 * of them the XML labels for the card view. The dialogs set their controls' text from these at
 * Load, which is why the designer fills them with placeholders. Since they are const, another
 * assembly that reads them keeps the values it was compiled with until it is rebuilt.
 */
using System.Security;
using System.Text;

namespace SecureStore.Manager
{
	/// <summary>
	/// The program's texts in its one language.
	/// </summary>
	public static class Texts
	{
		/// <summary>
		/// Two-letter language code; every text here is English, matching it.
		/// </summary>
		public const string Lang = "en";

		/// <summary>
		/// Also the caption of the reader list's message boxes, so a change shows there too.
		/// </summary>
		public const string ApplicationFormTitle = "SecureStore Manager";
		public const string Ok = "OK";
		public const string Cancel = "Cancel";

		// Main menu
		public const string SelectReader = "Select reader...";
		public const string RunDelWizard = "Certificate deletion wizard...";
		public const string Diagnostics = "Diagnostics";
		public const string Settings = "Settings...";
		public const string About = "About...";
		public const string ExitApplication = "Exit";

		// Tree
		public const string CardInfo = "Card information";
		public const string Containers = "Containers";
		/// <summary>
		/// From here to ProtectedFiles each label is also written into GetXmlByLang's output, so
		/// one change reaches both the tree and the card view.
		/// </summary>
		public const string MyCertificates = "My certificates";
		public const string OtherCertificates = "Other certificates";
		public const string CaCertificates = "CA certificates";
		public const string PublicFiles = "Public files";
		public const string ProtectedFiles = "Protected files";

		// Node actions
		public const string RefreshCard = "Refresh";
		public const string ChangePin = "Change PIN...";
		public const string UnblockPin = "Unblock PIN...";
		public const string InitStorePin = "Init store PIN...";
		public const string ChangeStorePin = "Change store PIN...";
		public const string UnblockStorePin = "Unblock store PIN...";
		public const string CreateCertificateRequest = "Create certificate request...";
		public const string ImportMyCertificate = "Import my certificate...";
		public const string ImportOtherCertificate = "Import other certificate...";
		public const string ImportCaCertificate = "Import CA certificate...";
		public const string RegisterMyCertificates = "Register my certificates";
		public const string RegisterOtherCertificates = "Register other certificates";
		public const string RegisterCaCertificates = "Register CA certificates";
		public const string ImportKeyPairP8 = "Import key pair (PKCS#8)...";
		public const string ImportKeyPairP12 = "Import key pair (PKCS#12)...";
		public const string ImportPublicFile = "Import public file...";
		public const string ImportProtectedFile = "Import protected file...";
		public const string RenameContainer = "Rename container...";
		public const string MarkContainerWinlogon = "Use for Windows logon";
		public const string DeleteContainer = "Delete container";
		public const string ViewCertificate = "View certificate...";
		public const string RegisterCertificate = "Register certificate";
		public const string ExportCertificate = "Export certificate...";
		public const string DeleteCertificate = "Delete certificate";
		public const string DeleteKeyPair = "Delete key pair";
		public const string ExportRequest = "Export request...";
		public const string DeleteRequest = "Delete request";
		public const string ExportFile = "Export file...";
		public const string DeleteFile = "Delete file";

		// Dialog filters
		public const string AllFiles = "All files";
		/// <summary>
		/// Certificate and Request are shared with GetXmlByLang, which writes them as the
		/// certificate and request labels.
		/// </summary>
		public const string Certificate = "Certificate";
		public const string Certificates = "Certificates";
		public const string Request = "Request";

		// Messages
		public const string CardErrNoAccess = "Access to the card was denied.";
		public const string StorePinNotInit = "The store PIN is not initialised. Initialise it before opening protected files.";
		public const string IncorrectPuk = "The PUK is incorrect.";
		public const string PukBlocked = "The PUK is blocked.";
		public const string UnauthorisedMyCertificate = "The certificate cannot be imported: no key pair on the card belongs to it.";
		public const string UnauthorisedCaCertificate = "The certificate cannot be imported: it is not an authorised CA certificate.";
		public const string RegistrationOK = "The certificates were registered.";
		/// <summary>
		/// A format string: its one placeholder takes the container name, and the quotes around it
		/// are escaped in the literal.
		/// </summary>
		public const string ContainerExists = "A container named \"{0}\" already exists.";
		/// <summary>
		/// Shown when a reader picked from the list holds no card; the list then stays open.
		/// </summary>
		public const string NoCardInReader = "There is no card in the reader.";
		/// <summary>
		/// Shown by both the PIN dialog and the rename dialog when their OK check finds an empty
		/// field.
		/// </summary>
		public const string FieldEmpty = "Fill in every field.";
		/// <summary>
		/// Shown when the new PIN and its repeat are not exactly equal.
		/// </summary>
		public const string PinsDiffer = "The new PIN and its repeat differ.";

		// Reasons the card shows when it asks for the PIN
		public const string ReasonReadFile = "Read a file";
		public const string ReasonImportFile = "Import a file";
		public const string ReasonDeleteFile = "Delete a file";
		public const string ReasonDeleteRequest = "Delete a request";
		public const string ReasonDeleteCertificate = "Delete a certificate";
		public const string ReasonDeleteKeyPair = "Delete a key pair";
		public const string ReasonDeleteContainer = "Delete a container";

		// Dialogs
		public const string ReadersTitle = "Select reader";
		/// <summary>
		/// Title and label of PasswordForm's one field.
		/// </summary>
		public const string PasswordTitle = "Password";
		public const string Password = "Password:";
		/// <summary>
		/// Titles of the three store PIN modes, chosen in the PIN dialog's Load handler.
		/// </summary>
		public const string ChangeStorePinTitle = "Change store PIN";
		public const string UnblockStorePinTitle = "Unblock store PIN";
		public const string InitStorePinTitle = "Init store PIN";
		/// <summary>
		/// First-field labels of the PIN dialog: CurrentStorePin in change mode, Puk in unblock
		/// mode; init mode hides the field.
		/// </summary>
		public const string CurrentStorePin = "Current store PIN:";
		public const string Puk = "PUK:";
		/// <summary>
		/// NewPin and RepeatPin label the second and third fields in every mode.
		/// </summary>
		public const string NewPin = "New store PIN:";
		public const string RepeatPin = "Repeat new store PIN:";
		/// <summary>
		/// Title and field label of the rename dialog.
		/// </summary>
		public const string RenameContainerTitle = "Rename container";
		public const string ContainerName = "Container name:";

		// Certificate deletion wizard
		public const string CertDelWizardTitle = "Certificate deletion wizard";
		public const string FoundKeysAndCerts = "The card holds these signature keys and certificates:";
		/// <summary>
		/// Has no colon because GetXmlByLang reuses it; ObjectView adds the colon itself.
		/// </summary>
		public const string Container = "Container";
		public const string RecommendedForDel = "Recommended for deletion";
		public const string ReaderName = "Reader";
		/// <summary>
		/// Also the card number label in GetXmlByLang.
		/// </summary>
		public const string CardNumber = "Card number";
		public const string No2eSignKeys = "The card does not hold exactly two signature keys.";
		public const string CertDelConfirmation = "The certificate and its key will be deleted.";
		public const string KeyDelConfirmation = "The key will be deleted.";
		/// <summary>
		/// Format string whose placeholder takes the other certificate's serial number.
		/// </summary>
		public const string PreserveOtherCert = "The other certificate (serial number {0}) is kept.";
		public const string PreserveOtherKey = "The other key is kept.";
		/// <summary>
		/// Subject to SerialNumber are ObjectView's caption lines, in that order, each matched by
		/// one value line; they already end in a colon.
		/// </summary>
		public const string Subject = "Subject:";
		public const string Issuer = "Issuer:";
		public const string ValidTo = "Valid to:";
		public const string SerialNumber = "Serial number:";
		/// <summary>
		/// Goes in ObjectView's value column opposite a blank caption, in place of the four
		/// certificate lines.
		/// </summary>
		public const string NoCertificate = "(no certificate)";
		/// <summary>
		/// The last caption line in ObjectView, written without a trailing newline.
		/// </summary>
		public const string KeyCreated = "Key created:";

		// Settings and about
		public const string SettingsTitle = "Settings";
		public const string SettingsSaveInfo = "Changes take effect the next time the card is used.";
		public const string TabPIN = "PIN";
		public const string KeyboardType = "Keyboard type";
		public const string KeyboardHardware = "Hardware keyboard";
		public const string KeyboardVirtual = "Virtual keyboard";
		public const string KeyboardRandomVirtual = "Random virtual keyboard";
		public const string KeyboardSize = "Keyboard size";
		public const string KeyboardSmall = "Small";
		public const string KeyboardMedium = "Medium";
		public const string KeyboardLarge = "Large";
		public const string TabPresetRememberPin = "Remember PIN";
		public const string PresetRememberPin = "Remember PIN preset";
		public const string PresetRememberPinEnable = "Remember the PIN";
		public const string PresetRememberPinDisable = "Do not remember the PIN";
		public const string PresetRememberPinEnableMessage = "The PIN will be remembered for the session. Do you want this?";
		public const string TabLog = "Log";
		public const string Logging = "Logging";
		public const string LogEnable = "On";
		public const string LogDisable = "Off";
		public const string LogFile = "Log file";
		public const string OpenLogFolder = "Open log folder";
		public const string ClearLog = "Clear log";
		public const string ViewLog = "View log";
		public const string AboutTitle = "About";

		/// <summary>
		/// The labels that Card.xslt shows, as the inner XML of the card's texts element.
		/// </summary>
		public static string GetXmlByLang()
		{
			// Each row pairs an element name with its text; the name is written unescaped as the
			// tag, so it must be a valid XML name, while only the text is escaped.
			string[,] texts = {
				{ "cardInfo", CardInfo }, { "cardNumber", CardNumber }, { "pin", "PIN" }, { "puk", "PUK" },
				{ "storePin", "Store PIN" }, { "initialised", "initialised" }, { "notInitialised", "not initialised" },
				{ "attempts", "attempts left" }, { "blocked", "blocked" },
				{ "myCertificates", MyCertificates }, { "otherCertificates", OtherCertificates },
				{ "caCertificates", CaCertificates }, { "publicFiles", PublicFiles }, { "protectedFiles", ProtectedFiles },
				{ "container", Container }, { "winlogon", "Windows logon" }, { "yes", "yes" }, { "no", "no" },
				{ "certificate", Certificate }, { "keyPair", "Key pair" }, { "request", Request }, { "file", "File" },
				{ "subject", "Subject" }, { "issuer", "Issuer" }, { "icaSN", "ICA serial number" },
				{ "qc", "Qualified certificate" }, { "validity", "Validity" }, { "validTo", "Valid to" },
				{ "serialNumber", "Serial number" }, { "keyType", "Key type" }, { "publicKeyValue", "Public key" },
				{ "mpsv", "MPSV identifier" }, { "modulus", "Modulus" }, { "exponent", "Exponent" },
				{ "binary", "The content is binary." }, { "exportXml", "Export XML" }, { "exportHtml", "Export HTML" }
			};
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < texts.GetLength(0); i++)
				sb.AppendFormat("<{0}>{1}</{0}>", texts[i, 0], SecurityElement.Escape(texts[i, 1]));
			// The rows come out as sibling elements with no enclosing root.
			return sb.ToString();
		}
	}
}
