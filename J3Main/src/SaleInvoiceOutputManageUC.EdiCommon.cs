// Members of SaleInvoiceOutputManageUC that its EDI print paths (SaleInvoiceOutputManageUC.ObroraEdi/.4) and its setup call and
// no file of the class defines: the error list of a batch, the EDI state colour, and the bookkeeping after one Hanjin
// waybill (the batch form of OrderInvoiceOutputManageUC's Edi_Hanjin_After). Written after the sibling invoice screens
// (goldenordinvoiceoutputmanageuc, ZalletraSaleInvoiceOutPutManageUC) that keep the same error table. The buttons
// 송장출력[EDI연동] and 송장인쇄 and the invoice-number cell button join this screen's Lotte (Obrora) and Hanjin paths as
// OrderInvoiceOutputManageUC.IlogenEdi:108-399 joins its own; the edit_shipping cell button opens SaleInvoiceShippingEditWindow.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;

namespace J3Main
{
    public partial class SaleInvoiceOutputManageUC
    {
        /// <summary>GetSqlSelect(_iStype)의 행 종류: 0 sale_d의 기본 행 (subseq 0), 1 sale_d_invoice의 추가 송장 행</summary>
        private enum SELECT_GUBUN { SALE_D = 0, SALE_INVOICE_D = 1 }

        /// <summary>
        /// 줄별 배송지(ship_base_type 0 거래처, 1..5 추가배송지) 수정 여부: 그 열은 AddonZalletra563Yn이 sale_d에 두는 열이고
        /// (SaleDetTable.AddSaleInvoice가 같은 조건으로 쓴다), 고치는 일은 이 화면의 수정 권한이 있는 사용자만 한다.
        /// </summary>
        private bool CanEditInvoiceShipping()
        {
            return GVar.ConfigDB.AddonZalletra563Yn
                && GVar.Auth.GetValue(this.GetType().Name, m_BizMode.ToString(), AuthorityType.EDIT, false);
        }

