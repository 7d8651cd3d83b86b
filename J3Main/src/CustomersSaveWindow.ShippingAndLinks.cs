/*
 * Supports a customer edit window in three areas: change tracking for combo and lookup fields,
 * shipping address lookup, and two inline grids for document links and limit entries. MakecmbItems
 * and MakefbItems snapshot the current controls into m_dtCmb and m_dtFb. UpdatefbItems later fills
 * After_data by comparing the controls against that snapshot, so MakefbItems must run first. The
 * link grid keeps a trailing blank entry row (seq 0), and typing a name there turns it into a real
 * link and appends a new blank row. In EDIT mode each accepted cell change or deletion is written
 * to the database at once, while in ADDNEW mode link rows stay local until DbSaveWebLink inserts
 * them together.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// CustomersSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    public partial class CustomersSaveWindow : Window
    {
        ////////////////////////////////////변경 코드 시작//////////////////////////////////////
        //거래처 변경 콤보박스, 폴백 필드 목록 처리 함수 - 2017/08/11
        //콤보박스 선택 항목 목록 생성
        private void MakecmbItems()
        {
            // Builds m_dtCmb with one row per combo field, where cmbitems holds the display text
            // of every item in that combo joined with ", ". Each list ends with a trailing
            // separator, so items "A" and "B" give "A, B, ". The cell starts as DBNull, which
            // concatenates as empty text, so a combo with no items leaves cmbitems DBNull.
            m_dtCmb = new DataTable();
            DataColumn coltemp1 = new DataColumn();
            coltemp1.DataType = typeof(string);
            coltemp1.ColumnName = "Field";
            m_dtCmb.Columns.Add(coltemp1);

            DataColumn coltemp2 = new DataColumn();
            coltemp2.DataType = typeof(string);
            coltemp2.ColumnName = "cmbitems";
            m_dtCmb.Columns.Add(coltemp2);

            DataRow tmpRow1 = m_dtCmb.NewRow();
            tmpRow1["Field"] = "biztype";
            for (int i = 0; i < cmbBiztype.Items.Count; i++)
            {
                // Combos filled with ComboBoxItem contribute their Content. Each cast must match
                // how that combo is filled, or it throws.
                ComboBoxItem item = (ComboBoxItem)cmbBiztype.Items[i];
                tmpRow1["cmbitems"] += item.Content + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow1);

            DataRow tmpRow2 = m_dtCmb.NewRow();
            tmpRow2["Field"] = "ocode";
            for (int i = 0; i < cmbOcode.Items.Count; i++)
            {
                // For data-bound combos, column index 1 of each bound row is taken as the display
                // text.
                DataRowView item = (DataRowView)cmbOcode.Items[i];
                tmpRow2["cmbitems"] += item[1] + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow2);

            DataRow tmpRow3 = m_dtCmb.NewRow();
            tmpRow3["Field"] = "cust_cate_code";
            for (int i = 0; i < cmbCustCateCode.Items.Count; i++)
            {
                DataRowView item = (DataRowView)cmbCustCateCode.Items[i];
                tmpRow3["cmbitems"] += item[1] + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow3);

            DataRow tmpRow4 = m_dtCmb.NewRow();
            tmpRow4["Field"] = "cust_cate2_code";
            for (int i = 0; i < cmbCustCate2Code.Items.Count; i++)
            {
                DataRowView item = (DataRowView)cmbCustCate2Code.Items[i];
                tmpRow4["cmbitems"] += item[1] + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow4);

            DataRow tmpRow5 = m_dtCmb.NewRow();
            tmpRow5["Field"] = "cust_cate3_code";
            for (int i = 0; i < cmbCustCate3Code.Items.Count; i++)
            {
                DataRowView item = (DataRowView)cmbCustCate3Code.Items[i];
                tmpRow5["cmbitems"] += item[1] + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow5);

            DataRow tmpRow6 = m_dtCmb.NewRow();
            tmpRow6["Field"] = "taxptype";
            for (int i = 0; i < cmbTaxptype.Items.Count; i++)
            {
                ComboBoxItem item = (ComboBoxItem)cmbTaxptype.Items[i];
                tmpRow6["cmbitems"] += item.Content + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow6);

            DataRow tmpRow7 = m_dtCmb.NewRow();
            tmpRow7["Field"] = "cust_bankcode";
            for (int i = 0; i < cmbCustBankCode.Items.Count; i++)
            {
                DataRowView item = (DataRowView)cmbCustBankCode.Items[i];
                tmpRow7["cmbitems"] += item[1] + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow7);

            DataRow tmpRow8 = m_dtCmb.NewRow();
            tmpRow8["Field"] = "vattype";
            for (int i = 0; i < cmbVattype.Items.Count; i++)
            {
                ComboBoxItem item = (ComboBoxItem)cmbVattype.Items[i];
                tmpRow8["cmbitems"] += item.Content + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow8);

            DataRow tmpRow9 = m_dtCmb.NewRow();
            tmpRow9["Field"] = "buy_price_no";
            for (int i = 0; i < cmbBuyPriceNo.Items.Count; i++)
            {
                // The price-number combos hold KeyValuePair items, and only the Value text is
                // listed.
                KeyValuePair<int, string> item = (KeyValuePair<int, string>)cmbBuyPriceNo.Items[i];
                tmpRow9["cmbitems"] += item.Value + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow9);

            DataRow tmpRow10 = m_dtCmb.NewRow();
            tmpRow10["Field"] = "sale_price_no";
            for (int i = 0; i < cmbSalePriceNo.Items.Count; i++)
            {
                KeyValuePair<int, string> item = (KeyValuePair<int, string>)cmbSalePriceNo.Items[i];
                tmpRow10["cmbitems"] += item.Value + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow10);

            DataRow tmpRow11 = m_dtCmb.NewRow();
            tmpRow11["Field"] = "print_recvbl";
            for (int i = 0; i < cmbPrintRecvbl.Items.Count; i++)
            {
                ComboBoxItem item = (ComboBoxItem)cmbPrintRecvbl.Items[i];
                tmpRow11["cmbitems"] += item.Content + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow11);

            DataRow tmpRow12 = m_dtCmb.NewRow();
            tmpRow12["Field"] = "pt_index";
            for (int i = 0; i < cmbPtIndex.Items.Count; i++)
            {
                ComboBoxItem item = (ComboBoxItem)cmbPtIndex.Items[i];
                tmpRow12["cmbitems"] += item.Content + ", ";
            }
            m_dtCmb.Rows.Add(tmpRow12);
        }

        private void MakefbItems()
        {
            // Records each lookup control's current Text as Before_data. After_data stays DBNull
            // until UpdatefbItems finds a difference for that row.
            m_dtFb = new DataTable();
            m_dtFb = new DataTable();
            DataColumn coltemp1 = new DataColumn();
            coltemp1.DataType = typeof(string);
            coltemp1.ColumnName = "Field";
            m_dtFb.Columns.Add(coltemp1);

            DataColumn coltemp2 = new DataColumn();
            coltemp2.DataType = typeof(string);
            coltemp2.ColumnName = "Before_data";
            m_dtFb.Columns.Add(coltemp2);

            DataColumn coltemp3 = new DataColumn();
            coltemp3.DataType = typeof(string);
            coltemp3.ColumnName = "After_data";
            m_dtFb.Columns.Add(coltemp3);

            // Row order here must match the order of strNow in UpdatefbItems, because rows are
            // paired with current values by index, not by Field.
            DataRow wRow01 = m_dtFb.NewRow();
            wRow01["Field"] = "charge_code";
            wRow01["Before_data"] = fbCharge.Text;
            m_dtFb.Rows.Add(wRow01);

            DataRow wRow02 = m_dtFb.NewRow();
            wRow02["Field"] = "charge_code2";
            wRow02["Before_data"] = fbCharge2.Text;
            m_dtFb.Rows.Add(wRow02);

            DataRow wRow03 = m_dtFb.NewRow();
            wRow03["Field"] = "acnt_code_buy";
            wRow03["Before_data"] = fbBuyAcntCode.Text;
            m_dtFb.Rows.Add(wRow03);

            DataRow wRow04 = m_dtFb.NewRow();
            wRow04["Field"] = "acnt_code_dc_buy";
            wRow04["Before_data"] = fbBuyAcntCode_dc.Text;
            m_dtFb.Rows.Add(wRow04);

            DataRow wRow05 = m_dtFb.NewRow();
            wRow05["Field"] = "acnt_code_sale";
            wRow05["Before_data"] = fbSaleAcntCode.Text;
            m_dtFb.Rows.Add(wRow05);

            DataRow wRow06 = m_dtFb.NewRow();
            wRow06["Field"] = "acnt_code_dc_sale";
            wRow06["Before_data"] = fbSaleAcntCode_dc.Text;
            m_dtFb.Rows.Add(wRow06);

            DataRow wRow07 = m_dtFb.NewRow();
            wRow07["Field"] = "acnt_etax_buy";
            wRow07["Before_data"] = fbBuyAcntEtax_Code.Text;
            m_dtFb.Rows.Add(wRow07);

            DataRow wRow08 = m_dtFb.NewRow();
            wRow08["Field"] = "bankbook_code_buy";
            wRow08["Before_data"] = fbBankbook2.Text;
            m_dtFb.Rows.Add(wRow08);

            DataRow wRow09 = m_dtFb.NewRow();
            wRow09["Field"] = "bankbook_code_sale";
            wRow09["Before_data"] = fbBankbook.Text;
            m_dtFb.Rows.Add(wRow09);
        }

        private void UpdatefbItems()
        {
            // Holds the current texts in the same order as the rows of m_dtFb. The loop pairs
            // strNow[i] with Rows[i], so m_dtFb must already be built by MakefbItems and have no
            // more rows than this array.
            string[] strNow = { fbCharge.Text, fbCharge2.Text, fbBuyAcntCode.Text, fbBuyAcntCode_dc.Text, fbSaleAcntCode.Text, fbSaleAcntCode_dc.Text, fbBuyAcntEtax_Code.Text, fbBankbook2.Text, fbBankbook.Text };
            for (int i = 0; i < m_dtFb.Rows.Count; i++)
            {
                // A null Text is treated as empty, so the comparison below can call ToString and
                // Equals without failing.
                if (strNow[i] == null)
                    strNow[i] = "";

                // Only fields whose text differs from the snapshot get After_data. For example,
                // Before_data "100" and current "200" sets After_data to "200". An equal value
                // leaves After_data as it was, including any value set by an earlier call.
                if (!m_dtFb.Rows[i]["Before_data"].ToString().Equals(strNow[i].ToString()))
                {
                    m_dtFb.Rows[i]["After_data"] = strNow[i];
                }
            }
        }
        ////////////////////////////////////변경 코드 끝//////////////////////////////////////

        /////////////////////////////////////////////////////////////////////
        // 화면설계자 이벤트
        /////////////////////////////////////////////////////////////////////
        #region 화면설계자 이벤트

        #region txtShip_zipcode_1_Click
        /// <summary>
        /// btnShip_zipcode_1_Click
        /// </summary>
        private void btnShip_zipcode_1_Click(object sender, RoutedEventArgs e)
        {
            // Opens the zip code finder with the first shipping address's zip code, main address
            // and detail address boxes, which it fills from the chosen result.
            MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_1, txtShip_addr_m_1, txtShip_addr_d_1);
        }
        #endregion

        #region txtShip_zipcode_1_PreviewKeyDown
        /// <summary>
        /// txtShip_zipcode_1_PreviewKeyDown
        /// </summary>
        private void txtShip_zipcode_1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the finder only when the zip code box holds text the user has changed.
            // Otherwise the key falls through to normal focus movement.
            if (e.Key == Key.Return && txtShip_zipcode_1.Text != string.Empty && txtShip_zipcode_1.IsModified)
            {
                MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_1, txtShip_addr_m_1, txtShip_addr_d_1);
                // Marking the key handled stops Enter from also being processed as focus movement
                // after the dialog has run.
                e.Handled = true;
                return;
            }

            // ControlsUtil.MyMoveFocus decides whether this key moves focus; when it returns true,
            // the key is consumed here.
            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }

        }
        #endregion

        #region txtShip_zipcode_2_Click
        /// <summary>
        /// btnShip_zipcode_2_Click
        /// </summary>
        private void btnShip_zipcode_2_Click(object sender, RoutedEventArgs e)
        {
            // Same as the first slot, but for the second shipping address boxes.
            MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_2, txtShip_addr_m_2, txtShip_addr_d_2);
        }
        #endregion

        #region txtShip_zipcode_2_PreviewKeyDown
        /// <summary>
        /// txtShip_zipcode_2_PreviewKeyDown
        /// </summary>
        private void txtShip_zipcode_2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter rule as the first slot: a changed, non-empty zip code opens the finder,
            // and anything else goes to focus movement.
            if (e.Key == Key.Return && txtShip_zipcode_2.Text != string.Empty && txtShip_zipcode_2.IsModified)
            {
                MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_2, txtShip_addr_m_2, txtShip_addr_d_2);
                e.Handled = true;
                return;
            }

            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }

        }
        #endregion

        #region txtShip_zipcode_3_Click
        /// <summary>
        /// btnShip_zipcode_3_Click
        /// </summary>
        private void btnShip_zipcode_3_Click(object sender, RoutedEventArgs e)
        {
            // Same as the first slot, for the third shipping address.
            MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_3, txtShip_addr_m_3, txtShip_addr_d_3);
        }
        #endregion

        #region txtShip_zipcode_3_PreviewKeyDown
        /// <summary>
        /// txtShip_zipcode_3_PreviewKeyDown
        /// </summary>
        private void txtShip_zipcode_3_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && txtShip_zipcode_3.Text != string.Empty && txtShip_zipcode_3.IsModified)
            {
                MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_3, txtShip_addr_m_3, txtShip_addr_d_3);
                e.Handled = true;
                return;
            }

            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }

        }
        #endregion

        #region txtShip_zipcode_4_Click
        /// <summary>
        /// btnShip_zipcode_4_Click
        /// </summary>
        private void btnShip_zipcode_4_Click(object sender, RoutedEventArgs e)
        {
            // Same as the first slot, for the fourth shipping address.
            MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_4, txtShip_addr_m_4, txtShip_addr_d_4);
        }
        #endregion

        #region txtShip_zipcode_4_PreviewKeyDown
        /// <summary>
        /// txtShip_zipcode_4_PreviewKeyDown
        /// </summary>
        private void txtShip_zipcode_4_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && txtShip_zipcode_4.Text != string.Empty && txtShip_zipcode_4.IsModified)
            {
                MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_4, txtShip_addr_m_4, txtShip_addr_d_4);
                e.Handled = true;
                return;
            }

            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }

        }
        #endregion

        #region txtShip_zipcode_5_Click
        /// <summary>
        /// btnShip_zipcode_5_Click
        /// </summary>
        private void btnShip_zipcode_5_Click(object sender, RoutedEventArgs e)
        {
            // Same as the first slot, for the fifth shipping address.
            MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_5, txtShip_addr_m_5, txtShip_addr_d_5);
        }
        #endregion

        #region txtShip_zipcode_5_PreviewKeyDown
        /// <summary>
        /// txtShip_zipcode_5_PreviewKeyDown
        /// </summary>
        private void txtShip_zipcode_5_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && txtShip_zipcode_5.Text != string.Empty && txtShip_zipcode_5.IsModified)
            {
                MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtShip_zipcode_5, txtShip_addr_m_5, txtShip_addr_d_5);
                e.Handled = true;
                return;
            }

            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }

        }
        #endregion

        #endregion

        /////////////////////////////////////////////////////////////////////
        // 거래처 추가정보
        /////////////////////////////////////////////////////////////////////
        #region 거래처 추가정보

        ////////////변경 코드 시작////////////(2017-01-21 : 오류수정 - 첨부파일 선택 버튼에 오류가 있어서 수정 문구 : fileOpen_FileOk 삭제)
        #region private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)//링크 삭제
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deletion is queued on the dispatcher, so it runs after the grid has finished
            // handling the button click rather than inside the editor's event.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        private void CellButtonClick()
        {
            // A negative handle means no data row is focused, so there is nothing to delete.
            if (dataGrid_Web.View.FocusedRowHandle < 0)
            {
                return;
            }
            // The row handle is converted to the list index, so sorting or grouping the grid
            // does not change which table row is picked.
            int iRowIndex = dataGrid_Web.GetListIndexByRowHandle(dataGrid_Web.View.FocusedRowHandle);
            DataRow nRow = m_dtTable_WebLink.Rows[iRowIndex];
            // seq 0 marks the blank entry row appended by AddEmptyWebLinkRow, and that row is
            // never deleted.
            if (nRow["seq"].ToString() == "0")
            {
                return;
            }
            if (MessageBox.Show(Properties.Resources.Str05946, "링크삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }
            // Only in EDIT mode does the link already exist in the database, and a failed delete
            // leaves the grid row in place. In ADDNEW mode the row is removed only locally, so
            // DbSaveWebLink will not insert it later.
            if (m_saveMode == SaveMode.EDIT)
            {
                if (!m_dbObject_WebLink.Each_Delete(nRow))
                {
                    return;
                }
            }
            // Removes the row by its seq value, then AcceptChanges commits the table, which also
            // sets the blank entry row to Unchanged.
            GVar.Db.DataRowDelete(m_dtTable_WebLink, nRow["seq"].ToString());
            m_dtTable_WebLink.AcceptChanges();
            // The blank entry row is always appended last, so it is the last row here. Marking it
            // Added again restores the state that tableView_Web_CellValueChanged relies on to
            // treat the next name typed there as a new link.
            m_dtTable_WebLink.Rows[m_dtTable_WebLink.Rows.Count - 1].SetAdded();
            // Puts keyboard focus back on the grid after the confirmation box.
            this.dataGrid_Web.View.Focus();
        }
        #endregion

        #region private void LoadWebLinkTable()	// 화면 조회
        private void LoadWebLinkTable()
        {
            // Loads every link for the current customer Code, ordered by seq, into
            // m_dtTable_WebLink. Any table loaded earlier is disposed and replaced.
            string sSql = "SELECT";
            sSql += " a.ccode, a.seq, a.link_nm, a.link_url,";
            sSql += " a.data_created, a.data_creator,";
            sSql += " a.data_updated, a.data_updater";
            sSql += " FROM customer_link AS a";
            sSql += " WHERE";
            sSql += " a.ccode = " + Code;
            sSql += " ORDER BY a.seq";
            if (m_dtTable_WebLink != null) m_dtTable_WebLink.Dispose();
            m_dtTable_WebLink = GVar.Db.GetDataTable(sSql, true, false);
            // Rows are keyed by seq, the same value CellButtonClick passes when it deletes a row.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_WebLink, new string[] { "seq" });

            this.dataGrid_Web.ItemsSource = m_dtTable_WebLink;

            // The blank entry row is added after binding, so even a customer with no links shows
            // one editable row.
            AddEmptyWebLinkRow();
        }
        #endregion

        #region private void AddEmptyWebLinkRow(){// 조회 내용이 없을 경우 에디터영역 추가
        private void AddEmptyWebLinkRow()
        {
            // seq 0 is how other methods recognize this row: CellButtonClick refuses to delete it,
            // and DbSaveWebLink skips it.
            DataRow nRow = m_dtTable_WebLink.NewRow();
            nRow["seq"] = 0;
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // In ADDNEW mode ccode is set to -1. DbSaveWebLink later writes the real code from
                // m_dtTable into the rows it inserts.
                nRow["ccode"] = -1;
            }
            else
            {
                nRow["ccode"] = Code;
            }
            nRow["link_nm"] = string.Empty;
            nRow["link_url"] = string.Empty;
            m_dtTable_WebLink.Rows.Add(nRow);
        }
        #endregion

        #region private void dataGrid_Web_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)//그리드 변경 후
        private void dataGrid_Web_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Ignores column changes before the window is loaded and any change not caused by
            // Enter, so mouse and Tab navigation are left alone.
            if (!this.IsLoaded) return;
            if (!Keyboard.IsKeyDown(Key.Return) && !this.dataGrid_Web.IsEnterKeyPressed) return;
            // When Enter lands on a column that is not an edit stop, the view moves on to the next
            // cell.
            if (!IsTabStopColumn_Web(e.NewColumn.FieldName))
            {
                this.tableView_Web.MoveNextCell();
            }
        }

        private bool IsTabStopColumn_Web(string _fieldName)
        {
            // A column counts as a stop unless it is missing from the grid or its AllowEditing is
            // explicitly False; both Default and True count as editable.
            bool bRst = true;
            if (dataGrid_Web.Columns[_fieldName] == null)
            {
                return false;
            }
            if ((DefaultBoolean)dataGrid_Web.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
            {
                bRst = false;
            }
            return bRst;
        }
        #endregion

        #region private void tableView_Web_CellValueChanged(object sender, CellValueChangedEventArgs e)//셀 값 변경시
        private void tableView_Web_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object nValue = e.Value;
            DataRow nRow = ((DataRowView)e.Row).Row;

            // An emptied cell arrives as DBNull. It is replaced, in both nValue and the row, with
            // GVar.Db's non-null value for the column type, so later comparisons and saves never
            // see DBNull.
            if (nValue == DBNull.Value)
            {
                nValue = GVar.Db.GetDbNotNullValue(m_dtTable_WebLink.Columns[e.Column.FieldName].DataType);
                nRow[e.Column.FieldName] = nValue;
            }

            // A link name that is blank or only spaces is rejected and reset to empty text without
            // saving. An empty name also keeps the row's other columns locked by
            // tableView_Web_ShowingEditor.
            if (e.Column.FieldName == "link_nm" && nValue.ToString().Trim() == string.Empty)
            {
                MessageBox.Show("공백은 입력 할 수 없습니다.", Properties.Resources.Str01055);
                nRow[e.Column.FieldName] = string.Empty;
                return;
            }
            // Returns when the value did not really change. The reference test catches identical
            // objects, and Equals catches equal boxed values such as two strings with the same
            // text.
            if (e.OldValue == nValue || e.OldValue.Equals(nValue)) return;

            int iRowIndex = this.dataGrid_Web.GetListIndexByRowHandle(e.RowHandle);

            // An Added row is the blank entry row. Only a link name turns it into a real link, and
            // changes to other columns are left unsaved.
            if (nRow.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "link_nm")
                {
                    return;
                }
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    // In ADDNEW mode seq is assigned locally as the current maximum plus one. With
                    // rows of seq 0, 1 and 2 the new row gets 3, and the first link, next to only
                    // the blank row, gets 1. A non-zero seq is what makes DbSaveWebLink include
                    // the row and CellButtonClick allow its deletion.
                    nRow["seq"] = Convert.ToInt32(m_dtTable_WebLink.Compute("MAX(seq)", string.Empty)) + 1;
                }
                else
                {
                    // In EDIT mode the new link is inserted into the database at once. On failure
                    // the row's changes are rolled back and no new blank row is added.
                    if (!CustLinkSave(nRow, SaveMode.ADDNEW))
                    {
                        nRow.RejectChanges();
                        return;
                    }
                }
                // Committing the row ends its Added state, so later edits take the update path. A
                // fresh blank row is then appended for the next link.
                nRow.AcceptChanges();

                AddEmptyWebLinkRow();
            }
            else
            {
                if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
                {
                    // 변경한 내용이 있는데도 RowState가 Unchanged이면 수정했음을 알림
                    nRow.EndEdit();
                }

                // Existing rows are updated in the database only in EDIT mode; in ADDNEW mode the
                // change stays in the table for DbSaveWebLink. On failure the edit is rolled back
                // to the last accepted values.
                if (m_saveMode == SaveMode.EDIT)
                {
                    if (!CustLinkSave(nRow, SaveMode.EDIT))
                    {
                        nRow.RejectChanges();
                        return;
                    }
                }
            }
            // Accepts the change so that later RowState checks and value comparisons start from
            // these values.
            nRow.AcceptChanges();

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // Set only in ADDNEW mode, once any link edit has been accepted. This method never
                // clears it.
                m_bWebLink = true;	//ICON 구분
            }
        }
        #endregion

        #region private void tableView_Web_ShowingEditor(object sender, ShowingEditorEventArgs e)//셀 선택 시 강제편집 기능
        private void tableView_Web_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {

            // While a row has no link name, every other column refuses to open an editor, so a URL
            // cannot be typed into the blank entry row before its name.
            if (((DataRowView)e.Row)["link_nm"].ToString().Trim() == "" && e.Column.FieldName != "link_nm")
            {
                e.Cancel = true;
            }

        }
        #endregion

        #region private void tableView_Web_ShownEditor(object sender, EditorEventArgs e)//그리드 전체 선택 기능
        private void tableView_Web_ShownEditor(object sender, EditorEventArgs e)
        {
            // Selection is queued on the dispatcher so it runs after the editor has finished
            // opening. The first keystroke then replaces the cell's whole text.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                e.Editor.SelectAll();
            }));
        }
        #endregion

        #region private void DbSaveWebLink()
        /// <summary>
        /// Writes the links entered while adding a customer, once the customer row exists in
        /// m_dtTable. Each row with a non-zero seq is copied into a table shaped like
        /// customer_link, with the customer's code and the login user as creator and updater. All
        /// copies are then inserted in one Mutil_Insert call.
        /// </summary>
        private void DbSaveWebLink()
        {
            string sSql = string.Empty;
            DataTable dtInTable = null;

            if (m_dtTable_WebLink == null) return;

            // The ccode = -1 query gives dtInTable the customer_link columns, and
            // m_dbObject_WebLink.GetNewRow builds the new rows on it.
            sSql = "select * from customer_link where ccode = -1";
            dtInTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dtInTable == null) return;

            for (int i = 0; i < m_dtTable_WebLink.Rows.Count; i++)
            {
                DataRow nRow = m_dtTable_WebLink.Rows[i];
                // Skips the blank entry row.
                if ((int)nRow["seq"] == 0)
                {
                    continue;
                }

                DataRow nRowIn = m_dbObject_WebLink.GetNewRow(dtInTable);
                // ccode comes from the first row of m_dtTable, so the customer's code must already
                // be there. The -1 set by AddEmptyWebLinkRow is not carried over, and seq is not
                // copied from the grid row.
                nRowIn["ccode"] = m_dtTable.Rows[0]["code"].ToString();
                nRowIn["link_nm"] = nRow["link_nm"];
                nRowIn["link_url"] = nRow["link_url"];
                nRowIn["data_creator"] = GVar.LoginUser.UserCode;
                nRowIn["data_updater"] = GVar.LoginUser.UserCode;
                nRowIn.AcceptChanges();
            }

            // The insert runs only when at least one row reached dtInTable, and only in ADDNEW
            // mode; in EDIT mode links were already saved cell by cell. On failure a message is
            // shown and nothing else is undone.
            if (dtInTable.Rows.Count > 0)
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (!m_dbObject_WebLink.Mutil_Insert(dtInTable))
                    {
                        MessageBox.Show("서류링크 정보를 등록하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
                        return;
                    }
                }
            }
        }
        #endregion

        #region private bool CustLinkSave(DataRow _nRow, SaveMode _saveMode) // 서류링크 저장
        private bool CustLinkSave(DataRow _nRow, SaveMode _saveMode)
        {
            bool bRst = true;

            // Chooses insert or update by the mode passed in, not by m_saveMode. Any other mode
            // does nothing and reports success.
            switch (_saveMode)
            {
                case SaveMode.ADDNEW:
                    bRst = CustLinkDbInsert(_nRow);
                    break;
                case SaveMode.EDIT:
                    bRst = CustLinkDbUpdate(_nRow);
                    break;
            }

            return bRst;
        }
        #endregion

        #region private bool CustLinkDbInsert(DataRow _nRow)// 서류링크 INSERT
        private bool CustLinkDbInsert(DataRow _nRow)
        {
            // On insert both audit columns get the login user, set on the grid row itself before
            // InsertRow writes it.
            _nRow["data_creator"] = GVar.LoginUser.UserCode;
            _nRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject_WebLink.InsertRow(_nRow, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region private bool CustLinkDbUpdate(DataRow _nRow)// 서류링크 UPDATE
        private bool CustLinkDbUpdate(DataRow _nRow)
        {
            // Only the updater is stamped; the creator recorded at insert stays as loaded.
            _nRow["data_updater"] = GVar.LoginUser.UserCode;

            return m_dbObject_WebLink.UpdateRow(_nRow, true);
        }
        #endregion
        ////////////변경 코드 끝////////////

        ////////////변경 코드 시작////////////(2017-01-25 : 여신정보 저장 누락으로 추가)
        #region private void dataGrid_Web_L_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)//그리드 변경 후
        private void dataGrid_Web_L_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Applies the same Enter-only navigation as the link grid to the limit grid.
            if (!this.IsLoaded) return;
            if (!Keyboard.IsKeyDown(Key.Return) && !this.dataGrid_Web_L.IsEnterKeyPressed) return;
            if (!IsTabStopColumn_WebLimit(e.NewColumn.FieldName))
            {
                this.tableView_Web_L.MoveNextCell();
            }
        }

        private bool IsTabStopColumn_WebLimit(string _fieldName)
        {
            // Uses the same rule as IsTabStopColumn_Web, for dataGrid_Web_L columns: a missing or
            // explicitly non-editable column is not a stop.
            bool bRst = true;
            if (dataGrid_Web_L.Columns[_fieldName] == null)
            {
                return false;
            }
            if ((DefaultBoolean)dataGrid_Web_L.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
            {
                bRst = false;
            }
            return bRst;
        }
        #endregion

        #region private void tableView_Web_L_CellValueChanged(object sender, CellValueChangedEventArgs e)//셀 값 변경시
        private void tableView_Web_L_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object nValue = e.Value;
            DataRow nRow = ((DataRowView)e.Row).Row;

            // Follows the same flow as tableView_Web_CellValueChanged, with limitdate as the key
            // column, m_dtTable_WebLimit as the table and CustLimitSave for database writes.
            // DBNull is first replaced by the column type's non-null value.
            if (nValue == DBNull.Value)
            {
                nValue = GVar.Db.GetDbNotNullValue(m_dtTable_WebLimit.Columns[e.Column.FieldName].DataType);
                nRow[e.Column.FieldName] = nValue;
            }

            // A blank limitdate is rejected and reset to empty text without saving.
            if (e.Column.FieldName == "limitdate" && nValue.ToString().Trim() == string.Empty)
            {
                MessageBox.Show("공백은 입력 할 수 없습니다.", Properties.Resources.Str01055);
                nRow[e.Column.FieldName] = string.Empty;
                return;
            }
            if (e.OldValue == nValue || e.OldValue.Equals(nValue)) return;

            int iRowIndex = this.dataGrid_Web_L.GetListIndexByRowHandle(e.RowHandle);

            // Only an Added row whose limitdate changed becomes a saved entry. After it is
            // committed, AddEmptyWebLimitRow is called for the next one.
            if (nRow.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "limitdate")
                {
                    return;
                }
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    // Assigns seq as MAX(seq) plus one, as in the link grid; for example, it
                    // becomes 3 when rows with seq 0, 1 and 2 exist.
                    nRow["seq"] = Convert.ToInt32(m_dtTable_WebLimit.Compute("MAX(seq)", string.Empty)) + 1;
                }
                else
                {
                    if (!CustLimitSave(nRow, SaveMode.ADDNEW))
                    {
                        nRow.RejectChanges();
                        return;
                    }
                }
                nRow.AcceptChanges();

                AddEmptyWebLimitRow();
            }
            else
            {
                if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
                {
                    // 변경한 내용이 있는데도 RowState가 Unchanged이면 수정했음을 알림
                    nRow.EndEdit();
                }

                // In EDIT mode the entry is saved immediately and rolled back on failure; in
                // ADDNEW mode it stays local.
                if (m_saveMode == SaveMode.EDIT)
                {
                    if (!CustLimitSave(nRow, SaveMode.EDIT))
                    {
                        nRow.RejectChanges();
                        return;
                    }
                }
            }
            nRow.AcceptChanges();

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // Set only in ADDNEW mode, once a limit edit has been accepted.
                m_bWebLimit = true;	//ICON 구분
            }
        }
        #endregion

        #region private void tableView_Web_L_ShowingEditor(object sender, ShowingEditorEventArgs e)//셀 선택 시 강제편집 기능
        private void tableView_Web_L_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {

            // Other columns stay closed until the row has a limitdate.
            if (((DataRowView)e.Row)["limitdate"].ToString().Trim() == "" && e.Column.FieldName != "limitdate")
            {
                e.Cancel = true;
            }
        }
        #endregion

        #region private void tableView_Web_L_ShownEditor(object sender, EditorEventArgs e)//그리드 전체 선택 기능
        private void tableView_Web_L_ShownEditor(object sender, EditorEventArgs e)
        {
            // Queued so that the whole editor text is selected after the editor has opened.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                e.Editor.SelectAll();
            }));
        }
        #endregion
        ////////////변경 코드 끝////////////
        #endregion
    }
}
