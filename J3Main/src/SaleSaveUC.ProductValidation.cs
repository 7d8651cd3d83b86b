/*
 * Validates two cells in the slip detail grid of SaleSaveUC: the product-name cell and the zip
 * code cell. A committed product name first passes add-on gates, which are Renlevik UDI parsing
 * with a lock on reported slips and a lock on rows whose serials are in use. It then opens a
 * return-slip search or one of five product search dialogs, chosen by PC config flags and fed the
 * row's warehouse, the customer, the office and the trade date. The chosen rows are kept in the
 * m_prodFindedReturnTable or m_prodFindedTable fields and handed to InputReturnSlip or
 * InputProduct, which fill the grid row. Before InputProduct, the warehouse, stock, Soltelio and
 * UDI columns may be adjusted. The zip code handler fills the consignee address columns from a zip
 * finder dialog.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using System.Data;
using System.ComponentModel;
using System.Windows;
using DevExpress.Xpf.Grid;
using MjLib;
using J3Main.DbObject;
using System.Text;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// 매출/반품/매입/반출입 전표 저장
    /// </summary>
    public partial class SaleSaveUC : MdiChildCommon
    {
        #region 상품명(Grid - Validate)
        /// <summary>
        /// Most rejection exits hide the editor and call StayCurrentCell only when Enter started
        /// the validation, so a mouse-driven commit is not pinned to the cell. The Renlevik exits
        /// at the checkInputUDI, upIndex and duplicate-UDI returns, and the UDI list window
        /// refusal, are exceptions.
        /// </summary>
        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Reset on every validation; it becomes 1 or 2 only when one of the two quick search
            // windows is shown, so readers of the field can tell which quick window handled this
            // edit.
            m_iFocusProd = 0;

            // 최신 방식으로
            bool isAged = false;
            bool bNoFocus = false;
            // A missing key defaults to "False", which makes isAged true and selects the quick
            // windows. A fresh GUID is then generated for each validation and carried in the quick
            // window's sCallType string.
            if (GVar.ConfigPC.GetValue("(구)상품검색창사용", "False") == bool.FalseString)
            {
                isAged = true;
                m_sProdUuid = Guid.NewGuid().ToString();
            }
            else
            {
                isAged = false;
            }
            // The quick-window choice is mirrored into a field so it outlives this handler.
            m_bQuickProdYn = isAged;

            DataRowView drv = (DataRowView)e.Row;
            
            // Parses the typed value with ReadUDI and puts the parsed result into the active
            // editor before any lock check. When e.Value is null, ReadUDI is skipped and whatever
            // m_result already holds is written to the editor.
            if (GVar.ConfigDB.AddonRenlevik == true)
            {
                DataRow dr = ((DataRowView)e.Row).Row;
                if (e.Value != null)
                {
                    m_modmdeq.ReadUDI(e.Value.ToString(), BizMode.BUY, 14);
                }
                this.dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;

                // A slip that RenlevikCheck reports on is locked: the message is shown, the editor
                // is hidden and no search window opens.
                if (GVar.ConfigDB.AddonRenlevik == true && RenlevikCheck(drv) == true)
                {
                    MsgBox.ShowInformation("의료기기 공급내역을 보고한 전표입니다. 수정할 수 없습니다.", "");
                    this.dataGrid1.View.HideEditor();
                    return;
                }


                // Stops validation without hiding the editor, leaving the rejected text in place.
                if (this.checkInputUDI(dr) == false)
                {
                    return;
                }

                this.dataGrid1.Focus();
            }

            // The serial check uses slip type code 2 in SALE mode and 12 in every other mode; midx
            // and seq fall back to 0 when the row has no value yet.
            if (GVar.ConfigDB.AddonSerialManager)
            {
                int sub_ksaleType;

                if (m_bizMode == BizMode.SALE)
                {
                    sub_ksaleType = 2;
                }
                else
                {
                    sub_ksaleType = 12;
                }

                int sub_midx = 0;
                int sub_seq = 0;

                // An empty or DBNull cell gives an empty string here, so a new row is checked with
                // 0; non-numeric text would make Convert.ToInt32 throw.
                if (!String.IsNullOrEmpty(drv["midx"].ToString()))
                {
                    sub_midx = Convert.ToInt32(drv["midx"].ToString());
                }
                if (!String.IsNullOrEmpty(drv["seq"].ToString()))
                {
                    sub_seq = Convert.ToInt32(drv["seq"].ToString());
                }

                // A false result means the row's serials are in use, so the edit is refused before
                // any search window opens.
                if (!SerialAndDate.Utill.CheckSelectDataUseSerial(sub_midx, sub_seq, sub_ksaleType, 0))
                {
                    MessageBox.Show("사용중인 시리얼이 있어 수정 및 삭제가 불가능 합니다");
                    this.dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }
            }

            int iFocusedRowIndex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // The unboxing cast requires the KeyField2 column to hold an int; any value above 0
            // makes the row a resale row, which later disables multi-select and, with
            // ProductSetType 0, set products.
            bool isResale = (int)drv[m_dbDet.KeyField2] > 0;   // 재판매는 수정가능해야함(1재판매, 0판매)
            string item_name;
            if( e.Value!=null)
            {
                item_name=e.Value.ToString();
            }
            else
            {
                item_name=string.Empty;
            }
            
            // Cleared so a previous return search result cannot be reused if this pass takes the
            // product path.
            if (this.m_prodFindedReturnTable != null)
            {
                this.m_prodFindedReturnTable.Clear();
            }
            // 반품이면
            if (GMod.GetSaleTypesCategory((SaleType)Convert.ToSByte(drv["slip_type"])) == SaleTypesCategory.ReturnCategory)
            {
                // For return-category slip types the product result table is emptied too, and only
                // the return-slip search runs; this branch always returns and never reaches the
                // product handling below.
                if (this.m_prodFindedTable != null)
                {
                    this.m_prodFindedTable.Clear();
                }

                // The return search is scoped to the master row's office, the current customer,
                // this master index and the trade date, with the typed text as the search string
                // and multi-select enabled.
                SaleFind2Window.Params p = new SaleFind2Window.Params();
                p.OfficeCode = (int)this.m_dtRowMst["ocode"];
                p.CustCode = this.fbCustomer.GetCodeToInt();
                p.CustName = this.fbCustomer.Text;
                p.MastIndex = this.MasterIndex;
                p.Dealdate = this.dtpTradeDate.DateTime;
                p.FindText = item_name;

                p.IsMultiSelect = true;
                SaleFind2Window win = new SaleFind2Window(this.m_bizMode, p);
                win.Owner = this.Owner;
                var result = win.ShowDialog();
                // An accepted dialog whose selection table is null or empty is handled like a
                // cancel.
                if (result == true && win.ResultDataRow != null)
                {
                    this.m_prodFindedReturnTable = win.GetSelectedDataTable();
                    if (m_prodFindedReturnTable == null || m_prodFindedReturnTable.Rows.Count == 0)
                    {
                        this.dataGrid1.View.HideEditor();
                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }
                        return;
                    }

                    // Only the first selected row is passed here; the whole selection stays in
                    // m_prodFindedReturnTable.
                    if (this.InputReturnSlip(iFocusedRowIndex, this.m_prodFindedReturnTable.Rows[0], true) == false)
                    {
                        // Cleared on failure so the forced value-change flag does not carry over
                        // to the next edit.
                        this.m_bForceCellValueChanged = false;
                        this.dataGrid1.View.HideEditor();
                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }
                        return;
                    }
                    // On success the grid is flagged to move to its last row and validation ends.
                    m_bMoveLastRow = true;
                    return;

                }
                else
                {
                    // Cancelled dialog: the editor is hidden and, on Enter, the cell keeps focus.
                    this.dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }
            }
            
            // 상품검색창 호출
            else if (GVar.ConfigPC.GetValue("코파스상품검색창호출", "False") != bool.FalseString)
            {
                // 전체 업그레이드된 검색창으로
                ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params(item_name);

                // When this flag is anything but "False", ProductDalvazoFindWindow is used
                // whatever isAged is. Otherwise the informal-search flag chooses between
                // ProductFindWindow and ProductInformalFindWindow, each in a full or quick form
                // decided by isAged. All five blocks set mostly the same parameters.
                p.IsAllowMultiSelect = !isResale;   //재판매증인때는 다중선택 하지 못함
                p.IsAllowProdAddNew = this.m_bIsAllowProdAddNew;
                if (GVar.ConfigDB.AddonAllalor)
                {
                    p.IsAllalorProdSerch = true;
                }
                p.Ccode = this.fbCustomer.GetCodeToInt();
                p.BizMode = this.m_bizMode;
                p.Ocode = (int)this.m_dtRowMst["ocode"];
                p.Scode = (int)drv["scode"];
                p.IsGetByBarCode = true;

                p.DealDate = this.dtpTradeDate.DateTime;
                // Quantity defaults to zero when either the global PC key or this form's own
                // m_ConfigKey1 key reads exactly "True"; the comparison is case-sensitive.
                if (GVar.ConfigPC.GetValue("기본수량0", "False") == bool.TrueString || GVar.ConfigPC.GetValue(this.m_ConfigKey1, "False") == bool.TrueString)
                {
                    p.IsQtyDefaultZero = true;
                }
                // 세트상품 사용여부
                if (GVar.ConfigDB.AddonProductSet)
                {
                    // Example: in BUY mode with ProductSetType 1, a resale row can still pick set
                    // products, but IsProdSetMulti is false.
                    p.IsProdSetNoSelect = (isResale == true && GVar.ConfigDB.ProductSetType == 0); //재판매증인때는 세트상품을 선택하지 못함
                    p.IsProdSetMulti = this.m_bizMode == BizMode.SALE || (GVar.ConfigDB.ProductSetType == 0);
                }
                // 묶음상품
                if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    // Multi-selection of bundled products is allowed only when
                    // ProductSetType_BoxManage2 is 0.
                    p.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                }
                // Unlike the other four paths, this window gets no ParentName or UseParentConfig.
                IFindBox findbox = new ProductTable.DataFind();
                // The result may be null or empty after a cancel; both cases are handled after the
                // window chain.
                this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(findbox, p, Window.GetWindow(this));
            }
            else if (GVar.ConfigPC.GetValue("상품검색창약식호출", "False") == bool.FalseString)
            {
                // With isAged false the full ProductFindWindow opens; otherwise its quick variant
                // does.
                if (isAged == false )
                {
                    ProductFindWindow.Params p = new ProductFindWindow.Params(item_name);
                    p.IsAllowMultiSelect = !isResale;   //재판매증인때는 다중선택 하지 못함
                    p.IsAllowProdAddNew = this.m_bIsAllowProdAddNew;
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        p.IsAllalorProdSerch = true;
                    }
                    p.Ccode = this.fbCustomer.GetCodeToInt();
                    p.BizMode = this.m_bizMode;
                    p.Ocode = (int)this.m_dtRowMst["ocode"];
                    p.Scode = (int)drv["scode"];
                    p.IsGetByBarCode = true;

                    p.DealDate = this.dtpTradeDate.DateTime;
                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == bool.TrueString || GVar.ConfigPC.GetValue(this.m_ConfigKey1, "False") == bool.TrueString)
                    {
                        p.IsQtyDefaultZero = true;
                    }
                    // 세트상품 사용여부
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        p.IsProdSetNoSelect = (isResale == true && GVar.ConfigDB.ProductSetType == 0); //재판매증인때는 세트상품을 선택하지 못함
                        p.IsProdSetMulti = this.m_bizMode == BizMode.SALE || (GVar.ConfigDB.ProductSetType == 0);
                    }
                    // 묶음상품
                    if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        p.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                    }
                    // Passes the form's config ID so the search window reads this form's settings.
                    p.ParentName = this.m_cfgForm.GetID();
                    p.UseParentConfig = true;
                    IFindBox findbox = new ProductTable.DataFind();
                    this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(findbox, p, Window.GetWindow(this));
                }
                else
                {
                    // The quick variant adds sCallType, IsRememberProd and an out flag for focus
                    // handling.
                    ProductFindWindow_Quick.Params p = new ProductFindWindow_Quick.Params(item_name);
                    p.IsAllowMultiSelect = !isResale;   //재판매증인때는 다중선택 하지 못함
                    p.IsAllowProdAddNew = this.m_bIsAllowProdAddNew;
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        p.IsAllalorProdSerch = true;
                    }
                    p.Ccode = this.fbCustomer.GetCodeToInt();
                    p.BizMode = this.m_bizMode;
                    p.Ocode = (int)this.m_dtRowMst["ocode"];
                    p.Scode = (int)drv["scode"];
                    p.IsGetByBarCode = true;

                    // sCallType is built as mode|resale|listIndex|uuid, with mode 1 for SALE and 2
                    // otherwise, and resale 1 or 0. Example: a resale row at list index 3 in BUY
                    // mode gives "2|1|3|" followed by the GUID made at the start.
                    if (isResale == true)
                    {
                        if (m_bizMode == BizMode.SALE)
                            p.sCallType = "1|1" + "|" + iFocusedRowIndex.ToString() + "|" + m_sProdUuid;
                        else
                            p.sCallType = "2|1" + "|" + iFocusedRowIndex.ToString() + "|" + m_sProdUuid;
                    }
                    else
                    {
                        if (m_bizMode == BizMode.SALE)
                            p.sCallType = "1|0" + "|" + iFocusedRowIndex.ToString() + "|" + m_sProdUuid;
                        else
                            p.sCallType = "2|0" + "|" + iFocusedRowIndex.ToString() + "|" + m_sProdUuid;
                    }

                    p.DealDate = this.dtpTradeDate.DateTime;
                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == bool.TrueString || GVar.ConfigPC.GetValue(this.m_ConfigKey1, "False") == bool.TrueString)
                    {
                        p.IsQtyDefaultZero = true;
                    }
                    // 세트상품 사용여부
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        p.IsProdSetNoSelect = (isResale == true && GVar.ConfigDB.ProductSetType == 0); //재판매증인때는 세트상품을 선택하지 못함
                        p.IsProdSetMulti = this.m_bizMode == BizMode.SALE || (GVar.ConfigDB.ProductSetType == 0);
                    }
                    // 묶음상품
                    if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        p.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                    }
                    // Set only on the quick variants.
                    p.IsRememberProd = true;

                    p.ParentName = this.m_cfgForm.GetID();
                    p.UseParentConfig = true;
                    IFindBox findbox = new ProductTable.DataFind();
                    // bNoFocus comes back from the quick window and decides, when nothing is
                    // selected, whether Enter keeps the current cell.
                    this.m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(findbox, p, Window.GetWindow(this), out bNoFocus, true);
                    // Marks that the ProductFindWindow quick variant handled this edit.
                    m_iFocusProd = 1;
                }
            }
            else
            {
                // Same choice as above, between ProductInformalFindWindow and its quick variant.
                if (isAged == false)
                {
                    ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params(item_name);
                    p.IsAllowMultiSelect = !isResale;   //재판매증인때는 다중선택 하지 못함
                    p.IsAllowProdAddNew = this.m_bIsAllowProdAddNew;
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        p.IsAllalorProdSerch = true;
                    }
                    p.Ccode = this.fbCustomer.GetCodeToInt();
                    p.BizMode = this.m_bizMode;
                    p.Ocode = (int)this.m_dtRowMst["ocode"];
                    p.Scode = (int)drv["scode"];
                    p.IsGetByBarCode = true;

                    p.DealDate = this.dtpTradeDate.DateTime;
                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == bool.TrueString || GVar.ConfigPC.GetValue(this.m_ConfigKey1, "False") == bool.TrueString)
                    {
                        p.IsQtyDefaultZero = true;
                    }
                    // 세트상품 사용여부
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        p.IsProdSetNoSelect = (isResale == true && GVar.ConfigDB.ProductSetType == 0); //재판매증인때는 세트상품을 선택하지 못함
                        p.IsProdSetMulti = this.m_bizMode == BizMode.SALE || (GVar.ConfigDB.ProductSetType == 0);
                    }
                    // 묶음상품
                    if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        p.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                    }
                    p.ParentName = this.m_cfgForm.GetID();
                    p.UseParentConfig = true;
                    IFindBox findbox = new ProductTable.DataFind();
                    this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(findbox, p, Window.GetWindow(this));
                }
                else
                {
                    ProductInformalFindWindow_Quick.Params  p = new ProductInformalFindWindow_Quick.Params(item_name);
                    p.IsAllowMultiSelect = !isResale;   //재판매증인때는 다중선택 하지 못함
                    p.IsAllowProdAddNew = this.m_bIsAllowProdAddNew;
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        p.IsAllalorProdSerch = true;
                    }
                    p.Ccode = this.fbCustomer.GetCodeToInt();
                    p.BizMode = this.m_bizMode;
                    p.Ocode = (int)this.m_dtRowMst["ocode"];
                    p.Scode = (int)drv["scode"];
                    p.IsGetByBarCode = true;

                    // Same sCallType layout as the ProductFindWindow quick path.
                    if (isResale == true)
                    {
                        if (m_bizMode == BizMode.SALE)
                            p.sCallType = "1|1" + "|" + iFocusedRowIndex.ToString() + "|" + m_sProdUuid;
                        else
                            p.sCallType = "2|1" + "|" + iFocusedRowIndex.ToString() + "|" + m_sProdUuid;
                    }
                    else
                    {
                        if (m_bizMode == BizMode.SALE)
                            p.sCallType = "1|0" + "|" + iFocusedRowIndex.ToString() + "|" + m_sProdUuid;
                        else
                            p.sCallType = "2|0" + "|" + iFocusedRowIndex.ToString() + "|" + m_sProdUuid;
                    }
                    p.DealDate = this.dtpTradeDate.DateTime;
                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == bool.TrueString || GVar.ConfigPC.GetValue(this.m_ConfigKey1, "False") == bool.TrueString)
                    {
                        p.IsQtyDefaultZero = true;
                    }
                    // 세트상품 사용여부
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        p.IsProdSetNoSelect = (isResale == true && GVar.ConfigDB.ProductSetType == 0); //재판매증인때는 세트상품을 선택하지 못함
                        p.IsProdSetMulti = this.m_bizMode == BizMode.SALE || (GVar.ConfigDB.ProductSetType == 0);
                    }
                    // 묶음상품
                    if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        p.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                    }
                    p.IsRememberProd = true;

                    p.ParentName = this.m_cfgForm.GetID();
                    p.UseParentConfig = true;
                    IFindBox findbox = new ProductTable.DataFind();

                    this.m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(findbox, p, Window.GetWindow(this), out bNoFocus, true);
                    // Marks that the informal quick variant handled this edit.
                    m_iFocusProd = 2;
                }
                
            }

            // From here on only the first selected row drives the warehouse, stock and UDI
            // handling and the InputProduct call.
            if (this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0)
            {
                // With OptSetProdScode on and GetSetYn returning 0 for the first selected code,
                // the row's warehouse is replaced by the product's storehouse, or by the default
                // storehouse when none is found. This happens before the stock check, so the check
                // uses the new warehouse.
                if (ProductTable.GetSetYn(GMod.ConvertToInt(m_prodFindedTable.Rows[0]["code"].ToString()), null) == 0)
                {
                    if (GVar.ConfigDB.OptSetProdScode)
                    {
                        string sHouseName;
                        int iHouseCode = 0;
                        int iOfficeCode = GVar.LoginUser.OfficeCode;
                        // With the Marsa add-on the office comes from the office combo; otherwise
                        // the logged-in user's office is used.
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            iOfficeCode = (int)this.cmbOffice.SelectedValue;
                        }
                        iHouseCode = this.m_dbProdXStore.GetProductStoreHouse(GVar.Db, this.m_bizMode, GMod.ConvertToInt(m_prodFindedTable.Rows[0]["code"].ToString()), iOfficeCode, GMod.ConvertToInt(this.fbCustomer.Code), out sHouseName);
                        // A code of 0 or less counts as no storehouse.
                        if (iHouseCode <= 0)
                        {
                            iHouseCode = GetDefaultStoreHouse(out sHouseName);
                        }
                        drv["scode"] = iHouseCode;
                        drv["sname"] = sHouseName;
                    }
                }

                // The stock check runs only for non-admin users who lack the
                // SaleSaveNotRegisterForNoStock authority.
                if (!GVar.Auth.CheckAuth("SaleSaveNotRegisterForNoStock", AuthorityType.VIEW_OR_USE, false, true,false) && GVar.LoginUser.IsAdmin == false)
                {
                    StringBuilder sb = new StringBuilder();
                    // Lists the child products registered in product_set under the first selected
                    // code, so a set is checked per component.
                    sb.Append("SELECT pm.code, pm.name FROM product_m AS pm ");
                    sb.Append(" INNER JOIN (");
                    sb.Append(" SELECT p.child_pcode FROM product_set AS p");
                    sb.Append(" WHERE");
                    // The code passes through ConvertToInt first, so only an integer is formatted
                    // into the SQL text.
                    sb.AppendFormat(" p.parent_pcode = {0}", GMod.ConvertToInt(m_prodFindedTable.Rows[0]["code"].ToString()));
                    sb.Append(" ) AS pp ON pm.code = pp.child_pcode");

                    DataTable dtSet = GVar.Db.GetDataTable(sb.ToString(), true, false);

                    if (dtSet.Rows.Count > 0)
                    {
                        // Each component is checked in the row's warehouse and the master office;
                        // the first short one is named in the message and rejects the edit.
                        for (int i = 0; i < dtSet.Rows.Count; i++)
                        {
                            if (ChecKCurrentQty(GMod.ConvertToInt(dtSet.Rows[i]["code"].ToString()), GMod.ConvertToInt(drv["scode"]), GMod.ConvertToInt(this.m_dtRowMst["ocode"])) == false)
                            {
                                MsgBox.ShowInformation(dtSet.Rows[i]["name"].ToString() + "\n" + Properties.Resources.Str10122, "");
                                this.dataGrid1.View.HideEditor();
                                if (dataGrid1.IsEnterKeyPressed)
                                {
                                    dataGrid1.StayCurrentCell(e);
                                }
                                return;
                            }
                        }
                    }
                    else
                    {
                        // With no components, the product itself is checked, using the result's
                        // pcode column rather than code.
                        if (ChecKCurrentQty(GMod.ConvertToInt(m_prodFindedTable.Rows[0]["pcode"].ToString()), GMod.ConvertToInt(drv["scode"]), GMod.ConvertToInt(this.m_dtRowMst["ocode"])) == false)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str10122, "");
                            this.dataGrid1.View.HideEditor();
                            if (dataGrid1.IsEnterKeyPressed)
                            {
                                dataGrid1.StayCurrentCell(e);
                            }
                            return;
                        }
                    }
                }

                // For the Soltelio addon, scode and sname columns are added to the result table.
                // Each row takes its warehouse from the storehouse whose name matches loadplace.
                // With no loadplace, the row gets the user's own warehouse. The scode default of 1
                // applies when no matching storehouse is found.
                if (GVar.ConfigDB.AddonSoltelio)
                {
                    DataColumn chk = new DataColumn("scode", typeof(System.Int32));
                    chk.DefaultValue = 1;           // 기본값 1(전시장)

                    // DataColumnCollection.Add throws on a duplicate column name, so the search
                    // result must not already carry scode or sname.
                    m_prodFindedTable.Columns.Add(chk );

                    chk = new DataColumn("sname", typeof(string));
                    m_prodFindedTable.Columns.Add(chk);


                    foreach (DataRow r in m_prodFindedTable.Rows)
                    {
                        if (r["loadplace"].ToString() != string.Empty)
                        {
                            // Backslashes and single quotes are doubled so that loadplace is
                            // embedded as one quoted string literal in the lookup.
                            DataRow sh = GVar.Db.GetDataRow("SELECT code, name FROM storehouses WHERE name = '" + r["loadplace"]?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'");
                            if (sh != null)
                            {
                                r["scode"] = sh["code"];
                                r["sname"] = sh["name"];
                            }
                        }
                        else
                        {
                            r["scode"] = GVar.LoginUser.StoreHouseCode;
                            r["sname"] = GVar.LoginUser.StoreHouseName;
                        }
                    }

                }



                // Resale rows force the value-changed handling for the InputProduct call; the flag
                // is cleared again when InputProduct fails.
                if (isResale == true)
                {
                    this.m_bForceCellValueChanged = true;
                }

                if (GVar.ConfigDB.AddonRenlevik == true)
                {
                    DataRow dr = ((DataRowView)e.Row).Row;

                    // The udi and mdeqsuply columns are added only when OptUdiEasy is off; the
                    // read of Rows[0]["udi"] below lies inside the same block.
                    if (GVar.ConfigDB.OptUdiEasy == false)
                    {
                        this.m_prodFindedTable.Columns.Add("udi");
                        this.m_prodFindedTable.Columns.Add("mdeqsuply");
                        if (item_name != "")
                        {                     
                            // The text is parsed again only when it is longer than 14 characters
                            // and no DI part was read earlier.
                            if(item_name.Length> 14 && m_modmdeq.m_UDI_Di == string.Empty)
                            {
                                m_modmdeq.ReadUDI(item_name, BizMode.BUY, 14);
                            }

                            // In SALE mode with a parsed UDI, the missing office or customer
                            // registrations only raise warnings; a refusal in the UDI list window
                            // reverts the row and ends validation.
                            if (this.m_bizMode == BizMode.SALE && !string.IsNullOrEmpty(m_modmdeq.m_UDI))
                            {
                                int iOffCode = GVar.LoginUser.OfficeCode;
                                if (Renlevik_ChkOffice(iOffCode) == false)
                                {
                                    MsgBox.ShowExclamation("의료기기 통합정보시스템 아이디를 등록해야 신고가 됩니다. ", "사업장관리");
                                }

                                string sCustomCode = this.fbCustomer.Code;
                                if (Renlevik_ChkCustomer(sCustomCode) == false && m_modmdeq.m_UDI_Di != string.Empty)
                                {
                                    MsgBox.ShowExclamation("의료기기 통합정보시스템 거래처를 등록해야 신고가 됩니다. ", "거래처관리");
                                }

                                if (this.LoadRenlevikUdiListWindow(this.m_modmdeq.m_result, true) == false)
                                {
                                    this.RowRejectChanges(dr, e.RowHandle);
                                    return;
                                }
                                else
                                {
                                    // When the window returns a UDI, it replaces the search text
                                    // used by the rest of the block.
                                    if (!string.IsNullOrEmpty(Udi))
                                    {
                                        item_name = Udi;
                                    }
                                }
                            }
                            // Defaults: upPcode -1, upIndex 1 and an empty udi. When the detail
                            // table has more than one row and the last row has a midx, upPcode
                            // takes that midx and upIndex takes its pcode, resolved through
                            // Renlevik_GetPcode when the pcode is 0.
                            int upPcode = -1;
                            int upIndex = 1;
                            string udi = string.Empty;
                            if (this.m_dtTableDet.Rows.Count > 1 && this.m_dtTableDet.Rows[this.m_dtTableDet.Rows.Count - 1]["midx"] != DBNull.Value)
                            {
                                upPcode = (int)this.m_dtTableDet.Rows[this.m_dtTableDet.Rows.Count - 1]["midx"];
                                upIndex = (int)this.m_dtTableDet.Rows[this.m_dtTableDet.Rows.Count - 1]["pcode"];
                                upIndex = (upIndex == 0 ? this.Renlevik_GetPcode(item_name) : upIndex);

                                udi = this.m_modmdeq.m_result;
                                item_name = udi;
                            }
                            // An unresolved pcode ends validation silently, with the editor
                            // untouched.
                            if (upIndex == 0)
                            {
                                return;
                            }

                            // Looks for earlier detail rows with the same pcode, midx and udi.
                            // Example: with the defaults the filter reads "pcode = 1 AND midx = -1
                            // AND udi = ''".
                            DataRow[] result = this.m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} AND udi = '{2}'", upIndex, upPcode, udi));

                            if ((result.Length != 0))
                            {

                                // On a match, the new edit is reverted and the last matching row's
                                // quantity is raised instead. The increase is 1 when sel_dataRow
                                // is null or its qty is 0, and sel_dataRow's qty otherwise.
                                // Example: existing qty 3 and sel_dataRow qty 2 give 5.
                                if (udi != string.Empty || upIndex != 1)
                                {
                                    this.RowRejectChanges(dr, e.RowHandle);
                                    
                                    DataRow dr1 = result[result.Length - 1];
                                    // Maps the table index of the matched row to a grid row
                                    // handle, so the grid's list order must follow m_dtTableDet.
                                    int iROWhanlde = this.dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(dr1));
                                    this.tableView1.FocusedRowHandle = iROWhanlde;
                                    this.dataGrid1.CurrentColumn = this.col_qty;

                                    double cldqty = 0;
                                    if (this.sel_dataRow == null)
                                    {
                                        cldqty = (double)dr1["qty"] + 1;
                                    }
                                    else if ( double.Parse(sel_dataRow["qty"].ToString()) == 0)
                                    {
                                        cldqty = (double)dr1["qty"] + 1;
                                    }
                                    else
                                    {
                                        cldqty = (double)dr1["qty"] + double.Parse(sel_dataRow["qty"].ToString());
                                    }
                                    this.dataGrid1.SetCellValue(iROWhanlde, this.col_qty, (double)cldqty);
                                    // Focus then moves to the row after the matched one, on the
                                    // charge code column.
                                    this.tableView1.FocusedRowHandle = iROWhanlde+1;
                                    this.dataGrid1.CurrentColumn = this.col_charge_code;
                                    return;
                                }
                            }


                            string sItemCode;
                            string sItemName;
                            sItemCode = this.m_prodFindedTable.Rows[0]["code"].ToString();
                            sItemName = this.m_prodFindedTable.Rows[0]["name"].ToString();
                            // With no UDI read yet, a product that chkRenlevikUdi flags and the
                            // prompt not skipped, the user is asked to register a UDI. bool.Parse
                            // throws if the skip setting is not a boolean string.
                            if (string.IsNullOrEmpty(this.m_modmdeq.m_UDI) && this.chkRenlevikUdi(1, sItemCode) && bool.Parse(GVar.ConfigPC.GetValue("UDI입력확인생략", "False")) == false)
                            {
                                if (MsgBox.ShowYesNo("상품정보에 UDI가 등록된 제품입니다. UDI를 등록하시겠습니까?", "", true) == MessageBoxResult.Yes)
                                {
                                    this.LoadRenlevikUdiListWindow(sItemName, true);

                                    // Udi may come back empty here; the length check below then
                                    // leaves the udi column blank.
                                    item_name = Udi;
                                }
                            }
                            
                            // Texts longer than 14 characters are classified by prefix. "(01)" is
                            // stored as typed, while "01", "+" and "=/" are parsed again by
                            // ReadUDI and stored as the parsed result. Any other prefix leaves udi
                            // empty. The length check keeps every Substring in range.
                            if (!string.IsNullOrEmpty(item_name) && item_name.Length > 14)
                            {

                                if (GVar.ConfigDB.AddonRenlevik && item_name.Substring(0, 4).Equals("(01)") == true )
                                {

                                    this.m_prodFindedTable.Rows[0]["udi"] = item_name;
                                }
                                else if (GVar.ConfigDB.AddonRenlevik == true && item_name.Substring(0, 2).Equals("01") == true)
                                {
                                    m_modmdeq.ReadUDI(item_name, BizMode.BUY, 14);
                                    this.m_prodFindedTable.Rows[0]["udi"] = this.m_modmdeq.m_result;
                                }
                                else if (GVar.ConfigDB.AddonRenlevik == true && item_name.Substring(0, 1).Equals("+") == true)
                                {
                                    m_modmdeq.ReadUDI(item_name, BizMode.BUY, 14);
                                    this.m_prodFindedTable.Rows[0]["udi"] = this.m_modmdeq.m_result;
                                }
                                else if (GVar.ConfigDB.AddonRenlevik == true && item_name.Substring(0, 2).Equals("=/") == true)
                                {
                                    m_modmdeq.ReadUDI(item_name, BizMode.BUY, 14);
                                    this.m_prodFindedTable.Rows[0]["udi"] = this.m_modmdeq.m_result;
                                }


                            }

                        }
                        // In SALE mode a non-empty udi is also copied into mdeqsuply; in other
                        // modes only udi is kept.
                        if (!string.IsNullOrEmpty(m_prodFindedTable.Rows[0]["udi"].ToString()))
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                m_prodFindedTable.Rows[0]["mdeqsuply"] = m_prodFindedTable.Rows[0]["udi"];
                            }
                            else
                            {

                                m_prodFindedTable.Rows[0]["udi"] = m_prodFindedTable.Rows[0]["udi"];
                            }
                        }
                    }
                    
                    // Returns focus to the grid after any modal windows shown above.
                    this.dataGrid1.Focus();
                }

                // On failure the force flag is cleared and the editor hidden; the early return
                // happens only on Enter, but both paths end the handler.
                if (this.InputProduct(iFocusedRowIndex, this.m_prodFindedTable.Rows[0], true) == false)
                {
                    this.m_bForceCellValueChanged = false;
                    this.dataGrid1.View.HideEditor();
                    if( dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                        return;
                    }
                }

            }
            else
            {
                // Nothing was selected. Full windows keep the cell on Enter, while quick windows
                // do so only when they reported bNoFocus. When isAged is true but the Dalvazo
                // window was shown, bNoFocus stays false and the cell is not held.
                this.dataGrid1.View.HideEditor();
                if (isAged == false)
                {
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                }
                else
                {
                    if (bNoFocus && dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                }
            }
        }
        #endregion

        #region 우편번호
        /// <summary>
        /// Runs only when Enter triggered validation. On dialog OK, the consignee main and detail
        /// addresses are written straight to the row and the editor value becomes the chosen zip
        /// code, so that is what the cell commits. On cancel the typed text stays.
        /// </summary>
        private void GridColumn_Zipcode_Validate(object sender, GridCellValidationEventArgs e)
        {
            if ( dataGrid1.IsEnterKeyPressed ==false)
            {
                return;
            }

            string sZip, sAddr_m, sAddr_d;
            if (MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(out sZip, out sAddr_m, out sAddr_d))
            {
                DataRow dr = ((DataRowView)e.Row).Row;
                dr["consignee_addr_m"] = sAddr_m;
                dr["consignee_addr_d"] = sAddr_d;
                this.dataGrid1.View.ActiveEditor.EditValue = sZip;
            }
        }
        #endregion
    }
}
