using System;
using System.Data;
using System.Globalization;
using System.Text;

using MjLib.DB;
using J3Main.Properties;
using J3Main;


namespace J3Main.DbObject
{
    /// <summary>
    /// 포인트 적립 및 차감 작업시 Mapping되는 DB TABLE : point_edit => Mapping Class
    /// </summary>
    class PointEditTable : TableBase
    {
        /// <summary>
        /// Point history rows are keyed by nidx, which the database assigns on insert; InsertPoint
        /// writes it back into the row afterwards.
        /// </summary>
        private const string TABLE_NAME = "point_edit";     // 해당 Class에서 사용할 Table명
        private const string CODE_FIELD = "nidx";           // 해당 Class에서 사용할 PK 필드명

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db">사용할 Database 객체</param>
        public PointEditTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD) { }


        /// <summary>
        /// 행을 DB에 추가
        /// </summary>
        /// <param name="_dtRow">추가할 행</param>
        /// <param name="_isCheckedValidity">유효성검사를 이미 한 경우 true (중복유효성 처리방지)</param>
        /// <returns>성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Order matters: the history row is written first, then the customer balance, then the
            // office balance. A failure partway returns false without undoing the earlier writes.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;
            // 포인트 내역 테이블에 저장
            if (InsertPoint(_dtRow) != true) return false;
            // 고객 테이블에 고객 프로파일 포인트 업데이트            
            if (IUpdateCustomersPoint(_dtRow) != true) return false;

