using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SequenceFileExplorer.Tests
{
	// J5: the help window's button asks the help viewer for topic 9700 of the engine's TSRef.chm.
	public class HelpTests
	{
		[Fact]
		public void HelpButtonAsksForTheReferenceTopic()
		{
			using (BehindLicence folder = new BehindLicence())
			using (LinkToOnlineHelp help = new LinkToOnlineHelp(Program.RString("DISPLAY_HELP")))
			{
				string text = null;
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
				Assert.Contains("Help file: " + folder.Folder + "\\Doc\\Help\\TSRef.chm", text);
				Assert.Contains("Topic: 9700", text);
			}
		}
	}
}
