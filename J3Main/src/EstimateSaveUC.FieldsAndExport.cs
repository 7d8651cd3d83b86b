/*
 * Controls editing in the estimate grid and moves an estimate's lines elsewhere: into another
 * estimate, into a new sale slip or sales order, or to a purchase-order dialog. Each of the three
 * paths removes empty detail rows first. It then treats the last row of m_dtTableDet as the grid's
 * blank entry row and leaves it out, so only a saved estimate with at least two rows can proceed.
 * The sale/order export runs DataExportMasterCommon and then DataExportDetailCommon inside one
 * database transaction, and the detail step also raises deal_state on the estimate master. The
 * copy and purchase-order paths hand the selected grid rows to a dialog and act on its result.
 */
using J3Main.DbObject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 견적서 등록 ( 전표 저장 )
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class EstimateSaveUC : MdiChildCommon
    {
        #region Declare members...

        /// <summary>
        /// Detail table object. It supplies DeleteAllEmptyRows, which runs before every copy or
        /// export, and KeyField2, the key DataCopy uses to find selected rows in m_dtTableDet.
        /// </summary>
        private EstimateDetTable m_dbDet;                    // 전표상세자료 테이블

        /// <summary>
        /// Detail rows bound to dataGrid1. The copy and export code treats the last row as the
        /// blank entry row: it is unselected, removed from copies and skipped by the export loop.
        /// </summary>
        private DataTable m_dtTableDet;                      // 상세내역 그리드(DataTable)와의 연결모듈
        /// <summary>
        /// Current estimate master row. The exports read its midx, ocode and deal_state, and
        /// DataExportDetailCommon raises deal_state in it.
        /// </summary>
        private DataRow m_dtRowMst;                          // 기준서_MASTER_ 자료

        /// <summary>
        /// Form settings. The sale export reads its remarks-exclusion option, and the
        /// purchase-order dialog receives the whole object.
        /// </summary>
        private IConfigManager m_cfgForm;                 // 설정정보 저장(INI File 로 저장되는 정보)

        /// <summary>
        /// Field names that Tab may stop on while a cell is in edit mode. When this is null,
        /// IsTabStopColumn accepts every column.
        /// </summary>
        private string[] m_gridTabStops = null;
        /// <summary>
        /// When true, IsTabStopColumn applies its per-row checks even if the old product-search
        /// setting is off.
        /// </summary>
        private bool m_bTabCheck = false;
        // The members below are the ones the screen's methods read and write; the first commit
        // lost their declarations (types as the methods use them).
        private const string MST_TABLE_NAME = "estimate_m";
        private const string DET_TABLE_NAME = "estimate_d";

        public int MasterIndex = -1;                         // 견적서 번호 (-1: 새 견적서)
        private EstimateMstTable m_dbMst;                    // 전표마스터 테이블
        private DataTable m_dtTableMst;
        private DataRow m_dtRowCust;                         // 거래처 자료
        private DataRow m_dtRowOffice;                       // 사업장 자료 (인쇄)
        private DataTable m_prodFindedTable;                 // 상품검색 결과
        private IConfigManager m_cfgGrid;
        private IConfigManager m_cfgGridMail;

        private bool m_isNewMaster;
        private bool m_isClosedData;
        private bool m_isReadOnlyAuth;
        private bool m_isRefreshMaster;
        private bool m_isRefreshCustomer;
        private bool m_isRefreshEmptyChecker;
        private bool m_bFirstGridFocus;
        private bool m_bForceCellValueChanged;
        private bool m_bMoveLastRow;
        private bool m_bQuickProdYn;
        private int m_iFocusProd = -1;
        private string m_sProdUuid = string.Empty;
        private int m_firstStoreHouseCode = -1;
        private string m_firstStoreHouseName = string.Empty;
        private List<string> m_ListLimitQtyCheckResult = new List<string>();
        private double[] m_total = new double[5];            // 합계 (DisplayTotal: 0 공급가, 1 세액, 2 합계금액, 3 수량, 4 중량)

        // 품목 상세 패널
        private int m_detailPanelTabIndex = -1;
        private PriceFluctuation ucPriceFluctuation;
        private GridLength m_oldGridLen = new GridLength(1, GridUnitType.Star);

        // 인쇄 설정 (InitFormConfig / PrintSetting)
        private Dictionary<string, object> m_Items = new Dictionary<string, object>();
        private double[] columnWidth = new double[12];
        private double[] columnWidth_Custom = new double[25];
        private double m_DataGridPrintWith;
        private double m_DataGridPrintWith_Custom;
        private string m_PrintTitle = string.Empty;
        private string m_sEstimateMungu = string.Empty;
        private string m_sBankbook = string.Empty;
        private string m_PrintDateFormat = "yyyy-MM-dd";
        private string m_PrintOfficeCode = string.Empty;
        private string m_PrintOfficeName = string.Empty;
        private string m_PrintSealPath = string.Empty;
        private double m_PrintSealSize;
        private int m_PrintSealKInd;
        private int m_PrintFontSize;
        private int m_PrintNoType;
        private int m_PrintBarcodeType;
        private int m_PrintConvertBox;
        private int m_isPrintSetVat;
        private bool m_isPrintVat;
        private bool m_isPrintTotal, m_isDelPrintTotal, m_isPrintNorm, m_isPrintSeal, m_isPrintProvider, m_isPrintEstiNum, m_isPrintDeliverydate;
        private bool m_isPrintfbEmployee, m_isPrintCustNameBold, m_isPrintBarcode, m_isPrintConvertBox, m_isPrintPageSumView;
        private bool m_isProjectInfoView, m_isProjectAddrView, m_bLongRemarkAutoHeight, m_UseBlank;
        private bool m_IsPrintComplias, m_IsPrintRemarks, m_IsPrintBankbook, m_IsPrintPriceAmount, m_IsPrintZeroAmount, m_IsShowZeroAmount, m_IsPrintZeroQty, m_IsLastPageReportFooter;

        // 팩스/메일 발송 (EmailLoginWindow / BizMoashotWindow)
        private long m_nCurPoint;
        private bool m_bFixedPoint;
        private string m_sExprieDate = string.Empty;
        private string m_sPtUserID = string.Empty;
        private string m_sPtUserName = string.Empty;
        private string m_bBizMoashotFromTel = string.Empty;
        private string m_bBizMoashotToTel = string.Empty;

        // 그리드뷰가 에디트모드일때  tab키 중지 처리  
        bool IsTabStopColumn(string _fieldName)
        {
            if (m_gridTabStops == null)
            {
                return true;
            }
            // A column outside the list is never a tab stop. A listed column can still be dropped
            // by the checks below.
            bool bResult = m_gridTabStops.Contains(_fieldName);


            if (bResult)
            {
                // The per-row checks run only when the PC setting parses as true or m_bTabCheck is
                // set; otherwise every listed column stays a tab stop.
                if (Boolean.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")) || m_bTabCheck)
                {
                    if (_fieldName == "vat")
                    {
                        // VAT is skipped when the whole slip is zero-tax or tax-free. Otherwise it
                        // is skipped when the focused line has no tax type or is not a normal-tax
                        // item.
                        if (cmbVattype.SelectedIndex == (int)TaxCalculateType.ZERO_TAX || cmbVattype.SelectedIndex == (int)TaxCalculateType.NO_TAX)
                            bResult = false;
                        else
                        {
                            DataRowView dataRowView = (DataRowView)dataGrid1.GetFocusedRow();
                            if (dataRowView["tax_type"] == DBNull.Value ||
                                Convert.ToSByte(dataRowView["tax_type"]) != (int)TaxType.NORMAL_TAX)
                                bResult = false;
                        }

                    }
                    else if (_fieldName == "box_qty")
                    {
                        DataRowView dataRowView = (DataRowView)dataGrid1.GetFocusedRow();
                        // Box quantity is reachable only when the product has a pack size; null or
                        // 0 skips it. The cast expects the column to hold an Int32.
                        if (dataRowView["packqty"] == DBNull.Value || (int)dataRowView["packqty"] == 0)
                            bResult = false;
                    }
                    else if (_fieldName == "bowl_qty")
                    {
                        DataRowView dataRowView = (DataRowView)dataGrid1.GetFocusedRow();
                        // Same rule for the bowl quantity, keyed on the bowl pack size.
                        if (dataRowView["bowlpackqty"] == DBNull.Value || (int)dataRowView["bowlpackqty"] == 0)
                            bResult = false;
                    }
                }
            }
            return bResult;
        }


        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Setting e.Cancel keeps the cell editor closed. These checks run on every edit
            // attempt, with no setting gate like the one in IsTabStopColumn.
            DataRowView dataRowView = (DataRowView)e.Row;

            // A new estimate needs customer text before any line can be edited. Focus moves to the
            // customer box so it is filled first.
            if (MasterIndex == -1 && fbCustomer.Text == string.Empty)
            {
                FloatMsg.Show(Properties.Resources.Str04086, false, 1000);
                e.Cancel = true;
                fbCustomer.Focus();
                return;
            }


            if (e.Column == col_vat)
            {
                bool cancelEdit = false;
                // VAT editing is refused on a zero-tax slip, or on a line whose tax type is
                // missing or not normal tax. For example, a tax-exempt line on a normal slip is
                // refused with the message.
                if (cmbVattype.SelectedIndex == (int)TaxCalculateType.ZERO_TAX)
                    cancelEdit = true;
                else if (dataRowView["tax_type"] == DBNull.Value ||
                    Convert.ToSByte(dataRowView["tax_type"]) != (int)TaxType.NORMAL_TAX)
                    cancelEdit = true;

                if (cancelEdit)
                {
                    e.Cancel = true;
                    FloatMsg.Show(Properties.Resources.Str04084, false, 1000);
                }
            }
            else if (e.Column == col_box_qty)
            {
                if (dataRowView["packqty"] == DBNull.Value || (int)dataRowView["packqty"] == 0)
                    e.Cancel = true;
            }
            else if (e.Column == col_bowl_qty)
            {
                if (dataRowView["bowlpackqty"] == DBNull.Value || (int)dataRowView["bowlpackqty"] == 0)
                    e.Cancel = true;
            }
            else if (e.Column == col_tax_type)
            {
                // Tax type is editable only on a line whose product code is exactly 1. Any other
                // or empty code cancels the edit and shows a message.
                if (dataRowView["pcode"] == DBNull.Value || (int)dataRowView["pcode"] != 1)
                {
                    e.Cancel = true;
                    FloatMsg.Show(Properties.Resources.Str04305, false, 1000);
                }
            }
        }       

        /// <summary>
        ///   ( 견적서 -> 견적서 ) 로 자료복사하는 모듈
        /// </summary>
        private bool DataCopy()
        {
            // Empty lines are purged first so they are neither counted nor copied. After that,
            // Count <= 1 means only the blank entry row is left.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_COPY_SELECT, "");
                return false;
            }            

            //---------------------------------------------------------------
            // 복사항목 선택 여부 체크
            //---------------------------------------------------------------

            bool flagSelectAll = false;
            // Handle of the blank entry row, which is the last list item.
            int newRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);

            // With nothing selected, or only the blank row selected, every row is selected and
            // flagged. The flag lets a No answer below undo that selection.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                dataGrid1.SelectAll();
                flagSelectAll = true;
            }
            else if (dataGrid1.SelectedItems.Count == 1 &&
                dataGrid1.GetSelectedRowHandles()[0] == newRowHandle)
            {
                dataGrid1.SelectAll();
                flagSelectAll = true;
            }

            // The blank row is always removed from the selection, so the count shown in the prompt
            // covers real lines only.
            dataGrid1.UnselectItem(newRowHandle);
            // The prompt shows how many lines will be copied. A No answer returns false and clears
            // a select-all made here, leaving the user's own selection untouched.
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_COPY_YN,
                dataGrid1.SelectedItems.Count), Properties.Resources.Str00014) == MessageBoxResult.No)
            {
                if (flagSelectAll)
                {
                    dataGrid1.UnselectAll();
                }
                return false;
            }

            // 선택하지 않았으면 전체개수와 같도록 처리
            DataTable dtTableExport;
            // If every real line is selected, the whole table is copied and its last row dropped.
            // For example, with 5 rows (4 lines plus the blank) and 4 selected, this path runs;
            // with 2 selected, just those 2 rows are imported into an empty clone. Rows.Find
            // requires a primary key on m_dtTableDet.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1)
            {
                dtTableExport = m_dtTableDet.Copy();
                dtTableExport.Rows.RemoveAt(dtTableExport.Rows.Count - 1);
            }
            else
            {
                dtTableExport = m_dtTableDet.Clone();

                foreach (DataRowView dataRowView in dataGrid1.SelectedItems)
                {
                    dtTableExport.ImportRow(m_dtTableDet.Rows.Find(dataRowView[m_dbDet.KeyField2]));
                }
            }

            //---------------------------------------------------------------
            // 복사처리 루틴
            //---------------------------------------------------------------

            EstimateCopyDialog dialog = new EstimateCopyDialog(m_dtRowMst, dtTableExport);
            dialog.Owner = Owner;
            // Returns true whenever the dialog is accepted. The screen reloads onto the new
            // estimate only when the dialog reports a positive index and the user agrees. A
            // select-all made above stays selected either way.
            if (dialog.ShowDialog() == true)
            {
                int newMastIndex = dialog.NewMasterIndex;
                if (newMastIndex > 0)
                {
                    if (MsgBox.ShowYesNo(Properties.Resources.Str04078, Properties.Resources.Str04085, true) == MessageBoxResult.Yes)
                    {
                        RefreshDataTable(newMastIndex);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        ///   처리모듈-데이터 Export ( 매출전표/주문서 전표로 복사)
        /// </summary>
        /// <returns>신규 생성된 DB키</returns>
        private int DataExportMain(ExportDests _exportDest)
        {
            #region check auth

            // Input rights on the target screen are required. Without them, -1 is returned before
            // any data is touched.
            if (_exportDest == ExportDests.Sale)
            {
                bool isHaveAuth = GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, BizMode.SALE.ToString(),
                        AuthorityType.INPUT, false, true, true);
                if (!(isHaveAuth)) return -1;
            }
            else if (_exportDest == ExportDests.Order)
            {
                bool isHaveAuth = GVar.Auth.CheckAuth(typeof(SaleOrderSaveUC).Name, BizMode.SALE.ToString(),
                        AuthorityType.INPUT, false, true, true);
                if (!(isHaveAuth)) return -1;
            }

            #endregion

            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            // 복사 버튼문구
            string[] copyTargetTableTitle = { Properties.Resources.Str01036, Properties.Resources.Str04079 };
            // The title array is indexed by the enum's integer value, so its order must follow
            // ExportDests.
            string title = copyTargetTableTitle[(int)_exportDest];

            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04077);
                return -1;
            }

            // A customer code of 0 stops the export, because both target masters take ccode from
            // this box.
            if (fbCustomer.GetCodeToInt(0) == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04080);
                return -1;
            }

            // #1937. 고객에 대한 모두싸인 발송 확인
            if (GVar.ConfigDB.AddonModuSign && GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                // With both add-ons on, the customer's document check must pass before exporting.
                if (false == CustomersTable.CheckModuSignDoc_ExportTo(fbCustomer.GetCodeToInt(0), false))
                    return -1;
            }

            string msgcbox = string.Format(Properties.Resources.Str04082, title);            
            // A deal_state above 0 means the estimate was already exported, since
            // DataExportDetailCommon sets it to the destination's value plus one. In that case a
            // different confirmation text is shown.
            if (Convert.ToSByte(m_dtRowMst["deal_state"]) > 0)
            {
                msgcbox = Properties.Resources.Str04081;
            }

            if (MsgBox.ShowYesNo(msgcbox, Properties.Resources.Str04083 + title) == MessageBoxResult.No)
            {
                return -1;
            }

            Window dialog;
            if (_exportDest == ExportDests.Sale) dialog = new EstimateExportToSaleDialog(m_dtRowMst);
            else dialog = new EstimateExportToOrderDialog(m_dtRowMst);

            dialog.Owner = Owner;
            if (dialog.ShowDialog() != true)
            {
                return -1;
            }

            // Read while the dialog result is still at hand: whether to open the new slip's screen
            // after a successful export.
            bool jumpToGo = false;
            if (_exportDest == ExportDests.Sale)
                jumpToGo = ((EstimateExportToSaleDialog)dialog).ResultJumpToSale;
            else
                jumpToGo = ((EstimateExportToOrderDialog)dialog).ResultJumpToOrder;

            TableBase dbMst;
            if (_exportDest == ExportDests.Sale)
                dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            else
                dbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);

            DataTable dtTableMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
            // Empty row for the target master. DataExportMasterCommon fills it, and the detail
            // lines are linked to the midx it holds after insertion.
            DataRow dtRowMst = dbMst.GetNewRow(dtTableMst);

            // The master and detail rows are written in one transaction, so a failed line rolls
            // back the master row and the lines inserted before it.
            DbTransaction trans = GVar.Db.BeginTransaction();
            int newMastIndex;
            try
            {
                newMastIndex = DataExportMasterCommon(_exportDest, dbMst, dtRowMst, title, dialog);
                // -1 means the master failed validation or insertion, so nothing is kept.
                if (newMastIndex == -1)
                {
                    trans.Rollback();
                    return newMastIndex;
                }

                TableBase dbDet;
                if (_exportDest == ExportDests.Sale)
                    dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                else
                    dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
                // A failed detail export returns the no-selection value.
                if (!DataExportDetailCommon(_exportDest, title, newMastIndex, dtRowMst, dbDet, dialog))
                {
                    trans.Rollback();
                    return -1;
                }
                trans.Commit();
            }
            catch
            {
                // Any exception rolls back the transaction and is rethrown unchanged to the
                // caller.
                trans.Rollback();
                throw;
            }

            // When MdiChildShow hands back a different, already existing window, that window is
            // reloaded with the new key.
            if (jumpToGo)
            {
                if (_exportDest == ExportDests.Sale)
                {
                    // #1912 출력권한 설정에 따라 데이타 입력및 수정화면으로 이동
                    if (GVar.ConfigPC.GetValue("매출전표등록방식", "0").Equals("0"))
                    {
                        // Type A
                        MdiChildCommon newMDIChild = new SaleSaveUC(BizMode.SALE, (int)newMastIndex);
                        MdiChildCommon preExistMDIChild = ((MainWindow)Application.Current.MainWindow).MdiChildShow(newMDIChild);
                        if ((preExistMDIChild != null) && (preExistMDIChild != newMDIChild))
                        {
                            ((SaleSaveUC)preExistMDIChild).RefreshDataTable(newMastIndex, -1); // 기존창의 자료갱신만 적용함
                        }
                    }
                    else
                    {
                        // Type B
                        MdiChildCommon newMDIChild = new SaleSaveUC2(BizMode.SALE, (int)newMastIndex);
                        MdiChildCommon preExistMDIChild = ((MainWindow)Application.Current.MainWindow).MdiChildShow(newMDIChild);
                        if ((preExistMDIChild != null) && (preExistMDIChild != newMDIChild))
                        {
                            ((SaleSaveUC2)preExistMDIChild).RefreshDataTable(newMastIndex, -1, -1); // 기존창의 자료갱신만 적용함
                        }
                    }
                }
                else
                {
                    // Sales orders always open in SaleOrderSaveUC, with the same reload of an
                    // existing window.
                    MdiChildCommon newMDIChild = new SaleOrderSaveUC(BizMode.SALE, (int)newMastIndex);
                    MdiChildCommon preExistMDIChild = ((MainWindow)Application.Current.MainWindow).MdiChildShow(newMDIChild);
                    if ((preExistMDIChild != null) && (preExistMDIChild != newMDIChild))
                    {
                        ((SaleOrderSaveUC)preExistMDIChild).RefreshDataTable(newMastIndex, false); // 기존창의 자료갱신만 적용함
                    }
                }
            }

            // #1310 처리완료시 문서추적 정보 추가
            btnPrnSale.IsEnabled = true;
            btnSendEmail_Sale.IsEnabled = true;
            // Reached only after a commit. The deal-state label is rebuilt from the estimate's
            // midx and left empty when no name comes back.
            string dname = GetDealStateName(GMod.ConvertToInt(m_dtRowMst["midx"]));
            if (dname == string.Empty)
                lblDealStateName.Content = string.Empty;
            else
                lblDealStateName.Content = Properties.Resources.Str00545 + " " + dname;

            return newMastIndex;
        }

        /// <summary>
        ///   ( 견적서 처리완료 ) 기준 데이터 Export
        /// </summary>
        private int DataExportMasterCommon(ExportDests __exportDest, TableBase _dbMst,
            DataRow _dtRowMst, string _title, Window _dialog)
        {
            // Fills the target master row, validates it for an insert, inserts it and returns its
            // midx, or -1 on any failure. A failed validation shows the table's own message, or a
            // general one when the table has none.
            if (__exportDest == ExportDests.Sale)
            {
                if (!DataExportMasterAssignSale(_dtRowMst, _title, _dialog))
                    return -1;
            }
            else
            {
                if (!DataExportMasterAssignOrder(_dtRowMst, _title, _dialog))
                    return -1;
            }

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return -1;
            }
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }
            // The key is read from the row after InsertRow, so the detail lines receive whatever
            // midx the insert left there.
            return (int)_dtRowMst["midx"];
        }
        private bool DataExportMasterAssignSale(DataRow _dtRowMst, string _title, Window _dialog)
        {
            // The dialog must be the sale dialog created by DataExportMain. ocode comes from the
            // user's office, not the estimate's, and the method always returns true.
            EstimateExportToSaleDialog dialog = _dialog as EstimateExportToSaleDialog;
            _dtRowMst["dealdate"] = dialog.SaleDate;                        // 매출/발주일자
            _dtRowMst["ccode"] = fbCustomer.GetCodeToInt(0);                // 고객코드
            _dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;                 // 거래처 ( 등록자의 현재소속)
            _dtRowMst["input_type"] = (int)DataInputPath.ESTIMATE_EXPORT;   // 데이터 입력방식:견적서_파생
            if (dialog.ExceptBigo)                                          // 견적비고 제외체크면 매출전표에 비고를 넣지 않음
                _dtRowMst["remarks"] = string.Empty;
            else
                _dtRowMst["remarks"] = txtRemarks.Text;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;            // 데이터 생성자
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            return true;
        }
        private bool DataExportMasterAssignOrder(DataRow _dtRowMst, string _title, Window _dialog)
        {
            // Same mapping as for a sale, plus sales staff and project. The delivery date starts
            // equal to the order date, and the method always returns true.
            EstimateExportToOrderDialog dialog = _dialog as EstimateExportToOrderDialog;
            _dtRowMst["orddate"] = dialog.OrderDate;                        // 매출/발주일자
            _dtRowMst["deliverydate"] = dialog.OrderDate;                        // 배송일자
            _dtRowMst["ccode"] = fbCustomer.GetCodeToInt(0);                // 고객코드
            _dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;                 // 거래처 ( 등록자의 현재소속)
            _dtRowMst["charge_code"] = fbEmployee.GetCodeToInt(0);       // 영업담당
            _dtRowMst["input_type"] = (int)DataInputPath.ESTIMATE_EXPORT;   // 데이터 입력방식:견적서_파생
            if (dialog.ExceptBigo)                                          // 견적비고 제외체크면 주문서에 비고를 넣지 않음
                _dtRowMst["remarks"] = string.Empty;
            else
                _dtRowMst["remarks"] = txtRemarks.Text;
            _dtRowMst["gcode"] = fbProject.GetCodeToInt(0);              // 행사코드
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;            // 데이터 생성자
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            return true;
        }

        /// <summary>
        ///   ( 견적서 -> 매출전표/주문서 ) 공통상세데이터 Export
        /// </summary>
        private bool DataExportDetailCommon(ExportDests _exportDest, string _title,
            int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, Window _dialog)
        {
            // Builds one target line per estimate line, validating and inserting each. It returns
            // false on the first failure and leaves the rollback to DataExportMain.
            DataTable dtTableDet = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

            ProgressDialog progressDialog = new ProgressDialog();
            string message = _title + Properties.Resources.Str04087;
            // The progress maximum counts the blank entry row too, while the loop stops before it.
            progressDialog.Show(Owner, Properties.Resources.Str04088 + message, m_dtTableDet.Rows.Count);

            // Count - 1 skips the blank entry row. Each line's index also becomes its seq; for
            // example, row 0 becomes seq 1.
            for (int row = 0; row < m_dtTableDet.Rows.Count - 1; row++)
            {
                DataRow dtRowDet = _dbDet.GetNewRow(dtTableDet);
                if (_exportDest == ExportDests.Sale)
                {
                    DataExportDetailAssignSale(_mastIndex, row, dtRowDet, _dialog);
                }
                else
                {
                    DataExportDetailAssignOrder(_mastIndex, row, dtRowDet);
                }

                // The first invalid or failed line stops the loop. The caller rolls back the lines
                // already inserted.
                if (!_dbDet.IsValidInput(SaveMode.ADDNEW, dtRowDet))
                {
                    progressDialog.Close();
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    else
                        MessageBox.Show(Properties.Resources.Str03985);
                    return false;
                }
                // Each line is inserted together with the new master row passed in as _dtRowMst.
                if (!_dbDet.InsertRow(dtRowDet, _dtRowMst, true, false))
                {
                    progressDialog.Close();
                    return false;
                }
                progressDialog.Increase();
            }
            progressDialog.Close();

            // Once all lines are in, deal_state becomes the destination's integer value plus one.
            // UpdateMasterField runs only when ChangedAssign returns true.
            if (J3Main.DbObject.TableBase.ChangedAssign(m_dtRowMst, "deal_state", ((int)_exportDest + 1)))
            {
                UpdateMasterField("deal_state");
            }

            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
            return true;
        }
        private void DataExportDetailAssignSale(int mastIndex, int rowIndex, DataRow dtRowDet, Window _dialog)
        {
            EstimateExportToSaleDialog dialog = _dialog as EstimateExportToSaleDialog;
            string[] copyfields = { "pcode", "pname", "pnorm", "qty",
                                    "price", "sup_amt", "vat", "tot_amt",
                                    "box_qty", "bowl_qty", "pce_qty", "pricetype", "dc"
                                };
            // Remarks are copied only when the form setting is exactly "False"; the default "True"
            // leaves them out.
            if (m_cfgForm.GetValue("견적서_매출넘김비고제외", true.ToString()) == false.ToString())
            {
                copyfields = copyfields.Concat(new string[] { "remarks" }).ToArray();
            }

            TaxCalculateType calctype = (TaxCalculateType)cmbVattype.SelectedIndex;
            TaxType taxtype = (TaxType)Convert.ToSByte(m_dtTableDet.Rows[rowIndex]["tax_type"]);

            for (int i = 0; i < copyfields.Length; i++)
            {
                dtRowDet[copyfields[i]] = m_dtTableDet.Rows[rowIndex][copyfields[i]];
            }

            TaxType varRowTaxType;
            // On a zero-tax slip, normal-tax lines are stored in the sale as zero-tax, and other
            // tax types pass through. For example, slip ZERO_TAX with a NORMAL_TAX line gives
            // ZERO_TAX, while a normal slip keeps NORMAL_TAX.
            if (calctype == TaxCalculateType.ZERO_TAX && taxtype == TaxType.NORMAL_TAX)
                varRowTaxType = TaxType.ZERO_TAX;
            else
                varRowTaxType = taxtype;

            // Box price is carried only when the box-price add-on is on.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                dtRowDet["box_price"] = m_dtTableDet.Rows[rowIndex]["box_price"];
            }
            dtRowDet["dc"] = m_dtTableDet.Rows[rowIndex]["dc"];
            // The estimate's unit column maps to unit_det in the target.
            dtRowDet["unit_det"] = m_dtTableDet.Rows[rowIndex]["unit"];
            dtRowDet["midx"] = mastIndex;
            dtRowDet["seq"] = rowIndex + 1;
            dtRowDet["tax_type"] = varRowTaxType;
            // The storehouse comes from the export dialog; staff and project come from the
            // estimate screen's boxes.
            dtRowDet["scode"] = dialog.StorehouseCode;
            dtRowDet["charge_code"] = fbEmployee.GetCodeToInt(0);
            dtRowDet["gcode"] = fbProject.GetCodeToInt(0);
            dtRowDet["input_type"] = (int)DataInputPath.ESTIMATE_EXPORT;
            dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            dtRowDet["data_updater"] = GVar.LoginUser.UserCode;
            // When the target table has cost_self, each line looks up a purchase price by product
            // code and the user's office, so there is one query per line.
            if (dtRowDet.Table.Columns.Contains("cost_self"))
            {
                SaleDetTable db = new SaleDetTable(GVar.Db, BizMode.SALE);
                dtRowDet["cost_self"] = db.selectBuyprice(Convert.ToInt32(m_dtTableDet.Rows[rowIndex]["pcode"]), GVar.LoginUser.OfficeCode);
            }
        }
        private void DataExportDetailAssignOrder(int mastIndex, int rowIndex, DataRow dtRowDet)
        {
            // Unlike the sale mapping, tax_type and remarks are copied unchanged, with no zero-tax
            // conversion and no remarks setting.
            string[] copyfields = { "pcode", "pname", "pnorm", "qty", "price",
                                        "sup_amt", "vat", "tot_amt", "tax_type",
                                        "box_qty", "bowl_qty", "pce_qty", "remarks", "pricetype", "dc"
                                    };
            for (int i = 0; i < copyfields.Length; i++)
            {
                dtRowDet[copyfields[i]] = m_dtTableDet.Rows[rowIndex][copyfields[i]];
            }
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                dtRowDet["box_price"] = m_dtTableDet.Rows[rowIndex]["box_price"];
            }

            dtRowDet["midx"] = mastIndex;
            dtRowDet["seq"] = rowIndex + 1;
            dtRowDet["input_type"] = (int)DataInputPath.ESTIMATE_EXPORT;
            dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            dtRowDet["data_updater"] = GVar.LoginUser.UserCode;
            dtRowDet["dc"] = m_dtTableDet.Rows[rowIndex]["dc"];
            dtRowDet["unit_det"] = m_dtTableDet.Rows[rowIndex]["unit"];
        }

        /// <summary>
        /// 견적서 -> 구매발주
        /// </summary>
        /// <returns></returns>
        private bool ExportToBuyOrder()
        {
            // Building purchase-order lines needs the right to see supplier purchase information;
            // without it, nothing is done.
            if (GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                MsgBox.ShowInformation("주매입처 조회 권한이 없어 자동발주 할 수 없습니다.");
                return false;
            }

            // Same empty-row purge, blank-row rule and selection handling as in DataCopy.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04090);
                return false;
            }

            //---------------------------------------------------------------
            // 복사항목 선택 여부 체크
            //---------------------------------------------------------------

            bool flagSelectAll = false;
            int newRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);

            if (dataGrid1.SelectedItems.Count == 0)
            {
                dataGrid1.SelectAll();
                flagSelectAll = true;
            }
            else if (dataGrid1.SelectedItems.Count == 1 &&
                dataGrid1.GetSelectedRowHandles()[0] == newRowHandle)
            {
                dataGrid1.SelectAll();
                flagSelectAll = true;
            }

            dataGrid1.UnselectItem(newRowHandle);
            // A No answer clears only a select-all made here. After the dialog, the selection is
            // left as it is.
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04089,
                dataGrid1.SelectedItems.Count), Properties.Resources.Str00301) == MessageBoxResult.No)
            {
                if (flagSelectAll)
                {
                    dataGrid1.UnselectAll();
                }
                return false;
            }

            //---------------------------------------------------------------
            // 복사처리 루틴
            //---------------------------------------------------------------

            SaleOrderToBuyOrderDialog.BuyOrderMaster parent = new SaleOrderToBuyOrderDialog.BuyOrderMaster();
            // The estimate's own office and dates head the purchase order. The cast needs ocode to
            // hold an Int32.
            parent.OfficeCode = (int)m_dtRowMst["ocode"];
            parent.OrderDate = dtpEstiDate.DateTime;
            parent.DlivDate = dtpDlivDate.DateTime;

            // One item per selected row. The blank row was unselected above, so the array holds
            // real lines only. The casts require pcode as Int32 and the quantities as Double.
            SaleOrderToBuyOrderDialog.BuyOrderItem[] items = new SaleOrderToBuyOrderDialog.BuyOrderItem[
                                                            dataGrid1.SelectedItems.Count];
            int cnt = -1;
            foreach (DataRowView dataRowView in dataGrid1.SelectedItems)
            {
                cnt++;
                items[cnt] = new SaleOrderToBuyOrderDialog.BuyOrderItem();
                items[cnt].ProductCode = (int)dataRowView["pcode"];
                items[cnt].ProductName = dataRowView["pname"].ToString();
                items[cnt].ProductNorm = dataRowView["pnorm"].ToString();
                items[cnt].Quantity = (double)dataRowView["qty"];
                items[cnt].BoxQty = (double)dataRowView["box_qty"];
                items[cnt].BowlQty = (double)dataRowView["bowl_qty"];
                items[cnt].PieceQty = (double)dataRowView["pce_qty"];
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    // Pack sizes are set here only with the box-price add-on on.
                    items[cnt].PackQty = (int)dataRowView["packqty"];
                    items[cnt].BowlPackQty = (int)dataRowView["bowlpackqty"];
                }
                items[cnt].TaxType = (TaxType)Convert.ToSByte(dataRowView["tax_type"]);
                items[cnt].Remarks = dataRowView["remarks"].ToString();
                items[cnt].unit_det = dataRowView["unit"].ToString();
            }

            // The dialog opens in append mode with the form settings. On OK, the number of
            // selected lines is reported and true is returned.
            SaleOrderToBuyOrderDialog dialog = new SaleOrderToBuyOrderDialog(parent, items,
                                m_cfgForm, SaleOrderToBuyOrderDialog.CreateModes.APPEND_MODE);
            {
                dialog.Owner = Owner;
                if (dialog.ShowDialog() == true)
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04091, dataGrid1.SelectedItems.Count));
                    return true;
                }
                return false;
            }
        }

        #endregion
    }
}
