/*
 * Stores the header of a temporary sale entry, with its order and delivery dates, customer codes
 * and consignee and shipping details, keyed by an auto-increment midx that the database generates.
 * InsertRow writes all header columns at once and reads the generated midx back into the row.
 * UpdateField saves one chosen column at a time, together with data_updater. The detail table name
 * is kept so that DeleteEmptyMaster can count the lines pointing at a header and remove the header
 * once none are left. A subclass can reuse all of this for another pair of header and detail
 * tables through the protected constructor.
 */
using System;
using System.Data;
using System.Windows;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using System.Text;

namespace J3Main.DbObject
{
    /// <summary>
    /// obtedor 매출입력 임시 테이블 
    /// </summary>
    class ObtedorSaleImsiMstTable : TableBase
    {
        #region ▶ FIELD

        const string TABLE_NAME = "obtedor_sale_imsi_m";
        const string TABLE_DET_NAME = "obtedor_sale_imsi_d";
        const string CODE_FIELD = "midx";

        #endregion


        /// <summary>
        /// The detail table DeleteEmptyMaster counts against; set once in the constructor and never
        /// changed.
        /// </summary>
        readonly string m_sDetTableName;

        /// <summary>
        /// Pairs the fixed header table with its fixed detail table.
        /// </summary>
        public ObtedorSaleImsiMstTable(Database _db) : this(_db, TABLE_NAME, TABLE_DET_NAME)
        {

        }

        // 같은 모양의 다른 장바구니 (발주함의 han_sale_imsi_m/_d)
        protected ObtedorSaleImsiMstTable(Database _db, string _tableName, string _detTableName) : base(_db, _tableName, CODE_FIELD, true)
        {
            m_sDetTableName = _detTableName;
        }


        #region ▶ CREATE

        #region INSERT

        /// <summary>
        /// 자료를 추가하고 자동 증가된 코드번호를 새로 생성해 DataRow 에 반환한다.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // With _isCheckedValidity true, IsValidInput is skipped; any failure returns false
            // with nothing written.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }
                      
            var sbQuery = new StringBuilder();
            string sQuery;
            // The 24 column names here and the 24 values appended below must match in order. The
            // two dates use the D appender, text columns the A appender, and codes and numbers the
            // N appender.
            sQuery = string.Format(@"INSERT INTO {0}", TableName);
            sQuery += " (orddate, deliverydate, route, ordstate, ccode, ocode, charge_code, input_type, remarks, gcode, consignee_name, ";
            sQuery += " consignee_zipcode, consignee_addr_m, consignee_addr_d, consignee_telno, consignee_hpno, transport_msg, ";
            sQuery += " freight_term, tracking_number, s_nidx, close_datatime, data_created, data_creator, data_updater";
            sQuery += ") VALUES (";
            m_db.InsertAppendD(sbQuery, _dtRow["orddate"]);
            m_db.InsertAppendD(sbQuery, _dtRow["deliverydate"]);
            m_db.InsertAppendN(sbQuery, _dtRow["route"]);
            m_db.InsertAppendN(sbQuery, _dtRow["ordstate"]);
            m_db.InsertAppendN(sbQuery, _dtRow["ccode"]);
            m_db.InsertAppendN(sbQuery, _dtRow["ocode"]);
            m_db.InsertAppendN(sbQuery, _dtRow["charge_code"]);
            m_db.InsertAppendN(sbQuery, _dtRow["input_type"]);
            m_db.InsertAppendA(sbQuery, _dtRow["remarks"]);
            m_db.InsertAppendN(sbQuery, _dtRow["gcode"]);
            m_db.InsertAppendA(sbQuery, _dtRow["consignee_name"]);
            m_db.InsertAppendA(sbQuery, _dtRow["consignee_zipcode"]);
            m_db.InsertAppendA(sbQuery, _dtRow["consignee_addr_m"]);
            m_db.InsertAppendA(sbQuery, _dtRow["consignee_addr_d"]);
            m_db.InsertAppendA(sbQuery, _dtRow["consignee_telno"]);
            m_db.InsertAppendA(sbQuery, _dtRow["consignee_hpno"]);
            m_db.InsertAppendA(sbQuery, _dtRow["transport_msg"]);
            m_db.InsertAppendN(sbQuery, _dtRow["freight_term"]);
            m_db.InsertAppendA(sbQuery, _dtRow["tracking_number"]);
            m_db.InsertAppendN(sbQuery, _dtRow["s_nidx"]);

            // close_datatime must hold a value DateTime.Parse can read, because DBNull or empty
            // becomes an empty string and Parse throws instead of returning false. The parsed time
            // is reformatted as year-month-day with 24-hour time and appended through the text
            // appender.
            string strDatetime = string.Empty;
            strDatetime = DateTime.Parse(_dtRow["close_datatime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            m_db.InsertAppendA(sbQuery, strDatetime);
            // data_created comes from the database's NOW(); creator and updater are taken from the
            // row as given.
            m_db.InsertAppendN(sbQuery, "NOW()");
            m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbQuery, _dtRow["data_updater"]);
            sbQuery.Append(")");

            sQuery += sbQuery.ToString();

            // 입력 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // 생성된 코드번호 반환 
            int code = m_db.GetLastInsertID();
            _dtRow[KeyField] = code;

            // 테이블 변경시간 
            DateTime dtDataUpdated = DateTime.Now;
            _dtRow["data_updated"] = dtDataUpdated;
            // After a successful insert, the row carries its new key and a local data_updated time
            // and is marked Unchanged.
            _dtRow.AcceptChanges();


            return true;
        }
        #endregion

