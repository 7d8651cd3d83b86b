/*
 * A WPF dialog that takes lines of one or more sale or purchase slips and either creates new slips
 * from them (return, reverse slip, estimate, sales or purchase order) or appends them to the
 * current slip or to a chosen estimate. The constructors and InitComm store the source master row
 * and detail table and open a per-user config store; Window_Loaded runs InitControls, which
 * restores saved choices and ends with the hidden-product check in IsValidBefore. The tab and
 * combo handlers keep panel visibility, the target side m_bizModeTo and the customer, rack and
 * project finders in step. btnCopy_Click calls DoCopy, which reads the controls into fields,
 * checks them in IsValid, and then runs DataCopyMain for new masters or DataCopyMain2 to append.
 * m_detTable is shared by these steps and may be edited in place or replaced, and btnCopy_Click
 * rolls it back when the copy fails.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using System.Data;

namespace J3Main
{
    /// <summary>
    /// 매출/매입 전표를 매출, 반품, 반입/반출, 견적서, 수주/발주 전표에 복사하거나 현재 전표에 추가하는 창.
    /// </summary>
    public partial class SaleCopyDialog : Window
    {
        /// <summary>
        /// GetSelectedCopyType casts the tab index of tabsMain straight to this enum. The value is
        /// stored in config by its name, read back with Enum.TryParse, and also appended to the
        /// config keys of the fixed customer, so renaming a member loses the settings saved under
        /// it.
        /// </summary>
        public enum CopyTypes : int
        {
            DEFAULT = 0,
            RETURN_GOODS = 1,   //반품
            REV_IO_SLIP = 2,    //반입
            //=================
            ESTIMATE = 3,   //견적서
            /// <summary>
            /// MARSA and ORDER get 4 and 5 by implicit numbering. DataCopyMasterMain sends both to
            /// DataCopyMasterAssignOrd, and they differ only in which side the order tables are
            /// opened with.
            /// </summary>
            MARSA,  //사가기
            ORDER,  //발주서
        }


        /// <summary>
        /// DoCopy sets this to false for the new-slip tab (tabsTop1 index 0) and to true for the
        /// append tab. The caller reads it after the dialog returns.
        /// </summary>
        public bool IsInnerCopy { get; private set; } // 내부복사 (매출 -> 매출)

        /// <summary>
        /// Holds the midx of the first master that DataCopyMain created, or the midx of the current
        /// slip or estimate that DataCopyMain2 appended to. It holds -1 after a failed new-slip
        /// copy.
        /// </summary>
        public int NewMasterIndex { get; private set; }
        /// <summary>
        /// Incremented once for each master row that DataCopyMain inserts, and once for each append
        /// by DataCopyMain2. Nothing in this class resets it.
        /// </summary>
        public int MasterCount { get;  private set; }
        /// <summary>
        /// Set by DoCopy before IsValid runs, because IsValid and every DataCopy method branch on
        /// it.
        /// </summary>
        public CopyTypes CopyType { get; private set; }

        /// <summary>
        /// Only set on the new-slip path. In append mode it keeps its default of false.
        /// </summary>
        public bool IsNotJump { get; private set; }
        /// <summary>
        /// True only when chkDel is visible and checked. tabsMain_SelectionChanged shows chkDel
        /// only for the DEFAULT copy type.
        /// </summary>
        public bool IsAskDel { get; private set; }

        /// <summary>
        /// Created once in InitComm and used by DataCopyMain and DataCopyDetailMain. The append
        /// paths open their own local progress dialogs instead.
        /// </summary>
        private ProgressDialog m_progWin;
        private bool m_isMultiCopyMode;
        /// <summary>
        /// Built only in multi-copy mode. Each row is one source slip (midx plus dealdate), and
        /// DataCopyMain walks these rows to create one master per slip.
        /// </summary>
        private DataTable m_mastTable;

        /// <summary>
        /// 1 for a single slip. In multi-copy mode it is the number of distinct midx/dealdate
        /// pairs. It decides whether several masters are made, whether prices are recalculated
        /// without a date, whether append is refused, and whether order remarks are copied.
        /// </summary>
        private int m_countMast;

        /// <summary>
        /// Every value is stored as a string. Booleans are saved through ToString, so they are read
        /// back by comparing with "True".
        /// </summary>
        IConfigManager m_cfgForm;

        /// <summary>
        /// The index of the checked button is cast to FnPrice.PriceReCalcKind in DoCopy, so the
        /// order of the three buttons must follow that enum.
        /// </summary>
        private RadioButton[] m_rdoPriceTypes;

        /// <summary>
        /// In multi-copy mode this is the first row of the detail table. Master fields such as
        /// ccode, ocode, dealdate, midx and remarks are then read from that detail row.
        /// </summary>
        private DataRow m_mastRow;
        /// <summary>
        /// May be replaced by an expanded copy in DataCopyMain, or edited in place by SetMinusQty,
        /// SaleReCalcPrice and ReCalcVatType. btnCopy_Click restores it when the copy fails.
        /// </summary>
        private DataTable m_detTable;

        private BizMode m_bizModeFrom;
        private int m_custCodeFrom;
        private string m_custNameFrom;

        /// <summary>
        /// Starts equal to the source side. tabsMain_SelectionChanged switches it for reverse slips
        /// and orders, and DoCopy resets it to the source side for appends.
        /// </summary>
        private BizMode m_bizModeTo;
        /// <summary>
        /// Chosen in DoCopy: the source master's date when chkDateCopy is checked, otherwise the
        /// date picker. It is also the date that IsValid checks against the last closing date.
        /// </summary>
        private DateTime m_dealDate;
        private int m_officeCode;
        private int m_storehouseCode;
        private int m_custCodeTo;
        private string m_custNameTo;
        /// <summary>
        /// The last customer code accepted by fbCustomer_AfterFind. It is compared with each new
        /// find so the project is cleared only when the customer really changes.
        /// </summary>
        private int m_tempCode;
        /// <summary>
        /// Holds "0" when no project is chosen. It is written as text into the gcode column of
        /// masters and lines.
        /// </summary>
        private string m_projectCodeTo;

		/// <summary>
		/// 0 when the rack combo has no selection. GetRackCode and GetRackCaseCode treat values of
		/// 0 or less as "use the source line's own rack or case".
		/// </summary>
		private int m_rackCode;
		private int m_rackcaseCode;
		/// <summary>
		/// The source line currently being copied. DataCopyDetailMain sets it before GetRackCode
		/// and GetRackCaseCode read its rcode and rccode.
		/// </summary>
		private DataRow m_srcDetRow;

        /// <summary>
        /// Passed to FnPrice.SaleReCalcPrice together with m_pricePercent when prices are
        /// recalculated. The inner-copy path forces COPY.
        /// </summary>
        private FnPrice.PriceReCalcKind m_priceType;
        private int m_pricePercent;

        /// <summary>
        /// IsValid sets this when the user agrees to append to an estimate whose tax type differs
        /// from the customer's. DataCopyDetailEstimate reads it for every row and clears it
        /// afterwards.
        /// </summary>
        private bool IsReCalcVat = false;
        /// <summary>
        /// Read by the caller after the dialog closes. Each value is what DoCopy last placed in the
        /// backing field.
        /// </summary>
        public int ToOfficeCode { get { return m_officeCode; } }
        public int ToCustCode { get { return m_custCodeTo; } }
        public string ToCustName { get { return m_custNameTo; } }
        /// <summary>
        /// The multi-slip entry point. It uses the first row of _dtTable as the master row, so the
        /// table must have at least one row, and that row must carry ccode and the other master
        /// columns.
        /// </summary>
        public SaleCopyDialog(
            BizMode _bizMode,
            DataTable _dtTable,
            string _defaultCustomerName
        )
        {
            InitComm(_bizMode, _dtTable.Rows[0], _dtTable, _defaultCustomerName, true);
        }

        /// <summary>
        /// The single-slip entry point. The master row and its detail lines come separately.
        /// </summary>
        public SaleCopyDialog(
            BizMode _bizMode,
            DataRow _mastRow,
            DataTable _detTable,
            string _defaultCustomerName
        )
        {
            InitComm(_bizMode, _mastRow, _detTable, _defaultCustomerName, false);
        }

        /// <summary>
        /// Shared by both constructors. It fills the source fields, copies them to the target
        /// fields, and opens the config store under a key that depends on the mode.
        /// </summary>
        private void InitComm(
            BizMode _bizMode,
            DataRow _mastRow,
            DataTable _detTable, 
            string _defaultCustomerName,
            bool _isMultiCopyMode
        )
        {
            // Must run first, because the controls the later handlers use are created here.
            InitializeComponent();

            m_progWin = new MjWpfForms.ProgressDialog();

            m_mastRow = _mastRow;
            m_detTable = _detTable;
            m_bizModeFrom = _bizMode;
            m_custCodeFrom = (int)_mastRow["ccode"];
            m_custNameFrom = _defaultCustomerName;

            // Until a tab changes them, the target side and customer equal the source ones, so the
            // default copy goes to the same side and customer.
            m_bizModeTo = m_bizModeFrom;
            m_custCodeTo = m_custCodeFrom;
            m_custNameTo = m_custNameFrom;

            // Seeding with the source customer means that re-finding the same customer later does
            // not clear the project.
            m_tempCode = m_custCodeTo;

            m_isMultiCopyMode = _isMultiCopyMode;
            if (_isMultiCopyMode)
            {
                // Multi-copy mode keeps its settings under a separate key so the single-slip
                // dialog's saved choices are not overwritten.
                m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_mt_" + _bizMode.ToString(), 1);
                // A new DataView has no row filter, so every current row of the detail table
                // counts toward the slip list.
                DataView view = new DataView(_detTable);
                // Distinct midx/dealdate pairs give one entry per source slip; their count decides
                // whether multiple masters are created.
                m_mastTable = view.ToTable(true, "midx", "dealdate");
                m_countMast = m_mastTable.Rows.Count;
            }
            else
            {
                m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
                m_countMast = 1;
            }
        }

        /// <summary>
        /// The saved keys are read back by InitControls, so a key renamed here must also be renamed
        /// there. GMod.WindowClosingCommon runs whether or not the settings were saved.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Settings are saved only when the window is active or the copy succeeded, so closing
            // it from elsewhere does not store the current choices.
            if (IsActive || DialogResult == true)
            {
                m_cfgForm.SetValue("chkDateCopy.IsChecked",         chkDateCopy.IsChecked.ToString());
                m_cfgForm.SetValue("chkNotJump.IsChecked",          chkNotJump.IsChecked.ToString());
                m_cfgForm.SetValue("chkDel.IsChecked",              chkDel.IsChecked.ToString());
                m_cfgForm.SetValue("tabsTop1_SelectedIndex",        tabsTop1.SelectedIndex.ToString());
                // Stored by enum name, for example "MARSA", which InitControls parses back with
                // Enum.TryParse.
                m_cfgForm.SetValue("SelectedCopyType",              GetSelectedCopyType().ToString());
                // The index of the checked price radio. InitControls applies it only when it lies
                // between 1 and 2.
                m_cfgForm.SetValue("PriceTypeIndex",                ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes).ToString());
                m_cfgForm.SetValue("PricePercent",                  txtPercent.Value.ToString());

                // Saved only when the add-on is on. InitControls still reads the key and falls
                // back to "False".
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    m_cfgForm.SetValue("chkMutiPriceCopyYn.IsChecked", chkMutiPriceCopyYn.IsChecked.ToString());
                }

                m_cfgForm.SetValue("chkPriceToBasePrice.IsChecked",   chkPriceToBasePrice.IsChecked.ToString());
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// A failure in either step closes the dialog before the user can act. InitControls fails
        /// when IsValidBefore finds hidden products.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //------------------------------------
            //폼의 사이즈, 위치 기억장치
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // This check runs only for a sale copy to a new slip of the DEFAULT type. It uses the
            // customer now in fbCustomer, with 0 when the finder is empty. Returning here keeps
            // the dialog open without copying.
            if (GVar.ConfigDB.AddonModuSign && GVar.ConfigDB.AddonBrinelix1937Yn && m_bizModeTo == BizMode.SALE  && tabsTop1.SelectedIndex == 0 && tabsMain.SelectedIndex == 0)
            {
				if (CustomersTable.CheckModuSignDoc_ExportTo(fbCustomer.GetCodeToInt(0), false) == false)
				{ 
                    return;
				}
            }

            // The reference is captured first because DataCopyMain may point m_detTable at an
            // expanded copy. RejectChanges then returns the caller's rows to their last accepted
            // values. On success nothing is rolled back, so the caller's table keeps any negated
            // or recalculated values.
            DataTable srcDetTable = m_detTable;
            if (DoCopy() == false)
            {
                // A failed copy can leave changes in the source detail rows (sign flips,
                // recalculated prices, set expansion); rolling them back keeps the caller's table
                // unchanged so a retry starts from the original values.
                m_detTable = srcDetTable;
                m_detTable.RejectChanges();
                return;
            }
            // Setting DialogResult closes the modal window, and Window_Closing then saves the
            // settings because DialogResult is true.
            DialogResult = true;
        }

        /// <summary>
        /// Recomputes which panels and checkboxes are visible and the target side for the chosen
        /// copy type. It then rescopes the customer finder and reloads the fixed customer for that
        /// type.
        /// </summary>
        private void tabsMain_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The first selection during load has no removed item; skipping it avoids running
            // before the controls are initialised.
            if (e.RemovedItems.Count == 0)
            {
                return; // Selected==0 때
            }

            // Only REV_IO_SLIP and ORDER change the side. Every other type keeps the source side.
            BizMode newBizMode = m_bizModeFrom;
            Visibility vOffice = Visibility.Visible;
            Visibility vStoreHouse = Visibility.Visible;
            Visibility vCustomer = Visibility.Visible;
            Visibility vPrice = Visibility.Visible;

            // 관련 컨트롤의 보이기 여부 결정.
            Visibility vRack = Visibility.Collapsed;
            if(GVar.ConfigDB.AddonWms)
			{
                vRack = Visibility.Visible;
            }
            Visibility vDel = Visibility.Collapsed;
            Visibility vPriceToBase = Visibility.Collapsed;
			Visibility vPriceToBaseForMarsa = Visibility.Collapsed;
            Visibility vChkReturn = Visibility.Collapsed;

            switch ((CopyTypes)GetSelectedCopyType())
            {
                case CopyTypes.DEFAULT:
                    lblDate.Content = Properties.Resources.Str00422;
                    vDel = Visibility.Visible;
                    vPriceToBase = Visibility.Visible;
                    vChkReturn = Visibility.Visible;
                    break;
                case CopyTypes.RETURN_GOODS:
                    lblDate.Content = Properties.Resources.Str04176;
                    vOffice = Visibility.Collapsed;
                    vCustomer = Visibility.Collapsed;
                    // With office and customer hidden, DoCopy falls back to the source office and
                    // customer. With the price panel hidden, DataCopyMain does not recalculate
                    // prices.
                    vPrice = Visibility.Collapsed;
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = m_custCodeTo;
                    vChkReturn = Visibility.Collapsed;
                    break;
                case CopyTypes.REV_IO_SLIP: 
                    // A reverse slip goes to the opposite side: a sale becomes a purchase and vice
                    // versa.
                    if (m_bizModeFrom == BizMode.SALE) { newBizMode = BizMode.BUY; } else { newBizMode = BizMode.SALE; }
                    lblDate.Content = Properties.Resources.Str00422;
                    vPriceToBase = Visibility.Visible;
                    vChkReturn = Visibility.Visible;
                    break;
                case CopyTypes.ESTIMATE:
                    //견적서 이므로 창고 표시 안함.
                    lblDate.Content = Properties.Resources.Str00172;
                    vStoreHouse = Visibility.Collapsed;
                    if (GVar.ConfigDB.AddonWms) vRack = Visibility.Collapsed;
                    vChkReturn = Visibility.Visible;
                    break;
                // m_bizModeTo stays on the source side here. DataCopyMain opens the order tables
                // with m_bizModeFrom for MARSA either way.
                case CopyTypes.MARSA:
                    lblDate.Content = Properties.Resources.Str00422;
                    vStoreHouse = Visibility.Collapsed;
                    if (GVar.ConfigDB.AddonWms) vRack = Visibility.Collapsed;
                    vChkReturn = Visibility.Visible;
                    break;
                // tabOrder is shown only when the source is a sale, so this tab turns sale lines
                // into a purchase order.
                case CopyTypes.ORDER:
                    newBizMode = BizMode.BUY;
                    lblDate.Content = Properties.Resources.Str00422;
                    vStoreHouse = Visibility.Collapsed;
                    vChkReturn = Visibility.Visible;
                    break;
                default:
                    break;
            }

            // With the add-on on, the multi-price checkbox shows for every type except
            // RETURN_GOODS and ESTIMATE.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                switch ((CopyTypes)GetSelectedCopyType())
                {
                    case CopyTypes.DEFAULT:
                        vPriceToBaseForMarsa = Visibility.Visible;
                        break;
                    case CopyTypes.REV_IO_SLIP:
                        vPriceToBaseForMarsa = Visibility.Visible;
                        break;
                    case CopyTypes.MARSA:
                        vPriceToBaseForMarsa = Visibility.Visible;
                        break;
                    case CopyTypes.ORDER:
                        vPriceToBaseForMarsa = Visibility.Visible;
                        break;
                }
            }

            // Assigned before the customer block below, which compares the finder's side with this
            // new value.
            m_bizModeTo = newBizMode;
            pnlOffice.Visibility = vOffice;
            pnlStoreHouse.Visibility = vStoreHouse;
            // Without the WMS add-on the rack panels stay collapsed whatever the copy type asked
            // for.
            if (GVar.ConfigDB.AddonWms)
			{
                pnlRack.Visibility = vRack;
                pnlRackCase.Visibility = vRack;
            }
            else
			{
                pnlRack.Visibility = Visibility.Collapsed;
                pnlRackCase.Visibility = Visibility.Collapsed;
            }
            pnlCustomer.Visibility = vCustomer;
            pnlPrice.Visibility = vPrice;
            chkDel.Visibility = vDel;
            chkPriceToBasePrice.Visibility = vPriceToBase;
            chkMutiPriceCopyYn.Visibility = vPriceToBaseForMarsa;
			chkReturn.Visibility = vChkReturn;

            if (pnlCustomer.Visibility == Visibility.Visible)
            {
                CustomersFindWindow.Params parm =
                    (CustomersFindWindow.Params)fbCustomer.Parms;
                // The customer is cleared only when the target side changes, because a sale
                // customer code is not valid for purchases.
                if (parm.BizMode != m_bizModeTo)
                {
                    parm.BizMode = m_bizModeTo;
                    fbCustomer.ClearTextAndCode();
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = 0;
                }


                // The flag is stored per copy type by chkCustFixed_Click, so switching tabs
                // reloads the flag saved for the new type.
                chkCustFixed.IsChecked = (m_cfgForm.GetValue("chkCustFixed.IsChecked_" + GetSelectedCopyType().ToString(), "False") == "True" ? true : false);
                if (chkCustFixed.IsChecked == true)
                {
                    // The fixed customer is stored per copy type and office, so each combination
                    // remembers its own customer.
                    string s = m_cfgForm.GetValue("FixedCustCode_" + GetSelectedCopyType().ToString() + "_" + cmbOffice.SelectedValue.ToString(), string.Empty);
                    if (s != string.Empty)
                    {
                        // FindNameByCode fills the finder from the saved code. That triggers
                        // fbCustomer_AfterFind if the finder raises it after a lookup.
                        fbCustomer.FindNameByCode(s, GVar.Db);
                    }
                }
            }
        }

        /// <summary>
        /// Refills the storehouses for the new office, refreshes the racks, and clears the customer
        /// because the finder is rescoped to this office. A fixed customer saved for this type and
        /// office is then restored.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return; // Selected==0 때
            }

            // Read before the refill so the same storehouse code can be offered as the selection
            // in the new list.
            int backCode = (int)cmbStoreHouses.SelectedValue;
            // The "same storehouse" top item is offered only for the source slip's own office,
            // since source storehouse codes belong to that office.
            if ((int)cmbOffice.SelectedValue == (int)m_mastRow["ocode"])
            {
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, ""),
                    Properties.Resources.Str04177, backCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, ""),
                    FillComboBoxUtil.TopItemType.NONE, backCode);
            }

			if (GVar.ConfigDB.AddonWms)
			{
				SetRackCom();
			}


			((CustomersFindWindow.Params)fbCustomer.Parms).Ocode = (int)cmbOffice.SelectedValue;
            // The customer is cleared on every office change, even when the same customer exists
            // in both offices. Only the fixed-customer step below brings one back.
            fbCustomer.ClearTextAndCode();

            if(chkCustFixed.IsChecked == true)
            {
                string s = m_cfgForm.GetValue(
                    "FixedCustCode_" + GetSelectedCopyType().ToString() + "_" + cmbOffice.SelectedValue.ToString(),
                    string.Empty);
                if (s != string.Empty)
                {
                    fbCustomer.FindNameByCode( s, GVar.Db );
                }
            }
        }

        /// <summary>
        /// A new storehouse gives a new rack list, and SetRackCom also refreshes the rack cases.
        /// </summary>
        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            if (!GVar.ConfigDB.AddonWms)
                return;
            SetRackCom();
        }

		/// <summary>
		/// A new rack gives a new rack-case list. The first selection, which has no removed item,
		/// is skipped as in the other handlers.
		/// </summary>
		private void cmbRack_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
            if (!GVar.ConfigDB.AddonWms)
                return;
            SetRackCaseCom();
		}

		/// <summary>
		/// The flag is stored under the copy type, and the customer code under both the type and
		/// the office. Unchecking writes an empty code, which the reload code treats as "no fixed
		/// customer".
		/// </summary>
		private void chkCustFixed_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkCustFixed.IsChecked_" + GetSelectedCopyType().ToString(), chkCustFixed.IsChecked.ToString());

            string s;
            if(chkCustFixed.IsChecked == true)
            {
                s = fbCustomer.Code;
            }
            else
            {
                s = string.Empty;
            }
            m_cfgForm.SetValue(
                "FixedCustCode_" + GetSelectedCopyType().ToString() + "_" + cmbOffice.SelectedValue.ToString(), 
                s);
        }

        /// <summary>
        /// When the customer is fixed, every find result is saved, and a failed find saves an empty
        /// code, which clears the fixed customer for this type and office.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (chkCustFixed.IsChecked == true)
            {
                string code = string.Empty;
                if (succ)
                {
                    code = fbCustomer.Code;
                }
                m_cfgForm.SetValue(
                    "FixedCustCode_" + GetSelectedCopyType().ToString() + "_" + cmbOffice.SelectedValue.ToString(), code);
            }

            if (!succ)
            {
                return;
            }

            // The project is cleared only when the customer actually changes, so re-finding the
            // same customer keeps the chosen project.
            if(m_tempCode != fbCustomer.GetCodeToInt(0))
            {
                fbProject.ClearTextAndCode();
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    if( fbCustomer.Code == "")
                    {
                        ((ProjectFindWindow.Params)fbProject.Parms).CCode = 0;
                    }
                    else
                    {
                        ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt(0);
                    }
                }
                // Recorded only after a real change, so the comparison above always uses the last
                // customer that was accepted.
                m_tempCode = fbCustomer.GetCodeToInt(0);
            }

            // Runs after every successful find, so the project finder's customer follows
            // fbCustomer even when the code has not changed.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                if( fbCustomer.Code == "")
                {
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = 0;
                }
                else
                {
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = int.Parse(fbCustomer.Code);
                }
            }
        }

        private void fbProject_AfterFind(object sender, bool succ)
        {

        }

        /// <summary>
        /// Index 0 (same type) shows the sale panel and index 1 (estimate) shows the estimate
        /// number panel. GetSelectedCopyType2 gives the same mapping.
        /// </summary>
        private void tabsMain2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return; // Selected==0 때
            }

            Visibility sale = Visibility.Visible;
            Visibility estimate = Visibility.Collapsed;

            switch ((CopyTypes)GetSelectedCopyType2())
            {
                case CopyTypes.DEFAULT:
                case CopyTypes.RETURN_GOODS:
                case CopyTypes.REV_IO_SLIP:
                    {
                        sale = Visibility.Visible;
                        estimate = Visibility.Collapsed;
                        break;
                    }
                case CopyTypes.ESTIMATE:
                    {
                        sale = Visibility.Collapsed;
                        estimate = Visibility.Visible;
                        break;
                    }
            }

            dpSale.Visibility = sale;
            dpEstimateNum.Visibility = estimate;
        }

        private CopyTypes GetSelectedCopyType()
        {
            // The tab order of tabsMain must match the CopyTypes values 0–5; reordering tabs
            // changes which copy runs.
            return (CopyTypes)tabsMain.SelectedIndex;
        }
        /// <summary>
        /// Index 0 gives DEFAULT when rdoSameCopeType1 is checked and RETURN_GOODS otherwise,
        /// including when it is unchecked or null. Index 1 gives ESTIMATE, and any other index
        /// falls back to DEFAULT through the initial 0.
        /// </summary>
        private CopyTypes GetSelectedCopyType2()
        {
            int ind = 0;
            switch (tabsMain2.SelectedIndex)
            {
                case 0:
                    {
                        if (rdoSameCopeType1.IsChecked == true)
                        {
                            ind = (int)CopyTypes.DEFAULT;
                        }
                        else
                        {
                            ind = (int)CopyTypes.RETURN_GOODS;
                        }

                        break;
                    }
                case 1:
                    {
                        ind = (int)CopyTypes.ESTIMATE;
                        break;
                    }
            }
            return (CopyTypes)ind;
        }

        //=================================================================
        //Functions
        private bool InitControls()
        {
            tabMarsa.Visibility = Visibility.Visible;
            // The source side sets the header of the order tab. A purchase source has no separate
            // purchase-order tab, because MARSA already makes a purchase order for it.
            if (m_bizModeFrom == BizMode.BUY)
            {
                tabMarsa.Header = "발주에 복사";
                tabOrder.Visibility = Visibility.Collapsed;
            }
            else
            {
                tabMarsa.Header = "수주에 복사";
                tabOrder.Visibility = Visibility.Visible;
            }


            if (m_bizModeFrom == BizMode.BUY)
            {
                this.Title = Properties.Resources.Str04178;
                tabDefault.Header = Properties.Resources.Str00402;
                tabRevIO.Header = Properties.Resources.Str00400;

                // Both estimate tabs are hidden for purchase slips, so ESTIMATE can only be picked
                // from a sale source.
                tabEstimate.Visibility = Visibility.Collapsed; 
                tabEstimate2.Visibility = Visibility.Collapsed;

                tabDefault2.Header = Properties.Resources.Str00402;
            }

            // Today is the default date. DoCopy ignores the picker when chkDateCopy is checked.
            dtpDate.ToDay();
            chkDateCopy.IsChecked = (m_cfgForm.GetValue("chkDateCopy.IsChecked", "False") == "True" ? true : false);

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The office combo starts on the source slip's office whichever list is loaded.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.NONE, (int)m_mastRow["ocode"]);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.NONE, (int)m_mastRow["ocode"]);
            }

            // Admins always keep the office combo in the state the XAML gives it. Other users need
            // this permission to move the copy to another office.
            if (!GVar.LoginUser.IsAdmin)
            {
                Authority authDBForm = GVar.Auth;
                if (!authDBForm.GetValue("SaleCopyDialog_Select_Office", AuthorityType.VIEW_OR_USE, false, true))
                {
                    cmbOffice.IsEnabled = false;
                }
                else
                {
                    cmbOffice.IsEnabled = true;
                }
            }

            //창고
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, ""), Properties.Resources.Str04177, null);
			if (GVar.ConfigDB.AddonWms)
			{
                pnlRack.Visibility = Visibility.Visible;
				// The rack list follows the storehouse selected now. The rack-case list starts
				// from rack 0 until SetRackCom refills it.
				FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue, ""), "(동일랙)", null);
                pnlRackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(0, ""), "(동일랙)", null);
            }

			// The finder is scoped to the target side and the selected office, so only customers
			// valid for the copy can be chosen.
			CustomersFindWindow.Params pCust = new CustomersFindWindow.Params("");
            pCust.BizMode = m_bizModeTo;
            pCust.Ocode = (int)cmbOffice.SelectedValue; 
            pCust.IsAllowAddNew = true; // 빠른 명의 입력 가능
            fbCustomer.Parms = pCust;
            //프로젝트
            ProjectFindWindow.Params pProject = new ProjectFindWindow.Params("");
            // The project finder needs a customer. fbCustomer_AfterFind and the tab handler keep
            // its CCode up to date.
            pProject.IsMustCustomerSearch = true;
            fbProject.Parms = pProject;

            //---------------------------------
            // 빠른 명 고정.
            chkCustFixed.IsChecked = (m_cfgForm.GetValue("chkCustFixed.IsChecked_" + GetSelectedCopyType().ToString(), "False") == "True" ? true : false);
            if (chkCustFixed.IsChecked == true)
            {
                string s = m_cfgForm.GetValue(
                    "FixedCustCode_" + GetSelectedCopyType().ToString() + "_" + cmbOffice.SelectedValue.ToString(),
                    string.Empty);
                if(s != string.Empty)
                {
                    fbCustomer.FindNameByCode( s, GVar.Db );
                }
            }
            else
            {
                // Without a fixed customer the finder shows the source customer, and the project
                // finder is scoped to that code.
                fbCustomer.SetTextCode(m_custCodeTo, m_custNameTo);
                ((ProjectFindWindow.Params)fbProject.Parms).CCode = int.Parse(fbCustomer.Code);
            }
            //---------------------------------
            m_rdoPriceTypes = new RadioButton[] { rdoPriceType1, rdoPriceType2, rdoPriceType3 };
            int priceInd;
            // A missing or non-numeric value leaves the radio buttons as the XAML sets them.
            if (int.TryParse(m_cfgForm.GetValue("PriceTypeIndex", "0"), out priceInd))
            {
                // Index 0 is the XAML default, so only other saved indexes need applying;
                // out-of-range values are ignored.
                if (priceInd > 0 && priceInd < m_rdoPriceTypes.Length)
                {   // 재계산 없이 단순 복사 아니면.
                    ControlsUtil.SetRadioButtonCheckedIndex(m_rdoPriceTypes, priceInd);
                }
            }

            int percent;
            // Only a saved percent other than 100 is written to txtPercent.
            if (int.TryParse(m_cfgForm.GetValue("PricePercent", "100"), out percent))
            {
                if (percent != 100)
                {
                    txtPercent.Text = percent.ToString();
                }
            }

            chkNotJump.IsChecked = (m_cfgForm.GetValue("chkNotJump.IsChecked", "False") == "True" ? true : false);
            chkDel.IsChecked     = (m_cfgForm.GetValue("chkDel.IsChecked", "False") == "True" ? true : false);
            chkMutiPriceCopyYn.IsChecked = (m_cfgForm.GetValue("chkMutiPriceCopyYn.IsChecked", "False") == "True" ? true : false);
            chkPriceToBasePrice.IsChecked = (m_cfgForm.GetValue("chkPriceToBasePrice.IsChecked", "False") == "True" ? true : false);




            CopyTypes lastType;
            // A saved DEFAULT leaves the first tab selected; no SelectionChanged runs, so the
            // multi-price checkbox is shown here instead.
            if (Enum.TryParse<CopyTypes>(m_cfgForm.GetValue("SelectedCopyType", CopyTypes.DEFAULT.ToString()), out lastType) && lastType != CopyTypes.DEFAULT)
            {
                tabsMain.SelectedIndex = (int)lastType; // 복사 모드의 재설정.
            }
            else
            {
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    chkMutiPriceCopyYn.Visibility = Visibility.Visible;
                }
            }

            int iTop;
            // The saved top tab is applied only when it lies inside the current tab count.
            if (int.TryParse(m_cfgForm.GetValue("tabsTop1_SelectedIndex", "0"), out iTop))
            {
                if (iTop > 0 && iTop < tabsTop1.Items.Count)
                {
                    tabsTop1.SelectedIndex = iTop;
                }
            }

            if(GVar.ConfigDB.AddonProjectManage == false)
            {
                pnlProject.Visibility = Visibility.Collapsed;
            }


            // The hidden-product check runs last, after every control is filled, so the dialog is
            // fully built even when it closes right away.
            if (!IsValidBefore())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects the product codes of the lines and asks the database whether any of them is
        /// hidden. One hidden product lists all of them in one message and makes Window_Loaded
        /// close the dialog.
        /// </summary>
        private bool IsValidBefore()
        {
            // ToTable on DefaultView respects any row filter the caller set on the table, so only
            // the visible lines are checked.
            int[] aPcFromSale = (from s in m_detTable.DefaultView.ToTable(true, "pcode").AsEnumerable()
                                 select s.Field<int>("pcode")).ToArray();

            // Product code 1 is excluded from the hidden-product check; only one occurrence needs
            // removing because the list comes from a distinct query.
            int removeIndex =  System.Array.IndexOf<int>(aPcFromSale, 1);
            if (removeIndex >= 0)
            {
                aPcFromSale = aPcFromSale.Where<int>( (  val, idx ) => { return ( idx != removeIndex ); }).ToArray<int>();
            }

            // With no products left to check there is nothing to query, and an empty IN list would
            // be invalid SQL.
            if (aPcFromSale.Length == 0)
            {
                return true;
            }

            // For the distinct codes 12 and 40 this gives "12,40", and the query tests code in
            // (12,40).
            string pcodeIn = string.Join(",", aPcFromSale);

            string Sql = string.Format("select code1, name, norm from product_m where hidden = 1 and code in ({0})", pcodeIn );
            DataTable dtTemp = GVar.Db.GetDataTable(Sql);
            if(dtTemp != null && dtTemp.Rows.Count > 0)
            {
                string strWarning = Properties.Resources.Str07035 + "\n";
                foreach( DataRow row in dtTemp.Rows)
                {
                    // Each hidden product adds a line with its code1, name and norm.
                    strWarning += "\n[" + row[0] + "] " + row[1] + " " + row[2];
                }

                MsgBox.ShowInformation( strWarning );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks permissions and data rules for the chosen copy before anything is written. The
        /// new-slip half (tabsTop1 index 0) checks rights on the target tables, and the append half
        /// checks rights on the current slip's tables.
        /// </summary>
        private bool IsValid()
        {
            if (tabsTop1.SelectedIndex == 0)
            {
                switch (CopyType)
                {
                    case CopyTypes.DEFAULT:
                        if (GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizModeTo.ToString(), AuthorityType.INPUT, false, true, true) == false)
                        {
                            return false;
                        }
                        break;
                    case CopyTypes.RETURN_GOODS:
                        if (GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizModeTo.ToString(), AuthorityType.INPUT, false, true, true) == false)
                        {
                            return false;
                        }
                        break;
                    case CopyTypes.REV_IO_SLIP:
                        if (GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizModeTo.ToString(), AuthorityType.INPUT, false, true, true) == false)
                        {
                            return false;
                        }
                        break;

                    case CopyTypes.ESTIMATE:
                        {
                            if (GVar.Auth.CheckAuth(typeof(EstimateSaveUC).Name, AuthorityType.INPUT, false, true, true) == false)
                            {
                                return false;
                            }
                            break;
                        }

                    case CopyTypes.MARSA:
                        {
                            // MARSA checks rights with the source side, the same side DataCopyMain
                            // uses to open the order tables.
                            if (GVar.Auth.CheckAuth(typeof(SaleOrderSaveUC).Name, m_bizModeFrom.ToString(), AuthorityType.INPUT, false, true, true) == false)
                            {
                                return false;
                            }
                            break;
                        }
                    case CopyTypes.ORDER:
                        {
                            if (GVar.Auth.CheckAuth(typeof(SaleOrderSaveUC).Name, m_bizModeTo.ToString(), AuthorityType.INPUT, false, true, true) == false)
                            {
                                return false;
                            }
                            break;
                        }
                    default:
                        return false;
                }


                if (CopyType == CopyTypes.RETURN_GOODS)
                { // 반품의 경우 qty가 마이너스로 있는 건 조회 할 수 없다.

                    // A return negates every line, so a source line whose quantity is already zero
                    // or negative is refused.
                    if ((int)m_detTable.Compute("COUNT(seq)", "qty <= 0") > 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str11090);
                        return false;
                    }
                }

                // Copies dated on or before the last closing date are refused so closed periods
                // are not altered.
                if (m_dealDate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04194, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                    return false;
                }

                // A customer is required only when its panel shows. Returns hide the panel and
                // reuse the source customer.
                if (fbCustomer.Code == string.Empty &&
                    pnlCustomer.Visibility == Visibility.Visible)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04110);
                    return false;
                }
            }
            else
            {
                // In append mode DoCopy has set the target side equal to the source side, so the
                // rights below are checked with m_bizModeFrom.
                switch (CopyType)
                {
                    case CopyTypes.DEFAULT:
                    case CopyTypes.RETURN_GOODS:
                        {
                            if (GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizModeFrom.ToString(), AuthorityType.INPUT, false, true, true) == false)
                            {
                                return false;
                            }
                            // Appending to the current slip uses the single source master row, so
                            // multiple source slips are refused.
                            if (m_countMast > 1)
                            {
                                MsgBox.ShowInformation(Properties.Resources.Str04195);
                                return false;
                            }
                            //반입반출입력의 입고/출고(설치,수리)는 수주에 복사가 되지 않도록 한다.
                            if ((int)m_detTable.Compute("COUNT(seq)", "slip_type IN (10, 11)") > 0)
                            {
                                MsgBox.ShowInformation(Properties.Resources.Str04192);
                                return false;
                            }
                            break;
                        }
                    // Appending to an estimate needs a number in txtEstimateNum. When the customer
                    // or estimate row cannot be found, the copy stops without a message.
                    case CopyTypes.ESTIMATE:
                        {
                            if (GVar.Auth.CheckAuth(typeof(EstimateSaveUC).Name, AuthorityType.INPUT, false, true, true) == false)
                            {
                                return false;
                            }

                            DataRow custRow = GVar.Db.GetDataRow(string.Format("SELECT vattype FROM {0} WHERE code = {1}", "customers", m_custCodeFrom));
                            if (custRow == null) { return false; }
                            // The customer is the source slip's customer, and its vattype is
                            // compared with the estimate's vattype below.
                            TaxCalculateType custVatType = (TaxCalculateType)Convert.ToSByte( custRow["vattype"].ToString());

                            DataRow estRow = GVar.Db.GetDataRow(string.Format("SELECT vattype FROM {0} WHERE midx = {1}", "estimate_m", GMod.ConvertToInt(txtEstimateNum.Text)));
                            if (estRow == null) { return false; }
                            TaxCalculateType estVatType = (TaxCalculateType)Convert.ToSByte( estRow["vattype"].ToString());
                            // When the customer's and estimate's tax types differ, confirming sets
                            // IsReCalcVat so lines are recalculated to the estimate's type.
                            if (custVatType != estVatType)
                            {
                                if ((System.Windows.MessageBox.Show("현재 전표와 복사하려는 견적서의 세액구분이 다릅니다.\n\n복사 시 선택한 견적서의 세액구분으로 재계산하여 복사됩니다. \n\n계속하시겠습니까?"
                                    , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No))
                                {
                                    return false;
                                }
                                IsReCalcVat = true;
                                break;
                            }
                            break;
                        }
                    // Append mode offers only DEFAULT, RETURN_GOODS and ESTIMATE, so other types
                    // pass without extra checks.
                    default:
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads every setting into fields first, because IsValid reads CopyType, m_dealDate,
        /// m_bizModeTo and the customer. It then validates and runs the copy that matches the top
        /// tab.
        /// </summary>
        private bool DoCopy()
        {
            if (tabsTop1.SelectedIndex == 0)
            {
                IsInnerCopy = false;

                //-----------------------
                //파라메터를 불러옴
                this.CopyType = GetSelectedCopyType();
                if (chkDateCopy.IsChecked == true)
                {
                    m_dealDate = (DateTime)m_mastRow["dealdate"];
                }
                else
                {
                    m_dealDate = dtpDate.DateTime;
                }

                // The office panel is hidden for returns, which therefore keep the source office.
                if (pnlOffice.Visibility == Visibility.Visible)
                {
                    m_officeCode = (int)cmbOffice.SelectedValue;
                }
                else
                {
                    m_officeCode = (int)m_mastRow["ocode"];
                }
                // Read for every copy type. Only the sale-type branches of DataCopyDetailMain use
                // it.
                m_storehouseCode = (int)cmbStoreHouses.SelectedValue;
				if (GVar.ConfigDB.AddonWms)
				{
					// A rack combo with no selection counts as 0. The rack-case value is cast
					// directly.
					m_rackCode = cmbRack.SelectedValue == null ? 0 : (int)cmbRack.SelectedValue;
					m_rackcaseCode = (int)cmbRackCase.SelectedValue;
				}

				// A hidden customer panel means the source customer, matching the check in
				// IsValid.
				if (pnlCustomer.Visibility == Visibility.Visible)
                {
                    m_custCodeTo = fbCustomer.GetCodeToInt(0);
                    m_custNameTo = fbCustomer.Text;
                }
                else
                {
                    m_custCodeTo = m_custCodeFrom;
                    m_custNameTo = m_custNameFrom;
                }

                if (fbProject.Code == "")
                {
                    m_projectCodeTo = "0";
                }
                else
                {
                    m_projectCodeTo = fbProject.GetCodeToInt(0).ToString();
                }
                // For example, the second radio button gives index 1, which becomes the
                // PriceReCalcKind member with value 1.
                m_priceType = (FnPrice.PriceReCalcKind)ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);
                m_pricePercent = (int)txtPercent.Value;

                if (chkNotJump.Visibility == Visibility.Visible)
                {
                    IsNotJump = (bool)chkNotJump.IsChecked;
                }
                else // 숨김상태.
                {
                    // A hidden checkbox counts as "do not jump" after the copy.
                    IsNotJump = true;
                }

                if (chkDel.Visibility == Visibility.Visible)
                {
                    IsAskDel = (bool)chkDel.IsChecked;
                }
                else
                {
                    IsAskDel = false;
                }
            }
            else
            {
                IsInnerCopy = true;
                m_bizModeTo = m_bizModeFrom;

                // Appending to the current slip takes date, office and customer from the source
                // and copies prices unchanged. For the estimate tab (index 1) these fields are not
                // reassigned here.
                if (tabsMain2.SelectedIndex == 0)
                {
                    m_dealDate = (DateTime)m_mastRow["dealdate"];
                    m_officeCode = (int)m_mastRow["ocode"];

                    m_custCodeTo = m_custCodeFrom;
                    m_custNameTo = m_custNameFrom;
                    m_priceType = FnPrice.PriceReCalcKind.COPY;

                }

                CopyType = GetSelectedCopyType2();
            }

            if (IsValid() == false)
            {
                return false;
            }

            //======================
            // 전표 복사.

            if (tabsTop1.SelectedIndex == 0)
            {
                //------------------------
                //복사
                NewMasterIndex = DataCopyMain();
                // -1 is the failure signal that every DataCopy path returns. btnCopy_Click then
                // rolls back the detail table.
                if (NewMasterIndex == -1)
                {
                    return false;
                }
            }
            else
            {
                NewMasterIndex = DataCopyMain2();
                if (NewMasterIndex == -1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the target customer, expands set products for a sale-to-purchase reverse slip,
        /// then negates the lines or recalculates prices. It runs the credit check, opens the
        /// master and detail tables for the copy type, and inserts one or several masters with
        /// their lines. Returns the first master's midx, or -1.
        /// </summary>
        private int DataCopyMain()
        {
            DataRow custRow;
            StringBuilder sb = new StringBuilder();
            bool bPriceClear = false;
            // Prices are recalculated only when the price panel is visible; returns hide it and
            // keep original prices.
            if (pnlPrice.Visibility == Visibility.Visible)
            {
                bPriceClear = true;
            }

            //거래처 정보 기본 불러오기
            sb.Append("select c.code, c.charge_code, c.vattype, c.comp_name, c.comp_alias, c.ocode");
            if(CopyType == CopyTypes.ESTIMATE)
            {
                sb.Append(", c.telno, c.faxno, c.email");
            }
            if (m_bizModeTo == BizMode.BUY) 
            {
                sb.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate");
                
            }
            else
            {
                sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate");
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // bcnccode is needed later when the Renlevik columns of each detail line are
                // filled from this row.
                sb.Append(", c.bcnccode");
            }
            sb.Append(" from customers c");

            sb.AppendFormat(" where c.code = {0}", m_custCodeTo);

            custRow = GVar.Db.GetDataRow(sb.ToString());



            // Set expansion happens only for a reverse slip whose target is a purchase, that is,
            // when the source is a sale.
            if (this.CopyType == CopyTypes.REV_IO_SLIP)
            {
                if (m_bizModeTo == BizMode.BUY)
                {
                    int nGetSeq = 0;
                    string sql = string.Empty;
                    double dQty = 0;
                    double dTotalAmt = 0;
                    double dVat = 0;
                    double dNPrice = 0;
                    double dBoxQty = 0;
                    double dBowlQty = 0;
                    double dPceQty = 0;
                    int nPackQty = 0;
                    int nBowlPackQty = 0;

                    DataTable dtData = null;
                    DataTable dtTemp = null;

                    // Clone copies only the schema, so dtTemp starts empty and is filled line by
                    // line below.
                    dtTemp = m_detTable.Clone();

                    for (int i = 0; i < m_detTable.Rows.Count; i++)
                    {
                        DataRow orr = m_detTable.Rows[i];

                        // A set product is replaced by one line per child, with quantity =
                        // child_qty × parent qty; for example a parent of qty 3 with child_qty 2
                        // yields a child line of qty 6, priced at the customer's buy price.
                        if (orr["set_yn"].ToString() == "1")
                        {
                            dtData = null;
                            sql = "SELECT";
                            sql += " p.name as pname, p.norm as pnorm, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2,";
                            sql += " p.pce_bcode1, p.box_bcode1, p.packqty,";
                            sql += " p.bowlpackqty, p.unit, p.tax_yn, p.stock_mng_yn,";
                            sql += " p.remarks AS prod_remarks, p.prod_wt,";
                            sql += " pd.buyprice, pd.baseprice,";
                            sql += " p.color_code, p.color_name,";
                            sql += " p.user_define1, p.user_define2, p.user_define3, p.user_define4,";
                            sql += " p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10,";
                            sql += " pd.saleprice, pd.loadplace, (ps.child_qty * " + orr["qty"].ToString() + ") as qty";
                            sql += " FROM  product_set AS ps";
                            sql += " INNER JOIN product_m AS p ON ps.child_pcode = p.code";
                            // The inner join uses the target office, so a child product without a
                            // product_d row for m_officeCode is left out.
                            sql += " INNER JOIN product_d AS pd ON p.code = pd.pcode AND pd.ocode = " + m_officeCode.ToString();
                            sql += " WHERE ps.parent_pcode = " + orr["pcode"].ToString();

                            dtData = GVar.Db.GetDataTable(sql);

                            // A set whose children are not found adds no line at all to the new
                            // table.
                            if (dtData != null && dtData.Rows.Count > 0)
                            {
                                for (int iSub = 0; iSub < dtData.Rows.Count; iSub++)
                                {
                                    DataRow addRow = dtTemp.NewRow();
                                    // Every column of the parent line is copied first, and the
                                    // product fields are overwritten afterwards. Columns such as
                                    // remarks, scode and midx therefore come from the parent.
                                    for (int iMain = 0; iMain < m_detTable.Columns.Count; iMain++)
                                    {
                                        addRow[m_detTable.Columns[iMain].ColumnName] = m_detTable.Rows[i][m_detTable.Columns[iMain].ColumnName];
                                    }

                                    dQty = 0;
                                    dTotalAmt = 0;
                                    dVat = 0;
                                    dNPrice = 0;
                                    dBoxQty = 0;
                                    dBowlQty = 0;
                                    dPceQty = 0;
                                    nPackQty = 0;
                                    nBowlPackQty = 0;

                                    dQty = double.Parse(dtData.Rows[iSub]["qty"].ToString());
                                    nPackQty = int.Parse(dtData.Rows[iSub]["packqty"].ToString());
                                    nBowlPackQty = int.Parse(dtData.Rows[iSub]["bowlPackQty"].ToString());

                                    // The prices are indexed by BpPrice. They are looked up for
                                    // the customer's office, taken from custRow.
                                    double[] priceArr = ProductTable.GetAllPrices(GVar.Db, int.Parse(dtData.Rows[iSub]["pcode"].ToString()), int.Parse(custRow["ocode"].ToString()));
                                    double nPrice = FnPrice.GetCustPrice(
                                            GVar.Db,
                                            int.Parse(dtData.Rows[iSub]["pcode"].ToString()),
                                            int.Parse(custRow["code"].ToString()),
                                            BizMode.BUY,
                                            int.Parse(custRow["ocode"].ToString()),
                                            m_dealDate,
                                            (int)custRow["price_no"],
                                            priceArr[(int)BpPrice.BUY],
                                            priceArr[(int)BpPrice.BASE],
                                            priceArr[(int)BpPrice.LAST],
                                            bPriceClear,
                                            false,
                                            false
                                    );

                                    // For example, qty 6 at a price of 1,000 gives a total of
                                    // 6,000. The next call splits it into a supply amount and VAT
                                    // by product tax type and customer tax method, and it
                                    // overwrites nPrice with the unit price.
                                    dTotalAmt = (double)(dQty * nPrice);

                                    TaxType                 nSaleTaxYn = (TaxType)Convert.ToSByte( dtData.Rows[iSub]["tax_yn"]);
                                    TaxCalculateType        nCustTax = (TaxCalculateType)Convert.ToInt32( custRow["vattype"]);

                                    FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dQty, nSaleTaxYn, nCustTax, out nPrice, out dNPrice, out dVat);

                                    // The quantity is spread into box, bowl and piece counts from
                                    // the pack sizes. The bowl level is used only when
                                    // GVar.IsBowlUse is set.
                                    if (GVar.IsBowlUse)
                                    {
                                        GMod.CalculateQtyToBox(dQty, nPackQty, nBowlPackQty, out dBoxQty, out dBowlQty, out dPceQty);
                                    }
                                    else
                                    {
                                        GMod.CalculateQtyToBox(dQty, nPackQty, out dBoxQty, out dPceQty);
                                    }

                                    addRow["pcode"] = dtData.Rows[iSub]["pcode"];
                                    addRow["pname"] = dtData.Rows[iSub]["pname"];
                                    addRow["pnorm"] = dtData.Rows[iSub]["pnorm"];
                                    addRow["qty"] = dQty;
                                    addRow["price"] = nPrice;
                                    addRow["unit_det"] = dtData.Rows[iSub]["unit"];
                                    if (GVar.ConfigDB.AddonBoxPrice)
                                    {
                                        // The box price is the unit price times packqty, rounded
                                        // to OptAmtDecNum away from zero. For example, 1,250 × 12
                                        // gives 15,000. A packqty of 0 or less keeps the unit
                                        // price.
                                        if ((int)dtData.Rows[iSub]["packqty"] > 0)
                                        {
                                            addRow["box_price"] = Math.Round((nPrice * ((int)dtData.Rows[iSub]["packqty"])), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            addRow["box_price"] = (double)nPrice;
                                        }
                                    }

                                    addRow["packqty"] = dtData.Rows[iSub]["packqty"];
                                    addRow["bowlPackQty"] = dtData.Rows[iSub]["bowlPackQty"];
                                    addRow["sup_amt"] = dNPrice;
                                    addRow["vat"] = dVat;
                                    // The parent line's discount is not carried to the children.
                                    addRow["dc"] = 0;
                                    addRow["tot_amt"] = dTotalAmt;
                                    addRow["tax_type"] = dtData.Rows[iSub]["tax_yn"];
                                    addRow["box_qty"] = dBoxQty;
                                    addRow["bowl_qty"] = dBowlQty;
                                    addRow["pce_qty"] = dPceQty;
                                    // Sequence numbers are reassigned across the expanded lines so
                                    // set children and ordinary lines are numbered 1, 2, 3…
                                    // without gaps or duplicates.
                                    addRow["seq"] = ++nGetSeq;

                                    dtTemp.Rows.Add(addRow);
                                }
                            }
                        }
                        else
                        {
                            DataRow addRow = dtTemp.NewRow();
                            for (int iMain = 0; iMain < m_detTable.Columns.Count; iMain++)
                            {
                                addRow[m_detTable.Columns[iMain].ColumnName] = m_detTable.Rows[i][m_detTable.Columns[iMain].ColumnName];
                            }
                            // Ordinary lines keep every value and get only a new seq in the
                            // running numbering.
                            addRow["seq"] = ++nGetSeq;
                            dtTemp.Rows.Add(addRow);
                        }
                    }

                    // The expanded table replaces the member, so later steps (recalc, credit
                    // check, detail insert) work on the copy, not the caller's table; btnCopy_Click
                    // restores the caller's table on failure.
                    m_detTable = null;
                    m_detTable = dtTemp.Copy();
                }
            }

            if (this.CopyType == CopyTypes.RETURN_GOODS)
            {
                // SetMinusQty negates the lines in place. Returns skip price recalculation because
                // their price panel is hidden.
                if (SetMinusQty(m_detTable) == false)
                {
                    return -1;
                }
            }
            else if (bPriceClear == true)
            {//새로 계산.
                // With several source slips copied on their own dates, no single deal date
                // applies, so prices are recalculated without one (null).
                if (m_countMast > 1 && chkDateCopy.IsChecked == true )
                {
                    if (FnPrice.SaleReCalcPrice(GVar.Db, m_detTable, custRow, m_priceType, m_pricePercent, m_bizModeTo, m_officeCode, null, chkMutiPriceCopyYn.IsChecked.Value, false) == false)
                    {
                        return -1;
                    }
                }
                else
                {
                    if (FnPrice.SaleReCalcPrice(GVar.Db, m_detTable, custRow, m_priceType, m_pricePercent, m_bizModeTo, m_officeCode, m_dealDate, chkMutiPriceCopyYn.IsChecked.Value, false) == false)
                    {
                        return -1;
                    }
                }
            }


            if (m_bizModeTo == BizMode.SALE && CopyType == CopyTypes.DEFAULT)
            {
                // Summed after expansion and recalculation, so the credit check sees the amounts
                // that will be inserted.
                double dTemp = (double)m_detTable.Compute("SUM(tot_amt)", string.Empty);

                // A sale copy whose total exceeds the customer's credit limit is abandoned before
                // anything is inserted.
                if (CustomersTable.IsOverCreditLimit(GVar.Db, m_custCodeTo, dTemp) == true)
                {
                    return -1;
                }
            }

            //------------------------
            TableBase dbMst;
            TableBase dbDet;
            switch (CopyType)
            {
                case CopyTypes.DEFAULT:
                case CopyTypes.RETURN_GOODS:
                    {
                        dbMst = new SaleMstTable(GVar.Db, m_bizModeTo);
                        break;
                    }
                case CopyTypes.REV_IO_SLIP:
                    {
                        dbMst = new SaleMstTable(GVar.Db, m_bizModeTo);
                        break;
                    }
                case CopyTypes.ESTIMATE:
                    {
                        dbMst = new EstimateMstTable(GVar.Db);
                        break;
                    }
                case CopyTypes.MARSA:
                    {
                        // Sale orders keep the source side, so a purchase slip makes a purchase
                        // order and a sale slip a sales order.
                        dbMst = new SaleOrderMstTable(GVar.Db, m_bizModeFrom);
                        break;
                    }
                case CopyTypes.ORDER:
                    {
                        dbMst = new SaleOrderMstTable(GVar.Db, m_bizModeTo);
                        break;
                    }
                default:
                    return -1;
            }

            switch (CopyType)
            {
                case CopyTypes.DEFAULT:
                case CopyTypes.RETURN_GOODS:
                    {
                        dbDet = new SaleDetTable(GVar.Db, m_bizModeTo);
                        break;
                    }
                case CopyTypes.REV_IO_SLIP:
                    {
                        dbDet = new SaleDetTable(GVar.Db, m_bizModeTo);
                        break;
                    }
                case CopyTypes.ESTIMATE:
                    {
                        dbDet = new EstimateDetTable(GVar.Db);
                        break;
                    }
                case CopyTypes.MARSA:
                    {
                        dbDet = new SaleOrderDetTable(GVar.Db, m_bizModeFrom, BelnenorMakeType.BASIC);
                        break;
                    }
                case CopyTypes.ORDER:
                    {
                        dbDet = new SaleOrderDetTable(GVar.Db, m_bizModeTo, BelnenorMakeType.BASIC);
                        break;
                    }
                default:
                    return -1;
            }
            int index = -1;
            // The maximum is the total line count. DataCopyDetailMain steps the bar once per
            // inserted line, so in the multi-master path the passes together reach this total.
            m_progWin.Show(Owner, Properties.Resources.Str04059, (double)m_detTable.Rows.Count);

            // Multi-slip copy with original dates creates one master per source slip; otherwise
            // every line goes into a single master dated m_dealDate.
            if (m_countMast > 1 && chkDateCopy.IsChecked == true)
            {
                int indexTemp = -1;
                // Each source slip gets a new empty master row, so no value from one master
                // carries into the next.
                foreach (DataRow row in m_mastTable.Rows)
                {
                    // 빈 레코드를 얻는다.
                    DataTable dtDataTempForMast = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                    // 기본행.
                    DataRow defaultRowMast = dbMst.GetNewRow(dtDataTempForMast);

                    // Each master gets its own slip's date from m_mastTable, not m_dealDate.
                    index = DataCopyMasterMain(dbMst, defaultRowMast, custRow, (DateTime)row["dealdate"]);
                    if (index == -1)
                    {
                        return -1;
                    }

                    // Passing the slip's midx limits this pass to that slip's lines.
                    if (!DataCopyDetailMain(index, defaultRowMast, dbDet, m_detTable, custRow, (int)row["midx"]))
                    {
                        return -1;
                    }
                    MasterCount += 1;

                    if (indexTemp == -1)
                    {
                        indexTemp = index;
                    }
                }
                // The returned index is the first master created, so the caller jumps to that one
                // when several are made.
                index = indexTemp;
            }
            else
            {
                // 빈 레코드를 얻는다.
                DataTable dtDataTempForMast = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                // 기본행.
                DataRow defaultRowMast = dbMst.GetNewRow(dtDataTempForMast);

                index = DataCopyMasterMain(dbMst, defaultRowMast, custRow, m_dealDate);
                if (index == -1)
                {
                    return -1;
                }

                // midx 0 copies every line into this one master.
                if (!DataCopyDetailMain(index, defaultRowMast, dbDet, m_detTable, custRow, 0))
                {
                    return -1;
                }
                MasterCount += 1;
            }
            
            m_progWin.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
            return index;
        }

        /// <summary>
        /// Appends the lines to an existing slip without set expansion or price recalculation.
        /// Returns the midx of the current slip or estimate, or -1.
        /// </summary>
        private int DataCopyMain2()
        {
            if (CopyType == CopyTypes.RETURN_GOODS)
            {
                if (SetMinusQty(m_detTable) == false)
                {
                    return -1;
                }
            }

            if (m_bizModeFrom == BizMode.SALE && CopyType == CopyTypes.DEFAULT)
            {
                // Only a sale DEFAULT append is checked, with the total of the lines being added.
                double dTemp = (double)m_detTable.Compute("SUM(tot_amt)", string.Empty);

                if (CustomersTable.IsOverCreditLimit(GVar.Db, m_custCodeTo, dTemp) == true)
                {
                    return -1;
                }
            }

            
            int index = 0;
            if (CopyType != CopyTypes.ESTIMATE)
            {
                // Appending to the same slip reuses the source master's midx. The master row
                // itself is passed to the detail insert.
                index = (int)m_mastRow["midx"];
                TableBase dbDet = new SaleDetTable(GVar.Db, m_bizModeFrom);
                if (!DataCopyDetailMain2(index, m_mastRow, dbDet, m_detTable))
                {
                    return -1;
                }
                MasterCount += 1;
            }
            else
            {
                // The estimate number the user typed or found is used as the master index, and the
                // DataRow passed along is still the source master.
                index = GMod.ConvertToInt(txtEstimateNum.Text);
                TableBase dbDet = new EstimateDetTable(GVar.Db);
                if (!DataCopyDetailEstimate(index, m_mastRow, dbDet, m_detTable))
                {
                    return -1;
                }
                MasterCount += 1;
            }
            
            return index;
        }

        /// <summary>
        /// Multiplies every quantity and amount column by -1. For example, qty 5 and tot_amt 5,500
        /// become -5 and -5,500. The casts require double columns, and the method always returns
        /// true.
        /// </summary>
        private bool SetMinusQty(DataTable _dtDetClone)
        {
            foreach (DataRow dr in _dtDetClone.Rows)
            {
                // The source rows are negated in place, so this runs once per copy; btnCopy_Click
                // rejects the changes on failure so a second attempt does not flip the signs back
                // to positive.
                dr["qty"]      = (double)dr["qty"] * -1;
                dr["sup_amt"]  = (double)dr["sup_amt"] * -1;
                dr["vat"]      = (double)dr["vat"] * -1;
                dr["dc"]       = (double)dr["dc"] * -1;
                dr["tot_amt"]  = (double)dr["tot_amt"] * -1;
                dr["box_qty"]  = (double)dr["box_qty"] * -1;
                dr["pce_qty"]  = (double)dr["pce_qty"] * -1;
                dr["bowl_qty"] = (double)dr["bowl_qty"] * -1;
            }
            return true;
        }

        /// <summary>
        /// Fills the empty master row for the copy type, validates it, inserts it, and returns the
        /// midx read from the row after InsertRow. Any failure shows the table's message or a
        /// generic one and returns -1.
        /// </summary>
        private int DataCopyMasterMain( TableBase _dbMst,  DataRow _dtRowMstTo, DataRow _dtRowCust, DateTime _dealDate)
        {
            switch(CopyType)
            {
                case CopyTypes.DEFAULT:
                    {
                        if (!DataCopyMasterAssignDefault(_dtRowMstTo, _dealDate)) { return -1; }
                        break;
                    }
                case CopyTypes.RETURN_GOODS:
                    {
                        if (!DataCopyMasterAssignDefault(_dtRowMstTo, _dealDate)) { return -1; }
                        break;
                    }
                case CopyTypes.REV_IO_SLIP:
                    {
                        if (!DataCopyMasterAssignDefault(_dtRowMstTo, _dealDate)) { return -1; }
                        break;
                    }
                case CopyTypes.ESTIMATE:
                    {
                        if (!DataCopyMasterAssignEstimate(_dtRowMstTo, _dtRowCust, _dealDate)) { return -1; }
                        break;
                    }
                case CopyTypes.MARSA:
                case CopyTypes.ORDER:
                    {
                        if (!DataCopyMasterAssignOrd(_dtRowMstTo, _dtRowCust, _dealDate)) { return -1; }
                        break;
                    }
                default:
                    return -1;
            }

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMstTo))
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
            if (!_dbMst.InsertRow(_dtRowMstTo))
            {
                return -1;
            }

            return (int)_dtRowMstTo["midx"];
        }

        /// <summary>
        /// Remarks come from the m_remarks column of the source row. The order path reads a column
        /// named remarks instead.
        /// </summary>
        private bool DataCopyMasterAssignDefault(DataRow _dtRowMstTo, DateTime _dealDate)
        {
            _dtRowMstTo["dealdate"] = _dealDate;
            _dtRowMstTo["ccode"] = m_custCodeTo;
            _dtRowMstTo["ocode"] = m_officeCode;
            _dtRowMstTo["input_type"] = DataInputPath.BASIC_COPY;
            _dtRowMstTo["remarks"] = m_mastRow["m_remarks"];
            _dtRowMstTo["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMstTo["data_updater"] = GVar.LoginUser.UserCode;
            return true;
        }

        /// <summary>
        /// Uses the contact columns that DataCopyMain selects only for estimates. The copy date
        /// becomes both the estimate date and the delivery date, and the tax type comes from the
        /// customer.
        /// </summary>
        private bool DataCopyMasterAssignEstimate(DataRow _dtRowMst, DataRow _dtRowCust, DateTime _dealDate)
        {
            _dtRowMst["estidate"] = _dealDate;
            _dtRowMst["deliverydate"] = _dealDate;

            _dtRowMst["ccode"] = m_custCodeTo;
            _dtRowMst["comp_name"] = m_custNameTo;
            _dtRowMst["telno"] = _dtRowCust["telno"];
            _dtRowMst["faxno"] = _dtRowCust["faxno"];
            _dtRowMst["email"] = _dtRowCust["email"];
            
            _dtRowMst["ocode"] = m_officeCode;
            _dtRowMst["charge_code"] = (int)_dtRowCust["charge_code"];
            _dtRowMst["vattype"] = Convert.ToSByte(_dtRowCust["vattype"]);
            
            _dtRowMst["input_type"] = DataInputPath.SALE_EXPORT;
            _dtRowMst["remarks"] = m_mastRow["m_remarks"];
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            _dtRowMst["gcode"] = m_projectCodeTo;
            return true;
        }

        /// <summary>
        /// The dates are stored as "yyyy-MM-dd" text, and route starts at 0.
        /// </summary>
        private bool DataCopyMasterAssignOrd(DataRow _dtRowMst, DataRow _dtRowCust, DateTime _dealDate)
        {
            _dtRowMst["orddate"]      = _dealDate.ToString( "yyyy-MM-dd");
            _dtRowMst["deliverydate"] = _dealDate.ToString("yyyy-MM-dd");
            _dtRowMst["route"]        = 0;

            _dtRowMst["ccode"] = m_custCodeTo;
            _dtRowMst["ocode"] = m_officeCode;
            _dtRowMst["input_type"] = DataInputPath.SALE_EXPORT;
            // Remarks are copied only for a single source slip, since several slips have no one
            // remark to carry.
            if (m_countMast == 1)
            {
                _dtRowMst["remarks"] = m_mastRow["remarks"];
            }
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            return true;
        }

        /// <summary>
        /// Copies the source lines into new detail rows for _mastIndex. It sets the columns common
        /// to every type, then the type-specific ones, validates and inserts each row, and can also
        /// write the copied price back as a base price.
        /// </summary>
        private bool DataCopyDetailMain( int _mastIndex, DataRow _dtRowMst, TableBase _dbDet,
            DataTable _dtTableSrcDet,  DataRow _dtRowCust, int _fromMidx)
        {
            // 빈 레코드를 얻는다.
            DataTable dtDataTemp = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

            string[] cols;
            switch (CopyType)
            {
                case CopyTypes.DEFAULT:
                    cols = new string[] { 
                        "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", 
                        "box_qty", "bowl_qty",  "pce_qty", "remarks", "pricetype" };
                    break;
                case CopyTypes.REV_IO_SLIP:
                    cols = new string[] { 
                        "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", 
                        "box_qty", "bowl_qty",  "pce_qty", "remarks", "pricetype" };
                    break;
                case CopyTypes.RETURN_GOODS:
                    cols = new string[] { 
                        "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", 
                        "box_qty", "bowl_qty",  "pce_qty", "remarks", "pricetype" };
                    break;
                // The estimate list leaves out dc, so copied estimate lines keep the detail
                // table's default discount.
                case CopyTypes.ESTIMATE:
                    cols = new string[] { 
                        "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "tot_amt", "tax_type", 
                        "box_qty", "bowl_qty",  "pce_qty", "remarks", "pricetype" };
                    break;
                case CopyTypes.MARSA:
                    cols = new string[] { 
                        "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", 
                        "box_qty", "bowl_qty",  "pce_qty", "remarks", "pricetype" };
                    break;
                case CopyTypes.ORDER:
                    cols = new string[] { 
                        "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", 
                        "box_qty", "bowl_qty",  "pce_qty", "remarks", "pricetype" };
                    break;
                default:
                    return false;
            }


            // These columns are not in the empty detail table, so they are added for the Renlevik
            // values set further down.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                DataColumn dataCol;
                dataCol = new DataColumn("udi", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("ocode", typeof(Int32));
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("dealdate", typeof(DateTime));
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("suplyflagcode", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("suplytypecode", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("bcnccode", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("isdiffdvyfg", typeof(int));
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("dvyfgplacebcnccode", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("indvdlzsuplyqty", typeof(double));
                dataCol.DefaultValue = 0;
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("mdeqsuply", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);
            }

            // Every line takes the charge code of the target customer, not the source line's.
            int charge_code = (int)_dtRowCust["charge_code"];
            // Local to each call, so in the multi-master path the lines of each master are
            // numbered again from 1.
            int ihw_Seq = 0;

            for (int i = 0; i < _dtTableSrcDet.Rows.Count; i++)
            {
                // A nonzero _fromMidx restricts the pass to lines of that source slip; 0 copies
                // every line into one master.
                if (_fromMidx > 0 && _fromMidx != (int)_dtTableSrcDet.Rows[i]["midx"])
                {
                    continue;
                }
                m_srcDetRow = _dtTableSrcDet.Rows[i];

                // 기본행.
                DataRow defaultRow = _dbDet.GetNewRow(dtDataTemp);

                for (int col = 0; col < cols.Length; col++)
                {
                    defaultRow[cols[col]] = _dtTableSrcDet.Rows[i][cols[col]];
                    // Returns are skipped because SetMinusQty already negated them, and a second
                    // negation would make them positive again. For example, with chkReturn on, qty
                    // 3 becomes -3.
                    if (chkReturn.IsChecked == true && CopyType != CopyTypes.RETURN_GOODS)
                    {
                        if (cols[col] == "qty" || cols[col] == "sup_amt" || cols[col] == "vat" || cols[col] == "dc"
                            || cols[col] == "tot_amt" || cols[col] == "box_qty" || cols[col] == "bowl_qty" || cols[col] == "pce_qty")
                        {
                            // The value is negated as a double, so fractional quantities and
                            // amounts keep their fractional part, as in SetMinusQty.
                            defaultRow[cols[col]] = (Convert.ToDouble(defaultRow[cols[col]]) * -1);
                        }
                    }
                }

                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    defaultRow["box_price"] = _dtTableSrcDet.Rows[i]["box_price"];
                }
                if (GVar.ConfigDB.AddonWeblink)
                {
                    if (CopyType != CopyTypes.ESTIMATE)
                    {
                        defaultRow["fish_qty"] = _dtTableSrcDet.Rows[i]["fish_qty"];
                    }
                }

                if(GVar.ConfigDB.AddonAllalor)
                {
                    defaultRow["dc_bigo"] = _dtTableSrcDet.Rows[i]["dc_bigo"];
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    if (CopyType == CopyTypes.DEFAULT || CopyType == CopyTypes.RETURN_GOODS || CopyType == CopyTypes.REV_IO_SLIP)
                    {
                        defaultRow["charge_code_cp"] = _dtTableSrcDet.Rows[i]["charge_code_cp"];
                    }
                }

                if (GVar.ConfigDB.AddonRenlevik)
                {
                    defaultRow["ocode"]                 = _dtRowMst["ocode"];
                    defaultRow["dealdate"]              = m_dealDate;
                    defaultRow["suplyflagcode"]         = _dtTableSrcDet.Rows[i]["suplyflagcode"];
                    defaultRow["suplytypecode"]         = _dtTableSrcDet.Rows[i]["suplytypecode"];
                    defaultRow["bcnccode"]              = _dtRowCust["bcnccode"];
                    // The source flag is compared as the text "True", so any other value, DBNull
                    // included, stores 0.
                    if (_dtTableSrcDet.Rows[i]["isdiffdvyfg"].ToString().Equals("True"))
                    {
                        defaultRow["isdiffdvyfg"] = 1;
                    }
                    else
                    {
                        defaultRow["isdiffdvyfg"] = 0;
                    }
                    defaultRow["dvyfgplacebcnccode"]    = _dtTableSrcDet.Rows[i]["dvyfgplacebcnccode"];
                    defaultRow["indvdlzsuplyqty"]       = _dtTableSrcDet.Rows[i]["indvdlzsuplyqty"];
                    if (GVar.ConfigDB.OptUdiCopy)
                    {
                        // The source side decides which source column feeds both udi and mdeqsuply
                        // on the new line.
                        if (m_bizModeFrom == BizMode.BUY)
                        {
                            defaultRow["mdeqsuply"]         = _dtTableSrcDet.Rows[i]["udi"];
                            defaultRow["udi"]               = _dtTableSrcDet.Rows[i]["udi"];
                        }
                        else if(m_bizModeFrom == BizMode.SALE)
                        {
                            defaultRow["mdeqsuply"]         = _dtTableSrcDet.Rows[i]["mdeqsuply"];
                            defaultRow["udi"]               = _dtTableSrcDet.Rows[i]["mdeqsuply"];
                        }
                    }
                }

                // Lines with no price type get a trace text naming the source slip and line, as
                // "매출복사(midx-seq)".
                if( string.IsNullOrEmpty(_dtTableSrcDet.Rows[i]["pricetype"].ToString()))
                {
                    if (m_bizModeFrom == BizMode.SALE)
                    {
                        defaultRow["pricetype"] = "매출복사(" + _dtTableSrcDet.Rows[i]["midx"].ToString() + "-" + _dtTableSrcDet.Rows[i]["seq"].ToString() + ")";
                    }
                    else
                    {
                        defaultRow["pricetype"] = "매입복사(" + _dtTableSrcDet.Rows[i]["midx"].ToString() + "-" + _dtTableSrcDet.Rows[i]["seq"].ToString() + ")";
                    }
                }


                switch(CopyType)
                {
                    case CopyTypes.DEFAULT:
                        {
                            defaultRow["midx"] = _mastIndex;
                            defaultRow["seq"] = ++ihw_Seq;
                            // A storehouse code of 0 or less keeps each line's own storehouse.
                            defaultRow["scode"] = m_storehouseCode > 0 ?
                                m_storehouseCode : _dtTableSrcDet.Rows[i]["scode"];

                            if (GVar.ConfigDB.AddonWms)
							{
								// The order matters. GetRackCode reads the scode set just above,
								// and GetRackCaseCode reads the rcode set by GetRackCode.
								defaultRow["rcode"] = GetRackCode(defaultRow);
								defaultRow["rccode"] = GetRackCaseCode(defaultRow);
							}
                            defaultRow["charge_code"] = charge_code;
                            defaultRow["input_type"] = DataInputPath.BASIC_COPY;
                            defaultRow["data_creator"] = GVar.LoginUser.UserCode;
                            defaultRow["data_updater"] = GVar.LoginUser.UserCode;

                            // Sale to sale copies the source cost. Purchase to sale looks up the
                            // buy price for the target office. A purchase target leaves cost_self
                            // unset.
                            if (CopyType != CopyTypes.RETURN_GOODS)
                            {
                                if (m_bizModeTo == BizMode.SALE && m_bizModeFrom == BizMode.SALE)
                                {
                                    defaultRow["cost_self"] = _dtTableSrcDet.Rows[i]["cost_self"];
                                }
                                else if (m_bizModeTo == BizMode.SALE && m_bizModeFrom == BizMode.BUY)
                                {
                                    SaleDetTable dbTemp = new SaleDetTable(GVar.Db, m_bizModeTo);

                                    defaultRow["cost_self"] = dbTemp.selectBuyprice(Convert.ToInt32(_dtTableSrcDet.Rows[i]["pcode"]), Convert.ToInt32(_dtRowMst["ocode"]));
                                }
                            }

                            defaultRow["gcode"] = m_projectCodeTo;
                            defaultRow["unit_det"] = _dtTableSrcDet.Rows[i]["unit_det"];

                            break;
                        }
                    case CopyTypes.REV_IO_SLIP:
                        {
                            defaultRow["midx"] = _mastIndex;
                            defaultRow["seq"] = ++ihw_Seq;
                            defaultRow["scode"] = m_storehouseCode > 0 ?
                                m_storehouseCode : _dtTableSrcDet.Rows[i]["scode"];


                            if (GVar.ConfigDB.AddonWms)
                            {
                                defaultRow["rcode"] = GetRackCode(defaultRow);
                                defaultRow["rccode"] = GetRackCaseCode(defaultRow);
                            }

                            defaultRow["charge_code"] = charge_code;
                            defaultRow["input_type"] = DataInputPath.BASIC_COPY;
                            defaultRow["data_creator"] = GVar.LoginUser.UserCode;
                            defaultRow["data_updater"] = GVar.LoginUser.UserCode;

                            if (CopyType != CopyTypes.RETURN_GOODS)
                            {
                                if (m_bizModeTo == BizMode.SALE && m_bizModeFrom == BizMode.SALE)
                                {
                                    defaultRow["cost_self"] = _dtTableSrcDet.Rows[i]["cost_self"];
                                }
                                else if (m_bizModeTo == BizMode.SALE && m_bizModeFrom == BizMode.BUY)
                                {
                                    SaleDetTable dbTemp = new SaleDetTable(GVar.Db, m_bizModeTo);

                                    defaultRow["cost_self"] = dbTemp.selectBuyprice(Convert.ToInt32(_dtTableSrcDet.Rows[i]["pcode"]), Convert.ToInt32(_dtRowMst["ocode"]));
                                }
                            }

                            defaultRow["gcode"] = m_projectCodeTo;
                            defaultRow["unit_det"] = _dtTableSrcDet.Rows[i]["unit_det"];

                            break;
                        }
                    case CopyTypes.RETURN_GOODS:
                        {
                            defaultRow["midx"] = _mastIndex;
                            defaultRow["seq"] = ++ihw_Seq;
                            defaultRow["scode"] = m_storehouseCode > 0 ?
                                m_storehouseCode : _dtTableSrcDet.Rows[i]["scode"];

                            if (GVar.ConfigDB.AddonWms)
                            {
                                defaultRow["rcode"] = GetRackCode(defaultRow);
                                defaultRow["rccode"] = GetRackCaseCode(defaultRow);
                            }
                            defaultRow["charge_code"] = charge_code;
                            defaultRow["input_type"] = DataInputPath.BASIC_COPY;
                            defaultRow["data_creator"] = GVar.LoginUser.UserCode;
                            defaultRow["data_updater"] = GVar.LoginUser.UserCode;

                            if (CopyType == CopyTypes.RETURN_GOODS)
                            {
                                // Each return line records the source slip and line it reverses.
                                defaultRow["slip_type"] = SaleType.Return;
                                defaultRow["origin_midx"] = _dtTableSrcDet.Rows[i]["midx"];
                                defaultRow["origin_seq"] = _dtTableSrcDet.Rows[i]["seq"];
                            }

                            defaultRow["gcode"] = m_projectCodeTo;
                            defaultRow["unit_det"] = _dtTableSrcDet.Rows[i]["unit_det"];

                            break;
                        }
                    case CopyTypes.ESTIMATE:
                        {
                            defaultRow["midx"] = _mastIndex;
                            defaultRow["seq"] = ++ihw_Seq;

                            defaultRow["input_type"] = DataInputPath.SALE_EXPORT;
                            defaultRow["data_creator"] = GVar.LoginUser.UserCode;
                            defaultRow["data_updater"] = GVar.LoginUser.UserCode;

                            // The estimate detail table names its unit column unit rather than
                            // unit_det.
                            defaultRow["unit"] = _dtTableSrcDet.Rows[i]["unit_det"];

                            break;
                        }
                    case CopyTypes.MARSA:
                    case CopyTypes.ORDER:
                        {
                            // Orders set only these fields here, so seq, scode, charge_code and
                            // gcode are left as GetNewRow gives them.
                            defaultRow["midx"] = _mastIndex;
                            defaultRow["input_type"] = DataInputPath.SALE_EXPORT;
                            defaultRow["data_creator"] = GVar.LoginUser.UserCode;
                            defaultRow["data_updater"] = GVar.LoginUser.UserCode;

                            break;
                        }
                    default:
                        return false;
                }

                if (!_dbDet.IsValidInput(SaveMode.ADDNEW, defaultRow))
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

                if (!_dbDet.InsertRow(defaultRow, _dtRowMst))
                {
                    return false;
                }
                // Writes the copied price back as the product's base price for the target office,
                // per line, after insert.
                if( chkPriceToBasePrice.IsChecked == true)
                {
                    if( CopyType == CopyTypes.DEFAULT || CopyType == CopyTypes.REV_IO_SLIP )
                    {
                        ProductTable productDB = new ProductTable(GVar.Db);

                        string strUpdateQuery = string.Empty;
                        string strBase = string.Empty;
                        // The target side picks the product_d column. The price and codes are
                        // written into the statement as text.
                        if( m_bizModeTo == BizMode.BUY)
                        {
                            strBase = "buyprice";
                        }
                        else if( m_bizModeTo == BizMode.SALE)
                        {
                            strBase = "saleprice";
                        }

                        strUpdateQuery = string.Format("UPDATE product_d SET {0} = {1} WHERE pcode = {2} AND ocode = {3}"
                            , strBase, defaultRow["price"], defaultRow["pcode"], _dtRowMst["ocode"]);

                        GVar.Db.ExecuteNonQuerySilent(strUpdateQuery);
                    }
                }

                m_progWin.Increase();
            }

            return true;
        }

        /// <summary>
        /// Appends the lines to the current slip. Each line keeps its own slip_type, storehouse,
        /// charge code and project. Unlike DataCopyDetailMain, it applies no chkReturn negation and
        /// no rack handling.
        /// </summary>
        private bool DataCopyDetailMain2(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, DataTable _dtTableSrcDet)
        {
            // 빈 레코드를 얻는다.
            DataTable dtDataTemp = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
            
            string[] cols = { "slip_type", "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type",
                              "scode", "charge_code", "gcode", "box_qty", "bowl_qty", "pce_qty", "remarks", "pricetype"};

            DataRow custRow = null;

            // Only the Renlevik path reads this customer row, for bcnccode.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                string sql = "SELECT bcnccode FROM customers AS c";
                sql += string.Format(" WHERE c.code = {0}", m_custCodeTo);
                custRow = GVar.Db.GetDataRow(sql);
                DataColumn dataCol;
                dataCol = new DataColumn("udi", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("ocode", typeof(Int32));
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("dealdate", typeof(DateTime));
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("suplyflagcode", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("suplytypecode", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("bcnccode", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("isdiffdvyfg", typeof(int));
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("dvyfgplacebcnccode", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("indvdlzsuplyqty", typeof(double));
                dataCol.DefaultValue = 0;
                dtDataTemp.Columns.Add(dataCol);

                dataCol = new DataColumn("mdeqsuply", typeof(string));
                dataCol.DefaultValue = "";
                dtDataTemp.Columns.Add(dataCol);
            }
            // A separate progress dialog, closed on the success path just before the message.
            MjWpfForms.ProgressDialog progWin = new MjWpfForms.ProgressDialog();
            progWin.Show(Owner, Properties.Resources.Str04059, (double)_dtTableSrcDet.Rows.Count);
            int ihw_Seq = 0;

            for (int i = 0; i < _dtTableSrcDet.Rows.Count; i++)
            {
                DataRow defaultRow = _dbDet.GetNewRow(dtDataTemp);

                for (int col = 0; col < cols.Length; col++)
                {
                    defaultRow[cols[col]] = _dtTableSrcDet.Rows[i][cols[col]];
                }

                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    defaultRow["box_price"] = _dtTableSrcDet.Rows[i]["box_price"];
                }
                if (GVar.ConfigDB.AddonWeblink)
                {
                    defaultRow["fish_qty"] = _dtTableSrcDet.Rows[i]["fish_qty"];
                }
                if (GVar.ConfigDB.AddonAllalor)
                {
                    defaultRow["dc_bigo"] = _dtTableSrcDet.Rows[i]["dc_bigo"];
                }
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    defaultRow["charge_code_cp"] = _dtTableSrcDet.Rows[i]["charge_code_cp"];
                }
                // Sequence numbering starts at 0 for the first row and then follows the value
                // InsertRow leaves in the row, so a table that assigns its own seq drives the
                // numbering of later rows.
                if (i == 0)
                {
                    ihw_Seq = 0;
                }
                else
                {
                    ihw_Seq = ihw_Seq + 1;
                }
                // Every line gets the current slip's midx, so all of them join that slip.
                defaultRow["midx"] = _mastIndex;
                defaultRow["seq"] = ihw_Seq;
                defaultRow["input_type"] = DataInputPath.BASIC_COPY;
                defaultRow["data_creator"] = GVar.LoginUser.UserCode;
                defaultRow["data_updater"] = GVar.LoginUser.UserCode;
                defaultRow["unit_det"] = _dtTableSrcDet.Rows[i]["unit_det"];

                if (CopyType != CopyTypes.RETURN_GOODS)
                {
                    if (m_bizModeTo == BizMode.SALE && m_bizModeFrom == BizMode.SALE)
                    {
                        defaultRow["cost_self"] = _dtTableSrcDet.Rows[i]["cost_self"];
                    }
                    else if (m_bizModeTo == BizMode.SALE && m_bizModeFrom == BizMode.BUY)
                    {
                        SaleDetTable dbTemp = new SaleDetTable(GVar.Db, m_bizModeTo);

                        defaultRow["cost_self"] = dbTemp.selectBuyprice(Convert.ToInt32(_dtTableSrcDet.Rows[i]["pcode"]), Convert.ToInt32(_dtRowMst["ocode"]));
                    }
                }

                if (GVar.ConfigDB.AddonRenlevik)
                {
                    defaultRow["ocode"] = _dtRowMst["ocode"];
                    defaultRow["dealdate"] = m_dealDate;
                    defaultRow["suplyflagcode"] = _dtTableSrcDet.Rows[i]["suplyflagcode"];
                    defaultRow["suplytypecode"] = _dtTableSrcDet.Rows[i]["suplytypecode"];
                    defaultRow["bcnccode"] = custRow["bcnccode"];
                    if (_dtTableSrcDet.Rows[i]["isdiffdvyfg"].ToString().Equals("True"))
                    {
                        defaultRow["isdiffdvyfg"] = 1;
                    }
                    else
                    {
                        defaultRow["isdiffdvyfg"] = 0;
                    }
                    defaultRow["dvyfgplacebcnccode"] = _dtTableSrcDet.Rows[i]["dvyfgplacebcnccode"];
                    defaultRow["indvdlzsuplyqty"] = _dtTableSrcDet.Rows[i]["indvdlzsuplyqty"];

                    if (GVar.ConfigDB.OptUdiCopy)
                    {
                        if (m_bizModeFrom == BizMode.BUY)
                        {
                            defaultRow["mdeqsuply"] = _dtTableSrcDet.Rows[i]["udi"];
                            defaultRow["udi"] = _dtTableSrcDet.Rows[i]["udi"];
                        }
                        else if (m_bizModeFrom == BizMode.SALE)
                        {
                            defaultRow["mdeqsuply"] = _dtTableSrcDet.Rows[i]["mdeqsuply"];
                            defaultRow["udi"] = _dtTableSrcDet.Rows[i]["mdeqsuply"];
                        }
                    }
                }

                if (string.IsNullOrEmpty(_dtTableSrcDet.Rows[i]["pricetype"].ToString()))
                {
                    if (m_bizModeFrom == BizMode.SALE)
                    {
                        defaultRow["pricetype"] = "매출복사(" + _dtTableSrcDet.Rows[i]["midx"].ToString() + "-" + _dtTableSrcDet.Rows[i]["seq"].ToString() + ")";
                    }
                    else
                    {
                        defaultRow["pricetype"] = "매입복사(" + _dtTableSrcDet.Rows[i]["midx"].ToString() + "-" + _dtTableSrcDet.Rows[i]["seq"].ToString() + ")";
                    }
                }

                if (!_dbDet.IsValidInput(SaveMode.ADDNEW, defaultRow))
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

                if (!_dbDet.InsertRow(defaultRow, _dtRowMst))
                {
                    return false;
                }
                // Reads back the seq InsertRow may have reassigned, so the next row continues from
                // the stored number rather than the local counter.
                ihw_Seq = (int)defaultRow["seq"];
                progWin.Increase();
            }
            progWin.Close();
            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
            return true;
        }
        #region - SetRackCom : 창고별 랙 세팅 -
        /// <summary>
        /// With storehouse value -1 the rack list gets the "(동일랙)" top item. Any other storehouse
        /// lists its racks and selects 0. The rack cases are then refreshed to follow.
        /// </summary>
        private void SetRackCom()
		{
            int? selrack = (int?)cmbRack.SelectedValue;
            if (cmbStoreHouses.SelectedValue != null)
            {
                if ((int)cmbStoreHouses.SelectedValue == -1)
                {
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue, ""), "(동일랙)", null);
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue, ""), FillComboBoxUtil.TopItemType.NONE, 0);
                }
            }
            SetRackCaseCom();
        }

        /// <summary>
        /// 동일랙일때 전표에 등록될 코드
        /// </summary>
        private int GetRackCode(DataRow _nRow)
        {
            string sql = string.Empty;
            int chkcode = 0;

            int storeCode = (int)_nRow["scode"];
            // A chosen rack overrides the line's rack; a rack not in the line's storehouse falls
            // back to 0.
            if (m_rackCode > 0)
            {
                chkcode = (int)m_rackCode;
            }
            else
            {
                // A source table without an rcode column gives 0.
                chkcode = m_srcDetRow.Table.Columns.Contains("rcode") ? (int)m_srcDetRow["rcode"] : 0;
            }

            sql = "";
            sql += "SELECT COUNT(*) FROM wms_rack AS a";
            sql += " WHERE";
            sql += " a.scode = " + storeCode.ToString();
            sql += " AND a.code = " + chkcode.ToString();
			if (int.Parse(GVar.Db.ExecuteScalar(sql, false)) == 0)
			{
                chkcode = 0;
            }
            return chkcode;
        }
		#endregion ##
		#region - SetRackCaseCom : 랙별 랙케이스 세팅 -
		/// <summary>
		/// Mirrors SetRackCom one level down. Rack -1 gets the "(동일랙)" top item, and any other rack
		/// lists its cases and selects 0.
		/// </summary>
		private void SetRackCaseCom()
        {
            int selrackcase = (int)cmbRackCase.SelectedValue;
            if (cmbRack.SelectedValue != null)
            {
                if ((int)cmbRack.SelectedValue == -1)
                {
                    FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""), "(동일랙)", null);
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""), FillComboBoxUtil.TopItemType.NONE, 0);
                }
            }
		}

        /// <summary>
        /// 동일랙 랙케이스 일때 전표에 등록될 코드
        /// </summary>
        private int GetRackCaseCode(DataRow _nRow)
        {
            string sql = string.Empty;
            int chkcode = 0;
            // A rack case code that does not exist under the row's rack falls back to 0.
            if (m_rackcaseCode > 0)
            {
                chkcode = (int)m_rackcaseCode;
            }
            else
            {
                chkcode = m_srcDetRow.Table.Columns.Contains("rccode") ? (int)m_srcDetRow["rccode"] : 0;
            }
            sql = "";
            sql += "SELECT COUNT(*) FROM wms_rack_case AS a";
            sql += " WHERE";
            sql += " a.code = " + chkcode.ToString();
            sql += " AND a.rcode = " + _nRow["rcode"].ToString();
			if (int.Parse(GVar.Db.ExecuteScalar(sql, false)) == 0)
			{
                chkcode = 0;
            }
            return chkcode;
        }
		#endregion ##

		/// <summary>
		/// Writing the price back changes product base prices. Declining the confirmation unchecks
		/// the box, so DataCopyDetailMain skips the update.
		/// </summary>
		private void chkPriceToBasePrice_Click(object sender, RoutedEventArgs e)
        {
            if (chkPriceToBasePrice.IsChecked == true)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str11065, Properties.Resources.Str01055, false) == MessageBoxResult.No)
                {
                    chkPriceToBasePrice.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// The estimate search is locked to the target customer. A chosen estimate fills
        /// txtEstimateNum through ReFreshSaleData.
        /// </summary>
        private void btnFindEstimateNum_Click(object sender, RoutedEventArgs e)
        {
            EstimateFindWindow findWindow = new EstimateFindWindow();
            findWindow.fbCustomer.SetTextCode(m_custCodeTo, m_custNameTo);
            findWindow.fbCustomer.IsEnabled = false;
            findWindow.Owner = this.Owner;
            if (findWindow.ShowDialog() == true && findWindow.ResultMasterIdx > 0)
            {
                ReFreshSaleData(findWindow.ResultMasterIdx);
            }
        }

        /// <summary>
        /// Looks up the estimate by midx and writes its midx into txtEstimateNum. Returns false
        /// when the query gives no table or no row.
        /// </summary>
        private bool ReFreshSaleData(int _masterIndex)
        {

            DataTable dtTemp = null;
            DataRow   rowTemp = null;
            string temp;

            StringBuilder sb = new StringBuilder();
            sb.Append("select s.* from estimate_m as s ");
            sb.AppendFormat(" where s.midx = {0}", _masterIndex);
            temp = sb.ToString();
            dtTemp = GVar.Db.GetDataTable(temp);
            if (dtTemp == null)
            {
                return false;
            }

            if (dtTemp.Rows.Count == 0)
            {
                txtEstimateNum.Text = "";
                if (txtEstimateNum.Text != "")
                {
                    System.Windows.MessageBox.Show(string.Format(Properties.Resources.Str04066, _masterIndex));
                }
                return false;
            }
            rowTemp = dtTemp.Rows[0];

            txtEstimateNum.Text = rowTemp["midx"].ToString();

            return true;
        }

        /// <summary>
        /// Appends the lines to the estimate _mastIndex. When IsReCalcVat is set, each source line
        /// is first recalculated to the estimate's tax type and date, so the recalculated amounts
        /// are the ones copied.
        /// </summary>
        private bool DataCopyDetailEstimate(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, DataTable _dtTableSrcDet)
        {
            // 빈 레코드를 얻는다.
            DataTable dtDataTemp = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
            string[] cols = {"pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "tot_amt", "tax_type",
                               "box_qty", "pce_qty",  "remarks", "pricetype", "dc" };




            MjWpfForms.ProgressDialog progWin = new MjWpfForms.ProgressDialog();
            progWin.Show(Owner, Properties.Resources.Str04059, (double)_dtTableSrcDet.Rows.Count);
            for (int i = 0; i < _dtTableSrcDet.Rows.Count; i++)
            {
                // 기본행.
                DataRow defaultRow = _dbDet.GetNewRow(dtDataTemp);

                //=======================================
                if (IsReCalcVat)
                {
                    // Read once per row. The estimate row does not change inside the loop.
                    DataRow estRow = GVar.Db.GetDataRow(string.Format("SELECT vattype, estidate from estimate_m WHERE midx = {0}", _mastIndex));
                    if (estRow == null)
                    {
                        return false;
                    }
                    TaxCalculateType estTaxType = (TaxCalculateType)Convert.ToSByte(estRow["vattype"].ToString());

                    // Edits the source row in place. On a failed copy, btnCopy_Click rolls these
                    // edits back with the other changes.
                    ReCalcVatType(_dtTableSrcDet.Rows[i], estTaxType, Convert.ToDateTime(estRow["estidate"].ToString()));

                }
                //========================================

                for (int col = 0; col < cols.Length; col++)
                {
                    defaultRow[cols[col]] = _dtTableSrcDet.Rows[i][cols[col]];
                }
                defaultRow["midx"] = _mastIndex;

                // seq is left null so the estimate detail table assigns the position when lines
                // are appended to an existing estimate.
                defaultRow["seq"] = System.DBNull.Value;

                defaultRow["input_type"] = DataInputPath.BASIC_COPY;
                defaultRow["unit"] = _dtTableSrcDet.Rows[i]["unit_det"];
                defaultRow["data_creator"] = GVar.LoginUser.UserCode;
                defaultRow["data_updater"] = GVar.LoginUser.UserCode;

                if (!_dbDet.IsValidInput(SaveMode.ADDNEW, defaultRow))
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

                if (!_dbDet.InsertRow(defaultRow, _dtRowMst))
                {
                    return false;
                }
                progWin.Increase();
            }
            // The recalculation flag is cleared once all rows are inserted, so every row is
            // recalculated to the estimate's tax type.
            IsReCalcVat = false;

            progWin.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
            return true;
        }

        /// <summary>
        /// Recomputes a line's supply amount, VAT, total and discount for a new tax calculation
        /// type, keeping qty and price. Returns false only when the product is not found.
        /// </summary>
        private bool ReCalcVatType(DataRow _dtRow, TaxCalculateType _taxType, DateTime _sDate)
        {
            double qty = (double)_dtRow["qty"];
            double price = (double)_dtRow["price"];
            double dTotAmt = 0.0d;
            double supAmt;
            double vat;
            double totAmt = 0;
            double dc = 0;

            DataRow pRow = GVar.Db.GetDataRow(string.Format("SELECT * FROM product_m WHERE code = {0}", _dtRow["pcode"].ToString()));
            if (pRow == null)
            {
                return false;
            }
            // The product's tax type is read by a second query, even though pRow holds the same
            // product row.
            TaxType taxType = (TaxType)Convert.ToSByte(GVar.Db.ExecuteScalarObject(string.Format("SELECT tax_yn FROM product_m WHERE code = {0}", _dtRow["pcode"].ToString())));           


            if (GVar.ConfigDB.AddonBoxPrice)
            {
                int packQty = (int)pRow["packqty"];
                int bowlpackQty = (int)pRow["bowlpackqty"];

                double boxQty = (double)_dtRow["box_qty"];
                double bowlQty = (double)_dtRow["bowl_qty"];
                double PceQty = (double)_dtRow["pce_qty"];



                double boxtot = 0;
                double bowltot = 0;
                double pcetot = 0;

                // With box prices, the total is boxes at box price plus bowls and pieces at the
                // unit price; e.g. 2 boxes at 100, 1 bowl of 6 and 3 pieces at 10 give 200 + 60 +
                // 30 = 290.
                double boxCost = boxQty * (double)_dtRow["box_price"];
                boxtot = (bowlpackQty * bowlQty) * price;
                pcetot = PceQty * price;

                dTotAmt = Math.Round((boxCost + boxtot + pcetot), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Without box prices the total is qty × price rounded. For example, 3 × 1,000.5
                // with 0 decimals gives 3,002 (3,001.5 rounded away from zero).
                dTotAmt = Math.Round((qty * price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }

            // Splits the total into supply and VAT for the product's tax type under the estimate's
            // tax type.
            FnPrice.GetAmtVatTot(dTotAmt, taxType, _taxType, out supAmt, out vat, out totAmt);


            bool rejectPrice = false;
            // FnPrice.LastPriceKind depends on whichever FnPrice price lookup ran last.
            bool isZeroPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL ? (true) : (false));

            string strTemp = string.Empty;
            // A code of -1 skips the customer discount rate, and an empty result counts as a rate
            // of 0.
            if(m_custCodeTo != -1)
            {
                string dcsql = "";
                dcsql = "SELECT c.sale_dcrate FROM customers AS c";
                dcsql += " WHERE";
                dcsql += string.Format(" c.code = {0}", m_custCodeTo);
                strTemp = GVar.Db.ExecuteScalar(dcsql);
            }

            if(string.IsNullOrEmpty(strTemp))
            {
                strTemp = "0";
            }
            bool IsMulti = (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI ? (true) : (false));
            // The discount uses the sale side and the estimate date passed in. rejectPrice tells
            // whether the discount result is used.
            double dp = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, _sDate, m_custCodeTo, GMod.ConvertToInt(_dtRow["pcode"].ToString()), Convert.ToDouble(strTemp), qty, price, isZeroPrice, totAmt, out rejectPrice, IsMulti);

            if (!rejectPrice)
            {
                dc = dp;

                // With a discount the total is recomputed from qty × price, replacing the
                // box-based total, and amounts are split again with the discount.
                if (dc != 0)
                {
                    dTotAmt = Math.Round((qty * price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                    FnPrice.GetAmtVatTot(dTotAmt, taxType, _taxType, out supAmt, out vat, out totAmt, dc, BizMode.SALE);
                }
            }

            // Only the amount columns and dc are written back. qty and price stay as they were.
            _dtRow["sup_amt"] = supAmt;
            _dtRow["vat"] = vat;
            _dtRow["tot_amt"] = totAmt;
            _dtRow["dc"] = dc;

            return true;
        }
    }
}
