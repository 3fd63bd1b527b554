/*
 * Drives the certificate deletion wizard both from the main menu of a running window and through
 * Program.Main with a reader name argument. The tests check which of two signing keys the wizard
 * recommends, what the confirm step says and what remains on the card. Nested Ui.OnDialog calls
 * register the next dialog's handler from inside the current one, since each button click opens
 * the following modal form and blocks until a handler answers it. Some tests edit the seed card's
 * keySign or certificate entries to reach the one-key and no-certificate cases.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Xml;
using SecureStoreMgr;
using Xunit;

namespace SecureStore.Manager.Tests
{
	/// <summary>
	/// The certificate deletion wizard, from the main menu and alone.
	/// </summary>
	public class WizardTests
	{
		[Fact]
		public void WizardRecommendsTheEarlierCertificateAndDeletesIt()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			string confirmation = null, cells = null;
			bool recommended1 = false, recommended2 = true, keptAfterCancel = false;
			Ui.Run(form, () =>
			{
				Ui.OnDialog("CertDelWizardSelect", wizard =>
				{
					DataGridView grid = Ui.Field<DataGridView>(wizard, "cardIdDisplay");
					// Joins the grid's rows as name=value pairs, skipping the empty new row.
					cells = string.Join("|", grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value));
					recommended1 = Ui.Field<Label>(wizard, "labelRec1").Visible;
					recommended2 = Ui.Field<Label>(wizard, "labelRec2").Visible;
					// Cancelling on the confirm step returns to the same selection dialog, which
					// the nested handler below checks by reference.
					Ui.OnDialog("CertDelWizardConfirm", confirm => Ui.Control<Button>(confirm, "buttonCancel").PerformClick());
					Ui.Control<Button>(wizard, "buttonDel1").PerformClick();
					Ui.OnDialog("CertDelWizardSelect", again =>
					{
						keptAfterCancel = again == wizard;
						Ui.OnDialog("CertDelWizardConfirm", confirm =>
						{
							confirmation = Ui.Field<Label>(confirm, "labelConfirm").Text;
							Ui.Control<Button>(confirm, "buttonConfirm").PerformClick();
						});
						Ui.Control<Button>(wizard, "buttonDel1").PerformClick();
					});
				});
				Ui.Menu(form, 1);
				Assert.Equal("Reader=Virtual Reader 0|Card number=1605000123", cells);
				Assert.True(recommended1);
				Assert.False(recommended2);
				Assert.True(keptAfterCancel);
				// The confirmation adds the serial of the certificate that is kept to the deletion
				// text.
				Assert.Equal(Texts.CertDelConfirmation + "\n" + string.Format(Texts.PreserveOtherCert, "5BAB9779C3918B69BC414634FC698BB40295052C"), confirmation);
				TreeNode container = Ui.Nodes(Ui.Field<TreeView>(form, "tree").Nodes).First(n => n.Text == "Signing 2026");
				// After the deletion the container keeps its key pair, the encryption certificate
				// and the request; the earlier certificate is no longer among its children.
				Assert.Equal(new[] { "Exchange key", "Jan Novak (encryption)", "Request 2026" }, container.Nodes.Cast<TreeNode>().Select(n => n.Text));
			});
		}

		[Fact]
		public void WizardAloneDeletesTheContainerWithoutAnotherKey()
		{
			Ui.NewCard();
			string view = null;
			// Registered before Main because Main runs its own message loop and opens the wizard
			// directly for the reader given.
			Ui.OnDialog("CertDelWizardSelect", wizard =>
			{
				view = Ui.Field<ObjectView>(wizard, "objectView2").Controls.Find("labelValues", true)[0].Text;
				Ui.OnDialog("CertDelWizardConfirm", confirm => Ui.Control<Button>(confirm, "buttonConfirm").PerformClick());
				Ui.Control<Button>(wizard, "buttonDel2").PerformClick();
			});
			typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "Virtual Reader 0" } });
			// The second object's view starts with its container label, subject and issuer, one
			// per line.
			Assert.StartsWith("Signing 2027\nJan Novak\nExample Root CA\n", view);
			XmlDocument card = new XmlDocument();
			// A fresh CardManager reads the card back, and only the other container remains.
			card.LoadXml(new CardManager().GetCard("Virtual Reader 0").GetMetaData(false));
			Assert.Equal(new[] { "Signing 2026" }, card.SelectNodes("//container/label").Cast<XmlNode>().Select(n => n.InnerText));
		}

		[Fact]
		public void WizardClosesWhenTheCardHasNotTwoSignatureKeys()
		{
			// Turns one entry's keySign value from 2 to 1, so the card no longer has two signature
			// keys.
			Ui.NewCard(xml => xml.Replace("<keySign>2</keySign><creationTime>1DC", "<keySign>1</keySign><creationTime>1DC"));
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.OnMessage(messages);
				Ui.Menu(form, 1);
				Assert.Equal(new[] { Texts.No2eSignKeys }, messages);
				// After the message the wizard is no longer visible.
				Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is CertDelWizardSelect && f.Visible);
			});
		}

		[Fact]
		public void WizardAloneClosesOnAnUnknownReader()
		{
			Ui.NewCard();
			List<string> messages = new List<string>();
			Ui.OnMessage(messages);
			typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "No Reader" } });
			// An unknown reader name ends in this message box, and Main returns.
			Assert.Equal(new[] { "The specified reader name is not recognized." }, messages);
		}

		[Fact]
		public void WithoutCertificateTheOlderKeyIsRecommendedAndOnlyTheKeyNamed()
		{
			// Removes the certificate element with id 6; since '.' does not match a line break,
			// this only works while the element sits on one line.
			Ui.NewCard(xml => Regex.Replace(xml, "<myCertificate id=\"6\">.*</myCertificate>", ""));
			ApplicationForm form = new ApplicationForm();
			string confirmation = null, view = null;
			bool recommended1 = false;
			Ui.Run(form, () =>
			{
				Ui.OnDialog("CertDelWizardSelect", wizard =>
				{
					recommended1 = Ui.Field<Label>(wizard, "labelRec1").Visible;
					view = Ui.Field<ObjectView>(wizard, "objectView1").Controls.Find("labelValues", true)[0].Text;
					Ui.OnDialog("CertDelWizardConfirm", confirm =>
					{
						confirmation = Ui.Field<Label>(confirm, "labelConfirm").Text;
						Ui.Control<Button>(confirm, "buttonCancel").PerformClick();
						// Closes the wizard after the cancel, so the menu call returns.
						wizard.Close();
					});
					Ui.Control<Button>(wizard, "buttonDel1").PerformClick();
				});
				Ui.Menu(form, 1);
				Assert.True(recommended1);
				Assert.StartsWith("Signing 2026\n" + Texts.NoCertificate + "\n", view);
				// Without a certificate the confirm step asks about deleting the key instead.
				Assert.StartsWith(Texts.KeyDelConfirmation + "\n", confirmation);
			});
		}
	}
}
