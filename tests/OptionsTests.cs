/*
 * Checks that ConverterOptionsDialog shows FormatConverter.ConversionOptions through its three
 * combo boxes, and that UpdateFromOptionsDialog maps each combo index back to an option value.
 */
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
				// Options of 1, Revision and Replace should show as increment index 0, version
				// index 2 and resolution index 1.
				FormatConverter.ConversionOptions = new ConversionOptions(1, TypeVersionAutoIncrement.VersionAutoIncrement_Revision, TypeConflictHandlerTypes.ConflictHandler_Replace);
				ConverterOptionsDialog dialog = new ConverterOptionsDialog();
				Assert.Equal(0, dialog.IncrementOptionsComboBox.SelectedIndex);
				Assert.Equal(2, dialog.VersionComboBox.SelectedIndex);
				Assert.Equal(1, dialog.ResolutionComboBox.SelectedIndex);
				Assert.Equal("Revision", dialog.VersionComboBox.Text);
			}
		}
	
		[Fact]
		public void ChoicesMapBackToConversionOptions()
		{
			using (new BehindLicence())
			{
				ConverterOptionsDialog dialog = new ConverterOptionsDialog();
				ConversionOptions options = FormatConverter.ConversionOptions;
				TypeVersionAutoIncrement[] fields = { TypeVersionAutoIncrement.VersionAutoIncrement_Major, TypeVersionAutoIncrement.VersionAutoIncrement_Minor, TypeVersionAutoIncrement.VersionAutoIncrement_Revision, TypeVersionAutoIncrement.VersionAutoIncrement_Build };
				// With increment index 0, ModifiedTypesOptions is 1, and version indices 0 to 3
				// map to Major, Minor, Revision and Build in that order.
				dialog.IncrementOptionsComboBox.SelectedIndex = 0;
				for (int i = 0; i < fields.Length; i++)
				{
					dialog.VersionComboBox.SelectedIndex = i;
					options.UpdateFromOptionsDialog(dialog);
					Assert.Equal(1, options.ModifiedTypesOptions);
					Assert.Equal(fields[i], options.VersionToAutoIncrement);
				}
				Assert.True(dialog.VersionComboBox.Enabled);

				// Index 1 gives 2 with no version increment and disables the version box; index 2
				// gives 4.
				dialog.IncrementOptionsComboBox.SelectedIndex = 1;
				options.UpdateFromOptionsDialog(dialog);
				Assert.Equal(2, options.ModifiedTypesOptions);
				Assert.Equal(TypeVersionAutoIncrement.VersionAutoIncrement_None, options.VersionToAutoIncrement);
				Assert.False(dialog.VersionComboBox.Enabled);
				dialog.IncrementOptionsComboBox.SelectedIndex = 2;
				options.UpdateFromOptionsDialog(dialog);
				Assert.Equal(4, options.ModifiedTypesOptions);

				// Resolution indices 0 to 2 map to Prompt, Replace and Error.
				TypeConflictHandlerTypes[] handlers = { TypeConflictHandlerTypes.ConflictHandler_Prompt, TypeConflictHandlerTypes.ConflictHandler_Replace, TypeConflictHandlerTypes.ConflictHandler_Error };
				for (int i = 0; i < handlers.Length; i++)
				{
					dialog.ResolutionComboBox.SelectedIndex = i;
					options.UpdateFromOptionsDialog(dialog);
					Assert.Equal(handlers[i], options.ConflictHandler);
				}

				// Reopened, the dialog shows "no increment" again.
				Assert.Equal(2, new ConverterOptionsDialog().IncrementOptionsComboBox.SelectedIndex);
			}
		}
	}
}
