/*
 * Imports product rows from m_dtImport into product_m and its related tables, one row at a time,
 * under a progress dialog. For each row, DataImport looks up an existing product by the key chosen
 * in cmbCompare. It then updates that product (when cmbOverwrite is 1), inserts the row as a new
 * product, or, for an existing product without overwrite, only calls DbSaveCafe24. After the main
 * save, a fixed chain of side saves runs: multi prices, stock, main customer, load place, optimum
 * quantities, shop settings, bowl and box set products, open-market codes and finally
 * DbSavePlayAuto20. Any failing step stops the import and returns false, and the counter
 * importRowCnt drives both the logged row position and the final count message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// .xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductImportUC : MdiChildCommon
    {
        /// <summary>
        /// 플레이오토API 데이터 저장
        /// </summary>
        private bool DbSavePlayAuto20(DataRow _nRow, int _rowIndex)
        {
            // Stays true unless an insert or delete fails, so a null link query result or an
            // already correct link both count as success for the caller in DataImport.
            bool rtn = true;

            string sql = string.Empty;

            DataTable dtLink = null;
            string key_code = string.Empty;

            //자사코드 가져오기
            sql = " SELECT code FROM playauto20_key ";
            // The link key for the logged-in office comes back as a string from ExecuteScalar and
            // is used as text in the SQL filter and checkKey, and converted with GMod.ConvertToInt
            // only for ProdLinkcDel.
            sql += " WHERE ocode=" + GVar.LoginUser.OfficeCode.ToString();
            key_code = GVar.Db.ExecuteScalar(sql, false);


            //품목 연결 가져오기
            sql = " SELECT pt_kcode, pcode, sale_cd, sku_cd, data_creator, data_updater FROM playauto20_prod_link ";
            // The pcode filter reads the import row's "pcode" column, while the comparisons and
            // assignments further down use its "code" column.
            sql += " WHERE pcode='" + GMod.CnvSQLData(_nRow["pcode"]?.ToString() ?? string.Empty, false) + "'";
            string whereAdd = string.Empty;
            // The link filter combines the office key with the import row's pt_pmcode as sale_cd
            // and pt_pdcode as sku_cd, each passed through GMod.CnvSQLData before being quoted
            // into the SQL.
            whereAdd += string.Format("( pt_kcode = '{0}' and sale_cd = '{1}' and sku_cd = '{2}' )", GMod.CnvSQLData(key_code, false), GMod.CnvSQLData(_nRow["pt_pmcode"].ToString(), false), GMod.CnvSQLData(_nRow["pt_pdcode"].ToString(), false));
            // string.Format always returns the bracketed text, so this test passes and the filter
            // is always joined to the pcode condition with AND.
            if (!string.IsNullOrEmpty(whereAdd))
            {
                whereAdd = " AND (" + whereAdd + ") ";
            }
            sql += whereAdd;
            sql += " ORDER BY pt_kcode, pcode";
            // The third-level filter means any returned link row already has the same key, sale_cd
            // and sku_cd as the import row.
            dtLink = GVar.Db.GetDataTable(sql, true, false);

            // A null table is returned as success without writing anything, so DataImport carries
            // on with the next step.
            if (dtLink == null)
            {
                return rtn;
            }


            if (dtLink.Rows.Count > 0)
            {

                // The set is created fresh on every call, so Contains is false for the first row
                // examined.
                HashSet<string> chkHash = new HashSet<string>();


                // Every branch inside ends with break, so at most the first link row is ever
                // examined.
                for (int i = 0; i < dtLink.Rows.Count; i++)
                {
                    DataRow oRow = dtLink.Rows[i];

                    // Example: key "7", sale_cd "A1" and sku_cd "S2" give the key "7_A1_S2".
                    string checkKey =  key_code + "_" + oRow["sale_cd"].ToString() + "_" + oRow["sku_cd"].ToString();
                    if (!chkHash.Contains(checkKey))
                    {
                        // When sale_cd, sku_cd and pcode all equal the import row's pt_pmcode,
                        // pt_pdcode and code, the link is already right, so nothing is written;
                        // the comparisons are ordinal string equality.
                        if (oRow["sale_cd"].ToString().Equals(_nRow["pt_pmcode"].ToString()) && oRow["sku_cd"].ToString().Equals(_nRow["pt_pdcode"].ToString()) && oRow["pcode"].ToString().Equals(_nRow["code"].ToString()))
                        {
                            chkHash.Add(checkKey);
                            break;
                        }
                        else
                        {
                            // Index 0 of cmbOpenMarketOverwrite keeps the existing link untouched;
                            // any other index rewrites it below.
                            if (cmbOpenMarketOverwrite.SelectedIndex == 0)
                            {
                                chkHash.Add(checkKey);
                                break;
                            }

                            // The fetched row is reused as the template for the replacement link,
                            // with the key, the product code from the import row's "code", both
                            // user stamps and the two market codes reassigned through
                            // TableBase.ChangedAssign.
                            TableBase.ChangedAssign(oRow, "pt_kcode", key_code);
                            TableBase.ChangedAssign(oRow, "pcode", _nRow["code"].ToString());
                            TableBase.ChangedAssign(oRow, "data_creator", GVar.LoginUser.UserCode);
                            TableBase.ChangedAssign(oRow, "data_updater", GVar.LoginUser.UserCode);
                            TableBase.ChangedAssign(oRow, "sale_cd", _nRow["pt_pmcode"].ToString());
                            TableBase.ChangedAssign(oRow, "sku_cd", _nRow["pt_pdcode"].ToString());
                            //먼저 한번 삭제해 주고
                            if (!m_dbObject_PlayAuto20.ProdLinkcDel(GVar.Db, GMod.ConvertToInt(key_code), _nRow["code"].ToString(), _nRow["pt_pmcode"].ToString(), _nRow["pt_pdcode"].ToString()))
                            {
                                return false;
                            }
                            // A failed insert returns false right after the delete has already
                            // run, and DataImport then logs a DB_EXCEPTION and stops the whole
                            // import.
                            if (!m_dbObject_PlayAuto20.InsertRow(oRow, false))
                            {
                                return false;
                            }
                            chkHash.Add(checkKey);
                            break;
                        }
                    }

                }

            }
            else
            {
                //플레이오토 연결 데이터가 없을 때
                m_dbObject_PlayAuto20.GetNewRow(dtLink);
                // The table was empty when GetNewRow was called on it, and the code then reads
                // index 0 as the new link row to fill.
                DataRow nRow = dtLink.Rows[0];
                TableBase.ChangedAssign(nRow, "pt_kcode", key_code);
                TableBase.ChangedAssign(nRow, "pcode", _nRow["code"].ToString());
                TableBase.ChangedAssign(nRow, "data_creator", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(nRow, "data_updater", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(nRow, "sale_cd", _nRow["pt_pmcode"].ToString());
                TableBase.ChangedAssign(nRow, "sku_cd", _nRow["pt_pdcode"].ToString());
                // The same fields as the rewrite branch are set, but no delete is needed because
                // the query found no link.
                if (!m_dbObject_PlayAuto20.InsertRow(nRow, false))
                {
                    return false;
                }
            }

            return rtn;
        }

        /// <summary>
        /// 데이터 가져오기.
        /// </summary>
        private bool DataImport()
        {
            // importRowCnt advances for every updated, inserted or skipped row, and noImportRowCnt
            // only for skipped ones; example: 10 rows with 2 skipped give 10 - 2 = 8 in the final
            // message.
            int importRowCnt = 0;
            int noImportRowCnt = 0;
            // The row count is the progress dialog's maximum, and dlg.Increase adds one per
            // processed row.
            double maxRowCnt = m_dtImport.Rows.Count;
            //프로그래스 시작
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, J3Main.Properties.Resources.Str05904, maxRowCnt);

            // Declared outside the loop, so it keeps its value from an earlier row until the bowl
            // or box step assigns it again.
            string bcode = "";
            foreach (DataRow nRow in m_dtImport.Rows)
            {
                // Cleared by the validation checks below; a row left false is counted as skipped
                // and gets no database work at all.
                bool isInsert = true;

                string anyCode = string.Empty;
                string anyCode2 = string.Empty;

                // The selected compare mode picks which import column identifies an existing
                // product; each combo's ComboBoxTag.field is both the import column name and the
                // product_m column name used in the query.
                switch (cmbCompare.SelectedIndex)
                {
                    // Mode 0 matches on the code1 mapping.
                    case 0:
                        {
                            anyCode = ((ComboBoxTag)cmbCode1.Tag).field;
                            break;
                        }
                    // Mode 1 matches on the pce_bcode1 mapping.
                    case 1:
                        {
                            anyCode = ((ComboBoxTag)cmbPce_bcode1.Tag).field;
                            break;
                        }
                    // Mode 2 matches on the code2 mapping.
                    case 2:
                        {
                            anyCode = ((ComboBoxTag)cmbCode2.Tag).field;
                            break;
                        }
                    // Mode 3 matches on the name mapping alone.
                    case 3:
                        {
                            anyCode = ((ComboBoxTag)cmbName.Tag).field;
                            break;
                        }
                    // Mode 4 matches on name together with norm, so anyCode2 is only set here.
                    case 4:
                        {
                            anyCode = ((ComboBoxTag)cmbName.Tag).field;
                            anyCode2 = ((ComboBoxTag)cmbNorm.Tag).field;
                            break;
                        }
                }

                string sql = "";
                // Only mode 4 adds the norm condition; both queries select code, code1 and code2,
                // which the update branch copies back into the import row.
                if (cmbCompare.SelectedIndex == 4)
                {
                    sql = string.Format("SELECT " +
                                        "code, code1, code2 " +
                                        "FROM product_m " +
                                        "WHERE {0} = '{1}' and norm = '{2}'", anyCode, GMod.CnvSQLData(nRow[anyCode].ToString(), false)
                                        , GMod.CnvSQLData(nRow[anyCode2].ToString(), false));
                }
                else 
                {
                    sql = string.Format("SELECT " +
                                        "code, code1, code2 " +
                                        "FROM product_m " +
                                        "WHERE {0} = '{1}'", anyCode, GMod.CnvSQLData(nRow[anyCode].ToString(), false));
                }


                //비교대상의 결과 하나를 가져 온다.
                DataRow pRow = GVar.Db.GetDataRow(sql);

                #region 가져오기 이전의 데이터 존재 여부 가져오기.
                // isData decides the path: true means update, or the DbSaveCafe24-only step, and
                // false means insert as a new product.
                bool isData = true;
                if (pRow == null)
                {
                    isData = false;
                }
                #endregion

                #region 저장할 수 있는지 컴보비교

                // In barcode mode a row needs both a key value and a name, otherwise it is counted
                // as skipped.
                if (cmbCompare.SelectedIndex == 1)
                {
                    if (nRow[anyCode].ToString() == string.Empty || nRow["name"].ToString() == string.Empty)
                    {
                        isInsert = false;
                    }
                }

                // With overwrite selected, a row without a name is skipped so an existing
                // product's name is not replaced with an empty one.
                if (cmbOverwrite.SelectedIndex == 1)
                {
                    if (nRow["name"].ToString() == string.Empty)
                    {
                        isInsert = false;
                    }
                }

                #endregion

                #region 저장.
                if (isInsert == true)
                {
                    // The update path needs both a found product and overwrite mode 1; a found
                    // product with any other overwrite index falls through to the
                    // DbSaveCafe24-only block after the save region.
                    if (isData == true && cmbOverwrite.SelectedIndex == 1)
                    {
                        // Copying the stored code and code1 makes DbUpdate and the side saves act
                        // on the existing product rather than on keys from the file.
                        nRow["code"] = pRow["code"];
                        nRow["code1"] = pRow["code1"];

                        // code2 is copied only when it was the compare key, so in other modes the
                        // imported code2 value is written by the update.
                        if (cmbCompare.SelectedIndex == 2)
                        {
                            nRow["code2"] = pRow["code2"];
                        }

                        // Each failure below follows the same pattern: log an error type with the
                        // row position, close the dialog and return false, which leaves the
                        // remaining rows unprocessed.
                        if (!DbUpdate(nRow))
                        {
                            // Row position is m_fromIndex + importRowCnt - 1; example: m_fromIndex
                            // 5 with 3 rows already counted logs position 7.
                            AddLog(ImportErrorType.DB_UPDATE, m_fromIndex + importRowCnt - 1);
                            dlg.Close();
                            return false;
                        }

                        /* 000 cafe24 */
                        if (!DbSaveCafe24(nRow, nRow["code"].ToString(), m_fromIndex + importRowCnt - 1))
                        {
                            dlg.Close();
                            return false;
                        }

                        /* 001 다중판매단가 */
                        if (!MutilPriceInsertAndUpdate(nRow, m_fromIndex + importRowCnt - 1, BizMode.SALE))
                        {
                            AddLog(ImportErrorType.DB_UPDATE, m_fromIndex + importRowCnt - 1);
                            dlg.Close();
                            return false;
                        }

                        /* 002 다중매입단가 */
                        if (!MutilPriceInsertAndUpdate(nRow, m_fromIndex + importRowCnt - 1, BizMode.BUY))
                        {
                            AddLog(ImportErrorType.DB_UPDATE, m_fromIndex + importRowCnt - 1);
                            dlg.Close();
                            return false;
                        }

                        // Stock is saved after both price steps and before the optional
                        // mapping-based saves.
                        if (!StockInsertAndUpdate(nRow, m_fromIndex + importRowCnt - 1))
                        {
                            AddLog(ImportErrorType.DB_UPDATE, m_fromIndex + importRowCnt - 1);
                            dlg.Close();
                            return false;
                        }

                        #region 주거래처 업데이트
                        // Index 0 of each mapping combo means the column was not mapped, so the
                        // related save is skipped.
                        if (cmbCustomer.SelectedIndex > 0)
                        {
                            if (!DbSaveBuy(nRow))
                            {
                                AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, J3Main.Properties.Resources.Str05920);
                                dlg.Close();
                                return false;
                            }
                        }
                        #endregion

                        #region 불출처 업데이트
                        if (cmbLoadPlace.SelectedIndex > 0)
                        {
                            if (!DbSaveLoad(nRow))
                            {
                                AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, J3Main.Properties.Resources.Str05921);
                                dlg.Close();
                                return false;
                            }
                        }
                        #endregion
                        #region 수급기준 업데이트
                        // Optimum quantities are saved if either the minimum or the maximum column
                        // is mapped.
                        if (cmbMin_optimum_qty.SelectedIndex > 0 || cmbMax_optimum_qty.SelectedIndex > 0)
                        {
                            if (!DbSaveOptimum(nRow))
                            {
                                AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, J3Main.Properties.Resources.Str05922);
                                dlg.Close();
                                return false;
                            }
                        }
                        #endregion

                        #region 쇼핑몰설정 업데이트
                        // Shop settings are saved only with the AddonShopManage option on and at
                        // least one shop column mapped.
                        if (GVar.ConfigDB.AddonShopManage)
                        {
                            if (cmbMulti_keyword.SelectedIndex > 0 || cmbP_bigo.SelectedIndex > 0 || cmbPMinBuy.SelectedIndex > 0 || cmbPMaxBuy.SelectedIndex > 0
                              || cmbMarketprice.SelectedIndex > 0 || cmbP_deli_type.SelectedIndex > 0 || cmbP_origin.SelectedIndex > 0 || cmbP_Soldout.SelectedIndex > 0 || cmbP_Use.SelectedIndex > 0)
                            {
                                if (!DbSaveShop(nRow))
                                {
                                    AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[가져오기 오류] 쇼핑몰 자료 저장 중 오류가 발생하였습니다.");
                                    dlg.Close();
                                    return false;
                                }
                            }
                        }
                        #endregion

                        #region 신박스 업데이트
                        #region 06스톡
                        // With AddonBoxManage2 on, the import row is reused as a template for a
                        // bowl product and a box product that are saved as separate rows linked to
                        // the main product.
                        if (GVar.ConfigDB.AddonBoxManage2)
                        {
                            // 06 vvv
                            int save_stock_mng_yn = GMod.ConvertToInt(nRow["stock_mng_yn"]);
                            // DataRow.ItemArray returns a new array, so this snapshot keeps every
                            // original column value while the row is overwritten for the bowl and
                            // box saves.
                            object[] saveItems = nRow.ItemArray;
                            // The bowl and box products are saved with stock_mng_yn set to 0,
                            // while the main product keeps the value it was saved with.
                            nRow["stock_mng_yn"] = 0;
                            // A bowl product is made only when pname_bowl has text other than "0".
                            if (!nRow["pname_bowl"].ToString().Equals("") &&
                                !nRow["pname_bowl"].ToString().Equals("0"))
                            {
                                //보루 용량 체크
                                if (nRow["packqty_bowl"].ToString().Equals("") ||
                                    nRow["packqty_bowl"].ToString().Equals("0"))
                                {
                                    AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[신박스]볼내품수량 오류");
                                    dlg.Close();
                                    return false;
                                }

                                //데이터 없을때 값 넣어주고
                                if (nRow["saleprice_bowl"].ToString().Equals(""))
                                {
                                    nRow["saleprice_bowl"] = 0;
                                }
                                if (nRow["buyprice_bowl"].ToString().Equals(""))
                                {
                                    nRow["buyprice_bowl"] = 0;
                                }

                                // bcode keeps the main product's code before nRow["code"] may be
                                // replaced by the bowl product's code.
                                bcode = nRow["code"].ToString();        //boru_code,box_code 업뎃용

                                // The bowl columns replace the main product's name, norm, unit,
                                // prices and barcode in the row.
                                nRow["name"] = nRow["pname_bowl"];
                                nRow["norm"] = nRow["pnorm_bowl"];
                                nRow["unit"] = nRow["unit_bowl"];
                                // set_yn 2 with boru_x_box_yn false marks this row as the bowl
                                // product; the box step uses the same set_yn with boru_x_box_yn
                                // true.
                                nRow["set_yn"] = 2;
                                nRow["boru_qty"] = nRow["packqty_bowl"];
                                nRow["boru_x_box_yn"] = false;
                                nRow["saleprice"] = nRow["saleprice_bowl"];
                                nRow["buyprice"] = nRow["buyprice_bowl"];
                                nRow["pce_bcode1"] = nRow["barcode_bowl"];
                                // The bowl product itself gets no bowl or box links, so both are
                                // cleared before saving.
                                nRow["boru_code"] = DBNull.Value;
                                nRow["box_code"] = DBNull.Value;

                                // The self-join finds the bowl product linked from the main
                                // product through boru_code; bcode is appended unquoted as the
                                // code value.
                                sql = "SELECT a.code, b.code1, a.boru_code " +
                                    "FROM product_m a INNER JOIN product_m b ON a.boru_code = b.code " +
                                    "WHERE a.code = " + bcode;

                                DataRow rRow = GVar.Db.GetDataRow(sql);


                                bool borupdate = true;

                                // With no linked bowl product, a new code1 is issued and the row
                                // is inserted; otherwise the row takes the linked product's code
                                // and code1 and is updated.
                                if (rRow == null || rRow["boru_code"].ToString().Equals(""))
                                {
                                    borupdate = false;
                                    nRow["code1"] = m_dbObject.GetNewCode();
                                }
                                else
                                {
                                    nRow["code"] = rRow["boru_code"];
                                    nRow["code1"] = rRow["code1"];
                                }

                                if (!borupdate)
                                {
                                    if (!DbInsert(nRow))
                                    {
                                        AddLog(ImportErrorType.DB_INSERT, m_fromIndex + importRowCnt - 1);
                                        dlg.Close();
                                        return false;
                                    }
                                    // SaveBoxSet gets the main code in bcode, the bowl product's
                                    // code, the "boru" kind and the bowl pack quantity.
                                    if (!SaveBoxSet(bcode, nRow["code"].ToString(), "boru",
                                        Convert.ToDouble(nRow["packqty_bowl"])))
                                    {
                                        return false;
                                    }
                                    // SaveMainProductUpdate then runs with the same arguments; a
                                    // false result from either call stops the import without an
                                    // AddLog entry.
                                    if (!SaveMainProductUpdate(bcode, nRow["code"].ToString(), "boru",
                                        Convert.ToDouble(nRow["packqty_bowl"])))
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    // Updating keeps the existing bowl product's code, so its
                                    // links and history are reused instead of duplicated.
                                    if (!DbUpdate(nRow))
                                    {
                                        AddLog(ImportErrorType.DB_UPDATE, m_fromIndex + importRowCnt - 1);
                                        dlg.Close();
                                        return false;
                                    }

                                    if (!SaveBoxSet(bcode, nRow["code"].ToString(), "boru",
                                        Convert.ToDouble(nRow["packqty_bowl"])))
                                    {
                                        return false;
                                    }
                                    if (!SaveMainProductUpdate(bcode, nRow["code"].ToString(), "boru",
                                        Convert.ToDouble(nRow["packqty_bowl"])))
                                    {
                                        return false;
                                    }
                                }
                            }
                            // A box product is made only when pname_box has text other than "0",
                            // independent of the bowl step.
                            if (!nRow["pname_box"].ToString().Equals("") &&
                                !nRow["pname_box"].ToString().Equals("0"))
                            {
                                // 마루 보루 안들어올때 - 박스 코드가 있는 경우 = 업뎃
                                // 마루 보루 들어올 떄 - 보루 코드가 있는 경우 = 업뎃
                                // 마루 보루 들어올 때 - 보루 코드가 없는 경우 = 입력 및 보루에 박스코드 넣기

                                //박스 용량 체크
                                if (nRow["packqty_box"].ToString().Equals("") ||
                                    nRow["packqty_box"].ToString().Equals("0"))
                                {
                                    AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[신박스]박스내품수량 오류");
                                    dlg.Close();
                                    return false;
                                }

                                //데이터 없을때 값 넣어주고
                                if (nRow["saleprice_box"].ToString().Equals(""))
                                {
                                    nRow["saleprice_box"] = 0;
                                }
                                if (nRow["buyprice_box"].ToString().Equals(""))
                                {
                                    nRow["buyprice_box"] = 0;
                                }

                                // If the bowl step ran, nRow["code"] may now be the bowl product's
                                // code, so bcode is set from the row only when pname_bowl is
                                // empty.
                                if (nRow["pname_bowl"].ToString().Equals(""))
                                {
                                    bcode = nRow["code"].ToString();        //boru_code,box_code 업뎃용
                                }


                                // The box columns replace name, norm, unit, prices and barcode,
                                // and box_qty takes the box pack quantity.
                                nRow["name"] = nRow["pname_box"];
                                nRow["norm"] = nRow["pnorm_box"];
                                nRow["unit"] = nRow["unit_box"];
                                nRow["set_yn"] = 2;
                                nRow["box_qty"] = nRow["packqty_box"];
                                nRow["boru_x_box_yn"] = true;
                                nRow["saleprice"] = nRow["saleprice_box"];
                                nRow["buyprice"] = nRow["buyprice_box"];
                                nRow["pce_bcode1"] = nRow["barcode_box"];
                                nRow["boru_code"] = DBNull.Value;
                                nRow["box_code"] = DBNull.Value;

                                // This join follows box_code from the main product to find an
                                // already linked box product.
                                sql = "SELECT a.code, b.code1, a.box_code " +
                                    "FROM product_m a INNER JOIN product_m b ON a.box_code = b.code " +
                                    "WHERE a.code = " + bcode;

                                DataRow rRow = GVar.Db.GetDataRow(sql);


                                bool boxupdate = true;

                                // Same rule as for the bowl: a missing link leads to a new code1
                                // and an insert, and a found link to reuse of its code and code1
                                // and an update.
                                if (rRow == null || rRow["box_code"].ToString().Equals(""))
                                {
                                    boxupdate = false;
                                    nRow["code1"] = m_dbObject.GetNewCode();
                                }
                                else
                                {
                                    nRow["code"] = rRow["box_code"];
                                    nRow["code1"] = rRow["code1"];
                                }

                                if (!boxupdate)
                                {
                                    if (!DbInsert(nRow))
                                    {
                                        AddLog(ImportErrorType.DB_INSERT, m_fromIndex + importRowCnt - 1);
                                        dlg.Close();
                                        return false;
                                    }
                                    if (!SaveBoxSet(bcode, nRow["code"].ToString(), "box",
                                        Convert.ToDouble(nRow["packqty_box"])))
                                    {
                                        return false;
                                    }
                                    if (!SaveMainProductUpdate(bcode, nRow["code"].ToString(), "box",
                                        Convert.ToDouble(nRow["packqty_box"])))
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if (!DbUpdate(nRow))
                                    {
                                        AddLog(ImportErrorType.DB_UPDATE, m_fromIndex + importRowCnt - 1);
                                        dlg.Close();
                                        return false;
                                    }
                                    if (!SaveBoxSet(bcode, nRow["code"].ToString(), "box",
                                        Convert.ToDouble(nRow["packqty_box"])))
                                    {
                                        return false;
                                    }
                                    if (!SaveMainProductUpdate(bcode, nRow["code"].ToString(), "box",
                                        Convert.ToDouble(nRow["packqty_box"])))
                                    {
                                        return false;
                                    }
                                }
                            }
                            // 06 ^^^
                            nRow["stock_mng_yn"] = save_stock_mng_yn;
                            // Restoring the snapshot puts back the main product's code, name and
                            // other columns, so the open-market and DbSavePlayAuto20 steps below
                            // act on the main product.
                            nRow.ItemArray = saveItems;
                        }
                        #endregion
                        #endregion

                        #region 오픈마켓 업데이트
                        if (GVar.ConfigDB.AddonMjOpenMarket)
                        {
                            // Open-market codes are saved only when one of the three open-market
                            // code columns is mapped.
                            if (cmbNaverPcode.SelectedIndex > 0 || cmb11stPcode.SelectedIndex > 0 || cmbCoupangPcode.SelectedIndex > 0)
                            {
                                if (!DbSaveOpenMarket(nRow, m_fromIndex + importRowCnt - 1))
                                {
                                    AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[가져오기 오류] 오픈마켓 자료 저장 중 오류가 발생하였습니다.");
                                    dlg.Close();
                                    return false;
                                }
                            }
                        }
                        #endregion

                        #region 플레이오토 업데이트
                        if (GVar.ConfigDB.AddonPlayAuto)
                        {
                            // DbSavePlayAuto20 needs both pt_pmcode and pt_pdcode, because
                            // together they form the link key; a row with either one empty is
                            // passed over without error.
                            if (cmbPlayAuto_Mst.SelectedIndex > 0 || cmbPlayAuto_Opt.SelectedIndex > 0)
                            {
                                if (nRow["pt_pmcode"].ToString() != "" && nRow["pt_pdcode"].ToString() != "")
                                {
                                    if (!DbSavePlayAuto20(nRow, m_fromIndex + importRowCnt - 1))
                                    {
                                        AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[가져오기 오류] 플레이오토 자료 저장 중 오류가 발생하였습니다.");
                                        dlg.Close();
                                        return false;
                                    }
                                }
                            }
                        }
                        #endregion

                        // Counted as imported only after every enabled side save has succeeded.
                        importRowCnt++;

                    }

                    // Insert path, reached only for a valid row with no matching product.
                    if (isData == false)
                    {
                        // The position is computed before the counter advances, with the same
                        // formula as the error logs.
                        int isRowNum = m_fromIndex + importRowCnt - 1; //isData false일때 setLogRow지정
                        // Logs the position, a resource text and the product name for each newly
                        // inserted row.
                        AddLog((isRowNum) + Properties.Resources.Str04609 + nRow["name"].ToString());
                        // An empty code1 gets a new code from m_dbObject.GetNewCode; a code1 from
                        // the file is kept.
                        if (nRow["code1"].ToString().Equals(string.Empty))
                        {
                            nRow["code1"] = m_dbObject.GetNewCode();
                        }

                        // The product row is inserted first, so the side saves below have a stored
                        // product to refer to.
                        if (!DbInsert(nRow))
                        {
                            AddLog(ImportErrorType.DB_INSERT, m_fromIndex + importRowCnt - 1);
                            dlg.Close();
                            return false;
                        }

                        /* 000 cafe24 */
                        if (!DbSaveCafe24(nRow, nRow["code"].ToString(), m_fromIndex + importRowCnt - 1))
                        {
                            dlg.Close();
                            return false;
                        }

                        /* 001 다중판매단가 */
                        if (!MutilPriceInsertAndUpdate(nRow, m_fromIndex + importRowCnt - 1, BizMode.SALE))
                        {
                            AddLog(ImportErrorType.DB_INSERT, m_fromIndex + importRowCnt - 1);
                            dlg.Close();
                            return false;
                        }

                        /* 002 다중매입단가 */
                        if (!MutilPriceInsertAndUpdate(nRow, m_fromIndex + importRowCnt - 1, BizMode.BUY))
                        {
                            AddLog(ImportErrorType.DB_UPDATE, m_fromIndex + importRowCnt - 1);
                            dlg.Close();
                            return false;
                        }

                        if (!StockInsertAndUpdate(nRow, m_fromIndex + importRowCnt - 1))
                        {
                            AddLog(ImportErrorType.DB_UPDATE, m_fromIndex + importRowCnt - 1);
                            dlg.Close();
                            return false;
                        }

                        #region 주거래처 업데이트
                        if (cmbCustomer.SelectedIndex > 0)
                        {
                            if (!DbSaveBuy(nRow))
                            {
                                AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, J3Main.Properties.Resources.Str05920);
                                dlg.Close();
                                return false;
                            }
                        }
                        #endregion

                        #region 불출처 업데이트
                        if (cmbLoadPlace.SelectedIndex > 0)
                        {
                            if (!DbSaveLoad(nRow))
                            {
                                AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, J3Main.Properties.Resources.Str05921);
                                dlg.Close();
                                return false;
                            }
                        }
                        #endregion

                        #region 수급기준 업데이트
                        if (cmbMin_optimum_qty.SelectedIndex > 0 || cmbMax_optimum_qty.SelectedIndex > 0)
                        {
                            if (!DbSaveOptimum(nRow))
                            {
                                AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, J3Main.Properties.Resources.Str05922);
                                dlg.Close();
                                return false;
                            }
                        }
                        #endregion

                        #region 쇼핑몰설정 업데이트
                        if (GVar.ConfigDB.AddonShopManage)
                        {
                            if (cmbMulti_keyword.SelectedIndex > 0 || cmbP_bigo.SelectedIndex > 0 || cmbPMinBuy.SelectedIndex > 0 || cmbPMaxBuy.SelectedIndex > 0
                                || cmbMarketprice.SelectedIndex > 0 || cmbP_deli_type.SelectedIndex > 0 || cmbP_origin.SelectedIndex > 0 || cmbP_Soldout.SelectedIndex > 0 || cmbP_Use.SelectedIndex > 0)
                            {
                                if (!DbSaveShop(nRow))
                                {
                                    AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[가져오기 오류] 쇼핑몰 자료 저장 중 오류가 발생하였습니다.");
                                    dlg.Close();
                                    return false;
                                }
                            }
                        }
                        #endregion

                        #region 신박스 업데이트
                        #region 06스톡
                        // The bowl and box steps on the insert path have no link lookup, because a
                        // newly inserted product has no bowl or box linked yet.
                        if (GVar.ConfigDB.AddonBoxManage2)
                        {
                            // 06 vvv
                            int save_stock_mng_yn = GMod.ConvertToInt(nRow["stock_mng_yn"]);
                            object[] saveItems = nRow.ItemArray;
                            nRow["stock_mng_yn"] = 0;
                            if (!nRow["pname_bowl"].ToString().Equals("") &&
                                !nRow["pname_bowl"].ToString().Equals("0"))
                            {
                                //보루 용량 체크
                                if (nRow["packqty_bowl"].ToString().Equals("") ||
                                    nRow["packqty_bowl"].ToString().Equals("0"))
                                {
                                    AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[신박스]볼내품수량 오류");
                                    dlg.Close();
                                    return false;
                                }

                                //데이터 없을때 값 넣어주고
                                if (nRow["saleprice_bowl"].ToString().Equals(""))
                                {
                                    nRow["saleprice_bowl"] = 0;
                                }
                                if (nRow["buyprice_bowl"].ToString().Equals(""))
                                {
                                    nRow["buyprice_bowl"] = 0;
                                }

                                // Taken before the row's columns are overwritten, so the set calls
                                // link back to the newly inserted main product.
                                bcode = nRow["code"].ToString();        //boru_code,box_code 업뎃용

                                // 보루 INSERT를 위한 CODE1 채번
                                nRow["code1"] = m_dbObject.GetNewCode();

                                nRow["name"] = nRow["pname_bowl"];
                                nRow["norm"] = nRow["pnorm_bowl"];
                                nRow["unit"] = nRow["unit_bowl"];
                                nRow["set_yn"] = 2;
                                nRow["boru_qty"] = nRow["packqty_bowl"];
                                nRow["boru_x_box_yn"] = false;
                                nRow["saleprice"] = nRow["saleprice_bowl"];
                                nRow["buyprice"] = nRow["buyprice_bowl"];
                                nRow["pce_bcode1"] = nRow["barcode_bowl"];
                                nRow["boru_code"] = DBNull.Value;
                                nRow["box_code"] = DBNull.Value;

                                if (!DbInsert(nRow))
                                {
                                    AddLog(ImportErrorType.DB_INSERT, m_fromIndex + importRowCnt - 1);
                                    dlg.Close();
                                    return false;
                                }
                                if (!SaveBoxSet(bcode, nRow["code"].ToString(), "boru",
                                    Convert.ToDouble(nRow["packqty_bowl"])))
                                {
                                    return false;
                                }
                                if (!SaveMainProductUpdate(bcode, nRow["code"].ToString(), "boru",
                                    Convert.ToDouble(nRow["packqty_bowl"])))
                                {
                                    return false;
                                }
                            }
                            if (!nRow["pname_box"].ToString().Equals("") &&
                                !nRow["pname_box"].ToString().Equals("0"))
                            {
                                // 마루 보루 안들어올때 - 박스 코드가 있는 경우 = 업뎃
                                // 마루 보루 들어올 떄 - 보루 코드가 있는 경우 = 업뎃
                                // 마루 보루 들어올 때 - 보루 코드가 없는 경우 = 입력 및 보루에 박스코드 넣기

                                //박스 용량 체크
                                if (nRow["packqty_box"].ToString().Equals("") ||
                                    nRow["packqty_box"].ToString().Equals("0"))
                                {
                                    AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[신박스]박스내품수량 오류");
                                    dlg.Close();
                                    return false;
                                }

                                //데이터 없을때 값 넣어주고
                                if (nRow["saleprice_box"].ToString().Equals(""))
                                {
                                    nRow["saleprice_box"] = 0;
                                }
                                if (nRow["buyprice_box"].ToString().Equals(""))
                                {
                                    nRow["buyprice_box"] = 0;
                                }

                                // Keeps the main code already taken in the bowl step when
                                // pname_bowl is not empty.
                                if (nRow["pname_bowl"].ToString().Equals(""))
                                {
                                    bcode = nRow["code"].ToString();        //boru_code,box_code 업뎃용
                                }

                                // 박스 INSERT를 위한 CODE1 채번
                                nRow["code1"] = m_dbObject.GetNewCode();

                                nRow["name"] = nRow["pname_box"];
                                nRow["norm"] = nRow["pnorm_box"];
                                nRow["unit"] = nRow["unit_box"];
                                nRow["set_yn"] = 2;
                                nRow["box_qty"] = nRow["packqty_box"];
                                nRow["boru_x_box_yn"] = true;
                                nRow["saleprice"] = nRow["saleprice_box"];
                                nRow["buyprice"] = nRow["buyprice_box"];
                                nRow["pce_bcode1"] = nRow["barcode_box"];
                                nRow["boru_code"] = DBNull.Value;
                                nRow["box_code"] = DBNull.Value;

                                if (!DbInsert(nRow))
                                {
                                    AddLog(ImportErrorType.DB_INSERT, m_fromIndex + importRowCnt - 1);
                                    dlg.Close();
                                    return false;
                                }
                                if (!SaveBoxSet(bcode, nRow["code"].ToString(), "box",
                                    Convert.ToDouble(nRow["packqty_box"])))
                                {
                                    return false;
                                }
                                if (!SaveMainProductUpdate(bcode, nRow["code"].ToString(), "box",
                                    Convert.ToDouble(nRow["packqty_box"])))
                                {
                                    return false;
                                }
                            }
                            // 06 ^^^
                            nRow["stock_mng_yn"] = save_stock_mng_yn;
                            // Restores all original column values after the set saves, so the
                            // remaining steps use the main product's data.
                            nRow.ItemArray = saveItems;
                        }
                        #endregion
                        #endregion

                        #region 오픈마켓 업데이트
                        if (GVar.ConfigDB.AddonMjOpenMarket)
                        {
                            if (cmbNaverPcode.SelectedIndex > 0 || cmb11stPcode.SelectedIndex > 0 || cmbCoupangPcode.SelectedIndex > 0)
                            {
                                if (!DbSaveOpenMarket(nRow, m_fromIndex + importRowCnt - 1))
                                {
                                    AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[가져오기 오류] 오픈마켓 자료 저장 중 오류가 발생하였습니다.");
                                    dlg.Close();
                                    return false;
                                }
                            }
                        }
                        #endregion

                        #region 플레이오토 업데이트
                        if (GVar.ConfigDB.AddonPlayAuto)
                        {
                            if (cmbPlayAuto_Mst.SelectedIndex > 0 || cmbPlayAuto_Opt.SelectedIndex > 0)
                            {
                                if (nRow["pt_pmcode"].ToString() != "" && nRow["pt_pdcode"].ToString() != "")
                                {
                                    if (!DbSavePlayAuto20(nRow, m_fromIndex + importRowCnt - 1))
                                    {
                                        AddLog(ImportErrorType.DB_EXCEPTION, m_fromIndex + importRowCnt - 1, null, "[가져오기 오류] 플레이오토 자료 저장 중 오류가 발생하였습니다.");
                                        dlg.Close();
                                        return false;
                                    }
                                }
                            }
                        }
                        #endregion

                        // Counts the inserted row once all its enabled side saves have succeeded.
                        importRowCnt++;

                    }
                }
                else
                {
                    // Skipped rows raise both counters: the log position still advances, but they
                    // are subtracted from the final total.
                    noImportRowCnt++;
                    importRowCnt++;
                }
                #endregion

                #region 오픈마켓만 업데이트

                //오픈마켓완료
                if (isInsert == true && isData == true && cmbOverwrite.SelectedIndex != 1)
                {

                    #region 000 cafe24
                    if (!DbSaveCafe24(nRow, pRow["code"].ToString(), m_fromIndex + importRowCnt - 1))
                    {
                        dlg.Close();
                        return false;
                    }
                    #endregion
                }

                #endregion

                // Advances the progress once per processed row, whichever path the row took.
                dlg.Increase();
            }

            dlg.Close();

            // Subtracting the skipped rows leaves updated plus inserted rows; DbSaveCafe24-only
            // rows were never counted.
            importRowCnt = importRowCnt - noImportRowCnt;
            // The count is shown only after every row succeeded; any earlier failure has already
            // returned false.
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04524, importRowCnt), GMod.GetApplicationProductName());
            return true;
        }
    }
}
