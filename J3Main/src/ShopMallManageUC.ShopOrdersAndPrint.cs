/*
 * Runs the order tab of the shop mall screen: it sets up the docking context menus, posts
 * head-office and branch documents for the selected shop orders, and prints two summary reports
 * from the same selection. On a batch run, the button handler first validates the selection with
 * ExportToOrdValid. That check reloads the office-customer link table into m_dtTable_OCustLink,
 * which OCustYn then queries. ShopOrderBatch_Mast then posts up to three documents per eligible
 * order, in a fixed order. ShopOrderBatch_Det and ShopOrderBatchMaster create each document, and
 * ShopOrderBatchRollBack deletes them by master key if any step fails, with failures collected in
 * m_dtTable_Err. The print handlers turn the selected midx values into a comma list, query grouped
 * rows into a print grid, and open a print dialog.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ShopMallManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShopMallManageUC : MdiChildCommon
    {
        #region 도킹UI 컨텍스트 메뉴

        /// <summary>
        /// 도킹UI - 거래처조회
        /// </summary>
        private void dockManager_Cust_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            // The as-cast gives null for any menu that is not an ItemContextMenu, and SetMenuState
            // ignores null, so all three docking managers can share the same handler body.
            ItemContextMenu _ItemMenu = (e.Menu as ItemContextMenu);

            SetMenuState(_ItemMenu);
        }

        /// <summary>
        /// 도킹UI - 제품조회
        /// </summary>
        private void dockManager_Prod_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            // Same shared menu setup as the customer docking manager.
            ItemContextMenu _ItemMenu = (e.Menu as ItemContextMenu);

            SetMenuState(_ItemMenu);
        }

        /// <summary>
        /// 도킹UI - 주문조회
        /// </summary>
        private void dockManager_Order_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            // Same shared menu setup as the customer docking manager.
            ItemContextMenu _ItemMenu = (e.Menu as ItemContextMenu);

            SetMenuState(_ItemMenu);
        }

        /// <summary>
        /// 문서 팝업 메뉴에 컨트롤명과 체크여부를 설정함.
        /// </summary>
        /// <param name="_Menu"></param>
        private void SetMenuState(ItemContextMenu _Menu)
        {
            // Menus of other types reach here as null and are left unchanged.
            if (_Menu == null)
                return;

            // Links 0 and 2 are expected to be check items. They are relabelled from resources
            // each time the menu opens, so the text follows the current resource set.
            var item1 = (_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0] as DevExpress.Xpf.Bars.BarCheckItemLink);
            item1.Item.Content = Properties.Resources.Str03182;

            var item2 = (_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2] as DevExpress.Xpf.Bars.BarCheckItemLink);
            item2.Item.Content = Properties.Resources.Str04496;

            // Links 1 and 3 are hidden on every opening, so the popup never shows those two
            // entries.
            _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;//설정분리 컨텍스트 default off
            _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;//프로파일 컨텍스트 default off
        }
        #endregion

        /// <summary>
        /// [본사-지점]주문처리 클릭-e
        /// </summary>
        private void btnShopOrderManage_Click(object sender, RoutedEventArgs e)
        {
            // Stops before any wait dialog or database work when the main precondition check
            // fails.
            if (OrdProc_MainIsValid() == false)
                return;

            //주문처리 유효성 체크
            WaitDialog _Wait = new WaitDialog(Application.Current.MainWindow, "주문처리 유효성 체크중..");
            // The wait dialog is closed on both branches before anything else runs. On failure,
            // focus returns to this control after the message box from the check.
            if (ExportToOrdValid() == false)
            {
                _Wait.Close();
                this.Focus();
                return;
            }
            else
            {
                _Wait.Close();
            }

            //주문처리
            m_dtTable_Err.Clear();

            // The wait cursor covers the whole synchronous batch, including the modal date dialog
            // that ShopOrderBatch_Mast opens first.
            this.Cursor = Cursors.Wait;
            ShopOrderBatch_Mast();
            this.Cursor = Cursors.Arrow;

            // The order grid is requeried so it shows the results of the batch.
            RefreshSheet_Ord();
        }

        /// <summary>
        /// [본사-지점]주문처리 유효성 체크
        /// </summary>
        /// <returns></returns>
        private bool ExportToOrdValid()
        {
            // Counts selected rows that pass every filter. The out codes from OCustYn are not used
            // here; only whether both links exist matters.
            int _iCnt = 0;
            int _iHeadCCode = -1;
            int _iBranchCCode = -1;

            /********************************/
            /* 사업장-거래처 연결 */            
            /********************************/

            //사업장-거래처 연결 테이블 조회
            SetOCustLinkDt();

            // Both a null table and an empty table block processing with the same message.
            if (m_dtTable_OCustLink == null)
            {
                System.Windows.MessageBox.Show("사업장-거래처 연결정보가 없기때문에\n\n주문처리를 실행 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            
            if (m_dtTable_OCustLink.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("사업장-거래처 연결정보가 없기때문에\n\n주문처리를 실행 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //선택한 자료를 임시테이블로 이동
            DataTable _dtTable_Temp = m_dtTable_Ord.Clone();

            foreach (object t in dataGrid_Ord.SelectedItems)
            {
                DataRow _Row = ((DataRowView)t).Row;

                _dtTable_Temp.Rows.Add(_Row.ItemArray);
            }

            _dtTable_Temp.DefaultView.Sort = "od_id DESC";

            //DataView를 통해 뽑아낸 새로운 DataTable가 리턴됨.
            _dtTable_Temp = _dtTable_Temp.DefaultView.ToTable(true);

            // A row counts only if all of these hold: its state is one of the five listed values,
            // its office differs from the login office, its salestate matches resource Str00491,
            // its charge_code is not "0", and OCustYn finds links in both directions.
            foreach (DataRowView dataRowView in dataGrid_Ord.SelectedItems)
            {
                //주문이 완료된 자료 체크
                if (dataRowView["state"].ToString() == "미입금"
                    || dataRowView["state"].ToString() == "입금"
                    || dataRowView["state"].ToString() == "배송준비중"
                    || dataRowView["state"].ToString() == "배송중"
                    || dataRowView["state"].ToString() == "배송완료")
                {
                    //자사제외(본사제외)
                    if (dataRowView["ocode"].ToString() != GVar.LoginUser.OfficeCode.ToString())
                    {
                        //본사자료 제외
                        if (dataRowView["salestate"].ToString() == Properties.Resources.Str00491)
                        {
                            //거래처의 주담당자 code = 0  또는 NULL
                            if (dataRowView["charge_code"].ToString() != "0")
                            {
                                _iBranchCCode = -1;
                                _iHeadCCode = -1;

                                //사업장-거래처 연결 체크
                                if (OCustYn(Convert.ToInt32(dataRowView["ocode"].ToString()), out _iHeadCCode, out _iBranchCCode))
                                {
                                    _iCnt++;
                                }
                            }
                        }
                    }
                }
            }

            // With no eligible row, the message lists the exclusion reasons and the batch never
            // starts.
            if (_iCnt == 0)
            {
                MessageBox.Show("선택한 주문자료 중 주문처리할 자료가 없습니다.\n\n" +
                                "※ 제외대상은 다음과 같습니다.\n\n" +
                                "1. 완납자료\n" + "2. 본사자료\n" + "3. 거래처의 [주담당자]가 아직 [미지정]인 경우\n" + "4. 본사-지점간 거래처연결이 아직 [미연결]상태인 경우", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 사업장-거래처 연결테이블 조회
        /// </summary>
        private void SetOCustLinkDt()
        {
            // Cleared first, so a table from an earlier run is never kept if the new query does
            // not complete.
            m_dtTable_OCustLink = null;

            string _sSql = string.Empty;
            // Loads every link with no filter. OCustYn filters this table in memory, once per
            // order.
            _sSql = "SELECT a.ocode_from, a.ocode_to, a.ccode";
            _sSql = _sSql + " FROM ocustlink AS a";
            _sSql = _sSql + " ORDER BY a.ocode_from, a.ocode_to";
            m_dtTable_OCustLink = GVar.Db.GetDataTable(_sSql, true, false);
        }

        /// <summary>
        /// 사업장-거래처 연결 체크
        /// </summary>
        /// <returns></returns>
        private bool OCustYn(int _iOcode, out int _iHeadCCode, out int _iBranchCCode)
        {
            // Returns true only when both directions are linked. Each out code stays -1 when its
            // direction has no row.
            bool _bOcust = true;

            _iHeadCCode = -1;
            _iBranchCCode = -1;

            string _sFilter = string.Empty;

            //본사 : 지사시점에서 본사코드(ccode_by)
            _sFilter = "ocode_from" + " = " + GVar.LoginUser.OfficeCode.ToString();
            _sFilter = _sFilter + " and ocode_to" + " = " + _iOcode.ToString();
            DataRow[] _dRowFromHead = m_dtTable_OCustLink.Select(_sFilter);

            if (_dRowFromHead.Length == 0)
            {
                _bOcust = false;
            }
            else
            {
                // Only the first matching row is used. The direct int cast requires ccode to be an
                // int column.
                _iHeadCCode = (int)_dRowFromHead[0]["ccode"];
            }

            //지사 : 본사시점에서 지사코드(ccode_by)
            _sFilter = string.Empty;
            // Reverse lookup: for the same example the filter is "ocode_to = 1 and ocode_from =
            // 5", which gives the branch's customer code for the head office.
            _sFilter = "ocode_to" + " = " + GVar.LoginUser.OfficeCode.ToString();
            _sFilter = _sFilter + " and ocode_from" + " = " + _iOcode.ToString();
            DataRow[] _dRowFromBranch = m_dtTable_OCustLink.Select(_sFilter);

            if (_dRowFromBranch.Length == 0)
            {
                _bOcust = false;
            }
            else
            {
                _iBranchCCode = (int)_dRowFromBranch[0]["ccode"];
            }

            // Both lookups always run, so each out code is filled whenever its own direction
            // exists, even when the method returns false.
            return _bOcust;
        }

        /// <summary>
        /// 본사-지점(주문처리)
        /// </summary>
        private void ShopOrderBatch_Mast()
        {
            // The dialog supplies the posting date, the date type and the head storehouse.
            // Cancelling returns before any row is processed, and no summary is shown.
            ShopMallOrderToSaleDialog _Dlg = new ShopMallOrderToSaleDialog(false, true, true);
            _Dlg.Owner = this.Owner;

            // The dialog gets the login office code.
            _Dlg.m_iOcode = GVar.LoginUser.OfficeCode;

            if (_Dlg.ShowDialog() != true)
            {
                return;
            }

            #region 출고매출처리

            // These results are read only after the dialog returned true.
            DateTime _destDate = _Dlg.ResultDate;
            int _iDateType = _Dlg.ResultDateType;
            int _iStorehouse_Code = _Dlg.ResultStorehouseCode;

            int _iHeadCCode = -1;
            int _iBranchCCode = -1;
            // Master keys of the three documents. A value other than -1 means that master row was
            // inserted and must be deleted if the order fails.
            int _iBranchSaleKey = -1;
            int _iBranchBuyKey = -1;
            int _iHeadBuyKey = -1;

            bool _bHeadSale_Yn = false;
            bool _bBranchBuy_Yn = false;
            bool _bBranchSale_Yn = false;

            string _sHBigo = String.Empty;

            // iTotal counts orders that passed the filters; iCnt counts orders whose third posting
            // succeeded. The two are compared for the final message.
            int iTotal = 0;
            int iCnt = 0;
            string _sBatchMsg = string.Empty;

            LoadDataReceipt();

            // With no selection the loop is skipped. Both counters stay 0, so the success message
            // is shown.
            if (dataGrid_Ord.SelectedItems.Count > 0)
            {
                decimal dSelectCount = Convert.ToDecimal(dataGrid_Ord.SelectedItems.Count);

                // The progress maximum is the number of selected rows, and it advances once per
                // distinct row processed.
                ProgressDialog pd = new ProgressDialog();
                pd.Show(this.Owner, "[본사-지사간] 일괄 주문 처리중...", (double)dSelectCount);

                // Clone copies only the schema, and rows are copied by value. Sorting by od_id
                // DESC and then ToTable(true) gives a new table in that order, with fully
                // identical rows merged, so each order is posted once, newest od_id first.
                DataTable _dtTable_Temp = m_dtTable_Ord.Clone();

                foreach (object t in dataGrid_Ord.SelectedItems)
                {
                    DataRow _Row = ((DataRowView)t).Row;

                    _dtTable_Temp.Rows.Add(_Row.ItemArray);
                }

                _dtTable_Temp.DefaultView.Sort = "od_id DESC";

                //DataView를 통해 뽑아낸 새로운 DataTable가 리턴됨.
                _dtTable_Temp = _dtTable_Temp.DefaultView.ToTable(true);

                // Applies the same filters as ExportToOrdValid, except for the office comparison.
                foreach (DataRow dataRowView in _dtTable_Temp.Rows)
                {
                    pd.Increase();

                    //주문이 완료된 자료만
                    if (dataRowView["state"].ToString() == "미입금"
                       || dataRowView["state"].ToString() == "입금"
                       || dataRowView["state"].ToString() == "배송준비중"
                       || dataRowView["state"].ToString() == "배송중"
                       || dataRowView["state"].ToString() == "배송완료")
                    {
                        //본사자료 제외
                        if (dataRowView["salestate"].ToString() == Properties.Resources.Str00491)
                        {
                            //거래처의 주담당자 code = 0  또는 NULL
                            if (dataRowView["charge_code"].ToString() != "0")
                            {
                                // Counted before the link check and before GetOrderToSaleTable. An
                                // order that fails either check lowers the success ratio but adds
                                // no row to the error table.
                                iTotal++;
                                _iHeadCCode = -1;
                                _iBranchCCode = -1;

                                //사업장-거래처 연결 체크
                                if (OCustYn(Convert.ToInt32(dataRowView["ocode"].ToString()), out _iHeadCCode, out _iBranchCCode)
                                   && GetOrderToSaleTable(dataRowView["midx"].ToString()))
                                {
                                    // The format has seven slots and the last two are empty, so
                                    // the remark is the five parts joined. It holds the order
                                    // time, the orderer name and the charge person inside braces.
                                    _sBatchMsg = string.Format("{0}{1}{2}{3}{4}{5}{6}", "[본사-지사]", "가 주문처리", 
                                        "{주문일시 : " + dataRowView["od_time"].ToString(),
                                        ",주문자명 : " + dataRowView["s_name"].ToString(),
                                        ",주문담당자 : " + dataRowView["charge_name"].ToString() + "}", string.Empty, string.Empty);

                                    //==================================================
                                    // [본사 -> 지사]주문처리
                                    //==================================================
                                    _bHeadSale_Yn = false;
                                    // Flags and keys are reset for every order, so the rollback
                                    // below only touches documents created for this order.
                                    _bBranchBuy_Yn = false;
                                    _bBranchSale_Yn = false;

                                    _iHeadBuyKey = -1;
                                    _iBranchSaleKey = -1;
                                    _iBranchBuyKey = -1;
                                    // Step one posts under the login office, with the head-side
                                    // customer and the dialog storehouse, as BizMode.SALE. Its key
                                    // is set as soon as the master row exists, so a later detail
                                    // failure can still be rolled back.
                                    if (ShopOrderBatch_Det(_destDate, _iDateType
                                                            , GVar.LoginUser.OfficeCode
                                                            , _iHeadCCode, _iStorehouse_Code, _sBatchMsg
                                                            , Convert.ToInt32(dataRowView["charge_code"].ToString()), (int)BizMode.BUY, BizMode.SALE, out _iHeadBuyKey))
                                    {
                                        _bHeadSale_Yn = true;
                                    }
                                    else
                                    {
                                        _bHeadSale_Yn = false;
                                        // The error row is keyed by od_id, not midx.
                                        SetErrDataTable(dataRowView["od_id"].ToString(), "본사매출처리시 오류가 발생하였습니다.");
                                    }

                                    //==================================================
                                    // [지사 ->본사]주문처리
                                    //==================================================
                                    if (_bHeadSale_Yn)
                                    {
                                        _iBranchSaleKey = -1;
                                        // Step two runs only after step one succeeded. It posts
                                        // under the order's office, with the branch-side customer
                                        // and the order's scode as storehouse, as BizMode.BUY. The
                                        // SALE office type makes ShopOrderBatch_Det write the
                                        // charge code into the order master row.
                                        if (ShopOrderBatch_Det(_destDate, _iDateType
                                                                , Convert.ToInt32(dataRowView["ocode"].ToString())
                                                                , _iBranchCCode, Convert.ToInt32(dataRowView["scode"].ToString()), _sBatchMsg
                                                                , Convert.ToInt32(dataRowView["charge_code"].ToString()), (int)BizMode.SALE, BizMode.BUY, out _iBranchSaleKey))
                                        {
                                            _bBranchBuy_Yn = true;
                                        }
                                        else
                                        {
                                            _bBranchBuy_Yn = false;
                                            SetErrDataTable(dataRowView["od_id"].ToString(), "지사매입처리시 오류가 발생하였습니다.");
                                        }
                                    }


                                    //==================================================
                                    // [본사 <->지사]주문처리
                                    //==================================================
                                    if (_bHeadSale_Yn && _bBranchBuy_Yn)
                                    {
                                        _iBranchBuyKey = -1;
                                        // Step three posts from the order's midx, using its own
                                        // storehouse and VAT type. Its key is rolled back as
                                        // BizMode.SALE below.
                                        if (ExportToSaleBatch_Det(dataRowView["midx"].ToString(), _destDate, _iDateType
                                                                   , Convert.ToInt32(dataRowView["scode"].ToString())
                                                                   , Convert.ToInt32(dataRowView["vattype"]) //1.과세, 2.영세 -> 0.내부포함, 1.별도설정, 2.별도미설정(부가세없음), 3.영세율
                                                                   , Convert.ToInt32(dataRowView["charge_code"].ToString()), out _iBranchBuyKey))
                                        {
                                            //---------------------------
                                            //지사 매출 - 수금처리
                                            //---------------------------
                                            if (dataRowView["prepayment"].ToString() == "0" && dataRowView["deposit"].ToString() == "True" && GMod.ConvertToDouble(dataRowView["deposit_price"].ToString()) + GMod.ConvertToDouble(dataRowView["use_point"].ToString()) != 0)
                                            {
                                                SaveRecv(_iBranchBuyKey, dataRowView, _destDate, Convert.ToInt32(dataRowView["charge_code"].ToString()));
                                            }

                                            //---------------------------
                                            //배송확정 체크
                                            //---------------------------
                                            if (_sHBigo == string.Empty)
                                            {
                                                _bBranchSale_Yn = true;
                                            }

                                            // Counted as a success whenever step three posts,
                                            // whether or not a receipt was saved.
                                            iCnt++;
                                        }
                                        else
                                        {
                                            _bBranchSale_Yn = false;
                                            SetErrDataTable(dataRowView["od_id"].ToString(), "지사매출처리시 오류가 발생하였습니다.");
                                        }
                                    }

                                    //==================================================
                                    // 모두 성공하지 못하였을 경우 RollBack
                                    //==================================================
                                    if (!(_bHeadSale_Yn && _bBranchBuy_Yn && _bBranchSale_Yn))
                                    {
                                        if (_iHeadBuyKey != -1)
                                        {
                                            //본사 출고 -> RollBack
                                            ShopOrderBatchRollBack(_iHeadBuyKey, BizMode.SALE);
                                        }

                                        if (_iBranchSaleKey != -1)
                                        {
                                            //지사 주문 -> RollBack
                                            ShopOrderBatchRollBack(_iBranchSaleKey, BizMode.BUY);
                                        }

                                        if (_iBranchBuyKey != -1)
                                        {
                                            //지사 매출 -> RollBack
                                            ShopOrderBatchRollBack(_iBranchBuyKey, BizMode.SALE);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //프로그래스바 닫기
                pd.Close();
            }

            // A gap between attempted and successful orders opens the error dialog with the count
            // summary. Otherwise only the short float message is shown.
            if (iTotal != iCnt)
            {
                ShowErrDataTable("※ 처리대상 " + iTotal.ToString() + "건 중 " + iCnt.ToString() + "건 성공");
            }
            else
            {
                FloatMsg.Show(Properties.Resources.Str04060, this);
            }

            m_cfgForm.GetValue("출고장자동출력", "False");

            #endregion
        }

        /// <summary>
        /// 본사-지점 주문처리_상세처리 - e
        /// </summary>
        /// <returns></returns>
        private bool ShopOrderBatch_Det(DateTime _destDate, int _IDateType, int _iOcode,
                                        int _iCcode, int _sCode, string _sBigo, int _iCharge_Code,
                                        int _iOfficeType, BizMode _bizMode, out int _iSaleKey)
        {
            // The customer's VAT type is read on every call and passed to each detail line.
            int iVatType = Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT vattype FROM customers WHERE code = " + _iCcode.ToString(), false));

            // Stays -1 unless the master insert succeeds.
            _iSaleKey = -1;
            DateTime dDate;

            int _iSeq = -1;

            // Date type 0 uses the date chosen in the dialog; any other value uses the order
            // master's orddate.
            if (_IDateType == 0)
            {
                dDate = _destDate;
            }
            else
            {
                dDate = (DateTime)m_dtRowOrdMst["orddate"];
            }

            //===============================
            //(주)출고매출
            //===============================
            //마스터의 데이터로우 생성.
            DataRow _dtRowMst = null;
            // The master row is built on an empty table with the target schema. The same bizMode
            // decides which master table ShopOrderBatchRollBack later deletes from.
            TableBase _dbMst = new SaleMstTable(GVar.Db, _bizMode);
            DataTable _dtTableMst = GVar.Db.GetEmptyDataTable(_dbMst.TableName);
            _dtRowMst = _dbMst.GetNewRow(_dtTableMst);

            //마스터의 데이터로우의 키
            _iSeq = ShopOrderBatchMaster(_dbMst, _dtRowMst, dDate, _iOcode, _iCcode, _sBigo, _bizMode);
            // The out key is set right after the master insert, and -1 means the insert failed.
            // The detail lines are then not posted.
            _iSaleKey = _iSeq;

            if (_iSeq == -1)
            {
                return false;
            }

            //(주)출고디테일
            //디테일의 데이터로우 생성.
            DbObject.SaleOrderDetTable _dbDet = new DbObject.SaleOrderDetTable(GVar.Db, _bizMode, BelnenorMakeType.BASIC);

            string _sFilter = string.Empty;
            string _sSort = string.Empty;
            // Only lines with a remaining quantity are posted, in seq order. If no line qualifies,
            // the master row is kept and the method still returns true.
            _sFilter = "remainder_qty > 0";
            _sSort = "seq";
            DataRow[] _dtDetRowArr = m_dtTableOrdDet.Select(_sFilter, _sSort);

            TableBase dbItem = null;
            DataTable tableItem = null;

            //===========================================================
            // 출고 매출 -> [본사(지사)]
            //===========================================================
            dbItem = new SaleDetTable(GVar.Db, _bizMode);
            // Every detail row comes from this one empty table, with the same bizMode as the
            // master.
            tableItem = GVar.Db.GetEmptyDataTable(dbItem.TableName);

            #region 일반-출고 처리
            {
                // Only the branch-purchase call, with office type SALE, writes the charge code.
                // AcceptChanges marks the shared order row unchanged after the edit.
                if (_iOfficeType == (int)BizMode.SALE)
                {
                    m_dtRowOrdMst["charge_code"] = _iCharge_Code;
                    m_dtRowOrdMst.AcceptChanges();
                }

                // Line numbers start at 1. The first failing line returns false and leaves the
                // master and earlier lines for the caller's rollback.
                for (int t = 0; t < _dtDetRowArr.Length; t++)
                {
                    // The cast requires remainder_qty to be a double column. The full remaining
                    // quantity is posted.
                    double dRealOrdQty = (double)_dtDetRowArr[t]["remainder_qty"];

                    DataRow dtRowItem = dbItem.GetNewRow(tableItem);

                    if (!ExportToSaleDetail(t + 1, _dtDetRowArr[t], dtRowItem, _dtRowMst, dbItem, dRealOrdQty, _sCode, iVatType, _bizMode, _iCharge_Code))
                    {
                        return false;
                    }
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 주문처리 - Master
        /// </summary>
        /// <returns></returns>
        private int ShopOrderBatchMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _iOcode, int _iCCode,
                                         string _sBigo, BizMode _bizMode)
        {
            // The master is stamped with the order-export input path, the remark and the login
            // user as both creator and updater.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _iCCode;
            _dtRowMst["ocode"] = _iOcode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = _sBigo;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // A validation failure shows the table's own message, or a generic resource message
            // when that is empty, and returns -1 so the caller skips the detail lines.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbMst.LastInvalidErrMessage, Properties.Resources.Str01055);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // midx is read back from the row after the insert, and becomes the key used for the
            // details and for rollback.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 본사-지점주문처리 - 롤백
        /// </summary>
        private void ShopOrderBatchRollBack(int _iKey, BizMode _bizMode)
        {
            string _sSql = string.Empty;
            string _sMTable = string.Empty;
            string _sDTable = string.Empty;

            // SALE maps to sale_m and sale_d; every other mode maps to buy_m and buy_d.
            if (_bizMode == BizMode.SALE)
            {
                _sMTable = "sale_m";
                _sDTable = "sale_d";
            }
            else
            {
                _sMTable = "buy_m";
                _sDTable = "buy_d";
            }

            DataTable dataTable = null;

            _sSql = "";
            // Lists the seq of each detail line under the given master.
            _sSql = _sSql + "SELECT m.midx, d.seq";
            _sSql = _sSql + " FROM " + _sMTable + " AS m";
            _sSql = _sSql + " INNER JOIN " + _sDTable + " AS d";
            _sSql = _sSql + " ON m.midx = d.midx";
            _sSql = _sSql + " WHERE";
            _sSql = _sSql + " m.midx" + " = " + _iKey.ToString();

            dataTable = GVar.Db.GetDataTable(_sSql, true, false);

            // A null result returns without deleting anything.
            if (dataTable == null)
            {
                return;
            }

            // A master with no detail rows gives no rows through the inner join, so it is deleted
            // directly in the else branch.
            if (dataTable.Rows.Count > 0)
            {
                //마스터의 데이터로우 생성.
                SaleMstTable dbMst = new SaleMstTable(GVar.Db, _bizMode);

                //디테일의 데이터로우 생성.
                SaleDetTable dbDet = new SaleDetTable(GVar.Db, _bizMode);

                // Detail lines are deleted one at a time. The loop stops at the first failed
                // delete, and DeleteEmptyMaster is still called afterwards.
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    if (!dbDet.DeleteRow(_iKey.ToString(), dataTable.Rows[i]["seq"].ToString(), true))
                        break;
                }

                dbMst.DeleteEmptyMaster(_iKey);
            }
            else
            {
                new SaleMstTable(GVar.Db, _bizMode).DeleteEmptyMaster(_iKey);
            }
        }

        /// <summary>
        /// 공장별 옵션설정
        /// </summary>
        private void btnFactoryOption_Click(object sender, RoutedEventArgs e)
        {
            // The window edits the third grid configuration. Both print grids restore their layout
            // once the modal window closes.
            new ShopMallFactoryOptionWindow(m_cfgGrids[2])
            {
                Owner = this.Owner
            }.ShowDialog();


            dataGrid_OrdPrint.RestoreLayout();
            dataGrid_ProdOrdPrint.RestoreLayout();
        }

        #region 주문처리 팝업(주문합계장)

        /// <summary>
        /// 주문합계장 출력 - 팝업버튼
        /// </summary>
        private void btnOrderPrint_Click(object sender, RoutedEventArgs e)
        {
            // j tracks the position so that the last midx gets no trailing comma. Selected midx
            // values 12, 15 and 20 give "12,15,20".
            int j = 0;
            string cds = string.Empty;

            if (OrderPrint_IsValid() == false)
                return;

            foreach (DataRowView item in dataGrid_Ord.SelectedItems)
            {
                j++;

                if (j == dataGrid_Ord.SelectedItems.Count)
                    cds += string.Format("{0}", item.Row["midx"].ToString());
                else
                    cds += string.Format("{0},", item.Row["midx"].ToString());
            }

            // Guards the query against an empty list.
            if (cds == string.Empty) return;

            RefreshSheet_OrdPrint(cds);
            // Printing happens only when the query returned a table with rows.
            if (m_dtTable_OrdPrint == null) return;

            if (m_dtTable_OrdPrint.Rows.Count > 0)
            {
                PrintOrderSum();
            }
        }

        /// <summary>
        /// 팝업출력 자료여부 검사
        /// </summary>
        /// <returns></returns>
        private bool OrderPrint_IsValid()
        {
            // Both print buttons share this check, which needs a loaded order table and at least
            // one selected row.
            if (m_dtTable_Ord == null)
            {
                System.Windows.MessageBox.Show("주문내역이 조회되지 않았습니다!", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid_Ord.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("출력할 주문자료가 선택되지 않았습니다!", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 팝업 그리드 조회
        /// </summary>
        private void RefreshSheet_OrdPrint(string _sCodes)
        {
            //조회SQL 생성하기
            string _sSql = GetSelectSql_OrdPrint();

            //선택 필터링
            string _sTmp = string.Empty;
            // The built filter starts with " AND". Substring(4) removes those four characters, so
            // " AND m.midx in (12,15) " becomes " m.midx in (12,15) " after WHERE.
            _sTmp += string.Format(" AND m.midx in ({0}) ", _sCodes);

            if (_sTmp != string.Empty)
            {
                _sSql = _sSql + " WHERE" + _sTmp.Substring(4);
            }

            //GroupBy
            _sSql = _sSql + " GROUP BY"
                          + " p.code1,"
                          + " p.name,"
                          + " p.norm,"
                          + " o.comp_name,"
                          + " pc.name,"
                          + " e.name,"
                          + " h.name,"
                          + " pc.factoryorder,"
                          + " p.factoryorder";

            //Sort By
            _sSql = _sSql + " ORDER BY"
                          + " CASE pc.factoryorder WHEN 0 THEN 999999999 ELSE pc.factoryorder END,"
                          + " CASE p.factoryorder WHEN 0 THEN 999999999 ELSE p.factoryorder END,"
                          + " p.name";

            //조회하기
            if (m_dtTable_OrdPrint != null)
            {
                // The previous result is disposed before it is replaced and rebound.
                m_dtTable_OrdPrint.Dispose();
            }

            m_dtTable_OrdPrint = GVar.Db.GetDataTable(_sSql, true, false);

            dataGrid_OrdPrint.ItemsSource = m_dtTable_OrdPrint;
        }

        /// <summary>
        /// 팝업 조회조건 Query 생성
        /// </summary>
        /// <returns></returns>
        private string GetSelectSql_OrdPrint()
        {
            string _sSql = string.Empty;

            // Inner joins drop any order line missing a product, category, customer, charge
            // employee or storehouse. Lines with pcode 1 are excluded. confirm is an empty column
            // for the printout.
            _sSql = ""
            + "SELECT"
            + " p.code1,"
            + " p.name AS p_name,"
            + " p.norm, SUM(d.qty) AS qty,"
            + " SUM(d.tot_amt) as tot_amt,"
            + " o.comp_name AS o_name,"
            + " pc.name AS prodcate_name,"
            + " e.name AS cust_name,"
            + " h.name AS store_name,"
            + " '' AS confirm"
            + " FROM sale_ord_m AS m"
            + " INNER JOIN sale_ord_d AS d ON m.midx = d.midx AND d.pcode <> 1"
            + " INNER JOIN offices AS o ON o.code = m.ocode"
            + " INNER JOIN product_m AS p ON p.code = d.pcode"
            + " INNER JOIN product_category AS pc ON pc.code = p.prod_cate_code"
            + " INNER JOIN sale_ord_s AS s ON m.midx = s.midx"
            + " INNER JOIN customers AS c ON m.ccode = c.code"
            + " INNER JOIN employees AS e ON c.charge_code = e.code"
            + " INNER JOIN storehouses AS h ON e.scode = h.code";

            return _sSql;
        }

        /// <summary>
        /// 프린트 다이얼로그
        /// </summary>
        private void PrintOrderSum()
        {
            // Users without the print permission get a notice, and no dialog opens.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            string strFooter = string.Empty;
            // The grand total of tot_amt is shown with grouping and up to five decimals, so
            // 1234567.5 prints as "1,234,567.5". It goes in the header's left text.
            strFooter = "주문합계금액 : " + string.Format("{0:#,##0.#####}", (double)(m_dtTable_OrdPrint.Compute("SUM(tot_amt)", string.Empty)));

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = "주문합계장";
            // The order summary prints in landscape.
            content.IsLandscape = true;
            content.Header.LeftText = strFooter;

            dataGrid_OrdPrint.PrintDialog(content, false, null, true);
        }
        #endregion

        #region 주문처리 팝업(상품주문장)

        /// <summary>
        ///  상품주문장 출력 - 팝업버튼
        /// </summary>
        private void btnProdOrderPrint_Click(object sender, RoutedEventArgs e)
        {
            int j = 0;
            string cds = string.Empty;

            if (OrderPrint_IsValid() == false)
                return;

            foreach (DataRowView item in dataGrid_Ord.SelectedItems)
            {
                j++;

                if (j == dataGrid_Ord.SelectedItems.Count)
                    cds += string.Format("{0}", item.Row["midx"].ToString());
                else
                    cds += string.Format("{0},", item.Row["midx"].ToString());
            }

            // Same midx list and guards as the order summary print.
            if (cds == string.Empty) return;

            RefreshSheet_ProdOrdPrint(cds);
            if (m_dtTable_ProdOrdPrint == null) return;

            if (m_dtTable_ProdOrdPrint.Rows.Count > 0)
            {
                PrintProdOrderSum();
            }
        }
        /// <summary>
        /// 팝업 그리드 조회
        /// </summary>
        private void RefreshSheet_ProdOrdPrint(string _sCodes)
        {
            //조회SQL 생성하기
            string _sSql = GetSelectSql_ProdOrdPrint(_sCodes);

            //선택 필터링
            string _sTmp = string.Empty;
            // Same " AND" prefix removal as in RefreshSheet_OrdPrint.
            _sTmp += string.Format(" AND m.midx in ({0}) ", _sCodes);

            if (_sTmp != string.Empty)
            {
                _sSql = _sSql + " WHERE" + _sTmp.Substring(4);
            }

            //GroupBy
            _sSql = _sSql + " GROUP BY CONCAT(c.comp_name,'/',e.name), h.name, tran.transport_msg, p.name, p.norm, m.ccode";

            //Sort By
            _sSql = _sSql + " ORDER BY"
                          + " CASE c.factoryorder WHEN 0 THEN 999999999 ELSE c.factoryorder END,"
                          + " m.ccode,"
                          + " CASE pc.factoryorder WHEN 0 THEN 999999999 ELSE pc.factoryorder END,"
                          + " CASE p.factoryorder WHEN 0 THEN 999999999 ELSE p.factoryorder END,"
                          + " p.name";

            //조회하기
            if (m_dtTable_ProdOrdPrint != null)
            {
                // The previous result is disposed before it is replaced.
                m_dtTable_ProdOrdPrint.Dispose();
            }

            m_dtTable_ProdOrdPrint = GVar.Db.GetDataTable(_sSql, true, false);

            dataGrid_ProdOrdPrint.ItemsSource = m_dtTable_ProdOrdPrint;

            // 조회 처음 Row에 확장 그룹이 펼쳐져 있음 버그 수정
            dataGrid_ProdOrdPrint.ClearGrouping();

            if (m_dtTable_ProdOrdPrint.Rows.Count > 0)
            {
                // Grouping is rebuilt only when there are rows: first by header, then by transport
                // message, with all groups expanded.
                dataGrid_ProdOrdPrint.Columns["header"].GroupIndex = 0;
                dataGrid_ProdOrdPrint.Columns["transport_msg"].GroupIndex = 1;
                dataGrid_ProdOrdPrint.ExpandAllGroups();
            }
        }

        /// <summary>
        /// 팝업 조회조건 Query 생성
        /// </summary>
        /// <returns></returns>
        private string GetSelectSql_ProdOrdPrint(string _sCodes)
        {
            string _sSql = string.Empty;

            // The tran subquery takes the MAX transport_msg per customer among the selected orders
            // only, so each customer gets a single message. Price is averaged across the grouped
            // lines.
            _sSql = ""
            + "SELECT"
            + " CONCAT(c.comp_name,'/',e.name) AS header, "
            + " tran.transport_msg, h.name AS store_name, p.name AS p_name, "
            + " p.norm, sum(d.qty) as qty, avg(d.price) as price, sum(d.tot_amt) as tot_amt, m.ccode "
            + " FROM sale_ord_m AS m"
            + " INNER JOIN sale_ord_d AS d ON m.midx = d.midx AND d.pcode <> 1"
            + " INNER JOIN offices AS o ON o.code = m.ocode"
            + " INNER JOIN product_m AS p ON p.code = d.pcode"
            + " INNER JOIN product_category AS pc ON pc.code = p.prod_cate_code"
            + " INNER JOIN sale_ord_s AS s ON m.midx = s.midx"
            + " INNER JOIN customers AS c ON m.ccode = c.code"
            + " INNER JOIN employees AS e ON c.charge_code = e.code"
            + " INNER JOIN storehouses AS h ON e.scode = h.code"
            + " INNER JOIN (SELECT a.ccode, MAX(a.transport_msg) AS transport_msg"
            + " FROM sale_ord_m AS a"
            + " WHERE"
            + " a.midx IN (" + _sCodes + ")"
            + " GROUP BY a.ccode) AS tran ON m.ccode = tran.ccode";

            return _sSql;
        }

        /// <summary>
        /// 프린트 다이얼로그
        /// </summary>
        private void PrintProdOrderSum()
        {
            // Same print permission check as the order summary.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // The two group columns are shown only for the printout and hidden again after
            // PrintDialog returns.
            colPOP_header.Visible = true;
            colPOP_transport_msg.Visible = true;

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = "상품주문장";
            // Marks the header as a shop order printout, printed in portrait.
            content.Header.ShopOrderYn = true;
            content.IsLandscape = false;

            dataGrid_ProdOrdPrint.PrintDialog(content, false, null, true);

            colPOP_header.Visible = false;
            colPOP_transport_msg.Visible = false;
        }
        #endregion

        /// <summary>
        /// 에러테이블 새로우 추가
        /// </summary>
        /// <param name="_sOd_id"></param>
        /// <param name="_sMsg"></param>
        private void SetErrDataTable(string _sOd_id, string _sMsg)
        {
            // The order id is stored in the midx column of the error table, which ShowErrDataTable
            // passes to the error dialog.
            DataRow drow = m_dtTable_Err.NewRow();
            drow["midx"] = _sOd_id;
            drow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(drow);
        }

        /// <summary>
        /// 에러대화상자 보기
        /// </summary>
        /// <param name="_sMsg"></param>
        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog shows the shared error table with the count summary as its total message.
            SLinkerErrDialog _errDialog = new SLinkerErrDialog(3);
            _errDialog.m_dtTable = m_dtTable_Err;
            _errDialog.m_TotalMsg = _sMsg;
            _errDialog.Owner = this.Owner;
            _errDialog.ShowDialog();
        }

        private void fbEmployees_AfterFind(object sender, bool succ) {
            // A successful or failed employee lookup both re-run the main query.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbChType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection removes nothing, so it is not saved back. Only user changes are
            // stored.
            if (e.RemovedItems.Count <= 0) return;

            m_cfgForm.SetValue("쇼핑몰주문조회_담당구분", cmbChType.SelectedIndex.ToString());
        }

        private void cmbDateType_Invoice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0) return;

            // The date type is saved, but unlike the order state it does not re-run the query.
            m_cfgForm.SetValue("쇼핑몰송장조회_날짜검색Type", cmbDateType_Invoice.SelectedIndex.ToString());
        }

        private void cmbOrdState_Invoice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0) return;

            m_cfgForm.SetValue("쇼핑몰송장조회_주문상태", cmbOrdState_Invoice.SelectedIndex.ToString());

            // Changing the order state saves the choice and then re-runs the query.
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
