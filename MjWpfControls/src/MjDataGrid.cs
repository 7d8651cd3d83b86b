/*
 * Saves a report's print scale factor as text through the given config manager, under a key built
 * from this grid's name.
 */
using System.Xml.Serialization;
using DevExpress.Xpf.Grid;
using MjLib;

namespace MjWpfControls
{
    public partial class MjDataGrid : GridControl
    {
        public void SetScaleFactor(DevExpress.XtraReports.UI.XtraReport report, IConfigManager _cfgGrid)
        {
            // ToString without arguments formats the number using the current culture.
            _cfgGrid.SetValue(GridName + "_ScaleFactor", report.PrintingSystem.Document.ScaleFactor.ToString());
        }
    }
}
