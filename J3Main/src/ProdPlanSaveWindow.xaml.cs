/*
 * Creates or edits one production plan row (prodplan_mmdd) in a dialog: start and end date, hour
 * and minute, equipment, night flag, quantity and a display colour. Loading reads the plan, or for
 * a new plan the product row, fills the controls, and accepts the row's changes so that only later
 * user edits leave it Modified. AssignData copies the controls back into the row before the
 * unsaved-changes prompt, validation and saving. Saving checks the times and any overlap with
 * other plans of the same product and equipment, then inserts the row, updates it, or deletes and
 * reinserts it when the equipment or end date was changed. The print path confirms the plan's work
 * orders, may split the first order and create result rows, then previews order sheets or prints
 * barcode labels as the user settings choose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Printing;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using System.Data;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using System.Drawing.Printing;
using DevExpress.Xpf.Printing;

namespace J3Main
{
    /// <summary>
    /// ProdPlanSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProdPlanSaveWindow : Window
    {
        #region [Fields]

        /// <summary>
        /// Table object for the plan row: it supplies the blank row, validates it, and performs the
        /// insert, update and delete that the save methods call.
        /// </summary>
        private ProdPlanTable m_dbObject;
        /// <summary>
        /// Working table whose first row is the plan on screen. LoadDataTable fills it with the
        /// joined query; in ADDNEW GetNewRow adds the blank row. Every later step reads and writes
        /// Rows[0] only.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Product row read by LoadProdTable for a new plan. A blank plan row has no joined product
        /// columns, so code, names, cost figures and division quantity are taken from here instead.
        /// </summary>
        private DataTable m_dtProd;
        /// <summary>
        /// Plans that share the edited plan's complex_midx, ordered by start hour. It is null when
        /// the midx text does not parse and is cleared when continuing with a new entry;
        /// ComplexRefresh reads it in EDIT mode.
        /// </summary>
        private DataTable m_dtComplex;
        /// <summary>
        /// Per-user settings for this window type, passed to the common load and close helpers and
        /// used to remember the continue-entry checkbox.
        /// </summary>
        private IConfigManager m_cfgForm;
        private SaveMode m_saveMode;

        /// <summary>
        /// Set by a change of equipment or end date after their first value. In IsValid it forces
        /// the overlap check for an edit, and in DbUpdate it turns the update into a delete
        /// followed by an insert.
        /// </summary>
        public bool IsSelectionChanged = false;

        /// <summary>
        /// Product code for a new plan. LoadProdTable queries product_m with it, and the equipment
        /// list is requested with it; -1 when the caller gives none.
        /// </summary>
        private int m_iPcode = -1;
        /// <summary>
        /// Equipment to preselect for a new plan; -1 leaves the combo's own selection.
        /// </summary>
        private int m_iEcode = -1;
        /// <summary>
        /// Start hour text from the caller; when it is not empty a new plan gets it as both start
        /// and end hour.
        /// </summary>
        private string m_sPlanTime = string.Empty;
        /// <summary>
        /// Null until a new-plan load sets it to "00"; the null case is the one that fills the
        /// default minutes.
        /// </summary>
        private string m_sPlanMinute = null;
        /// <summary>
        /// Date preset for a new plan; DateTime.MinValue means no date was given and the pickers
        /// are left alone.
        /// </summary>
        public DateTime m_bPlandateParam = DateTime.MinValue;
        /// <summary>
        /// Set when the input permission check fails, so Window_Closing closes without asking about
        /// unsaved changes.
        /// </summary>
        private bool bAuthCheckYn = false;
        /// <summary>
        /// Set true in PrintOrderMain after the first order was split and result rows were created
        /// for the plan's orders.
        /// </summary>
        private bool bDivisoinYn = false;
        #endregion

        #region [Properties]
        /// <summary>
        /// Key of the plan row as text. "-1" for a new plan; DbInsert replaces it with the inserted
        /// midx, and it is passed to CallerHandler after each save.
        /// </summary>
        public string Midx { get; set; }
        /// <summary>
        /// Work order number looked up by ChkProdResult and ChkPrintOrder when an edit moves the
        /// plan to other equipment or another end date.
        /// </summary>
        public string Order_No { get; set; }

        /// <summary>
        /// When set, a new-plan window shows the continue-entry checkbox so several plans can be
        /// saved without closing the dialog.
        /// </summary>
        public bool IsShowContinue
        {
            private get;
            set;
        }

        public string FirstFocusFieldName
        {
            private get;
            set;
        }

        /// <summary>
        /// Invoked after each successful save with Midx and the save mode.
        /// </summary>
        public SaveWindowDelegate CallerHandler
        {
            private get;
            set;
        }

        #endregion

        #region [생성자]

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_saveMode">저장모드</param>
        public ProdPlanSaveWindow(SaveMode _saveMode, int _iPcode = -1, int _iEcode = -1, string _sPlanTime = "")
        {
            InitializeComponent();

            // The constructor only stores arguments and creates helpers; all database reads and
            // control filling wait for Window_Loaded.
            m_saveMode = _saveMode;
            m_dbObject = new ProdPlanTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // "-1" parses as a long but matches no plan, so LoadDataTable returns an empty table
            // that still has the column layout needed for the blank row.
            Midx = "-1";

            m_iPcode = _iPcode;
            m_iEcode = _iEcode;
            m_sPlanTime = _sPlanTime;
        }
        #endregion

        #region [메서드]

        /// <summary>
        /// 화면 로드 시 발생하는 이벤트 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared load helper can refuse the window; it is closed before any query runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // Both hour combos get the same 24 entries from GetPlanHour, with two-digit codes "00"
            // to "23" as values.
            FillComboBoxUtil.Fill(cmbPlan_HourS, GetPlanHour(), FillComboBoxUtil.TopItemType.NONE, null);
            FillComboBoxUtil.Fill(cmbPlan_HourE, GetPlanHour(), FillComboBoxUtil.TopItemType.NONE, null);

            // A new plan asks for the equipment list with true and its product code; an edit asks
            // with false and -1.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                FillComboBoxUtil.Fill(cmbEquipCode, EquipTable.GetFillComboBoxData_New(true, m_iPcode), FillComboBoxUtil.TopItemType.NONE, null);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbEquipCode, EquipTable.GetFillComboBoxData_New(false, -1), FillComboBoxUtil.TopItemType.NONE, null);
            }
            // Quantity and hourly output show whole numbers, and each minute box accepts at most
            // two characters.
            txtPlan_Qty.DecimalPlaces = 0;
            txtHourly_make.DecimalPlaces = 0;
            txtPlan_Minute_S.MaxLength = 2;
            txtPlan_Minute_E.MaxLength = 2;

            // In EDIT a missing plan fails the load and closes the window; in ADDNEW the empty
            // result is kept for its columns.
            if (!LoadDataTable(this.Midx))
            {
                this.Close();
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;

                    // Adds the blank row that serves as Rows[0] for the rest of the session.
                    m_dbObject.GetNewRow(m_dtTable);

                    // The product row must load before the defaults below, which copy code and
                    // division quantity from m_dtProd.Rows[0].
                    if (!LoadProdTable())
                    {
                        this.Close();
                        return;
                    }

                    // MinValue formats as "0001-01-01", so only a date supplied by the caller is
                    // copied into both date pickers.
                    if (m_bPlandateParam.ToString("yyyy-MM-dd") != "0001-01-01")
                    {
                        dtpPlandate.EditValue = m_bPlandateParam;
                        dtpPlandate_End.EditValue = m_bPlandateParam;
                    }
                    if (m_iEcode != -1)
                    {
                        cmbEquipCode.SelectedValue = m_iEcode;
                    }
                    // Fills 00 as the start minute and 59 as the end minute, taken from the minute
                    // field of fixed time strings, so a new plan covers a whole hour by default.
                    if (m_sPlanMinute == null)
                    {
                        this.m_sPlanMinute = "00";
                        txtPlan_Minute_S.Text = DateTime.Parse("2022-10-12 오전 9:00:17").ToString("mm");
                        txtPlan_Minute_E.Text = DateTime.Parse("2022-10-12 오전 9:59:17").ToString("mm");
                    }

                    // With a preset hour both combos get it, for example "09" and "09", which with
                    // the default minutes spans 09:00 to 09:59. Either branch writes the same four
                    // time fields into the row.
                    if (m_sPlanTime != string.Empty)
                    {

                        this.cmbPlan_HourS.SelectedValue = this.m_sPlanTime;
                        this.cmbPlan_HourE.SelectedValue = this.m_sPlanTime;
                        m_dtTable.Rows[0]["plan_hour"] = this.cmbPlan_HourS.SelectedValue;
                        m_dtTable.Rows[0]["plan_hour_end"] = this.cmbPlan_HourE.SelectedValue;
                        m_dtTable.Rows[0]["plan_minute"] = this.txtPlan_Minute_S.EditValue;
                        m_dtTable.Rows[0]["plan_minute_end"] = this.txtPlan_Minute_E.EditValue;
                    }
                    else
                    {
                        m_dtTable.Rows[0]["plan_hour"] = this.cmbPlan_HourS.SelectedValue;
                        m_dtTable.Rows[0]["plan_minute"] = this.txtPlan_Minute_S.EditValue;
                        m_dtTable.Rows[0]["plan_minute_end"] = this.txtPlan_Minute_E.EditValue;
                        m_dtTable.Rows[0]["plan_hour_end"] = this.cmbPlan_HourE.SelectedValue;
                    }

                    // The rest of the row defaults come from the logged-in user, the date pickers,
                    // the product row and the equipment combo.
                    m_dtTable.Rows[0]["user_id"] = GVar.LoginUser.UserCode;
                    m_dtTable.Rows[0]["plandate"] = this.dtpPlandate.EditValue;
                    m_dtTable.Rows[0]["plandate_end"] = this.dtpPlandate_End.EditValue;
                    m_dtTable.Rows[0]["code1"] = m_dtProd.Rows[0]["code"];
                    m_dtTable.Rows[0]["equip_code"] = this.cmbEquipCode.SelectedValue;
                    m_dtTable.Rows[0]["cst_division_qty"] = m_dtProd.Rows[0]["cst_division_qty"];
                    // Accepting the defaults leaves the row Unchanged, so Window_Closing asks
                    // about unsaved data only after the user edits something.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    break;
            }

            // SetForm enables the editors. The complex rows are loaded before RefreshData because
            // its EDIT branch calls ComplexRefresh, which reads them.
            SetForm();
            LoadDataTable_Complex(Midx);
            if (!RefreshData())
            {
                this.Close();
                return;
            }

            // The continue-entry checkbox appears only for a new plan whose caller set
            // IsShowContinue; otherwise it is collapsed and plansave closes the dialog after
            // saving.
            if (m_saveMode == SaveMode.ADDNEW && this.IsShowContinue == true)
            {
                // 계속입력 체크박스 표시
                this.chkContinueSave.Visibility = System.Windows.Visibility.Visible;
                // The setting is stored as bool text; any stored value other than "False" checks
                // the box.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    this.chkContinueSave.IsChecked = false;
                }
                else
                {
                    this.chkContinueSave.IsChecked = true;
                }
            }
            else
            {
                this.chkContinueSave.Visibility = System.Windows.Visibility.Collapsed;
            }


            // Focus goes to the quantity box, which drives the end-time calculation in
            // txtPlan_Qty_PreviewKeyUp.
            txtPlan_Qty.Focus();
        }

        /// <summary>
        /// 화면 Close 시 발생하는 이벤트 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Skipped when the permission check closed the window, so a user without input rights
            // gets no prompt.
            if (this.bAuthCheckYn == false)
            {
                // OK로 닫혔다면 저장된 것이므로 메시지를 표시하지 않고 닫음
                if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
                {
                    // Copies the controls into the row so that a change still held only in the
                    // controls shows up in the row state checked next.
                    if (AssignData())
                    {
                        if (m_dtTable.Rows[0].RowState == System.Data.DataRowState.Modified)
                        {
                            if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE,
                                        Properties.Resources.Str04011, false) == MessageBoxResult.No)
                            {
                                // Cancelling keeps the window open and skips the common closing
                                // helper for this attempt.
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier acts as the save button; combinations with Ctrl, Shift or Alt
            // pass through.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Input permission is checked once the window is drawn; on failure the flag set here
            // lets Window_Closing close without a prompt.
            if (!GVar.Auth.CheckAuth("ProdPlanUC", AuthorityType.INPUT, false, true, true))
            {
                bAuthCheckYn = true;

                this.Close();
                return;
            }
        }


        /// <summary>
        /// 저장에 필요한 Data를 담을 Table 생성
        /// </summary>
        /// <returns></returns>
        private bool LoadDataTable(string _midx)
        {
            long lMidx;
            // A non-numeric midx fails the load; only the parsed long is placed into the query
            // text.
            if (!long.TryParse(_midx, out lMidx))
            {
                return false;
            }

            // The query returns two empty text columns, plan_hour_end and plan_minute_end, so the
            // row has places for the end hour and minute that AssignData, ComplexRefresh and
            // IsValid use. Product figures and creator and updater names come from the joins.
            string sSql = "SELECT a.*, '' as plan_hour_end, '' as plan_minute_end, ";
            sSql += " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm,";
            sSql += " p.cst_division_qty,";
            sSql += " b.name AS data_updater_name, c.name AS data_creator_name,";
            sSql += " p.cst_angle_qty, p.cst_angle_per_qty, p.cst_cycle_time, p.cst_cycle_rate";
            sSql += " FROM prodplan_mmdd AS a";
            sSql += " INNER JOIN product_m AS p ON a.code1 = p.code";
            sSql += " LEFT JOIN employees AS b ON a.data_updater = b.code";
            sSql += " LEFT JOIN employees AS c ON a.data_creator = c.code";
            sSql = sSql + " where a.midx = " + lMidx.ToString();

            m_dtTable = GVar.Db.GetDataTable(sSql);

            // A null result means the query failed; an empty result is an error only in EDIT mode.
            if (m_dtTable == null)
            {
                return false;
            }
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Reads the product for a new plan with the same column aliases RefreshData expects. Only
        /// a null result counts as failure; an unmatched code returns true with no rows.
        /// </summary>
        private bool LoadProdTable()
        {
            string sSql = string.Empty;

            sSql = "SELECT a.code, a.code1 as pcode1, a.code2 as pcode2, a.name AS pname, a.norm AS pnorm,";
            sSql += " a.cst_angle_qty, a.cst_angle_per_qty, a.cst_cycle_time, a.cst_cycle_rate,";
            sSql += " a.cst_division_qty";
            sSql += " FROM product_m AS a";
            sSql = sSql + " WHERE a.code = " + this.m_iPcode.ToString();

            m_dtProd = GVar.Db.GetDataTable(sSql);

            if (m_dtProd == null)
            {
                return false;
            }

            return true;
        }

        private void LoadDataTable_Complex(string _midx)
        {
            // An unparsable midx leaves no complex rows, and ComplexRefresh then does nothing.
            long lMidx;
            if (!long.TryParse(_midx, out lMidx))
            {
                m_dtComplex = null;
                return;
            }

            // The inner query picks the edited plan's complex_midx; the outer query returns every
            // plan with that value, ordered by plan_hour so the first row holds the earliest
            // start.
            string sSql = "SELECT a.* FROM prodplan_mmdd AS a ";
            sSql += " WHERE ";
            sSql += " a.complex_midx = ";
            sSql += " ( ";
            sSql = sSql + " SELECT a.complex_midx FROM prodplan_mmdd AS a WHERE a.midx = " + lMidx.ToString();
            sSql += " ) ";
            sSql += " ORDER BY a.plan_hour";

            m_dtComplex = GVar.Db.GetDataTable(sSql);
        }

        /// <summary>
        /// 텍스트 박스, 콤보박스에 값 표시
        /// </summary>
        /// <returns></returns>
        private bool RefreshData()
        {
            // Fills the controls from the row and computes the hourly output. For a new plan the
            // product fields come from m_dtProd because the blank row has no joined product
            // columns; for an edit they come from the plan row itself.
            DataRow nRow = m_dtTable.Rows[0];

            Double dCst_angle_qty = 0;
            Double dCst_angle_per_qty = 0;
            Double dCst_cycle_time = 0;
            Double dCst_cycle_rate = 0;
            Double dHourly_make = 0;

            if (m_saveMode == SaveMode.ADDNEW)
            {
                txtPcode.Text = m_dtProd.Rows[0]["pcode1"].ToString();
                txtPname.Text = m_dtProd.Rows[0]["pname"].ToString();
                txtPnorm.Text = m_dtProd.Rows[0]["pnorm"].ToString();
                txtCst_division_qty.Text = m_dtProd.Rows[0]["cst_division_qty"].ToString();

                // Double.Parse of the text form; these four figures feed the hourly output formula
                // at the end.
                dCst_angle_qty = Double.Parse(m_dtProd.Rows[0]["cst_angle_qty"].ToString());
                dCst_angle_per_qty = Double.Parse(m_dtProd.Rows[0]["cst_angle_per_qty"].ToString());
                dCst_cycle_time = Double.Parse(m_dtProd.Rows[0]["cst_cycle_time"].ToString());
                dCst_cycle_rate = Double.Parse(m_dtProd.Rows[0]["cst_cycle_rate"].ToString());
            }
            else
            {
                txtPcode.Text = nRow["pcode1"].ToString();
                txtPname.Text = nRow["pname"].ToString();
                txtPnorm.Text = nRow["pnorm"].ToString();
                txtCst_division_qty.Text = nRow["cst_division_qty"].ToString();

                dCst_angle_qty = Double.Parse(nRow["cst_angle_qty"].ToString());
                dCst_angle_per_qty = Double.Parse(nRow["cst_angle_per_qty"].ToString());
                dCst_cycle_time = Double.Parse(nRow["cst_cycle_time"].ToString());
                dCst_cycle_rate = Double.Parse(nRow["cst_cycle_rate"].ToString());

                // Only an edit replaces the start and end time from the plan's complex group.
                ComplexRefresh();
            }

            // Equipment, night flag, dates, quantity and remark come from the row in both modes;
            // for a new plan Window_Loaded or ContinueAddNew set them beforehand.
            cmbEquipCode.SelectedValue = int.Parse(nRow["equip_code"].ToString());
            cmbNightYn.SelectedIndex = int.Parse(nRow["nightyn"].ToString());
            dtpPlandate.EditValue = GMod.ConvertToDateTime(nRow["plandate"]);
            dtpPlandate_End.EditValue = GMod.ConvertToDateTime(nRow["plandate_end"]);

            txtPlan_Qty.Text = nRow["day_qty"].ToString();
            txtRemark.Text = nRow["remark"].ToString();

            // The colour int is split into its four bytes in BitConverter's machine byte order and
            // read as A, R, G, B; AssignData packs the bytes back in the same order, so a value
            // read and saved again is unchanged. On a little-endian machine 0x11223344 gives
            // A=0x44, R=0x33, G=0x22, B=0x11.
            Byte[] sHex = BitConverter.GetBytes((int)nRow["color_code"]);
            System.Windows.Media.Color rColor = new System.Windows.Media.Color();
            rColor.A = sHex[0];
            rColor.R = sHex[1];
            rColor.G = sHex[2];
            rColor.B = sHex[3];
            this.color_code.Color = rColor;

            // Creator and updater details exist only for a stored plan.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", nRow["data_created"]);
                txtDataCreatorName.Text = nRow["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", nRow["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", nRow["data_updated"]);
                txtDataUpdaterName.Text = nRow["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", nRow["data_updater"]);
            }

            // Hourly output = angle qty × angle per qty / 4 / cycle time × cycle rate / 100 ×
            // 3600, with a cycle time of 0 replaced by 55 to avoid dividing by zero. Example: 10 ×
            // 2 / 4 = 5; 5 / 60 = 0.0833; × 90 / 100 = 0.075; × 3600 = 270 per hour.
            Double dCap = dCst_angle_qty * dCst_angle_per_qty / 4;
            if (dCst_cycle_time == 0)
            {
                dCst_cycle_time = 55;
            }
            dHourly_make = (((dCap / dCst_cycle_time) * dCst_cycle_rate) / 100) * 60 * 60;

            txtHourly_make.Text = dHourly_make.ToString();

            return true;
        }

        /// <summary>
        /// 콤플렉스 갱신
        /// </summary>
        private void ComplexRefresh()
        {
            // Nothing to apply when the complex rows were not loaded or the group is empty.
            if (m_dtComplex == null)
            {
                return;
            }
            if (m_dtComplex.Rows.Count == 0)
            {
                return;
            }

            // nRow is left on the last row after the loop, so the first row gives the start time
            // and the last row gives the end time. For rows at 08 and 13, the plan shows 08:mm to
            // the end of the 13 row.
            DataRow nRow = null;

            for (int iLoop = 0; iLoop < m_dtComplex.Rows.Count; iLoop++)
            {
                nRow = m_dtComplex.Rows[iLoop];

                if (iLoop == 0)
                {
                    this.cmbPlan_HourS.SelectedValue = nRow["plan_hour"].ToString();
                    this.txtPlan_Minute_S.Text = nRow["plan_minute"].ToString();
                    m_dtTable.Rows[0]["plan_hour"] = nRow["plan_hour"];
                    m_dtTable.Rows[0]["plan_minute"] = nRow["plan_minute"];
                }
            }

            if (nRow != null)
            {
                cmbPlan_HourE.SelectedValue = nRow["plan_hour_end"].ToString();
                txtPlan_Minute_E.Text = nRow["plan_minute_end"].ToString();
                m_dtTable.Rows[0]["plan_hour_end"] = nRow["plan_hour_end"];
                m_dtTable.Rows[0]["plan_minute_end"] = nRow["plan_minute_end"];
                // Accepting keeps the times taken from the group from counting as user edits.
                m_dtTable.Rows[0].AcceptChanges();
            }

            // When the plan already has orders with order_state above 0, quantity editing is
            // disabled and the order notice and setProdReady checkbox are shown.
            if (this.FindOrdYn(int.Parse(nRow["complex_midx"].ToString())))
            {
                txtPlan_Qty.IsEnabled = false;
                dck_ordmsg.Visibility = System.Windows.Visibility.Visible;
                setProdReady.Visibility = System.Windows.Visibility.Visible;
            }

            // setProdReady starts unchecked on every refresh; when the user checks it, IsValid
            // accepts the row even if the table's own validation failed.
            setProdReady.IsChecked = false;
        }

        /// <summary>
        /// 텍스트박스, 콤보박스의 값을 Table에 저장
        /// </summary>
        /// <returns></returns>
        private bool AssignData()
        {
            // Copies every editable control into Rows[0] through ChangedAssign; it has no failing
            // path and returns true.
            DataRow nRow = m_dtTable.Rows[0];

            TableBase.ChangedAssign(nRow, "equip_code", cmbEquipCode.SelectedValue);
            TableBase.ChangedAssign(nRow, "nightyn", cmbNightYn.SelectedIndex);
            TableBase.ChangedAssign(nRow, "plan_hour", this.cmbPlan_HourS.SelectedValue);
            TableBase.ChangedAssign(nRow, "plan_minute", this.txtPlan_Minute_S.EditValue);
            TableBase.ChangedAssign(nRow, "plan_hour_end", this.cmbPlan_HourE.SelectedValue);
            TableBase.ChangedAssign(nRow, "plan_minute_end", this.txtPlan_Minute_E.EditValue);
            TableBase.ChangedAssign(nRow, "user_id", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(nRow, "plandate", dtpPlandate.EditValue);
            TableBase.ChangedAssign(nRow, "plandate_end", dtpPlandate_End.EditValue);
            TableBase.ChangedAssign(nRow, "day_qty", txtPlan_Qty.Value);
            TableBase.ChangedAssign(nRow, "cst_division_qty", txtCst_division_qty.Value);

            // Packs A, R, G, B as bytes 0 to 3 into the int stored in color_code, the reverse of
            // the split in RefreshData.
            int iColorCode = BitConverter.ToInt32(new byte[]{color_code.Color.A, color_code.Color.R, color_code.Color.G, color_code.Color.B}, 0);
            TableBase.ChangedAssign(nRow, "color_code", iColorCode);
            TableBase.ChangedAssign(nRow, "color_name", this.color_code.Text.ToString());
            TableBase.ChangedAssign(nRow, "remark", txtRemark.Text);

            return true;
        }

        #region 저장 버튼 클릭 시 발생 이벤트 처리
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A plain save; the print button calls plansave with true.
            plansave(false);
        }

        /// <summary>
        /// Moving focus to the button first lets an editor still holding focus commit its value
        /// before AssignData reads the controls. The order is copy, validate, insert or update,
        /// then print, notify the caller, and either continue entry or close.
        /// </summary>
        private void plansave(bool _bPlusPrintOrderYn)
        {
            if (!btnSave.IsFocused)    // 양식 내에서의 값 변경 Flag 갱신
            {
                btnSave.Focus();
            }

            if (!AssignData())
            {
                return;
            }

            if (!IsValid())
            {
                return;
            }

            // The mode decides between DbInsert and DbUpdate; on failure the window stays open
            // with the user's values.
            bool bSaveSucc = false;
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    bSaveSucc = DbInsert();
                    break;
                case SaveMode.EDIT:
                    bSaveSucc = DbUpdate();
                    break;
            }

            if (!bSaveSucc)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            else
            {
                // The success message floats over the owner window for 1000 ms without blocking.
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (_bPlusPrintOrderYn == true)
                    {
                        // After a new plan is inserted, printing uses complex_midx, which
                        // InsertRow has filled on the row (the plan's own midx).
                        PrintOrderMain(int.Parse(m_dtTable.Rows[0]["complex_midx"].ToString()));
                    }
                }

                // The caller is told the key of the saved plan, which after an insert is the new
                // midx.
                if (this.CallerHandler != null)
                {
                    this.CallerHandler(this.Midx, m_saveMode);
                }

                // 계속 입력일 때
                if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
                {
                    ContinueAddNew();
                }
                else
                {
                    // A true DialogResult closes the window, and Window_Closing then skips the
                    // unsaved-changes prompt.
                    DialogResult = true;
                }
            }
        }

        /// <summary>
        /// 저장버튼 이벤트 처리 중 "계속입력 체크 시 수행할 부분" 을 담당하는 메서드입니다.
        /// </summary>
        private void ContinueAddNew()
        {
            // Prepares another new plan for the same product without closing. Midx goes back to
            // "-1" and the complex rows are dropped, so RefreshData does not reload the previous
            // group.
            Midx = "-1";
            SetForm();
            m_dtComplex = null;

            // The saved row is discarded and a fresh blank row becomes Rows[0].
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);

            // The new row keeps the product and takes the dates, hours, equipment and night flag
            // still shown in the controls, so the next entry starts from the previous values.
            m_dtTable.Rows[0]["code1"] = m_dtProd.Rows[0]["code"];
            m_dtTable.Rows[0]["plan_hour"] = this.cmbPlan_HourS.SelectedValue;
            m_dtTable.Rows[0]["plan_hour_end"] = this.cmbPlan_HourE.SelectedValue;

            m_dtTable.Rows[0]["user_id"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["plandate"] = this.dtpPlandate.EditValue;
            m_dtTable.Rows[0]["plandate_end"] = this.dtpPlandate_End.EditValue;
            m_dtTable.Rows[0]["equip_code"] = this.cmbEquipCode.SelectedValue;
            m_dtTable.Rows[0]["nightyn"] = this.cmbNightYn.SelectedIndex;
            m_dtTable.Rows[0]["cst_division_qty"] = m_dtProd.Rows[0]["cst_division_qty"];

            // Accepting makes the copied values the baseline for the unsaved-changes prompt.
            m_dtTable.Rows[0].AcceptChanges();

            // Redisplays product fields and hourly output for the fresh row; a failure closes the
            // window.
            if (!RefreshData())
            {
                this.Close();
                return;
            }

            txtPlan_Qty.Focus();
        }



        /// <summary>
        /// Data Validation 체크
        /// </summary>
        private bool IsValid()
        {
            // The table object validates first; a checked setProdReady box replaces its result
            // with true, but the checks further down still run.
            bool bValidYn = m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]);

            if (setProdReady.IsChecked == true)
            {
                bValidYn = true;
            }

            if (!bValidYn)
            {
                // The table object names the failing field, and the matching control gets focus
                // when it can take it.
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control ctr = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);

                if (ctr != null)
                {
                    if (ctr.Focusable)
                    {
                        ctr.Focus();
                    }
                }

                return false;
            }

            // A quantity of 0 or less stops the save.
            if (int.Parse(m_dtTable.Rows[0]["day_qty"].ToString()) <= 0)
            {
                MessageBox.Show("생산계획수량은 0 이상이어야 합니다.", "확인");
                return false;
            }

            // Start and end are built as date digits followed by the two-digit hour, so one number
            // comparison orders them; a start of D10 against an end of D09 on the same day D is
            // rejected. Minutes are compared only when date and hour are equal.
            int iPlanHourS = int.Parse(m_dtTable.Rows[0]["plan_hour"].ToString());
            int iPlanHourE = int.Parse(m_dtTable.Rows[0]["plan_hour_end"].ToString());
            string plandate_S = m_dtTable.Rows[0]["plandate"].ToString().Substring(0, 10).Replace("-", "");
            string plandate_E = m_dtTable.Rows[0]["plandate_end"].ToString().Substring(0, 10).Replace("-", "");
            string plan_minute_S = m_dtTable.Rows[0]["plan_minute"].ToString();
            string plan_minute_E = m_dtTable.Rows[0]["plan_minute_end"].ToString();
            // These texts give full date-time values such as "D 09:30:00", used by the overlap
            // query below.
            string sPlandate = m_dtTable.Rows[0]["plandate"].ToString().Substring(0, 10);
            string sPlandate_End = m_dtTable.Rows[0]["plandate_end"].ToString().Substring(0, 10);
            plandate_S += m_dtTable.Rows[0]["plan_hour"].ToString();
            plandate_E += m_dtTable.Rows[0]["plan_hour_end"].ToString();
            sPlandate += " " + m_dtTable.Rows[0]["plan_hour"].ToString() + ":" + m_dtTable.Rows[0]["plan_minute"].ToString() + ":00";
            sPlandate_End += " " + m_dtTable.Rows[0]["plan_hour_end"].ToString() + ":" + m_dtTable.Rows[0]["plan_minute_end"].ToString() + ":00";


            if(int.Parse(plandate_S) > int.Parse(plandate_E))
            {
                MessageBox.Show("종료일시가 시작일시보다 앞에 있습니다.\n확인하여 주십시오.", "확인");
                return false;
            }
            else if(int.Parse(plandate_S) == int.Parse(plandate_E))
            {
                // Same date and hour: start minute 45 with end minute 30 is rejected, 30 to 45
                // passes.
                if (int.Parse(plan_minute_S) > int.Parse(plan_minute_E))
                {
                    MessageBox.Show("계획종료 분이 계획시작 분보다 앞에 있습니다.\n확인하여 주십시오.", "확인");
                    return false;
                }
            }

            

            // The overlap check runs for every new plan and for an edit whose equipment or end
            // date changed.
            if (m_saveMode == SaveMode.ADDNEW || this.IsSelectionChanged)
            {
                string sSql = string.Empty;
                DataTable dtChkBeDup = null;

                // The two columns only format the conflicting plan's start and end for the
                // message.
                sSql = "SELECT";
                sSql += " CONCAT(a.plandate, ' ', CAST(a.plan_hour AS signed INTEGER), '시', Cast(a.plan_minute AS signed INTEGER), '분') AS plan_hour_s,";
                sSql += " CONCAT(a.plandate_end, ' ', CAST(a.plan_hour_end AS signed INTEGER), '시', Cast(a.plan_minute_end AS signed INTEGER), '분') AS plan_hour_e";
                sSql += " FROM prodplan_mmdd AS a";
                sSql += " WHERE";
                sSql = sSql + " a.code1 = " + m_dtTable.Rows[0]["code1"].ToString();
                // Only existing plans of the same product and equipment starting on or before the
                // new end date are compared.
                sSql = sSql + " AND a.plandate <= '" + this.dtpPlandate_End.DateTime.ToString("yyyy-MM-dd") + "'";
                sSql = sSql + " AND a.equip_code = " + m_dtTable.Rows[0]["equip_code"].ToString();
                // A conflict is an existing plan that starts no later than the new end and ends no
                // earlier than the new start.
                sSql = sSql + " AND (STR_TO_DATE(concat(a.plandate, ' ', a.plan_hour, ':',a.plan_minute, ':00'), '%Y-%m-%d %H:%i') <= '" + SqlEscape(sPlandate_End) + "'";
                sSql += " AND";
                sSql = sSql + " STR_TO_DATE(concat(a.plandate_end, ' ', a.plan_hour_end, ':',a.plan_minute_end, ':00'), '%Y-%m-%d %H:%i') >= '" + SqlEscape(sPlandate) + "'";
                sSql += " )";

                // A blank row has an empty midx; a stored plan is excluded from the comparison so
                // it does not conflict with itself.
                if (m_dtTable.Rows[0]["midx"].ToString() != "")
                {
                    sSql = sSql + " and a.midx != " + m_dtTable.Rows[0]["midx"].ToString();
                }

                dtChkBeDup = GVar.Db.GetDataTable(sSql);

                // Only the first conflicting plan is shown; the save stops.
                if (dtChkBeDup != null && dtChkBeDup.Rows.Count > 0)
                {
                    MessageBox.Show("해당상품은 [" + dtChkBeDup.Rows[0]["plan_hour_s"].ToString() + " ~ " + dtChkBeDup.Rows[0]["plan_hour_e"].ToString() + "]에 사이에\n이미 생산계획내역이 존재합니다.\n확인하여 주십시오.", "확인");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Insert 처리
        /// </summary>
        /// <returns></returns>
        private bool DbInsert()
        {
            // The creator and updater are both the logged-in user for a new row.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // After InsertRow the row holds the new midx, which becomes Midx for the caller and
            // for printing.
            if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            this.Midx = m_dtTable.Rows[0]["midx"].ToString();
            return true;
        }

        /// <summary>
        /// Update 처리
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate()
        {
            // The updater is set before either path, so a plain update also records who changed
            // the plan.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // Without a change of equipment or end date the row is updated in place.
            if (this.IsSelectionChanged == false)
            {
                return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
            }
            else
            {
                // ChkProdResult is true when no result for Order_No has a produced quantity above
                // 0; otherwise the move is refused.
                if (!ChkProdResult())
                {
                    MessageBox.Show("생산이력이 있는건은 수정이 불가합니다.", "확인");
                    return false;
                }
                // Orders already printed only produce a reminder; the move continues.
                if (ChkPrintOrder())
                {
                    MessageBox.Show("이미 출력된 작업지시이력은 파기하시기 바랍니다.", "확인");
                }
                
                // A move deletes the stored plan and inserts the row again, with the logged-in
                // user as creator and updater.
                if (!m_dbObject.DeleteRow(m_dtTable.Rows[0]["midx"].ToString(), false))
                {
                    return false;
                }

                m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
                m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

                if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false)
                {
                    return false;
                }

                // Cleared so a later save of the same row, after a continue or reuse, is treated
                // as a plain update.
                this.IsSelectionChanged = false;
                return true;
            }
        }

        #endregion

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state as bool text under the same key Window_Loaded reads.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        /// <summary>
        /// Builds the SQL for the hour combo: 24 SELECT rows from DUAL joined by UNION ALL, with
        /// codes "00" to "23" and display text of the unpadded hour plus a suffix. The last row
        /// gets no UNION ALL, and the zero padding makes the text ORDER BY match numeric order.
        /// </summary>
        private FillComboBoxUtil.FillComboBoxData GetPlanHour()
        {
            string sSql = string.Empty;
            FillComboBoxUtil.FillComboBoxData fillData = new FillComboBoxUtil.FillComboBoxData();

            sSql = "SELECT a.code, a.name FROM(";
            for (int iLoop = 0; iLoop < 24; iLoop += 1)
            {
                if (iLoop == 23)
                {
                    sSql = sSql + " SELECT '" + iLoop.ToString("00") + "' AS code, '" + iLoop.ToString() + "시' AS name FROM DUAL";
                }
                else
                {
                    sSql = sSql + " SELECT '" + iLoop.ToString("00") + "' AS code, '" + iLoop.ToString() + "시' AS name FROM DUAL";
                    sSql += " UNION ALL";
                }
            }
            sSql += " )";
            sSql += " AS a";
            sSql += " ORDER BY a.code";

            fillData.FullSql = sSql;
            fillData.ValueField = "code";
            fillData.DisplayField = "name";

            return fillData;
        }

        /// <summary>
        /// Same pattern as GetPlanHour with a step of 30 below 45, giving two rows, "00" and "30";
        /// the 30 row is the last and takes no UNION ALL.
        /// </summary>
        private FillComboBoxUtil.FillComboBoxData GetPlanMinute()
        {
            string sSql = string.Empty;
            FillComboBoxUtil.FillComboBoxData fillData = new FillComboBoxUtil.FillComboBoxData();

            sSql = "SELECT a.code, a.name FROM(";
            for (int iLoop = 0; iLoop < 45; iLoop += 30)
            {
                if (iLoop == 30)
                {
                    sSql = sSql + " SELECT '" + iLoop.ToString("00") + "' AS code, '" + iLoop.ToString() + "분' AS name FROM DUAL";
                }
                else
                {
                    sSql = sSql + " SELECT '" + iLoop.ToString("00") + "' AS code, '" + iLoop.ToString() + "분' AS name FROM DUAL";
                    sSql += " UNION ALL";
                }
            }
            sSql += " )";
            sSql += " AS a";
            sSql += " ORDER BY a.code";

            fillData.FullSql = sSql;
            fillData.ValueField = "code";
            fillData.DisplayField = "name";

            return fillData;
        }

        private void SetForm()
        {
            // Both modes enable the same date, hour, minute and equipment editors. Only a new plan
            // re-enables quantity and hides the order notice, undoing the lock ComplexRefresh may
            // have set.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                cmbEquipCode.IsEnabled = true;
                cmbNightYn.IsEnabled = true;
                dtpPlandate.IsEnabled = true;
                dtpPlandate_End.IsEnabled = true;
                cmbPlan_HourS.IsEnabled = true;
                txtPlan_Minute_S.IsEnabled = true;
                cmbPlan_HourE.IsEnabled = true;
                txtPlan_Minute_E.IsEnabled = true;
                txtPlan_Qty.IsEnabled = true;
                dck_ordmsg.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                cmbEquipCode.IsEnabled = true;
                cmbNightYn.IsEnabled = true;
                dtpPlandate.IsEnabled = true;
                dtpPlandate_End.IsEnabled = true;
                cmbPlan_HourS.IsEnabled = true;
                txtPlan_Minute_S.IsEnabled = true;
                cmbPlan_HourE.IsEnabled = true;
                txtPlan_Minute_E.IsEnabled = true;
            }
        }

        /// <summary>
        /// True when the plan has at least one order in prod_order with order_state above 0.
        /// </summary>
        private bool FindOrdYn(int _iMidx)
        {
            string sSql = string.Empty;

            sSql = "SELECT COUNT(*) AS cnt FROM prod_order AS a";
            sSql += " WHERE";
            sSql = sSql + " a.plan_midx = " + _iMidx.ToString();
            sSql += " AND a.order_state > 0";

            if (int.Parse(GVar.Db.ExecuteScalar(sSql)) > 0)
            {
                return true;
            }

            return false;

        }

        private void btnPrint_Order_Click(object sender, RoutedEventArgs e)
        {
            // A new plan is saved first; plansave then prints with the complex_midx that the
            // insert filled.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                plansave(true);
                return;
            }
            // A stored plan prints directly by its complex_midx.
            PrintOrderMain(int.Parse(m_dtTable.Rows[0]["complex_midx"].ToString()));
        }

        /// <summary>
        /// Takes the plan's first order by orderseq. When that order has no results yet, the plan's
        /// orders are confirmed once, possibly after splitting; later calls find results and go
        /// straight to printing.
        /// </summary>
        private void PrintOrderMain(int _iMidx)
        {
            string sSql = string.Empty;
            DataTable dtTemp = null;

            sSql = "SELECT a.*, p.cst_division_qty FROM prod_order AS a";
            sSql += " INNER JOIN prodplan_mmdd AS b ON a.plan_midx = b.midx";
            sSql += " INNER JOIN product_m AS p ON b.code1 = p.code";
            sSql += " WHERE";
            sSql = sSql + " a.plan_midx = " + _iMidx.ToString();
            sSql += " ORDER BY a.orderseq";
            sSql += " LIMIT 1";

            dtTemp = GVar.Db.GetDataTable(sSql);

            // A failed query and a plan without orders show the same message and print nothing.
            if (dtTemp == null)
            {
                MessageBox.Show("작업지시서 내역이 없습니다.", "확인");
                return;
            }
            else if (dtTemp.Rows.Count == 0)
            {
                MessageBox.Show("작업지시서 내역이 없습니다.", "확인");
                return;
            }

            sSql = "SELECT COUNT(*) AS cnt FROM prod_result AS a WHERE a.order_midx = " + dtTemp.Rows[0]["midx"].ToString();

            if (int.Parse(GVar.Db.ExecuteScalar(sSql)) == 0)
            {
                // Only the first order of a product with a division quantity above 0 is split. Its
                // quantity is first set to the division quantity, for example 1000 becomes 200,
                // and the original is kept in dProdQty.
                if (int.Parse(dtTemp.Rows[0]["orderseq"].ToString()) == 1 && double.Parse(dtTemp.Rows[0]["cst_division_qty"].ToString()) > 0)
                {
                    Double dProdQty = Double.Parse(dtTemp.Rows[0]["order_qty"].ToString());
                    ProdPlanTable dbObject = new ProdPlanTable(GVar.Db);
                    
                    if (this.UpdateProdPlanQty(int.Parse(dtTemp.Rows[0]["midx"].ToString()), double.Parse(dtTemp.Rows[0]["cst_division_qty"].ToString())))
                    {
                        // If the split fails, the original quantity is restored and the single
                        // order is confirmed; if it succeeds, result rows are created and every
                        // order of the plan is confirmed.
                        if (!dbObject.DivisionProdOrder(dtTemp.Rows[0]))
                        {
                            this.UpdateProdPlanQty(int.Parse(dtTemp.Rows[0]["midx"].ToString()), dProdQty);
                            this.UpdateProdResultSave(dtTemp.Rows[0]);
                        }
                        else
                        {
                            if (this.UpdateProdResultSave_Total(int.Parse(dtTemp.Rows[0]["plan_midx"].ToString())))
                            {
                                this.bDivisoinYn = true;
                            }
                        }
                    }
                    else
                    {
                        // If setting the split quantity failed, the order is confirmed as it is.
                        this.UpdateProdResultSave(dtTemp.Rows[0]);
                    }
                }
                else
                {
                    this.UpdateProdResultSave(dtTemp.Rows[0]);
                }
            }

            // ProdPlanUC user settings pick the output: order sheets only with chkPrintPlus, one
            // combined main sheet with chkPrintOnlyMain or one sheet per order otherwise, and
            // barcode labels with chkBarcodePrintYn. Each setting is read as bool text, default
            // "False".
            if (bool.Parse(GMod.GetUserConfig("ProdPlanUC", 1).GetValue("chkPrintPlus", false.ToString())))
            {
                if (bool.Parse(GMod.GetUserConfig("ProdPlanUC", 1).GetValue("chkPrintOnlyMain", false.ToString())))
                {
                    PrintOrderMain_Mast(_iMidx);
                }
                else
                {
                    PrintOrder_Mast(_iMidx);
                }
            }

            if (bool.Parse(GMod.GetUserConfig("ProdPlanUC", 1).GetValue("chkBarcodePrintYn", false.ToString())))
            {
                PrintBacode_Mast(_iMidx);
            }
        }

        private void UpdateProdResultSave(DataRow _nRow)
        {
            // Marks one order as confirmed and saves it through the order table object.
            CallaVel.DbObject.ProdOrderTable dbObject = new CallaVel.DbObject.ProdOrderTable(GVar.Db);

            _nRow["order_state"] = 1;       //작업지시 상태 1로 변경
            _nRow["confirm_yn"] = "Y";      //작업지시 Y 변경
            _nRow["data_updater"] = GVar.LoginUser.UserCode;

            dbObject.UpdateRow(_nRow);
        }

        /// <summary>
        /// Writes order_qty for one order directly. data_updated is set to its own value so the
        /// statement leaves it as it was. Only a negative result from ExecuteNonQuery counts as
        /// failure; zero rows affected still returns true.
        /// </summary>
        private bool UpdateProdPlanQty(int _iMidx, double _dQty)
        {
            string sSql = string.Empty;
            bool bSaveSucc = true;

            sSql = "UPDATE prod_order AS a";
            sSql += " SET";
            sSql = sSql + " a.order_qty = " + _dQty.ToString();
            sSql = sSql + " , a.data_updated = a.data_updated";
            sSql += " WHERE";
            sSql = sSql + " a.midx = " + _iMidx.ToString();

            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
            {
                return false;
            }

            return bSaveSucc;
        }

        /// <summary>
        /// For each order of the plan, by orderseq, inserts a waiting result row and, when that
        /// succeeds, confirms the order. Returns true if at least one order was confirmed; false
        /// for a failed query or no orders.
        /// </summary>
        private bool UpdateProdResultSave_Total(int _iPlan_Midx)
        {
            bool bUptYn = false;
            string sSql = string.Empty;
            DataTable dtTemp = null;

            sSql = "SELECT * FROM prod_order AS a";
            sSql += " WHERE";
            sSql = sSql + " a.plan_midx = " + _iPlan_Midx.ToString();
            sSql += " ORDER BY a.orderseq;";

            dtTemp = GVar.Db.GetDataTable(sSql);

            if (dtTemp == null)
            {
                return false;
            }
            if (dtTemp.Rows.Count == 0)
            {
                return false;
            }

            for (int iLoop = 0; iLoop < dtTemp.Rows.Count; iLoop++)
            {
                DataRow _nRow = dtTemp.Rows[iLoop];

                if (FirstProdResultSave(_nRow))
                {
                    CallaVel.DbObject.ProdOrderTable dbObject = new CallaVel.DbObject.ProdOrderTable(GVar.Db);

                    _nRow["order_state"] = 1;       //작업지시 상태 1로 변경
                    _nRow["confirm_yn"] = "Y";      //작업지시 Y 변경
                    _nRow["data_updater"] = GVar.LoginUser.UserCode;

                    if (dbObject.UpdateRow(_nRow))
                    {
                        bUptYn = true;
                    }
                }
            }

            return bUptYn;
        }


        /// <summary>
        /// Needs at least one print queue; otherwise a message is shown and nothing is printed.
        /// </summary>
        private void PrintOrder_Mast(int _iMidx)
        {
            string sSql = string.Empty;
            string sOrdKey = string.Empty;  // 작업지시 마스터 키

            System.Printing.PrintServer dPrintServer = new PrintServer();
            if (dPrintServer.GetPrintQueues().Count() == 0)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04062, J3Main.Properties.Resources.Str01055);
                return;
            }

            // Collects the plan's order keys by orderseq into comma-joined text; a midx already
            // present in the text is not appended again. The list is split back into an array for
            // PrintOrder_Det.
            sSql = "SELECT a.midx FROM prod_order AS a WHERE a.plan_midx = " + _iMidx.ToString();

            sSql += " ORDER BY a.orderseq";


            DataTable dtTemp = GVar.Db.GetDataTable(sSql);

            if (dtTemp == null)
            {
                return;
            }

            if (dtTemp.Rows.Count > 0)
            {
                for (int iLoop = 0; iLoop < dtTemp.Rows.Count; iLoop++)
                {
                    if (sOrdKey == "")
                    {
                        sOrdKey = dtTemp.Rows[iLoop]["midx"].ToString();
                    }
                    else
                    {
                        if (!sOrdKey.Contains(dtTemp.Rows[iLoop]["midx"].ToString()))
                        {
                            sOrdKey = sOrdKey + "," + dtTemp.Rows[iLoop]["midx"].ToString();
                        }
                    }
                }
            }

            if (sOrdKey == string.Empty)
            {
                return;
            }

            string[] sOrdKey_key = sOrdKey.Split(',');

            PrintOrder_Det(sOrdKey_key);
        }

        /// <summary>
        /// Builds one report per order key, renders it on A4, and appends its pages to a single
        /// master report so all sheets appear in one preview. The progress dialog advances once per
        /// key.
        /// </summary>
        private void PrintOrder_Det(string[] _sOrdKey_key)
        {
            int iCnt = _sOrdKey_key.Length;

            XtraReport xtraMain = new XtraReport();
            
            XtraReport[] xtr = new XtraReport[iCnt];

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Owner, "작업지시서 출력중..", iCnt);

            for (int iLoop = 0; iLoop < iCnt; iLoop++)
            {
                xtr[iLoop] = new ProdReportNew1(_sOrdKey_key[iLoop], false);
                xtr[iLoop].PrintingSystem.ContinuousPageNumbering = true;
                xtr[iLoop].PaperKind = System.Drawing.Printing.PaperKind.A4;
                xtr[iLoop].CreateDocument();

                xtraMain.Pages.AddRange(xtr[iLoop].Pages);
                dlg.Increase();
            }

            dlg.Close();
            // The master report's numbering is turned off after the per-order reports were built
            // with continuous numbering.
            xtraMain.PrintingSystem.ContinuousPageNumbering = false;

            // 출력 미리보기
            DocumentPreviewWindow win = new DocumentPreviewWindow() { Owner = Window.GetWindow(this) };
            // The preview hides its open, save, document map and send options and opens maximized
            // as a modal window.
            MjXtraReportPreviewModel Model = new MjXtraReportPreviewModel(xtraMain, win);
            Model.IsOpenButtonVisible = false;
            Model.IsSaveButtonVisible = false;
            Model.IsDocumentMapVisible = false;
            Model.IsSendVisible = false;

            win.Model = Model;
            win.WindowState = WindowState.Maximized;
            win.ShowDialog();

        }

        /// <summary>
        /// Prints a single report built with the plan key and true, instead of one report per order
        /// key with false as in PrintOrder_Det.
        /// </summary>
        private void PrintOrderMain_Mast(int _iMidx)
        {
            int iPageCount = 1;
            PrintServer dPrintServer = new PrintServer();
            if (dPrintServer.GetPrintQueues().Count() == 0)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04062, J3Main.Properties.Resources.Str01055);
                return;
            }

            #region [작업지시서 출력 XtraReport 작업]

            XtraReport xtraMain = new XtraReport();
            XtraReport[] xtr = new XtraReport[iPageCount];


            xtr[0] = new ProdReportNew1(_iMidx.ToString(), true);
            xtr[0].PrintingSystem.ContinuousPageNumbering = true;
            xtr[0].PaperKind = System.Drawing.Printing.PaperKind.A4;
            xtr[0].CreateDocument();

            xtraMain.Pages.AddRange(xtr[0].Pages);

            xtraMain.PrintingSystem.ContinuousPageNumbering = false;

            // 출력 미리보기
            DocumentPreviewWindow win = new DocumentPreviewWindow() { Owner = Window.GetWindow(this) };
            MjXtraReportPreviewModel Model = new MjXtraReportPreviewModel(xtraMain, win);
            Model.IsOpenButtonVisible = false;
            Model.IsSaveButtonVisible = false;
            Model.IsDocumentMapVisible = false;
            Model.IsSendVisible = false;

            win.Model = Model;
            win.WindowState = WindowState.Maximized;
            win.ShowDialog();

            #endregion
        }

        private void PrintBacode_Mast(int _iMidx)
        {
            string sSql = string.Empty;
            string sOrdKey = string.Empty;  // 작업지시 마스터 키

            // Same print queue check as the order sheet path.
            System.Printing.PrintServer dPrintServer = new PrintServer();
            if (dPrintServer.GetPrintQueues().Count() == 0)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04062, J3Main.Properties.Resources.Str01055);
                return;
            }

            // Each lot text joins the order number, "_L" and the order sequence, for example order
            // A100 with sequence 2 gives "A100_L2".
            sSql = "SELECT CONCAT(a.order_no, '_L', a.orderseq) AS order_lot FROM prod_order AS a WHERE a.plan_midx = " + _iMidx.ToString();

            sSql += " ORDER BY a.orderseq";


            DataTable dtTemp = GVar.Db.GetDataTable(sSql);

            if (dtTemp == null)
            {
                return;
            }

            if (dtTemp.Rows.Count > 0)
            {
                for (int iLoop = 0; iLoop < dtTemp.Rows.Count; iLoop++)
                {
                    if (sOrdKey == "")
                    {
                        sOrdKey = dtTemp.Rows[iLoop]["order_lot"].ToString();
                    }
                    else
                    {
                        // A lot text already present in the comma-joined list is not appended
                        // again.
                        if (!sOrdKey.Contains(dtTemp.Rows[iLoop]["order_lot"].ToString()))
                        {
                            sOrdKey = sOrdKey + "," + dtTemp.Rows[iLoop]["order_lot"].ToString();
                        }
                    }
                }
            }

            if (sOrdKey == string.Empty)
            {
                return;
            }

            string[] sOrdKey_key = sOrdKey.Split(',');

            PrintBacode_Det(sOrdKey_key);
        }

        /// <summary>
        /// Places each lot text in a one-column table named lotno, the data source for the label
        /// report.
        /// </summary>
        private void PrintBacode_Det(string[] _sOrdKey_key)
        {
            int iCnt = _sOrdKey_key.Length;

            DataTable dtTemp = null;
            dtTemp = new DataTable();
            DataColumn column = new DataColumn("lotno", typeof(string));
            column.DefaultValue = DBNull.Value;

            dtTemp.Columns.Add(column);

            for (int iLoop = 0; iLoop < iCnt; iLoop++)
            {
                DataRow newRow = dtTemp.NewRow();
                newRow["lotno"] = _sOrdKey_key[iLoop].ToString();
                dtTemp.Rows.Add(newRow);
            }

            if (dtTemp.Rows.Count > 0)
            {
                int iPrint_UpMargin = 0;
                int iPrint_LeftMargin = 0;
                // Margin settings are read as ints; negative values become 0 and the rest are
                // added to the report's left and top margins.
                iPrint_UpMargin = GMod.ConvertToInt(J3Main.Properties.Settings.Default.Printer_BritetiaBrcode_UpMargin);
                iPrint_LeftMargin = GMod.ConvertToInt(J3Main.Properties.Settings.Default.Printer_BritetiaBrcode_LeftMargin);
                if (iPrint_UpMargin < 0)
                {
                    iPrint_UpMargin = 0;
                }
                if (iPrint_LeftMargin < 0)
                {
                    iPrint_LeftMargin = 0;
                }

                XtraReport xPRodXtraReport = new XtraReport();
                // Label setting 0 selects the ProdBarcode layout, any other value ProdBarcode_8.
                // Both are sent straight to the configured printer without a preview.
                if (J3Main.Properties.Settings.Default.Printer_BritetiaBrcode_Lable == 0)
                {
                    xPRodXtraReport = new ProdBarcode(dtTemp);
                    xPRodXtraReport.Margins = new System.Drawing.Printing.Margins(xPRodXtraReport.Margins.Left + iPrint_LeftMargin, 0
                        , xPRodXtraReport.Margins.Top + iPrint_UpMargin, 0);
                    xPRodXtraReport.Print(J3Main.Properties.Settings.Default.Printer_BritetiaBrcode);
                }
                else
                {
                    xPRodXtraReport = new ProdBarcode_8(dtTemp);
                    xPRodXtraReport.Margins = new System.Drawing.Printing.Margins(xPRodXtraReport.Margins.Left + iPrint_LeftMargin, 0
                        , xPRodXtraReport.Margins.Top + iPrint_UpMargin, 0);
                    xPRodXtraReport.Print(J3Main.Properties.Settings.Default.Printer_BritetiaBrcode);
                }
            }
        }

        /// <summary>
        /// Creates one waiting result row for an order, copying order number, routing, equipment,
        /// product and quantity and linking it through order_midx. Returns false when the insert
        /// fails.
        /// </summary>
        private bool FirstProdResultSave(DataRow _nRow)
        {
                DataRow nRow = null;
                CallaVel.DbObject.ProdResultTable m_dbObject = new CallaVel.DbObject.ProdResultTable(GVar.Db);

                DataTable dtTemp = GVar.Db.GetEmptyDataTable(m_dbObject.TableName);
                nRow = m_dbObject.GetNewRow(dtTemp);
                nRow["order_no"] = _nRow["order_no"];
                nRow["rout_code"] = _nRow["rout_code"];
                nRow["equip_code"] = _nRow["equip_code"];
                nRow["code"] = _nRow["code"];
                // Night flag "N" and an empty remark are fixed defaults for the first result row.
                nRow["night_yn"] = "N";
                nRow["remark"] = "";
                nRow["order_qty"] = _nRow["order_qty"];
                nRow["work_state"] = 0;       // 대기중
                nRow["order_midx"] = _nRow["midx"];
                nRow["data_creator"] = GVar.LoginUser.UserCode;
                nRow["data_updater"] = GVar.LoginUser.UserCode;
                nRow.AcceptChanges();

                if (m_dbObject.InsertRow(nRow, false) == false)
                {
                    return false;
                }

            return true;
        }

        private void btnAutoCal_Click(object sender, RoutedEventArgs e)
        {
            // Fills the quantity from the planned duration and hourly output; nothing happens when
            // the hourly output is 0.
            int iLHourlyMake = int.Parse(txtHourly_make.Value.ToString());
            if (iLHourlyMake == 0)
            {
                return;
            }

            string sLPln_HourS = string.Empty;
            string sLPln_HourE = string.Empty;
            string sLPln_MinuteS = string.Empty;
            string sLPln_MinuteE = string.Empty;
            string sLPlandate = string.Empty;
            string sLPlandateEnd = string.Empty;

            sLPln_HourS = this.cmbPlan_HourS.SelectedValue.ToString();
            sLPln_MinuteS = this.txtPlan_Minute_S.EditValue.ToString();
            sLPln_HourE = this.cmbPlan_HourE.SelectedValue.ToString();
            sLPln_MinuteE = this.txtPlan_Minute_E.EditValue.ToString();
            sLPlandate = this.dtpPlandate.EditValue.ToString();
            sLPlandateEnd = this.dtpPlandate_End.EditValue.ToString();

            // Start and end are built as the first ten characters of each date picker value
            // followed by hour and minute, then parsed.
            string sLPlandateAllS = sLPlandate.Substring(0,10) + " " + sLPln_HourS + ":" + sLPln_MinuteS + ":00";
            string sLPlandateAllE = sLPlandateEnd.Substring(0, 10) + " " + sLPln_HourE + ":" + sLPln_MinuteE + ":00";

            DateTime dtSDate = Convert.ToDateTime(sLPlandateAllS);
            DateTime dtEDate = Convert.ToDateTime(sLPlandateAllE);
            TimeSpan tsDuration = dtEDate - dtSDate;

            // Whole days become hours and leftover minutes are dropped. Example: 08:00 to 17:30 on
            // one day gives 9 hours; at 270 per hour the quantity is 2430. A zero or negative span
            // gives "0".
            int iLConvertDays = tsDuration.Days;
            int iLConvertHours = tsDuration.Hours;

            if (iLConvertDays > 0)
            {
                iLConvertHours = iLConvertHours + (iLConvertDays * 24);
            }

            if (iLConvertHours > 0)
            {
                txtPlan_Qty.Text = (iLConvertHours * iLHourlyMake).ToString();
            }
            else
            {
                txtPlan_Qty.Text = "0";
            }
        }

        /// <summary>
        /// Works the other way from btnAutoCal: the typed quantity sets the end date, hour and
        /// minute. It does nothing while the hourly output or the quantity is 0 or empty, or for
        /// the Return key.
        /// </summary>
        private void txtPlan_Qty_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (this.txtHourly_make.Text.ToString() == "0")
            {
                return;
            }
            if (this.txtPlan_Qty.Text.ToString() == "0" || this.txtPlan_Qty.Text.ToString() == string.Empty)
            {
                return;
            }

            Double iLHourlyMake = 0;
            Double iLConvertHours = 0;
            Double iLConvertMinutes = 0;
            string sLPln_HourS = string.Empty;
            string sLPln_MinuteS = string.Empty;

            if (e.Key != Key.Return)
            {
                Double dLQty = int.Parse(this.txtPlan_Qty.Text.ToString().Replace(",", ""));
                iLHourlyMake = int.Parse(this.txtHourly_make.Text.ToString().Replace(",", ""));

                // Hours and minutes are truncated. Example: 1000 / 270 = 3.70 hours, so 3 hours
                // and 0.70 × 60 = 42 minutes.
                Double dLConvertHours = dLQty / iLHourlyMake;
                iLConvertHours = Math.Truncate(dLConvertHours);
                iLConvertMinutes = Math.Truncate((dLConvertHours - iLConvertHours) * 60);

                // More than 120 hours of production stops the calculation with an error.
                if (dLConvertHours > 120)
                {
                    MsgBox.ShowError("총 생산시간이 5일을 초과합니다.", "에러");
                    return;
                }

                // Missing hours and minutes default to the first hour, 00 and 59 before the end is
                // computed.
                if (this.cmbPlan_HourS.SelectedValue == null)
                {
                    this.cmbPlan_HourS.SelectedIndex = 0;
                }
                if (this.cmbPlan_HourE.SelectedValue == null)
                {
                    this.cmbPlan_HourE.SelectedIndex = 0;
                }

                if (this.txtPlan_Minute_S.Text == null)
                {
                    this.txtPlan_Minute_S.Text = "00";
                }
                if (this.txtPlan_Minute_E.Text == null)
                {
                    this.txtPlan_Minute_E.Text = "59";
                }

                sLPln_HourS = this.cmbPlan_HourS.SelectedValue.ToString();
                sLPln_MinuteS = this.txtPlan_Minute_S.Text.ToString();

                string sLPln_Plandate = this.dtpPlandate.EditValue.ToString();

                DateTime dtLPln_Plandate = Convert.ToDateTime(sLPln_Plandate.Substring(0, 10) + " " + sLPln_HourS + ":00:00");

                // Start hour plus hours under 24 keeps the end on the start date. Example:
                // starting at 22 with 3 hours gives 25, so the end hour becomes 01 and the end
                // date moves one day later.
                if ((iLConvertHours) + int.Parse(sLPln_HourS) < 24)
                {
                    this.cmbPlan_HourE.SelectedValue = (iLConvertHours + int.Parse(sLPln_HourS)).ToString().PadLeft(2, '0');
                    this.dtpPlandate_End.EditValue = this.dtpPlandate.EditValue;
                }
                else
                {
                    this.cmbPlan_HourE.SelectedValue = ((iLConvertHours + int.Parse(sLPln_HourS)) % 24).ToString().PadLeft(2, '0');
                    this.dtpPlandate_End.EditValue = dtLPln_Plandate.AddDays(Convert.ToInt32((iLConvertHours + int.Parse(sLPln_HourS)) / 24));
                }

                // Minutes reaching 60 wrap and move the end hour one entry down the list. Example:
                // start minute 30 plus 42 is 72, so the end minute becomes 12 and hour 01 becomes
                // 02.
                if ((iLConvertMinutes + int.Parse(sLPln_MinuteS)) < 60)
                {
                    this.txtPlan_Minute_E.EditValue = (iLConvertMinutes + int.Parse(sLPln_MinuteS)).ToString().PadLeft(2, '0');
                }
                else
                {
                    this.txtPlan_Minute_E.EditValue = (iLConvertMinutes + int.Parse(sLPln_MinuteS) - 60).ToString().PadLeft(2, '0');
                    this.cmbPlan_HourE.SelectedIndex++;
                }
            }
        }

        private void txtPlan_Minute_S_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // On losing focus the minute box is rewritten with the reduced text from GetMinute_S.
            string sMinute_S = this.GetMinute_S();

            this.txtPlan_Minute_S.Text = sMinute_S;
        }

        /// <summary>
        /// Returns empty text when the box has no value. When the text contains a space, it keeps
        /// the two characters starting four positions after the last space, trimmed; otherwise the
        /// text is returned as it is.
        /// </summary>
        private String GetMinute_S()
        {
            string cMinute_S = string.Empty;

            if (this.txtPlan_Minute_S.EditValue != null)
            {
                String sMinute_S = this.txtPlan_Minute_S.Text.ToString();
                int index = sMinute_S.LastIndexOf(" ");
                if (index != -1)
                {
                    sMinute_S = sMinute_S.Substring(index + 4, 2).Trim();
                }

                cMinute_S = sMinute_S;
            }

            return cMinute_S;
        }

        private void txtPlan_Minute_E_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Same handling for the end minute as txtPlan_Minute_S_LostKeyboardFocus.
            string sMinute_E = this.GetMinute_E();

            this.txtPlan_Minute_E.Text = sMinute_E;
        }

        /// <summary>
        /// Same reduction as GetMinute_S, applied to the end minute box.
        /// </summary>
        private String GetMinute_E()
        {
            string cMinute_E = string.Empty;

            if (this.txtPlan_Minute_E.EditValue != null)
            {
                String sMinute_E = this.txtPlan_Minute_E.Text.ToString();
                int index = sMinute_E.LastIndexOf(" ");
                if (index != -1)
                {
                    sMinute_E = sMinute_E.Substring(index + 4, 2).Trim();
                }

                cMinute_E = sMinute_E;
            }

            return cMinute_E;
        }

        private void cmbEquipCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection made when the combo is first filled removes no item and is ignored;
            // only a change from a previous value marks the plan as moved.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            else
            {
                this.IsSelectionChanged = true;
            }
        }

        private bool ChkProdResult()
        {
            string sSql = string.Empty;

            // Counts results with a produced quantity above 0 for Order_No; a count of "0" returns
            // true, meaning the plan may be moved.
            sSql = sSql + " select count(*) AS cnt from prod_result where prod_qty >0 and order_no = '" + SqlEscape(this.Order_No) + "'";

            if (GVar.Db.GetDataRow(sSql)["cnt"].ToString() == "0")
            {
                return true;
            }
            return false;
        }

        private bool ChkPrintOrder()
        {
            string sSql = string.Empty;

            sSql = sSql + " SELECT a.confirm_yn AS print_yn FROM prod_order AS a WHERE a.order_no = '" + SqlEscape(this.Order_No) + "'";

            // confirm_yn "N" means not printed; any other value counts as printed. An edit opened with no
            // order focused has no order row, which counts as not printed.
            DataRow drOrder = GVar.Db.GetDataRow(sSql);
            if (drOrder == null || drOrder["print_yn"].ToString() == "N")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value fits inside a quoted MySQL string
        /// literal; null becomes empty text.
        /// </summary>
        private static string SqlEscape(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        #endregion

        private void dtpPlandate_End_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // A change of either date marks the plan as rescheduled; the first value set at
            // load has no previous value and is ignored.
            if (e.OldValue == null)
            {
                return;
            }
            // After the first value, each change of the end date marks the plan as moved for
            // IsValid and DbUpdate.
            this.IsSelectionChanged = true;
        }
    }
}
