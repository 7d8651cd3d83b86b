using System;
using System.Data;
using J3Main.Properties;
using MjLib.DB;
using System.Text;

namespace J3Main.DbObject
{
    /// <summary>
    /// 발주함 장바구니(스케쥴 수주 임시) 마스터: Han 애드온이 만드는 han_sale_imsi_m
    /// </summary>
    class HanSaleImsiMstTable : TableBase
    {
        #region ▶ FIELD

        const string TABLE_NAME = "han_sale_imsi_m";
        const string TABLE_DET_NAME = "han_sale_imsi_d";
        const string CODE_FIELD = "midx";

        #endregion


        public HanSaleImsiMstTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }


        #region ▶ CREATE

        #region INSERT

        /// <summary>
        /// 자료를 추가하고 자동 증가된 코드번호를 새로 생성해 DataRow 에 반환한다.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }
                      
            var sbQuery = new StringBuilder();
            string sQuery;
            sQuery = string.Format(@"INSERT INTO {0}", TABLE_NAME);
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

            string strDatetime = string.Empty;
            strDatetime = DateTime.Parse(_dtRow["close_datatime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            m_db.InsertAppendA(sbQuery, strDatetime);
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
            _dtRow.AcceptChanges();


            return true;
        }
        #endregion

        #endregion

        #region ▶ VALIDITY
        /// <summary>
        /// 입력값 유효성 점검
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {

            #region 기초 유효성 점검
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


            if (!IsValidFormat(MjLib.DataVerify.IsValidZipCode, Resources.Str02083 /* '우편번호' */, "consignee_zipcode", _dtRow, true))
            {
                return false;
            }

            #endregion

            return true;
        }

        #endregion

        #region ▶ SUPPORT METHODS

        /// <summary>
        /// 상세가 없는 마스터 삭제
        /// </summary>
        /// <param name="_midx"></param>
        public void DeleteEmptyMaster(int _midx)
        {
            string sQuery = string.Empty;

            if (m_db.GetRowCount(TABLE_DET_NAME, "midx = " + _midx.ToString(), true) == 0)
            {
                sQuery = string.Format(@"DELETE FROM {0} WHERE midx = {1} ", TABLE_NAME, _midx);
                m_db.ExecuteNonQuery(sQuery);
            }
        }
        #endregion
    }
}
