/*
 * Reads and writes discount events in han_event_dc, whose nidx key is assigned by the database.
 * InsertRow validates through IsValidInput and then hands off to InsertEventDC, which writes the
 * row and copies the new nidx back into it. UpdateRow writes the same columns as the insert, apart
 * from the creation fields, for one nidx. DeleteRow asks IsValidDelete first, which may prompt the
 * user when store or product assignments exist, and then removes those assignments before the
 * event itself. Static helpers look up an event name by nidx and describe the combo box of visible
 * events.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using MjLib.DB;
using MjLib;

namespace J3Main.DbObject
{
    /// <summary>
    /// 가맹행사
    /// </summary>
    class HanEventDCTable : TableBase
    {
        /// <summary>
        /// Also used by the static GetName, which has no instance and so cannot read TableName.
        /// </summary>
        private const string TABLE_NAME = "han_event_dc";
        private const string CODE_FIELD = "nidx";

        /// <summary>
        /// Public field that starts at -1. No code shown here reads it.
        /// </summary>
        public int Office_code = -1;

        public HanEventDCTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }


        #region Overrides Functions

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing true skips IsValidInput entirely, so the caller takes over the name, length,
            // date and uniqueness checks.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;

            if (this.InsertEventDC(_dtRow) == false) return false;

            return true;
        }


        /// <summary>
        /// Builds one INSERT in column order. Each InsertAppend call must line up with the column
        /// list above it, so adding a column means adding it in both places at the same position.
        /// </summary>
        private bool InsertEventDC(DataRow _dtRow)
        {
            StringBuilder strParams = new StringBuilder();

            string strSql = "INSERT INTO han_event_dc (name, start_date, end_date, e_base_dc, e_type, e_dc, remarks, hidden";
            strSql = strSql + " , data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendA(strParams, _dtRow["name"]);
            m_db.InsertAppendA(strParams, _dtRow["start_date"]);
            m_db.InsertAppendA(strParams, _dtRow["end_date"]);
            m_db.InsertAppendN(strParams, _dtRow["e_base_dc"]);
            m_db.InsertAppendN(strParams, _dtRow["e_type"]);
            m_db.InsertAppendN(strParams, _dtRow["e_dc"]);
            m_db.InsertAppendA(strParams, _dtRow["remarks"]);
            m_db.InsertAppendN(strParams, _dtRow["hidden"]);
            m_db.InsertAppendN(strParams, "NOW()");
            m_db.InsertAppendN(strParams, _dtRow["data_creator"]);
            m_db.InsertAppendN(strParams, _dtRow["data_updater"]);

            strParams.Append(")");
            strSql += strParams.ToString();

            // Zero dates in start_date and end_date are stored as 1900-01-01.
            strSql = strSql.Replace("0000-00-00", "1900-01-01");
            // Zero affected rows counts as failure, and the row's key is then left untouched.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            // Stores the database-assigned nidx back into the row for the store and product
            // assignment tables.
            int iNewCode = m_db.GetLastInsertID();
            // A row inserted with a DBNull key would otherwise keep it, and UpdateRow's key parse
            // of the resulting empty string would then fail.
            _dtRow[this.KeyField] = iNewCode;


            return true;
        }


        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Validation runs before any SQL is built, so a failed check leaves both the database
            // and the row unchanged.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false) return false;



            string strSql = "UPDATE han_event_dc SET ";
            StringBuilder strParams = new StringBuilder();

            m_db.UpdateAppendA(strParams, _dtRow, "name");
            m_db.UpdateAppendA(strParams, _dtRow, "start_date");
            m_db.UpdateAppendA(strParams, _dtRow, "end_date");
            m_db.UpdateAppendN(strParams, _dtRow, "e_base_dc");
            m_db.UpdateAppendN(strParams, _dtRow, "e_type");
            m_db.UpdateAppendN(strParams, _dtRow, "e_dc");
            m_db.UpdateAppendA(strParams, _dtRow, "remarks");
            m_db.UpdateAppendN(strParams, _dtRow, "hidden");
            m_db.UpdateAppendN(strParams, _dtRow, "data_updater");
            long lKey;
            // A DBNull key gives an empty string here and fails the parse. A key of "15" yields "
            // WHERE nidx=15".
            if (long.TryParse(_dtRow[this.KeyField].ToString(), out lKey) == false)
            {
                return false;
            }
            strParams.AppendFormat(" WHERE {0}={1}", this.KeyField, lKey);

            strSql += strParams.ToString();
            // The same zero-date rewrite as on insert, applied after the WHERE clause has been
            // added to the statement.
            strSql = strSql.Replace("0000-00-00", "1900-01-01");

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// With _isCheckedValidity true, the confirmation in IsValidDelete is skipped and the
        /// assignments are removed without asking.
        /// </summary>
        public override bool DeleteRow(string _nidx, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidDelete(_nidx) == false)
            {
                return false;
            }

            //해당 데이터 삭제
            m_db.ExecuteDeleteN("han_event_x_office", CODE_FIELD, _nidx);
            m_db.ExecuteDeleteN("han_event_x_product", CODE_FIELD, _nidx);

            // The two assignment deletes above run first and their counts are ignored, because an
            // event with no assignments deletes zero rows there. Only this master delete decides
            // success and shows the failure message.
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _nidx) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }


        #endregion // Overrides Functions


        #region Validity Check Functions

        /// <summary>
        /// Checks run in a fixed order and return at the first failure: base checks, required name,
        /// lengths, both dates, name uniqueness, and then a key check for new rows.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            if (base.IsValidCaseRequired(Properties.Resources.Str01849, "name", _dtRow) == false) return false;

            if (base.IsValidCaseMaxLength(Properties.Resources.Str01849, "name", _dtRow, 100) == false) return false;
            if (base.IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100) == false) return false;
            // Start and end dates are checked one by one. No check here compares end against
            // start.
            if (base.IsValidCaseEventPriceDate(Properties.Resources.Str01847, "start_date", _dtRow["start_date"].ToString()) == false) return false;
            if (base.IsValidCaseEventPriceDate(Properties.Resources.Str01850, "end_date", _dtRow["end_date"].ToString()) == false) return false;

            //* [name]필드 : 같은 값이 존재할 수 없음
            if (base.IsValidCaseUniq(Properties.Resources.Str01849, "name", _dtRow, true, true, _saveMode) == false) return false;

            // On insert the key is normally DBNull because the database assigns it. The uniqueness
            // check applies only when a row already carries an nidx. Edits skip key checks.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[this.KeyField] != System.DBNull.Value)
                {
                    if (base.IsValidCaseUniq(Properties.Resources.Str00270, this.KeyField, _dtRow, false, false, _saveMode) == false) return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Returning true means either no assignments reference the event or the user agreed to
        /// delete them along with it.
        /// </summary>
        public override bool IsValidDelete(string _nidx)
        {
            if (base.IsValidDelete(_nidx) == false)
            {
                return false;
            }

            //Table에서 데이터 참조 체크
            string[,] arrUseCases = new string[,]
            {
                {"han_event_x_office", CODE_FIELD, "가맹행사 가맹점지정"}
                , {"han_event_x_product", CODE_FIELD, "가맹행사 상품지정"}
            };

            if (base.IsOkForeignKeyChecks(_nidx, arrUseCases, false) == false)
            {
                // Linked store or product assignments only prompt for confirmation. A yes answer
                // lets DeleteRow cascade to both tables.
                if (MjLib.MsgBox.ShowYesNo("해당 데이터가 가맹행사 가맹점 지정 또는 가맹행사 상품 지정에서 사용중입니다.\n\n" + Properties.Resources.Str06745, Properties.Resources.Str03865, false) == System.Windows.MessageBoxResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion // Validity Check Functions


        #region etc

        /// <summary>
        /// Returns the base class's new row unchanged.
        /// </summary>
        public override System.Data.DataRow GetNewRow(System.Data.DataTable _dtTable)
        {
            DataRow dtNewRow = base.GetNewRow(_dtTable);

            return dtNewRow;
        }

        #endregion // etc


        #region Get Functions

        /// <summary>
        /// Returns an empty string when _nidx is not a number. The number is parsed before it is
        /// placed in the SQL.
        /// </summary>
        public static string GetName(string _nidx, Database _db)
        {
            long lNidx;
            if (long.TryParse(_nidx, out lNidx) == false)
            {
                return string.Empty;
            }

            // Example: _nidx "42" gives SELECT name FROM han_event_dc WHERE nidx = 42.
            string _strSQL = String.Format("SELECT name FROM {0} WHERE nidx = {1}", TABLE_NAME, lNidx);
            string strName = _db.ExecuteScalar(_strSQL, false);

            return strName;
        }

        #endregion //Get 

        #region ComboBox

        /// <summary>
        /// 콤보박스 채우기에 필요한 정보를 반환
        /// </summary>
        /// <returns></returns>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            Modules.FillComboBoxUtil.FillComboBoxData sFillComboBoxData = new Modules.FillComboBoxUtil.FillComboBoxData();

                // ValueField is "code" although the key is nidx. The query below aliases a.nidx AS
                // code so that the two names line up.
                sFillComboBoxData.DisplayField = "name";
                sFillComboBoxData.ValueField = "code";

            // 정보 가져오기
                string strSqlList = " SELECT a.nidx AS code, a.name FROM han_event_dc AS a";
                strSqlList = strSqlList + " WHERE";
                // Only rows whose hidden is exactly 0 are listed. A NULL hidden fails this
                // comparison in SQL and is left out, unlike the schedule order box combo, which
                // treats NULL as visible.
                strSqlList = strSqlList + " a.hidden = 0";
                strSqlList = strSqlList + " ORDER BY a.nidx";


            sFillComboBoxData.FullSql = strSqlList;
            
            return sFillComboBoxData;

        }

        #endregion // ComboBox


    }
}
