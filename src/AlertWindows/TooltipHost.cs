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
        /// The graphics delegate for the tooltips.
        /// </summary>
        private TooltipTextProvider _toolTipGraphicsDelegate;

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
        /// The borderless form that draws the tooltip.
        /// </summary>
        private partial class TooltipForm : Form {

            #region Declarations

            private const int WS_EX_TRANSPARENT = 0x20;

            private const int WS_POPUP = unchecked((int)0x80000000);

            private const int CS_DROPSHADOW = 0x00020000;

            private const int SPI_GETDROPSHADOW = 0x1024;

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
