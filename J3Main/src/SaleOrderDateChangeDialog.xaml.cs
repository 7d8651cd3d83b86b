/*
 * Dialog that moves a set of sale or purchase order masters to a new order date taken from
 * dtpDate. btnOK calls DoMove, which walks each row of the table passed in, checks it with IsValid
 * and then calls DataMoveMain, stopping at the first row that fails. DataMoveMain writes the new
 * date into the row and to the database, then loads that order's detail rows to drive a progress
 * dialog. Rows handled before a failure keep their new date.
 */
using System;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;
using System.Media;
using ICSharpCode.SharpZipLib.Zip;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;

namespace J3Main
{
    public partial class SaleOrderDateChangeDialog : Window
    {
        #region Memeber_Variable

        private IConfigManager m_cfgForm = null;      // 윈도우 설정

        /// <summary>
        /// Rows are changed in place, so the caller's table shows the new orddate after the move.
        /// </summary>
        public DataTable m_MstTable;                  //이동시킬 데이타행을 담을 데이타 테이블
        private DataTable m_detTable;
        /// <summary>
        /// Chooses the DB object mode and which detail table DataMoveMain queries.
        /// </summary>
        private BizMode m_bizMode;                    // 매출, 매입 등 사용 모드
        /// <summary>
        /// Set from dtpDate at the start of DoMove and read by IsValid and DataMoveMain for every
        /// row.
        /// </summary>
        private DateTime m_ordDate;                  //이동 할날짜
        

        private SaleOrderMstTable m_saleOrderMstDbObject;   //매출주문DB Object
        #endregion

        public int NewMasterIndex
        {
            get;
            private set;
        }

        #region Constructors

        public SaleOrderDateChangeDialog(BizMode _bizMode, DataTable _mstTable)
        {
            InitializeComponent();

            m_MstTable = _mstTable;
            m_bizMode = _bizMode;
            // Key joins the class name and mode, so sale and purchase keep separate window
            // settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString());

            m_saleOrderMstDbObject = new SaleOrderMstTable(GVar.Db, m_bizMode);     //매출주문DB Object
        }

        #endregion

        #region Control_Event

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!DoMove())
            {
                return;
            }

            // Reached only when every row passed IsValid and was moved.
            DialogResult = true;
        }

        #endregion

        #region Member_Function

        #region -Abstract- End, Print

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {

            // Defaults the target to the current moment, time of day included.
            dtpDate.DateTime = DateTime.Now;

            return true;
        }



        private bool IsValid(DataRow cRow)     //입력체크 밸류드 체크
        {

            /// 이동하려는 날짜와 마감일자에 대한 유효성 체크 ----- Start
            if (m_ordDate.Date.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // A target date on or before the last closing date is rejected; only the date part
                // of m_ordDate is compared.
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04270,
                    DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                return false;
            }

            // Same-date check compares the full DateTime, so a stored value with a different time
            // of day passes.
            if (m_ordDate == (DateTime)cRow["orddate"])
            {
                MsgBox.ShowInformation(Properties.Resources.Str04269, "");
                return false;
            }


            /// 이동하려는 날짜와 마감일자에 대한 유효성 체크 ----- End

            return true;
        }


     
        #endregion



        private bool DoMove()
        {
            m_ordDate = dtpDate.DateTime;

            /// MstGrid에서 Row를 받아온다 ---- Start
            foreach (DataRow dgrow in m_MstTable.Rows)
            {
                // A failing row stops the loop, but earlier rows were already written to the
                // database.
                if (!IsValid(dgrow))
                {
                    return false;
                }

                if (!DataMoveMain(dgrow)) 
                {
                    return false;
                }

            }



            return true;
        }




        private bool DataMoveMain(DataRow cRow)
        {
            // One-row copy with the same schema as the master table; its orddate is set below as
            // well.
            DataTable temptable = m_MstTable.Clone();
            temptable.ImportRow(cRow);

            cRow["orddate"] = m_ordDate;
            temptable.Rows[0]["orddate"] = m_ordDate;

            // Persists only the orddate column of this row.
            m_saleOrderMstDbObject.UpdateField(cRow, "orddate", true);

            string strSql = string.Empty;
            /// D테이블 이동 중지..
            SaleDetTable saleDetDbObject = new SaleDetTable(GVar.Db, m_bizMode);//매출주문상세DB Object
            // Any mode other than SALE reads buy_ord_d; midx is converted to long and placed
            // straight into the SQL text.
            strSql = string.Format(" SELECT *" +
                                    " FROM {0} AS d WHERE d.midx={1}", (m_bizMode == BizMode.SALE ? "sale_ord_d" : "buy_ord_d"), Convert.ToInt64(cRow["midx"]));
            m_detTable = GVar.Db.GetDataTable(strSql);

            ProgressDialog pDig = null;
            // A progress dialog appears only for more than one detail row.
            if (m_detTable.Rows.Count > 1)
            {
                pDig = new ProgressDialog();
                pDig.Show(Owner, Properties.Resources.Str04339, m_detTable.Rows.Count);
            }

            // The loop only advances the progress bar once per detail row; the detail rows are
            // read but not changed.
            for (int po = 0; po < m_detTable.Rows.Count; po++)
            {
                if (pDig != null)
                {
                    pDig.Increase();
                }
            }

            if (pDig != null)
            {
                pDig.Close();
            }

            return true;
        }



        #endregion







    }
}
