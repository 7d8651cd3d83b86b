/*
 * Edits one office record, or creates a new one, in a WPF dialog. The caller picks the mode in the
 * constructor and may set Code. Window_Loaded queries that code into a table whose first row is
 * the record being worked on; in add mode a fresh row is appended instead. RefreshData copies that
 * row into the controls and AssignData copies the controls back, so both must name the same
 * columns under the same add-on flags. Window_ContentRendered closes the window when the logged-in
 * user lacks rights for the mode. Saving runs AssignData, IsValid and then DbInsert or DbUpdate,
 * reports to CallerHandler, and either closes or starts another new row.
 */
using MjLib;
using MjLib.DB;
using J3Main.DbObject;
using J3Main.BaseClasses;
using MjWpfForms.ZipCode;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MjWpfControls;
using J3Main.Properties;
using J3Main.Modules;
using DevExpress.Xpf.Editors;
using MjWpfForms;

namespace J3Main
{
    public partial class OfficesSaveWindow : Window
    {
        // constant definitions
        private const int CODE_MAX_LENGTH = 4;

        /// <summary>
        /// Table helper for the offices table. Validation, insert and update all act on the row
        /// built here, and LastInvalidErrMessage and LastInvalidErrField report what IsValidInput
        /// rejected.
        /// </summary>
        private OfficesTable m_dbObject;
        /// <summary>
        /// Every method reads and writes Rows[0], so from Window_Loaded on this table must hold at
        /// least one row.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-window settings store keyed by this class name. It keeps the continue-input checkbox
        /// state and is handed to the common load and closing routines.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Fixed at construction. It picks the title, which controls are shown, the permission
        /// check, and whether saving inserts or updates.
        /// </summary>
        private SaveMode m_saveMode;

        /// <summary>
        /// Office type read from the loaded row, or -1 until RefreshData sets it;
        /// cmbOfficesType_SelectionChanged compares each new selection with it.
        /// </summary>
        public int m_iOfficesType_Before;
        /// <summary>
        /// Cattle and pig sale categories that AssignData writes to the row: 0 for the process
        /// option, 1 for the market option. They are set by the radio click handlers, which
        /// RefreshData also calls when it loads the row.
        /// </summary>
        public int animal_sale_category_cattle;
        public int animal_sale_category_pig;
        /// <summary>
        /// Set only when AddonRenlevik is on; btnCheck_Click uses it to test the entered
        /// credentials.
        /// </summary>
        public ModRenlevik m_modmdeq;

        /// <summary>
        /// Office code to load, as text, with "-1" meaning none. A value that does not parse as int
        /// makes Window_Loaded close the window. After an insert it holds the stored code, and it
        /// is passed to CallerHandler after every successful save.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 전달된 값. 미등록사업장 등록용으로 사용
        /// </summary>
        public string AddNewDefaultText { private get; set; }

        /// <summary>
        /// 계속입력 체크박스 표시여부
        /// </summary>
        public bool IsShowContinue { private get; set; }

        /// <summary>
        /// Called GUI 핸들러
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// 포커스를 적용하는 첫번째 필드
        /// </summary>
        public string FirstFocusFieldName { private get; set; }

        // constructor
        public OfficesSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;

            // The helper uses GVar.Db, the same connection LoadDataTable queries.
            m_dbObject = new OfficesTable(GVar.Db);

            m_dbObject.SkipValidations = new string[] {
                OfficesTable.FLD_COMP_SN, // 사업자번호 사용자 임의등록을 위해 사업자번호 검증은 스킵합니다.
            };

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);

            // With the default "-1", add mode loads no existing office, and the row it edits comes
            // from GetNewRow.
            Code = "-1"; //not defined
            m_iOfficesType_Before = -1;

