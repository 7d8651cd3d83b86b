/*
 * Shows the price history of past sale or purchase lines, read from the database into a grid. The
 * constructor loads the form settings and the grid settings. Window_Loaded then chooses the master
 * and detail tables from the business mode, sets the price label and restores the checkbox states.
 * Queries rely on those table names, so they must run after loading. The query button loads the
 * joined rows into m_dtTable and binds them to the grid, and closing saves the settings and grid
 * layout.
 */
using System;
using System.Data;
using System.Windows;

using J3Main.Properties;

using MjLib;
using MjLib.DB;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjWpfControls;



namespace J3Main
{
    public partial class SPriceListWindow : Window
    {
        #region Fields

        /// <summary>
        /// Holds the rows bound to dataGrid1; each query disposes the old table and replaces it.
        /// </summary>
        private DataTable       m_dtTable;

        /// <summary>
        /// Form settings keyed by the class name; they also persist the two checkbox states.
        /// </summary>
        private IConfigManager  m_cfgForm;
        /// <summary>
        /// Grid settings keyed by the form settings' ID, so they can only be fetched after
        /// m_cfgForm exists.
        /// </summary>
        private IConfigManager  m_cfgGrid;


        #endregion

        #region Properties

        // 매입/매출
        private BizMode M_BizMode;

        // 0 : 한건만, 1: 전체비교
        private int M_iMode;


        // Master Table명 (sale_m, buy_m)
        private string M_sTblName_M;

        // Detail Table명 (sale_d, buy_d)
        private string M_sTblName_D;

        public double M_fResult;
        public int M_iCcode;
        public int M_iPcode;

        #endregion

        #region Constructors


        /// <summary>
        /// With _iMode 1 (the default), a query also calls RefreshSheet_Mutil and the window shows
        /// grp2 at width 915; with 0, grp2 is collapsed and the width is 633.
        /// </summary>
        public SPriceListWindow(BizMode _bizmode,int _iMode = 1)
        {
            InitializeComponent();
            
            m_cfgForm   = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid   = GMod.GetUserGridConfig(m_cfgForm.GetID());
            M_BizMode = _bizmode;
            M_iMode = _iMode;
            // The table names stay empty until Window_Loaded sets them from the business mode.
            M_sTblName_M = "";
            M_sTblName_D = "";

            

        }

        #endregion

        #region Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any table names or controls
            // are set up.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            {
                // Any mode other than SALE takes the purchase branch.
                if (M_BizMode == BizMode.SALE)
                {
                    M_sTblName_M = "sale_m";
                    M_sTblName_D = "sale_d";
                    txt_PriceNm.Text = Properties.Resources.Str01908;
                }
                else // BizMode.BUY
                {
                    M_sTblName_M = "buy_m";
                    M_sTblName_D = "buy_d";
                    txt_PriceNm.Text = Properties.Resources.Str01907;
                    // Users without permission to see purchase prices get both the price label and
                    // its value collapsed.
                    if (!GVar.Auth.IsShowBuyPrice)
                    {
                        txt_PriceNm.Visibility = System.Windows.Visibility.Collapsed;
                        txt_Price.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }

                Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, M_BizMode, true);

                // Reads back the text that the click handlers stored with IsChecked.ToString(),
                // defaulting to "False".
                chkOnlyCngView.IsChecked = Boolean.Parse(m_cfgForm.GetValue(chkOnlyCngView.Name, false.ToString()));
                chkShowAllCust.IsChecked = Boolean.Parse(m_cfgForm.GetValue(chkShowAllCust.Name, false.ToString()));
                dtpDate.ToDay();
                InitSpread();


            }
           
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // Formats the price column as a number, with the decimal places from the database
            // options.
            dataGrid1.SetColumnTypeNumber($"{PriceListCol.price}", GVar.ConfigDB.OptPriceDecNum);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (M_iMode == 0)
            {
                grp2.Visibility = System.Windows.Visibility.Collapsed;
                this.Width = 633;
            }
            else
            {
                grp2.Visibility = System.Windows.Visibility.Visible;
                this.Width = 915;
            }
            dtpDate.Focus();
        }
       


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Escape)
            {
                // Only a bare Escape closes the window; Escape with any modifier key passes
                // through.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    Modules.ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                }
            }
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {

        
            // The single-item refresh always runs; the comparison refresh is added only in mode 1.
            RefreshSheet();
            if(M_iMode == 1)
            {
                RefreshSheet_Mutil();
            }
        }

        private void chkOnlyCngView_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue(chkOnlyCngView.Name, chkOnlyCngView.IsChecked.ToString());
        }

        private void chkShowAllCust_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue(chkShowAllCust.Name, chkShowAllCust.IsChecked.ToString());
        }



        /// <summary> 닫기 버튼 </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        #endregion

        #region Private Methods

        private string GetSqlSelect()
        {
            string sSql = string.Empty;

            sSql += " select m.dealdate, d.qty, d.price, c.code, c.comp_name";
            sSql += " from " + M_sTblName_M + " as m ";
            sSql += " inner join " + M_sTblName_D + " as d on m.midx = d.midx ";
            sSql += " inner join customers as c on m.ccode = c.code ";

            return sSql;

         
        }

        /// <summary>
        /// 품목단가추이
        /// </summary>
        void RefreshSheet()
        {
            string sSql = GetSqlSelect();
            string sWhere = string.Empty;

            // 매입/매출공통조건

            sWhere += string.Format(" and biztype = {0}", (int)this.M_BizMode);                             // 매입/매출 별
            sWhere += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);

         

            if (sWhere != string.Empty)
            {
                // Substring(4) drops the leading " and". For example, " and biztype = 1 and ocode
                // = 3" becomes " WHERE biztype = 1 and ocode = 3".
                sSql += " WHERE" + sWhere.Substring(4);
            }

            sSql += " order by seq asc";

            if (m_dtTable != null)
            {
                // Frees the previous result before a new table takes its place.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSql);

            // If no table comes back, the key setup and grid binding are skipped.
            if (m_dtTable == null)
                return;

            // Sets seq as the table's primary key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "seq");
            dataGrid1.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// 전체비교
        /// </summary>
        void RefreshSheet_Mutil()
        {
           
        }


        /// <summary> 선택 버튼 핸들러</summary>
        private bool DataSelect()
        {
            return true;
        }

        #endregion
     
    }
    /// <summary>
    /// Grid column field names; the member name is turned into text, as with price in InitSpread.
    /// </summary>
    enum PriceListCol
    {
        seq, dealdate, price, qty, cname, ccode
    }

}
