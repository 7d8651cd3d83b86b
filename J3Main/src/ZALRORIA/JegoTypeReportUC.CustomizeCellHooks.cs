/*
 * Both cell-customizing hooks, before and after, forward their event arguments to the one shared
 * Options_CustomizeCell handler, so a cell receives the same treatment at either stage.
 */
using DevExpress.Export;
using MjLib;
using MjWpfForms;
using System.Windows;
using System.Windows.Controls;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main.ZALRORIA
{
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        private void Options_CustomizeCellBefore(CustomizeCellEventArgs e)
        {
            Options_CustomizeCell(e);
        }

        private void Options_CustomizeCellAfter(CustomizeCellEventArgs e)
        {
            Options_CustomizeCell(e);
        }
    }
}
