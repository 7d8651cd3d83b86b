/*
 * Deletes sale detail lines in bulk for the logged-in office, choosing them by date range,
 * customer, product and two product categories, and keeps an audit trail in a daily text log.
 * Loading sets up the log path, the finder parameters and the category combos, and a non-admin
 * user is then turned away when the window renders. The OK button runs DataDelMain, which
 * validates the filters, collects the matching (midx, seq) pairs in one query, asks for
 * confirmation and then calls DataDelSub per pair under a progress dialog. Each DataDelSub
 * snapshots the rows, deletes the detail line, writes a deletion log and removes a master left
 * without lines. Logging needs m_sLogFilePath, so InitControls must run before any WriteLog call.
 */
using System;
using MjLib;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjWpfForms;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// BatchSaleDelWebLinkWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BatchSaleDelWebLinkWindow : Window
    {
        /// <summary>
        /// Per-window settings, restored by WindowLoadedCommon and saved again by
        /// WindowClosingCommon.
        /// </summary>
        IConfigManager m_cfgForm = null;
        BizMode m_bizMode;
        /// <summary>
        /// Stays null until InitControls builds it on load.
        /// </summary>
        string m_sLogFilePath = null;

        /// <summary>
        /// Both table helpers share m_bizMode: m_dbDet deletes lines and writes deletion logs, and
        /// m_dbMst removes emptied masters.
        /// </summary>
        DbObject.SaleMstTable m_dbMst;
        DbObject.SaleDetTable m_dbDet;

        public BatchSaleDelWebLinkWindow(BizMode _bizMode)
        {
            InitializeComponent();
            m_bizMode = _bizMode;
            m_dbMst = new DbObject.SaleMstTable(GVar.Db, m_bizMode);
            m_dbDet = new DbObject.SaleDetTable(GVar.Db, m_bizMode);
            // The settings key combines the type name and the mode, e.g. SALE gives
            // "BatchSaleDelWebLinkWindow_SALE", so each mode keeps its own layout.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // On failure the window closes before InitControls, so no log path or finder
            // parameters are set.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            InitControls();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Closing here still goes through Window_Closing, so the settings are saved for
            // non-admins too.
            if (!GVar.LoginUser.IsAdmin)
            {
                MessageBox.Show("해당화면은 총관리자만 사용가능합니다.", "확인");
                this.Close();
                return;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DataDelMain();
        }

        private bool InitControls()
        {
            string todayAppPath = AppDomain.CurrentDomain.BaseDirectory + "Log";
            FileDir.CreateDirectoryIfNotExist(todayAppPath);
            // The date is in the file name, so every run on the same day appends to one file, and
            // the mode picks the resource prefix.
            m_sLogFilePath = todayAppPath + "\\" +
                    (m_bizMode == BizMode.SALE ? Properties.Resources.Str01035 : Properties.Resources.Str01036) +
                    "전표일괄삭제_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".dat";

            var arg1 = new CustomersFindWindow.Params("");
            arg1.BizMode = m_bizMode;
            arg1.Ocode = GVar.LoginUser.OfficeCode;
            arg1.IsAllowMultiSelect = true;
            fbCustomer.Parms = arg1;

            // Only the first true flag chooses the finder, and every variant allows multi-select;
            // bool.Parse accepts only True or False in any case.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var arg2 = new ProductDalvazoFindWindow.Params("");
                arg2.IsAllowMultiSelect = true;
                fbProduct.Parms = arg2;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var arg2 = new ProductInformalFindWindow.Params("");
                arg2.IsAllowMultiSelect = true;
                fbProduct.Parms = arg2;
            }
            else
            {
                var arg2 = new ProductFindWindow.Params("");
                arg2.IsAllowMultiSelect = true;
                fbProduct.Parms = arg2;
            }

            // 분류1,분류2
            FillComboBoxUtil.Fill(cmbProdGroup1, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str04117);
            // The resource text fills the first item of each combo, and later code treats index 0
            // as no filter.
            FillComboBoxUtil.Fill(cmbProdGroup2, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str04154);

            return true;
        }

        /// <summary>
        /// 데이터 삭제
        ///   - transaction 반복사용시 종료시 에러발생으로 검색쿼리 별개로 처리
        /// </summary>
        /// <returns></returns>
        private bool DataDelMain()
        {
            if (IsValid() == false)
            {
                return false;
            }

            // (1)검색 
            string sql = string.Empty;
            DataTable dtTemp = null;

            // Only key pairs are read here, and the inner join with product_m means lines whose
            // pcode has no product row are never selected.
            sql = "SELECT d.midx, d.seq FROM sale_m AS m";
            sql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sql += " WHERE";
            sql += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            // BETWEEN includes both end days, so a single-day range selects that whole day.
            sql += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                                 dtpDate.SelectedDate1.ToString("yyyy-MM-dd"),
                                 dtpDate.SelectedDate2.ToString("yyyy-MM-dd"));

            // A multi-select result is appended directly after the column, so it carries its own
            // operator; otherwise a single code filters with equals, and an empty code adds no
            // filter.
            if (fbCustomer.ResultMutiCode == "" || fbCustomer.ResultMutiCode == null)
            {
                if (fbCustomer.Code != "")
                {
                    sql += string.Format(" AND m.ccode = {0}", fbCustomer.Code);
                }
            }
            else
            {
                sql += string.Format(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != "")
                {
                    sql += string.Format(" AND d.pcode = {0}", fbProduct.Code);
                }
            }
            else
            {
                sql += string.Format(" AND d.pcode {0}", fbProduct.ResultMutiCode);
            }

            // 상품 분류1,분류2
            if (cmbProdGroup1.SelectedIndex > 0)
                sql += string.Format(" AND p.prod_cate_code2 = {0}", cmbProdGroup1.SelectedValue);
            if (cmbProdGroup2.SelectedIndex > 0)
                sql += string.Format(" AND p.prod_cate_code3 = {0}", cmbProdGroup2.SelectedValue);

            // Ordering keeps each voucher's lines together, so its master is checked right after
            // its last line goes.
            sql += " ORDER BY d.midx, d.seq";
            dtTemp = GVar.Db.GetDataTable(sql, true);
            // A null table and an empty table both mean there is nothing to delete.
            if (dtTemp == null)
            {
                MessageBox.Show("해당조건으로 삭제할 대상이 없습니다.", "확인");
                return false;
            }
            else if (dtTemp.Rows.Count == 0)
            {
                MessageBox.Show("해당조건으로 삭제할 대상이 없습니다.", "확인");
                return false;
            }

            if (MsgBox.ShowYesNo("정말 해당조건의 매출내역을 삭제하시겠습니까?\n\n삭제후 되돌리기는 불가능합니다.", "삭제") == MessageBoxResult.No)
            {
                return false;
            }

            // (2)Loop 처리
            WriteStartLog();

            // totCnt1 counts the matches and totCnt2 the lines actually deleted; the gap is
            // DeleteRow failures.
            int totCnt1 = 0, totCnt2 = 0;
            totCnt1 = dtTemp.Rows.Count;
            ProgressDialog progress = new ProgressDialog();
            progress.Show(this.Owner , "일괄삭제 진행중", totCnt1);
            foreach (DataRow nRow in dtTemp.Rows)
            {
                if (DataDelSub(nRow) == true)
                {
                    ++totCnt2;
                }
                progress.Increase();
            }
            progress.Close();

            // The totals go below the start block, e.g. 10 matched and 8 deleted.
            WriteLog("-------------------------------");
            WriteLog(string.Format("조건 해당 건수: {0:n0}", totCnt1));
            WriteLog(string.Format("삭제 건수: {0:n0}", totCnt2));
            WriteLog("-------------------------------");

            MsgBox.ShowInformation(string.Format("처리가 완료되었습니다.\n" +
                                            "조건 해당 건수: {0:n0}\n" +
                                            "삭제 건수: {1:n0}", totCnt1, totCnt2));
            return true;
        }


        private bool DataDelSub(DataRow _nRow)
        {
            string sql = string.Empty;


            // 전표건 읽기 (이력남기기)
            sql = "SELECT a.* FROM sale_m AS a WHERE a.midx = " + _nRow["midx"].ToString();
            // The snapshots must be taken before the delete, because WriteDeletedLog needs the
            // removed data.
            DataRow rowMstPrev = GVar.Db.GetDataRow(sql);
            sql = "SELECT a.* FROM sale_d AS a WHERE a.midx = " + _nRow["midx"].ToString() + " AND a.seq = " + _nRow["seq"].ToString();
            DataRow rowDetPrev = GVar.Db.GetDataRow(sql);


            // A failed delete returns before logging or the master check, so the line is not
            // counted.
            if (m_dbDet.DeleteRow(_nRow["midx"].ToString(), _nRow["seq"].ToString(), true) == false)
            {
                return false;
            }

            // 삭제로그쓰기
            if (rowMstPrev != null && rowDetPrev != null)
            {
                m_dbDet.WriteDeletedLog(rowMstPrev, rowDetPrev, false, DataInputPath.BASIC_MULTI_CHANGE); // 로그쓰기
            }

            // 디테일 모두 삭제된경우 -> 마스터도 삭제(마스터만 남는 경우 방지)
            if (GVar.Db.GetRowCount("sale_d", "midx = " + _nRow["midx"].ToString(), true) == 0)
            {
                m_dbMst.DeleteEmptyMaster(int.Parse(_nRow["midx"].ToString()));
            }

            return true;
        }

        private void WriteStartLog()
        {
            WriteLog("[START]");
            WriteLog("-------------------------------");
            WriteLog(string.Format(Properties.Resources.Str04170, GVar.LoginUser.UserID, GVar.LoginUser.UserName));
            WriteLog(string.Format("C/S ID: {0}", GVar.Db.DbUser));

            // The period, customer, product and category filters are written in the same order
            // DataDelMain applies them.
            string conditionDate = string.Format(" {0},{1}", dtpDate.Text1, dtpDate.Text2);
            WriteLog(string.Format("[기간]: {0} ", conditionDate));

            string conditionCust = "[거래처]:";
            if (fbCustomer.ResultMutiCode != string.Empty)
                conditionCust += String.Format(" {0} ({1})", fbCustomer.Text, fbCustomer.ResultMutiCode);
            else
                conditionCust += String.Format(" [{0}] {1}", fbCustomer.Code, fbCustomer.Text);
            WriteLog(conditionCust);

            // The product line appears only when a product code is set.
            if (fbProduct.Code != string.Empty)
            {
                string conditionProd = "[상품]:";
                if (fbProduct.ResultMutiCode != string.Empty)
                    conditionProd += String.Format(" {0} ({1})", fbProduct.Text, fbProduct.ResultMutiCode);
                else
                    conditionProd += String.Format(" [{0}] {1}", fbProduct.Code, fbProduct.Text);
                WriteLog(conditionProd);
            }

            // Both category texts are written when either combo is set, including the placeholder
            // text of an unused one.
            if (cmbProdGroup1.SelectedIndex > 0 || cmbProdGroup2.SelectedIndex > 0)
            {
                string conditionProdGroup = "[상품그룹]:";
                conditionProdGroup += String.Format(" {0}, {1}", cmbProdGroup1.Text, cmbProdGroup2.Text);
                WriteLog(conditionProdGroup);
            }

            WriteLog(Properties.Resources.Str04158);
            WriteLog("-------------------------------");
        }

        private bool IsValid()
        {
            // The customer is optional, but a product or a category is required, so a date range
            // alone cannot select every line.
            if (fbProduct.Code == string.Empty && cmbProdGroup1.SelectedIndex <= 0 && cmbProdGroup2.SelectedIndex <= 0)
            {
                MsgBox.ShowInformation("상품 또는 상품그룹이 입력되지 않았습니다.");
                fbProduct.Focus();
                return false;
            }
            return true;
        }

        private void WriteLog(string msg)
        {
            // Each entry looks like "14:05:09<TAB>message" and ends with a newline.
            string str = string.Format("{0}\t{1}{2}", DateTime.Now.ToString("HH:mm:ss"), msg, Environment.NewLine);
            try
            {
                // AppendAllText creates the file when it is missing.
                System.IO.File.AppendAllText(m_sLogFilePath, str);
            }
            catch (Exception er)
            {
                // A write error only shows a message, so the deletion loop keeps running, possibly
                // with one box per failed line.
                MsgBox.ShowInformation(er.Message);
            }
        }

    }
}
