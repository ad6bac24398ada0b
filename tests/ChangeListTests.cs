/*
 * Checks which files Program's change-list builders take from a folder, comparing file names
 * sorted by BehindLicence.Names. Sequence files are picked by extension, and files that cannot be
 * read or that are newer than the current format version are left out. A format change also leaves
 * out files already in that format, and a version update leaves out files already at the current
 * version.
 */
using System.IO;
using NationalInstruments.TestStand.Interop.API;
using Xunit;

namespace SequenceFileExplorer.Tests
{
	// J3: which files a change list holds.
	public class ChangeListTests
	{
		/// INI a.seq (25.0.0), XML b.seq (26.0.0), binary c.seq (26.0.0), and what is skipped: a newer
		/// file, an unreadable one and a .txt.
		private static void MakeFolder(BehindLicence folder)
		{
			folder.Seq("a.seq");
			folder.Write("b.seq", "<?xml version=\"1.0\"?>\n<SequenceFile FormatVersion=\"26.0.0\" Protection=\"Disabled\" PasswordCheck=\"\" ChangeCount=\"0\" />\n");
			// c.seq is written by the engine itself in binary form, not as text.
			PropertyObjectFile binary = Program.Engine.NewPropertyObjectFile(PropertyObjectFileTypes.PropertyObjectFileType_TestStand);
			binary.Path = Path.Combine(folder.Folder, "c.seq");
			binary.WriteFile(WriteFileFormat.WriteFileFormat_BinaryStandard);
			// 27.0.0 is newer than the current 26.0.0, so this file is never listed.
			folder.Seq("newer.seq", "27.0.0");
			folder.Write("bad.seq", "not a sequence file");
			folder.Seq("note.txt");
		}

		[Fact]
		public void FormatChangeListsReadableCurrentFilesNotAlreadyInThatFormat()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				MakeFolder(folder);
				// XML leaves out b.seq, which is already XML, and INI leaves out a.seq; binary
				// c.seq appears in both.
				Assert.Equal(new[] { "a.seq", "c.seq" }, BehindLicence.Names(Program.BuildDirectoryChangeList("xml", "", "", false, folder.Folder)));
				Assert.Equal(new[] { "b.seq", "c.seq" }, BehindLicence.Names(Program.BuildDirectoryChangeList("ini", "", "", false, folder.Folder)));
			}
		}

		[Fact]
		public void ProtectionListsEveryReadableCurrentFile()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				MakeFolder(folder);
				var changes = Program.BuildDirectoryChangeList("", "edit", "pw", false, folder.Folder);
				Assert.Equal(new[] { "a.seq", "b.seq", "c.seq" }, BehindLicence.Names(changes));
				// Each entry carries the protection password it will apply.
				Assert.All(changes, change => Assert.Equal("pw", change.ProtectPassword));
			}
		}

		[Fact]
		public void VersionUpdateListsOnlyFilesOfAnotherVersion()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				MakeFolder(folder);
				Assert.Equal("26.0.0", MainForm.CurrentFileFormatVersion);
				Assert.Equal(new[] { "a.seq" }, BehindLicence.Names(Program.BuildDirectoryChangeList("", "", "", true, folder.Folder)));
				// b.seq is already at 26.0.0, so the single-file builder returns an empty list.
				Assert.Empty(Program.BuildFileChangeList("", "", "", true, Path.Combine(folder.Folder, "b.seq")));
			}
		}

		[Fact]
		public void RecursiveListGoesIntoSubfolders()
		{
			using (BehindLicence folder = new BehindLicence())
			{
				folder.Seq("a.seq");
				folder.Seq(Path.Combine("sub", "deeper", "d.seq"));
				// Without recursion, the file in sub/deeper is not listed.
				Assert.Equal(new[] { "a.seq" }, BehindLicence.Names(Program.BuildDirectoryChangeList("xml", "", "", false, folder.Folder)));
				Assert.Equal(new[] { "a.seq", "d.seq" }, BehindLicence.Names(Program.BuildDirectoryChangeListRecursively("xml", "", "", false, folder.Folder)));
			}
		}
	}
}
