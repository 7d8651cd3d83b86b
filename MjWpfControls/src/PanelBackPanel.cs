// MjWpfControls.PanelBackPanel: the back panel of a screen part: one child on the system panel colour.
using System.Windows;
using System.Windows.Controls;

namespace MjWpfControls
{
    public class PanelBackPanel : Border
    {
        public PanelBackPanel()
        {
            SetResourceReference(BackgroundProperty, SystemColors.ControlBrushKey);
        }
    }
}
