// Stand-in for the host engine's API (the ...Interop.API namespace), which is not to be had here.
// It does the engine's file work for real, on the stand-in's own sequence file form (see the
// README): files are read and written as INI text, XML or binary, and every answer is computed from
// the file or the object it is given. The licence check always refuses. Paths and station options
// are settings (environment variables, see the README) with defaults on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace NationalInstruments.TestStand.Interop.API
{
	/// <summary>
	/// Engine reads a file through SequenceFileContent.Read, which picks binary, XML or INI from
	/// the file's first bytes, and wraps the result in a SequenceFile that remembers that form.
	/// PropertyObjectFile then changes the shared content (protection, lock, password check, change
	/// count, type versions), and WriteFile saves it back to its path. IniText parses both the INI
	/// sequence files and the Language string tables that GetResourceString reads once and keeps in
	/// a static field. Licences, type palettes and file release do not work as they do in
	/// TestStand, as noted where each one occurs.
	/// </summary>
	public enum ApplicationLicenses { }
	public enum InternalStartupOptions { ISO_IMPLICIT_LICENSE_REQUEST = 1 }
	public enum TestStandPaths { TS_UserConfigDir = 1, TS_TestStandSearchDir = 2 }
	public enum PropertyObjectFileTypes { PropertyObjectFileType_TestStand = 0 }
	public enum FileLoadOptions { LoadOption_AllowRepairs = 1 }
	public enum ReleaseFileOptions { ReleaseOption_Default = 0 }
	public enum UnlockLockModes { UnlockLockMode_Unlock = 0 }
	public enum FileDialogButtons { FileDialogButton_Open = 0 }
	public enum WriteFileFormat { WriteFileFormat_Same = 0, WriteFileFormat_BinaryStandard = 1 }
	public enum ProtectionMode { ProtectionMode_Disabled = 0, ProtectionMode_Normal = 1, ProtectionMode_Protected = 2 }

	public enum FileWritingFormats
	{
		FileWritingFormat_Ini = 0,
		FileWritingFormat_Binary = 1,
		FileWritingFormat_Xml = 2,
		FileWritingFormat_BinaryCompact = 3,
		FileWritingFormat_BinaryStandard = 4,
		FileWritingFormat_Text = 5
	}

	/// Bits that callers add together into DisplayFileDialog's options.
	public static class FileDialogOptions
	{
		public const int FileDialogOption_PathMustExist = 0x1;
		public const int FileDialogOption_LongFilenames = 0x2;
		public const int FileDialogOption_ForceDirectory = 0x4;
		public const int FileDialogOption_ValidateStringNames = 0x8;
	}

	[Flags]
	public enum TypeConflictHandlerTypes
	{
		ConflictHandler_Prompt = 0,
		ConflictHandler_Error = 1,
		ConflictHandler_Replace = 2,
		UTHT_AUTO = 0x10,
		UTHT_AUTO_NO_VERSION_CHANGE = 0x20
	}

	public enum TypeVersionAutoIncrement
	{
		VersionAutoIncrement_None = 0,
		VersionAutoIncrement_Major = 1,
		VersionAutoIncrement_Minor = 2,
		VersionAutoIncrement_Revision = 3,
		VersionAutoIncrement_Build = 4
	}

	public interface IEngineInitializationSettings
	{
		void SetInternalStartupOption(InternalStartupOptions option, ApplicationLicenses license);
		void SetEnvironmentPath(string path);
	}

	/// <summary>
	/// Start-up settings; they are kept for the engine created next.
	/// </summary>
	public class EngineInitializationSettingsClass : IEngineInitializationSettings
	{
		internal static string sEnvironmentPath = string.Empty;

		public void SetInternalStartupOption(InternalStartupOptions option, ApplicationLicenses license)
		{
			// Asks for no licence of its own: the licence is still checked by AcquireLicense.
		}

		public void SetEnvironmentPath(string path)
		{
			sEnvironmentPath = path ?? string.Empty;
		}
	}

	/// <summary>
	/// The station options the program reads, from the settings SFE_TYPE_VERSION_PROMPT (true or
	/// false) and SFE_TYPE_VERSION_INCREMENT (None, Major, Minor, Revision or Build).
	/// </summary>
	public class StationOptions
	{
		public bool TypeVersionAutoIncrementPromptOpt
		{
			get { return string.Equals(Environment.GetEnvironmentVariable("SFE_TYPE_VERSION_PROMPT"), "true", StringComparison.OrdinalIgnoreCase); }
		}

		public TypeVersionAutoIncrement TypeVersionAutoIncrementOpt
		{
			get
			{
				string setting = Environment.GetEnvironmentVariable("SFE_TYPE_VERSION_INCREMENT");
				TypeVersionAutoIncrement value;
				if (!string.IsNullOrEmpty(setting) && Enum.TryParse("VersionAutoIncrement_" + setting, true, out value))
					return value;
				return TypeVersionAutoIncrement.VersionAutoIncrement_None;
			}
		}
	}

	public class FileInformation
	{
		private FileWritingFormats mFormat;
		private string mVersion;

		internal FileInformation(FileWritingFormats format, string version)
		{
			mFormat = format;
			mVersion = version;
		}

		public FileWritingFormats FileWritingFormat
		{
			get { return mFormat; }
		}

		public string GetFileFormatVersion()
		{
			return mVersion;
		}
	}

	public class PropertyObject
	{
	}

	/// <summary>
	/// A loaded file: its content, the format it is written in and whether it is locked.
	/// </summary>
	public class PropertyObjectFile : PropertyObject
	{
		private SequenceFileContent mContent;
		private string mPath = string.Empty;
		private FileWritingFormats mFormat;
		private bool mLocked;

		internal PropertyObjectFile(SequenceFileContent content, FileWritingFormats format, string path)
		{
			mContent = content;
			mFormat = format;
			mPath = path;
			// A protected file loads locked.
			mLocked = content.Protection != ProtectionMode.ProtectionMode_Disabled;
		}

		public string Path
		{
			get { return mPath; }
			set { mPath = value; }
		}

		public bool Locked
		{
			get { return mLocked; }
		}

		public uint Protection
		{
			get { return (uint)mContent.Protection; }
			set { mContent.Protection = (ProtectionMode)value; }
		}

		public FileWritingFormats FileWritingFormat
		{
			get { return mFormat; }
			set { mFormat = value; }
		}

		public void Lock(string password)
		{
			mContent.PasswordCheck = SequenceFileContent.PasswordCheckOf(password);
			mLocked = true;
		}

		public void Unlock(string password)
		{
			if (SequenceFileContent.PasswordCheckOf(password) != mContent.PasswordCheck)
				throw new COMException("The password is not correct.");
			mLocked = false;
		}

		public void IncChangeCount()
		{
			mContent.ChangeCount++;
		}

		/// <summary>
		/// options 1: raises the chosen version field of each modified type and reports none;
		/// 2: asks the user, Yes as 1 and No as 4; 4: reports whether any type is modified.
		/// </summary>
		public void CheckForModifiedTypes(string reserved1, string reserved2, int options, TypeVersionAutoIncrement versionToIncrement, out bool modifiedTypesDetected, out bool versionNumberDetected)
		{
			List<SequenceFileContent.TypeEntry> modified = mContent.Types.FindAll(delegate(SequenceFileContent.TypeEntry type) { return type.Modified; });
			modifiedTypesDetected = false;
			versionNumberDetected = false;
			if (modified.Count == 0)
				return;

			if (options == 2)
			{
				List<string> names = modified.ConvertAll(delegate(SequenceFileContent.TypeEntry type) { return type.Name; });
				string question = System.IO.Path.GetFileName(mPath) + ": these types were modified: " + string.Join(", ", names.ToArray()) + ".\nRaise their versions?";
				options = MessageBox.Show(question, "Modified Types", MessageBoxButtons.YesNo) == DialogResult.Yes ? 1 : 4;
				// Prompting chooses no field; Yes raises the build number then.
				if (versionToIncrement == TypeVersionAutoIncrement.VersionAutoIncrement_None)
					versionToIncrement = TypeVersionAutoIncrement.VersionAutoIncrement_Build;
			}

			if (options == 1)
			{
				foreach (SequenceFileContent.TypeEntry type in modified)
				{
					if (versionToIncrement != TypeVersionAutoIncrement.VersionAutoIncrement_None)
					{
						type.Version[(int)versionToIncrement - 1]++;
						versionNumberDetected = true;
					}
					type.Modified = false;
				}
			}
			else
			{
				modifiedTypesDetected = true;
			}
		}

		public void WriteFile(WriteFileFormat format)
		{
			FileWritingFormats writeFormat = format == WriteFileFormat.WriteFileFormat_BinaryStandard ? FileWritingFormats.FileWritingFormat_Binary : mFormat;
			mContent.FormatVersion = Engine.CurrentFileFormatVersion;
			mContent.Write(mPath, writeFormat);
		}
	}

	public class SequenceFile : PropertyObjectFile
	{
		internal SequenceFile(SequenceFileContent content, FileWritingFormats format, string path)
			: base(content, format, path)
		{
		}
	}

	/// <summary>
	/// The engine. Created once by the program; its licence check always refuses.
	/// </summary>
	public class Engine
	{
		/// The file format version this engine writes.
		internal const string CurrentFileFormatVersion = "26.0.0";

		private string mEnvironmentPath;
		private StationOptions mStationOptions = new StationOptions();
		private static Dictionary<string, Dictionary<string, string>> sStrings;

		public Engine()
		{
			mEnvironmentPath = EngineInitializationSettingsClass.sEnvironmentPath;
		}

		public StationOptions StationOptions
		{
			get { return mStationOptions; }
		}

		/// The engine directory: setting SFE_ENGINE_DIR, else the program's directory.
		public string TestStandDirectory
		{
			get { return Setting("SFE_ENGINE_DIR", AppDomain.CurrentDomain.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar)); }
		}

		/// <summary>
		/// TestStand's AcquireLicense grants the licence when one is available. This stub ignores
		/// both arguments and throws on every call, so the program cannot start past this point.
		/// </summary>
		public void AcquireLicense(ApplicationLicenses license, int flags)
		{
			throw new COMException("No licence is available for this application on this computer, so it cannot run.");
		}

		/// <summary>
		/// TestStand loads the station's type palette files here and settles type conflicts with
		/// the handler it is given. This stub ignores handler and options and loads nothing.
		/// </summary>
		public void LoadTypePaletteFilesEx(TypeConflictHandlerTypes handler, int options)
		{
			// The stand-in has no type palettes to load.
		}

		public string GetEnvironmentPath()
		{
			return mEnvironmentPath;
		}

		public string GetTestStandPath(TestStandPaths path)
		{
			if (path == TestStandPaths.TS_UserConfigDir)
				return Setting("SFE_CONFIG_DIR", System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SequenceEngine"));
			return Setting("SFE_SEARCH_DIR", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
		}

		private static string Setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		/// <summary>
		/// Looks the symbol up in its category (an INI section) of the .ini files in the Language
		/// folder beside the program; a missing key gives the default.
		/// </summary>
		public string GetResourceString(string category, string symbol, string defaultString, out object found)
		{
			if (sStrings == null)
				sStrings = LoadStrings(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language"));
			Dictionary<string, string> section;
			string value = null;
			bool isFound = sStrings.TryGetValue(category, out section) && section.TryGetValue(symbol, out value);
			found = isFound;
			return isFound ? value : defaultString;
		}

		private static Dictionary<string, Dictionary<string, string>> LoadStrings(string directory)
		{
			Dictionary<string, Dictionary<string, string>> strings = new Dictionary<string, Dictionary<string, string>>();
			if (!Directory.Exists(directory))
				return strings;
			foreach (string file in Directory.GetFiles(directory, "*.ini"))
			{
				foreach (KeyValuePair<string, Dictionary<string, string>> section in IniText.Parse(File.ReadAllText(file)))
				{
					if (!strings.ContainsKey(section.Key))
						strings[section.Key] = new Dictionary<string, string>();
					foreach (KeyValuePair<string, string> entry in section.Value)
						strings[section.Key][entry.Key] = entry.Value;
				}
			}
			return strings;
		}

		public string CreateTempFile(string prefix, string extension, string directory)
		{
			if (string.IsNullOrEmpty(directory))
				directory = System.IO.Path.GetTempPath();
			string path = System.IO.Path.Combine(directory, prefix + Guid.NewGuid().ToString("N") + extension);
			File.WriteAllBytes(path, new byte[0]);
			return path;
		}

		public PropertyObjectFile NewPropertyObjectFile(PropertyObjectFileTypes type)
		{
			// The type argument is ignored in this stub. Every new file starts with empty default
			// content, the binary format and an empty path.
			return new PropertyObjectFile(new SequenceFileContent(), FileWritingFormats.FileWritingFormat_Binary, string.Empty);
		}

		public FileInformation GetFileInformation(string path)
		{
			FileWritingFormats format;
			SequenceFileContent content = SequenceFileContent.Read(path, out format);
			return new FileInformation(format, content.FormatVersion);
		}

		/// <summary>
		/// Below 0 when the file is older than this engine, 0 when current, above 0 when newer.
		/// </summary>
		public int IsCurrentSequenceFileVersion(string path)
		{
			FileWritingFormats format;
			SequenceFileContent content = SequenceFileContent.Read(path, out format);
			return Math.Sign(new Version(content.FormatVersion).CompareTo(new Version(CurrentFileFormatVersion)));
		}

		public SequenceFile GetSequenceFileEx(string path, uint loadOptions, TypeConflictHandlerTypes conflictHandler)
		{
			FileWritingFormats format;
			// loadOptions and conflictHandler are ignored in this stub, so no repairs are made and
			// no type conflicts are resolved, unlike TestStand. Each call reads the file from disk
			// again and returns a new object.
			SequenceFileContent content = SequenceFileContent.Read(path, out format);
			return new SequenceFile(content, format, System.IO.Path.GetFullPath(path));
		}

		public bool ReleaseSequenceFileEx(SequenceFile file, uint options)
		{
			// TestStand releases the engine's reference to the file here. This stub does nothing,
			// ignores options and always returns true.
			return true;
		}

		/// <summary>
		/// A password dialog. Given an object, it unlocks it with the password typed; given none, it
		/// returns the new password. False on Cancel.
		/// </summary>
		public bool DisplayLockUnlockDialog(string title, string message, PropertyObject objectToUnlock, int mode, ref object password)
		{
			// mode is ignored in this stub. Whether the dialog unlocks a file or asks for a new
			// password depends only on whether objectToUnlock is a PropertyObjectFile.
			PropertyObjectFile file = objectToUnlock as PropertyObjectFile;
			using (Form dialog = new Form())
			{
				Label label = new Label();
				TextBox passwordBox = new TextBox();
				Button okButton = new Button();
				Button cancelButton = new Button();
				dialog.Text = title.Length > 0 ? title : (file != null ? "Unlock " + System.IO.Path.GetFileName(file.Path) : "Protection Password");
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.ClientSize = new System.Drawing.Size(320, 100);
				dialog.MinimizeBox = dialog.MaximizeBox = dialog.ShowInTaskbar = false;
				label.SetBounds(10, 10, 300, 20);
				label.Text = message.Length > 0 ? message : (file != null ? "Password to unlock the file:" : "Password for the file:");
				passwordBox.SetBounds(10, 32, 300, 20);
				passwordBox.UseSystemPasswordChar = true;
				okButton.SetBounds(154, 66, 75, 23);
				okButton.Text = "OK";
				cancelButton.SetBounds(235, 66, 75, 23);
				cancelButton.Text = "Cancel";
				cancelButton.DialogResult = DialogResult.Cancel;
				dialog.Controls.AddRange(new Control[] { label, passwordBox, okButton, cancelButton });
				dialog.AcceptButton = okButton;
				dialog.CancelButton = cancelButton;
				okButton.Click += delegate
				{
					try
					{
						if (file != null)
							file.Unlock(passwordBox.Text);
						dialog.DialogResult = DialogResult.OK;
					}
					catch (COMException ex)
					{
						MessageBox.Show(dialog, ex.Message, dialog.Text);
						passwordBox.SelectAll();
					}
				};
				if (dialog.ShowDialog() != DialogResult.OK)
					return false;
				password = passwordBox.Text;
				return true;
			}
		}

		/// <summary>
		/// The folder chooser, starting at the initial folder (the stand-in chooses folders only,
		/// as with the ForceDirectory option). The chosen path comes back in the first array;
		/// false on Cancel.
		/// </summary>
		public bool DisplayFileDialog(string title, string filter, string initialDirectory, out string[] selectedPaths, out string[] selectedFileNames, int options, string fileName, int action, string defaultExtension, object parentWindow, ref object reserved1, ref object reserved2)
		{
			// Only title and initialDirectory are used in this stub. filter, options, fileName,
			// action, defaultExtension, parentWindow and both reserved arguments are ignored,
			// unlike TestStand's file dialog, which applies them.
			selectedPaths = new string[0];
			selectedFileNames = new string[0];
			string chosen = ChooseFolder(title, initialDirectory);
			if (string.IsNullOrEmpty(chosen))
				return false;
			selectedPaths = new string[] { chosen };
			selectedFileNames = new string[] { System.IO.Path.GetFileName(chosen) };
			return true;
		}

		/// <summary>
		/// A folder chooser: the path of the folder and its subfolders; a double-click (or Enter
		/// in the path box) opens a folder, ".." its parent. Returns the folder, null on Cancel.
		/// </summary>
		private static string ChooseFolder(string title, string initialDirectory)
		{
			using (Form dialog = new Form())
			{
				TextBox pathBox = new TextBox();
				ListBox folders = new ListBox();
				Button okButton = new Button();
				Button cancelButton = new Button();
				dialog.Text = title.Length > 0 ? title : "Browse for Folder";
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.ClientSize = new System.Drawing.Size(400, 320);
				dialog.MinimizeBox = dialog.MaximizeBox = dialog.ShowInTaskbar = false;
				pathBox.SetBounds(10, 10, 380, 20);
				folders.SetBounds(10, 36, 380, 240);
				okButton.SetBounds(234, 286, 75, 23);
				okButton.Text = "OK";
				okButton.DialogResult = DialogResult.OK;
				cancelButton.SetBounds(315, 286, 75, 23);
				cancelButton.Text = "Cancel";
				cancelButton.DialogResult = DialogResult.Cancel;
				dialog.Controls.AddRange(new Control[] { pathBox, folders, okButton, cancelButton });
				dialog.CancelButton = cancelButton;
				Action<string> open = delegate(string folder)
				{
					pathBox.Text = System.IO.Path.GetFullPath(folder);
					folders.Items.Clear();
					if (Directory.GetParent(pathBox.Text) != null)
						folders.Items.Add("..");
					try
					{
						foreach (string subfolder in Directory.GetDirectories(pathBox.Text))
							folders.Items.Add(System.IO.Path.GetFileName(subfolder));
					}
					catch (UnauthorizedAccessException)
					{
					}
				};
				folders.DoubleClick += delegate
				{
					if (folders.SelectedItem != null)
						open(System.IO.Path.Combine(pathBox.Text, (string)folders.SelectedItem));
				};
				pathBox.KeyDown += delegate(object sender, KeyEventArgs e)
				{
					if (e.KeyCode == Keys.Return && Directory.Exists(pathBox.Text))
					{
						open(pathBox.Text);
						e.SuppressKeyPress = true;
					}
				};
				open(Directory.Exists(initialDirectory) ? initialDirectory : Environment.CurrentDirectory);
				if (dialog.ShowDialog() != DialogResult.OK || !Directory.Exists(pathBox.Text))
					return null;
				return System.IO.Path.GetFullPath(pathBox.Text);
			}
		}
	}

	public class EngineClass : Engine
	{
	}

	/// <summary>
	/// The stand-in's sequence file: its format version, protection, password check value, change
	/// count and custom types. Read from and written to INI text, XML or binary.
	/// </summary>
	internal class SequenceFileContent
	{
		private static readonly byte[] BinaryMagic = Encoding.ASCII.GetBytes("SEQB");

		internal class TypeEntry
		{
			public string Name;
			public int[] Version = new int[4];
			public bool Modified;
		}

		public string FormatVersion = Engine.CurrentFileFormatVersion;
		public ProtectionMode Protection = ProtectionMode.ProtectionMode_Disabled;
		public string PasswordCheck = string.Empty;
		public int ChangeCount;
		public List<TypeEntry> Types = new List<TypeEntry>();

		public static string PasswordCheckOf(string password)
		{
			if (string.IsNullOrEmpty(password))
				return string.Empty;
			using (SHA256 sha = SHA256.Create())
				return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(password))).Replace("-", "").ToLowerInvariant();
		}

		private static string ProtectionName(ProtectionMode mode)
		{
			return mode == ProtectionMode.ProtectionMode_Normal ? "PreventEdit" : mode == ProtectionMode.ProtectionMode_Protected ? "PreventView" : "Disabled";
		}

		private static ProtectionMode ParseProtection(string name)
		{
			switch (name)
			{
				case "Disabled": return ProtectionMode.ProtectionMode_Disabled;
				case "PreventEdit": return ProtectionMode.ProtectionMode_Normal;
				case "PreventView": return ProtectionMode.ProtectionMode_Protected;
			}
			throw new InvalidDataException("Unknown protection: " + name);
		}

		private static int[] ParseTypeVersion(string text)
		{
			string[] parts = text.Split('.');
			int[] version = new int[4];
			for (int i = 0; i < parts.Length && i < 4; i++)
				version[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
			return version;
		}

		private static string TypeVersionText(int[] version)
		{
			return string.Join(".", Array.ConvertAll(version, delegate(int part) { return part.ToString(CultureInfo.InvariantCulture); }));
		}

		/// <summary>
		/// Reads a file in any of the three forms; anything else throws.
		/// </summary>
		public static SequenceFileContent Read(string path, out FileWritingFormats format)
		{
			byte[] bytes = File.ReadAllBytes(path);
			SequenceFileContent content = new SequenceFileContent();
			try
			{
				if (bytes.Length >= BinaryMagic.Length && Encoding.ASCII.GetString(bytes, 0, BinaryMagic.Length) == "SEQB")
				{
					format = FileWritingFormats.FileWritingFormat_Binary;
					content.ReadBinary(bytes);
				}
				else
				{
					string text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF', ' ', '\t', '\r', '\n');
					if (text.StartsWith("<", StringComparison.Ordinal))
					{
						format = FileWritingFormats.FileWritingFormat_Xml;
						content.ReadXml(text);
					}
					else if (text.StartsWith("[", StringComparison.Ordinal) || text.StartsWith(";", StringComparison.Ordinal))
					{
						format = FileWritingFormats.FileWritingFormat_Ini;
						content.ReadIni(text);
					}
					else
						throw new InvalidDataException("unknown form");
				}
				new Version(content.FormatVersion);
			}
			catch (Exception ex)
			{
				throw new COMException("The file '" + path + "' is not a sequence file that this engine can read (" + ex.Message + ").");
			}
			return content;
		}

		private void ReadBinary(byte[] bytes)
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes, BinaryMagic.Length, bytes.Length - BinaryMagic.Length), Encoding.UTF8))
			{
				FormatVersion = reader.ReadString();
				Protection = (ProtectionMode)reader.ReadInt32();
				PasswordCheck = reader.ReadString();
				ChangeCount = reader.ReadInt32();
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					TypeEntry type = new TypeEntry();
					type.Name = reader.ReadString();
					for (int part = 0; part < 4; part++)
						type.Version[part] = reader.ReadInt32();
					type.Modified = reader.ReadBoolean();
					Types.Add(type);
				}
			}
		}

		private void ReadXml(string text)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(text);
			XmlElement root = document.DocumentElement;
			if (root.Name != "SequenceFile")
				throw new InvalidDataException("no SequenceFile element");
			FormatVersion = root.GetAttribute("FormatVersion");
			Protection = ParseProtection(root.GetAttribute("Protection"));
			PasswordCheck = root.GetAttribute("PasswordCheck");
			ChangeCount = int.Parse(root.GetAttribute("ChangeCount"), CultureInfo.InvariantCulture);
			foreach (XmlElement element in root.GetElementsByTagName("Type"))
			{
				TypeEntry type = new TypeEntry();
				type.Name = element.GetAttribute("Name");
				type.Version = ParseTypeVersion(element.GetAttribute("Version"));
				type.Modified = bool.Parse(element.GetAttribute("Modified"));
				Types.Add(type);
			}
		}

		private void ReadIni(string text)
		{
			Dictionary<string, Dictionary<string, string>> sections = IniText.Parse(text);
			Dictionary<string, string> file = sections["SequenceFile"];
			FormatVersion = file["FormatVersion"];
			string value;
			Protection = ParseProtection(file.TryGetValue("Protection", out value) ? value : "Disabled");
			PasswordCheck = file.TryGetValue("PasswordCheck", out value) ? value : string.Empty;
			ChangeCount = file.TryGetValue("ChangeCount", out value) ? int.Parse(value, CultureInfo.InvariantCulture) : 0;
			foreach (KeyValuePair<string, Dictionary<string, string>> section in sections)
			{
				if (!section.Key.StartsWith("Type ", StringComparison.Ordinal))
					continue;
				TypeEntry type = new TypeEntry();
				type.Name = section.Key.Substring("Type ".Length).Trim();
				type.Version = ParseTypeVersion(section.Value.TryGetValue("Version", out value) ? value : "1.0.0.0");
				type.Modified = section.Value.TryGetValue("Modified", out value) && bool.Parse(value);
				Types.Add(type);
			}
		}

		public void Write(string path, FileWritingFormats format)
		{
			if (format == FileWritingFormats.FileWritingFormat_Xml)
			{
				XmlDocument document = new XmlDocument();
				document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
				XmlElement root = document.CreateElement("SequenceFile");
				root.SetAttribute("FormatVersion", FormatVersion);
				root.SetAttribute("Protection", ProtectionName(Protection));
				root.SetAttribute("PasswordCheck", WrittenPasswordCheck());
				root.SetAttribute("ChangeCount", ChangeCount.ToString(CultureInfo.InvariantCulture));
				foreach (TypeEntry type in Types)
				{
					XmlElement element = document.CreateElement("Type");
					element.SetAttribute("Name", type.Name);
					element.SetAttribute("Version", TypeVersionText(type.Version));
					element.SetAttribute("Modified", type.Modified ? "true" : "false");
					root.AppendChild(element);
				}
				document.AppendChild(root);
				document.Save(path);
			}
			else if (format == FileWritingFormats.FileWritingFormat_Ini)
			{
				StringBuilder text = new StringBuilder();
				text.Append("[SequenceFile]\n");
				text.Append("FormatVersion = " + FormatVersion + "\n");
				text.Append("Protection = " + ProtectionName(Protection) + "\n");
				text.Append("PasswordCheck = " + WrittenPasswordCheck() + "\n");
				text.Append("ChangeCount = " + ChangeCount.ToString(CultureInfo.InvariantCulture) + "\n");
				foreach (TypeEntry type in Types)
				{
					text.Append("\n[Type " + type.Name + "]\n");
					text.Append("Version = " + TypeVersionText(type.Version) + "\n");
					text.Append("Modified = " + (type.Modified ? "True" : "False") + "\n");
				}
				File.WriteAllText(path, text.ToString());
			}
			else
			{
				using (BinaryWriter writer = new BinaryWriter(File.Create(path), Encoding.UTF8))
				{
					writer.Write(BinaryMagic);
					writer.Write(FormatVersion);
					writer.Write((int)Protection);
					writer.Write(WrittenPasswordCheck());
					writer.Write(ChangeCount);
					writer.Write(Types.Count);
					foreach (TypeEntry type in Types)
					{
						writer.Write(type.Name);
						foreach (int part in type.Version)
							writer.Write(part);
						writer.Write(type.Modified);
					}
				}
			}
		}

		// An unprotected file keeps no password check.
		private string WrittenPasswordCheck()
		{
			return Protection == ProtectionMode.ProtectionMode_Disabled ? string.Empty : PasswordCheck;
		}
	}

	/// <summary>
	/// Plain INI text: [Section] lines, Key = Value lines, ';' comments; a value in double quotes
	/// keeps its spaces.
	/// </summary>
	internal static class IniText
	{
		public static Dictionary<string, Dictionary<string, string>> Parse(string text)
		{
			Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();
			Dictionary<string, string> current = null;
			foreach (string rawLine in text.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.Length == 0 || line.StartsWith(";", StringComparison.Ordinal))
					continue;
				if (line.StartsWith("[", StringComparison.Ordinal) && line.EndsWith("]", StringComparison.Ordinal))
				{
					string name = line.Substring(1, line.Length - 2).Trim();
					if (!sections.TryGetValue(name, out current))
						sections[name] = current = new Dictionary<string, string>();
					continue;
				}
				int equals = line.IndexOf('=');
				if (equals <= 0 || current == null)
					throw new InvalidDataException("Not an INI line: " + line);
				string value = line.Substring(equals + 1).Trim();
				if (value.Length >= 2 && value.StartsWith("\"", StringComparison.Ordinal) && value.EndsWith("\"", StringComparison.Ordinal))
					value = value.Substring(1, value.Length - 2);
				current[line.Substring(0, equals).Trim()] = value;
			}
			return sections;
		}
	}
}
