// Stand-in for the engine's application helpers (the ...Utility namespace): the protected launch of
// the program's entry point and the parser of the environment argument.
using System;
using System.Collections.Generic;

namespace NationalInstruments.TestStand.Utility
{
	public static class LaunchTestStandApplicationInNewDomain
	{
		public delegate void MainEntryPointDelegate(string[] args);
		public delegate void DisplayErrorMessageDelegate(string title, string message);

		/// <summary>
		/// Runs the entry point in this application domain. With catchExceptions, an exception that
		/// escapes it is shown through displayErrorMessage, titled with the application's name.
		/// </summary>
		public static void LaunchProtected(MainEntryPointDelegate mainEntryPoint, string[] args, string applicationName, DisplayErrorMessageDelegate displayErrorMessage, bool catchExceptions)
		{
			if (!catchExceptions)
			{
				mainEntryPoint(args);
				return;
			}
			try
			{
				mainEntryPoint(args);
			}
			catch (Exception ex)
			{
				displayErrorMessage(applicationName, ex.Message);
			}
		}
	}

	public static class TSHelper
	{
		/// <summary>
		/// Takes "-env PATH" (or "/env PATH"; optionName replaces "env") out of args and returns
		/// PATH, or null when there is none. An option without a path is left in args, or throws
		/// when throwOnError is set.
		/// </summary>
		public static string ParseEnvironmentPathFromArgs(ref string[] args, bool throwOnError, string optionName)
		{
			string name = optionName ?? "env";
			List<string> remaining = new List<string>(args);
			for (int i = 0; i < remaining.Count; i++)
			{
				string arg = remaining[i];
				if (arg.Length < 2 || (arg[0] != '-' && arg[0] != '/') || !string.Equals(arg.Substring(1), name, StringComparison.OrdinalIgnoreCase))
					continue;
				if (i + 1 >= remaining.Count)
				{
					if (throwOnError)
						throw new ArgumentException("The option " + arg + " needs an environment file path.");
					return null;
				}
				string path = remaining[i + 1];
				remaining.RemoveRange(i, 2);
				args = remaining.ToArray();
				return path;
			}
			return null;
		}
	}
}
