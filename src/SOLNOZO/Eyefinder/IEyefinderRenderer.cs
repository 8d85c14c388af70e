/*
 * Declares the drawing contract for navigation panes, headers, dividers, grippers, chevrons,
 * desktop alerts and menus, where each call gets a Graphics and the bounds to paint in.
 * HeaderStyle names two heading kinds.
 */
namespace SOLNOZO.Eyefinder {
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public enum HeaderStyle {
		MainHeading,
		SubHeading
	}

	/// <summary>
	/// Implementations are IDisposable, so whoever creates a renderer should dispose it when it is
	/// no longer needed.
	/// </summary>
	public interface IEyefinderRenderer: IDisposable {
		void DrawContentPaneBackground(Graphics graphics, Rectangle bounds, DrawItemState state);
		/// <summary>
		/// Only the content pane, header, divider and menu calls take an rtl flag; the footer,
		/// gripper, chevron and alert calls do not.
		/// </summary>
		void DrawContentPane(Graphics graphics, Rectangle bounds, DrawItemState state, NavigationPane pane, Font font, bool rtl);
		void DrawFooterPaneBackground(Graphics graphics, Rectangle bounds, DrawItemState state);
		void DrawFooterPane(Graphics graphics, Rectangle bounds, DrawItemState state, NavigationPane pane, Font font);
		void DrawHeader(Graphics graphics, Rectangle bounds, string text, Font font, Image image, bool rtl);
		void DrawDivider(Graphics graphics, Rectangle bounds, string text, Font font, Color foreColor, bool rtl);
		void DrawGripper(Graphics graphics, Rectangle bounds);
		void DrawBackground(Graphics graphics, Rectangle bounds, Color backColor);
		void DrawChevron(Graphics graphics, Rectangle bounds, Color color);
		void DrawDesktopAlertBackground(Graphics graphics, Rectangle bounds);
		void DrawAlertCommand(Graphics graphics, Rectangle bounds, Font font, string text, Image image, DrawItemState state);
		Color BorderColor { get; }
		/// <summary>
		/// The three menu calls all take marginWidth and rtl, so one menu should pass the same pair
		/// to each of them.
		/// </summary>
		void DrawMenuItem(Graphics graphics, Rectangle bounds, Font font, string text, Image image, DrawItemState state, int marginWidth, StringFormat format, bool rtl);
		void DrawMenuSeparator(Graphics graphics, Rectangle bounds, DrawItemState state, int marginWidth, bool rtl);
		void DrawMenuBackground(Graphics graphics, Rectangle bounds, int marginWidth, bool rtl);
	}

}
