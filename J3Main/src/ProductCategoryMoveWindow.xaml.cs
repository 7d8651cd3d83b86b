// ProductCategoryMoveWindow: moves a middle or small product category (and its small categories) under another parent,
// as productcategorymanagewindow asks for it (no file of the first commit defines it); the move itself is
// ProductCategoryMoveTable.DragDropMoveWithLevelChange.
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class ProductCategoryMoveWindow : Window
    {
        /// <summary>Level (1 middle, 2 small) and code of the category to move, set by the caller.</summary>
        public int Lv_before { get; set; }
        public int Code_before { get; set; }

        private ProductCategoryMoveTable m_dbObject;
        private DataTable m_dtAll;
        private IConfigManager m_cfgForm;

        public ProductCategoryMoveWindow()
        {
            InitializeComponent();
            m_dbObject = new ProductCategoryMoveTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            m_dtAll = GVar.Db.GetDataTable("SELECT code, IFNULL(parent_code, 0) AS parent_code, code2, name, lv, cate1_name FROM product_category ORDER BY code2");
            if (m_dtAll == null)
            {
                Close();
                return;
            }

            // The new parent is a category one level up from the moved one, other than its present parent.
            DataRow[] me = m_dtAll.Select("code = " + Code_before);
            int oldParent = me.Length > 0 ? Convert.ToInt32(me[0]["parent_code"]) : 0;
            DataView dv = new DataView(m_dtAll, string.Format("lv = {0} AND code <> {1}", Lv_before - 1, oldParent), "code2", DataViewRowState.CurrentRows);
            dataGrid1.ItemsSource = dv;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) { Close(); e.Handled = true; }
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) { DataMove(); }
        private void btnOk_Click(object sender, RoutedEventArgs e) { DataMove(); }
        private void btnCancel_Click(object sender, RoutedEventArgs e) { Close(); }

        private void DataMove()
        {
            DataRowView target = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (target == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }
            int parentCode = Convert.ToInt32(target["code"]);

            // The category moves first, then each of its small categories with the moved one as
            // parent, so their code2 follow its new one (ProductCategoryMoveTable).
            if (!m_dbObject.DragDropMoveWithLevelChange(Code_before, Lv_before, parentCode)) return;
            foreach (DataRow child in m_dtAll.Select("parent_code = " + Code_before))
            {
                if (!m_dbObject.DragDropMoveWithLevelChange(Convert.ToInt32(child["code"]), Lv_before + 1, Code_before)) return;
            }
            DialogResult = true;
        }
    }
}
