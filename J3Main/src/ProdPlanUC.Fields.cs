/*
 * Declares the instance state of the ProdPlanUC MDI child control: table objects for production
 * plans and plan boards, two config managers, several data tables, a column-name constant, public
 * numeric fields and a selected-row reference. Both table objects are created by field
 * initializers, and everything else starts null, zero or false.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;


namespace J3Main
{
    /// <summary>
    /// ProdPlanUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProdPlanUC : MdiChildCommon
    {
        #region ▣ member variable / property
        private DbObject.ProdPlanTable m_dbPlan = new ProdPlanTable();
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        private DataTable m_dtTable = null;


        private DataTable m_dtTable2 = null;
        private DataTable m_dtTable3 = null;

        const string REGIST_FIELD_NAME = "col_select";


        public double ct = 0;
        public int jego = 0;
        public int rjego = 0;

        bool bDivisoinYn = false;

        DataRow m_SelRow = null;

        /// <summary>
        /// This field initializer reads GVar.Db while a ProdPlanUC is being constructed, so GVar.Db
        /// must already be set before the control is created.
        /// </summary>
        private DbObject.ProdPlanBoardTable m_dbProdPlanBoard = new DbObject.ProdPlanBoardTable(GVar.Db);
        private DataTable m_dtProdPlanBoard = null;

        #endregion
    }

}
