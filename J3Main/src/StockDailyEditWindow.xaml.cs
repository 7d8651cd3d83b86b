/*
 * Adds or edits one stock adjustment record in the stock_edit table for a single product, then
 * changes current stock to match. The caller must call SetProductInformation and SetFormMode
 * before the window loads, because Window_Loaded reads m_dataRow and m_SaveMode right away. On
 * load the storehouse, rack and rack case lists are filled from the row, and EDIT mode then loads
 * the stored record through GetDispRec, keeping the old quantity. Saving checks authority, the
 * closing date and the quantity, runs an INSERT or UPDATE, adjusts current stock by the quantity
 * change and writes a repair-list entry. After DialogResult is true, the caller reads the edited
 * values through the getter methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Text;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class StockDailyEditWindow : Window
    {
        /// <summary>
        /// Product row from the caller; null until SetProductInformation runs. Window_Loaded
        /// indexes it without a null check, so it must be set before the window is shown.
        /// </summary>
        DataRow m_dataRow = null;
        private string m_ocode = string.Empty;
        /// <summary>
        /// Record key: filled by GetDispRec in EDIT mode, reassigned after a save, and returned by
        /// GetNidx.
        /// </summary>
        private string m_nidx = string.Empty;
        /// <summary>
        /// Quantity as stored before editing. It stays empty in ADDNEW mode and becomes "0" at save
        /// time, so the whole new quantity counts as the stock change.
        /// </summary>
        private string m_oldQty = string.Empty;
        private string m_oldPrice = string.Empty;
        private string m_scode = string.Empty;
        private string m_rcode = string.Empty;
        private string m_rccode = string.Empty;

        /// <summary>
        /// Per-window settings, keyed by this type's name and passed to the shared load and closing
        /// helpers.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Set only through SetFormMode; it picks between the INSERT and UPDATE paths.
        /// </summary>
        private SaveMode m_SaveMode;

        public StockDailyEditWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Close if the shared load step reports failure; the setup below never runs.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close(); return;
            }

            myGroup.Header = "[" + m_dataRow["pcode"].ToString() + "] " + m_dataRow["pname"].ToString();

            // Default date is now; EDIT mode replaces it with the stored dealdate in GetDispRec.
            this.dtPicker.DateTime = System.DateTime.Now;

            // Only the row's own storehouse is offered, so the selection always starts as that
            // code.
            List<KeyValuePair<string, string>> storehouseList = new List<KeyValuePair<string, string>>();
            storehouseList.Add(new KeyValuePair<string, string>(m_dataRow["scode"].ToString(), m_dataRow["storehouse"].ToString()));
            this.cmbStoreHouse.ItemsSource = storehouseList;
            this.cmbStoreHouse.SelectedIndex = 0;

            // Rack and rack case pickers are filled and shown only when the WMS addon is on;
            // otherwise cmbRack and cmbRackCase stay without items.
            if (GVar.ConfigDB.AddonWms == true) {
                List<KeyValuePair<string, string>> rackList = new List<KeyValuePair<string, string>>();
                rackList.Add(new KeyValuePair<string, string>(m_dataRow["rcode"].ToString(), m_dataRow["rname"].ToString()));
                this.cmbRack.ItemsSource = rackList;
                this.cmbRack.SelectedIndex = 0;
                this.dck_Rack1.Visibility = Visibility.Visible;
                this.dck_Rack2.Visibility = Visibility.Visible;

                List<KeyValuePair<string, string>> rackcaseList = new List<KeyValuePair<string, string>>();
                rackcaseList.Add(new KeyValuePair<string, string>(m_dataRow["rccode"].ToString(), m_dataRow["rcname"].ToString()));
                this.cmbRackCase.ItemsSource = rackcaseList;
                this.cmbRackCase.SelectedIndex = 0;
                this.dck_RackCase1.Visibility = Visibility.Visible;
                this.dck_RackCase2.Visibility = Visibility.Visible;
            }

                        // The price defaults to the row's buyprice, and GetDispRec overwrites it
                        // in EDIT mode.
                        priceTxtBox.Text = m_dataRow["buyprice"].ToString();

            // Runs after the defaults are set, so the stored values win.
            if (m_SaveMode == SaveMode.EDIT)
            {
                GetDispRec();
            }

            editQtyTxtBox.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            priceTxtBox.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            this.editQtyTxtBox.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void GetDispRec()
        {
            if (m_dataRow == null)
            {
                return;
            }

            DbDataReader DR = null;
            string strQuery = string.Empty;

            strQuery += " SELECT * FROM stock_edit WHERE ";
            strQuery += "nidx = " + m_dataRow["nidx"].ToString();
            // On query failure the reader is closed and the defaults set by Window_Loaded stay.
            if (GVar.Db.ExecuteReader(strQuery, out DR, true) == false)
            {
                DR.Close();
                return;
            }

            if (DR.Read() == true)
            {
                m_nidx = DR["nidx"].ToString();
                // The date text is parsed with DateTime.Parse under the current culture.
                dtPicker.DateTime = DateTime.Parse(DR["dealdate"].ToString());
                this.editQtyTxtBox.Text = DR["qty"].ToString();
                this.priceTxtBox.Text = DR["price"].ToString();
                this.remarksTxtBox.Text = DR["remarks"].ToString();
                // Old quantity and price are kept as strings for the difference check in
                // btnSave_Click.
                m_oldQty = DR["qty"].ToString();
                m_oldPrice = DR["price"].ToString();
                m_scode = DR["scode"].ToString();
                if(GVar.ConfigDB.AddonWms == true) {
                    m_rcode = DR["rcode"].ToString();
                    m_rccode = DR["rccode"].ToString();
                }
            }

            DR.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Needs INPUT rights on the list report's authority entry; otherwise nothing is saved.
            if (GVar.Auth.CheckAuth("StockDailyEditListReportUC", J3Main.DbObject.AuthorityType.INPUT, false, true, true) == false)
            {
                e.Handled = true; return;
            }

            string sQuery = string.Empty;

            StringBuilder SB = new StringBuilder();

            // Compare <= 0 rejects a date on or before the last closing date, including the
            // closing date itself.
            if (System.DateTime.Compare(dtPicker.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return;
            }

            // Compares the raw text, so only an exact "0" or an empty box is caught here.
            if (editQtyTxtBox.Text == "0" || editQtyTxtBox.Text == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04939, GMod.GetApplicationProductName());
                return;
            }

            // Takes the chosen storehouse and, with WMS, the chosen rack codes for the stock
            // updates below.
            m_scode = cmbStoreHouse.SelectedValue.ToString();

            if(GVar.ConfigDB.AddonWms == true) {
                m_rcode = cmbRack.SelectedValue.ToString();
                m_rccode = cmbRackCase.SelectedValue.ToString();
            }

            // In ADDNEW mode there is no old quantity, so "0" makes the later difference equal to
            // the new quantity.
            if (m_oldQty == string.Empty)
                m_oldQty = "0";

            if (m_SaveMode == SaveMode.ADDNEW)
            {
                // Column list for the insert. The values appended below must follow the same
                // order.
                sQuery = string.Format("INSERT INTO {0} (" +
                    "dealdate, ocode, scode, pcode, qty, price, remarks, data_created, data_creator, data_updater",
                    "stock_edit");

                // The rack columns and their values are both added only under WMS, so the column
                // and value counts stay equal.
                if (GVar.ConfigDB.AddonWms == true) {
                    sQuery += " , rcode";
                    sQuery += " , rccode";
                }
                    sQuery += ") VALUES(";

                // The date is quoted here by hand and sent with the N variant.
                GVar.Db.InsertAppendN(SB, "'" + dtPicker.DateTime.ToString("yyyy-MM-dd") + "'");
                GVar.Db.InsertAppendA(SB, m_ocode);
                GVar.Db.InsertAppendA(SB, m_dataRow["scode"]);
                GVar.Db.InsertAppendA(SB, m_dataRow["pcode"]);
                GVar.Db.InsertAppendA(SB, editQtyTxtBox.Value);
                GVar.Db.InsertAppendA(SB, priceTxtBox.Value);
                GVar.Db.InsertAppendA(SB, remarksTxtBox.Text);
                // NOW() goes through the N variant as a raw SQL expression, so the database fills
                // the creation time.
                GVar.Db.InsertAppendN(SB, "NOW()");
                GVar.Db.InsertAppendN(SB, GVar.LoginUser.UserCode);
                GVar.Db.InsertAppendN(SB, GVar.LoginUser.UserCode);
                if (GVar.ConfigDB.AddonWms == true) {
                    GVar.Db.InsertAppendA(SB, m_dataRow["rcode"]);
                    GVar.Db.InsertAppendA(SB, m_dataRow["rccode"]);
                }

                SB.Append(")");
                sQuery += SB.ToString();
            }
            else if (m_SaveMode == SaveMode.EDIT)
            {
                // Updates date, quantity, price and remarks. The WHERE uses the row's original
                // dealdate, not the picker's, together with pcode, ocode, scode, nidx and, under
                // WMS, the rack codes.
                sQuery = string.Format("UPDATE {0} SET ", "stock_edit");
                GVar.Db.UpdateAppendA(SB, "dealdate", dtPicker.DateTime.ToString("yyyy-MM-dd"));
                GVar.Db.UpdateAppendN(SB, "qty", editQtyTxtBox.Value);
                GVar.Db.UpdateAppendN(SB, "price", priceTxtBox.Value);
                GVar.Db.UpdateAppendA(SB, "remarks", remarksTxtBox.Text);
                if(GVar.ConfigDB.AddonWms == true) {
                    SB.AppendFormat(" WHERE pcode = {0} AND dealdate = {1} AND ocode = {2} AND scode = {3} AND nidx = {4} AND rcode = {5} AND rccode = {6}",
                        m_dataRow["pcode"].ToString(), "'" + System.DateTime.Parse(m_dataRow["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'",
                        m_ocode, m_dataRow["scode"].ToString(), m_nidx,
                        m_dataRow["rcode"].ToString(), m_dataRow["rccode"].ToString() );
                } else {
                    SB.AppendFormat(" WHERE pcode = {0} AND dealdate = {1} AND ocode = {2} AND scode = {3} AND nidx = {4}",
                        m_dataRow["pcode"].ToString(), "'" + System.DateTime.Parse(m_dataRow["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'",
                        m_ocode, m_dataRow["scode"].ToString(), m_nidx);
                }
                sQuery += SB.ToString();
            }

            // -1 means the statement failed; return before any stock or repair-list change.
            if (GVar.Db.ExecuteNonQuery(sQuery) == -1)
                return;

            // Stores the last insert ID so GetNidx returns the new record's key after an insert.
            m_nidx = GVar.Db.GetLastInsertID().ToString();

            //창고변경
            if (m_scode != cmbStoreHouse.SelectedValue.ToString())
            {
                if(GVar.ConfigDB.AddonWms == true) {
                    J3Main.DbObject.StockCurrentTable.UpdateQty(GVar.Db, int.Parse(m_dataRow["pcode"].ToString()),
                        (double.Parse(m_oldQty) * -1), int.Parse(m_scode), int.Parse(m_ocode), false, false,
                        int.Parse(m_rcode), int.Parse(m_rccode), -1);
                    J3Main.DbObject.StockCurrentTable.UpdateQty(GVar.Db, int.Parse(m_dataRow["pcode"].ToString()),
                        double.Parse(editQtyTxtBox.Value.ToString()), int.Parse(m_scode), int.Parse(m_ocode), false, false,
                        int.Parse(m_rcode), int.Parse(m_rccode), -1);
                } else {
                    J3Main.DbObject.StockCurrentTable.UpdateQty(GVar.Db, int.Parse(m_dataRow["pcode"].ToString()),
                        (double.Parse(m_oldQty) * -1), int.Parse(m_scode), int.Parse(m_ocode), false, false,
                        -1, -1, -1);
                    J3Main.DbObject.StockCurrentTable.UpdateQty(GVar.Db, int.Parse(m_dataRow["pcode"].ToString()),
                        double.Parse(editQtyTxtBox.Value.ToString()), int.Parse(m_scode), int.Parse(m_ocode), false, false,
                        -1, -1, -1);
                }
            }
            else
            {
                // Same storehouse: only the difference is applied. Example: old "5", new 8 gives
                // +3; old "5", new 2 gives -3. The numeric check then skips zero differences such
                // as "5" against "5.0".
                if (m_oldQty != editQtyTxtBox.Value.ToString())
                {
                    double diffValue = double.Parse(editQtyTxtBox.Value.ToString()) - double.Parse(m_oldQty);
                    if(diffValue != 0) {
                        if(GVar.ConfigDB.AddonWms == true) {
                            J3Main.DbObject.StockCurrentTable.UpdateQty(GVar.Db, int.Parse(m_dataRow["pcode"].ToString()),
                                diffValue, int.Parse(m_scode), int.Parse(m_ocode), false, false,
                                int.Parse(m_rcode), int.Parse(m_rccode), -1);
                        } else {
                            J3Main.DbObject.StockCurrentTable.UpdateQty(GVar.Db, int.Parse(m_dataRow["pcode"].ToString()),
                                diffValue, int.Parse(m_scode), int.Parse(m_ocode), false, false,
                                -1, -1, -1);
                        }
                    }
                }
            }

            // Records a repair-list entry of type 4 for this product and the saved date.
            J3Main.DbObject.RepairListTable.InsertList(GVar.Db, 4, int.Parse(m_dataRow["pcode"].ToString()),
                dtPicker.DateTime.ToString("yyyy-MM-dd"),
                false);

            // A true DialogResult closes the dialog and tells the caller to read the getters.
            this.DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 with no modifier keys saves through the button, so all the same checks run.
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #region 함수
        /// <summary>
        /// 상품 정보 설정.
        /// </summary>
        public void SetProductInformation(DataRow _Row, string _ocode)
        {
            // Must be called before the window is shown, because Window_Loaded and saving read
            // these fields.
            m_dataRow = _Row;
            m_ocode = _ocode;
        }

        /// <summary>
        /// 저장 모드 설정.
        /// </summary>
        public void SetFormMode(SaveMode _mode)
        {
            // Adds a mode suffix to the title; any other mode leaves the title as it is.
            switch (_mode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04938;
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    break;
            }

            // Stored after the title change; Window_Loaded and btnSave_Click branch on it.
            m_SaveMode = _mode;
        }

        /// <summary>
        /// 수정된 일자 조회.
        /// </summary>
        public string GetEditDealdate()
        {
            // Same yyyy-MM-dd format as the saved dealdate.
            return dtPicker.DateTime.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 수정된 창고 코드 조회.
        /// </summary>
        public string GetEditStoreHouseCode()
        {
            // Reads the selected storehouse code after the dialog closes.
            return cmbStoreHouse.SelectedValue.ToString();
        }

        /// <summary>
        /// 수정된 수량 조회.
        /// </summary>
        public string GetEditQty()
        {
            return editQtyTxtBox.Value.ToString();
        }

        /// <summary>
        /// 수정된 가격 조회.
        /// </summary>
        public string GetEditPrice()
        {
            return priceTxtBox.Value.ToString();
        }

        /// <summary>
        /// 수정된 적요 조회.
        /// </summary>
        public string GetEditRemarks()
        {
            return remarksTxtBox.Text;
        }

        /// <summary>
        /// 재고조정 인덱스 얻기.
        /// </summary>
        public string GetNidx()
        {
            // After a save this holds the last insert ID, not the value GetDispRec loaded.
            return m_nidx;
        }

        /// <summary>
        /// 수정된 랙 코드 조회
        /// </summary>
        public string GetEditRackCode() {
            // Without WMS the rack pickers have no items, so an empty string is returned instead.
            if(GVar.ConfigDB.AddonWms == true) {
                return cmbRack.SelectedValue.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 수정된 랙 셀 코드 조회
        /// </summary>
        public string GetEditRackCaseCode() {
            // Same rule as GetEditRackCode: an empty string when WMS is off.
            if(GVar.ConfigDB.AddonWms == true) {
                return cmbRackCase.SelectedValue.ToString();
            }
            return string.Empty;
        }
        #endregion

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Checks authority again once the window is shown and closes it if INPUT rights are
            // missing.
            if (GVar.Auth.CheckAuth("StockDailyEditListReportUC", J3Main.DbObject.AuthorityType.INPUT, false, true, true) == false)
            {
                Close(); return;
            }
        }
    }
}
