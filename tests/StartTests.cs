/*
 * Checks what the main window does on start: with the seed card in its single reader it loads the
 * card tree, and with SECURESTORE_CARD pointing at a file that does not exist it shows the reader
 * list and leaves the tree empty. The second test registers its handlers before Ui.Run, because
 * the reader dialog opens during start, before the Shown event lets Run begin its steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SecureStore.Manager.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartTakesTheOnlyReaderAndShowsTheCardTree()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Assert.Equal("SecureStore Manager (v. 1.0)", form.Text);
				TreeView tree = Ui.Field<TreeView>(form, "tree");
				Assert.Equal(new[] { "Card information", "My certificates", "Other certificates", "CA certificates", "Public files", "Protected files" },
					tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal(new[] { "Signing 2026", "Signing 2027" }, tree.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
				// The first container's certificate node has five children.
				Assert.Equal(5, tree.Nodes[1].Nodes[0].Nodes.Count);
				// The first node, card information, is selected on start.
				Assert.Same(tree.Nodes[0], tree.SelectedNode);
				ToolStrip toolMenu = Ui.Field<ToolStrip>(form, "toolMenu");
				Assert.Equal("Refresh", toolMenu.Items[0].Text);
				Assert.True(Ui.Field<MenuStrip>(form, "mainMenu").Items[1].Enabled);
			}, () =>
			{
				// F5 reloads the card through the reader dialog without a question.
				Ui.Call(form, "ApplicationForm_KeyDown", form, new KeyEventArgs(Keys.F5));
				Assert.Equal(6, Ui.Field<TreeView>(form, "tree").Nodes.Count);
			});
		}

		[Fact]
		public void StartWithAnEmptyReaderShowsTheReaderList()
		{
			string dir = Ui.NewCard();
			System.Environment.SetEnvironmentVariable("SECURESTORE_CARD", System.IO.Path.Combine(dir, "none.xml"));
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			string list = null;
			Ui.OnMessage(messages);
			Ui.OnDialog("ReadersForm", readers =>
			{
				list = form.TransformReadersList();
				readers.Close();
			});
			Ui.Run(form, () =>
			{
				Assert.Contains("<td>Virtual Reader 0</td><td>EMPTY</td>", list);
				// An empty reader opens the reader list without any message box.
				Assert.Empty(messages);
				TreeView tree = Ui.Field<TreeView>(form, "tree");
				Assert.Empty(tree.Nodes);
				// The Apps key on the empty tree opens no menu.
				Ui.Call(form, "tree_KeyDown", tree, new KeyEventArgs(Keys.Apps));
				Assert.False(Ui.Field<ContextMenuStrip>(form, "treeContextMenu").Visible);
			});
		}
	}
}
