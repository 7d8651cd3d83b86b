/*
 * Builds and prints an order slip, saves master-field edits, turns selected detail lines into an
 * auto-order, makes a barcode image and refreshes shown stock. For printing, header text is taken
 * from either the customer fields or the consignee fields. The grid is then printed once per
 * listed printer, and the master is marked printed. The auto-order resolves each selected line
 * through `bomlist` down to its leaf products and sums them per product. It hands
 * `BomAutoOrderSaveWindow` that table plus a map from each leaf product back to its source `midx`
 * and `seq`. Most paths read the shared `m_dtRowMst`, `m_dtTableDet` and `MasterIndex`.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using J3Main;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// SaleOrderSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        #region 발주등록/수주등록 공통
        /// <summary>
        /// `_sSetPrint` is a comma-separated list of printer names, and each name gets one print of
        /// `dataGrid1` with the same header content. Afterwards the master row is flagged as
        /// printed when the grid reports it.
        /// </summary>
        private void WebLinkRegPrint_Main(string _sSetPrint, bool _bRigthPrintYn)
        {
            // The header is built by appending to `LeftText` step by step, so the order of the
            // blocks below is the order they appear on the slip.
            MjDataGridPrintContent content = new MjDataGridPrintContent();

            content.Header.Title = J3Main.Properties.Resources.Str04275;
            content.Header.LeftHTML = true;

            content.AutoFitToPagesWidth = 0;
            // #1156 세로 방향, 좌측 정렬.
            content.LeftHeaderOnly = true;

            // 페이지 Footer 미포함
            content.PageFooterView = false;

            content.Margin.Left = 5;
            content.Margin.Right = 5;

            content.IsUseHeaderTop(13);

            content.Header.FontSize = 9; // 고객등급(매우중요,중요,일반),지점명 폰트 사이즈.

            content.Header.LeftTextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;

            // 고객명은 상단 출력물로 이동
            if ((fbCustomer2.Text == string.Empty) && (txtConsigneeAddrM.Text == string.Empty) && (txtConsigneeAddrD.Text == string.Empty))
            {
                // This branch runs when `fbCustomer2` and both consignee address boxes are empty.
                // It fills the slip from the order's own phone, mobile and `m_sAddrD`. The
                // customer name goes to `Header_Top`, apart from the main header lines.
                content.Header_Top.LeftText += "\n" + J3Main.Properties.Resources.Str04274 + fbCustomer.Text;
                content.Header.LeftText += "\n" + J3Main.Properties.Resources.Str04272 + string.Format("{0:yyyy-MM-dd HH:mm}", m_dtRowMst["data_created"]) + "\n";
                content.Header.LeftText += J3Main.Properties.Resources.Str04273 + txtTelNo1.Text + "\n";
                content.Header.LeftText += J3Main.Properties.Resources.Str04277 + txtHpNo.Text + "\n";
                content.Header.LeftText += J3Main.Properties.Resources.Str04278 + m_sAddrD + "\n";
                if (GVar.ConfigDB.AddonWeblink == true)
                {
                    content.Header.LeftText += "---------------------------------------\n";
                }
                // A blank or whitespace-only transport message prints only its label. Otherwise
                // the message follows on a new line indented by one space.
                if (txtTransportMsg.Text.ToString().Trim().Equals(string.Empty))
                {
                    content.Header.LeftText += J3Main.Properties.Resources.Str04279 + "\n";
                }
                else
                {
                    content.Header.LeftText += J3Main.Properties.Resources.Str04279 + "\n " + txtTransportMsg.Text;
                }
            }
            else
            {
                // This branch runs when any consignee field has text. Phone and mobile come from
                // the consignee boxes, and the address joins the main and detail parts with one
                // space.
                content.Header_Top.LeftText += "\n" + J3Main.Properties.Resources.Str04274 + fbCustomer.Text;
                content.Header.LeftText += "\n" + J3Main.Properties.Resources.Str04272 + string.Format("{0:yyyy-MM-dd HH:mm}", m_dtRowMst["data_created"]) + "\n";
                content.Header.LeftText += J3Main.Properties.Resources.Str04273 + txtConsigneeTelno.Text + "\n";
                content.Header.LeftText += J3Main.Properties.Resources.Str04277 + txtConsigneeHpno.Text + "\n";
                content.Header.LeftText += J3Main.Properties.Resources.Str04278 + txtConsigneeAddrM.Text + " " + txtConsigneeAddrD.Text + "\n"; ;
                // Remarks are printed only in the consignee branch, and only when AddonAllalor is
                // off.
                if (GVar.ConfigDB.AddonAllalor == false)
                {
                    // With `AddonWeblink` on, this branch can print two separator lines: one
                    // before the remarks and one before the transport message.
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        content.Header.LeftText += "---------------------------------------\n";
                    }
                    if (txtRemarks.Text.ToString().Trim().Equals(string.Empty))
                    {
                        content.Header.LeftText += J3Main.Properties.Resources.Str04276 + "\n";
                    }
                    else
                    {
                        content.Header.LeftText += J3Main.Properties.Resources.Str04276 + "\n " + txtRemarks.Text + "\n";
                    }
                }

                // This separator is printed whether or not the remarks block above ran.
                if (GVar.ConfigDB.AddonWeblink == true)
                {
                    content.Header.LeftText += "---------------------------------------\n";
                }
                if (txtTransportMsg.Text.ToString().Trim().Equals(string.Empty))
                {
                    content.Header.LeftText += J3Main.Properties.Resources.Str04279 + "\n";
                }
                else
                {
                    content.Header.LeftText += J3Main.Properties.Resources.Str04279 + "\n " + txtTransportMsg.Text + "\n";
                }
            }

            #region 발주인쇄에 비고내용 추가 
            // The memo block only appears in `SALE` mode with `AddonWeblink` on, and it is
            // appended after either customer branch.
            if (GVar.ConfigDB.AddonWeblink == true && m_bizMode == BizMode.SALE)
            {
                content.Header.LeftText += "---------------------------------------\n";
                if (string.IsNullOrEmpty(ucSaleCustomerInfoPanel.txtMemo.Text))
                {
                    content.Header.LeftText += J3Main.Properties.Resources.Str10061 + "\n";
                }
                else
                {
                    List<string> stringArray = new List<string>();
                    // The memo is split only on CRLF, so lines separated by a bare LF stay joined
                    // in one item.
                    stringArray = Regex.Split(ucSaleCustomerInfoPanel.txtMemo.Text, "\r\n").ToList<string>();

                    string makeString = "";
                    int count = 0;
                    foreach (var item in stringArray)
                    {
                        // `count` also advances on empty lines, so only the first five split lines
                        // are looked at and empty ones among them are dropped. For example, lines
                        // A, empty, B, C, D, E print A, B, C and D, and E is cut off.
                        if (count >= 5)
                        {
                            break;
                        }
                        if (!string.IsNullOrEmpty(item))
                        {
                            // Kept lines end with `Environment.NewLine`, while the rest of the
                            // header uses "\n".
                            makeString += item + Environment.NewLine;
                        }
                        count++;
                    }

                    content.Header.LeftText += J3Main.Properties.Resources.Str10061 + "\n " + makeString;
                }
            }
            #endregion

            content.IsLandscape = false;

            // The page size is read from the default queue's default ticket before any printer is
            // switched. So every printer in the list gets the current default printer's media
            // size.
            PrintTicket printTicket = new LocalPrintServer().DefaultPrintQueue.DefaultPrintTicket;
            content.PageX = (int)printTicket.PageMediaSize.Width.Value;
            content.PageY = (int)printTicket.PageMediaSize.Height.Value;

            string sDefaultPrinter = string.Empty;

            // The current default printer's full name is saved so it can be restored once all
            // listed printers have printed.
            sDefaultPrinter = new LocalPrintServer().DefaultPrintQueue.FullName;
            // Each listed name is made the system default printer before `PrintDialog` runs, so
            // every copy goes to that printer. The names are used exactly as the split leaves
            // them.
            foreach (var item in _sSetPrint.Split(','))
            {
                // 프린터 설정
                SetDefaultPrinter(item);
                dataGrid1.PrintDialog(content, false, null, true);
            }
            // This restores the default printer that was saved before the loop.
            SetDefaultPrinter(sDefaultPrinter);
            
            {
                string sQuery = string.Empty;

                // 이미 인쇄했는지 표시
                if (dataGrid1.PrintYN)
                {
                    // `print_yn` is written only when the grid's `PrintYN` is true. If no row is
                    // affected, an error is shown and the printed label is left as it was.
                    sQuery = "UPDATE " + MST_TABLE_NAME + " SET print_yn = True WHERE midx = " + MasterIndex.ToString();
                    if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                    {
                        MsgBox.ShowError(J3Main.Properties.Resources.Str04280);
                        return;
                    }
                    // The label switches to the printed text in blue only after the database
                    // update succeeded.
                    lblPrintYn.Content = J3Main.Properties.Resources.Str04188;
                    lblPrintYn.Foreground = System.Windows.Media.Brushes.Blue;
                }
            }
        }
        #endregion

        #region 마스터 텍스트 박스, 콤보박스, 숫자 텍스트 박스 등 이벤트 함수

        #region 마스터 텍스트박스
        /// <summary>
        /// Each lost-focus handler passes its text box and the matching master column name to
        /// `UpdateMasterCommonTextBox`. The column string must match a column of the master table.
        /// </summary>
        private void txtBelnenor_Memo_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtBelnenor_Memo, "belnenor_memo");
        }
        private void txtAsk_packing_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtAsk_packing, "ask_packing");
        }
        private void txtAsk_memo_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtAsk_memo, "ask_memo");
        }
        #endregion

        #region 마스터 숫자 텍스트박스 
        /// <summary>
        /// The numeric boxes follow the same pattern through `UpdateMasterCommonNumericBox`, one
        /// master column per box.
        /// </summary>
        private void txtAsk_price_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonNumericBox(txtAsk_price, "ask_price");
        }

        private void txtAsk_ship_charge_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonNumericBox(txtAsk_ship_charge, "ask_ship_charge");
        }

        private void txtAsk_special_charge_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonNumericBox(txtAsk_special_charge, "ask_special_charge");
        }

        private void txtAsk_etc_charge_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonNumericBox(txtAsk_etc_charge, "ask_etc_charge");
        }
        #endregion

        #region 마스터 콤보 박스
        /// <summary>
        /// A change with no removed items is ignored, which skips a combo's first selection. After
        /// that, a save happens only with `AddonAskjay`, in `SALE` mode, on a saved master, and
        /// outside a master refresh. The selected index itself is the stored value, so item order
        /// must match the stored codes.
        /// </summary>
        private void cmbAck_del_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (GVar.ConfigDB.AddonAskjay)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    if (MasterIndex != -1)
                    {
                        if (m_isRefreshMaster == false)
                        {
                            // `UpdateMaster` is called only when `ChangedAssign` reports that the
                            // column took a new value.
                            if (TableBase.ChangedAssign(m_dtRowMst, "ask_delivery_type", cmbAck_del_type.SelectedIndex))
                            {
                                UpdateMaster("ask_delivery_type");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same guards as the delivery-type combo. The index is stored in `ask_shipping_type`.
        /// </summary>
        private void cmbAck_ship_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (GVar.ConfigDB.AddonAskjay)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    if (MasterIndex != -1)
                    {
                        if (m_isRefreshMaster == false)
                        {
                            if (TableBase.ChangedAssign(m_dtRowMst, "ask_shipping_type", cmbAck_ship_type.SelectedIndex))
                            {
                                UpdateMaster("ask_shipping_type");
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #endregion


        #region 발주 등록에 버튼 이벤트 핸들러
        private void btnCustInfo_Click(object sender, RoutedEventArgs e)
        {
            // An empty customer code stops here with a message, before any window opens.
            if (fbCustomer.Code == "")
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05026);
                return;
            }

            // This opens the customer window for the code in `fbCustomer`.
            ShowCustomerInfoWindow(fbCustomer.GetCodeToInt());
        }

        /// <summary>
        /// 신규등록 모드로 창을 연다.
        /// </summary>
        private void ShowCustomerInfoWindow(int _ccode)
        {
            // A code of 0 shows an information message instead of opening the window.
            if (_ccode == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04056);
                return;
            }
            // The customer window opens modally in edit mode for the given code, owned by this
            // form's owner and told the current business mode.
            CustomersSaveWindow Frm = new CustomersSaveWindow(SaveMode.EDIT, false);
            Frm.Code = _ccode.ToString();
            Frm.Owner = this.Owner;
            Frm.BizType = m_bizMode;        // 170158 2017-05-12
            Frm.ShowDialog();
        }
        #endregion

        #region 자동발주 후 구매처로 발주 버튼

        /// <summary>
        /// The detail data is reloaded only when the export returned true, which happens only when
        /// the save dialog was confirmed.
        /// </summary>
        private void btnExportToBuyAutoOrder_Click(object sender, RoutedEventArgs e)
        {
            if (ExportToBuyAutoOrder())
            {
                RefreshDataTable(MasterIndex, false);
            }
        }

        /// <summary>
        /// 선택한 상품을 구매처와 구매원가가 최신인 것으로 합산하여 자동발주로 발주에 넘긴다.
        /// </summary>
        private bool ExportToBuyAutoOrder()
        {
            // 합계 행을 제외한다.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);
            // 발주 마스터가 없거나 품목이 없으면 종료
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                // After empty rows are removed, a count of 1 or less means only the total row is
                // left. This path, like a missing master, shows a message and exports nothing.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04090);
                return false;
            }

            // `isAllSelect` records that this method made the selection itself, so cancelling can
            // undo it without clearing a selection the user made.
            bool isAllSelect = false;
            // 전체 선택이면서 선택 항목이 없을 경우 전체를 선택한다.
            int totalRowHandles = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1); // 합계를 찾기 위한 변수.
            // The total row's handle is taken from the last list index, so the total is expected
            // to be the last row. With nothing selected, or only the total selected, every row is
            // selected.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                dataGrid1.SelectAll();
                isAllSelect = true;
            }
            // 전체 선택이면서 선택 항목을 '합계'만 선택했을 경우 전체를 선택한다.
            else if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == totalRowHandles)
            {
                dataGrid1.SelectAll();
                isAllSelect = true;
            }

            // 합계는 선택 목록에서 제외시킨다.
            dataGrid1.UnselectItem(totalRowHandles);

            // The confirmation shows the selected count after the total row has been unselected.
            // Answering No clears the selection only if this method created it.
            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04089, dataGrid1.SelectedItems.Count), J3Main.Properties.Resources.Str00301) == System.Windows.MessageBoxResult.No)
            {
                if (isAllSelect)
                {
                    dataGrid1.UnselectAll();
                }
                return false;
            }

            // The selected grid items are `DataRowView`s, and their underlying rows are read for
            // `remainder_qty`, `pcode`, `midx` and `seq`. `remainder_qty` is cast directly, so it
            // must hold a double.
            DataRow[] drMsts = dataGrid1.SelectedItems.Cast<DataRowView>().Select(dr => dr.Row).ToArray();

            // 자동발주 테이블 생성
            CreateBomAutoOrderTable();

            // 원천 발주정보[{PCODE}_{ORDNO}_{SEQ}]
            var dtRes = new DataTable();
            // `dtRes` receives one row per distinct leaf product, `midx` and `seq`, added during
            // the BOM walk. Leaf rows with quantity `remainder_qty` times the product of BOM
            // quantities go into `m_dtTable_BomAutoOrder`.
            dtRes.Columns.Add("pcode", typeof(int));
            dtRes.Columns.Add("midx", typeof(int));
            dtRes.Columns.Add("seq", typeof(int));

            // 하위 품목 리스트 구성
            for (int i = 0; i < drMsts.Length; i++)
            {
                // 발주수량
                double ordQty = (double)drMsts[i]["remainder_qty"];

                // 원발주상품
                GetLowestSubItemsDataTable(drMsts[i]["pcode"].ToString(),
                    ordQty,
                    m_dtTable_BomAutoOrder, GMod.ConvertToInt(drMsts[i]["midx"].ToString()), GMod.ConvertToInt(drMsts[i]["seq"].ToString()),
                    dtRes);
            }

            // If no selected line resolved to an existing product row, the method returns false
            // without a message.
            if ((m_dtTable_BomAutoOrder == null) || (m_dtTable_BomAutoOrder.Rows.Count == 0))
            {
                return false;
            }

            // 합산할 테이블
            var dtFinalPcode = m_dtTable_BomAutoOrder.Clone();

            // #164984 pcode로 그룹화(GROUP BY)
            // 동일한 품목의 발주량을 합산한다.
            var Grouped_ByPCode = m_dtTable_BomAutoOrder.AsEnumerable().GroupBy(r => r["pcode"])
                .Select(g => new
                {
                    PCode = Convert.ToInt32(g.Key), // 상품코드
                    Code1 = g.First()["code1"].ToString(), // 상품코드1
                    Code2 = g.First()["code2"].ToString(), // 상품코드2
                    PName = g.First()["pname"].ToString(), // 상품명
                    PNorm = g.First()["pnorm"].ToString(), // 규격
                    TotalOrdQty = g.Sum(r => Convert.ToDouble(r["ordqty"])), // 발주량
                    Jqty = Convert.ToDouble(g.First()["jqty"].ToString()),   // 재고량
                    Ccode = GMod.ConvertToInt(g.First()["ccode"].ToString()),              // 구매처코드
                    CustBuyCode = g.First()["cust_buy_code"].ToString(), // 구매처코드2
                    CustBuyName = g.First()["cust_buy_name"].ToString(), // 구매처명
                    TaxYn = g.First()["tax_yn"].ToString(),              // 과세 유무    // 170095 2017-04-17 과세 정보 SELECT구문에 추가.
                    ProdTypeName = g.First()["prod_type_name"].ToString(),
                    UserDefine1 = g.First()["user_define1"].ToString()   // 169958 2017-04-12
                }).OrderBy(x => x.CustBuyName)
                .ThenBy(x => x.PName);

            // The customer's `code1` is looked up to prefix the name shown in the dialog. For
            // example, code1 "C01" gives "[C01]" followed by the customer name.
            string strQuery = " SELECT code1 FROM customers WHERE code = " + fbCustomer.GetCodeToInt().ToString();
            string strCustCode1 = GVar.Db.ExecuteScalar(strQuery);

            // 그리드 출력용 result 테이블
            foreach (var item in Grouped_ByPCode)
            {
                // Rows were grouped by `pcode`: `ordqty` is summed and the other fields come from
                // the first row, since every row of a product comes from the same product query.
                // Results are sorted by buyer name, then product name. For example, a leaf reached
                // with 3 and 2 becomes one row with 5.
                DataRow row = dtFinalPcode.NewRow();
                row["pcode"] = item.PCode;
                row["code1"] = item.Code1;
                row["code2"] = item.Code2;
                row["pname"] = item.PName;
                row["pnorm"] = item.PNorm;
                row["ordqty"] = item.TotalOrdQty;
                row["jqty"] = item.Jqty;
                row["ccode"] = item.Ccode;                  // 170095 2017-04-17
                row["cust_buy_code"] = item.CustBuyCode;
                row["cust_buy_name"] = item.CustBuyName;
                row["tax_yn"] = item.TaxYn;
                row["prod_type_name"] = item.ProdTypeName;
                row["user_define1"] = item.UserDefine1;     // 169958 2017-04-12
                dtFinalPcode.Rows.Add(row);
            }

            // The dialog gets the master's `ccode` and `ocode` by direct int casts, the summed
            // product table, and the mapping table that ties products back to order lines.
            BomAutoOrderSaveWindow saveWindow = new BomAutoOrderSaveWindow()
            {
                //167995 2017-02-09
                CCode = (int)m_dtRowMst["ccode"],
                Cname = "[" + strCustCode1 + "]" + fbCustomer.Text,   // 170114 2017-04-18 거래처코드 같이 출력    //167995 2017-02-09

                OfficeCode = (int)m_dtRowMst["ocode"],  //167995 2017-03-23
                m_dtTable = dtFinalPcode,	// 상품
                m_ordTable = dtRes,         // SEQ 발주건
                Owner = this.Owner
            };

            // Only a confirmed dialog counts as success and lets the caller refresh.
            if (saveWindow.ShowDialog() == true)
            {
                MsgBox.ShowInformation(@"발주가 등록되었습니다.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// BOM WINDOW AutoOrder 테이블 생성
        /// </summary>
        private void CreateBomAutoOrderTable()
        {
            // No product has code -1, so the query returns an empty table that only carries the
            // column layout. The literal columns give the names that leaf rows fill and that
            // `Clone` copies later.
            m_dtTable_BomAutoOrder = null; //메모리 초기화
            m_dtTable_BomAutoOrder = new DataTable();
            string sQuery = " SELECT code AS pcode, code1, code2, name AS pname, norm AS pnorm, 0 AS ordqty, 0 AS jqty, 0 as ccode, null AS cust_buy_code, '' AS cust_buy_name, 1 as tax_yn, '' as prod_type_name";    //167995 2017-02-09 구매코드, 확정자유형 추가 // 170095 2017-04-17 구매처코드 추가. //169958 2017-04-12 ucode 삭제
            sQuery += " , '' AS user_define1 "; // 169958	2017-04-13

            sQuery += " FROM product_m ";
            sQuery += " WHERE code = -1";   // 170117 2017-04-19 조건을 이전과 같이 -1로.
            m_dtTable_BomAutoOrder = GVar.Db.GetDataTable(sQuery);
        }

        /// <summary>
        /// 본 상품에 대한 bom하위품목들을 구한다.
        /// </summary>
        /// <param name="_pcode">본상품코드</param>
        /// <param name="_qty">본상품수량</param>
        /// <param name="dtResult">결과</param>
        private DataTable GetLowestSubItemsDataTable(string _pcode, double _qty, DataTable dtResult, int _midx, int _seq, DataTable dtMapTable)
        {
            // If the product has `bomlist` children, it is not ordered itself. Each child is
            // recursed into with the quantity multiplied. For example, 2 units with a child
            // needing 3 each, whose child needs 4 each, gives a leaf `ordqty` of 24.
            string sQuery = "SELECT pscode, qty FROM bomlist WHERE pcode = " + _pcode;
            DataTable dtResult2 = GVar.Db.GetDataTable(sQuery);
            // 더이상 BOM이 없다면(최하위 상품) 정지.
            if ((dtResult2 == null) || dtResult2.Rows.Count == 0)
            {
                // The leaf query joins current stock in storehouse `scode` 1, the main buyer for
                // the logged-in office, the customer and the product type. If no product row is
                // found, nothing is added.
                sQuery = "SELECT p.code1, p.code2, p.name, p.norm, c.code AS ccode, c.code1 AS cust_buy_code, c.comp_name AS cust_buy_name, p.tax_yn, SUM(sc.qty) AS jqty, pt.name AS prod_type_name";  // 170095 2017-04-17 구매처코드, 과세 유무 추가 // 169958 2017-04-12 ucode 삭제
                sQuery += " , p.user_define1 "; // 169958	2017-04-13
                sQuery += " FROM product_m AS p";
                sQuery += " LEFT JOIN stock_current AS sc ON p.code = sc.pcode AND sc.scode = 1";
                sQuery += " LEFT JOIN product_buy AS b ON p.code = b.pcode AND main_yn = 1 AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                sQuery += " LEFT JOIN customers AS c ON b.ccode = c.code";  // 170095 2017-04-17 거래처 정보 추가.
                sQuery += " LEFT JOIN product_type as pt on p.prod_type = pt.code ";    //167995 2017-02-09 상품유형1 JOIN 추가.
                sQuery += " WHERE p.code = " + _pcode;
                DataRow drRes2 = GVar.Db.GetDataRow(sQuery);

                //재고보관소(scode=1)에 품목이 존재한다면 그 재고수를 체크한다. (스키마 변형시 변경필요)
                if (drRes2 != null)
                {
                    // A leaf row is added every time the leaf is reached. The same product reached
                    // by several paths or order lines appears several times and is summed later by
                    // grouping.
                    DataRow drNewPcode = dtResult.NewRow();
                    drNewPcode["pcode"] = _pcode;
                    drNewPcode["code1"] = drRes2["code1"].ToString();
                    drNewPcode["code2"] = drRes2["code2"].ToString();
                    drNewPcode["pname"] = drRes2["name"].ToString();
                    drNewPcode["pnorm"] = drRes2["norm"].ToString();
                    drNewPcode["ordqty"] = _qty;
                    drNewPcode["jqty"] = GMod.ConvertToDouble(drRes2["jqty"].ToString());
                    drNewPcode["ccode"] = GMod.ConvertToInt(drRes2["ccode"].ToString());                    // 170095 2017-04-17
                    drNewPcode["cust_buy_code"] = drRes2["cust_buy_code"].ToString();
                    drNewPcode["cust_buy_name"] = drRes2["cust_buy_name"].ToString();
                    drNewPcode["tax_yn"] = drRes2["tax_yn"].ToString();                                     // 170095 2017-04-17
                    drNewPcode["prod_type_name"] = drRes2["prod_type_name"].ToString();
                    drNewPcode["user_define1"] = drRes2["user_define1"].ToString();                         // 169958 2017-04-12

                    dtResult.Rows.Add(drNewPcode);

                    // `pcodeKey` is the product code as an int, used to compare against the `int`
                    // columns of the mapping table.
                    int pcodeKey = System.Convert.ToInt32(_pcode);

                    //#165075 발주와 매핑할 테이블에 현재 발주 정보를 추가한다.
                    //매핑테이블에 현재 값이 없으면 추가한다.
                    if (dtMapTable.AsEnumerable().Any(r => (int)r["pcode"] == pcodeKey && (int)r["midx"] == _midx && (int)r["seq"] == _seq) == false)
                    {
                        // The mapping row is added only when the same `pcode`, `midx` and `seq` is
                        // not already present. A leaf reached twice from one order line gives two
                        // result rows but one mapping row.
                        DataRow drMapping = dtMapTable.NewRow();
                        drMapping["pcode"] = pcodeKey;
                        drMapping["midx"] = _midx;
                        drMapping["seq"] = _seq;
                        dtMapTable.Rows.Add(drMapping);
                    }
                }
                // The result is gathered in the tables passed in; the caller relies on those
                // tables, not on the return value.
                return dtResult;
            }
            // The child quantity is read per parent unit and multiplied into `_qty` before
            // recursing, so quantities compound at each BOM level.
            foreach (DataRow dr in dtResult2.Rows)
            {
                // 하위 상품 코드
                string pcode2 = dr["pscode"].ToString();
                // 상품별 소요량수량
                double qty = GMod.ConvertToDouble(dr["qty"].ToString());
                // 재귀호출
                GetLowestSubItemsDataTable(pcode2, _qty * qty, dtResult, _midx, _seq, dtMapTable);
            }
            return dtResult;
        }
        #endregion

        #region 모토일 창 : 바코드 이미지 생성
        private void CreateBrcodeAllalor(out string _imagePath)
        {
            // The text of `txtMidx` is both the barcode content and the file name stem.
            string barcodeMasterIndex = txtMidx.Text.ToString();  // 바코드 공백 에러 해결
            // Single quotes are doubled only for the SQL literal; the file name uses the text as
            // typed.
            string sqlMasterIndex = barcodeMasterIndex.Replace("'", "''");

            // The image directory sits under the application base directory.
            // `DirectoryInfo.Create` does nothing if the directory already exists.
            _imagePath = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(_imagePath);
                dirInfo.Create();

                int _printQty = 4;   // #30307. 입력받지 않고 4로 고정.

                // The report is fed a one-row table with `num` 1 and the index text in both
                // `name_1` and `pce_bcode_1`, together with the fixed print quantity.
                BarCodePrint_Receipt report = new BarCodePrint_Receipt(GVar.Db.GetDataTable("SELECT 1 as num, '" + sqlMasterIndex + "' as name_1, '" + sqlMasterIndex + "' as pce_bcode_1 FROM dual"), _printQty);

                // The final path is the directory, the index text and "_ORD.png". For example,
                // index text "123" gives `BarcodeImages\123_ORD.png`.
                _imagePath = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
                _imagePath = _imagePath + barcodeMasterIndex + "_ORD.png";

                // Any existing image for the same index is deleted first so the export writes a
                // new file.
                if (File.Exists(_imagePath))
                {
                    File.Delete(_imagePath);
                }

                report.ExportToImage(_imagePath);
            }
            catch (Exception)
            {
                // Any failure, whether in the directory, the query, the report or the export,
                // returns an empty path instead of throwing, so callers must check the path before
                // using it.
                _imagePath = "";
            }
        }
        #endregion

        #region 외국용 창: 조회 후 재고 갱신 : 기타 창고의 재고 갱신

        /// <summary>
        /// 창고 값에 따라 재고를 갱신
        /// </summary>
        private void RefreshSheetStock_forforeigner()   // 170600 2017-08-28 #에러납품확인 WMS 등 특정 세션에서 재고 조회 안되는 현상 수정.
        {
            // 재고 쿼리 생성
            StringBuilder sbQuery = new StringBuilder();

            // With stock sharing on, office 0 is used to find a storehouse; otherwise the master
            // row's `ocode` is used.
            int iOfficeCode = GVar.ConfigDB.OptUseStockShare ? 0 : (int)m_dtRowMst["ocode"];
            int iStoreHouse;

            // 재고보기창고 = 0자동 -> 창고설정에 있는 재고보기 : #307191 자동인데 지점에 설정된 재고보기가 없으면 더이상 진행 안됨. 그래서 자동이면 본사(0)을 기본 지점으로 함.
            if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
            {
                // A form setting of "0", which is also the default, uses the logged-in user's
                // storehouse. Any other value takes the first cached storehouse of the chosen
                // office.
                iStoreHouse = GVar.LoginUser.StoreHouseCode;
            }
            else
            {
                iStoreHouse = StoreHousesTable.GetFirstDataInCache(GVar.Db, iOfficeCode);
            }

            // 재고 보기 창고가 서로 다른 지점과 공유시
            if (GVar.ConfigDB.OptUseStockShare)
            {
                // 본사님 요청으로 창고 조건은 한시만 실행 - 170514 2017-07-03 재고ERP 지점별재고 조회 조건 수정.
                sbQuery.Append("select d.seq, SUM(s.qty) AS qty");
                // In shared mode, stock is filtered by storehouse only, not by office, and summed
                // per detail `seq`.
                sbQuery.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sbQuery.AppendFormat(" left join stock_current s on s.pcode=d.pcode and s.scode = " + iStoreHouse.ToString());   // 170600 2017-08-28 #에러납품확인 WMS 등 특정 세션에서 재고 조회 안되는 현상 수정. 지점 조건 제거
                sbQuery.AppendFormat(" where d.midx={0}", MasterIndex);
                sbQuery.Append(" group by d.seq");
            }
            else if (GVar.ConfigDB.AddonWms)
            {
                // In WMS mode, stock is filtered by the master office and the storehouse, then
                // summed per `seq`.
                sbQuery.Append("select d.seq, SUM(s.qty) AS qty");
                sbQuery.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sbQuery.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + iStoreHouse.ToString() + ")", (int)m_dtRowMst["ocode"]);
                sbQuery.AppendFormat(" where d.midx={0}", MasterIndex);
                sbQuery.Append(" group by d.seq");
            }
            else
            {
                // Otherwise the query filters the same way but does not group. A `seq` with
                // several matching stock rows is written once per row, and the last one stays.
                sbQuery.Append("select d.seq, s.qty");
                sbQuery.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sbQuery.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + iStoreHouse.ToString() + ")", (int)m_dtRowMst["ocode"]);
                sbQuery.AppendFormat(" where d.midx={0}", MasterIndex);
            }
            // 현재 재고량 조회
            DataTable dtTableStockCurrent = GVar.Db.GetDataTable(sbQuery.ToString());
            // A null result leaves the grid stock values unchanged.
            if (dtTableStockCurrent == null)
            {
                return;
            }

            // 그리드 보여질 재고 값
            foreach (DataRow drStockCurrent in dtTableStockCurrent.Rows)
            {
                // `Rows.Find` needs `m_dtTableDet` to have a primary key. Here each result's `seq`
                // is looked up through it.
                DataRow drDet = m_dtTableDet.Rows.Find(drStockCurrent["seq"]);
                if (drDet != null)
                {
                    // Only lines with `stock_mng_yn` true get stock values; `stock_mng_yn` is cast
                    // directly to bool.
                    if ((bool)drDet["stock_mng_yn"] == true)
                    {
                        drDet["jqty_qty"] = drStockCurrent["qty"];

                        int qty = GMod.ConvertToInt(drDet["jqty_qty"]);         // 설정 창고 재고
                        int packQty = GMod.ConvertToInt(drDet["packqty"]);      // 품목 판매 포장 수량

                        double boxQty;
                        double pceQty;
                        // The piece and box columns are derived from the stock quantity and the
                        // line's `packqty`.
                        GMod.CalculateQtyToBox(qty, packQty, out boxQty, out pceQty);
                        drDet["jqty_pce_qty"] = pceQty;
                        drDet["jqty_box_qty"] = boxQty;
                        // `AcceptChanges` returns the row to `Unchanged`, so these display-only
                        // stock values are not picked up as pending row changes.
                        drDet.AcceptChanges();
                    }
                }
            }
            // The query table is released once its values have been copied into the detail rows.
            dtTableStockCurrent.Dispose();
        }
        #endregion
    }
}
