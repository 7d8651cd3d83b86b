/*
 * Sets up the detail grid of the entry screen, which serves both sale and purchase slips depending
 * on m_bizMode. After applying the shared detail style, it fills the lookup sources of the combo
 * columns. It then runs a long series of independent checks that decide column visibility, column
 * chooser entries, number formats, headers and cell styles. These checks read add-on flags in
 * GVar.ConfigDB, the login user's rights, the license, the database user name and the form
 * settings in m_cfgForm. It also creates the two empty layout tables held in
 * m_dtTableRenlevikCustomer and m_dtTableRenlevikProduct. Order matters: the style is applied
 * first, InitSpread2 runs partway through, and GMod.bcodeSetting runs last, so settings made later
 * overwrite earlier ones for the same column.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib.DB;
using static MjWpfControls.MjDataGrid;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Data;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ZXing.Datamatrix.Internal;
using ButtonEdit = DevExpress.Xpf.Editors.ButtonEdit;
using CheckEdit = DevExpress.Xpf.Editors.CheckEdit;
using Clipboard = System.Windows.Clipboard;
using ColumnBase = DevExpress.Xpf.Grid.ColumnBase;
using ComboBoxEdit = DevExpress.Xpf.Editors.ComboBoxEdit;
using DateEdit = DevExpress.Xpf.Editors.DateEdit;
using DefaultBoolean = DevExpress.Utils.DefaultBoolean;
using TextBox = System.Windows.Controls.TextBox;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC2.xaml에 대한 상호 작용 논리
    /// 매출저장 화면
    /// </summary>
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        #region 초기 설정(그리드 등)

        /// <summary>
        ///     스프레드를 초기화한다.
        /// </summary>
        private void InitSpread()
        {
            // 그리드 스타일 설정
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.DETAIL);

            // The POS-like template applies only to purchase mode for two specific database users;
            // in sale mode, or for anyone else, the templates set by the XAML stay as they are.
            if (m_bizMode == BizMode.BUY
                && (GVar.Db.DbUser == "customer01" || GVar.Db.DbUser == "customer02"))
            {
                // FindResource searches this control's resource scope and then the application's,
                // and throws if the key is not found, so this resource must exist whenever the
                // condition above holds.
                var template =
                    (ControlTemplate)FindResource("PosControlTemplate");

                // The same template instance is assigned to both the detail grid and the summary
                // grid, so the two grids keep a matching look.
                dataGrid1.Template = template;
                dataGridSum.Template = template;
            }

            // 콤보박스 아이템 채움
            cmbColSlipType.ItemsSource = GMod.GetCodeDictionaryBizMode(CodeType.SlipType, m_bizMode);
            // The creator and updater columns each get their own result from a separate call, so
            // the two combo columns do not share one items collection.
            cmbColDataCreator.ItemsSource =
                EmployeesTable.GetGridComboBoxItems(
                    GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(CodeType.TaxType);
            cmbColInputType.ItemsSource = GMod.GetCodeDictionary(CodeType.InputType);

            // When this add-on is on, the print type column gets its code list, the bulk-change
            // combo is filled from the same code type without an extra top entry, and the dock
            // item that holds it is shown.
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                cmbColBrinelixPrintType.ItemsSource = GMod.GetCodeDictionary(CodeType.BrinelixPrintGubun);
                FillComboBoxUtil.Fill(cmbChangeBrinelixPrintType, GMod.GetCodeDictionary_Dt(CodeType.BrinelixPrintGubun),
                    FillComboBoxUtil.TopItemType.NONE);
                dckChangeBrinelixPrintType.Visibility = Visibility.Visible;
            }
            else
            {
                // HPF제공량구분(갯수영역) 이용시언 설정 비활성화
                dataGrid1.Columns.GetColumnByFieldName("brinelix_print_type").Visible = false;
                // Removing the column from the column chooser as well means a user cannot bring it
                // back through the grid's own menu while the add-on is off.
                dataGrid1.Columns.GetColumnByFieldName("brinelix_print_type").ShowInColumnChooser = false;
            }

            // Purchase mode hides the sale-side cost, profit and receipt columns; dealnum is the
            // only one of these kept for one listed database user.
            if (m_bizMode == BizMode.BUY)
            {
                dataGrid1.SetColumnHidden("cost_amt", true);
                dataGrid1.SetColumnHidden("profit_rate", true);
                if (GVar.Db.DbUser != "customer03")
                    dataGrid1.SetColumnHidden("dealnum", true);
                dataGrid1.SetColumnHidden("receipt_yn_text", true);
                dataGrid1.SetColumnHidden("receipt_date", true);
                dataGrid1.SetColumnHidden("cost_self", true);
            }

            // Only the grade and return flag lookups pass -1 as a second argument; the other
            // lookups use the single-argument call. The weight column is formatted with the
            // quantity decimal setting, not the amount setting.
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                cmbGrade_cd.ItemsSource = AnimalTraceBuyTable.GetComboboxData("grade_cd", -1);
                cmbIntype_nm.ItemsSource = AnimalTraceBuyTable.GetComboboxData("type_nm");
                cmbPart_type.ItemsSource = AnimalTraceBuyTable.GetComboboxData("part_type");
                cmbReturn_yn.ItemsSource = AnimalTraceBuyTable.GetComboboxData("return_yn", -1);
                cmbInplace_nm.ItemsSource = AnimalTraceBuyTable.GetComboboxData("place_nm");
                cmblot_type.ItemsSource = AnimalTraceBuyTable.GetComboboxData("lot_type");
                dataGrid1.SetColumnTypeNumber("weight", GVar.ConfigDB.OptQtyDecNum);
            }

            // With this add-on, only admins keep the created and updated audit columns.
            if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }

            // 점포수정기능 설정
            bool fixStoreFlag = false;
            if (GVar.LoginUser.IsAdmin || GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                if (GVar.ConfigDB.OptFixUserStore && GVar.ConfigDB.OptSetProdScode == false &&
                    GVar.ConfigDB.OptFixUserStoreAdmin == false)
                {
                    fixStoreFlag = true;
                }
            }
            else if (GVar.ConfigDB.OptSetProdScode)
            {
                fixStoreFlag = true;
            }
            else
            {
                fixStoreFlag = GVar.ConfigDB.OptFixUserStore;
            }

            if (fixStoreFlag)
            {
                // When the store is fixed, the store name column gets the shared disabled cell
                // style from the application resources, in addition to its AllowEditing setting.
                dataGrid1.Columns["sname"].AllowEditing = DefaultBoolean.True;
                dataGrid1.Columns["sname"].CellStyle =
                    Application.Current.FindResource("MjDataGrid_DisabledCellStyle") as Style;
            }

            if (!GVar.ConfigDB.AddonProjectManage)
            {
                dataGrid1.SetColumnHidden("gcode", true);
                dataGrid1.SetColumnHidden("const_name", true);
            }

            // The visibility check means this call runs only when the column is currently shown; a
            // column already hidden is left alone.
            if (!GVar.License.IsAcntDbLicensed &&
                dataGrid1.Columns["acntname"].Visible == true)
                dataGrid1.SetColumnHidden("acntname", true);

            // All delivery recipient, shipping message and tracking columns go together with this
            // single add-on flag.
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

            // 수령자 컬럼 명칭 변경
            if (GVar.Db.DbUser == "customer04" ||
                GVar.Db.DbUser == "customer05" ||
                GVar.Db.DbUser == "customer06")
            {

                // These header renames also run when the delivery add-on is off; they change only
                // the captions and do not unhide columns hidden above.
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
                // The order number column is kept only for the three database users whose
                // recipient headers are renamed.
                dataGrid1.SetColumnHidden("orderno", true);
            }

            if (!GVar.ConfigDB.AddonZalrenex)
            {
                dataGrid1.SetColumnHidden("shipper", true);
                dataGrid1.SetColumnHidden("ship_addr", true);
                dataGrid1.SetColumnHidden("ship_phone", true);
            }

            // When the box price add-on is on, the column is formatted with the price decimals and
            // listed in the column chooser; otherwise it is hidden.
            if (!GVar.ConfigDB.AddonBoxPrice)
                dataGrid1.SetColumnHidden("box_price", true);
            else
            {
                dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            // The stored setting defaults to GVar.IsDefaultCostSelfValue. Convert.ToBoolean
            // accepts only "True" or "False", ignoring case and surrounding spaces, and throws
            // FormatException on any other stored text. In purchase mode this column was already
            // hidden above.
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) ==
                false)
                dataGrid1.SetColumnHidden("cost_self", true);

            // As with the account column, packqty is touched only while it is visible.
            if (!GVar.IsBoxUse && dataGrid1.Columns["packqty"].Visible == true)
                dataGrid1.SetColumnHidden("packqty", true);

            // Unlike most checks here, this call passes the flag both ways, so bowlpackqty is
            // hidden when bowls are not used and unhidden when they are.
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

            if (!GVar.ConfigDB.AddonBoxManage2)
            {
                dataGrid1.SetColumnHidden("n_box_qty", true);
                dataGrid1.SetColumnHidden("n_boru_qty", true);
            }

            // Because && binds tighter than ||, this reads as (neither of the two users) OR
            // purchase mode. One of the listed users in sale mode keeps the column. The same user
            // in purchase mode, or any other user in any mode, loses it.
            if (GVar.Db.DbUser != "customer06" && GVar.Db.DbUser != "customer07" || m_bizMode == BizMode.BUY)
                dataGrid1.SetColumnHidden("receipt_d_yn_text", true);

            // The piece quantity column follows the box setting rather than the bowl setting,
            // since pieces are counted within boxes.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // Box and bowl counts are whole numbers. Quantities use OptQtyDecNum, unit prices
            // OptPriceDecNum and money amounts OptAmtDecNum. The three percentage columns always
            // show two decimals.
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
            dataGrid1.SetColumnTypePercent("buy_profit_rate", 2);
            dataGrid1.SetColumnTypeNumber("cost_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypePercent("profit_rate", 2);
            dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypePercent("percentprice", 2);
            dataGrid1.SetColumnTypeNumber("cost_self", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum);

            // Custom product field captions come from the config keys with suffixes 1 to 10. A
            // missing or empty setting returns String.Empty, so that column keeps the header from
            // the XAML.
            for (int i = 1; i <= 10; i++)
            {
                string gv = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, String.Empty);
                if (gv != String.Empty)
                {
                    dataGrid1.Columns["user_define" + i].Header = gv;
                }
            }
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);

            // For five listed database users in purchase mode, a read-only buy price column is
            // made editable. It also takes the price column's cell style so that it looks like an
            // editable cell.
            if (m_bizMode == BizMode.BUY)
            {
                if (GVar.Db.DbUser == "customer08" ||
                    GVar.Db.DbUser == "customer09" ||
                    GVar.Db.DbUser == "customer10" ||
                    GVar.Db.DbUser == "customer11" ||
                    GVar.Db.DbUser == "customer12"
                    )
                {
                    if (dataGrid1.Columns["buyprice"].ReadOnly)
                    {
                        dataGrid1.Columns["buyprice"].ReadOnly = false;
                        dataGrid1.Columns["buyprice"].CellStyle = dataGrid1.Columns["price"].CellStyle;
                    }
                }
            }

            // InitSpread2 runs at this point, so every setting below is applied after it and wins
            // for any column both of them touch.
            InitSpread2();

            // The sale-out result and its date are shown only in sale mode with the add-on on;
            // both are set explicitly either way.
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
            {
                dataGrid1.Columns["saleoutresult"].Visible = true;
                dataGrid1.Columns["saleoutresult_date"].Visible = true;
            }
            else
            {
                dataGrid1.Columns["saleoutresult"].Visible = false;
                dataGrid1.Columns["saleoutresult_date"].Visible = false;
            }

            // With this add-on off, the lot, the charge code, the charge name and blqty all leave
            // the grid and the chooser. With it on, only blqty needs a quantity format.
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

            // The pallet column reuses the price decimal setting for its format.
            if (!GVar.ConfigDB.AddonMarsaYn)
                dataGrid1.SetColumnHidden("pallet", true);
            else
            {
                dataGrid1.SetColumnTypeNumber("pallet", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.Columns.GetColumnByFieldName("pallet").ShowInColumnChooser = true;
            }

            // Both rname and rcname are removed from view and from the chooser together when this
            // add-on is off.
            if (!GVar.ConfigDB.AddonWms)
            {
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }


            // 약국 맞춤
            var dt = new DataTable();
            var dt2 = new DataTable();

            var column = new DataColumn("code");
            var column2 = new DataColumn("name");

            dt.Columns.Add(column);
            dt.Columns.Add(column2);
            dt.Rows.Add(new object[] { "1", "출고" });
            dt.Rows.Add(new object[] { "2", "반품" });
            dt.Rows.Add(new object[] { "3", "폐기" });
            dt.Rows.Add(new object[] { "4", "임대" });
            dt.Rows.Add(new object[] { "5", "회수" });

            var column3 = new DataColumn("code");
            var column4 = new DataColumn("name");


            dt2.Columns.Add(column3);
            dt2.Columns.Add(column4);


            dt2.Rows.Add(new object[] { "1", "제조수입판매" });
            dt2.Rows.Add(new object[] { "2", "의료기관" });
            dt2.Rows.Add(new object[] { "3", "약국개설자또는의약품도매상" });
            dt2.Rows.Add(new object[] { "4", "견본품, 기부용, 군납용" });

            // The first table feeds the supply flag combo column and the second feeds the supply
            // type combo column; these columns are shown only under the renlevik add-on below.
            cmbColsuplyFlagCode.ItemsSource = dt;
            cmbColsuplyTypeCode.ItemsSource = dt2;

            // These empty tables fix the column layout that renlevik customer and product data must
            // follow; they are created on every setup, even when the renlevik add-on is off.
            m_dtTableRenlevikCustomer = new DataTable();
            m_dtTableRenlevikProduct = new DataTable();

            // One DataColumn variable is reused for every column. The customer table gets 2 string
            // columns and the product table gets 12, all typed as string.
            DataColumn dcolumn = new DataColumn("bcnccobdetailname", typeof(string));
            m_dtTableRenlevikCustomer.Columns.Add(dcolumn);
            dcolumn = new DataColumn("bcnccobflagcodenm", typeof(string));
            m_dtTableRenlevikCustomer.Columns.Add(dcolumn);

            dcolumn = new DataColumn("itemname", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("typename", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("brandname", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("permitno", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("meaclassno", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("grade", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("packquantity", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);

            dcolumn = new DataColumn("rcpersalarycode", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("lotno", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("itemseq", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("manufym", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);
            dcolumn = new DataColumn("timelimit", typeof(string));
            m_dtTableRenlevikProduct.Columns.Add(dcolumn);

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // With the renlevik add-on, sale mode shows the supply columns and hides udi, and
                // purchase mode does the reverse; the transfer button is hidden and disabled in
                // purchase mode.
                bool bRenlevikVisible = m_bizMode == BizMode.BUY ? false : true;
                // visibility1 mirrors bRenlevikVisible, so the transfer button is collapsed and
                // disabled in purchase mode and shown and enabled in sale mode.
                Visibility visibility1 = m_bizMode == BizMode.BUY ? Visibility.Collapsed : Visibility.Visible;

                dataGrid1.Columns["mdeqsuply"].Visible = bRenlevikVisible;
                col_mdeqsuply.ShowInColumnChooser = bRenlevikVisible;
                dataGrid1.Columns["suplyFlagCode"].Visible = bRenlevikVisible;
                col_suplyFlagCode.ShowInColumnChooser = bRenlevikVisible;
                dataGrid1.Columns["suplyTypeCode"].Visible = bRenlevikVisible;
                col_suplyTypeCode.ShowInColumnChooser = bRenlevikVisible;
                dataGrid1.Columns["dvyfgPlaceBcncName"].Visible = bRenlevikVisible;
                col_dvyfgPlaceBcncName.ShowInColumnChooser = bRenlevikVisible;
                dataGrid1.Columns["indvdlzsuplyqty"].Visible = bRenlevikVisible;
                col_indvdlzsuplyqty.ShowInColumnChooser = bRenlevikVisible;
                // udi is the only column here with the inverted flag, so it appears only in
                // purchase mode.
                dataGrid1.Columns["udi"].Visible = !bRenlevikVisible;
                col_udi.ShowInColumnChooser = !bRenlevikVisible;
                dataGrid1.Columns["transfer_yn_visible"].Visible = bRenlevikVisible;
                col_transfer_yn_visible.ShowInColumnChooser = bRenlevikVisible;

                //약국 매입은 mdeq상세 지워지게
                //이유는 물품명은 한글이고 규격명은 영어로 일치 하지 않기 때문
                //mdeq상세가 보이게 되면 입력이 안됨 바코드로 수정
                btnRenlevikTransfer.Visibility = visibility1;
                btnRenlevikTransfer.IsEnabled = bRenlevikVisible;
            }
            else
            {
                // With the add-on off, every renlevik column is hidden and removed from the
                // chooser, udi included. This also covers dvyfgPlaceBcncCode, which the add-on
                // branch leaves as the XAML defines it.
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
                dataGrid1.SetColumnHidden("udi", true);
                col_udi.ShowInColumnChooser = false;
            }

            // With the Allalor add-on in sale mode, only the management note stays visible; the
            // order, difference and sync status columns are purchase-only.
            if (!GVar.ConfigDB.AddonAllalor)
            {
                //전표반출수량, 차이수량, 관리비고, 전송상태
                dataGrid1.Columns.GetColumnByFieldName("allalor_order_qty").Visible = false; //전표반출수량
                dataGrid1.Columns.GetColumnByFieldName("allalor_order_qty").ShowInColumnChooser = false; //전표반출수량
                dataGrid1.Columns.GetColumnByFieldName("allalor_difference_qty").Visible = false; //차이수량
                dataGrid1.Columns.GetColumnByFieldName("allalor_difference_qty").ShowInColumnChooser = false; //차이수량
                dataGrid1.Columns.GetColumnByFieldName("dc_bigo").Visible = false; //관리비고
                dataGrid1.Columns.GetColumnByFieldName("dc_bigo").ShowInColumnChooser = false; //관리비고
                dataGrid1.Columns.GetColumnByFieldName("out_sync_yn_allalor_name").Visible = false; //전송상태
                dataGrid1.Columns.GetColumnByFieldName("out_sync_yn_allalor_name").ShowInColumnChooser = false; //전송상태
            }
            else
            {
                // In purchase mode the order and difference quantities get the quantity decimal
                // format, and all four columns stay as defined in the XAML.
                if (m_bizMode == BizMode.BUY)
                {
                    dataGrid1.SetColumnTypeNumber("allalor_order_qty", GVar.ConfigDB.OptQtyDecNum); //전표반출수량
                    dataGrid1.SetColumnTypeNumber("allalor_difference_qty", GVar.ConfigDB.OptQtyDecNum); //차이수량
                }
                else
                {
                    //전표반출수량, 차이수량, 전송상태
                    dataGrid1.Columns.GetColumnByFieldName("allalor_order_qty").Visible = false; //전표반출수량
                    dataGrid1.Columns.GetColumnByFieldName("allalor_order_qty").ShowInColumnChooser = false; //전표반출수량
                    dataGrid1.Columns.GetColumnByFieldName("allalor_difference_qty").Visible = false; //차이수량
                    dataGrid1.Columns.GetColumnByFieldName("allalor_difference_qty").ShowInColumnChooser = false; //차이수량
                    dataGrid1.Columns.GetColumnByFieldName("out_sync_yn_allalor_name").Visible = false; //전송상태
                    dataGrid1.Columns.GetColumnByFieldName("out_sync_yn_allalor_name").ShowInColumnChooser = false; //전송상태
                }
            }

            //유통기한
            if (!GVar.ConfigDB.AddonExpriation)
            {
                dataGrid1.Columns.GetColumnByFieldName("expriation_date").Visible = false; //유통기한
                dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = false; //유통기한
                dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").Visible = false; //유통기한(매출)
                dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").ShowInColumnChooser = false; //유통기한
            }
            else
            {
                // With the add-on on, each mode keeps one of the pair: purchase keeps
                // expriation_date and sale keeps expriation_date_sale. With it off, both go.
                if (m_bizMode != BizMode.BUY)
                {
                    dataGrid1.Columns.GetColumnByFieldName("expriation_date").Visible = false; //유통기한
                    dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = false; //유통기한
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").Visible = false; //유통기한(매출)
                    dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").ShowInColumnChooser = false; //유통기한
                }
            }

            //Lot번호
            if (!GVar.ConfigDB.AddonLotManage)
            {
                dataGrid1.Columns.GetColumnByFieldName("lot_code").Visible = false; //Lot번호
                dataGrid1.Columns.GetColumnByFieldName("lot_code").ShowInColumnChooser = false; //Lot번호
                dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").Visible = false; //Lot번호(매출)
                dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").ShowInColumnChooser = false; //Lot번호
            }
            else
            {
                // The lot columns follow the same split: lot_code for purchase, lot_code_sale for
                // sale, and neither when the add-on is off.
                if (m_bizMode != BizMode.BUY)
                {
                    dataGrid1.Columns.GetColumnByFieldName("lot_code").Visible = false; //Lot번호
                    dataGrid1.Columns.GetColumnByFieldName("lot_code").ShowInColumnChooser = false; //Lot번호
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").Visible = false; //Lot번호(매출)
                    dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").ShowInColumnChooser = false; //Lot번호
                }
            }

            //이력번호
            if (!GVar.ConfigDB.AddonAnimalTrace)
            {
                dataGrid1.Columns.GetColumnByFieldName("animal_no").Visible = false; //이력번호
                dataGrid1.Columns.GetColumnByFieldName("animal_no").ShowInColumnChooser = false; //이력번호
                dataGrid1.Columns.GetColumnByFieldName("animal_no_sale").Visible = false; //이력번호(매출)
                dataGrid1.Columns.GetColumnByFieldName("animal_no_sale").ShowInColumnChooser = false; //이력번호
            }
            else if (m_bizMode == BizMode.BUY)
            {
                // Unlike the expiration and lot pairs, the trace number columns are also set
                // visible explicitly for the kept mode. This overrides whatever the XAML or
                // InitSpread2 left.
                dataGrid1.Columns.GetColumnByFieldName("animal_no").Visible = true; //이력번호
                dataGrid1.Columns.GetColumnByFieldName("animal_no").ShowInColumnChooser = true; //이력번호
                dataGrid1.Columns.GetColumnByFieldName("animal_no_sale").Visible = false; //이력번호(매출)
                dataGrid1.Columns.GetColumnByFieldName("animal_no_sale").ShowInColumnChooser = false; //이력번호
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("animal_no").Visible = false; //이력번호
                dataGrid1.Columns.GetColumnByFieldName("animal_no").ShowInColumnChooser = false; //이력번호
                dataGrid1.Columns.GetColumnByFieldName("animal_no_sale").Visible = true; //이력번호(매출)
                dataGrid1.Columns.GetColumnByFieldName("animal_no_sale").ShowInColumnChooser = true; //이력번호
            }

            //인쇄횟수
            if (m_bizMode == BizMode.SALE && (GVar.Db.DbUser == "customer13" || GVar.Db.DbUser == "customer14"))
            {
                // The receipt print count is shown only in sale mode for two listed database
                // users, and is hidden everywhere else.
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = false;
            }

            if (!GVar.ConfigDB.AddonBelnenor)
            {
                // lot_num is kept only in purchase mode with this add-on on.
                dataGrid1.Columns.GetColumnByFieldName("lot_num").Visible = false; //lot번호
                dataGrid1.Columns.GetColumnByFieldName("lot_num").ShowInColumnChooser = false; //Lot번호
            }
            else if (m_bizMode != BizMode.BUY)
            {
                dataGrid1.Columns.GetColumnByFieldName("lot_num").Visible = false; //lot번호
                dataGrid1.Columns.GetColumnByFieldName("lot_num").ShowInColumnChooser = false; //Lot번호
            }

            if (!GVar.ConfigDB.AddonCustomerProductBigo)
            {
                dataGrid1.Columns.GetColumnByFieldName("cust_product_bigo").Visible = false;  //고객물품명
                dataGrid1.Columns.GetColumnByFieldName("cust_product_bigo").ShowInColumnChooser = false;
            }

            // This setting defaults to "True", so the product name column gets this control's
            // pname cell style unless the setting is stored as false. Convert.ToBoolean throws on
            // text that is not a boolean.
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("비고입력시상품명굵게표시", "True")))
            {
                dataGrid1.Columns["pname"].CellStyle=
                    this.FindResource("SaleSaveUC_pnameCellStyle") as Style;
            }

            // 세금계산서 작성일자 사용
            if (m_cfgForm.GetValue("세금계산서작성일자조회", "False") == "True" && m_bizMode == BizMode.SALE)
            {
                dataGrid1.Columns.GetColumnByFieldName("writedate").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("writedate").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("writedate").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("writedate").ShowInColumnChooser = false;
            }

            // 창고재고 노출
            if (GVar.Db.DbUser.Equals("customer15") || GVar.Db.DbUser.Equals("customer16") || GVar.Db.DbUser.Equals("customer17"))
            {
                // The stock quantity column is shown for three listed database users and hidden
                // for everyone else.
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = false;
            }

            bool isValriNor = false;
            // ValriNor decision state is shown only in sale mode, for office code 1, with the
            // add-on enabled.
            if (GVar.ConfigDB.AddonHanForYu &&
                m_bizMode == BizMode.SALE &&
                GVar.LoginUser.OfficeCode == 1) // 매출 화면에서 본사에서만 입력가능
            {
                isValriNor = true;
            }

            // Without the add-on in sale mode and office code 1, decide_state_name is hidden.
            if (!isValriNor)
            {
                dataGrid1.Columns.GetColumnByFieldName("decide_state_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("decide_state_name").ShowInColumnChooser = false;
            }

            // With Lanvotec, a price type cell reading exactly "행사단가" is drawn in red on top of
            // the disabled cell style.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                // The cast throws if the resource is missing, unlike the as-cast used for the same
                // key above.
                Style style = (Style)Application.Current.FindResource("MjDataGrid_DisabledCellStyle");

                // The new style is based on the disabled style, so cells keep its look. The
                // trigger only adds the red foreground, and it matches the bound cell Value by
                // exact string.
                Style style1 = new Style(typeof(LightweightCellEditor), style);

                DataTrigger dataTrigger = new DataTrigger();
                dataTrigger.Binding = new System.Windows.Data.Binding("Value") { Mode = System.Windows.Data.BindingMode.OneWay };
                dataTrigger.Value = "행사단가";

                dataTrigger.Setters.Add(new Setter() { Property = TextBlock.ForegroundProperty, Value = Brushes.Red });
                style1.Triggers.Add(dataTrigger);

                col_pricetype.CellStyle = style1;
            }


            // 현금영수증 컬럼 추가
            if (GVar.Db.DbUser.Equals("customer18") || GVar.Db.DbUser.Equals("customer19") || GVar.Db.DbUser.Equals("customer20"))
            {
                // No else branch: for other users, or in purchase mode, the cash receipt column
                // keeps its visibility from the XAML.
                if (m_bizMode == BizMode.SALE)
                {
                    dataGrid1.Columns.GetColumnByFieldName("cashreceipt").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("cashreceipt").ShowInColumnChooser = true;
                }
            }

            // officename is only ever made visible here; when m_bUniqueYn is false its earlier
            // state stays.
            if (m_bUniqueYn)
            {
                dataGrid1.Columns.GetColumnByFieldName("officename").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("officename").ShowInColumnChooser = true;
            }

            // All three bowl barcode columns go together when bowls are not used.
            if (!GVar.IsBowlUse)
            {
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode1").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode1").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode2").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode3").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode3").ShowInColumnChooser = false;
            }

            // package_name is hidden when this add-on is off and otherwise keeps its earlier
            // state.
            if (!GVar.ConfigDB.AddonMelsavia)
            {
                dataGrid1.Columns.GetColumnByFieldName("package_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("package_name").ShowInColumnChooser = false;
            }

            //bcode2설정 코드 맨아래로 옮기면 안됨
            GMod.bcodeSetting(dataGrid1, GVar.IsBowlUse);

        }

        

        #endregion


        
    }
}
