/*
 * Handles validation of the product-name cell in the order detail grid by opening a product search
 * window, then writing the first chosen product into the edited row. PC and database settings pick
 * one of five windows: a separate search window, the standard or informal window, or a quick
 * variant of either. Every branch builds a parameter object the same way: search text,
 * multi-select only for new rows, customer filter, business mode, owner code, storehouse and set
 * options. The quick variants also get a pipe-delimited call string and report back through
 * bIsEditor. The result goes into m_prodFindedTable and is written with InputProduct. The flags
 * m_bQuickProdYn, m_iFocusProd and m_bForceCellValueChanged record which window ran and whether an
 * existing row is being replaced, for other handlers of this form.
 */
using System;
using System.Data;
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// 주문서 발주/출고
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {

        /// <summary>
        /// Runs when the user commits text in the product name column. e.Value is the typed search
        /// text, and a null value becomes an empty search. The selected product comes back in
        /// m_prodFindedTable rather than through e. If no product is found, the cell editor is
        /// closed, and the focus may stay on the cell so the user can type again.
        /// </summary>
        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Cleared on every validation. Only the quick windows set it again, to 1 for the
            // standard quick window and 2 for the informal quick one, so after any other window it
            // stays 0.
            m_iFocusProd = 0;
            bool bQuickFind = false;
            // Only the quick window calls fill this through their out parameter. On every other
            // path it stays false, and the empty-result handling at the end reads it only when
            // bQuickFind is true.
            bool bIsEditor = false;


            // Searching is allowed only while the sort combo is on its first entry. With any other
            // entry, the typed text is discarded and no search window opens.
            if (cmbSort.SelectedIndex != 0)
            {
                e.Handled = true;
                // Puts the cell's stored value back into the active editor so the typed search
                // text is not left on screen.
                dataGrid1.View.ActiveEditor.EditValue = e.Cell.Value;
                return;
            }

            // 신기능 체크 여부 확인 
            if (!bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")))
            {
                // The setting is read with a default of "False", so the quick windows are used
                // unless the old-window option is turned on. bool.Parse accepts only true/false
                // text in any letter case, and any other stored text throws here.
                bQuickFind = true;
                // A new GUID is made on each quick-mode validation and is sent as the fourth field
                // of sCallType. Each search call can therefore be told apart from the previous
                // one.
                m_sProdUuid = System.Guid.NewGuid().ToString();
            }
            else
            {
                bQuickFind = false;
            }

            // Stored on the form so that other code, such as the auto-delivery lookup, can tell
            // which search window family was used.
            m_bQuickProdYn = bQuickFind; // 주문서 작성 자동배송 조회에서 신.구 상품검색창 호출 구분을 위해 사용 

            // ▼===== 그리드에 입력된 상품 수정내용 저장처리
            DataRowView dr = (DataRowView)e.Row;
            // Turns the visual row handle into a data-source index, so the row stays the same
            // under sorting or grouping. The same index is given to InputProduct and to sCallType.
            // After this, isModi is true when the row's product code field is above zero, meaning
            // the row already holds a product and this edit replaces it.
            int index = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // 기존 입력된 상품 수정여부파악
            bool isModi = (int)dr[m_dbDet.KeyField2] > 0; // 상품코드가 0이상일 경우 수정상태로 본다
            // ▲===========================

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // 6.1.코파스 상품 검색창 호출

                var param = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
                {
                    IsAllowMultiSelect = !isModi, // 수정모드 일때 여러줄 검색 처리방지 
                    IsAllowProdAddNew = true,
                    Ccode = fbCustomer.GetCodeToInt(0) // 고객필터
                };
                // ▼===== #5771 제작사별 상품 관리 기능추가, 상품검색시 제작사 기본수량을 펼쳐서 보여줌
                if (GVar.ConfigDB.AddonAllalor)
                {
                    param.IsAllalorProdSerch = true;
                }
                // ▲===== #5771 
                param.BizMode = m_bizMode;
                // The owner code comes from the master row and is also the key for the storehouse
                // cache lookups below.
                param.Ocode = (int)m_dtRowMst["ocode"];
                param.IsGetByBarCode = true;

                //#5961 발주 기본창고를 보통 사용하는 출하, 투입, 참조, 주문이 되었으면 좋겠습니다.
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                {
                    // When the form's stock-view default option is on, storehouse setting "0"
                    // shows stock of the logged-in user's storehouse. Any other value uses the
                    // first cached storehouse for this owner code.
                    if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                    {
                        param.Scode = GVar.LoginUser.StoreHouseCode;
                    }
                    else
                    {
                        // The first cached storehouse for the owner code is used when the
                        // storehouse setting is not "0". Later, OptLoadplaceByStore can still
                        // replace Scode with m_iLoadPlaceScode, and that assignment comes last, so
                        // it wins over both choices.
                        param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                    }
                }
                else
                {
                    param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                }

                // The check compares the text exactly with "True", so unlike bool.Parse, other
                // letter cases do not turn on zero default quantity. In the set add-on block that
                // follows, sets allow multiple picks in purchase mode or with set type 0, and with
                // set type 0 a set cannot be picked while an existing row is edited.
                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                    param.IsQtyDefaultZero = true;

                //▼===== #001
                if (GVar.ConfigDB.AddonProductSet)
                {
                    //▼=== #003_2 세트 편집시 리스트에는 수정만 가능하도록 만들어 달라는 요청에 의해 수정함.
                    param.IsProdSetNoSelect = isModi && GVar.ConfigDB.ProductSetType == 0;
                    //▲=== #003_2
                    param.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0 ? true : false;
                }
                //▼===== #002 자동배송에서 사용하는 옵션이 항상 설정되도록 먼저 처리함.
                if (GVar.ConfigDB.OptLoadplaceByStore)
                    param.Scode = m_iLoadPlaceScode;
                //▲===== #002

                IFindBox finder = new ProductTable.DataFind();
                // Opens the separate search window modally over the owning window. The returned
                // table can be null or empty, and both cases go to the no-result handling at the
                // end.
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(finder, param, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // The standard, non-informal window family. It is chosen when the separate-window
                // setting is off and the informal setting is not turned on.
                if (!bQuickFind)
                {
                    // =========================================================================================
                    // 6.2. 상품검색창 호출
                    // =========================================================================================
                    // ▼===== #4495 [요청] 느린속도 개선 문의드립니다
                    var param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
                    {
                        IsAllowMultiSelect = !isModi, // 수정모드 일때 여러줄 검색 처리방지 
                        IsAllowProdAddNew = true
                        ,
                        Ccode = fbCustomer.GetCodeToInt(0) // 고객필터
                    };
                    // ▼===== #5771 제작사별 상품 관리 기능추가, 상품검색시 제작사 기본수량을 펼쳐서 보여줌
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        param.IsAllalorProdSerch = true;
                    }
                    // ▲===== #5771 
                    param.BizMode = m_bizMode;
                    param.Ocode = (int)m_dtRowMst["ocode"];
                    param.IsGetByBarCode = true;
                    //#5961 발주 기본창고를 보통 사용하는 출하, 투입, 참조, 주문이 되었으면 좋겠습니다.
                    if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                    {
                        if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                        {
                            param.Scode = GVar.LoginUser.StoreHouseCode;
                        }
                        else
                        {
                            param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                        }
                    }
                    else
                    {
                        param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                    }

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                        param.IsQtyDefaultZero = true;

                    //▼===== #001
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        //▼=== #003_2 세트 편집시 리스트에는 수정만 가능하도록 만들어 달라는 요청에 의해 수정함.
                        param.IsProdSetNoSelect = isModi && GVar.ConfigDB.ProductSetType == 0;
                        //▲=== #003_2
                        param.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0 ? true : false;
                    }
                    //▼===== #002 자동배송에서 사용하는 옵션이 항상 설정되도록 먼저 처리함.
                    if (GVar.ConfigDB.OptLoadplaceByStore)
                        param.Scode = m_iLoadPlaceScode;
                    //▲===== #002

                    //########################################################
                    //▼=== #004 화면구성 변경설정이 되도록 상대의 폼정보를 넘겨줌.
                    param.ParentName = m_cfgForm.GetID();
                    // The search window gets this form's config ID so that it applies the layout
                    // settings of the calling form.
                    param.UseParentConfig = true;
                    //▲=== #004
                    //########################################################


                    IFindBox finder = new ProductTable.DataFind();
                    // The standard window returns only the table. bIsEditor and m_iFocusProd keep
                    // their initial values.
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(finder, param, Window.GetWindow(this));
                }
                else
                {
                    // =========================================================================================
                    // 6.2. 상품검색창 호출(신형)
                    // =========================================================================================

                    // ▼===== #4495 [요청] 느린속도 개선 문의드립니다
                    var param = new ProductFindWindow_Quick.Params(e.Value == null ? string.Empty : e.Value.ToString())
                    {
                        IsAllowMultiSelect = !isModi, // 수정모드 일때 여러줄 검색 처리방지 
                        IsAllowProdAddNew = true
                        ,
                        Ccode = fbCustomer.GetCodeToInt(0) // 고객필터
                    };
                    // ▼===== #5771 제작사별 상품 관리 기능추가, 상품검색시 제작사 기본수량을 펼쳐서 보여줌
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        param.IsAllalorProdSerch = true;
                    }
                    // ▲===== #5771 
                    param.BizMode = m_bizMode;
                    param.Ocode = (int)m_dtRowMst["ocode"];
                    param.IsGetByBarCode = true;
                    // The call string is built as mode|edit|index|uuid, with an optional type as a
                    // fifth field. Mode is 3 for SALE and 4 otherwise, and edit is 1 when the row
                    // already holds a product. For example, a purchase row at list index 2 being
                    // replaced, with the producer add-on on, gives
                    // "4|1|2|<uuid>|<m_iAllalorType>".
                    if (isModi)
                        // 상품검색 완료시 돌아오는 매개변수(수정상태) *모델이 추가 입력되는 경우가 없기 때문에 호출창 자체에서 최종 검색모드 판단 결정됨
                        if (m_bizMode == BizMode.SALE)
                        {
                            // In sales mode, the fifth field is m_iBelnenorType, added only when
                            // the Belnenor add-on is on.
                            if (GVar.ConfigDB.AddonBelnenor)
                                param.sCallType = "3|1|" + index.ToString() + "|" + m_sProdUuid + "|" + m_iBelnenorType.ToString(); // [출하]
                            else
                                param.sCallType = "3|1|" + index.ToString() + "|" + m_sProdUuid; // [출하]
                        }
                        else
                        {
                            //▼===== #5771  매입이면 제작사가 추가되면서 3번째 매개변수가 추가되었다. 1 '수정여부', '순번', '제작사 구분'
                            if (GVar.ConfigDB.AddonAllalor)
                                param.sCallType = "4|1|" + index.ToString() + "|" + m_sProdUuid + "|" + m_iAllalorType.ToString(); // [매입]
                            else //▲===== #5771
                                param.sCallType = "4|1|" + index.ToString() + "|" + m_sProdUuid; // [매입]
                        }
                    else
                        if (m_bizMode == BizMode.SALE)
                        {
                            // New-row case. A sales row at list index 5 without the Belnenor
                            // add-on gives "3|0|5|<uuid>".
                            if (GVar.ConfigDB.AddonBelnenor)
                                param.sCallType = "3|0|" + index.ToString() + "|" + m_sProdUuid + "|" + m_iBelnenorType.ToString(); // [출하]
                            else
                                param.sCallType = "3|0|" + index.ToString() + "|" + m_sProdUuid; // [출하]
                        }
                        else
                        {
                            //▼===== #5771  매입이면 제작사가 추가되면서 3번째 매개변수가 추가되었다. 1 '수정여부', '순번', '제작사 구분'
                            if (GVar.ConfigDB.AddonAllalor)
                                param.sCallType = "4|0|" + index.ToString() + "|" + m_sProdUuid + "|" + m_iAllalorType.ToString(); // [매입]
                            else //▲===== #5771
                                param.sCallType = "4|0|" + index.ToString() + "|" + m_sProdUuid; // [매입]
                        }


                    //#5961 발주 기본창고를 보통 사용하는 출하, 투입, 참조, 주문이 되었으면 좋겠습니다.
                    if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                    {
                        if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                        {
                            param.Scode = GVar.LoginUser.StoreHouseCode;
                        }
                        else
                        {
                            param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                        }
                    }
                    else
                    {
                        param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                    }

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                        param.IsQtyDefaultZero = true;

                    //▼===== #001
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        //▼=== #003_2 세트 편집시 리스트에는 수정만 가능하도록 만들어 달라는 요청에 의해 수정함.
                        param.IsProdSetNoSelect = isModi && GVar.ConfigDB.ProductSetType == 0;
                        //▲=== #003_2
                        param.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0 ? true : false;
                    }
                    //▼===== #002 자동배송에서 사용하는 옵션이 항상 설정되도록 먼저 처리함.
                    if (GVar.ConfigDB.OptLoadplaceByStore)
                        param.Scode = m_iLoadPlaceScode;
                    //▲===== #002

                    //########################################################
                    //▼=== #004 화면구성 변경설정이 되도록 상대의 폼정보를 넘겨줌.
                    param.ParentName = m_cfgForm.GetID();
                    param.UseParentConfig = true;
                    // Only the quick variants ask the window to remember the last product.
                    param.IsRememberProd = true;
                    //▲=== #004
                    //########################################################


                    IFindBox finder = new ProductTable.DataFind();
                    // The quick call also reports through bIsEditor, and the closing code uses it
                    // to decide whether to keep focus on the cell when nothing was chosen.
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(finder, param, Window.GetWindow(this), out bIsEditor, true);
                    // Records that the standard quick window was used, as opposed to 2 for the
                    // informal quick window.
                    m_iFocusProd = 1;
                    // 수정여부 정보는 상품호출 완료시 정보를 넘겨 받습니다.(화면 흐름순서 관련내용)
                }
            }
            else
            {
                // The informal window family, chosen when the informal-call setting is turned on.
                // It builds the same parameters as the standard family.
                if (!bQuickFind)
                {
                    // =========================================================================================
                    // 6.3. 상품검색창 약식호출
                    // =========================================================================================
                    // ▼===== #4495 [요청] 느린속도 개선 문의드립니다
                    var param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
                    {
                        IsAllowMultiSelect = !isModi, // 수정모드 일때 여러줄 검색 처리방지 
                        IsAllowProdAddNew = true,
                        Ccode = fbCustomer.GetCodeToInt(0) // 고객필터
                    };
                    // ▼===== #5771 제작사별 상품 관리 기능추가, 상품검색시 제작사 기본수량을 펼쳐서 보여줌
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        param.IsAllalorProdSerch = true;
                    }
                    // ▲===== #5771 
                    param.BizMode = m_bizMode;
                    param.Ocode = (int)m_dtRowMst["ocode"];
                    param.IsGetByBarCode = true;
                    //#5961 발주 기본창고를 보통 사용하는 출하, 투입, 참조, 주문이 되었으면 좋겠습니다.
                    if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                    {
                        if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                        {
                            param.Scode = GVar.LoginUser.StoreHouseCode;
                        }
                        else
                        {
                            param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                        }
                    }
                    else
                    {
                        param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                    }

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                        param.IsQtyDefaultZero = true;

                    //▼===== #001
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        //▼=== #003_2 세트 편집시 리스트에는 수정만 가능하도록 만들어 달라는 요청에 의해 수정함.
                        param.IsProdSetNoSelect = isModi && GVar.ConfigDB.ProductSetType == 0;
                        //▲=== #003_2
                        param.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0 ? true : false;
                    }
                    //▼===== #002 자동배송에서 사용하는 옵션이 항상 설정되도록 먼저 처리함.
                    if (GVar.ConfigDB.OptLoadplaceByStore)
                        param.Scode = m_iLoadPlaceScode;
                    //▲===== #002

                    //########################################################
                    //▼=== #004 화면구성 변경설정이 되도록 상대의 폼정보를 넘겨줌.
                    param.ParentName = m_cfgForm.GetID();
                    param.UseParentConfig = true;
                    //▲=== #004
                    //########################################################


                    IFindBox finder = new ProductTable.DataFind();
                    // Like the standard window, this returns only the result table and leaves
                    // m_iFocusProd at 0.
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(finder, param, Window.GetWindow(this));
                }
                else
                {
                    // =========================================================================================
                    // 6.3. 상품검색창 약식호출(신형)
                    // =========================================================================================

                    // ▼===== #4495 [요청] 느린속도 개선 문의드립니다
                    var param = new ProductInformalFindWindow_Quick.Params(e.Value == null ? string.Empty : e.Value.ToString())
                    {
                        IsAllowMultiSelect = !isModi, // 수정모드 일때 여러줄 검색 처리방지 
                        IsAllowProdAddNew = true
                        ,
                        Ccode = fbCustomer.GetCodeToInt(0) // 고객필터
                    };
                    // ▼===== #5771 제작사별 상품 관리 기능추가, 상품검색시 제작사 기본수량을 펼쳐서 보여줌
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        param.IsAllalorProdSerch = true;
                    }
                    // ▲===== #5771 
                    param.BizMode = m_bizMode;
                    param.Ocode = (int)m_dtRowMst["ocode"];
                    param.IsGetByBarCode = true;
                    // Uses the same call string format as the standard quick branch.
                    if (isModi)
                        // 상품검색 완료시 돌아오는 매개변수(수정상태) *모델이 추가 입력되는 경우가 없기 때문에 호출창 자체에서 최종 검색모드 판단 결정됨
                        if (m_bizMode == BizMode.SALE)
                        {
                            if (GVar.ConfigDB.AddonBelnenor)
                                param.sCallType = "3|1|" + index.ToString() + "|" + m_sProdUuid + "|" + m_iBelnenorType.ToString(); // [출하]
                            else
                                param.sCallType = "3|1|" + index.ToString() + "|" + m_sProdUuid; // [출하]
                        }
                        else
                        {
                            //▼===== #5771  매입이면 제작사가 추가되면서 3번째 매개변수가 추가되었다. 1 '수정여부', '순번', '제작사 구분'
                            if (GVar.ConfigDB.AddonAllalor)
                                param.sCallType = "4|1|" + index.ToString() + "|" + m_sProdUuid + "|" + m_iAllalorType.ToString(); // [매입]
                            else //▲===== #5771
                                param.sCallType = "4|1|" + index.ToString() + "|" + m_sProdUuid; // [매입]
                        }
                    else
                        if (m_bizMode == BizMode.SALE)
                        {
                            if (GVar.ConfigDB.AddonBelnenor)
                                param.sCallType = "3|0|" + index.ToString() + "|" + m_sProdUuid + "|" + m_iBelnenorType.ToString(); // [출하]
                            else
                                param.sCallType = "3|0|" + index.ToString() + "|" + m_sProdUuid; // [출하]
                        }
                        else
                        {
                            //▼===== #5771  매입이면 제작사가 추가되면서 3번째 매개변수가 추가되었다. 1 '수정여부', '순번', '제작사 구분'
                            if (GVar.ConfigDB.AddonAllalor)
                                param.sCallType = "4|0|" + index.ToString() + "|" + m_sProdUuid + "|" + m_iAllalorType.ToString(); // [매입]
                            else //▲===== #5771
                                param.sCallType = "4|0|" + index.ToString() + "|" + m_sProdUuid; // [매입]
                        }


                    //#5961 발주 기본창고를 보통 사용하는 출하, 투입, 참조, 주문이 되었으면 좋겠습니다.
                    if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                    {
                        if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                        {
                            param.Scode = GVar.LoginUser.StoreHouseCode;
                        }
                        else
                        {
                            param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                        }
                    }
                    else
                    {
                        param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                    }

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                        param.IsQtyDefaultZero = true;

                    //▼===== #001
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        //▼=== #003_2 세트 편집시 리스트에는 수정만 가능하도록 만들어 달라는 요청에 의해 수정함.
                        param.IsProdSetNoSelect = isModi && GVar.ConfigDB.ProductSetType == 0;
                        //▲=== #003_2
                        param.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0 ? true : false;
                    }
                    //▼===== #002 자동배송에서 사용하는 옵션이 항상 설정되도록 먼저 처리함.
                    if (GVar.ConfigDB.OptLoadplaceByStore)
                        param.Scode = m_iLoadPlaceScode;
                    //▲===== #002

                    //########################################################
                    //▼=== #004 화면구성 변경설정이 되도록 상대의 폼정보를 넘겨줌.
                    param.ParentName = m_cfgForm.GetID();
                    param.UseParentConfig = true;
                    param.IsRememberProd = true;
                    //▲=== #004
                    //########################################################


                    IFindBox finder = new ProductTable.DataFind();
                    // Same quick-window call as above, but it opens the informal quick window.
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(finder, param, Window.GetWindow(this), out bIsEditor, true);
                    // Marks the informal quick window as the source of the search.
                    m_iFocusProd = 2;
                    // 수정여부 정보는 상품호출 완료시 정보를 넘겨 받습니다.(화면 흐름순서 관련내용)
                }
            }

            // 결과가 0건인 경우 원래 있던 값으로 반영되는 문제 해결 
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // 수정모드일때는 강제로 수정할 수 있도록 한다. 강제로 CellValueChanged 이벤트를 발생시킨다.
                if (isModi)
                {
                    // Set before InputProduct so that replacing an existing row's product is
                    // processed as a cell value change, even when the value looks unchanged. It is
                    // cleared again below if the input fails.
                    m_bForceCellValueChanged = true;
                }

                // Only the first row of the result table is written into the grid row at index.
                // When InputProduct reports failure, the force flag is reset and the editor is
                // closed.
                if (!InputProduct(index, m_prodFindedTable.Rows[0], true))
                {
                    // ▼=== #004
                    m_bForceCellValueChanged = false;
                    // ▲=== #004
                    dataGrid1.View.HideEditor();
                    // After a failed input, focus stays on the product cell only when Enter was
                    // pressed. When the user left the cell another way, focus moves on.
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                }
            }
            else
            {
                // No product was chosen, or the window returned no table. The editor is closed so
                // that an earlier value is not written back.
                dataGrid1.View.HideEditor();
                // In non-quick mode, pressing Enter alone keeps the focus on the cell.
                if (!bQuickFind)
                {
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                }
                else
                {
                    // In quick mode, focus stays only when the quick window reported true through
                    // bIsEditor and Enter was pressed.
                    if (bIsEditor == true)
                    {
                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }
                    }
                }
            }
        }
    }
}
