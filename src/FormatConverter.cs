/*
 * Applies a list of requested format and protection changes to TestStand sequence files.
 * ApplyChangeList moves read-only files to an excluded list and, when prompts are on, asks for
 * confirmation through DisplayChangeListDescription. For each remaining file it loads the file
 * through the engine, unlocks it with cached or prompted passwords, sets the format and
 * protection, and writes it unless modified types are detected. It then releases the file and
 * raises FileConverted. Static state is shared across calls: DisplayPrompts turns every dialog and
 * message box on or off, ConversionOptions supplies per-file load and type-checking settings, and
 * CachedPasswords keeps growing.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.TestStand.Interop.API;
using System.IO;
using System.Windows.Forms;

namespace SequenceFileExplorer
{
	public class FormatConverter
	{
		/// <summary>
		/// When false, ApplyChangeList skips the confirmation dialog, the unlock prompt, the
		/// per-file error boxes and the final summary.
		/// </summary>
		private static bool sDisplayPrompts = true;
		public static bool DisplayPrompts
		{
			get
			{
				return sDisplayPrompts;
			}
			set
			{
				sDisplayPrompts = value;
			}
		}

        /// <summary>
        /// ApplyChangeList reads its ConflictHandler, ModifiedTypesOptions and
        /// VersionToAutoIncrement for each file it loads.
        /// </summary>
        private static ConversionOptions sConversionOptions = null;
        public static ConversionOptions ConversionOptions
        {
            get
            {
                return sConversionOptions;
            }
            set
            {
                sConversionOptions = value;
            }
        }

		/// <summary>
		/// Raised with a null sender once for each file attempted, whether it was written or
		/// excluded.
		/// </summary>
		public static event EventHandler FileConverted;

		/// <summary>
		/// Filled by ApplyChangeList from each change's ProtectPassword and from passwords entered
		/// in the unlock dialog; AttemptToUnlockFileUsingCachedPasswords tries them in list order.
		/// </summary>
		private static List<string> sCachedPasswords = new List<string>();
		public static List<string> CachedPasswords
		{
			get
			{
				return sCachedPasswords;
			}
		}

		/// <summary>
		/// The comparison is ordinal and case-sensitive, so any other input falls back to Ini; for
		/// example "XML" or an empty string both give FileWritingFormat_Ini.
		/// </summary>
		public static FileWritingFormats ConvertFormatStringToFormat(string format)
		{
			FileWritingFormats ret = FileWritingFormats.FileWritingFormat_Ini;
			if (format == "binary")
				ret = FileWritingFormats.FileWritingFormat_Binary;
			else if (format == "xml")
				ret = FileWritingFormats.FileWritingFormat_Xml;
			else if (format == "ini")
                ret = FileWritingFormats.FileWritingFormat_Ini;
			return ret;
		}

		/// <summary>
		/// Information-only variant: the dialog's result is discarded.
		/// </summary>
		public static void DisplayChangeListDescription(List<ChangeListInfo> changeList, List<ChangeListInfo> excludedFiles)
		{
			DisplayChangeListDescription(changeList, excludedFiles, false);
		}

		/// <summary>
		/// Fills a DetailsDialog with the changed and excluded files and returns true only when it
		/// closes with OK; okCancel is passed to the dialog's constructor.
		/// </summary>
		private static bool DisplayChangeListDescription(List<ChangeListInfo> changeList, List<ChangeListInfo> excludedFiles, bool okCancel)
		{
			DetailsDialog dlg = new DetailsDialog(okCancel, Program.CommandLine);
			string warningText = string.Empty;

			// Looks for any ini or xml file being converted to binary, which selects the caution
			// text. Engine errors are swallowed, so an unreadable file simply doesn't trigger the
			// warning.
			bool shouldWarnBinaryCompatibility = false;
			foreach (ChangeListInfo changeInfo in changeList)
			{
				if (changeInfo.Format != string.Empty)
				{
					try
					{
						FileInformation fileInformation = Program.Engine.GetFileInformation(changeInfo.FilePath);
						FileWritingFormats seqFileFormat = fileInformation.FileWritingFormat;
						FileWritingFormats conversionFormat = ConvertFormatStringToFormat(changeInfo.Format);
						if (seqFileFormat == FileWritingFormats.FileWritingFormat_Ini ||
							seqFileFormat == FileWritingFormats.FileWritingFormat_Xml)
						{
							if (conversionFormat == FileWritingFormats.FileWritingFormat_Binary)
							{
								shouldWarnBinaryCompatibility = true;
								// One match is enough to show the warning.
								break;
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}

			if (changeList.Count > 0)
			{
				foreach (ChangeListInfo changeInfo in changeList)
				{
                    ListViewItem item = new ListViewItem();
                    item.Text = Path.GetFullPath(changeInfo.FilePath);
					item.ToolTipText = item.Text;

					string modifiedString = MainForm.GetFormatDisplayString(changeInfo.Format);

					// Format and protection labels are joined with ", " only when both are
					// non-empty; when both are empty, the UPDATE_VERSION resource string is shown
					// instead.
					if (modifiedString != string.Empty && MainForm.GetProtectionDisplayString(changeInfo.ProtectMode) != string.Empty)
						modifiedString += ", ";
					modifiedString += MainForm.GetProtectionDisplayString(changeInfo.ProtectMode);

					if (modifiedString == string.Empty)
						modifiedString = Program.RString("UPDATE_VERSION");
					item.SubItems.Add(modifiedString);

					dlg.ChangesListView.Items.Add(item);
				}
				dlg.SetNumberModified(changeList.Count);

				if (shouldWarnBinaryCompatibility)
					warningText = Program.RString("TEXT_TO_BINARY_CAUTION");
			}

			if (excludedFiles.Count > 0)
			{
				foreach (ChangeListInfo changeInfo in excludedFiles)
				{
                    ListViewItem item = new ListViewItem();
                    item.Text = Path.GetFullPath(changeInfo.FilePath);
					item.ToolTipText = item.Text;
					dlg.ExcludedListView.Items.Add(item);
				}
            }
            // The excluded count is set even when it is zero, while the modified count is set only
            // for a non-empty change list.
            dlg.SetNumberExcluded(excludedFiles.Count);

            dlg.WarningTextBox.Text = warningText;

            // The using block disposes the dialog once ShowDialog returns.
            using (dlg)
                return (dlg.ShowDialog() == DialogResult.OK);
		}

		public static bool DisplayChangeListConfirmation(List<ChangeListInfo> changeList, List<ChangeListInfo> excludedFiles)
		{
			return DisplayChangeListDescription(changeList, excludedFiles, true);
		}

		/// <summary>
		/// A wrong password throws and is ignored. The loop stops at the first password that leaves
		/// the file unlocked, and an empty cache returns false.
		/// </summary>
		public static bool AttemptToUnlockFileUsingCachedPasswords(SequenceFile sequenceFile)
		{
			foreach (string password in sCachedPasswords)
			{
				try
				{
					(sequenceFile as PropertyObjectFile).Unlock(password);
				}
				catch (Exception)
				{
				}

				if (!(sequenceFile as PropertyObjectFile).Locked)
					return true;
			}
            return false;
		}

		public static bool ApplyChangeList(List<ChangeListInfo> changeList)
		{
			List<ChangeListInfo> excludedFiles = new List<ChangeListInfo>();

			// Walking backward lets items be removed from changeList without skipping any. Only
			// files that exist and are read-only are moved; missing files stay and fail later when
			// loaded.
			for (int i = changeList.Count - 1; i >= 0; i--)
			{
				ChangeListInfo changeInfo = changeList[i];
				if (File.Exists(changeInfo.FilePath) && (File.GetAttributes(changeInfo.FilePath) & FileAttributes.ReadOnly) != 0)
				{
					changeList.Remove(changeInfo);
					excludedFiles.Add(changeInfo);
				}
			}

			// With prompts off, processing goes ahead without confirmation. False is returned only
			// when the user cancels.
			if (DisplayPrompts && !DisplayChangeListConfirmation(changeList, excludedFiles))
			{
				return false;
			}

			// excludedNum keeps the read-only count from before the dialog; the list is then
			// cleared and refilled with failures during the loop, and the summary below reports
			// both together.
			int changeNum = 0;
			int excludedNum = excludedFiles.Count;
			excludedFiles.Clear();

			if (changeList.Count > 0)
			{
				Cursor.Current = Cursors.WaitCursor;

				foreach (ChangeListInfo changeInfo in changeList)
				{
					// Adding the password here, once per distinct value, lets a later Lock be
					// undone by AttemptToUnlockFileUsingCachedPasswords and lets other files
					// locked with it open without a prompt.
					if (!CachedPasswords.Contains(changeInfo.ProtectPassword))
						CachedPasswords.Add(changeInfo.ProtectPassword);

					SequenceFile tsSequenceFile = null;
					try
					{
						tsSequenceFile = Program.Engine.GetSequenceFileEx(changeInfo.FilePath, (uint)FileLoadOptions.LoadOption_AllowRepairs, ConversionOptions.ConflictHandler);
						if ((tsSequenceFile as PropertyObjectFile).Locked)
						{
							// Cached passwords are tried first. The dialog appears only if the
							// file is still locked and prompts are on, and an accepted password
							// joins the cache.
							AttemptToUnlockFileUsingCachedPasswords(tsSequenceFile);

							if (DisplayPrompts)
							{
								object password = string.Empty;
								if ((tsSequenceFile as PropertyObjectFile).Locked &&
									Program.Engine.DisplayLockUnlockDialog(string.Empty, string.Empty, tsSequenceFile as PropertyObject, (int)UnlockLockModes.UnlockLockMode_Unlock, ref password))
								{
									sCachedPasswords.Add((string)password);
								}
							}
						}

						if (!(tsSequenceFile as PropertyObjectFile).Locked)
						{
							bool modifiedTypesDetected;
							bool versionNumberDetected;
							
							if (changeInfo.Format != string.Empty)
							{
								FileWritingFormats fileFormat = ConvertFormatStringToFormat(changeInfo.Format);
								(tsSequenceFile as PropertyObjectFile).FileWritingFormat = fileFormat;
							}

							// For "edit" and "view", the file is locked with this change's
							// password and then unlocked again through the cache, which already
							// holds that password. Any other non-empty mode changes nothing.
							if (changeInfo.ProtectMode != string.Empty)
							{
								if (changeInfo.ProtectMode == "edit")
								{
									(tsSequenceFile as PropertyObjectFile).Protection = (uint)ProtectionMode.ProtectionMode_Normal;
									(tsSequenceFile as PropertyObjectFile).Lock(changeInfo.ProtectPassword);
									AttemptToUnlockFileUsingCachedPasswords(tsSequenceFile);
								}
								else if (changeInfo.ProtectMode == "view")
								{
									(tsSequenceFile as PropertyObjectFile).Protection = (uint)ProtectionMode.ProtectionMode_Protected;
									(tsSequenceFile as PropertyObjectFile).Lock(changeInfo.ProtectPassword);
									AttemptToUnlockFileUsingCachedPasswords(tsSequenceFile);
								}
								else if (changeInfo.ProtectMode == "disable")
								{
									(tsSequenceFile as PropertyObjectFile).Protection = (uint)ProtectionMode.ProtectionMode_Disabled;
								}
							}

							(tsSequenceFile as PropertyObjectFile).CheckForModifiedTypes("", "", ConversionOptions.ModifiedTypesOptions, ConversionOptions.VersionToAutoIncrement, out modifiedTypesDetected, out versionNumberDetected);
							// A file with modified types is not written and counts as excluded.
							// Otherwise its change count is incremented and it is saved in its
							// current format, possibly newly set above.
							if (!modifiedTypesDetected)
							{
								(tsSequenceFile as PropertyObjectFile).IncChangeCount();
								(tsSequenceFile as PropertyObjectFile).WriteFile(WriteFileFormat.WriteFileFormat_Same);
								changeNum++;
							}
							else
							{
								excludedFiles.Add(changeInfo);
							}
						}
						else
						{
							if (DisplayPrompts)
							{
								MessageBox.Show(Program.RString("FILE_LOCKED"), Program.RString("UPDATE_FAILED") + Path.GetFileName(changeInfo.FilePath));
							}
							excludedFiles.Add(changeInfo);
						}
					}
					catch (Exception ex)
					{
						if (DisplayPrompts)
						{
							MessageBox.Show(ex.Message, Program.RString("UPDATE_FAILED") + Path.GetFileName(changeInfo.FilePath));
						}
						excludedFiles.Add(changeInfo);
					}
					finally
					{
						// The file is released whether its step succeeded or threw.
						if (tsSequenceFile != null)
							Program.Engine.ReleaseSequenceFileEx(tsSequenceFile, (uint)ReleaseFileOptions.ReleaseOption_Default);
					}
					
					if (FileConverted != null)
						FileConverted(null, EventArgs.Empty);
				}
                Cursor.Current = Cursors.Default;

                if (DisplayPrompts)
				{
					string summary = Program.RString("UPDATE_COMPLETE");
					summary = summary + "\n" + Program.RString("NUMBER_MODIFIED") + " " + changeNum.ToString();
					// For example, 2 read-only files plus 1 file left locked reports 3 excluded.
					summary = summary + "\n" + Program.RString("NUMBER_EXCLUDED") + " " + (excludedNum + excludedFiles.Count).ToString();
					MessageBox.Show(summary, Program.RString("TITLE"));
				}
			}

			// True also when the list was empty or every file failed; false only on a cancelled
			// confirmation.
			return true;
		}
	}
}
