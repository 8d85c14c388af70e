namespace SOLNOZO.Eyefinder
{
	using System;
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

		/// <summary>
		/// Gets the colour name of the current visual style.
		/// </summary>
		/// <returns>The colour name, or <b>null</b> when no visual style is active or uxtheme.dll is missing.</returns>
		internal static string GetThemeColorName()
		{
			StringBuilder fileName = new StringBuilder(260);
			StringBuilder colorName = new StringBuilder(260);
			StringBuilder sizeName = new StringBuilder(260);
			try
			{
				if (GetCurrentThemeName(fileName, fileName.Capacity, colorName, colorName.Capacity, sizeName, sizeName.Capacity) != 0)
				{
					return null;
				}
			}
			catch (DllNotFoundException)
			{
				// uxtheme.dll exists from Windows XP on, and not under Mono.
				return null;
			}
			return colorName.ToString();
		}
	}
}
