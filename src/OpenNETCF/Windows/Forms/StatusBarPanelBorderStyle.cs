/*
 * Lists the three border styles a status bar panel can take.
 */
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms {
    public enum StatusBarPanelBorderStyle {
        None,
        Raised,
        Sunken
    }
}
