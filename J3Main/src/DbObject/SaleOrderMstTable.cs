/*
 * Builds and runs the SQL that inserts, updates and deletes purchase or sales order master rows,
 * picking the buy_ or sale_ tables from the BizMode passed to the constructor. Many columns are
 * included only when a matching addon flag in GVar.ConfigDB is on, and some only in SALE mode, so
 * one DataRow can produce different statements per installation. Each write validates through
 * IsValidInput unless the caller says it already did, then calls AcceptChanges on the row after
 * the statement succeeds. With the Allalor addon, inserts and updates also hand the row to the FTP
 * upload helper and may resync stock. Static helpers total unshipped order amounts and find empty
 * slips to delete.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 주문(입력) 마스터 테이블.
    /// </summary>
    class SaleOrderMstTable : TableBase
    {
        /// <summary>
        /// Both arrays are indexed by the integer value of BizMode, so value 0 selects the buy_
        /// tables and 1 the sale_ tables; the master and detail arrays must stay in the same order,
        /// and any other enum value throws IndexOutOfRangeException.
        /// </summary>
        private static string[] TABLE_NAMES  = { "buy_ord_m", "sale_ord_m" };
        private static string[] TABLE_DET_NAMES = { "buy_ord_d", "sale_ord_d" };
        /// <summary>
        /// 테이블 명.
        /// </summary>
        private readonly string TABLE_NAME;

        /// <summary>
        /// 세부 테이블 명.
        /// </summary>
        private readonly string TABLE_DET_NAME;

        /// <summary>
        /// PRIMARY KEY 필드명. midx
        /// </summary>
        private const string CODE_FIELD = "midx";

        /// <summary>
        /// 매입 매출 여부.
        /// </summary>
        private BizMode m_bizMode;

        /// <summary>
        /// 과거에 생성된 데이터인지 여부
        /// </summary>
        public bool isOldCreated = false;

        /// <summary>
        /// SaleOrderMstTable 생성자.
        /// </summary>
        /// <param name="_db">연결될 데이터베이스.</param>
        /// <param name="_bizMode">매입매출 여부.</param>
        public SaleOrderMstTable(Database _db, BizMode _bizMode)
            : base(_db, TABLE_NAMES[(int)_bizMode], CODE_FIELD, true)
        {
            // The same index is applied again to fill the name fields; TABLE_NAME ends up equal to
            // the name handed to the base constructor, and TABLE_DET_NAME names the matching
            // detail table used in joins and NOT EXISTS checks.
            m_bizMode = _bizMode;

            TABLE_NAME = TABLE_NAMES[(int)m_bizMode];
            TABLE_DET_NAME = TABLE_DET_NAMES[(int)m_bizMode];
        }

        /// <summary>
        /// 데이터 ROW를 입력한다.
        /// </summary>
        /// <param name="_dtRow">데이터 ROW</param>
        /// <param name="_isCheckedValidity">유효성체크를 수행했는지 여부.</param>
        /// <returns>정상적으로 입력되었는지 여부.</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that already ran IsValidInput pass true to skip a second round of checks and
            // the message boxes those checks may raise.
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;

            string sql;
            StringBuilder sbSql = new StringBuilder();

            // The column list is assembled first and the VALUES list afterwards; every conditional
            // block here has a twin below under the same condition, so the count and order of
            // columns and values stay equal for every combination of addons and mode.
            sql = string.Format("INSERT INTO {0}", TABLE_NAME);
            sql += " (orddate, deliverydate, route,";
            if (m_bizMode == BizMode.SALE)
            {
                sql += " route_online,";
            }
            sql += " ordstate, ccode, ocode, charge_code, input_type, remarks, gcode, consignee_name, consignee_zipcode, consignee_addr_m, consignee_addr_d, consignee_telno, consignee_hpno, transport_msg, freight_term, tracking_number, data_created, data_creator, data_updater";
            if (GVar.ConfigDB.AddonWeblink)
            {
                sql += ", charge_code_delivery";
                sql += ", new_midx";
                // A new_midx of 1 marks a new slip: it is replaced by the table's current maximum
                // new_midx plus one, e.g. a maximum of 57 gives 58. Any other value is inserted
                // unchanged. This runs before the VALUES list reads the field.
                if (GMod.ConvertToInt(_dtRow["new_midx"]) == 1)
                    _dtRow["new_midx"] = GMod.ConvertToInt(GVar.Db.GetMaxData(TABLE_NAME, "new_midx", "", false)) + 1; //신규 전표 생성 시 신규 전표 번호 저장
                if (m_bizMode == BizMode.SALE)
                    sql += ", vehicle_code";
            }
            // The Allalor columns are split into two blocks with the Cp2201 columns between them.
            // The VALUES section repeats this split, so the two must stay interleaved in exactly
            // this order.
            if (GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE) sql += ", tools_returned, tools_return_user";
            if (GVar.ConfigDB.AddonAllalor)
            {
                sql += ", attachment_moto, invoiceno_moto";
                sql += ", addfield1_moto, addfield2_moto";
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sql += ", dealtime";
                sql += ", cp_combobigo";
                sql += ", cp_del_status"; //우리 쪽 창고 미출고 처리.
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                sql += ", purchasetype_allalor";
                sql += ", returnyn_allalor";
            }
            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE) //출고유형, 주문일자, 도착일
            {
                sql += ", belnenor_type, dealdate, dlvdate";
                sql += ", belnenor_memo";
            }
            if (GVar.ConfigDB.AddonAskjay && m_bizMode == BizMode.SALE)
            {
                sql += ", ask_delivery_type, ask_shipping_type, ask_packing, ask_memo, ask_price, ask_ship_charge, ask_special_charge, ask_etc_charge";
            }
            // From here each value is appended in the same order as its column above; N, A and D
            // are the three append variants used, chosen per column.
            sql += ") VALUES (";

            m_db.InsertAppendD(sbSql, _dtRow["orddate"]);
            m_db.InsertAppendD(sbSql, _dtRow["deliverydate"]);
            m_db.InsertAppendN(sbSql, _dtRow["route"]);

            if (m_bizMode == BizMode.SALE)
            {
                m_db.InsertAppendN(sbSql, _dtRow["route_online"]);
            }
            m_db.InsertAppendN(sbSql, _dtRow["ordstate"]);
            m_db.InsertAppendN(sbSql, _dtRow["ccode"]);
            m_db.InsertAppendN(sbSql, _dtRow["ocode"]);
            m_db.InsertAppendN(sbSql, _dtRow["charge_code"]);
            m_db.InsertAppendN(sbSql, _dtRow["input_type"]);
            m_db.InsertAppendA(sbSql, _dtRow["remarks"]);
            m_db.InsertAppendN(sbSql, _dtRow["gcode"]);
            m_db.InsertAppendA(sbSql, _dtRow["consignee_name"]);
            m_db.InsertAppendA(sbSql, _dtRow["consignee_zipcode"]);
            m_db.InsertAppendA(sbSql, _dtRow["consignee_addr_m"]);
            m_db.InsertAppendA(sbSql, _dtRow["consignee_addr_d"]);
            m_db.InsertAppendA(sbSql, _dtRow["consignee_telno"]);
            m_db.InsertAppendA(sbSql, _dtRow["consignee_hpno"]);
            m_db.InsertAppendA(sbSql, _dtRow["transport_msg"]);
            m_db.InsertAppendN(sbSql, _dtRow["freight_term"]);
            m_db.InsertAppendA(sbSql, _dtRow["tracking_number"]);
            // For rows flagged isOldCreated the stored creation time is reformatted and appended
            // through the A variant used for text columns; otherwise the literal NOW() goes
            // through the N variant, the one used for numeric columns.
            if (isOldCreated)
                m_db.InsertAppendA(sbSql, System.Convert.ToDateTime(_dtRow["data_created"].ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
            else
                m_db.InsertAppendN(sbSql, "NOW()");
            m_db.InsertAppendN(sbSql, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbSql, _dtRow["data_updater"]);
            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.InsertAppendN(sbSql, _dtRow["charge_code_delivery"]);
                m_db.InsertAppendN(sbSql, _dtRow["new_midx"]);
                if (m_bizMode == BizMode.SALE)
                    m_db.InsertAppendN(sbSql, _dtRow["vehicle_code"]);
            }
            if (GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE)
            {
                m_db.InsertAppendN(sbSql, _dtRow["tools_returned"]);
                m_db.InsertAppendN(sbSql, _dtRow["tools_return_user"]);
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.InsertAppendA(sbSql, _dtRow["attachment_moto"]);
                m_db.InsertAppendA(sbSql, _dtRow["invoiceno_moto"]);
                m_db.InsertAppendA(sbSql, _dtRow["addfield1_moto"]);
                m_db.InsertAppendA(sbSql, _dtRow["addfield2_moto"]);
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                m_db.InsertAppendA(sbSql, _dtRow["dealtime"]);
                m_db.InsertAppendN(sbSql, _dtRow["cp_combobigo"]);
                m_db.InsertAppendN(sbSql, _dtRow["cp_del_status"]);
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.InsertAppendN(sbSql, _dtRow["purchasetype_allalor"]);
                m_db.InsertAppendN(sbSql, _dtRow["returnyn_allalor"]);
            }
            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE) //출고유형, 주문일자, 도착일
            {
                m_db.InsertAppendN(sbSql, _dtRow["belnenor_type"]);
                m_db.InsertAppendD(sbSql, _dtRow["dealdate"]);
                m_db.InsertAppendD(sbSql, _dtRow["dlvdate"]);
                m_db.InsertAppendA(sbSql, _dtRow["belnenor_memo"]);
            }
            if (GVar.ConfigDB.AddonAskjay && m_bizMode == BizMode.SALE)
            {
                m_db.InsertAppendN(sbSql, _dtRow["ask_delivery_type"]);
                m_db.InsertAppendN(sbSql, _dtRow["ask_shipping_type"]);
                m_db.InsertAppendA(sbSql, _dtRow["ask_packing"]);
                m_db.InsertAppendA(sbSql, _dtRow["ask_memo"]);
                m_db.InsertAppendN(sbSql, _dtRow["ask_price"]);
                m_db.InsertAppendN(sbSql, _dtRow["ask_ship_charge"]);
                m_db.InsertAppendN(sbSql, _dtRow["ask_special_charge"]);
                m_db.InsertAppendN(sbSql, _dtRow["ask_etc_charge"]);
            }
            sbSql.Append(")");
            sql += sbSql.ToString();

            // Zero affected rows is treated as failure; the row keeps its pending changes and no
            // key is written back.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            int _pk_value = m_db.GetLastInsertID();
            _dtRow[KeyField] = _pk_value;

            // data_created is overwritten with the local clock only for new rows; old rows keep
            // the value that was just inserted. data_updated is always set locally.
            DateTime dNow = DateTime.Now;
            if (!isOldCreated)
                _dtRow["data_created"] = dNow;
            _dtRow["data_updated"] = dNow;
            // AcceptChanges marks the row unchanged, so it matches what was written to the
            // database.
            _dtRow.AcceptChanges();

            // The upload runs after the new key is stored in the row, so the row passed to it
            // already carries its midx.
            if (GVar.ConfigDB.AddonAllalor)
            {
                UpLoadFile(_dtRow);
            }

            return true;
        }

        /// <summary>
        /// 특정 필드만 업데이트한다.
        /// </summary>
        public bool UpdateField(DataRow _dtRow, string _fieldName, bool _isCheckedValidity = false)
        {
            // Like InsertRow, this checks the whole row in EDIT mode, not just the one field being
            // saved.
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            string sql;
            StringBuilder sbSql = new StringBuilder();

            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // The switch picks the append variant per field: D for dates, N for codes and flags, A
            // for text. Several cases append nothing when their addon or SALE mode is off, in
            // which case only the fields appended after the switch are set.
            switch (_fieldName)
            {
                case "orddate":
                case "deliverydate":
                    m_db.UpdateAppendD(sbSql, _dtRow, _fieldName);
                    break;

                case "route":
                case "ordstate":
                case "ccode":
                case "charge_code":
                case "charge_code_delivery":
                case "freight_term":
                case "gcode":
                    m_db.UpdateAppendN(sbSql, _dtRow, _fieldName);
                    // With the TalraVio addon on a sale, changing any of these fields also
                    // re-saves phone, mobile and main address from the same row.
                    if (GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE)
                    {
                        m_db.UpdateAppendA(sbSql, _dtRow, "consignee_telno");
                        m_db.UpdateAppendA(sbSql, _dtRow, "consignee_hpno");
                        m_db.UpdateAppendA(sbSql, _dtRow, "consignee_addr_m");
                    }
                    break;

                // Saving tools_returned also saves tools_return_user from the same row, so both
                // always change together.
                case "tools_returned":
                    m_db.UpdateAppendN(sbSql, _dtRow, _fieldName);
                    m_db.UpdateAppendN(sbSql, _dtRow, "tools_return_user");
                    break;

                // The overload used here writes NOW() directly rather than reading a value from
                // the row.
                case "data_updated":
                    m_db.UpdateAppendN(sbSql, "data_updated", "NOW()");
                    break;
                case "attachment_moto":
                    m_db.UpdateAppendA(sbSql, _dtRow, _fieldName);
                    break;
                case "invoiceno_moto":
                    m_db.UpdateAppendA(sbSql, _dtRow, _fieldName);
                    break;
                case "dealtime":
                    m_db.UpdateAppendA(sbSql, _dtRow, _fieldName);
                    break;
                case "print_moto_yn":
                    m_db.UpdateAppendN(sbSql, _dtRow, _fieldName);
                    break;
                case "purchasetype_allalor":
                    m_db.UpdateAppendN(sbSql, _dtRow, _fieldName);
                    break;
                case "returnyn_allalor":
                    m_db.UpdateAppendN(sbSql, _dtRow, _fieldName);
                    break;
                // dealdate and dlvdate are written only under the Belnenor addon in SALE mode;
                // otherwise the case appends nothing.
                case "dealdate":
                case "dlvdate":
                    if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE)
                    {
                        m_db.UpdateAppendD(sbSql, _dtRow, _fieldName);
                        break;
                    }
                    break;
                case "cp_combobigo":
                    if (GVar.ConfigDB.AddonCp2201Yn) m_db.UpdateAppendN(sbSql, _dtRow, _fieldName);
                    break;
                case "cp_del_status":
                    if (GVar.ConfigDB.AddonCp2201Yn) m_db.UpdateAppendN(sbSql, _dtRow, _fieldName);
                    break;
                case "ask_delivery_type":
                case "ask_shipping_type":
                case "ask_price":
                case "ask_ship_charge":
                case "ask_special_charge":
                case "ask_etc_charge":
                    if (GVar.ConfigDB.AddonAskjay && m_bizMode == BizMode.SALE)
                    {
                        m_db.UpdateAppendN(sbSql, _dtRow, _fieldName);
                        break;
                    }
                    break;
                case "ask_packing":
                case "ask_memo":
                    if (GVar.ConfigDB.AddonAskjay && m_bizMode == BizMode.SALE)
                    {
                        m_db.UpdateAppendA(sbSql, _dtRow, _fieldName);
                        break;
                    }
                    break;
                case "belnenor_doortype":
                    m_db.UpdateAppendN(sbSql, _dtRow, _fieldName);
                    break;
                // Any field not listed falls through to the A variant, the one used for text
                // columns.
                default:
                    m_db.UpdateAppendA(sbSql, _dtRow, _fieldName);
                    break;
            }

            // Changing ccode always writes gcode too, after whatever the switch appended.
            if (_fieldName == "ccode")
                m_db.UpdateAppendN(sbSql, _dtRow, "gcode");
            // data_updater is appended on every call, so the statement always has at least one
            // assignment even when the switch appended nothing.
            m_db.UpdateAppendN(sbSql, _dtRow, "data_updater");
            // The key value is read from the row, which InsertRow filled from GetLastInsertID.
            sbSql.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sql += sbSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // For the data_updated case the database time is kept and the local copy is left as it
            // was; every other field stamps the local clock.
            if (_fieldName != "data_updated")
                _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            if (GVar.ConfigDB.AddonAllalor)
            {
                UpLoadFile(_dtRow);
                // The configuration value read under this key is parsed with int.Parse, so a
                // non-numeric setting throws; the stock resync runs only when it is 1 and the
                // saved field is ordstate.
                if (int.Parse(GVar.ConfigDB.GetValue("무토재고연동신방식", "0")) == 1)
                {
                    if (_fieldName == "ordstate")
                    {
                        UpdateKeepQty_Allalor((int)_dtRow[KeyField]);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 배송지 정보를 업데이트한다.
        /// </summary>
        /// <param name="_dtRow">업데이트할 row</param>
        /// <param name="_isCheckedValidity">유효성 체크를 했는지 여부</param>
        /// <returns>업데이트 성공 시 true, 아니면 false를 반환한다.</returns>
        public bool UpdateConsignee(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            string sql;
            StringBuilder sbSql = new StringBuilder();

            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // Only the delivery-address group, tracking_number and data_updater are written; other
            // order fields in the row are left as stored.
            m_db.UpdateAppendA(sbSql, _dtRow, "consignee_name");
            m_db.UpdateAppendA(sbSql, _dtRow, "tracking_number");
            m_db.UpdateAppendA(sbSql, _dtRow, "consignee_telno");
            m_db.UpdateAppendA(sbSql, _dtRow, "consignee_hpno");
            m_db.UpdateAppendA(sbSql, _dtRow, "consignee_zipcode");
            m_db.UpdateAppendA(sbSql, _dtRow, "consignee_addr_m");
            m_db.UpdateAppendA(sbSql, _dtRow, "consignee_addr_d");
            m_db.UpdateAppendA(sbSql, _dtRow, "transport_msg");
            m_db.UpdateAppendN(sbSql, _dtRow, "data_updater");
            sbSql.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sql += sbSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0) // 수정실패.
                return false;

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }


        /// <summary>
        /// 지정한 Primary key의 row를 삭제한다.
        /// </summary>
        /// <param name="_code">삭제할 Primary key.</param>
        /// <param name="_isCheckedValidity">유효성체크를 수행했는지 여부.</param>
        /// <returns>정상적으로 삭제되었는지 여부.</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!IsValidDelete(_code))
                    return false;

            // Deletes by key alone, without checking for detail rows; zero affected rows shows the
            // delete-failure message and returns false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 유효성 체크. 입력된 값들이 유효한 값인지 체크한다.
        /// </summary>
        /// <param name="_saveMode">저장 모드.</param>
        /// <param name="_dtRow">검사할 데이터 row.</param>
        /// <returns>유효하면 true 아니면 false</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Checks run in sequence and stop at the first failure, so only one problem is
            // reported per call; the base checks run first.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00481, "orddate", _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str03693, "deliverydate", _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00705, "ccode", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str00482, "remarks", _dtRow, 500))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str00520, "consignee_name", _dtRow, 70))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str02083, "consignee_zipcode", _dtRow, 7))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str03689, "consignee_addr_m", _dtRow, 150))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str03691, "consignee_addr_d", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str03690, "consignee_telno", _dtRow, 20))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str03692, "consignee_hpno", _dtRow, 20))
                return false;

            // The transport_msg limit depends on configuration: 200 characters under Allalor, 500
            // for the two listed database users, 100 otherwise. The Allalor test comes first, so
            // it decides the limit even for those users.
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (!IsValidCaseMaxLength(Properties.Resources.Str00522, "transport_msg", _dtRow, 200))
                    return false;
            }
            else if (GVar.Db.DbUser == "shop_user_a" || GVar.Db.DbUser == "shop_user_b")	//배차 메모 길이 늘림
            {
                if (!IsValidCaseMaxLength(Properties.Resources.Str00522, "transport_msg", _dtRow, 500))
                    return false;

            }
            else
            {
                if (!IsValidCaseMaxLength(Properties.Resources.Str00522, "transport_msg", _dtRow, 100))
                    return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00519, "tracking_number", _dtRow, 50))
                return false;

            // belnenor_memo is checked whenever the Belnenor addon is on, in either mode, although
            // InsertRow writes it only for SALE.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                if (!IsValidCaseMaxLength(Properties.Resources.Str02312, "belnenor_memo", _dtRow, 500))
                    return false;
            }

            // The zip format check runs after the length check, so a value over 7 characters is
            // reported as too long rather than as a bad format.
            if (!IsValidFormat(MjLib.DataVerify.IsValidZipCode, Properties.Resources.Str02083, "consignee_zipcode", _dtRow, true))
                return false;

            return true;
        }

        /// <summary>
        /// 해당 Code를 삭제가 가능한지 여부
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            // No checks beyond the base class are added; the override keeps the same result.
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }

        /// <summary>
        /// DataRow를 새로 만든다. 해당 테이블 컬럼명으로 초기화된 값이 지정된다.
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Returns the base row unchanged; no column defaults are set here.
            DataRow rowBase = base.GetNewRow(_dtTable);

            return rowBase;
        }

        /// <summary>
        /// 작성하는 도중 창을 닫아도 프로그램 종료 시 전표가 자동 삭제되도록 한다.
        /// </summary>
        public void DeleteEmptyMaster(int _midx)
        {
            string strSql;

            // The attachment is deleted before the master row, and only when the slip has no
            // detail rows. An empty path skips the file step.
            if (GVar.ConfigDB.AddonAllalor)
            {
                string strFilePath = string.Empty;
                // The lookup returns the attachment path only while the slip has no detail rows,
                // using the same NOT EXISTS condition as the delete below, so a file is never
                // removed for a slip that survives.
                strFilePath = m_db.ExecuteScalar("SELECT a.attachment_moto FROM " + this.TableName + " AS a WHERE a.midx = " + _midx.ToString() + " AND NOT EXISTS (SELECT 1 FROM " + TABLE_DET_NAME + " AS b WHERE a.midx = b.midx)", true);
                if (strFilePath != "")
                    ModFtpFile.FileDelete(strFilePath, _midx.ToString(), 1, m_bizMode);  //첨부파일 삭제
            }

            // Removes the master only when no detail row shares its midx; for midx 120 with zero
            // detail rows the row is deleted, with one or more it stays and nothing is reported.
            strSql = string.Format(@"DELETE a FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)",
                    TABLE_NAME, _midx, TABLE_DET_NAME);

            m_db.ExecuteNonQuery(strSql);
        }
        /// <summary>
        /// 최근 1년간 거래처의 미출고 주문 금액 합계를 구한다.
        /// </summary>
        public static double GetWaitOrderAmount(Database _db, BizMode _bizMode, int _custCode)
        {
            // The window is 365 days back from today's date, and orddate on the boundary day
            // counts because the filter uses >=.
            DateTime startDate = DateTime.Today.AddDays(-365);

            StringBuilder query = new StringBuilder();
            // Sums tot_amt over detail lines whose out_tot_qty is 0, for master rows of the given
            // customer ordered within the window; partly shipped lines are excluded.
            query.AppendFormat(@"SELECT SUM(d.tot_amt)");
            query.AppendFormat(@" FROM {0} AS m", TABLE_NAMES[(int)_bizMode]);
            query.AppendFormat(@" INNER JOIN {0} AS d ON m.midx = d.midx", TABLE_DET_NAMES[(int)_bizMode]);
            query.AppendFormat(@" WHERE m.orddate >= '{0}'", DateTimeUtil.GetDate(startDate));
            query.AppendFormat(@" AND m.ccode = {0}", _custCode);
            query.AppendFormat(@" AND d.out_tot_qty = 0");

            object result = _db.ExecuteScalarObject(query.ToString());
            // SUM over no matching rows yields NULL, which is returned as 0 so callers can compare
            // the amount directly.
            if (result == null || result == DBNull.Value)
                return 0;

            return (double)result;
        }

        /// <summary>
        /// 첨부 파일 업로드
        /// </summary>
        private void UpLoadFile(DataRow _dtRow, bool _bMutilSaveYn = false)
        {
            // Returns at once without the Allalor addon, although both callers already test the
            // flag.
            if (!GVar.ConfigDB.AddonAllalor)
                return;
            
            bool _bChangeYn = false;

            // An upload happens only when the row's table has an attachment_moto_change column and
            // its value parses to 1; rows from tables without that column are skipped.
            if (_dtRow.Table.Columns.Contains("attachment_moto_change"))
            {
                //파일 경로 변경
                if (!_bChangeYn && int.Parse(_dtRow["attachment_moto_change"].ToString()) == 1)
                    _bChangeYn = true;

                //파일 경로 변경 process
                if (_bChangeYn)
                    ModFtpFile.Upload(_dtRow, _bMutilSaveYn, 1, m_bizMode);
            }
        }

        /// <summary>
        /// 재고 연동(자체 키핑재고처리)
        /// </summary>
        /// <param name="_iMidx"></param>
        private void UpdateKeepQty_Allalor(int _iMidx)
        {
            string strSql = string.Empty;
            DataTable dtInfo = null;

            // Collects each distinct warehouse code and product code pair on the slip, so a
            // product on several lines is resynced once per warehouse.
            strSql = @"SELECT a.ocode,  b.pcode";
            strSql += @" FROM " + this.TABLE_NAME + " AS a";
            strSql += @" INNER JOIN " + this.TABLE_DET_NAME + " AS b ON a.midx = b.midx";
            strSql += @" WHERE";
            strSql += @" a.midx = " + _iMidx.ToString();
            strSql += @" GROUP BY a.ocode, b.pcode";

            dtInfo = GVar.Db.GetDataTable(strSql, true, false);

            // A null table means the query gave no result and nothing is resynced.
            if (dtInfo == null)
                return;
                
            if (dtInfo.Rows.Count > 0)
            {
                string strGodoProdQtyYn = string.Empty;
                for (int i = 0; i < dtInfo.Rows.Count; i++)
                {
                    DataRow dr = dtInfo.Rows[i];
                    // The string returned by the first stock update is passed on to the Cafe24
                    // update, so the two calls for a pair must run in this order.
                    strGodoProdQtyYn = StockCurrentTable.UpdateGodoProdQty_Allalor(GVar.Db, (int)dr["pcode"], (int)dr["ocode"], false);

                    if (GVar.ConfigDB.AddonCafe24)
                        StockCurrentTable.UpdateCafe24ProdQty_Allalor(GVar.Db, (int)dr["pcode"], (int)dr["ocode"], strGodoProdQtyYn, false);
                }
            }
				
        }

        /// <summary>
        /// Sets the shipping approval flag on a sales master row, always against sale_ord_m
        /// whatever mode this instance was built with, and returns the number of master rows
        /// affected.
        /// </summary>
        public int HanOrderApprovalUpdate(int _midx, int _iApproval ) {
            string strSql = string.Empty;
            int iExResult = 0;

            strSql = @"UPDATE sale_ord_m AS a";
            strSql += @" SET";
            strSql = strSql + " a.ship_approval = " + _iApproval.ToString();
            // An approval of 0 clears the approval time; any other value, not just 1, stamps the
            // current database time.
            if (_iApproval == 0)
            {
                strSql += @", a.approval_datatime = null";
            } else
            {
                strSql += @", a.approval_datatime = now()";
            }            
            // Assigning data_updated to itself keeps the stored value, so an approval change
            // leaves the row's last-updated time where it was.
            strSql += @" , a.data_updated = a.data_updated ";
            strSql += @" WHERE";
            strSql = strSql + " a.midx = " + _midx.ToString();

            iExResult = m_db.ExecuteNonQuerySilent(strSql);

            //일반승인은 수량도 같이 승인줘야함
            if ( (_iApproval == 1) && (iExResult > 0) )
            {
                // Only when the value is 1 and the master update hit a row are detail quantities
                // copied into approval_qty, and only for lines still NULL, so quantities approved
                // earlier are kept.
                strSql = @"UPDATE sale_ord_d AS a";
                strSql += @" SET";
                strSql += @" a.approval_qty = a.qty";
                strSql += @" WHERE";
                strSql += @" a.approval_qty IS NULL";
                strSql = strSql + " AND a.midx = " + _midx.ToString();

                m_db.ExecuteNonQuerySilent(strSql);
            }

            // The count comes from the master update alone; the detail update's result is not
            // checked or returned.
            return iExResult;
        }

        public void combinationMasterYn( int _midx ) {
        }
    }
}
