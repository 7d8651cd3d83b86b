/*
 * Shows, in two grids, buy or sale detail lines tied to one slip line through their
 * origin_midx/origin_seq links. The full Refresh overload stores the mode, the sale type and two
 * (midx, seq) pairs, picks the buy or sale tables, builds SQL and binds the results. For a
 * return-category sale type, dataGrid1 shows the original line and dataGrid2 the return lines that
 * point to it, narrowed to the current line unless chkAll is checked. For other sale types only
 * dataGrid2 is filled, with the lines whose origin is the given line. The parameterless Refresh
 * replays the stored arguments, so the full overload must run first.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// ReturnSlip.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReturnSlip : UserControl
    {
        /// <summary>
        /// Set by the full Refresh from the mode: buy_m/buy_d for BUY and sale_m/sale_d for
        /// anything else. They stay null until the first Refresh.
        /// </summary>
        private String MST_TABLE_NAME;
        private String DET_TABLE_NAME;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        private System.Data.DataTable m_dtTableOrgin;
        private System.Data.DataTable m_dtTableReturn;

        private BizMode m_bizMode;

        /// <summary>
        /// The line the lookup starts from (origin pair). The _This pair is the line currently
        /// open, used to flag or narrow rows.
        /// </summary>
        private int m_paMastIndex;
        private int m_paDetSeq;
        private int m_paMastIndex_This;
        private int m_paDetSeq_This;

        private SaleType m_saleType;

        public ReturnSlip()
        {
            // In the designer the constructor returns early, so no components, config or grid
            // setup exist there.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            InitializeComponent();
            // The grid config is looked up by the form config's ID, so the form config must be
            // loaded first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // InitControls runs again once, from Border_IsVisibleChanged, the first time the
            // border becomes visible.
            InitControls();
        }

        public void ClosingSaveLayout()
        {
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        private bool InitControls()
        {
            InitSpread();

            return true;
        }
        
        private void InitSpread()
        {
            // DataGrid Column Setting
            dataGrid1.SetColumnHidden("const_name",     !GVar.ConfigDB.AddonProjectManage);
            // Box, piece and bowl columns are shown only when those unit options are on. Project
            // name is shown only with the project add-on.
            dataGrid1.SetColumnHidden("packqty",        !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("box_qty",        !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("pce_qty",        !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowlpackqty",    !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("bowl_qty",       !GVar.IsBowlUse);
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            
            // Box, piece and bowl counts are whole numbers. Quantity, price and amounts take their
            // decimal places from the DB config.
            dataGrid1.SetColumnTypeNumber("box_qty",    0);
            dataGrid1.SetColumnTypeNumber("pce_qty",    0);
            dataGrid1.SetColumnTypeNumber("bowl_qty",   0);
            dataGrid1.SetColumnTypeNumber("qty",        GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price",      GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("sup_amt",    GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("vat",        GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("dc",         GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt",    GVar.ConfigDB.OptAmtDecNum);

            dataGrid2.SetColumnHidden("packqty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage);
            dataGrid2.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid2.SetMjStyle(m_cfgGrid, this);

            dataGrid2.SetColumnTypeNumber("box_qty", 0);
            dataGrid2.SetColumnTypeNumber("pce_qty", 0);
            dataGrid2.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(CodeType.TaxType);
            cmbColTaxType2.ItemsSource = GMod.GetCodeDictionary(CodeType.TaxType);
            // Restores the saved "show all" choice, defaulting to "True" when the key is absent.
            // chkAll_Click writes it back.
            chkAll.IsChecked = bool.Parse(m_cfgForm.GetValue("반품정보_전체보기", true.ToString()));       
        }


        public void Refresh_Clear()
        {
            dataGrid1.ItemsSource = null;
            dataGrid2.ItemsSource = null;
            // Also hides chkAll. A later Refresh sets its visibility again from the sale type.
            chkAll.Visibility = Visibility.Collapsed;
        }

        public void Refresh()
        {
            // Replays the arguments saved by the last full Refresh. Before that call they are the
            // field defaults.
            Refresh(m_bizMode, m_saleType, m_paMastIndex, m_paDetSeq, m_paMastIndex_This, m_paDetSeq_This);
        }

        /// <summary>
        /// Marks that InitControls has already run from the visibility handler.
        /// </summary>
        bool isCreated = false;

        /// <summary>
        /// _midx/_seq identify the current line. Their default of 0 leaves the isthisslip flag and
        /// the narrowing filter at 0.
        /// </summary>
        public void Refresh(BizMode _bizmode, SaleType _saleType, int _orgin_midx, int _orgin_seq, int _midx=0, int _seq=0)
        {
            m_bizMode = _bizmode;
            m_saleType = _saleType;

            // Any mode other than BUY is handled as SALE, for the control name and the tables.
            if(m_bizMode == BizMode.BUY)
            {
                this.Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_m";
                DET_TABLE_NAME = "buy_d";
            }
            else
            {
                this.Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_m";
                DET_TABLE_NAME = "sale_d";
            }

            m_paMastIndex = _orgin_midx;
            m_paDetSeq = _orgin_seq;
            m_paMastIndex_This = _midx;
            m_paDetSeq_This = _seq;

            dataGrid1.ItemsSource = null;
            dataGrid2.ItemsSource = null;

            StringBuilder sqlSB = new StringBuilder();
            sqlSB.Append("select m.dealdate, m.dealnum");
            sqlSB.Append(", d.scode, d.charge_code");
            sqlSB.Append(", d.pcode, d.pname, d.pnorm, d.box_qty, d.pce_qty, d.qty, d.bowl_qty");            
            sqlSB.Append(", d.price, d.sup_amt, d.vat, d.dc, d.tot_amt");
            sqlSB.Append(", d.tax_type, d.remarks, d.midx, d.seq");
            sqlSB.Append(", d.data_created, d.data_creator, d.data_updated, d.data_updater");
            sqlSB.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit");
            sqlSB.Append(", e.name AS charge_name");
            sqlSB.Append(", s.name as sname");
            sqlSB.Append(", g.const_name");
            // isthisslip is 1 only on the row that is the current line. For example, with _midx=12
            // and _seq=3, only the row with midx 12 and seq 3 gets 1.
            sqlSB.AppendFormat(", CASE WHEN  d.midx = {0} AND d.seq = {1} THEN 1 ", m_paMastIndex_This, m_paDetSeq_This);//반품된 대상 인지 여부
            sqlSB.Append(" ELSE 0 END AS isthisslip ");
            sqlSB.AppendFormat(" from {0} m", MST_TABLE_NAME);
            sqlSB.AppendFormat(" inner join {0} d on m.midx = d.midx", DET_TABLE_NAME);
            sqlSB.Append(" inner join product_m p on d.pcode=p.code");
            sqlSB.Append(" inner join employees e on d.charge_code=e.code");
            sqlSB.Append(" inner join storehouses s on d.scode=s.code");
            sqlSB.Append(" inner join constrt g on d.gcode=g.code");

            // Built only for the return category. It copies the shared select and joins before
            // sqlSB gets its WHERE.
            StringBuilder sqlSB2 = new StringBuilder();
            SaleTypesCategory saleTypeCategory = GMod.GetSaleTypesCategory(m_saleType);
            if (saleTypeCategory == SaleTypesCategory.ReturnCategory)
            {
                sqlSB2.Append(sqlSB.ToString());
                sqlSB2.AppendFormat(" WHERE d.origin_midx = {0}", m_paMastIndex);
                sqlSB2.AppendFormat(" AND d.origin_seq = {0}", m_paDetSeq);

                chkAll.Visibility = Visibility.Visible;
                // IsChecked is a nullable bool, so only an explicit false narrows dataGrid2 to the
                // current return line. Null behaves like checked.
                if (chkAll.IsChecked == false)
                {
                    sqlSB2.AppendFormat(" AND d.midx = {0}", m_paMastIndex_This);
                    sqlSB2.AppendFormat(" AND d.seq = {0}", m_paDetSeq_This);
                }

                // In the return case the first query fetches the original line itself: the row
                // whose own (midx, seq) is the origin pair.
                sqlSB.AppendFormat(" WHERE d.midx = {0}", m_paMastIndex);
                sqlSB.AppendFormat(" AND d.seq = {0}", m_paDetSeq);
            }
            else
            {
                chkAll.Visibility = Visibility.Collapsed;

                // Otherwise the given line is treated as the original. The query fetches every
                // line recorded with it as origin, that is, its returns.
                sqlSB.AppendFormat(" WHERE d.origin_midx = {0}", m_paMastIndex);
                sqlSB.AppendFormat(" AND d.origin_seq = {0}", m_paDetSeq);
            }

            string sOrder = string.Empty;
            // Both queries get the same ordering. Outside the return category sqlSB2 holds only
            // this clause and is never run.
            sOrder = " ORDER BY m.dealdate, d.midx, d.seq";
            sqlSB.Append(sOrder);
            sqlSB2.Append(sOrder);            

            string sSQL1 = sqlSB.ToString();
            string sSQL2 = sqlSB2.ToString();

            if (saleTypeCategory == SaleTypesCategory.ReturnCategory)
            {
                // Empties the previous table before it is replaced by the new query result.
                if (m_dtTableOrgin != null)
                    m_dtTableOrgin.Clear();

                m_dtTableOrgin = GVar.Db.GetDataTable(sSQL1, true, false);
                dataGrid1.ItemsSource = m_dtTableOrgin;

                if (m_dtTableReturn != null)
                    m_dtTableReturn.Clear();

                // In the return case the second query feeds dataGrid2, with the optional narrowing
                // to the current line.
                m_dtTableReturn = GVar.Db.GetDataTable(sSQL2, true, false);
                dataGrid2.ItemsSource = m_dtTableReturn;
            }
            else
            {
                if (m_dtTableReturn != null)
                    m_dtTableReturn.Clear();

                // Outside the return category sSQL1 goes to dataGrid2, and dataGrid1 stays unbound
                // after the reset above.
                m_dtTableReturn = GVar.Db.GetDataTable(sSQL1, true, false);
                dataGrid2.ItemsSource = m_dtTableReturn;
            }            
        }

        private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isVisible = (bool)e.NewValue;
            // Runs InitControls only on the first change to visible. Later show and hide cycles do
            // nothing.
            if( isVisible && !isCreated)
            {
                InitControls();
                isCreated = true;
            }
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
            // Saves both grid layouts when the border unloads, like ClosingSaveLayout.
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        private void chkAll_Click(object sender, RoutedEventArgs e)
        {
            // Saves the new checkbox state first, then re-runs the last query so dataGrid2
            // switches between all returns and the current one.
            m_cfgForm.SetValue("반품정보_전체보기", chkAll.IsChecked.ToString());
            Refresh();
        }

        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // The layout is saved on column change and mouse leave, so size and order changes
            // persist without an explicit close.
            dataGrid1.MjSaveLayout();
        }

        private void dataGrid1_MouseLeave(object sender, MouseEventArgs e)
        {
            dataGrid1.MjSaveLayout();
        }

        private void dataGrid2_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            dataGrid2.MjSaveLayout();
        }

        private void dataGrid2_MouseLeave(object sender, MouseEventArgs e)
        {
            dataGrid2.MjSaveLayout();
        }
    }
}
