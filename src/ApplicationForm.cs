/*
 * Main window of a smart-card manager. When shown, it asks for a reader, loads the card's metadata
 * as XML through a COM card object, and shows it two ways: as a tree on the left and as
 * XSLT-rendered HTML in the embedded browser on the right. Selecting a tree node fetches that
 * item's certificate, key pair or file from the card on first use and appends it as a data child
 * of the node's XML element, so later renders and exports include it. Menus are rebuilt for each
 * node from the PIN and PUK state held in the card XML, and each menu item carries the node's
 * MyNodeData in its Tag. Card-changing operations either patch the XML and the tree in place or
 * reload the card and rebuild the whole tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Microsoft.Win32;
using SecureStore.Manager.Properties;
using SecureStoreMgr;

namespace SecureStore.Manager
{
	/// <summary>
	/// COM visibility is required because the constructor sets this form as the browser's
	/// ObjectForScripting, which lets script in the rendered page call the form's public members.
	/// </summary>
	[ComVisible(true)]
	public class ApplicationForm : System.Windows.Forms.Form
	{
#region Fields

		private string _reader_field = String.Empty;
		/// <summary>
		/// Setting a reader enables or disables the second main-menu item, which MakeMainMenu
		/// creates as the delete wizard. MakeMainMenu must therefore have run before the first
		/// assignment, or Items[1] does not exist. The field initializer above bypasses this
		/// setter, so the menu is not touched at construction.
		/// </summary>
		private string _reader {
			get { return _reader_field;}
			set
			{
				mainMenu.Items[1].Enabled = (value != "");
			_reader_field = value; }
		}
		/// <summary>
		/// Reader status string taken back from ReadersForm. Only the value "CARD_PRESENT" allows
		/// PIN counter refreshes and full node menus; any other value reduces every menu to
		/// Refresh.
		/// </summary>
		private string _status = String.Empty;
		/// <summary>
		/// The COM manager and card objects are released with FinalReleaseComObject rather than
		/// left to the garbage collector, in SelectCard and in Dispose.
		/// </summary>
		private CardManager _cardManager;
		private card _card;
		/// <summary>
		/// Reader list XML and its compiled stylesheet. LoadReadersList fills the list and
		/// TransformReadersList renders it.
		/// </summary>
		private XmlDocument _readersXml;
		private XslCompiledTransform _readersXsl;

		/// <summary>
		/// Shared card model. Every tree node's MyNodeData points at an element in this document,
		/// lazily loaded data children are appended to it, and TransformCard renders it. LoadCard
		/// replaces its whole content, so every call site follows a reload with LoadTreeView to
		/// rebind the tree.
		/// </summary>
		private XmlDocument _cardXml;
		private XslCompiledTransform _cardXsl;

		/// <summary>
		/// Passed to the first ReadersForm only. ShowReadersForm clears it after the first dialog,
		/// whatever that dialog returns.
		/// </summary>
		private bool _isFirstSelectReader = true;
		/// <summary>
		/// Smart-card result codes compared against (uint)COMException.ErrorCode in ChangePin and
		/// UnblockPin.
		/// </summary>
		private const uint SCARD_W_WRONG_CHV = 0x8010006B;
		private const uint SCARD_W_CHV_BLOCKED = 0x8010006C;
		private const uint SCARD_W_CANCELLED_BY_USER = 0x8010006E;
		/// <summary>
		/// Values copied into CRYPT_KEY_PROV_INFO and CertSetCertificateContextProperty by
		/// RegisterCertificate. The property id is an int to match the P/Invoke signature.
		/// </summary>
		private uint PROV_RSA_FULL = 1;
		private uint CERT_SET_KEY_CONTEXT_PROP_ID = 1;
		private int CERT_KEY_PROV_INFO_PROP_ID = 2;
		/// <summary>
		/// Both menus are reused. MakeContextMenuByNode clears and refills them each time a node is
		/// selected or clicked.
		/// </summary>
		private ContextMenuStrip treeContextMenu = new ContextMenuStrip();
		private ContextMenuStrip webContextMenu = new ContextMenuStrip();

		public CardManager CardManager
		{
			get { return _cardManager; }
		}

#endregion

		/// <summary>
		/// Locks the browser down so it shows only what the form renders. Every render first sets
		/// AllowNavigation to true, then assigns DocumentText, and web_DocumentCompleted turns
		/// navigation off again. Turning off the browser's own shortcuts and context menu hands
		/// those inputs to the form's KeyDown handler and to webContextMenu.
		/// </summary>
		public ApplicationForm()
		{
			InitializeComponent();
			web.AllowNavigation = false;
			web.AllowWebBrowserDrop = false;
			web.WebBrowserShortcutsEnabled = false;
			web.IsWebBrowserContextMenuEnabled = false;
			web.ScriptErrorsSuppressed = true;
			web.ObjectForScripting = this;
		}

		/// <summary>
		/// Calling OnKeyDown raises the form's KeyDown event, so ApplicationForm_KeyDown also
		/// handles keys pressed while the browser has focus.
		/// </summary>
		private void web_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			//NOTE: efault webbrowsoru nefunguje single key shortcut.. dava mi alternativu na WsbBrowser(MouseUp + KeyDown)
			OnKeyDown(new KeyEventArgs(e.KeyData));
		}

		/// <summary>
		/// The form has KeyPreview set, so this handler sees keys from the tree too. Alt+F4 closes
		/// the form, Ctrl+O opens reader selection, Ctrl+A loads everything and renders the whole
		/// card, and F5 refreshes the card. Any exception is shown in a message box.
		/// </summary>
		private void ApplicationForm_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.Alt && (e.KeyCode == Keys.F4))
				{
					e.Handled = true;
					ExitApplication();
				}
				else if (e.Control && (e.KeyCode == Keys.O))
				{
					e.Handled = true;
					SelectReader();
				}
				else if (e.Control && (e.KeyCode == Keys.A))
				{
					// Ctrl+A finds nodes by the Name that LoadTreeView sets. "Certificate" matches
					// my, other and CA certificates. File nodes get no Name, so public and
					// protected file contents are not loaded here. Items already holding their
					// data child are skipped.
					e.Handled = true;
					foreach (TreeNode node in tree.Nodes.Find("Certificate", true))
					{
						if (((MyNodeData)node.Tag).XmlNode.SelectSingleNode("dataCertificate") == null)
							LoadCertificate((MyNodeData)node.Tag);
					}
					foreach (TreeNode node in tree.Nodes.Find("KeyPair", true))
					{
						if (((MyNodeData)node.Tag).XmlNode.SelectSingleNode("dataKeyPair") == null)
							LoadKeyPair((MyNodeData)node.Tag);
					}
					foreach (TreeNode node in tree.Nodes.Find("Request", true))
					{
						if (((MyNodeData)node.Tag).XmlNode.SelectSingleNode("dataFile") == null)
							LoadFile((MyNodeData)node.Tag);
					}
					// An empty id makes TransformCard add export=true, so the whole card is
					// rendered rather than one node.
					web.AllowNavigation = true;
					web.DocumentText = TransformCard(String.Empty);
				}
				else if (e.KeyCode == Keys.F5)
				{
					e.Handled = true;
					// F5 refreshes the current reader. Before any reader has been chosen, it opens
					// selection instead.
					if (_reader != String.Empty)
						RefreshCard();
					else
						SelectReader();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#region XML processing


		/// <summary>
		/// Builds the document that both exports save. The card XML is copied through InnerXml, so
		/// removals here leave the live model intact. A stylesheet processing instruction pointing
		/// at Card.xslt is inserted before the root. Loaded contents of public and protected files
		/// are dropped, while certificate, key pair and request data stay, because requests sit
		/// under containers rather than under the two file groups.
		/// </summary>
		protected XmlDocument makeExportXmlDoc()
		{
			XmlDocument CardExport = new XmlDocument();
			// With no resolver, no external resources are fetched while the copy is parsed.
			CardExport.XmlResolver = null;
			CardExport.LoadXml(_cardXml.InnerXml);

			var xmle = CardExport.CreateProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"Card.xslt\"");
			CardExport.InsertBefore(xmle, CardExport.DocumentElement);

			XmlNodeList data = CardExport.DocumentElement.SelectNodes("" +
				"(publicFiles/publicFile/dataFile)|" +
				"(protectedFiles/protectedFile/dataFile)");
			foreach (XmlNode node in data) node.ParentNode.RemoveChild(node);

			return CardExport;
		}

		/// <summary>
		/// Saves the export document as raw XML. The default name matches what the embedded
		/// stylesheet reference expects beside it only if the user also supplies Card.xslt.
		/// </summary>
		public void ExportXml()
		{
			saveFileDialog.Filter = "";
			saveFileDialog.FileName = "Card.xml";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				XmlDocument CardExport = makeExportXmlDoc();
				CardExport.Save(saveFileDialog.FileName);
			}
		}

		/// <summary>
		/// Renders the export document with the card stylesheet, passing only the language. No id
		/// or export parameter is passed, unlike TransformCard. The HTML is written as UTF-8 to the
		/// chosen path.
		/// </summary>
		public void ExportHtml()
		{
			saveFileDialog.Filter = "";
			saveFileDialog.FileName = "Card.htm";

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				XmlDocument CardExport = makeExportXmlDoc();
				XsltArgumentList XsltArgs = new XsltArgumentList();
				XsltArgs.AddParam("lang", "", Texts.Lang);
				StringWriter Writer = new StringWriter();
				_cardXsl.Transform(CardExport, XsltArgs, Writer);
				// Clears any temporary files the compiled transform kept from this run, as
				// TransformCard and TransformReadersList also do.
				_cardXsl.TemporaryFiles.Delete();
				
				File.WriteAllText(saveFileDialog.FileName,
                    Writer.ToString(), Encoding.UTF8);
			}
		}

		#endregion
		#region Tree events

		/// <summary>
		/// Runs before the tree changes selection and loads the node's card data on first use;
		/// setting Cancel keeps the previous node selected. The Info node refreshes PIN counters.
		/// Certificates and key pairs load unless their data child already exists. Files and
		/// requests load the same way, except that a protected file is refused while the store PIN
		/// is uninitialised, and an empty read from the card also cancels. On any error the
		/// selection is cancelled and the Info view is refreshed so counters reflect failed
		/// attempts.
		/// </summary>
		private void tree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			try
			{
				MyNodeData data = (MyNodeData)e.Node.Tag;
				if (data.Type == MyNodeType.Info)
				{
					ReloadPinAttempts();
				}
				else if (data.Type == MyNodeType.MyCertificate
					|| data.Type == MyNodeType.OtherCertificate
					|| data.Type == MyNodeType.CaCertificate)
				{
					if (data.XmlNode.SelectSingleNode("dataCertificate") == null)
						LoadCertificate(data);
				}
				else if (data.Type == MyNodeType.PublicFile
					|| data.Type == MyNodeType.ProtectedFile
					|| data.Type == MyNodeType.Request)
				{
					if (data.Type == MyNodeType.ProtectedFile)
					{
						// The leading // searches from the document root, so this reads the
						// card-wide info/storePin element whichever file node is being selected.
						if (data.XmlNode.SelectSingleNode("//storePin/init").InnerText == "0")
						{
							MessageBox.Show(Texts.StorePinNotInit, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							e.Cancel = true;
						}
					}
					if (e.Cancel == false)
					{
						if (data.XmlNode.SelectSingleNode("dataFile") == null)
						{
							// LoadFile returns false when the card hands back an empty string; the
							// selection is cancelled and nothing is appended, so the next
							// selection tries again.
							if (LoadFile(data) == false)
							{
								e.Cancel = true;
							}
						}
					}
				}
				else if (data.Type == MyNodeType.KeyPair)
				{
					if (data.XmlNode.SelectSingleNode("dataKeyPair") == null)
						LoadKeyPair(data);
				}
			}
			catch (COMException ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
				RefreshInfoTreeNode();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
				RefreshInfoTreeNode();
			}
		}

		/// <summary>
		/// After a selection succeeds, the tool bar and the browser's context menu are rebuilt for
		/// the node and the node is rendered by its Id. BeforeSelect has already appended any data
		/// the stylesheet needs.
		/// </summary>
		private void tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			try
			{
				MyNodeData data = (MyNodeData)e.Node.Tag;
				MakeToolMenuByNode(toolMenu, data);
				MakeContextMenuByNode(webContextMenu, data);
				web.ContextMenuStrip = webContextMenu;
				web.AllowNavigation = true;
				web.DocumentText = TransformCard(data.Id);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The menu is built for the right-clicked node without selecting it, so BeforeSelect's
		/// lazy loading does not run for it.
		/// </summary>
		private void tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				MyNodeData data = (MyNodeData)e.Node.Tag;
				MakeContextMenuByNode(treeContextMenu, data);
				treeContextMenu.Show(tree.PointToScreen(e.Location));
			}
		}

		private void tree_KeyDown(object sender, KeyEventArgs e)
		{
			// An empty tree (no card loaded) has no selected node, and so no menu.
			if (e.KeyCode == Keys.Apps && tree.SelectedNode != null)
			{
				e.Handled = true;
				MyNodeData data = (MyNodeData)tree.SelectedNode.Tag;
				MakeContextMenuByNode(treeContextMenu, data);
				// Opens the menu at the tree's top-left corner, since a key press has no mouse
				// position.
				treeContextMenu.Show(tree.PointToScreen(new Point(0, 0)));
			}
		}

		/// <summary>
		/// Turns navigation off after each render completes, so links in the page cannot replace
		/// it. Renders re-enable navigation just before they assign DocumentText.
		/// </summary>
		private void web_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			web.AllowNavigation = false;
		}

		#endregion
		#region ApplicationForm

		/// <summary>
		/// Creates the card manager, sets the title, loads both stylesheets from resources and
		/// builds the menus with no node. The tool bar stays hidden because no reader is set yet.
		/// Any failure shows a message and closes the form.
		/// </summary>
		private void ApplicationForm_Load(object sender, EventArgs e)
		{
			string objectName = "Config";
			try
			{
				// objectName is updated just before the COM object is created, so the error
				// message in the catch block names it.
				objectName = "CardManager";
				_cardManager = new CardManager();

				// The version suffix in the title differs for one customer code.
				if (Program.Config.CustomerCode != CustomerCode.PELVARIO)
					this.Text = Texts.ApplicationFormTitle + " (v. " + Program.Config.Version + ")";
				else
					this.Text = Texts.ApplicationFormTitle + " (v. " + Program.Config.Version + " - CONTOSO GUILD)";

				web.DocumentText = Properties.Resources.Blank_htm;

				_readersXml = new XmlDocument();
				_readersXml.XmlResolver = null;
				_readersXsl = new XslCompiledTransform();
				_readersXsl.Load(new XPathDocument(new StringReader(Properties.Resources.Readers_xslt)));
				_cardXml = new XmlDocument();
				_cardXml.XmlResolver = null;
				_cardXsl = new XslCompiledTransform();
				_cardXsl.Load(new XPathDocument(new StringReader(Properties.Resources.Card_xslt)));
				// Wired here rather than in the designer code, so the card menu can be rebuilt
				// just before it opens; see webContextMenu_Opening.
				webContextMenu.Opening += webContextMenu_Opening;

				// Must run before any _reader assignment, because that setter indexes
				// mainMenu.Items[1].
				MakeMainMenu(mainMenu, null);
				MakeToolMenuByNode(toolMenu, null);
			}
			catch (COMException ex)
			{
				string message;
				// This specific COM error code is reported as a failure to create the object named
				// in objectName.
				if (ex.ErrorCode == -2147221163)
					message = "Creating the " + objectName + " object failed.\n" + ex.Message;
				else
					message = ex.Message;
				MessageBox.Show(message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				Close();
			}
		}

		/// <summary>
		/// Turns one specific COM error code into the localised no-access text and passes any other
		/// code's own message through. The three delete methods use it.
		/// </summary>
		public string GetMsgComException(COMException ex)
		{
			string message;
			if (ex.ErrorCode == -2146435033)
				message = Texts.CardErrNoAccess;
			else
				message = ex.Message;
			return message;
		}

		/// <summary>
		/// Shown fires after Load, so the card manager and the menus already exist when reader
		/// selection opens.
		/// </summary>
		private void ApplicationForm_Shown(object sender, EventArgs e)
		{
			// toto se vola nutne automaticky po OnLoad
			try
			{
				SelectReader();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}

		#endregion
		#region Reader management

		/// <summary>
		/// Hands the current reader, status and first-call flag to ReadersForm. On OK it takes back
		/// the reader and status and rebuilds the tree. LoadTreeView builds from _cardXml as it
		/// stands at that moment; nothing in this method loads card metadata itself. With reload
		/// set to true, the same dialog serves as a refresh of the current reader.
		/// </summary>
		private void ShowReadersForm(bool reload)
		{
			ReadersForm formReaders = null;
			try
			{
				formReaders = new ReadersForm();
				formReaders.IsFirstSelectReader = _isFirstSelectReader;
				_isFirstSelectReader = false;
				formReaders.Reload = reload;
				formReaders.Reader = _reader;
				formReaders.Status = _status;
				if (formReaders.ShowDialog(this) == DialogResult.OK)
				{
					_reader = formReaders.Reader;
					_status = formReaders.Status;
					LoadTreeView();
				}
			}
			finally
			{
				if (formReaders != null) formReaders.Dispose();
			}
		}

		/// <summary>
		/// Replaces the reader list with the XML string the card manager returns.
		/// </summary>
		public void LoadReadersList()
		{
			string readersXml = _cardManager.GetListReaders();
			_readersXml.LoadXml(readersXml);
		}

		/// <summary>
		/// Returns true only when the list has exactly one reader element, and then fills the
		/// outputs from its id attribute and its hid, label and status children. The outputs keep 0
		/// or null otherwise. Exceptions are swallowed, so an unloaded list, which has a null
		/// DocumentElement, yields false.
		/// </summary>
		public bool IsOnlyOneReader(out int id, out uint hid, out string label, out string status)
		{
			bool isOnlyOne = false;
			id = 0;
			hid = 0;
			label = null;
			status = null;
			try
			{
				XmlNodeList NodeList = _readersXml.DocumentElement.SelectNodes("reader");
				isOnlyOne = (NodeList.Count == 1);
				if (isOnlyOne)
				{
					id = Int32.Parse(NodeList[0].Attributes["id"].Value);
					hid = UInt32.Parse(NodeList[0]["hid"].InnerText);
					label = NodeList[0]["label"].InnerText;
					status = NodeList[0]["status"].InnerText;
				}
			}
			catch
			{
			}
			return isOnlyOne;
		}

		/// <summary>
		/// Returns the status of the first reader whose label equals the name exactly. It returns
		/// an empty string when none matches or when the list cannot be read.
		/// </summary>
		public string GetStatus(string readerName)
		{
			string status = String.Empty;
			try
			{
				foreach (XmlNode reader in _readersXml.DocumentElement.SelectNodes("reader"))
				{
					if (reader["label"].InnerText == readerName)
					{
						status = reader["status"].InnerText;
						break;
					}
				}
			}
			catch
			{
			}
			return status;
		}

		/// <summary>
		/// Renders the reader list to HTML with the UI language as the stylesheet's lang parameter.
		/// </summary>
		public String TransformReadersList()
		{
			XsltArgumentList XsltArgs = new XsltArgumentList();
			XsltArgs.AddParam("lang", "", Texts.Lang);
			StringWriter Writer = new StringWriter();
			_readersXsl.Transform(_readersXml, XsltArgs, Writer);
			_readersXsl.TemporaryFiles.Delete();
			return Writer.ToString();
		}

		#endregion
		#region Card management

		/// <summary>
		/// Fully releases the previous card COM object before requesting one for the new reader, so
		/// at most one card object is held.
		/// </summary>
		public void SelectCard(string reader)
		{
            if (_card != null)
			{
				Marshal.FinalReleaseComObject(_card);
				_card = null;
			}
			_card = _cardManager.GetCard(reader);
		}

		/// <summary>
		/// Replaces the card model with the card's metadata; reload is passed straight to
		/// GetMetaData. Each validTo element holds a hexadecimal FILETIME and is rewritten as local
		/// time in the current culture. For example, "0" parses to 0, which FromFileTimeUtc gives
		/// as 1 January 1601 00:00 UTC before the local conversion. Text that is not hex becomes
		/// "?" and shows one message box per element. Finally the texts element is filled with
		/// localised strings for the stylesheet.
		/// </summary>
		public void LoadCard(bool reload)
		{
			string input = _card.GetMetaData(reload);
			_cardXml.LoadXml(input);
			//formatovani validTo
			foreach (XmlNode node in _cardXml.SelectNodes("//validTo"))
			{
				try
				{
					long fileTime = long.Parse(node.InnerText, NumberStyles.HexNumber);
					DateTime utcTime = DateTime.FromFileTimeUtc(fileTime);
					DateTime localTime = utcTime.ToLocalTime();
					node.InnerText = localTime.ToString();
				}
				catch (FormatException ex)
				{
					node.InnerText = "?";
					MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch (ArgumentNullException ex)
				{
					node.InnerText = "?";
					MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			//texty
			_cardXml.DocumentElement.SelectSingleNode("texts").InnerXml = Texts.GetXmlByLang();
		}

		/// <summary>
		/// Renders the card model for one node Id with the UI language. An empty id also sets
		/// export to true, which the Ctrl+A path uses to render everything.
		/// </summary>
		public String TransformCard(string id)
		{
			XsltArgumentList XsltArgs = new XsltArgumentList();
			XsltArgs.AddParam("lang", "", Texts.Lang);
			XsltArgs.AddParam("id", "", id);
			if (id == string.Empty)
				XsltArgs.AddParam("export", "", "true");
			StringWriter Writer = new StringWriter();
			_cardXsl.Transform(_cardXml, XsltArgs, Writer);
			_cardXsl.TemporaryFiles.Delete();
			return Writer.ToString();
		}

		/// <summary>
		/// Rebuilds the whole tree from the card model in a fixed order: info, my certificates
		/// (containers holding certificates, key pairs and requests), other certificates, CA
		/// certificates, public files and protected files. Groups missing from the XML are skipped.
		/// Each node's Tag comes from MyNodeData.Set, which receives both the XML element and the
		/// tree node. The image numbers are imageList indexes: 9 card, 2 certificate, 1 folder, 3
		/// keys, 6 request, 4 file and 5 protected file.
		/// </summary>
		private void LoadTreeView()
		{
			tree.Focus();
			tree.Nodes.Clear();
			TreeNode node1, node2, node3;
            XmlNode groupNode;

      groupNode = _cardXml.DocumentElement.SelectSingleNode ("info");
      if (groupNode != null)
      {
        node1 = new TreeNode ();
        node1.Tag = MyNodeData.Set (groupNode, node1);
        node1.Text = ((MyNodeData)node1.Tag).Label;
        node1.SelectedImageIndex = node1.ImageIndex = 9;
        tree.Nodes.Add (node1);
      }
      groupNode = _cardXml.DocumentElement.SelectSingleNode ("myCertificates");
      if (groupNode != null)
      {
        node1 = new TreeNode ();
        node1.Tag = MyNodeData.Set (groupNode, node1);
        node1.Text = ((MyNodeData)node1.Tag).Label;
        node1.SelectedImageIndex = node1.ImageIndex = 2;
        tree.Nodes.Add (node1);
        foreach (XmlNode xmln_container in groupNode.SelectNodes ("containers/container"))
        {
          node2 = new TreeNode ();
          node2.Tag = MyNodeData.Set (xmln_container, node2);
          node2.Text = ((MyNodeData)node2.Tag).Label;
          node2.SelectedImageIndex = node2.ImageIndex = 1;
          node1.Nodes.Add (node2);
          // The union keeps document order, so certificates, key pairs and requests appear in the
          // order the card lists them.
          foreach (XmlNode xmln_certOrKeyOrReq in xmln_container.SelectNodes ("myCertificate|keyPair|request"))
          {
            node3 = new TreeNode ();
            node3.Tag = MyNodeData.Set (xmln_certOrKeyOrReq, node3);
            node3.Text = ((MyNodeData)node3.Tag).Label;

            // Any child that is neither a certificate nor a key pair is treated as a request. The
            // Name set here is what the Ctrl+A search looks for.
            switch (xmln_certOrKeyOrReq.Name)
            {
              case "myCertificate":
                node3.SelectedImageIndex = node3.ImageIndex = 2;
                node3.Name = "Certificate";
                break;
              case "keyPair":
                node3.SelectedImageIndex = node3.ImageIndex = 3;
                node3.Name = "KeyPair";
                break;
              default:
                node3.SelectedImageIndex = node3.ImageIndex = 6;
                node3.Name = "Request";
                break;
            }

            node2.Nodes.Add (node3);
          }
        }
      }
      groupNode = _cardXml.DocumentElement.SelectSingleNode ("otherCertificates");
      if (groupNode != null)
      {
        node1 = new TreeNode ();
        node1.Tag = MyNodeData.Set (groupNode, node1);
        node1.Text = ((MyNodeData)node1.Tag).Label;
        node1.SelectedImageIndex = node1.ImageIndex = 2;
        tree.Nodes.Add (node1);
        foreach (XmlNode xmln_certificate in groupNode.SelectNodes ("otherCertificate"))
        {
          node2 = new TreeNode ();
          node2.Tag = MyNodeData.Set (xmln_certificate, node2);
          node2.Text = ((MyNodeData)node2.Tag).Label;
          node2.SelectedImageIndex = node2.ImageIndex = 2;
          node2.Name = "Certificate";
          node1.Nodes.Add (node2);
        }
      }
      groupNode = _cardXml.DocumentElement.SelectSingleNode ("caCertificates");
      if (groupNode != null)
      {
        node1 = new TreeNode ();
        node1.Tag = MyNodeData.Set (groupNode, node1);
        node1.Text = ((MyNodeData)node1.Tag).Label;
        node1.SelectedImageIndex = node1.ImageIndex = 2;
        tree.Nodes.Add (node1);
        foreach (XmlNode xmln_certificate in groupNode.SelectNodes ("caCertificate"))
        {
          node2 = new TreeNode ();
          node2.Tag = MyNodeData.Set (xmln_certificate, node2);
          node2.Text = ((MyNodeData)node2.Tag).Label;
          node2.SelectedImageIndex = node2.ImageIndex = 2;
          node2.Name = "Certificate";
          node1.Nodes.Add (node2);
        }
      }
      groupNode = _cardXml.DocumentElement.SelectSingleNode ("publicFiles");
      if (groupNode != null)
      {
        node1 = new TreeNode ();
        node1.Tag = MyNodeData.Set (groupNode, node1);
        node1.Text = ((MyNodeData)node1.Tag).Label;
        node1.SelectedImageIndex = node1.ImageIndex = 4;
        tree.Nodes.Add (node1);
        foreach (XmlNode xmln_file in groupNode.SelectNodes ("publicFile"))
        {
          node2 = new TreeNode ();
          node2.Tag = MyNodeData.Set (xmln_file, node2);
          node2.Text = ((MyNodeData)node2.Tag).Label;
          node2.SelectedImageIndex = node2.ImageIndex = 4;
          node1.Nodes.Add (node2);
        }
      }
      groupNode = _cardXml.DocumentElement.SelectSingleNode ("protectedFiles");
      if (groupNode != null)
      {
        node1 = new TreeNode ();
        node1.Tag = MyNodeData.Set (groupNode, node1);
        node1.Text = ((MyNodeData)node1.Tag).Label;
        node1.SelectedImageIndex = node1.ImageIndex = 5;
        tree.Nodes.Add (node1);
        foreach (XmlNode xmln_file in groupNode.SelectNodes ("protectedFile"))
        {
          node2 = new TreeNode ();
          node2.Tag = MyNodeData.Set (xmln_file, node2);
          node2.Text = ((MyNodeData)node2.Tag).Label;
          node2.SelectedImageIndex = node2.ImageIndex = 5;
          node1.Nodes.Add (node2);
        }
      }
			// Selecting the first root node fires BeforeSelect and AfterSelect. For the info
			// group, that refreshes PIN counters and renders the card summary.
			tree.ExpandAll();
			tree.SelectedNode = tree.Nodes[0];
		}

		/// <summary>
		/// Rereads PIN and PUK counters into the model. If the Info node is selected, it also
		/// rebuilds the tool bar and re-renders, so changed counters show at once. It is called
		/// after PIN operations and failed card calls. Every exception, such as having no selected
		/// node, is swallowed.
		/// </summary>
		private void RefreshInfoTreeNode()
		{
			try
			{
				ReloadPinAttempts();
				MyNodeData data = (MyNodeData)tree.SelectedNode.Tag;
				if (data.Type == MyNodeType.Info) {
					MakeToolMenuByNode(toolMenu, data);
					web.AllowNavigation = true;
					web.DocumentText = TransformCard(data.Id);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only while a card is present, copies the PIN and PUK attempt counts and the store PIN's
		/// init flag and attempts into the info element. MakeContextMenuByNode reads these texts,
		/// where "0" means uninitialised or blocked.
		/// </summary>
		private void ReloadPinAttempts()
		{
			if (_status == "CARD_PRESENT")
			{
				XmlNode info = _cardXml.DocumentElement.SelectSingleNode("info");

				int pinAttempt = _card.GetAuthIdAttempt(CardAuthId.Pin);
				info.SelectSingleNode("pin/attempt").InnerText = pinAttempt.ToString();
				int pukAttempt = _card.GetAuthIdAttempt(CardAuthId.Puk);
				info.SelectSingleNode("puk/attempt").InnerText = pukAttempt.ToString();
				bool storePinInit = _card.GetAuthIdInit(CardAuthId.StorePin);
				info.SelectSingleNode("storePin/init").InnerText = storePinInit ? "1" : "0";
				int storePinAttempt = _card.GetAuthIdAttempt(CardAuthId.StorePin);
				info.SelectSingleNode("storePin/attempt").InnerText = storePinAttempt.ToString();
			}
		}

		/// <summary>
		/// Fetches the certificate by the node's Hid and appends a dataCertificate element, so
		/// BeforeSelect will not fetch it again. The element holds subject and issuer lines, a
		/// qualified flag, validity, serial number in hex and, if short enough, decimal, the key
		/// type and size, the public key in hex, and a value taken from the subject alternative
		/// name.
		/// </summary>
		private void LoadCertificate(MyNodeData data)
		{
			string b64cert = _card.GetCertificate(data.Hid);

			StringBuilder sb = new StringBuilder();
			X509Certificate2 cer = new X509Certificate2(Convert.FromBase64String(b64cert));

			string subject = cer.SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines | X500DistinguishedNameFlags.DoNotUseQuotes);
			// Splitting on the newline characters separates at both \r and \n; RemoveEmptyEntries
			// drops the empty piece between them.
			foreach (string subjectItem in subject.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
			{
                // Only the text after the last space is kept. For example, "SERIALNUMBER=ICA -
                // 123" yields "123", and a line with no space is kept whole because LastIndexOf
                // returns -1.
                if (subjectItem.Contains("SERIALNUMBER=ICA")) //NOTE: specificky element SERIALNUMBER
                {
                    sb.AppendFormat("<icaSN><![CDATA[{0}]]></icaSN>", subjectItem.Substring(subjectItem.LastIndexOf(' ') + 1));
                }
                else
                {
                    sb.AppendFormat("<subject><![CDATA[{0}]]></subject>", subjectItem);
                }
			}

			string issuer = cer.IssuerName.Decode(X500DistinguishedNameFlags.UseNewLines | X500DistinguishedNameFlags.DoNotUseQuotes);
			foreach (string issuerItem in issuer.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
			{
				sb.AppendFormat("<issuer><![CDATA[{0}]]></issuer>", issuerItem);
			}

			int isQC = 0;

			// The flag is 1 when either name contains both substrings, ignoring case. A match at
			// index 0 is not counted because the test is greater than zero.
			if (((issuer.IndexOf("I.CA", StringComparison.OrdinalIgnoreCase) > 0) &&
				 (issuer.IndexOf("QUALIFIED", StringComparison.OrdinalIgnoreCase) > 0))
				||
				((subject.IndexOf("I.CA", StringComparison.OrdinalIgnoreCase) > 0) &&
				 (subject.IndexOf("QUALIFIED", StringComparison.OrdinalIgnoreCase) >
				  0)))
				isQC = 1;

			sb.AppendFormat("<qc>{0}</qc>", isQC);
			sb.AppendFormat("<validity>{0} - {1}</validity>", cer.NotBefore, cer.NotAfter);
			sb.AppendFormat("<serialNumber>{0} (hex)</serialNumber>", cer.SerialNumber);
			// The decimal form is added only for 1 to 16 hex digits, the most that Int64.Parse
			// accepts. For example, "0A1B" yields 2587.
			if (cer.SerialNumber.Length > 0 && cer.SerialNumber.Length <= 16)
				sb.AppendFormat("<serialNumber>{0} (dec)</serialNumber>", Int64.Parse(cer.SerialNumber, NumberStyles.HexNumber));
			sb.AppendFormat("<keyType>{0} ({1} Bits)</keyType>", cer.PublicKey.Oid.FriendlyName, cer.PublicKey.Key.KeySize);
			sb.AppendFormat("<publicKeyValue>{0}</publicKeyValue>", cer.PublicKey.EncodedKeyValue.Format(false));

			foreach (X509Extension extension in cer.Extensions)
			{
				if (extension.Oid.Value == "2.5.29.17")
				{
					foreach (string line in extension.Format(true).Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
					{
						if (line.Contains("1.3.6.1.4.1.11801.2.1"))
						{
							string hexDer = line.Substring(line.IndexOf('=') + 1).Replace(" ", "");
							byte[] der = new byte[hexDer.Length / 2];
							for (int i = 0; i < der.Length; i++)
								der[i] = byte.Parse(hexDer.Substring(i * 2, 2), NumberStyles.HexNumber);
							if (der[0] == 0x0C)
								sb.AppendFormat("<mpsv><![CDATA[{0}]]></mpsv>", Encoding.UTF8.GetString(der, 2, der.Length - 2));
						}
					}
				}
			}
			
			// Releases the certificate's native resources now rather than at finalisation;
			// ViewCertificate and the other handlers do the same.
			cer.Reset();
			XmlElement xmle_data = _cardXml.CreateElement("dataCertificate");
			xmle_data.InnerXml = sb.ToString();
			data.XmlNode.AppendChild(xmle_data);
		}

		// return false => neotevirat soubor v ramci PUKU kvuli hacku vypadku tokenu
		private bool LoadFile(MyNodeData data)
		{
			// Reads the file through the card, passing the window handle and a localised reason
			// text. An empty result returns false and appends nothing. The bytes are decoded with
			// the system default code page, or with the encoding a byte order mark names, and then
			// stored in a dataFile element as described below.
			bool result = false;
			string b64data = _card.GetFile(data.Hid, Handle.ToInt64(), Texts.ReasonReadFile);
            if (b64data != String.Empty)
			{
                result = true;
				StringBuilder sb = new StringBuilder();
				StreamReader sr = new StreamReader(new MemoryStream(Convert.FromBase64String(b64data)), Encoding.Default, true);
				string line = sr.ReadToEnd();
				sr.Close();
				// Content with a NUL character is treated as binary and only flagged. Text is kept
				// with line breaks turned into <br/> and spaces into &nbsp; for HTML display.
				if (line.IndexOf('\0') == -1)
				{
					sb.Append("<binary>0</binary>");
					// CRLF is folded to LF first, so each line break becomes exactly one <br/>.
					// For example, "a b\r\nc" becomes "a&nbsp;b<br/>c".
					line = line.Replace("\r\n", "\n").Replace("\n", "<br/>").Replace(" ", "&nbsp;");
					sb.AppendFormat("<line><![CDATA[{0}]]></line>", line);
				}
				else
				{
					sb.Append("<binary>1</binary>");
				}
				XmlElement xmle_data = _cardXml.CreateElement("dataFile");
                xmle_data.InnerXml = sb.ToString();
				data.XmlNode.AppendChild(xmle_data);
			}
			return result;
		}

		/// <summary>
		/// The card returns the base64 modulus and exponent separated by '\n', and the key size is
		/// the modulus length in bits. For example, a 256-byte modulus is shown as 2048 bits. Both
		/// values are written as lowercase hex pairs, each followed by a space.
		/// </summary>
		private void LoadKeyPair(MyNodeData data)
		{
			string publicKey = _card.GetKeyPair(data.Hid, data.Part);
			StringBuilder sb = new StringBuilder();
			string[] lines = publicKey.Split('\n');
			byte[] mod = Convert.FromBase64String(lines[0]);
			byte[] exp = Convert.FromBase64String(lines[1]);
			sb.AppendFormat("<keyType>RSA ({0} Bits)</keyType>", mod.Length * 8);
			sb.Append("<modulus>");
			foreach (byte byt in mod)
				sb.AppendFormat("{0:x2} ", byt);
			sb.Append("</modulus>");
			sb.Append("<exponent>");
			foreach (byte byt in exp)
				sb.AppendFormat("{0:x2} ", byt);
			sb.Append("</exponent>");
			XmlElement xmle_data = _cardXml.CreateElement("dataKeyPair");
			xmle_data.InnerXml = sb.ToString();
			data.XmlNode.AppendChild(xmle_data);
		}
		#endregion
		#region Message processing

		/// <summary>
		/// Fetches the certificate from the card again rather than using the cached
		/// dataCertificate, and shows the system certificate dialog owned by this form.
		/// </summary>
		public void ViewCertificate(MyNodeData data)
		{
			try
			{
				string b64cert = _card.GetCertificate(data.Hid);
				X509Certificate2 cer = new X509Certificate2(Convert.FromBase64String(b64cert));
				X509Certificate2UI.DisplayCertificate(cer, Handle);
				cer.Reset();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public void SelectReader()
		{
			ShowReadersForm(false);
		}

		/// <summary>
		/// Reopens the reader dialog in reload mode, but only once a reader has been chosen.
		/// </summary>
		public void RefreshCard()
		{
			if (_reader != String.Empty)
				ShowReadersForm(true);
		}

		public void ExitApplication()
		{
            Close();
		}

		/// <summary>
		/// storePin chooses between the PIN and the store PIN. The regular PIN, and a store PIN
		/// whose change the card supports in hardware, go straight to the card with empty strings.
		/// Otherwise ChangeUnblockPinForm collects the current and new store PIN. A user cancel is
		/// dropped silently. Counters are refreshed after success and after other failures, so the
		/// menu reflects any attempts used.
		/// </summary>
		public void ChangePin(MyNodeData data, bool storePin)
		{
			ChangeUnblockPinForm formPin = null;
			CardAuthId pinId = storePin ? CardAuthId.StorePin : CardAuthId.Pin;
			try
			{
				bool hwSupported = _card.IsCommandHWSupported(pinId, CardAuthType.Change);
				if (!storePin || hwSupported)
				{
					_card.ChangeUnblockAuthId(pinId, false, hwSupported, "", "", Handle.ToInt64());
					RefreshInfoTreeNode();
				}
				else
				{
					formPin = new ChangeUnblockPinForm(ChangeUnblockPinFormType.ChangeStorePin);
					if (formPin.ShowDialog(this) == DialogResult.OK)
					{
						_card.ChangeUnblockAuthId(pinId, false, false, formPin.CurrentPinPukText, formPin.NewPinText, Handle.ToInt64());
						RefreshInfoTreeNode();
					}
				}
			}
			catch (COMException ex)
			{
				if ((uint)ex.ErrorCode != SCARD_W_CANCELLED_BY_USER)
				{
					MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					RefreshInfoTreeNode();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
			finally
			{
				if (formPin != null) formPin.Dispose();
			}
		}

		/// <summary>
		/// Follows the same path as ChangePin but with the unblock flag set, and the support check
		/// again asks about CardAuthType.Change. The form type asks for the PUK and a new store
		/// PIN.
		/// </summary>
		public void UnblockPin(MyNodeData data, bool storePin)
		{
			ChangeUnblockPinForm formPin = null;
			CardAuthId pinId = storePin ? CardAuthId.StorePin : CardAuthId.Pin;
			try
			{
				bool hwSupported = _card.IsCommandHWSupported(pinId, CardAuthType.Change);
				if (!storePin || hwSupported)
				{
					_card.ChangeUnblockAuthId(pinId, true, hwSupported, "", "", Handle.ToInt64());
					RefreshInfoTreeNode();
				}
				else
				{
					formPin = new ChangeUnblockPinForm(ChangeUnblockPinFormType.UnblockStorePin);
					if (formPin.ShowDialog(this) == DialogResult.OK)
					{
						_card.ChangeUnblockAuthId(pinId, true, false, formPin.CurrentPinPukText, formPin.NewPinText, Handle.ToInt64());
						RefreshInfoTreeNode();
					}
				}
			}
			catch (COMException ex)
			{
				string message;
				// An unblock presents the PUK, so these two codes are reported as a wrong PUK and a
				// blocked PUK.
				if ((uint)ex.ErrorCode == SCARD_W_WRONG_CHV)
					message = Texts.IncorrectPuk;
				else if ((uint)ex.ErrorCode == SCARD_W_CHV_BLOCKED)
					message = Texts.PukBlocked;
				else
					message = ex.Message;

				MessageBox.Show(message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
			finally
			{
				if (formPin != null) formPin.Dispose();
			}
		}

		/// <summary>
		/// When the card supports initialisation in hardware, it is asked with an empty PIN.
		/// Otherwise the new store PIN comes from ChangeUnblockPinForm. Counters are refreshed
		/// afterwards, and after any error.
		/// </summary>
		public void InitStorePin(MyNodeData data)
		{
			ChangeUnblockPinForm formPin = null;
			CardAuthId pinId = CardAuthId.StorePin;
			ChangeUnblockPinFormType pinType = ChangeUnblockPinFormType.InitStorePin;
			try
			{
				bool hwSupported = _card.IsCommandHWSupported(pinId, CardAuthType.Init);
				if (hwSupported)
				{
					_card.InitAuthId(pinId, "");
					RefreshInfoTreeNode();
				}
				else
				{
					formPin = new ChangeUnblockPinForm(pinType);
					if (formPin.ShowDialog(this) == DialogResult.OK)
					{
						_card.InitAuthId(pinId, formPin.NewPinText);
						RefreshInfoTreeNode();
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
			finally
			{
				if (formPin != null) formPin.Dispose();
			}
		}

		/// <summary>
		/// Does nothing when simple requests are configured. Otherwise it opens the request page:
		/// if the user's default http handler exists and its ProgId lacks the fixed token, the URL
		/// goes to the shell and that handler. If the key or value is missing, or the token is
		/// present, the fixed browser executable is started with the URL as its argument.
		/// </summary>
		public void CreateCertificateRequest(MyNodeData data)
		{
			try
			{
				if (Program.Config.SimpleRequest == false)
				{
					const string targetNew = "https://www.ca-provider.example/Secure-Store-request";
					string defaultWebBrowser = "iexplore.exe";
					using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\Shell\\Associations\\UrlAssociations\\http\\UserChoice"))
					{
						if (subKey != null)
						{
							object obj = subKey.GetValue("Progid");
							if ((obj != null) && (!obj.ToString().Contains("AppXq0fevzme2pys62n3e0fbqa7peapykr8v")))
								defaultWebBrowser = null;
						}
					}
					if (defaultWebBrowser != null)
					{
						processNewCert.StartInfo.FileName = defaultWebBrowser;
						processNewCert.StartInfo.Arguments = targetNew;
					}
					else
					{
						processNewCert.StartInfo.FileName = targetNew;
					}
					// The shell must be used for a URL as the FileName to be opened by its
					// associated handler.
					processNewCert.StartInfo.UseShellExecute = true;
					processNewCert.Start();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Mirrors the Win32 key-provider-info structure that CertSetCertificateContextProperty
		/// reads. Sequential layout and Unicode marshalling keep the field order and send the
		/// strings as wide-character pointers, so fields must not be reordered.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct CRYPT_KEY_PROV_INFO
		{
			[MarshalAs(UnmanagedType.LPWStr)]
			internal string pwszContainerName;
			[MarshalAs(UnmanagedType.LPWStr)]
			internal string pwszProvName;
			internal uint dwProvType;
			internal uint dwFlags;
			internal uint cProvParam;
			internal IntPtr rgProvParam;
			internal uint dwKeySpec;
		}

		[DllImport("CRYPT32.DLL", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern bool CertSetCertificateContextProperty(IntPtr pCertContext, int dwPropId, int dwFlags, IntPtr pvData);

		/// <summary>
		/// The group node picks the certificate type passed to the card: 1 for my, 2 for other and
		/// 3 for CA certificates. Only the CA group offers the extra *.cmf filter. Those files are
		/// sent as raw bytes, while other files are parsed as certificates and their RawData is
		/// sent. A successful import reloads the card and rebuilds the tree.
		/// </summary>
		public void ImportCertificate(MyNodeData data)
		{
			try
			{
				int certType = 0;
				byte[] der = null;
				string b64cert = null;
				if (data.Type == MyNodeType.MyCertificates)
					certType = 1;
				else if (data.Type == MyNodeType.OtherCertificates)
					certType = 2;
				else if (data.Type == MyNodeType.CaCertificates)
					certType = 3;
				if (certType != 3)
				{
					openFileDialog.Filter = Texts.Certificates + " (*.der;*.cer)|*.der;*.cer";
				}
				else
					openFileDialog.Filter = Texts.Certificates + " (*.der;*.cer;*.cmf)|*.der;*.cer;*.cmf";
				//NOTE: import for *.cmf
				openFileDialog.FileName = "";
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					//NOTE: import for *.cmf
					if (openFileDialog.FileName.EndsWith(".cmf", StringComparison.OrdinalIgnoreCase) == false)
					{
						// Parsing through X509Certificate2 accepts any certificate format it
						// supports, and RawData gives the DER bytes for the card.
						X509Certificate2 cer = new X509Certificate2(openFileDialog.FileName);
						der = new byte[cer.RawData.Length];
						cer.RawData.CopyTo(der, 0);
						cer.Reset();
					}
					else
					{
						using (FileStream derStream = new FileStream(openFileDialog.FileName, FileMode.Open))
						{
							der = new byte[derStream.Length];
							derStream.Read(der, 0, der.Length);
							derStream.Close();
						}
					}
					b64cert = Convert.ToBase64String(der);
					_card.ImportCertificate(b64cert, certType);
					LoadCard(false);
					LoadTreeView();
				}
			}
			catch (COMException ex)
			{
				string message;
				// This specific COM code is mapped to a group-dependent text: the my-certificates
				// group gets its own message, and any other group gets the CA one.
				if (ex.ErrorCode == -2146434966)
				{
					if (data.Type == MyNodeType.MyCertificates)
						message = Texts.UnauthorisedMyCertificate;
					else
						message = Texts.UnauthorisedCaCertificate;
				}
				else
					message = ex.Message;
				MessageBox.Show(message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
                MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// In the my-certificates group, certificates sit one level down inside containers, so it
		/// walks containers and skips key pairs and requests. The other two groups hold
		/// certificates directly. RegisterCertificate shows its own errors and does not rethrow, so
		/// the single success message follows the loop either way. Any other node type throws,
		/// which is reported in the catch block.
		/// </summary>
		public void RegisterCertificates(MyNodeData data)
		{
			try
			{
				MyNodeData childData;
				if (data.Type == MyNodeType.MyCertificates)
				{
					foreach (TreeNode container in data.TreeNode.Nodes)
						foreach (TreeNode node in container.Nodes)
						{
							childData = (MyNodeData)node.Tag;
							if (childData.Type == MyNodeType.MyCertificate)
								RegisterCertificate(childData, false);
						}
				}
				else if (data.Type == MyNodeType.OtherCertificates
						 || data.Type == MyNodeType.CaCertificates)
				{
					foreach (TreeNode node in data.TreeNode.Nodes)
					{
						childData = (MyNodeData)node.Tag;
						if (childData.Type == MyNodeType.OtherCertificate
							|| childData.Type == MyNodeType.CaCertificate)
							RegisterCertificate(childData, false);
					}
				}
				else
					throw new ArgumentException();
				MessageBox.Show(Texts.RegistrationOK, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The node type picks a current-user store: My, AddressBook or Root. A CA certificate
		/// whose subject differs from its issuer goes to the intermediate CertificateAuthority
		/// store instead. A my-certificate is first given key-provider info that names its
		/// container and key number, so the stored certificate refers to the card's key. Store,
		/// certificate and unmanaged memory are released in finally.
		/// </summary>
		public void RegisterCertificate(MyNodeData data, bool okDlg)
		{
			X509Certificate2 cer = null;
			X509Store certStore = null;
			IntPtr kpi_ptr = IntPtr.Zero;
			try
			{
				StoreName certStoreName;
				if (data.Type == MyNodeType.MyCertificate)
					certStoreName = StoreName.My;
				else if (data.Type == MyNodeType.OtherCertificate)
					certStoreName = StoreName.AddressBook;
				else if (data.Type == MyNodeType.CaCertificate)
					certStoreName = StoreName.Root;
				else
					throw new ArgumentException();

				string b64cert = _card.GetCertificate(data.Hid);
				cer = new X509Certificate2(Convert.FromBase64String(b64cert));

				if (data.Type == MyNodeType.MyCertificate)
				{
					CRYPT_KEY_PROV_INFO kpi = new CRYPT_KEY_PROV_INFO();
					kpi.pwszProvName = "SecureStoreCSP";
					// The container name is the label of the tree parent, so this relies on
					// my-certificates sitting directly under their container node.
					kpi.pwszContainerName = ((MyNodeData)data.TreeNode.Parent.Tag).Label;
					kpi.dwProvType = PROV_RSA_FULL;
					kpi.dwFlags = CERT_SET_KEY_CONTEXT_PROP_ID;
					kpi.cProvParam = 0;
					kpi.rgProvParam = IntPtr.Zero;
					kpi.dwKeySpec = (uint)data.KeyNumber;
					kpi_ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CRYPT_KEY_PROV_INFO)));
					// fDeleteOld is false because the block was just allocated and holds no
					// earlier structure.
					Marshal.StructureToPtr(kpi, kpi_ptr, false);
					CertSetCertificateContextProperty(cer.Handle, CERT_KEY_PROV_INFO_PROP_ID, 0, kpi_ptr);
				}
				else if (data.Type == MyNodeType.CaCertificate)
				{
					// Subject and issuer are compared as distinguished-name strings; an equal pair
					// marks a self-issued certificate, which stays in Root.
					if (cer.SubjectName.Name != cer.IssuerName.Name)
						certStoreName = StoreName.CertificateAuthority;
				}

				certStore = new X509Store(certStoreName, StoreLocation.CurrentUser);
				certStore.Open(OpenFlags.ReadWrite);
				certStore.Add(cer);

				if (okDlg)
					MessageBox.Show(Texts.RegistrationOK, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (certStore != null) certStore.Close();
				if (cer != null) cer.Reset();
				if (kpi_ptr != IntPtr.Zero)
					Marshal.FreeHGlobal(kpi_ptr);
			}
		}

		/// <summary>
		/// Reads the certificate before asking for a path and writes the decoded bytes unchanged to
		/// the chosen .der file.
		/// </summary>
		public void ExportCertificate(MyNodeData data)
		{
			try
			{
				byte[] der = Convert.FromBase64String(_card.GetCertificate(data.Hid));
				saveFileDialog.Filter = Texts.Certificate+ " (*.der)|*.der";
                saveFileDialog.FileName = "cert";

				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					using (FileStream derStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
					{
						derStream.Write(der, 0, der.Length);
						derStream.Close();
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public void DeleteCertificate(MyNodeData data)
		{
			try
			{
				bool ok = _card.DeleteCertificate(data.Hid, Handle.ToInt64(), Texts.ReasonDeleteCertificate);
				if (ok) // musi to takto byt, nemuzu se jenom spolehnout na vyjimky
				{
					// Only after the card reports success is the item removed from both the XML
					// model and the tree, without a reload. Removing the element also drops it
					// from later renders.
					data.XmlNode.ParentNode.RemoveChild(data.XmlNode);
					data.TreeNode.Remove();
				}
			}
			catch (COMException ex)
			{
				MessageBox.Show(GetMsgComException(ex), Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
		}

		/// <summary>
		/// Reads the whole chosen file, base64-encodes it and imports it under its name without the
		/// path. Every group other than public files marks the file as protected. The card is then
		/// reloaded and the tree rebuilt.
		/// </summary>
		public void ImportFile(MyNodeData data)
		{
			try
			{
				byte[] fileBytes = null;
				string b64data = null;
				openFileDialog.Filter = Texts.AllFiles + " (*.*)|*.*";
				openFileDialog.FileName = "";
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					using (FileStream fileStream = new FileStream(openFileDialog.FileName, FileMode.Open))
					{
						fileBytes = new byte[fileStream.Length];
						fileStream.Read(fileBytes, 0, fileBytes.Length);
						fileStream.Close();
					}
					b64data = Convert.ToBase64String(fileBytes);
					_card.ImportFile(openFileDialog.SafeFileName, b64data,
						(data.Type == MyNodeType.PublicFiles) ? false : true, null, Handle.ToInt64(), Texts.ReasonImportFile);
					LoadCard(false);
					LoadTreeView();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Reads the file from the card before showing the save dialog. request switches the dialog
		/// to a .pem filter with the name "req"; plain files default to their label.
		/// </summary>
		public void ExportFile(MyNodeData data, bool request)
		{
			try
			{
				byte[] fileBytes = Convert.FromBase64String(_card.GetFile(data.Hid, Handle.ToInt64(), Texts.ReasonReadFile));
				if (request == false)
				{
					saveFileDialog.Filter = "";
					saveFileDialog.FileName = data.Label;
				}
				else
				{
					saveFileDialog.Filter = Texts.Request + " (*.pem)|*.pem";
					saveFileDialog.FileName = "req";
				}

				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					using (FileStream fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
					{
						fileStream.Write(fileBytes, 0, fileBytes.Length);
						fileStream.Close();
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


		/// <summary>
		/// Like DeleteCertificate, except that the parent is selected first. Its BeforeSelect and
		/// AfterSelect then render the group before the file or request node disappears.
		/// </summary>
		public void DeleteFile(MyNodeData data, bool request)
		{
			try
			{
				bool ok = _card.DeleteFile(data.Hid, Handle.ToInt64(),
					request == false ? Texts.ReasonDeleteFile : Texts.ReasonDeleteRequest);
				if (ok) // musi to takto byt, nemuzu se jenom spolehnout na vyjimky
				{
					data.XmlNode.ParentNode.RemoveChild(data.XmlNode);
					data.TreeNode.TreeView.SelectedNode = data.TreeNode.Parent;
					data.TreeNode.Remove();
				}
			}
			catch (COMException ex)
			{
				MessageBox.Show(GetMsgComException(ex), Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
		}

		/// <summary>
		/// Both dialogs must return OK, and the password dialog opens only after a file is chosen.
		/// The card receives the file path and password and does the parsing itself. The key length
		/// and all key component arguments are passed as -1 and null.
		/// </summary>
		public void ImportKeyPairP8(MyNodeData data)
		{
			PasswordForm formPassword = null;
			try
			{
				formPassword = new PasswordForm();
				openFileDialog.Filter = Texts.AllFiles + " (*.*)|*.*";
				openFileDialog.FileName = "";
				if ((openFileDialog.ShowDialog() == DialogResult.OK) &&
					(formPassword.ShowDialog(this) == DialogResult.OK))
				{
					string container = String.Empty;
					bool Winlogon = false;
					int GenerationType = 1;
					bool DeleteCerts = false;
					string keyPairFile = openFileDialog.FileName;
					string keyPairPassword = formPassword.PasswordText;
					_card.ImportKeyPair(ref container, Winlogon, GenerationType, -1, DeleteCerts,
						null, null, null, null, null, null, null, null, keyPairFile, keyPairPassword);
					LoadCard(false);
					LoadTreeView();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (formPassword != null) formPassword.Dispose();
			}
		}

		/// <summary>
		/// Loads the PKCS#12 file with Exportable set so that ExportParameters(true) can return the
		/// private parts. The RSA components are sent base64-encoded, with the certificate's key
		/// size, and the file path and password are left empty. The cast expects an RSA key held by
		/// RSACryptoServiceProvider.
		/// </summary>
		public void ImportKeyPairP12(MyNodeData data)
		{
			PasswordForm formPassword = null;
			try
			{
				formPassword = new PasswordForm();
				openFileDialog.Filter = "PKCS#12 (*.pfx;*.p12)|*.pfx;*.p12";
				openFileDialog.FileName = "";
				if ((openFileDialog.ShowDialog() == DialogResult.OK) &&
					(formPassword.ShowDialog(this) == DialogResult.OK))
				{
					X509Certificate2 cer = new X509Certificate2(openFileDialog.FileName, formPassword.PasswordText,
						X509KeyStorageFlags.Exportable);

					RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)cer.PrivateKey;
					RSAParameters rsaParameters = rsa.ExportParameters(true);

					string p = Convert.ToBase64String(rsaParameters.P);
					string q = Convert.ToBase64String(rsaParameters.Q);
					string iq = Convert.ToBase64String(rsaParameters.InverseQ);
					string dp = Convert.ToBase64String(rsaParameters.DP);
                    string dq = Convert.ToBase64String(rsaParameters.DQ);
					string e = Convert.ToBase64String(rsaParameters.Exponent);
					string n = Convert.ToBase64String(rsaParameters.Modulus);
					string d = Convert.ToBase64String(rsaParameters.D);

					string b64cert = Convert.ToBase64String(cer.RawData);
					int keyLen = rsa.KeySize;
					cer.Reset();

					string container = string.Empty;
					bool Winlogon = false;
					int GenerationType = 1;
					bool DeleteCerts = false;
					string keyPairFile = string.Empty;
					string keyPairPassword = string.Empty;
					_card.ImportKeyPair(ref container, Winlogon, GenerationType, keyLen, DeleteCerts, p, q, iq, dp, dq, e, n, d, keyPairFile, keyPairPassword);
					LoadCard(false);
					LoadTreeView();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (formPassword != null) formPassword.Dispose();
			}
		}

		public void DeleteKeyPair(MyNodeData data)
		{
			try
			{
				// Part is passed along with Hid, as in LoadKeyPair, to name the key pair within
				// its container.
				bool ok = _card.DeleteKeyPair(data.Hid, data.Part, Handle.ToInt64(), Texts.ReasonDeleteKeyPair);
				if (ok) // musi to takto byt, nemuzu se jenom spolehnout na vyjimky
				{
					data.XmlNode.ParentNode.RemoveChild(data.XmlNode);
					data.TreeNode.Remove();
				}
			}
			catch (COMException ex)
			{
				MessageBox.Show(GetMsgComException(ex), Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
		}

		/// <summary>
		/// Acts only when the dialog returns OK with a changed name. A name equal,
		/// case-sensitively, to any container label on the card is rejected. On success it updates
		/// the card, the MyNodeData label, the XML label and the tree text. It then re-renders the
		/// selected node, which may differ from the renamed container when the rename came from a
		/// right-click.
		/// </summary>
		public void RenameContainer(MyNodeData data)
		{
			RenameContainerForm formContainer = null;
			try
			{
				formContainer = new RenameContainerForm();
				formContainer.ContainerText = data.Label;
				if ((formContainer.ShowDialog(this) == DialogResult.OK) &&
					(formContainer.ContainerText != data.Label))
				{
					XmlNodeList containerNames = _cardXml.SelectNodes("//container/label");
					bool existed = false;
					foreach (XmlNode containerName in containerNames)
						if (containerName.InnerText == formContainer.ContainerText)
							existed = true;
					if (existed)
					{
						MessageBox.Show(string.Format(Texts.ContainerExists, formContainer.ContainerText),
							Texts.ApplicationFormTitle,
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					} else
					{
						_card.RenameContainer(data.Hid, formContainer.ContainerText);
						data.Label = formContainer.ContainerText;
						data.XmlNode["label"].InnerText = formContainer.ContainerText;
						data.TreeNode.Text = formContainer.ContainerText;
						web.AllowNavigation = true;
						web.DocumentText =
							TransformCard(((MyNodeData)tree.SelectedNode.Tag).Id);
					}
				
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
			finally
			{
				if (formContainer != null) formContainer.Dispose();
			}
		}

		/// <summary>
		/// Rebuilds from fresh card metadata rather than patching the model, so whatever the card
		/// changed is shown.
		/// </summary>
		public void MarkContainerWinlogon(MyNodeData data)
		{
			try
			{
				_card.MarkContainerWinlogon(data.Hid);
				LoadCard(false);
				LoadTreeView();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
		}

		/// <summary>
		/// Removing the container element and its tree node also removes every certificate, key
		/// pair and request inside it from the view.
		/// </summary>
		public void DeleteContainer(MyNodeData data)
		{
			try
			{
				bool ok = _card.DeleteContainer(data.Hid, Handle.ToInt64(), Texts.ReasonDeleteContainer);
				if (ok) // musi to takto byt, nemuzu se jenom spolehnout na vyjimky
				{
					data.XmlNode.ParentNode.RemoveChild(data.XmlNode);
					data.TreeNode.Remove();
				}
			}
			catch (COMException ex)
			{
				MessageBox.Show(GetMsgComException(ex), Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefreshInfoTreeNode();
			}
		}

		/// <summary>
		/// The wizard receives the current reader and this form. The main menu enables it only once
		/// a reader is set.
		/// </summary>
		private void ShowCertDelWizard()
		{
			CertDelWizardSelect formWizard = null;
			try
			{
				formWizard = new CertDelWizardSelect(_reader, this);
				formWizard.ShowDialog(this);
			}
			finally
			{
				if (formWizard != null) formWizard.Dispose();
			}
		}

		private void ShowSettings()
		{
			SettingsForm formSettings = null;
			try
			{
				formSettings = new SettingsForm();
				formSettings.ShowDialog(this);
			}
			finally
			{
				if (formSettings != null) formSettings.Dispose();
			}
		}

		private void ShowAbout()
		{
			AboutForm formAbout = null;
			try
			{
				formAbout = new AboutForm();
				formAbout.ShowDialog(this);
			}
			finally
			{
				if (formAbout != null) formAbout.Dispose();
			}
		}

		/// <summary>
		/// For one customer code, a diagnostic tool path is read from the local-machine registry.
		/// If found, the tool is run visibly, waited for, and the method returns. Otherwise, or
		/// when that value is missing, a bundled tool next to the executable runs with argument "x"
		/// and no window, and its standard output is shown. Shell execution is off, which output
		/// redirection requires.
		/// </summary>
		private void Diagnostics()
		{
			try
			{
				processDiag.StartInfo.UseShellExecute = false;
				if (Program.Config.CustomerCode == CustomerCode.BRALELIA)
				{
					using (RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\ICA\\Diagnostic"))
					{
						if (subKey != null)
						{
							object obj = subKey.GetValue("Path");
							if (obj != null)
							{
								// The registry value is used as a bare prefix, so it has to end
								// with a path separator.
								processDiag.StartInfo.FileName = obj + "ICADiagnostic.exe";
								processDiag.StartInfo.Arguments = null;
								processDiag.StartInfo.CreateNoWindow = false;
								processDiag.StartInfo.RedirectStandardOutput = false;
								processDiag.Start();
								processDiag.WaitForExit();
								processDiag.Close();
								return;
							}
						}
					}
				}
				processDiag.StartInfo.FileName = Application.StartupPath + "\\CspList.exe";
				processDiag.StartInfo.Arguments = "x";
				processDiag.StartInfo.CreateNoWindow = true;
				processDiag.StartInfo.RedirectStandardOutput = true;
				processDiag.Start();
				// Output is read to the end before WaitForExit, so a child filling the pipe cannot
				// block while this side waits for it to exit.
				string output = processDiag.StandardOutput.ReadToEnd();
				processDiag.WaitForExit();
				processDiag.Close();
				MessageBox.Show(output, "CspList.exe");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


		/// <summary>
		/// The COM objects are released whether or not disposing is true, so they are let go on
		/// every path through Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (_card != null)
			{
				Marshal.FinalReleaseComObject(_card);
				_card = null;
			}
            if (_cardManager != null)
			{
				Marshal.FinalReleaseComObject(_cardManager);
				_cardManager = null;
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStripContainer containerToolStrip;
		private System.Windows.Forms.SplitContainer containerSplit;
		private System.Windows.Forms.TreeView tree;
		private System.Windows.Forms.WebBrowser web;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Diagnostics.Process processNewCert;
		private System.Windows.Forms.MenuStrip mainMenu;
		private System.Windows.Forms.ToolStrip toolMenu;
		private System.Diagnostics.Process processDiag;

		/// <summary>
		/// Designer layout: the tree and browser sit in a split container under the main menu and
		/// tool bar. The imageList key order defines the image indexes used throughout the menus
		/// and the tree. KeyPreview routes keys to the form's KeyDown handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationForm));
			this.containerToolStrip = new System.Windows.Forms.ToolStripContainer();
			this.containerSplit = new System.Windows.Forms.SplitContainer();
			this.tree = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.web = new System.Windows.Forms.WebBrowser();
			this.mainMenu = new System.Windows.Forms.MenuStrip();
			this.toolMenu = new System.Windows.Forms.ToolStrip();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.processNewCert = new System.Diagnostics.Process();
			this.processDiag = new System.Diagnostics.Process();
			this.containerToolStrip.ContentPanel.SuspendLayout();
			this.containerToolStrip.TopToolStripPanel.SuspendLayout();
			this.containerToolStrip.SuspendLayout();
			this.containerSplit.Panel1.SuspendLayout();
			this.containerSplit.Panel2.SuspendLayout();
			this.containerSplit.SuspendLayout();
			this.SuspendLayout();
			// 
			// containerToolStrip
			// 
			this.containerToolStrip.ContentPanel.Controls.Add(this.containerSplit);
			this.containerToolStrip.ContentPanel.Size = new System.Drawing.Size(1016, 557);
			this.containerToolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.containerToolStrip.Location = new System.Drawing.Point(0, 0);
			this.containerToolStrip.Name = "containerToolStrip";
			this.containerToolStrip.Size = new System.Drawing.Size(1016, 613);
			this.containerToolStrip.TabIndex = 0;
			this.containerToolStrip.Text = "toolStripContainer1";
			this.containerToolStrip.TopToolStripPanel.Controls.Add(this.mainMenu);
			this.containerToolStrip.TopToolStripPanel.Controls.Add(this.toolMenu);
			// 
			// containerSplit
			// 
			this.containerSplit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.containerSplit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.containerSplit.Location = new System.Drawing.Point(0, 0);
			this.containerSplit.Name = "containerSplit";
			this.containerSplit.Panel1.Controls.Add(this.tree);
			this.containerSplit.Panel2.Controls.Add(this.web);
			this.containerSplit.Size = new System.Drawing.Size(1016, 557);
			this.containerSplit.SplitterDistance = 344;
			this.containerSplit.SplitterWidth = 2;
			this.containerSplit.TabIndex = 0;
			this.containerSplit.TabStop = false;
			// 
			// tree
			// 
			this.tree.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tree.Font = new System.Drawing.Font("Tahoma", 10F);
			this.tree.HideSelection = false;
			this.tree.ImageIndex = 0;
			this.tree.ImageList = this.imageList;
			this.tree.Location = new System.Drawing.Point(0, 0);
			this.tree.Name = "tree";
			this.tree.SelectedImageIndex = 0;
			this.tree.Size = new System.Drawing.Size(342, 555);
			this.tree.TabIndex = 0;
			this.tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_AfterSelect);
			this.tree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_NodeMouseClick);
			this.tree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeSelect);
			this.tree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tree_KeyDown);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "info16.ico");
			this.imageList.Images.SetKeyName(1, "folder16.ico");
			this.imageList.Images.SetKeyName(2, "cert16.ico");
			this.imageList.Images.SetKeyName(3, "keys16.ico");
			this.imageList.Images.SetKeyName(4, "file16.ico");
			this.imageList.Images.SetKeyName(5, "protectfile16.ico");
			this.imageList.Images.SetKeyName(6, "req16.ico");
			this.imageList.Images.SetKeyName(7, "refresh16.ico");
			this.imageList.Images.SetKeyName(8, "delete16.ico");
			this.imageList.Images.SetKeyName(9, "smartcard16.ico");
			this.imageList.Images.SetKeyName(10, "win16.ico");
			this.imageList.Images.SetKeyName(11, "folderwin16.ico");
			this.imageList.Images.SetKeyName(12, "changepin16.ico");
			this.imageList.Images.SetKeyName(13, "changestorepin16.ico");
			// 
			// web
			// 
			this.web.Dock = System.Windows.Forms.DockStyle.Fill;
			this.web.Location = new System.Drawing.Point(0, 0);
			this.web.MinimumSize = new System.Drawing.Size(20, 20);
			this.web.Name = "web";
			this.web.Size = new System.Drawing.Size(668, 555);
			this.web.TabIndex = 0;
			this.web.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.web_PreviewKeyDown);
			this.web.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.web_DocumentCompleted);
			// 
			// mainMenu
			// 
			this.mainMenu.Dock = System.Windows.Forms.DockStyle.None;
			this.mainMenu.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.mainMenu.Location = new System.Drawing.Point(0, 0);
			this.mainMenu.MinimumSize = new System.Drawing.Size(0, 28);
			this.mainMenu.Name = "mainMenu";
			this.mainMenu.Size = new System.Drawing.Size(1016, 28);
			this.mainMenu.TabIndex = 0;
			// 
			// toolMenu
			// 
			this.toolMenu.Dock = System.Windows.Forms.DockStyle.None;
			this.toolMenu.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.toolMenu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolMenu.Location = new System.Drawing.Point(0, 28);
			this.toolMenu.MinimumSize = new System.Drawing.Size(0, 28);
			this.toolMenu.Name = "toolMenu";
			this.toolMenu.Size = new System.Drawing.Size(1016, 28);
			this.toolMenu.Stretch = true;
			this.toolMenu.TabIndex = 1;
			// 
			// processNewCert
			// 
			this.processNewCert.EnableRaisingEvents = true;
			this.processNewCert.StartInfo.Domain = "";
			this.processNewCert.StartInfo.LoadUserProfile = false;
			this.processNewCert.StartInfo.Password = null;
			this.processNewCert.StartInfo.StandardErrorEncoding = null;
			this.processNewCert.StartInfo.StandardOutputEncoding = null;
			this.processNewCert.StartInfo.UserName = "";
			this.processNewCert.StartInfo.UseShellExecute = false;
			this.processNewCert.SynchronizingObject = this;
			// 
			// processDiag
			// 
			this.processDiag.StartInfo.Domain = "";
			this.processDiag.StartInfo.LoadUserProfile = false;
			this.processDiag.StartInfo.Password = null;
			this.processDiag.StartInfo.StandardErrorEncoding = null;
			this.processDiag.StartInfo.StandardOutputEncoding = null;
			this.processDiag.StartInfo.UserName = "";
			this.processDiag.SynchronizingObject = this;
			// 
			// ApplicationForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1016, 613);
			this.Controls.Add(this.containerToolStrip);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "ApplicationForm";
			this.Text = "???";
			this.Load += new System.EventHandler(this.ApplicationForm_Load);
			this.Shown += new System.EventHandler(this.ApplicationForm_Shown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ApplicationForm_KeyDown);
			this.containerToolStrip.ContentPanel.ResumeLayout(false);
			this.containerToolStrip.TopToolStripPanel.ResumeLayout(false);
			this.containerToolStrip.TopToolStripPanel.PerformLayout();
			this.containerToolStrip.ResumeLayout(false);
			this.containerToolStrip.PerformLayout();
			this.containerSplit.Panel1.ResumeLayout(false);
			this.containerSplit.Panel2.ResumeLayout(false);
			this.containerSplit.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
		#region Context menu control

		/// <summary>
		/// The first item's Tag gives the node the menu was built for, since every item gets the
		/// same data. For the Info node, the menu is rebuilt just before opening, so PIN items
		/// reflect counters changed since the node was selected.
		/// </summary>
		private void webContextMenu_Opening(object sender, CancelEventArgs e)
		{
			if (_status == "CARD_PRESENT")
			{
				MyNodeData data = (MyNodeData)webContextMenu.Items[0].Tag;
				if (data.Type == MyNodeType.Info)
					MakeContextMenuByNode(webContextMenu, data);
			}
		}

		/// <summary>
		/// Item order matters: the second item, the delete wizard, is the one the _reader setter
		/// enables. At load, data is null, so every Tag is null.
		/// </summary>
		private void MakeMainMenu(ToolStrip menu, MyNodeData data)
		{
			menu.Items.Clear();

			ToolStripMenuItem item;
			item = new ToolStripMenuItem(Texts.SelectReader);
			item.Tag = data;
			item.Click += contextMenuItem_SelectReader;
			menu.Items.Add(item);

			item = new ToolStripMenuItem(Texts.RunDelWizard);
			item.Tag = data;
			item.Click += contextMenuItem_CertDelWizard;
			item.Enabled = (_reader != "");
			menu.Items.Add(item);

			item = new ToolStripMenuItem(Texts.Diagnostics);
			item.Tag = data;
			item.Click += contextMenuItem_Diagnostics;
			menu.Items.Add(item);

			item = new ToolStripMenuItem(Texts.Settings);
			item.Tag = data;
			item.Click += contextMenuItem_Settings;
			menu.Items.Add(item);

			item = new ToolStripMenuItem(Texts.About);
			item.Tag = data;
			item.Click += contextMenuItem_About;
			menu.Items.Add(item);

			item = new ToolStripMenuItem(Texts.ExitApplication);
			item.Tag = data;
			item.Click += contextMenuItem_ExitApplication;
			menu.Items.Add(item);
		}

		/// <summary>
		/// Hidden until a reader is chosen. Otherwise it gets the same items as the context menu,
		/// with "..." removed from labels; for example, "Change PIN..." becomes "Change PIN".
		/// </summary>
		private void MakeToolMenuByNode(ToolStrip menu, MyNodeData data)
		{
			if (_reader == String.Empty)
			{
				menu.Visible = false;
				return;
			}
			menu.Visible = true;
			MakeContextMenuByNode(menu, data);
			foreach (ToolStripMenuItem item in menu.Items)
				if (item.Text.Contains("..."))
					item.Text = item.Text.Replace("...", "");
		}

		/// <summary>
		/// Without a present card, only Refresh is offered. Otherwise the init and attempt flags
		/// are read by absolute XPath from the info element, so any node of the card document
		/// works. A text of "0" means uninitialised or blocked. isInit is true when the PIN or the
		/// PUK is initialised, and it gates most actions.
		/// </summary>
		private void MakeContextMenuByNode(ToolStrip menu, MyNodeData data)
		{
			menu.Items.Clear();
			menu.ImageList = imageList;

			ToolStripMenuItem item;
			if (_status != "CARD_PRESENT")
			{
				item = new ToolStripMenuItem(Texts.RefreshCard);
				item.Tag = data;
				item.Click += contextMenuItem_RefreshCard;
				item.ImageIndex = 7;
				menu.Items.Add(item);
				return;
			}
			bool isPinInit = true;
			bool isPukInit = true;
			bool isStorePinInit = true;
			bool isPinNotBlocked = true;
			bool isPukNotBlocked = true;
			bool isStorePinNotBlocked = true;
			if (data.XmlNode.SelectSingleNode("//pin/init").InnerText == "0")
				isPinInit = false;
			if (data.XmlNode.SelectSingleNode("//puk/init").InnerText == "0")
				isPukInit = false;
			if (data.XmlNode.SelectSingleNode("//storePin/init").InnerText == "0")
				isStorePinInit = false;
			if (data.XmlNode.SelectSingleNode("//pin/attempt").InnerText == "0")
				isPinNotBlocked = false;
			if (data.XmlNode.SelectSingleNode("//puk/attempt").InnerText == "0")
				isPukNotBlocked = false;
			if (data.XmlNode.SelectSingleNode("//storePin/attempt").InnerText == "0")
				isStorePinNotBlocked = false;
			// For example, a PIN init of "0" and a PUK init of "1" still give isInit true.
			bool isInit = (isPinInit || isPukInit);
			switch (data.Type)
			{
				case MyNodeType.Info:
					item = new ToolStripMenuItem(Texts.RefreshCard);
					item.Tag = data;
					item.Click += contextMenuItem_RefreshCard;
					item.ImageIndex = 7;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.ChangePin);
					item.Tag = data;
					item.Enabled = isPinNotBlocked && isPinInit;
					item.Click += contextMenuItem_ChangePin;
					item.ImageIndex = 12;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.UnblockPin);
					item.Tag = data;
					// Unblock is enabled only for an initialised PIN with 0 attempts left, while
					// the PUK is initialised with attempts remaining. For example, a PIN attempt
					// of "0" and a PUK attempt of "3" enable it.
					item.Enabled = ((isPinNotBlocked == false) && isPinInit && isPukNotBlocked && isPukInit);
					item.Click += contextMenuItem_UnblockPin;
					item.ImageIndex = 12;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.InitStorePin);
					item.Tag = data;
					// Initialisation is hidden rather than disabled once the store PIN is
					// initialised.
					item.Visible = !isStorePinInit;
					item.Click += contextMenuItem_InitStorePin;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.ChangeStorePin);
					item.Tag = data;
					item.Enabled = isStorePinNotBlocked && isStorePinInit;
					item.Click += contextMenuItem_ChangeStorePin;
					item.ImageIndex = 13;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.UnblockStorePin);
					item.Tag = data;
					// Same rule as the PIN unblock, applied to the store PIN and still gated by
					// the PUK.
					item.Enabled = ((isStorePinNotBlocked == false) && isStorePinInit && isPukNotBlocked && isPukInit);
					item.Click += contextMenuItem_UnblockStorePin;
					item.ImageIndex = 13;
					menu.Items.Add(item);
					break;
				case MyNodeType.MyCertificates:
					item = new ToolStripMenuItem(Texts.CreateCertificateRequest);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_CreateCertificateRequest;
					item.ImageIndex = 6;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.ImportMyCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ImportCertificate;
					item.ImageIndex = 2;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.RegisterMyCertificates);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_RegisterCertificates;
					item.ImageIndex = 10;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.ImportKeyPairP8);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ImportKeyPairP8;
					item.ImageIndex = 3;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.ImportKeyPairP12);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ImportKeyPairP12;
					item.ImageIndex = 3;
					menu.Items.Add(item);
					break;
				case MyNodeType.OtherCertificates:
					item = new ToolStripMenuItem(Texts.ImportOtherCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ImportCertificate;
					item.ImageIndex = 2;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.RegisterOtherCertificates);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_RegisterCertificates;
					item.ImageIndex = 10;
					menu.Items.Add(item);
					break;
				case MyNodeType.CaCertificates:
					item = new ToolStripMenuItem(Texts.ImportCaCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ImportCertificate;
					item.ImageIndex = 2;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.RegisterCaCertificates);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_RegisterCertificates;
					item.ImageIndex = 10;
					menu.Items.Add(item);
					break;
				case MyNodeType.PublicFiles:
					item = new ToolStripMenuItem(Texts.ImportPublicFile);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ImportFile;
					item.ImageIndex = 4;
					menu.Items.Add(item);
					break;
				case MyNodeType.ProtectedFiles:
					item = new ToolStripMenuItem(Texts.ImportProtectedFile);
					item.Tag = data;
					// Protected imports also need an initialised store PIN.
					item.Enabled = (isInit && isStorePinInit);
					item.Click += contextMenuItem_ImportFile;
					item.ImageIndex = 5;
					menu.Items.Add(item);
					break;
				case MyNodeType.Container:
					item = new ToolStripMenuItem(Texts.RenameContainer);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_RenameContainer;
					item.ImageIndex = 1;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.MarkContainerWinlogon);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_MarkContainerWinlogon;
					item.ImageIndex = 11;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.DeleteContainer);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_DeleteContainer;
					item.ImageIndex = 8;
					menu.Items.Add(item);
					break;
				case MyNodeType.MyCertificate:
					item = new ToolStripMenuItem(Texts.ViewCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ViewCertificate;
					item.ImageIndex = 0;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.RegisterCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_RegisterCertificate;
					item.ImageIndex = 10;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.ExportCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ExportCertificate;
					item.ImageIndex = 2;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.DeleteCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_DeleteCertificate;
					item.ImageIndex = 8;
					menu.Items.Add(item);
					break;
				case MyNodeType.KeyPair:
					item = new ToolStripMenuItem(Texts.DeleteKeyPair);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_DeleteKeyPair;
					item.ImageIndex = 8;
					menu.Items.Add(item);
					break;
				case MyNodeType.Request:
					item = new ToolStripMenuItem(Texts.ExportRequest);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ExportRequest;
					item.ImageIndex = 6;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.DeleteRequest);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_DeleteRequest;
					item.ImageIndex = 8;
					menu.Items.Add(item);
					break;
				case MyNodeType.OtherCertificate:
					item = new ToolStripMenuItem(Texts.ViewCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ViewCertificate;
					item.ImageIndex = 0;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.RegisterCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_RegisterCertificate;
					item.ImageIndex = 10;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.ExportCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ExportCertificate;
					item.ImageIndex = 2;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.DeleteCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_DeleteCertificate;
					item.ImageIndex = 8;
					menu.Items.Add(item);
					break;
				case MyNodeType.CaCertificate:
					item = new ToolStripMenuItem(Texts.ViewCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ViewCertificate;
					item.ImageIndex = 0;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.RegisterCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_RegisterCertificate;
					item.ImageIndex = 10;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.ExportCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ExportCertificate;
					item.ImageIndex = 2;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.DeleteCertificate);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_DeleteCertificate;
					item.ImageIndex = 8;
					menu.Items.Add(item);
					break;
				case MyNodeType.PublicFile:
					item = new ToolStripMenuItem(Texts.ExportFile);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_ExportFile;
					item.ImageIndex = 4;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.DeleteFile);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_DeleteFile;
					item.ImageIndex = 8;
					menu.Items.Add(item);
					break;
				case MyNodeType.ProtectedFile:
					item = new ToolStripMenuItem(Texts.ExportFile);
					item.Tag = data;
					// Exporting a protected file needs an initialised store PIN, while deleting it
					// needs only isInit.
					item.Enabled = (isInit && isStorePinInit);
					item.Click += contextMenuItem_ExportFile;
					item.ImageIndex = 5;
					menu.Items.Add(item);

					item = new ToolStripMenuItem(Texts.DeleteFile);
					item.Tag = data;
					item.Enabled = isInit;
					item.Click += contextMenuItem_DeleteFile;
					item.ImageIndex = 8;
					menu.Items.Add(item);
					break;
			}
		}

		/// <summary>
		/// The handlers below only forward. Those for node actions take the MyNodeData that
		/// MakeContextMenuByNode stored in the clicked item's Tag.
		/// </summary>
		private void contextMenuItem_SelectReader(object sender, EventArgs e)
		{
			SelectReader();
		}

		private void contextMenuItem_RefreshCard(object sender, EventArgs e)
		{
			RefreshCard();
		}

		private void contextMenuItem_Diagnostics(object sender, EventArgs e)
		{
			Diagnostics();
		}

		private void contextMenuItem_Settings(object sender, EventArgs e)
		{
			ShowSettings();
		}

		private void contextMenuItem_CertDelWizard(object sender, EventArgs e)
		{
			ShowCertDelWizard();
		}

		private void contextMenuItem_About(object sender, EventArgs e)
		{
			ShowAbout();
		}

		private void contextMenuItem_ExitApplication(object sender, EventArgs e)
		{
			ExitApplication();
		}

		private void contextMenuItem_ChangePin(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ChangePin(data, false);
		}

		private void contextMenuItem_UnblockPin(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			UnblockPin(data, false);
		}

		private void contextMenuItem_InitStorePin(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			InitStorePin(data);
		}

		private void contextMenuItem_ChangeStorePin(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ChangePin(data, true);
		}

		private void contextMenuItem_UnblockStorePin(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			UnblockPin(data, true);
		}

		private void contextMenuItem_RenameContainer(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			RenameContainer(data);
		}

		private void contextMenuItem_MarkContainerWinlogon(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			MarkContainerWinlogon(data);
		}

		private void contextMenuItem_DeleteContainer(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			DeleteContainer(data);
		}

		private void contextMenuItem_CreateCertificateRequest(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			CreateCertificateRequest(data);
		}

		private void contextMenuItem_ImportCertificate(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ImportCertificate(data);
		}

		private void contextMenuItem_RegisterCertificates(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			RegisterCertificates(data);
		}

		private void contextMenuItem_ImportKeyPairP8(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ImportKeyPairP8(data);
		}

		private void contextMenuItem_ImportKeyPairP12(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ImportKeyPairP12(data);
		}

		private void contextMenuItem_ImportFile(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ImportFile(data);
		}

		private void contextMenuItem_ViewCertificate(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ViewCertificate(data);
		}

		private void contextMenuItem_RegisterCertificate(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			RegisterCertificate(data, true);
		}

		private void contextMenuItem_ExportCertificate(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ExportCertificate(data);
		}

		private void contextMenuItem_DeleteCertificate(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			DeleteCertificate(data);
		}

		private void contextMenuItem_DeleteKeyPair(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			DeleteKeyPair(data);
		}

		/// <summary>
		/// Requests reuse the file export and delete paths, with request set to true for the .pem
		/// dialog and the request reason text.
		/// </summary>
		private void contextMenuItem_ExportRequest(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ExportFile(data, true);
		}

		private void contextMenuItem_DeleteRequest(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			DeleteFile(data, true);
		}

		private void contextMenuItem_ExportFile(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			ExportFile(data, false);
		}

		private void contextMenuItem_DeleteFile(object sender, EventArgs e)
		{
			MyNodeData data = (MyNodeData)((ToolStripMenuItem)sender).Tag;
			DeleteFile(data, false);
		}

		#endregion
	}
}
