/*
 * Checks the HTML the program builds for each kind of card node, and the HTML and XML exports, by
 * selecting a node and rendering it through TransformCard as Ui.View does. Some tests edit the
 * seed card XML before start, for example to add a binary file. The export tests answer the file
 * dialog through Ui.OnFileDialog, which types the path into the dialog's editable combo box and
 * presses Save or Open, and then read the written file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SecureStore.Manager.Tests
{
	/// <summary>
	/// The card views (TransformCard for the selected node) and the exports.
	/// </summary>
	public class ViewTests
	{
		/// <summary>
		/// Selects the node as a click does and returns the view of the node then selected.
		/// </summary>
		static string Select(ApplicationForm form, string text)
		{
			// Selection handlers may change the selection again, as the protected file test shows,
			// so the view is rendered from whatever node is selected afterwards.
			Ui.Select(form, text);
			return Ui.View(form);
		}

		[Fact]
		public void CardInformationShowsNumberAndPinCounters()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				string view = Select(form, "Card information");
				Assert.Contains("<td>1605000123</td>", view);
				Assert.Contains("<th>PIN</th><td>initialised, 3 attempts left</td>", view);
				Assert.Contains("<th>PUK</th><td>initialised, 10 attempts left</td>", view);
				Assert.Contains("<th>Store PIN</th><td>not initialised</td>", view);
			});
		}

		[Fact]
		public void CertificateViewShowsItsDetails()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				string view = Select(form, "Petr Svoboda");
				Assert.Contains("<th>Subject</th><td>CN=Petr Svoboda</td>", view);
				Assert.Contains("<th>Issuer</th><td>CN=Example Root CA</td>", view);
				Assert.Contains("<th>Qualified certificate</th><td>no</td>", view);
				Assert.Contains("<th>Serial number</th><td>5BAB9779C3918B69BC414634FC698BB40295052E (hex)</td>", view);
				Assert.Contains("<th>Key type</th><td>RSA (1024 Bits)</td>", view);
				// The expected date is built in UTC and converted to local time, so the string
				// follows the machine's time zone and culture format as the view does.
				Assert.Contains("<th>Valid to</th><td>" + new DateTime(2028, 11, 13, 10, 15, 47, DateTimeKind.Utc).ToLocalTime() + "</td>", view);
			});
		}

		[Fact]
		public void KeyPairViewShowsModulusAndExponent()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				string view = Select(form, "Exchange key");
				Assert.Contains("<th>Key type</th><td>RSA (1024 Bits)</td>", view);
				// Exponent bytes are written as hex pairs, each followed by a space.
				Assert.Contains("<th>Exponent</th><td>01 00 01 </td>", view);
				// A 1024-bit modulus is 128 bytes, each shown as two lowercase hex digits and a
				// space.
				Assert.Matches("<th>Modulus</th><td>([0-9a-f]{2} ){128}</td>", view);
			});
		}

		[Fact]
		public void FileViewShowsTextAsMarkupAndBinaryAsSuch()
		{
			// Inserts a public file with id 30 right after the publicFiles opening tag; its
			// content counts as binary in the view.
			Ui.NewCard(xml => xml.Replace(
				"<publicFiles id=\"17\">", "<publicFiles id=\"17\"><publicFile id=\"30\"><hid>30</hid><label>data.bin</label><secret>AAECAw==</secret></publicFile>"));
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				// Text content goes into a monospace paragraph with each space as &nbsp; and each
				// line end as <br/>, so the two spaces in the second line become two &nbsp;.
				Assert.Contains("<p style=\"font-family: monospace\">SecureStore&nbsp;public&nbsp;file<br/>Line&nbsp;two:&nbsp;&nbsp;two&nbsp;spaces.<br/></p>", Select(form, "readme.txt"));
				Assert.Contains("<p>The content is binary.</p>", Select(form, "data.bin"));
			});
		}

		[Fact]
		public void ProtectedFileIsRefusedWhileTheStorePinIsNotInitialised()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.OnMessage(messages);
				Select(form, "notes.txt");
				Assert.Equal(new[] { Texts.StorePinNotInit }, messages);
				// The refused selection goes back to the card information node.
				Assert.Equal("Card information", Ui.Field<TreeView>(form, "tree").SelectedNode.Text);
			});
		}

		[Fact]
		public void WholeCardViewLoadsEveryObjectAndOffersTheExports()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				// Ctrl+A loads every object; TransformCard with an empty id then renders the whole
				// card.
				Ui.Call(form, "ApplicationForm_KeyDown", form, new KeyEventArgs(Keys.Control | Keys.A));
				string view = form.TransformCard("");
				Assert.Contains("window.external.ExportXml()", view);
				Assert.Contains("window.external.ExportHtml()", view);
				// Splitting on the header and subtracting one counts its occurrences: eight key
				// type rows in the whole card view.
				Assert.Equal(8, view.Split(new[] { "<th>Key type</th>" }, StringSplitOptions.None).Length - 1);
				Assert.Contains("<h3>Container: Signing 2027</h3>", view);
				Assert.Contains("<h4>File: notes.txt</h4>", view);
				Assert.Contains("-----BEGIN&nbsp;CERTIFICATE&nbsp;REQUEST-----", view);
			});
		}

		[Fact]
		public void ExportHtmlWritesTheWholeCardAsUtf8WithoutTheLinks()
		{
			string dir = Ui.NewCard();
			string file = Path.Combine(dir, "Card.htm");
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.OnFileDialog(file);
				// Blocks in the save dialog until the file dialog handler answers it.
				form.ExportHtml();
				byte[] bytes = File.ReadAllBytes(file);
				// The file starts with the UTF-8 byte order mark.
				Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, bytes.Take(3));
				string page = Encoding.UTF8.GetString(bytes);
				Assert.Contains("<td>1605000123</td>", page);
				Assert.Contains("<h4>Certificate: Example Root CA</h4>", page);
				Assert.DoesNotContain("ExportXml", page);
			});
		}

		[Fact]
		public void ExportXmlWritesTheCardWithTheStylesheetAndNoFileContents()
		{
			string dir = Ui.NewCard();
			string file = Path.Combine(dir, "Card.xml");
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				// Shows readme.txt first, so the export is checked after a file's content has been
				// displayed.
				Select(form, "readme.txt");
				Ui.OnFileDialog(file);
				form.ExportXml();
				XmlDocument export = new XmlDocument();
				export.Load(file);
				Assert.Equal("type=\"text/xsl\" href=\"Card.xslt\"", export.SelectSingleNode("processing-instruction('xml-stylesheet')").Value);
				Assert.Equal("readme.txt", export.SelectSingleNode("/card/publicFiles/publicFile/label").InnerText);
				// The export holds the file labels but no dataFile element.
				Assert.Null(export.SelectSingleNode("//dataFile"));
				Assert.Equal("Card number", export.SelectSingleNode("/card/texts/cardNumber").InnerText);
			});
		}
	}
}