        /// <summary>배치 에러목록에 한 줄 추가: API 결과 행은 주문번호(orderNo, 곧 midx)로 적는다.</summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nrow = m_dtTable_Err.NewRow();
            nrow["midx"] = _nRow.Table.Columns.Contains("orderNo") ? _nRow["orderNo"].ToString() : _nRow["midx"].ToString();
            nrow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nrow);
        }

        /// <summary>송장출력[EDI연동]: 선택한 행, 사업장(송하인) 행, 택배사 키로 롯데/한진 EDI 전송 (Edi_Obrora_Print, Edi_Hanjin_Print).</summary>
        private void btnEdi_ilogen_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), AuthorityType.INPUT, false, true, true))
                return;
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 매출자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            DataTable dtOrderTable = GVar.Db.GetDataTable("SELECT a.comp_name, a.zipcode, a.addr_m, a.addr_d, a.telno1, a.telno2, a.hpno FROM offices AS a WHERE a.code = " + GVar.LoginUser.OfficeCode, true, false);
            if (dtOrderTable == null || dtOrderTable.Rows.Count == 0)
            {
                MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return;
            }

            DataTable copiedTable = m_dtTable.Clone();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
                copiedTable.ImportRow(drv.Row);

            bool bKey;
            string sCompany;
            m_dtTable_CjKey = null;
            if (SelectedDeliveryCompany == DeliveryCompany.OBRORA)
            {
                if (!OrderInvoiceOutputManageUC.CheckSnderInfoYn(dtOrderTable))
                    return;
                bKey = ModObroraDelivery.GetObroraDeliveryKeySetting(out m_dtTable_CjKey, true, -1);
                sCompany = "롯데택배사";
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.HANJIN)
            {
                if (!OrderInvoiceOutputManageUC.CheckSnderInfoYn(dtOrderTable))
                    return;
                bKey = ModHanjinDelivery.GetHanjinKeySetting(out m_dtTable_CjKey, true, -1);
                sCompany = "한진택배사";
            }
            else
                return;
            if (!bKey || m_dtTable_CjKey == null || m_dtTable_CjKey.Rows.Count == 0)
            {
                m_dtTable_CjKey = null;
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 매출자료에 한해 송장출력을 하시겠습니까?\n이미 송장번호가 있는경우에는 현재정보\n기준으로 " + sCompany + "로 전송됩니다.", "송장출력[EDI연동]", false) == MessageBoxResult.No)
                return;

            if (SelectedDeliveryCompany == DeliveryCompany.OBRORA)
                Edi_Obrora_Print(copiedTable, dtOrderTable);
            else
                Edi_Hanjin_Print(copiedTable, dtOrderTable);
        }

        /// <summary>송장인쇄: 선택한 행의 송장번호들을 롯데/한진 송장으로 인쇄 (ObroraInvoicePrint, HanjinInvoicePrint).</summary>
        private void btnPrint_ilogen_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("인쇄할 매출자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            m_sPrintinvoice = string.Empty;
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                string sInvoiceNo = drv.Row["invoiceno_det_moto"].ToString();
                if (sInvoiceNo != "" && m_sPrintinvoice.IndexOf("'" + sInvoiceNo.Replace("'", "''") + "'") < 0)
                    m_sPrintinvoice += (m_sPrintinvoice == "" ? "'" : ", '") + sInvoiceNo.Replace("'", "''") + "'";
            }
            if (m_sPrintinvoice == "")
            {
                MessageBox.Show("송장번호가 있는 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            if (SelectedDeliveryCompany == DeliveryCompany.OBRORA)
                ObroraInvoicePrint();
            else if (SelectedDeliveryCompany == DeliveryCompany.HANJIN)
                HanjinInvoicePrint();
        }

        /// <summary>송장번호 셀버튼: 그 송장의 배송추적 (그리드가 클릭을 마친 뒤에).</summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (SelectedDeliveryCompany == DeliveryCompany.OBRORA)
                Dispatcher.BeginInvoke(new Action(CellButtonClick_Obrora), null);
            else if (SelectedDeliveryCompany == DeliveryCompany.HANJIN)
                Dispatcher.BeginInvoke(new Action(CellButtonClick_Hanjin), null);
        }

        /// <summary>
        /// 배송지 변경 셀버튼 (col_edit_shipping, CanEditInvoiceShipping일 때 보인다): 그 줄(midx, seq, subseq, s_type, ccode,
        /// ship_base_type)의 배송지를 SaleInvoiceShippingEditWindow로 고른다; 창이 sale_d(_invoice)와 그 줄에 적는다.
        /// </summary>
        private void ButtonEditSettings_EditShipping_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.View.FocusedRowHandle < 0)
                return;
            DataRow row = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;
            new SaleInvoiceShippingEditWindow(row) { Owner = Owner }.ShowDialog();
        }

        private void ShowErrDataTable(string _sMsg)
        {
            new SLinkerErrDialog(3) { m_dtTable = m_dtTable_Err, m_TotalMsg = _sMsg, Owner = this.Owner }.ShowDialog();
        }

        /// <summary>송장출력여부 콤보(0 전체, 1 생성, 2 생성완료)에 따라 배경색을 바꾼다.</summary>
        private void SetEdiState()
        {
            if (cmbEdiType.SelectedIndex == 0)
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH, true);
            else if (cmbEdiType.SelectedIndex == 1)
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
            else if (cmbEdiType.SelectedIndex == 2)
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
        }

        /// <summary>
        /// 한진 송장 하나가 접수된 뒤: hanjin_invoice 행을 (없으면 배치 INSERT 목록에, 있으면 바로) 기록하고,
        /// detail_sno_temp("seq:subseq;...")의 각 행에 송장번호/운임구분/박스구분을 적도록 대기목록에 넣고,
        /// 송장번호를 알림 대상에 더한다. 운임/박스 구분이 비면 CD/S (OrderInvoiceOutputManageUC와 같음).
        /// </summary>
        private void Edi_Hanjin_After(DataRow _nRow, HashSet<string> _existingSet, List<string> _pendingInserts,
                                      List<HanjinPendingItem_hj> _pendingUpdates, HashSet<string> _checkedWblSet)
        {
            string payTypCd = _nRow["invoiceno_payTypCd"].ToString() != "" ? _nRow["invoiceno_payTypCd"].ToString() : "CD";
            string boxTypCd = _nRow["invoiceno_boxTypCd"].ToString() != "" ? _nRow["invoiceno_boxTypCd"].ToString() : "S";
            string wblNo = _nRow["wblNo"].ToString();
            string midx = _nRow["orderNo"].ToString();

            DataRow newRow = m_dtTable_Cj_Base.NewRow();
            foreach (DataColumn col in m_dtTable_Cj_Base.Columns)
            {
                if (_nRow.Table.Columns.Contains(col.ColumnName) && _nRow[col.ColumnName] != System.DBNull.Value)
                    newRow[col.ColumnName] = _nRow[col.ColumnName];
            }
            newRow["ordNo"] = midx;
            newRow["payTypCd"] = payTypCd;
            newRow["boxTypCd"] = boxTypCd;

            HanjinInvoiceTable hanjinInvoiceTable = new HanjinInvoiceTable(GVar.Db);
            if (!_existingSet.Contains(wblNo))
            {
                _pendingInserts.Add(hanjinInvoiceTable.BuildInsertValuesTuple(newRow));
                _existingSet.Add(wblNo);
            }
            else
            {
                hanjinInvoiceTable.UpdateRow(newRow);
            }

            foreach (string sno in _nRow["detail_sno_temp"].ToString().Split(';'))
            {
                if (sno == string.Empty) continue;
                string[] key = sno.Split(':');
                _pendingUpdates.Add(new HanjinPendingItem_hj
                {
                    Midx = midx,
                    Seq = key[0],
                    Subseq = key.Length > 1 ? key[1] : "0",
                    WblNo = wblNo,
                    PayTypCd = payTypCd,
                    BoxTypCd = boxTypCd,
                });
            }
            _checkedWblSet.Add(wblNo);
        }
    }
}
