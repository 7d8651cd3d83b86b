/*
 * Holds nested helper types for the sale import control: log entries that format themselves as one
 * text line, label and field pairs, a small key and log time record, and import error categories.
 */
using System;
using System.Windows;
using DevExpress.Utils;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.XtraPrinting;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using R = J3Main.Properties.Resources;

namespace J3Main
{
    public partial class SaleImportUC : MdiChildCommon
    {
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
                // An empty row drops the row and caption prefix; for example, time "10:00", row
                // "5", caption "Qty" and message "bad" give "[10:00] 5, Qty : bad", while an empty
                // row gives "[10:00] bad".
                var rowInfo = this.logExcelRow.Equals(string.Empty) ? string.Empty : this.logExcelRow + ", " + this.logHeaderCaption + " : ";
                return "[" + this.logDateTime + "] " + rowInfo + this.logMessage;
            }
        }

        private class ComboBoxTag
        {
            /// <summary>
            /// Both parameters default to empty strings, so a tag built without arguments has an
            /// empty label and field.
            /// </summary>
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }

            public string label { get; set; }
            public string field { get; set; }
        }

        private class readTextClass
        { 
            public string key = string.Empty;
            public string logtime = string.Empty;
            public int midx;
            public int seq;
        }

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
