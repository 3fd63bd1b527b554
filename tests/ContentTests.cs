using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SecureStore.Manager.Tests
{
	/// <summary>
	/// Files, requests, key pairs and containers, on the stand-in card.
	/// </summary>
	public class ContentTests
	{
		/// <summary>
		/// An initialised store PIN with three attempts left, which replaces the seed card's
		/// uninitialised one; the text being replaced must match the seed XML exactly, or the card
		/// stays as it was.
		/// </summary>
		const string StorePinSet = "<storePin><init>1</init><attempt>3</attempt><secret>1111</secret>";

		static string Data(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
		}

		[Fact]
		public void ImportPublicAndProtectedFile()
		{
			string dir = Ui.NewCard(xml => xml.Replace("<storePin><init>0</init><attempt>3</attempt><secret/>", StorePinSet));
			string file = Path.Combine(dir, "hello.txt");
			File.WriteAllText(file, "Hello card");
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "Public files");
				Ui.OnFileDialog(file);
				Ui.Click(form, "Import public file");
				Assert.Equal(new[] { "readme.txt", "hello.txt" }, Ui.Children(form, "Public files"));
				Ui.Select(form, "Protected files");
				Ui.OnFileDialog(file);
				Ui.Click(form, "Import protected file");
				Assert.Equal(new[] { "notes.txt", "hello.txt" }, Ui.Children(form, "Protected files"));
				Ui.Field<TreeView>(form, "tree").SelectedNode = Ui.Select(form, "Protected files").Nodes[1];
				// Selecting the imported protected file shows its text in the view, where the
				// space appears as &nbsp;.
				Assert.Contains("Hello&nbsp;card", Ui.View(form));
			});
		}

		[Fact]
		public void ExportFileAndRequestWriteTheCardsBytes()
		{
			string dir = Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "readme.txt");
				Ui.OnFileDialog(Path.Combine(dir, "readme.txt"));
				Ui.Click(form, "Export file");
				// The exact text, with its CRLF line ends and the double space, checks that export
				// writes the stored bytes unchanged.
				Assert.Equal("SecureStore public file\r\nLine two:  two spaces.\r\n", File.ReadAllText(Path.Combine(dir, "readme.txt")));
				Ui.Select(form, "Request 2026");
				Ui.OnFileDialog(Path.Combine(dir, "req.pem"));
				Ui.Click(form, "Export request");
				Assert.StartsWith("-----BEGIN CERTIFICATE REQUEST-----", File.ReadAllText(Path.Combine(dir, "req.pem")));
			});
		}

		[Fact]
		public void DeleteFileAndRequestSelectsTheParent()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "readme.txt");
				Ui.Click(form, "Delete file");
				// After a delete the selection moves to the deleted node's parent: the public
				// files folder here, and for the request its container.
				Assert.Equal("Public files", Ui.Field<TreeView>(form, "tree").SelectedNode.Text);
				Assert.Empty(Ui.Children(form, "Public files"));
				Ui.Select(form, "Request 2026");
				Ui.Click(form, "Delete request");
				Assert.Equal("Signing 2026", Ui.Field<TreeView>(form, "tree").SelectedNode.Text);
				Ui.Call(form, "RefreshCard");
				Assert.Empty(Ui.Children(form, "Public files"));
				Assert.DoesNotContain("Request 2026", Ui.Children(form, "Signing 2026"));
			});
		}

		/// <summary>
		/// Selects the key pair and cuts its view's HTML from the Modulus header to the next
		/// &lt;/td&gt;, so two key pairs compare equal when their modulus rows match; with no such
		/// header IndexOf gives -1 and the next IndexOf throws.
		/// </summary>
		static string Modulus(ApplicationForm form, TreeNode keyPair)
		{
			Ui.Field<TreeView>(form, "tree").SelectedNode = keyPair;
			string view = Ui.View(form);
			int start = view.IndexOf("<th>Modulus</th>");
			return view.Substring(start, view.IndexOf("</td>", start) - start);
		}

		[Fact]
		public void ImportKeyPairFromPkcs8AsksThePasswordAfterTheFile()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "My certificates");
				Ui.OnFileDialog(Data("key.p8"));
				Ui.OnDialog("PasswordForm", dialog => Ui.Accept(dialog, "textPassword", "wrong"));
				Ui.OnMessage(messages);
				Ui.Click(form, "Import key pair (PKCS#8)");
				// A wrong password makes the PKCS#8 decryption throw, and the card reports it with
				// this prefix before it adds any container, so the tree stays as it was.
				Assert.StartsWith("The key pair file cannot be read: ", Assert.Single(messages));
				Assert.Equal(new[] { "Signing 2026", "Signing 2027" }, Ui.Children(form, "My certificates"));
			}, () =>
			{
				Ui.Select(form, "My certificates");
				Ui.OnFileDialog(Data("key.p8"));
				Ui.OnDialog("PasswordForm", dialog => Ui.Accept(dialog, "textPassword", "secret"));
				Ui.Click(form, "Import key pair (PKCS#8)");
				// With no container name given, the card names the container Container plus its
				// new hid, which is the card's highest hid plus one, so this expects 19 as the
				// seed card's highest hid.
				Assert.Equal(new[] { "Signing 2026", "Signing 2027", "Container 20" }, Ui.Children(form, "My certificates"));
				// key.p8 is expected to hold the same key as the seed card's Exchange key.
				Assert.Equal(Modulus(form, Ui.Select(form, "Exchange key")), Modulus(form, Ui.Select(form, "Container 20").Nodes[0]));
			});
		}

		[Fact]
		public void ImportKeyPairFromPkcs12ShowsTheFilesModulus()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "My certificates");
				Ui.OnFileDialog(Data("key.p12"));
				Ui.OnDialog("PasswordForm", dialog => Ui.Accept(dialog, "textPassword", "secret"));
				Ui.Click(form, "Import key pair (PKCS#12)");
				// The PKCS#12 file is expected to hold the key of the first node under Signing
				// 2027.
				Assert.Equal(Modulus(form, Ui.Select(form, "Signing 2027").Nodes[0]), Modulus(form, Ui.Select(form, "Container 20").Nodes[0]));
			});
		}

		[Fact]
		public void DeleteKeyPairRemovesIt()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "Exchange key");
				Ui.Click(form, "Delete key pair");
				Ui.Call(form, "RefreshCard");
				// Only Exchange key is gone; the other key pair, the certificates and the request
				// stay in the container.
				Assert.Equal(new[] { "Signature key", "Jan Novak", "Jan Novak (encryption)", "Request 2026" }, Ui.Children(form, "Signing 2026"));
			});
		}

		[Fact]
		public void RenameContainerRefusesAnExistingName()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "Signing 2027");
				Ui.OnDialog("RenameContainerForm", dialog => Ui.Accept(dialog, "textContainer", "Signing 2026"));
				Ui.OnMessage(messages);
				Ui.Click(form, "Rename container");
				Assert.Equal(new[] { string.Format(Texts.ContainerExists, "Signing 2026") }, messages);
				Ui.OnDialog("RenameContainerForm", dialog => Ui.Accept(dialog, "textContainer", "Renewal"));
				Ui.Click(form, "Rename container");
				Assert.Equal("Renewal", Ui.Field<TreeView>(form, "tree").SelectedNode.Text);
				Assert.Contains("<h3>Container: Renewal</h3>", Ui.View(form));
				Ui.Call(form, "RefreshCard");
				// The rebuilt tree shows that the new name reached the card, not just the tree
				// node.
				Assert.Equal(new[] { "Signing 2026", "Renewal" }, Ui.Children(form, "My certificates"));
			});
		}

		[Fact]
		public void MarkContainerWinlogonMarksThatContainerOnly()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "Signing 2027");
				Ui.Click(form, "Use for Windows logon");
				Ui.Select(form, "Signing 2027");
				Assert.Contains("<th>Windows logon</th><td>yes</td>", Ui.View(form));
				// Marking one container sets every other container's mark to 0, so Signing 2026
				// must now read no.
				Ui.Select(form, "Signing 2026");
				Assert.Contains("<th>Windows logon</th><td>no</td>", Ui.View(form));
			});
		}

		[Fact]
		public void DeleteContainerRemovesAllItHolds()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "Signing 2026");
				Ui.Click(form, "Delete container");
				Ui.Call(form, "RefreshCard");
				Assert.Equal(new[] { "Signing 2027" }, Ui.Children(form, "My certificates"));
				// The container's key pair and request must go with it.
				Assert.DoesNotContain(Ui.Nodes(Ui.Field<TreeView>(form, "tree").Nodes), n => n.Text == "Exchange key" || n.Text == "Request 2026");
			});
		}

		[Fact]
		public void ChangesAndProtectedFilesAreRefusedWhileTheirPinIsBlocked()
		{
			// An attempt count of 0 blocks the PIN, and the card then refuses every change; here a
			// file delete is refused and the file stays.
			Ui.NewCard(xml => xml.Replace("<pin><init>1</init><attempt>3</attempt>", "<pin><init>1</init><attempt>0</attempt>"));
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.Select(form, "readme.txt");
				Ui.OnMessage(messages);
				Ui.Click(form, "Delete file");
				Assert.Equal(new[] { Texts.CardErrNoAccess }, messages);
				Assert.Equal(new[] { "readme.txt" }, Ui.Children(form, "Public files"));
			});

			// A blocked store PIN guards the protected files: reading and importing them.
			string dir = Ui.NewCard(xml => xml.Replace("<storePin><init>0</init><attempt>3</attempt>", "<storePin><init>1</init><attempt>0</attempt>"));
			string file = Path.Combine(dir, "hello.txt");
			File.WriteAllText(file, "Hello card");
			form = new ApplicationForm();
			messages.Clear();
			Ui.Run(form, () =>
			{
				Ui.OnMessage(messages);
				Ui.Select(form, "notes.txt");
				Ui.Select(form, "Protected files");
				Ui.OnFileDialog(file);
				Ui.OnMessage(messages);
				Ui.Click(form, "Import protected file");
				// One refusal comes from reading notes.txt when it is selected, the other from the
				// import, and the import adds nothing.
				Assert.Equal(new[] { "Access is denied to this file.", "Access is denied to this file." }, messages);
				Assert.Equal(new[] { "notes.txt" }, Ui.Children(form, "Protected files"));
			});
		}
	}
}
