/*
 * Runs FormatConverter.ApplyChangeList on temporary folders of sequence files, builds each change
 * list with Program's directory or file builders, and then reads the results back from disk
 * through the engine. Each test opens a BehindLicence, which gives the engine a fresh folder,
 * turns prompts off and clears the cached passwords. Every test therefore starts from the same
 * state, even though the converter's options, prompt flag and password cache are static and
 * shared. The prompt tests answer each modal window with a WhenModal timer queued before the call
 * that opens it, because that call blocks until the window closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NationalInstruments.TestStand.Interop.API;
using Xunit;

namespace SequenceFileExplorer.Tests
{
	// J4: applying a change list, with prompts off (what -quiet does).
	public class ApplyTests
	{
		/// <summary>
		/// Returns how many FileConverted events fire during one ApplyChangeList call, and fails
		/// the test if the call returns false. The count is of events, not of changed files: the
		/// unreadable-file test gets 2 although its bad file is left as it was.
		/// </summary>
		private static int Apply(List<ChangeListInfo> changes)
		{
			int converted = 0;
			// The handler is kept in a local because removing it needs this same delegate
			// instance; a second anonymous method would be a different delegate and would not
			// unhook it.
			EventHandler count = delegate { converted++; };
			FormatConverter.FileConverted += count;
			try
			{
				Assert.True(FormatConverter.ApplyChangeList(changes));
			}
			finally
			{
				// Unhooking in finally stops a failed assertion from leaving this counter on the
				// static event, where it would also count another test's conversions.
				FormatConverter.FileConverted -= count;
			}
			return converted;
		}

		/// <summary>
		/// Loads the file afresh through the engine and reports its Locked flag, which the tests
		/// read as "protection is still on".
		/// </summary>
		private static bool LoadsLocked(string path)
		{
			return Program.Engine.GetSequenceFileEx(path, 0, TypeConflictHandlerTypes.ConflictHandler_Prompt).Locked;
		}

		[Fact]
		public void ConvertsEachFileWithTheCurrentVersionAndReportsEach()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				string a = folder.Seq("a.seq");
				string b = folder.Seq("b.seq");
				// Both INI files are listed for the binary format, so the call raises two events.
				Assert.Equal(2, Apply(Program.BuildDirectoryChangeList("binary", "", "", false, folder.Folder)));
				foreach (string path in new[] { a, b })
				{
					Assert.Equal(FileWritingFormats.FileWritingFormat_Binary, BehindLicence.FormatOf(path));
					// Conversion also writes the current format version, so each file moves from
					// 25.0.0 to MainForm.CurrentFileFormatVersion.
					Assert.Equal(MainForm.CurrentFileFormatVersion, Program.Engine.GetFileInformation(path).GetFileFormatVersion());
				}
			}
		}

		[Fact]
		public void ProtectionLocksWithThePasswordAndDisablingNeedsIt()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				string path = folder.Seq("a.seq");
				// "edit" with password "pw" protects the file; the checks below show that only
				// "pw" unlocks it.
				Apply(Program.BuildFileChangeList("", "edit", "pw", false, path));
				SequenceFile file = Program.Engine.GetSequenceFileEx(path, 0, TypeConflictHandlerTypes.ConflictHandler_Prompt);
				Assert.True(file.Locked);
				Assert.Throws<COMException>(() => file.Unlock("wrong"));
				file.Unlock("pw");
				Assert.False(file.Locked);

				// Without the password the locked file is excluded and stays protected.
				FormatConverter.CachedPasswords.Clear();
				// With the cache empty, the disable change cannot open the locked file. One event
				// still fires, yet the file stays protected.
				Assert.Equal(1, Apply(Program.BuildFileChangeList("", "disable", "", false, path)));
				Assert.True(LoadsLocked(path));

				// -unlock:pw caches it.
				FormatConverter.CachedPasswords.Add("pw");
				Apply(Program.BuildFileChangeList("", "disable", "", false, path));
				Assert.False(LoadsLocked(path));
			}
		}

		[Fact]
		public void ReadOnlyFilesAndFilesWithModifiedTypesAreExcluded()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				string plain = folder.Seq("plain.seq");
				string readOnly = folder.Seq("readonly.seq");
				// This file is written with its Waveform type marked Modified = True.
				string modified = folder.Seq("modified.seq", modifiedType: true);
				File.SetAttributes(readOnly, FileAttributes.ReadOnly);
				List<ChangeListInfo> changes = Program.BuildDirectoryChangeList("xml", "", "", false, folder.Folder);
				// The builder keeps all three files; the read-only and modified ones are only
				// dropped or skipped while the list is applied.
				Assert.Equal(3, changes.Count);
				// The read-only file leaves the list before it is worked through.
				Assert.Equal(2, Apply(changes));
				Assert.Equal(FileWritingFormats.FileWritingFormat_Xml, BehindLicence.FormatOf(plain));
				Assert.Equal(FileWritingFormats.FileWritingFormat_Ini, BehindLicence.FormatOf(readOnly));
				// With the options BehindLicence sets, a file whose type is modified is counted
				// but left in INI form.
				Assert.Equal(FileWritingFormats.FileWritingFormat_Ini, BehindLicence.FormatOf(modified));
			}
		}

		[Fact]
		public void AutomaticIncrementRaisesModifiedTypesAndWritesTheFile()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				string path = folder.Seq("modified.seq", modifiedType: true);
				FormatConverter.ConversionOptions = new ConversionOptions(1, TypeVersionAutoIncrement.VersionAutoIncrement_Minor, TypeConflictHandlerTypes.ConflictHandler_Prompt);
				Apply(Program.BuildFileChangeList("", "", "", true, path));
				string text = File.ReadAllText(path);
				Assert.Contains("FormatVersion = 26.0.0", text);
				Assert.Contains("ChangeCount = 1", text);
				Assert.Contains("Version = 1.1.0.0", text);
				Assert.Contains("Modified = False", text);
			}
		}

		[Fact]
		public void AnUnreadableFileIsExcludedAndTheRestConverted()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				string bad = folder.Write("bad.seq", "garbage");
				string good = folder.Seq("good.seq");
				List<ChangeListInfo> changes = new List<ChangeListInfo> { new ChangeListInfo("xml", "", "", bad), new ChangeListInfo("xml", "", "", good) };
				// Two events fire even though only the good file is converted; the bad file keeps
				// its text.
				Assert.Equal(2, Apply(changes));
				Assert.Equal("garbage", File.ReadAllText(bad));
				Assert.Equal(FileWritingFormats.FileWritingFormat_Xml, BehindLicence.FormatOf(good));
			}
		}
	
		[Fact]
		public void WithPromptsTheConfirmationListsChangesAndExclusionsAndTheSummaryCountsThem()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				// Program's private static sCommandLine is set by reflection for this test and set
				// back to false in finally, so later tests see false again.
				FieldInfo commandLine = typeof(Program).GetField("sCommandLine", BindingFlags.NonPublic | BindingFlags.Static);
				commandLine.SetValue(null, true);
				FormatConverter.DisplayPrompts = true;
				try
				{
					string plain = folder.Seq("plain.seq");
					File.SetAttributes(folder.Seq("readonly.seq"), FileAttributes.ReadOnly);
					folder.Seq("modified.seq", modifiedType: true);
					string[] changed = null, excluded = null;
					string summary = null;
					// This handler reads both lists of the confirmation dialog, sorts the changes
					// because their order is not fixed, and then cancels. Cancelling makes
					// ApplyChangeList return false and leaves plain.seq in INI form.
					BehindLicence.WhenModal(dialog =>
					{
						DetailsDialog details = (DetailsDialog)dialog;
						changed = details.ChangesListView.Items.Cast<ListViewItem>().Select(item => Path.GetFileName(item.Text) + ": " + item.SubItems[1].Text).ToArray();
						excluded = details.ExcludedListView.Items.Cast<ListViewItem>().Select(item => Path.GetFileName(item.Text)).ToArray();
						Array.Sort(changed);
						dialog.DialogResult = DialogResult.Cancel;
					});
					Assert.False(FormatConverter.ApplyChangeList(Program.BuildDirectoryChangeList("xml", "", "", false, folder.Folder)));
					// modified.seq is offered as a change here, but the summary below counts it as
					// excluded.
					Assert.Equal(new[] { "modified.seq: Change to XML", "plain.seq: Change to XML" }, changed);
					Assert.Equal(new[] { "readonly.seq" }, excluded);
					Assert.Equal(FileWritingFormats.FileWritingFormat_Ini, BehindLicence.FormatOf(plain));

					// The inner handler is queued from inside the outer one, so it waits for the
					// next modal window: the summary message box that opens once OK is accepted.
					BehindLicence.WhenModal(dialog =>
					{
						BehindLicence.WhenModal(message =>
						{
							summary = BehindLicence.TextOf(message);
							message.Close();
						});
						dialog.DialogResult = DialogResult.OK;
					});
					Assert.True(FormatConverter.ApplyChangeList(Program.BuildDirectoryChangeList("xml", "", "", false, folder.Folder)));
					Assert.Equal(FileWritingFormats.FileWritingFormat_Xml, BehindLicence.FormatOf(plain));
					Assert.Contains("Files modified: 1", summary);
					// The read-only file and the one with modified types.
					Assert.Contains("Files excluded: 2", summary);
				}
				finally
				{
					commandLine.SetValue(null, false);
				}
			}
		}
	
		[Fact]
		public void WithPromptsALockedFileIsUnlockedThroughTheEngineDialog()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				string path = folder.Seq("a.seq");
				// "view" protection with "pw", applied with prompts still off.
				Apply(Program.BuildFileChangeList("", "view", "pw", false, path));
				Assert.True(LoadsLocked(path));
				FormatConverter.CachedPasswords.Clear();
				FormatConverter.DisplayPrompts = true;
				// Three handlers are chained: confirmation, the engine's unlock dialog, then the
				// summary. Each queues the next one before closing its own window.
				BehindLicence.WhenModal(confirmation =>
				{
					BehindLicence.WhenModal(unlock =>
					{
						BehindLicence.WhenModal(summary => summary.Close());
						// Single requires the unlock dialog to hold exactly one text box, which
						// receives the password.
						BehindLicence.AllControls(unlock).OfType<TextBox>().Single().Text = "pw";
						((Button)unlock.AcceptButton).PerformClick();
					});
					confirmation.DialogResult = DialogResult.OK;
				});
				Assert.True(FormatConverter.ApplyChangeList(Program.BuildFileChangeList("", "disable", "", false, path)));
				Assert.False(LoadsLocked(path));
				// A password typed into the unlock dialog is added to CachedPasswords.
				Assert.Contains("pw", FormatConverter.CachedPasswords);
			}
		}
	}
}
