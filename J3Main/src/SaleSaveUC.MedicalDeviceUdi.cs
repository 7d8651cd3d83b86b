/*
 * Validates and fills the medical-device UDI cells of the sale/purchase detail grid when the
 * Renlevik add-on is enabled. The udi and mdeqsuply validators first check row preconditions:
 * product entered, non-negative quantity, product has a udi_di, and purchase stock not already
 * shipped. They then complete short input by prefixing the product's udi_di and parse it with
 * m_modmdeq.ReadUDI, reading the parser's shared fields (m_result, m_UDI, m_UDI_Di) right after
 * each call. A matching existing row only has its quantity raised by one; otherwise the product is
 * imported through the find window and InputProduct. Helpers read offices, customers, product_m,
 * udi_stock and sale_d tables with SQL text, using EscapeSqlText for quoted string values.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC
    {
        #region mdfs 관련 모듈
        /// <summary>
        /// Runs only when GVar.ConfigDB.AddonRenlevik is on. Every rejecting branch closes the
        /// editor with HideEditor and returns, so the typed value is not committed. Purchase mode
        /// (BizMode.BUY) and the other mode take separate branches after the shared checks and code
        /// completion.
        /// </summary>
        private void GridColumn_udi_Validate(object sender, GridCellValidationEventArgs e)
        {
            //메디플러스 추가기능 사용인 경우
            if (GVar.ConfigDB.AddonRenlevik)
            {
                DataRow dtRow = ((DataRowView)e.Row).Row;

                // checkInputUDI has already shown its own message and hidden the editor when it
                // returns false, so this only stops.
                if (!checkInputUDI(dtRow))
                {
                    return;
                }

                // A null cell value becomes an empty string so the Length, Substring and Equals
                // checks below never see null.
                string c_udi = e.Value == null ? string.Empty : e.Value.ToString();

                //매입등록모드고 상품이 입력되지 않은 경우
                if (m_bizMode == BizMode.BUY && dtRow["pname"].ToString().Equals(""))
                {
                    System.Windows.MessageBox.Show("상품을 먼저 입력해주세요.");
                    dataGrid1.View.HideEditor();
                    return;
                }

                // The empty-text test comes first because an unset qty is DBNull, whose ToString
                // is empty, and the (double) unbox would throw on it.
                if (!dtRow["qty"].ToString().Equals("") && (double)dtRow["qty"] < 0)
                {
                    System.Windows.MessageBox.Show("수량이 음수인 경우엔 UDI 등록을 출고로 할 수 없습니다.");
                    dataGrid1.View.HideEditor();
                    return;
                }

                if (dtRow["udi_di"].ToString().Equals(""))
                {
                    System.Windows.MessageBox.Show("상품에 등록된 udi정보가 없습니다. 상품에 udi를 먼저 등록해주세요.");
                    dataGrid1.View.HideEditor();
                    return;
                }

                string sql = string.Empty;
                // mIdx and mSeq identify the saved detail row (master index, sequence); pCode is
                // filled later from the UDI lookup.
                int mIdx = 0;
                int mSeq = 0;
                int pCode = 0;

                // pHandle is the index in the underlying list, not the visual row handle, so it
                // can index m_dtTableDet.Rows directly even when the grid is sorted.
                int pHandle = dataGrid1.GetListIndexByRowHandle((e as GridCellValidationEventArgs).RowHandle);
                int curPcode = (int)dtRow[m_dbDet.KeyField2];
                // The parser fields are cleared before any parse so values from a previous row
                // cannot leak into the m_UDI_Di comparison and m_result checks below.
                m_modmdeq.m_UDI = string.Empty;
                m_modmdeq.m_UDI_Di = string.Empty;
                m_modmdeq.m_UDI_Pi = string.Empty;
                m_modmdeq.m_UDIType = string.Empty;

                //전체표준코드의 포맷팅이 맞지 않으면 udi_di와 맵핑해서 표준코드 완성
                //14자리는 UDI_Di고 잘못됐을경우 mdfs 팝업창으로 유도
                if (!(c_udi.Length > 14 && (c_udi.Substring(0, 4).Equals("(01)") || c_udi.Substring(0, 2).Equals("01") || c_udi.Substring(0, 1).Equals("+") || c_udi.ToString().Substring(0, 2).Equals("=/"))))
                {
                    // Input counts as a full code only when it is longer than 14 characters and
                    // starts with "(01)", "01", "+" or "=/". Otherwise, non-empty input is taken
                    // as the tail that follows the product's device identifier. For example,
                    // udi_di 08801234567890 and input 10ABC become (01)0880123456789010ABC. The
                    // length test runs first, so Substring never sees a short string.
                    if (c_udi.Equals("") == false)
                    {
                        sql = "SELECT a.udi_di, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit FROM product_m AS a WHERE a.code = " + dtRow["pcode"].ToString();
                        DataRow dRow = GVar.Db.GetDataRow(sql);

                        if (dRow != null && !dRow["udi_di"].ToString().Equals(""))
                        {
                            c_udi = "(01)" + dRow["udi_di"].ToString() + c_udi;
                            // The completed code is written back into the open editor so the user
                            // sees the value that is parsed next.
                            dataGrid1.View.ActiveEditor.EditValue = c_udi;
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("의료기기 매칭이 안된 상품은 자동완성기능을 사용할 수 없습니다. 전체 표준코드를 입력해주세요.");
                            dataGrid1.View.HideEditor();
                            return;
                        }
                    }
                }

                //재고수량 없는 상품을 체크하고 해당 호출을 하기 위해 midx, seq, pcode 정보를 사용
                if (m_dtTableDet.Rows.Count > 1 && m_dtTableDet.Rows[pHandle]["midx"] != DBNull.Value)
                {
                    mIdx = (int)m_dtTableDet.Rows[pHandle]["midx"];
                    mSeq = (int)m_dtTableDet.Rows[pHandle]["seq"];
                }
                else
                {
                    mIdx = -1;
                    mSeq = -1;
                }

                if (m_bizMode == BizMode.BUY)
                {
                    RenlevikLoadReportList(mIdx, mSeq);

                    //UDI에 입력값이 있는 경우
                    if (c_udi.Length > 0)
                    {
                        //모듈의 UDI_Di와 입력된 표준코드와 UDI_Di가 다른 경우 (스캔, 입력을 구별하지 않음)
                        if (m_modmdeq.ReadUDI(c_udi, BizMode.BUY, dtRow["udi_di"].ToString().Length))
                        {
                            // On success the parser's normalized text replaces what was typed. The
                            // third argument is the length of the product's own udi_di.
                            dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;
                        }
                        else
                        {
                            dataGrid1.View.HideEditor();
                            return;
                        }

                        //renlevik 정보와 상품의 정보가 다를 경우
                        if (m_modmdeq.m_UDI_Di != dtRow["udi_di"].ToString() 
                            && m_modmdeq.m_UDI_Di != dtRow["pce_bcode1"].ToString() 
                            && m_modmdeq.m_UDI_Di != dtRow["pce_bcode2"].ToString()
                            && m_modmdeq.m_UDI_Di != dtRow["pce_bcode3"].ToString()
                            )
                        {
                            // The parsed device identifier must equal the product's udi_di or one
                            // of its three pce_bcode barcodes; any other code is refused.
                            System.Windows.MessageBox.Show("입력된 정보가 상품에 등록된 udi_di정보와 다릅니다.");
                            dataGrid1.View.HideEditor();
                            return;
                        }

                        // Both outcomes clear the flag that keeps the grid's column-changed
                        // handling from re-entering validation (see the note in the mdeqsuply
                        // validator).
                        dataGrid1.isCellValueChangedNotEvent = false;
                    }
                    else
                    {
                        dataGrid1.isCellValueChangedNotEvent = false;
                    }

                    // 매입등록에서 상품 찾기팝업 호출하여 선택했을 경우
                    if (dtRow["pcode"].ToString() == "0")
                    {
                        // A pcode of "0" means the row has no product yet, so the product is found
                        // from the scanned code itself. Udi takes the normalized m_result when
                        // there is one and falls back to the raw m_UDI.
                        m_modmdeq.ReadUDI(c_udi, BizMode.BUY, 14);
                        UdiUpdateMode = false;

                        if (m_modmdeq.m_result != "")
                        {
                            Udi = m_modmdeq.m_result;
                        }
                        else
                        {
                            Udi = m_modmdeq.m_UDI;
                        }

                        // Renlevik_GetPcode reads m_modmdeq.m_UDI_Di, so the ReadUDI call above
                        // must come before it.
                        pCode = Renlevik_GetPcode(c_udi);

                        // Looks for rows already holding the same product, master index and UDI;
                        // Udi is placed inside single quotes in the DataTable filter.
                        DataRow[] dRows = m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} AND udi = '{2}'", pCode, mIdx, Udi));

                        if (dRows.Length > 0)
                        {
                            // Duplicate scan: the edit on the current row is undone and the last
                            // matching row is focused. Its quantity goes up by one, so a row at
                            // qty 2 becomes 3.
                            DataRow dRow = ((DataRowView)e.Row).Row;
                            RowRejectChanges(dRow, (e as GridRowValidationEventArgs).RowHandle);
                            DataRow selectDataRow = dRows[dRows.Length - 1];
                            var selectIdx = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(selectDataRow));
                            tableView1.FocusedRowHandle = selectIdx;
                            dataGrid1.CurrentColumn = col_qty;

                            var cVlaue = ((double)selectDataRow["qty"]) + 1;
                            dataGrid1.SetCellValue(selectIdx, col_qty, cVlaue);
                        }
                        else
                        {
                            //프로덕트 찾기 창을 호출해서 가져오고 데이터 임포트
                            if (GetProductFindWindowResult(dtRow, pCode))
                            {
                                // The find-window result row gets qty 1, and the udi and mdeqsuply
                                // columns are added here. DataColumnCollection.Add throws on an
                                // existing name, so m_prodFindedTable must not already contain
                                // them.
                                m_prodFindedTable.Rows[0]["qty"] = 1;
                                m_prodFindedTable.Columns.Add("udi");
                                m_prodFindedTable.Columns.Add("mdeqsuply");

                                // A "(01)" code is stored as typed. The "01", "+" and "=/" forms
                                // are stored as the parser's normalized m_result, using a
                                // 14-character device identifier.
                                if (!string.IsNullOrEmpty(c_udi) && c_udi.Length > 14)
                                {
                                    //전체표준코드가 있는 경우
                                    if (GVar.ConfigDB.AddonRenlevik && c_udi.Substring(0, 4).Equals("(01)"))
                                    {
                                        m_prodFindedTable.Rows[0]["udi"] = c_udi;
                                    }
                                    //GS1-18 Application Identifier 일반구조로 들어올수도 있음
                                    else if (GVar.ConfigDB.AddonRenlevik && c_udi.Substring(0, 2).Equals("01"))
                                    {
                                        m_modmdeq.ReadUDI(c_udi, BizMode.BUY, 14);
                                        m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                    }
                                    //UDI 코드 앞자리에 + 사인이 붙는 경우
                                    else if (GVar.ConfigDB.AddonRenlevik && c_udi.Substring(0, 1).Equals("+"))
                                    {
                                        m_modmdeq.ReadUDI(c_udi, BizMode.BUY, 14);
                                        m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                    }
                                    //=/를 앞자리에 붙이는 코드
                                    else if (GVar.ConfigDB.AddonRenlevik && c_udi.Substring(0, 2).Equals("=/"))
                                    {
                                        m_modmdeq.ReadUDI(c_udi, BizMode.BUY, 14);
                                        m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                    }
                                }

                                // The product goes into the last row of m_dtTableDet with quantity
                                // 1. m_bForceCellValueChanged is raised just before the pname
                                // write, the same order used at the end of the other branch.
                                InputProduct(m_dtTableDet.Rows.Count - 1, m_prodFindedTable.Rows[0], false);
                                dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, 1);
                                m_bForceCellValueChanged = true;
                                dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, m_prodFindedTable.Rows[0]["name"].ToString());
                            }

                            // Selects the product box text so the next entry replaces it.
                            fbProduct.SelectAll();
                        }
                    }
                }
                else
                {
                    // In the non-purchase branch, missing Renlevik ids for the office or the
                    // customer only raise warnings; validation continues either way.
                    int ocode = GVar.LoginUser.OfficeCode;

                    //사업장 정보에 renlevik 아이디가 없는경우
                    if (!Renlevik_ChkOffice(ocode))
                    {
                        // Shown when Renlevik_ChkOffice finds an empty renlevik_id for the
                        // logged-in office.
                        MsgBox.ShowExclamation("의료기기 통합정보시스템 아이디를 등록해야 신고가 됩니다. ", "사업장관리");
                    }

                    string ccode = fbCustomer.Code;

                    //거래처 정보에 renlevik 아이디가 없는경우
                    if (!Renlevik_ChkCustomer(ccode))
                    {
                        // Shown when Renlevik_ChkCustomer finds an empty bcnccode for the customer
                        // in fbCustomer.
                        MsgBox.ShowExclamation("의료기기 통합정보시스템 거래처를 등록해야 신고가 됩니다. ", "거래처관리");
                    }

                    if (string.IsNullOrEmpty(c_udi) == false)
                    {
                        try
                        {
                            // Non-empty input is parsed with a 14-character device identifier; a
                            // normalized result replaces both Udi and c_udi. An exception from the
                            // parser is reported as an invalid UDI and ends validation.
                            m_modmdeq.ReadUDI(c_udi, BizMode.BUY, 14);
                            if (m_modmdeq.m_result != "")
                            {
                                Udi = m_modmdeq.m_result;
                                c_udi = m_modmdeq.m_result;
                            }
                        }
                        catch (Exception)
                        {
                            MsgBox.ShowExclamation("UDI 유효성 오류. ", "UDI");
                            dataGrid1.View.HideEditor();
                            return;
                        }
                    }

                    // With a product name but no code, the list window is searched by the product
                    // name; otherwise it is searched by the code.
                    if (dtRow["pname"].ToString() != "" && c_udi == "")
                    {
                        if (LoadRenlevikUdiListWindow(dtRow["pname"].ToString()) == false)
                        {
                            dataGrid1.View.HideEditor();

                            if (dataGrid1.IsEnterKeyPressed)
                            {
                                dataGrid1.StayCurrentCell(e);
                            }
                            return;
                        }
                    }
                    else
                    {
                        if (LoadRenlevikUdiListWindow(c_udi) == false)
                        {
                            dataGrid1.View.HideEditor();

                            if (dataGrid1.IsEnterKeyPressed)
                            {
                                dataGrid1.StayCurrentCell(e);
                            }
                            return;
                        }
                    }

                    // A non-empty Udi takes precedence over the local text for the steps below.
                    if (!string.IsNullOrEmpty(Udi))
                    {
                        c_udi = Udi;
                    }

                    // Codes shorter than 14 characters stop here without a message, leaving the
                    // typed value in place.
                    if (c_udi.Length < 14)
                    {
                        return;
                    }

                    // With no row selected in sel_dataRow, editing is cancelled, and pressing
                    // Enter keeps the cursor on this cell.
                    if (sel_dataRow == null)
                    {
                        m_bForceCellValueChanged = false;
                        dataGrid1.View.HideEditor();

                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }
                    }
                    else
                    {
                        if (dtRow["pcode"].ToString() == "0")
                        {
                            if (GetProductFindWindowResult(dtRow, Convert.ToInt32(sel_dataRow["pcode"].ToString())))
                            {
                                // The imported product takes its quantity from the selected row
                                // instead of 1.
                                m_prodFindedTable.Rows[0]["qty"] = sel_dataRow["qty"];
                                m_prodFindedTable.Columns.Add("udi");
                                m_prodFindedTable.Columns.Add("mdeqsuply");
                                if (m_modmdeq.m_result != "")
                                {
                                    c_udi = m_modmdeq.m_result;
                                }

                                // pCode is recomputed from the parser's m_UDI_Di, but the
                                // duplicate filter below matches on the selected row's own pcode
                                // and udi.
                                pCode = Renlevik_GetPcode(c_udi);

                                // Same rule as above: saved identifiers only for a multi-row
                                // table, else -1.
                                if (m_dtTableDet.Rows.Count > 1 && m_dtTableDet.Rows[pHandle]["midx"] != DBNull.Value)
                                {
                                    mIdx = (int)m_dtTableDet.Rows[pHandle]["midx"];
                                    mSeq = (int)m_dtTableDet.Rows[pHandle]["seq"];
                                }
                                else
                                {
                                    mIdx = -1;
                                    mSeq = -1;
                                }
                                
                                DataRow[] dRows = m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} AND udi = '{2}'", Convert.ToInt32(sel_dataRow["pcode"].ToString()), mIdx, sel_dataRow["udi"].ToString()));

                                //프로덕트 인덱스와 Udi와 일치하는 경우 qty만 증가시키고 끝냄
                                if (dRows.Length > 0)
                                {
                                    // Duplicate: the current edit is undone and the last matching
                                    // row gains one unit of quantity and receives focus, and
                                    // validation ends there.
                                    DataRow dRow = ((DataRowView)e.Row).Row;
                                    RowRejectChanges(dRow, (e as GridRowValidationEventArgs).RowHandle);
                                    DataRow selectDataRow = dRows[dRows.Length - 1];
                                    var selectIdx = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(selectDataRow));

                                    var cVlaue = ((double)selectDataRow["qty"]) + 1;
                                    dataGrid1.SetCellValue(selectIdx, col_qty, cVlaue);
                                    tableView1.FocusedRowHandle = selectIdx;
                                    dataGrid1.CurrentColumn = col_qty;
                                    return;
                                }

                                //전체표준코드가 있는 경우
                                if (!string.IsNullOrEmpty(c_udi) && c_udi.Length > 14)
                                {
                                    // Same storage rule as the purchase branch: "(01)" codes kept
                                    // verbatim, other prefixes replaced by the normalized parse.
                                    if (c_udi.Substring(0, 4).Equals("(01)"))
                                    {
                                        m_prodFindedTable.Rows[0]["udi"] = c_udi;
                                    }
                                    //GS1-18 Application Identifier 일반구조로 들어올수도 있음
                                    else if (c_udi.Substring(0, 2).Equals("01"))
                                    {
                                        m_modmdeq.ReadUDI(c_udi, BizMode.BUY, 14);
                                        m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                    }
                                    //UDI 코드 앞자리에 + 사인이 붙는 경우
                                    else if (c_udi.Substring(0, 1).Equals("+"))
                                    {
                                        m_modmdeq.ReadUDI(c_udi, BizMode.BUY, 14);
                                        m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                    }
                                    //=/를 앞자리에 붙이는 코드
                                    else if (c_udi.Substring(0, 2).Equals("=/"))
                                    {
                                        m_modmdeq.ReadUDI(c_udi, BizMode.BUY, 14);
                                        m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                    }
                                }

                                if (!string.IsNullOrEmpty(m_prodFindedTable.Rows[0]["udi"].ToString()))
                                {
                                    // The supply text is built as "<udi> <qty> 외 0". For example,
                                    // udi (01)08801234567890 with qty 2 gives "(01)08801234567890
                                    // 2 외 0".
                                    m_prodFindedTable.Rows[0]["mdeqsuply"] = m_prodFindedTable.Rows[0]["udi"]?.ToString() + " " + m_prodFindedTable.Rows[0]["qty"]?.ToString() + " 외 0";
                                }
                            }

                            // InputProduct places the product at the current list index. When it
                            // returns false the editor closes and Enter keeps the current cell.
                            if (InputProduct(pHandle, m_prodFindedTable.Rows[0], true) == false)
                            {
                                m_bForceCellValueChanged = false;
                                dataGrid1.View.HideEditor();

                                if (dataGrid1.IsEnterKeyPressed)
                                {
                                    dataGrid1.StayCurrentCell(e);
                                }
                            }
                        }
                        else
                        {
                            // When the row already has a product, its own quantity wins over the
                            // selected row's unless it is exactly "1". The qty and udi cells are
                            // then written and validation ends.
                            if (dtRow["qty"].ToString() != "1")
                            {
                                sel_dataRow["qty"] = dtRow["qty"];
                            }
                            
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(sel_dataRow["qty"].ToString()));
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_udi, sel_dataRow["udi"].ToString());
                            return;
                        }

                        // After an import, udi and qty are written first, and pname last with the
                        // force flag raised.
                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_udi, sel_dataRow["udi"].ToString());
                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(sel_dataRow["qty"].ToString()));
                        m_bForceCellValueChanged = true;
                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, sel_dataRow["name"].ToString());
                    }
                }
            }
        }

        private bool RenlevikLoadReportList(int _midx, int _seq)
        {
            string sql = string.Empty;


            //midx, seq는 존재
            sql = $"  SELECT * FROM sale_d_udi WHERE midx ='{_midx.ToString()}' AND seq ='{_seq.ToString()}' ";
            // Returns true when sale_d_udi holds at least one record for the given midx and seq.
            if (GVar.Db.GetDataRow(sql) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 사업장의 renlevik_id 정보를 확인
        /// </summary>
        /// <param name="ocode"></param>
        /// <returns></returns>
        private bool Renlevik_ChkOffice(int ocode)
        {
            string sql = string.Empty;
            sql = "SELECT renlevik_id FROM offices WHERE CODE = " + ocode.ToString();
            //office 코드는 존재, renlevik_id도 존재
            if (GVar.Db.GetDataRow(sql)["renlevik_id"].ToString() == "")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 거래처의 bcnccode(통합정보시스템 거래처코드) 정보를 확인
        /// </summary>
        /// <param name="ccode"></param>
        /// <returns></returns>
        private bool Renlevik_ChkCustomer(string ccode)
        {
            string sql = string.Empty;
            sql = "SELECT bcnccode FROM customers WHERE code = '" + EscapeSqlText(ccode) + "'";
            //거래처코드 있고 bcnccode 도 있는 경우
            if (GVar.Db.GetDataRow(sql)["bcnccode"].ToString() == "")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The udi argument is not read. The lookup uses the device identifier left in
        /// m_modmdeq.m_UDI_Di and matches it against udi_di or any of the three pce_bcode columns.
        /// </summary>
        private int Renlevik_GetPcode(string udi)
        {
            string sql = string.Empty;
            string udiDi = EscapeSqlText(m_modmdeq.m_UDI_Di);
            sql = "SELECT code FROM product_m WHERE udi_di = '" + udiDi + "'";
            sql = sql + " OR pce_bcode1 = '" + udiDi + "'";
            sql = sql + " OR pce_bcode2 = '" + udiDi + "'";
            sql = sql + " OR pce_bcode3 = '" + udiDi + "'";
            // LIMIT 1 keeps only one row when several products share the identifier; which row
            // that is depends on the database.
            sql += " LIMIT 1"; //확실한 값을 받기위해
            // The code column is parsed as an int, which becomes the product code used in the
            // duplicate filters.
            int pcode = int.Parse(GVar.Db.GetDataRow(sql)["code"].ToString());

            return pcode;
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal by doubling backslashes and then single
        /// quotes. For example, a'b\c becomes a''b\\c. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlText(string text)
        {
            if (text == null)
            {
                return text;
            }

            return text.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void GridColumn_dvyfgPlaceBcncCode_Validate(object sender, GridCellValidationEventArgs e)
        {
            //udidi 상호 필드는 돌릴때마다 작업을 해줌
            //현재 데이터 로우 의미
            var copValue = e.Value == null ? string.Empty : e.Value.ToString();
            // Compares the new value with the current customer's bcnccode in m_dtRowCust. When
            // they match, the delivery place is the customer itself, so the row's changes are
            // rolled back after a notice.
            DataRow dtRow = ((DataRowView)e.Row).Row;

            //상호필드가 자기 필드의 거래처와 동일한 경우
            if (copValue == m_dtRowCust["bcnccode"].ToString())
            {
                MsgBox.ShowInformation("통합정보시스템에 같은 거래처로 등록된 업체입니다.", "");
                RowRejectChanges(dtRow, (e as GridRowValidationEventArgs).RowHandle);
                return;
            }
        }

        private void ButtonEditSettings_DefaultButtonClick_mdeqsuply(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the dialog on the dispatcher, so it opens after the button click
            // handling has finished.
            Dispatcher.BeginInvoke(new Action(MdeqsuplyButtonClick));
        }
        private void MdeqsuplyButtonClick()
        {
            // Only sale mode opens the report list.
            if (m_bizMode != BizMode.SALE)
            {
                return;
            }

            var handle = tableView1.FocusedRowHandle;
            var currentSelectRow = dataGrid1.GetRow(handle) as DataRowView;

            // Rows without a saved midx or seq have no report history, so nothing opens for them.
            if (string.IsNullOrEmpty(currentSelectRow["midx"].ToString())
                || string.IsNullOrEmpty(currentSelectRow["seq"].ToString()))
                return;

            // The dialog receives the row's midx and seq as text and is shown modally under the
            // same owner window.
            var ssol = new RenlevikReportList() {
                Owner = this.Owner,
                m_midx = currentSelectRow["midx"].ToString(),
                m_seq = currentSelectRow["seq"].ToString(),
            };

            var reuslt = ssol.ShowDialog();
        }

        /// <summary>
        /// Chooses the delivery-place partner for a row. An empty value clears the stored code.
        /// Otherwise the user picks a customer, whose bcnccode is stored while its company name is
        /// shown in the cell.
        /// </summary>
        private void GridColumn_dvyfgPlaceBcncName_Validate(object sender, GridCellValidationEventArgs e)
        {
            //udidi 상호 필드는 돌릴때마다 작업을 해줌
            //현재 데이터 로우 의미
            var handle = tableView1.FocusedRowHandle;
            var currentSelectRow = dataGrid1.GetRow(handle) as DataRowView;

            DataRow dtRow = ((DataRowView)e.Row).Row;

            // Ends quietly when no row is focused.
            if (currentSelectRow == null)
            {
                return;
            }

            if (dtRow["udi_di"].ToString().Equals(""))
            {
                System.Windows.MessageBox.Show("상품에 등록된 UDI정보가 없습니다. 상품에 UDI를 먼저 등록해주세요.");
                dataGrid1.View.HideEditor();
                return;
            }

            if (e.Value == null)
            {
                // AcceptChanges after clearing marks the row unchanged, so the emptied code is not
                // kept as a pending edit.
                dataGrid1.isCellValueChangedNotEvent = false;
                dtRow["dvyfgplacebcnccode"] = string.Empty;
                dtRow.AcceptChanges();

                return;
            }

            //ATO정보에서 가져오는 사업장 리스트 소스 

            var findwindow = new CustomersFindWindow(new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
            {
                Ocode = GVar.LoginUser.OfficeCode,
                RenlevikCcode = m_dtRowCust["code"].ToString()
            });

            // The find window is modal, so GetResultRow is read only after the user closes it; a
            // null result means no choice was made.
            findwindow.ShowDialog();

            var resultRow = findwindow.GetResultRow();

            if (resultRow == null)
            {
                m_bForceCellValueChanged = false;
                dataGrid1.View.HideEditor();

                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }

                return;
            }
            
            string sqlBcncCode = "SELECT bcnccode FROM customers WHERE code = '" + EscapeSqlText(resultRow["code"]?.ToString()) + "'";

            // The chosen customer's bcnccode is read as a string scalar; an empty result means it
            // has no system code and the choice is refused.
            string bcnccode = GVar.Db.ExecuteScalar(sqlBcncCode, false); //다른 회사의 bcnccode 가져옴
            if(bcnccode == "")
            {
                MsgBox.ShowError("통합정보시스템 거래처코드가 등록되지 않은 거래처입니다.", "");
                m_bForceCellValueChanged = false;
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }

                return;
            }

            ((DataRowView)e.Row).Row["dvyfgPlaceBcncCode"] = bcnccode;
            // The hidden code column gets the bcnccode while the visible cell shows the chosen
            // company name.
            dataGrid1.View.ActiveEditor.EditValue = resultRow["comp_name"].ToString();
            dtRow["isdiffdvyfg"] = 1; //기본값은 0 (동일)
            dtRow.AcceptChanges();
        }

        /// <summary>
        /// 매입등록에서 재고수량이 1개 이상인 udimdeq데이터를 삭제하지 못하게 막기 위해 매입등록 페이지의 출력상태를 체크한다
        /// </summary>
        /// <param name="dtRow"></param>
        /// <returns></returns>
        private bool checkInputUDI(DataRow dtRow)
        {
            // Sale mode always passes. A purchase row passes when it has not been saved (empty
            // midx or seq) or has no incoming udi_stock record with in_type 1.
            string sql = string.Empty;
            if (m_bizMode == BizMode.SALE)
            {
                return true;
            }

            if (m_bizMode == BizMode.BUY && !string.IsNullOrEmpty(dtRow["midx"].ToString()) && !string.IsNullOrEmpty(dtRow["seq"].ToString()))
            {
                sql = string.Empty;
                sql =
                    $"SELECT u.cur_qty_created, f_qty, c_qty FROM udi_stock AS u WHERE u.in_type = 1 AND u.link_key_mast = {dtRow["midx"]} AND u.link_key_det = {dtRow["seq"]}";
                var dt = GVar.Db.GetDataTable(sql, true, false);
                if (dt.Rows.Count > 0)
                {
                    // A record blocks editing when cur_qty_created is "1" or f_qty differs from
                    // c_qty. For example, f_qty 5 against c_qty 3 blocks it.
                    if (dt.Rows[0]["cur_qty_created"].ToString().Equals("1") || !dt.Rows[0]["f_qty"].ToString().Equals(dt.Rows[0]["c_qty"].ToString()))
                    {
                        System.Windows.MessageBox.Show("해당 매입 내역의 의료기기가 출고되어 수정할 수 없습니다.");
                        dataGrid1.View.HideEditor();
                        return false;
                    }
                }
            }

            return true;
        }

        private bool LoadRenlevikUdiListWindow(string udi, bool _IsAllowAddNew = true)
        {
            LoadRenlevikUdiListWindow.Params param = new LoadRenlevikUdiListWindow.Params(udi);
            param.Ocode = GVar.LoginUser.OfficeCode;
            param.FindText = udi;
            param.IsAllowAddNew = _IsAllowAddNew;

            return true;
        }

        private void GridColumn_mdeqsuply_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // Validates the supply UDI cell. The row's slip_type is converted to SaleType so
                // returns and normal sales can be told apart.
                string renlevikSuply = e.Value == null ? string.Empty : e.Value.ToString();
                DataRow dtRow = ((DataRowView)e.Row).Row;
                var slipType = (SaleType)Convert.ToSByte(dtRow["slip_type"]);

                // The negative-quantity refusal applies only to rows whose slip_type is "0".
                if (!dtRow["qty"].ToString().Equals("") && (double)dtRow["qty"] < 0 && dtRow["slip_type"].ToString().Equals("0"))
                {
                    System.Windows.MessageBox.Show("수량이 음수인 경우엔 UDI 등록을 출고로 할 수 없습니다.");
                    dataGrid1.View.HideEditor();
                    return;
                }

                //udi_di 검사
                if (dtRow["udi_di"].ToString().Equals(""))
                {
                    System.Windows.MessageBox.Show("상품에 등록된 UDI정보가 없습니다. 상품에 UDI를 먼저 등록해주세요.");
                    dataGrid1.View.HideEditor();
                    return;
                }

                //판매의 경우 등록된 반품이력이 있는 경우 팝업창을 호출하지 않는다.
                if (m_bizMode == BizMode.SALE && slipType == SaleType.Return)
                {
                    System.Windows.MessageBox.Show("UDI 등록내역이 있는 건입니다. 수정할 수 없습니다.");
                    dataGrid1.View.HideEditor();
                    return;
                }

                //슬립타입이 판매이고
                if (m_bizMode == BizMode.SALE && slipType == SaleType.Normal)
                {
                    //새로 팝업창 호출을 시도할 경우
                    //상품에 대한 반품이 생성되었는지 체크
                    StringBuilder sb = new StringBuilder();
                    // Counts sale_d rows whose origin_midx and origin_seq point back at this row.
                    // A non-zero count means a return exists, and editing is refused until it is
                    // removed.
                    sb.Append("SELECT count(*)");
                    sb.AppendFormat(" FROM {0} d", "sale_d");
                    sb.AppendFormat(" WHERE d.origin_midx = {0} AND d.origin_seq = {1}", dtRow["midx"], dtRow["seq"]);
                    var isExists = GVar.Db.ExecuteScalar(sb.ToString(), false);
                    if (isExists != null)
                    {
                        if (!isExists.Equals("0"))
                        {
                            System.Windows.MessageBox.Show("반품이 생선된 건입니다. 먼저 반품건을 삭제해야합니다.");
                            dataGrid1.View.HideEditor();
                            return;
                        }
                    }
                }

                //입력값이 없는 경우 (입력값 수정에 의해서 비워질 수도 있으므로 midx로 DELETE 하는 구문)
                if (e.Value == null)
                {
                    // A cleared cell removes the stored UDI records for this row's midx and seq
                    // through m_dbDet.DeleteProduct_Udi.
                    dataGrid1.isCellValueChangedNotEvent = false;
                    m_dbDet.DeleteProduct_Udi(GVar.Db, dtRow["midx"].ToString(), dtRow["seq"].ToString(), false);
                    
                    return;
                }

                // Same list-index lookup and parser reset as the udi validator, for the same
                // reasons.
                int pHandle = dataGrid1.GetListIndexByRowHandle((e as GridCellValidationEventArgs).RowHandle);
                int curPcode = (int)dtRow[m_dbDet.KeyField2];
                m_modmdeq.m_UDI = string.Empty;
                m_modmdeq.m_UDI_Di = string.Empty;
                m_modmdeq.m_UDI_Pi = string.Empty;
                m_modmdeq.m_UDIType = string.Empty;

                //전체표준코드의 포맷팅이 맞지 않으면 udi_di와 맵핑해서 표준코드 완성
                //14자리는 UDI_Di고 잘못됐을경우 mdfs 팝업창으로 유도
                if (!(renlevikSuply.Length > 14 && (renlevikSuply.Substring(0, 4).Equals("(01)") || renlevikSuply.Substring(0, 2).Equals("01") || renlevikSuply.Substring(0, 1).Equals("+") || renlevikSuply.ToString().Substring(0, 2).Equals("=/"))))
                {
                    // Short or unprefixed input is completed with "01" plus the product's udi_di
                    // (no parentheses) and parsed with all parentheses stripped. For example,
                    // 08801234567890 with input 10ABC becomes 010880123456789010ABC.
                    var sql = "SELECT a.udi_di, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit FROM product_m AS a WHERE a.code = " + dtRow["pcode"].ToString();
                    DataRow dRow = GVar.Db.GetDataRow(sql);

                    if (dRow != null && !dRow["udi_di"].ToString().Equals(""))
                    {
                        renlevikSuply = "01" + dRow["udi_di"].ToString() + renlevikSuply;

                        if (m_modmdeq.ReadUDI(renlevikSuply.Replace(")", "").Replace("(", ""), m_bizMode, 14))
                        {
                            dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;
                        }

                        else
                        {
                            dataGrid1.View.HideEditor();
                            return;
                        }
                    }

                    else
                    {
                        System.Windows.MessageBox.Show("의료기기 매칭이 안된 상품은 자동완성기능을 사용할 수 없습니다. 전체 표준코드를 입력해주세요.");
                        dataGrid1.View.HideEditor();
                        return;
                    }
                }

                else
                {
                    
                    // Full-format codes longer than 18 characters are parsed and shown, and
                    // validation ends. Codes of 15 to 18 characters, such as (01)08801234567890 at
                    // exactly 18, only clear the flag and continue.
                    if(renlevikSuply.Length > 18)
                    {
                        if(m_modmdeq.ReadUDI(renlevikSuply, m_bizMode, 14) == false)
                        {
                            dataGrid1.View.HideEditor();
                            return;
                        }
                        dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;
                        return;
                    }
                    else
                    {
                        dataGrid1.isCellValueChangedNotEvent = false; //UDI 정보 변경에 의한 수량 변경일 경우 다시 validate를 호출하지 않기위해 basegrid의 column_changed 이벤트를 우회하는 것
                    }
                        
                }

                int mIdx = 0;
                int mSeq = 0;

                // There is no else here, so both values stay 0 unless the saved identifiers exist.
                if (m_dtTableDet.Rows.Count > 1 && m_dtTableDet.Rows[pHandle]["midx"] != DBNull.Value)
                {
                    mIdx = (int)m_dtTableDet.Rows[pHandle]["midx"];
                    mSeq = (int)m_dtTableDet.Rows[pHandle]["seq"];
                }

                //sale_d_udi 의 udi_di + udi_sn 이 누락되지 않기 위해서 (상품명을 입력해서 xtraquickfind를 적용받은 경우)
                if (dtRow["pname"].ToString() != "" && m_modmdeq.m_result == "")
                {
                    if (LoadRenlevikUdiListWindow(dtRow["pname"].ToString(), false) == false)
                    {
                        dataGrid1.View.HideEditor();

                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }

                        return;
                    }
                }
                else
                {
                    if (LoadRenlevikUdiListWindow(m_modmdeq.m_result) == false)
                    {
                        dataGrid1.View.HideEditor();

                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }

                        return;
                    }
                }

                // A non-empty Udi replaces the local supply text.
                if (!string.IsNullOrEmpty(Udi))
                {
                    renlevikSuply = Udi;
                }

                
            }
        }

        private void col_mdeqsuply_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled so the grid does not apply its own Enter processing. In sale
            // mode the UDI list window is requested with no search text.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                if (m_bizMode == BizMode.SALE) //판매등록 모드 외 진입시 리턴
                {
                    LoadRenlevikUdiListWindow(null, true);
                }
            }
        }

        /// <summary>
        /// Index 0 checks that udi_stock has a record with this UDI. Index 1 checks that the
        /// product code exists with a non-empty udi_di. An empty scalar result gives false.
        /// </summary>
        private bool chkRenlevikUdi(int _index, string text)
        {
            string sql = string.Empty;
            
            switch (_index)
            {
                case 0:
                    sql = $"SELECT midx FROM udi_stock WHERE udi = '{EscapeSqlText(text)}'";
                    break;
                case 1:
                    sql = $"SELECT code FROM product_m WHERE code = '{EscapeSqlText(text)}' AND IFNULL(udi_di, '') <> '' ";
                    break;
            }
            
            if (GVar.Db.ExecuteScalar(sql, false) == "")
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
