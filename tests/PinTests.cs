/*
 * Exercises the PIN, PUK and store PIN actions of the card information node by editing the seed
 * card's XML before the window opens and reading the counters back from the rendered view. Each
 * test rewrites one tag sequence in the copied card.xml through Ui.NewCard, clicks a toolbar item
 * by its text, and answers the ChangeUnblockPinForm dialog and any message box with handlers
 * registered beforehand. The helper Info always renders the first top-level node, so the counter
 * assertions do not depend on which node is selected after an action.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SecureStore.Manager.Tests
{
	/// <summary>
	/// The PIN jobs of the Card information node, through its toolbar and the stand-in card.
	/// </summary>
	public class PinTests
	{
		/// <summary>
		/// Renders the first top-level node by passing its tag's Id to TransformCard; the cast
		/// throws if that tag is not a MyNodeData.
		/// </summary>
		static string Info(ApplicationForm form)
		{
			TreeView tree = Ui.Field<TreeView>(form, "tree");
			return form.TransformCard(((MyNodeData)tree.Nodes[0].Tag).Id);
		}

		[Fact]
		public void ChangePinThroughThePinPadRestoresTheAttempts()
		{
			// The replace only takes effect if the seed XML holds this exact sequence; otherwise
			// the card is left at 3 attempts and the first assertion fails.
			Ui.NewCard(xml => xml.Replace("<pin><init>1</init><attempt>3</attempt>", "<pin><init>1</init><attempt>1</attempt>"));
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Assert.Contains("<th>PIN</th><td>initialised, 1 attempts left</td>", Info(form));
				// No dialog handler is registered, so the change is expected to finish without a
				// form the test must answer, and it resets the counter from 1 to 3.
				Ui.Click(form, "Change PIN");
				Assert.Contains("<th>PIN</th><td>initialised, 3 attempts left</td>", Info(form));
			});
		}

		[Fact]
		public void UnblockPinIsOfferedOnlyOnceThePinIsBlocked()
		{
			// Zero attempts left makes the PIN blocked.
			Ui.NewCard(xml => xml.Replace("<pin><init>1</init><attempt>3</attempt>", "<pin><init>1</init><attempt>0</attempt>"));
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				// Ui.Item throws if no toolbar item has the text, so this checks both that the
				// item exists and that it is disabled.
				Assert.False(Ui.Item(form, "Change PIN").Enabled);
				Assert.Contains("<th>PIN</th><td>initialised, blocked</td>", Info(form));
				Ui.Click(form, "Unblock PIN");
				Assert.Contains("<th>PIN</th><td>initialised, 3 attempts left</td>", Info(form));
				// After the unblock the two items swap: Unblock PIN is disabled and Change PIN
				// enabled again.
				Assert.False(Ui.Item(form, "Unblock PIN").Enabled);
				Assert.True(Ui.Item(form, "Change PIN").Enabled);
			});
		}

		[Fact]
		public void InitStorePinAsksTwiceThenOffersChangeAndOpensProtectedFiles()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			Ui.Run(form, () =>
			{
				Assert.False(Ui.Item(form, "Change store PIN").Enabled);
				Ui.OnDialog("ChangeUnblockPinForm", dialog =>
				{
					// With no store PIN set yet, the dialog hides the current PIN field and asks
					// only for the new PIN and its repeat.
					Assert.False(Ui.Control<TextBox>(dialog, "textCurrent").Visible);
					Ui.Accept(dialog, "textNew", "5555", "textRepeat", "5555");
				});
				Ui.Click(form, "Init store PIN");
				// Once initialised, the Init item is hidden and Change is enabled. The protected
				// file now opens as the selected node instead of being refused as it is in the
				// view tests.
				Assert.False(Ui.Item(form, "Init store PIN").Visible);
				Assert.True(Ui.Item(form, "Change store PIN").Enabled);
				Assert.Equal("notes.txt", Ui.Select(form, "notes.txt").Text);
				Assert.Contains("Protected&nbsp;notes", Ui.View(form));
			});
		}

		[Fact]
		public void ChangeStorePinChecksTheCurrentStorePin()
		{
			// Starts with store PIN 1111 initialised and 3 attempts.
			Ui.NewCard(xml => xml.Replace("<storePin><init>0</init><attempt>3</attempt><secret/>", "<storePin><init>1</init><attempt>3</attempt><secret>1111</secret>"));
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				// A wrong current PIN: the message box is answered and the counter drops from 3 to
				// 2.
				Ui.OnDialog("ChangeUnblockPinForm", dialog => Ui.Accept(dialog, "textCurrent", "9999", "textNew", "2222", "textRepeat", "2222"));
				Ui.OnMessage(messages);
				Ui.Click(form, "Change store PIN");
				Assert.Equal(new[] { "The card cannot be accessed because the wrong PIN was presented." }, messages);
				Assert.Contains("<th>Store PIN</th><td>initialised, 2 attempts left</td>", Info(form));
			}, () =>
			{
				// The correct current PIN restores the counter to 3; the message list still holds
				// only the first step's message, so no new box appeared.
				Ui.OnDialog("ChangeUnblockPinForm", dialog => Ui.Accept(dialog, "textCurrent", "1111", "textNew", "2222", "textRepeat", "2222"));
				Ui.Click(form, "Change store PIN");
				Assert.Single(messages);
				Assert.Contains("<th>Store PIN</th><td>initialised, 3 attempts left</td>", Info(form));
			});
		}

		[Fact]
		public void UnblockStorePinReportsAWrongPukAndABlockedPuk()
		{
			// A blocked store PIN with the PUK at its seed count of 10; a wrong PUK lowers that to
			// 9.
			Ui.NewCard(xml => xml.Replace("<storePin><init>0</init><attempt>3</attempt><secret/>", "<storePin><init>1</init><attempt>0</attempt><secret>1111</secret>"));
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			Ui.Run(form, () =>
			{
				Ui.OnDialog("ChangeUnblockPinForm", dialog => Ui.Accept(dialog, "textCurrent", "00000000", "textNew", "2222", "textRepeat", "2222"));
				Ui.OnMessage(messages);
				Ui.Click(form, "Unblock store PIN");
				Assert.Equal(new[] { Texts.IncorrectPuk }, messages);
				Assert.Contains("<th>PUK</th><td>initialised, 9 attempts left</td>", Info(form));
			});

			// A second card with the PUK blocked as well.
			Ui.NewCard(xml => xml.Replace("<puk><init>1</init><attempt>10</attempt>", "<puk><init>1</init><attempt>0</attempt>")
				.Replace("<storePin><init>0</init><attempt>3</attempt><secret/>", "<storePin><init>1</init><attempt>0</attempt><secret>1111</secret>"));
			form = new ApplicationForm();
			// Cleared so the second run's assertion sees only its own messages.
			messages.Clear();
			Ui.Run(form, () =>
			{
				// The toolbar item is disabled in this state, so the test calls UnblockPin
				// directly on the first node's data to reach the blocked-PUK message.
				Assert.False(Ui.Item(form, "Unblock store PIN").Enabled);
				Ui.OnDialog("ChangeUnblockPinForm", dialog => Ui.Accept(dialog, "textCurrent", "12345678", "textNew", "2222", "textRepeat", "2222"));
				Ui.OnMessage(messages);
				form.UnblockPin((MyNodeData)Ui.Field<TreeView>(form, "tree").Nodes[0].Tag, true);
				Assert.Equal(new[] { Texts.PukBlocked }, messages);
			});
		}

		[Fact]
		public void PinDialogRefusesAnEmptyFieldAndADifferentRepeatAndStaysOpen()
		{
			Ui.NewCard();
			ApplicationForm form = new ApplicationForm();
			List<string> messages = new List<string>();
			bool stayedOpen = false;
			Ui.Run(form, () =>
			{
				Ui.OnDialog("ChangeUnblockPinForm", dialog =>
				{
					// Each OnMessage handler answers one box, so one is registered before each
					// refused Accept: first an empty new PIN, then a repeat that differs.
					Ui.OnMessage(messages);
					Ui.Accept(dialog, "textNew", "", "textRepeat", "1");
					Ui.OnMessage(messages);
					Ui.Accept(dialog, "textNew", "1", "textRepeat", "2");
					// Refused input leaves the dialog open, so the handler cancels it itself.
					stayedOpen = dialog.Visible;
					((Button)dialog.CancelButton).PerformClick();
				});
				Ui.Click(form, "Init store PIN");
				Assert.Equal(new[] { Texts.FieldEmpty, Texts.PinsDiffer }, messages);
				Assert.True(stayedOpen);
				// After the cancel the store PIN is still not initialised.
				Assert.Contains("<th>Store PIN</th><td>not initialised</td>", Info(form));
			});
		}
	}
}
