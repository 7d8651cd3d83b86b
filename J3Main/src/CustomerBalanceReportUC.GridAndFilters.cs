/*
 * Sets up the balance report grid and builds the SQL filter text for its queries. InitSpread
 * formats and totals the amount columns, names the user-defined columns, and shows or hides
 * columns by business mode, enabled add-ons and license. CreateWhere and CreateWhere_New turn the
 * filter controls (date range, customer, categories, office, staff in charge, project) into a
 * condition string. Both read the current mode and the isChecked flags. RefreshSheet clears the
 * grid, works out the opening-balance start date and the day before the range, and hands both to
 * RefresHSheet_MYSQL.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Data;

using DevExpress;
using DevExpress.Xpf;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// 거래처 잔액 현황 [MdiChildCommon 에서 상속]
    /// </summary>
    public partial class CustomerBalanceReportUC : MdiChildCommon
    {
        #region 개발자 함수
        private void InitSpread()
        {
            // Every amount column below gets the configured number of decimal places, so grid
            // display and footer totals stay consistent with the rest of the program.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("pre_bal"    , GVar.ConfigDB.OptAmtDecNum);
            // The previous-balance breakdown runs from pre_bal_1 to pre_bal_18; each one is
            // formatted here and summed in the footer loop below.
            for (int CF = 1; CF <= 18; CF++)
            {
                dataGrid1.SetColumnTypeNumber("pre_bal_" + CF.ToString(), GVar.ConfigDB.OptAmtDecNum);
            }
            dataGrid1.SetColumnTypeNumber("sup_amt"    , GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("vat"        , GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("dc"         , GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt"    , GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("recv"       , GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("remainamount"       , GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("limit_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("recv_dc"      , GVar.ConfigDB.OptAmtDecNum);

            // Footer totals repeat the same column list as the formatting calls above, so a new
            // amount column needs adding in both places.
            dataGrid1.AddTotalSummary("pre_bal", GVar.ConfigDB.OptAmtDecNum);
            for (int CF = 1; CF <= 18; CF++)
            {
                dataGrid1.AddTotalSummary("pre_bal_" + CF.ToString(), GVar.ConfigDB.OptAmtDecNum);
            }
            dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("recv", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("remainamount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("limit_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("recv_dc", GVar.ConfigDB.OptAmtDecNum);
            
            // In purchase mode the received-amount column holds purchases, so only its caption
            // changes; the field name stays "recv".
            if (m_BizMode == BizMode.BUY)
            {
                dataGrid1.Columns["recv"].Header = Properties.Resources.Str01501; //매입
            }

            if (!GVar.ConfigDB.AddonProjectManage)
            {
                dataGrid1.SetColumnHidden("const_name", true);
            }

            // Fields 1 to 8 always get a caption: the configured name if set, otherwise the number
            // plus a resource suffix, e.g. CF = 3 with no setting gives "3" followed by that
            // suffix.
            for (int CF = 1; CF <= 8; CF++)
            {
                string value = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + CF.ToString(), "");
                if (value != string.Empty)
                {
                    dataGrid1.Columns["user_define" + CF.ToString()].Header = value;
                }
                else
                {
                    dataGrid1.Columns["user_define" + CF.ToString()].Header = CF.ToString() + Properties.Resources.Str05177; //항목
                }
            }

            // Fields 9 to 16 belong to the web-link add-on. Without it they are hidden and removed
            // from the column chooser, so users cannot bring them back.
            if (!GVar.ConfigDB.AddonWeblink)
            {
                for (int CF = 9; CF <= 16; CF++)
                {
                    dataGrid1.Columns.GetColumnByFieldName("user_define" + CF.ToString()).Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("user_define" + CF.ToString()).ShowInColumnChooser = false;
                }
            }
            else
            {
                // With the add-on, captions fall back to the number plus " 항목", e.g. "12 항목" for
                // an unnamed field 12.
                for (int CF = 9; CF <= 16; CF++)
                {
                    string value = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + CF.ToString(), string.Empty);
                    string channelHeader = value != string.Empty ? value : CF.ToString() + " 항목";

                    dataGrid1.Columns["user_define" + CF.ToString()].Header = channelHeader;
                }
            }

            // delay_day is always numeric; delay_day2 gets number formatting only when the
            // web-link add-on is on, and is hidden otherwise.
            dataGrid1.SetColumnTypeNumber("delay_day");
            if (GVar.ConfigDB.AddonWeblink) dataGrid1.SetColumnTypeNumber("delay_day2");

            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.Columns.GetColumnByFieldName("delay_day").Header = "입금지연일";
            }
            else
            {
                // Payment cycle, due date and second delay column only have meaning with the
                // web-link add-on, so they are hidden and kept out of the chooser without it.
                dataGrid1.Columns.GetColumnByFieldName("payment_cycle").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("payment_cycle").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("limitdate").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("limitdate").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("delay_day2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("delay_day2").ShowInColumnChooser = false;
            }

            //매출/매입 미수금칼럼 숨김 처리
            if (m_BizMode == BizMode.SALE)
            {
                // In sales mode cur_bal is hidden. In every other mode it is formatted and
                // totalled like the other amounts.
                dataGrid1.Columns["cur_bal"].Visible = false;
                dataGrid1.Columns["cur_bal"].ShowInColumnChooser = false;

            }
            else
            {
                dataGrid1.SetColumnTypeNumber("cur_bal", GVar.ConfigDB.OptAmtDecNum);
                dataGrid1.AddTotalSummary("cur_bal", GVar.ConfigDB.OptAmtDecNum);
            }

            //부가세 환급서비스 라이센스가 활성화상태일때만 미수금 보고서에서 환급서비스상태항목 노출
            dataGrid1.Columns.GetColumnByFieldName("taxRefund1").Visible = false;
            // taxRefund1 is hidden unconditionally. Only taxRefund2 is reshown, and only when the
            // tax-refund add-on is enabled.
            dataGrid1.Columns.GetColumnByFieldName("taxRefund1").ShowInColumnChooser = false;

            dataGrid1.Columns.GetColumnByFieldName("taxRefund2").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("taxRefund2").ShowInColumnChooser = false;
            if (GVar.ConfigDB.AddonTaxRefund)
            {

                dataGrid1.Columns.GetColumnByFieldName("taxRefund2").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("taxRefund2").ShowInColumnChooser = true;
            }

            // first_trading_date is always hidden and kept out of the chooser.
            dataGrid1.Columns["first_trading_date"].Visible = false;
            dataGrid1.Columns["first_trading_date"].ShowInColumnChooser = false;

            // The auto-price discount column stays visible only when three things hold: the add-on
            // is on, the license register ID equals one fixed value, and the mode is not purchase.
            // Every other path hides it.
            if (!GVar.ConfigDB.AddonLebj6307)
            {
                dataGrid1.Columns["lebj_autopricedc_name"].Visible = false;
                dataGrid1.Columns["lebj_autopricedc_name"].ShowInColumnChooser = false;
            }
            else
            {
                if(GVar.License.RegisterID != "regid0001")
                {
                    dataGrid1.Columns["lebj_autopricedc_name"].Visible = false;
                    dataGrid1.Columns["lebj_autopricedc_name"].ShowInColumnChooser = false;
                }
                else
                {
                    if (m_BizMode == BizMode.BUY)
                    {
                        dataGrid1.Columns["lebj_autopricedc_name"].Visible = false;
                        dataGrid1.Columns["lebj_autopricedc_name"].ShowInColumnChooser = false;
                    }
                }
                
            }

            
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode, true);
        }

        /// <summary>
        /// 조건생성
        /// </summary>
        /// <returns>MYSQL</returns>
        private string CreateWhere(bool bDateWhere, string sProject = "")
        {
            // When bDateWhere is false the result starts with " AND", so the caller must supply
            // its own WHERE or preceding condition.
            string strWhere = string.Empty;
            
            // 일자
            if (bDateWhere == true)
            {
                strWhere += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }

            //{ 거래처조건
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                // A single selected customer is compared with "=". A multi-selection string
                // already carries its own operator and list, so only the column name goes in front
                // of it.
                if ((fbCustomersBuy.Code.Equals(string.Empty) == false) && (fbCustomersBuy.Code != null))
                {
                    strWhere += string.Format(" AND c.code = {0}", fbCustomersBuy.Code);
                }
            }
            else
            {
                strWhere += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }
            //} 거래처조건

            if(GVar.ConfigDB.AddonWeblink)
            {
                if (chkSettlementDay.IsChecked == true)
                {
                    int settlementDay;
                    // If the text does not parse, settlementDay stays 0 and the filter becomes
                    // settlement_day = 0.
                    int.TryParse(txtSettlementDay.Text, out settlementDay);
                    strWhere += $" AND c.settlement_day = {settlementDay}";
                }

                if (chkPayment_Cycle.IsChecked == true)
                {
                    // Index 0 of the payment-cycle combo means no filter. Higher entries map to
                    // stored values one lower, e.g. index 2 gives payment_cycle = 1.
                    if (cmbPayment_Cycle.SelectedIndex > 0)
                    {
                        strWhere += " AND c.payment_cycle = " + (cmbPayment_Cycle.SelectedIndex - 1).ToString();
                    }
                }
            }
            

            #region 거래처분류1 조건
            if (cmbCustomerCategory.SelectedItems.Count > 0)
            {
                // Each category filter is added only when at least one item is selected. The
                // helper returns the comparison text that follows the column name.
                strWhere += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
            }
            #endregion

            #region 거래처분류2 조건
            if (cmbCustomerCategory2.SelectedItems.Count > 0)
            {
                strWhere += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
            }
            #endregion

            #region 거래처분류3 조건
            if (cmbCustomerCategory3.SelectedItems.Count > 0)
            {
                strWhere += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));
            }
            #endregion

            #region 지사 조건
            if (cmbOffice.SelectedIndex > 0)
            {
                // Index 0 means all offices. Otherwise customers of the chosen office are
                // included, plus any customer marked as shared.
                strWhere += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", cmbOffice.SelectedValue);
            }
            #endregion

            #region 구분조건
            // 전체 선택시 : 일반 + 매출 + 매입
            if (isChecked[2] == true)
            {
                // When isChecked[2] is set, only customers whose biztype equals the current mode
                // match. Otherwise customers of type BOTH are also included.
                strWhere += " AND c.biztype = " + ((Int32)m_BizMode).ToString();
            }
            else// 매출/매입 : 일반 || (매출/매입)
            {
                strWhere += " AND (c.biztype = " + ((Int32)BizMode.BOTH).ToString() + " OR c.biztype = " + ((Int32)m_BizMode).ToString() + ")";
            }
            #endregion

            #region 숨김
            // When isChecked[3] is set, hidden customers are excluded.
            if (isChecked[3] == true)
            {
                strWhere += " AND c.hidden = 0";
            }
            #endregion

            #region 거래처담당자
            // The combo picks which staff column is compared: index 0 is charge_code, index 1 is
            // charge_code2. The comparison itself is appended in the next block.
            switch (cmbCharge.SelectedIndex)
            {
                case 0:
                    if (fbEmployees.Code != string.Empty) strWhere += " AND c.charge_code";
                    break;
                case 1:
                    if (fbEmployees.Code != string.Empty) strWhere += " AND c.charge_code2";
                    break;
            }
            // This reuses the same single-code versus multi-code rule as the customer filter,
            // appending only the operator part to the column name just written.
            if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
            {
                if ((fbEmployees.Code.Equals(string.Empty) == false) && (fbEmployees.Code != null))
                {
                    strWhere += " = " + fbEmployees.Code;
                }
            }
            else
            {
                strWhere += " " + fbEmployees.ResultMutiCode;
            }
            #endregion

            // With the MarsaYn add-on, users without total-customer authority see only customers
            // whose primary charge is themselves.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    strWhere += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                // Without that add-on, users lacking the other-customer view permission see
                // customers where they are either the primary or the secondary person in charge.
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == false)
                {
                    strWhere += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    strWhere += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // 프로젝트명
            if (sProject != "" && fbProject.Code != string.Empty && GVar.ConfigDB.AddonProjectManage)
            {
                // sProject is the table alias that holds gcode. The project filter applies only
                // when an alias is passed, a project is chosen, and project management is enabled.
                strWhere += " AND " + sProject + ".gcode = " + fbProject.Code;
            }

            return strWhere;
        }

        /// <summary>
        /// 조건생성
        /// </summary>
        /// <returns>MYSQL</returns>
        private string CreateWhere_New(bool bDateWhere, string sProject = "")
        {
            string strWhere = string.Empty;

            // 일자
            if (bDateWhere == true)
            {
                strWhere += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                // Unlike CreateWhere, the staff column name is written only inside the date
                // branch, and only when a single or multi employee code is present.
                if (!string.IsNullOrEmpty(fbEmployees.Code) || !string.IsNullOrEmpty(fbEmployees.ResultMutiCode))
                {
                    switch (cmbCharge.SelectedIndex)
                    {
                        case 0:
                            strWhere += " AND c.charge_code";
                            break;
                        case 1:
                            strWhere += " AND c.charge_code2";
                            break;
                    }
                }
            }

            #region 거래처담당자
            // Without the date filter the employee comparison is appended with no column name in
            // front of it, so the caller's text must end with the column being compared.
            if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
            {
                if ((fbEmployees.Code.Equals(string.Empty) == false) && (fbEmployees.Code != null))
                {
                    strWhere += " = " + fbEmployees.Code;
                }
            }
            else
            {
                strWhere += " " + fbEmployees.ResultMutiCode;
            }
            #endregion

            // 프로젝트명
            if (sProject != "" && fbProject.Code != string.Empty && GVar.ConfigDB.AddonProjectManage)
            {
                strWhere += " AND " + sProject + ".gcode = " + fbProject.Code;
            }

            return strWhere;
        }


        /// <summary>
        /// 새로고침
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // The grid is detached first so that old rows are not shown while the query runs.
            dataGrid1.ItemsSource = null;

            this.Cursor = Cursors.Wait;

            // The helper's value gets "-01" appended to form the first day of the opening-balance
            // month.
            string lastYearMonth = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1) + "-01";

            // A month of 00 is replaced by 01 so that the lower bound still has a valid month and
            // day.
            if (lastYearMonth == "0000-00-01")
            {
                lastYearMonth = "0000-01-01";
            }

            // lastDate is the day before the report's start date, used as the upper bound for the
            // balance carried in before the selected range.
            string lastDate = GMod.AddDay(dtpDate.SelectedDate1, -1, "yyyy-MM-dd");

            RefresHSheet_MYSQL(lastYearMonth, lastDate);

        }
        #endregion 개발자 함수 
    }
}
