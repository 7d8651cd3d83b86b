/*
 * Builds a second "box" or "boru" pack product from the product being edited, saves it, and links
 * it back to the base product. It also saves the buy and sale multi-prices and the supplier list,
 * and drives the supplier grid. ChangeTableBox fills the single row of m_dtTable_SaveBox, which
 * DbInsert_Box or DbUpdate_Box then write. Both go on to SaveBoxSet, which calls SaveProductSet,
 * and to SaveMainProductUpdate; these read m_dtTable_SaveBox.Rows[0] and m_BoxMode, so
 * ChangeTableBox must run first. The supplier grid keeps a trailing placeholder row whose ccode is
 * -1, and the save code skips that row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Microsoft.Win32;

using Newtonsoft.Json;
using Mouse = System.Windows.Input.Mouse;


namespace J3Main
{
    public partial class ProductSaveWindow : Window
    {
        #region 박스관리 전환시 박스상품 생성
        /// <summary>
        /// Rebuilds m_dtTable_SaveBox as a copy of m_dtTable and then overwrites its first row with
        /// values from the first row of _dtTable. _dtTable must have at least one row. Every path
        /// that finishes returns true.
        /// </summary>
        private bool ChangeTableBox(DataTable _dtTable)
        {
            double value = 0D;
            double org_value = 0D;

            m_dtTable_SaveBox = null;

            DataRow oldRow = _dtTable.Rows[0];
            // Copy keeps m_dtTable's schema and values. Any column not assigned below keeps the
            // form's current value, and so do the columns whose copy is skipped further down.
            m_dtTable_SaveBox = m_dtTable.Copy();
            DataRow newRow = m_dtTable_SaveBox.Rows[0];

            newRow["boru_saleauto"] = oldRow["boru_saleauto"];
            newRow["boru_buyauto"] = oldRow["boru_buyauto"];

            newRow["box_saleauto"] = oldRow["box_saleauto"];
            newRow["box_buyauto"] = oldRow["box_buyauto"];

            newRow["code"] = oldRow["code"];
            newRow["ocode"] = oldRow["ocode"];

            // 상품코드
            if (oldRow["autocode"].ToString() == "0")
            {
                // An autocode of "0" keeps the typed product code. Any other value takes a fresh
                // code from m_dbObject.GetNewCode.
                newRow["code1"] = oldRow["code1"];
            }
            else
            {
                newRow["code1"] = m_dbObject.GetNewCode();
            }

            newRow["code2"] = oldRow["code2"];
            newRow["name"] = oldRow["name"];

            // 바코드
            if (oldRow["autobacode"].ToString() == "0")
            {
                newRow["pce_bcode1"] = oldRow["pce_bcode1"];
            }
            else
            {
                // With automatic barcodes, the pack gets the next free number in the format chosen
                // by bacodedgt. See GetNextBcode_Box.
                newRow["pce_bcode1"] = GetNextBcode_Box(oldRow["bacodedgt"].ToString());
            }

            newRow["pce_bcode2"] = oldRow["pce_bcode2"];
            newRow["pce_bcode3"] = oldRow["pce_bcode3"];

            newRow["box_bcode1"] = oldRow["box_bcode1"];
            newRow["box_bcode2"] = oldRow["box_bcode2"];
            newRow["box_bcode3"] = oldRow["box_bcode3"];

            // In BORU mode the pack keeps boru_qty, zeroes box_qty and sets boru_x_box_yn false;
            // the else branch does the reverse. Both link codes are cleared to DBNull and packqty
            // is 1, so the new pack does not point at another pack.
            if (m_BoxMode == BoxMode.BORU)
            {
                newRow["box_qty"] = 0;
                newRow["box_code"] = DBNull.Value;

                newRow["boru_qty"] = oldRow["boru_qty"];
                newRow["boru_code"] = DBNull.Value;

                newRow["boru_x_box_yn"] = false;

                newRow["packqty"] = 1;

                // With auto-calculation on, each price flagged as auto is the unit price already
                // in newRow (taken from m_dtTable) times the pack quantity. Example: buyPrice 1200
                // and boru_qty 10 give 12000. A price not flagged as auto is taken from oldRow. An
                // empty or DBNull value turns into "" and makes double.Parse throw
                // FormatException.
                if (m_bBoxAutoCalYn == true)
                {
                    org_value = double.Parse(newRow["boru_qty"].ToString());
                    // The flag is compared with the text of the column value, so only a stored
                    // true, which prints as "True", selects the multiplication.
                    if (newRow["boru_buyauto"].ToString() == "True")
                    {
                        value = double.Parse(newRow["buyPrice"].ToString());
                        newRow["buyPrice"] = (value * org_value);
                    }
                    else
                    {
                        newRow["buyPrice"] = oldRow["buyPrice"];
                    }

                    if (newRow["boru_saleauto"].ToString() == "True")
                    {
                        value = double.Parse(newRow["salePrice"].ToString());
                        newRow["salePrice"] = (value * org_value);
                    }
                    else
                    {
                        newRow["salePrice"] = oldRow["salePrice"];
                    }
                }
                else
                {
                    newRow["buyPrice"] = oldRow["buyPrice"];
                    newRow["salePrice"] = oldRow["salePrice"];
                }

            }

            else
            {
                newRow["boru_qty"] = 0;
                newRow["boru_code"] = DBNull.Value;

                newRow["box_qty"] = oldRow["box_qty"];
                newRow["box_code"] = DBNull.Value;

                newRow["boru_x_box_yn"] = true;

                newRow["packqty"] = 1;

                if (m_bBoxAutoCalYn == true)
                {
                    // Same calculation for box mode, using box_qty and the box_* auto flags.
                    // Example: salePrice 500 and box_qty 24 give 12000.
                    org_value = double.Parse(newRow["box_qty"].ToString());
                    if (newRow["box_buyauto"].ToString() == "True")
                    {
                        value = double.Parse(newRow["buyPrice"].ToString());
                        newRow["buyPrice"] = (value * org_value);
                    }
                    else
                    {
                        newRow["buyPrice"] = oldRow["buyPrice"];
                    }

                    if (newRow["box_saleauto"].ToString() == "True")
                    {
                        value = double.Parse(newRow["salePrice"].ToString());
                        newRow["salePrice"] = (value * org_value);
                    }
                    else
                    {
                        newRow["salePrice"] = oldRow["salePrice"];
                    }

                }
                else
                {
                    newRow["buyPrice"] = oldRow["buyPrice"];
                    newRow["salePrice"] = oldRow["salePrice"];
                }

            }

            // buyprice_sg is carried over only when both the license flag and this function return
            // true.
            if (GVar.License.bWelrarioAgencyYn == true && ModValsaLin_Function.GetValsaLinProdBuyYn() == true)
            {
                newRow["buyprice_sg"] = oldRow["buyprice_sg"];
            }

            // Each optional field from here on is copied only when the source is non-empty, or
            // non-"0" for category codes. DBNull prints as "", so it is not copied either, and
            // newRow keeps m_dtTable's value.
            if (oldRow["norm"].ToString() != "")
            {
                newRow["norm"] = oldRow["norm"];
            }

            if (oldRow["prod_cate_code"].ToString() != "0")
            {
                newRow["prod_cate_code"] = oldRow["prod_cate_code"];
            }

            if (oldRow["prod_cate_code2"].ToString() != "0")
            {
                newRow["prod_cate_code2"] = oldRow["prod_cate_code2"];
            }

            if (oldRow["prod_cate_code3"].ToString() != "0")
            {
                newRow["prod_cate_code3"] = oldRow["prod_cate_code3"];
            }

            if (oldRow["remarks"].ToString() != "")
            {
                newRow["remarks"] = oldRow["remarks"];
            }

            if (oldRow["unit"].ToString() != "")
            {
                newRow["unit"] = oldRow["unit"];
            }

            if (oldRow["pic1"].ToString() != "")
            {
                newRow["pic1"] = oldRow["pic1"];
            }

            if (oldRow["pic2"].ToString() != "")
            {
                newRow["pic2"] = oldRow["pic2"];
            }

            if (oldRow["pic3"].ToString() != "")
            {
                newRow["pic3"] = oldRow["pic3"];
            }

            if (oldRow["pic4"].ToString() != "")
            {
                newRow["pic4"] = oldRow["pic4"];
            }

            if (oldRow["pic5"].ToString() != "")
            {
                newRow["pic5"] = oldRow["pic5"];
            }

            if (oldRow["pic6"].ToString() != "")
            {
                newRow["pic6"] = oldRow["pic6"];
            }

            if (oldRow["pic1_add"].ToString() != "")
            {
                newRow["pic1_add"] = oldRow["pic1_add"];
            }

            if (oldRow["pic2_add"].ToString() != "")
            {
                newRow["pic2_add"] = oldRow["pic2_add"];
            }

            if (oldRow["pic3_add"].ToString() != "")
            {
                newRow["pic3_add"] = oldRow["pic3_add"];
            }

            if (oldRow["pic4_add"].ToString() != "")
            {
                newRow["pic4_add"] = oldRow["pic4_add"];
            }

            if (oldRow["pic5_add"].ToString() != "")
            {
                newRow["pic5_add"] = oldRow["pic5_add"];
            }

            if (oldRow["pic6_add"].ToString() != "")
            {
                newRow["pic6_add"] = oldRow["pic6_add"];
            }

            // The pack always starts with a basePrice of 0.
            newRow["basePrice"] = 0;

            //매입터치인경우, 기타매입거래처
            if (m_bBuyTouch == true)
            {
                // When the supplier list was touched, the default supplier comes from the last
                // non-placeholder row marked main_yn. With a single row, which is only the
                // placeholder, or no table at all, it is DBNull. If no row is marked main, the
                // copied value is left as it was. The casts throw InvalidCastException if ccode or
                // main_yn is DBNull.
                if (m_dtTable_Product_Buy != null)
                {
                    if (m_dtTable_Product_Buy.Rows.Count > 1)
                    {
                        for (int i = 0; i < m_dtTable_Product_Buy.Rows.Count; i++)
                        {
                            DataRow dr = m_dtTable_Product_Buy.Rows[i];
                            if ((int)dr["ccode"] != -1 && (bool)dr["main_yn"])
                            {
                                newRow["cust_buy_code_d"] = dr["ccode"];
                            }
                        }
                    }
                    else
                    {
                        newRow["cust_buy_code_d"] = DBNull.Value;
                    }
                }
                else
                {
                    newRow["cust_buy_code_d"] = DBNull.Value;
                }
            }

            // 재고관리 여부 = 0
            newRow["stock_mng_yn"] = false;

            // 세트여부
            newRow["set_yn"] = oldRow["set_yn"];

            // 적립금
            newRow["pointrate"] = oldRow["pointrate"];

            // The prod_type copy only applies when m_bJejoOptionYn is on and the source holds a
            // value other than "0".
            if (m_bJejoOptionYn == true)
            {
                // 제조사
                if (oldRow["prod_type"].ToString() != "0")
                {
                    newRow["prod_type"] = oldRow["prod_type"];
                }
            }

            //플레이오토 기타 설정
            if (GVar.ConfigDB.AddonPlayAuto)
            {
                // These two fields are copied only when this add-on flag is on.
                newRow["pt_pmcode"] = oldRow["pt_pmcode"];
                newRow["pt_pdcode"] = oldRow["pt_pdcode"];
            }

            // marsa_prod_part is copied only when its add-on flag is on and the source value is
            // not "0".
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (oldRow["marsa_prod_part"].ToString() != "0")
                {
                    newRow["marsa_prod_part"] = oldRow["marsa_prod_part"];
                }
            }

            // Both branches write the same values: the checkbox state, and the start and end text
            // joined with "~" (for example "09:00" and "18:00" give "09:00~18:00"). They run when
            // the add-on flag is on, or when it is off and the database user matches one specific
            // name.
            if (GVar.ConfigDB.AddonBrinelix1937Yn == false && GVar.Db.DbUser == "sample_user01")
            {
                newRow["online_prod_ordertime_yn"] = chkOrderTime.IsChecked;
                newRow["online_prod_ordertime"] = txtOrderStart.Text.ToString() + "~" + txtOrderEnd.Text.ToString();
            }
            else if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
            {
                newRow["online_prod_ordertime_yn"] = chkOrderTime.IsChecked;
                newRow["online_prod_ordertime"] = txtOrderStart.Text.ToString() + "~" + txtOrderEnd.Text.ToString();
            }


            return true;
        }

        //바코드 다음 숫자를 가져온다
        private string GetNextBcode_Box(string _sDGT)
        {
            // Returns the next numeric barcode for the pack from product_m, using the MySQL
            // functions lpad, ifnull and REGEXP. With "1" it takes the largest 13-digit
            // all-numeric pce_bcode1, keeps its first 12 digits, adds 1 and pads to 12. Any other
            // value takes the largest 6-digit one, adds 1 and pads to 6. Example: "000099" becomes
            // "000100". With no match, ifnull yields 0, so the result is "000000000001" or
            // "000001".
            string sQuery = string.Empty;
            string sBarcode = string.Empty;
            if (_sDGT == "1")
            {
                sQuery = "SELECT lpad(ifnull(MAX(LEFT(pce_bcode1, 12)),0)+1,12,0) as bcode FROM product_m WHERE LENGTH(pce_bcode1) = 13 AND pce_bcode1 REGEXP '^[0-9]+$'";
            }
            else
            {
                sQuery = "SELECT lpad(ifnull(MAX(pce_bcode1),0) + 1,6,0) as bcode FROM product_m WHERE LENGTH(pce_bcode1) = 6 AND pce_bcode1 REGEXP '^[0-9]+$'";
            }

            // An aggregate query returns one row even when no product matches, so Rows[0] exists
            // whenever the query itself succeeds.
            sBarcode = GVar.Db.GetDataTable(sQuery, true, false).Rows[0]["bcode"].ToString();

            // The 12-digit body gets its check digit from Make_BarCodeChkDigit, giving the
            // 13-character barcode that the query above looks for next time.
            if ((_sDGT == "1") && (sBarcode.Length == 12))
            {
                sBarcode = Make_BarCodeChkDigit(sBarcode);
            }

            return sBarcode;

        }

        // 박스관리 전환 데이타 저장
        private bool DbInsert_Box()
        {
            // Inserts the pack row, records its code in Code_Boru or Code_Box, creates the
            // product_set link, points the base product at the pack, and saves the supplier list
            // under the pack's code. The steps run in this order and stop at the first one that
            // returns false. Rows written by earlier steps are not removed here.
            m_dtTable_SaveBox.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable_SaveBox.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable_SaveBox.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable_SaveBox.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRow(m_dtTable_SaveBox.Rows[0], true) == false)
            {
                return false;
            }

            // The code is read from the same row after InsertRow, and every later step keys on it.
            string new_code = m_dtTable_SaveBox.Rows[0]["code"].ToString();

            if (m_BoxMode == BoxMode.BORU)
            {
                Code_Boru = new_code;    // 신규저장한 코드
            }
            else
            {
                Code_Box = new_code;    // 신규저장한 코드
            }

            if (SaveBoxSet(new_code) == false)
            {
                return false;
            }

            if (SaveMainProductUpdate(new_code) == false)
            {
                return false;
            }

            // DbSaveBuy returns nothing. Its failures show a message box but do not change this
            // method's result.
            DbSaveBuy(new_code);

            return true;
        }

        // 박스관리 전환 데이타 수정
        private bool DbUpdate_Box()
        {
            // Writes the existing pack row again, optionally to every office, then refreshes the
            // set link and the base product's pointer. Only SaveMainProductUpdate's result decides
            // the return value.
            m_dtTable_SaveBox.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable_SaveBox.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            m_dbObject.UpdateRow(m_dtTable_SaveBox.Rows[0], true);

            if (chkAllOffice.IsChecked == true)
            {
                //다른지사 상품에도 반영하기
                m_dbObject.UpdateProductDetTable_TotalOffice(m_dtTable_SaveBox.Rows[0], true);
            }

            string new_code = m_dtTable_SaveBox.Rows[0]["code"].ToString();

            if (m_BoxMode == BoxMode.BORU)
            {
                Code_Boru = new_code;    // 신규저장한 코드
            }
            else
            {
                Code_Box = new_code;    // 신규저장한 코드
            }

            SaveBoxSet(new_code);

            return SaveMainProductUpdate(new_code);
        }


        //서브상품 저장
        private bool SaveBoxSet(string _code)
        {
            // Prepares the single product_set row that makes the base product (Code) the child of
            // the pack (_code). It reuses the first existing link for the parent, or else takes a
            // new row, and hands the work to SaveProductSet. It returns false only when the lookup
            // query returns null.
            string sSQLCommand = string.Empty;

            m_dtTable_ProductSet = null;

            DataRow newRow = m_dtTable_SaveBox.Rows[0];

            sSQLCommand = @"select
                                    s.parent_pcode, s.child_pcode, m.name, m.norm, s.child_seq, s.child_qty, d.buyprice, d.saleprice,
                                    (ifnull(s.child_qty,0) * ifnull(d.buyprice,0)) as buytotal, 
                                    (ifnull(s.child_qty,0) * ifnull(d.saleprice,0)) as saletotal,
                                    s.data_created, s.data_creator, s.data_updated, s.data_updater
                                    from product_set as s
                                    inner join product_m as m on s.child_pcode = m.code
                                    inner join product_d as d on m.code = d.pcode";
            // The inner joins to product_d for the login office mean a link whose child has no
            // product_d row there is not found, and a new row is used instead.
            sSQLCommand = sSQLCommand + " where d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSQLCommand = sSQLCommand + " and s.parent_pcode = " + _code;

            m_dtTable_ProductSet = GVar.Db.GetDataTable(sSQLCommand, true, false);

            if (m_dtTable_ProductSet == null)
            {
                return false;
            }
            else
            {
                DataRow newRow2;
                if (m_dtTable_ProductSet.Rows.Count == 0)
                {
                    newRow2 = m_dbObject_ProductSet.GetNewRow(m_dtTable_ProductSet);
                }
                else
                {
                    newRow2 = m_dtTable_ProductSet.Rows[0];
                }

                newRow2["parent_pcode"] = _code;
                newRow2["child_pcode"] = Code;
                newRow2["child_seq"] = 1;

                if (m_BoxMode == BoxMode.BORU)
                {
                    // child_qty is the pack quantity. Example: a box of 24 stores child_qty 24 for
                    // child Code under parent _code.
                    newRow2["child_qty"] = newRow["boru_qty"];
                }
                else
                {
                    newRow2["child_qty"] = newRow["box_qty"];
                }

                newRow2["data_creator"] = GVar.LoginUser.UserCode;
                newRow2["data_updater"] = GVar.LoginUser.UserCode;

                m_dtTable_ProductSet.AcceptChanges();

                if (SaveProductSet(_code) == false)
                {
                    return false;
                }
            }

            return true;
        }



        private bool SaveProductSet(string _code)
        {
            // Deletes every product_set row of the parent and then inserts Rows[0] of
            // m_dtTable_ProductSet, leaving one link when the insert succeeds. int.Parse throws
            // FormatException for a non-numeric _code.
            bool bRes = false;

            string sSQLCommand = string.Empty;

            //delete
            sSQLCommand = string.Empty;
            sSQLCommand = " delete from product_set where";
            sSQLCommand = sSQLCommand + " parent_pcode  = " + int.Parse(_code).ToString();


            // A negative result is treated as failure. Deleting zero rows, as for a new pack, is
            // fine.
            if (GVar.Db.ExecuteNonQuery(sSQLCommand) < 0)
            {
                return false;
            }

            if (!m_dbObject_ProductSet.InsertRow(m_dtTable_ProductSet.Rows[0], true))
            {
                bRes = false;
            }
            else
            {
                bRes = true;
            }
            
            return bRes;
        }


        //상품테이블 업데이트
        private bool SaveMainProductUpdate(string _code)
        {
            // Sets the base product's boru_code/boru_qty or box_code/box_qty to the pack, with
            // change logging around the update. It takes a before snapshot of those two columns,
            // runs the update, takes an after snapshot, and compares the two. One log entry is
            // written per changed row, and the shared snapshots and column list are cleared
            // afterwards.
            string query = string.Empty;
            double boxqty = 0D;

            DataRow newRow = m_dtTable_SaveBox.Rows[0];

            // 변경전 
            ProductTable.columnList.Clear();

            if (m_BoxMode == BoxMode.BORU)
            {
                ProductTable.columnList.Add("boru_code");
                ProductTable.columnList.Add("boru_qty");
            }
            else
            {
                ProductTable.columnList.Add("box_code");
                ProductTable.columnList.Add("box_qty");
            }

            if (ProductTable.columnList.Count > 0)
            {
                m_dbObject.GetBeforeTable = ProductTable.GetUpdateQueryResult("product_m", ProductTable.columnList, int.Parse(Code), int.Parse(newRow["ocode"].ToString()), 0);
            }

            if (m_BoxMode == BoxMode.BORU)
            {
                // The quantity goes into the SQL text through double.ToString, so 24 becomes "24".
                boxqty = double.Parse(newRow["boru_qty"].ToString());
                query = "update product_m set";
                query = query + " boru_code = " + _code;
                query = query + " ,boru_qty  = " + boxqty.ToString();
                query = query + " where ";
                query = query + " code = " + Code;
            }
            else
            {
                boxqty = double.Parse(newRow["box_qty"].ToString());
                query = "update product_m set";
                query = query + " box_code = " + _code;
                query = query + " ,box_qty  = " + boxqty.ToString();
                query = query + " where ";
                query = query + " code = " + Code;
            }

            if (GVar.Db.ExecuteNonQuery(query) < 0)
            {
                return false;
            }

            // 변경후
            if (ProductTable.columnList.Count > 0 && m_dbObject.GetBeforeTable != null)
            {
                m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult("product_m", ProductTable.columnList, int.Parse(Code), int.Parse(newRow["ocode"].ToString()), 0);
            }

            // Logging happens only when both snapshots came back with rows.
            if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0 && m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
            {
                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable, m_dbObject.GetAfterTable, int.Parse(Code), int.Parse(newRow["ocode"].ToString()), true, "", 0);
            }

            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                for (int iRow = 0; iRow < m_dbObject.GetProductLogTable.Rows.Count; iRow++)
                {
                    ProductTable.WriteUpdatedLog(m_dbObject.GetProductLogTable.Rows[iRow], "product_m", ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            // 다중단가 저장(로그등 이력때문에, 최초 찾은경우 초기화 해줌)
            m_dbObject.GetBeforeTable = null;
            // These snapshots are shared through m_dbObject, so they are reset to keep a later
            // save from comparing against stale data.
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;
            ProductTable.columnList.Clear();

            return true;
        }

        /// <summary>
        /// Inserts the buy multi-prices (biztype 0) for product Code. In COPY mode with nothing
        /// loaded yet, it first reads the copied product's rows. It returns true when there is no
        /// table at all, and false with a message on the first failed insert.
        /// </summary>
        private bool SaveBuyMutilPrice()
        {
            DataTable tempTable = null;

            if (m_saveMode == SaveMode.COPY && m_dtTable_Multprice_Buy == null)
            {
                // nidx is selected as 0 so that every copied row is treated as new and inserted
                // below.
                string sSQLCommand = "select 0 AS nidx, ocode, biztype, pcode, seq, price , price_type, remarks, data_created, data_creator, data_updated, data_updater from multi_price";


                string sWhereQuery = string.Empty;

                sWhereQuery += string.Format(" and pcode = {0}", CopyCode);
                sWhereQuery += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);
                sWhereQuery += string.Format(" and biztype = {0}", 0);

                if (sWhereQuery != string.Empty)
                {
                    // Substring(4) removes the leading " and". For example, " and pcode = 5 and
                    // ..." becomes "WHERE pcode = 5 and ...".
                    sSQLCommand = sSQLCommand + " WHERE" + sWhereQuery.Substring(4);
                }

                m_dtTable_Multprice_Buy = GVar.Db.GetDataTable(sSQLCommand, true, false);
            }

            if (m_dtTable_Multprice_Buy == null)
            {
                return true;
            }

            // tempTable holds the rows as they were before any per-office expansion. It is put
            // back at the end.
            tempTable = m_dtTable_Multprice_Buy.Copy();

            // Boolean.Parse throws FormatException if the stored setting is anything other than
            // true or false text. When the setting is missing, "False" is the default.
            Boolean bAllOfficeMultPrice = Boolean.Parse(GVar.ConfigDB.GetValue("상품_모든사업장_다중단가_적용(일반)", Boolean.FalseString));  //상품,모든사업장_다중단가_적용(일반)
            if (bAllOfficeMultPrice)
            {
                string strSql = "select code from offices group by code";
                DataTable officeTable = GVar.Db.GetDataTable(strSql, true, false);
                if (officeTable != null && officeTable.Rows.Count > 1)
                {

                    // Clone copies only the schema. Removing the primary key lets the same price
                    // row appear once per office. Example: 3 price rows and 2 offices give 6 rows.
                    DataTable tempTable1 = m_dtTable_Multprice_Buy.Clone();

                    tempTable1.PrimaryKey = null;
                    for (int i = 0; i < m_dtTable_Multprice_Buy.Rows.Count; i++)
                    {
                        for (int j = 0; j < officeTable.Rows.Count; j++)
                        {
                            DataRow newRow = tempTable1.NewRow();
                            newRow.ItemArray = m_dtTable_Multprice_Buy.Rows[i].ItemArray;
                            newRow["ocode"] = officeTable.Rows[j]["code"];
                            tempTable1.Rows.Add(newRow);

                        }
                    }

                    m_dtTable_Multprice_Buy = tempTable1;
                }
            }

            for (int i = 0; i < m_dtTable_Multprice_Buy.Rows.Count; i++)
            {
                DataRow newRow = m_dtTable_Multprice_Buy.Rows[i];

                // Only rows marked new (nidx "0") that have a price are inserted, after being
                // given the current product code and user.
                if (newRow["nidx"].ToString() == "0" && !string.IsNullOrEmpty(newRow["price"].ToString()))
                {
                    newRow["pcode"] = Code;
                    newRow["data_creator"] = GVar.LoginUser.UserCode;
                    newRow["data_updater"] = GVar.LoginUser.UserCode;
                    newRow.AcceptChanges();
                    if (!m_dbObject_Multprice.InsertRow(newRow, false))
                    {
                        MessageBox.Show(Properties.Resources.Str05964, Properties.Resources.Str01055);
                        return false;
                    }


                    // 신규추가시 그룹 사용YN 값이 체크되었으면 nidx에 0으로 저장해준다.
                    if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW)
                    {
                        if (chkUseNormGroupAdd.IsChecked == true)
                        {
                            newRow["nidx"] = 0;
                        }
                    }


                }


            }

            // The field returns to the unexpanded copy taken before the loop, so the pcode and
            // user values set in the loop are not kept in it.
            if (bAllOfficeMultPrice)
            {
                m_dtTable_Multprice_Buy = tempTable;
            }

            return true;
        }

        /// <summary>
        /// Same flow as SaveBuyMutilPrice, but for sale prices: it works on biztype 1 and
        /// m_dtTable_Multprice_Sale.
        /// </summary>
        private bool SaveSaleMutilPrice()
    {
        DataTable tempTable = null;
        if (m_saveMode == SaveMode.COPY && m_dtTable_Multprice_Sale == null)
        {
            string sSQLCommand = "select 0 AS nidx, ocode, biztype, pcode, seq, price , price_type, remarks, data_created, data_creator, data_updated, data_updater from multi_price";


            string sWhereQuery = string.Empty;

            sWhereQuery += string.Format(" and pcode = {0}", CopyCode);
            sWhereQuery += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);
            // biztype 1 selects the sale rows of the copied product.
            sWhereQuery += string.Format(" and biztype = {0}", 1);

            if (sWhereQuery != string.Empty)
            {
                sSQLCommand = sSQLCommand + " WHERE" + sWhereQuery.Substring(4);
            }

            m_dtTable_Multprice_Sale = GVar.Db.GetDataTable(sSQLCommand, true, false);
        }

        if (m_dtTable_Multprice_Sale == null)
        {
            return true;
        }

        tempTable = m_dtTable_Multprice_Sale.Copy();

        // Same per-office expansion as for buy prices, driven by the same setting.
        Boolean bAllOfficeMultPrice = Boolean.Parse(GVar.ConfigDB.GetValue("상품_모든사업장_다중단가_적용(일반)", Boolean.FalseString));  //상품,모든사업장_다중단가_적용(일반)
        if (bAllOfficeMultPrice)
        {
            string strSql = "select code from offices group by code";
            DataTable officeTable = GVar.Db.GetDataTable(strSql, true, false);
            if (officeTable != null && officeTable.Rows.Count > 1)
            {

                DataTable tempTable1 = m_dtTable_Multprice_Sale.Clone();

                tempTable1.PrimaryKey = null;
                for (int i = 0; i < m_dtTable_Multprice_Sale.Rows.Count; i++)
                {
                    for (int j = 0; j < officeTable.Rows.Count; j++)
                    {
                        DataRow newRow = tempTable1.NewRow();
                        newRow.ItemArray = m_dtTable_Multprice_Sale.Rows[i].ItemArray;
                        newRow["ocode"] = officeTable.Rows[j]["code"];
                        tempTable1.Rows.Add(newRow);

                    }
                }

                m_dtTable_Multprice_Sale = tempTable1;
            }
        }

        for (int i = 0; i < m_dtTable_Multprice_Sale.Rows.Count; i++)
        {
            DataRow newRow = m_dtTable_Multprice_Sale.Rows[i];

            // Inserts the new sale price rows that have a price, with the same rules as the buy
            // loop.
            if (newRow["nidx"].ToString() == "0" && !string.IsNullOrEmpty(newRow["price"].ToString()))
            {
                newRow["pcode"] = Code;
                newRow["data_creator"] = GVar.LoginUser.UserCode;
                newRow["data_updater"] = GVar.LoginUser.UserCode;
                newRow.AcceptChanges();
                if (!m_dbObject_Multprice.InsertRow(newRow, false))
                {
                    MessageBox.Show(Properties.Resources.Str05964, Properties.Resources.Str01055);
                    return false;
                }


                // 신규추가시 그룹 사용YN 값이 체크되었으면 nidx에 0으로 저장해준다.
                if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW)
                {
                    if (chkUseNormGroupAdd.IsChecked == true)
                    {
                        newRow["nidx"] = 0;
                    }
                }


            }


        }

        if (bAllOfficeMultPrice)
        {
            m_dtTable_Multprice_Sale = tempTable;
        }

        return true;
    }

        //매입처_업체정보 DB저장
        private void DbSaveBuy(string _boxCode = null)
        {
            // 매입처는 다중단가와 같이 신규한행, 저장후 다시 조회 하는구조는 그리드 적용상 어려움이 있으므로 
            // 저장(저장: 현재 있는 그대로 저장)
            string sSQLCommand = string.Empty;
            // Writes the supplier grid to product_buy under Code, or under _boxCode when one is
            // given. New and copied products use Mutil_Insert and edited ones use Mutil_Update.
            // When an edited product has no suppliers left, its rows are deleted and the deletion
            // is logged. The placeholder row is never saved.
            DataTable tmpTable = null;

            if (m_dtTable_Product_Buy == null)
            {
                return;
            }

            // The pcode = -1 filter serves to obtain product_buy's columns. The rows to save are
            // built into this table below.
            sSQLCommand = "select * from product_buy where pcode = -1";

            tmpTable = GVar.Db.GetDataTable(sSQLCommand, true, false);

            if (tmpTable == null)
            {
                return;
            }

            for (int i = 0; i < m_dtTable_Product_Buy.Rows.Count; i++)
            {
                DataRow newRow = m_dtTable_Product_Buy.Rows[i];

                // The placeholder row (ccode -1) is skipped.
                if ((int)newRow["ccode"] != -1)
                {
                    DataRow tmpRow = m_dbObject_Product_Buy.GetNewRow(tmpTable);

                    tmpRow["ocode"] = GVar.LoginUser.OfficeCode;
                    if (_boxCode == null)
                    {
                        tmpRow["pcode"] = Code;
                    }
                    else
                    {
                        tmpRow["pcode"] = _boxCode;
                    }
                    tmpRow["ccode"] = newRow["ccode"];
                    tmpRow["main_yn"] = newRow["main_yn"];
                    tmpRow["data_creator"] = GVar.LoginUser.UserCode;

                    tmpRow.AcceptChanges();
                }
            }

            if (tmpTable.Rows.Count > 0)
            {
                // The mode decides insert or update. A single call writes the whole table.
                if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
                {
                    if (!m_dbObject_Product_Buy.Mutil_Insert(tmpTable))
                    {
                        MessageBox.Show(Properties.Resources.Str05965, Properties.Resources.Str01055);
                        return;
                    }
                }
                else    //수정모드
                {
                    if (!m_dbObject_Product_Buy.Mutil_Update(tmpTable))
                    {
                        MessageBox.Show(Properties.Resources.Str05965, Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                // An empty supplier list deletes rows only in EDIT mode. A new product with no
                // suppliers writes nothing.
                if (m_saveMode == SaveMode.EDIT)    //수정시에만 
                {
                    m_dbObject.GetBeforeTable = ProductTable.GetDeleteQueryResult("product_buy", int.Parse(Code), 0, 0);

                    m_dbObject_Product_Buy.Mutil_Delete(int.Parse(Code), GVar.LoginUser.OfficeCode);

                    if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0)
                    {
                        m_dbObject.WriteDeletedLog(m_dbObject.GetBeforeTable, "product_buy");
                    }
                }
            }
        }


        //매입처_거래처 정보 불러오기
        private void LoadCustBuyTable()
        {
            // Loads the product's suppliers for the login office, with customer names, main
            // supplier first, into m_dtTable_Product_Buy and the grid, then appends the
            // placeholder row.
            string sSQLCommand = " select "
                                 + " b.comp_alias as cname, a.ocode, a.pcode, a.ccode, b.code1,"
                                 + " a.main_yn "
                                 + " from product_buy as a "
                                 + " inner join customers as b on a.ccode = b.code "
                                 + " where ";

            sSQLCommand = sSQLCommand + " a.pcode = " + Code;
            sSQLCommand = sSQLCommand + " and a.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            sSQLCommand += " order by a.main_yn desc";

            if (m_dtTable_Product_Buy != null)
            {
                m_dtTable_Product_Buy.Dispose();
            }

            m_dtTable_Product_Buy = GVar.Db.GetDataTable(sSQLCommand, true, false);
			// With ccode as primary key, two rows for the same supplier cannot coexist, and
			// neither can two placeholders with -1. Adding one throws ConstraintException.
			GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Buy, new [] { "ccode" });

            dataGrid_Cust.ItemsSource = m_dtTable_Product_Buy;

            // 복사인경우 , 매입처 셋팅만 해줌
            if (m_saveMode == SaveMode.COPY
            && m_dtTable_Product_Buy.Rows.Count > 0)
            {
                // A copied product that has suppliers counts as touched, so ChangeTableBox carries
                // its main supplier over.
                m_bBuyTouch = true;
            }

            AddEmptyCustBuyRow();

            if (GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                // Users without the right see the grid bound to what ApplyAsteriskEncryption
                // returns. The save code keeps reading m_dtTable_Product_Buy.
                dataGrid_Cust.ItemsSource = m_dbObject_Product_Buy.ApplyAsteriskEncryption(m_dtTable_Product_Buy);
            }
        }

        private void AddEmptyCustBuyRow()
        {
            // Appends the placeholder row that the user types a supplier name into. ccode -1 marks
            // it for DbSaveBuy, ChangeTableBox and ShowingEditor. pcode is -1 for a new product
            // that has no code yet, and Code otherwise. Rows.Add leaves it in the Added state,
            // which CellValueChanged relies on.
            DataRow newRow = m_dtTable_Product_Buy.NewRow();
            newRow["cname"] = "";
            newRow["ocode"] = GVar.LoginUser.OfficeCode;

            if (m_saveMode == SaveMode.ADDNEW)
            {
                newRow["pcode"] = -1;
            }
            else
            {
                newRow["pcode"] = Code;
            }

            newRow["ccode"] = -1;
            newRow["main_yn"] = 0;

            m_dtTable_Product_Buy.Rows.Add(newRow);
        }

        private void tableView_Cust_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter pressed in an active editor of the cname column is handled. Other keys
            // and columns pass through untouched.
            if (e.Key != Key.Return)
            {
                return;
            }

            if (dataGrid_Cust.View.ActiveEditor == null)
            {
                return;
            }

            string sFdname = dataGrid_Cust.CurrentColumn.FieldName;

            if ((new List<string>() { "cname" }).Contains(sFdname))
            {
                string sValue = string.Empty;
                string sTextData = string.Empty;

                if (dataGrid_Cust.GetFocusedValue() != null)
                {
                    sValue = dataGrid_Cust.GetFocusedValue().ToString();
                }

                if (dataGrid_Cust.View.ActiveEditor != null && dataGrid_Cust.View.ActiveEditor.EditValue != null)
                {
                    sTextData = dataGrid_Cust.View.ActiveEditor.EditValue.ToString();
                }

                // The value and the editor text must both be empty before the editor value is
                // changed.
                if (sValue == string.Empty && sTextData == string.Empty)
                {
                    // 빈값일때 일단 텍스트 입력후 지워주면 창이 뜬다
                    dataGrid_Cust.View.ActiveEditor.EditValue = 1;
                    dataGrid_Cust.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        private void tableView_Cust_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // main_yn edits return here, before any of the commit handling below.
            if (e.Column.FieldName == "main_yn")
            {
                return;
            }

            object newValue = e.Value;
            DataRow newRow = ((DataRowView)e.Row).Row;

            //값이 DBNull일 경우 기본 타입의 널값으로 적용
            if (newValue == DBNull.Value)
            {
                // DBNull is replaced with the column type's non-null default from
                // GetDbNotNullValue, both in the comparison and in the row.
                newValue = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Buy.Columns[e.Column.FieldName].DataType);
                newRow[e.Column.FieldName] = newValue;
            }

            //기존값과 동일할 경우 저장하지 않는다.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue))
            {
                return;
            }

            int iRow = dataGrid_Cust.GetListIndexByRowHandle(e.RowHandle);

            // The placeholder is the only Added row. Once its cname changes, a new placeholder is
            // appended, and the AcceptChanges below turns the edited row Unchanged, so the new
            // placeholder is the only Added row again.
            if (newRow.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "cname")
                {
                    return;
                }

                AddEmptyCustBuyRow();
            }
            else if (newRow.RowState == DataRowState.Unchanged && newRow.HasVersion(DataRowVersion.Proposed) == true)
            {
                // An Unchanged row with a pending proposed value has that edit committed first, so
                // AcceptChanges keeps the new value.
                newRow.EndEdit();
            }

            newRow.AcceptChanges();
        }

        private void tableView_Cust_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // In the placeholder row only cname can be edited, so a supplier has to be picked by
            // name before its other cells open.
            if (((DataRowView)e.Row)["ccode"].ToString() == "-1" && e.Column.FieldName != "cname")
            {
                e.Cancel = true;
                return;
            }
        }
        #endregion
    }
}
