/*
 * Holds the data of one desktop alert (header, text, image, tag, commands and behaviour flags) and
 * routes user actions to its host. A DesktopAlert attaches itself through SetHost while the alert
 * is shown and detaches on close, and host-side work in RequestActivate and RequestClose is
 * skipped when no host is set. Setters that change the appearance call UpdateLayout, which raises
 * the internal layout event that the display control uses to redo its layout. Subclasses can
 * change the window size through GetSize and the visual through CreateDisplay.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace SOLNOZO.Eyefinder.Alerts
{
	public class Alert
	{
		#region Instance fields

		private string fHeader = "";
		private string fText = "Desktop Alert";
		private Image fImage;
		private object fTag;
		private DesktopAlert fHost;
		/// <summary>
		/// Commands are kept in the order they were added, which is the order in which they are
		/// laid out and hit-tested.
		/// </summary>
		private ArrayList fCommands;
		private bool fSupportsActivation = true, fAllowClose = true;
		private AlertActivateEventHandler fActivate;
		EventHandler fRequestLayout;

		#endregion

		#region Constructors

		public Alert()
		{
			fCommands = new ArrayList();
		}

		public Alert(string text, Image image)
			: this()
		{
			Text = text;
			Image = image;
		}

		#endregion

		#region Public events

		public event AlertActivateEventHandler Activate
		{
			add { fActivate += value; }
			remove { fActivate -= value; }
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Returns a new array on each call, so changing the array leaves the list alone, but the
		/// AlertCommand objects are shared and the display sets their Bounds.
		/// </summary>
		public AlertCommand[] Commands
		{
			get { return (AlertCommand[])fCommands.ToArray(typeof(AlertCommand)); }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Each call wraps its arguments in a new AlertCommand, so the duplicate check of the
		/// overload that takes a command never applies; the same text and image can be added twice.
		/// </summary>
		public void AddCommand(string text, Image image)
		{
			if (text == null || image == null)
				throw new ArgumentNullException();
			fCommands.Add(new AlertCommand(text, image));
		}

		public void AddCommand(string text, Image image, object tag)
		{
			if (text == null || image == null || tag == null)
				throw new ArgumentNullException();
			fCommands.Add(new AlertCommand(text, image, tag));
		}

		/// <summary>
		/// AlertCommand does not override Equals, so Contains compares references and only the same
		/// instance counts as a duplicate.
		/// </summary>
		public void AddCommand(AlertCommand command)
		{
			if (command == null)
				throw new ArgumentNullException();
			if (fCommands.Contains(command))
				throw new ArgumentException("The specified command has already been added to this alert.");
			fCommands.Add(command);
		}

		#endregion

		#region Protected/internal properties

		protected internal DesktopAlert Host
		{
			get { return fHost; }
		}

		#endregion

		#region Overridable methods

		internal void SetHost(DesktopAlert host)
		{
			fHost = host;
		}

		protected virtual void OnActivate(AlertActivateEventArgs e)
		{
			if (fActivate != null)
				fActivate(this, e);
		}

		#endregion

		#region Protected/internal methods

		internal void AddLayoutChangedHandler(EventHandler handler)
		{
			fRequestLayout += handler;
		}

		internal void RemoveLayoutChangedHandler(EventHandler handler)
		{
			fRequestLayout -= handler;
		}

		internal void RaiseLayoutChanged(EventArgs e)
		{
			if (fRequestLayout != null)
				fRequestLayout(this, e);
		}

		protected internal void RequestActivate()
		{
			RequestActivate(null);
		}

		/// <summary>
		/// Order: the alert's own Activate handlers run first, then the host's AlertActivated, then
		/// the alert closes. The command is null when the body text rather than a command button
		/// was clicked.
		/// </summary>
		protected internal void RequestActivate(AlertCommand command)
		{
			OnActivate(new AlertActivateEventArgs(this, command));
			if (fHost != null)
				fHost.NotifyAlertActivated(this, command);
			RequestClose();
		}

		/// <summary>
		/// An alert that is not on screen has no host, and the call does nothing.
		/// </summary>
		protected internal void RequestClose()
		{
			if (fHost != null)
				fHost.CloseAlert(this);
		}

		protected void UpdateLayout()
		{
			RaiseLayoutChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Default window size in pixels; ShowAlertInternal uses it for the window bounds and to
		/// place the window from the bottom-right of the working area.
		/// </summary>
		protected internal virtual Size GetSize()
		{
			return new Size(329, 74);
		}

		/// <summary>
		/// AlertForm throws InvalidOperationException if an override returns null.
		/// </summary>
		protected internal virtual AlertDisplay CreateDisplay(IEyefinderRenderer renderer)
		{
			return new AlertDisplay(this, renderer);
		}

		#endregion

		#region Public properties

		[Browsable(true), DefaultValue(null), TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get { return fTag; }
			set { fTag = value; }
		}

		[Category("Behavior"),
		Description("Indicates whether the user will be able to activate the alert to access further information."),
		DefaultValue(true)]
		public bool SupportsActivation
		{
			// When false, the text area is not hover-tracked and clicks on the text or on commands
			// do not activate the alert; the close button still works.
			get { return fSupportsActivation; }
			set
			{
				fSupportsActivation = value;
				UpdateLayout();
			}
		}

		[Category("Image"),
		Description("The image assigned to the alert. The recommended size for images is 32x32 pixels."),
		DefaultValue(null), AmbientValue(null)]
		public virtual Image Image
		{
			get { return fImage; }
			set
			{
				fImage = value;
				UpdateLayout();
			}
		}

		[Category("Appearance"),
		Description("The header text contained in the alert."), Localizable(true), DefaultValue("")]
		public string Header
		{
			// An empty header gives the header area zero height in the layout.
			get { return fHeader; }
			set
			{
				if (value == null)
					value = "";
				fHeader = value;
				UpdateLayout();
			}
		}

		[Category("Appearance"),
		Description("The text contained in the alert."), Localizable(true),
		DefaultValue("Desktop Alert")]
		public string Text
		{
			get { return fText; }
			set
			{
				if (value == null)
					value = "";
				fText = value;
				UpdateLayout();
			}
		}

		/// <summary>
		/// AlertDisplay reads this only in its constructor, so changing it while the alert is on
		/// screen does not add or remove the close button.
		/// </summary>
		[Category("Behavior"),
		DefaultValue(true)]
		public bool AllowClose
		{
			get { return fAllowClose; }
			set { fAllowClose = value; }
		}

		#endregion
	}
}
