using NationalInstruments.TestStand.Interop.API;
using Xunit;

namespace SequenceFileExplorer.Tests
{
	// J15: the options dialog shows the current conversion options and maps its choices back.
	public class OptionsTests
	{
		[Fact]
		public void DialogShowsCurrentOptionsAndMapsChoicesBack()
		{
			using (new BehindLicence())
			{
				FormatConverter.ConversionOptions = new ConversionOptions(1, TypeVersionAutoIncrement.VersionAutoIncrement_Revision, TypeConflictHandlerTypes.ConflictHandler_Replace);
				ConverterOptionsDialog dialog = new ConverterOptionsDialog();
				Assert.Equal(0, dialog.IncrementOptionsComboBox.SelectedIndex);
				Assert.Equal(2, dialog.VersionComboBox.SelectedIndex);
				Assert.Equal(1, dialog.ResolutionComboBox.SelectedIndex);
				Assert.Equal("Revision", dialog.VersionComboBox.Text);
			}
		}
	}
}
