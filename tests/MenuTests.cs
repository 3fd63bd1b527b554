/*
 * Drives the main window's settings, about, diagnostics and exit menu items, its keyboard
 * shortcuts, the reader dialog and the tree's context menu. Each test gets a fresh card copy and
 * ini path from Ui.NewCard, which sets the environment variables the program reads, and then
 * passes Ui.Run steps that a timer runs once the form is shown. A dialog handler is registered
 * with Ui.OnDialog or Ui.OnMessage before the step that opens the dialog, because the opening call
 * blocks in a modal loop and only the handler's timer can answer from inside it. Values seen in a
 * dialog are copied to locals and asserted after the blocking call returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SecureStore.Manager.Tests
{
	/// <summary>
	/// Settings, about, diagnostics, exit, the reader dialog, keys and context menus.
	/// </summary>
	public class MenuTests
	{
		[Fact]
		public void SettingsShowConfigAndOkWritesOnlyWhatChanged()
		{
			string dir = Ui.NewCard();
			string ini = Path.Combine(dir, "SecureStore.ini");
			// The test expects these values to appear as the virtual keyboard, the large size and
			// logging enabled, which the first step reads back from the radio buttons.
			File.WriteAllText(ini, "KeyboardType=1\nKeyboardSize=2\nLogLevel=4\nLogFile=" + Path.Combine(dir, "ss.log") + "\n");
			ApplicationForm form = new ApplicationForm();
			bool[] shown = null;
			int tabs = 0;
			string logFile = null;
			Ui.Run(form, () =>
			{
				// Changes only the keyboard type and the log setting, so the size that was not
				// touched shows whether OK writes unchanged values back.
				Ui.OnDialog("SettingsForm", settings =>
				{
					shown = new[] { Ui.Control<RadioButton>(settings, "vkeyVirtual").Checked, Ui.Control<RadioButton>(settings, "vkeyLarge").Checked, Ui.Control<RadioButton>(settings, "logEnable").Checked };
					tabs = Ui.Field<TabControl>(settings, "tabControl1").TabPages.Count;
					logFile = Ui.Control<TextBox>(settings, "logFile").Text;
					Ui.Control<RadioButton>(settings, "vkeyHardware").Checked = true;
					Ui.Control<RadioButton>(settings, "logDisable").Checked = true;
					Ui.Control<Button>(settings, "buttonOK").PerformClick();
				});
				// Blocks in the settings dialog's modal loop until the handler above clicks OK.
				Ui.Menu(form, 3);
				Assert.Equal(new[] { true, true, true }, shown);
				Assert.Equal(2, tabs);
				Assert.Equal(Path.Combine(dir, "ss.log"), logFile);
				SecureStoreMgr.Config config = new SecureStoreMgr.Config();
				// Keyboard type and log level drop to 0 while KeyboardSize keeps the 2 it was
				// written with.
				Assert.Equal(new[] { 0, 2, 0 }, new[] { config.KeyboardType, config.KeyboardSize, config.LogLevel });
			}, () =>
			{
				// With this preset in the ini the dialog is expected to show three tabs instead of
				// two. The snapshot is taken after the append, so the comparison covers only what
				// Cancel might write.
				File.AppendAllText(ini, "PresetRememberPin=1\n");
				string before = File.ReadAllText(ini);
				Ui.OnDialog("SettingsForm", settings =>
				{
					tabs = Ui.Field<TabControl>(settings, "tabControl1").TabPages.Count;
					Ui.Control<RadioButton>(settings, "vkeyRandomVirtual").Checked = true;
					Ui.Control<Button>(settings, "buttonCancel").PerformClick();
				});
				Ui.Menu(form, 3);
				Assert.Equal(3, tabs);
				// Cancel leaves the file unchanged even though a radio button was switched.
				Assert.Equal(before, File.ReadAllText(ini));
			});
		}

		[Fact]
		public void SettingsLogButtonsStartTheStandInsAndClearTheLog()
		{
			string dir = Ui.NewCard();
			string log = Path.Combine(dir, "ss.log");
			string ini = Path.Combine(dir, "SecureStore.ini");
			File.WriteAllText(ini, "LogFile=" + log + "\n");
			File.WriteAllText(log, "log line\n");
			ApplicationForm form = new ApplicationForm();
			List<string> started = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.OnDialog("SettingsForm", settings =>
				{
					// Selects the log page before pressing its buttons.
					Ui.Field<TabControl>(settings, "tabControl1").SelectedTab = Ui.Field<TabPage>(settings, "tabPageLog");
					Ui.Control<Button>(settings, "openLogFile").PerformClick();
					// Ui.Started polls the process list for up to about two seconds for a shell
					// running that script, records its command line from the program name on and
					// kills it, so each press is checked separately.
					started.AddRange(Ui.Started("notepad.exe"));
					Ui.Control<Button>(settings, "openLogFileFolder").PerformClick();
					started.AddRange(Ui.Started("explorer.exe"));
					// Calls the key handler directly; the expected list below shows this chord
					// opening the ini file in notepad.
					Ui.Call(settings, "SettingsForm_KeyDown", settings, new KeyEventArgs(Keys.Control | Keys.Alt | Keys.Shift | Keys.S));
					started.AddRange(Ui.Started("notepad.exe"));
					Ui.Control<Button>(settings, "clearLogFile").PerformClick();
					Ui.Control<Button>(settings, "buttonCancel").PerformClick();
				});
				Ui.Menu(form, 3);
				// The order is the order of the presses: log file in notepad, its folder in
				// explorer, then the ini file.
				Assert.Equal(new[] { "notepad.exe " + log, "explorer.exe " + dir, "notepad.exe " + ini }, started);
				// Clearing empties the log file at once, even though the dialog is then cancelled.
				Assert.Equal("", File.ReadAllText(log));
			});
		}

		[Fact]
		public void AboutShowsProductAndVersion()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			string product = null;
			Ui.Run(form, () =>
			{
				Ui.OnDialog("AboutForm", about =>
				{
					product = Ui.Control<Label>(about, "labelProduct").Text;
					Ui.Control<Button>(about, "buttonOK").PerformClick();
				});
				Ui.Menu(form, 4);
				Assert.Equal("Northwind SecureStore 1.0", product);
			});
		}

		[Fact]
		public void DiagnosticsShowsCspListOutput()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			// Under the test runner the program's folder (Application.StartupPath) is the runner's: the
			// stand-in goes there for this test, as the build puts it beside the program.
			string beside = Path.Combine(Application.StartupPath, "CspList.exe");
			// Copies the program with overwrite into the runner's folder; the finally block
			// removes it again so no later test finds it there.
			File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CspList.exe"), beside, true);
			try
			{
				Ui.Run(form, () =>
				{
					Ui.OnMessage(messages);
					Ui.Menu(form, 2);
					// Exactly one message box is expected, and its text carries the listing
					// output.
					Assert.Contains("SecureStoreCSP", Assert.Single(messages));
				});
			}
			finally
			{
				File.Delete(beside);
			}
		}

		[Fact]
		public void ExitFromTheMenuAndAltF4CloseTheProgram()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			// The second step fails the test only if the exit left the form open; once the form
			// closes, Application.Run returns and no further step runs.
			Ui.Run(form, () => Ui.Menu(form, 5), () => Assert.Fail("still open"));
			Assert.True(form.IsDisposed);
			// A new window is needed because the closed one is disposed and cannot be run again.
			form = new ApplicationForm();
			Ui.Run(form, () => Ui.Call(form, "ApplicationForm_KeyDown", form, new KeyEventArgs(Keys.Alt | Keys.F4)), () => Assert.Fail("still open"));
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void CtrlOListsTheReadersAndAReaderWithoutCardIsRefused()
		{
			string dir = Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			string list = null;
			Ui.Run(form, () =>
			{
				Ui.OnDialog("ReadersForm", readers =>
				{
					// The reader list is rendered while the dialog is open, before TakeReader
					// picks the reader and the dialog goes away.
					list = form.TransformReadersList();
					((ReadersForm)readers).TakeReader("Virtual Reader 0");
				});
				Ui.Call(form, "ApplicationForm_KeyDown", form, new KeyEventArgs(Keys.Control | Keys.O));
				Assert.Contains("<td>Virtual Reader 0</td><td>CARD_PRESENT</td>", list);
				Assert.Contains("window.external.TakeReader", list);
				// After taking the reader the card is loaded again, with the same six top-level
				// nodes as at start.
				Assert.Equal(6, Ui.Field<TreeView>(form, "tree").Nodes.Count);
			}, () =>
			{
				// Points the card at a file that does not exist, so the reader is expected to
				// report no card.
				System.Environment.SetEnvironmentVariable("SECURESTORE_CARD", Path.Combine(dir, "none.xml"));
				bool stayedOpen = false;
				Ui.OnDialog("ReadersForm", readers =>
				{
					// Registered inside the dialog handler because TakeReader shows the message
					// box from within this call and blocks until it is answered.
					Ui.OnMessage(messages);
					((ReadersForm)readers).TakeReader("Virtual Reader 0");
					// Refusing the reader leaves the reader dialog visible, so the handler closes
					// it itself.
					stayedOpen = readers.Visible;
					readers.Close();
				});
				Ui.Call(form, "ApplicationForm_KeyDown", form, new KeyEventArgs(Keys.Control | Keys.O));
				Assert.Equal(new[] { Texts.NoCardInReader }, messages);
				Assert.True(stayedOpen);
				Ui.Call(form, "ApplicationForm_KeyDown", form, new KeyEventArgs(Keys.F5));
				// After F5 with no card present, the tree still holds six nodes and the toolbar
				// holds only Refresh.
				Assert.Equal(6, Ui.Field<TreeView>(form, "tree").Nodes.Count);
				Assert.Equal(new[] { "Refresh" }, Ui.Field<ToolStrip>(form, "toolMenu").Items.Cast<ToolStripItem>().Select(i => i.Text));
			});
		}

		[Fact]
		public void RightClickAndAppsKeyOpenTheNodesContextMenu()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				TreeView tree = Ui.Field<TreeView>(form, "tree");
				// Ui.Nodes walks the whole tree depth first, so the certificate node is found
				// below its container.
				TreeNode node = Ui.Nodes(tree.Nodes).First(n => n.Text == "Petr Svoboda");
				tree.SelectedNode = node;
				ContextMenuStrip menu = Ui.Field<ContextMenuStrip>(form, "treeContextMenu");
				string[] toolbar = Ui.Field<ToolStrip>(form, "toolMenu").Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
				Ui.Call(form, "tree_NodeMouseClick", tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Right, 1, 10, 10));
				Assert.True(menu.Visible);
				// The context menu lists the same items as the toolbar, the menu texts differing
				// only by a trailing ellipsis.
				Assert.Equal(toolbar, menu.Items.Cast<ToolStripItem>().Select(i => i.Text.Replace("...", "")));
				menu.Close();
				// Selecting the first node changes the menu to that node's PIN items.
				tree.SelectedNode = tree.Nodes[0];
				Ui.Call(form, "tree_KeyDown", tree, new KeyEventArgs(Keys.Apps));
				Assert.True(menu.Visible);
				Assert.Equal(new[] { "Refresh", "Change PIN...", "Unblock PIN...", "Init store PIN...", "Change store PIN...", "Unblock store PIN..." }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
				menu.Close();
			});
		}
	}
}
