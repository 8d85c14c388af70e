/*
 * Describes one button on an alert: fixed text and image, an optional tag, and Bounds, which the
 * display control assigns during layout and uses for painting and hit-testing.
 */
using System.Drawing;
using System.Drawing.Design;

namespace SOLNOZO.Eyefinder.Alerts
{
	public class AlertCommand
	{
		#region Instance fields

		string fText;
		Rectangle fBounds;
		Image fImage;
		object fTag;

		#endregion

		#region Constructors

		public AlertCommand(string text, Image image)
		{
			fText = text;
			fImage = image;
		}

		public AlertCommand(string text, Image image, object tag)
			: this(text, image)
		{
			fTag = tag;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Rectangle.Empty means the command was not laid out; it is then neither drawn nor
		/// clickable.
		/// </summary>
		public Rectangle Bounds
		{
			get { return fBounds; }
			set { fBounds = value; }
		}

		public Image Image
		{
			get { return fImage; }
		}

		public string Text
		{
			get { return fText; }
		}

		public object Tag
		{
			get { return fTag; }
		}

		#endregion
	}
}
