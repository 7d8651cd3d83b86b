/*
 * Shows sale-order lines joined to their outbound records and a per-record packing check state,
 * filtered by date, customer, product, category, project and shipment-status checkboxes. The
 * constructor fixes the table names and loads per-user settings. Loaded runs InitControls, which
 * restores the filters from m_cfgForm. ContentRendered checks view authority, then runs the first
 * RefreshSheet. RefreshSheet builds one SQL string from the filters, runs it through GVar.Db and
 * binds the DataTable to dataGrid1, whose unbound columns derive status text per row. Pressing
 * Enter in txtSearchInvoice opens WmsSaleOrderPackingWindow and then reloads only that order.
 * Closing writes the checkbox states and grid layout back to the settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;

using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// 합포장 관리 화면
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class WmsSaleOrderPackingManageUC : MdiChildCommon
    {
        #region 필드

        /// <summary>
        /// Rows from the last RefreshSheet, bound to dataGrid1; it is set to null before every
        /// query, so a failed query leaves both this and the grid empty.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Always SALE here; passed to the table objects, the customer finder and the background
        /// panel setup so they behave in sale mode.
        /// </summary>
        BizMode m_BizMode;
        /// <summary>
        /// The master and detail table names are concatenated straight into the FROM clause of
        /// RefreshSheet and into the midx lookup in SearchInvoiceAfter.
        /// </summary>
        string m_TableName_M;
        string m_TableName_D;
        string m_TableName_Sub = string.Empty;
        /// <summary>
        /// Per-user form settings, stored as strings. Keys written here are chkOutType0..2, the two
        /// product-group selections, the period type and chkShowRectangle; booleans are stored
        /// through bool.ToString as "True"/"False".
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings looked up by the form settings' ID, so they can only be read after
        /// m_cfgForm exists; InitSpread passes them to SetMjStyle.
        /// </summary>
        MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Created only when AddonProjectManage is on; fbCustomersBuy_AfterFind touches it only
        /// under the same flag, so it is never dereferenced while null.
        /// </summary>
        ProjectFindWindow.Params m_parm;
        /// <summary>
        /// Customer finder parameters: the login office, multi-select allowed and the sale BizMode.
        /// </summary>
        CustomersFindWindow.Params m_CustParams;

        SaleOrderMstTable m_dbMst;
        SaleOrderDetTable m_dbDet;
        /// <summary>
        /// Built in InitControls. Index i maps to the settings key "chkOutType"+i, so chkOutType1
        /// is saved under chkOutType0. It stays null until InitControls runs, so IsExistChecked and
        /// GetCheckedCount need that to have happened first.
        /// </summary>
        CheckBox[] m_chkOutTypes;
        #endregion 필드

        #region 생성자

        /// <summary>
        /// Fields are set in dependency order: the mode and table names, then the table objects,
        /// then m_cfgForm, then m_cfgGrid from m_cfgForm's ID. InitControls and InitSpread both
        /// read these settings later, in Loaded.
        /// </summary>
        public WmsSaleOrderPackingManageUC()
        {
            this.InitializeComponent();

            m_BizMode = BizMode.SALE;
            m_TableName_M = "sale_ord_m";
            m_TableName_D = "sale_ord_d";
            m_TableName_Sub = "sale_ord_sd";

            m_dbMst = new SaleOrderMstTable(GVar.Db, m_BizMode);                        // 주문 마스터   
            m_dbDet = new SaleOrderDetTable(GVar.Db, m_BizMode, BelnenorMakeType.BASIC);    // 주문 디테일
            
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);     // 폼 정보를 읽어옴(컨투롤러 출력 세팅값)
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());      // 폼 정보를 읽어옴(그리드 세팅 정보)
        }
        # endregion 생성자


        #region 이벤트

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared LoadedCommon step fails, the form closes before any filter controls
            // are filled or queried.
            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Common closing work runs first with the same settings object; the checkbox values
            // below are then added to it.
            ClosingCommon(m_cfgForm);

            // States are saved only when at least one box is checked. When all are unchecked, the
            // next open restores the previously saved selection instead of one that RefreshSheet
            // would refuse to query with.
            if(IsExistChecked())
            {
                for (int i = 0; i < m_chkOutTypes.Length; i++)
                {
                    m_cfgForm.SetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString());
                }
            }

            // The grid's current column layout is persisted so it comes back through SetMjStyle
            // next time.
            dataGrid1.MjSaveLayout();
        }

        void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier held, so Ctrl+F5 or Shift+F7 does nothing
            // here. PerformClick routes through the button's Click handler, so the print authority
            // check still applies to F7.
            switch (e.Key)
            {
                case Key.F5:  // 조회
                    if ((System.Windows.Input.ModifierKeys)e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                        ControlsUtil.PerformClick(btnQuery);
                    break;

                case Key.F7:  // 출력
                    if ((System.Windows.Input.ModifierKeys)e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                        ControlsUtil.PerformClick(btnPrint);
                    break;

                case Key.F8:  // 엑셀
                    if ((System.Windows.Input.ModifierKeys)e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                        ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        /// <summary>
        /// 인쇄 버튼 클릭
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print right; without it an information message is shown and no
            // dialog opens.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
            // 프린트 설정 폼 생성
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The centre header is the label plus the date range. The chosen customer's name is
            // appended when a single code is set. " )" is always appended last, with or without a
            // customer.
            printContent.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            if(fbCustomersBuy.Code != string.Empty)
            {
                printContent.Header.CenterText += Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
            }
            printContent.Header.CenterText += " )";
            // Landscape is forced because the grid carries many columns.
            printContent.IsLandscape = true;

            // 출력
            dataGrid1.PrintDialog(printContent, false, null, true);
        }

        /// <summary>
        /// 엑셀 버튼 클릭
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }
        
        /// <summary>
        /// 조회 버튼 클릭
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Called with defaults: full filter mode, default grid theme, and no midx restriction.
            RefreshSheet();
        }

        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The search box's query event goes through the same button path as F5 and the Query
        /// button.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion 이벤트


        #region 메서드

        /// <summary>
        /// 폼 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // Returns false only when LoadedCommon fails; every later step always completes, so
            // the caller closes the form only in that case.
            if (LoadedCommon(m_cfgForm) == false)
            {
                return false;
            }

            // The grid is styled before the combos are filled, so column settings are already in
            // place when the first query binds data.
            InitSpread();   // 시트 초기화

            // 제품분류를 셋팅
            FillComboBoxUtil.Fill(cmbProductCategory, // 대콤보박스
                DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), 
                FillComboBoxUtil.TopItemType.ALL, 
                null);

            // Both product-group combos restore their saved selection, with "-1" as the fallback
            // value when nothing was stored.
            FillComboBoxUtil.Fill(cmbProductGroup1, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductGroup2, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));

            // The array must exist before this restore loop and before any IsExistChecked call. A
            // saved value counts as checked only if it equals "True" exactly; a missing key falls
            // back to the checkbox's current state.
            m_chkOutTypes = new CheckBox[3] { chkOutType1, chkOutType2, chkOutType3 };
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                m_chkOutTypes[i].IsChecked = m_cfgForm.GetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString()) == "True" ? true : false;
            }


            // Period type: index 0 filters and sorts by m.orddate, and any other index uses
            // m.deliverydate, both in the WHERE and the ORDER BY of RefreshSheet.
            List<KeyValuePair<int, string>> arrData = new List<KeyValuePair<int, string>>();
            arrData.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00493)); //"주문일자"
            arrData.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00494)); //"배송일자"

            this.cmbType.ItemsSource = arrData;
            // Restores the saved period type, defaulting to index 0.
            this.cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("일자별주문현황_기간구분", "0").ToString());   // 주문일자로 기본 셋팅
            
            dtpDate.ToDay();
            // After ToDay, only the start date is moved back one day. For example, opening on the
            // 10th gives a range of the 9th to the 10th.
            dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);


            // With multi-select on, several chosen customers come back through ResultMutiCode
            // rather than Code, and RefreshSheet checks both.
            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = m_BizMode;
            fbCustomersBuy.Parms = m_CustParams;

            // The project finder and its panel exist for the user only when the project add-on is
            // enabled; otherwise the panel is collapsed and m_parm stays null.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // 프로젝트 정보 선택
                m_parm = new ProjectFindWindow.Params("");
                m_parm.Ocode = GVar.LoginUser.OfficeCode;
                fbProject.Parms = m_parm;
                pnlFbProject.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = System.Windows.Visibility.Collapsed;
            }


            // 코파스상품검색 또는 상품약식호출 환경설정에 따른 상품검색창 셋팅
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())))
            {
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                fbProduct.Parms = param;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())))
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                fbProduct.Parms = param;
            }
            else
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                fbProduct.Parms = param;
            }

            // The customer category combos allow several selections; RefreshSheet turns each
            // selection into a SQL fragment.
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);

            return true;
        }

        private void InitSpread()
        {
            // The saved grid style is applied first, then the number formats below override it for
            // the quantity columns.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Order and outbound quantities use the configured decimal places; box and piece
            // counts always show 0 decimals.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("out_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);
            dataGrid1.SetColumnTypeNumber("out_box_qty", 0);
            dataGrid1.SetColumnTypeNumber("out_pce_qty", 0);
            // const_name is visible, printable and offered in the column chooser only with the
            // project add-on, matching RefreshSheet, which selects g.const_name only in that case.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                dataGrid1.Columns["const_name"].Visible = true;
                dataGrid1.Columns["const_name"].AllowPrinting = true;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns["const_name"].Visible = false;
                dataGrid1.Columns["const_name"].AllowPrinting = false;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
            }


            // Without box units, the box and piece columns for both the order and the outbound
            // record are hidden and removed from the column chooser. The query still selects them.
            if (!GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("box_qty", true);
                dataGrid1.SetColumnHidden("pce_qty", true);
                dataGrid1.Columns["box_qty"].ShowInColumnChooser = false;
                dataGrid1.Columns["pce_qty"].ShowInColumnChooser = false;

                dataGrid1.SetColumnHidden("out_box_qty", true);
                dataGrid1.SetColumnHidden("out_pce_qty", true);
                dataGrid1.Columns["out_box_qty"].ShowInColumnChooser = false;
                dataGrid1.Columns["out_pce_qty"].ShowInColumnChooser = false;
            }


            // 문서틀 배경 설정
            ControlsUtil.SetDocumentPanelBackground(backPanel, this.m_BizMode);
        }

        /// <summary>
        /// _bConfirmYn picks the grid theme. A non-empty _sMidx replaces every filter with a single
        /// order index; SearchInvoiceAfter uses this to show one order.
        /// </summary>
        void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "")
        {
            // The theme is set before the checkbox check. Passing false also clears
            // txtSearchInvoice, so an ordinary query drops the invoice search text.
            SetConfirmSpread(_bConfirmYn);
            // At least one shipment-type box must be checked; otherwise a message is shown and the
            // current grid is left as it is.
            if(!IsExistChecked())
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04268, "");
                return;
            }

            // 조건
            string Query = string.Empty;
            // One extra "(" is added for each optional join that closes with ")" later: project,
            // group 1 and group 2. With the project add-on on and group 1 chosen, openParens is
            // "((" and the FROM starts with 20 parentheses.
            string openParens = string.Empty;

            if (GVar.ConfigDB.AddonProjectManage)
            {
                openParens += "(";
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                openParens += "(";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                openParens += "(";
            }

            // 시트 초기화
            dataGrid1.ItemsSource = null;
            m_dtTable = null;
            this.Cursor = Cursors.Wait;
            // The first storehouse of the login office supplies the stock quantity column jqty.
            int firstStorehouseCode = StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode);

            // orddate comes back as yyyy-mm-dd text. non_qty is qty minus out_tot_qty, and
            // remain_amt is that remainder times price. For example, qty 10, out 4 and price 500
            // give non_qty 6 and remain_amt 3000.
            Query = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            Query += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pcode, d.pname, d.pnorm";
            Query += ", m.ccode, c.code2 AS ccode2";
            Query += ", c.code1 AS ccode1";
            Query += " , d.out_tot_qty, d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";
            Query += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            Query += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            Query += " , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            
            // g.const_name can be selected only when the constrt join below is added, so both use
            // the same flag.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                Query += ", g.const_name";
            }
            Query += ", d.box_qty, d.pce_qty";

            Query += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";

            Query += ", d.input_type";

            Query += ", pmk.name AS maker_name";

            Query += ", d.sup_amt, d.vat";
            Query += ", p.unit";
            Query += ", ce.name AS cust_charge_name, ce2.name AS cust_charge2_name, cc.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
            // The stock join is a LEFT JOIN, so products with no stock row get jqty 0 instead of
            // being dropped.
            Query += ", IFNULL(sc.qty, 0) as jqty";
            // The out_* aliases come from sale_ord_out and match the column names InitSpread
            // formats. check_state feeds col_check_state_name.
            Query += ", o.midx AS out_midx, o.outdate, o.qty AS out_qty, o.box_qty AS out_box_qty";
            Query += ", o.pce_qty AS out_pce_qty, o.bowl_qty AS out_bowl_qty, o.check_state";
            Query += ", o1.comp_name AS out_oname";
            Query += ", o2.name AS out_sname";
            Query += ", o3.name AS out_rname";
            // The run of 18 "(" matches the 18 fixed joins below, each of which ends with an extra
            // ")". Adding or removing a join means changing this run, or openParens under the same
            // condition, or the SQL becomes unbalanced.
            Query += " FROM " + openParens + "((((((((((((((((((" + m_TableName_M + " AS m";
            Query += " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";
            Query += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            Query += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            Query += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // product_d is limited to the login office, and the join is INNER, so an order line
            // whose product has no row for this office is left out.
            Query += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            Query += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            // The code dictionary table name and its extra ON condition come from GMod's
            // translation helpers.
            Query += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            // In WMS mode, stock rows are summed per product, office and storehouse inside a
            // subquery first, so jqty is the total for the first storehouse.
            if (GVar.ConfigDB.AddonWms)
            {
                Query += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                Query += " WHERE";
                Query += " a.scode = " + firstStorehouseCode.ToString();
                Query += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND sc.scode = " + firstStorehouseCode.ToString() + "))";
            }
            else
            {
                Query += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND sc.scode = " + firstStorehouseCode.ToString() + "))";
            }
            // These are all INNER joins. A customer without matching primary and secondary charge
            // employees, or without all three categories, removes that order's lines from the
            // result.
            Query += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            Query += " INNER JOIN employees AS ce ON (c.charge_code = ce.code))";
            Query += " INNER JOIN employees AS ce2 ON (c.charge_code2 = ce2.code))";
            Query += " INNER JOIN customer_category AS cc ON (cc.code = c.cust_cate_code))";
            Query += " INNER JOIN customer_category2 AS cc2 ON (cc2.code = c.cust_cate2_code))";
            Query += " INNER JOIN customer_category3 AS cc3 ON (cc3.code = c.cust_cate3_code))";
            // The product-group tables are joined only when a group is chosen, because the WHERE
            // clause refers to pc2 and pc3 only in that case.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Query += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Query += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
            }
            if (GVar.ConfigDB.AddonProjectManage)
            {
                Query += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }
            // An INNER join to sale_ord_out means only order lines with at least one outbound
            // record appear. A line with two outbound records shows as two grid rows.
            Query += " INNER JOIN sale_ord_out AS o ON(d.midx = o.ord_midx AND d.seq = o.ord_seq))";
            Query += " INNER JOIN offices AS o1 ON(o.ocode_in = o1.code))";
            Query += " INNER JOIN storehouses AS o2 ON(o.scode_in = o2.code))";
            Query += " INNER JOIN wms_rack AS o3 ON(o.rcode_in = o3.code))";
            
            Query += " WHERE ";
            // The office restriction is always applied, including in single-order mode.
            Query += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "";

            // An empty _sMidx means full filter mode. Otherwise date, customer, product and
            // checkbox filters are all skipped and only the midx matches.
            if (_sMidx == "")
            {
                // 달력 기간
                if (cmbType.SelectedIndex == 0)
                {
                    Query += " AND m.orddate";
                }
                else
                {
                    Query += " AND m.deliverydate";
                }
                // BETWEEN includes both ends of the selected range.
                Query += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                // A multi-selection result is appended right after m.ccode without an operator, so
                // it must carry its own comparison. A single Code is used only when no
                // multi-selection exists.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    // 거래처 조건
                    if (fbCustomersBuy.Code.Equals(string.Empty) == false && fbCustomersBuy.Code != null)
                    {
                        Query += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    Query += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }


                // The customer-charge employee filter applies only when no customer is chosen at
                // all, and it matches either of the customer's two charge codes.
                if (fbCustomersBuy.Code == string.Empty)
                {
                    // 거래처 조건
                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbEmployees_cust.Code != string.Empty)
                        {
                            Query += " AND (c.charge_code = " + fbEmployees_cust.Code + " OR c.charge_code2 = " + fbEmployees_cust.Code + ")";
                        }
                    }
                   
                }

                // Each category fragment from GetComboBoxEditString is appended after the column
                // name, so it likewise supplies its own operator.
                if (cmbCustomerCategory.SelectedItems.Count > 0)
                {
                    Query += string.Format(" AND c.cust_cate_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory));
                }
                if (cmbCustomerCategory2.SelectedItems.Count > 0)
                {
                    Query += string.Format(" AND c.cust_cate2_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2));
                }
                if (cmbCustomerCategory3.SelectedItems.Count > 0)
                {
                    Query += string.Format(" AND c.cust_cate3_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3));
                }

                if (fbProject.Code != string.Empty)
                {
                    Query += " AND m.gcode = " + fbProject.Code;
                }

                if (fbEmployees_ord.Code != string.Empty)
                {
                    Query += " AND m.charge_code = " + fbEmployees_ord.Code;
                }

                // A positive single product code gives an exact match and makes the name, category
                // and group filters be ignored. Without one, the name is compared with LIKE but no
                // wildcards are added, so only what the user typed acts as a pattern. A
                // multi-selection overrides all of these.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        // 제품 조건
                        Query += " AND p.code = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            // 제품 조건
                            Query += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                        }
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            // 제품 조건
                            Query += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                        if (cmbProductGroup1.SelectedIndex > 0)
                        {
                            Query += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                        }
                        if (cmbProductGroup2.SelectedIndex > 0)
                        {
                            Query += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                        }
                    }

                }
                else
                {
                    Query += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
                }
                
                if (txtMemo.Text != string.Empty)
                {
                    // 비고
                    Query += " AND m.remarks LIKE '%" + EscapeSqlText(txtMemo.Text) + "%'";
                }

                // 주문상태 조건
                if (cmbOrdState.SelectedIndex > 0)
                {
                    // The state value is the combo index minus 2: index 1 gives -1, index 2 gives
                    // 0, and index 3 gives 1. Index 0 adds no condition.
                    Query += string.Format(" AND m.ordstate = {0}", cmbOrdState.SelectedIndex - 2);
                }

                // Types are OR-ed and added only when not all three boxes are checked; with all
                // three checked there is no restriction. Zero checked never reaches here, because
                // the method returned earlier.
                int checkedCount = GetCheckedCount();
                if (checkedCount < m_chkOutTypes.Length)
                {
                    bool isAnd = false;
                    Query += " AND ";
                    // The parentheses keep the OR chain from binding with the preceding ANDs. With
                    // boxes 1 and 3 checked, the result is " AND  ( (ABS(d.qty) >
                    // ABS(d.out_tot_qty) OR d.qty = 0) OR d.cancel_qty <> 0)".
                    if (checkedCount > 1)
                        Query += " (";
                    if (chkOutType1.IsChecked == true)
                    {
                        isAnd = true;
                        Query += " (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)";
                    }
                    if (chkOutType2.IsChecked == true)
                    {
                        if (isAnd == true)
                            Query += " OR ";
                        else
                            isAnd = true;
                        Query += " (ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)";
                    }
                    if (chkOutType3.IsChecked == true)
                    {
                        if (isAnd == true)
                            Query += " OR ";
                        else
                            isAnd = true;
                        Query += "d.cancel_qty <> 0";
                    }
                    if (checkedCount > 1)
                        Query += ")";
                }
            }
            else
            {
                // The midx value is concatenated without quotes.
                Query += " AND m.midx  = " + _sMidx;                
            }

            // Sorting uses the same date column chosen for the period filter, then midx and seq,
            // so each order's lines stay together in detail order.
            if (cmbType.SelectedIndex == 0)
            {
                Query += " ORDER BY m.orddate, m.midx, d.seq";
            }
            else
            {
                Query += " ORDER BY m.deliverydate, m.midx, d.seq";
            }
            try
            {
                // 데이터베이스에서 조회
                m_dtTable = GVar.Db.GetDataTable(Query, true);
            }
            catch (Exception ex)
            {
                // Errors go to the shared exception handler, and the grid stays empty.
                GMod.ExceptionCommon(ex);
                return;
            }
            this.Cursor = Cursors.Arrow;
            dataGrid1.ItemsSource = m_dtTable;

            // The floating message reports whether any rows were found.
            if (m_dtTable.Rows.Count > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }
        }

        /// <summary>
        /// Backslashes are doubled and single quotes are doubled, so user text stays inside a
        /// quoted SQL literal. For example, O'Neil\ becomes O''Neil\\. null is returned unchanged.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null)
                return value;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Counts only boxes whose IsChecked is exactly true; an indeterminate (null) state is not
        /// counted.
        /// </summary>
        private int GetCheckedCount()
        {
            int count = 0;
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Stops at the first checked box. Used both to refuse a query and to decide whether
        /// closing saves the states.
        /// </summary>
        private bool IsExistChecked()
        {
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// true switches the grid to the VS2010 theme for the single-order view from the invoice
        /// search. false restores the Default theme and clears the search text.
        /// </summary>
        void SetConfirmSpread(bool _bYn)
        {
            if (_bYn)
            {
                ThemeManager.SetThemeName(dataGrid1, "VS2010");
            }
            else
            {
                txtSearchInvoice.Text = "";
                ThemeManager.SetThemeName(dataGrid1, "Default");
            }
        }
        #endregion 메서드


        #region FindBox
        /// <summary>
        /// 거래처 훼인드박스에서 찾았으면 프로젝트 훼인드 박스 조건 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="succ"></param>
        void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // Only with the project add-on, where m_parm exists: any chosen project is cleared,
            // and the project finder is limited to the customer code that was found.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();

                m_parm.CCode = fbCustomersBuy.GetCodeToInt(0);
                fbProject.Parms = m_parm;
            }
        }

        #endregion

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Without view authority the form closes before any query runs. Otherwise the first
            // query runs with the restored filters and focus moves to the date picker.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))    // 엡 실행여부
            {
                Close();
                return;
            }

            RefreshSheet();
            dtpDate.Focus();
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// An empty RemovedItems means an initial selection, such as when the combo is filled, so
        /// nothing is saved. A null value writes back the stored value unchanged.
        /// </summary>
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }

            if (cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            }
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }
            if (cmbProductGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));
            }
        }

        /// <summary>
        /// Stores only real user changes of the period type, for the next InitControls.
        /// </summary>
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }

            m_cfgForm.SetValue("일자별주문현황_기간구분", cmbType.SelectedIndex.ToString());
        }
        
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The category popup runs in search mode. On OK, its result selects the category combo
            // and the grid is cleared so old rows aren't shown under the new filter.
            ProductCategoryPopUpWindow productcategory = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productcategory.Owner = this.Owner;

            if(productcategory.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = productcategory.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Clears the grid after a product lookup, so the rows shown never belong to an older
            // product filter.
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Applies the same three-way choice as InitControls, comparing the ToString of the current
        /// parameters with the nested type names. It replaces the parameters only when the current
        /// kind differs from the one the settings now ask for.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // 코파스상품검색 또는 상품약식호출 환경설정에 따른 상품검색창 셋팅
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())))
            {
                if ((fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"))
                {
                    ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    fbProduct.Parms = param;
                }
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())))
            {
                if ((fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                {
                    ProductFindWindow.Params param = new ProductFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    fbProduct.Parms = param;
                }
            }
            else
            {
                if ((fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                {
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    fbProduct.Parms = param;
                }
            }
        }

        private void txtSearchInvoice_KeyDown(object sender, KeyEventArgs e)
        {
            // Input authority is checked on every key press. Without it the typed text is cleared
            // at once, so Enter can never start a search.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))    // 입력가능인지 권한 체크
            {
                txtSearchInvoice.Text = string.Empty;
                return;
            }

            if (e.Key == Key.Return)
            {
                SearchInvoiceAfter();
            }
        }

        void SearchInvoiceAfter()
        {
            string Query = string.Empty;
            string m_sIndex = string.Empty;

            if (txtSearchInvoice.Text.ToString() != string.Empty)
            {
                // The packing window opens modally with the entered text first. Only after it
                // closes is the order looked up and the grid reloaded.
                System.Nullable<System.Boolean> ret = new WmsSaleOrderPackingWindow(txtSearchInvoice.Text.ToString()) { Owner = this.Owner }.ShowDialog();

                Query = "";
                Query = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                Query += " WHERE";
                Query += " a.midx = '" + EscapeSqlText(txtSearchInvoice.Text.ToString()) + "'";
                // GROUP BY reduces the detail lines of one order to a single midx value for
                // ExecuteScalar.
                Query += " GROUP BY a.midx";

                m_sIndex = GVar.Db.ExecuteScalar(Query, false);
                if (m_sIndex != "")         //운송장 번호에 해당하는 값이 있으면,
                {
                    // Reloads only that order, with the VS2010 theme.
                    RefreshSheet(false, true, m_sIndex);                //첫번째 감생된 인덱스값 호출
                }
                else
                {

                    Query = "";
                    Query = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                    Query += " WHERE";
                    Query += " a.midx = '" + EscapeSqlText(txtSearchInvoice.Text.ToString()) + "'";
                    Query += " GROUP BY a.midx";
                    m_sIndex = GVar.Db.ExecuteScalar(Query, false);

                    if (m_sIndex != "")
                    {
                        RefreshSheet(false, true, m_sIndex);                //첫번째 감생된 인덱스값 호출
                    }
                }
                // When the packing window returns true, the box is cleared and refocused, ready
                // for the next entry.
                if(ret == true)
                {
                    txtSearchInvoice.Text = "";
                    txtSearchInvoice.Focus();
                }
            }
        }

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // The choice is stored in the settings. Checked gives single-row selection that is
            // dropped when clicking outside the checkbox selector; unchecked gives multi-row
            // selection that is kept.
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());
            if(chkShowRectangle.IsChecked == true)
            {
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        private void btnOutTypeAll_Click(object sender, RoutedEventArgs e)
        {
            // Checks all three types; the next query then adds no shipment-type condition. No
            // query runs from here.
            chkOutType1.IsChecked = true;
            chkOutType2.IsChecked = true;
            chkOutType3.IsChecked = true;
        }

        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The initial selection is skipped; any later change of order state queries at once.
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Unbound columns are filled per row from the bound DataTable's fields, not from other
        /// grid cells.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if(e.Column == this.col_ord_status)
                {
                    string sStatus = string.Empty;

                    if(e.GetListSourceFieldValue("qty") != DBNull.Value)
                    {
                        double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                        double cancel_qty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                        double out_tot_qty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

                        // Waiting when qty is 0 or less has shipped than ordered. Otherwise the
                        // line is cancelled when cancel covers qty, else complete. qty 5 and out 3
                        // give waiting; qty 5, out 5 and cancel 5 give cancelled; qty 5, out 5 and
                        // cancel 0 give complete. A null qty leaves the text empty.
                        if (qty == 0 || Math.Abs(out_tot_qty) < Math.Abs(qty))
                        {
                            sStatus = Properties.Resources.Str00491;        //"출고대기";
                        }
                        else 
                        {
                            if (Math.Abs(cancel_qty) >= Math.Abs(qty))
                            {
                                sStatus = Properties.Resources.Str00488;    //"주문취소"
                            }
                            else
                            {
                                sStatus = Properties.Resources.Str00495;    //"출고완료"
                            }
                        }
                    }
                    e.Value = sStatus;
                }
                else if(e.Column == this.col_check_state_name)   //합포장 상태 추가
                {
                    string sCheckStateName = string.Empty;

                    // check_state values 0, 1 and 2 each have their own label, and any other value
                    // takes the fourth. A null state leaves the column empty.
                    if(e.GetListSourceFieldValue("check_state") != DBNull.Value)
                    {
                        int nCheckState = Convert.ToInt32(e.GetListSourceFieldValue("check_state"));
                        if(nCheckState == 0)
                        {
                            sCheckStateName = Properties.Resources.Str08470;    //대기
                        }
                        else if(nCheckState == 1)
                        {
                            sCheckStateName = Properties.Resources.Str08472;    //완료
                        }
                        else if(nCheckState == 2)
                        {
                            sCheckStateName = Properties.Resources.Str08483;    //중스캔
                        }
                        else
                        {
                            sCheckStateName = Properties.Resources.Str08484;    //최대대기    //3인 경우
                        }
                    }

                    e.Value = sCheckStateName;
                }
            }
        }
    }
}
