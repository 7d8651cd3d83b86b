/*
 * Find dialog that lists the customers linked to a single product in product_buy, identified by
 * the Ocode and Pcode in its Params. The constructor prepares the params, the user configs, a
 * search setup window and a FindWindowHelper. Loaded initializes the controls. ContentRendered
 * runs the first query and lets the helper decide whether to close, select at once or stay open.
 * Querying, selecting and reading the results all go through the helper, which also backs the
 * IFindWindow methods a caller uses afterwards.
 */
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;

namespace J3Main
{
	/// <summary>
	/// ProductBuyCodeFindWindow.xaml에 대한 상호 작용 논리입니다.
	/// </summary>
	public partial class ProductBuyCodeFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Never null after the constructor; a missing or wrong-typed argument leaves default
        /// params with Ocode and Pcode at 0.
        /// </summary>
        private ProductBuyCodeFindWindow.Params m_parms;
        private FindWindowHelper m_helper;
        private MjWpfForms.FindSetupWindow m_FindSetupWindow;
        private ProductBuyCodeTable m_dbObject;

        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        public ProductBuyCodeFindWindow(object _parms)
		{
			this.InitializeComponent();
            if (_parms == null || !(_parms is ProductBuyCodeFindWindow.Params))
            {
                this.m_parms = new ProductBuyCodeFindWindow.Params("");
            }
            else
            {
                this.m_parms = (ProductBuyCodeFindWindow.Params)_parms;
            }

            string configFormId = this.GetType().Name;

            this.m_dbObject = new ProductBuyCodeTable(GVar.Db);

            // The grid config and the search setup config are both keyed from this config's ID;
            // the setup config uses the ID plus "_FindSetup".
            this.m_cfgForm = GMod.GetUserConfig(configFormId, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

            // 찾기 셋업 창
            this.m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            // Every query, selection and result in this window is handled by this helper.
            this.m_helper = new FindWindowHelper(this, this.dataGrid1, "주 매입처 검색창", this.m_dbObject, this.m_FindSetupWindow, this.m_cfgForm, "a");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.InitControls() == false)
            {
                this.Close();
            }
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
        }

        /// <summary>
        /// 윈도우가 그려진 후
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // The sheet is filled before FormShownCommon runs, and that call's result decides what
            // happens to the window next.
            RefreshSheet(true);

            switch (this.m_helper.FormShownCommon(this.m_parms))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    this.Close();
                    break;
                case FindWindowHelper.FindResult.SELECTED:
                    this.DataSelect();
                    break;
                // Like CLOSE, this result closes the window without selecting anything.
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    this.Close();
                    break;

                case FindWindowHelper.FindResult.SHOW_DIALOG:
                    break;
            }
        }

        // 윈도우가 닫히기 전에 발생
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The setup window is owned here, so it is closed together with this window.
            this.m_FindSetupWindow.Close();

            GMod.WindowClosingCommon(this, m_cfgForm);

            this.dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Only a bare Escape or F5 is handled: Escape closes the window through
                    // btnClose, and F5 runs the query again through btnQuery.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                default: break;
            }
        }

        private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        private void btnSelect_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DataSelect();
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double click selects the row.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(this.btnSelect);
            return;
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marking Enter as handled stops the grid's default Enter behavior, so the key
                // selects the current row.
                e.Handled = true;
                ControlsUtil.PerformClick(this.btnSelect);
            }
        }

        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter in the search box runs the query instead of selecting.
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                return;
            }
        }

        #region [주요 함수들]
        private bool InitControls()
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                return false;
            }

            InitSpread();

            // The search box starts with the FindText from the params.
            this.txtFind.Text = m_parms.FindText;

            return true;
        }
        private void RefreshSheet(bool _isFirstQuery = false)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("SELECT a.ocode, a.pcode, a.ccode, b.comp_name, b.code1 ");
            strSql.Append(" FROM product_buy AS a");
            strSql.Append(" INNER JOIN customers AS b ON a.ccode=b.code");
            // Ocode and Pcode are integers formatted directly into the SQL. For example, Ocode 3
            // and Pcode 120 give "WHERE a.ocode = 3   AND a.pcode = 120"; the default params query
            // for 0 and 0.
            strSql.AppendFormat(" WHERE a.ocode = {0}", m_parms.Ocode);
            strSql.AppendFormat("   AND a.pcode = {0}", m_parms.Pcode);
            // Rows with the higher main_yn value come first, and ties are ordered by customer
            // code.
            strSql.Append(" ORDER BY a.main_yn DESC, b.code");

            m_helper.RefreshSheetCommon(strSql.ToString());
        }

        /// <summary>
        /// 선태된 자료를 가져옮
        /// </summary>
        /// <returns></returns>
        private bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }
        #endregion


        #region [IFindWindow 멤버]

        public DataRow GetResultRow()
        {
            // The chosen row is read from the helper once selection is done.
            return m_helper.GetResultRowCommon();
        }

        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        public string GetResultCallType()
        {
            return m_helper.CallType;
        }
        #endregion

        #region [Params]
        /// <summary>
        /// Adds the product keys Ocode and Pcode to the base search text; both start at 0.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public int Ocode { get; set; }
            public int Pcode { get; set; }

            /// <summary>
            /// DialogParms 생성자
            /// </summary>      
            public Params(string _findText = "") : base(_findText)
            {
                this.Ocode = 0;
                this.Pcode = 0;
            }

        }
        #endregion
    }
}
