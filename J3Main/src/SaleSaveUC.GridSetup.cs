/*
 * Sets up the two entry grids of this sale or purchase control: both get the shared grid style,
 * combo columns get their item sources, and many dataGrid1 columns are shown, hidden, relabelled
 * or given a number format. Each choice reads m_bizMode (BUY or SALE), add-on and option flags in
 * GVar.ConfigDB, the login user's admin rights, the license, or the database user name. Steps run
 * top to bottom, and a later step can override an earlier one for the same column. Along the way
 * the method rebuilds the two Renlevik lookup tables held in fields, and it ends by handing
 * dataGrid1 to GMod.bcodeSetting.
 */
namespace J3Main
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using MjLib.DB;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using J3Main.Modules;
    using J3Main.DbObject;
    using System.Windows.Media.Animation;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Grid.LookUp;
    using DevExpress.Xpf.Editors.Settings;

    public partial class SaleSaveUC : MdiChildCommon
    {

        #region 그리드 초기화

        /// <summary>
        /// Runs every step below in a fixed order and builds no rows of its own. It reads
        /// m_bizMode, m_cfgGrid and m_cfgForm, so these must be set before it is called. It writes
        /// a new table into m_dtTableRenlevikCustomer and m_dtTableRenlevikProduct on every call,
        /// so any earlier contents of those fields are discarded.
        /// </summary>
        private void InitSpread()
        {
            // Both grids get the shared MjDataGrid style from m_cfgGrid first, so every per-column
            // change made later in this method is applied after that styling.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            dataGrid_Order.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);

            // In BUY mode, for two listed database user names only, dataGrid1 takes
            // "PosControlTemplate" as its control template. WPF's FindResource throws if that key
            // cannot be found from this control.
            if (m_bizMode == BizMode.BUY)
            {
                if (GVar.Db.DbUser == "user_a01" || GVar.Db.DbUser == "user_a02")
                {
                    var template = (ControlTemplate)FindResource("PosControlTemplate");
                    dataGrid1.Template = template;
                }
            }

            // The slip type lookup is the only combo source here that is filtered by m_bizMode;
            // the tax type and input type lookups below take a plain code number.
            cmbColSlipType.ItemsSource = GMod.GetCodeDictionaryBizMode(23, m_bizMode);
            // The creator and updater columns each get their own result from a separate call for
            // the same employee list.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(4);
            cmbColInputType.ItemsSource = GMod.GetCodeDictionary(7);

            // With this add-on on, the print type lookup (code 240101) fills both the grid combo
            // column and the separate change-print-type combo, and the panel holding that combo is
            // made visible. With it off, the column is hidden and also removed from the column
            // chooser, so users cannot add it back.
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                cmbColBrinelixPrintType.ItemsSource = GMod.GetCodeDictionary(240101);
                FillComboBoxUtil.Fill(cmbChangeBrinelixPrintType, GMod.GetCodeDictionary_Dt(240101), FillComboBoxUtil.TopItemType.NONE);
                dckChangeBrinelixPrintType.Visibility = Visibility.Visible;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("brinelix_print_type").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("brinelix_print_type").ShowInColumnChooser = false;
            }

            // BUY mode hides the cost amount, profit rate and manual cost columns outright.
            // Because no later step in this method unhides them, the manual-cost check further
            // down can only hide cost_self again, never bring it back.
            if (m_bizMode == BizMode.BUY)
            {
                //원가는 안보임
                dataGrid1.SetColumnHidden("cost_amt", true);
                dataGrid1.SetColumnHidden("profit_rate", true);
                dataGrid1.SetColumnHidden("cost_self", true);
            }

            // With this add-on on, non-admin users lose the audit columns (created and updated);
            // admins keep them.
            if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }

            //상품명 수정
            bool enableSnameEdit = false;
            // Admins (IsAdmin or IsAdminOrOfficeAdmin) may edit sname only when OptFixUserStore is
            // on and both OptSetProdScode and OptFixUserStoreAdmin are off. For anyone else,
            // OptSetProdScode on allows editing; otherwise the result follows OptFixUserStore.
            // Example: a non-admin with OptSetProdScode false and OptFixUserStore true gets true;
            // an admin with the same flags plus OptFixUserStoreAdmin true gets false.
            if (GVar.LoginUser.IsAdmin || GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                if (GVar.ConfigDB.OptFixUserStore && !GVar.ConfigDB.OptSetProdScode && !GVar.ConfigDB.OptFixUserStoreAdmin)
                    enableSnameEdit = true;
            }
            else
            {
                if (GVar.ConfigDB.OptSetProdScode)
                    enableSnameEdit = true;
                else
                    enableSnameEdit = GVar.ConfigDB.OptFixUserStore;
            }

            // Editing is only switched on here; when enableSnameEdit is false the column keeps the
            // editing and style settings it already has.
            if (enableSnameEdit)
            {
                dataGrid1.Columns["sname"].AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                // The style comes from application-level resources, not this control's, and the
                // `as` cast yields null if the resource is not a Style.
                dataGrid1.Columns["sname"].CellStyle = System.Windows.Application.Current.FindResource("MjDataGrid_DisabledCellStyle") as Style;
            }

            // Under OptFixUserStoreAdmin, the usage code and project name columns are hidden
            // unless project management is enabled and the mode is BUY. Example:
            // AddonProjectManage true in SALE mode still hides them; in BUY mode they stay.
            if (GVar.ConfigDB.OptFixUserStoreAdmin)
            {
                if (!GVar.ConfigDB.AddonProjectManage || m_bizMode == BizMode.SALE)
                {
                    dataGrid1.SetColumnHidden("gcode", true); //사용처코드(공통코드)
                    dataGrid1.SetColumnHidden("const_name", true);//프로젝트명
                }

            }

            #region 거래처
            // The customer name column is only touched when the license lacks the customer
            // database and the column is currently visible; a licensed setup leaves its visibility
            // as it is.
            if (!GVar.License.IsAcntDbLicensed && dataGrid1.Columns.GetColumnByFieldName("acntname").Visible)
            {
                dataGrid1.SetColumnHidden("acntname", true);
            }
            #endregion

            #region 기타수령처 관련 테스트

            // Without the delivery add-on, all eight consignee and shipping columns are hidden
            // together.
            if (!GVar.ConfigDB.AddonSaleDelivery)
            {
                dataGrid1.SetColumnHidden("consignee_name", true);
                dataGrid1.SetColumnHidden("consignee_zipcode", true);
                dataGrid1.SetColumnHidden("consignee_addr_m", true);
                dataGrid1.SetColumnHidden("consignee_addr_d", true);
                dataGrid1.SetColumnHidden("consignee_telno", true);
                dataGrid1.SetColumnHidden("consignee_hpno", true);
                dataGrid1.SetColumnHidden("transport_msg", true);
                dataGrid1.SetColumnHidden("tracking_number", true);
            }

            // Only these three database users get receiver-oriented headers on the consignee
            // columns. Relabelling does not unhide them, so with the delivery add-on off they stay
            // hidden. Every other user has the order number column hidden.
            if (GVar.Db.DbUser == "user_b01" || GVar.Db.DbUser == "user_b02" || GVar.Db.DbUser == "user_b03")
            {
                col_consignee_name.Header = "수령자명";
                col_consignee_zipcode.Header = "수령자우편번호";
                col_consignee_addr_m.Header = "수령자주소";
                col_consignee_addr_d.Header = "수령자상세주소";
                col_consignee_telno.Header = "수령자전화번호";
                col_consignee_hpno.Header = "수령자핸드폰";
                col_transport_msg.Header = "배송시요구사항";
            }
            else
            {
                //주문번호 숨기기
                dataGrid1.SetColumnHidden("orderno", true);
            }

            #endregion

            // box_price is hidden when its add-on is off. Otherwise it takes the price decimal
            // count and is offered in the column chooser.
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                dataGrid1.SetColumnHidden("box_price", true);
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            // The stored value is a string parsed by Convert.ToBoolean, which accepts "True" or
            // "False" in any case and throws FormatException on anything else. When the setting is
            // absent, the default comes from GVar.IsDefaultCostSelfValue. Example: no stored value
            // and a false default gives "False", so cost_self is hidden.
            if (!Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())))
            {
                dataGrid1.SetColumnHidden("cost_self", true);
            }

            // packqty is hidden only when boxes are off and the column is currently visible.
            // Unlike the bowl column on the next step, this never re-shows it.
            if (!GVar.IsBoxUse)
            {
                if (dataGrid1.Columns["packqty"].Visible)
                    dataGrid1.SetColumnHidden("packqty", true);
            }

            // The hidden state is passed straight from !IsBowlUse, so this call can both hide and
            // re-show bowlpackqty.
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

            if (!GVar.ConfigDB.AddonBoxManage2)//박스당입수량2원
            {
                dataGrid1.SetColumnHidden("n_box_qty", true);//박스당입수량2원
                dataGrid1.SetColumnHidden("n_boru_qty", true);//롤당입수량2원
            }

            // Box and piece quantity columns follow IsBoxUse, and the bowl quantity column follows
            // IsBowlUse. Each call passes the negated flag, so each can show or hide.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // Number formats follow one pattern: box and bowl counts use 0 decimals, quantities
            // use OptQtyDecNum, unit prices use OptPriceDecNum and amounts use OptAmtDecNum.
            // Percentage columns get 2 decimals. Columns hidden above still get formatted.
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);

            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypePercent("buy_profit_rate", 2, true);

            dataGrid1.SetColumnTypeNumber("cost_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypePercent("profit_rate", 2, true);

            dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypePercent("percentprice", 2, true);

            dataGrid1.SetColumnTypeNumber("cost_self", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum);

            // The three Soltelio columns take !AddonSoltelio as their hidden state, so they are
            // shown exactly when that add-on is on.
            dataGrid1.SetColumnHidden("autobuy_yn", !GVar.ConfigDB.AddonSoltelio);
            dataGrid1.SetColumnHidden("factoryreferralno", !GVar.ConfigDB.AddonSoltelio);
            dataGrid1.SetColumnHidden("cargoinvoiceno", !GVar.ConfigDB.AddonSoltelio);

            // Checks the config keys "상품추가항목명칭_1" through "_10". A non-empty value becomes the
            // header of the matching user_define1 to user_define10 column; an empty or missing
            // value leaves the header unchanged.
            for (int i = 1; i <= 10; i++)
            {
                string columnProperty = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, string.Empty);
                if (columnProperty != string.Empty)
                    dataGrid1.Columns["user_define" + i].Header = columnProperty;
            }

            // With the Soltelio add-on on, four product columns take their headers from resource
            // strings instead of their defined ones.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                dataGrid1.Columns["color_name"].Header = Properties.Resources.Str00096;
                dataGrid1.Columns["maker_name"].Header = Properties.Resources.Str04214;
                dataGrid1.Columns["prod_remarks"].Header = Properties.Resources.Str01299;
                dataGrid1.Columns["pcode2"].Header = Properties.Resources.Str04215;
            }

            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);

            // For these five database users, buyprice is made visible, editable and
            // chooser-listed, and it borrows the price column's cell style. This runs after the
            // general buyprice format, so its 0-decimal setting replaces the OptPriceDecNum one
            // given earlier.
            if (GVar.Db.DbUser == "user_c01" || GVar.Db.DbUser == "user_c02" || GVar.Db.DbUser == "user_c03" || GVar.Db.DbUser == "user_c04" || GVar.Db.DbUser == "user_c05")
            {
                dataGrid1.SetColumnHidden("buyprice", false);
                dataGrid1.SetColumnTypeNumber("buyprice",0,false,true,true);
                dataGrid1.Columns["buyprice"].ReadOnly = false;
                dataGrid1.Columns["buyprice"].ShowInColumnChooser = true;
                dataGrid1.Columns["buyprice"].CellStyle = dataGrid1.Columns["price"].CellStyle;
            }

            // The USD total column is shown with 2 fixed decimals only under the Allalor add-on.
            // Otherwise it is both hidden and kept out of the column chooser.
            if (GVar.ConfigDB.AddonAllalor)
            {
                dataGrid1.Columns["tot_amt_usd"].Visible = true;
                dataGrid1.Columns["tot_amt_usd"].ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("tot_amt_usd", 2);
            }
            else
            {
                dataGrid1.Columns["tot_amt_usd"].Visible = false;
                dataGrid1.Columns["tot_amt_usd"].ShowInColumnChooser = false;
            }
         
            //체크관련 처리
            if (GVar.ConfigDB.AddonWeblink && (m_bizMode == BizMode.SALE))
            {
                cmbColChecker.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

                dataGrid1.SetColumnTypeNumber("check_qnt", GVar.ConfigDB.OptQtyDecNum);

                col_check_qnt.ShowInColumnChooser = true;
                col_check_bigo.ShowInColumnChooser = true;
                col_checker.ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("check_qnt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("check_qnt").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("check_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("check_bigo").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("checker").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("checker").ShowInColumnChooser = false;
            }

            // Without the Cp2201 add-on, its lot, charge code, charge name and blqty columns are
            // hidden and unlisted. With it on, only blqty gets a quantity format.
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("charge_code_cp").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("charge_code_cp").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("charge_name_cp").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("charge_name_cp").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("blqty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("blqty").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("blqty", GVar.ConfigDB.OptQtyDecNum);
            }

            // pallet is formatted with the price decimal count, not the quantity one, when the
            // Marsa add-on is on.
            if (!GVar.ConfigDB.AddonMarsaYn)
            {
                dataGrid1.SetColumnHidden("pallet", true);
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("pallet", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.Columns.GetColumnByFieldName("pallet").ShowInColumnChooser = true;
            }

            // Without the WMS add-on, the rname and rcname columns are hidden and unlisted; with
            // it on they are left as defined.
            if (!GVar.ConfigDB.AddonWms)
            {
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }

            // Without Weblink, the fish, inspection and loss rate columns all go. With it on,
            // fish_qty is always formatted, while the inspection and loss rate columns survive
            // only in SALE mode, where the loss rate gets 1 decimal.
            if (!GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.Columns.GetColumnByFieldName("fish_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("fish_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("inspection_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("inspection_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("inspection_price").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("inspection_price").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("lossrate").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("lossrate").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("fish_qty", GVar.ConfigDB.OptQtyDecNum);

                if (m_bizMode == BizMode.SALE)
                {
                    dataGrid1.SetColumnTypeNumber("inspection_qty", GVar.ConfigDB.OptQtyDecNum);
                    dataGrid1.SetColumnTypeNumber("inspection_price", GVar.ConfigDB.OptPriceDecNum);
                    dataGrid1.SetColumnTypePercent("lossrate", 1, true);
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("inspection_qty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("inspection_qty").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("inspection_price").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("inspection_price").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("lossrate").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("lossrate").ShowInColumnChooser = false;
                }
            }

            // Without Allalor, four columns are hidden, dc_bigo among them. With Allalor on, BUY
            // formats the order and difference quantities, and SALE hides those two plus the sync
            // status column. In both modes dc_bigo is left as defined.
            if (!GVar.ConfigDB.AddonAllalor)
            {
                dataGrid1.Columns.GetColumnByFieldName("allalor_order_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("allalor_order_qty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("allalor_difference_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("allalor_difference_qty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("dc_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("dc_bigo").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("out_sync_yn_allalor_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("out_sync_yn_allalor_name").ShowInColumnChooser = false;
            }
            else
            {
                if (m_bizMode == BizMode.BUY)
                {
                    dataGrid1.SetColumnTypeNumber("allalor_order_qty", GVar.ConfigDB.OptQtyDecNum);
                    dataGrid1.SetColumnTypeNumber("allalor_difference_qty", GVar.ConfigDB.OptQtyDecNum);
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("allalor_order_qty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("allalor_order_qty").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("allalor_difference_qty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("allalor_difference_qty").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("out_sync_yn_allalor_name").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("out_sync_yn_allalor_name").ShowInColumnChooser = false;
                }
            }

            #region 유통기한 / LOT관리

            // With the expiration add-on on, BUY keeps expriation_date and every other mode keeps
            // expriation_date_sale. The lot code block below uses the same split between lot_code
            // and lot_code_sale.
            if (!GVar.ConfigDB.AddonExpriation)
            {
                dataGrid1.Columns.GetColumnByFieldName("expriation_date").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").ShowInColumnChooser = false;
            }
            else
            {
                if (m_bizMode != BizMode.BUY)
                {
                    dataGrid1.Columns.GetColumnByFieldName("expriation_date").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = false;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").ShowInColumnChooser = false;
                }
            }

            if (!GVar.ConfigDB.AddonLotManage)
            {

                dataGrid1.Columns.GetColumnByFieldName("lot_code").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("lot_code").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").ShowInColumnChooser = false;
            }
            else
            {
                if (m_bizMode != BizMode.BUY)
                {
                    dataGrid1.Columns.GetColumnByFieldName("lot_code").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("lot_code").ShowInColumnChooser = false;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").ShowInColumnChooser = false;
                }
            }

            #endregion

            // The receipt print count column is shown only in SALE mode and only for two database
            // users; every other case hides it and removes it from the chooser.
            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "user_d01" || GVar.Db.DbUser == "user_k1003")
                {
                    dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = true;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = false;
                }
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = false;
            }

            //예정일LOT
            if (!GVar.ConfigDB.AddonBelnenor)
            {

                dataGrid1.Columns.GetColumnByFieldName("lot_num").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("lot_num").ShowInColumnChooser = false;
            }
            else
            {
                if (m_bizMode != BizMode.BUY)
                {
                    dataGrid1.Columns.GetColumnByFieldName("lot_num").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("lot_num").ShowInColumnChooser = false;
                }
            }

            // Without this add-on, the per-customer product remark column is hidden and unlisted.
            if (!GVar.ConfigDB.AddonCustomerProductBigo) //거래선별상품등록비고사용여부
            {
                dataGrid1.Columns.GetColumnByFieldName("cust_product_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cust_product_bigo").ShowInColumnChooser = false;
            }

            #region 의료기기 (renlevik)

            // The Renlevik customer and product tables are rebuilt here whether or not the add-on
            // is enabled. Each starts with string columns and no rows.
            m_dtTableRenlevikCustomer = new DataTable();
            var dcRenlevikCustomer1 = new DataColumn("bcnccobdetailname", typeof(string));
            m_dtTableRenlevikCustomer.Columns.Add(dcRenlevikCustomer1);
            var dcRenlevikCustomer2 = new DataColumn("bcnccobflagcodenm", typeof(string));
            m_dtTableRenlevikCustomer.Columns.Add(dcRenlevikCustomer2);

            // These two lookups use columns created without a type, which DataColumn makes
            // string-typed, so the codes are the strings "1" to "5" and "1" to "4", not numbers.
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();

            DataColumn col_code = new DataColumn("code");
            DataColumn col_name = new DataColumn("name");

            dt.Columns.Add(col_code);
            dt.Columns.Add(col_name);

            dt.Rows.Add("1", "출고");
            dt.Rows.Add("2", "반품");
            dt.Rows.Add("3", "폐기");
            dt.Rows.Add("4", "임대");
            dt.Rows.Add("5", "회수");

            DataColumn col_code2 = new DataColumn("code");
            DataColumn col_name2 = new DataColumn("name");

            dt2.Columns.Add(col_code2);
            dt2.Columns.Add(col_name2);

            dt2.Rows.Add("1", "제조수입판매");
            dt2.Rows.Add("2", "의료기관");
            dt2.Rows.Add("3", "약국개설자또는의약품도매상");
            dt2.Rows.Add("4", "견본품, 기부용, 군납용");

            // Both combo columns are bound to their tables here, even when the Renlevik columns
            // end up hidden.
            cmbColsuplyFlagCode.ItemsSource = dt;
            cmbColsuplyTypeCode.ItemsSource = dt2;

            // The product table gets twelve string columns, from itemname through timelimit, and
            // no rows.
            m_dtTableRenlevikProduct = new DataTable();
            var dcRenlevikColProd1 = new DataColumn("itemname", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd1);
            var dcRenlevikColProd2 = new DataColumn("typename", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd2);
            var dcRenlevikColProd3 = new DataColumn("brandname", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd3);
            var dcRenlevikColProd4 = new DataColumn("permitno", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd4);
            var dcRenlevikColProd5 = new DataColumn("meaclassno", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd5);
            var dcRenlevikColProd6 = new DataColumn("grade", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd6);
            var dcRenlevikColProd7 = new DataColumn("packquantity", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd7);
            var dcRenlevikColProd8 = new DataColumn("rcpersalarycode", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd8);
            var dcRenlevikColProd9 = new DataColumn("lotno", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd9);
            var dcRenlevikColProd10 = new DataColumn("itemseq", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd10);
            var dcRenlevikColProd11 = new DataColumn("manufym", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd11);
            var dcRenlevikColProd12 = new DataColumn("timelimit", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcRenlevikColProd12);

            // With Renlevik on, the supply columns (kind, flag code, type code, delivery place
            // name, individual quantity and transfer flag) follow non-BUY modes, while udi follows
            // BUY mode alone. So a SALE screen shows the supply columns without udi, and a BUY
            // screen shows only udi. dvyfgPlaceBcncCode is not changed in this branch.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                bool isRenlevikVisible = m_bizMode != BizMode.BUY ? true : false;
                bool isRenlevikVisible2 = m_bizMode == BizMode.BUY ? true : false;

                dataGrid1.Columns["mdeqsuply"].Visible = isRenlevikVisible;
                col_mdeqsuply.ShowInColumnChooser = isRenlevikVisible;

                dataGrid1.Columns["suplyFlagCode"].Visible = isRenlevikVisible;
                col_suplyFlagCode.ShowInColumnChooser = isRenlevikVisible;

                dataGrid1.Columns["suplyTypeCode"].Visible = isRenlevikVisible;
                col_suplyTypeCode.ShowInColumnChooser = isRenlevikVisible;

                dataGrid1.Columns["dvyfgPlaceBcncName"].Visible = isRenlevikVisible;
                col_dvyfgPlaceBcncName.ShowInColumnChooser = isRenlevikVisible;

                dataGrid1.Columns["indvdlzsuplyqty"].Visible = isRenlevikVisible;
                col_indvdlzsuplyqty.ShowInColumnChooser = isRenlevikVisible;

                dataGrid1.Columns["udi"].Visible = isRenlevikVisible2;
                col_udi.ShowInColumnChooser = isRenlevikVisible2;


                dataGrid1.Columns["transfer_yn_visible"].Visible = isRenlevikVisible;
                col_transfer_yn_visible.ShowInColumnChooser = isRenlevikVisible;
            }
            else
            {
                // With Renlevik off, every supply column including the place code is hidden and
                // removed from the chooser.
                dataGrid1.SetColumnHidden("mdeqsuply", true);
                col_mdeqsuply.ShowInColumnChooser = false;

                dataGrid1.SetColumnHidden("transfer_yn_visible", true);
                col_transfer_yn_visible.ShowInColumnChooser = false;

                dataGrid1.SetColumnHidden("suplyFlagCode", true);
                col_suplyFlagCode.ShowInColumnChooser = false;

                dataGrid1.SetColumnHidden("suplyTypeCode", true);
                col_suplyTypeCode.ShowInColumnChooser = false;

                dataGrid1.SetColumnHidden("dvyfgPlaceBcncName", true);
                col_dvyfgPlaceBcncName.ShowInColumnChooser = false;

                dataGrid1.SetColumnHidden("dvyfgPlaceBcncCode", true);
                col_dvyfgPlaceBcncCode.ShowInColumnChooser = false;

                dataGrid1.SetColumnHidden("indvdlzsuplyqty", true);
                col_indvdlzsuplyqty.ShowInColumnChooser = false;
            

            }

            // udi is handled in a separate check after the supply columns; its condition is
            // exactly the one that sends control into the else branch above.
            if (!GVar.ConfigDB.AddonRenlevik)
            {
                dataGrid1.SetColumnHidden("udi", true);
                col_udi.ShowInColumnChooser = false;
            }

            #endregion

            #region 비고입력시 상품명 굵게 표시 설정

            //비고입력시 상품명 굵게 표시 설정
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("비고입력시상품명굵게표시", "True")))
            {
                dataGrid1.Columns["pname"].CellStyle = FindResource("SaleSaveUC_pnameCellStyle") as Style;
            }

            #endregion

            #region 세금계산서 작성일자 조회

            // This reads the form-level configuration, not ConfigDB, and compares the string
            // exactly. A stored "true" in lowercase therefore counts as off, unlike settings
            // parsed by Convert.ToBoolean. The column needs SALE mode as well.
            if (m_cfgForm.GetValue("세금계산서작성일자조회", "False") == "True" &&  m_bizMode == BizMode.SALE)
            {
                dataGrid1.Columns.GetColumnByFieldName("writedate").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("writedate").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("writedate").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("writedate").ShowInColumnChooser = false;
            }

            #endregion

            // 재고라인 보이게
            if (GVar.Db.DbUser.Equals("user_e01") ||
                GVar.Db.DbUser.Equals("user_e02") ||
                GVar.Db.DbUser.Equals("user_e03"))
            {
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = false;
            }

            // Contains matches by substring, so any database user whose name includes "user_k100"
            // qualifies, for example "user_k1003". Only these users get number formats on the
            // order grid's quantity, total and price columns; others keep that grid's defaults.
            if (GVar.Db.DbUser == "user_f01" || GVar.Db.DbUser == "user_d01" || GVar.Db.DbUser.Contains("user_k100"))
            {
                dataGrid_Order.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum); //수량
                dataGrid_Order.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum);  // 합계금액
                dataGrid_Order.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            }

            // For these three database users in SALE mode, the cash receipt column is shown and
            // listed. In every other case its visibility is left as defined.
            if (GVar.Db.DbUser.Equals("user_g01") || GVar.Db.DbUser.Equals("user_g02") || GVar.Db.DbUser.Equals("user_g03"))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    dataGrid1.Columns.GetColumnByFieldName("cashreceipt").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("cashreceipt").ShowInColumnChooser = true;
                }
            }

            // Without bowl use, all three bowl barcode columns are hidden and unlisted; with it,
            // they are left as defined.
            if (!GVar.IsBowlUse)
            {
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode1").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode1").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode2").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode3").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode3").ShowInColumnChooser = false;
            }

            // Without the Melsavia add-on, the package name column is hidden and unlisted.
            if (!GVar.ConfigDB.AddonMelsavia)
            {
                dataGrid1.Columns.GetColumnByFieldName("package_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("package_name").ShowInColumnChooser = false;
            }

            // bcodeSetting runs last and gets the bowl flag, so it sees every column change made
            // above.
            GMod.bcodeSetting(dataGrid1, GVar.IsBowlUse);

        }

        #endregion
    }
}
