// Stand-in for the engine's helper library (the ...TSUtils namespace): the shared image list (blank
// placeholder images), error messages, path comparison, the text box context menu, and the help
// viewer. The help viewer is a host program here: a plain window that shows which help file and
// topic were asked for.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.TestStand.TSUtils
{
	public static class TSImages
	{
		private static readonly string[] sImageKeys =
		{
			"NI_UIControls\\open_seqfile.ico", "Apply.ico", "Error.ico", "NI_SequenceEditor\\Toolbars\\find_in_files.ico",
			"ni_folder.ico", "ni_folder_opened.ico", "ni_seqfile.ico"
		};
		private static ImageList sImageList;

		public static ImageList ImageList
		{
			get { return sImageList; }
		}

		public static void Initialize(Engine engine)
		{
			sImageList = new ImageList();
			sImageList.ColorDepth = ColorDepth.Depth32Bit;
			sImageList.ImageSize = new Size(16, 16);
			foreach (string key in sImageKeys)
				sImageList.Images.Add(key, new Bitmap(16, 16));
		}

		public static void ReleaseImageList()
		{
			if (sImageList != null)
				sImageList.Dispose();
			sImageList = null;
		}
	}

	public static class MiscUtil
	{
		public static void DisplayErrorMessage(string title, string message)
		{
			MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void DisplayException(Engine engine, Exception exception)
		{
			DisplayException(engine, "Error", exception);
		}

		public static void DisplayException(Engine engine, string title, Exception exception)
		{
			DisplayErrorMessage(title, exception.Message);
		}

		public static string RString(Engine engine, string category, string symbol)
		{
			object found;
			return engine.GetResourceString(category, symbol, symbol, out found);
		}

		public static void DoSynchronousGCForCOMObjectDestruction()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}
	}

	public static class TSPath
	{
		/// <summary>
		/// True when both name the same path; case counts only where the file system's does.
		/// </summary>
		public static bool PathEquals(string path1, string path2)
		{
			StringComparison comparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			return string.Equals(Normalize(path1), Normalize(path2), comparison);
		}

		private static string Normalize(string path)
		{
			try
			{
				return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
			}
			catch (Exception)
			{
				return path;
			}
		}
	}

	/// <summary>
	/// Cut, Copy, Paste and (with includeSelectAll) Select All on one text box.
	/// </summary>
	public class TSContextMenu : ContextMenu
	{
		private TextBoxBase mTextBox;
		private MenuItem mCut, mCopy, mPaste;

		public TSContextMenu(TextBoxBase textBox, Engine engine, bool includeSelectAll)
		{
			mTextBox = textBox;
			mCut = MenuItems.Add("Cut", delegate { mTextBox.Cut(); });
			mCopy = MenuItems.Add("Copy", delegate { mTextBox.Copy(); });
			mPaste = MenuItems.Add("Paste", delegate { mTextBox.Paste(); });
			if (includeSelectAll)
			{
				MenuItems.Add("-");
				MenuItems.Add("Select All", delegate { mTextBox.SelectAll(); });
			}
		}

		protected override void OnPopup(EventArgs e)
		{
			bool hasSelection = mTextBox.SelectionLength > 0;
			mCut.Enabled = hasSelection && !mTextBox.ReadOnly;
			mCopy.Enabled = hasSelection;
			mPaste.Enabled = !mTextBox.ReadOnly && Clipboard.ContainsText();
			base.OnPopup(e);
		}
	}

	public static class TSHelpManager
	{
		public static void DisplayHelpTopic(Engine engine, IWin32Window owner, string helpFile, int topic)
		{
			Form viewer = new Form();
			Label label = new Label();
			viewer.Text = "Help";
			viewer.ClientSize = new Size(480, 80);
			viewer.StartPosition = FormStartPosition.CenterScreen;
			label.Dock = DockStyle.Fill;
			label.Padding = new Padding(8);
			label.Text = "Help file: " + helpFile + "\nTopic: " + topic;
			viewer.Controls.Add(label);
			viewer.Show(owner);
		}
	}
}