        #endregion

        #region ▶ UPDATE
        /// <summary>
        /// update by field name
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        public bool UpdateField(DataRow _dtRow, string _fieldName, bool _isCheckedValidity = false)
        {
            // Validation covers the whole row, not just _fieldName, so an invalid value in any
            // other column blocks saving this one column unless the caller passes true.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }


            var sbQuery = new StringBuilder();
            string sQuery;

            sQuery = string.Format(@"UPDATE {0} SET ", TableName);
            // The column name chooses the appender: the two date columns use D and the listed code
            // columns use N. data_updated is set to the database's NOW() instead of a row value.
            // Every other name is written from the row as text. _fieldName is used as the column
            // name, so it must be a real column of the table.
            switch (_fieldName)
            {
                case "orddate":
                case "deliverydate":
                    m_db.UpdateAppendD(sbQuery, _dtRow, _fieldName);
                    break;
                case "route":
                case "ordstate":
                case "ccode":
                case "charge_code":
                case "freight_term":
                case "gcode":
                    m_db.UpdateAppendN(sbQuery, _dtRow, _fieldName);
                    break;
                case "data_updated":
                    m_db.UpdateAppendN(sbQuery, "data_updated", "NOW()");
                    break;
                default:
                    m_db.UpdateAppendA(sbQuery, _dtRow, _fieldName);
                    break;
            }
            
            // Saving ccode also rewrites gcode from the row, so both columns go to the database
            // together from the row's current values.
            if(_fieldName=="ccode")
            {
                m_db.UpdateAppendN(sbQuery, _dtRow, "gcode");
            }            
            
            // data_updater is appended to every update, whichever column was chosen, and the key
            // value limits the statement to one header.
            m_db.UpdateAppendN(sbQuery, _dtRow, "data_updater");
            sbQuery.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sQuery += sbQuery.ToString();

            // 입력 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // 테이블 변경시간 
            if (_fieldName != "data_updated")
            {
                DateTime dtDataUpdated = DateTime.Now;
                _dtRow["data_updated"] = dtDataUpdated;
            }

            _dtRow.AcceptChanges();
            return true;
        }
        #endregion

        #region ▶ DELETE
        /// <summary>
        /// 자료를 삭제한다.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // IsValidDelete only forwards to the base check. This method sends no statement to the
            // detail table, and a failed delete shows a message box and returns false.
            if (!_isCheckedValidity && !IsValidDelete(_code))
            {
                return false;
            }

            // 자료 삭제 실행 
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region ▶ VALIDITY
        /// <summary>
        /// 입력값 유효성 점검
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {

            #region 기초 유효성 점검
            // Base checks run first, then each rule returns false at its first failure. orddate,
            // deliverydate and ccode are required, and text lengths are capped, for example
            // consignee_zipcode at 7 and tracking_number at 50.
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            #endregion

            #region 항목별 유효성 점검
            // 정보 오류: 요청일자 없음
            if (!IsValidCaseRequired(Resources.Str00481 /*주문일자*/, "orddate", _dtRow))
            {
                return false;
            }

            // 정보 오류: 납기일자 없음
            if (!IsValidCaseRequired(Resources.Str03693 /* 배송요청일*/, "deliverydate", _dtRow))
            {
                return false;
            }

           

            // 정보 오류: 거래처명 없음
            if (!IsValidCaseRequired(Resources.Str00705 /* 판매처명*/, "ccode", _dtRow))
            {
                return false;
            }



            // 길이 오류: 비고 글자수가 100을 넘어감
            if (!IsValidCaseMaxLength(Resources.Str00482 /*주문비고*/, "remarks", _dtRow, 100))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00520 /*납품처명*/, "consignee_name", _dtRow, 70))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str02083 /*우편번호*/, "consignee_zipcode", _dtRow, 7))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str03689 /*납품처주소1*/, "consignee_addr_m", _dtRow, 150))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str03691 /*납품처주소2*/, "consignee_addr_d", _dtRow, 100))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str03690 /*납품처전화*/, "consignee_telno", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str03692 /*납품처핸드폰*/, "consignee_hpno", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00519 /*운송장번호*/, "tracking_number", _dtRow, 50))
            {
                return false;
            }


            // The format check comes after the length check, so a zipcode longer than 7 characters
            // fails on length and never reaches IsValidZipCode.
            if (!IsValidFormat(MjLib.DataVerify.IsValidZipCode, Resources.Str02083 /* '우편번호' */, "consignee_zipcode", _dtRow, true))
            {
                return false;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// 자료삭제 유효성 점검
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region ▶ SUPPORT METHODS

        /// <summary>
        /// 새로운 행 추가
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Returns the base row unchanged; no header column gets a default here.
            return base.GetNewRow(_dtTable);
        }
        /// <summary>
        /// 상세가 없는 마스터 삭제
        /// </summary>
        /// <param name="_midx"></param>
        public void DeleteEmptyMaster(int _midx)
        {
            // The header is deleted only when no detail row carries its midx. With two lines still
            // present nothing happens, and once both are gone the call removes the header. The
            // DELETE's result is not checked and nothing is returned.
            string sQuery = string.Empty;

            if (m_db.GetRowCount(m_sDetTableName, "midx = " + _midx.ToString(), true) == 0)
            {
                sQuery = string.Format(@"DELETE FROM {0} WHERE midx = {1} ", TableName, _midx);
                m_db.ExecuteNonQuery(sQuery);
            }
        }
        #endregion
    }
}
