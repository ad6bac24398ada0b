/*
 * Builds a folder of two sequence files, opens the main window over it, and drives context menus,
 * cell editors, toolbar buttons and modal dialogs to queue, view, cancel and apply format,
 * protection and version changes. In every test but the options one, the folder is created before
 * the window and both are disposed by using blocks. Queued changes are read back through Changes.
 * Any modal dialog a click opens is answered by a handler registered with WhenModal before that
 * click.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.Shared.TSDotNetLib.ThemeServices;
using NationalInstruments.TestStand.TSDotNetControls;
using Xunit;

namespace SequenceFileExplorer.Tests
{
	// J9 to J18: queueing changes in the window, and viewing, cancelling and applying them.
	public class QueueTests
	{
		/// <summary>
		/// Flattens the form's change list into one sorted string so queueing order does not
		/// matter: each entry is file name without folder, then format, protect mode and password,
		/// e.g. a.seq queued to xml with no protection gives "a.seq:xml,,".
		/// </summary>
		private static string Changes(Window window)
		{
			return string.Join(";", window.Form.ChangeList.Select(change => System.IO.Path.GetFileName(change.FilePath) + ":" + change.Format + "," + change.ProtectMode + "," + change.ProtectPassword).OrderBy(text => text));
		}

		/// <summary>
		/// The tests show a.seq reading as INI at version 26.0.0, while b.seq is raw XML text.
		/// </summary>
		private static BehindLicence IniAndXmlFolder()
		{
			BehindLicence folder = new BehindLicence();
			folder.Seq("a.seq");
			folder.Write("b.seq", "<SequenceFile FormatVersion=\"26.0.0\" Protection=\"Disabled\" ChangeCount=\"0\" />");
			return folder;
		}

		[Fact]
		public void FormatMenuOffersFormatsAllRowsSupportAndQueuesTheChange()
		{
			using (BehindLicence folder = IniAndXmlFolder())
			using (Window window = new Window())
			{
				MenuItem format = Window.Item(window.ContextMenuOn("a.seq"), "Format");
				// One row offers all three formats; with b.seq also selected INI drops out, so the
				// submenu holds only formats both selected rows support.
				Assert.Equal(new[] { "Binary", "XML", "INI" }, format.MenuItems.Cast<MenuItem>().Select(item => item.Text));
				format = Window.Item(window.ContextMenuOn("a.seq", "b.seq"), "Format");
				Assert.Equal(new[] { "Binary", "XML" }, format.MenuItems.Cast<MenuItem>().Select(item => item.Text));

				// The submenu comes from the two-row selection, so one click queues both files.
				Window.Item(format, "XML").PerformClick();
				Assert.Equal("a.seq:xml,,;b.seq:xml,,", Changes(window));
				Assert.Equal("XML", window.Cell("a.seq", 2).text);
				// The queued format shows in the error colour while the version column keeps the
				// file's value.
				Assert.Equal(UITheme.ErrorTextForegroundColor, window.Cell("a.seq", 2).color);
				Assert.Equal("26.0.0", window.Cell("a.seq", 1).text);
				Assert.True(window.Control<ToolStripButton>("mApplyChangesButton").Enabled);
			}
		}

		[Fact]
		public void FormatDropDownStartsAtTheFileFormatAndQueuesAnother()
		{
			using (BehindLicence folder = IniAndXmlFolder())
			using (Window window = new Window())
			{
				// Column 2 is the format column; editing it opens a drop-down preset to the file's
				// current format.
				window.Panel.StartEditing(window.Row("a.seq"), 2);
				ComboBoxInputWindowEx dropDown = Assert.IsType<ComboBoxInputWindowEx>(window.Panel.GetInputWindowFocus());
				ComboBox comboBox = BehindLicence.AllControls(dropDown).OfType<ComboBox>().Single();
				Assert.Equal(new[] { "Binary", "XML", "INI" }, comboBox.Items.Cast<string>());
				Assert.Equal("INI", comboBox.Text);
				// Index 1 is XML; EndEdit(true) commits it, closes the input window and queues the
				// change.
				comboBox.SelectedIndex = 1;
				dropDown.EndEdit(true);
				Assert.Null(window.Panel.GetInputWindowFocus());
				Assert.Equal("a.seq:xml,,", Changes(window));
			}
		}

		[Fact]
		public void CellWindowsOpenOnF2ReadOnlyWhereTheCellIs()
		{
			using (BehindLicence folder = IniAndXmlFolder())
			using (Window window = new Window())
			{
				// The name column opens a read-only text window on F2 that still has a context
				// menu; column 3 opens a plain text window.
				window.Panel.SetFocusCell(window.Row("a.seq"), 0);
				window.PressOnPanel(Keys.F2);
				SequenceFileExplorerVariableTextInputWindow name = Assert.IsType<SequenceFileExplorerVariableTextInputWindow>(window.Panel.GetInputWindowFocus());
				TextBoxEx nameBox = BehindLicence.AllControls(name).OfType<TextBoxEx>().Single();
				Assert.Equal("a.seq", nameBox.Text);
				Assert.True(nameBox.ReadOnly);
				Assert.NotNull(nameBox.TSContextMenu);

				window.Panel.SetFocusCell(window.Row("a.seq"), 3);
				window.PressOnPanel(Keys.F2);
				Assert.IsType<SequenceFileExplorerTextInputWindow>(window.Panel.GetInputWindowFocus());
			}
		}

		[Fact]
		public void ProtectionAndVersionMenusQueueTheirChanges()
		{
			using (BehindLicence folder = IniAndXmlFolder())
			using (Window window = new Window())
			{
				Window.Item(Window.Item(window.ContextMenuOn("a.seq"), "Protection"), "Disable Protection").PerformClick();
				Assert.Equal("Disable Protection", window.Cell("a.seq", 4).text);

				// Prevent Edit asks for a password in a modal dialog, so the handler fills its
				// only text box and accepts before the click.
				BehindLicence.WhenModal(dialog =>
				{
					BehindLicence.AllControls(dialog).OfType<TextBox>().Single().Text = "pw";
					((Button)dialog.AcceptButton).PerformClick();
				});
				Window.Item(Window.Item(window.ContextMenuOn("a.seq"), "Protection"), "Prevent Edit").PerformClick();
				Assert.Equal("Prevent Edit", window.Cell("a.seq", 4).text);

				Window.Item(window.ContextMenuOn("b.seq"), "Update Version").PerformClick();
				// Prevent Edit replaced Disable Protection for a.seq, leaving one entry with mode
				// edit and password pw; Update Version queues b.seq with empty format and
				// protection.
				Assert.Equal("a.seq:,edit,pw;b.seq:,,", Changes(window));
			}
		}

		[Fact]
		public void ViewChangesListsEachFileWithTheCautionForTextToBinary()
		{
			using (BehindLicence folder = IniAndXmlFolder())
			using (Window window = new Window())
			{
				// Changes are queued straight through the form instead of menus.
				window.Form.ChangeFormat((SequenceFileExplorerFileData)window.Data("a.seq"), "binary");
				window.Form.ChangeProtection((SequenceFileExplorerFileData)window.Data("a.seq"), "view", "pw");
				window.Form.UpdateVersion((SequenceFileExplorerFileData)window.Data("b.seq"));
				string[] listed = null;
				string caution = null;
				BehindLicence.WhenModal(dialog =>
				{
					DetailsDialog details = (DetailsDialog)dialog;
					// Column 1 of each row describes the change; a.seq's format and protection
					// changes share one row.
					listed = details.ChangesListView.Items.Cast<ListViewItem>().Select(item => System.IO.Path.GetFileName(item.Text) + ": " + item.SubItems[1].Text).OrderBy(text => text).ToArray();
					caution = details.WarningTextBox.Text;
					dialog.Close();
				});
				window.Control<ToolStripButton>("mViewChangesButton").PerformClick();
				Assert.Equal(new[] { "a.seq: Change to binary, Prevent View", "b.seq: Update Version" }, listed);
				// With a.seq going from INI to binary queued, the warning text begins with
				// "Caution".
				Assert.StartsWith("Caution", caution);
			}
		}

		[Fact]
		public void CancelEmptiesTheQueue()
		{
			using (BehindLicence folder = IniAndXmlFolder())
			using (Window window = new Window())
			{
				window.Form.ChangeFormat((SequenceFileExplorerFileData)window.Data("a.seq"), "xml");
				// Cancel empties the queue, the cell reverts to the file's own format, and apply
				// and view are disabled.
				window.Control<ToolStripButton>("mCancelChangesButton").PerformClick();
				Assert.Empty(window.Form.ChangeList);
				Assert.Equal("INI", window.Cell("a.seq", 2).text);
				Assert.False(window.Control<ToolStripButton>("mApplyChangesButton").Enabled);
				Assert.False(window.Control<ToolStripMenuItem>("mViewChangesToolStripMenuItem").Enabled);
			}
		}

		[Fact]
		public void ApplyWritesTheFilesShowsProgressAndEmptiesTheQueue()
		{
			using (BehindLicence folder = IniAndXmlFolder())
			using (Window window = new Window())
			{
				window.Form.ChangeFormat((SequenceFileExplorerFileData)window.Data("a.seq"), "xml");
				string progress = null;
				// The label is captured inside the FileConverted handler, so progress holds the
				// text shown while converting; with one queued file that is "Converting: 1/1".
				System.EventHandler readProgress = delegate { progress = window.Control<ToolStripStatusLabel>("mProgressStatusLabel").Text; };
				FormatConverter.FileConverted += readProgress;
				window.Control<ToolStripMenuItem>("mApplyChangesToolStripMenuItem").PerformClick();
				// FileConverted is a static event, so the handler is removed here rather than left
				// on the type after the test.
				FormatConverter.FileConverted -= readProgress;
				Assert.Equal("Converting: 1/1", progress);
				Assert.Empty(window.Form.ChangeList);
				// Apply rewrote a.seq on disk as XML and left its version at 26.0.0.
				Assert.Equal(FileWritingFormats.FileWritingFormat_Xml, BehindLicence.FormatOf(System.IO.Path.Combine(folder.Folder, "a.seq")));
				Assert.Equal("XML", window.Cell("a.seq", 2).text);
				Assert.Equal("26.0.0", window.Cell("a.seq", 1).text);
			}
		}

		[Fact]
		public void OptionsMenuStoresTheChoicesOnOk()
		{
			// Only the options dialog is used, so no files are written.
			using (new BehindLicence())
			using (Window window = new Window())
			{
				BehindLicence.WhenModal(dialog =>
				{
					((ConverterOptionsDialog)dialog).IncrementOptionsComboBox.SelectedIndex = 1;
					// Enter acts as OK, storing combo index 1 as the value 2.
					BehindLicence.Call(dialog, "OnKeyDown", new KeyEventArgs(Keys.Enter));
				});
				window.Control<ToolStripMenuItem>("mOptionsToolStripMenuItem").PerformClick();
				// ConversionOptions is static, so the stored choice is read without the dialog.
				Assert.Equal(2, FormatConverter.ConversionOptions.ModifiedTypesOptions);

				BehindLicence.WhenModal(dialog =>
				{
					((ConverterOptionsDialog)dialog).IncrementOptionsComboBox.SelectedIndex = 0;
					// Escape closes without storing, so the earlier 2 remains.
					BehindLicence.Call(dialog, "OnKeyDown", new KeyEventArgs(Keys.Escape));
				});
				window.Control<ToolStripMenuItem>("mOptionsToolStripMenuItem").PerformClick();
				Assert.Equal(2, FormatConverter.ConversionOptions.ModifiedTypesOptions);
			}
		}

		[Fact]
		public void ExitAsksWhileChangesAreQueued()
		{
			using (BehindLicence folder = IniAndXmlFolder())
			using (Window window = new Window())
			{
				// With nothing queued, closing goes ahead with no question.
				CancelEventArgs closing = new CancelEventArgs();
				BehindLicence.Call(window.Form, "OnClosing", closing);
				Assert.False(closing.Cancel);

				window.Form.UpdateVersion((SequenceFileExplorerFileData)window.Data("a.seq"));
				string question = null;
				BehindLicence.WhenModal(message =>
				{
					question = BehindLicence.TextOf(message);
					// Answering No to the "Exit anyway?" question sets Cancel on the same args,
					// keeping the window open.
					message.DialogResult = DialogResult.No;
				});
				BehindLicence.Call(window.Form, "OnClosing", closing);
				Assert.Contains("Exit anyway?", question);
				Assert.True(closing.Cancel);
			}
		}
	}
}
