/*
 * Validates and displays UDI entries, expiry-date summaries and lot-number summaries for the
 * stock-move grid, and adds a few help and refresh handlers. UDI text goes through
 * m_modmdeq.ReadUDI, which leaves its parsed form in m_result and m_UDI. A parsed UDI is then
 * confirmed in a lookup window, and the pick is kept in Udi and sel_dataRow. Expiry and lot
 * summaries are read from per-line tables keyed by the row's nidx and written into display
 * columns. Before a delete or bulk edit, the check methods drop selected lines whose expiry or lot
 * stock has been issued. The expiry and lot features, and the quantity cell's UDI lock, each run
 * only when their GVar.ConfigDB add-on flag is on.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Speech.Synthesis;
using System.Text;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using Microsoft.Win32;
using MjLib;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Core;

namespace J3Main
{
    /// <summary>
    /// StockMoveManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockMoveManageUC : MdiChildCommon, IComponentConnector
    {
        /// <summary>
        /// Validates a UDI typed into the mdeqsuply cell. Rows without a product name are ignored.
        /// An empty value removes the line's stored UDI links through DeleteProduct_Udi, keyed by
        /// nidx. Any other text is completed if needed, parsed, and then confirmed through the
        /// lookup window.
        /// </summary>
        private void GridColumn_mdeqsuply_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow row = ((DataRowView)e.Row).Row;
            // A null cell value counts as empty, so clearing the cell removes the links.
            string input = ((e.Value != null) ? e.Value.ToString() : string.Empty);
            string sql = string.Empty;
            if (string.IsNullOrEmpty(row["pname"].ToString()))
            {
                return;
            }
            if (string.IsNullOrEmpty(input))
            {
                dataGrid1.isCellValueChangedNotEvent = false;
                m_dbObject.DeleteProduct_Udi(GVar.Db, row["nidx"].ToString());
                return;
            }
            // Input of four characters or fewer, or not starting with "(01)", "01", "+" or "=/",
            // is taken as a short code and is completed from the product's stored DI before it is
            // parsed. Non-empty input of four characters or fewer always goes this way, even when
            // it starts with one of those prefixes.
            if (input.Length <= 4 || (!input.Substring(0, 4).Equals("(01)") && !input.Substring(0, 2).Equals("01") && !input.Substring(0, 1).Equals("+") && !input.ToString().Substring(0, 2).Equals("=/")))
            {
                // pcode is placed in the SQL without quotes. Of the columns selected, only udi_di
                // is read below.
                sql = "SELECT a.udi_di, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit FROM product_m AS a WHERE a.code = " + row["pcode"].ToString();
                DataRow productRow = GVar.Db.GetDataRow(sql);
                if (productRow != null && !productRow["udi_di"].ToString().Equals(""))
                {
                    // A short code is appended to the stored DI behind "(01)". For example, DI
                    // 08801234567890 and input 17251231 become (01)0880123456789017251231. This
                    // text is first checked with BizMode.SALE and 14. On failure the editor closes
                    // and validation stops.
                    input = "(01)" + productRow["udi_di"] + input;
                    if (m_modmdeq.ReadUDI(input, BizMode.SALE, 14))
                    {
                        // Shows the normalized text right away. The BUY parse below still runs on
                        // the completed input.
                        dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;
                    }
                    else
                    {
                        dataGrid1.View.HideEditor();
                        return;
                    }
                }
                else
                {
                    // Without a stored DI there is nothing to complete a short code from, so the
                    // user is told and the editor closes.
                    MessageBox.Show("의료기기 매칭이 안된 상품은 자동완성기능을 사용할 수 없습니다. 전체 표준코드를 입력해주세요.");
                    dataGrid1.View.HideEditor();
                    return;
                }
            }
            // Both full input and completed short input reach this parse, in BUY mode, with the
            // length of the product's stored udi_di as the third argument.
            string storedDi = GVar.Db.ExecuteScalar($"SELECT udi_di FROM product_m WHERE code = {row["pcode"]}");
            if (m_modmdeq.ReadUDI(input, BizMode.BUY, storedDi.Length))
            {
                dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;
            }
            // m_UDI comes from the last ReadUDI call. When it holds a value, the user must pick a
            // matching UDI record in the lookup window.
            if (!string.IsNullOrEmpty(m_modmdeq.m_UDI))
            {
                if (!LoadRenlevikUdiListWindow(m_modmdeq.m_result))
                {
                    // Cancelling the lookup reverts the row's pending changes through
                    // RowRejectChanges and leaves the editor as it was.
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }
                // Udi was set by LoadRenlevikUdiListWindow from the picked record, so it replaces
                // the value written by the parse above.
                dataGrid1.View.ActiveEditor.EditValue = Udi;
            }
        }

        /// <summary>
        /// Rebuilds the mdeqsuply display text for one saved line from its links in stock_move_udi
        /// joined to udi_stock. udi_count is the number of linked sequences minus one. A count of 0
        /// shows the single UDI as is. Three links give the UDI followed by the suffix with 2. A
        /// value of -1 clears the cell. Rows without nidx, and queries that return no row, leave
        /// the cell unchanged.
        /// </summary>
        private void RefreshRowRenlevikSuply(DataRow _dtRow)
        {
            if (!string.IsNullOrEmpty(_dtRow["nidx"].ToString()))
            {
                string sql = string.Format("SELECT us.udi, COUNT(smu.udi_seq) - 1 AS udi_count FROM stock_move_udi AS smu INNER JOIN udi_stock AS us ON (smu.midx = us.link_key_mast AND smu.udi_seq = us.link_key_det) WHERE smu.midx = {0}", _dtRow["nidx"]);
                sql += " GROUP BY us.udi ";
                DataRow udiSummary = GVar.Db.GetDataRow(sql);
                if (udiSummary != null)
                {
                    if (udiSummary["udi_count"].ToString().Equals("0"))
                    {
                        _dtRow["mdeqsuply"] = udiSummary["udi"];
                    }
                    else if (udiSummary["udi_count"].ToString().Equals("-1"))
                    {
                        _dtRow["mdeqsuply"] = "";
                    }
                    else
                    {
                        _dtRow["mdeqsuply"] = udiSummary["udi"]?.ToString() + " 외 " + udiSummary["udi_count"]?.ToString() + " 건";
                    }
                    // AcceptChanges keeps the rewritten display value from counting as a pending
                    // user edit of the row.
                    _dtRow.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Returns false after a message and closing the editor when the UDI stock created by this
        /// purchase line (in_type 2, linked by nidx) has moved on. That is the case when
        /// cur_qty_created is 1 or f_qty no longer equals c_qty. Only the first returned row is
        /// tested. Lines without nidx, and lines with no such stock, pass.
        /// </summary>
        private bool checkInputUDI(DataRow dtRow)
        {
            string sql = string.Empty;
            if (!string.IsNullOrEmpty(dtRow["nidx"].ToString()))
            {
                sql = string.Empty;
                sql = $"SELECT u.cur_qty_created, f_qty, c_qty FROM udi_stock AS u WHERE u.in_type = 2 AND u.link_key_mast = {dtRow["nidx"]}";
                DataTable udiStock = GVar.Db.GetDataTable(sql);
                if (udiStock.Rows.Count > 0 && (udiStock.Rows[0]["cur_qty_created"].ToString().Equals("1") || !udiStock.Rows[0]["f_qty"].ToString().Equals(udiStock.Rows[0]["c_qty"].ToString())))
                {
                    MessageBox.Show("해당 매입 내역의 의료기기가 출고되어 수정할 수 없습니다.");
                    dataGrid1.View.HideEditor();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Guards edits of the quantity cell. With the UDI add-on on, a line with a product code
        /// whose UDI stock has moved is locked first. Then the focused row must have both the out
        /// and in store names, then a product name. Each failure shows its message and closes the
        /// editor.
        /// </summary>
        private void col_qty_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonRenlevik)
            {
                DataRow row = ((DataRowView)e.Row).Row;
                if (!string.IsNullOrEmpty(row["pcode"].ToString()) && !checkInputUDI(row))
                {
                    return;
                }
            }
            // These checks read the focused row through dataGrid1, not e.Row.
            if (dataGrid1.GetFocusedRowCellValue("sname_o").ToString() == string.Empty || dataGrid1.GetFocusedRowCellValue("sname_i").ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04986, GMod.GetApplicationProductName());
                dataGrid1.View.HideEditor();
                // When Enter triggered the validation, StayCurrentCell keeps focus on the quantity
                // cell instead of moving on.
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
            else if (dataGrid1.GetFocusedRowCellValue("pname").ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04718, GMod.GetApplicationProductName());
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Fills expriation_date_sale for every loaded row with one query instead of one per row.
        /// Each row's records are joined as date[qty] entries in date and sequence order, for
        /// example 2025-03-01[10],2025-06-30[1,234.5]. Rows without records get "...". When the
        /// query returns null or no records, no row is touched.
        /// </summary>
        private void RefreshSheetExpMoveTotal()
        {
            if (!GVar.ConfigDB.AddonExpriation)
            {
                return;
            }
            int i = 0;
            string sql = string.Empty;
            string nidxList = string.Empty;
            string summary = string.Empty;
            string entry = string.Empty;
            // Builds a comma list of distinct nidx values. Wrapping both sides in commas makes the
            // test match whole values: with list 112,5, the check for 12 looks for ",12," in
            // ",112,5," and finds none, so 12 is added.
            foreach (DataRow row in m_dtTable.Rows)
            {
                if (nidxList == "")
                {
                    nidxList = row["nidx"].ToString();
                }
                else if (!("," + nidxList + ",").Contains("," + row["nidx"].ToString() + ","))
                {
                    nidxList = nidxList + "," + row["nidx"].ToString();
                }
            }
            if (!(nidxList == ""))
            {
                sql = "SELECT * FROM stock_move_expriation AS a";
                sql += " WHERE";
                sql = sql + " a.midx in (" + nidxList + ")";
                sql += " ORDER BY a.midx, a.expriation_date, a.expriation_seq";
                DataTable expiryRows = GVar.Db.GetDataTable(sql);
                if (expiryRows != null && expiryRows.Rows.Count != 0)
                {
                    {
                        foreach (DataRow row in m_dtTable.Rows)
                        {
                            // Each row's records are filtered in memory from the single result,
                            // with int.Parse turning the nidx into a numeric filter value.
                            DataRow[] lineExpiries = expiryRows.Select(" midx = " + int.Parse(row["nidx"].ToString()), "expriation_date, expriation_seq");
                            summary = string.Empty;
                            if (lineExpiries.Length != 0)
                            {
                                for (i = 0; i < lineExpiries.Length; i++)
                                {
                                    entry = string.Empty;
                                    // The format #,##0.#### adds group separators and keeps up to
                                    // four decimals, so 1234.5 becomes 1,234.5 and 2 stays 2.
                                    entry = Convert.ToDateTime(lineExpiries[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", lineExpiries[i]["qty"]) + "]";
                                    summary = ((!(summary == "")) ? (summary + "," + entry) : entry);
                                }
                            }
                            if (summary != "")
                            {
                                row["expriation_date_sale"] = summary;
                                row.AcceptChanges();
                            }
                            else
                            {
                                row["expriation_date_sale"] = "...";
                                row.AcceptChanges();
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Single-row version used after the expiry dialog. Unlike the total refresh, it writes
        /// "..." when the query returns null or no records, so stale text is replaced. The result
        /// is accepted so it is not a pending edit.
        /// </summary>
        private void RefreshSheetExpMoveRow(DataRow _nRow)
        {
            if (!GVar.ConfigDB.AddonExpriation)
            {
                return;
            }
            int i = 0;
            string sql = string.Empty;
            string summary = string.Empty;
            string entry = string.Empty;
            sql = "SELECT * FROM stock_move_expriation AS a";
            sql += " WHERE";
            sql = sql + " a.midx = " + _nRow["nidx"];
            sql += " ORDER BY a.midx, a.expriation_date, a.expriation_seq";
            DataTable expiryRows = GVar.Db.GetDataTable(sql);
            if (expiryRows != null)
             {
                if (expiryRows.Rows.Count != 0)
                 {
                    for (i = 0; i < expiryRows.Rows.Count; i++)
                     {
                        entry = string.Empty;
                        entry = Convert.ToDateTime(expiryRows.Rows[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", expiryRows.Rows[i]["qty"]) + "]";
                        summary = ((!(summary == "")) ? (summary + "," + entry) : entry);
                        }
                    if (summary != "")
                     {
                        _nRow["expriation_date_sale"] = summary;
                        _nRow.AcceptChanges();
                    }
                    else
                     {
                        _nRow["expriation_date_sale"] = "...";
                        _nRow.AcceptChanges();
                    }
                }
                else
                 {
                    _nRow["expriation_date_sale"] = "...";
                    _nRow.AcceptChanges();
                }
            }
            else
             {
                _nRow["expriation_date_sale"] = "...";
                _nRow.AcceptChanges();
            }
    }

        /// <summary>
        /// Opens the expiry allocation dialog for the focused line. The line must already be saved,
        /// with an nidx. The line's summary is refreshed only when the dialog returns true.
        /// </summary>
        private void ButtonEditSettings_ExpriationButtonClick(object sender, RoutedEventArgs e)
        {
            int focusedRowHandle = dataview.FocusedRowHandle;
            DataRow row = (dataGrid1.GetRow(focusedRowHandle) as DataRowView).Row;
            int nidx = 0;
            if (row["nidx"].ToString() == "")
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            nidx = int.Parse(row["nidx"].ToString());
            // The first argument, 2, is the same type value that the DBCheckUpdateOrDeleteYn
            // checks in this file pass.
            bool? confirmed = new ExpriationOutWindow(2, nidx, -1, false)
            {
                Owner = base.Owner
            }.ShowDialog();
            if (confirmed == true)
            {
                RefreshSheetExpMoveRow(row);
            }
        }

        /// <summary>
        /// Runs before a delete or bulk edit of the selected lines and returns true at once when
        /// the expiry add-on is off. A saved line is collected when
        /// ExpriationStockTable.DBCheckUpdateOrDeleteYn refuses it. The user is told once, with the
        /// first text for _iType 0 and the second for any other value, and those lines are
        /// unselected. Returns false only when nothing stays selected. Otherwise the caller goes on
        /// with the remaining lines.
        /// </summary>
        private bool CheckExpriationYn(int _iType)
        {
            if (!GVar.ConfigDB.AddonExpriation)
            {
                return true;
            }
            bool anyIssued = false;
            string strRemark = string.Empty;
            string issuedHandles = string.Empty;
            IList selectedRowHandles = dataGrid1.GetSelectedRowHandles();
            foreach (int rowHandle in selectedRowHandles)
            {
                DataRowView dataRowView = (DataRowView)dataGrid1.GetRow(rowHandle);
                // Lines without nidx are unsaved and are never excluded.
                if (dataRowView["nidx"] != null && !(dataRowView["nidx"].ToString() == string.Empty) && !ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 2, out strRemark, dataRowView.Row["nidx"].ToString()))
                {
                    anyIssued = true;
                    if (issuedHandles == "")
                    {
                        issuedHandles = rowHandle.ToString();
                    }
                    else
                    {
                        issuedHandles = issuedHandles + "," + rowHandle;
                    }
                }
            }
            if (anyIssued)
            {
                if (_iType == 0)
                {
                    MessageBox.Show("소비기한 출고내역이 있는상품은 [삭제]에서 제외됩니다.", "확인");
                }
                else
                {
                    MessageBox.Show("소비기한 출고내역이 있는상품은 [일괄수정]에서 제외됩니다.", "확인");
                }
                if (issuedHandles != "")
                {
                    // Collected handles are kept as a comma string and parsed back to ints here,
                    // one UnselectItem call each.
                    string[] handles = issuedHandles.Split(',');
                    for (int i = 0; i < handles.Length; i++)
                    {
                        dataGrid1.UnselectItem(int.Parse(handles[i]));
                    }
                }
                if (dataGrid1.SelectedItems.Count == 0)
                {
                    dataGrid1.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the UDI find window filtered by the given text and the user's office code. Adding
        /// new entries is allowed unless _IsAllowAddNew is false. A picked row's udi goes to Udi
        /// and the whole row to sel_dataRow, which callers read after a true result. Cancelling
        /// returns false and leaves both fields as they were.
        /// </summary>
        private bool LoadRenlevikUdiListWindow(string udi, bool _IsAllowAddNew = true)
        {
            RenlevikStdCdInfoReportTable.DataFind load_form_find = new RenlevikStdCdInfoReportTable.DataFind();
            LoadRenlevikUdiListWindow.Params load_form_params = new LoadRenlevikUdiListWindow.Params(udi);
            load_form_params.Ocode = GVar.LoginUser.OfficeCode; 
            load_form_params.FindText = udi;
            load_form_params.IsAllowAddNew = _IsAllowAddNew;
            DataRow pickedRow = TableBase.ShowFindWindow(load_form_find, load_form_params, Window.GetWindow(this));
            if (pickedRow != null)
            {
                Udi = pickedRow["udi"].ToString();
                sel_dataRow = pickedRow;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the code of a product whose udi_di equals m_modmdeq.m_UDI_Di, so ReadUDI must
        /// have parsed the current UDI before this call. LIMIT 1 picks a single product when
        /// several share the DI.
        /// </summary>
        private int Renlevik_GetPcode(string udi)
        {
            string commandString = string.Empty;
            commandString = "SELECT code FROM product_m WHERE udi_di = '" + EscapeSqlText(m_modmdeq.m_UDI_Di) + "' LIMIT 1 ";
            return int.Parse(GVar.Db.GetDataRow(commandString)["code"].ToString());
        }

        /// <summary>
        /// Existence check chosen by _index. With 0, it asks whether the text is a UDI already in
        /// udi_stock. With 1, it asks whether the text is a product code with a non-empty udi_di.
        /// An empty scalar result means not found.
        /// </summary>
        private bool chkRenlevikUdi(int _index, string text)
        {
            string commandString = string.Empty;
            switch (_index)
            {
                case 0:
                    commandString = string.Format("SELECT midx FROM udi_stock WHERE udi = '{0}'", EscapeSqlText(text));
                    break;
                case 1:
                    commandString = string.Format("SELECT code FROM product_m WHERE code = '{0}' AND IFNULL(udi_di, '') <> '' ", EscapeSqlText(text));
                    break;
            }
            if (GVar.Db.ExecuteScalar(commandString) == "")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal by doubling backslashes and single quotes,
        /// so a'b\c becomes a''b\\c. Null becomes an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Shows a fixed information message about sorting by in-store code and the bottom total.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("入창고코드순 정렬을 사용할 경우 하단 총 합계는 표기되지 않습니다.", "");
        }

        /// <summary>
        /// Shows a fixed information message about the final-stock view and its slower search.
        /// </summary>
        private void btnJqtyHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("出창고와 入창고의 최종재고를 확인할 수 있습니다.(검색 속도 저하)", "");
        }

        /// <summary>
        /// Stores the checkbox state as text under its form-settings key, then reloads the sheet
        /// with -1.
        /// </summary>
        private void chkJqtyView_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("재고이동_창고재고보기", chkJqtyView.IsChecked.ToString());
            RefreshSheet(false, -1);
        }

        /// <summary>
        /// Supplies the unbound color_display column from the integer color_code. BitConverter
        /// returns bytes in machine order, lowest byte first on little-endian systems. So
        /// 0x11223344 there gives A=0x44, R=0x33, G=0x22 and B=0x11.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "color_display" && e.IsGetData)
            {
                byte[] bytes = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                Color color = new Color
                {
                    A = bytes[0],
                    R = bytes[1],
                    G = bytes[2],
                    B = bytes[3]
                };
                e.Value = color;
            }
        }

        /// <summary>
        /// Queues the reload on the UI dispatcher, so it runs after the caller returns.
        /// m_isChangeCell starts true. For an office admin, the reload is refused with a message
        /// when neither selected office is the user's. If only the in office is the user's,
        /// m_isChangeCell is cleared. Non-admins skip both checks.
        /// </summary>
        public void RefreshSheetNidx(int _nidx)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                m_isChangeCell = true;
                if (GVar.LoginUser.IsOfficeAdmin)
                {
                    if (int.Parse(cmbOffice_out.SelectedValue.ToString()) != GVar.LoginUser.OfficeCode && int.Parse(cmbOffice_in.SelectedValue.ToString()) != GVar.LoginUser.OfficeCode)
                    {
                        MessageBox.Show(Properties.Resources.Str09141);
                        return;
                    }
                    if (int.Parse(cmbOffice_out.SelectedValue.ToString()) != GVar.LoginUser.OfficeCode)
                    {
                        m_isChangeCell = false;
                    }
                }
                // _nidx is passed through to RefreshSheet. m_bIsNotRenderedRefreshSheet is set
                // only after the reload, and not when the office check returned early.
                RefreshSheet(false, _nidx);
                m_bIsNotRenderedRefreshSheet = true;
            }));
        }

        /// <summary>
        /// Lot counterpart of the expiry button. It needs a saved nidx, opens MjLotOutWindow with
        /// the same arguments, and refreshes the line's lot text only on a true result.
        /// </summary>
        private void ButtonEditSettings_LotCodeButtonClick(object sender, RoutedEventArgs e)
        {
            int focusedRowHandle = dataview.FocusedRowHandle;
            DataRow row = (dataGrid1.GetRow(focusedRowHandle) as DataRowView).Row;
            int nidx = 0;
            if (row["nidx"].ToString() == "")
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            nidx = int.Parse(row["nidx"].ToString());
            bool? confirmed = new MjLotOutWindow(2, nidx, -1, false)
            {
                Owner = base.Owner
            }.ShowDialog();
            if (confirmed == true)
            {
                RefreshSheetLotCodeMoveRow(row);
            }
        }

        /// <summary>
        /// Rewrites lot_code_sale for one line as lot[qty] entries ordered by lot code and
        /// sequence, for example A100[5],B200[12.25]. A null or empty result writes "...". Each
        /// write is accepted so it is not a pending edit.
        /// </summary>
        private void RefreshSheetLotCodeMoveRow(DataRow _nRow)
        {
            if (!GVar.ConfigDB.AddonLotManage)
            {
                return;
            }
            int i = 0;
            string sql = string.Empty;
            string summary = string.Empty;
            string entry = string.Empty;
            sql = "SELECT * FROM stock_move_mj_lot AS a";
            sql += " WHERE";
            sql = sql + " a.midx = " + _nRow["nidx"];
            sql += " ORDER BY a.midx, a.lot_code, a.lot_code_seq";
            DataTable lotRows = GVar.Db.GetDataTable(sql);
            if (lotRows == null)
            {
                _nRow["lot_code_sale"] = "...";
                _nRow.AcceptChanges();
            }
            else if (lotRows.Rows.Count != 0)
            {
                for (i = 0; i < lotRows.Rows.Count; i++)
                {
                    entry = string.Empty;
                    entry = lotRows.Rows[i]["lot_code"] + "[" + string.Format("{0:#,##0.####}", lotRows.Rows[i]["qty"]) + "]";
                    summary = ((!(summary == "")) ? (summary + "," + entry) : entry);
                }
                if (summary != "")
                {
                    _nRow["lot_code_sale"] = summary;
                    _nRow.AcceptChanges();
                }
                else
                {
                    _nRow["lot_code_sale"] = "...";
                    _nRow.AcceptChanges();
                }
            }
            else
            {
                _nRow["lot_code_sale"] = "...";
                _nRow.AcceptChanges();
            }
        }

        /// <summary>
        /// Lot counterpart of RefreshSheetExpMoveTotal. It runs one IN query over the distinct nidx
        /// list and filters each row in memory. Rows without lots get "...", and nothing changes
        /// when the query returns null or no records.
        /// </summary>
        private void RefreshSheetLotCodeMoveTotal()
        {
            if (!GVar.ConfigDB.AddonLotManage)
            {
                return;
            }
            int i = 0;
            string sql = string.Empty;
            string nidxList = string.Empty;
            string summary = string.Empty;
            string entry = string.Empty;
            foreach (DataRow row in m_dtTable.Rows)
            {
                if (nidxList == "")
                {
                    nidxList = row["nidx"].ToString();
                }
                else if (!("," + nidxList + ",").Contains("," + row["nidx"].ToString() + ","))
                {
                    nidxList = nidxList + "," + row["nidx"].ToString();
                }
            }
            if (!(nidxList == ""))
            {
                sql = "SELECT * FROM stock_move_mj_lot AS a";
                sql += " WHERE";
                sql = sql + " a.midx in (" + nidxList + ")";
                sql += " ORDER BY a.midx, a.lot_code, a.lot_code_seq";
                DataTable lotRows = GVar.Db.GetDataTable(sql);
                if (lotRows != null && lotRows.Rows.Count != 0)
                {
                    {
                        foreach (DataRow row in m_dtTable.Rows)
                        {
                            DataRow[] lineLots = lotRows.Select(" midx = " + int.Parse(row["nidx"].ToString()), "lot_code, lot_code_seq");
                            summary = string.Empty;
                            if (lineLots.Length != 0)
                            {
                                for (i = 0; i < lineLots.Length; i++)
                                {
                                    entry = string.Empty;
                                    // Entries are joined with commas in lot_code and lot_code_seq
                                    // order, with quantities formatted as in the expiry summary.
                                    entry = lineLots[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", lineLots[i]["qty"]) + "]";
                                    summary = ((!(summary == "")) ? (summary + "," + entry) : entry);
                                }
                            }
                            if (summary != "")
                            {
                                row["lot_code_sale"] = summary;
                                row.AcceptChanges();
                            }
                            else
                            {
                                row["lot_code_sale"] = "...";
                                row.AcceptChanges();
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same exclusion rule as CheckExpriationYn, but checked against lot stock through
        /// MjLotStockTable.DBCheckUpdateOrDeleteYn. Issued lines are unselected, and false is
        /// returned only when no selection remains.
        /// </summary>
        private bool CheckLotCodeYn(int _iType)
        {
            if (!GVar.ConfigDB.AddonLotManage)
            {
                return true;
            }
            bool anyIssued = false;
            string strRemark = string.Empty;
            string issuedHandles = string.Empty;
            IList selectedRowHandles = dataGrid1.GetSelectedRowHandles();
            foreach (int rowHandle in selectedRowHandles)
            {
                DataRowView dataRowView = (DataRowView)dataGrid1.GetRow(rowHandle);
                if (dataRowView["nidx"] != null && !(dataRowView["nidx"].ToString() == string.Empty) && !MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 2, out strRemark, dataRowView.Row["nidx"].ToString()))
                {
                    anyIssued = true;
                    if (issuedHandles == "")
                    {
                        issuedHandles = rowHandle.ToString();
                    }
                    else
                    {
                        issuedHandles = issuedHandles + "," + rowHandle;
                    }
                }
            }
            if (anyIssued)
            {
                if (_iType == 0)
                {
                    MessageBox.Show("로트번호 출고내역이 있는상품은 [삭제]에서 제외됩니다.", "확인");
                }
                else
                {
                    MessageBox.Show("로트번호 출고내역이 있는상품은 [일괄수정]에서 제외됩니다.", "확인");
                }
                if (issuedHandles != "")
                {
                    string[] handles = issuedHandles.Split(',');
                    for (int i = 0; i < handles.Length; i++)
                    {
                        dataGrid1.UnselectItem(int.Parse(handles[i]));
                    }
                }
                if (dataGrid1.SelectedItems.Count == 0)
                {
                    dataGrid1.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets both date bounds to destDate, giving a single-day range, and reloads through
        /// RefreshSheetNidx(-1), which runs later on the dispatcher.
        /// </summary>
        public void RefreshSheetAndSetSearch(DateTime destDate, int _iOcode, int _iScodeOut, int _iScodeIn)
        {
            dtpDate.SelectedDate1 = destDate;
            dtpDate.SelectedDate2 = destDate;
            RefreshSheetNidx(-1);
        }
    }
}
