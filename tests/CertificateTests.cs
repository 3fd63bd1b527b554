using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Xunit;

namespace SecureStore.Manager.Tests
{
	/// <summary>
	/// The certificate jobs of the menus and toolbar, on the stand-in card.
	/// </summary>
	public class CertificateTests
	{
		/// <summary>
		/// Writes the seed certificate with this label into dir as DER bytes, with spaces in the
		/// label made underscores: "Jan Novak" gives Jan_Novak.der, and a second call with the same
		/// label overwrites that file.
		/// </summary>
		static string DerFile(string dir, string label)
		{
			string file = Path.Combine(dir, label.Replace(' ', '_') + ".der");
			File.WriteAllBytes(file, Convert.FromBase64String(Ui.SeedCertificate(label)));
			return file;
		}

		[Fact]
		public void CreateRequestStartsTheBrowserUnlessSimpleRequestIsSet()
		{
			string dir = Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "My certificates");
				Ui.Click(form, "Create certificate request");
				Assert.Equal(new[] { "iexplore.exe https://www.ca-provider.example/Secure-Store-request" }, Ui.Started("iexplore.exe"));
				// Config reads its file again on every get, so SimpleRequest=1 takes effect on the
				// next click without a new form; the test expects the ini file in the card's
				// folder to be the one read.
				File.WriteAllText(Path.Combine(dir, "SecureStore.ini"), "SimpleRequest=1\n");
				Ui.Click(form, "Create certificate request");
				// The pause gives a browser start, which must not come, time to show before the
				// check.
				System.Threading.Thread.Sleep(500);
				Assert.Empty(Ui.Started("iexplore.exe"));
			});
		}

		[Fact]
		public void ImportAddsMyOtherAndCaCertificatesToTheTree()
		{
			string dir = Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "My certificates");
				Ui.OnFileDialog(DerFile(dir, "Jan Novak"));
				Ui.Click(form, "Import my certificate");
				Assert.Equal(2, Ui.Select(form, "Signing 2026").Nodes.Cast<TreeNode>().Count(n => n.Text == "Jan Novak"));
				Ui.Select(form, "Other certificates");
				Ui.OnFileDialog(DerFile(dir, "Example Root CA"));
				Ui.Click(form, "Import other certificate");
				Assert.Equal(new[] { "Petr Svoboda", "Example Root CA" }, Ui.Select(form, "Other certificates").Nodes.Cast<TreeNode>().Select(n => n.Text));
				Ui.Select(form, "CA certificates");
				Ui.OnFileDialog(DerFile(dir, "Example Root CA"));
				Ui.Click(form, "Import CA certificate");
				Assert.Equal(2, Ui.Select(form, "CA certificates").Nodes.Count);
			});
		}

		[Fact]
		public void ImportRefusesACertificateWithoutKeyAndACaCertificateThatIsNone()
		{
			string dir = Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "My certificates");
				Ui.OnFileDialog(DerFile(dir, "Petr Svoboda"));
				Ui.OnMessage(messages);
				Ui.Click(form, "Import my certificate");
				Ui.Select(form, "CA certificates");
				Ui.OnFileDialog(DerFile(dir, "Petr Svoboda"));
				Ui.OnMessage(messages);
				Ui.Click(form, "Import CA certificate");
				// Petr Svoboda has no key pair on the card and no CA basic constraint, so both
				// imports are refused; the test expects the program's own texts here, not the
				// card's exception messages.
				Assert.Equal(new[] { Texts.UnauthorisedMyCertificate, Texts.UnauthorisedCaCertificate }, messages);
				Assert.Single(Ui.Select(form, "CA certificates").Nodes);
			});
		}

		[Fact]
		public void RegisterPutsCertificatesIntoTheUsersStores()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "Petr Svoboda");
				Ui.OnMessage(messages);
				Ui.Click(form, "Register certificate");
				Ui.Select(form, "My certificates");
				Ui.OnMessage(messages);
				Ui.Click(form, "Register my certificates");
				Ui.Select(form, "CA certificates");
				Ui.OnMessage(messages);
				Ui.Click(form, "Register CA certificates");
				Assert.Equal(new[] { Texts.RegistrationOK, Texts.RegistrationOK, Texts.RegistrationOK }, messages);
			});
			// Every certificate that the test put into the stores is removed again.
			foreach (var expected in new[] { Tuple.Create(StoreName.My, "//myCertificate"), Tuple.Create(StoreName.AddressBook, "//otherCertificate"), Tuple.Create(StoreName.Root, "//caCertificate") })
			{
				X509Store store = new X509Store(expected.Item1, StoreLocation.CurrentUser);
				store.Open(OpenFlags.ReadWrite);
				foreach (string b64 in Ui.SeedCertificates(expected.Item2))
				{
					X509Certificate2 cer = new X509Certificate2(Convert.FromBase64String(b64));
					// Registration must have put each seed certificate, matched by thumbprint,
					// into the CurrentUser store for its kind: my into My, other into AddressBook,
					// CA into Root.
					Assert.Contains(store.Certificates.Cast<X509Certificate2>(), c => c.Thumbprint == cer.Thumbprint);
					store.Remove(cer);
				}
				store.Close();
			}
		}

		[Fact]
		public void ViewCertificateEndsInTheErrorMessageUnderMono()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "Example Root CA");
				Ui.OnMessage(messages);
				Ui.Click(form, "View certificate");
				// Only the number of messages is checked, not their text.
				Assert.Single(messages);
			});
		}

		[Fact]
		public void ExportCertificateWritesTheCardsBytes()
		{
			string dir = Ui.NewCard();
			string file = Path.Combine(dir, "cert.der");
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "Petr Svoboda");
				Ui.OnFileDialog(file);
				Ui.Click(form, "Export certificate");
				Assert.Equal(Convert.FromBase64String(Ui.SeedCertificate("Petr Svoboda")), File.ReadAllBytes(file));
			});
		}

		[Fact]
		public void DeleteCertificateRemovesItFromCardAndTree()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "Petr Svoboda");
				Ui.Click(form, "Delete certificate");
				Assert.Empty(Ui.Select(form, "Other certificates").Nodes);
				// RefreshCard reads the card again; Store hands back the same in-memory document
				// that the delete edited, so the certificate stays gone.
				Ui.Call(form, "RefreshCard");
				Assert.Empty(Ui.Select(form, "Other certificates").Nodes);
			});
		}
	}
}
