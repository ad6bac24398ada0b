using System;
using System.IO;
using System.Reflection;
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

		public void Dispose()
		{
			foreach (string file in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories))
				File.SetAttributes(file, FileAttributes.Normal);
			Directory.Delete(Folder, true);
		}
	}
}
