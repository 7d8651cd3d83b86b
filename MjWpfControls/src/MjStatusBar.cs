// MjWpfControls.MjStatusBar: the status line at the foot of a screen (a StatusBar the screen styles).
using System.Windows.Controls.Primitives;

namespace MjWpfControls
{
    public class MjStatusBar : StatusBar
    {
    }
}
