// Stand-in for the Win32 calls the program makes (the Win32Interop namespace). There is no Win32 here:
// WinForms draws its own common controls, and TerminateProcess ends this process.
using System;
using System.Runtime.InteropServices;

namespace Win32Interop
{
	[StructLayout(LayoutKind.Sequential)]
	public class INITCOMMONCONTROLSEX
	{
		public int dwSize = 8;
		public int dwICC;
	}

	public static class WindowsFunction
	{
		public static bool InitCommonControlsEx(INITCOMMONCONTROLSEX icc)
		{
			// Nothing to register: the controls need no initialisation outside Windows.
			return true;
		}

		/// <summary>
		/// Ends this process, the only one the program names, with the exit code given.
		/// </summary>
		public static bool TerminateProcess(IntPtr process, uint exitCode)
		{
			Environment.Exit((int)exitCode);
			return true;
		}
	}
}
