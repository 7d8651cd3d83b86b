/*
 * Handles courier invoice work for the sale invoice grid: keeping edits in step across rows that
 * share an invoice, printing selected invoices, and sending selected rows to the courier's EDI
 * service. The EDI path runs btnEdi_ilogen_Click, then IsValidEdi for the selection and zip code
 * check, GetOrderTable and CheckSnderInfoYn for the sender office, the key setting and daily
 * token, and finally Edi_Cj_Print, which builds the send table, obtains invoice numbers, registers
 * each row and gathers failures. Failures collect in m_dtTable_Err through SetErrDataTable and are
 * shown together by ShowErrDataTable. The handlers share m_dtTable (the grid's source),
 * m_sPrintinvoice (a quoted, comma-separated invoice list filled before CjInvoicePrint is called)
 * and m_dtTable_CjKey, and each stage must finish before the next reads them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using J3Main.BaseClasses;
using MjWpfControls;
using MjWpfForms;

using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class BramezaSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        #region [상품사진 및 옵션정보 선택 도움말]

        /// <summary>
        /// Only acts when the grid holds exactly one row: if no cell editor is open, it opens one,
        /// so a lone manual order goes straight back into editing when focus returns. With zero
        /// rows, several rows or a null table, focus changes nothing.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count == 1)
                {
                    // 단품 수기주문건을 다시 선택시 다시 EDIT 모드로 바꾸어줍니다..
                    if (dataview.ActiveEditor == null)
                    {
                        dataview.ShowEditor();
                    }
                }
            }
        }
        #endregion

        #region [사용자 함수]

        /// <summary>
        /// Copies one edited field from _dtRow to every grid row with the same invoiceno_det_moto
        /// and midx. If bSaveYn is set, it also writes that field to marsa_sale_invoiceno_m for
        /// that midx. It returns false only when no grid row matches; bIslandCalYn is not read
        /// here. A field name outside the switch leaves the values untouched.
        /// </summary>
        private bool ChangeFrtAndBox(DataRow _dtRow, string _sFieldName, bool bSaveYn = false, bool bIslandCalYn = false)
        {
            string sSql = string.Empty;
            string sSql1 = string.Empty;
            // One timestamp is taken up front so the in-memory rows and the SQL update record the
            // same printer or inspection time.
            string sToday = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // Rows are matched on both invoice number and midx, so an edit reaches every product
            // line of one invoice header. For example, three lines sharing midx 120 and the same
            // invoice number all receive the new value.
            DataRow[] rows = m_dtTable.Select("invoiceno_det_moto = '" + _dtRow["invoiceno_det_moto"].ToString() + "' AND midx = " + _dtRow["midx"].ToString());
            if (rows.Length == 0)
                return false;

            for (int i = 0; i < rows.Length; i++)
            {
                switch (_sFieldName)
                {
                    case "invoiceno_frt_dv_cd":
                        rows[i]["invoiceno_frt_dv_cd"] = _dtRow["invoiceno_frt_dv_cd"].ToString();
                        break;
                    case "invoiceno_box_type_cd":
                        rows[i]["invoiceno_box_type_cd"] = _dtRow["invoiceno_box_type_cd"].ToString();
                        break;
                    case "invoiceno_det_moto":
                        rows[i]["invoiceno_det_moto"] = _dtRow["invoiceno_det_moto"].ToString();
                        break;
                    case "shipcharge":
                        rows[i]["shipcharge"] = _dtRow["shipcharge"].ToString();
                        break;
                    case "invoiceprinter":
                        rows[i]["invoiceprinter"] = _dtRow["invoiceprinter"].ToString();
                        rows[i]["invoiceprinter_date"] = sToday;
                        break;
                    case "shipprinter":
                        rows[i]["shipprinter"] = _dtRow["shipprinter"].ToString();
                        rows[i]["shipprinter_date"] = sToday;
                        break;
                    case "inspection_type":
                        rows[i]["inspection_type"] = _dtRow["inspection_type"];

                        // An inspection_type of 1 stamps inspection_date with the current time.
                        // Any other value clears the date to DBNull, so turning inspection off
                        // also removes its timestamp.
                        if (GMod.ConvertToInt(_dtRow["inspection_type"]) == 1)
                        {
                            rows[i]["inspection_date"] = sToday;
                        }
                        else
                            rows[i]["inspection_date"] = DBNull.Value;
                        break;
                    case "consignee_telno":
                        // Phone numbers are normalised through GMod.FixPhoneNumber before being
                        // stored in the grid rows. The SQL branch further down writes _dtRow's
                        // value as it stands.
                        rows[i]["consignee_telno"] = GMod.FixPhoneNumber(_dtRow["consignee_telno"].ToString());
                        break;
                    case "consignee_hpno":
                        rows[i]["consignee_hpno"] = GMod.FixPhoneNumber(_dtRow["consignee_hpno"].ToString());
                        break;
                    case "consignee_zipcode":
                        rows[i]["consignee_zipcode"] = _dtRow["consignee_zipcode"];
                        break;
                    case "consignee_address":
                        rows[i]["consignee_address"] = _dtRow["consignee_address"];
                        // The whole address goes into consignee_addr_m and the detail part is
                        // emptied, so the grid keeps the address in a single field. This matches
                        // the database update below.
                        rows[i]["consignee_addr_m"] = _dtRow["consignee_address"];
                        rows[i]["consignee_addr_d"] = "";
                        break;
                }
                // AcceptChanges marks each synced row as unchanged, so these programmatic copies
                // are not treated as pending edits afterwards.
                rows[i].AcceptChanges();
            }

            // Only one column group is written per call, chosen by the same field name as the
            // in-memory switch above.
            if (bSaveYn)
            {
                sSql = string.Empty;
                sSql = "UPDATE marsa_sale_invoiceno_m SET";

                switch (_sFieldName)
                {
                    case "invoiceno_frt_dv_cd":
                        // Code and charge fields are concatenated without quotes. Text fields
                        // below are wrapped in single quotes, with embedded quotes doubled.
                        sSql = sSql + " invoiceno_frt_dv_cd = " + _dtRow["invoiceno_frt_dv_cd"].ToString() + "";
                        break;
                    case "invoiceno_box_type_cd":
                        sSql = sSql + " invoiceno_box_type_cd = " + _dtRow["invoiceno_box_type_cd"].ToString() + "";
                        break;
                    case "invoiceno_det_moto":
                        sSql = sSql + " invoiceno_det_moto = '" + _dtRow["invoiceno_det_moto"].ToString().Replace("'", "''") + "'";
                        break;
                    case "shipcharge":
                        sSql = sSql + " shipcharge = " + _dtRow["shipcharge"].ToString() + "";
                        break;
                    case "invoiceprinter":
                        sSql = sSql + " invoiceprinter = '" + _dtRow["invoiceprinter"].ToString().Replace("'", "''") + "'";
                        sSql = sSql + " , invoiceprinter_date = '" + sToday + "'";
                        break;
                    case "shipprinter":
                        sSql = sSql + " shipprinter = '" + _dtRow["shipprinter"].ToString().Replace("'", "''") + "'";
                        sSql = sSql + " , shipprinter_date = '" + sToday + "'";
                        break;
                    case "inspection_type":
                        sSql += string.Format(" inspection_type = '{0}'", _dtRow["inspection_type"].ToString().Replace("'", "''"));

                        if (GMod.ConvertToInt(_dtRow["inspection_type"]) == 1)
                            sSql = sSql + " , inspection_date = '" + sToday + "'";
                        else
                            sSql += " , inspection_date = NULL";
                        break;
                    case "consignee_telno":
                        sSql += string.Format(" consignee_telno = '{0}'", _dtRow["consignee_telno"].ToString().Replace("'", "''"));
                        break;
                    case "consignee_hpno":
                        sSql += string.Format(" consignee_hpno = '{0}'", _dtRow["consignee_hpno"].ToString().Replace("'", "''"));
                        break;
                    case "consignee_zipcode":
                        sSql += string.Format(" consignee_zipcode = '{0}'", _dtRow["consignee_zipcode"].ToString().Replace("'", "''"));
                        break;
                    case "consignee_address":
                        sSql += string.Format(" consignee_addr_m = '{0}'", _dtRow["consignee_address"].ToString().Replace("'", "''"));
                        sSql += ", consignee_addr_d = ''";
                        break;
                }
                sSql += " WHERE";
                // The update is keyed only by midx, so it changes the single header row that all
                // matched grid lines share.
                sSql = sSql + " midx = " + _dtRow["midx"].ToString() + "";

                // The silent execute's result is not checked, and the method returns true once
                // matching rows were found.
                GVar.Db.ExecuteNonQuerySilent(sSql);
            }

            return true;
        }
        #endregion

        #region [MjDataGrid-chkShowRectangle_Click]

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved in the form configuration as the text "True" or "False",
            // so the choice carries over.
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());

            // When checked, the grid selects whole rows, and clicking outside the checkbox
            // selector drops the selection. When unchecked, it selects cells and keeps the
            // selection on such clicks.
            if (chkShowRectangle.IsChecked == true)
            {
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;

            }
            else
            {
                dataGrid1.SelectionMode = MultiSelectMode.Cell;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        #endregion

        #region [cmbOrdState_SelectionChanged]

        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!m_bIsInitControls)
                {
                    return;
                }
            }
        }

        #endregion

        #region [btnPrintOption_ilogen_Click(출력옵션)]

        //출력 기본사항을 정하기.
        private void btnPrintOption_ilogen_Click(object sender, RoutedEventArgs e)
        {
            {
                // The options window edits m_cfgForm directly and is shown modally, so
                // InitFormConfig runs only after the user closes it.
                var withBlock = new TotalInvoiceOutputOptionWindow(m_cfgForm);
                withBlock.Owner = this.Owner;
                withBlock.ShowDialog();
            }
            // The new settings are re-read into the cached flags; without this step, changed
            // options would not apply until the form reloads.
            InitFormConfig();
        }
        #endregion

        #region [InitFormConfig - 폼에 적용되는 정보 초기화]
        private void InitFormConfig()
        {
            // Both flags are read as text and parsed with bool.Parse, defaulting to "False". A
            // stored value other than true or false would throw here.
            m_bAutoInvoicePrint = bool.Parse(m_cfgForm.GetValue("송장인쇄_송장출력시자동인쇄", false.ToString()));

            m_bPaginatorExYn = bool.Parse(m_cfgForm.GetValue("송장인쇄_EX방식출력", false.ToString()));
        }
        #endregion

        #region [btnPrint_ilogen_Click => 송장인쇄]

        /// <summary>
        /// Collects the distinct invoice numbers of the selected rows into m_sPrintinvoice,
        /// confirms the invoice type with the user, then calls CjInvoicePrint.
        /// </summary>
        private void btnPrint_ilogen_Click(object sender, RoutedEventArgs e)
        {
            string sMsg = string.Empty;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 매출자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("인쇄할 매출자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            //여기서 매출자료가 있는그룹에 대해서 선행처리합니다.

            m_sPrintinvoice = string.Empty;
            string sSql = string.Empty;

            // Builds a quoted list, skipping blank invoice numbers and repeats. For example,
            // selected rows with A100, A100 and B200 produce "'A100', 'B200'".
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                DataRow nRow = drv.Row;
                if (nRow["invoiceno_det_moto"].ToString() != "")
                {
                    if (m_sPrintinvoice == "")
                    {
                        m_sPrintinvoice = "'" + nRow["invoiceno_det_moto"].ToString() + "'";
                    }
                    else
                    {
                        if (m_sPrintinvoice.IndexOf(nRow["invoiceno_det_moto"].ToString()) < 0)
                        {
                            m_sPrintinvoice = m_sPrintinvoice + ", '" + nRow["invoiceno_det_moto"].ToString() + "'";
                        }
                    }
                }
            }

            // If no selected row has an invoice number, the list stays empty and printing stops
            // with a message.
            if (m_sPrintinvoice == "")
            {
                System.Windows.MessageBox.Show("송장번호가 있는 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            sMsg = "선택한 송장을 인쇄하시겠습니까?\n";
            // Combo index 1 is labelled as the arrival-guaranteed invoice; every other index is
            // labelled as a general invoice.
            if (cmbInvoiceType.SelectedIndex == 1)
                sMsg += "\n\n선택송장: 도착보장";
            else
                sMsg += "\n\n선택송장: 일반송장";

            if (MsgBox.ShowYesNo(sMsg, "송장인쇄") == MessageBoxResult.No)
                return;

            CjInvoicePrint();
            return;
        }

        #endregion

        #region [btnEdi_ilogen_Click]

        private void btnEdi_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // The user needs INPUT authority on this form before any EDI work starts.
            if (GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.INPUT, false, true, true) == false)
                return;

            int i;
            string sMsg = string.Empty;

            if (!IsValidEdi())
                return;

            DataTable dtEdiTable;
            DataTable dtOrderTable;
            // The sender office comes from the office combo, not from the login. A mismatch only
            // asks for confirmation.
            int iOfficeCode = GMod.ConvertToInt(cmbOffices.SelectedValue);

            // 사업장이 지정되어 있걱나 다를경우에는 확인메시지를 보낼수 있도록 한다.
            if (iOfficeCode != GVar.LoginUser.OfficeCode)
            {
                if (MsgBox.ShowYesNo("선택한 송장출력 사업장이 로그인한 사업장과 다릅니다.\n그래도 송장출력 하시겠습니까?") == MessageBoxResult.No)
                    return;
            }

            // GetOrderTable shows its own message on failure, so this caller just returns.
            if (GetOrderTable(iOfficeCode, out dtOrderTable) == false)
                return;

            // Clone copies only the schema. Each selected row is then copied column by column, so
            // the EDI table is detached from the grid rows and later changes to it do not touch
            // m_dtTable.
            dtEdiTable = m_dtTable.Clone();

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                DataRow nRow = drv.Row;

                DataRow nRow2 = dtEdiTable.NewRow();
                for (i = 0; i < m_dtTable.Columns.Count; i++)
                {
                    nRow2[m_dtTable.Columns[i].ColumnName] = nRow[m_dtTable.Columns[i].ColumnName];
                }
                dtEdiTable.Rows.Add(nRow2);
            }

            if (dtEdiTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("[송장출력]을 처리할 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // The sender check reads the office row fetched above; GetOrderTable has already ruled
            // out an empty result.
            if (CheckSnderInfoYn(dtOrderTable) == false)
                return;

            m_dtTable_CjKey = null;

            // Key settings are looked up by office and invoice type. A failed lookup, a null table
            // or an empty table all stop here without a further message from this method.
            if (!ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true, iOfficeCode, cmbInvoiceType.SelectedIndex))
            {
                m_dtTable_CjKey = null;
                return;
            }

            if (m_dtTable_CjKey == null)
                return;

            if (m_dtTable_CjKey.Rows.Count == 0)
                return;

            // The daily token is set from the first key row's custid and comp_sn; if that fails,
            // nothing is sent.
            if (!ModCjDelivery.SetCj1DayTocken(m_dtTable_CjKey.Rows[0]["custid"].ToString(), m_dtTable_CjKey.Rows[0]["comp_sn"].ToString()))
                return;                                                               //택배사 공통정보

            sMsg = "정말 선택한 자료에 한해 송장출력을 하시겠습니까?\n이미 송장번호가 있는경우에는 현재정보\n기준으로 CJ택배사로 전송됩니다.";
            if (cmbInvoiceType.SelectedIndex == 1)
                sMsg += "\n\n선택송장: 도착보장";
            else
                sMsg += "\n\n선택송장: 일반송장";

            if (MsgBox.ShowYesNo(sMsg, "송장출력[EDI연동]") == MessageBoxResult.No)
                return;

            // Only after the second confirmation are the detached rows and the sender row passed
            // on for sending.
            Edi_Cj_Print(dtEdiTable, dtOrderTable);
        }

        #region [IsValidEdi(), 송장출력]
        /// <summary>
        /// Returns false when there is no data, no selection, or any selected row with
        /// is_direct_stay equal to "1". Otherwise it returns true, after offering to fill empty
        /// consignee zip codes with 11111.
        /// </summary>
        private bool IsValidEdi()
        {
            List<string> zipcodeEmptyMidxs;

            // 우편번호가 빈 건 있으면 안내한다.
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("처리할 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }
            // 선택된 취합자료에 우편번호가 비여있는 것있는지 체크

            zipcodeEmptyMidxs = new List<string>();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                DataRow row = drv.Row;
                // One imported row rejects the whole selection, even if zip code gaps were already
                // collected.
                if (row["is_direct_stay"].ToString() == "1")
                {
                    // 전부 지우기
                    zipcodeEmptyMidxs.Clear();
                    zipcodeEmptyMidxs = null;
                    System.Windows.MessageBox.Show("가져오기한 자료가 포함되어 있습니다.", J3Main.Properties.Resources.Str01055);
                    return false;
                }
                // Only missing zip codes are collected here; their midx values are kept as strings
                // for the IN list.
                if (string.IsNullOrEmpty(row["consignee_zipcode"].ToString()))
                {
                    zipcodeEmptyMidxs.Add(row["midx"].ToString());
                    Console.WriteLine($"midx : {row["midx"]}");
                }
                
            }

            // The prompt appears only when at least one zip code is empty. Answering No still
            // returns true, so sending continues with those rows unchanged.
            if (zipcodeEmptyMidxs.Count > 0 && MessageBox.Show("배송지 우편번호가 빈 송장이 있습니다.\n배송지 우편번호에 11111을 임의로 넣을까요?", "송장출력EDI", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                string sql = "UPDATE marsa_sale_invoiceno_m SET consignee_zipcode = '11111'";
                // The midx values are joined without quotes; for example, "12" and "15" give IN
                // (12,15).
                sql += " WHERE midx IN (" + string.Join(",", zipcodeEmptyMidxs) + ")";
                if (GVar.Db.ExecuteNonQuery(sql) > 0)
                {
                    // The grid rows are patched only when the database reports affected rows. They
                    // are matched by comparing midx as text, and AcceptChanges keeps them from
                    // showing as edits.
                    foreach (var row in m_dtTable.AsEnumerable().Where(r => zipcodeEmptyMidxs.Contains(r["midx"] + "")))
                    {
                        row["consignee_zipcode"] = "11111";
                        row.AcceptChanges();
                    }
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Checks the sender fields in the first row of the office table and stops at the first gap
        /// with a message. Name, at least one of telno1 or hpno, zip code, main address and detail
        /// address are all required.
        /// </summary>
        private bool CheckSnderInfoYn(DataTable _dtTable)
        {
            string[] sArrayTel;
            DataRow nRow = _dtTable.Rows[0];

            string sComp_name = nRow["comp_name"].ToString();
            string sTelno1 = nRow["telno1"].ToString();
            string sTelno2 = nRow["hpno"].ToString();
            string sZipcode = nRow["zipcode"].ToString();
            string sAddrm = nRow["addr_m"].ToString();
            string sAddrd = nRow["addr_d"].ToString();
            if (sComp_name == "")
            {
                System.Windows.MessageBox.Show("송화인명은 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }
            if (sTelno1 == "" && sTelno2 == "")
            {
                System.Windows.MessageBox.Show("송화인 전화번호 또는 핸드폰번호는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }
            if (sTelno1 != "")
            {
                sArrayTel = new string[3];
                // A number must split on '-' into at least three parts: "02-123-4567" passes,
                // while "021234567" gives one part and is rejected.
                sArrayTel = sTelno1.Split('-');
                if (sArrayTel.Length < 3)
                {
                    System.Windows.MessageBox.Show("송화인 전화번호 형식이 잘못되었습니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                    return false;
                }
            }
            if (sTelno2 != "")
            {
                sArrayTel = new string[3];
                // hpno gets the same three-part check; telno2 is selected by the query but not
                // checked here.
                sArrayTel = sTelno2.Split('-');
                if (sArrayTel.Length < 3)
                {
                    System.Windows.MessageBox.Show("송화인 핸드폰 형식이 잘못되었습니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                    return false;
                }
            }
            if (sZipcode == "")
            {
                System.Windows.MessageBox.Show("송화인 우편번호는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }
            if (sAddrm == "")
            {
                System.Windows.MessageBox.Show("송화인 기본주소는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }
            if (sAddrd == "")
            {
                System.Windows.MessageBox.Show("송화인 상세주소는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        #region[GetOrderTable(int _ocode,out DataTable _dtTable), 송화인정보]
        /// <summary>
        /// 송화인정보  [in] _ocode : 사업장별 코드값 , [out] _dtTable : 사업장정보테이블
        /// </summary>
        /// <param name="_ocode"></param>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        private bool GetOrderTable(int _ocode, out DataTable _dtTable)
        {
            // The out table is set to null first, so callers see null if they ignore a false
            // result.
            _dtTable = null;
            bool bconfiremed = true;
            string sql = string.Empty;

            sql = string.Empty;
            sql = "SELECT a.comp_name, a.zipcode, a.addr_m, a.addr_d, a.telno1, a.telno2, a.hpno";
            sql += " FROM offices AS a";
            sql += " WHERE";
            sql = sql + " a.code = " + _ocode.ToString() + "";

            _dtTable = GVar.Db.GetDataTable(sql);

            // A null table and a table with no rows give the same message and both return false.
            // Otherwise the result is always true.
            if (_dtTable == null)
            {
                System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }
            if (_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }

            return bconfiremed;
        }
        #endregion

        #region [SetErrDataTable(DataRow _nRow, string _sMsg), 처리결과 에러사항출력 - 접수번호]
        /// <summary>
        /// Adds one error row for the send table: the row's orderNo goes into the error table's
        /// midx column with the message, so the dialog lists failures by order number.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();

            nRow["midx"] = _nRow["orderNo"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// Shows everything collected in m_dtTable_Err in a modal dialog of type 3, with the
        /// summary line passed in.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            var withBlock = new SLinkerErrDialog(3);
            withBlock.m_dtTable = m_dtTable_Err;
            withBlock.m_TotalMsg = _sMsg;
            withBlock.Owner = this.Owner;
            withBlock.ShowDialog();
        }
        #endregion

        #region [SetErrDataTable(DataRow _nRow, string _fieldName, string _sMsg), 처리결과 에러사항출력]
        /// <summary>
        /// Same as the two-argument version, but the caller names the column that supplies the
        /// identifier.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _fieldName, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();

            nRow["midx"] = _nRow[_fieldName].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// Lets the caller choose both the error table and the dialog type, with 3 as the default.
        /// </summary>
        private void ShowErrDataTable(string _sMsg, DataTable _dtTable, int _dialogType = 3)
        {
            var withBlock = new SLinkerErrDialog(_dialogType);
            withBlock.m_dtTable = _dtTable;
            withBlock.m_TotalMsg = _sMsg;
            withBlock.Owner = this.Owner;
            withBlock.ShowDialog();
        }
        #endregion

        #region [SetErrDataTable_PlayAuto(DataRow _nRow, string _sMsg), 처리결과 에러사항출력 - 합포장번호]
        /// <summary>
        /// Records an error in m_dtTable_Err_PlayAuto, keyed by the row's bundle_no rather than an
        /// order number.
        /// </summary>
        private void SetErrDataTable_PlayAuto(DataRow _nRow, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err_PlayAuto.NewRow();

            nRow["midx"] = _nRow["bundle_no"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err_PlayAuto.Rows.Add(nRow);
        }

        /// <summary>
        /// Shows the bundle-level errors in a dialog of type 12.
        /// </summary>
        private void ShowErrDataTable_PlayAuto(string _sMsg)
        {
            var withBlock = new SLinkerErrDialog(12);
            withBlock.m_dtTable = m_dtTable_Err_PlayAuto;
            withBlock.m_TotalMsg = _sMsg;
            withBlock.Owner = this.Owner;
            withBlock.ShowDialog();
        }
        #endregion

        #region [Edi_Cj_Print(DataTable _dtTable)]

        /// <summary>
        /// Sends each row of the prepared table in turn. The sequence is: check the receiver,
        /// request an invoice number if the row has none, read that number's state, and register
        /// only state-0 numbers. Successes extend m_sPrintinvoice and go to Edi_Cj_After; every
        /// other outcome becomes an error row. Finally it reports counts, prints automatically if
        /// configured, hands off the m_dtTable_PlayAuto rows and restores the sort order.
        /// </summary>
        private void Edi_Cj_Print(DataTable _dtTable, DataTable _dtOrderTable)
        {
            int i;
            DataTable dtSend;

            string sMsg = string.Empty;

            m_dtTable_Cj_Base = null;
            m_dtTable_Cj_Base = GVar.Db.GetDataTable("SELECT * FROM cj_invoice WHERE invc_no = -1");

            string sToday = GVar.ConfigDB.GetValue("송장접수일자", "");
            string sCJYmd = DateTime.Now.ToString("yyyy-MM-dd");

            // The error table is emptied so the final report covers only this run.
            m_dtTable_Err.Clear();

            WaitDialog c = new WaitDialog(this.Owner, "송장출력자료 생성중...");

            // When the sender-changed box is ticked, the sender rows are updated with the office
            // name first, and the same flag is passed to the send-table builder.
            bool _createOrderState = chkSenderChanged.IsChecked == true;
            if (_createOrderState)
            {
                UpdateSenderChangedTable(_dtTable, _dtOrderTable.Rows[0]["comp_name"].ToString());
            }

            // The wait dialog covers only the build of dtSend and is closed whether or not the
            // build succeeded.
            bool bCreated = J3Main.BaseClasses.ModCjDelivery.Cj_DeliveryTrans_Marsa_Total(_dtTable, _dtOrderTable, m_dtTable_CjKey.Rows[0], out dtSend, false, _createOrderState);
            c.Close();
            // Both secondary tables are emptied before the loop, so only rows handled in this run
            // reach the transfer step at the end.
            m_dtTable_PlayAuto.Clear();
            m_dtTable_Err_PlayAuto.Clear();

            if (bCreated)
            {
                if (dtSend != null)
                {
                    m_sPrintinvoice = string.Empty;

                    // The total is the number of send rows, including rows later skipped by
                    // validation or state, so it is the denominator of the success report.
                    double dbTotCnt = double.Parse(dtSend.Rows.Count.ToString());
                    double dbSuccCnt = 0;

                    var _d = new ProgressDialog();
                    _d.Show(this.Owner, "송장출력[EDI연동]중...", dbTotCnt);
                    for (i = 0; i < dtSend.Rows.Count; i++)
                    {
                        _d.Increase();
                        DataRow nRow1 = dtSend.Rows[i];

                        sMsg = string.Empty;
                        // A receiver problem is logged and the row is skipped before any invoice
                        // number is requested for it.
                        if (CheckRcvrInfoYn(nRow1, out sMsg) == false)
                        {
                            SetErrDataTable(nRow1, sMsg);
                            continue;
                        }

                        if (nRow1["INVC_NO"].ToString() == "")
                        {
                            string requestInvNos = string.Empty;
                            // A missing invoice number is requested one row at a time using the
                            // key row's custid; an empty reply leaves the row without a number.
                            requestInvNos = J3Main.BaseClasses.ModCjDelivery.GetReqInvcNo(m_dtTable_CjKey.Rows[0]["custid"].ToString());
                            if (requestInvNos != "")
                            {
                                nRow1["INVC_NO"] = requestInvNos;
                                nRow1.AcceptChanges();
                            }



                        }

                        // A row still without a number aborts the whole run: the progress dialog
                        // closes and the method returns with no summary or error dialog. Rows
                        // already registered in this run stay registered.
                        if (nRow1["INVC_NO"].ToString() == "")
                        {
                            System.Windows.MessageBox.Show("CJ택배사로 부터 송장번호를 부여받지 못하였습니다" + "\n\n확인 후 다시 시도하여 주십시오.", "확인");
                            _d.Close();
                            return;
                        }
                        else
                        {
                            // The state read back for the number decides the branch below. State 0
                            // is registered, state 1 is reported as already sent, and any other
                            // value is reported as already cancelled.
                            nRow1["state"] = J3Main.BaseClasses.ModCjDelivery.GetInvoiceState(nRow1["INVC_NO"].ToString());
                            nRow1.AcceptChanges();
                        }

                        sMsg = string.Empty;
                        // The state is parsed with int.Parse, which throws if the returned value
                        // is not an integer.
                        if (int.Parse(nRow1["state"].ToString()) == 0)
                        {
                            if (J3Main.BaseClasses.ModCjDelivery.TransRegBook(m_dtTable_CjKey.Rows[0]["custid"].ToString(), nRow1, out sMsg))
                            {
                                if (m_sPrintinvoice == "")
                                {
                                    m_sPrintinvoice = "'" + nRow1["INVC_NO"].ToString() + "'";
                                }
                                else
                                {
                                    // Unlike the print button, this list does not skip repeats,
                                    // since each send row carries its own number.
                                    m_sPrintinvoice = m_sPrintinvoice + ", '" + nRow1["INVC_NO"].ToString() + "'";
                                }
                                // The row is set to state 1 after a successful registration, so it
                                // is treated as sent before Edi_Cj_After receives it.
                                nRow1["state"] = 1;
                                nRow1.AcceptChanges();

                                Edi_Cj_After(nRow1);
                                dbSuccCnt += 1;

                            }
                            else
                            {
                                SetErrDataTable(nRow1, sMsg);
                            }
                        }
                        else
                        {
                            if (int.Parse(nRow1["state"].ToString()) == 1)
                            {
                                sMsg = "해당송장번호 : [" + nRow1["INVC_NO"].ToString() + "]는 이미 EDI전송완료된 상태입니다.";
                            }
                            else
                            {
                                sMsg = "해당송장번호 : [" + nRow1["INVC_NO"].ToString() + "]는 이미 EDI전송취소가 된 상태입니다.";
                            }
                            SetErrDataTable(nRow1, sMsg);
                            continue;
                        }

                    }
                    _d.Close();
                    // The quick message appears only when every row succeeded. For example, with 5
                    // rows and 3 successes, the error dialog opens with the summary "5건 중 3건 성공"
                    // and lists the two failures.
                    if (dbTotCnt == dbSuccCnt)
                    {
                        MjWpfForms.FloatMsg.Show("※ 처리대상 " + dbTotCnt.ToString() + "건 중 " + dbSuccCnt.ToString() + "건 성공", this);
                        this.dataGrid1.Focus();
                    }
                    else
                    {
                        ShowErrDataTable("※ 처리대상 " + dbTotCnt.ToString() + "건 중 " + dbSuccCnt.ToString() + "건 성공");
                    }
                    // Automatic printing needs at least one success and the option loaded by
                    // InitFormConfig.
                    if (dbSuccCnt > 0 && m_bAutoInvoicePrint)
                    {
                        CjInvoicePrint();
                    }

                    // PlayAuto 송장 전송을 위한 소스를 작성한다.
                    if (m_dtTable_PlayAuto != null && m_dtTable_PlayAuto.Rows.Count > 0)
                        PlayAuto_Trans_Invoice_Multi();


                    //작업이 완료되고 난 후 해당 리스트는 sort 기능이 풀리게 되므로 다시 정렬해준다
                    if (dbSuccCnt > 0 && cmbOrderBy.SelectedIndex == 1)
                    {
                        DataView dv = m_dtTable.DefaultView;
                        dv.Sort = "pname ASC, p_clsfcd ASC";
                        m_dtTable = dv.ToTable();
                        dataGrid1.ItemsSource = m_dtTable;
                    }



                }
            }
            else
            {
                System.Windows.MessageBox.Show("송장출력정보가 생성되지 않았습니다." + "\n확인 후 다시 시도하여 주십시오.", "확인");
            }
        }

        #region [CheckRcvrInfoYn(DataRow _nRow, out string _sErrMsg)]

        /// <summary>
        /// Checks the receiver fields of one send row in a fixed order and returns the first
        /// failure's message through _sErrMsg. All three phone parts must be non-empty.
        /// </summary>
        private bool CheckRcvrInfoYn(DataRow _nRow, out string _sErrMsg)
        {
            _sErrMsg = string.Empty;

            if (_nRow["RCVR_NM"].ToString() == "")
            {
                _sErrMsg = "수화인명은 필수입니다.";
                return false;
            }
            if (_nRow["RCVR_TEL_NO1"].ToString() == "" ||
                _nRow["RCVR_TEL_NO2"].ToString() == "" ||
                _nRow["RCVR_TEL_NO3"].ToString() == "")
            {
                _sErrMsg = "수화인 전화번호는 필수입니다. 전화번호여부 및 형식을 확인하시길 바랍니다.";
                return false;
            }
            if (_nRow["RCVR_ZIP_NO"].ToString() == "")
            {
                _sErrMsg = "수화인 우편번호는 필수입니다.";
                return false;
            }
            if (_nRow["RCVR_ADDR"].ToString() == "")
            {
                _sErrMsg = "수화인 기본주소는 필수입니다.";
                return false;
            }
            if (_nRow["RCVR_DETAIL_ADDR"].ToString() == "")
            {
                _sErrMsg = "수화인 상세주소는 필수입니다.";
                return false;
            }
            // A reqaddryn value of "0" means the address could not be resolved to a valid
            // administrative area, as the message states.
            if (_nRow["reqaddryn"].ToString() == "0")
            {
                _sErrMsg = "수화인 주소가 잘못되었거나 해당 주소로 올바른 행정구역을 찾을수 없습니다.";
                return false;
            }
            return true;
        }
        #endregion

        #endregion
        #endregion
    }
}
