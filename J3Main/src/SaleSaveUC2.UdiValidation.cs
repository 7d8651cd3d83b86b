/*
 * Validates and applies UDI barcode entries typed into the sale/purchase detail grid, and links
 * grid rows to products and report data. The UDI cell handler normalizes the input with
 * m_modmdeq.ReadUDI and checks it against the row's product codes. It then either adds one to the
 * quantity of an existing row with the same product, header and UDI, or fills the row with a
 * product chosen in a find window. In sale mode the match is made directly on the grid; in the
 * other mode a UDI list window supplies sel_dataRow first. Shared state such as m_modmdeq's parse
 * results, Udi, m_prodFindedTable and m_bForceCellValueChanged passes between steps, so steps that
 * read them must run after the ReadUDI or find-window call that sets them. Helper queries check
 * office, customer and product registration, and the product search box reuses the same
 * duplicate-or-insert logic.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        #region UDI Logic
        /// <summary>
        /// Cell validation for the UDI column. Each early exit shows a message, closes the editor
        /// and leaves the row as it was. Only paths that reach the end restore m_bizMode from
        /// _ucBizMode.
        /// </summary>
        private void GridColumn_udi_Validate(object sender, GridCellValidationEventArgs e)
        {
            // When the add-on flag is off the handler does nothing at all, and m_bizMode is not
            // restored either.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // The cell event args are cast to the row-level args type to reach the bound
                // DataRow; the same cast is repeated later for RowHandle.
                var row = ((e as GridRowValidationEventArgs).Row as DataRowView).Row;

                // When checkInputUDI returns false the handler stops silently, without hiding the
                // editor or showing a message.
                if (!checkInputUDI(row)) { return; }

                // A null editor value becomes an empty string so the Length and Substring checks
                // below cannot hit null.
                string strUDI = (e as ValidationEventArgs).Value == null ? string.Empty : (e as ValidationEventArgs).Value.ToString();

                #region Edit start condition
                // In sale mode a UDI cannot be entered before the row has a product name.
                if (m_bizMode == BizMode.SALE && row["pname"].ToString().Equals(""))
                {
                    MessageBox.Show("상품을 먼저 입력해주세요.");

                    dataGrid1.View.HideEditor();                    
                    return;
                }

                // The empty-string test skips DBNull, whose ToString is empty, so the double cast
                // only runs on a real value. A negative quantity blocks UDI entry.
                if (!row["qty"].ToString().Equals("") && (double)row["qty"] < 0)
                {
                    MessageBox.Show("수량이 음수인 경우엔 UDI 등록을 출고로 할 수 없습니다.");
                    dataGrid1.View.HideEditor(); 
                    return;
                }

                // The row's product must already carry a udi_di, because the later checks compare
                // the parsed DI against it.
                if (row["udi_di"].ToString().Equals(""))
                {
                    MessageBox.Show("상품에 등록된 udi정보가 없습니다. 상품에 udi를 먼저 등록해주세요.");
                    dataGrid1.View.HideEditor();                    
                    return;
                }
                #endregion

                string strSQL = string.Empty;
                int nHeaderCode = 0;
                int nDetaiCode = 0;
                int nCcode = 0;

                // Converts the grid row handle to a list index; this index is used directly on
                // m_dtTableDet, so it relies on grid list order matching table row order.
                int nbaseRow = dataGrid1.GetListIndexByRowHandle((e as GridRowValidationEventArgs).RowHandle);
                int nKeyField2 = (int) row[m_dbDet.KeyField2];
                // Clears the parse outputs so checks further down cannot read values left over
                // from a previous scan.
                m_modmdeq.m_UDI = string.Empty;
                m_modmdeq.m_UDI_Di = string.Empty;
                m_modmdeq.m_UDI_Pi = string.Empty;
                m_modmdeq.m_UDIType = string.Empty;

                //바코드 시작일때... 상품에 등록된 바코드인지 확인한다.
                if (strUDI.Length > 14 && (strUDI.Substring(0, 4).Equals("(01)") || strUDI.Substring(0, 2).Equals("01") || strUDI.Substring(0, 1).Equals("+") || strUDI.ToString().Substring(0, 2).Equals("=/")))
                {
                }
                else
                {
                    // Reached when the input is 14 characters or fewer, or lacks any of the
                    // recognized prefixes ("(01)", "01", "+", "=/"). Empty input passes through
                    // unchanged. Otherwise the text is treated as the tail of a code and completed
                    // from the product's udi_di.
                    if (!strUDI.Equals(""))
                    {
                        //상품에 udi가 있을 경우 바코드 자동화 추가
                        strSQL = "SELECT a.udi_di, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit FROM product_m AS a WHERE a.code = " + row["pcode"].ToString();
                        // Reads the product's udi_di by the row's pcode; only udi_di is used
                        // below, although other columns are selected.
                        DataRow drRenlevikUdiGenerate = GVar.Db.GetDataRow(strSQL);

                        if (drRenlevikUdiGenerate != null && !drRenlevikUdiGenerate["udi_di"].ToString().Equals(""))
                        {
                            // Example: udi_di "12345678901234" and typed "(17)261213" produce
                            // "(01)12345678901234(17)261213", which is also written back into the
                            // active editor.
                            strUDI = "(01)" + drRenlevikUdiGenerate["udi_di"].ToString() + strUDI;
                            dataGrid1.View.ActiveEditor.EditValue = strUDI;
                        }
                        else
                        {
                            MessageBox.Show("의료기기 매칭이 안된 상품은 자동완성기능을 사용할 수 없습니다. 전체 표준코드를 입력해주세요.");
                            dataGrid1.View.HideEditor();                            
                            return;
                        }
                    }
                }

                // Header and detail codes come from the current row only when the table has more
                // than one row and midx is set; otherwise both are -1. A table with a single row
                // therefore always uses -1, even if that row has a midx.
                if (m_dtTableDet.Rows.Count > 1 && m_dtTableDet.Rows[nbaseRow]["midx"] != DBNull.Value)
                {
                    nHeaderCode = (int)m_dtTableDet.Rows[nbaseRow]["midx"];
                    nDetaiCode = (int)m_dtTableDet.Rows[nbaseRow]["seq"];
                }
                else
                {
                    nHeaderCode = -1;
                    nDetaiCode = -1;
                }

                // Sale mode: the input is checked against the row's product, then either merged
                // into a matching row or turned into a new product row.
                if (m_bizMode == BizMode.SALE)
                {
                    RenlevikLoadReportList(nHeaderCode, nDetaiCode);

                    if (strUDI.Length>0)
                    {
                        // The DI length passed in is the length of the row's stored udi_di. On
                        // success the editor text is replaced with m_result; on failure the edit
                        // is cancelled.
                        if (m_modmdeq.ReadUDI(strUDI, BizMode.BUY, row["udi_di"].ToString().Length))
                        {
                            dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;
                        }else
                        {
                            dataGrid1.View.HideEditor();
                            return;
                        }
                        
                        //DB에 등록된 [UDI-DI, 전방확산업체코드 (2~4)] 값과 입력된 [UDI-DI, 원료정보(1~3 모두)] 값이 일치하지 않을 경우
                        if (m_modmdeq.m_UDI_Di != row["udi_di"].ToString() &&
                            m_modmdeq.m_UDI_Di != row["pce_bcode1"].ToString() &&
                            m_modmdeq.m_UDI_Di != row["pce_bcode2"].ToString() &&
                            m_modmdeq.m_UDI_Di != row["pce_bcode3"].ToString())
                        {
                            // Reached when the parsed DI equals neither udi_di nor any of the
                            // three pce_bcode columns of the row.
                            MessageBox.Show("입력된 정보가 상품에 등록된 udi_di정보와 다릅니다.");
                            dataGrid1.View.HideEditor();                                
                            return;
                        }

                        // The flag is cleared on both paths, with or without UDI text, before any
                        // merge or insert below.
                        dataGrid1.isCellValueChangedNotEvent = false;                            
                    }else
                    {
                        dataGrid1.isCellValueChangedNotEvent = false;
                    }

                    // A pcode of "0" sends the row through product lookup by UDI; rows that
                    // already have a product skip both the merge and the insert below.
                    if (row["pcode"].ToString() == "0")
                    {
                        // Parses again with a length of 14, overwriting the result of the parse
                        // above. Udi takes m_result when it is non-empty and falls back to m_UDI
                        // otherwise.
                        m_modmdeq.ReadUDI(strUDI, BizMode.BUY, 14);
                        UdiUpdateMode = false;
                        if (m_modmdeq.m_result != "")
                        {
                            Udi = m_modmdeq.m_result;
                        }else
                        {
                            Udi = m_modmdeq.m_UDI;
                        }

                        // Renlevik_GetPcode looks up the product from m_modmdeq.m_UDI_Di, so it
                        // depends on the ReadUDI call just above; it returns 0 when no product
                        // matches.
                        nCcode = Renlevik_GetPcode(strUDI);

                        // Looks for an existing detail row with the same product, header code and
                        // UDI; -1 header codes match only rows whose midx is -1.
                        DataRow[] rows = m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} AND udi = '{2}'",
                        nCcode, nHeaderCode, Udi));

                        if (rows.Length > 0)
                        {
                            #region 상품 비어있지 않을 때

                            //값을 널로 하여 그리드에 존재하는 신고품목을 지운다.
                            DataRow tempRow = ((e as GridRowValidationEventArgs).Row as DataRowView).Row;
                            // The current row's edit is reverted so the scan does not create a
                            // second row; the existing row takes the count instead.
                            RowRejectChanges(tempRow, (e as GridRowValidationEventArgs).RowHandle);

                            // When several rows match, the last one in table order receives the
                            // increment. Example: qty 2 becomes 3, and focus moves to its quantity
                            // cell.
                            DataRow drHas = rows[rows.Length - 1];
                            int nbaseRowHasUDI = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(drHas));

                            tableView1.FocusedRowHandle = nbaseRowHasUDI;
                            dataGrid1.CurrentColumn = col_qty;

                            double dbQty = ((double)drHas["qty"]) + 1;
                            dataGrid1.SetCellValue(nbaseRowHasUDI, col_qty, dbQty);
                            #endregion
                        }
                        else
                        {
                            #region 상품 비어있을 때
                            // When the find window returns a product, m_prodFindedTable holds it
                            // in row 0 and quantity starts at 1.
                            if (GetProductFindWindowResult(row, nCcode))
                            {
                                m_prodFindedTable.Rows[0]["qty"] = 1;

                                // These adds require the table not to have the columns yet, since
                                // DataColumnCollection.Add throws on a duplicate name.
                                m_prodFindedTable.Columns.Add("udi");
                                m_prodFindedTable.Columns.Add("mdeqsuply");

                                //UDI
                                if (!string.IsNullOrEmpty(strUDI) && strUDI.Length > 14)
                                {
                                    // "(01)" input is stored as typed; "01", "+" and "=/" inputs
                                    // are stored as m_result after a fresh 14-length parse. Input
                                    // that matches none of these leaves udi unset.
                                    if (GVar.ConfigDB.AddonRenlevik && strUDI.Substring(0, 4).Equals("(01)"))
                                    {
                                        //(01)00859594504387(17)261213(10)I294062
                                        m_prodFindedTable.Rows[0]["udi"] = strUDI;
                                    }
                                    else if (GVar.ConfigDB.AddonRenlevik && strUDI.Substring(0, 2).Equals("01"))
                                    {
                                        //【Lot No】 340263【사용기한】 20230430011234567890000000000000000000000000123
                                        m_modmdeq.ReadUDI(strUDI, BizMode.BUY, 14);
                                        m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                    }
                                    else if (GVar.ConfigDB.AddonRenlevik && strUDI.Substring(0, 1).Equals("+"))
                                    {
                                        //+800204220424611712013109053001234567890112345123456789
                                        m_modmdeq.ReadUDI(strUDI, BizMode.BUY, 14);
                                        m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                    }
                                    else if (GVar.ConfigDB.AddonRenlevik && strUDI.Substring(0, 2).Equals("=/"))
                                    {
                                        //=/폐가시설130台 80004185009912=7Z160061=N=2=식약처청1=연식표시기입개정중=1
                                        m_modmdeq.ReadUDI(strUDI, BizMode.BUY, 14);
                                        m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                    }
                                }

                                // The product is written into the last detail row, then quantity 1
                                // is set on the focused row.
                                InputProduct(m_dtTableDet.Rows.Count - 1, m_prodFindedTable.Rows[0]);
                                dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, 1);

                                // The flag is set before the pname write so the value-change
                                // handling of that write sees it set.
                                m_bForceCellValueChanged = true;

                                dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, m_prodFindedTable.Rows[0]["name"].ToString());
                            }
                            // Runs whether or not a product was chosen.
                            fbProduct.SelectAll();
                            #endregion
                        }
                    }
                }
                else
                {
                    // Non-sale mode: the office and customer registration checks only warn, and
                    // processing continues either way.
                    int nRenlevikOcode = GVar.LoginUser.OfficeCode;
                    if(Renlevik_ChkOffice(nRenlevikOcode)==false)
                    {
                        MjLib.MsgBox.ShowExclamation(@"의료기기 통합정보시스템 아이디를 등록해야 신고가 됩니다. ", "사업장관리");
                    }

                    string strRenlevikCcode = fbCustomer.Code;
                    if(Renlevik_ChkCustomer(strRenlevikCcode)==false)
                    {
                        MjLib.MsgBox.ShowExclamation(@"의료기기 통합정보시스템 거래처를 등록해야 신고가 됩니다. ", "거래처관리");
                    }

                    if (!string.IsNullOrEmpty(strUDI))
                    {
                        // A parse exception cancels the edit with a UDI validity message. When
                        // m_result is non-empty it replaces both Udi and strUDI.
                        try
                        {
                            m_modmdeq.ReadUDI(strUDI, BizMode.BUY, 14);
                            if (m_modmdeq.m_result != "")
                            {
                                Udi = m_modmdeq.m_result;
                                strUDI = m_modmdeq.m_result;
                            }
                        }
                        catch (Exception)
                        {
                            MjLib.MsgBox.ShowExclamation(@"UDI 유효성 오류. ", "UDI");
                            dataGrid1.View.HideEditor();                             
                            return;
                        }
                    }

                    // With a product but no UDI text, the list window is searched by product name;
                    // otherwise it is searched by the UDI text, which may be empty.
                    if(row["pname"].ToString()!="" && strUDI == "")
                    {
                        // A false result cancels the edit; StayCurrentCell keeps focus on the cell
                        // only when Enter caused the validation.
                        if (LoadRenlevikUdiListWindow(row["pname"].ToString(), true) == false)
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
                        if (LoadRenlevikUdiListWindow(strUDI, true) == false)
                        {
                            dataGrid1.View.HideEditor();
                            if (dataGrid1.IsEnterKeyPressed)
                            {
                                dataGrid1.StayCurrentCell(e);
                            }

                            return;
                        }
                    }                                        

                    // Udi is not cleared in this handler, so a non-empty value from an earlier
                    // step or call takes precedence over strUDI here.
                    if (!string.IsNullOrEmpty(Udi))
                    {
                        strUDI = Udi;
                    }
                    
                    // Anything under 14 characters ends the handler here, leaving m_bizMode
                    // unchanged.
                    if (strUDI.Length<14)
                    {
                        return;
                    }

                    // With no row chosen in the list window the edit is cancelled and the
                    // forced-change flag is cleared.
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
                        #region 상품에 값이 없을 때 udi에 값이 존재하는 경우
                        // Row without a product: the product picked through sel_dataRow's pcode is
                        // loaded, merged with a duplicate, or inserted into this row.
                        if (row["pcode"].ToString() == "0")
                        {
                            if (GetProductFindWindowResult(row, Convert.ToInt32(sel_dataRow["pcode"].ToString())))
                            {
                                // Quantity is taken from the chosen list row, not set to 1 as in
                                // sale mode.
                                m_prodFindedTable.Rows[0]["qty"] = sel_dataRow["qty"];

                                m_prodFindedTable.Columns.Add("udi");
                                m_prodFindedTable.Columns.Add("mdeqsuply");

                                if (m_modmdeq.m_result != "")
                                {
                                    strUDI = m_modmdeq.m_result;
                                }

                                nCcode = Renlevik_GetPcode(strUDI);
                                #region
                                // Same header/detail rule as above, evaluated again on the same
                                // row index.
                                if (m_dtTableDet.Rows.Count > 1 && m_dtTableDet.Rows[nbaseRow]["midx"] != DBNull.Value)
                                {
                                    nHeaderCode = (int)m_dtTableDet.Rows[nbaseRow]["midx"];
                                    nDetaiCode = (int)m_dtTableDet.Rows[nbaseRow]["seq"];
                                }
                                else
                                {
                                    nHeaderCode = -1;
                                    nDetaiCode = -1;
                                }
                                #endregion

                                // The duplicate search uses sel_dataRow's pcode and udi, not the
                                // values parsed from strUDI.
                                DataRow[] rows = m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} AND udi = '{2}'",
                                    System.Convert.ToInt32(sel_dataRow["pcode"].ToString()), nHeaderCode, sel_dataRow["udi"].ToString()));

                                if(rows.Length>0)
                                {
                                    #region
                                    DataRow tempRow = ((e as GridRowValidationEventArgs).Row as DataRowView).Row;
                                    // The current edit is reverted, the last matching row's qty is
                                    // increased by one, and only then is focus moved there; the
                                    // handler ends without restoring m_bizMode.
                                    RowRejectChanges(tempRow, (e as GridRowValidationEventArgs).RowHandle);

                                    DataRow drHas = rows[rows.Length - 1];
                                    int nbaseRowHasUDI = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(drHas));
                                    double dbQty = ((double)drHas["qty"]) + 1;
                                    dataGrid1.SetCellValue(nbaseRowHasUDI, col_qty, dbQty);

                                    tableView1.FocusedRowHandle = nbaseRowHasUDI;
                                    dataGrid1.CurrentColumn = col_qty;

                                    return;
                                    #endregion
                                }else
                                {
                                    // Same prefix dispatch as the sale branch; the add-on flag is
                                    // already guaranteed by the outer check.
                                    if (string.IsNullOrEmpty(strUDI) == false && strUDI.Length > 14)
                                    {
                                        if (strUDI.Substring(0, 4).Equals("(01)"))
                                        {
                                            //(01)00859594504387(17)261213(10)I294062
                                            m_prodFindedTable.Rows[0]["udi"] = strUDI;
                                        }
                                        else if (strUDI.Substring(0, 2).Equals("01"))
                                        {
                                            //【Lot No】 340263【사용기한】 20230430011234567890000000000000000000000000123
                                            m_modmdeq.ReadUDI(strUDI, BizMode.BUY, 14);
                                            m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                        }
                                        else if (strUDI.Substring(0, 1).Equals("+"))
                                        {
                                            //+800204220424611712013109053001234567890112345123456789
                                            m_modmdeq.ReadUDI(strUDI, BizMode.BUY, 14);
                                            m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                        }
                                        else if (strUDI.Substring(0, 2).Equals("=/"))
                                        {
                                            //=/폐가시설130台 80004185009912=7Z160061=N=2=식약처청1=연식표시기입개정중=1
                                            m_modmdeq.ReadUDI(strUDI, BizMode.BUY, 14);
                                            m_prodFindedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                        }
                                    }

                                    // Example: udi "(01)12345678901234" and qty 2 give mdeqsuply
                                    // "(01)12345678901234 2 외 0".
                                    if(string.IsNullOrEmpty(m_prodFindedTable.Rows[0]["udi"].ToString())==false)
                                    {
                                        m_prodFindedTable.Rows[0]["mdeqsuply"] = m_prodFindedTable.Rows[0]["udi"]?.ToString() + @" " + m_prodFindedTable.Rows[0]["qty"]?.ToString() + @" 외 0";
                                    }                                    
                                }
                            }

                            else
                            {
                                m_bForceCellValueChanged = false;
                                dataGrid1.View.HideEditor();
                                if (dataGrid1.IsEnterKeyPressed)
                                {
                                    dataGrid1.StayCurrentCell(e);
                                }

                                return;
                            }

                            // The product goes into the current row (nbaseRow) with the extra true
                            // argument; on failure the edit is cancelled like the other exits.
                            if (InputProduct(nbaseRow, m_prodFindedTable.Rows[0], true) == false)
                            {
                                m_bForceCellValueChanged = false;
                                dataGrid1.View.HideEditor();
                                if (dataGrid1.IsEnterKeyPressed)
                                {
                                    dataGrid1.StayCurrentCell(e);
                                }
                            }
                        }
                        #endregion
                        else //상품에 값이 존재할 때.
                        {
                            #region
                            // Row already has a product: a quantity other than "1" or empty is
                            // written into sel_dataRow, so the row keeps its own count. Example:
                            // row qty 5 makes sel_dataRow qty 5.
                            if (row["qty"].ToString() != "1" && row["qty"].ToString() != "")
                            {
                                sel_dataRow["qty"] = row["qty"];
                            }

                            // The quantity is written back as a parsed double, then the UDI cell
                            // is written, and the handler returns.
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(sel_dataRow["qty"].ToString()));
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_udi, sel_dataRow["udi"].ToString());
                            return;
                            #endregion
                        }

                        #region
                        // After a successful insert, the UDI and quantity from the list row are
                        // written first, and the name last with the forced-change flag set.
                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_udi, sel_dataRow["udi"].ToString());
                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(sel_dataRow["qty"].ToString()));

                        m_bForceCellValueChanged = true;

                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, sel_dataRow["name"].ToString());
                        #endregion
                    }
                }

                // Only paths that run to the end restore the mode.
                m_bizMode = _ucBizMode;
            }
        }
        //하위호환을 위해 매전방확산 ucsalesaveuc에서 udi를 읽어준다.
        private bool RenlevikLoadReportList(int _midx,int _seq)
        {
            // Returns true when sale_d_udi holds at least one row for the given midx and seq; the
            // -1 codes used above match only rows stored with -1.
            string strSQL = string.Empty;
            strSQL = "  SELECT * FROM sale_d_udi WHERE midx ='" + _midx.ToString() + @"' AND seq ='" + _seq.ToString() + @"' ";
            if (GVar.Db.GetDataRow(strSQL) == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false when the office's renlevik_id is empty; the row from GetDataRow is indexed
        /// without a null check.
        /// </summary>
        private bool Renlevik_ChkOffice(int ocode)
        {
            string strSQL = string.Empty;
            strSQL = "SELECT renlevik_id FROM offices WHERE CODE = " + ocode.ToString();
            // An empty renlevik_id means the office has no registry ID.
            if (GVar.Db.GetDataRow(strSQL)["renlevik_id"].ToString() == "")
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns false when the customer row is missing or its bcnccode is empty; the code is
        /// quoted through SqlText before it goes into the query.
        /// </summary>
        private bool Renlevik_ChkCustomer(string ccode)
        {
            string strSQL = string.Empty;
            strSQL = "SELECT bcnccode FROM customers WHERE code = '" + SqlText(ccode) + "'";
            DataRow drCust = GVar.Db.GetDataRow(strSQL);
            if (drCust == null || drCust["bcnccode"].ToString() == "")
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Finds a product code whose udi_di or any pce_bcode column equals the last parsed
        /// m_UDI_Di; the udi argument does not enter the query.
        /// </summary>
        private int Renlevik_GetPcode(string udi)
        {
            int nPCode = 0;
            try
            {
                string strSQL = string.Empty;
                string strUdiDi = SqlText(m_modmdeq.m_UDI_Di);
                strSQL = "SELECT code FROM product_m WHERE udi_di = '" + strUdiDi + "'";
                strSQL = strSQL + " OR pce_bcode1 = '" + strUdiDi + "'";
                strSQL = strSQL + " OR pce_bcode2 = '" + strUdiDi + "'";
                strSQL = strSQL + " OR pce_bcode3 = '" + strUdiDi + "'";
                strSQL = strSQL + " LIMIT 1";
                // Any failure, including no matching row or a non-numeric code, lands in the
                // catch, shows a message and returns 0.
                nPCode = int.Parse(GVar.Db.GetDataRow(strSQL)["code"].ToString());
            }
            catch (Exception)
            {
                MsgBox.ShowInformation("매칭된 상품코드를 가져오는데 실패했습니다.", "");
                return 0;
            }
            return nPCode;
        }
        /// <summary>
        /// Doubles single quotes for use inside SQL string literals, so O'Neil becomes O''Neil;
        /// null passes through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        #region 전방/후방확산 UDI Reader
        /// <summary>
        /// Validates the delivery-place code cell: a code equal to the current customer's bcnccode
        /// shows a notice and reverts the row's edit.
        /// </summary>
        private void GridColumn_dvyfgPlaceBcncCode_Validate(object sender, GridCellValidationEventArgs e)
        {
            string strBcnccode = (e as ValidationEventArgs).Value == null ? string.Empty : (e as ValidationEventArgs).Value.ToString();

            var row = ((e as GridRowValidationEventArgs).Row as DataRowView).Row;

            if (strBcnccode == m_dtRowCust["bcnccode"].ToString())
            {
                MsgBox.ShowInformation("통합정보시스템에 같은 거래처로 등록된 업체입니다.", "");

                DataRow tempRow = ((e as GridRowValidationEventArgs).Row as DataRowView).Row;
                RowRejectChanges(tempRow, (e as GridRowValidationEventArgs).RowHandle);
            }
        }
        /// <summary>
        /// The dialog is queued on the dispatcher, so it opens after the click handler has
        /// returned.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_mdeqsuply(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(MdeqsuplyButtonClick));
        }

        /// <summary>
        /// 버튼 클릭시 Dialog 띄우기
        /// </summary>
        private void MdeqsuplyButtonClick()
        {
            // The report list is only shown in sale mode.
            if (m_bizMode != BizMode.SALE)
            {
                return;
            }

            int index = tableView1.FocusedRowHandle;

            DataRowView row = dataGrid1.GetRow(index) as DataRowView;

            // Rows without a saved midx and seq have no report data to show, so nothing opens.
            if (string.IsNullOrEmpty(row["midx"].ToString()) || string.IsNullOrEmpty(row["seq"].ToString()))
            {
                return;
            }

            // The dialog receives the row's keys as strings and opens modally.
            RenlevikReportList window = new RenlevikReportList();
            window.Owner = this.Owner;
            window.m_midx = row["midx"].ToString();
            window.m_seq = row["seq"].ToString();

            window.ShowDialog();
        }



        /// <summary>
        /// Validates the delivery-place name cell by letting the user pick a customer and storing
        /// its registry code on the row.
        /// </summary>
        private void GridColumn_dvyfgPlaceBcncName_Validate(object sender, GridCellValidationEventArgs e)
        {
            int index = tableView1.FocusedRowHandle;

            DataRowView gridRow = dataGrid1.GetRow(index) as DataRowView;


            var row = ((e as GridRowValidationEventArgs).Row as DataRowView).Row;

            // gridRow is only used for this null check; the data itself comes from the event's
            // row.
            if (gridRow == null)
            {
                return;
            }            

            // As in the UDI cell, the row's product must carry a udi_di.
            if (row["udi_di"].ToString().Equals(""))
            {
                MessageBox.Show("상품에 등록된 UDI정보가 없습니다. 상품에 UDI를 먼저 등록해주세요.");
                dataGrid1.View.HideEditor();
                return;
            }

            // Clearing the cell resets the row to "same as customer": the flag becomes 0, the code
            // is emptied, and the row is committed.
            if ((e as ValidationEventArgs).Value == null)
            {
                dataGrid1.isCellValueChangedNotEvent = false;

                row["isdiffdvyfg"] = 0;
                row["dvyfgplacebcnccode"] = string.Empty;

                row.AcceptChanges();
                return;
            }


            // The search opens with the typed text, filtered by the user's office code, with the
            // current customer's code passed in.
            CustomersFindWindow window = new CustomersFindWindow(new CustomersFindWindow.Params((e as ValidationEventArgs).Value == null ? string.Empty : (e as ValidationEventArgs).Value.ToString())
            {
                Ocode = GVar.LoginUser.OfficeCode
                ,
                RenlevikCcode = m_dtRowCust["code"].ToString()
            });
            
            window.ShowDialog();

            DataRow resultRow = window.GetResultRow();

            // Closing the window without a choice cancels the edit.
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

            //거래처는 선택되었지만, 통합정보시스템에 등록이 안된 거래처인지 체크한다.
            string strSQL = "SELECT bcnccode FROM customers WHERE code = '" + SqlText(resultRow["code"]?.ToString()) + @"'";
            // A customer without a registry code is rejected with an error, and the edit is
            // cancelled.
            string strBcncCode = GVar.Db.ExecuteScalar(strSQL, false);

            if (strBcncCode == string.Empty)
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

            ((e as GridRowValidationEventArgs).Row as DataRowView).Row["dvyfgPlaceBcncCode"] = strBcncCode;
            // The code column gets the registry code while the visible cell shows the company
            // name.
            dataGrid1.View.ActiveEditor.EditValue = resultRow["comp_name"].ToString();            

            // Marks the row as having a different delivery place and commits it, which sets the
            // row state to Unchanged.
            row["isdiffdvyfg"] = 1;
            row.AcceptChanges();
        }
        #endregion

        #region 상품 조회
        /// <summary>
        /// Searches for a product from the text box and, with the add-on on, adds it to the detail
        /// grid or adds one to a matching row. It needs a customer and at least one detail row.
        /// </summary>
        private void btnProductFind_Click(object sender, RoutedEventArgs e)
        {
            if (fbCustomer.Code == string.Empty || m_dtTableDet.Rows.Count == 0)
            {
                return;
            }

            // One of three find windows is chosen from PC settings. The box's Parms are swapped
            // for the matching Params type only when they currently hold one of the other two
            // types.
            if (bool.Parse(GVar.ConfigPC.GetValue(@"코파스상품검색창호출", @"False")))
            {
                #region
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    var productParams = new ProductDalvazoFindWindow.Params(@"") { IsAllowProdAddNew = m_bIsAllowProdAddNew };

                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        productParams.IsAllalorProdSerch = true;
                    }

                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        productParams.Ocode = (int)cmbOffice.SelectedValue;
                    }

                    productParams.BizMode = m_bizMode;
                    fbProduct.Parms = productParams;
                }

                var param = fbProduct.Parms as ProductDalvazoFindWindow.Params;

                // The search is scoped by the scode of the last detail row, with the typed text
                // pre-filled.
                param.Scode = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["scode"];
                param.FindText = txtProductFind.Text;  

                IFindBox iDbObj_Find = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(iDbObj_Find, param, Window.GetWindow(this));
                #endregion
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue(@"상품검색창약식호출", @"False")))
            {
                #region
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    var productParams = new ProductFindWindow.Params(@"") { IsAllowProdAddNew = m_bIsAllowProdAddNew };

                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        productParams.IsAllalorProdSerch = true;
                    }

                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        productParams.Ocode = (int)cmbOffice.SelectedValue;
                    }

                    productParams.BizMode = m_bizMode;
                    fbProduct.Parms = productParams;
                }

                var param = fbProduct.Parms as ProductFindWindow.Params;

                param.Scode = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["scode"];
                param.FindText = txtProductFind.Text;

                IFindBox iDbObj_Find = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(iDbObj_Find, param, Window.GetWindow(this));
                #endregion
            }
            else
            {
                #region
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    var productParams = new ProductInformalFindWindow.Params(@"") { IsAllowProdAddNew = m_bIsAllowProdAddNew };

                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        productParams.IsAllalorProdSerch = true;
                    }

                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        productParams.Ocode = (int)cmbOffice.SelectedValue;
                    }

                    productParams.BizMode = m_bizMode;
                    fbProduct.Parms = productParams;
                }

                var param = fbProduct.Parms as ProductInformalFindWindow.Params;
                param.Scode = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["scode"];
                param.FindText = txtProductFind.Text;

                IFindBox iDbObj_Find = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(iDbObj_Find, param, Window.GetWindow(this));
                #endregion
            }

            // A cancelled or empty search ends here.
            if (m_prodFindedTable == null || m_prodFindedTable.Rows.Count == 0)
            {
                return;
            }

            // Grid insertion happens only in this branch; the search text is parsed as a UDI with
            // a length of 14.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                //신고품목코드 추가
                int nHdrCode = -1;
                // nCode starts at 1 and takes the found product's code only when the last row has
                // a midx. A code of 0 stops here, as does a search text that gives no parse
                // result.
                int nCode = 1;
                string strUDI_Temp = string.Empty;
                strUDI_Temp = txtProductFind.Text;
                m_modmdeq.ReadUDI(strUDI_Temp, BizMode.BUY, 14);

                m_prodFindedTable.Columns.Add("udi");
                m_prodFindedTable.Columns.Add("mdeqsuply");

                if (m_dtTableDet.Rows.Count > 0 && m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["midx"] != System.DBNull.Value)
                {
                    nHdrCode = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["midx"];                    
                    nCode = (int)m_prodFindedTable.Rows[0]["code"];
                }
                if(nCode == 0)
                {
                    return;
                }

                if (m_modmdeq.m_result.Equals(""))
                {
                    return;
                }

                //사업장 관리에 의료기기 통합정보 시스템에 등록한 아이디인지 체크
                int nRenlevikOcode = GVar.LoginUser.OfficeCode;
                // As in the UDI cell, missing office or customer registration only warns.
                if (Renlevik_ChkOffice(nRenlevikOcode) == false)
                {
                    MjLib.MsgBox.ShowExclamation(@"의료기기 통합정보시스템 아이디를 등록해야 신고가 됩니다. ", "사업장관리");
                }

                //거래처 관리에 의료기기 통합정보시스템에 등록한 거래처인지 체크
                string strRenlevikCcode = fbCustomer.Code;
                if (Renlevik_ChkCustomer(strRenlevikCcode) == false)
                {
                    MjLib.MsgBox.ShowExclamation(@"의료기기 통합정보시스템 거래처를 등록해야 신고가 됩니다. ", "거래처관리");
                }

                // Same duplicate rule as the UDI cell: product, header code and parsed UDI must
                // all match.
                DataRow[] rows = m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} AND udi = '{2}'",
                nCode, nHdrCode, m_modmdeq.m_result));

                if (rows.Length == 0)
                {
                    // Focus moves to the last row and the product is written there. Both udi and
                    // mdeqsuply then get the parsed UDI, and the sheet is refreshed for that row's
                    // midx and seq.
                    tableView1.MoveLastRow();

                    //값을 넣는다.
                    if (InputProduct(m_dtTableDet.Rows.Count-1, m_prodFindedTable.Rows[0]))
                    {
                        DataRow drInput = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1];
                        drInput["udi"] = m_modmdeq.m_result;
                        drInput["mdeqsuply"] = m_modmdeq.m_result;

                        m_bForceCellValueChanged = true;

                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, m_prodFindedTable.Rows[0]["name"]);

                        RefreshSheet((int)drInput["midx"], (int)drInput["seq"], -1, false);

                        txtProductFind.Clear();
                        return;
                    }                    
                }
                else if(rows.Length > 0)
                {
                    // The last matching row's quantity is increased by one, for example 1 to 2,
                    // and the search text is cleared.
                    DataRow drHas = rows[rows.Length - 1];
                    int nbaseRowHasUDI = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(drHas));

                    tableView1.FocusedRowHandle = nbaseRowHasUDI;
                    dataGrid1.CurrentColumn = col_qty;

                    double dbQty = ((double)drHas["qty"]) + 1;
                    dataGrid1.SetCellValue(nbaseRowHasUDI, col_qty, dbQty);

                    txtProductFind.Clear();
                    return;
                }
            }
        }

        /// <summary>
        /// Pressing Enter in the search box raises the button's Click event, so it runs the same
        /// path as btnProductFind_Click; other keys pass through.
        /// </summary>
        private void txtProductFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            btnProductFind.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        #endregion
    }
}
