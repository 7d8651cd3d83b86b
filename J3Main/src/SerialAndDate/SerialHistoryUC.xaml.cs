/*
 * Shows a serial-number history screen with two grids. The top grid lists one row per serial
 * master record that matches the office, storehouse, product-field and serial-number filters.
 * Double-clicking a row fills the second grid with that serial's detail records. The constructor
 * loads per-user form, grid and find-setup configurations, and Window_Loaded runs InitView to fill
 * the combos and register the searchable product columns before the first RefreshSheet.
 * RefreshSheet and RefreshSheet_Seq build the same joined SQL from the current control state; they
 * differ in grouping, in the extra midx condition and in the grid they fill.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

using J3Main.Modules;

namespace J3Main.SerialAndDate
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SerialHistoryUC : MdiChildCommon
    {
        /// <summary>
        /// Column indexes by position: midx is 0, and the later members count up implicitly, so
        /// slip_midx is 1, slip_seq is 2 and slip_type is 3.
        /// </summary>
        public enum COLUMNS
        {
            midx = 0,

            slip_midx,
            slip_seq,
            slip_type,
        }

        ProductTable m_dbObject = null;

        DataTable m_dtTable = null; // 검색된 결과의 데이터테이블(DataGrid바인딩)
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        FindSetupWindow m_FindSetupWindow;

        List<int> mListSlipType = new List<int>();

        public SerialHistoryUC()
        {
            InitializeComponent();
            // Find-setup settings are keyed by the form configuration's ID plus "_FindSetup", so
            // each screen keeps its own search field choices.
            m_dbObject = new ProductTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            mListSlipType = Utill.GetSlipTypeIndexList();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine fails, the window closes before InitView and RefreshSheet
            // run, so no query is issued.
            if (!LoadedCommon(m_cfgForm))   // 기본 Loaded 공통함수 호출
            {
                Close();
                return;
            }

            // InitView must come first because RefreshSheet reads the combo selections and the
            // find-setup fields that InitView sets up.
            InitView();
            RefreshSheet();
        }

        /// <summary>
        /// The office combo is filled before the storehouse combo because the storehouse list is
        /// fetched for the office selected at that moment. Both combos get an ALL top item and
        /// preselect the logged-in user's own codes.
        /// </summary>
        private void InitView() // ComboBox 채우기. Load 함수 안에서 호출됨
        {
            // 본사콤보
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // 창고콤보
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(Convert.ToInt32(cmbOffice.SelectedValue)), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // Each AddA registers a product_m column under a display label as a LIKE search field;
            // the column names are later used in the SQL built by GetSQL.
            m_FindSetupWindow.AddA("pm.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.LIKE, true);
            // Bowl barcode fields are only offered when bowl use is switched on.
            if (GVar.IsBowlUse)
            {
                m_FindSetupWindow.AddA("pm.bowl_bcode1", Properties.Resources.Str02957, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow.AddA("pm.bowl_bcode2", Properties.Resources.Str02958, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow.AddA("pm.bowl_bcode3", Properties.Resources.Str02960, FindSetupWindow.OperatorType.LIKE, true);
            }
            // Ten user-defined fields are always registered. The label comes from the
            // configuration value for that index, or falls back to a resource text plus the index:
            // for example, i = 3 with no configured name gives Str01794 followed by "3".
            for (int i = 1; i <= 10; i++)
            {
                //[12]사용자추가항목
                string userName = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (userName != string.Empty)
                {
                    m_FindSetupWindow.AddA("pm.user_define" + i.ToString(), userName, FindSetupWindow.OperatorType.LIKE, true);
                }
                else
                {
                    m_FindSetupWindow.AddA("pm.user_define" + i.ToString(), Properties.Resources.Str01794 + i.ToString(), FindSetupWindow.OperatorType.LIKE, true);
                }
            }

            // The godo5_code field is only searchable when that add-on is enabled in the
            // configuration.
            if (GVar.ConfigDB.AddonGodo5)
            {
                m_FindSetupWindow.AddA("pm.godo5_code", "고도몰5자체코드", FindSetupWindow.OperatorType.LIKE, true);
            }

            m_FindSetupWindow.AddA("pm.note", Properties.Resources.Str14203, FindSetupWindow.OperatorType.LIKE, true);
            // Recent settings are loaded only after every field has been registered.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            // The slip-type combo is keyed by sbyte values.
            CreateList<sbyte>();
        }

        /// <summary>
        /// Pairs each slip-type index with the title at the same position and converts the index to
        /// T with Convert.ChangeType. For example, index 5 becomes (sbyte)5 for T = sbyte, while an
        /// index outside -128..127 throws an OverflowException. The title list must be at least as
        /// long as the index list, or the indexer throws.
        /// </summary>
        private void CreateList<T>()
        {
            List<KeyValuePair<T, string>> itemsSource = new List<KeyValuePair<T, string>>();
            for (int i = 0; i < Utill.GetSlipTypeIndexList().Count; i ++)
            {
                itemsSource.Add(new KeyValuePair<T, string>((T)Convert.ChangeType(Utill.GetSlipTypeIndexList()[i], typeof(T)), Utill.GetSlipTypeTitleList()[i]));
            }
            cmbSliptype.ItemsSource = itemsSource;
        }

        /// <summary>
        /// Builds the same index/title pairs as CreateList, but keeps the keys as int without
        /// conversion.
        /// </summary>
        private void CreateListMDB()
        {
            List<KeyValuePair<int, string>> itemsSource = new List<KeyValuePair<int, string>>();
            for (int i = 0; i < Utill.GetSlipTypeIndexList().Count; i++)
            {
                itemsSource.Add(new KeyValuePair<int, string>(Utill.GetSlipTypeIndexList()[i], Utill.GetSlipTypeTitleList()[i]));
            }
            cmbSliptype.ItemsSource = itemsSource;
        }

        /// <summary>
        /// Doubles each backslash first and then each single quote, so the value can sit inside a
        /// quoted SQL literal: a'b becomes a''b.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 검색조건을 통하여 그리드 채우기
        /// </summary>
        private void RefreshSheet()
        {
            string strQuery = "";

            // Selects product, serial, slip and creator columns. createPosition is always an empty
            // string, and slip_type_title starts out as the raw slip_type value.
            strQuery = "SELECT pm.code1 as pcode, pm.name as pname, sm.midx, sm.serialno, ";
            strQuery += " sd.slip_type as slip_type_title,";
            strQuery += " o.comp_name, sh.name AS sName, sd.data_created, e.name AS data_creator, '' AS createPosition, sd.slip_midx, sd.slip_seq, sd.slip_type, sd.seq ";
            // Customers are LEFT JOINed, so detail rows without a customer are kept and comp_alias
            // comes out empty instead of NULL.
            strQuery += ",  IFNULL(c.comp_alias, '') AS comp_alias";
            // out_yn 0 is shown as the first label and any other value as the second.
            strQuery += ",  IF(sm.out_yn = 0, '입고', '출고') AS out_yn";
            strQuery += " FROM serial_m AS sm";
            strQuery += " INNER JOIN serial_d AS sd ON sm.midx = sd.midx";
            strQuery += " INNER JOIN offices AS o ON sd.ocode = o.code";
            strQuery += " INNER JOIN storehouses AS sh ON sd.scode = sh.code";
            strQuery += " INNER JOIN employees AS e ON sd.data_creator = e.code";
            strQuery += " INNER JOIN product_m AS pm ON sm.pcode = pm.code";
            strQuery += " LEFT JOIN customers AS c ON sd.ccode = c.code";
            // WHERE 1=1 lets every later condition be added with a leading AND.
            strQuery += " WHERE 1=1";

            // 본사조건(0:전체)
            if (Convert.ToInt32(cmbOffice.SelectedValue) > 0)
            {
                // 창고조건(0:전체)
                if (Convert.ToInt32(cmbStoreHouses.SelectedValue) > 0)
                {
                    strQuery += string.Format(" AND sd.ocode = {0} AND sd.scode = {1}", cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);
                }
                else
                {
                    strQuery += string.Format(" AND sd.ocode = {0}", cmbOffice.SelectedValue);
                }
            }
            else
            {
                // 창고조건(0:전체)
                if (Convert.ToInt32(cmbStoreHouses.SelectedValue) > 0)
                {
                    strQuery += string.Format(" AND sd.scode = {0}", cmbStoreHouses.SelectedValue);
                }
            }

            // 검색분류조건
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                strQuery += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";
            }

            // The serial number is matched exactly, not with LIKE.
            if (!string.IsNullOrEmpty(txtFindSerial.Text))
            {
                strQuery += string.Format(" AND sm.serialno = '{0}'", EscapeSql(txtFindSerial.Text));
            }

            // Rows with an empty serial number are always left out.
            strQuery += " AND sm.serialno <> '' ";

            // Grouping by sm.midx collapses the joined detail rows into one row per serial master
            // record in the top grid.
            strQuery += " GROUP BY sm.midx";
            strQuery += " ORDER BY sm.serialno, sd.data_created, sd.midx, sd.seq";

            DataTable dt = GVar.Db.GetDataTable(strQuery);
            // A null result leaves the grid as it was. An empty result clears the grid and shows a
            // floating message.
            if (dt != null)
            {
                if(dt.Rows.Count == 0)
                {
                    dataGrid1.ItemsSource = null;

                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                }
                else
                {
                    dataGrid1.ItemsSource = dt;
                }
            }
        }

        /// <summary>
        /// 검색조건을 통하여 그리드 채우기
        /// </summary>
        private void RefreshSheet_Seq(int _midx)
        {
            string strQuery = "";

            strQuery = "SELECT pm.code1 as pcode, pm.name as pname, sm.midx, sm.serialno, ";
            strQuery += " sd.slip_type as slip_type_title, ";
            strQuery += " o.comp_name, sh.name AS sName, sd.data_created, e.name AS data_creator, '' AS createPosition, sd.slip_midx, sd.slip_seq, sd.slip_type, sd.seq ";
            strQuery += ",  IFNULL(c.comp_alias, '') AS comp_alias";
            strQuery += " FROM serial_m AS sm";
            strQuery += " INNER JOIN serial_d AS sd ON sm.midx = sd.midx";
            strQuery += " INNER JOIN offices AS o ON sd.ocode = o.code";
            strQuery += " INNER JOIN storehouses AS sh ON sd.scode = sh.code";
            strQuery += " INNER JOIN employees AS e ON sd.data_creator = e.code";
            strQuery += " INNER JOIN product_m AS pm ON sm.pcode = pm.code";
            strQuery += " LEFT JOIN customers AS c ON sd.ccode = c.code";
            strQuery += " WHERE 1=1";

            // 본사조건(0:전체)
            if (Convert.ToInt32(cmbOffice.SelectedValue) > 0)
            {
                // 창고조건(0:전체)
                if (Convert.ToInt32(cmbStoreHouses.SelectedValue) > 0)
                {
                    strQuery += string.Format(" AND sd.ocode = {0} AND sd.scode = {1}", cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);
                }
                else
                {
                    strQuery += string.Format(" AND sd.ocode = {0}", cmbOffice.SelectedValue);
                }
            }
            else
            {
                // 창고조건(0:전체)
                if (Convert.ToInt32(cmbStoreHouses.SelectedValue) > 0)
                {
                    strQuery += string.Format(" AND sd.scode = {0}", cmbStoreHouses.SelectedValue);
                }
            }

            // 검색분류조건
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                strQuery += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";
            }

            if (!string.IsNullOrEmpty(txtFindSerial.Text))
            {
                strQuery += string.Format(" AND sm.serialno = '{0}'", EscapeSql(txtFindSerial.Text));
            }

            strQuery += " AND sm.serialno <> '' ";

            // _midx is an int, so the appended text is only digits.
            strQuery += " AND sm.midx = " + _midx.ToString();

            strQuery += " ORDER BY sm.serialno, sd.data_created, sd.midx, sd.seq";

            DataTable dt = GVar.Db.GetDataTable(strQuery);
            // Same handling as in RefreshSheet, but the result goes to dataGrid2, so the top grid
            // keeps its rows.
            if (dt != null)
            {
                if (dt.Rows.Count == 0)
                {
                    dataGrid2.ItemsSource = null;

                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                }
                else
                {
                    dataGrid2.ItemsSource = dt;
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Closes the find-setup window together with this screen, then hands the form
            // configuration to ClosingCommon.
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
        }

        // 본사콤보 변경 시
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // 지점설정
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(Convert.ToInt32(cmbOffice.SelectedValue)), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // 없음
        }

        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter runs the search. Handled is set so the key press is not processed any further.
            if (e.Key == Key.Return)
            {
                RefreshSheet();

                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the find-setup window centred on the button, so the user can choose which
            // registered fields the text search uses.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Cancelling the editor makes the slip-type column read-only in the grid.
            if (e.Column == this.serial_slip_type)
            {
                e.Cancel = true;;
            }
        }

        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void dataGrid2_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
        }

        private void tableView1_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {   
        }

        private void chkStockZeroInc_Click(object sender, RoutedEventArgs e)
        {
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with no row selected, or with a selected item that is not a
            // DataRowView, does nothing.
            System.Data.DataRowView rowView = ((MjDataGrid)sender).SelectedItem as DataRowView;
            if (rowView == null)
            {
                return;
            }

            // The row's midx comes from the top query and selects which serial's detail rows fill
            // dataGrid2.
            RefreshSheet_Seq(Convert.ToInt32(rowView["midx"]));
        }
    }
}
