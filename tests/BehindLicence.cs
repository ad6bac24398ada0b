using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.TSUtils;
using SequenceFileExplorer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SequenceFileExplorer.Tests
{
	/// <summary>
	/// The engine's licence check always refuses, so tests begin behind it: they set Program's
	/// engine by reflection and do what MainEntryPoint does after the check, with prompts off and
	/// the engine's folders pointed at a fresh temporary folder.
	/// </summary>
	public class BehindLicence : IDisposable
	{
		public readonly string Folder;

		public BehindLicence()
		{
			Folder = Path.Combine(Path.GetTempPath(), "sfe-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
			Environment.SetEnvironmentVariable("SFE_CONFIG_DIR", Path.Combine(Folder, "config"));
			Environment.SetEnvironmentVariable("SFE_SEARCH_DIR", Folder);
			Environment.SetEnvironmentVariable("SFE_ENGINE_DIR", Folder);
			typeof(Program).GetField("sEngine", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new EngineClass());
			TSImages.Initialize(Program.Engine);
			FormatConverter.ConversionOptions = new ConversionOptions(4, TypeVersionAutoIncrement.VersionAutoIncrement_None, TypeConflictHandlerTypes.UTHT_AUTO | TypeConflictHandlerTypes.UTHT_AUTO_NO_VERSION_CHANGE);
			FormatConverter.DisplayPrompts = false;
			FormatConverter.CachedPasswords.Clear();
		}

		/// Writes a sequence file in the stand-in's INI form, with one type that may be modified.
		public string Seq(string name, string version = "25.0.0", bool modifiedType = false)
		{
			return Write(name, "[SequenceFile]\nFormatVersion = " + version + "\nProtection = Disabled\nChangeCount = 0\n\n[Type Waveform]\nVersion = 1.0.0.0\nModified = " + modifiedType + "\n");
		}

		public string Write(string name, string text)
		{
			string path = Path.Combine(Folder, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		public static FileWritingFormats FormatOf(string path)
		{
			return Program.Engine.GetFileInformation(path).FileWritingFormat;
		}

		public static List<string> Names(IEnumerable<ChangeListInfo> changes)
		{
			return changes.Select(change => Path.GetFileName(change.FilePath)).OrderBy(name => name).ToList();
		}

		public static T Get<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		public static object Call(object owner, string method, params object[] args)
		{
			return owner.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
				.First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(owner, args);
		}

		/// Hands the next modal window (dialog or message box) to handle, which must close it.
		public static void WhenModal(Action<Form> handle)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal && form.Visible);
				if (modal == null)
					return;
				timer.Stop();
				timer.Dispose();
				handle(modal);
			};
			timer.Start();
		}

		/// Everything a modal window says: its title, its controls' texts and, for a message box,
		/// the text it draws itself (held in a string field of its own type).
		public static string TextOf(Form window)
		{
			IEnumerable<string> drawn = window.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.Where(field => field.FieldType == typeof(string)).Select(field => (string)field.GetValue(window));
			return string.Join("|", new[] { window.Text }.Concat(AllControls(window).Select(control => control.Text)).Concat(drawn));
		}

		public static IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in AllControls(child))
					yield return grandChild;
			}
		}

		public void Dispose()
		{
			foreach (string file in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories))
				File.SetAttributes(file, FileAttributes.Normal);
			Directory.Delete(Folder, true);
		}
	}
}
