/*
 * Holds nested types for the import screen: a log entry with its Excel row and column, a tag
 * pairing a combo box label with a field, a record of key, log time and two counters, and seven
 * import error categories.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Editors;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses;
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /// <summary>
        /// One log entry. ToString adds the Excel row and header caption only when logExcelRow is
        /// not empty.
        /// </summary>
        private class ListViewLog
        {
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            public string logExcelRow { get; set; }
            public string logExcelColumn { get; set; }
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }

            public override string ToString()
            {
                // Example: row "3", caption "Qty" and message "bad" give "[time] 3, Qty : bad". An
                // empty row gives "[time] bad".
                string excelRowCol = (logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ");
                return "[" + logDateTime + "] " + excelRowCol + logMessage;
            }
        }

        /// <summary>
        /// Pairs a combo box label with a field name. Both default to empty strings.
        /// </summary>
        private class ComboBoxTag
        {
            public ComboBoxTag(string _label = "", string _field = "")
            {
                label = _label;
                field = _field;
            }
            public string label { get; set; }
            public string field { get; set; }
        }
        /// <summary>
        /// Every field starts as an empty string or zero.
        /// </summary>
        private class readTextClass
        {
            public string key = string.Empty;
            public string logtime = string.Empty;
            public int midx = 0;
            public int seq = 0;
        }

        /// <summary>
        /// Categories of import error.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            CLOSING_DATA,
            HIDDEN
        }
    }
}
