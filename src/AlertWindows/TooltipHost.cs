using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlertWindows {

    /// <summary>
    /// Shows owner-drawn tooltips for a control.
    /// </summary>
    partial class TooltipHost : IDisposable {

        #region Properties

        /// <summary>
        /// The owner control of the tooltips.
        /// </summary>
        private Control _control = null;

        /// <summary>
        /// Text of owner control tooltip.
        /// </summary>
        private string _defaultText = String.Empty;

        /// <summary>
        /// Whether tooltips are enabled or not.
        /// </summary>
        private bool _enabled = false;

        /// <summary>
        /// Whether smart tooltips are enabled or not.
        /// </summary>
        private bool _smart = true;

        /// <summary>
        /// Whether object is disposed or not.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// The provider of the tooltip text.
        /// </summary>
        private TooltipTextProvider _toolTipTextProvider;

        /// <summary>
        /// The tooltip form handling graphics.
        /// </summary>
        private TooltipForm _toolTip = null;

        /// <summary>
        /// Faker timer for other controls.
        /// </summary>
        private Timer _toolTipDoubleClickTimer = null;

        /// <summary>
        /// Host form.
        /// </summary>
        private Form _hostForm = null;

        #endregion

        #region Declarations

        private const int SWP_NOACTIVATE = 0x0010;
        private const int SWP_SHOWWINDOW = 0x0040;
        private const int SWP_HIDEWINDOW = 0x0080;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOSIZE = 0x0001;

        public delegate string TooltipTextProvider(Point location);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int uFlags);

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a TooltipHost instance.
        /// </summary>
        /// <param name="control">The control to own the tooltips.</param>
        public TooltipHost(Control control) {
            _control = control;
            control.MouseMove += new MouseEventHandler(MouseMove);
            control.MouseLeave += new EventHandler(MouseLeave);
            control.MouseDown += new MouseEventHandler(MouseLeave);
            control.Disposed += new EventHandler(ControlDisposed);
            control.FontChanged += new EventHandler(ControlFontChanged);

            _toolTip = new TooltipForm(this);
            _toolTip.MouseMove += new MouseEventHandler(ToolTipMouseMove);

            _toolTipDoubleClickTimer = new Timer();
            _toolTipDoubleClickTimer.Interval = SystemInformation.DoubleClickTime;
            _toolTipDoubleClickTimer.Tick += new EventHandler(MouseMove);
        }

        #endregion

        #region Delegates

        public void Dispose() {
            if (!_disposed) {
                RemoveTip();

                _toolTip.MouseMove -= new MouseEventHandler(ToolTipMouseMove);
                _toolTip.Dispose();
                _toolTip = null;
                _control.MouseMove -= new MouseEventHandler(MouseMove);
                _control.MouseLeave -= new EventHandler(MouseLeave);
                _control.MouseDown -= new MouseEventHandler(MouseLeave);
                _control.Disposed -= new EventHandler(ControlDisposed);
                _control.FontChanged -= new EventHandler(ControlFontChanged);
                _control = null;

                _toolTipDoubleClickTimer.Tick -= new EventHandler(MouseMove);
                _toolTipDoubleClickTimer.Dispose();
                _disposed = true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Asks for the tooltip text at a location in control coordinates.
        /// </summary>
        public event TooltipTextProvider GetToolTip {
            add { _toolTipTextProvider += value; }
            remove { _toolTipTextProvider -= value; }
        }

        /// <summary>
        /// Whether a tip shows at once, or only once the pointer rests.
        /// </summary>
        public bool AutoPopEnabled {
            get { return _smart; }
            set { _smart = value; }
        }

        /// <summary>
        /// Shows, keeps, or hides the tip for the text under the pointer.
        /// </summary>
        /// <param name="sender">The control, or the timer while the pointer rests.</param>
        /// <param name="e">EventArgs.</param>
        private void MouseMove(object sender, EventArgs e) {
            if (_control == null || _toolTipTextProvider == null)
                return;
            string text = _toolTipTextProvider(_control.PointToClient(Control.MousePosition));
            if (String.IsNullOrEmpty(text)) {
                RemoveTip();
            } else if (!_toolTip.Visible || text != _toolTip.Text) {
                if (_smart || _toolTip.Visible || (sender == _toolTipDoubleClickTimer && text == _defaultText)) {
                    ShowTip(text);
                } else {
                    _defaultText = text;
                    _toolTipDoubleClickTimer.Stop();
                    _toolTipDoubleClickTimer.Start();
                }
            }
        }

        /// <summary>
        /// Shows the tip with the text just below and right of the pointer, without taking focus.
        /// </summary>
        /// <param name="text">The tooltip text.</param>
        private void ShowTip(string text) {
            _toolTipDoubleClickTimer.Stop();
            _toolTip.Text = text;
            Size size;
            using (Graphics g = _toolTip.CreateGraphics())
                size = Size.Ceiling(g.MeasureString(text, _toolTip.Font));
            Rectangle bounds = new Rectangle(Control.MousePosition.X + 8, Control.MousePosition.Y + 18, size.Width + 6, size.Height + 4);
            // Keep the tip on the screen: left of its right edge, above the pointer at its bottom.
            Rectangle screen = Screen.FromPoint(Control.MousePosition).Bounds;
            bounds.X = Math.Min(bounds.X, screen.Right - bounds.Width);
            if (bounds.Bottom > screen.Bottom)
                bounds.Y = Control.MousePosition.Y - bounds.Height - 2;
            SetWindowPos(_toolTip.Handle, -1, bounds.X, bounds.Y, bounds.Width, bounds.Height, SWP_NOACTIVATE | SWP_SHOWWINDOW);
            _toolTip.Bounds = bounds;
            _toolTip.Visible = true;
            _toolTip.Invalidate();
        }

        /// <summary>
        /// Hides the tip and stops waiting for the pointer to rest.
        /// </summary>
        private void RemoveTip() {
            _toolTipDoubleClickTimer.Stop();
            _defaultText = String.Empty;
            if (_toolTip != null && _toolTip.Visible) {
                SetWindowPos(_toolTip.Handle, 0, 0, 0, 0, 0, SWP_NOACTIVATE | SWP_HIDEWINDOW | SWP_NOMOVE | SWP_NOSIZE);
                _toolTip.Visible = false;
            }
        }

        private void MouseLeave(object sender, EventArgs e) {
            RemoveTip();
        }

        private void ToolTipMouseMove(object sender, MouseEventArgs e) {
            RemoveTip();
        }

        private void ControlFontChanged(object sender, EventArgs e) {
            _toolTip.Font = _control.Font;
        }

        private void ControlDisposed(object sender, EventArgs e) {
            Dispose();
        }

        /// <summary>
        /// Whether the OS has the drop-shadow class style (Windows XP or later).
        /// </summary>
        private bool UseDropShadow() {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(5, 1);
        }

        /// <summary>
        /// The borderless form that draws the tooltip.
        /// </summary>
        private partial class TooltipForm : Form {

            #region Declarations

            private const int WS_EX_TRANSPARENT = 0x20;

            private const int WS_POPUP = unchecked((int)0x80000000);

            private const int CS_DROPSHADOW = 0x00020000;

            private const int SPI_GETDROPSHADOW = 0x1024;

            private const int WM_SETFOCUS = 0x0007;

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            private static extern bool SystemParametersInfo(int uAction, int uParam, ref int lpvParam, int fuWinIni);

            #endregion

            #region Properties

            private TooltipHost _tooltips = null;

            private StringFormat _format = null;

            #endregion

            #region Constructors

            /// <summary>
            /// Constructs a TooltipForm instance.
            /// </summary>
            /// <param name="tooltips">The TooltipHost instance owning this form.</param>
            public TooltipForm(TooltipHost tooltips) {
                _tooltips = tooltips;

                SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);

                Font = tooltips._control.Font;
                _format = new StringFormat(StringFormat.GenericDefault);
                _format.Alignment = StringAlignment.Near;
                _format.LineAlignment = StringAlignment.Center;
                _format.FormatFlags = StringFormatFlags.NoClip | StringFormatFlags.NoWrap;

                ShowInTaskbar = false;
                FormBorderStyle = FormBorderStyle.None;
                ControlBox = false;
                StartPosition = FormStartPosition.Manual;
            }

            protected override bool ShowWithoutActivation {
                get { return true; }
            }

            protected override void WndProc(ref Message m) {
                if (m.Msg == WM_SETFOCUS && Control.FromHandle(m.WParam) != null)
                    Control.FromHandle(m.WParam).TopLevelControl.Focus(); // Mono focuses every form it shows: give the focus back
                else
                    base.WndProc(ref m);
            }

            /// <summary>
            /// Provides a required CreateParams value.
            /// </summary>
            protected override CreateParams CreateParams {
                get {
                    CreateParams cp = base.CreateParams;
                    if (_tooltips != null && _tooltips.UseDropShadow() && IsDropShadowEnabled())
                        cp.ClassStyle |= CS_DROPSHADOW;
                    return cp;
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Whether the user has drop shadows turned on.
            /// </summary>
            private static bool IsDropShadowEnabled() {
                int enabled = 0;
                SystemParametersInfo(SPI_GETDROPSHADOW, 0, ref enabled, 0);
                return enabled != 0;
            }

            protected override void Dispose(bool disposing) {
                if (disposing)
                    _format.Dispose();
                base.Dispose(disposing);
            }

            /// <summary>
            /// Custom paint handler.
            /// </summary>
            /// <param name="e">PaintEventArgs.</param>
            protected override void OnPaint(PaintEventArgs e) {
                e.Graphics.FillRectangle(SystemBrushes.Info, ClientRectangle);
                e.Graphics.DrawLine(SystemPens.Control, ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Right, ClientRectangle.Top);
                e.Graphics.DrawLine(SystemPens.Control, ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Left, ClientRectangle.Bottom);
                e.Graphics.DrawLine(SystemPens.InfoText, ClientRectangle.Left, ClientRectangle.Bottom - 1, ClientRectangle.Right, ClientRectangle.Bottom - 1);
                e.Graphics.DrawLine(SystemPens.InfoText, ClientRectangle.Right - 1, ClientRectangle.Top, ClientRectangle.Right - 1, ClientRectangle.Bottom);

                Rectangle rect = ClientRectangle;
                rect.Inflate(-1, -1);

                using (SolidBrush brush = new SolidBrush(SystemColors.InfoText))
                    e.Graphics.DrawString(Text, Font, brush, rect, _format);
            }
            #endregion
        }
        #endregion
    }
}
