/*
 * Holds the user-visible menu and screentip strings as static fields behind static read-write
 * properties. One assignment, for example at startup, therefore changes the text for every control
 * in the application domain. Each property only returns or replaces its backing field, with no
 * validation, event or per-instance copy. The fields start with English defaults, and the
 * Localizable attribute marks the properties for designer localization.
 */
namespace SOLNOZO.Eyefinder
{
	using System.ComponentModel;

	/// <summary>
	/// Provides a central way to localize the strings in the Eyefinder class library.
	/// </summary>
	public class EyefinderLanguage
	{
		private static string configureButtonsText = "Configure Buttons";                 // Text for the _Configure Buttons_ command on the Options menu.
		/// <summary>
		/// A &amp; before a letter marks that letter as the keyboard access key when Windows Forms
		/// shows the string on a menu. Translations should keep one, and a literal ampersand must
		/// be written as &amp;&amp;.
		/// </summary>
		private static string moreButtonsText = "Show &More Buttons";                     // Text for the _Show More Buttons_ command on the Options menu.
		private static string fewerButtonsText = "Show &Fewer Buttons";                   // Text for the _Show Fewer Buttons_ command on the Options menu.
		private static string paneOptionsText = "Na&vigation Pane Options...";            // Text for the _Navigation Pane Options_ command on the Options menu.
		private static string addRemoveButtonsText = "&Add or Remove Buttons";            // Text for the _Add or Remove Buttons_ command.
		private static string closeAlertText = "Close";                                   // Text for the "x" close button on alert windows.

		/// <summary>
		/// Gets or sets the text of the **Configure Buttons** item
		/// on the menu displayed when the user clicks the *More* button.
		/// </summary>
		/// <returns>**Configure Buttons**.</returns>
		[Localizable(true)]
		public static string ConfigureButtonsText
		{
			get
			{
				return configureButtonsText;
			}
			set
			{
				// Any string, including null, is stored exactly as given because the setter has no
				// check, so code that reads ConfigureButtonsText gets whatever a caller last
				// assigned.
				configureButtonsText = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the **Show More Buttons** item
		/// on the menu displayed when the user clicks the *More* button.
		/// </summary>
		/// <returns>**Show More Buttons**.</returns>
		[Localizable(true)]
		public static string MoreButtonsText
		{
			get
			{
				return moreButtonsText;
			}
			set
			{
				moreButtonsText = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the **Show Fewer Buttons** item
		/// on the menu displayed when the user clicks the *More* button.
		/// </summary>
		/// <returns>**Show Fewer Buttons**.</returns>
		[Localizable(true)]
		public static string FewerButtonsText
		{
			get
			{
				return fewerButtonsText;
			}
			set
			{
				fewerButtonsText = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the **Navigation Pane Options...** item
		/// on the menu displayed when the user clicks the *More* button.
		/// </summary>
		/// <returns>**Navigation Pane Options...**.</returns>
		[Localizable(true)]
		public static string PaneOptionsText
		{
			get
			{
				return paneOptionsText;
			}
			set
			{
				paneOptionsText = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the **Add or Remove Buttons** item
		/// on the menu displayed when the user clicks the *More* button.
		/// </summary>
		/// <returns>**Add or Remove Buttons**.</returns>
		[Localizable(true)]
		public static string AddRemoveButtonsText
		{
			get
			{
				return addRemoveButtonsText;
			}
			set
			{
				addRemoveButtonsText = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the screentip on the close button
		/// displayed when the user hovers the mouse pointer over the *x* button in the
		/// upper right of the notification window.
		/// </summary>
		/// <returns>**Close**.</returns>
		[Localizable(true)]
		public static string CloseAlertText
		{
			get
			{
				return closeAlertText;
			}
			set
			{
				// Because the field is static, one value is shared by every notification window at
				// once and cannot be set per window.
				closeAlertText = value;
			}
		}
	}

}
