/*
 * Checks that the help dialog's button and F1 in the main window both open the help viewer on the
 * engine's reference file, by reading the viewer's text.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SequenceFileExplorer.Tests
{
	// J5: the help window's button, and F1 in the main window, ask the help viewer for topic 9700 of the engine's TSRef.chm.
	public class HelpTests
	{
		[Fact]
		public void HelpButtonAsksForTheReferenceTopic()
		{
			using (BehindLicence folder = new BehindLicence())
			using (LinkToOnlineHelp help = new LinkToOnlineHelp(Program.RString("DISPLAY_HELP")))
			{
				string text = null;
				// Queued before ShowDialog, which blocks. The handler clicks the dialog's only
				// button, takes the newest open form as the viewer, reads it, and closes both
				// windows.
				BehindLicence.WhenModal(dialog =>
				{
					BehindLicence.AllControls(dialog).OfType<Button>().Single().PerformClick();
					Form viewer = Application.OpenForms.Cast<Form>().Last();
					text = BehindLicence.TextOf(viewer);
					viewer.Close();
					dialog.Close();
				});
				help.ShowDialog();
				Assert.Equal("Sequence File Explorer Help", help.Text);
				// The help file path is built from the engine folder, which BehindLicence points
				// at the temporary folder through SFE_ENGINE_DIR.
				Assert.Contains("Help file: " + folder.Folder + "\\Doc\\Help\\TSRef.chm", text);
				Assert.Contains("Topic: 9700", text);
			}
		}

		[Fact]
		public void F1InTheWindowOpensTheSameTopic()
		{
			using (BehindLicence folder = new BehindLicence())
			using (Window window = new Window())
			{
				Assert.True(window.PressShortcut(Keys.F1));
				Form viewer = Application.OpenForms.Cast<Form>().Last();
				Assert.Contains("Topic: 9700", BehindLicence.TextOf(viewer));
				viewer.Close();
			}
		}
	}
}