            // The office balance receives the same signed amount as the history row, so a negative
            // point value lowers it.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                int nOfficeCode = GMod.ConvertToInt(_dtRow["ccode"]);
                int nCodeCode = GMod.ConvertToInt(_dtRow["ocode"]);
                double dPoint = GMod.ConvertToDouble(_dtRow["point"]);
                // Example: saving point -300 passes -300 here, and cur_pt of the customer falls by
                // 300 as well.
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, nOfficeCode, nCodeCode, "pt", +dPoint);
            }
            return true;
        }

        /// <summary>
        /// 포인트 적립 및 차감 내역 테이블에 데이터 저장
        /// </summary>
        /// <param name="_dtRow">row</param>
        /// <returns></returns>
        private bool InsertPoint(DataRow _dtRow)
        {
            string sql;
            StringBuilder sqlVal_dtRow = new StringBuilder();
            sql = "INSERT INTO point_edit (dealdate, ccode, ocode, point, remarks, data_created, data_creator, data_updater) VALUES (";            
            // dealdate is normalised to yyyy-MM-dd text before it is quoted into the statement.
            m_db.InsertAppendA(sqlVal_dtRow, GMod.ConvertToDateTimeString(_dtRow["dealdate"].ToString(), "yyyy-MM-dd"));
            m_db.InsertAppendN(sqlVal_dtRow, _dtRow["ccode"]);
            m_db.InsertAppendN(sqlVal_dtRow, _dtRow["ocode"]);
            m_db.InsertAppendN(sqlVal_dtRow, _dtRow["point"]);
            m_db.InsertAppendA(sqlVal_dtRow, _dtRow["remarks"]);
            // NOW() goes through the unquoted append so the server evaluates it rather than
            // storing the literal text.
            m_db.InsertAppendN(sqlVal_dtRow, "NOW()");
            m_db.InsertAppendN(sqlVal_dtRow, _dtRow["data_creator"]);
            m_db.InsertAppendN(sqlVal_dtRow, _dtRow["data_updater"]);
            sqlVal_dtRow.Append(")");
            sql += sqlVal_dtRow.ToString();
            // Zero affected rows counts as failure, so the balance update that follows is skipped.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            // The key read back here is the one later edits use in their WHERE clause on nidx.
            int AutoCode = m_db.GetLastInsertID();                          // AutoCode 값을 Parameter에 할당
            _dtRow[KeyField] = AutoCode;
            return true;
        }

        /// <summary>
        /// 포인트 수정시 고객 테이블에 고객 프로파일 포인트 업데이트
        /// </summary>
        /// <param name="_dtRow">row</param>
        /// <returns></returns>
        private bool IUpdateCustomersPoint(DataRow _dtRow)
        {
            string sql = string.Empty;
            double dTotal = 0;
            // The balance is looked up by the row's code column, while the office balance uses
            // ccode and ocode.
            string sCode = ToCustomerCode(_dtRow["code"]);
            // 고객 테이블의 포인트를 가져옴
            sql = "select cur_pt from customers where code = " + sCode;
            // Throws if the customer does not exist or cur_pt is null, because ExecuteScalar then
            // yields nothing parseable.
            dTotal = double.Parse(m_db.ExecuteScalar(sql, false).ToString());

            
            // New balance is the stored cur_pt plus this row's point. Example: 1200 + (-200) =
            // 1000.
            dTotal = dTotal + double.Parse(_dtRow["point"].ToString());

            sql = string.Empty;
            sql = " UPDATE customers SET ";
            // data_updated is assigned to itself so a balance change leaves the customer's
            // last-modified value as it was.
            sql = sql + " cur_pt = " + dTotal.ToString() + ", data_updated = data_updated "
                + "where code = " + sCode;

            // Only a negative result counts as failure here. Zero affected rows is accepted
            // because the value may be unchanged.
            if (m_db.ExecuteNonQuery(sql) < 0)
            {
                return false;
            }

            // 매장설정
            if (GVar.ConfigDB.AddonShopManage)
            {
                // Shop-level point totals are recalculated after cur_pt changes, so this call must
                // follow the UPDATE.
                CustomerShopTable.SetShopCurPoint(m_db, sCode);
            }

            return true;
        }

        /// <summary>
        /// 고객 코드를 정수 문자열로 변환
        /// </summary>
        /// <param name="_value">고객 코드 값</param>
        /// <returns>정수 형식의 고객 코드</returns>
        private static string ToCustomerCode(object _value)
        {
            // Formatting and parsing with the invariant culture and long.Parse ensure only a plain
            // integer is spliced into the SQL; anything else throws before a query runs.
            string sValue = Convert.ToString(_value, CultureInfo.InvariantCulture);
            return long.Parse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 테이블 Row 1개를 Update
        /// </summary>
        /// <param name="_dtRow">갱신할 Row객체</param>
        /// <param name="_isCheckedValidity">유효성검사를 이미 한 경우 true (중복유효성 처리방지)</param>
        /// <returns>성공여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // The row must carry oldpoint, the point value before the edit, because both balance
            // updates use the difference.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            if (!UpdatePoint(_dtRow)) return false;
            if (!UUpdateCustomersPoint(_dtRow)) return false;

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                int nOfficeCode = GMod.ConvertToInt(_dtRow["ccode"]);
                int nCodeCode = GMod.ConvertToInt(_dtRow["ocode"]);
                double dOldPoint = GMod.ConvertToDouble(_dtRow["oldpoint"]);
                double dNewPoint = GMod.ConvertToDouble(_dtRow["point"]);
                // Only the change is applied. Example: oldpoint 500 edited to 800 adds +300.
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, nOfficeCode, nCodeCode, "pt", -dOldPoint + dNewPoint);
            }
            return true;
        }
        
        /// <summary>
        /// update 포인트 내역 테이블에 데이터 저장
        /// </summary>
        /// <param name="_dtRow">row</param>
        /// <returns></returns>
        private bool UpdatePoint(DataRow _dtRow)
        {
            string sql;

            StringBuilder sqlVal_dtRow = new StringBuilder();

            sql = "UPDATE point_edit SET ";

            m_db.UpdateAppendA(sqlVal_dtRow, _dtRow, "dealdate");
            m_db.UpdateAppendN(sqlVal_dtRow, _dtRow, "ccode");
            m_db.UpdateAppendN(sqlVal_dtRow, _dtRow, "ocode");
            m_db.UpdateAppendN(sqlVal_dtRow, _dtRow, "point");
            m_db.UpdateAppendA(sqlVal_dtRow, _dtRow, "remarks");
            m_db.UpdateAppendN(sqlVal_dtRow, _dtRow, "data_updater");
            // The key value is appended unquoted, so KeyField must already hold the numeric nidx
            // assigned on insert.
            sqlVal_dtRow.AppendFormat(" WHERE {0} = {1}", KeyField, _dtRow[KeyField]);
            sql += sqlVal_dtRow.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// update 포인트 수정시 고객 테이블에 고객 프로파일 포인트 업데이트
        /// </summary>
        /// <param name="_dtRow">row</param>
        /// <returns></returns>
        private bool UUpdateCustomersPoint(DataRow _dtRow)
        {
            string sql = string.Empty;
            double dTotal = 0;
            double d_oldPoint = 0;
            double d_newPoint = 0;
            string sCode = ToCustomerCode(_dtRow["code"]);
            // 고객 테이블의 포인트를 가져옴
            sql = "select cur_pt from customers where code = " + sCode;
            double _dTotal = double.Parse(m_db.ExecuteScalar(sql, false).ToString());
            // 지우려는 포인트
            d_oldPoint = double.Parse(_dtRow["oldpoint"].ToString());
            // 수정시 변경된 포인트
            d_newPoint = double.Parse(_dtRow["point"].ToString());
            // Example: cur_pt 1000, oldpoint 500, point 800 gives 1000 - 500 + 800 = 1300.
            dTotal = _dTotal - d_oldPoint + d_newPoint;
       
            sql = string.Empty;
            sql = " UPDATE customers SET ";
            sql = sql + " cur_pt = " + dTotal.ToString() + ", data_updated = data_updated "
                + "where code = " + sCode;

            if (m_db.ExecuteNonQuery(sql) < 0)
            {
                return false;
            }

            // 매장설정
            if (GVar.ConfigDB.AddonShopManage)
            {
                CustomerShopTable.SetShopCurPoint(m_db, sCode);
            }

            return true;
        }

        /// <summary>
        /// 테이블 Row 1개를 Delete
        /// </summary>
        /// <param name="_code">제거할 Row에 대한 PK필드 값</param>
        /// <param name="_isCheckedValidity">유효성검사를 이미 한 경우 true (중복유효성 처리방지)</param>
        /// <returns>성공여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {

            // Returns true without touching the database; deletions that must adjust balances go
            // through DeleteRowNew.
            return true;
        }

        /// <summary>
        /// 삭제할 frmOfficeCustomerSale의 point_edite_idex
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_ccode"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public bool DeleteRowNew(string _code, string _ccode, bool _isCheckedValidity = false)
        {
            // The row is read before the delete because its point, ccode and ocode are needed
            // afterwards to reverse the balances. If the row is missing, dr is null and the next
            // line throws.
            DataRow dr = m_db.GetDataRow(TABLE_NAME, CODE_FIELD, _code, true); //  삭제 할 행이 가진 point 값 가져 오기 (포인트 적립 내역 테이블)
            double dEdit_Pt = 0;
            dEdit_Pt = GMod.ConvertToDouble(dr["point"]); // 포인트 적립 내역의 point 값

            // Validation runs after the read, so a missing row fails before IsValidDelete is
            // reached.
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            if (m_db.ExecuteDeleteN(TABLE_NAME, CODE_FIELD, _code) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            // 고객 테이블에 고객 프로파일 포인트에서 차감
            if (DUpdateCustomersPoint(_ccode, dEdit_Pt) != true) return false;

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                int nOfficeCode = GMod.ConvertToInt(dr["ccode"]);
                int nCodeCode = GMod.ConvertToInt(dr["ocode"]);
                double dOldPoint = GMod.ConvertToDouble(dr["point"]);
                // The deleted row's full point value is reversed. Example: a deleted +400 entry
                // passes -400.
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, nOfficeCode, nCodeCode, "pt", -dOldPoint);
            }
            return true;
        }

        /// <summary>
        /// 포인트 수정시 고객 테이블에 고객 프로파일 포인트 업데이트
        /// </summary>
        /// <param name="_code">고객 코드</param>
        /// <param name="_dEdit_Pt">포인트 적립 내역 포인트</param>
        /// <returns></returns>
        private bool DUpdateCustomersPoint(string _code, double _dEdit_Pt)
        {
            string sql = string.Empty;
            double dTotal = 0;
            string sCode = ToCustomerCode(_code);
            // 고객 테이블의 포인트를 가져옴
            sql = "select cur_pt from customers where code = " + sCode;
            // Removing an entry subtracts its signed point. Example: cur_pt 1000 less a -200 entry
            // gives 1200.
            dTotal = double.Parse(m_db.ExecuteScalar(sql, false).ToString()) - _dEdit_Pt;

            sql = string.Empty;
            sql = " UPDATE customers SET ";
            sql = sql + " cur_pt = " + dTotal.ToString() + ", data_updated = data_updated "
                + "where code = " + sCode;

            if (m_db.ExecuteNonQuery(sql) < 0)
            {
                return false;
            }

            // 매장설정
            if (GVar.ConfigDB.AddonShopManage)
            {
                CustomerShopTable.SetShopCurPoint(m_db, sCode);
            }

            return true;
        }

    /// <summary>
    /// 작업 내용과 Row 정보를 이용해 유효성검사 진행
    /// </summary>
    /// <param name="_saveMode">작업내용: 추가, 수정</param>
    /// <param name="_dtRow">Row 정보</param>
    /// <returns>성공여부</returns>
    public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            if (!IsValidCaseRequired(Resources.Str01646, "dealdate", _dtRow)) return false;            // 적용일은(는) 필수 입력입니다.
            if (!IsValidCaseRequired(Resources.Str01645, "point", _dtRow)) return false;               // 적립/차감 포인트은(는) 필수 입력입니다.
            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100)) return false;       // 비고은(는) 100자을(를) 초과할 수 없습니다.

            // 유효성검사 
            if (_saveMode == SaveMode.ADDNEW)
            {
                // The nidx key is normally empty on insert; uniqueness is only checked when a key
                // was supplied.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseUniq(Resources.Str00270, KeyField, _dtRow, false, false, _saveMode)) return false;         // 이미 등록된 코드 입니다.
                }
            }

            return true;
        }

        /// <summary>
        /// 삭제할 Row에 대한 유효성 검사
        /// </summary>
        /// <param name="_code">삭제할 Row에 대한 PK필드 값</param>
        /// <returns>성공여부</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 신규 Row를 생성
        /// </summary>
        /// <param name="_dtTable">참조를 위한 테이블</param>
        /// <returns>생성된 객체</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// 선택한 고객의 포인트 적립 타입 가져오기
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_ccode">고객 번호</param>
        /// <returns>포인트 적립 타입</returns>
        public static int GetPointType(Database _db, int _ccode)
        {
            int nPointType = 0;

            string sqlText = string.Format("SELECT pt_index FROM customers WHERE code = {0}", _ccode);
            DataTable dtTemp = _db.GetDataTable(sqlText);
            if (dtTemp == null || dtTemp.Rows.Count == 0)
            {
                return nPointType;
            }

            // Throws if pt_index is null, since an empty string does not parse.
            nPointType = int.Parse(dtTemp.Rows[0]["pt_index"].ToString());
            return nPointType;
        }

        /// <summary>
        /// 선택한 상품의 포인트 지급율 가저오기
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_pcode">품목 번호</param>
        /// <returns>포인트 지급율</returns>
        public static double GetProdtPointRate(Database _db, int _pcode, int _ocode)
        {
            double dPointRate = 0;

            string sqlText = string.Format("SELECT pointrate FROM product_d WHERE pcode = {0} and  ocode = {1}", _pcode, _ocode);
            DataTable dtTemp = _db.GetDataTable(sqlText);
            if (dtTemp == null || dtTemp.Rows.Count == 0)
            {
                return dPointRate;
            }

            // Stored as a percentage and returned as a fraction. Example: 5 becomes 0.05. A null
            // or empty rate counts as 0.
            dPointRate = double.Parse(string.IsNullOrEmpty(dtTemp.Rows[0]["pointrate"].ToString()) == true ? "0" : dtTemp.Rows[0]["pointrate"].ToString()) / 100;
            return dPointRate;
        }

        /// <summary>
        /// 선택한 거래처의 포인트 지급율 가저오기
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_ccode">거래처</param>
        /// <param name="_ptcash">현금포인트 적립률</param>
        /// <param name="_ptcard">카드포인트 적립률</param>
        /// <returns>포인트 지급율</returns>
        public static void GetCustomerPointRate(Database _db, int _ccode, out double _ptcash, out double _ptcard)
        {
            _ptcash = 0;
            _ptcard = 0;

            string sqlText = string.Format("SELECT pt_cash, pt_card FROM customers WHERE code = {0}", _ccode);
            // For these two database users the rates come from shop_point, reached through the
            // customer's mb_lv in customers_s, rather than from customers.
            if (GVar.Db.DbUser.Equals("demo_user1") || GVar.Db.DbUser.Equals("demo_user2"))
            {
                sqlText = "";
                sqlText = "SELECT a.pt_index, c.pt_cash, c.pt_card";
                sqlText += " FROM customers AS a";
                sqlText += " INNER JOIN customers_s AS b on a.code=b.ccode";
                sqlText += " INNER JOIN shop_point AS c on b.mb_lv=c.idx";
                sqlText += string.Format(" WHERE a.code={0}",_ccode);
            }

            DataTable dtTemp = _db.GetDataTable(sqlText);
            // If no row is found, both out values stay 0.
            if (dtTemp == null)
            {
                return;
            }

            if(dtTemp.Rows.Count == 0)
            {
                return;
            }

            _ptcash = double.Parse(dtTemp.Rows[0]["pt_cash"].ToString());
            _ptcard = double.Parse(dtTemp.Rows[0]["pt_card"].ToString());
        }
    }
}
