namespace J3Main
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Editors;
    using J3Main.DbObject;
    using J3Main.Modules;
    using MjLib;
    using MjWpfControls;

    /// <summary>
    /// BramezaStockInOutWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaStockInOutWindow : Window
    {
        /// <summary>
        /// 윈도우 환경설정 관련 객체
        /// </summary>
        private IConfigManager m_cfgForm = null;
        
        /// <summary>
        /// 원본 상품 테이블
        /// </summary>
        private DataTable m_dtTable_ori = null;

        /// <summary>
        /// 상품 테이블 (자동 저장된 전표번호 저장용: 오류나면 삭제용)
        /// </summary>
        private DataTable m_dtTable = null;

        /// <summary>
        /// 사업장 검색 객체 (매입, 매출 순서로)
        /// </summary>
        private UserControls.FindBox[] fbOffices;

        /// <summary>
        /// 거래처 검색 객체 (매입, 매출 순서로)
        /// </summary>
        private UserControls.FindBox[] fbCustomers;

        /// <summary>
        /// 창고 검색 객체 (매입, 매출 순서로)
        /// </summary>
        private UserControls.FindBox[] fbStorehouses;

        /// <summary>
        /// 렉 목록 객체 (매입, 매출 순서로)
        /// </summary>
        private MjComboBox[] cmbRacks;

        /// <summary>
        /// 렉별 칸 목록 객체 (매입, 매출 순서로)
        /// </summary>
        private MjComboBox[] cmbRackCases;

        /// <summary>
        /// 마스터 테이블 (매입, 매출 순서로)
        /// </summary>
        private DataTable[] m_mstTables = null;

        /// <summary>
        /// 디테일 테이블 (매입, 매출 순서로)
        /// </summary>
        private DataTable[] m_detTables = null;
        
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_dtTable">상품 목록</param>
        public BramezaStockInOutWindow(DataTable _dtTable)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_dtTable_ori = _dtTable;
        }
        
        #region 윈도우 이벤트

        /// <summary>
        /// 윈도우 로드 이벤트 처리기.
        /// </summary>
        /// <param name="sender">이벤트를 보낸 객체.</param>
        /// <param name="e">이벤트 인자</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            
            // 컨트롤 초기화
            this.InitControls();
        }

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private void InitControls()
        {
            this.dtpDate.DateTime = DateTime.Now;
            this.fbOffices = new UserControls.FindBox[] { this.fbOfficesBuy, this.fbOfficesSale };
            this.fbCustomers = new UserControls.FindBox[] { this.fbCustomerBuy, this.fbCustomerSale };
            this.fbStorehouses = new UserControls.FindBox[] { this.fbStorehouseBuy, this.fbStorehouseSale };
            this.cmbRacks = new MjComboBox[] { this.cmbRackBuy, this.cmbRackSale };
            this.cmbRackCases = new MjComboBox[] { this.cmbRackCaseBuy, this.cmbRackCaseSale };

            // Customer, storehouse and rack fields stay disabled until an office is chosen on that
            // side.
            for (int i = 0; i < 2; i++)
            {
                this.fbCustomers[i].IsEnabled = false;
                this.fbStorehouses[i].IsEnabled = false;
                this.cmbRacks[i].IsEnabled = false;
                this.cmbRackCases[i].IsEnabled = false;
            }

            // Rack and case rows are shown only when the WMS add-on is on. Otherwise rcode and
            // rccode stay 0 and are not written.
            if (GVar.ConfigDB.AddonWms)
            {
                this.spRackBuy.Visibility = Visibility.Visible;
                this.spRackCaseBuy.Visibility = Visibility.Visible;
                this.spRackSale.Visibility = Visibility.Visible;
                this.spRackCaseSale.Visibility = Visibility.Visible;
            }

            // The setting is stored as the text of a bool, as written by chkUseLinkPcode_Click,
            // and defaults to unchecked.
            this.chkUseLinkPcode.IsChecked = bool.Parse(m_cfgForm.GetValue("재고입출고_연결상품처리", false.ToString()));
        }

        /// <summary>
        /// 윈도우 닫을 때 발생 이벤트 처리기.
        /// </summary>
        /// <param name="sender">이벤트를 보낸 객체.</param>
        /// <param name="e">이벤트 인자</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 윈도우 ContentRendered 이벤트 처리기.
        /// </summary>
        /// <param name="sender">이벤트를 보낸 객체.</param>
        /// <param name="e">이벤트 인자</param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }
        
        #endregion

        #region 이벤트 처리

        /// <summary>
        /// 윈도우 단축키 설정
        /// </summary>
        /// <param name="sender">이벤트를 보낸 객체.</param>
        /// <param name="e">이벤트 인자</param>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 saves only without modifier keys. The key is marked handled so no other control
            // acts on it.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// 사업장 코드 바뀔 때 발생 이벤트 처리기. fbOffice FindBox 사용
        /// </summary>
        /// <param name="sender">이벤트를 보낸 객체.</param>
        /// <param name="succ">검색 성공 여부</param>
        private void fbOffices_AfterFind(object sender, bool succ)
        {
            var box = sender as UserControls.FindBox;
            int ocode = GMod.ConvertToInt(box.Code);
            // The Tag "Buy" maps to BUY and anything else maps to SALE. (int)BizMode is then used
            // as the index into the two-element buy/sale arrays.
            BizMode bizMode = (box.Tag.ToString() == "Buy") ? BizMode.BUY : BizMode.SALE;
            this.OfficeSelected(ocode, bizMode);
        }

        /// <summary>
        /// 사업장 코드 바뀔 때 발생 이벤트 처리기.
        /// </summary>
        /// <param name="_ocode">사업장 코드</param>
        /// <param name="_bizMode">입출고 타입</param>
        private void OfficeSelected(int _ocode, BizMode _bizMode)
        {
            bool enabled = (_ocode > 0);
            // The index assumes BUY is 0 and SALE is 1, matching the order of the control arrays.
            int idx = (int)_bizMode;
            
            StoreHousesFindWindow.Params stParm = new StoreHousesFindWindow.Params(string.Empty);
            stParm.Ocode = _ocode;
            this.fbStorehouses[idx].Parms = stParm;
            // Storehouse and customer searches are scoped to the office, so both are cleared when
            // the office changes. Codes from another office cannot remain selected.
            this.fbStorehouses[idx].ClearTextAndCode();
            // A code of 0 or less disables the dependent fields again.
            this.fbStorehouses[idx].IsEnabled = enabled;

            CustomersFindWindow.Params custParm = new CustomersFindWindow.Params(string.Empty);
            custParm.BizMode = _bizMode;
            custParm.Ocode = _ocode;
            this.fbCustomers[idx].Parms = custParm;
            this.fbCustomers[idx].ClearTextAndCode();
            this.fbCustomers[idx].IsEnabled = enabled;

            // WMS 인경우
            if (GVar.ConfigDB.AddonWms)
            {
                // 렉 목록과 렉별 칸 목록은 모두 비우고 비활성화
                this.cmbRacks[idx].ItemsSource = null;
                // Racks depend on the storehouse, which was just cleared, so both rack lists are
                // emptied too.
                this.cmbRackCases[idx].ItemsSource = null;
                this.cmbRacks[idx].IsEnabled = false;
                this.cmbRackCases[idx].IsEnabled = false;
            }
        }

        /// <summary>
        /// 창고 코드 바뀔 때 발생 이벤트 처리기. fbStorehouse FindBox 사용
        /// </summary>
        /// <param name="sender">이벤트를 보낸 객체.</param>
        /// <param name="succ">검색 성공 여부</param>
        private void fbStorehouses_AfterFind(object sender, bool succ)
        {
            var box = sender as UserControls.FindBox;
            int scode = GMod.ConvertToInt(box.Code);
            BizMode bizMode = (box.Tag.ToString() == "Buy") ? BizMode.BUY : BizMode.SALE;
            this.StorehousesSelected(scode, bizMode);
        }

        /// <summary>
        /// 창고 코드 바뀔 때 발생 이벤트 처리기.
        /// </summary>
        /// <param name="_scode">창고 코드</param>
        /// <param name="_bizMode">입출고 타입</param>
        private void StorehousesSelected(int _scode, BizMode _bizMode)
        {
            int idx = (int)_bizMode;
            bool enabled = (_scode > 0);

            // WMS 인경우
            if (GVar.ConfigDB.AddonWms)
            {
                // 창고 코드가 있으면
                if (enabled)
                {
                    // 렉 목록 채우고 활성화
                    FillComboBoxUtil.Fill(this.cmbRacks[idx], WmsRackTable.GetFillComboBoxData(_scode), FillComboBoxUtil.TopItemType.NONE);
                    // Selecting the first rack raises Cmb_SelectionChanged, which fills and
                    // enables the case list for that rack.
                    this.cmbRacks[idx].SelectedIndex = 0;
                    this.cmbRacks[idx].IsEnabled = enabled;
                }
                else
                {
                    this.cmbRacks[idx].ItemsSource = null;
                    this.cmbRackCases[idx].ItemsSource = null;
                    this.cmbRacks[idx].IsEnabled = enabled;
                    this.cmbRackCases[idx].IsEnabled = enabled;
                }
            }
        }

        /// <summary>
        /// 렉 또는 렉 칸 바뀔 때 발생 이벤트 처리기. spRack, spRackCase Selectro Controls 사용
        /// </summary>
        /// <param name="sender">이벤트를 보낸 객체.</param>
        /// <param name="e">이벤트 인자</param>
        private void Cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = sender as ComboBox;
            // The Tag has the form "Type_Side", for example "Rack_Buy". Only Rack selections need
            // a follow-up; case selections are read at save time.
            string[] tag = cmb.Tag.ToString().Split('_');
            string type = tag[0];
            BizMode bizMode = (tag[1] == "Buy") ? BizMode.BUY : BizMode.SALE;
            object code = cmb.SelectedValue;

            // SelectedValue is null while a list is being cleared or refilled, so nothing is done
            // then.
            if (code == null)
                return;

            switch (type)
            {
                case "Rack":
                    // This unboxing cast requires the rack value to be an int.
                    this.RackSelected((int)code, bizMode);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 렉 코드 바뀔 때 발생 이벤트 처리기.
        /// </summary>
        /// <param name="_rcode">렉 코드</param>
        /// <param name="_bizMode">입출고 타입</param>
        private void RackSelected(int _rcode, BizMode _bizMode)
        {
            int idx = (int)_bizMode;

            // 렉 칸 목록 채우고 활성화
            FillComboBoxUtil.Fill(this.cmbRackCases[idx], WmsRackCaseTable.GetFillComboBoxData(_rcode), FillComboBoxUtil.TopItemType.NONE);
            // The first case is preselected, so a storehouse choice under WMS always leaves a rack
            // and a case selected.
            this.cmbRackCases[idx].SelectedIndex = 0;
            this.cmbRackCases[idx].IsEnabled = true;
        }

        /// <summary>
        /// 연결 상품 처리 선택 이벤트 처리기.
        /// </summary>
        /// <param name="sender">이벤트를 보낸 객체.</param>
        /// <param name="e">이벤트 인자</param>
        private void chkUseLinkPcode_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("재고입출고_연결상품처리", this.chkUseLinkPcode.IsChecked.ToString());
        }

        /// <summary>
        /// [저장] 버튼 클릭 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 보낸 객체.</param>
        /// <param name="e">이벤트 인자</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // 전역변수 초기화
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = null;
            // Each save starts from a fresh copy of the caller's table. The linked-product swap
            // and the saved slip numbers therefore never change the original, and a retry after a
            // failed save begins with the original product codes.
            m_dtTable = m_dtTable_ori.Copy();

            // 연결 상품 처리
            if (this.chkUseLinkPcode.IsChecked == true)
                this.LinkPcodeChange(this.m_dtTable);

            // 저장 전 검사
            if (!this.IsValidSave())
            {
                return;
            }

            // DB 저장
            if (this.DbSave())
            {
                // 정상 종료
                this.DialogResult = true;
            }
            // 저장 실패
            else
            {
                // 삭제 처리
                if (this.m_mstTables != null)
                {
                    // Rollback runs for both buy (0) and sale (1). If the buy side failed, the
                    // sale tables are still null, which the null checks below skip. Detail rows
                    // are deleted before the master row they belong to.
                    for (int i = 0; i < 2; i++)
                    {
                        DataTable det = this.m_detTables[i];
                        if (det != null && det.Rows.Count > 0)
                        {
                            SaleDetTable dbDet = new SaleDetTable(GVar.Db, (BizMode)i);
                            foreach (DataRow row in det.Rows)
                            {
                                string midx = row["midx"].ToString();
                                string seq = row["seq"].ToString();
                                // Only rows whose midx and seq were filled by an insert are
                                // deleted. Rows built but never inserted have empty keys and are
                                // passed over.
                                if (!string.IsNullOrEmpty(midx) && !string.IsNullOrEmpty(seq) && dbDet.IsValidDelete(midx, seq))
                                    dbDet.DeleteRow(midx, seq, false);
                            }
                            dbDet = null;
                        }
                        
                        DataTable mst = this.m_mstTables[i];
                        if (mst != null && mst.Rows.Count > 0)
                        {
                            SaleMstTable dbMst = new SaleMstTable(GVar.Db, (BizMode)i);
                            string midx = mst.Rows[0]["midx"].ToString();
                            // The master is deleted only when its midx was assigned and the table
                            // allows the delete. A master whose insert failed keeps an empty midx
                            // and is left alone.
                            if (!string.IsNullOrEmpty(midx) && dbMst.IsValidDelete(midx))
                            {
                                dbMst.DeleteRow(midx, false);
                                dbMst = null;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 저장 전 검사
        /// </summary>
        /// <returns>true: 저장 가능, false: 저장 불가</returns>
        private bool IsValidSave()
        {
            // 마감일자 보다 이전 일자면 체크
            DateTime deal_date = dtpDate.DateTime;
            // The closing date is checked first, then the buy and sale past-day rights, then the
            // administrator-set limit. Only the first failing check is reported.
            if (this.IsClosedDate(deal_date))
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // 매입 관련 마감
            if (this.IsClosedPastDay(deal_date, BizMode.BUY))
            {
                MsgBox.ShowInformation(Properties.Resources.Str14147);
                return false;
            }

            // 매출 관련 마감
            if (this.IsClosedPastDay(deal_date, BizMode.SALE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04342);
                return false;
            }

            // 관리자가 세팅한 과거일자 체크
            if (this.IsClosedPastDay_BramezaYn(deal_date))
            {
                MsgBox.ShowInformation("과거일자 자료를 수정/삭제할 권한이 없습니다.");
                return false;
            }

            // 매입, 매출 관련 입력 체크
            string biz = string.Empty;
            // Buy fields are checked before sale fields. Focus moves to the first empty one.
            for (int i = 0; i < 2; i++)
            {
                biz = (i == 0) ? "매입" : "매출";

                // 검색 창에 입력값 체크
                if (this.fbOffices[i].Code == string.Empty)
                {
                    this.fbOffices[i].Focus();
                    MsgBox.ShowInformation(biz + " 사업장을 선택해주세요.");
                    return false;
                }
                if (this.fbCustomers[i].Code == string.Empty)
                {
                    this.fbCustomers[i].Focus();
                    MsgBox.ShowInformation(biz + " 거래처를 선택해주세요.");
                    return false;
                }
                if (this.fbStorehouses[i].Code == string.Empty)
                {
                    this.fbStorehouses[i].Focus();
                    MsgBox.ShowInformation(biz + " 창고를 선택해주세요.");
                    return false;
                }
            }

            // 재고 체크 변수
            int ocode = 0;
            int scode = 0;
            int rcode = 0;
            int rccode = 0;
            // The product codes used here are the ones after any linked-product swap, so stock is
            // checked for the codes that will actually be booked.
            int[] pcodes = (from row in this.m_dtTable.AsEnumerable()
                            select row.Field<int>("pcode")).ToArray();
                            
            // Stock leaves through the sale side (index 1), so only that office, storehouse and,
            // under WMS, rack and case are checked. The buy side only adds stock and needs no
            // check.
            int sIdx = 1; // 재고가 빠지는 인덱스(1:매출)
            ocode = GMod.ConvertToInt(this.fbOffices[sIdx].Code);
            int cCode = GMod.ConvertToInt(this.fbCustomers[sIdx].Code);
            scode = GMod.ConvertToInt(this.fbStorehouses[sIdx].Code);
            if (GVar.ConfigDB.AddonWms)
            {
                rcode = GMod.ConvertToInt(this.cmbRacks[sIdx].SelectedValue);
                rccode = GMod.ConvertToInt(this.cmbRackCases[sIdx].SelectedValue);
            }
            string query = string.Empty;
            query += "SELECT sc.*";
            query += " FROM stock_current AS sc";
            query += " INNER JOIN product_m AS p ON p.code = sc.pcode";
            query += " INNER JOIN office_x_storehouse AS os ON os.ocode = sc.ocode AND os.scode = sc.scode";
            query += " INNER JOIN offices AS o ON o.code = os.ocode";
            query += " INNER JOIN storehouses AS sh ON sh.code = os.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                query += " INNER JOIN wms_rack AS r ON r.code = sc.rcode";
                query += " INNER JOIN wms_rack_case AS rc ON rc.code = sc.rccode";
            }
            query += " WHERE";
            query += string.Format(" sc.ocode = {0} AND sc.scode = {1}", ocode, scode);
            if (GVar.ConfigDB.AddonWms)
            {
                query += string.Format(" AND sc.rcode = {0} AND sc.rccode = {1}", rcode, rccode);
            }
            query += " AND sc.pcode IN (" + string.Join(",", pcodes) + ")";
            DataTable curTable = GVar.Db.GetDataTable(query);
            // If no stock rows come back at all, the save is refused before the per-product check.
            if (curTable == null || curTable.Rows.Count == 0)
            {
                MsgBox.ShowInformation("매출 상품들의 현재고를 찾을 수 없습니다.");
                return false;
            }

            // Every product must have a current-stock row at the sale location with qty at least
            // the requested cur_qty. For example, asking for 5 against a stock of 4 finds no row,
            // and the save stops on that product.
            foreach (DataRow prodRow in this.m_dtTable.Rows)
            {
                // 재고가 빠지는 사업장은 재고가 0보다 커야 한다.
                string filter = string.Format("pcode = {0} AND ocode = {1} AND scode = {2} AND qty >= {3}",
                    prodRow["pcode"], ocode, scode, prodRow["cur_qty"]);
                if (GVar.ConfigDB.AddonWms)
                {
                    filter += string.Format(" AND rcode = {0} AND rccode = {1}", rcode, rccode);
                }
                DataRow[] curRows = curTable.Select(filter);
                if (curRows == null || curRows.Length == 0)
                {
                    MsgBox.ShowInformation(String.Format("매출 사업장에 {0}({1})의 현재고가 부족합니다.", prodRow["pname"], prodRow["pcode1"]));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 마감마감 지난 일자 검사
        /// </summary>
        /// <param name="_date">일자</param>
        /// <returns>true: 마감일자를 지났음</returns>
        private bool IsClosedDate(DateTime _date)
        {
            // Using <= 0 means the last closing date itself already counts as closed.
            if (DateTime.Compare(_date, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 과거일자 마감 체크
        /// </summary>
        /// <param name="_dealdate">체크일자</param>
        /// <param name="_bizMode">입출고 타입</param>
        /// <returns>true: 과거일자 마감을 지났음</returns>
        private bool IsClosedPastDay(System.DateTime _dealdate, BizMode _bizMode)
        {
            // Buy and sale rights are checked separately, and each has its own message in
            // IsValidSave.
            if (
                !GVar.Auth.CheckAuth("SaleSaveUC_PastDay", _bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, false)
                )
            {
                // The deal date is compared with the network date at midnight. Any time on today's
                // date therefore passes, and only earlier days are refused for users without the
                // past-day right.
                DateTime curDate = DateTimeUtil.GetNetworkTimeSafe(true).Date;
                if (DateTime.Compare(_dealdate, curDate) < 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 과거일자 마감 체크(관리자가 세팅한)
        /// </summary>
        /// <param name="_dealdate">체크일자</param>
        /// <returns>true: 과거일자 마감을 지났음</returns>
        private bool IsClosedPastDay_BramezaYn(System.DateTime _dealdate)
        {
            string query = string.Empty;
            DateTime pastdate;
            string pastday = string.Empty;

            // 관리자인 경우 true
            if (GVar.LoginUser.IsAdmin)
            {
                return false;
            }

            // 과거일자 수정/삭제 가능여부 체크
            if (!GVar.Auth.IsEnabledTermEditYn)
            {
                return false;
            }
            
            // 유저의 과거일자 수정/삭제 가능일자 값 조회
            query = "SELECT IFNULL(a.limitday, 0) AS limitday FROM employees AS a WHERE a.code = " + GVar.LoginUser.UserCode.ToString();
            pastday = GVar.Db.ExecuteScalar(query);

            // 0일이하는 return;
            if (pastday == "")
            {
                return false;
            }

            // 0일이하는 return;
            if (double.Parse(pastday) <= 0)
            {
                return false;
            }

            // 과거일자 수정/삭제 가능일자 값으로 가능일자 산출
            query = "SELECT DATE_FORMAT(CURDATE() - INTERVAL " + pastday + " DAY,'%Y-%m-%d') AS pastday FROM DUAL";
            // The cutoff is today minus limitday. For example, with a limit of 3 on the 10th, the
            // cutoff is the 7th. Deal dates up to the 7th at midnight are refused.
            pastdate = Convert.ToDateTime(GVar.Db.ExecuteScalar(query));

            if (DateTime.Compare(_dealdate, pastdate) <= 0)
            {
                return true;
            }
            
            return false;
        }


        /// <summary>
        /// DB 저장 처리
        /// </summary>
        /// <returns>true: 성공</returns>
        private bool DbSave()
        {
            // 성공 여부 확인
            bool succ = true;

            DateTime dealDate = this.dtpDate.DateTime;
            int ocode = 0;
            int ccode = 0;
            int scode = 0;
            int rcode = 0;
            int rccode = 0;
            SaleMstTable dbMst = null;
            SaleDetTable dbDet = null;
            m_mstTables = new DataTable[2];    // Buy(0), Sale(1)
            m_detTables = new DataTable[2];    // Buy(0), Sale(1)
            BizMode bizMode;
            DataTable prodTable = null;
            DataRow custInfoRow = null;
            int pcode = -1;
            double qty = 0;
            int midx = 0;
            int seq = 1;

            // Buy (index 0) is booked first, then sale (index 1). The loop stops on the first
            // failure, so a failed buy never creates a sale slip. The caller then deletes whatever
            // rows already reached the database.
            for (int _bi = 0; _bi < 2 && succ; _bi++)
            {
                ocode = GMod.ConvertToInt(this.fbOffices[_bi].Code);
                ccode = GMod.ConvertToInt(this.fbCustomers[_bi].Code);
                scode = GMod.ConvertToInt(this.fbStorehouses[_bi].Code);
                if (GVar.ConfigDB.AddonWms)
                {
                    rcode = GMod.ConvertToInt(this.cmbRacks[_bi].SelectedValue);
                    rccode = GMod.ConvertToInt(this.cmbRackCases[_bi].SelectedValue);
                }
                bizMode = (BizMode)_bi;
                dbMst = new SaleMstTable(GVar.Db, bizMode);
                dbDet = new SaleDetTable(GVar.Db, bizMode);
                // These tables keep every row built for this save. The rollback in btnSave_Click
                // reads its keys from them.
                m_mstTables[_bi] = dbMst.GetEmptyDataTable();
                m_detTables[_bi] = dbDet.GetEmptyDataTable();

                DataRow newMst = dbMst.GetNewRow(m_mstTables[_bi]);
                if (!this.AssignMstData(newMst, dealDate, ocode, ccode))
                {
                    succ = false;
                    break;
                }

                // The master is inserted before any detail, because each detail needs the
                // generated midx.
                if (this.SaveMst(dbMst, newMst) == -1)
                {
                    succ = false;
                    break;
                }

                // Product data is joined to product_d for this side's office. A product with no
                // product_d row for that office gets no detail line on that side.
                prodTable = this.GetProdTable(this.m_dtTable, ocode);
                custInfoRow = this.GetCustInfo(ccode);

                midx = GMod.ConvertToInt(newMst["midx"]);
                // seq restarts at 1 for each slip and only advances when a detail row is built, so
                // skipped products leave no gaps. For example, with products A, B and C where B is
                // skipped, the lines are seq 1 (A) and seq 2 (C).
                seq = 1;
                foreach (DataRow arg in this.m_dtTable.Rows)
                {
                    // 주요 자료 가져오기
                    pcode = GMod.ConvertToInt(arg["pcode"]);
                    qty = GMod.ConvertToDouble(arg["cur_qty"]);

                    // 상품 검색 Row
                    DataRow[] prodRows = prodTable.Select(string.Format("pcode = {0}", pcode));
                    if (prodRows.Length == 0)
                    {
                        continue;
                    }

                    DataRow newDet = dbDet.GetNewRow(m_detTables[_bi]);
                    // Any false result, such as a sale over the credit limit, fails the whole save
                    // and triggers the rollback of both slips.
                    if (!this.AssignDetData(midx, seq++, newDet, prodRows[0], custInfoRow, dealDate, pcode, qty, ocode, ccode, scode, rcode, rccode, bizMode))
                    {
                        succ = false;
                        break;
                    }

                    if (!this.SaveDet(dbDet, newMst, newDet))
                    {
                        succ = false;
                        break;
                    }
                }

                dbMst = null;
                dbDet = null;

                // 실패하면 중단
                if (!succ)
                {
                    break;
                }
            }

            // 마지막 자원 정리
            if (dbMst != null) dbMst = null;
            if (dbDet != null) dbDet = null;

            return succ;
        }

        /// <summary>
        /// 자동 전표등록에 사용할 마스터 테이블 구하기
        /// </summary>
        /// <param name="_dbMst">마스터 테이블 객체</param>
        /// <returns>다른 조건은 없이 채번한 새로운 번호만 있는 마스터 테이블</returns>
        private DataTable GetEmptyMst(TableBase _dbMst)
        {
            string query = "SELECT * FROM " + _dbMst.TableName;
            query += " WHERE midx = -1";
            return GVar.Db.GetDataTable(query);
        }

        /// <summary>
        /// 마스터 테이블 정보 채우기
        /// </summary>
        /// <param name="_newRow">새 행 정보</param>
        /// <param name="_dealDate">거래일자</param>
        /// <param name="_ocode">사업장 코드</param>
        /// <param name="_ccode">거래처 코드</param>
        /// <returns>true: 성공</returns>
        private bool AssignMstData(DataRow _newRow, DateTime _dealDate, int _ocode, int _ccode)
        {
            // Only the date part is stored. The time of day from the date picker is dropped.
            _newRow["dealdate"] = _dealDate.ToString("yyyy-MM-dd");
            _newRow["ccode"] = _ccode;
            _newRow["ocode"] = _ocode;
            _newRow["input_type"] = DataInputPath.BASIC_COPY;
            _newRow["data_creator"] = GVar.LoginUser.UserCode;
            _newRow["data_updater"] = GVar.LoginUser.UserCode;

            return true;
        }

        /// <summary>
        /// 마스터 테이블 한 행 저장하기
        /// </summary>
        /// <param name="_dbMst">마스터 테이블</param>
        /// <param name="_mstRow">마스터 행 정보</param>
        /// <returns>성공: 자동 생성된 전표번호, 실패: -1</returns>
        private int SaveMst(TableBase _dbMst, DataRow _mstRow)
        {
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _mstRow))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                return -1;
            }

            // When this returns -1, DbSave stops before any detail is built for this side.
            if (!_dbMst.InsertRow(_mstRow, true))
            {
                return -1;
            }

            // midx is read back from the row after InsertRow has filled in the generated slip
            // number.
            return (int)_mstRow["midx"];
        }

        /// <summary>
        /// 디테일 테이블 행 자료 채우기
        /// </summary>
        /// <param name="_midx">마스터 키</param>
        /// <param name="_seq">순번</param>
        /// <param name="_newRow">입력할 행</param>
        /// <param name="_prodRow">상품정보 행</param>
        /// <param name="_custRow">거래처 행</param>
        /// <param name="_dealDate">거래일자</param>
        /// <param name="_pcode">상품 코드</param>
        /// <param name="_qty">거래 수량</param>
        /// <param name="_ocode">사업장 코드</param>
        /// <param name="_ccode">거래처 코드</param>
        /// <param name="_scode">창고 코드</param>
        /// <param name="_rcode">렉 코드</param>
        /// <param name="_rccode">렉별 칸 코드</param>
        /// <param name="_bizMode">입출고 타입</param>
        /// <returns>true: 성공</returns>
        private bool AssignDetData(int _midx, int _seq, DataRow _newRow, DataRow _prodRow, DataRow _custRow, DateTime _dealDate,
            int _pcode, double _qty, int _ocode, int _ccode, int _scode, int _rcode, int _rccode, BizMode _bizMode)
        {
            int packQty = GMod.ConvertToInt(_prodRow["packqty"]);
            int bowlPackQty = GMod.ConvertToInt(_prodRow["bowlpackqty"]);
            double boxQty, bowlQty, pceQty;
            GMod.CalculateQtyToBox(_qty, packQty, bowlPackQty, out boxQty, out bowlQty, out pceQty);

            // 가격 산출
            int priceNo = _bizMode == BizMode.BUY ? GMod.ConvertToInt(_custRow["buy_price_no"])
                : GMod.ConvertToInt(_custRow["sale_price_no"]);
            double price = FnPrice.GetCustPrice(GVar.Db, _pcode, _ccode, _bizMode, _ocode, _dealDate, priceNo,
                GMod.ConvertToDouble(_prodRow["buyprice"]),
                GMod.ConvertToDouble(_prodRow["saleprice"]),
                GMod.ConvertToDouble(_prodRow["baseprice"]), false, false, false);
            bool isYesQtyCond = false;
            bool isYesDateCond = false;
            // LastPriceKind reflects the GetCustPrice call just above, so the two calls must stay
            // in this order.
            switch (FnPrice.LastPriceKind)
            {
                case FnPrice.PriceKind.SPECIAL:
                    ProductTable.inputPriceType(_newRow, 2);
                    isYesQtyCond = true;
                    break;
                case FnPrice.PriceKind.MULTI:
                    if (GVar.ConfigDB.g_iMPriceSelection == 1)
                        ProductTable.inputPriceType(_newRow, 3, string.Empty, GVar.ConfigDB.g_iMultiPriceNo, _bizMode);
                    else
                        ProductTable.inputPriceType(_newRow, 3, string.Empty, priceNo, _bizMode);
                    isYesDateCond = true;
                    break;
                case FnPrice.PriceKind.EVENT:
                    ProductTable.inputPriceType(_newRow, 4);
                    break;
                default:
                    ProductTable.inputPriceType(_newRow, 1);
                    break;
            }

            // 상품별 부가세(tax_yn[1:과세, 2:영세, 3:면세], taxable_amt, untaxable_amt), vat, tot_amt 설정
            double supAmt = 0;  // 공급가
            double vat = 0;     // 부가세
            double totalAmt = 0;// 금액
            double dc = 0;      // 거래처 할인금액(단가별)
            double costSelf = ProductTable.GetPrice(GVar.Db, _pcode, _ocode, 0); // 원가
            var taxType = (TaxType)Convert.ToSByte(_prodRow["tax_yn"]);          // 과세
            var taxCalcType = (TaxCalculateType)Convert.ToSByte(_custRow["vattype"]); // 세금계산서 유형

            // 박스 단위 가격
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if (packQty != 0)
                    _newRow["box_price"] = Math.Round(price * packQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                else
                    _newRow["box_price"] = price;
            }

            // When the price is 0, sup_amt, vat, dc and tot_amt all stay 0.
            if (price != 0)
            {
                // 전체 금액 = (수량 * 단가) + 거래처 할인 금액(단가별)
                double amt = 0;
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    double boxAmt = 0;
                    double bowlAmt = 0;
                    double pceAmt = 0;

                    // The amount adds three parts: boxes at the box price, bowls at bowlPackQty
                    // units each at the unit price, and single pieces at the unit price. For
                    // example, 2 boxes at 1,200 + 1 bowl of 4 at 100 + 3 pieces at 100 gives
                    // 3,100.
                    boxAmt = (boxQty * (double)_newRow["box_price"]);
                    bowlAmt = (bowlQty * bowlPackQty * price);
                    pceAmt = (pceQty * price);

                    amt = Math.Round(boxAmt + bowlAmt + pceAmt, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Midpoints round away from zero. For example, with 0 decimals, 2.5 becomes 3.
                    amt = Math.Round(_qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }

                // 전체 금액 산출
                FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out supAmt, out vat, out totalAmt, 0, _bizMode);

                // 할인 산출
                double dcRate = _bizMode == BizMode.BUY ? GMod.ConvertToDouble(_custRow["buy_dcrate"])
                    : GMod.ConvertToDouble(_custRow["sale_dcrate"]);
                double dcPrice = FnPrice.GetAllDiscount(GVar.Db, _bizMode, _dealDate, _ccode, _pcode, dcRate, _qty, price, isYesQtyCond, totalAmt, out bool isEvent, isYesDateCond);
                // For an event price, the returned value replaces the unit price, and the amount
                // is rebuilt as qty × price, even when box pricing is on. The price type is marked
                // as 5.
                if (isEvent)
                {
                    price = dcPrice;
                    amt = Math.Round(_qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out supAmt, out vat, out totalAmt, dc, _bizMode);
                    ProductTable.inputPriceType(_newRow, 5);
                }
                else
                {
                    // Otherwise the returned value is a discount amount. It is passed to
                    // GetAmtVatTot, and the totals are recomputed only when it is nonzero.
                    dc = dcPrice;
                    if (dc != 0)
                    {
                        amt = Math.Round(_qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out supAmt, out vat, out totalAmt, dc, _bizMode);
                    }
                }
            }

            // 미수금 한도 초과 확인
             if (_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(_custRow, (double)_custRow["cur_recvbl"], totalAmt, false))
            {
                return false;
            }

            _newRow["midx"] = _midx;
            _newRow["seq"] = _seq;
            _newRow["pcode"] = _pcode;
            _newRow["input_type"] = DataInputPath.BASIC_COPY;
            _newRow["charge_code"] = _custRow["charge_code"];
            _newRow["data_creator"] = GVar.LoginUser.UserCode;
            _newRow["data_updater"] = GVar.LoginUser.UserCode;
            _newRow["pname"] = _prodRow["name"];
            _newRow["pnorm"] = _prodRow["norm"];
            _newRow["qty"] = _qty;
            _newRow["price"] = price;
            _newRow["price"] = price;
            _newRow["sup_amt"] = supAmt;
            _newRow["vat"] = vat;
            _newRow["dc"] = dc;
            _newRow["tot_amt"] = totalAmt;
            
            _newRow["scode"] = _scode;

            // 과세 계산서 유형이 영세가 있고, 상품 정보에 "그외" 의 경우 "영세" 로 자동 수정 & 등록
            if (taxCalcType == TaxCalculateType.ZERO_TAX && taxType == TaxType.NORMAL_TAX) // 전표매출이 영세 && 상품과세가 그외(일반)
                _newRow["tax_type"] = TaxType.ZERO_TAX; // 영세율로 자동 입력
            else
                _newRow["tax_type"] = _prodRow["tax_yn"];
            
            _newRow["box_qty"] = boxQty;
            _newRow["bowl_qty"] = bowlQty;
            _newRow["pce_qty"] = pceQty;
            _newRow["unit_det"] = _prodRow["unit"];
            _newRow["data_creator"] = GVar.LoginUser.UserCode;
            _newRow["data_updater"] = GVar.LoginUser.UserCode;

            // Cost is recorded only on sale lines.
            if (_bizMode == BizMode.SALE)
                _newRow["cost_self"] = costSelf;

            if (GVar.ConfigDB.AddonWms)
            {
                _newRow["rcode"] = _rcode;
                _newRow["rccode"] = _rccode;
            }

            // 유통기한을 사용
            if (GVar.ConfigDB.AddonExpriation && (GMod.ConvertToInt(_prodRow["expriation_yn"]) == 1) && (GMod.ConvertToInt(_prodRow["expriation_type"]) == 1))
            {
                // The expiry date is the deal date plus the product's expriation_day days. For
                // example, the 1st plus 30 days gives the 31st.
                DateTime expriDate = _dealDate.AddDays(GMod.ConvertToInt(_prodRow["expriation_day"]));
                _newRow["expriation_date"] = expriDate;
            }

            // LOT 처리
            if (GVar.ConfigDB.AddonLotManage)
            {
                _newRow["mj_lot_yn"] = _prodRow["mj_lot_yn"];
            }

            // 동식물 추적 시스템
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                _newRow["animal_type"] = _prodRow["animal_type"];
            }

            if (GVar.ConfigDB.AddonBoxManage2)
            {
                _newRow["n_boru_qty"] = _prodRow["boru_qty"];
                _newRow["n_box_qty"] = _prodRow["box_qty"];
            }

            return true;
        }

        /// <summary>
        /// 디테일 테이블에 행 저장
        /// </summary>
        /// <param name="_dbDet">디테일 테이블 인스턴스</param>
        /// <param name="_mstRow">마스터 행 정보</param>
        /// <param name="_detRow">디테일 행 정보</param>
        /// <returns>트루: 성공</returns>
        private bool SaveDet(TableBase _dbDet, DataRow _mstRow, DataRow _detRow)
        {
            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _detRow))
            {
                if (_dbDet.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbDet.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                return false;
            }

            // The detail is inserted together with its master row. The master must already have
            // been inserted.
            if (!_dbDet.InsertRow(_detRow, _mstRow, true, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 새로운 전표에 사용할 상품 테이블 정보 가져오기
        /// </summary>
        /// <param name="_prodTable">상품 테이블 정보</param>
        /// <param name="_ocode">전표 사업장 코드</param>
        /// <returns>상품 테이블 정보</returns>
        private DataTable GetProdTable(DataTable _prodTable, int _ocode)
        {
            // 상품 코드 배열
            int[] pcodes = (from row in _prodTable.AsEnumerable()
                            select row.Field<int>("pcode")).ToArray();

            // 쿼리 작성
            string query = string.Empty;
            query = "SELECT m.*";
            query += ", d.*";
            query += " FROM product_m AS m";
            query += " INNER JOIN product_d AS d ON m.code = d.pcode";
            query += " WHERE m.code IN (" + string.Join(",", pcodes) + ")";
            query += string.Format(" AND d.ocode = {0}", _ocode);

            // 조회
            return GVar.Db.GetDataTable(query);
        }

        /// <summary>
        /// 새로운 전표에 사용할 거래처 정보 가져오기
        /// </summary>
        /// <param name="_ccode">거래처 코드</param>
        /// <returns>거래처 정보</returns>
        private DataRow GetCustInfo(int _ccode)
        {
            // 쿼리 작성
            string query = string.Empty;
            query = "SELECT c.*";
            query += " FROM customers AS c";
            query += string.Format(" WHERE c.code = {0}", _ccode);

            // 조회
            return GVar.Db.GetDataRow(query);
        }

        /// <summary>
        /// 연결상품 변경 처리
        /// </summary>
        private void LinkPcodeChange(DataTable _prodTable)
        {
            // 연결상품 구하기
            DataTable linkProdTable = this.GetLinkProdTable(_prodTable);
            // When no product has a link, the table is left exactly as copied.
            if (linkProdTable == null || linkProdTable.Rows.Count == 0)
                return;

            // 검색된 연결 상품이 있으면
            foreach (DataRow prodRow in _prodTable.Rows)
            {
                // Only the first link found for a product is applied. A null link_pcode leaves the
                // product unchanged.
                DataRow[] subRows = linkProdTable.Select(string.Format("pcode = {0}", prodRow["pcode"]));
                if (subRows.Length != 0 && subRows[0]["link_pcode"] != System.DBNull.Value)
                {
                    prodRow["pcode"] = subRows[0]["link_pcode"];
                    // AcceptChanges keeps the row in the Unchanged state after its pcode is
                    // replaced.
                    prodRow.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// 연결상품 정보 가져오기
        /// </summary>
        /// <param name="_prodTable">상품 테이블 정보</param>
        /// <returns>연결 상품 테이블 정보</returns>
        private DataTable GetLinkProdTable(DataTable _prodTable)
        {
            // 상품 코드 배열
            int[] pcodes = (from row in _prodTable.AsEnumerable()
                            select row.Field<int>("pcode")).ToArray();

            // 쿼리 작성
            string query = "SELECT mpl.pcode_a AS pcode, mpl.pcode_b AS link_pcode";
            query += " FROM brameza_prod_link AS mpl";
            query += " INNER JOIN product_m p1 ON p1.code = mpl.pcode_a";
            query += " INNER JOIN product_m p2 ON p2.code = mpl.pcode_b";
            // Both ends of a link must exist in product_m. Otherwise the inner joins drop the pair
            // and no swap happens.
            query += " WHERE mpl.pcode_a IN (" + string.Join(",", pcodes) + ")";

            // 조회
            return GVar.Db.GetDataTable(query);
        }
    }
}
