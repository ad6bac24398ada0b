// Stand-in for the engine's UI theme library (the ...ThemeServices namespace): the one colour the
// program asks for.
using System.Drawing;

namespace NationalInstruments.TestStand.Shared.TSDotNetLib.ThemeServices
{
	public static class UITheme
	{
		/// Text that marks a pending change or an error.
		public static Color ErrorTextForegroundColor
		{
			get { return Color.Red; }
		}
	}
}
