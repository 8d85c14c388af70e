namespace Navigation.Eyefinder
{
	using System.Windows.Forms;
	using System.Text;
	using System.Runtime.InteropServices;



	/// <summary>
	/// Provides access to the name of the current visual style theme.
	/// </summary>
	internal class ThemeQuery
	{
		// importing theme information from uxtheme.dll
		[DllImport("uxtheme.dll", CharSet=CharSet.Auto)]
		private static extern int GetCurrentThemeName(StringBuilder pszThemeFileName, int dwMaxNameChars,
			StringBuilder pszColorBuff, int cchMaxColorChars, StringBuilder pszSizeBuff, int cchMaxSizeChars);
	}
}