            if (GVar.ConfigDB.AddonRenlevik) m_modmdeq = ModRenlevik.Instance; 
        }

        // WPF Event
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any data is loaded or shown.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) // Before LoadDataTable()
            {
                Close();
                return;
            }

            //사업장분류
            FillComboBoxUtil.Fill(cmbOfficeCategory,
                OfficeCategoryTable.GetFillComboBoxData(),
                FillComboBoxUtil.TopItemType.NONE,
                null
                );

            // Four characters, so a typed code can be at most 9999.
            txtCode.MaxLength = CODE_MAX_LENGTH;
            txtCompName.MaxLength = 70;
            txtCeoName.MaxLength = 30;

            // With OptOverCompSn off, the business number field takes up to 14 characters; with it
            // on, up to 20. The control's IsOverCompSn flag is switched along with the limit.
            if (GVar.ConfigDB.OptOverCompSn == false)
            {
                txtCompSn.MaxLength = 14;
                txtCompSn.IsOverCompSn = false;
            }
            else
            {
                txtCompSn.MaxLength = 20;
                txtCompSn.IsOverCompSn = true;
            }

            txtSubCompSn.MaxLength = 4;
            txtAddrM.MaxLength = 150;
            txtAddrD.MaxLength = 100;
            txtBizStatus.MaxLength = 40;
            txtBizItem.MaxLength = 40;
            txtTelno1.MaxLength = 20;
            txtTelno2.MaxLength = 20;
            txtFaxno.MaxLength = 20;
            txtHpno.MaxLength = 20;
            txtRemarks.MaxLength = 100;
            txtTaxChargeName.MaxLength = 30;
            txtTaxChargeHpno.MaxLength = 20;

            // The animal trace group and its limits apply only under AddonAnimalTrace; RefreshData
            // and AssignData touch these columns under the same flag.
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                Gp_Animal.Visibility = Visibility.Visible;
                txtAnimal_Id_Cattle.MaxLength = 20;
                txtAnimal_Pw_Cattle.MaxLength = 20;
                txtAnimal_Id_Pig.MaxLength = 20;
                txtAnimal_Pw_Pig.MaxLength = 20;
                txtAnimal_Id_Chicken.MaxLength = 20;
                txtAnimal_Pw_Chicken.MaxLength = 20;
                txtAnimal_Id_Egg.MaxLength = 20;
                txtAnimal_Pw_Egg.MaxLength = 20;
                txtAnimal_Id_Income_Cattle.MaxLength = 20;
                txtAnimal_Id_Income_Pig.MaxLength = 20;
                txtAnimal_bplcManageNo_Cattle.MaxLength = 7;
                txtAnimal_bplcManageNo_Pig.MaxLength = 7;
            }

            // The checkbox is collapsed when AddonSpecialPriceSetHidden is off. RefreshData and
            // AssignData use special_Price_hidden only when the flag is on, so the column is left
            // untouched while the box is hidden.
            if (GVar.ConfigDB.AddonSpecialPriceSetHidden == false)
            {
                chkSetSpecialPrice.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                gbGolden.Visibility = Visibility.Visible;
            }

            // This must run before RefreshData, which reads Rows[0]. It fails on a non-numeric
            // Code, a null table, or an edit whose code matches no office.
            if (LoadDataTable(Code) == false)// Before RefreshData()
            {
                Close();
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012;
                    // Appends the new row. RefreshData and AssignData then use Rows[0], which is
                    // this row when the query for Code returned nothing.
                    m_dbObject.GetNewRow(m_dtTable);

                    if (AddNewDefaultText != null && AddNewDefaultText != string.Empty)
                    {
                        // A non-empty AddNewDefaultText prefills the company name of the new row.
                        m_dtTable.Rows[0][OfficesTable.FLD_COMP_NAME] = AddNewDefaultText;
                    }

                    //신규등록은 무조건 지점으로
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        // Both the combo index and the row get 2. RefreshData later sets the combo
                        // from the row, so the row value is what ends up shown.
                        cmbOfficesType.SelectedIndex = 2;
                        m_dtTable.Rows[0]["officestype"] = 2;
                        
                    }

                    // Marks the defaults as unchanged, so Window_Closing sees RowState Modified
                    // only once the user's own edits reach the row.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    Title += Properties.Resources.Str04013;
                    // An existing office keeps its code: AssignData sets the code column only in
                    // add mode.
                    chkCodeAuto.Visibility = Visibility.Collapsed;

                    //본사관리자 아닌 경우 컨트롤 비활성화
                    if (GVar.LoginUser.IsAdmin == false)
                    {
                        cmbOfficeCategory.IsEnabled = false;
                        btnCategory.IsEnabled = false;
                    }

                    break;
            }

            //계속입력
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                chkContinueSave.Visibility = Visibility.Visible;

                // chkContinueSave_Click stores the setting as the text of a bool?. A missing entry
                // defaults to "True", and any value other than "True" leaves the box unchecked.
                if (m_cfgForm.GetValue(chkContinueSave.Name + "_IsChecked", "True") == "True")
                    chkContinueSave.IsChecked = true;
                else
                    chkContinueSave.IsChecked = false;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            // This runs after the mode setup, so a new row's defaults, officestype 2 included,
            // reach the controls.
            if (RefreshData() == false)
            {
                Close();
                return;
            }

            //탭 건너뛰고 서브컨트롤로 포커스 이동하지 않도록.. 이메일은 서브컨트롤입니다.
            emlEmail.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);
            emlTaxChargeEmail.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);

            bool isFocusSet = false;

            // Both category field names map to the category combo; any other name is looked up
            // with ControlsUtil.GetControlByFieldName.
            if (string.IsNullOrWhiteSpace(FirstFocusFieldName) == false)
            {
                Control control; //지정된 명칭으로 Focus
                if (FirstFocusFieldName == "office_cate_code" ||
                    FirstFocusFieldName == "office_cate_name")
                {
                    control = cmbOfficeCategory;
                }
                else
                {
                    control = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);
                }

                if (control != null && control.Focusable)
                {
                    control.Focus();
                    isFocusSet = true;
                }
            }

            // With no name given, or no focusable control found, focus falls back to the company
            // name.
            if (isFocusSet == false)
            {
                txtCompName.Focus();
            }

            
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                dcpOfficesType.Visibility = Visibility.Visible;
                // When editing the office whose code is 1, the office type picker is disabled and
                // hidden, so that office's type cannot be changed here.
                if (m_saveMode == SaveMode.EDIT && 
                    int.Parse(m_dtTable.Rows[0]["code"].ToString()) == 1)
                {
                    dcpOfficesType.IsEnabled = false;
                    dcpOfficesType.Visibility = Visibility.Collapsed;
                }
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                grbRenlevik.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Runs once the window is first drawn, after Window_Loaded has filled txtCode. It closes
        /// the window with a message when the user may not use this mode.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            bool isValidUser = true;
            string title = string.Empty;

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                case SaveMode.COPY:
                    // Adding or copying an office requires IsAdmin.
                    if (GVar.LoginUser.IsAdmin == false)
                    {
                        isValidUser = false;
                        title = Properties.Resources.Str04140;
                    }
                    break;
                case SaveMode.EDIT:
                    // An office admin may edit only the office whose code equals their OfficeCode;
                    // any other user must pass IsAdminOrOfficeAdmin.
                    if (GVar.LoginUser.IsOfficeAdmin)
                    {
                        // RefreshData filled txtCode from the row, so this compares the loaded
                        // office code with the user's own office.
                        if (GVar.LoginUser.OfficeCode != int.Parse(txtCode.Text))
                        {
                            isValidUser = false;
                            title = Properties.Resources.Str04141;
                        }
                    }
                    else if (!GVar.LoginUser.IsAdminOrOfficeAdmin) //본사 관리자, 지사 관리자 아닌 경우
                    {
                        isValidUser = false;
                        title = Properties.Resources.Str04139;
                    }
                    break;
            }

            if (isValidUser == false)
            {
                // Closing here also goes through Window_Closing.
                MsgBox.ShowExclamation(title, "");
                Close();
                return;
            }
        }

        /// <summary>
        /// After a successful save DialogResult is true, and the early return below skips both the
        /// unsaved-changes question and WindowClosingCommon.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 먼저 값을 지정하지 않았으면 실행하지 않습니다. - 추가모드.
            if (DialogResult == true) return;

            // The conditions run left to right. AssignData first copies the controls into the row;
            // on an invalid code it shows its message and returns false, and the window then
            // closes without asking. The question is asked only if the row is then Modified.
            // Answering No cancels the close; Yes closes the window and drops the edits.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0 && AssignData() && m_dtTable.Rows[0].RowState == DataRowState.Modified &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No) // 변경된 자료가 있을 경우
            {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm); // Last in Closing
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 with no modifier goes through PerformClick, so it follows exactly the Save button
            // path.
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) // Save.
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        // 자료 로딩. 매개변수 Code는 DbCode() 함수에서 조회된 값을 입력.
        private bool LoadDataTable(string _code)
        {
            int code;
            // A non-numeric code fails the load, and Window_Loaded then closes the window.
            if (int.TryParse(_code, out code) == false) return false;

            // Left joins keep an office whose creator or updater has no matching employee row;
            // its name columns are then null. The code is parsed to int before concatenation, so
            // only digits reach the SQL.
            string sql = "select a.*, b.name AS data_updater_name, c.name AS data_creator_name from offices a";
            sql += " left join employees b on a.data_updater=b.code";
            sql += " left join employees c on a.data_creator=c.code";
            sql += " where a.code=" + code;

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            if (m_dtTable == null) return false;
            // An empty result is accepted only in add mode, where Window_Loaded appends the new
            // row afterwards.
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0) return false;

            return true;
        }

        // 표시, 자료 바인딩
        private bool RefreshData()
        {
            // Both callers make sure a row exists before this runs.
            DataRow row = m_dtTable.Rows[0];

            txtCode.Text = row[OfficesTable.FLD_CODE].ToString();
            cmbOfficeCategory.SelectedValue = row["office_cate_code"];
            txtCompName.Text = row[OfficesTable.FLD_COMP_NAME].ToString();

            // DBNull image columns are passed as null, so the preview is cleared.
            TableBase.BlobToImage(row["seal_img1"] == DBNull.Value ? null : (byte[])row["seal_img1"], imgSeal);
            TableBase.BlobToImage(row["watermark_img1"] == DBNull.Value ? null : (byte[])row["watermark_img1"], imgWatermark);

            txtCeoName.Text = row[OfficesTable.FLD_CEO_NAME].ToString();
            txtCompSn.Text = row[OfficesTable.FLD_COMP_SN].ToString();
            txtSubCompSn.Text = row[OfficesTable.FLD_SUB_COMP_SN].ToString();
            txtBizStatus.Text = row[OfficesTable.FLD_BIZ_STATUS].ToString();
            txtBizItem.Text = row[OfficesTable.FLD_BIZ_ITEM].ToString();
            txtZipcode.Text = row[OfficesTable.FLD_ZIPCODE].ToString();
            txtAddrM.Text = row[OfficesTable.FLD_ADDR_M].ToString();
            txtAddrD.Text = row[OfficesTable.FLD_ADDR_D].ToString();
            // The open date is cast directly, so the column must hold a DateTime, in a new row as
            // well; DBNull would throw here.
            dtpOpendate.DateTime = (DateTime)(row[OfficesTable.FLD_OPENDATE]);
            txtTelno1.Text = row["telno1"].ToString();
            txtTelno2.Text = row["telno2"].ToString();
            txtHpno.Text = row["hpno"].ToString();
            txtFaxno.Text = row["faxno"].ToString();
            emlEmail.address = row[OfficesTable.FLD_EMAIL].ToString();
            txtTaxChargeName.Text = row[OfficesTable.FLD_TAX_CHARGE_NAME].ToString();
            txtTaxChargeHpno.Text = row[OfficesTable.FLD_TAX_CHARGE_HPNO].ToString();
            emlTaxChargeEmail.address = row[OfficesTable.FLD_TAX_CHARGE_EMAIL].ToString();
            txtRemarks.Text = row[OfficesTable.FLD_REMARKS].ToString();
            // The hidden flag is cast to bool the same way.
            chkHidden.IsChecked = (bool)row[OfficesTable.FLD_HIDDEN];
            if (GVar.ConfigDB.AddonSpecialPriceSetHidden)
                chkSetSpecialPrice.IsChecked = (bool)row["special_Price_hidden"];

            // Creation and update stamps exist only for stored offices, so they are filled in
            // every mode but add.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row[OfficesTable.FLD_DATA_CREATED]); //등록일
                txtDataCreatorName.Text = row[OfficesTable.FLD_DATA_CREATOR_NAME].ToString();
                // The user code is shown in parentheses after the name; for example, code 15 gives
                // " (15)".
                txtDataCreator.Text = string.Format(" ({0})", row[OfficesTable.FLD_DATA_CREATOR]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row[OfficesTable.FLD_DATA_UPDATED]); //변경일
                txtDataUpdaterName.Text = row[OfficesTable.FLD_DATA_UPDATER_NAME].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", row[OfficesTable.FLD_DATA_UPDATER]);
            }

            // The colour is stored as one int whose bytes, in BitConverter order, are A, R, G, B.
            // AssignData packs them the same way, so the pair round-trips on any byte order. For
            // example, opaque red packs bytes 255, 255, 0, 0, which a little-endian machine reads
            // as 65535.
            byte[] c = System.BitConverter.GetBytes((int)row[OfficesTable.FLD_COLOR_CODE]);
            pceColer_code.Color = Color.FromArgb(c[0], c[1], c[2], c[3]);

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The stored officestype is used directly as the combo index, matching AssignData,
                // which writes SelectedIndex back.
                cmbOfficesType.SelectedIndex = int.Parse(row["officestype"].ToString());
                // Kept so that a later change of the combo can be compared with the loaded type.
                m_iOfficesType_Before = int.Parse(row["officestype"].ToString());
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                txtAnimal_Id_Cattle.Text = row["animal_trace_id_cattle"].ToString();
                txtAnimal_Id_Pig.Text = row["animal_trace_id_pig"].ToString();
                txtAnimal_Id_Chicken.Text = row["animal_trace_id_chicken"].ToString();
                txtAnimal_Id_Egg.Text = row["animal_trace_id_egg"].ToString();
                txtAnimal_Pw_Cattle.Text = row["animal_trace_pw_cattle"].ToString();
                txtAnimal_Pw_Pig.Text = row["animal_trace_pw_pig"].ToString();
                txtAnimal_Pw_Chicken.Text = row["animal_trace_pw_chicken"].ToString();
                txtAnimal_Pw_Egg.Text = row["animal_trace_pw_egg"].ToString();
                txtAuto_no_Chicken.Text = row["animal_auto_no_chicken"].ToString();
                txtAuto_no_Egg.Text = row["animal_auto_no_egg"].ToString();
                txtFarm_id_no_Chicken.Text = row["animal_farm_id_no_chicken"].ToString();
                txtFarm_id_no_Egg.Text = row["animal_farm_id_no_egg"].ToString();
                //수입이력정보
                txtAnimal_Id_Income_Cattle.Text = row["animal_sysid_cattle"].ToString();
                txtAnimal_Id_Income_Pig.Text = row["animal_sysid_pig"].ToString();

                // "0" selects the process option; any other value, empty included, selects the
                // market option. The click handler is called directly because setting IsChecked in
                // code does not raise Click, and that handler is what sets
                // animal_sale_category_cattle for AssignData.
                if (row["animal_sale_category_cattle"].ToString() == "0")
                {
                    radOptProcess_Cattle.IsChecked = true;
                    radOptMarket_Cattle.IsChecked = false;
                    radOptProcess_Click(this, null);
                }
                else
                {
                    radOptProcess_Cattle.IsChecked = false;
                    radOptMarket_Cattle.IsChecked = true;
                    radOptMarket_Click(this, null);
                }

                // Same mapping for pigs; the handlers set animal_sale_category_pig.
                if (row["animal_sale_category_pig"].ToString() == "0")
                {
                    radOptProcess_Pig.IsChecked = true;
                    radOptMarket_Pig.IsChecked = false;
                    radOptProcess_Pig_Click(this, null);
                }
                else
                {
                    radOptProcess_Pig.IsChecked = false;
                    radOptMarket_Pig.IsChecked = true;
                    radOptMarket_Pig_Click(this, null);
                }

                txtAnimal_bplcManageNo_Cattle.Text = row["animal_bplcmanageno_cattle"].ToString(); 
                txtAnimal_bplcManageNo_Pig.Text = row["animal_bplcmanageno_pig"].ToString(); 
               
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                txtRenlevik_id.Text = row["renlevik_id"].ToString();
                // The Renlevik password sits in a PasswordBox, so it is set and read back through
                // Password rather than Text.
                txtRenlevik_pw.Password = row["renlevik_pw"].ToString();
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                txtSndCustNm.Text = row["sndCustNm"].ToString();
                txtSndTelNo.Text = row["sndTelNo"].ToString();
                txtSndHandNo.Text = row["sndHandNo"].ToString();
                txtSndZipCd.Text = row["sndZipCd"].ToString();
                txtSndCustAddr1.Text = row["sndCustAddr1"].ToString();
                txtSndCustAddr2.Text = row["sndCustAddr2"].ToString();
            }

            return true;
        }

        // 예약자료 할당
        private bool AssignData()
        {
            // Copies the controls into Rows[0]. It returns false only for a non-numeric code in
            // add mode; its callers then stop without saving or asking.
            DataRow row = m_dtTable.Rows[0];
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // An empty code becomes DBNull, and DbInsert reads the stored code back into Code
                // after the insert. Non-numeric text is refused.
                if (txtCode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(row, OfficesTable.FLD_CODE, DBNull.Value);
                }
                else
                {
                    int nCode;
                    if (!int.TryParse(txtCode.Text, out nCode))
                    {
                        // The error message is shown, focus returns to the code box, and nothing
                        // further is assigned.
                        System.Windows.MessageBox.Show(Properties.Resources.Str00270);
                        txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(row, OfficesTable.FLD_CODE, nCode);
                }
            }

            TableBase.ChangedAssign(row, "office_cate_code", cmbOfficeCategory.SelectedValue);

            TableBase.ChangedAssign(row, OfficesTable.FLD_COMP_NAME, txtCompName.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_CEO_NAME, txtCeoName.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_COMP_SN, txtCompSn.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_SUB_COMP_SN, txtSubCompSn.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_BIZ_STATUS, txtBizStatus.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_BIZ_ITEM, txtBizItem.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_ZIPCODE, txtZipcode.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_ADDR_M, txtAddrM.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_ADDR_D, txtAddrD.Text);

            TableBase.ChangedAssign(row, OfficesTable.FLD_OPENDATE, dtpOpendate.DateTime);

            TableBase.ChangedAssign(row, "telno1", txtTelno1.Text);
            TableBase.ChangedAssign(row, "telno2", txtTelno2.Text);
            TableBase.ChangedAssign(row, "hpno", txtHpno.Text);
            TableBase.ChangedAssign(row, "faxno", txtFaxno.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_EMAIL, emlEmail.address);
            TableBase.ChangedAssign(row, OfficesTable.FLD_TAX_CHARGE_NAME, txtTaxChargeName.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_TAX_CHARGE_HPNO, txtTaxChargeHpno.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_TAX_CHARGE_EMAIL, emlTaxChargeEmail.address);
            TableBase.ChangedAssign(row, OfficesTable.FLD_REMARKS, txtRemarks.Text);
            TableBase.ChangedAssign(row, OfficesTable.FLD_HIDDEN, chkHidden.IsChecked);

            // Packs the picker colour as A, R, G, B bytes, the layout that RefreshData unpacks.
            Byte[] rgb = new Byte[4] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B };
            int color = BitConverter.ToInt32(rgb, 0);
            TableBase.ChangedAssign(row, OfficesTable.FLD_COLOR_CODE, color);

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // Stored as the combo index, the same mapping RefreshData reads.
                TableBase.ChangedAssign(row, "officestype", cmbOfficesType.SelectedIndex);
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                // These values come from the fields set by the radio click handlers, not from the
                // radio buttons themselves.
                TableBase.ChangedAssign(row, "animal_sale_category_cattle", animal_sale_category_cattle);
                TableBase.ChangedAssign(row, "animal_sale_category_pig", animal_sale_category_pig);
                TableBase.ChangedAssign(row, "animal_trace_id_cattle", txtAnimal_Id_Cattle.Text);
                TableBase.ChangedAssign(row, "animal_trace_id_pig", txtAnimal_Id_Pig.Text);
                TableBase.ChangedAssign(row, "animal_trace_id_chicken", txtAnimal_Id_Chicken.Text);
                TableBase.ChangedAssign(row, "animal_trace_id_egg", txtAnimal_Id_Egg.Text);
                TableBase.ChangedAssign(row, "animal_trace_pw_cattle", txtAnimal_Pw_Cattle.Text);
                TableBase.ChangedAssign(row, "animal_trace_pw_pig", txtAnimal_Pw_Pig.Text);
                TableBase.ChangedAssign(row, "animal_trace_pw_chicken", txtAnimal_Pw_Chicken.Text);
                TableBase.ChangedAssign(row, "animal_trace_pw_egg", txtAnimal_Pw_Egg.Text);
                TableBase.ChangedAssign(row, "animal_auto_no_chicken", txtAuto_no_Chicken.Text);
                TableBase.ChangedAssign(row, "animal_auto_no_egg", txtAuto_no_Egg.Text);
                TableBase.ChangedAssign(row, "animal_farm_id_no_chicken", txtFarm_id_no_Chicken.Text);
                TableBase.ChangedAssign(row, "animal_farm_id_no_egg", txtFarm_id_no_Egg.Text);
                TableBase.ChangedAssign(row, "animal_sysid_cattle", txtAnimal_Id_Income_Cattle.Text);
                TableBase.ChangedAssign(row, "animal_sysid_pig", txtAnimal_Id_Income_Pig.Text);
                TableBase.ChangedAssign(row, "animal_bplcmanageno_cattle", txtAnimal_bplcManageNo_Cattle.Text);
                TableBase.ChangedAssign(row, "animal_bplcmanageno_pig", txtAnimal_bplcManageNo_Pig.Text);
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                TableBase.ChangedAssign(row, "renlevik_id", txtRenlevik_id.Text);
                TableBase.ChangedAssign(row, "renlevik_pw", txtRenlevik_pw.Password);
            }

            if (GVar.ConfigDB.AddonSpecialPriceSetHidden)
            {
                TableBase.ChangedAssign(row, "special_Price_hidden", chkSetSpecialPrice.IsChecked);
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                TableBase.ChangedAssign(row, "sndCustNm", txtSndCustNm.Text);
                TableBase.ChangedAssign(row, "sndTelNo", txtSndTelNo.Text);
                TableBase.ChangedAssign(row, "sndHandNo", txtSndHandNo.Text);
                TableBase.ChangedAssign(row, "sndZipCd", txtSndZipCd.Text);
                TableBase.ChangedAssign(row, "sndCustAddr1", txtSndCustAddr1.Text);
                TableBase.ChangedAssign(row, "sndCustAddr2", txtSndCustAddr2.Text);
            }

            return true;
        }

        // 저장
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moves focus to the Save button when it is not already there, as when F2 triggers the
            // click from a text field, before any value is read.
            if (btnSave.IsFocused == false) btnSave.Focus();

            // AssignData must run first, because IsValid checks the row, not the controls.
            if (AssignData() == false) return;
            if (IsValid() == false) return;

            bool isSucc = false;
            // Only add and edit reach the database; in any other mode isSucc stays false and the
            // failure message is shown.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    isSucc = DbInsert();
                    break;
                case SaveMode.EDIT:
                    isSucc = DbUpdate();
                    break;
            }

            if (isSucc == false)
            {
                // The window stays open, and the user's values remain in the controls and the row.
                System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            switch(m_saveMode)
            {
                case SaveMode.ADDNEW:
                    break;
                case SaveMode.EDIT:
                    // 편집하는 사업장이 현재 로그인된 사업장인 경우
                    // 회사명 변경 시 로그인 정보 즉시 변경
                    if (Code == GVar.LoginUser.OfficeCodeStr)
                    {
                        GVar.LoginUser.OfficeName = m_dtTable.Rows[0][OfficesTable.FLD_COMP_NAME].ToString();
                        ((MainWindow)System.Windows.Application.Current.MainWindow).RefreshRegistedDesign(); //수정버튼 클릭시 바로 회사명 수정되게..
                    }

                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        // After the update, type 2 calls DeleteOfficeXOffice for this code with 0
                        // and type 1 with 1; any other type calls nothing.
                        if (int.Parse(m_dtTable.Rows[0]["officestype"].ToString()) == 2)
                        {
                            OfficesTable.DeleteOfficeXOffice(int.Parse(m_dtTable.Rows[0]["code"].ToString()), 0);
                        }
                        else
                        {
                            if (int.Parse(m_dtTable.Rows[0]["officestype"].ToString()) == 1)
                            {
                                OfficesTable.DeleteOfficeXOffice(int.Parse(m_dtTable.Rows[0]["code"].ToString()), 1);
                            }
                        }
                    }

                    break;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // CallerHandler receives the saved code; after an insert this is the code DbInsert
            // read back from the row.
            if (CallerHandler != null)
                CallerHandler(Code, m_saveMode); // call to Caller

            // Continue mode prepares another blank row in the same window. Otherwise, setting
            // DialogResult closes the dialog, and Window_Closing skips its check.
            if (chkContinueSave.IsChecked == true) // 계속입력
                ContinueAddNew();
            else
                DialogResult = true;
        }

        // 계속추가
        private void ContinueAddNew()
        {
            // Code goes back to "-1" until the next insert reads the new code back.
            Code = "-1";

            // Clearing first makes the new row Rows[0]; the row just inserted leaves the table.
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                cmbOfficesType.SelectedIndex = 2;
                m_dtTable.Rows[0]["officestype"] = 2;
            }

            // As in Window_Loaded, the defaults are marked unchanged, so closing without edits
            // does not ask.
            m_dtTable.Rows[0].AcceptChanges();

            if (RefreshData() == false)
            {
                Close();
                return;
            }

            // chkCodeAuto and the code box's read-only state are not reset, so an automatic code
            // stays automatic for the next entry.
            txtCompName.Focus();
        }

        // 무엇이 잘못 되었는지 체크합니다.
        private bool IsValid()
        {
            // 일부는 자동체크
            if (m_saveMode == SaveMode.ADDNEW) //신규일 경우에만
            {
                // When the code box is read-only (automatic code), an empty code is allowed, and
                // AssignData then stores DBNull.
                if (txtCode.IsReadOnly == false && ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270, true)) return false;
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                string sSql = string.Empty;
                int officeCode;

                // In edit mode an office that still has employees in auth group 1 cannot be
                // hidden. The check is skipped when the code text is not a number.
                if (int.TryParse(txtCode.Text, out officeCode))
                {
                    sSql = "ocode = " + officeCode + " AND auth_group_code = 1";
                    if (GVar.Db.GetRowCount("employees", sSql, false) > 0)
                    {
                        if (chkHidden.IsChecked == true)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str04146 + "\n\n" + Properties.Resources.Str04145, GMod.GetApplicationProductName());
                            return false;
                        }
                    }
                }
            }

            // 불가 데이터 체크
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                // IsValidInput reports a message and the field it rejected. With an empty message,
                // only the focus moves to that field's control, if one is found.
                if (m_dbObject.LastInvalidErrMessage != string.Empty) // 메시지가 있으면 출력
                    System.Windows.MessageBox.Show(m_dbObject.LastInvalidErrMessage);

                Control invalidControl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (invalidControl != null && invalidControl.Focusable) invalidControl.Focus();
                return false;
            }

            return true;
        }

        // Insert Into DataBase
        private bool DbInsert()
        {
            // A new office gets the current user as both creator and updater; the names fill the
            // joined name columns of the row.
            m_dtTable.Rows[0][OfficesTable.FLD_DATA_CREATOR] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0][OfficesTable.FLD_DATA_CREATOR_NAME] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0][OfficesTable.FLD_DATA_UPDATER] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0][OfficesTable.FLD_DATA_UPDATER_NAME] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false) return false;

            Code = m_dtTable.Rows[0][OfficesTable.FLD_CODE].ToString();
            return true;
        }

        // Update Into DataBase
        private bool DbUpdate()
        {
            // An update replaces only the updater; the creator columns keep their loaded values.
            m_dtTable.Rows[0][OfficesTable.FLD_DATA_UPDATER] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0][OfficesTable.FLD_DATA_UPDATER_NAME] = GVar.LoginUser.UserName;
            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        // 새로운 사업장 번호 생성
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // Checked makes the code box read-only and empty, so AssignData writes DBNull and
            // IsValid skips the empty-code check. Unchecked makes it editable again but leaves it
            // empty.
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.Value;

            if (txtCode.IsReadOnly == true) txtCode.Text = string.Empty;
        }

        private void btnZipCode_Click(object sender, RoutedEventArgs e)
        {
            ZipCodeFinder.ShowDialog(txtZipcode, txtAddrM, txtAddrD);
        }

        // 우편번호 입력 후 Enter 시 우편번호 검색창 표시.
        private void txtZipCode_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter opens the zip code finder only for a non-empty zip code the user has changed.
            // Other keys, and Enter otherwise, go to ControlsUtil.MyMoveFocus, and a true result
            // marks the key handled.
            if (e.Key == System.Windows.Input.Key.Return && txtZipcode.Text != string.Empty && txtZipcode.IsModified)
            {
                e.Handled = true;
                ZipCodeFinder.ShowDialog(txtZipcode, txtAddrM, txtAddrD);
                return;
            }

            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }
        }

        private void btnHelpSubCompSn_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04125 + "\n\n" +
            Properties.Resources.Str04142 + "\n\n" +
            Properties.Resources.Str04147, "");
        }

        private void btnHelpColorCode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("※ 로고 배경은 저장 시 프로그램을 종료한 후 실행할 때 적용됩니다. \n" +
                                   "※ 색상을 흰색으로 지정 시 로고 배경은 기본 색상으로 적용됩니다.", "");
        }

        private void btnCategory_Click(object sender, RoutedEventArgs e)
        {
            OfficeCategoryManageWindow window = new OfficeCategoryManageWindow();
            window.Owner = this;
            bool? dialogResult = window.ShowDialog();

            // After the category manager reports a change, the list is refilled and the current
            // selection is kept.
            if (dialogResult == true) //수정된 것이 있는 경우 combobox refresh
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory,
                                      OfficeCategoryTable.GetFillComboBoxData(),
                                      FillComboBoxUtil.TopItemType.NONE,
                                      cmbOfficeCategory.SelectedValue
                                      );
            }

        }

        private void btnSealHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04144 + "\n\n" +
            Properties.Resources.Str04122 + "\n" +
            Properties.Resources.Str04124 + "\n" +
            Properties.Resources.Str04126
            , Properties.Resources.Str04127);
        }


        //직인 등록
        private void btnSealAdd_Click(object sender, RoutedEventArgs e)
        {
            //이미지 팝업창 표시
            SealSavePopUpWindow popUp = new SealSavePopUpWindow(2);

            // The popup either cancels (DialogResult false), asks to delete the image (m_DelYn),
            // or lets the flow continue to pick a file.
            popUp.ShowDialog();

            string file_type;
            byte[] file_content;

            #region 취소버튼 예외사항..
            if (popUp.DialogResult == false)
            {
                return;
            }
            #endregion

            
            #region 이미지 삭제 예외사항..
            if (popUp.m_DelYn == true)
            {              
                // Writing straight to the row marks it Modified. Closing afterwards therefore asks
                // about unsaved changes, and the image is stored only by Save.
                m_dtTable.Rows[0]["seal_img1"] = DBNull.Value;
                m_dtTable.Rows[0]["seal_img1_type"] = string.Empty;

                #region 이미지 미리보기 초기화
                TableBase.BlobToImage(null, this.imgSeal);
                #endregion

                return;
            }
            #endregion
            
            #region 파일선택..
            const string filter_image = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";
            // A null result leaves the stored seal as it was. The seal passes 16 * 1024 (16384)
            // here, while the watermark passes 64 * 1000.
            file_content = TableBase.OpenImageFileDialog(out file_type, Properties.Resources.Str04123, filter_image, 16 * 1024);

            if (file_content == null)
            {
                return;
            }
            #endregion



            #region 이미지 업로드
            m_dtTable.Rows[0]["seal_img1"] = file_content;
            m_dtTable.Rows[0]["seal_img1_type"] = file_type;

            #region 이미지 미리보기
            TableBase.BlobToImage(file_content, this.imgSeal);
            #endregion
            #endregion
        }

        private void btnSealDel_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(Properties.Resources.Str04129, Properties.Resources.Str04128, false) == MessageBoxResult.No) // 예(Y), 아니오(N)  선택
            {
                return;
            }

            // Same column reset as the popup's delete path.
            m_dtTable.Rows[0]["seal_img1"] = DBNull.Value;
            m_dtTable.Rows[0]["seal_img1_type"] = string.Empty;

            #region 이미지 미리보기 초기화
            TableBase.BlobToImage(null, this.imgSeal);
            #endregion
        }

        private void btnSealView_Click(object sender, RoutedEventArgs e)
        {
            // With no seal loaded, View behaves as Add.
            if (this.imgSeal.Source == null)
            {
                ControlsUtil.PerformClick(btnSealAdd);
                return;
            }


            string path = OfficesTable.GetSealFilePath(GVar.Db, m_dtTable.Rows[0]);

            // A null path makes the click do nothing; otherwise the path is handed to
            // Process.Start.
            if (path == null) return;

            System.Diagnostics.Process.Start(path);
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saved as "True" or "False" (or empty when null) and read back in Window_Loaded.
            m_cfgForm.SetValue(chkContinueSave.Name + "_IsChecked", chkContinueSave.IsChecked.ToString());
        }

        private void cmbOfficesType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means the combo had no previous selection, as when RefreshData first
            // sets it; that case gives no warning.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (m_saveMode == SaveMode.EDIT)
            {
                int iOfficesType_After = cmbOfficesType.SelectedIndex;

                // The warning appears only in edit mode, after a type was loaded, when the new
                // type differs from the loaded one and the loaded one was 1. Switching back to 1
                // gives no warning.
                if (m_iOfficesType_Before != -1 && iOfficesType_After != m_iOfficesType_Before)
                {
                    if (m_iOfficesType_Before == 1)
                    {
                        System.Windows.MessageBox.Show("사업장구분이 [총판]에서 [지점]으로 변경시\n기존 하위로 지정된 [지점]이 있다면\n저장시 초기화 됩니다.", "확인");
                    }

                }
            }
        }


        private void radOptMarket_Click(object sender, RoutedEventArgs e)
        {
            // Each radio click stores its option directly; AssignData writes the field, not the
            // radio state.
            animal_sale_category_cattle = 1;
        }

        private void radOptProcess_Click(object sender, RoutedEventArgs e)
        {
            animal_sale_category_cattle = 0;
        }

        private void radOptProcess_Pig_Click(object sender, RoutedEventArgs e)
        {
            animal_sale_category_pig = 0;
        }

        private void radOptMarket_Pig_Click(object sender, RoutedEventArgs e)
        {
            animal_sale_category_pig = 1;
        }

        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            // m_modmdeq is set only when AddonRenlevik is on; this button is shown only under the same
            // flag.
            if (m_modmdeq.ObtainAccessToken(txtRenlevik_id.Text, txtRenlevik_pw.Password, true) == true)
            {
                System.Windows.MessageBox.Show("API에 정상적으로 접속가능합니다.", "확인");
            }
            
        }

        private void chkSetSpecialPrice_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnWatermarkView_Click(object sender, RoutedEventArgs e)
        {
            // Same as the seal: with no watermark loaded, View behaves as Add.
            if (this.imgWatermark.Source == null)
            {
                ControlsUtil.PerformClick(btnWatermarkAdd);
                return;
            }

            string path = OfficesTable.GetWatermarkFilePath(GVar.Db, m_dtTable.Rows[0]);

            if (path == null) return;

            System.Diagnostics.Process.Start(path);
        }

        private void btnWatermarkAdd_Click(object sender, RoutedEventArgs e)
        {
            //이미지 팝업창 표시
            SealSavePopUpWindow popUp = new SealSavePopUpWindow(6);

            // Same flow as btnSealAdd_Click, with popup argument 6 and the watermark columns.
            popUp.ShowDialog();

            string file_type;
            byte[] file_content;

            #region 취소버튼 예외사항..
            if (popUp.DialogResult == false)
            {
                return;
            }
            #endregion

            #region 이미지 삭제 예외사항..
            if (popUp.m_DelYn == true)
            {
                m_dtTable.Rows[0]["watermark_img1"] = DBNull.Value;
                m_dtTable.Rows[0]["watermark_img1_type"] = string.Empty;

                #region 이미지 미리보기 초기화
                TableBase.BlobToImage(null, this.imgWatermark);
                #endregion

                return;
            }
            #endregion

            #region 파일선택..
            const string filter_image = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";
            // 64 * 1000 gives 64000 here, against 16384 for the seal.
            file_content = TableBase.OpenImageFileDialog(out file_type, "워터마크 이미지 선택", filter_image, 64 * 1000);

            if (file_content == null)
            {
                return;
            }
            #endregion



            #region 이미지 업로드
            // As with the seal, the direct write marks the row Modified until Save stores it.
            m_dtTable.Rows[0]["watermark_img1"] = file_content;
            m_dtTable.Rows[0]["watermark_img1_type"] = file_type;

            #region 이미지 미리보기
            TableBase.BlobToImage(file_content, this.imgWatermark);
            #endregion
            #endregion
        }
    }
}
