/*
 * Declares private nested helper types: a log record whose ToString renders one log line with an
 * optional row-and-caption location, a label and field pair for combo box tags, and enums that
 * classify import errors and pick the matching field.
 */
using BCrypt.Net;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class CustomersImportUC : MdiChildCommon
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
                // The location prefix appears only when logExcelRow is non-empty; e.g. row "5",
                // caption "Name" and message "bad value" give "[time] 5, Name : bad value", while
                // an empty row gives "[time] bad value".
                string excelLoc = this.logExcelRow.Equals(string.Empty) ? string.Empty : this.logExcelRow + ", " + this.logHeaderCaption + " : ";
                return String.Format("[{0}] {1}{2}", this.logDateTime, excelLoc, this.logMessage);
            }
        }

        private class ComboBoxTag
        {
            /// <summary>
            /// Both values default to empty strings, so a tag can be built with only a label.
            /// </summary>
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }

            public string label { get; set; }
            public string field { get; set; }
        }

        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT
        }

        /// <summary>Items of cmbCompare: the field that finds an existing customer.</summary>
        private enum CompareComboBoxItemIndex
        {
            COMPANY,
            CODE_1,
            ALIAS,
            NUMBER
        }
    }
}
