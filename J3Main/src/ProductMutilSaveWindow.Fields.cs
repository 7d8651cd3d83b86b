/*
 * Holds the shared state of ProductMutilSaveWindow. Each data area pairs a table object with the
 * DataTable it works on, and a bool flag beside each area is kept with that pair. Before-and-after
 * config tables and a child-product table are held alongside.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// ProductMutilSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductMutilSaveWindow : Window
    {
        private const int BARCODE_MAX_LENGTH = 50;

        J3Main.DbObject.ProductTable m_dbObject;
        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        GridControl m_Grid;

        J3Main.DbObject.ProductBuyTable m_dbObject_Product_Buy;
        DataTable m_dtTable_Product_Buy;
        bool m_bBuyTouch;

        J3Main.DbObject.ProductLoadTable m_dbObject_Product_Load;
        DataTable m_dtTable_Product_Loadplace;
        bool m_bLoadTouch;

        /// <summary>
        /// Declared with the same ProductLoadTable type as the load-place object, but kept in
        /// separate fields with its own DataTable and flag.
        /// </summary>
        private J3Main.DbObject.ProductLoadTable m_dbObject_Product_Optimum;
        private DataTable m_dtTable_Product_Optimum;
        private Boolean m_bOptimumTouch;

        J3Main.DbObject.ProductShopTable m_dbObject_Product_Shop;
        DataTable m_dtTable_Product_Shop;
        Boolean m_bSetYn;
        Boolean m_bImageFtp;

        bool m_bAllalorOptionYn;

        public Boolean isHideProduct = false;

        DataTable dtConfigBefore;
        DataTable dtConfigAfter;

        private DataTable m_dtChildProdTable;
    }
}
