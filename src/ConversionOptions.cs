/*
 * Holds the conversion settings as TestStand enum values plus an integer code, and maps the three
 * combo boxes of ConverterOptionsDialog onto them. That dialog preselects its entries from these
 * values, and UpdateFromOptionsDialog writes the user's picks back, so the index-to-value mappings
 * in both places must stay in step.
 */
using NationalInstruments.TestStand.Interop.API;

namespace SequenceFileExplorer
{
	/// <summary>
	/// Options used when converting sequence files: how modified types are checked,
	/// which version field is incremented and how type conflicts are resolved.
	/// </summary>
	public class ConversionOptions
	{
		/// <summary>
		/// UpdateFromOptionsDialog sets this to 1, 2 or 4; the dialog shows 4 as no-increment and
		/// any other value with no version increment as prompt.
		/// </summary>
		private int mCheckForModifiedTypesOptions;
		private TypeVersionAutoIncrement mVersionToAutoIncrement;

		public int ModifiedTypesOptions
		{
			get { return mCheckForModifiedTypesOptions; }
			set { mCheckForModifiedTypesOptions = value; }
		}

		public TypeVersionAutoIncrement VersionToAutoIncrement
		{
			get { return mVersionToAutoIncrement; }
			set { mVersionToAutoIncrement = value; }
		}

		public TypeConflictHandlerTypes ConflictHandler
		{
			get { return mConflictHandler; }
			set { mConflictHandler = value; }
		}

		private TypeConflictHandlerTypes mConflictHandler = TypeConflictHandlerTypes.ConflictHandler_Prompt;

		public ConversionOptions(int checkForModifiedTypesOptions, TypeVersionAutoIncrement versionToAutoIncrement, TypeConflictHandlerTypes conflictHandler)
		{
			mCheckForModifiedTypesOptions = checkForModifiedTypesOptions;
			mVersionToAutoIncrement = versionToAutoIncrement;
			mConflictHandler = conflictHandler;
		}

		/// <summary>
		/// Reads the selections made in the options dialog into these options
		/// </summary>
		public void UpdateFromOptionsDialog(ConverterOptionsDialog dialog)
		{
			// Index 0 means auto-increment, giving code 1, and version index 0 to 3 picks Major,
			// Minor, Revision or Build; any other version index keeps the earlier setting.
			if (dialog.IncrementOptionsComboBox.SelectedIndex == 0)
			{
				mCheckForModifiedTypesOptions = 1;

				if (dialog.VersionComboBox.SelectedIndex == 0)
					mVersionToAutoIncrement = TypeVersionAutoIncrement.VersionAutoIncrement_Major;
				else if (dialog.VersionComboBox.SelectedIndex == 1)
					mVersionToAutoIncrement = TypeVersionAutoIncrement.VersionAutoIncrement_Minor;
				else if (dialog.VersionComboBox.SelectedIndex == 2)
					mVersionToAutoIncrement = TypeVersionAutoIncrement.VersionAutoIncrement_Revision;
				else if (dialog.VersionComboBox.SelectedIndex == 3)
					mVersionToAutoIncrement = TypeVersionAutoIncrement.VersionAutoIncrement_Build;
			}

			else
			{
				// Any other increment choice clears auto-increment; index 1 gives code 2 and every
				// other index, including -1 for no selection, gives 4.
				mVersionToAutoIncrement = TypeVersionAutoIncrement.VersionAutoIncrement_None;

				if (dialog.IncrementOptionsComboBox.SelectedIndex == 1)
					mCheckForModifiedTypesOptions = 2;
				else
					mCheckForModifiedTypesOptions = 4;
			}

			// Index 0 is Prompt and 1 is Replace; any other value, including -1, falls through to
			// Error.
			if (dialog.ResolutionComboBox.SelectedIndex == 0)
				mConflictHandler = TypeConflictHandlerTypes.ConflictHandler_Prompt;
			else if (dialog.ResolutionComboBox.SelectedIndex == 1)
				mConflictHandler = TypeConflictHandlerTypes.ConflictHandler_Replace;
			else
				mConflictHandler = TypeConflictHandlerTypes.ConflictHandler_Error;
		}
	}
}
