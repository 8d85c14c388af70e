/*
 * Declares the handler signature for alert activation events and the two transitions an alert may
 * use.
 */
namespace SOLNOZO.Eyefinder.Alerts {
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;


    public delegate void AlertActivateEventHandler(object sender, AlertActivateEventArgs e);


    public enum AlertTransition {
        None,
        Fade
    }
}
