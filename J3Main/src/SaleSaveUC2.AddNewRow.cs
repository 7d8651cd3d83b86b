/*
 * Builds and pre-fills a new detail line for the sale or purchase slip grid, and handles the
 * grid's key and cell-validation events. AddNewRow inserts a row into m_dtTableDet and picks a
 * neighbour row: the row above, or the row below when the new row lands at the top. From that
 * neighbour, the form options and the GVar.ConfigDB add-on flags it derives the deal date, office,
 * slip number (midx) and warehouse, and it copies or clears the other columns.
 * GetDefaultStoreHouse supplies the warehouse when no neighbour gives one. The validation handlers
 * keep typed dates inside the cell's month and open lookup windows for warehouse, project and
 * employee; each writes the chosen code into the row and the chosen name into the active editor,
 * or keeps focus on the cell when nothing is picked.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Printing;
using MjWpfForms;
using MjLib;
using J3Main.Modules;
using MjLib.DB;
#endregion // using

namespace J3Main
{
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        /// <summary>
        /// Returns the inserted and filled row. _insertPos is passed unchanged to
        /// m_dbDet.GetNewRow, and the default of -1 leaves placement to that call. The fields are
        /// set in dependency order: dealdate and ocode come before midx, because the slip number is
        /// matched on them, and midx comes before the project and receiver fields, which depend on
        /// it.
        /// </summary>
        private System.Data.DataRow AddNewRow(int _insertPos = -1)
        {
            //추가하면서 정렬을 해제합니다.
            dataGrid1.SortInfo.ClearSorting();

            int iStoreCode;
            string storehouseName;

            System.Data.DataRow newrow = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);
            // Position of the new row in the DataTable, not in the grid. It picks the neighbour
            // row and is the start point of the upward warehouse scan further down.
            int rowindex = m_dtTableDet.Rows.IndexOf(newrow);

            System.Data.DataRow lastrow;
            // With one row or none, the new row is alone and has no neighbour. At index 0 the row
            // below is used, otherwise the row above. Inserting at position 0 of a three-row table
            // therefore takes Rows[1] as the neighbour.
            if (m_dtTableDet.Rows.Count <= 1)
            {
                lastrow = null;
            } 
            else if (rowindex == 0)
            {
                lastrow = m_dtTableDet.Rows[rowindex + 1];
            }
            else
            {
                lastrow = m_dtTableDet.Rows[rowindex - 1];
            }

            //고객표시
            newrow["ccode"] = fbCustomer.GetCodeToInt();

            //날짜값 계산
            DateTime sInputDate;
            DateTime sToday = GetDate1();

            // Date kind 0 derives the date from earlier input. Any other index uses today's date
            // from GetDate1.
            if (cmbDateKind.SelectedIndex == 0)
            {
                //1. 가장 마지막 입력행의 전표번호가
                if (m_iLastRefreshMidx > 0 && lastrow != null && lastrow["midx"] != DBNull.Value && (int)lastrow["midx"] == m_iLastRefreshMidx)
                {
                    //신규등록행에서 바로 일괄등록을 하신 후 신규등록을 하면 마지막 입력행의 날짜르 확인합니다.
                    sInputDate = (DateTime)lastrow["dealdate"];
                }
                else
                 if (sToday.Year == m_sPrevDate.Year && sToday.Month == m_sPrevDate.Month)
                {
                    //전달을 기억하고 있고 이번달이면 기억된 날짜 사용
                    sInputDate = m_sPrevDate;
                }
                else
                {
                    //전달을 기억하지 못했거나 다른 달이면
                    int ld = J3Main.Modules.DateTimeUtil.LastDayOfMonth(sToday).Day;  //이번달의 마지막날 구하기
                    // Carries the day of m_sPrevDate into the current month and clamps it to the
                    // month's length. A remembered day of 31 with today in a 28-day month gives
                    // day 28; a remembered day of 15 gives day 15. This branch also runs when only
                    // the year differs, because the year is compared as well.
                    if (m_sPrevDate.Day <= ld)
                        sInputDate = new DateTime(sToday.Year, sToday.Month, m_sPrevDate.Day); //이번달아 마지막날이상이면 현재날짜의 내용으로
                    else
                        sInputDate = new DateTime(sToday.Year, sToday.Month, ld); //이번달의 마지막날
                }

            }
            else
            {
                // Covers every date kind other than 0.
                sInputDate = sToday;
            }

            //조건이 맞아야 날짜 동기화 시스템 발동
            if(m_bIsCheckMultiSelectProduct && cmbDateKind.SelectedIndex == 1 && lastrow != null)
            {
                // Only the calendar day is compared, so a difference in time of day alone does not
                // replace the computed date. When the day differs, the neighbour's full DateTime
                // is taken.
                DateTime tempDealDate = (DateTime)lastrow["dealdate"];
                if (tempDealDate.Year != sInputDate.Year || tempDealDate.Month != sInputDate.Month || tempDealDate.Day != sInputDate.Day)
                    sInputDate = tempDealDate;
            }

            // This value is compared with the neighbour's dealdate when deciding whether to reuse
            // its midx, and it is used in the MAX(midx) filter.
            newrow["dealdate"] = sInputDate;

            //표시 날짜값(_real)
            newrow["dealdate_real"] = "_신규등록";
            newrow["midx_real"] = "_신규등록";

            #region 업데이트 2023-08-15
            // First row of the grid. Without a Brameza combo or a unique customer, the office
            // comes from the customer. It falls back to the login user's office when there is no
            // customer or the customer is shared.
            if (lastrow == null)
            {
                // The office combo's SelectedValue is cast straight to int, so the combo must have
                // a selection.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    newrow["ocode"] = (int)cmbOffice.SelectedValue;
                }
                else if(m_bUniqueYn)
                {
                    newrow["ocode"] = (int)m_dtRowCust["ocode"];
                    // Besides writing the row, the customer's office is kept in m_iOcode for later
                    // use by the form.
                    m_iOcode = (int)m_dtRowCust["ocode"];
                }
                else
                {
                    // A missing customer row or a shared customer both fall back to the login
                    // user's office.
                    if (m_dtRowCust == null || ((bool)m_dtRowCust["custshare"] == true))
                    {
                        newrow["ocode"] = GVar.LoginUser.OfficeCode;
                    }
                    else
                    {
                        newrow["ocode"] = (int)m_dtRowCust["ocode"];
                    }
                }
            }
            else
            {
                // Unlike the first row, a later row in the default case always takes the login
                // user's office, even when the customer is not shared.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    newrow["ocode"] = (int)cmbOffice.SelectedValue;
                }
                else if (m_bUniqueYn)
                {
                    newrow["ocode"] = (int)m_dtRowCust["ocode"];
                    m_iOcode = (int)m_dtRowCust["ocode"];
                }
                else
                {
                    newrow["ocode"] = GVar.LoginUser.OfficeCode;
                }

                // The neighbour's slip number may be reused unless its receipt_yn is true and the
                // form option 명세서발행후전표번호유지 is not exactly "True".
                bool bSamelast = true;

                if ((bool)lastrow["receipt_yn"] == true &&
                    m_cfgForm.GetValue("명세서발행후전표번호유지", "False") != "True")
                    bSamelast = false;

                // DateTime.Equals compares full ticks, so two rows on the same day but with
                // different times do not share a midx.
                if ( DateTime.Equals((DateTime)newrow["dealdate"], (DateTime)lastrow["dealdate"]) &&
                    (Int32)newrow["ocode"] == (Int32)lastrow["ocode"] &&
                     bSamelast == true)
                {
                    //일자와 지사가 같은 것은 직전에 등록한 midx인 자료로 채워줌
                    newrow["midx"] = lastrow["midx"];
                }
                else
                {
                    //최대 midx를 찾아서 표시해줌
                    string strFilter = string.Format("dealdate = '{0}' AND ocode = {1} AND receipt_yn = 0", newrow["dealdate"], newrow["ocode"]);

                    string filder = strFilter;
                    // gcode is filtered with the new row's current value, which this method only
                    // copies from the neighbour further down.
                    if (m_bizMode != BizMode.SALE) //매입
                        filder += string.Format(" AND gcode = {0}", newrow["gcode"]);

                    // DataTable.Compute returns DBNull.Value when no row matches the filter.
                    object sMax_det = m_dtTableDet.Compute("MAX(midx)", filder);

                    if (sMax_det == DBNull.Value)
                    {
                        // The master table is searched with the filter that has no gcode term. If
                        // it also finds nothing, midx stays DBNull, and the row is treated as a
                        // new slip.
                        sMax_det = m_dtTableMst.Compute("MAX(midx)", strFilter);
                    }
                    newrow["midx"] = sMax_det;
                }

                // Only a matched slip number lets the master-level columns be refreshed into this
                // detail row.
                if (newrow["midx"] != DBNull.Value)
                {
                    RefreshMastColumnsInDetRow(newrow, (int)newrow["midx"], false);
                }
            }
            #endregion 업데이트 2023-08-15

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                newrow["cp2201_lot"] = DBNull.Value;
            }

            // Quantity and amount columns are reset, so the new row starts empty whatever
            // GetNewRow put in them. Columns tied to an add-on are only written when its flag is
            // set.
            newrow["packqty"] = DBNull.Value;
            newrow["bowlpackqty"] = DBNull.Value;
            newrow["qty"] = DBNull.Value;
            newrow["price"] = DBNull.Value;
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                newrow["box_price"] = DBNull.Value;
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                newrow["dc_bigo"] = DBNull.Value;
            }
            newrow["sup_amt"] = DBNull.Value;
            newrow["vat"] = DBNull.Value;
            newrow["dc"] = DBNull.Value;
            newrow["tot_amt"] = DBNull.Value; //입력은 안되지만 나타날 때 혼동을 줄 수 있으니 초기화 시켜줌
            newrow["box_qty"] = DBNull.Value;
            newrow["bowl_qty"] = DBNull.Value;
            newrow["pce_qty"] = DBNull.Value;
            newrow["jqty"] = DBNull.Value;
            if (GVar.ConfigDB.AddonAllalor && (int)m_bizMode == 0)
            {
                // Purchase lines (m_bizMode 0) with the Allalor add-on start the order quantity at 0
                // rather than empty.
                newrow["allalor_order_qty"] = 0;
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                newrow["blqty"] = DBNull.Value;
            }

            // For sale rows the *_sale column gets a clickable label. For purchase rows the link
            // key to the expiry record is cleared instead.
            if (GVar.ConfigDB.AddonExpriation)
            {
                newrow["expriation_date"] = DBNull.Value; //입력은 안되지만 나타날 때 혼동을 줄 수 있으니 초기화 시켜줌
                if (m_bizMode == BizMode.SALE)
                    newrow["expriation_date_sale"] = "등록/보기";
                else
                    newrow["expriation_midx"] = DBNull.Value;
            }

            // Same pattern as expiry: a sale rows get a label, purchase rows get their lot link
            // key cleared.
            if (GVar.ConfigDB.AddonLotManage)
            {
                newrow["lot_code"] = DBNull.Value;  //입력은 안되지만 나타날 때 혼동을 줄 수 있으니 초기화 시켜줌
                if (m_bizMode == BizMode.SALE)
                    newrow["lot_code_sale"] = "등록/보기";
                else
                    newrow["mj_lot_midx"] = DBNull.Value;
            }

            // Resets the lot fields to 0 and empty text rather than to DBNull.
            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE)
            {
                newrow["lot_seq"] = 0;
                newrow["lot_num"] = string.Empty;
                newrow["lot_num_real"] = string.Empty;
                newrow["lot_midx"] = DBNull.Value;
            }

            // Same label-or-clear pattern as the expiry and lot blocks.
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                newrow["animal_no"] = DBNull.Value; //입력은 안되지만 나타날 때 혼동을 줄 수 있으니 초기화 시켜줌
                if(m_bizMode == BizMode.SALE)
                    newrow["animal_no_sale"] = "등록/보기";
                else
                    newrow["animal_midx"] = DBNull.Value;
            }

            // The second charge person starts as code 0 with the "(미지정)" name, the same pair used
            // for unassigned WMS racks.
            if (m_bizMode == BizMode.SALE)
            {
                newrow["buyprice"] = DBNull.Value;//입력은 안되지만 나타날 때 혼동을 줄 수 있으니 초기화 시켜줌
                newrow["cost_self"] = DBNull.Value;//입력은 안되지만 나타날 때 혼동을 줄 수 있으니 초기화 시켜줌

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    newrow["charge_code_cp"] = 0;
                    newrow["charge_name_cp"] = "(미지정)";
                }

            }

            if (GVar.ConfigDB.AddonCustomerProductBigo)
            {
                newrow["cust_product_bigo"] = string.Empty;
            }

            // Marks the row as entered through the ordinary grid path.
            newrow["input_type"] = DataInputPath.BASIC;

            // Either choice may be overwritten below from the neighbour row when AddonCp2201Yn is
            // on.
            if (m_cfgForm.GetValue("실적담당에처리자입력", "False") == "True")
            {
                newrow["charge_code"] = GVar.LoginUser.UserCode; //실적담당에 처리자 넣기
                newrow["charge_name"] = GVar.LoginUser.UserName;
            }
            else
            {
                newrow["charge_code"] = fbEmployee.GetCodeToInt();
                newrow["charge_name"] = fbEmployee.Text;
            }

            // On a new row, creator and updater are both the login user.
            newrow["data_creator"] = GVar.LoginUser.UserCode;
            newrow["data_updater"] = GVar.LoginUser.UserCode;

            #region storehouse
            // bFix forces the login user's warehouse. Admins and office admins are forced only
            // when OptFixUserStore is on and OptFixUserStoreAdmin is off; other users follow
            // OptFixUserStore directly. OptSetProdScode then turns forcing off for everyone.
            bool bFix = false;

            if (GVar.LoginUser.IsAdmin || GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                if (GVar.ConfigDB.OptFixUserStore && !GVar.ConfigDB.OptFixUserStoreAdmin)
                {
                    bFix = true;
                }
            }
            else
            {
                bFix = GVar.ConfigDB.OptFixUserStore;
            }

            if (GVar.ConfigDB.OptSetProdScode)
            {
                bFix = false;
            }

            if (bFix)
            {
                newrow["scode"] = GVar.LoginUser.StoreHouseCode;
                newrow["sname"] = GVar.LoginUser.StoreHouseName;

                if (GVar.ConfigDB.AddonWms)
                {
                    newrow["rcode"] = 0;
                    newrow["rname"] = "(미지정)";
                    newrow["rccode"] = 0;
                    newrow["rcname"] = "(미지정)";
                }
            }
            else
            {
                // -1 means no warehouse has been chosen yet. It stays -1 when there is no
                // neighbour, when OptSetProdScode is on, or when the return-warehouse scan finds
                // nothing, and then the default warehouse is used.
                iStoreCode = -1;
                //직전의 창고코드가 있으면 해당 창고코드로 셋팅
                if (lastrow != null && !GVar.ConfigDB.OptSetProdScode)
                {
                    // Applies when a sale neighbour has a negative quantity and sits in the
                    // configured return warehouse. Then a non-return warehouse is searched upward,
                    // starting two rows above the new row so the neighbour itself is skipped. A
                    // new row at index 5 checks rows 3, 2, 1 and 0. At index 0 the loop does not
                    // run.
                    if (m_bizMode == BizMode.SALE && lastrow["qty"] != DBNull.Value && (double)lastrow["qty"] < 0
                        && GVar.ConfigDB.OptReturnStoreHouseUse && GVar.ConfigDB.OptReturnStoreHouseCode == (Int32)lastrow["scode"])
                    {
                        //직전 행의 수량이 마이너스이고 직전 창고 = 반품창고이면
                        //반품창고가 아닌 다른 창고를 찾아옴
                        for (int r = rowindex - 2; r >= 0; r--)
                        { 
                            // Every scanned row must hold an int scode, because the value is cast
                            // directly.
                            int iScode = (int)m_dtTableDet.Rows[r]["scode"];

                            if (iScode > 0 && iScode != GVar.ConfigDB.OptReturnStoreHouseCode)
                            {
                                iStoreCode = iScode;
                                newrow["scode"] = iScode;
                                newrow["sname"] = m_dtTableDet.Rows[r]["sname"];

                                if (GVar.ConfigDB.AddonWms)
                                {
                                    newrow["rcode"] = 0;
                                    newrow["rname"] = "(미지정)";
                                    newrow["rccode"] = 0;
                                    newrow["rcname"] = "(미지정)";
                                }

                                break;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the neighbour's warehouse, and its WMS rack and cell when that
                        // add-on is on, are carried over unchanged.
                        iStoreCode = (int)lastrow["scode"];
                        newrow["scode"] = lastrow["scode"];
                        newrow["sname"] = lastrow["sname"];

                        if (GVar.ConfigDB.AddonWms)
                        {
                            newrow["rcode"] = lastrow["rcode"];
                            newrow["rname"] = lastrow["rname"];
                            newrow["rccode"] = lastrow["rccode"];
                            newrow["rcname"] = lastrow["rcname"];
                        }
                    }
                }

                if (iStoreCode == -1)
                {
                    // GetDefaultStoreHouse returns both the code and the name, and the rack fields
                    // are reset because the warehouse is new.
                    iStoreCode = GetDefaultStoreHouse(out storehouseName);
                    newrow["scode"] = iStoreCode;
                    newrow["sname"] = storehouseName;

                    if (GVar.ConfigDB.AddonWms)
                    {
                        newrow["rcode"] = 0;
                        newrow["rname"] = "(미지정)";
                        newrow["rccode"] = 0;
                        newrow["rcname"] = "(미지정)";
                    }
                }
            }
            #endregion

            #region BRAMEZA 요청사항
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With AddonMarsaYn the pallet column shows a label text rather than data.
                newrow["pallet"] = "등록";
            }
            #endregion

            if (lastrow != null)
            //전표구분, 담당자 복사
            {
                // The option defaults to "True", so the neighbour's slip type is kept unless the
                // option is set otherwise. The fallback value is stored as a byte.
                if (m_cfgForm.GetValue("전표등록시구분값유지", "True") == "True")
                {
                    newrow["slip_type"] = lastrow["slip_type"];
                }
                else
                {
                    newrow["slip_type"] = (byte)0;
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    // With this add-on, both charge persons follow the neighbour and replace the
                    // values set earlier from the options or the employee box.
                    newrow["charge_code"] = lastrow["charge_code"];
                    newrow["charge_name"] = lastrow["charge_name"];
                    newrow["charge_code_cp"] = lastrow["charge_code_cp"];
                    newrow["charge_name_cp"] = lastrow["charge_name_cp"];
                }
                
                //프로젝트는 명세서가 이미 발행되었으면 복사하지 않음
                if (newrow["midx"] == DBNull.Value)
                {
                    newrow["gcode"] = lastrow["gcode"];
                    newrow["const_name"] = lastrow["const_name"];
                }

                if (m_bizMode == BizMode.SALE)
                {
                    // Only for the listed database users is the neighbour's receipt print count
                    // copied to a sale row.
                    if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
                    {
                        newrow["receipt_print_cnt"] = lastrow["receipt_print_cnt"];
                    }
                }
                
                if (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonSaleDelivery)
                {
                    if (GVar.Db.DbUser.Equals("dbuser03") ||
                                GVar.Db.DbUser.Equals("dbuser04") ||
                                GVar.Db.DbUser.Equals("dbuser05"))
                    {
                        // Each name in ShippingCopyFields is copied only if the detail table has
                        // that column, so missing columns are skipped without error.
                        foreach (var col in ShippingCopyFields)
                        {
                            if (m_dtTableDet.Columns.Contains(col))
                            {
                                newrow[col] = lastrow[col];
                            }
                        }
                    }
                }
                
            }

            //무조건 수령자 정보 표기 되게
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("dbuser03") ||
                                GVar.Db.DbUser.Equals("dbuser04") ||
                                GVar.Db.DbUser.Equals("dbuser05"))
            {
                // DBNull.ToString() yields an empty string, so this branch runs only when a slip
                // number was found and the mode is sale.
                if(newrow["midx"].ToString() != "" && m_bizMode == BizMode.SALE)
                {
                    // SetTransprtInfo is looked up by slip number. A null result leaves the
                    // receiver columns untouched.
                    System.Data.DataRow receiveinfo = SetTransprtInfo(int.Parse(newrow["midx"].ToString()));
                    if (receiveinfo != null)
                    {
                        newrow["consignee_name"] = receiveinfo["consignee_name"];
                        newrow["consignee_zipcode"] = receiveinfo["consignee_zipcode"];
                        newrow["consignee_addr_m"] = receiveinfo["consignee_addr_m"];
                        newrow["consignee_addr_d"] = receiveinfo["consignee_addr_d"];
                        newrow["consignee_telno"] = receiveinfo["consignee_telno"];
                        newrow["consignee_hpno"] = receiveinfo["consignee_hpno"];
                        newrow["transport_msg"] = receiveinfo["transport_msg"];
                        newrow["tracking_number"] = receiveinfo["tracking_number"];
                    }
                }
            }

            // The combo's selected value is turned into text and parsed, so it must be a numeric
            // value.
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
                newrow["brinelix_print_type"] = Int32.Parse(cmbChangeBrinelixPrintType.SelectedValue.ToString());

            return newrow;
        }

        /// <summary>
        /// Default warehouse by form option "창고기본값". 0 keeps the login user's warehouse. 1 uses the
        /// first warehouse of the office, which is the combo office for Brameza. 2 uses the
        /// warehouse of the customer's latest slip.
        /// </summary>
        private int GetDefaultStoreHouse(out string _storehouseName)
        {
            // The office used by option 1: the login user's office, or the combo office when
            // AddonMarsaYn is on.
            int iOfficeCode = GVar.LoginUser.OfficeCode;
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                iOfficeCode = (int)cmbOffice.SelectedValue;
            }

            // The login user's warehouse is the starting result, so option "0" or any unlisted
            // value returns it unchanged.
            int storecode = GVar.LoginUser.StoreHouseCode;
            _storehouseName = GVar.LoginUser.StoreHouseName;

            string stConfigVal;

            //창고기본값 설정
            //0:사용자지정(로그인사용자의 창고코드를 사용함) 1:거래처 소속 지사에 만들어져 있는 첫번째 창고 2:거래처 마지막 입력된 창고
            stConfigVal = m_cfgForm.GetValue("창고기본값", "0");

            switch (stConfigVal)
            {
                case "1": //거래처 소속 지사에 만들어져 있는 첫번째 창고
                    // The name comes back through the out parameter of the same cached lookup.
                    storecode =
                        DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, iOfficeCode, out _storehouseName);
                    break;

                case "2": //거래처 마지막 입력된 창고
                    StringBuilder cmd = new StringBuilder();

                    // Selects the warehouses used on detail rows of the customer's highest slip
                    // number. GROUP BY collapses repeated values. ExecuteScalarObject takes the
                    // first value, so when that slip used several warehouses only one of them is
                    // returned.
                    cmd.AppendFormat("select d.scode from {0} d", DET_TABLE_NAME);
                    cmd.AppendFormat(" where d.midx=(select max(midx) from {0} where ccode={1})", this.MST_TABLE_NAME,
                        fbCustomer.GetCodeToInt(0));
                    cmd.Append(" group by d.scode");

                    object lastcode = GVar.Db.ExecuteScalarObject(cmd.ToString());
                    // No earlier slip for the customer gives null, and the login user's warehouse
                    // stays.
                    if (lastcode != null)
                    {
                        storecode = (Int32)lastcode;

                        _storehouseName = DbObject.StoreHousesTable.GetName(storecode.ToString(), GVar.Db);
                    }

                    break;
            }
            return storecode;
        }

        #region Event Methods - tableView1_ 기타 이벤트 	[MX UPGRADE]
        //Quick menu insert
        private void tableView1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //엔터가 아니면 필요가 없고
            if (e.Key != Key.Return) return;

            //편집중이 아니면 필요가 없고
            if (dataGrid1.View.ActiveEditor == null) return;

            // Enter is handled only in these lookup and text columns. The set depends on which
            // add-on is active.
            string[] shiftColList;

            if (GVar.ConfigDB.AddonCp2201Yn)
                shiftColList = new string[] { "pname", "sname", "const_name", "charge_name", "charge_name_cp", "serialno", "consignee_zipcode" };
            else if (GVar.ConfigDB.AddonRenlevik)   //의료기기
                shiftColList = new string[] { "pname", "sname", "const_name", "charge_name", "serialno", "consignee_zipcode", "stockno", "dvyfgPlaceBcncName", "udi", "mdeqsuply" };
            else
                shiftColList = new string[] { "pname", "sname", "const_name", "charge_name", "serialno", "consignee_zipcode", "stockno" };

            if (GVar.ConfigDB.AddonAnimalTrace)     //0019144
            {
                // Copies the array into a list, appends animal_no and turns it back into an array.
                shiftColList = new List<string>(shiftColList.ToList()) { "animal_no" }.ToArray();

                //축산물 이력번호 보관
                if (dataGrid1.View.ActiveEditor.EditValue != null && dataGrid1.CurrentColumn.FieldName == "animal_no")
                {
                    // The typed trace number is kept in Animal_No before the column check, so it
                    // is stored even on Enter.
                    this.Animal_No = dataGrid1.View.ActiveEditor.EditValue.ToString();
                }
            }
                
            //쉬프트엔터키 설정에 없으면 할 필요 없고
            if (shiftColList.Contains(dataGrid1.CurrentColumn.FieldName) == false) return;

            //----------------------------------------------
            //바로 위 행의 데이터와 같으면 중복을 제거 시킨다.
            //----------------------------------------------

            //현재 선택된 행의 값
            string sValue = string.Empty;
            string sActiveEditor = string.Empty;

            // The grid's current cell value. A null value counts as empty.
            if (dataGrid1.GetFocusedValue() != null)
                sValue = dataGrid1.GetFocusedValue().ToString();

            //편집기에 값을 표시한다.
            if (dataGrid1.View.ActiveEditor != null &&
                dataGrid1.View.ActiveEditor.EditValue != null)
                sActiveEditor = dataGrid1.View.ActiveEditor.EditValue.ToString();

            //신규 입력 상태에서 ctrl + enter를 입력하면 처리
            if (sValue == string.Empty && sActiveEditor == string.Empty)
            {
                // When both the cell and the editor are empty, setting 1 and then an empty string
                // makes the editor register a change while still ending up empty.
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }
        #endregion Event Methods - tableView1_ 기타 이벤트


        #region Event Methods
        /// <summary>
        /// Runs the product checks first, then limits a typed date to the month of the cell's old
        /// value. A date in another month keeps only its day and moves it into the old month.
        /// </summary>
        private void GridColumn_Dealdate_Validate(object sender, GridCellValidationEventArgs e)
        {
            //편집 후 입력된 날자에 따른 처리 수행
            //월을 벗어나면 이동할 수 없도록 제한

            if (GVar.ConfigDB.AddonRenlevik)
            {
                DataRow newrow = ((DataRowView)e.Row).Row;
                // A failed UDI check ends validation here, so the month rule below is not applied.
                if (!checkInputUDI(newrow))
                {
                    return;
                }
            }

            // Only purchase rows (m_bizMode 0) with expiry type 1 that have no outgoing movement
            // are offered a recalculation of the expiry date.
            if (GVar.ConfigDB.AddonExpriation && (int)m_bizMode == 0)
            {
                // 소비기한으로 입력시 체크 루틴을 추가합니다.
                DataRow newrow = ((DataRowView)e.Row).Row;

                if ((GMod.ConvertToInt(newrow["expriation_type"]) == 1) && !IsBuyExpOutRow(newrow))
                {
                    // 구입상품일 때 : 구입 수량
                    if (MsgBox.ShowYesNo("제조일자를 변경하시겠습니까? \n 소비기한 관리상품 및 출고내역이 존재하는 자료는 변경되지 않습니다."
                        , "소비기한상품", false) == MessageBoxResult.Yes)
                    {
                        string sMsg = string.Empty;

                        // 소비기한 관리상품 체크 메시지는 판매전표만 사용합니다.
                        if (J3Main.DbObject.ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out sMsg, newrow["expriation_midx"].ToString()))
                        {
                            // 재고내역이 없고 입출고내역이 없어서 수정이 가능하면
                            // 유통기간을 새로 계산해서 셋팅해줌
                            DateTime sDate = GetFinalDealDate((DateTime)e.Value, (DateTime)e.CellValue).AddDays(GMod.ConvertToInt(newrow["expriation_day"]));

                            newrow["expriation_date"] = sDate;

                            string stUpdate = string.Empty;
                            // The date is written as yyyy-MM-dd, and the statement targets the
                            // record linked by this row's midx and seq.
                            stUpdate = string.Format(@" UPDATE expriation_stock SET expriation_date = '{0}' WHERE in_type = 1 AND link_key_mast = {1} AND link_key_det = {2}",
                                                            sDate.ToString("yyyy-MM-dd"), newrow["midx"], newrow["seq"]);
                            // The expiry stock row is written only after the detail row is saved.
                            // If the detail update fails, the grid row's changes are rejected.
                            if (!UpdateDetail(newrow, "expriation_date", dataGrid1.GetListIndexByRowHandle(e.RowHandle)))
                            {
                                RowRejectChanges(newrow, e.RowHandle);
                                return;
                            }
                            GVar.Db.ExecuteNonQuery(stUpdate);
                        }
                        else
                        {
                            //수정 불가능한 메시지 박스가 나옴
                            RowRejectChanges(newrow, e.RowHandle);
                            return;
                        }
                    }
                }
            }

            // 날짜의 전체를 변경
            // 예를들어 2016-09-01로 처리하다가 14일 입력하면 해당하는 수정된 날짜가 표시
            DateTime newValueDate = (DateTime)e.Value;
            // Both values are cast to DateTime, so the column must hold dates.
            DateTime sOldCellDate = (DateTime)e.CellValue;
            // 입력한 날짜가 이전 년도와 월이 같을 경우
            if (newValueDate.Year == sOldCellDate.Year && newValueDate.Month == sOldCellDate.Month)
                return;

            // A day that does not exist in the old month is refused. With an old value in a 30-day
            // month, day 31 keeps the editor closed on this cell, while day 14 becomes day 14 of
            // that month.
            if (newValueDate.Day > J3Main.Modules.DateTimeUtil.LastDayOfMonth(sOldCellDate).Day)
            {
                // 해당 일수가 없을 경우 이동 못하도록
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    // Focus stays on the cell only when Enter caused the validation.
                    dataGrid1.StayCurrentCell(e);
                }
            }
            else
            {
                // Rewrites the editor's value to the old year and month with the typed day.
                dataGrid1.View.ActiveEditor.EditValue = new DateTime(sOldCellDate.Year, sOldCellDate.Month, newValueDate.Day);
            }
        }

        /// <summary>
        /// Mirrors the cell rule above: a same-month value is kept, a day that does not fit returns
        /// the old date unchanged, and otherwise the typed day is moved into the old month.
        /// </summary>
        private static DateTime GetFinalDealDate(DateTime _newDate, DateTime _oldDate)
        {
            if (_newDate.Year == _oldDate.Year && _newDate.Month == _oldDate.Month)
                return _newDate;
            if (_newDate.Day > J3Main.Modules.DateTimeUtil.LastDayOfMonth(_oldDate).Day)
                return _oldDate;
            return new DateTime(_oldDate.Year, _oldDate.Month, _newDate.Day);
        }

        private void GridColumn_Sname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonRenlevik)
            {
                DataRow newrow = ((DataRowView)e.Row).Row;
                if (!checkInputUDI(newrow))
                {
                    return;
                }
            }

            // The typed text seeds the warehouse search, and a null value searches with an empty
            // string.
            StoreHousesFindWindow.Params p = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // For Brameza, the lookup is limited to the office chosen in the combo.
                p.Ocode = (int)cmbOffice.SelectedValue;
            }
            // Returns the chosen row, or null when the window is closed without a choice.
            var result = DbObject.TableBase.ShowFindWindow(new DbObject.StoreHousesTable.DataFind(), p, Window.GetWindow(this));

            if (result != null)
            {
                DataRow newrow = ((DataRowView)e.Row).Row;
                // The code goes into the row directly, and the name goes through the editor so the
                // cell shows it.
                newrow["scode"] = result["code"];
                dataGrid1.View.ActiveEditor.EditValue = result["name"];

                // Changing the warehouse resets the WMS rack and cell, because they belong to the
                // previous warehouse.
                if (GVar.ConfigDB.AddonWms)
                {
                    newrow["rcode"] = 0;
                    newrow["rname"] = "(미지정)";
                    newrow["rccode"] = 0;
                    newrow["rcname"] = "(미지정)";
                }

                // 제조창고부분 연결
                if (GVar.ConfigDB.OptLoadplaceByStore && newrow["pcode"].ToString() != "0")
                {
                    // Loads the load place for this warehouse and product. Rows whose pcode reads
                    // "0" are skipped.
                    string strSql = string.Format(@"SELECT loadplace FROM product_loadplace WHERE scode = {0} AND pcode = {1}", result["code"], newrow["pcode"]);
                    newrow["loadplace"] = GVar.Db.ExecuteScalar(strSql, false);
                }
            }
            else
            {
                // With no choice, the editor is closed, and on Enter focus stays on the cell.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void GridColumn_ConstName_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;
            ProjectFindWindow.Params p = new ProjectFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The search is limited to the row's office and the customer in the find box. The
            // row's ocode must be an int, which AddNewRow sets on every new row.
            p.Ocode = (int)row["ocode"];
            p.CCode = fbCustomer.GetCodeToInt();

            var result = DbObject.TableBase.ShowFindWindow(new DbObject.ProjectTable.DataFind(), p, Window.GetWindow(this));
            if (result != null)
            {
                ((DataRowView)e.Row).Row["gcode"] = result["code"];
                dataGrid1.View.ActiveEditor.EditValue = result["const_name"];
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void GridColumn_ChargeName_Validate(object sender, GridCellValidationEventArgs e)
        {
            EmployeesFindWindow.Params p = new EmployeesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // Only with AddonMarsaYn is the employee search limited to the combo office.
                p.Ocode = (int)cmbOffice.SelectedValue;
            }
            var result = DbObject.TableBase.ShowFindWindow(new DbObject.EmployeesTable.DataFind(), p, Window.GetWindow(this));
            if (result != null)
            {
                ((DataRowView)e.Row).Row["charge_code"] = result["code"];
                dataGrid1.View.ActiveEditor.EditValue = result["name"];
            }
            else
            {
                // With no choice, the editor is closed, and on Enter focus stays on the cell.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }
        #endregion Event Methods
    }
}
