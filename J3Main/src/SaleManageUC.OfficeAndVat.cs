/*
 * Handles office selection, slip copying, per-customer VAT type changes and edit-permission checks
 * for the slip list grid of SaleManageUC. SetOfficeInfo loads the office row into m_dtRowOffice,
 * which CheckEditable then compares against the login office. Both copy paths confirm through
 * IsValidDataCopy, build a row table with CopySelectedRows and show a dialog; DataCopy then may
 * open the new slip's screen, and DataCopyToOffice bumps copy counters on the grid rows. A VAT
 * type change updates the customer, then reCalcVat runs CheckEditable and UpdateTableMain for each
 * selected row. m_bHandleCmbVattype is shared by the combo's two handlers, and m_isReceipt limits
 * the receipt question to once per reCalcVat pass.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Modules;
using System.Windows.Controls.Primitives;

namespace J3Main
{
	/// <summary>
	/// 전표조회 - 판매 매입 견적 작업 창
	/// </summary>
    public partial class SaleManageUC : MdiChildCommon
    {
        // 세금계산서 발행여부
        enum TaxIssuedType { NONE, ISSUED, CERTIFICATED };

        /// <summary>
        /// Stores the office row for the current office in m_dtRowOffice and returns false if the
        /// query throws or finds nothing, so callers such as CheckEditable stop there. When
        /// AddonMarsaYn is on, the office code comes from cmbOffice.SelectedValue, which must then
        /// be a non-null int.
        /// </summary>
        bool SetOfficeInfo()
        {
            string sql = string.Empty;

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With the Brameza add-on, the office comes from the combo box. Otherwise the
                // login user's office is used.
                sql = " SELECT * FROM offices WHERE code = " + ((int)cmbOffice.SelectedValue).ToString();
            }
            else
            {
                sql = " SELECT * FROM offices WHERE code = " + GVar.LoginUser.OfficeCode;
            }

            try
            {
                m_dtRowOffice = GVar.Db.GetDataRow(sql);
            }
            catch (Exception _ex)
            {
                // On an exception the assignment above never happens, so m_dtRowOffice keeps
                // whatever value it had before this call.
                GMod.ExceptionCommon(_ex);
                return false;
            }

            if (m_dtRowOffice == null)
            {
                MsgBox.ShowError(Properties.Resources.Str04092);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a summary table with the input's columns but none of its rows, and folds together
        /// input rows whose pname, unit and price strings match. For example, rows (pname X, unit
        /// EA, price 100, pcode 1, pnorm S, qty 2) and (X, EA, 100, pcode 2, pnorm M, qty 3) become
        /// one row with pnorm "S, M" and qty 5. The input table is left unchanged.
        /// </summary>
        private DataTable GetMergeProductList_Ixtatix(DataTable _productList)
        {
            //합계표는 품명, 규격, 단가가 같을 경우 하나로 합쳐진다.
            DataTable retbl = _productList.Clone();
            
            for (int i = 0; i < _productList.Rows.Count; i++)
            {
                System.Data.DataRow dr1 = _productList.Rows[i];
                bool addFg = false;
                // The loop does not break on a match. A row is added only when nothing matched,
                // and merged rows keep their keys, so at most one result row can match.
                for (int j = 0; j < retbl.Rows.Count; j++)
                {
                    System.Data.DataRow dr2 = retbl.Rows[j];

                    if (dr1["pname"].ToString().Equals(dr2["pname"].ToString()) &&
                        dr1["unit"].ToString().Equals(dr2["unit"].ToString()) &&
                        dr1["price"].ToString().Equals(dr2["price"].ToString())
                        )
                    {
                        //규격이 다르면 , 로 붙힌다.
                        if (dr2["pcode"].ToString() != dr1["pcode"].ToString())
                        {
                            // The pnorm text is appended only when the pcode differs. A repeated
                            // row with the same pcode adds its quantities but not its norm a
                            // second time.
                            dr2["pnorm"] += string.Format(", {0}", dr1["pnorm"]);
                        }

                        // Each value is turned into text and parsed with GMod.ConvertToDouble, so
                        // the summed columns end up holding doubles whatever type they held
                        // before.
                        dr2["qty"] = GMod.ConvertToDouble(dr2["qty"].ToString()) + GMod.ConvertToDouble(dr1["qty"].ToString());
                        dr2["sup_amt"] = GMod.ConvertToDouble(dr2["sup_amt"].ToString()) + GMod.ConvertToDouble(dr1["sup_amt"].ToString());
                        dr2["vat"] = GMod.ConvertToDouble(dr2["vat"].ToString()) + GMod.ConvertToDouble(dr1["vat"].ToString());
                        dr2["box_qty"] = GMod.ConvertToDouble(dr2["box_qty"].ToString()) + GMod.ConvertToDouble(dr1["box_qty"].ToString());
                        dr2["pce_qty"] = GMod.ConvertToDouble(dr2["pce_qty"].ToString()) + GMod.ConvertToDouble(dr1["pce_qty"].ToString());
                        dr2["bowl_qty"] = GMod.ConvertToDouble(dr2["bowl_qty"].ToString()) + GMod.ConvertToDouble(dr1["bowl_qty"].ToString());
                        addFg = true;
                    }
                   
                }
                if (!addFg)
                {                    
                    // The row is copied through ItemArray, so later sums change only the new row
                    // in retbl and never the source row.
                    retbl.Rows.Add(dr1.ItemArray);                   
                }
            }
            return retbl;
        }

        /// <summary>
        /// Returns false when the user cancels the confirmation or the copy dialog, and true
        /// otherwise, even if the user declines to jump to the new slip. LoginOfficeCode is
        /// compared with the dialog's target office to decide whether the new slip can be opened
        /// here.
        /// </summary>
        bool DataCopy()
        {
           
            int LoginOfficeCode = GVar.LoginUser.OfficeCode;
            // 매출처리 설정버튼에서 사업장을 선택한 경우.. 콤보박스에서 선택되어진 사업장으로...
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                LoginOfficeCode = (int)cmbOffice.SelectedValue;
            }

            // 데이터 복사 전 체크 및 되묻기
            if (!IsValidDataCopy(false))
                return false;

            // copiedTable = 복사하려는 mtable + mdetail 의 원본 테이블
            DataTable copiedTable = CopySelectedRows();

            // The dialog is given the business mode, the copied rows and the customer text, and it
            // performs the copy itself; this method only reads its result properties afterwards.
            SaleCopyDialog copyDialog = new SaleCopyDialog(m_bizMode, copiedTable, fbCustomer.Text);          
            copyDialog.Owner = this.Owner;

            int NewMasterIndex;

            bool? dialogResult = copyDialog.ShowDialog();

            if (dialogResult != true)			// 전표복사 취소 클릭
                return false;

            // A NewMasterIndex of zero or less means there is no new slip to open, and the jump
            // block below is skipped.
            NewMasterIndex = (Int32)copyDialog.NewMasterIndex;                    

            // Simulates a click on btnDel so the usual delete handler runs on the current
            // selection after the copy.
            if (copyDialog.IsAskDel)
            {
                ControlsUtil.PerformClick(btnDel);
            }
            
            if (NewMasterIndex > 0 && !copyDialog.IsNotJump
                && MsgBox.ShowYesNo(Properties.Resources.Str04078, Properties.Resources.Str04085, true) == MessageBoxResult.Yes)
            {
                // 창고간 재고이동 및 발주하는 경우엔 관련이 없음..
                if (copyDialog.ToOfficeCode != LoginOfficeCode && !copyDialog.IsInnerCopy)
                {
                    // If the copy went to a different office and was not an inner copy, only a
                    // message is shown and no screen is opened.
                    MsgBox.ShowInformation(Properties.Resources.Str04262, Properties.Resources.Str04247);
                }
                else
                {
                    switch (copyDialog.CopyType)
                    {
                        case SaleCopyDialog.CopyTypes.DEFAULT: // 매출현황(원본)->매출현황
                        case SaleCopyDialog.CopyTypes.RETURN_GOODS: // 매입현황(원본)->매출현황 

                            // MdiChildShow may return an already open screen instead of uc1. In
                            // that case that screen is reloaded with the new master index. A null
                            // result or uc1 itself needs no further call.
                            SaleSaveUC uc1 = new SaleSaveUC(m_bizMode, NewMasterIndex);

                            var chk1 = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc1) as SaleSaveUC;
                            if (!(chk1 == null || chk1 == uc1))
                            {
                                // 새로 programopen 된 경우엔 채우고 계속 진행
                                chk1.RefreshDataTable(NewMasterIndex, -1);
                            }

                            break;
                        case SaleCopyDialog.CopyTypes.REV_IO_SLIP: // 매출현황(원본)->매입현황

                            // 매출이면 매입으로, 그 외에는 매출로
                            int cmbBizModeNo = (int)BizMode.SALE;
                            // Flips the direction: a SALE screen opens the new slip as BUY, and
                            // any other mode opens it as SALE.
                            if (m_bizMode == BizMode.SALE)
                            {
                                cmbBizModeNo = (int)BizMode.BUY;
                            }
                            SaleSaveUC uc2 = new SaleSaveUC((BizMode)cmbBizModeNo, NewMasterIndex);
                            var chk2 = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc2) as SaleSaveUC;

                            if (!(chk2 == null || chk2 == uc2))
                            {
                                // 새로 programopen 된 경우엔 채우고 계속 진행
                                chk2.RefreshDataTable(NewMasterIndex, -1);
                            }

                            break;
                        case SaleCopyDialog.CopyTypes.ESTIMATE: // 견적현황
                            EstimateSaveUC uc3 = new EstimateSaveUC(NewMasterIndex);
                            var chk3 = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc3) as EstimateSaveUC;
                            if (!(chk3 == null || chk3 == uc3))
                            {
                                // 새로 programopen 된 경우엔 채우고 계속 진행
                                chk3.RefreshDataTable(NewMasterIndex);
                            }

                            break;
                        case SaleCopyDialog.CopyTypes.MARSA: // 발주서

                            // MARSA copies open the order screen in the current business mode,
                            // while ORDER below always uses BUY.
                            SaleOrderSaveUC uc4 = new SaleOrderSaveUC(m_bizMode, NewMasterIndex, 0, 0);
                            var chkBrameza = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc4) as SaleOrderSaveUC;
                            if (!(chkBrameza == null || chkBrameza == uc4))
                            {
                                // 새로 programopen 된 경우엔 채우고 계속 진행
                                chkBrameza.RefreshDataTable(NewMasterIndex, false);
                            }

                            break;
                        case SaleCopyDialog.CopyTypes.ORDER: // 발주현황

                            SaleOrderSaveUC uc5 = new SaleOrderSaveUC(BizMode.BUY, NewMasterIndex, 0, 0);                            
                            var chkOrder = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc5) as SaleOrderSaveUC;
                            if (!(chkOrder == null || chkOrder == uc5))
                            {
                                // 새로 programopen 된 경우엔 채우고 계속 진행
                                chkOrder.RefreshDataTable(NewMasterIndex, false);
                            }

                            break;
                    }
                }
            }



            // 매출현황->매출 or 매출현황->매입.. 이었으면..전표관리 화면 새로고침
            if (copyDialog.CopyType == SaleCopyDialog.CopyTypes.DEFAULT || copyDialog.CopyType == SaleCopyDialog.CopyTypes.RETURN_GOODS)
            {
                // The slip list is reloaded only for DEFAULT and RETURN_GOODS copies, whether or
                // not a jump took place.
                DoRefreshSheet(true, -1, true);
            }

            return true;
        }

        /// <summary>
        /// Copies the selected slips to another office through SaleOfficeCopy2Dialog. After a
        /// confirmed dialog it increments office_copy_count on the matching grid rows. A count of 1
        /// is shown as "○", and higher counts show the number itself, so 1→2 displays 2.
        /// </summary>
        bool DataCopyToOffice()
        {
           
            int LoginOfficeCode = GVar.LoginUser.OfficeCode;
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                LoginOfficeCode = (int)cmbOffice.SelectedValue;
            }

            if (!IsValidDataCopy(true))
                return false;

            DataTable copiedTable = CopySelectedRows();

            Window dialog;

            dialog = new SaleOfficeCopy2Dialog(m_bizMode, LoginOfficeCode, fbCustomer.GetCodeToInt(0), copiedTable);
            dialog.Owner = this.Owner;

            bool? dialogResult = dialog.ShowDialog();

            if (dialogResult != true)			// 전표복사 취소 클릭
                return false;

            foreach (DataRow dtRow in copiedTable.Rows)
            {
                // Rows.Find needs m_dtTableMain's primary key to be KeyField and KeyField2 in that
                // order. Rows that cannot be found are skipped.
                DataRow row = m_dtTableMain.Rows.Find(new object[] {
					dtRow[m_dbDet.KeyField],
					dtRow[m_dbDet.KeyField2]
				});
                if (row != null)
                {
                    // The cast requires office_copy_count to hold an int; a DBNull there would
                    // throw.
                    int copyCount = (int)row["office_copy_count"] + 1;
                    row["office_copy_count"] = copyCount;
                    if (copyCount == 1)
                    {
                        row["office_copy_count_display"] = "○";
                    }
                    else
                    {
                        row["office_copy_count_display"] = copyCount;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Refuses when nothing is selected. Otherwise it asks a Yes/No question whose caption and
        /// text depend on the copy kind, with a line giving the number of selected rows appended.
        /// Only an explicit No cancels.
        /// </summary>
        bool IsValidDataCopy(bool isCopyToOffice)
        {
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_COPY_SELECT);
                return false;
            }

            string strMsg, strCaption;
            if (isCopyToOffice)
            {
                strCaption = txtCopyToOfficeCaption.Text;
                strMsg = string.Format(Properties.Resources.Str04263, strCaption);
            }
            else
            {
                strCaption = Properties.Resources.Str00014;
                strMsg = Properties.Resources.MSG_COPY_YN;
            }
            strMsg += string.Format("\n" + Properties.Resources.Str04246, dataGrid1.SelectedItems.Count);

            if (MsgBox.ShowYesNo(strMsg, strCaption) == MessageBoxResult.No)
                return false;

            return true;
        }

        /// <summary>
        /// When every row is selected, the whole table is copied in table order. Otherwise the
        /// schema is cloned and each selected row is imported in SortedSelectedItems order by
        /// looking it up on the two key fields. The all-rows case is decided by comparing counts
        /// only.
        /// </summary>
        DataTable CopySelectedRows()
        {
            DataTable table;
            if (dataGrid1.SelectedItems.Count == m_dtTableMain.Rows.Count)
            {
                table = m_dtTableMain.Copy();
            }
            else
            {
                table = m_dtTableMain.Clone();
                foreach (DataRowView gridRow in dataGrid1.SortedSelectedItems)
                {
                    // Select된 로우를 순서대로 Clone한 Table에 추가한다.
                    table.ImportRow(m_dtTableMain.Rows.Find(new object[] {
						gridRow[m_dbDet.KeyField],
						gridRow[m_dbDet.KeyField2]
					}));
                }
            }
            return table;
        }

        /// <summary>
        /// 오프라인 모드에서는 데이터 생성 기능을 보여주지 않음
        /// </summary>
        void visibleSetOfOfflineMode()
        {
            // Collapsed also removes the buttons from the layout, so the remaining toolbar items
            // close up.
            btnPrintTax.Visibility = System.Windows.Visibility.Collapsed;
            btnSaleToAcnt.Visibility = System.Windows.Visibility.Collapsed;
            btnCopyToOffie.Visibility = System.Windows.Visibility.Collapsed;
            btnCopy.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Ignores the change when AddonMarsaYn is off, when nothing was removed (the first
        /// selection), and while m_DoNewSlipNo is set. Otherwise it rebinds the finders to the new
        /// office, clears the customer and project, reloads customer info and refreshes the sheet.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (!GVar.ConfigDB.AddonMarsaYn) return;
            if (e.RemovedItems.Count == 0) return;
            if (m_DoNewSlipNo) return; // 기초자료 관리에서 전표번호 체계 변경 후 전표조회를 처음 조회시
            
            //찾기 정보 설정
            SetOfficeSel();

            // 창고를 바꾸었으면 거래처, 프로젝트명 초기화
            fbCustomer.SetTextCode(string.Empty, string.Empty);
            // The project finder's customer code is read from the customer box right after it was
            // cleared, before the project itself is cleared.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt(0);
                fbProject.ClearTextAndCode();
            }

            ClearCustomerInfo(true);
            RefreshCustomerInfo(fbCustomer.GetCodeToInt(0), true);
            DoRefreshSheet(true, -1, false);
        }

        private void SetOfficeSel()
        {
            // Tax printing stays enabled only when the selected office is the login user's own
            // office.
            if ((int)cmbOffice.SelectedValue != GVar.LoginUser.OfficeCode)
            {
                btnPrintTax.IsEnabled = false;
            }
            else
            {
                btnPrintTax.IsEnabled = true;
            }

            // Fresh Params objects bind the customer and project finders to the selected office.
            // Customers may be added from the finder, and a project search requires a customer
            // first.
            CustomersFindWindow.Params cpms = new CustomersFindWindow.Params("");
            cpms.BizMode = m_bizMode;
            cpms.Ocode = (int)cmbOffice.SelectedValue;
            cpms.IsAllowAddNew = true;
            fbCustomer.Parms = cpms;

            ProjectFindWindow.Params ppms = new ProjectFindWindow.Params("");
            ppms.IsMustCustomerSearch = true;
            ppms.Ocode = (int)cmbOffice.SelectedValue;
            fbProject.Parms = ppms;
        }

        /// <summary>
        /// 선택한 레코드의 날짜의 최대, 최소값을 구함
        /// </summary>
        private void MinMaxDateSelectedRows(out DateTime _minDate, out DateTime _maxDate)
        {
            // With no selection, the focused row's date, or today if there is no focused row,
            // serves as both minimum and maximum.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                _minDate = GetFocusedRowDate();
                _maxDate = _minDate;
                return;
            }

            _minDate = (DateTime)((DataRowView)dataGrid1.SelectedItems[0])["dealdate"];
            _maxDate = _minDate;

            // A single pass keeps the running minimum and maximum. Because both start equal, a
            // date below the minimum can never also be above the maximum, so the else-if loses
            // nothing; dates 5, 3 and 9 give minimum 3 and maximum 9.
            for (int i = 1; i < dataGrid1.SelectedItems.Count; i++)
            {
                DateTime date = (DateTime)((DataRowView)dataGrid1.SelectedItems[i])["dealdate"];
                if (_minDate.CompareTo(date) > 0)
                {
                    _minDate = date;
                }
                else if (_maxDate.CompareTo(date) < 0)
                {
                    _maxDate = date;
                }
            }
        }

        private DateTime GetFocusedRowDate()
        {
            DataRowView dr = (DataRowView)dataGrid1.GetFocusedRow();
            if (dr == null)
            {
                return DateTime.Today;
            }
            return (DateTime)dr["dealdate"];
        }

        /// <summary>
        /// 선택한 열이 _fieldName의 필드 값이 모두 같은 지 체크 (null이면 값 비교하지 않음)
        /// </summary>
        private bool IsSameValueSelectedRows(string _fieldName)
        {
            // Returns false on an empty selection. Null values are skipped and -1 marks that no
            // value has been seen yet, so values 7, null, 7 give true, 7, 8 give false, and
            // all-null gives true.
            if (dataGrid1.SelectedItems.Count == 0) return false;
            int i = -1;
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                if (row[_fieldName] != DBNull.Value)
                {
                    if (i == -1)
                    {
                        i = (int)row[_fieldName];
                    }
                    else if (i != (int)row[_fieldName])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool IsOneMidxSelectedRows()
        {
            // True when every selected row with a value carries the same KeyField value, as an
            // int.
            return IsSameValueSelectedRows(m_dbDet.KeyField);
        }

        /// <summary>
        /// 사용자별 수정 제한일수가 지난 전표인지 확인
        /// </summary>
        private bool IsClosedPastDay_BramezaYn(DateTime _dealdate)
        {
            string sql = string.Empty;
            DateTime dtModifyLimitDay;
            string strChk = string.Empty;

            // admin 계열은 해당무
            if (GVar.LoginUser.IsAdmin) return false;
            
            // 권한 설정에서 해당 항목에 대해 체크가 안되어있으면 해당 루틴을 적용 안함.
            if (!GVar.Auth.IsEnabledTermEditYn) return false;

            // 로그인한 사용자의 정보를 가져옴
            sql = "SELECT IFNULL(a.limitday, 0) AS limitday FROM employees AS a WHERE a.code = " + GVar.LoginUser.UserCode.ToString();
            // ExecuteScalar returns text here, which is why the next checks compare with "" and
            // parse with Double.Parse.
            strChk = GVar.Db.ExecuteScalar(sql, false);

            // 체크한 값이 비어있으면 내보냄.
            if (strChk == "") return false;

            // 체공된 값에 0이면 제한하지 않고 넘김.
            if (Double.Parse(strChk) <= 0) { return false; }

            // 사용자의 설정값 기준 날짜를 가져옴.
            sql = "SELECT DATE_FORMAT(CURDATE() - INTERVAL " + strChk + " DAY,'%Y-%m-%d') AS pastday FROM DUAL";
            // The server formats the cutoff as year-month-day text, and Convert.ToDateTime parses
            // it back into a date.
            dtModifyLimitDay = Convert.ToDateTime(GVar.Db.ExecuteScalar(sql, false));

            // 기준날짜보다 지난 데이터의 경우엔 지난날임으로 마감체크 채운다.
            if (DateTime.Compare(_dealdate, dtModifyLimitDay) <= 0)
            {
                return true;
            }

            return false;

        }




        private void btnCustInfo_Click(object sender, RoutedEventArgs e)
		{
			if (fbCustomer.Code == "")
			{
				// An empty customer code stops here with a message before any code conversion
				// takes place.
				MessageBox.Show(Properties.Resources.Str05026);
				return;
			}

            ShowCustomerInfoWindow(fbCustomer.GetCodeToInt(0));
		}

        void ShowCustomerInfoWindow(int _ccode)
        {
            // A code of 0 shows a message instead of opening the window. Otherwise the customer
            // opens in EDIT mode as a modal window owned by this screen's owner.
            if (_ccode == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04056);
                return;
            }

            CustomersSaveWindow win = new CustomersSaveWindow(SaveMode.EDIT, false);
            win.Code = _ccode.ToString();
            win.Owner = this.Owner;
            win.BizType = m_bizMode;
            win.ShowDialog();
        }

        #region 전표별 부가세 구분 변경
        /// <summary>
        /// 거래처 부가세 구분 변경
        /// </summary>
        private void cmbVattype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The flag is true only when the selection changed with the dropdown closed. After a
            // change made in an open dropdown, cmbVattype_DropDownClosed sees false and skips its
            // own recalculation once, because this handler has already handled the change.
            ComboBox cbbtemp = sender as ComboBox;
			m_bHandleCmbVattype = !cbbtemp.IsDropDownOpen;

			// Skips the first selection and any clearing of the selection, since neither has both
			// an old and a new item.
			if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
				return;
			if (fbCustomer.Code == String.Empty)			// 거래처 코드가 없는 상태
				return;

			// The question quotes the new item's Content, so the combo items must be ComboBoxItem
			// instances.
			string strMessage = string.Format(Properties.Resources.Str04332, ((ComboBoxItem)e.AddedItems[0]).Content.ToString());
			if (MsgBox.ShowYesNo(strMessage, Properties.Resources.Str04067) == MessageBoxResult.No)
			{
				// The handler is detached while the old item is restored, so that reverting does
				// not run this handler again and repeat the question.
				cmbVattype.SelectionChanged -= new SelectionChangedEventHandler(cmbVattype_SelectionChanged);
				cmbVattype.SelectedItem = e.RemovedItems[0];
				cmbVattype.SelectionChanged += new SelectionChangedEventHandler(cmbVattype_SelectionChanged);
			}
			else
			{
				{ // 거래처테이블의 부가세 구분을 바꾼다.
					string sql = "UPDATE customers SET vattype = {0} WHERE code = {1}";
					// The combo's SelectedIndex is stored directly as the customer's vattype, so
					// the order of the items must match the stored codes.
					GVar.Db.ExecuteNonQuery(sql, cmbVattype.SelectedIndex, fbCustomer.Code);

                    // 수정로그 작성
                    try
                    {
                        // ComboBoxItem.ToString yields the type name, a colon and the content, so
                        // splitting on ':' and taking the second part leaves the content text. A
                        // failed log shows only a notice, because the customer update has already
                        // run.
                        CustomersTable.WriteUpdatedLogRow("부가세구분", e.RemovedItems[0].ToString().Split(':')[1].Trim(), cmbVattype.SelectedItem.ToString().Split(':')[1].Trim(),
                            fbCustomer.Code, "전표관리_콤보박스수정");
                    }
                    catch(Exception)
                    {
                        MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.");
                    }
				}

				// Passing false skips reCalcVat's own confirmation, since the user has just
				// answered the question above.
				reCalcVat(false); // 과세 구분 변경에 따른 상품별 세액계산 수정
			}
        }

		/// <summary>
		/// 선택한 전표들에 대해 선택한 거래처 부가세구분에 맞게 금액 재계산
		/// </summary>
		private void reCalcVat(bool _isAsk)
		{
			// Clearing this flag lets CheckEditable ask about un-issuing a receipt at most once
			// during this pass over the selected rows.
			m_isReceipt = false; // isReceipt는 이 루틴 내에서만 의미 있는 전역변수임.

			// With no rows there is nothing to recalculate.
			if (m_dtTableMain.Rows.Count < 1)
				return; // 조회한 데이터 없으면
			if (dataGrid1.SelectedItems.Count==0)
				return;

			if (_isAsk)
			{
                if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04335, ((ComboBoxItem)cmbVattype.SelectedItem).Content.ToString())
					, Properties.Resources.Str04333) == MessageBoxResult.No)
					return;
			}

            foreach (DataRowView _dtRow in dataGrid1.SelectedItems)
            {
                // The row's position in the main table is used both for RejectChanges and as the
                // list index passed to UpdateTableMain.
                int row_index = m_dtTableMain.Rows.IndexOf(_dtRow.Row);

                // Called with the row's midx before CheckEditable and UpdateTableMain, which both
                // read m_dtRowMst.
                GetMainRowMst(_dtRow.Row["midx"].ToString());

                // 데이터 수정가능여부 확인.
                if (!CheckEditable(0, true, true))
                    return;

                // MAIN GRID 반영
                if (!UpdateTableMain(_dtRow.Row, "c.vattype", row_index))
                {
                    // RowEdit 보류 후 변경되었던 값을 Reject
                    m_dtTableMain.Rows[row_index].RejectChanges();
                    return;
                }
            }

			// After the loop, the focused row is selected again before the completion message and
			// the focus reset.
			dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
			MessageBox.Show(Properties.Resources.Str04069);

			// 키이벤트를 위해 포커스 재 설정
			dataGrid1.View.Focus();
		}

		#endregion 전표별 부가세 구분 변경

		/// <summary>
		/// 수정 가능여부 반환
		/// </summary>
		/// <param name="_actionType">0-Update, 1-Del, 2-StateUp</param>
		/// <param name="_changeReceiptState">영수증출력을 해제할지 여부</param>
		bool CheckEditable(int _actionType, bool _changeReceiptState, bool _dbUpdateReceiptState)
		{
			string strType = Properties.Resources.Str01779;

            // Read-only is the inverse of the EDIT permission value, and SetReadOnlyAuth also
            // enables or disables the VAT combo to match.
            SetReadOnlyAuth(!GVar.Auth.GetValue("SaleSaveUC", m_bizMode.ToString(), AuthorityType.EDIT, false, true));

            // When the earliest selected slip's deal date is on or before the last closing date, the
            // data counts as closed.
            DateTime minDealDate, maxDealDate;
            MinMaxDateSelectedRows(out minDealDate, out maxDealDate);
            m_isClosedData = false;
            if (DateTime.Compare(minDealDate, GVar.ConfigDB.LastClosingDate) <= 0)  
            {
                // 일반적으로... 해당 전표일이 월마감일보다 이전인 경우
                m_isClosedData = true;
            }else if(IsClosedPastDay(minDealDate))
            {
                // Past the per-user edit limit the data also counts as closed.
                m_isClosedData = true;
            }

			// Delete (1) checks DEL permission and uses the delete wording in later messages.
			// Update (0) and state change (2) check EDIT permission.
			if (_actionType == 1)
			{
                if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), AuthorityType.DEL, false, true, true))
                    return false;
				strType = Properties.Resources.Str00321;
			}
			else	// 수정
			{
                if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), AuthorityType.EDIT, false, true, true))
                    return false;
			}

			if (m_isReadOnlyAuth)
			{
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04343, strType));
				return false;
			}
			if (m_isClosedData)
			{
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
				return false;
			}
			if (!SetOfficeInfo())
				return false;
			// A slip from another office may be edited only by an admin, who is asked just once
			// while m_isAsked[0] stays set. Other users are refused.
			if ((int)m_dtRowOffice["code"] != GVar.LoginUser.OfficeCode)
			{
				if (GVar.LoginUser.IsAdmin)
				{
					if (!m_isAsked[0]) // 한번만 묻고...
					{
						if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04369, strType)) == MessageBoxResult.No)
							return false;
						m_isAsked[0] = true;
					}
				}
				else
				{
					MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, strType)); ;
					return false;
				}
			}
			// CustRefreshLock is checked here and again at the end, and both calls must succeed.
			if (!CustRefreshLock())
				return false;

			// For a slip with an issued tax invoice, state changes (2) are always allowed. Other
			// actions are refused when OptLockTaxedSale is on or the taxed-edit permission is
			// missing, and a delete also asks for confirmation.
			if (m_taxIssuedType != TaxIssuedType.NONE)
			{
				// 발행전 수정은 항상 가능.
				if (_actionType != 2)
				{
					// 발행후 수정 옵션 처리 : 수정 권한 없으면 불가
					if (GVar.ConfigDB.OptLockTaxedSale)
					{
						MsgBox.ShowInformation(Properties.Resources.Str04367);
						return false;
					}
					else if (!(GVar.Auth.GetValue("SaleSaveUC_TAXED_EDIT_SALE", AuthorityType.VIEW_OR_USE, false)))		// 권한 없음.
					{
						MsgBox.ShowInformation(Properties.Resources.Str04345);
						return false;
					}

					if (_actionType == 1)
					{
						// 삭제
						if (MsgBox.ShowYesNo(Properties.Resources.Str04344) == MessageBoxResult.No)
							return false;
					}
				}
			}

			// 영수증발행된 건인지
            if ((bool)m_dtRowMst["receipt_yn"] && m_bizMode == BizMode.SALE)
			{
                // 전표수정권한
                if (!GVar.Auth.GetValue("SaleSaveUC_CLOSED_EDIT", AuthorityType.VIEW_OR_USE, false))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04368);
                    return false;
                }
				
                // 출고확정된 경우 출고확정 취소 선행 되도록 막기
                if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
                {
                    // Any sale_out row for this midx means the shipment is confirmed, and the slip
                    // is refused.
                    int rowCount = GVar.Db.GetRowCount("sale_out", "midx = "+m_dtRowMst["midx"]);
                    if (rowCount > 0)
                    {
                        MessageBox.Show("출고확정된 건은 출고취소 후 수정 및 삭제가 가능합니다.", Properties.Resources.Str01055);
                        return false;
                    }
                }
                
                // 미발행처리
				if (_changeReceiptState && bool.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", "True")))
				{
					if (!m_isReceipt)
					{
						if (MsgBox.ShowYesNo(Properties.Resources.Str04365, Properties.Resources.Str04346, true) == MessageBoxResult.Yes)
						{
							m_isReceipt = true;
						}
                        else{
                            return false;
                        }
					}
                    
                    TableBase.ChangedAssign(m_dtRowMst, "receipt_yn", false);
                    TableBase.ChangedAssign(m_dtRowMst, "receipt_date", DBNull.Value);
                    TableBase.ChangedAssign(m_dtRowMst, "receipt_publisher", 0);
					
                    if (_dbUpdateReceiptState)
					{
						if (!m_dbMst.UpdateField(m_dtRowMst, "receipt_yn", true, false))
						{
							return false;
						}
					}

					// 미발행 처리는 해도, 홈텍스 처리를 못한 경우 문제가 될 수 있으므로 남겨놓는다.
				}
			}

            //--------------------------------
            // 회계전표 발행 여부에 따른 권한
            int nAcnt_stat = int.Parse(m_dtRowMst["acnt_stat"].ToString());
            // In SALE mode, a positive acnt_stat means an accounting slip exists, and editing it
            // requires the matching permission.
            if (nAcnt_stat > 0 && m_bizMode == BizMode.SALE)
            {
                if (!GVar.Auth.GetValue("SaleSaveUC_ACNT_EDIT_SALE", AuthorityType.VIEW_OR_USE, false))
                {
                    MsgBox.ShowInformation("회계전표 발행 된 자료를 수정/삭제할 권한이 없습니다.");
                    return false;
                }
            }
            //--------------------------------

            //-------------------------------------------------------------------
            // 매출처리 진행중 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                // When AddonMelsavia is on, m_dbMst.IsValidChanged_SignupIng decides whether the
                // slip may change; false refuses it.
                if (!m_dbMst.IsValidChanged_SignupIng(m_dtRowMst))
                {
                    MessageBox.Show("매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.");
                    return false;
                }
            }
            //-------------------------------------------------------------------

            if (!CustRefreshLock())
                return false;

			return true;
		}

		/// <summary>
		/// 현재 사용자가 읽기모드 사용자인지
		/// </summary>
		void SetReadOnlyAuth(bool _isReadOnly)
		{
			// Returns early when the value is unchanged, so the combo is touched only when the
			// read-only state actually flips.
			if (m_isReadOnlyAuth == _isReadOnly)
				return;

			m_isReadOnlyAuth = _isReadOnly;
			// The vattype combo is disabled when read-only is true, so it follows the inverse of
			// the read-only value.
			cmbVattype.IsEnabled = !_isReadOnly;
		}

        #region "부가세 구분콤보박스 수정"
        private void cmbVattype_DropDownClosed(object sender, EventArgs e)
        {
			// A false flag means the selection changed inside the open dropdown and
			// cmbVattype_SelectionChanged already handled it. The flag is reset so the next close
			// counts again.
			if (!m_bHandleCmbVattype)			// 콤보박스에서 드롭다운후에 인지... 그냥 이벤트 발생인지 구분
			{
				m_bHandleCmbVattype = true;
				return;
			}
            if (fbCustomer.Code == string.Empty)			// 거래처 코드가 없는 상태
				return;

			// Asks before recalculating the selected slips with the current VAT type.
			reCalcVat(true);
        }

        #endregion

        /// <summary>
        /// Without INPUT permission on customers, the combo is always disabled. Otherwise true
        /// enables it and false disables it.
        /// </summary>
        private void EnabledCustomerInfo(bool _isEnabled)
		{
			//_isEnabled : 해당 권한에 대해서 수정, 읽기모드 표시 => edit/false, read/true

			if (!GVar.Auth.GetValue("CustomersManageUC", AuthorityType.INPUT, false))
			{
				// [2]입력 권한이 없으면 읽기모드 아예 표시X
				cmbVattype.IsEnabled = false;
				return;
			}

            cmbVattype.IsEnabled = _isEnabled;
		}

        /// <summary>
        /// 마스터 그리드 1행 수정 - _dtRow: 전표 코드(외부DB가 있으면 key_db_code), _fieldName: 코드X1000 + 라인번호
        /// </summary>
        bool UpdateTableMain(DataRow _dtRow, string _fieldName, int _listindex)
        {
            dataGrid1.GetRowHandleByListIndex(_listindex);

            int pcode = (int)_dtRow["pcode", DataRowVersion.Original];
            double original_amt = (double)_dtRow["tot_amt", DataRowVersion.Original]; // 원래의 금액
            double original_sup_amt = (double)_dtRow["sup_amt", DataRowVersion.Original]; // 원래의 공급가액
            double original_qty = (double)_dtRow["qty", DataRowVersion.Original];
            int packqty = (int)_dtRow["packqty"]; // 박스당 수량
            int bowlpackqty = (int)_dtRow["bowlpackqty"];
            double boxQty = (double)_dtRow["box_qty"]; // 박스 수량
            double bowlQty = (double)_dtRow["bowl_qty"]; // 묶음(분류) 수량
            double pceQty = (double)_dtRow["pce_qty"]; // box,족,분류를 빼고, 낱개수량을 담은 컬럼
            double newQty = (double)_dtRow["qty"];

            _dtRow["data_updater"] = GVar.LoginUser.UserCode; // 주인 바꾸기

            // gr_bon : 상자단가 처리 추가
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if (_fieldName == "price")
                {
                    if ((int)_dtRow["packqty"] > 0)
                    {
                        // Box price is the unit price times packqty, rounded away from zero to
                        // OptAmtDecNum decimals; price 1200 with packqty 10 gives 12000.
                        _dtRow["box_price"] = Math.Round((double)_dtRow["price"] * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _dtRow["box_price"] = (double)_dtRow["price"];
                    }
                }
            }

            // 부가세 가져오기
            TaxType tax_type = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxType tax_yn = (TaxType)Convert.ToSByte(_dtRow["tax_yn"]);
            // Index 3 of the VAT combo switches NORMAL_TAX rows to ZERO_TAX. With any other index,
            // a ZERO_TAX row whose tax_yn is not zero-tax goes back to its tax_yn, which undoes an
            // earlier switch to index 3.
            if (cmbVattype.SelectedIndex == 3) // 수출이면 0세율 지정
            {
                if (tax_type == TaxType.NORMAL_TAX)
                {
                    _dtRow["tax_type"] = TaxType.ZERO_TAX;
                }
            }
            else
            {
                if ((tax_type == TaxType.ZERO_TAX) && (tax_yn != TaxType.ZERO_TAX))
                {
                    _dtRow["tax_type"] = tax_yn;
                }
            }

            // 금액 다시 계산 (미리 계산상품은 계산 안함.)
            CellValueChanged_QtyOrPrice(_dtRow, _fieldName);

            //------------------
            // 모델 데이터 변경
            double d_amt = (double)_dtRow["tot_amt"] - original_amt;
            double d_sup_amt = (double)_dtRow["sup_amt"] - original_sup_amt;
            double d_qty = newQty - original_qty;

            // gr_otr : 상품수정 유효성체크.
            if (!m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }

            //gr_bon : 매출융합버전 상품수정처리.
            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst, true, DataInputPath.BASIC_MANAGE))
            {
                return false;
            }

            // Other screens are notified only after the detail row has been saved.
            SendDataChangedMsg(m_bizMode, 1);

            // 수량, 금액이 변화하지 않았으면 바로 return
            if (d_amt == 0 && d_sup_amt == 0) return true;

            return true;
        }

    }
}
