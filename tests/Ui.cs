using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SecureStore.Manager.Tests
{
	/// <summary>
	/// Runs the program's forms in a message loop and answers their modal dialogs from a timer.
	/// </summary>
	static class Ui
	{
		static Ui()
		{
			// The stand-ins of the Windows programs that the program starts, as the README's start has them.
			string bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/bin"));
			Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
		}

		/// <summary>
		/// The base64 DER of the seed card's certificates that the XPath names.
		/// </summary>
		public static string[] SeedCertificates(string xpath)
		{
			XmlDocument card = new XmlDocument();
			card.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "card.xml"));
			return card.SelectNodes(xpath + "/secret").Cast<XmlNode>().Select(n => n.InnerText).ToArray();
		}

		/// <summary>
		/// The base64 DER of a certificate of the seed card, by its label.
		/// </summary>
		public static string SeedCertificate(string label)
		{
			return SeedCertificates("//*[metaCertificate][label='" + label + "']")[0];
		}

		/// <summary>
		/// The command lines of the running programs started from stubs/bin with that name (waiting a
		/// while for one); kills them.
		/// </summary>
		public static List<string> Started(string program)
		{
			List<string> found = new List<string>();
			for (int i = 0; i < 20 && found.Count == 0; i++, System.Threading.Thread.Sleep(100))
			foreach (string dir in Directory.GetDirectories("/proc"))
			{
				try
				{
					string cmd = File.ReadAllText(Path.Combine(dir, "cmdline")).Replace('\0', ' ').Trim();
					if (cmd.StartsWith("/bin/sh ") && cmd.Contains("stubs/bin/" + program))
					{
						found.Add(cmd.Substring(cmd.IndexOf(program)));
						System.Diagnostics.Process.GetProcessById(int.Parse(Path.GetFileName(dir))).Kill();
					}
				}
				catch (Exception)
				{
				}
			}
			return found;
		}

		/// <summary>
		/// A fresh copy of the seed card and an empty ini file for this test (the stand-in reads
		/// the card again when SECURESTORE_CARD names another file).
		/// </summary>
		public static string NewCard(Func<string, string> change = null)
		{
			string dir = Path.Combine(Path.GetTempPath(), "securestore-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "card.xml"));
			string card = Path.Combine(dir, "card.xml");
			File.WriteAllText(card, change == null ? xml : change(xml));
			Environment.SetEnvironmentVariable("SECURESTORE_CARD", card);
			Environment.SetEnvironmentVariable("SECURESTORE_INI", Path.Combine(dir, "SecureStore.ini"));
			return dir;
		}

		/// <summary>
		/// Runs the form until the steps are done: each step runs from a timer once the form has
		/// started (and any dialog a step opened is answered by its handler), then the form closes.
		/// The first failure is thrown here.
		/// </summary>
		public static void Run(Form form, params Action[] steps)
		{
			Exception error = null;
			bool shown = false;
			DateTime deadline = DateTime.Now.AddSeconds(30);
			// Subscribed after the form's own handler: set once the start's dialogs are done.
			form.Shown += (s, e) => shown = true;
			Queue<Action> queue = new Queue<Action>(steps);
			Timer timer = new Timer { Interval = 200 };
			bool busy = false;
			timer.Tick += (s, e) =>
			{
				try
				{
					if (DateTime.Now > deadline)
						throw new TimeoutException("Still open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.Text)));
					if (busy || !shown || Application.OpenForms.Cast<Form>().Count(f => f.Visible) > 1)
						return;
					if (queue.Count > 0 && error == null)
					{
						busy = true;
						try
						{
							queue.Dequeue()();
						}
						finally
						{
							busy = false;
						}
						deadline = DateTime.Now.AddSeconds(30);
						return;
					}
				}
				catch (Exception ex)
				{
					if (error == null)
						error = ex;
				}
				timer.Stop();
				foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
					open.Close();
				form.Close();
			};
			timer.Start();
			Application.Run(form);
			timer.Dispose();
			// Handlers whose dialog never came do not answer another test's.
			pending.ForEach(t => t.Stop());
			pending.Clear();
			if (error != null)
				throw new Exception(error.Message, error);
		}

		static List<Timer> pending = new List<Timer>();

		/// <summary>
		/// Answers the next dialog whose class is named so: act gets it once it is open.
		/// </summary>
		public static void OnDialog(string className, Action<Form> act)
		{
			Timer timer = new Timer { Interval = 100 };
			pending.Add(timer);
			timer.Tick += (s, e) =>
			{
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == className && f.Visible);
				if (dialog == null)
					return;
				timer.Stop();
				pending.Remove(timer);
				act(dialog);
			};
			timer.Start();
		}

		/// <summary>
		/// Answers the next message box with OK; its text goes to the list.
		/// </summary>
		public static void OnMessage(List<string> messages)
		{
			OnDialog("MessageBoxForm", box =>
			{
				messages.Add(Field<string>(box, "msgbox_text"));
				box.Close();
			});
		}

		/// <summary>
		/// Answers the next open or save dialog with the file name given.
		/// </summary>
		public static void OnFileDialog(string fileName)
		{
			OnDialog("DialogForm", dialog =>
			{
				dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
				dialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
			});
		}

		/// <summary>
		/// Fills the dialog's fields (name, text, name, text, ...) and clicks its OK button.
		/// </summary>
		public static void Accept(Form dialog, params string[] fields)
		{
			for (int i = 0; i < fields.Length; i += 2)
				Control<Control>(dialog, fields[i]).Text = fields[i + 1];
			Control<Button>(dialog, "buttonOK").PerformClick();
		}

		public static T Control<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// The main window's toolbar item with that text (as built for the selected node).
		/// </summary>
		public static ToolStripItem Item(ApplicationForm form, string text)
		{
			return Field<ToolStrip>(form, "toolMenu").Items.Cast<ToolStripItem>().First(i => i.Text == text);
		}

		public static void Click(ApplicationForm form, string text)
		{
			Item(form, text).PerformClick();
		}

		/// <summary>
		/// Clicks the main menu's item at that index.
		/// </summary>
		public static void Menu(ApplicationForm form, int item)
		{
			Field<MenuStrip>(form, "mainMenu").Items[item].PerformClick();
		}

		/// <summary>
		/// Selects the first node with that text as a click does; returns the node then selected.
		/// </summary>
		public static TreeNode Select(ApplicationForm form, string text)
		{
			TreeView tree = Field<TreeView>(form, "tree");
			tree.SelectedNode = Nodes(tree.Nodes).First(n => n.Text == text);
			return tree.SelectedNode;
		}

		/// <summary>
		/// The view of the selected node (TransformCard as the program feeds the browser).
		/// </summary>
		public static string View(ApplicationForm form)
		{
			return form.TransformCard(((MyNodeData)Field<TreeView>(form, "tree").SelectedNode.Tag).Id);
		}

		public static string[] Children(ApplicationForm form, string text)
		{
			return Nodes(Field<TreeView>(form, "tree").Nodes).First(n => n.Text == text).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
		}

		public static T Field<T>(object o, string name)
		{
			for (Type type = o.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return (T)field.GetValue(o);
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		public static void Call(object o, string method, params object[] args)
		{
			o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
		}

		public static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				yield return node;
				foreach (TreeNode child in Nodes(node.Nodes))
					yield return child;
			}
		}
	}
}
