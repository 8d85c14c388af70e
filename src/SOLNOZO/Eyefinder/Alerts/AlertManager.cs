/*
 * Shows alerts one at a time as popup windows and keeps later requests in a first-in first-out
 * queue. ShowAlert enqueues; when nothing is on screen, ShowNextAlert dequeues and
 * ShowAlertInternal builds an AlertForm with this component's renderer, transition, duration and
 * opacity. fCurrentAlert and fCurrentForm hold the shown alert until CloseAlert, reached from the
 * alert's close or activate requests. CloseAlert closes the form, detaches the alert and shows the
 * next one. Activations are reported through AlertActivated after the alert's own Activate event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;

using AlertWindows;

namespace SOLNOZO.Eyefinder.Alerts
{
	[DefaultEvent("AlertActivated")]
	public partial class DesktopAlert : Component
	{
		#region Instance fields

		IEyefinderRenderer fRenderer;
		AlertTransition fTransition;
		ArrayList fAlertQueue;
		Alert fCurrentAlert;
		AlertForm fCurrentForm;
		Point fLocation;
		bool fUseLocation;
		Form fOwnerForm;
		int fDuration;
		double fOpacity;
		
		[Browsable(false)]
		public bool ShowingAlert
		{
			get { return fCurrentAlert != null; }
		}

		/// <summary>
		/// On a design surface, the designer's root component becomes OwnerForm when it is a Form.
		/// </summary>
		public override ISite Site
		{
			get { return base.Site; }
			set
			{
				base.Site = value;
				if (Site != null)
				{
					// Try to find the root form in the designer.
					IDesignerHost host = (IDesignerHost)Site.GetService(typeof(IDesignerHost));
					if (host != null)
					{
						if (host.RootComponent is Form)
							OwnerForm = (Form)host.RootComponent;
					}
				}
			}
		}
		private static bool s_registeredEvents = false;

		#endregion

		#region Initialization and disposal

		public DesktopAlert()
		{
			fAlertQueue = new ArrayList();
			fRenderer = new Office2003Renderer();
			fTransition = AlertTransition.Fade;
			fDuration = 7000;
			fOpacity = 0.8;
		}

		public DesktopAlert(IContainer container) : this()
		{
			container.Add(this);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// An alert already queued or on screen is ignored rather than added twice; when nothing is
		/// on screen it is shown at once.
		/// </summary>
		public void ShowAlert(Alert alert)
		{
			if (alert == null)
				throw new ArgumentNullException();
			if (fAlertQueue.Contains(alert) || fCurrentAlert == alert)
				return;
			fAlertQueue.Add(alert);
			if (fCurrentAlert == null)
				ShowNextAlert();
		}
		
		public void ShowAlert(string text)
		{
			ShowAlert(text, null);
		}

		public void ShowAlert(string text, Image image)
		{
			ShowAlert(new Alert(text, image));
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The queue is cleared before the current alert is closed, so the ShowNextAlert call
		/// inside CloseAlert finds nothing to show. The renderer created in the constructor is
		/// owned and disposed here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				fAlertQueue.Clear();
				if (fCurrentAlert != null)
					CloseAlert(fCurrentAlert);
				fRenderer.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Show/hide mechanism

		void ShowNextAlert()
		{
			if (fAlertQueue.Count == 0)
				return;
			Alert nextAlert = (Alert)fAlertQueue[0];
			fAlertQueue.RemoveAt(0);
			ShowAlertInternal(nextAlert);
		}

		/// <summary>
		/// Without a custom location, the window sits 10 pixels in from the bottom-right of the
		/// primary screen's working area. Example: a 1920x1040 working area at the origin and the
		/// default 329x74 size give (1581, 956). Right-to-left layout follows the owner form, and
		/// is off without one.
		/// </summary>
		void ShowAlertInternal(Alert alert)
		{
			fCurrentAlert = alert;
			alert.SetHost(this);
			Size alertsize = alert.GetSize();
			Point alertlocation = Location;
			if (!UseCustomLocation)
			{
				Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
				alertlocation = new Point(workingArea.Right - alertsize.Width - 10,
					workingArea.Bottom - alertsize.Height - 10);
			}
			fCurrentForm = new AlertForm(alert, fRenderer, Transition, Duration, Opacity,
				new Rectangle(alertlocation, alertsize), (OwnerForm != null ? OwnerForm.RightToLeft : RightToLeft.No), OwnerForm);
			fCurrentForm.StartShowing();
		}

		protected virtual void OnAlertActivated(AlertActivateEventArgs e)
		{
			if (fActivate != null)
				fActivate(this, e);
		}

		internal void NotifyAlertActivated(Alert alert, AlertCommand command)
		{
			OnAlertActivated(new AlertActivateEventArgs(alert, command));
		}

		[Category("Behavior"),
		Description("Indicates how the alert will be shown and hidden."),
		DefaultValue(typeof(AlertTransition), "Fade")]
		public AlertTransition Transition
		{
			get { return fTransition; }
			set { fTransition = value; }
		}

		[Category("Layout"),
		Description("Whether to use the provided Location property for displaying alerts or to show them at the default location."),
		DefaultValue(false)]
		public bool UseCustomLocation
		{
			get { return fUseLocation; }
			set { fUseLocation = value; }
		}

		[Category("Layout"),
		Description("The location at which the alert is shown."),
		DefaultValue(typeof(Point), "0,0")]
		public Point Location
		{
			get { return fLocation; }
			set { fLocation = value; }
		}

		/// <summary>
		/// Values outside 1000 to 30000 throw ArgumentException instead of being clamped.
		/// </summary>
		[Category("Behavior"),
		Description("How long, in milliseconds, the alert is fully visible onscreen."),
		DefaultValue(7000)]
		public int Duration
		{
			get { return fDuration; }
			set
			{
				if (value < 1000 || value > 30000)
					throw new ArgumentException("Value must lie between 1000 and 30000.");
				fDuration = value;
			}
		}

		/// <summary>
		/// The peak opacity the fade-in reaches and the fade-out starts from; out-of-range values
		/// are clamped to 0 or 1.
		/// </summary>
		[Category("Appearance"),
		Description("The opaqueness of the alert window. By default the window is slightly translucent."),
		TypeConverter(typeof(OpacityConverter)),
		DefaultValue(0.8)]
		public double Opacity
		{
			get { return fOpacity; }
			set
			{
				if (value < 0)
					value = 0;
				else if (value > 1)
					value = 1;
				fOpacity = value;
			}
		}

		[Browsable(false)]
		public int QueuedAlertCount
		{
			get { return fAlertQueue.Count; }
		}

		#endregion

		#region Protected/internal members

		[Browsable(false)]
		public Form OwnerForm
		{
			get { return fOwnerForm; }
			set { fOwnerForm = value; }
		}

		/// <summary>
		/// Requests for any alert other than the current one are ignored, which also makes a second
		/// close of the same alert harmless. The fields are cleared before ShowNextAlert, so the
		/// next alert starts from an idle state.
		/// </summary>
		internal void CloseAlert(Alert alert)
		{
			if (alert != fCurrentAlert)
				return;
			fCurrentForm.Close();
			fCurrentForm = null;
			fCurrentAlert.SetHost(null);
			fCurrentAlert = null;
			ShowNextAlert();
		}

		#endregion

		#region Events

		public event AlertActivateEventHandler AlertActivated
		{
			add { fActivate += value; }
			remove { fActivate -= value; }
		}

		AlertActivateEventHandler fActivate;

		#endregion
	}

	/// <summary>
	/// Carries the activated alert and the clicked command, which is null when the alert body was
	/// clicked.
	/// </summary>
	public class AlertActivateEventArgs
	{
		Alert fAlert;
		AlertCommand fCommand;

		internal AlertActivateEventArgs(Alert alert, AlertCommand command)
		{
			fAlert = alert;
			fCommand = command;
		}

		public Alert Alert
		{
			get { return fAlert; }
		}

		public AlertCommand Command
		{
			get { return fCommand; }
		}
	}
}
