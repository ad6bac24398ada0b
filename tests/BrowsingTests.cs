/*
 * Drives the main window through the Window helper over folders made by BehindLicence, and checks
 * the panel's rows, cell texts and styles, the selection and the status labels. Protected key and
 * click handlers, and the form's private selection handler, are reached by reflection through
 * BehindLicence.Call. Folder dialogs are answered by WhenModal handlers queued before the click
 * that opens them. Moving to a folder writes it to a file under the config folder, and a later
 * window opens there.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DragonNet;
using NationalInstruments.TestStand.Interop.API;
using Xunit;

namespace SequenceFileExplorer.Tests
{
	// J6 to J8: opening the window, moving between folders, the tree and the selection.
	public class BrowsingTests
	{
		/// <summary>
		/// Text of the row that opens the parent folder; in these tests it is the first row of each
		/// listing, the search folder's included.
		/// </summary>
		private const string BrowseUp = ".. (up one level)";

		[Fact]
		public void OpensOnTheSearchFolderWithItsRowsAndEveryFileSelected()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				folder.Seq("a.seq");
				File.SetAttributes(folder.Seq("b.seq"), FileAttributes.ReadOnly);
				folder.Seq("note.txt");
				folder.Seq(Path.Combine("sub", "x.seq"));
				using (Window window = new Window())
				{
					Assert.StartsWith("Sequence File Explorer", window.Form.Text);
					Assert.Equal("&File", window.Control<ToolStripMenuItem>("mFileToolStripMenuItem").Text);
					Assert.Equal("Environment: Global", window.Control<ToolStripStatusLabel>("mEnvironmentLabel").Text);
					// Rows run in this order: the browse-up line, then folders, then sequence
					// files. note.txt is not listed, and the order of the files is not fixed,
					// hence the sort.
					Assert.Equal(new[] { BrowseUp, "sub" }, window.RowNames().Take(2));
					Assert.Equal(new[] { "a.seq", "b.seq" }, window.RowNames().Skip(2).OrderBy(name => name));
					// Each row's data carries its own row number as Index.
					for (int row = 0; row < window.Panel.GetNumberOfLines(); row++)
						Assert.Equal(row, window.Panel.GetRowData(row).Index);

					// Folders are drawn bold and files regular. For a.seq, column 1 shows the
					// format version, column 2 the format and column 4 nothing; column 3 of the
					// read-only file ends in "(read-only)".
					Assert.Equal(FontStyle.Bold, window.Cell("sub", 0).style);
					Assert.Equal(FontStyle.Regular, window.Cell("a.seq", 0).style);
					Assert.Equal("25.0.0", window.Cell("a.seq", 1).text);
					Assert.Equal("INI", window.Cell("a.seq", 2).text);
					Assert.EndsWith("(read-only)", window.Cell("b.seq", 3).text);
					Assert.Equal("", window.Cell("a.seq", 4).text);

					// Every file is selected on opening, the read-only one included, and the
					// status label counts them.
					Assert.Equal(new[] { "a.seq", "b.seq" }, window.SelectedNames());
					Assert.Equal("2 sequence files selected", window.Control<ToolStripStatusLabel>("mNumSelectedLabel").Text);
				}

				// With an environment set before the engine starts, its name shows.
				new EngineInitializationSettingsClass().SetEnvironmentPath(Path.Combine(folder.Folder, "station.tsenv"));
				try
				{
					typeof(Program).GetField("sEngine", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new EngineClass());
					using (Window window = new Window())
						Assert.Equal("Environment: station.tsenv", window.Control<ToolStripStatusLabel>("mEnvironmentLabel").Text);
				}
				finally
				{
					new EngineInitializationSettingsClass().SetEnvironmentPath("");
				}
			}
		}

		[Fact]
		public void PathBoxDoubleClickEnterAndBrowseMoveAndAreRemembered()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				string sub = Path.Combine(folder.Folder, "sub");
				folder.Seq(Path.Combine("sub", "x.seq"));
				Directory.CreateDirectory(Path.Combine(sub, "empty"));
				// The remembered folder goes to Converter.ini under the config folder that
				// BehindLicence names through SFE_CONFIG_DIR.
				string remembered = Path.Combine(folder.Folder, "config", "Converter.ini");
				using (Window window = new Window())
				{
					ToolStripTextBox path = window.Control<ToolStripTextBox>("mPathControl");
					path.Text = sub;
					// Enter in the path box moves the root to the typed folder, writes it to
					// Converter.ini and selects that folder's files.
					BehindLicence.Call(path, "OnKeyDown", new KeyEventArgs(Keys.Return));
					Assert.Equal(sub, window.Form.Root.DirectoryInfo.FullName);
					Assert.Equal(sub, File.ReadAllText(remembered));
					Assert.Equal(new[] { "x.seq" }, window.SelectedNames());

					// A path that is no folder reverts.
					path.Text = Path.Combine(folder.Folder, "nothing");
					BehindLicence.Call(path, "OnKeyDown", new KeyEventArgs(Keys.Return));
					Assert.Equal(sub, path.Text);

					// Enter on a folder's name opens it; it is empty.
					window.Panel.SetFocusCell(window.Row("empty"), 0);
					// A carriage-return key press on a folder row opens that folder. The empty
					// folder then shows an italic placeholder row after the browse-up line.
					BehindLicence.Call(window.Panel, "OnKeyPress", new KeyPressEventArgs('\r'));
					Assert.Equal(new[] { BrowseUp, "<empty folder>" }, window.RowNames());
					Assert.Equal(FontStyle.Italic, window.Cell("<empty folder>", 0).style);

					// A double-click on the browse-up line opens the parent.
					window.Panel.SetFocusCell(0, 0);
					BehindLicence.Call(window.Panel, "OnDoubleClick", System.EventArgs.Empty);
					Assert.Equal(sub, window.Form.Root.DirectoryInfo.FullName);

					// Queued before the click because PerformClick blocks while the browse dialog
					// is shown. The handler types the folder into the dialog's first text box and
					// accepts it.
					BehindLicence.WhenModal(dialog =>
					{
						BehindLicence.AllControls(dialog).OfType<TextBox>().First().Text = folder.Folder;
						dialog.DialogResult = DialogResult.OK;
					});
					window.Control<ToolStripButton>("mBrowseButton").PerformClick();
					Assert.Equal(folder.Folder, window.Form.Root.DirectoryInfo.FullName);
				}
				// A new window opens on the folder remembered by the last move.
				using (Window window = new Window())
					Assert.Equal(folder.Folder, window.Form.Root.DirectoryInfo.FullName);
			}
		}

		[Fact]
		public void RefreshKeepsExpansionAndSelection()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				folder.Seq("a.seq");
				folder.Seq(Path.Combine("sub", "x.seq"));
				using (Window window = new Window())
				{
					// The old root is kept to show that refresh builds a new tree rather than
					// reusing it.
					SequenceFileExplorerDirectoryData oldRoot = window.Form.Root;
					window.Data("sub").Expand();
					// Leaves x.seq selected inside the expanded folder.
					window.ContextMenuOn("x.seq");
					Assert.Equal("INI", window.Cell("x.seq", 2).text);
					// The file on disk is rewritten as XML; the cell keeps showing INI until a
					// refresh.
					folder.Write(Path.Combine("sub", "x.seq"), "<SequenceFile FormatVersion=\"25.0.0\" Protection=\"Disabled\" ChangeCount=\"0\" />");
					// F5 refreshes, and no other menu item claims it.
					ToolStripMenuItem[] menus = window.Control<MenuStrip>("mMenuStrip").Items.OfType<ToolStripMenuItem>().ToArray();
					// Looks through the top-level menus and their direct drop-down items for any
					// item bound to F5, and expects only the refresh item.
					Assert.Equal(new[] { "mRefreshToolStripMenuItem" }, menus.Concat(menus.SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>()))
						.Where(item => item.ShortcutKeys == Keys.F5).Select(item => item.Name));
					Assert.True(window.PressShortcut(Keys.F5));
					// After F5 the tree is new, yet the folder stays expanded, the cell shows the
					// new format, and the selection and focus row stay on x.seq.
					Assert.NotSame(oldRoot, window.Form.Root);
					Assert.True(window.Data("sub").IsExpanded());
					Assert.Equal("XML", window.Cell("x.seq", 2).text);
					Assert.Equal(new[] { "x.seq" }, window.SelectedNames());
					Assert.Equal(window.Row("x.seq"), window.Panel.FocusCellRow);
				}
			}
		}

		[Fact]
		public void SelectAllTakesEveryFileOfTheTreeOrOfOneFolder()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				folder.Seq("a.seq");
				folder.Seq(Path.Combine("sub", "x.seq"));
				folder.Seq(Path.Combine("sub", "deeper", "y.seq"));
				folder.Seq(Path.Combine("other", "z.seq"));
				using (Window window = new Window())
				{
					// The menu's Select All takes files from every depth of the tree.
					window.Control<ToolStripMenuItem>("mSelectAllToolStripMenuItem").PerformClick();
					Assert.Equal(new[] { "a.seq", "x.seq", "y.seq", "z.seq" }, window.SelectedNames());
					Assert.Equal("4 sequence files selected", window.Control<ToolStripStatusLabel>("mNumSelectedLabel").Text);

					// The folder's context item limits the selection to that folder's own files
					// and subfolders: x.seq and y.seq, but not a.seq or z.seq.
					Window.Item(window.ContextMenuOn("sub"), "Select All Sequence Files").PerformClick();
					Assert.Equal(new[] { "x.seq", "y.seq" }, window.SelectedNames());
				}
			}
		}

		[Fact]
		public void MixedSelectionsKeepOnlyFileRows()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				folder.Seq("a.seq");
				folder.Seq("b.seq");
				Directory.CreateDirectory(Path.Combine(folder.Folder, "sub"));
				Directory.CreateDirectory(Path.Combine(folder.Folder, "two"));
				using (Window window = new Window())
				{
					// A range over folders and files keeps the files.
					window.ContextMenuOn("sub", "two", "a.seq");
					// The form's SelectedRowChanging handler is called directly. A cell-focus
					// change over sub, two and a.seq leaves only the file.
					BehindLicence.Call(window.Form, "WndPropertyPanel_SelectedRowChanging", window.Panel, new SelectionChangedEventArgs(SelectionChangeContext.CellFocus, window.Row("a.seq")));
					Assert.Equal(new[] { "a.seq" }, window.SelectedNames());

					// Folders alone keep only the focused one.
					window.ContextMenuOn("two", "sub");
					// The event names sub, yet two is the folder kept.
					BehindLicence.Call(window.Form, "WndPropertyPanel_SelectedRowChanging", window.Panel, new SelectionChangedEventArgs(SelectionChangeContext.CellFocus, window.Row("sub")));
					Assert.Equal(new[] { "two" }, window.SelectedNames());

					// A Ctrl+click on a folder keeps it and the files, and drops the other folders.
					window.ContextMenuOn("a.seq", "b.seq", "sub", "two");
					// A Toggle on two keeps both files and two, and drops sub.
					BehindLicence.Call(window.Form, "WndPropertyPanel_SelectedRowChanging", window.Panel, new SelectionChangedEventArgs(SelectionChangeContext.Toggle, window.Row("two")));
					Assert.Equal(new[] { "a.seq", "b.seq", "two" }, window.SelectedNames());
				}
			}
		}
	}
}
