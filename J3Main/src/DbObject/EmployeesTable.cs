/*
 * Reads, validates, inserts, updates and deletes rows of the employees table, and supplies
 * employee names and combo-box lists to other screens. Inserts and updates build SQL text column
 * by column from a DataRow. Add-on columns are included only when the matching configuration
 * switch, or the database-user and admin check, is on, so the load query, the insert and the
 * update must all test the same conditions. Deletion first passes IsValidDelete, which blocks when
 * other rows name the employee as a charge person, creator or updater; only then are dependent
 * schedules and product defaults cleared. Two static fields cache the combo list and are marked
 * stale after each successful insert or update. Names are cached separately in the process-wide
 * memory cache for ten minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib.DB;
using J3Main.Properties;
using System.Data;
using J3Main.BaseClasses;
using System.Text;
using J3Main.Modules;
using System.Runtime.Caching;

namespace J3Main.DbObject
{
    /// <summary>
    /// 사원 테이블
    /// </summary>
    class EmployeesTable : TableBase
    {
        /// <summary>
        /// 테이블 명
        /// </summary>
        private const string TABLE_NAME = "employees";
        /// <summary>
        /// 코드 필드 명
        /// </summary>
        private const string CODE_FIELD = "code";
        /// <summary>
        /// Allowed code range. InsertRow passes CODE_MAX to GetNewCode, and IsValidInput checks a
        /// typed-in code against both ends, so 0 or 10000 is rejected.
        /// </summary>
        public const int CODE_MIN = 1;
        public const int CODE_MAX = 9999;

        /// <summary>
        /// Shared by GetGridComboBoxItems and GetGridComboBoxItemsName. It holds the last loaded
        /// list and is reloaded when null or when the flag below is set. Because it is static, one
        /// copy serves every EmployeesTable instance.
        /// </summary>
        static DataTable m_dtGridComboBoxItems = null;
        /// <summary>
        /// Set to true after a successful insert or update, so the next combo-list call disposes
        /// the cached table and queries again. The loader sets it back to false before reloading.
        /// </summary>
        static bool m_bComboItemsChanged = false;
        public EmployeesTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }

        #region 추가/ 수정/ 삭제

        /// <summary>
        /// DB에 데이터를 추가
        /// </summary>
        /// <param name="_dtRow">추가 데이터 정보</param>
        /// <param name="_isCheckedValidity">데이터 검증 여부</param>
        /// <returns>성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that have already validated pass true to skip this step. Otherwise the
            // ADDNEW rules run, including the range and uniqueness checks on a code typed by the
            // user.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // A result below 1 counts as failure, so no INSERT is sent without a usable code.
            int iNewCode = GetNewCode(_dtRow, CODE_MAX);
            if (iNewCode < 1)
                return false;

            string strQuery = string.Empty;
            StringBuilder sbValues = new StringBuilder();
            // The column list here and the value list below are paired by position only. Any
            // column added, removed or made conditional here needs the same change, in the same
            // order and under the same condition, in the values.
            strQuery = "INSERT INTO employees (code, name, empl_no, ocode, scode, deptcode, ssn, joindate, rejoindate, leavedate, ";
            strQuery += " zipcode, addr_m, addr_d, telno, hpno, hidden, remarks, email, login_id, login_passwd, auth_group_code, ";
            strQuery += " data_created, data_creator, data_updater";
            // Each optional column has twins in the value list, in UpdateRow and in
            // GetSelectQuery. The tenant column needs both a listed database user and an admin
            // login.
            if (GVar.ConfigDB.AddonMarsaYn) strQuery += " , limitday";
            if (GVar.Db.DbUser == "tenant01" || GVar.Db.DbUser == "tenant02" || GVar.Db.DbUser == "tenant03")
                if (GVar.LoginUser.IsAdmin) { strQuery += ", cust_category2 "; }
            if (GVar.ConfigDB.AddonSionsa8904) strQuery += ", price_info_limit";
            if (GVar.ConfigDB.AddonWeblink) strQuery += ", weblinknotiyn";
            strQuery += " ) VALUES (";
            // Values are appended in the same order as the column names above. The generated code
            // is stored, not the row's own code field.
            m_db.InsertAppendN(sbValues, iNewCode);
            m_db.InsertAppendA(sbValues, _dtRow["name"]);
            m_db.InsertAppendA(sbValues, _dtRow["empl_no"]);
            m_db.InsertAppendN(sbValues, _dtRow["ocode"]);
            m_db.InsertAppendN(sbValues, _dtRow["scode"]);
            m_db.InsertAppendN(sbValues, _dtRow["deptcode"]);
            m_db.InsertAppendA(sbValues, _dtRow["ssn"]);
            m_db.InsertAppendD(sbValues, _dtRow["joindate"]);
            m_db.InsertAppendD(sbValues, _dtRow["rejoindate"]);
            m_db.InsertAppendD(sbValues, _dtRow["leavedate"]);
            m_db.InsertAppendA(sbValues, _dtRow["zipcode"]);
            m_db.InsertAppendA(sbValues, _dtRow["addr_m"]);
            m_db.InsertAppendA(sbValues, _dtRow["addr_d"]);
            m_db.InsertAppendA(sbValues, _dtRow["telno"]);
            m_db.InsertAppendA(sbValues, _dtRow["hpno"]);
            m_db.InsertAppendN(sbValues, _dtRow["hidden"]);
            m_db.InsertAppendA(sbValues, _dtRow["remarks"]);
            m_db.InsertAppendA(sbValues, _dtRow["email"]);
            m_db.InsertAppendA(sbValues, _dtRow["login_id"]);
            // With no login id, the password column is written as NULL. Otherwise the plain text
            // in login_passwd is replaced by its SHA-256 hash, quoted by hand because it is passed
            // as ready-made SQL text.
            if (string.IsNullOrEmpty(_dtRow["login_id"].ToString()))
                m_db.InsertAppendN(sbValues, "NULL");
            else
                m_db.InsertAppendN(sbValues, string.Format("'{0}'", MjLib.Crypto.GetSHA256Hash(_dtRow["login_passwd"].ToString())));
            m_db.InsertAppendN(sbValues, _dtRow["auth_group_code"]);
            // NOW() is passed as raw SQL, so the database server's clock sets the creation time.
            m_db.InsertAppendN(sbValues, "NOW()");
            m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);
            if (GVar.ConfigDB.AddonMarsaYn) m_db.InsertAppendN(sbValues, _dtRow["limitday"]);
            if (GVar.Db.DbUser == "tenant01" || GVar.Db.DbUser == "tenant02" || GVar.Db.DbUser == "tenant03")
                if (GVar.LoginUser.IsAdmin) { m_db.InsertAppendN(sbValues, _dtRow["cust_category2"]); }
            if (GVar.ConfigDB.AddonSionsa8904) m_db.InsertAppendN(sbValues, _dtRow["price_info_limit"]);
            if (GVar.ConfigDB.AddonWeblink) m_db.InsertAppendN(sbValues, _dtRow["weblinknotiyn"]);
            sbValues.Append(")");
            strQuery += sbValues.ToString();

            // Zero affected rows counts as failure and leaves the combo cache flag unchanged.
            if (m_db.ExecuteNonQuery(strQuery) <= 0)
                return false;

            // Marks the cached combo list stale, so the new employee appears on the next
            // combo-list call.
            m_bComboItemsChanged = true;
            return true;
        }

        /// <summary>
        /// DB의 데이터를 갱신
        /// </summary>
        /// <param name="_dtRow">갱신 데이터 </param>
        /// <param name="_isCheckedValidity">데이터 검증 여부</param>
        /// <returns>성공 여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Same validation switch as InsertRow, but in EDIT mode, where the code range and code
            // uniqueness checks are skipped.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            string strQuery = string.Empty;
            StringBuilder sbUpdate = new StringBuilder();
            // Each column here is written as a name = value pair taken from the row. The row must
            // therefore carry every column named here, including the add-on ones, as
            // GetSelectQuery produces it under the same configuration.
            strQuery = "UPDATE employees SET ";
            m_db.UpdateAppendA(sbUpdate, _dtRow, "name");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "empl_no");
            m_db.UpdateAppendN(sbUpdate, _dtRow, "ocode");
            m_db.UpdateAppendN(sbUpdate, _dtRow, "scode");
            m_db.UpdateAppendN(sbUpdate, _dtRow, "deptcode");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "ssn");
            m_db.UpdateAppendD(sbUpdate, _dtRow, "joindate");
            m_db.UpdateAppendD(sbUpdate, _dtRow, "rejoindate");
            m_db.UpdateAppendD(sbUpdate, _dtRow, "leavedate");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "zipcode");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "addr_m");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "addr_d");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "telno");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "hpno");
            m_db.UpdateAppendN(sbUpdate, _dtRow, "hidden");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "remarks");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "email");
            m_db.UpdateAppendN(sbUpdate, _dtRow, "data_updater");
            m_db.UpdateAppendN(sbUpdate, _dtRow, "auth_group_code");
            m_db.UpdateAppendA(sbUpdate, _dtRow, "login_id");
            // There are three password cases. An empty login id clears the stored password to
            // NULL. A login id with a typed password stores its SHA-256 hash. A login id with an
            // empty password leaves login_passwd out of the SET list and keeps the stored hash.
            // Because GetSelectQuery loads login_passwd as an empty string, an edit that does not
            // retype the password keeps the old one.
            if (string.IsNullOrEmpty(_dtRow["login_id"].ToString()))
                m_db.UpdateAppendN(sbUpdate, "login_passwd", "NULL");
            else if (!string.IsNullOrEmpty(_dtRow["login_id"].ToString()) && !string.IsNullOrEmpty(_dtRow["login_passwd"].ToString()))
                sbUpdate.AppendFormat(", login_passwd = '{0}'", MjLib.Crypto.GetSHA256Hash(_dtRow["login_passwd"].ToString()));

            // Add-on columns are written only under the same conditions that selected them in
            // GetSelectQuery. If the conditions differed, the row would lack the column.
            if (GVar.ConfigDB.AddonMarsaYn) m_db.UpdateAppendN(sbUpdate, _dtRow, "limitday");
            if (GVar.Db.DbUser == "tenant01" || GVar.Db.DbUser == "tenant02" || GVar.Db.DbUser == "tenant03")
                if (GVar.LoginUser.IsAdmin) { m_db.UpdateAppendN(sbUpdate, _dtRow, "cust_category2"); }
            if (GVar.ConfigDB.AddonSionsa8904) m_db.UpdateAppendN(sbUpdate, _dtRow, "price_info_limit");
            if (GVar.ConfigDB.AddonWeblink) m_db.UpdateAppendN(sbUpdate, _dtRow, "weblinknotiyn");

            // Always written, matching the unconditional a.newordsmsalert in GetSelectQuery.
            m_db.UpdateAppendN(sbUpdate, _dtRow, "newordsmsalert");

            // The key value is taken from the row as loaded and identifies the single employee to
            // update.
            sbUpdate.AppendFormat(" WHERE {0} = {1}", CODE_FIELD, _dtRow[CODE_FIELD]);
            strQuery += sbUpdate.ToString();

            if (m_db.ExecuteNonQuery(strQuery) <= 0)
                return false;

            // Marks the combo cache stale, as after an insert, because a changed name alters the
            // combo display text.
            m_bComboItemsChanged = true;
            return true;
        }

        /// <summary>
        /// DB에 대한 데이터를 삭제
        /// </summary>
        /// <param name="_code">삭제할 사원</param>
        /// <returns>삭제가 잘못되었나 성공적인가</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Unless the caller has already validated, IsValidDelete must pass first. It shows its
            // own messages and stops the delete while other records still refer to this employee.
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;
            #region 삭제 전처리 SQL
            // 담당중인 스케줄 삭제
            m_db.ExecuteDeleteN("schedules", "charge_code", _code);
            //상품 기본 판매 담당자 초기화
            string strQuery = string.Format("UPDATE product_d SET sale_charge_code = '' WHERE sale_charge_code = {0}", ToSqlCode(_code));
            // Runs after the schedule delete and before the employee row is removed, so the
            // employee's default-sale links on product_d are blanked first. The code passes
            // through ToSqlCode, so a non-numeric code becomes NULL and updates nothing, because
            // an = NULL comparison is never true in SQL.
            m_db.ExecuteNonQuery(strQuery);
            #endregion
            // 사원 삭제
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                // Only this final delete is checked. Zero affected rows shows the delete-failure
                // message and returns false.
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 입력된 데이터가 유효한지 확인한다.
        /// </summary>
        /// <param name="_saveMode">데이터 저장 모드</param>
        /// <param name="_dtRow">확인할 데이터</param>
        /// <returns>성공여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Base rules run first. Each check below returns false at the first failure, so the
            // order decides which problem is reported when several exist.
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            // Length limits come first, then required fields, formats, the hidden-flag range and
            // uniqueness. For example, a 31-character name fails here, before any uniqueness
            // lookup runs.
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00138, "name", _dtRow, 30)) return false; // 이름
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00757, "empl_no", _dtRow, 20)) return false; // 사원번호
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00769, "ssn", _dtRow, 14)) return false; // 주민번호
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00292, "zipcode", _dtRow, 7)) return false; // 우편번호
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00293, "addr_m", _dtRow, 150)) return false; // 주소
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00296, "addr_d", _dtRow, 100)) return false; // 나머지 주소
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00185, "telno", _dtRow, 20)) return false; // 전화번호
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00294, "hpno", _dtRow, 20)) return false; // 핸드폰번호
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100)) return false; // 비고
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00191, "email", _dtRow, 50)) return false; // email
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00765, "login_id", _dtRow, 20)) return false; // 로그인 아이디
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str03815, "login_passwd", _dtRow, 40)) return false; // 로그인 비밀번호
            // GetNewRow prefills ocode and scode from the login user, so for new rows these two
            // normally pass unless cleared.
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str00753, "name", _dtRow)) return false; // 사원명
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str01333, "ocode", _dtRow)) return false; // 사업장
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str00984, "scode", _dtRow)) return false; // 창고
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str01781, "deptcode", _dtRow)) return false; // 부서

            // The resident-number format check can be turned off through IsSkipValidation, but its
            // length and uniqueness checks above and below still run.
            if(!IsSkipValidation("ssn"))
                if (!IsValidFormat(MjLib.DataVerify.IsValidJuMinNumb, J3Main.Properties.Resources.Str00769, "ssn", _dtRow, true)) return false; // 주민번호
            if (!IsValidFormat(MjLib.DataVerify.IsValidEmail, J3Main.Properties.Resources.Str00191, "email", _dtRow, true)) return false; // 전자메일
            if (!IsValidFormat(MjLib.DataVerify.IsValidZipCode, J3Main.Properties.Resources.Str00292, "zipcode", _dtRow, true)) return false; // 우편번호

            // hidden must lie between 0 and 1, so only the two flag values are accepted.
            if (!IsValidCaseRange(J3Main.Properties.Resources.Str00766, "hidden", _dtRow, 0, 1)) return false; // 숨김처리

            // Each uniqueness check receives the save mode. login_id passes false for the first
            // flag, where the other fields pass true.
            if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00757, "empl_no", _dtRow, true, true, _saveMode)) return false; // 사원번호       
            if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00769, "ssn", _dtRow, true, true, _saveMode)) return false; // 주민번호
            if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00191, "email", _dtRow, true, true, _saveMode)) return false; // 이메일
            if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00185, "telno", _dtRow, true, true, _saveMode)) return false; // 전화번호
            if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00294, "hpno", _dtRow, true, true, _saveMode)) return false; // 핸드폰번호
            if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00765, "login_id", _dtRow, false, true, _saveMode)) return false; // 프로그램 로그인 아이디

            // Code checks apply only to new rows whose code was typed in; a DBNull code is left to
            // GetNewCode in InsertRow. For example, an entered 0 fails the 1 to 9999 range, and an
            // entered 12 must then also pass the uniqueness check.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseRange(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) return false; // 코드
                    if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode)) return false; // 코드
                }
            }

            return true;
        }
        #region < 관련 자료 존재 확인 함수 >
        /// <summary>
        /// Walks a fixed list of tables and stops at the first one holding a row created or last
        /// updated by this employee, showing that table's title. Returns true only when no table
        /// does. IsValidDelete calls it, so any blocking table prevents the delete.
        /// </summary>
        public bool DataRegisterCheck(string _code) 
        {
            if (!DataRegisterErrorMessage("accounts", J3Main.Properties.Resources.Str00800, _code)) return false;
            if (!DataRegisterErrorMessage("account_briefs", J3Main.Properties.Resources.Str03813, _code)) return false;
            if (!DataRegisterErrorMessage("account_yearly_bs", J3Main.Properties.Resources.Str03814, _code)) return false;
            if (!DataRegisterErrorMessage("account_yearly_is", J3Main.Properties.Resources.Str03825, _code)) return false;
            if (!DataRegisterErrorMessage("account_yearly_salecost", J3Main.Properties.Resources.Str03826, _code)) return false;//매출&매입 자료
            if (!DataRegisterErrorMessage("office_category", J3Main.Properties.Resources.Str03817, _code)) return false;
            if (!DataRegisterErrorMessage("offices", J3Main.Properties.Resources.Str01333, _code)) return false;
            if (!DataRegisterErrorMessage("storehouses", J3Main.Properties.Resources.Str00984, _code)) return false;
            if (!DataRegisterErrorMessage("depart", J3Main.Properties.Resources.Str00728, _code)) return false;
            // The employees table itself is included, so an employee who created or last updated
            // another employee record also blocks deletion.
            if (!DataRegisterErrorMessage("employees", J3Main.Properties.Resources.Str03827, _code)) return false;

            if (!DataRegisterErrorMessage("customer_category", J3Main.Properties.Resources.Str03823, _code)) return false;
            if (!DataRegisterErrorMessage("customer_category2", J3Main.Properties.Resources.Str03818, _code)) return false;
            if (!DataRegisterErrorMessage("customer_category3", J3Main.Properties.Resources.Str03821, _code)) return false;
            if (!DataRegisterErrorMessage("customers", J3Main.Properties.Resources.Str00705, _code)) return false;
            if (!DataRegisterErrorMessage("customer_begin_balance", J3Main.Properties.Resources.Str03819, _code)) return false;
            if (!DataRegisterErrorMessage("customer_contact", J3Main.Properties.Resources.Str03820, _code)) return false;

            if (!DataRegisterErrorMessage("product_maker", J3Main.Properties.Resources.Str01298, _code)) return false;
            if (!DataRegisterErrorMessage("product_category", J3Main.Properties.Resources.Str03816, _code)) return false;
            if (!DataRegisterErrorMessage("product_category2", J3Main.Properties.Resources.Str03822, _code)) return false;
            if (!DataRegisterErrorMessage("product_category3", J3Main.Properties.Resources.Str03824, _code)) return false;
            if (!DataRegisterErrorMessage("product_category_dc", J3Main.Properties.Resources.Str03802, _code)) return false;
            if (!DataRegisterErrorMessage("product_m", J3Main.Properties.Resources.Str03807, _code)) return false;
            // Passing false for bCreator limits the check to data_updater, as for product_d and
            // special_dc. Calls ending with a false bUpdater check only data_creator.
            if (!DataRegisterErrorMessage("product_d", J3Main.Properties.Resources.Str03808, _code, false)) return false;
            if (!DataRegisterErrorMessage("office_x_product_category", J3Main.Properties.Resources.Str03807, _code, true, false)) return false;
            if (!DataRegisterErrorMessage("product_set", J3Main.Properties.Resources.Str03809, _code)) return false;

            if (!DataRegisterErrorMessage("stock_begin", J3Main.Properties.Resources.Str01342, _code)) return false;
            if (!DataRegisterErrorMessage("multi_price", J3Main.Properties.Resources.Str00944, _code)) return false;
            if (!DataRegisterErrorMessage("multi_price_name", J3Main.Properties.Resources.Str03810, _code)) return false;
            if (!DataRegisterErrorMessage("special_dc", J3Main.Properties.Resources.Str02096, _code, false)) return false;
            if (!DataRegisterErrorMessage("special_price", J3Main.Properties.Resources.Str02113, _code)) return false;

            if (!DataRegisterErrorMessage("bankbook", J3Main.Properties.Resources.Str03740, _code)) return false;
            if (!DataRegisterErrorMessage("bankbook_begin", J3Main.Properties.Resources.Str03812, _code)) return false;
            if (!DataRegisterErrorMessage("credit_card", J3Main.Properties.Resources.Str03811, _code)) return false;
            if (!DataRegisterErrorMessage("billnote", J3Main.Properties.Resources.Str00247, _code)) return false;

            if (!DataRegisterErrorMessage("customer_x_product", J3Main.Properties.Resources.Str01805, _code, true, false)) return false;
            if (!DataRegisterErrorMessage("customer_x_product_category", J3Main.Properties.Resources.Str01809, _code, true, false)) return false;

            if (!DataRegisterErrorMessage("sale_m", J3Main.Properties.Resources.Str03828, _code)) return false;
            if (!DataRegisterErrorMessage("sale_d", J3Main.Properties.Resources.Str03838, _code)) return false;
            if (!DataRegisterErrorMessage("buy_m", J3Main.Properties.Resources.Str03836, _code)) return false;
            if (!DataRegisterErrorMessage("buy_d", J3Main.Properties.Resources.Str03837, _code)) return false;
            if (!DataRegisterErrorMessage("receive", J3Main.Properties.Resources.Str00803, _code)) return false;
            if (!DataRegisterErrorMessage("payment", J3Main.Properties.Resources.Str00804, _code)) return false;

            if (!DataRegisterErrorMessage("estimate_m", J3Main.Properties.Resources.Str03829, _code)) return false;
            if (!DataRegisterErrorMessage("estimate_d", J3Main.Properties.Resources.Str03831, _code)) return false;
            if (!DataRegisterErrorMessage("sale_ord_m", J3Main.Properties.Resources.Str03830, _code)) return false;
            if (!DataRegisterErrorMessage("sale_ord_d", J3Main.Properties.Resources.Str03832, _code)) return false;
            if (!DataRegisterErrorMessage("sale_ord_sd", J3Main.Properties.Resources.Str03834, _code)) return false;
            if (!DataRegisterErrorMessage("buy_ord_m", J3Main.Properties.Resources.Str03833, _code)) return false;
            if (!DataRegisterErrorMessage("buy_ord_d", J3Main.Properties.Resources.Str03835, _code)) return false;
            if (!DataRegisterErrorMessage("buy_ord_sd", J3Main.Properties.Resources.Str03850, _code)) return false;

            if (!DataRegisterErrorMessage("stock_edit", J3Main.Properties.Resources.Str03839, _code)) return false;
            if (!DataRegisterErrorMessage("stock_check", J3Main.Properties.Resources.Str01352, _code)) return false;
            if (!DataRegisterErrorMessage("stock_move", J3Main.Properties.Resources.Str03840, _code)) return false;
            if (!DataRegisterErrorMessage("stock_move_plan", J3Main.Properties.Resources.Str03841, _code)) return false;

            if (!DataRegisterErrorMessage("sale_tax_m", J3Main.Properties.Resources.Str03849, _code)) return false;
            if (!DataRegisterErrorMessage("sale_tax_d", J3Main.Properties.Resources.Str03842, _code)) return false;
            if (!DataRegisterErrorMessage("buy_tax_m", J3Main.Properties.Resources.Str03843, _code)) return false;
            if (!DataRegisterErrorMessage("buy_tax_d", J3Main.Properties.Resources.Str03847, _code)) return false;

            if (!DataRegisterErrorMessage("schedules", J3Main.Properties.Resources.Str00993, _code)) return false;
            if (!DataRegisterErrorMessage("constrt", J3Main.Properties.Resources.Str02339, _code)) return false;
            if (!DataRegisterErrorMessage("customer_x_constrt", J3Main.Properties.Resources.Str03844, _code, true, false)) return false;
            if (!DataRegisterErrorMessage("constrt_begin_balance", J3Main.Properties.Resources.Str03845, _code)) return false;

            if (!DataRegisterErrorMessage("point_edit", J3Main.Properties.Resources.Str01647, _code)) return false;
            if (!DataRegisterErrorMessage("account_yearly_cust", J3Main.Properties.Resources.Str01216, _code)) return false;

            if (!DataRegisterErrorMessage("accountbook_m", J3Main.Properties.Resources.Str03846, _code)) return false;
            if (!DataRegisterErrorMessage("accountbook_d", J3Main.Properties.Resources.Str03848, _code)) return false;

            if (!DataRegisterErrorMessage("constrt_begin_balance", J3Main.Properties.Resources.Str03845, _code)) return false;

            if (!DataRegisterErrorMessage("pda_regist", J3Main.Properties.Resources.Str03852, _code)) return false;
            if (!DataRegisterErrorMessage("pda_regist_history", J3Main.Properties.Resources.Str00874, _code, true, false)) return false;

            if (!DataRegisterErrorMessage("cashbook_accounts", J3Main.Properties.Resources.Str03857, _code)) return false;
            if (!DataRegisterErrorMessage("cashbook", J3Main.Properties.Resources.Str03739, _code)) return false;

            if (!DataRegisterErrorMessage("receipt_base", J3Main.Properties.Resources.Str03854, _code)) return false;
            if (!DataRegisterErrorMessage("receipt_m", J3Main.Properties.Resources.Str03858, _code)) return false;
            if (!DataRegisterErrorMessage("receipt_d", J3Main.Properties.Resources.Str03851, _code)) return false;

            // These two tables use literal titles rather than resource strings, so their message
            // text does not come from Resources.
            if (!DataRegisterErrorMessage("vanindata", "신용카드 결제 정보_카드정보", _code)) return false;
            if (!DataRegisterErrorMessage("vanoutdata", "신용카드 결제 정보_승인정보", _code)) return false;

            if (!DataRegisterErrorMessage("workshift", J3Main.Properties.Resources.Str03855, _code)) return false;
            if (!DataRegisterErrorMessage("posmoney", J3Main.Properties.Resources.Str03853, _code)) return false;
            if (!DataRegisterErrorMessage("salehold", J3Main.Properties.Resources.Str03805, _code)) return false;
            if (!DataRegisterErrorMessage("ordnotice", J3Main.Properties.Resources.Str01922, _code)) return false;
            
            return true;
        }

        /// <summary>
        /// 관련 자료 존재 시의 에러 메시지 출력.
        /// </summary>
        /// <param name="tableName">확인할 테이블명</param>
        /// <param name="title">메시지에 표시할 자료명</param>
        /// <param name="code">사원코드</param>
        /// <param name="bCreator">등록자 확인 여부</param>
        /// <param name="bUpdater">수정자 확인 여부</param>
        /// <returns>관련 자료가 없으면 true</returns>
        private bool DataRegisterErrorMessage(string tableName, string title, string code, bool bCreator = true, bool bUpdater = true)
        {
            // Builds the WHERE clause. By default it tests both creator and updater; only updater
            // when bCreator is false; only creator when bUpdater is false. If both are false, the
            // later assignment wins and only data_creator is tested.
            string whereName = string.Empty;
            whereName = "";
            // ToSqlCode makes the code numeric or NULL. For a non-numeric code the clause matches
            // no row, the count is 0 and the check passes.
            whereName = string.Format(" data_creator = {0} OR data_updater = {0}", ToSqlCode(code));
            if (!bCreator) whereName = string.Format(" data_updater = {0}", ToSqlCode(code));
            if (!bUpdater) whereName = string.Format(" data_creator = {0}", ToSqlCode(code));

            // Any matching row shows the Str03872 message, formatted with the table's title, and
            // reports failure.
            if (GVar.Db.GetRowCount(tableName, whereName) > 0)
            {
                MessageBox.Show(string.Format(J3Main.Properties.Resources.Str03872, title));
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 입력된 삭제 데이터가 유효한지 확인한다.
        /// </summary>
        /// <param name="_code">삭제 PK</param>
        /// <returns>성공여부</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            #region 관련 레코드가 존재하는지 확인
            // Each entry holds a table, the column that carries the employee code, and a message
            // title. customers appears twice because both charge_code and charge_code2 can name an
            // employee.
            string[,] arrKeyTables = {
                { "customers", "charge_code", Properties.Resources.Str03856 },// 거래처
                { "customers", "charge_code2", Properties.Resources.Str03861 },// 거래처
                { "sale_d", "charge_code", Properties.Resources.Str00542 },// 매출
                { "buy_d", "charge_code", Properties.Resources.Str00771 },// 매입
                { "receive", "charge_code", Properties.Resources.Str00744 },// 수금
                { "payment", "charge_code", Properties.Resources.Str00749 },// 지급
                { "estimate_m", "charge_code", Properties.Resources.Str00211 },// 견적
                { "sale_ord_m", "charge_code", Properties.Resources.Str01923 },// 판매주문
                { "buy_ord_m", "charge_code", Properties.Resources.Str01924 },// 발주주문
                { "payment_log", "charge_code", Properties.Resources.Str03860 },// 지급 로그
                { "receive_log", "charge_code", Properties.Resources.Str03859 },// 수금 로그
                { "accountbook_d", "charge_code", Properties.Resources.Str00739 }, // 전표
                { "constrt", "charge_code", Properties.Resources.Str03862 }, // 현장관리
            };

            // The charge-person references in the array are checked first. DataRegisterCheck then
            // checks creator and updater columns across many more tables. Either failure stops the
            // delete.
            if (!IsOkForeignKeyChecks(_code, arrKeyTables, true))
                return false;

            if(!DataRegisterCheck(_code))
                return false;
            #endregion

            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            return true;
        }
        #endregion

        #region 조회

        /// <summary>
        /// 사원 정보를 가져온다.
        /// </summary>
        /// <param name="dataTable">사원정보</param>
        /// <param name="_code">사원코드</param>
        /// <returns>성공 여부</returns>
        public bool LoadDataTable(out DataTable dataTable, string _code = "-1")
        {
            // GetSelectQuery builds the query for one code. A null result from GetDataTable is
            // reported as failure, while an empty table still counts as success. With the default
            // "-1", the filter is a.code = -1, giving the full column layout with no rows unless
            // an employee has that code.
            dataTable = GVar.Db.GetDataTable(GetSelectQuery(_code));
            if (dataTable == null)
                return false;

            return true;
        }

        /// <summary>
        /// 조회 SQL을 반환한다.
        /// </summary>
        /// <param name="_code">사원 코드</param>
        /// <returns>SQL 쿼리</returns>
        private string GetSelectQuery(string _code)
        {
            string strQuery = string.Empty;
            strQuery += " SELECT ";
            // The selected columns must cover every column that InsertRow and UpdateRow read from
            // the row, including the conditional add-on columns below.
            strQuery += " a.code, a.name, a.empl_no, a.ocode, a.scode, a.deptcode, a.ssn, a.joindate, a.rejoindate, a.leavedate, a.zipcode, a.addr_m, a.addr_d, a.telno, a.hpno, a.hidden, a.remarks, a.email, a.data_created, a.data_creator, a.data_updated, a.data_updater ";
            strQuery += ", a.login_id, a.auth_group_code ";
            // Because the loaded password is always empty, a row saved back without a new password
            // reaches the UpdateRow branch that leaves login_passwd out of the SET list.
            strQuery += ", '' AS login_passwd "; // 비밀번호는 빈 값으로 조회하고 저장된 값은 chkpasswd로 가져온다
            strQuery += ", a.login_passwd AS chkpasswd";
            strQuery += ", b.name AS data_creator_name ";
            strQuery += ", c.name AS data_updater_name ";
            if (GVar.ConfigDB.AddonMarsaYn) strQuery += ", a.limitday ";
            if (GVar.Db.DbUser == "tenant01" || GVar.Db.DbUser == "tenant02" || GVar.Db.DbUser == "tenant03")
                if (GVar.LoginUser.IsAdmin) { strQuery += ", a.cust_category2 "; }
            if (GVar.ConfigDB.AddonSionsa8904) strQuery += ", a.price_info_limit ";
            if (GVar.ConfigDB.AddonWeblink) strQuery += ", a.weblinknotiyn ";
            strQuery += ", a.newordsmsalert";
            strQuery += " FROM employees AS a ";
            // The self-joins supply the creator and updater names. With LEFT JOIN, a row whose
            // creator or updater code matches no employee still appears, with a null name.
            strQuery += " LEFT JOIN employees AS b ON a.data_creator = b.code ";//외래키로 설정하면 리스트가 보이지 않는 경우가 있어 해결하기 위해 inner join에서 변경
            strQuery += " LEFT JOIN employees AS c ON a.data_updater = c.code ";//외래키로 설정하면 리스트가 보이지 않는 경우가 있어 해결하기 위해 inner join에서 변경
            // ToSqlCode keeps the filter numeric. A code such as "abc" becomes NULL and yields an
            // empty result.
            strQuery += string.Format(" WHERE a.code = {0}", ToSqlCode(_code));

            return strQuery;
        }

        /// <summary>
        /// SQL에 넣을 사원코드를 숫자로 검증한다.
        /// </summary>
        /// <param name="_code">사원코드</param>
        /// <returns>숫자 코드 또는 NULL</returns>
        private static string ToSqlCode(string _code)
        {
            int iCode;
            // Returns the parsed integer as text, or the literal NULL. "12" gives "12", " 7" gives
            // "7" because int.TryParse allows surrounding whitespace, "-1" gives "-1", and "12a",
            // "" or null give "NULL".
            return int.TryParse(_code, out iCode) ? iCode.ToString() : "NULL";
        }

        /// <summary>
        /// 새로운 DataRow를 가져온다.
        /// </summary>
        /// <param name="_dtTable">새로운 DataRow를 가져올 테이블</param>
        /// <returns>새로운 DataRow</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // The base row is filled first. Office and storehouse then default to the logged-in
            // user's, which satisfies the required ocode and scode checks in IsValidInput.
            DataRow drRow = base.GetNewRow(_dtTable);
            drRow["ocode"] = GVar.LoginUser.OfficeCode;
            drRow["scode"] = GVar.LoginUser.StoreHouseCode;
            return drRow;
        }
        /// <summary>
        /// 사원 레코드의 이름을 리턴한다.
        /// </summary>
        /// <param name="_code">사원코드</param>
        /// <param name="_db">db 객체</param>
        /// <returns>사원명</returns>
        public static string GetName(string _code, Database _db)
        {
            string strQuery;
            string name = string.Empty;

            // Names live in MemoryCache.Default under one key, shared by the whole process. After
            // expiry, the next call reloads the whole table.
            ObjectCache cache = MemoryCache.Default;
            Dictionary<int, string> names = cache["EmployeesTable.Names"] as Dictionary<int, string>;
            if (names == null)
            {
                strQuery = string.Format("SELECT code, name FROM {0}", TABLE_NAME);
                DataTable table = GVar.Db.GetDataTable(strQuery);
                names = new Dictionary<int, string>();
                // The unboxing cast needs the code column to come back as a 32-bit integer; any
                // other boxed type throws InvalidCastException.
                foreach (DataRow row in table.Rows)
                    names.Add((int)row[CODE_FIELD], row["name"].ToString());

                // Expiry is absolute, so the list is reloaded ten minutes after this load, however
                // often it is read in between.
                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("EmployeesTable.Names", names, policy);

                // int.Parse throws on a non-numeric code. When the code is not in the freshly
                // loaded list, name becomes null, because TryGetValue sets its out value to the
                // default.
                names.TryGetValue(int.Parse(_code), out name);
            }
            else
            {
                // A cache hit returns at once without touching the database.
                if (names.TryGetValue(int.Parse(_code), out name))
                {
                    return name;
                }
                else
                {
                    // On a miss, the single name is queried through the passed Database object and
                    // added to the shared dictionary. The dictionary is then stored again with
                    // Set, which replaces the entry and starts a new ten-minute window. If the
                    // query returns null, name stays null and nothing is added.
                    strQuery = string.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                    object obj = _db.ExecuteScalarObject(strQuery);
                    if (obj != null)
                    {
                        name = obj.ToString();
                        names.Add(int.Parse(_code), name);

                        CacheItemPolicy policy = new CacheItemPolicy();
                        policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                        cache.Set("EmployeesTable.Names", names, policy);
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// 사원 레코드를 GridComboBox의 ItemsSource 형태로 리턴한다.
        /// </summary>
        /// <param name="_db">Database 객체</param>
        /// <returns>사원 레코드</returns>
        public static DataTable GetGridComboBoxItems(Database _db)
        {
            // Reloads when nothing is cached or when an insert or update has set the stale flag.
            // Otherwise every caller gets the same table object.
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged)
            {
                if (m_bComboItemsChanged)
                {
                    // The previous table is disposed before reloading, so callers still holding it
                    // hold a disposed object.
                    if (m_dtGridComboBoxItems != null)
                        m_dtGridComboBoxItems.Dispose();
                    m_bComboItemsChanged = false;
                }

                StringBuilder sbQuery = new StringBuilder();
                // The display text is the name followed by the code in parentheses, for example
                // "Alpha (7)", and rows are ordered by code.
                sbQuery.Append("SELECT code, CONCAT(name, ' (', code, ')') AS name FROM employees");
                sbQuery.Append(" ORDER BY code");
                m_dtGridComboBoxItems = _db.GetDataTable(sbQuery.ToString());
            }
            return m_dtGridComboBoxItems;
        }

        /// <summary>
        /// 콤보박스를 채우기 위한 데이터를 리턴한다.
        /// </summary>
        /// <param name="_where">조회조건</param>
        /// <returns>데이터</returns>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(string _where = "")
        {
            // Returns only a description of the query, not its results. The SELECT fragment
            // produces text such as "[7] Alpha" under the alias name, matching DisplayField.
            // _where is passed through unchanged and is empty by default.
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();
            data.TableName = TABLE_NAME;
            data.ValueField = CODE_FIELD;
            data.DisplayField = "name";
            data.SqlSelect = "CONCAT('[', code, '] ', name) AS name";
            data.SqlOrderBy = CODE_FIELD;
            data.SqlWhere = _where;
            return data;
        }

        /// <summary>
        /// 사원 레코드를 GridComboBox의 ItemsSource 형태로 리턴한다.
        /// </summary>
        /// <param name="_db">Database 객체</param>
        /// <returns>사원 레코드</returns>
        public static DataTable GetGridComboBoxItemsName(Database _db)
        {
            // Uses the same static table and stale flag as GetGridComboBoxItems, reloading only
            // when the table is null or flagged. The list it loads holds the plain name, ordered
            // by code.
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged)
            {
                if (m_bComboItemsChanged)
                {
                    if (m_dtGridComboBoxItems != null)
                        m_dtGridComboBoxItems.Dispose();
                    m_bComboItemsChanged = false;
                }

                StringBuilder sbQuery = new StringBuilder();
                sbQuery.Append("SELECT code, name FROM employees");
                sbQuery.Append(" ORDER BY code");
                m_dtGridComboBoxItems = _db.GetDataTable(sbQuery.ToString());
            }
            return m_dtGridComboBoxItems;
        }
        #endregion

        #region 찾기창

        /// <summary>
        /// 찾기창에서 쓰이는 데이터 목록
        ///</summary>
        internal class DataFind : IFindBox
        {
            /// <summary>
            /// Connects employees to the shared find-window mechanism through IFindBox. It opens
            /// EmployeesFindWindow, supplies default parameters built with an empty string, and
            /// copies code and name from the chosen row.
            /// </summary>
            public Window GetFindWindow(Object _parms)
            {
                return new EmployeesFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new EmployeesFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow["code"].ToString();
                _name = _dtRow["name"].ToString();
            }

            /// <summary>
            /// Name lookups go through the cached GetName, so a non-numeric code throws from
            /// int.Parse there.
            /// </summary>
            public string GetNameByCode(string _code, Database _db)
            {
                return EmployeesTable.GetName(_code, _db);
            }
        }
        #endregion
    }
}
