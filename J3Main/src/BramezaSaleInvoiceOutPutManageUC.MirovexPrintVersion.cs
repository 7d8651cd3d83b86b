/*
 * When the button is clicked, this reads the Midx of each selected grid row and builds query
 * parameters from the office search settings and the grid's table. It reloads the full table with
 * those parameters, keeps only rows whose midx matches a selected Midx, and hands that copy and
 * the parameters to MirovexSaleInvoiceOutputUtil.Start.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace J3Main {
    public partial class BramezaSaleInvoiceOutPutManageUC {
        #region 조작 버튼들

        /// <summary>
        /// MIROVEX
        /// </summary>
        private void btnPrintPublish_Click(object sender, RoutedEventArgs e) {
            GridControl gc = dataGrid1;

            int[] selectedRowHandles = gc.GetSelectedRowHandles();
            // Midx values are kept as strings so they can be matched against the reloaded table
            // below.
            List<string> zipcodeEmptyMidxs = new List<string>();

            for (int i = 0; i < selectedRowHandles.Length; i++) {
                DataRow row = gc.GetDataRow(selectedRowHandles[i]);
                zipcodeEmptyMidxs.Add(row.Field<int>("Midx").ToString());
            }

            JObject jarray = Libs.GetOfficeSearchParamJObject(this);
            // MergeArrayHandling.Merge combines array parameters item by item instead of replacing
            // them.
            jarray.Merge(dataGrid1.Table.QueryAllParam(), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Merge });

            DataTable mainDt = dataGrid1.Table.ToDataTable(jarray);
            DataRow[] selectedRows = mainDt.AsEnumerable().Where(r => zipcodeEmptyMidxs.Contains(r.Field<int>("midx").ToString())).ToArray();
            // CopyToDataTable throws on an empty sequence, so no match yields null instead.
            DataTable selectItemDt = selectedRows.Length > 0 ? selectedRows.CopyToDataTable() : null;

            // With no selection or no matches, nothing is printed.
            if (selectItemDt != null) {
                MirovexSaleInvoiceOutputUtil.Start(this, selectItemDt, jarray);
            }
        }

        #endregion
    }
}
