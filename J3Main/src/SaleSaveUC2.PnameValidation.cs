/*
 * Validates cells of the sale/purchase slip detail grid: the product-name cell, the serial and
 * expiration-date cells, and the zip-code cell. The product-name handler first runs a chain of
 * lock checks: reported medical-device supply, serials in use, livestock trace numbers, and
 * inspection status for two database users. Each failed check hides the editor and, when Enter was
 * pressed, keeps focus on the cell before returning. A row whose slip type is in the return
 * category gets a return-slip search. Any other row gets one of several product search windows,
 * chosen from PC and database settings, and the picked rows land in m_prodFindedTable. The first
 * picked row then goes through storehouse assignment, a stock check and UDI handling before
 * InputProduct writes it into the grid row, while fields such as m_sProdUuid, m_iFocusProd and
 * m_bForceCellValueChanged carry state across calls.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Web;
using MjLib;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib.DB;
using MjWpfForms.ZipCode;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class SaleSaveUC2 : MdiChildCommon, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Runs when the product-name cell is committed; e.Value is the typed or scanned text and
        /// becomes the search text, and e.Row is the DataRowView of the detail line being edited.
        /// </summary>
        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Reset on every call; it becomes 1 or 2 below only when a quick search window was
            // shown (1 for the normal quick window, 2 for the informal quick one).
            m_iFocusProd = 0;
            bool bQuickYn = false;
            bool bReturn = false;
            // With the default "False" for this PC setting, quick mode is used and a fresh GUID is
            // generated for this search, later embedded in sCallType. bool.Parse throws if the
            // stored text is not "True" or "False" in some casing.
            if (!bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")))
            {
                bQuickYn = true;
                m_sProdUuid = Guid.NewGuid().ToString();
            }
            else
                bQuickYn = false;

            // Kept on the control so the quick/full choice made for this search outlives the
            // handler.
            m_bQuickProdYn = bQuickYn;

            var prodRow2 = (System.Data.DataRowView)e.Row;
            DataRow masterRow = null;
            // A null midx means the line has no saved master slip yet; masterRow then stays null
            // and the inspection-status step below is skipped.
            if (prodRow2["midx"] != DBNull.Value)
            {
                masterRow = m_dtTableMst.Rows.Find(prodRow2["midx"]);
            }

            // This date is passed as DealDate to every product search window below.
            DateTime dTime = GetFocusedRowDate();
            if (GVar.ConfigDB.AddonRenlevik)
            {
                DataRow prodRow3 = ((System.Data.DataRowView)e.Row).Row;
                // The UDI parts are cleared first so values parsed from an earlier scan cannot be
                // read as belonging to this one.
                this.m_modmdeq.m_UDI = string.Empty;
                this.m_modmdeq.m_UDI_Di = string.Empty;
                this.m_modmdeq.m_UDI_Pi = string.Empty;
                this.m_modmdeq.m_UDIType = string.Empty;

                // When ReadUDI fails, focus goes back to the table view but validation continues;
                // either way the editor value is replaced by the parsed m_result.
                if (e.Value != null && !m_modmdeq.ReadUDI(e.Value.ToString(), m_bizMode))
                {
                    this.tableView1.Focus();
                }
                this.dataGrid1.View.ActiveEditor.EditValue = this.m_modmdeq.m_result;

                // AddonRenlevik is already true inside this block, so only RenlevikCheck decides here. A
                // slip whose supply has been reported is locked before any search runs.
                if (GVar.ConfigDB.AddonRenlevik && RenlevikCheck(prodRow2))
                {
                    MjLib.MsgBox.ShowInformation("의료기기 공급내역을 보고한 전표입니다. 수정할 수 없습니다.", "");
                    dataGrid1.View.HideEditor();
                    return;
                }

                // checkInputUDI gets the underlying DataRow; a false result ends validation with
                // the editor left as is.
                if (!this.checkInputUDI(prodRow3))
                {
                    return;
                }
            }

            if (GVar.ConfigDB.AddonSerialManager)
            {
                // The serial-use check is told the slip direction: 2 for BUY, 12 for any other
                // mode.
                int bizState = 0;
                if (m_bizMode == BizMode.BUY)
                    bizState = 2;
                else
                    bizState = 12;

                int masterIdx = 0;
                int seq = 0;

                // Empty midx or seq fall back to 0; non-numeric text would make Convert.ToInt32
                // throw.
                if (string.IsNullOrEmpty(prodRow2["midx"].ToString()) == false)
                    masterIdx = Convert.ToInt32(prodRow2["midx"].ToString());

                if (string.IsNullOrEmpty(prodRow2["seq"].ToString()) == false)
                    seq = Convert.ToInt32(prodRow2["seq"].ToString());

                // A false result means a serial tied to this master/seq line is in use, so the
                // product on this line may not be changed.
                if (J3Main.SerialAndDate.Utill.CheckSelectDataUseSerial(masterIdx, seq, bizState) == false)
                {
                    MessageBox.Show("사용중인 시리얼이 있어 수정 및 삭제가 불가능 합니다");
                    dataGrid1.View.HideEditor();
                    // StayCurrentCell runs only when Enter was pressed, holding focus on the
                    // product cell instead of letting the grid move on; every rejection path below
                    // repeats this pattern.
                    if (this.dataGrid1.IsEnterKeyPressed)
                    {
                        this.dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }
            }

            // The two livestock add-ons guard different columns: stockno here, animal_no in the
            // next check.
            if (GVar.ConfigDB.AddonStockraising && !string.IsNullOrEmpty(prodRow2["stockno"].ToString()))
            {
                MjLib.MsgBox.ShowError("축산물 이력이 등록되어 있어 수정이 불가능 합니다.", "");
                dataGrid1.View.HideEditor();
                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);
                }
                return;
            }
            if (GVar.ConfigDB.AddonAnimalTrace && !string.IsNullOrEmpty(prodRow2["animal_no"].ToString()))
            {
                MjLib.MsgBox.ShowError("축산물 이력이 등록되어 있어 수정이 불가능 합니다.", "");
                dataGrid1.View.HideEditor();
                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);
                }
                return;
            }

            // Only for the two listed database users, a SALE line whose master slip has inspstatus
            // 1 asks whether to cancel inspection before the product can change; No rejects the
            // edit.
            if(GVar.Db.DbUser.Equals("dbuser0001")|| GVar.Db.DbUser.Equals("dbuser0002"))
            {
                if (m_bizMode == BizMode.SALE && masterRow != null && GMod.ConvertToInt(masterRow["inspstatus"]) == 1)
                {
                    if (MjLib.MsgBox.ShowYesNo("이미 검수완료된 매출전표입니다. \n검수취소로 변경하시겠습니까?", "검수상태변경") == MessageBoxResult.No)
                    {
                        dataGrid1.View.HideEditor();
                        if (this.dataGrid1.IsEnterKeyPressed)
                        {
                            this.dataGrid1.StayCurrentCell(e);
                        }
                        return;
                    }
                    else
                    {
                        // The master row is changed in memory first; UpdateMaster then persists
                        // just the inspstatus column.
                        masterRow["inspstatus"] = 0;
                        if (!UpdateMaster("inspstatus", masterRow))
                        {
                            MessageBox.Show("검수취소 처리에 실패했습니다!", "검수취소 처리 실패");
                            dataGrid1.View.HideEditor();
                            if (this.dataGrid1.IsEnterKeyPressed)
                            {
                                this.dataGrid1.StayCurrentCell(e);
                            }
                            return;
                        }
                        else
                        {
                            // On success, the inspected quantity of every selected grid row is set
                            // to 0, not just the line being edited.
                            foreach (var item in dataGrid1.SelectedItems)
                            {
                                DataRow row = ((System.Data.DataRowView)item).Row;
                                m_dbDet.UpdateRowInspQty(row, 0);
                            }
                        }

                    }
                }
            }

            // InputProduct and InputReturnSlip take a data-source list index, which can differ
            // from the DevExpress row handle when the grid is sorted or grouped.
            int curRowIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // True when the line's KeyField2 value is positive; this disables multi-select in
            // every search window, sets the second sCallType field to "1" and later raises
            // m_bForceCellValueChanged.
            bool bFirstRow = (int)prodRow2[m_dbDet.KeyField2] > 0;
            string sFindText = e.Value == null ? string.Empty : e.Value.ToString();

            //반품라인 선택 제품 데이터 초기화
            if (m_prodFindedReturnTable != null)
                m_prodFindedReturnTable.Clear();

            // Return-category lines get the previous-slip picker instead of a product search, and
            // the handler always returns at the end of this branch.
            if (GMod.GetSaleTypesCategory((SaleType)Convert.ToSByte(prodRow2["slip_type"])) == SaleTypesCategory.ReturnCategory)
            {   //반품화면 호출
                if (m_prodFindedTable != null)
                    m_prodFindedTable.Clear();

                SaleFind2Window.Params findParams = new SaleFind2Window.Params()
                {
                    OfficeCode = (int)prodRow2["ocode"],
                    CustCode = fbCustomer.GetCodeToInt(),
                    CustName = fbCustomer.Text,
                    MastIndex = prodRow2["midx"] == DBNull.Value ? -1 : (int)prodRow2["midx"],
                    Dealdate = (DateTime)prodRow2["dealdate"],
                    FindText = sFindText,
                    IsMultiSelect = true,
                };
                SaleFind2Window window = new SaleFind2Window(m_bizMode, findParams);
                window.Owner = this.Owner;
                // A cancelled dialog or one with no ResultDataRow rejects the edit with the usual
                // hide/stay pattern.
                if (window.ShowDialog() != true || window.ResultDataRow == null)
                {
                    dataGrid1.View.HideEditor();
                    if (this.dataGrid1.IsEnterKeyPressed)
                    {
                        this.dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }

                // Multi-select is allowed; the full selection stays in m_prodFindedReturnTable,
                // and only Rows[0] is passed directly to InputReturnSlip.
                m_prodFindedReturnTable = window.GetSelectedDataTable();
                if (m_prodFindedReturnTable == null || m_prodFindedReturnTable.Rows.Count == 0)
                {
                    dataGrid1.View.HideEditor();
                    if (this.dataGrid1.IsEnterKeyPressed)
                    {
                        this.dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }

                if (InputReturnSlip(curRowIndex, m_prodFindedReturnTable.Rows[0], true) == false)
                {
                    // Cleared so a failed return-line input does not leave a forced cell-change
                    // pending.
                    m_bForceCellValueChanged = false;

                    dataGrid1.View.HideEditor();
                    if (this.dataGrid1.IsEnterKeyPressed)
                    {
                        this.dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }

                // Set only after InputReturnSlip succeeds.
                m_bMoveLastRow = true;
                return;
            }

            // Search window choice, in priority order: the DALVAZO search if enabled, then the
            // normal window unless the brief search is set, then the brief (informal) window. Each
            // one has a quick and a full variant chosen by bQuickYn, except DALVAZO.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // This window gets the same core parameters as the others but no ParentName or
                // UseParentConfig.
                var fParams = new ProductDalvazoFindWindow.Params(sFindText)
                {
                    // 첫라인일때는 다중선택 불가
                    IsAllowMultiSelect = !bFirstRow,
                    IsAllowProdAddNew = m_bIsAllowProdAddNew,
                    IsAllalorProdSerch = GVar.ConfigDB.AddonAllalor ? true : false,
                    Ccode = fbCustomer.GetCodeToInt(),
                    BizMode = m_bizMode,
                    Ocode = (int)prodRow2["ocode"],
                    Scode = (int)prodRow2["scode"],
                    IsGetByBarCode = true,
                    DealDate = dTime,
                };

                // These two settings are compared as the exact string "True", unlike the
                // bool.Parse reads elsewhere; either one being "True" makes the window default
                // quantities to zero.
                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True" || GVar.ConfigPC.GetValue(m_ConfigKey1, "False") == "True")
                    fParams.IsQtyDefaultZero = true;

                // Example: a SALE line with ProductSetType 1 gets IsProdSetNoSelect false and
                // IsProdSetMulti false, while a BUY line always gets IsProdSetMulti true.
                if (GVar.ConfigDB.AddonProductSet)
                {
                    // 라인별 세트상품 NULL
                    fParams.IsProdSetNoSelect = bFirstRow && GVar.ConfigDB.ProductSetType == 0;
                    // 라인별 다중라인
                    fParams.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                }

                // Needs both box-manage add-on flags; only ProductSetType_BoxManage2 equal to 0
                // enables set multi-selection.
                if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    // 세트 다중제품 선택
                    fParams.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                }


                // The returned table holds the picked product rows; null or empty means nothing
                // was picked, which the check after the window choice handles.
                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, fParams, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (bQuickYn == false)
                {
                    var fParams = new ProductFindWindow.Params(sFindText)
                    {
                        // 첫라인일때는 다중선택 불가
                        IsAllowMultiSelect = !bFirstRow,
                        IsAllowProdAddNew = this.m_bIsAllowProdAddNew,
                        IsAllalorProdSerch = GVar.ConfigDB.AddonAllalor ? true : false,
                        Ccode = fbCustomer.GetCodeToInt(),
                        BizMode = m_bizMode,
                        Ocode = (int)prodRow2["ocode"],
                        Scode = (int)prodRow2["scode"],
                        IsGetByBarCode = true,
                        DealDate = dTime,
                    };

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True" || GVar.ConfigPC.GetValue(m_ConfigKey1, "False") == "True")
                        fParams.IsQtyDefaultZero = true;

                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        // 라인별 세트상품 NULL
                        fParams.IsProdSetNoSelect = bFirstRow && GVar.ConfigDB.ProductSetType == 0;
                        // 라인별 다중라인
                        fParams.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                    }

                    if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        // 세트 다중제품 선택
                        fParams.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                    }

                    // The search window reads its settings through the calling form's config ID.
                    fParams.ParentName = m_cfgForm.GetID();
                    fParams.UseParentConfig = true;

                    IFindBox findBox = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, fParams, Window.GetWindow(this));
                }
                else
                {
                    var fParams2 = new ProductFindWindow_Quick.Params(sFindText)
                    {
                        // 첫라인일때는 다중선택 불가
                        IsAllowMultiSelect = !bFirstRow,
                        IsAllowProdAddNew = this.m_bIsAllowProdAddNew,
                        IsAllalorProdSerch = GVar.ConfigDB.AddonAllalor ? true : false,
                        Ccode = fbCustomer.GetCodeToInt(),
                        BizMode = m_bizMode,
                        Ocode = (int)prodRow2["ocode"],
                        Scode = (int)prodRow2["scode"],
                        IsGetByBarCode = true,
                    };

                    // sCallType is "mode|firstflag|listIndex|uuid": mode "8" for SALE and "9"
                    // otherwise, firstflag "1" when bFirstRow. For example, a SALE line at list
                    // index 3 with bFirstRow false gives "8|0|3|" followed by the GUID from the
                    // start of the method.
                    if (bFirstRow)
                    {
                        if (m_bizMode == BizMode.SALE)
                            fParams2.sCallType = "8" + "|" + "1" + "|" + curRowIndex.ToString() + "|" + m_sProdUuid;
                        else
                            fParams2.sCallType = "9" + "|" + "1" + "|" + curRowIndex.ToString() + "|" + m_sProdUuid;
                    }
                    else
                    {
                        if (m_bizMode == BizMode.SALE)
                            fParams2.sCallType = "8" + "|" + "0" + "|" + curRowIndex.ToString() + "|" + m_sProdUuid;
                        else
                            fParams2.sCallType = "9" + "|" + "0" + "|" + curRowIndex.ToString() + "|" + m_sProdUuid;
                    }

                    // The quick window's DealDate is set after the initializer rather than inside
                    // it.
                    fParams2.DealDate = dTime;

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True" || GVar.ConfigPC.GetValue(m_ConfigKey1, "False") == "True")
                        fParams2.IsQtyDefaultZero = true;

                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        // 라인별 세트상품 NULL
                        fParams2.IsProdSetNoSelect = bFirstRow && GVar.ConfigDB.ProductSetType == 0;
                        // 라인별 다중라인
                        fParams2.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                    }

                    if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        // 세트 다중제품 선택
                        fParams2.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                    }

                    fParams2.IsRememberProd = true;

                    fParams2.ParentName = m_cfgForm.GetID();
                    fParams2.UseParentConfig = true;

                    IFindBox findBox = new ProductTable.DataFind();
                    // bReturn comes back from the quick window and is read only when nothing was
                    // picked, to decide whether to hold the current cell.
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(findBox, fParams2, Window.GetWindow(this), out bReturn, true);

                    m_iFocusProd = 1;

                }

            }
            else
            {
                // The informal (brief) windows mirror the normal ones, including the quick
                // variant's sCallType format; the quick informal path marks m_iFocusProd with 2.
                if (bQuickYn == false)
                {
                    var fParams = new ProductInformalFindWindow.Params(sFindText)
                    {
                        // 첫라인일때는 다중선택 불가
                        IsAllowMultiSelect = !bFirstRow,
                        IsAllowProdAddNew = m_bIsAllowProdAddNew,
                        IsAllalorProdSerch = GVar.ConfigDB.AddonAllalor ? true : false,
                        Ccode = fbCustomer.GetCodeToInt(),
                        BizMode = m_bizMode,
                        Ocode = (int)prodRow2["ocode"],
                        Scode = (int)prodRow2["scode"],
                        IsGetByBarCode = true,
                        DealDate = dTime
                    };

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True" || GVar.ConfigPC.GetValue(m_ConfigKey1, "False") == "True")
                        fParams.IsQtyDefaultZero = true;

                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        // 라인별 세트상품 NULL
                        fParams.IsProdSetNoSelect = bFirstRow && GVar.ConfigDB.ProductSetType == 0;
                        // 라인별 다중라인
                        fParams.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                    }

                    if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        // 세트 다중제품 선택
                        fParams.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                    }

                    fParams.ParentName = m_cfgForm.GetID();
                    fParams.UseParentConfig = true;

                    IFindBox findBox = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, fParams, Window.GetWindow(this));
                }
                else
                {
                    var fParams2 = new ProductInformalFindWindow_Quick.Params(sFindText)
                    {
                        // 첫라인일때는 다중선택 불가
                        IsAllowMultiSelect = !bFirstRow,
                        IsAllowProdAddNew = this.m_bIsAllowProdAddNew,
                        IsAllalorProdSerch = GVar.ConfigDB.AddonAllalor ? true : false,
                        Ccode = fbCustomer.GetCodeToInt(),
                        BizMode = m_bizMode,
                        Ocode = (int)prodRow2["ocode"],
                        Scode = (int)prodRow2["scode"],
                        IsGetByBarCode = true,
                    };

                    if (bFirstRow)
                    {
                        if (m_bizMode == BizMode.SALE)
                            fParams2.sCallType = "8" + "|" + "1" + "|" + curRowIndex.ToString() + "|" + m_sProdUuid;
                        else
                            fParams2.sCallType = "9" + "|" + "1" + "|" + curRowIndex.ToString() + "|" + m_sProdUuid;
                    }
                    else
                    {
                        if (m_bizMode == BizMode.SALE)
                            fParams2.sCallType = "8" + "|" + "0" + "|" + curRowIndex.ToString() + "|" + m_sProdUuid;
                        else
                            fParams2.sCallType = "9" + "|" + "0" + "|" + curRowIndex.ToString() + "|" + m_sProdUuid;
                    }

                    fParams2.DealDate = dTime;

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True" || GVar.ConfigPC.GetValue(m_ConfigKey1, "False") == "True")
                        fParams2.IsQtyDefaultZero = true;

                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        // 라인별 세트상품 NULL
                        fParams2.IsProdSetNoSelect = bFirstRow && GVar.ConfigDB.ProductSetType == 0;
                        // 라인별 다중라인
                        fParams2.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                    }

                    if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        // 세트 다중제품 선택
                        fParams2.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                    }

                    fParams2.ParentName = m_cfgForm.GetID();
                    fParams2.UseParentConfig = true;

                    fParams2.IsRememberProd = true;

                    IFindBox findBox = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(findBox, fParams2, Window.GetWindow(this), out bReturn, true);

                    m_iFocusProd = 2;
                }

            }

            // Everything below works on Rows[0] of the picked table, even when several products
            // were picked.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // The (int) casts throw if packqty or bowlpackqty is DBNull. CalculateQtyToBox
                // splits the picked qty into total, case and calcBaraeQty amounts, and only
                // calcBaraeQty is used in the stock checks below.
                int packqty = (int)m_prodFindedTable.Rows[0]["packqty"];
                int bowlpackqty = (int)m_prodFindedTable.Rows[0]["bowlpackqty"];
                double calcTotalQty, calcCaseQty, calcBaraeQty;
                GMod.CalculateQtyToBox(GMod.ConvertToDouble(m_prodFindedTable.Rows[0]["qty"]), packqty, bowlpackqty, out calcTotalQty, out calcCaseQty, out calcBaraeQty);

                // For a product whose GetSetYn is 0, when OptSetProdScode is on, the line's
                // storehouse is replaced before the stock check so that check uses the new scode.
                if (ProductTable.GetSetYn(GMod.ConvertToInt(m_prodFindedTable.Rows[0]["code"].ToString())) == 0 && GVar.ConfigDB.OptSetProdScode)
                {
                    string storehouse;
                    int nStoreCode = 0;
                    int nCmbCode = GVar.LoginUser.OfficeCode;
                    // The office comes from the logged-in user unless AddonMarsaYn is on, in which
                    // case the office combo's selection is used.
                    if (GVar.ConfigDB.AddonMarsaYn) nCmbCode = (int)cmbOffice.SelectedValue;
                    nStoreCode = m_dbProdXStore.GetProductStoreHouse(GVar.Db, m_bizMode, GMod.ConvertToInt(m_prodFindedTable.Rows[0]["code"].ToString()), nCmbCode, GMod.ConvertToInt(fbCustomer.Code), out storehouse);
                    // A storehouse code of 0 or less means no product-specific storehouse was
                    // found, so the default one is used.
                    if (nStoreCode <= 0)
                    {
                        nStoreCode = GetDefaultStoreHouse(out storehouse);
                    }
                    prodRow2["scode"] = nStoreCode;
                    prodRow2["sname"] = storehouse;
                }

                // The stock check is skipped for users holding the no-stock authority, for admins,
                // and for product code 1.
                if (!GVar.Auth.CheckAuth("SaleSaveNotRegisterForNoStock", AuthorityType.VIEW_OR_USE, false, true) && !GVar.LoginUser.IsAdmin && GMod.ConvertToInt(m_prodFindedTable.Rows[0]["code"].ToString()) != 1)
                {
                    // The query lists the child products of the picked product's set; the code is
                    // inserted as an int from ConvertToInt.
                    StringBuilder query = new StringBuilder();
                    query.Append("SELECT pm.code, pm.name FROM product_m AS pm ");
                    query.Append(" INNER JOIN (");
                    query.Append(" SELECT p.child_pcode FROM product_set AS p");
                    query.Append(" WHERE");
                    query.AppendFormat(" p.parent_pcode = {0}", GMod.ConvertToInt(m_prodFindedTable.Rows[0]["code"].ToString()));
                    query.Append(" ) AS pp ON pm.code = pp.child_pcode");

                    DataTable dt = GVar.Db.GetDataTable(query.ToString(), true);
                    if (dt.Rows.Count > 0)
                    {
                        // Each set child is checked against the line's storehouse and office, and
                        // the first child short of stock is named in the message before the edit
                        // is rejected.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (!ChecKCurrentQty(GMod.ConvertToInt(dt.Rows[i]["code"].ToString()), GMod.ConvertToInt(prodRow2["scode"]), GMod.ConvertToInt(prodRow2["ocode"]), 0, calcBaraeQty))
                            {
                                MjLib.MsgBox.ShowInformation(dt.Rows[i]["name"].ToString() + "\n" + J3Main.Properties.Resources.Str10122);

                                dataGrid1.View.HideEditor();

                                if (dataGrid1.IsEnterKeyPressed)
                                {
                                    this.dataGrid1.StayCurrentCell(e);
                                }
                                return;
                            }
                        }
                    }
                    else if (!ChecKCurrentQty(GMod.ConvertToInt(m_prodFindedTable.Rows[0]["pcode"].ToString()), GMod.ConvertToInt(prodRow2["scode"]), GMod.ConvertToInt(prodRow2["ocode"]), 0, calcBaraeQty))
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10122);

                        dataGrid1.View.HideEditor();

                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            this.dataGrid1.StayCurrentCell(e);
                        }
                        return;
                    }
                }

                // Raised only for bFirstRow lines; it is cleared again if InputProduct fails.
                if (bFirstRow)
                {
                    m_bForceCellValueChanged = true;
                }

                // UDI handling for the Renlevik add-on; with OptUdiEasy on, only the grid focus
                // step at the end of this block runs.
                if (GVar.ConfigDB.AddonRenlevik)
                {
                    DataRow prodRow = ((System.Data.DataRowView)e.Row).Row;

                    if (!GVar.ConfigDB.OptUdiEasy)
                    {
                        // Columns.Add with only a name creates string columns, and the udi and
                        // mdeqsuply values start as DBNull in the picked row.
                        m_prodFindedTable.Columns.Add("udi");
                        m_prodFindedTable.Columns.Add("mdeqsuply");

                        if (sFindText != "")
                        {
                            // UDI-DI는 14자 이상이다.
                            if (sFindText.Length > 14 && m_modmdeq.m_UDI_Di == string.Empty)
                            {
                                // When the first parse found no DI and the text is longer than 14
                                // characters, it is re-parsed in BUY mode with 14 as the extra
                                // argument.
                                m_modmdeq.ReadUDI(sFindText, BizMode.BUY, 14);
                            }
                            /*통합정보 시스템을 통한 UDI를 불러옴*/
                            if (m_bizMode == BizMode.SALE)
                            {
                                // On sales with a parsed UDI, a missing office or customer
                                // registration only produces a warning and processing goes on.
                                if (string.IsNullOrEmpty(this.m_modmdeq.m_UDI) == false)
                                {
                                    int nAddOnOcode;
                                    nAddOnOcode = GVar.LoginUser.OfficeCode;

                                    if (!Renlevik_ChkOffice(nAddOnOcode))
                                    {//통합정보 시스템 아이디 미등록
                                        MsgBox.ShowExclamation("의료기기 통합정보시스템 아이디를 등록해야 신고가 됩니다. ", "사업장관리");
                                    }
                                    string tCustomer = this.fbCustomer.Code;
                                    if (!Renlevik_ChkCustomer(tCustomer) && this.m_modmdeq.m_UDI_Di != string.Empty)
                                    { //통합정보 시스템 거래처 미등록
                                        MsgBox.ShowExclamation("의료기기 통합정보시스템 거래처를 등록해야 신고가 됩니다. ", "거래처관리");
                                    }

                                    //상품확인 버튼으로 굳이 Form을 열지 않고 그냥 로드만 후 확인 후 Close
                                    if (this.LoadRenlevikUdiListWindow(this.m_modmdeq.m_result, true) == false)
                                    {
                                        this.RowRejectChanges(prodRow, e.RowHandle);
                                        return;
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(Udi) == false)
                                        {
                                            sFindText = Udi;
                                        }
                                    }
                                }
                            }
                            // Defaults are midx -1, pcode 1 and an empty UDI. When the detail
                            // table has more than one row and its last row has a midx, that row's
                            // midx and pcode are used instead, with a pcode of 0 resolved through
                            // Renlevik_GetPcode.
                            int nCheckCode = -1;
                            int nCheckFlagcode = 1;
                            string szCheckUdi = string.Empty;
                            if (m_dtTableDet.Rows.Count > 1 && m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["midx"] != DBNull.Value)
                            {
                                nCheckCode = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["midx"];
                                nCheckFlagcode = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["pcode"];
                                nCheckFlagcode = nCheckFlagcode == 0 ? Renlevik_GetPcode(sFindText) : nCheckFlagcode;
                                szCheckUdi = this.m_modmdeq.m_result;
                                sFindText = szCheckUdi;
                            }

                            // A resolved pcode of 0 ends validation here.
                            if (nCheckFlagcode == 0)
                            {
                                return;
                            }

                            // Looks for an existing detail line with the same pcode, midx and UDI.
                            // With the defaults the filter is "pcode = 1 AND midx = -1 AND udi =
                            // ''".
                            DataRow[] checkFindRows = this.m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} AND udi = '{2}'", nCheckFlagcode, nCheckCode, szCheckUdi));
                            // 미등록 UDI일 경우 바로판매는 미등록 상품이기 때문에 기존 개별상품 검색창으로..
                            if (checkFindRows.Length > 0)
                            {
                                // A match on the default empty UDI with pcode 1 falls through to
                                // normal input; any other match merges the scan into the last
                                // matching line.
                                if (szCheckUdi == string.Empty && nCheckFlagcode == 1) { }
                                else
                                {
                                    // The merge target's qty grows by 1 when no sel_dataRow exists
                                    // or its qty is 0, otherwise by sel_dataRow's qty; for
                                    // example, 2 with sel_dataRow qty 3 becomes 5. Focus then
                                    // moves to the next row's charge code column.
                                    this.RowRejectChanges(prodRow, e.RowHandle);

                                    DataRow checkFindRow = checkFindRows[checkFindRows.Length - 1];
                                    int nCheckRowIndex = this.dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.IndexOf(checkFindRow));
                                    this.tableView1.FocusedRowHandle = nCheckRowIndex;
                                    this.dataGrid1.CurrentColumn = this.col_qty;
                                    double nCheckQty = 0;
                                    if (this.sel_dataRow == null || double.Parse(sel_dataRow["qty"].ToString()) == 0)
                                    {
                                        nCheckQty = (double)checkFindRow["qty"] + 1;
                                    }
                                    else
                                    {
                                        nCheckQty = (double)checkFindRow["qty"] + double.Parse(sel_dataRow["qty"].ToString());
                                    }

                                    this.dataGrid1.SetCellValue(nCheckRowIndex, col_qty, nCheckQty);
                                    this.tableView1.FocusedRowHandle = nCheckRowIndex + 1;
                                    this.dataGrid1.CurrentColumn = col_charge_code;
                                    return;
                                }
                            }

                            // The product name, not the code, is later passed to the UDI list
                            // window as its search text.
                            string szProdCode = m_prodFindedTable.Rows[0]["code"].ToString();
                            string szProdCode2 = m_prodFindedTable.Rows[0]["name"].ToString();
                            // When nothing was scanned but the product has a registered UDI, the
                            // user is asked to pick one, unless the PC setting skips the prompt; a
                            // Yes replaces the search text with the chosen Udi.
                            if (string.IsNullOrEmpty(this.m_modmdeq.m_UDI))
                            {
                                if (this.chkRenlevikUdi(1, szProdCode))
                                {
                                    if (bool.Parse(GVar.ConfigPC.GetValue("UDI입력확인생략", "False")) == false)
                                    {
                                        if (MsgBox.ShowYesNo("상품정보에 UDI가 등록된 제품입니다. UDI를 등록하시겠습니까?", "", true) == MessageBoxResult.Yes)
                                        {
                                            this.LoadRenlevikUdiListWindow(szProdCode2, true);
                                            sFindText = Udi;
                                        }
                                    }
                                }
                            }

                            if (!string.IsNullOrEmpty(sFindText))
                            {
                                // Text longer than 14 characters is classified by prefix: "(01)"
                                // is stored as is, while "01", "+" and "=/" are re-parsed and
                                // stored as m_result. Any other text leaves udi empty.
                                if (sFindText.Length > 14 && GVar.ConfigDB.AddonRenlevik && sFindText.Substring(0, 4).Equals("(01)"))
                                {
                                    m_prodFindedTable.Rows[0]["udi"] = sFindText;
                                }
                                else if (sFindText.Length > 14 && GVar.ConfigDB.AddonRenlevik && sFindText.Substring(0, 2).Equals("01"))
                                {
                                    m_modmdeq.ReadUDI(sFindText, BizMode.BUY, 14);
                                    m_prodFindedTable.Rows[0]["udi"] = this.m_modmdeq.m_result;
                                }
                                else if (sFindText.Length > 14 && GVar.ConfigDB.AddonRenlevik && sFindText.Substring(0, 1).Equals("+"))
                                {
                                    m_modmdeq.ReadUDI(sFindText, BizMode.BUY, 14);
                                    m_prodFindedTable.Rows[0]["udi"] = this.m_modmdeq.m_result;
                                }
                                else if (sFindText.Length > 14 && GVar.ConfigDB.AddonRenlevik && sFindText.Substring(0, 2).Equals("=/"))
                                {
                                    m_modmdeq.ReadUDI(sFindText, BizMode.BUY, 14);
                                    m_prodFindedTable.Rows[0]["udi"] = this.m_modmdeq.m_result;
                                }
                            }
                        }

                        // On sales, the UDI is copied into mdeqsuply as well.
                        if (!string.IsNullOrEmpty(m_prodFindedTable.Rows[0]["udi"].ToString()))
                        {
                            if (m_bizMode == BizMode.SALE)
                                m_prodFindedTable.Rows[0]["mdeqsuply"] = m_prodFindedTable.Rows[0]["udi"];
                            else
                                m_prodFindedTable.Rows[0]["udi"] = m_prodFindedTable.Rows[0]["udi"];
                        }
                    }
                    // Focus returns to the grid after any UDI dialogs.
                    this.dataGrid1.Focus();
                }

                // InputProduct writes the first picked row into the line at curRowIndex. On
                // failure the forced cell-change flag is cleared and the editor hidden, and focus
                // is held on the cell only if Enter was pressed.
                if (InputProduct(curRowIndex, m_prodFindedTable.Rows[0], true) == false)
                {
                    m_bForceCellValueChanged = false;

                    dataGrid1.View.HideEditor();
                    if (this.dataGrid1.IsEnterKeyPressed)
                    {
                        this.dataGrid1.StayCurrentCell(e);
                        return;
                    }
                }
            }
            else
            {
                // Nothing was picked. In full mode Enter holds the cell; in quick mode the cell is
                // held only when the window's bReturn was also true.
                dataGrid1.View.HideEditor();

                if (bQuickYn == false)
                {
                    if (this.dataGrid1.IsEnterKeyPressed)
                    {
                        this.dataGrid1.StayCurrentCell(e);
                        return;
                    }
                }
                else
                {
                    if (bReturn && this.dataGrid1.IsEnterKeyPressed)
                    {
                        this.dataGrid1.StayCurrentCell(e);
                    }
                }
            }
        }

        /// <summary>
        /// Works only on lines with a saved master; the typed value is passed to UpdateSerial with
        /// zero for the third, fourth and fifth arguments.
        /// </summary>
        private void GridColumn_Serial_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow masterRow = ((System.Data.DataRowView)e.Row).Row;
            string value = e.Value == null ? string.Empty : e.Value.ToString();
            if (!string.IsNullOrEmpty(masterRow["midx"].ToString()))
            {
                //시리얼 또는 유통기한, 넷째.다섯째 인수는 수량,금액, 0일때는 반영하지 않음.이는 검색용으로 사용하는 것임.
                UpdateSerial(masterRow, e.Column.FieldName, 0, 0, 0, true, value);
            }

        }

        /// <summary>
        /// Unlike the serial handler, this passes 1 as the third argument and no typed value.
        /// </summary>
        private void GridColumn_Expiration_date_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow masterRow = ((System.Data.DataRowView)e.Row).Row;
            if (!string.IsNullOrEmpty(masterRow["midx"].ToString()))
            {
                UpdateSerial(masterRow, e.Column.FieldName, 1, 0, 0);
            }

        }

        /// <summary>
        /// The address search opens only when Enter is pressed; Tab or a mouse move leaves the zip
        /// code as typed.
        /// </summary>
        private void GridColumn_Zipcode_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!this.dataGrid1.IsEnterKeyPressed)
            {
                return;
            }

            string strZipcode, addr1, addr2;
            if (ZipCodeFinder.ShowDialog(out strZipcode, out addr1, out addr2))
            {
                // Enter를 누른상태에서 곧바로 DataGrid가 Close되기 때문에 Row.EndEdit()
                // 이하의 코드가 오동작 할 수 있으므로 수동으로 Cell.Value를 바인딩함.
                DataRow row = ((System.Data.DataRowView)e.Row).Row;
                // Both address parts are written to the row while the zip cell is still in edit
                // mode.
                row["consignee_addr_m"] = addr1;
                row["consignee_addr_d"] = addr2;
                // Setting the active editor's value makes the found zip code the value that this
                // validation commits.
                dataGrid1.View.ActiveEditor.EditValue = strZipcode;
            }
        }
    }
}
