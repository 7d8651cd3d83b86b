/*
 * Copies the lines of an existing sales or purchase slip into a new sales order, purchase order or
 * estimate, or back into the same slip; built with only a mode, it just returns a chosen date. The
 * constructor stores the source master row, the source line table and the direction flags.
 * Window_Loaded runs the shared window setup and then InitControls, and the selection handlers
 * keep the target mode, title, customer finder and m_bCrossOrder in step with the chosen tab and
 * order type. On OK, DoCopy reads the date and customer from the controls, validates them and,
 * inside one database transaction, runs either the order path (DataCopyMain or DataCopyMain2, then
 * DataCopyMaster and DataCopyDetail) or the estimate path (DataCopyMain_Estimate). The order path
 * reprices every line for the target customer and writes the new figures back into the source line
 * table, so a failed copy has to reject the changes on that table. Callers read NewMasterIndex,
 * IsNotJump or m_ResultDate once DialogResult is true.
 */
using DevExpress.Xpf.Editors;
using MjLib.DB;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// OrderCopyDialog.xaml에 대한 상호 작용 논리
    /// 업무화면에서 다른 화면의 내역을 복사해 오기 위한 필요 정보를 입력함
    /// </summary>
    public partial class SaleOrderCopyDialog : Window
    {
        // conf체크, 셀사이즈 확인 
        private MjLib.IConfigManager m_cfgForm;

        // 복사 대상 전표
        private DataRow m_mastRow;
        /// <summary>
        /// Source lines, one row per item. DataCopyDetail overwrites the price, amount, discount
        /// and box-split columns of these rows while copying, so btnOK_Click rejects the changes
        /// after a failed copy. The estimate path copies the rows as they stand, without repricing.
        /// </summary>
        private DataTable m_detTable;

        // 복사 원본의 영업모드
        private BizMode m_bizModeFrom;
        // 복사 원본의 거래처
        private int m_custCodeFrom;
        /// <summary>
        /// Source customer name as passed by the caller. It is still null while the constructor
        /// sets the order type combo, and it stays null under the date-only constructor. The order
        /// type and tab handlers use that null to leave the customer finder alone.
        /// </summary>
        private string m_custNameFrom;

        // 복사하려는 수주/발주 영업모드
        private BizMode m_bizModeTo;
        // 수주/발주 일자
        private DateTime m_orderDate;
        // 복사하려는 수주/발주 거래처
        private int m_custCodeTo;
        /// <summary>
        /// Target customer. A code of zero means none is chosen: in opposite mode the constructor
        /// leaves it at zero so the user has to pick one. DoCopy, fbCustomer_AfterFind and
        /// fbCustomer_LostFocus refresh it from the finder.
        /// </summary>
        private string m_custNameTo;

        // 거래처 조회정보
        private DataRow m_dtRowCust;

        // 품목 조회정보
        private DataRow m_dtRowProduct;

        //복사 날짜 설정만 하도록하는 옵션
        private bool m_bOnlyOrderDate;

        //날짜만 복사하는 일자 리턴을 위한 패러미터
        public DateTime m_ResultDate;

        // 반대로 수주->발주, 발주->수주로 하도록 보내줌
        private bool m_bOpposite_Brameza; //반대로 복사하기
        /// <summary>
        /// When set, the copy always goes to the estimate tables and the target mode is forced to
        /// SALE. This is applied after the opposite flag, so it overrides the mode that block
        /// chose.
        /// </summary>
        private bool m_bEstimate_Cp2201; // 견적서
        /// <summary>
        /// True when the chosen target mode differs from the source mode. Only the order type and
        /// tab handlers set it, and only after a real selection change (one with removed items);
        /// IsValid then demands edit authority on the target mode.
        /// </summary>
        public bool m_bCrossOrder;



        #region get properties

        /// <summary>
        /// 복사할 신규(수주/발주)마스터 인덱스(PK)
        /// </summary>
        public int NewMasterIndex
        {
            // Set by DoCopy. It holds the new master's midx for a copy to a new slip, or the
            // source slip's own index for a copy within the slip. After a failed copy it holds -1,
            // and DialogResult is not set.
            get;
            private set;
        }

        /// <summary>
        /// 복사할 신규(수주/발주)건 담당 소속 코드
        /// </summary>
        public int ToOfficeCode
        {
            get
            {
                // Requires a selected office, because unboxing a null SelectedValue to int throws.
                // InitControls fills the combo with the source slip's office selected.
                return (int)cmbOffice.SelectedValue;
            }
        }

        /// <summary>
        /// 전송대기
        /// </summary>
        public bool IsNotJump { get; private set; }


        #endregion

        /// <summary>
        /// 견적 CP2201하고 삭제된 CP227있음
        /// </summary>
        /// <param name="_bizMode"></param>
        /// <param name="_mastRow"></param>
        /// <param name="_detTable"></param>
        /// <param name="_defaultCustomerName"></param>
        public SaleOrderCopyDialog(BizMode _bizMode, DataRow _mastRow, DataTable _detTable, string _defaultCustomerName
            , bool _bOpposite_Brameza = false, bool bEstimate_Cp2201 = false)
        {
            // The controls must exist before the body sets the order type combo, the date label
            // and the title.
            InitializeComponent();

            m_bOpposite_Brameza = _bOpposite_Brameza;
            m_bEstimate_Cp2201 = bEstimate_Cp2201;

            m_mastRow = _mastRow;
            m_detTable = _detTable;

            m_bizModeFrom = _bizMode;
            // Picks the starting target from the source mode. Setting the combo index here raises
            // cmbOrderType_SelectionChanged while m_custNameFrom is still null, so that handler
            // does not touch the customer finder. The target mode it sets is decided again below.
            if (m_bizModeFrom == BizMode.SALE)
            {
                cmbOrderType.SelectedIndex = 0;
                m_bizModeTo = BizMode.SALE;
                this.Title = "[수주]로 내역복사";
            }
            else
            {
                cmbOrderType.SelectedIndex = 1;
                m_bizModeTo = BizMode.BUY;
                this.Title = "[발주]로 내역복사";
            }
            // The master row's ccode column is unboxed straight to int, so it must hold an int
            // value.
            m_custCodeFrom = (int)_mastRow["ccode"];
            m_custNameFrom = _defaultCustomerName;

            // 반대로 복사할 때는 발주에서 수주로, 수주에서 발주로만 나감
            if (m_bOpposite_Brameza)
            {
                // Opposite copies flip SALE and BUY but leave the target customer at zero, because
                // the source customer belongs to the other side. IsValid refuses the copy until
                // one is chosen.
                if (m_bizModeFrom == BizMode.SALE)
                {
                    m_bizModeTo = BizMode.BUY;
                    labDate.Content = "발주일자:";
                    this.Title = "[발주]로 내역복사";
                }
                else
                {
                    m_bizModeTo = BizMode.SALE;
                    labDate.Content = "수주일자:";
                    this.Title = "[수주]로 내역복사";
                }
            }
            else
            {
                m_bizModeTo = m_bizModeFrom; // 수주건은 수주건으로 복사, 발주건은 발주건으로 복사
                m_custCodeTo = m_custCodeFrom;
                m_custNameTo = m_custNameFrom;
            }

            // 견적서
            if (m_bEstimate_Cp2201)
            {
                // Runs after the opposite block, so an estimate copy ends with SALE as its target
                // even when the opposite flag was also set.
                m_bizModeTo = BizMode.SALE;
                labDate.Content = "견적일자:";
                this.Title = "[견적서]로 내역복사";
            }
            
            // Settings are kept per dialog class and source mode. For example, a SALE source uses
            // the class name followed by _SALE, so sale and purchase copies each remember their
            // own checkbox state.
            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
        }

        /// <summary>
        /// 수주, 발주, 견적서 복사후 여기에 날짜 바꾸기
        /// 이건 추가로 하는거 같은데 날짜 테이벌 선택값 에러 떠서 넣음
        /// </summary>
        /// <param name="_bizMode"></param>
        public SaleOrderCopyDialog(BizMode _bizMode)
        {
            InitializeComponent();
            // Date-only mode stores no source rows, customer or mode. Only the OK path that
            // returns m_ResultDate is meant to run, and InitControls hides the office and customer
            // panels before it would read the source master.
            m_bOnlyOrderDate = true;
            m_bOpposite_Brameza = false;
            m_bEstimate_Cp2201 = false;

            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine reports failure, the dialog closes at once and
            // InitControls never runs.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The NotJump choice is saved only when the window is still active or the user
            // confirmed with OK. The common closing routine runs on every close.
            if (IsActive || (DialogResult ?? false))
            {
                m_cfgForm.SetValue("chkNotJump.IsChecked", chkNotJump.IsChecked.ToString());
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Tab 0 copies into a new slip of the chosen type. Any other tab copies the lines back
            // into the source slip.
            if (tabsTop1.SelectedIndex == 0)
            {
                //날짜만 복사하는거일때
                if (m_bOnlyOrderDate)
                {
                    // Date-only mode returns the picked date with no customer check and no
                    // database work.
                    m_ResultDate = dtpDate.DateTime;

                    DialogResult = true;
                    return;
                }

                // A zero code means the finder holds no resolved customer, so the copy is refused
                // before any transaction starts.
                if (fbCustomer.GetCodeToInt() == 0)
                {
                    MsgBox.ShowError("거래처를 검색해주세요");
                    return;
                }

                if (DoCopy() == false)
                {
                    // The price block writes recalculated amounts straight into m_detTable rows.
                    // RejectChanges puts those in-memory rows back to their last accepted state;
                    // DoCopy has already rolled back the rows it inserted into the database.
                    m_detTable.RejectChanges();
                    return;
                }

                // Setting DialogResult to true closes the dialog; the caller then reads
                // NewMasterIndex and IsNotJump.
                DialogResult = true;
            }
            else
            {
                // The in-slip copy skips the customer check, because DoCopy replaces the target
                // customer with the source customer on this tab.
                if (DoCopy() == false)
                {
                    m_detTable.RejectChanges();
                    return;
                }

                DialogResult = true;
            }
        }

        /// <summary>
        /// 컨트롤들 위치 조정
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // The date starts at today. DoCopy later reads it as the order date of the copy, and
            // date-only mode returns it as m_ResultDate.
            dtpDate.ToDay();

            // 날짜만 바꾸는 기능 추가용도
            if (m_bOnlyOrderDate)
            {
                // Date-only mode needs only the date, so it stops before the office list, which
                // reads ocode from the source master row that this mode never receives.
                spOffice.Visibility = Visibility.Collapsed;
                spCustomer.Visibility = Visibility.Collapsed;

                return true;
            }

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The office list opens with the source slip's office selected. The configuration
                // flag changes only the second argument passed to the list query.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.NONE, (int)m_mastRow["ocode"]);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.NONE, (int)m_mastRow["ocode"]);
            }
            if (GVar.LoginUser.IsAdmin == false)
            {
                // Non-admin users can change the office only with the named authority; admins can
                // always change it.
                cmbOffice.IsEnabled = GVar.Auth.GetValue("SaleOrderCopyDialog_Select_Office", AuthorityType.VIEW_OR_USE, false);
            }

            // The customer finder searches customers of the target mode within the selected
            // office, and it may add a new customer.
            var paramsCust = new CustomersFindWindow.Params(string.Empty);

            paramsCust.BizMode = m_bizModeTo;
            paramsCust.IsAllowAddNew = true;
            if (cmbOffice != null && cmbOffice.SelectedValue != null)
            {
                paramsCust.Ocode = (int)cmbOffice.SelectedValue;
            }

            fbCustomer.Parms = paramsCust;

            // 반대로 복사했을땐 거래처 못바꾸게함
            if (!m_bOpposite_Brameza)
            {
                // Same-direction copies start with the source customer filled in. Opposite copies
                // leave the finder empty, matching the zero target code set in the constructor.
                fbCustomer.SetTextCode(m_custCodeTo, m_custNameTo);
            }

            // 그외 수주->발주, 발주->수주로 복사할때처럼 날짜만 변경해서 넘어가게함
            if (m_bOpposite_Brameza)
            {
                // Opposite and estimate copies show the NotJump checkbox, restored from the saved
                // setting. Only the exact string True checks it; a missing value falls back to
                // False.
                spNotJump.Visibility = Visibility.Visible;
                chkNotJump.IsChecked = m_cfgForm.GetValue("chkNotJump.IsChecked", "False") == "True";
            }

            // 견적서
            if (m_bEstimate_Cp2201)
            {
                spNotJump.Visibility = Visibility.Visible;
                chkNotJump.IsChecked = m_cfgForm.GetValue("chkNotJump.IsChecked", "False") == "True";
            }

            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                spProject.Visibility = Visibility.Collapsed;
            }
            else
            {
                // With project management on, the project finder requires a customer to be
                // searched first, and it may add a new project.
                spProject.Visibility = Visibility.Visible;

                var paramsProject = new ProjectFindWindow.Params(string.Empty);

                paramsProject.IsAllowAddNew = true;
                paramsProject.IsMustCustomerSearch = true;

                fbProject.Parms = paramsProject;

                // When a target customer is already known, project search is limited to it;
                // fbCustomer_AfterFind and fbCustomer_LostFocus keep this limit up to date.
                if (m_custCodeTo != 0)
                {
                    paramsProject.CCode = m_custCodeTo;
                }
            }


            // Always returns true, and Window_Loaded ignores the result.
            return true;
        }

        /// <summary>
        /// 입력이 적합한지 확인함
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            // 이 복사는 복사이면서 등록이므로 두가지 유효성을 모두 체크함

            // 잠금일자 포함 여부 체크
            if (m_orderDate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // An order date on or before the last closing date is refused, because CompareTo
                // then returns zero or less. For example, a date equal to the closing date fails,
                // and the day after passes.
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04064, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                return false;
            }

            // 반대로 복사할때 거래처 꼭 선택하게함
            if (m_bOpposite_Brameza && m_custCodeTo == 0)
            {
                // Only opposite copies need this check here: the tab-0 OK path already refuses a
                // zero code before DoCopy, and the in-slip path uses the source customer.
                MessageBox.Show("복사할 거래처를 선택하여 주십시오.", "확인");
                return false;
            }

            if (m_bCrossOrder)
            {
                // Cross-mode copies need edit authority on the save screen for the target mode,
                // checked under the target mode's name.
                if (GVar.Auth.GetValue("SaleOrderSaveUC", m_bizModeTo.ToString(), AuthorityType.EDIT) == false)
                {
                    MessageBox.Show("복사 할 권한이 없습니다.", "확인");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 복사 수행, 실제 복사 처리 함수 호출
        /// </summary>
        /// <returns></returns>
        private bool DoCopy()
        {
            // The fields are refreshed from the controls before validation, because IsValid and
            // every copy method read the fields, not the controls.
            m_orderDate = dtpDate.DateTime;
            m_custCodeTo = fbCustomer.GetCodeToInt();
            m_custNameTo = fbCustomer.Text;

            if (IsValid() == false)
                return false;

            // The master, its lines and their consignees are written in one transaction, so a
            // line that fails rolls back everything the copy wrote before it.
            System.Data.Common.DbTransaction trans = GVar.Db.BeginTransaction();
            try
            {
                // The estimate flag wins. Otherwise order type index 0 or 1 takes the order path,
                // and index 2 takes the estimate path, which also records the NotJump choice.
                if (tabsTop1.SelectedIndex == 0)
                {
                    if (m_bEstimate_Cp2201)
                    {
                        this.NewMasterIndex = this.DataCopyMain_Estimate(); 
                    }
                    else if (cmbOrderType.SelectedIndex < 2)
                    {
                        this.NewMasterIndex = this.DataCopyMain();
                    }
                    // 수주->견적서
                    else
                    {
                        this.NewMasterIndex = this.DataCopyMain_Estimate();
                        this.IsNotJump = chkNotJump.IsChecked.Value;
                    }

                    // A result of -1 means a validation or insert failure that has already been
                    // shown to the user. Rolling back discards the master and any lines written
                    // before the failure.
                    if (this.NewMasterIndex == -1)
                    {
                        trans.Rollback();
                        return false;
                    }

                    // Opposite and estimate copies hand the NotJump choice to the caller through
                    // IsNotJump.
                    if (m_bOpposite_Brameza || m_bEstimate_Cp2201)
                    {
                        this.IsNotJump = chkNotJump.IsChecked.Value;
                    }
                }
                else
                {
                    // In-slip copies keep the source customer, so repricing uses that customer's
                    // price number and discount rate.
                    m_custCodeTo = m_custCodeFrom;
                    m_custNameTo = m_custNameFrom;

                    this.NewMasterIndex = this.DataCopyMain2();
                    if (this.NewMasterIndex == -1)
                    {
                        trans.Rollback();
                        return false;
                    }
                }
                trans.Commit();
            }
            catch
            {
                // Any exception, including a failed number parse in DataCopyMain2, rolls back the
                // transaction and is then passed on to the caller.
                trans.Rollback();
                throw;
            }

            return true;
        }

        /// <summary>
        /// 마스터와 상세를 모두 복사함
        /// </summary>
        /// <returns></returns>
        private int DataCopyMain()
        {
            DataRow _rowCustInfo; // 거래처 정보
            StringBuilder _sb = new StringBuilder();
            // Reads the target customer's charge person, VAT calculation type, and buy and sale
            // price numbers and discount rates, which DataCopyDetail uses for repricing. With the
            // web link add-on it also reads the contact columns that DataCopyMaster copies as
            // consignee data.
            _sb.Append("select c.charge_code, c.vattype, c.buy_price_no, c.sale_price_no , c.buy_dcrate, c.sale_dcrate");

            if (GVar.ConfigDB.AddonWeblink)
            {
                // 운송장 출력 추가시
                _sb.Append(",c.comp_alias, c.telno, c.hpno, c.zipcode, c.addr_m, c.addr_d");
            }

            _sb.Append(" from customers c");
            // The customer code is formatted into the SQL text as an integer.
            _sb.AppendFormat(" where c.code = {0}", m_custCodeTo);
            _rowCustInfo = GVar.Db.GetDataRow(_sb.ToString());

            #region 거래처 조회정보

            // Stored in the field because DataCopyDetail reads the customer row from m_dtRowCust
            // rather than from a parameter, so this assignment has to come before DataCopyDetail
            // runs.
            m_dtRowCust = _rowCustInfo;

            #endregion

            // 1. 마스터
            var dbMst = new SaleOrderMstTable(GVar.Db, m_bizModeTo);
            DataTable dtEmptyMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
            DataRow newRowMst = dbMst.GetNewRow(dtEmptyMst);

            // The master is inserted first, so its midx exists before any line refers to it.
            int iResult = DataCopyMaster(dbMst, newRowMst, _rowCustInfo, m_bizModeTo);
            if (iResult == -1)
                return -1;

            // 2. 상세
            var dbDet = new SaleOrderDetTable(GVar.Db, m_bizModeTo, BelnenorMakeType.BASIC);
            // A quantity of 0 tells DataCopyDetail to keep each line's own quantity.
            if (DataCopyDetail(iResult, newRowMst, dbDet, m_bizModeTo, 0d) == false)
                return -1;

            return iResult;
        }

        /// <summary>
        /// 마스터와 상세를 모두 복사함
        /// </summary>
        /// <returns></returns>
        private int DataCopyMain2()
        {
            DataRow _rowCustInfo; // 거래처 정보
            StringBuilder _sb = new StringBuilder();
            _sb.Append("select c.charge_code, c.vattype, c.buy_price_no, c.sale_price_no , c.buy_dcrate, c.sale_dcrate");

            if (GVar.ConfigDB.AddonWeblink)
            {
                // 운송장 출력 추가시
                _sb.Append(",c.comp_alias, c.telno, c.hpno, c.zipcode, c.addr_m, c.addr_d");
            }

            _sb.Append(" from customers c");
            _sb.AppendFormat(" where c.code = {0}", m_custCodeTo);
            // Same customer query as DataCopyMain, again stored in m_dtRowCust for repricing; here
            // the customer is the source customer set by DoCopy.
            _rowCustInfo = GVar.Db.GetDataRow(_sb.ToString());

            #region 거래처 조회정보

            m_dtRowCust = _rowCustInfo;

            #endregion
            // 2. 상세
            var dbDet = new SaleOrderDetTable(GVar.Db, m_bizModeTo, BelnenorMakeType.BASIC);
            // With rdoSameCopeType2 checked, every copied line takes the quantity typed in txtQty.
            // For example, 5 gives every line quantity 5, priced for 5. Typing 0 behaves like the
            // other option, because DataCopyDetail treats 0 as keeping the line's quantity.
            if (rdoSameCopeType2.IsChecked == true)
            {
                // No master is inserted: the lines are added to the source slip, whose index is
                // parsed from the first column of the master row and also returned as the result.
                if (DataCopyDetail(int.Parse(m_mastRow[0].ToString()), m_mastRow, dbDet, m_bizModeTo, Double.Parse(txtQty.Text)) == false)
                    return -1;
            }
            else
            {
                if (DataCopyDetail(int.Parse(m_mastRow[0].ToString()), m_mastRow, dbDet, m_bizModeTo, 0d) == false)
                    return -1;
            }

            return int.Parse(m_mastRow[0].ToString());
        }

        /// <summary>
        /// 복사하려는 마스터 데이터를 DataTable 데이터에 설정
        /// </summary>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst">마스터 데이터 설정이 되어진 Rowset</param>
        /// <param name="_dtRowCust">복사하려는 거래처 정보</param>
        /// <param name="_bizMode"></param>
        /// <returns>-1 복사 실패, -1이상 인덱스 값 리턴</returns>
        private int DataCopyMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _dtRowCust, BizMode _bizMode)
        {
            // Order date and delivery date both take the date chosen in the dialog.
            _dtRowMst["orddate"] = m_orderDate; // 복사하려는 폼의 수주/발주일자
            _dtRowMst["deliverydate"] = m_orderDate; // 납기일

            _dtRowMst["ccode"] = m_custCodeTo; // 거래처코드

            // The office comes from the combo and the charge person from the target customer, not
            // from the source slip.
            _dtRowMst["ocode"] = (int)cmbOffice.SelectedValue; // 담당
            _dtRowMst["charge_code"] = (int)_dtRowCust["charge_code"]; // 담당자, 거래처의 담당자가 갱신되도록
            if (GVar.ConfigDB.AddonWeblink)
            {
                _dtRowMst["charge_code_delivery"] = (int)_dtRowCust["charge_code"];
            }
            _dtRowMst["input_type"] = DataInputPath.BASIC_COPY; // 입력경로

            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // The project code comes from the project finder, and only when the add-on is on.
                _dtRowMst["gcode"] = fbProject.GetCodeToInt(); // 프로젝트번호
            }

            _dtRowMst["remarks"] = m_mastRow["remarks"]; // 특기사항

            // With the web link add-on, consignee details come from the target customer row read
            // in DataCopyMain. Otherwise they, the tracking number and the transport message are
            // copied from the source master.
            if (GVar.ConfigDB.AddonWeblink == true)
            {
                // 운송장 출력에 관련된 항목은 복사 대상 거래처를 기준으로 한다.
                _dtRowMst["consignee_name"] = _dtRowCust["comp_alias"];
                _dtRowMst["consignee_telno"] = _dtRowCust["telno"];
                _dtRowMst["consignee_hpno"] = _dtRowCust["hpno"];
                _dtRowMst["consignee_zipcode"] = _dtRowCust["zipcode"];
                _dtRowMst["consignee_addr_m"] = _dtRowCust["addr_m"];
                _dtRowMst["consignee_addr_d"] = _dtRowCust["addr_d"];
            }
            else
            {
                _dtRowMst["consignee_name"] = m_mastRow["consignee_name"];
                _dtRowMst["tracking_number"] = m_mastRow["tracking_number"];
                _dtRowMst["consignee_telno"] = m_mastRow["consignee_telno"]; // 수하인 전화번호
                _dtRowMst["consignee_hpno"] = m_mastRow["consignee_hpno"]; // 수하인 핸드폰번호
                _dtRowMst["consignee_zipcode"] = m_mastRow["consignee_zipcode"]; // 수하인 우편번호
                _dtRowMst["consignee_addr_m"] = m_mastRow["consignee_addr_m"]; // 수하인 주소1
                _dtRowMst["consignee_addr_d"] = m_mastRow["consignee_addr_d"]; // 수하인 주소2
                _dtRowMst["transport_msg"] = m_mastRow["transport_msg"]; // 배송메시지
            }

            // Sales orders reset belnenor_type to 0; purchase orders keep the source value. The detail
            // rows follow the same rule below.
            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                if (_bizMode == BizMode.SALE)
                {
                    // 수주는 0으로, 발주는 원본값을 유지함.
                    _dtRowMst["belnenor_type"] = 0;
                }
                else
                {
                    _dtRowMst["belnenor_type"] = m_mastRow["belnenor_type"];
                }
            }

            // Creator and updater are both the logged-in user, because the copy is a new record.
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation failure shows the table's own message, or a generic one when it has none,
            // and returns -1 before anything is written.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            // Inserts on GVar.Db, the connection on which DoCopy opened the transaction. After
            // success, the new key is read back from the row's midx column.
            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 매개변수로 받은 마스터의 내역을 복사
        /// </summary>
        /// <param name="_dbDet">상세</param>
        /// <param name="_mastIndex">인덱스</param>
        /// <param name="_dtRowMst">수주/발주 마스터 상세정보</param>
        /// <param name="_bizMode">수주/발주 모드</param>
        /// <returns></returns>
        private bool DataCopyDetail(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet,
            BizMode _bizMode, double _qty = 0)
        {
            DataTable dtEmptyDet = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
            // Column order matters. Price comes after pcode, pname, pnorm and qty, and its step
            // rewrites the source row. So every column after price in this list copies the
            // recalculated values, while the earlier columns copy the source values.
            string[] strArrayParam = { "pcode", "pname", "pnorm", "qty", "price","sup_amt", "vat", "dc", "tot_amt",
            "tax_type", "box_qty", "bowl_qty", "pce_qty","remarks", "pricetype", "unit_det"};

            ProgressDialog _dlgBar = new ProgressDialog();
            // The progress bar gets one step per source line.
            _dlgBar.Show(this.Owner, Properties.Resources.Str04059, m_detTable.Rows.Count);

            int iPackQty, iBowlQty;

            double dQtyOfBox, dQtyOfbowl, dQtyOfPce;
            double dSupplyAmount, dVAT, dTotAmount;
            double dDc = 0;

            bool bExistSpecial;
            int iPriceNo;
            double dCustSaleDcRate;
            int cntSeq = 0;

            // 복사하려는 거래처의 단가번호, 거래처의 마스터 고객을 적용해서 복사할 상세 금액이 변경되어져야 한다!
            // 단가 및 적용할인율 정보는 기초정보에 있으므로 기초정보 거래처 조회시
            // 수주단가, 수주시 최종할인율, 발주단가, 발주시 최종할인율을 가지고오도록 한다. 2010.06.04
            // 복사하려는 수주/발주에 따라 수주/발주단가 번호, DC율을 가지고 온다.
            if (m_bizModeTo == BizMode.BUY)
            {
                // The price number and discount rate come from the customer row loaded by
                // DataCopyMain or DataCopyMain2. They are read once before the loop and reused for
                // every line.
                iPriceNo = (int)m_dtRowCust["buy_price_no"];
                dCustSaleDcRate = (double)m_dtRowCust["buy_dcrate"];
            }
            else // BizMode.SALE
            {
                iPriceNo = (int)m_dtRowCust["sale_price_no"];
                dCustSaleDcRate = (double)m_dtRowCust["sale_dcrate"];
            }

            // 00) 제품 명세서, 제품 직접복사
            for (int i = 0; i < m_detTable.Rows.Count; i++)
            {
                // Each line gets a fresh row built from the empty table of the target detail
                // table.
                DataRow newRowDet = _dbDet.GetNewRow(dtEmptyDet);

                // 상세 기본 입력
                for (int j = 0; j < strArrayParam.Length; j++)
                {
                    // All repricing for a line happens once, when the column loop reaches price.
                    if (strArrayParam[j] == "price")
                    {
                        // productCode로만 가져옴.
                        this.SetProduct(m_detTable.Rows[i]["pcode"].ToString());

                        // SetProduct has just replaced m_dtRowProduct with this product's row for
                        // the selected office. The tax calculation type comes from the customer,
                        // and the tax type from the product's tax_yn.
                        TaxCalculateType _taxCalType = (TaxCalculateType)Convert.ToInt32(m_dtRowCust["vattype"]);
                        TaxType _taxType = (TaxType)Convert.ToSByte(Convert.ToInt32(m_dtRowProduct["tax_yn"].ToString()));

                        double newPrice; // 대체단가
                        double _qty2;
                        // _qty2 is the quantity used for pricing: the override when it is
                        // non-zero, otherwise the line's own quantity. For example, an override of
                        // 0 and a line quantity of 12 give 12.
                        if (_qty != 0)
                        {
                            _qty2 = _qty;
                        }
                        else
                        {
                            _qty2 = (double)m_detTable.Rows[i]["qty"];
                        }

                        iPackQty = (int)m_dtRowProduct["packQty"];
                        iBowlQty = (int)m_dtRowProduct["bowlPackQty"];

                        // Splits the pricing quantity into box, bowl and piece counts using the
                        // product's pack sizes; the results are written back to the source row
                        // below.
                        GMod.CalculateQtyToBox(_qty2,
                                               iPackQty, iBowlQty,
                                               out dQtyOfBox, out dQtyOfbowl, out dQtyOfPce);

                        // Looks up the price for the target customer, mode, office, order date and
                        // price number, passing in the product's buy, sale and base prices. The
                        // code reads FnPrice.LastPriceKind right after this call to learn which
                        // kind of price was found.
                        newPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(m_dtRowProduct["code"].ToString()), m_custCodeTo, m_bizModeTo, (int)cmbOffice.SelectedValue, m_orderDate, iPriceNo,
                            (double)m_dtRowProduct["buyprice"], (double)m_dtRowProduct["saleprice"],
                            (double)m_dtRowProduct["baseprice"], false, false, false);
                        // The amount is quantity times price, rounded to OptAmtDecNum places with
                        // halves away from zero. For example, quantity 3 at 1234.5 with 0 places
                        // gives 3703.5, which rounds to 3704; GetAmtVatTot then yields the supply
                        // amount, VAT and total.
                        FnPrice.GetAmtVatTot(Math.Round((double)(_qty2 * newPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                            _taxType, _taxCalType, out dSupplyAmount, out dVAT, out dTotAmount);

                        #region 거래처 단가, 적용DC율 ==> 복사할때 수주/발주 단가번호, dc율로 계산됨...

                        // 1-1. (거래처별특수단가)를 조회한다(모드에 영향을 받는다)
                        // 1-2. 아니라면, (거래처적용구분)을 조회한다
                        bExistSpecial = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
                        bool bExistMultiPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI);
                        bool bExistEventPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT);

                        // The kind of price found decides the code passed to
                        // ProductTable.inputPriceType for the source row: 2 for special, 3 for
                        // multi, 4 for event, 1 otherwise, and 5 later for a cash discount.
                        if (bExistSpecial)
                        {
                            // 거래처별특수단가는 단가조회에 의해 정해지지만
                            // 셀을 채울때 특수단가라는 것을 표시해 주기 위해 > (수주/발주)단가를 조회시
                            // 수주거래처납품단가/발주거래처납품단가가 있는지에 대한 유무를 체크해서 세팅되도록 한다.
                            ProductTable.inputPriceType(m_detTable.Rows[i], 2); // 거래처별특수단가
                        }
                        else if (bExistMultiPrice)
                        {
                            // 멀티단가를 조회한다(옵션화면에서 단가선택이 단일단가책인지 옵션에 의해)
                            // 단일단가인 경우는 수주/발주(복사전 모드) 단가를 조회했다.
                            if (GVar.ConfigDB.g_iMPriceSelection == 1)
                            {
                                // 단일단가
                                ProductTable.inputPriceType(m_detTable.Rows[i], 3, "", GVar.ConfigDB.g_iMultiPriceNo, m_bizModeTo);
                            }
                            else
                            {
                                // 모드에따른 단가
                                // bizmodeto를 넣은것은 발주일때 내역별 점에 대한 정보가 수주단가로 나오는 것을 방지하기 위해서이다.
                                ProductTable.inputPriceType(m_detTable.Rows[i], 3, "", iPriceNo, m_bizModeTo);
                            }
                        }
                        else if (bExistEventPrice)
                        {
                            // 이벤트 단가조회
                            ProductTable.inputPriceType(m_detTable.Rows[i], 4);
                        }
                        else
                        {
                            // 2-2. 구매(기초정보)단가/판매(기초정보)단가를 조회한다(모드에 영향을 받는다)
                            ProductTable.inputPriceType(m_detTable.Rows[i], 1);
                        }

                        // 2. 일반거래처할인율, 특수거래처할인율
                        // 2-1. (할인품목그룹) 거래처가 속해있는 그룹을 조회해서
                        //      (할인품목그룹별 점포별 할인율) 그룹별 점포별 할인율로만 적용한다.
                        // 2-2. 거래처적용 DC율 조회해서 
                        //      (거래처적용 상품별 DC율) 조회 후 없다면-->
                        //      거래처별특수단가가 조회되었다면 DC율 0%로 조회되도록
                        //      그렇지 않다면 거래처적용 전체품목DC율로 적용한다.
                        double dTotalDcRate = FnPrice.GetAllDiscount(
                            GVar.Db, m_bizModeTo, m_orderDate, // 수주/발주 모드, 수주/발주 일자
                            m_custCodeTo, // 거래처 코드
                            int.Parse(m_detTable.Rows[i]["pcode"].ToString()), // 품목 코드
                            dCustSaleDcRate, // DC율
                            _qty2, newPrice, bExistSpecial, dTotAmount, out bool _isCashDcRate, bExistMultiPrice);

                        // GetAllDiscount returns either a discount rate or, when it sets
                        // _isCashDcRate, a cash price. In the cash case that value replaces the
                        // price, the discount becomes 0, and the amounts are recomputed with the
                        // row marked as kind 5.
                        if (_isCashDcRate)
                        {
                            newPrice = dTotalDcRate; // 현금할인시 종전 단가를 현금할인금액으로 대체
                            dDc = 0;
                            FnPrice.GetAmtVatTot(Math.Round((double)(_qty2 * newPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                                _taxType, _taxCalType, out dSupplyAmount, out dVAT, out dTotAmount, dDc); // 새단가로 금액 재 조회
                            ProductTable.inputPriceType(m_detTable.Rows[i], 5);
                        }
                        else
                        {
                            // Otherwise the value is a discount rate, and the amounts are
                            // recomputed with it only when it is non-zero, so a zero rate keeps
                            // the amounts computed above. dDc is set in both branches, so no rate
                            // carries over from the previous line.
                            dDc = dTotalDcRate;
                            if (dDc != 0)
                            {
                                FnPrice.GetAmtVatTot(Math.Round((double)(_qty2 * newPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                                    _taxType, _taxCalType, out dSupplyAmount, out dVAT, out dTotAmount, dDc); // 새단가로 금액 재 조회
                            }
                        }

                        #endregion

                        // The recalculated figures are written into the source row as strings,
                        // before the loop copies the remaining columns. These are the changes that
                        // RejectChanges undoes after a failed copy.
                        m_detTable.Rows[i]["sup_amt"] = dSupplyAmount.ToString();
                        m_detTable.Rows[i]["vat"] = dVAT.ToString();
                        m_detTable.Rows[i]["price"] = newPrice.ToString();
                        m_detTable.Rows[i]["tot_amt"] = dTotAmount.ToString();
                        m_detTable.Rows[i]["dc"] = dDc.ToString();
                        m_detTable.Rows[i]["box_qty"] = dQtyOfBox.ToString();
                        m_detTable.Rows[i]["bowl_qty"] = dQtyOfbowl.ToString();
                        m_detTable.Rows[i]["pce_qty"] = dQtyOfPce.ToString();
                    }

                    // Copies each listed column from the source row, after the price step has
                    // updated it.
                    newRowDet[strArrayParam[j]] = m_detTable.Rows[i][strArrayParam[j]];
                }

                // 상세 정보고정 설정
                if (GVar.ConfigDB.AddonWeblink)
                {
                    // Add-on columns are copied only when their add-on is on, because the tables
                    // have those columns only then.
                    newRowDet["fish_qty"] = m_detTable.Rows[i]["fish_qty"];
                }

                if (GVar.ConfigDB.AddonAllalor)
                {
                    newRowDet["dc_bigo"] = m_detTable.Rows[i]["dc_bigo"];
                }

                if (GVar.ConfigDB.AddonBelnenor == true)
                {
                    if (_bizMode == BizMode.SALE)
                    {
                        // 수주:우리양식 데이터는 초기화한다.
                        newRowDet["belnenor_front"] = string.Empty;
                        newRowDet["belnenor_back"] = string.Empty;
                        newRowDet["belnenor_thickness"] = 0;
                        newRowDet["belnenor_width"] = 0;
                        newRowDet["belnenor_height"] = 0;
                        newRowDet["belnenor_left_qty"] = 0;
                        newRowDet["belnenor_right_qty"] = 0;
                        newRowDet["belnenor_both_qty"] = 0;
                        newRowDet["belnenor_door_norm"] = string.Empty;
                        newRowDet["belnenor_hingebar"] = string.Empty;
                        newRowDet["belnenor_habu"] = string.Empty;
                        newRowDet["belnenor_gap"] = string.Empty;
                        newRowDet["belnenor_pin_p"] = string.Empty;
                        newRowDet["belnenor_key_k"] = string.Empty;
                        newRowDet["belnenor_key_p"] = string.Empty;
                        newRowDet["belnenor_anka_k"] = string.Empty;
                        newRowDet["belnenor_pin_f"] = 0;
                        newRowDet["belnenor_cover"] = 0;
                        newRowDet["belnenor_paint"] = 0;
                        newRowDet["belnenor_lacquer"] = 0;
                        newRowDet["belnenor_baegob"] = 0;
                        newRowDet["belnenor_condens"] = 0;
                    }
                    else
                    {
                        // 발주:우리양식 데이터는 복사한다.
                        newRowDet["belnenor_front"] = m_detTable.Rows[i]["belnenor_front"];
                        newRowDet["belnenor_back"] = m_detTable.Rows[i]["belnenor_back"];
                        newRowDet["belnenor_thickness"] = m_detTable.Rows[i]["belnenor_thickness"];
                        newRowDet["belnenor_width"] = m_detTable.Rows[i]["belnenor_width"];
                        newRowDet["belnenor_height"] = m_detTable.Rows[i]["belnenor_height"];
                        newRowDet["belnenor_left_qty"] = m_detTable.Rows[i]["belnenor_left_qty"];
                        newRowDet["belnenor_right_qty"] = m_detTable.Rows[i]["belnenor_right_qty"];
                        newRowDet["belnenor_both_qty"] = m_detTable.Rows[i]["belnenor_both_qty"];
                        newRowDet["belnenor_door_norm"] = m_detTable.Rows[i]["belnenor_door_norm"];
                        newRowDet["belnenor_hingebar"] = m_detTable.Rows[i]["belnenor_hingebar"];
                        newRowDet["belnenor_habu"] = m_detTable.Rows[i]["belnenor_habu"];
                        newRowDet["belnenor_gap"] = m_detTable.Rows[i]["belnenor_gap"];
                        newRowDet["belnenor_pin_p"] = m_detTable.Rows[i]["belnenor_pin_p"];
                        newRowDet["belnenor_key_k"] = m_detTable.Rows[i]["belnenor_key_k"];
                        newRowDet["belnenor_key_p"] = m_detTable.Rows[i]["belnenor_key_p"];
                        newRowDet["belnenor_anka_k"] = m_detTable.Rows[i]["belnenor_anka_k"];
                        newRowDet["belnenor_pin_f"] = m_detTable.Rows[i]["belnenor_pin_f"];
                        newRowDet["belnenor_cover"] = m_detTable.Rows[i]["belnenor_cover"];
                        newRowDet["belnenor_paint"] = m_detTable.Rows[i]["belnenor_paint"];
                        newRowDet["belnenor_lacquer"] = m_detTable.Rows[i]["belnenor_lacquer"];
                        newRowDet["belnenor_baegob"] = m_detTable.Rows[i]["belnenor_baegob"];
                        newRowDet["belnenor_condens"] = m_detTable.Rows[i]["belnenor_condens"];
                    }
                }

                // 기타 정보
                newRowDet["midx"] = _mastIndex;
                // cntSeq is never incremented, so every line is written here with seq 0. The
                // consignee step below reads seq back from newRowDet after InsertRow.
                newRowDet["seq"] = cntSeq;
                newRowDet["input_type"] = DataInputPath.BASIC_COPY; // 입력경로
                newRowDet["data_creator"] = GVar.LoginUser.UserCode;
                newRowDet["data_updater"] = GVar.LoginUser.UserCode;

                // The override quantity is applied after the column loop, because qty comes before
                // price in the list and was copied from the source row.
                if (_qty != 0)
                {
                    newRowDet["qty"] = _qty;
                }

                // 유효성 체크
                if (_dbDet.IsValidInput(SaveMode.ADDNEW, newRowDet) == false)
                {
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    // Any invalid line stops the copy with false, and DoCopy then rolls back the
                    // master and every earlier line.
                    return false;
                }

                // 내역 추가하기
                if (_dbDet.InsertRow(newRowDet, _dtRowMst, true, false) == false)
                {
                    return false;
                }

                // 하나의 트랜잭션 처리이므로 여기서 바로 납품처 하나씩 등록하게함
                // 추가 납품처 등록
                if (GVar.ConfigDB.AddonOrdProdDelivery)
                {
                    // With the delivery add-on, each line gets one consignee row with the same
                    // midx and seq, filled from the source line's consignee, transport, freight
                    // and tracking columns converted to strings.
                    var dbDeliv = new SaleOrderProdDelivTable(GVar.Db, m_bizModeTo);
                    DataTable dtRowDeliv = GVar.Db.GetEmptyDataTable(dbDeliv.TableName);
                    DataRow newRowDeliv = dbDeliv.GetNewRow(dtRowDeliv);

                    newRowDeliv["midx"] = _mastIndex;
                    // The consignee belongs to the line just inserted: InsertRow has set its seq,
                    // which follows the lines already in the slip when copying within it.
                    newRowDeliv["seq"] = newRowDet["seq"];

                    newRowDeliv["consignee_name"] = m_detTable.Rows[i]["consignee_name"].ToString();
                    newRowDeliv["consignee_zipcode"] = m_detTable.Rows[i]["consignee_zipcode"].ToString();
                    newRowDeliv["consignee_addr_m"] = m_detTable.Rows[i]["consignee_addr_m"].ToString();
                    newRowDeliv["consignee_addr_d"] = m_detTable.Rows[i]["consignee_addr_d"].ToString();
                    newRowDeliv["consignee_telno"] = m_detTable.Rows[i]["consignee_telno"].ToString();
                    newRowDeliv["consignee_hpno"] = m_detTable.Rows[i]["consignee_hpno"].ToString();

                    newRowDeliv["transport_msg"] = m_detTable.Rows[i]["transport_msg"].ToString();
                    newRowDeliv["freight_term"] = m_detTable.Rows[i]["freight_term"].ToString();

                    newRowDeliv["tracking_number"] = m_detTable.Rows[i]["tracking_number"].ToString();

                    newRowDeliv["data_creator"] = GVar.LoginUser.UserCode;
                    newRowDeliv["data_updater"] = GVar.LoginUser.UserCode;

                    dbDeliv.InsertRow(newRowDeliv, _dtRowMst, true, false);
                }

                // One progress step is made per line, only after its insert and consignee row are
                // done.
                _dlgBar.Increase();
            }

            // The progress bar closes and the completion message shows only when every line has
            // been copied.
            _dlgBar.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this, false);

            return true;
        }




        /// <summary>
        /// 견적 마스터/상세 
        /// </summary>
        /// <returns></returns>
        private int DataCopyMain_Estimate()
        {
            DataRow _rowCustInfo; // 거래처 정보
            StringBuilder _sb = new StringBuilder();
            // Reads the target customer's name, contact and address columns, charge person and VAT
            // type for the estimate master. Unlike the order path, it does not store the row in
            // m_dtRowCust, because estimate lines are not repriced.
            _sb.Append("select c.comp_name");
            _sb.Append(", c.comp_alias, c.telno, c.hpno, c.faxno, c.email, c.zipcode, c.addr_m, c.addr_d, c.charge_code, c.vattype");
            _sb.Append(" from customers c");
            _sb.AppendFormat(" where c.code = {0}", m_custCodeTo);
            _rowCustInfo = GVar.Db.GetDataRow(_sb.ToString());

            // 1. 마스터
            TableBase MasterTable_ = new EstimateMstTable(GVar.Db);

            DataTable dtEmptyMst = GVar.Db.GetEmptyDataTable(MasterTable_.TableName);
            DataRow newRowMst = MasterTable_.GetNewRow(dtEmptyMst);

            // As in the order path, the master goes in first and its midx becomes the master index
            // of every line.
            int iResult = DataCopyMaste_Estimate(MasterTable_, newRowMst, _rowCustInfo); //견적 마스터 등록
            if (iResult == -1)
                return -1;

            // 2. 상세
            TableBase DetailTable_ = new EstimateDetTable(GVar.Db);
            if (DataCopyDetail_Estimate(iResult, newRowMst, DetailTable_) == false)
                return -1;

            return iResult;

        }

        /// <summary>
        /// 견적 마스터를 복사함
        /// </summary>
        /// <returns></returns>
        private int DataCopyMaste_Estimate(TableBase _dbMst, DataRow _dtRowMst, DataRow _dtRowCust)
        {
            // The estimate date and delivery date take the date chosen in the dialog. The customer
            // name comes from the finder text, and phone, fax and email come from the customer
            // row.
            _dtRowMst["estidate"] = m_orderDate;        // 복사하려는 폼의 수주/발주일자
            _dtRowMst["deliverydate"] = m_orderDate;    // 납기일
            _dtRowMst["ccode"] = m_custCodeTo;          // 거래처코드
            _dtRowMst["comp_name"] = m_custNameTo;      // 거래처명
            _dtRowMst["telno"] = _dtRowCust["telno"];
            _dtRowMst["faxno"] = _dtRowCust["faxno"];
            _dtRowMst["email"] = _dtRowCust["email"];
            _dtRowMst["ocode"] = (int)cmbOffice.SelectedValue;      // 담당
            // The office comes from the combo and the charge person from the target customer, as
            // in DataCopyMaster.
            _dtRowMst["charge_code"] = (int)_dtRowCust["charge_code"]; // 담당자, 거래처의 담당자가 갱신되도록
            _dtRowMst["vattype"] = Convert.ToSByte(_dtRowCust["vattype"]);
            _dtRowMst["input_type"] = DataInputPath.BASIC_COPY; // 입력경로
            _dtRowMst["remarks"] = m_mastRow["remarks"]; // 특기사항
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                _dtRowMst["gcode"] = fbProject.GetCodeToInt(); // 프로젝트번호
            }

            // Same validation and insert pattern as DataCopyMaster: on failure it shows a message
            // and returns -1, otherwise it returns the midx read back from the row.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Loads one product's master columns joined with its prices for the office now selected,
        /// and stores the row in m_dtRowProduct for DataCopyDetail. The code string must parse as
        /// an integer, and the inner join returns a row only when the product has prices for that
        /// office.
        /// </summary>
        public void SetProduct(string pcode)
        {
            StringBuilder _sb = new StringBuilder();
            _sb.Append(" SELECT pm.CODE, pm.name, pm.tax_yn, pm.packqty, pm.set_yn, pm.boru_qty, pm.box_qty, pd.buyprice, pd.saleprice, pd.baseprice, pm.bowlpackqty ");
            _sb.Append(" FROM product_m AS pm ");
            _sb.Append(" INNER JOIN product_d AS pd  ");
            _sb.Append(" on pm.code = pd.pcode ");
            _sb.AppendFormat(" WHERE pm.code = {0} AND pd.ocode = {1} ", int.Parse(pcode), (int)cmbOffice.SelectedValue);

            m_dtRowProduct = GVar.Db.GetDataRow(_sb.ToString());
        }


        /// <summary>
        /// 견적 상세
        /// </summary>
        /// <param name="_mastIndex"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dbDet"></param>
        /// <returns></returns>
        private bool DataCopyDetail_Estimate(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet)
        {
            DataTable dtEmptyDet = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
            // The same copy loop as the order path, but without repricing: price and amounts are
            // copied as they stand in the source rows, and there is no dc column.
            string[] strArrayParam = { "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "tot_amt",
            "tax_type", "box_qty", "bowl_qty", "pce_qty","remarks", "pricetype"};

            ProgressDialog _dlgBar = new ProgressDialog();
            _dlgBar.Show(this.Owner, Properties.Resources.Str04059, m_detTable.Rows.Count);

            // 00) 제품 명세서, 제품 직접복사
            for (int i = 0; i < m_detTable.Rows.Count; i++)
            {
                DataRow newRowDet = _dbDet.GetNewRow(dtEmptyDet);

                for (int j = 0; j < strArrayParam.Length; j++)
                {
                    newRowDet[strArrayParam[j]] = m_detTable.Rows[i][strArrayParam[j]];
                }

                // 기타 정보
                newRowDet["midx"] = _mastIndex;
                // Lines are numbered from 1 in source order; for example, the third source row
                // gets seq 3.
                newRowDet["seq"] = (i + 1);
                newRowDet["input_type"] = DataInputPath.BASIC_COPY; // 입력경로
                newRowDet["data_creator"] = GVar.LoginUser.UserCode;
                newRowDet["data_updater"] = GVar.LoginUser.UserCode;
                // The estimate stores the unit in its unit column, taken from the source line's
                // unit_det.
                newRowDet["unit"] = m_detTable.Rows[i]["unit_det"]; // 단위


                // 유효성 체크
                if (_dbDet.IsValidInput(SaveMode.ADDNEW, newRowDet) == false)
                {
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return false;
                }

                // 내역 추가하기
                if (_dbDet.InsertRow(newRowDet, _dtRowMst, true, false) == false)
                {
                    return false;
                }

                _dlgBar.Increase();
            }

            _dlgBar.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this, false);

            return true;
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the first selection made while the list is filled, so nothing
            // is reset then. A real change limits the customer finder to the new office and clears
            // the chosen customer, because it was found under the previous office.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (fbCustomer.Parms != null)
            {
                ((CustomersFindWindow.Params)fbCustomer.Parms).Ocode = (int)cmbOffice.SelectedValue;
            }

            fbCustomer.ClearTextAndCode();
        }

        private void cmbOrderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the target mode, title and customer finder in step with the order type: 0
            // sale, 1 purchase, and 2 estimate with SALE as its target. The finder gets new
            // parameters and is cleared only once m_custNameFrom is set.
            if (cmbOrderType.SelectedIndex == 0) // 수주
            {
                cmbOrderType.SelectedIndex
                            = 0;
                m_bizModeTo = BizMode.SALE;
                this.Title = "[수주]로 내역복사";

                var paramsCust = new CustomersFindWindow.Params(string.Empty);

                paramsCust.BizMode = m_bizModeTo;
                paramsCust.IsAllowAddNew = true;
                if (cmbOffice != null && cmbOffice.SelectedValue != null)
                {
                    paramsCust.Ocode = (int)cmbOffice.SelectedValue;
                }

                if (m_custNameFrom != null)
                {
                    fbCustomer.Parms = paramsCust;
                    fbCustomer.ClearTextAndCode();
                }
            }
            else if (cmbOrderType.SelectedIndex == 1) // 발주
            {
                cmbOrderType.SelectedIndex
                            = 1;
                m_bizModeTo = BizMode.BUY;
                this.Title = "[발주]로 내역복사";

                var paramsCust = new CustomersFindWindow.Params(string.Empty);

                paramsCust.BizMode = m_bizModeTo;
                paramsCust.IsAllowAddNew = true;
                if (cmbOffice != null && cmbOffice.SelectedValue != null)
                {
                    paramsCust.Ocode = (int)cmbOffice.SelectedValue;
                }

                if (m_custNameFrom != null)
                {
                    fbCustomer.Parms = paramsCust;
                    fbCustomer.ClearTextAndCode();
                }
            }
            else if (cmbOrderType.SelectedIndex == 2) // 견적서
            {
                cmbOrderType.SelectedIndex
                            = 2;
                m_bizModeTo = BizMode.SALE;
                this.Title = "[견적서]로 내역복사";

                var paramsCust = new CustomersFindWindow.Params(string.Empty);

                paramsCust.BizMode = m_bizModeTo;
                paramsCust.IsAllowAddNew = true;
                if (cmbOffice != null && cmbOffice.SelectedValue != null)
                {
                    paramsCust.Ocode = (int)cmbOffice.SelectedValue;
                }

                if (m_custNameFrom != null)
                {
                    fbCustomer.Parms = paramsCust;
                    fbCustomer.ClearTextAndCode();
                }
            }

            // The first selection, with nothing removed, stops here and leaves m_bCrossOrder
            // unchanged. Later changes compare target and source: for a SALE source, index 1 makes
            // it cross, but index 2 does not, because estimates also target SALE.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (m_bizModeTo == m_bizModeFrom)
            {
                m_bCrossOrder = false; // 수주건은 수주건, 발주건은 발주건;
            }
            else
            {
                m_bCrossOrder = true;
            }

            // 복사화면에서 프로젝트 초기화 하기
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // Changing the order type clears the chosen project and removes the project
                // finder's customer limit.
                fbProject.ClearTextAndCode();
                if (fbProject.Parms != null)
                {
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = 0;
                }
            }
        }

        private void tabsTop1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tab 0 reapplies the current order type the way cmbOrderType_SelectionChanged does,
            // and recomputes m_bCrossOrder after a real change. Any other tab is the in-slip copy:
            // the target mode goes back to the source mode, and m_bCrossOrder is left as it was.
            if (tabsTop1.SelectedIndex == 0)
            {
                if (cmbOrderType.SelectedIndex == 0) // 수주
                {
                    cmbOrderType.SelectedIndex
                                = 0;
                    m_bizModeTo = BizMode.SALE;
                    this.Title = "[수주]로 내역복사";

                    var paramsCust = new CustomersFindWindow.Params(string.Empty);

                    paramsCust.BizMode = m_bizModeTo;
                    paramsCust.IsAllowAddNew = true;
                    if (cmbOffice != null && cmbOffice.SelectedValue != null)
                    {
                        paramsCust.Ocode = (int)cmbOffice.SelectedValue;
                    }

                    if (m_custNameFrom != null)
                    {
                        fbCustomer.Parms = paramsCust;
                        fbCustomer.ClearTextAndCode();
                    }
                }
                else if (cmbOrderType.SelectedIndex == 1) // 발주
                {
                    cmbOrderType.SelectedIndex
                                = 1;
                    m_bizModeTo = BizMode.BUY;
                    this.Title = "[발주]로 내역복사";

                    var paramsCust = new CustomersFindWindow.Params(string.Empty);

                    paramsCust.BizMode = m_bizModeTo;
                    paramsCust.IsAllowAddNew = true;
                    if (cmbOffice != null && cmbOffice.SelectedValue != null)
                    {
                        paramsCust.Ocode = (int)cmbOffice.SelectedValue;
                    }

                    if (m_custNameFrom != null)
                    {
                        fbCustomer.Parms = paramsCust;
                        fbCustomer.ClearTextAndCode();
                    }
                }
                else if (cmbOrderType.SelectedIndex == 2) // 견적서
                {
                    cmbOrderType.SelectedIndex
                                = 2;
                    m_bizModeTo = BizMode.SALE;
                    this.Title = "[견적서]로 내역복사";

                    var paramsCust = new CustomersFindWindow.Params(string.Empty);

                    paramsCust.BizMode = m_bizModeTo;
                    paramsCust.IsAllowAddNew = true;
                    if (cmbOffice != null && cmbOffice.SelectedValue != null)
                    {
                        paramsCust.Ocode = (int)cmbOffice.SelectedValue;
                    }

                    if (m_custNameFrom != null)
                    {
                        fbCustomer.Parms = paramsCust;
                        fbCustomer.ClearTextAndCode();
                    }
                }

                if (e.RemovedItems.Count == 0)
                {
                    return;
                }

                if (m_bizModeTo == m_bizModeFrom)
                {
                    m_bCrossOrder = false; // 수주건은 수주건, 발주건은 발주건;
                }
                else
                {
                    m_bCrossOrder = true;
                }
            }
            else
            {
                m_bizModeTo = m_bizModeFrom;
                this.Title = "전표내로 내역복사";
            }

        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // Runs after a customer search, and does anything only with project management on and
            // a successful search.
            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                return;
            }

            if (!succ)
            {
                return;
            }

            // When no target was set, or the found customer differs from it, the project is
            // cleared, the project finder is limited to the new customer, and m_custCodeTo is
            // updated.
            if (m_custCodeTo == 0 ||
                m_custCodeTo != fbCustomer.GetCodeToInt())
            {
                fbProject.ClearTextAndCode();
                ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt();

                m_custCodeTo = fbCustomer.GetCodeToInt();

                if (m_custCodeTo != 0)
                {
                    // DataCopy함수 이후 포커스 이동을 시키려 했으나
                    // 코드팝업 검색이 끝나는 시점이 이 이벤트 이후에 실행됨에 따라
                    // 포커스가 납품일로 이동하는 문제가 있어 여기에서 처리함
                    fbProject.Focus();
                }
            }

        }

        private void fbCustomer_LostFocus(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                return;
            }

            // The check is queued at Background priority, so it runs after the dispatcher's
            // pending higher-priority work and reads the finder's code as it stands then. If the
            // code changed, the project is cleared and limited to the new customer, as in
            // fbCustomer_AfterFind.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                int miChangedCCode = fbCustomer.GetCodeToInt();

                if (m_custCodeTo != miChangedCCode)
                {
                    fbProject.ClearTextAndCode();
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = miChangedCCode;

                    m_custCodeTo = miChangedCCode;
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }
    }
}
