/*
 * Stores and removes project records kept across three tables: the project table, a link table
 * pairing a customer code with a project code, and a begin-balance table keyed by customer and
 * project. DBInsert and DBUpdate first validate the row unless the caller says it is already
 * checked, then build SQL text with quotes escaped by EscapeSql, and, when customer codes are
 * given, also write the link and balance rows. DeleteRow removes one customer's link and balance
 * rows and deletes the project row only when no link row for it remains. InsertRow and UpdateRow
 * do nothing and return true, so saving goes through DBInsert and DBUpdate. The nested DataFind
 * class connects the project search window to its callers.
 */
using System;
using System.Data;
using MjLib.DB;
using System.Windows;
using J3Main.Properties;

namespace J3Main.DbObject
{
    //工事情報テーブルクラス
    class ProjectTable : TableBase
    {
        private const string TABLE_NAME1 = "constrt";
        /// <summary>
        /// Link table whose gcode column holds the project code and ccode the customer code.
        /// </summary>
        private const string TABLE_NAME2 = "customer_x_constrt";
        /// <summary>
        /// Balance rows keyed by yyyymm, ccode and gcode; this class only writes and updates the
        /// row with yyyymm 0.
        /// </summary>
        private const string TABLE_NAME3 = "constrt_begin_balance";
        private const string CODE_FIELD = "code";
        //コンストラクタ
        public ProjectTable(Database _db)
            : base(_db, TABLE_NAME1, CODE_FIELD, true)
        {
        }
        //SQL文字列リテラル用エスケープ
        private static string EscapeSql(object _value)
        {
            // Doubles backslashes and then single quotes so the value can sit inside a quoted SQL
            // literal, e.g. O'Ne\l becomes O''Ne\\l; DBNull and null both give an empty string.
            return Convert.ToString(_value).Replace("\\", "\\\\").Replace("'", "''");
        }
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Length limits are checked before the required and uniqueness checks, so an overlong
            // name fails on its length message first.
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;
            if (!IsValidFieldMaxLength(_dtRow)) return false;
            //工事名
            if (!IsValidCaseRequired(Resources.Str00077, "const_name", _dtRow))
            {
                return false;
            }
            // Uniqueness of the name is decided by IsValidCaseUniq from the base class, which also
            // receives the row being saved.
            if (!IsValidCaseUniq(Resources.Str00077, "const_name", _dtRow)) return false;
            //e-mail
            if (!IsValidCaseMaxLength(Resources.Str00191, "email", _dtRow, 50)) return false;
            // The email must be at most 50 characters and must pass MjLib.DataVerify.IsValidEmail.
            if (!IsValidFormat(MjLib.DataVerify.IsValidEmail, Resources.Str00191, "email", _dtRow)) return false;

            return true;
        }
        //フィールドの長さチェック
        private bool IsValidFieldMaxLength(DataRow _dtRow)
        {
            if (!IsValidCaseMaxLength(Resources.Str00077, "const_name", _dtRow, 50))
            {
                return false;
            }
            //備考
            if (GVar.DbCurVer.ConvertToInt() < 108) if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 200)) return false;
            return true;
        }
        public bool DBInsert(DataRow _dtRow, int _OCode, int _CCode, bool _isCheckedValidity = false)
        {
            // Insert validation also runs with SaveMode.EDIT.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            // start_date must hold parseable text, or DateTime.Parse throws; it is written as a
            // yyyy-MM-dd literal.
            string sStrtDate = DateTime.Parse(_dtRow["start_date"].ToString()).ToString("yyyy-MM-dd");
            string sComplDate = string.Empty;
            // An empty or DBNull complete date becomes the unquoted keyword NULL; any other value
            // is parsed and quoted.
            if (_dtRow["complete_date"].ToString() == string.Empty) sComplDate = "NULL";
            else sComplDate = "'" + DateTime.Parse(_dtRow["complete_date"].ToString()).ToString("yyyy-MM-dd") + "'";

            string strSql = string.Empty;
            // The new code is taken from GetNextSeq before the insert and is copied into the row
            // only after the insert succeeds.
            int code = m_db.GetNextSeq(TABLE_NAME1, CODE_FIELD, "", -1);

            strSql = string.Format("INSERT INTO {0}(code, ocode, const_name, start_date, complete_date, remarks, " +
                                "charge_code, cust_charge_name, hidden, zipcode, addr_m, addr_d, hpno, faxno, data_created, data_creator, data_updater, email) VALUES", TABLE_NAME1);
            strSql += " (";
            strSql += string.Format("{0}, ", code);
            strSql += string.Format("{0}, ", _OCode);
            strSql += string.Format("'{0}', ", EscapeSql(_dtRow["const_name"]));
            strSql += string.Format("'{0}', ", sStrtDate);
            strSql += string.Format("{0}, ", sComplDate);
            strSql += string.Format("'{0}', ", EscapeSql(_dtRow["remarks"]));
            // charge_code is written without quotes, so the row must hold a numeric value here.
            strSql += string.Format("{0}, ", _dtRow["charge_code"]);
            strSql += string.Format("'{0}', ", EscapeSql(_dtRow["cust_charge_name"]));
            // hidden is written through its ToString without quotes, unlike DBUpdate, which
            // converts it with Convert.ToInt32.
            strSql += string.Format("{0}, ", _dtRow["hidden"]);
            strSql += string.Format("'{0}', ", EscapeSql(_dtRow["zipcode"]));
            strSql += string.Format("'{0}', ", EscapeSql(_dtRow["addr_m"]));
            strSql += string.Format("'{0}', ", EscapeSql(_dtRow["addr_d"]));
            strSql += string.Format("'{0}', ", EscapeSql(_dtRow["hpno"]));
            strSql += string.Format("'{0}', ", EscapeSql(_dtRow["faxno"]));
            strSql += "NOW(), ";
            // The login user is recorded as both creator and updater.
            strSql += string.Format("{0}, ", GVar.LoginUser.UserCode);
            strSql += string.Format("{0}, ", GVar.LoginUser.UserCode);
            strSql += string.Format("'{0}'", EscapeSql(_dtRow["email"]));
            strSql += ")";

            // If no row was inserted, the method returns false before the row's code is set or any
            // link or balance row is written.
            if (m_db.ExecuteNonQuery(strSql) <= 0) return false;
            _dtRow[CODE_FIELD] = code;

            // Link and balance rows are written only for a positive customer code; their boolean
            // results are not checked, so DBInsert returns true once the project row is in.
            if (_CCode > 0)
            {
                InsertCustomer_x_ConstrtTable(_CCode, code);
                // begin_arrear and begin_recvbl must hold numeric text, since double.Parse throws
                // on empty or invalid input.
                InsertProjectBeginBalanceTable(_CCode, code, double.Parse(_dtRow["begin_arrear"].ToString()), double.Parse(_dtRow["begin_recvbl"].ToString()));
            }
            return true;
        }
        // 顧客_x_工事情報テーブルを追加する
        public bool InsertCustomer_x_ConstrtTable(int _ccode, int _gcode)
        {
            string strSql = string.Empty;

            // Pairs customer _ccode with project _gcode and stamps the creation time and the
            // creator.
            strSql = string.Format(" INSERT INTO {0} (ccode, gcode, data_created, data_creator) VALUES (", TABLE_NAME2);
            strSql += string.Format("{0}, ", _ccode);
            strSql += string.Format("{0}, ", _gcode);
            strSql += string.Format("NOW(), ");
            strSql += string.Format("{0} )", GVar.LoginUser.UserCode);

            if (m_db.ExecuteNonQuery(strSql) <= 0) return false;

            return true;
        }
        // 工事情報期首テーブルを追加する
        public bool InsertProjectBeginBalanceTable(int _ccode, int _gcode, double _begin_arrear, double _begin_recvbl)
        {
            string strSql = string.Empty;

            strSql = string.Format(" INSERT INTO {0} (yyyymm, ccode, gcode, begin_arrear, begin_recvbl, data_created, data_creator, data_updater) VALUES (", TABLE_NAME3);
            // yyyymm is always 0 for the row written here, which is the row
            // UpdateProjectBeginBalanceTable later finds.
            strSql += string.Format("{0}, ", 0);
            strSql += string.Format("{0}, ", _ccode);
            strSql += string.Format("{0}, ", _gcode);
            // The two amounts are written without quotes, formatted by string.Format.
            strSql += string.Format("{0}, ", _begin_arrear);
            strSql += string.Format("{0}, ", _begin_recvbl);
            strSql += "NOW(), ";
            strSql += string.Format("{0}, ", GVar.LoginUser.UserCode);
            strSql += string.Format("{0} ", GVar.LoginUser.UserCode);
            strSql += ")";

            if (m_db.ExecuteNonQuery(strSql) <= 0) return false;

            return true;
        }

        public bool DBUpdate(DataRow _dtRow, int _newCCode, int _oldCCode, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            string strSql = string.Empty;
            // Dates are converted the same way as in DBInsert: start date required, empty complete
            // date written as NULL.
            string sStrtDate = DateTime.Parse(_dtRow["start_date"].ToString()).ToString("yyyy-MM-dd");
            string sComplDate = string.Empty;
            if (_dtRow["complete_date"].ToString() == string.Empty) sComplDate = "NULL";
            else sComplDate = "'" + DateTime.Parse(_dtRow["complete_date"].ToString()).ToString("yyyy-MM-dd") + "'";

            strSql = string.Format("UPDATE {0} SET ", TABLE_NAME1);
            strSql += string.Format("const_name = '{0}', ", EscapeSql(_dtRow["const_name"]));
            strSql += string.Format("start_date = '{0}', ", sStrtDate);
            strSql += string.Format("complete_date = {0}, ", sComplDate);
            strSql += string.Format("remarks = '{0}', ", EscapeSql(_dtRow["remarks"]));
            strSql += string.Format("charge_code = {0}, ", _dtRow["charge_code"]);
            strSql += string.Format("cust_charge_name = '{0}', ", EscapeSql(_dtRow["cust_charge_name"]));
            // Convert.ToInt32 turns a boolean hidden value into 1 or 0.
            strSql += string.Format("hidden = {0}, ", Convert.ToInt32(_dtRow["hidden"]));
            strSql += string.Format("hpno = '{0}', ", EscapeSql(_dtRow["hpno"]));
            strSql += string.Format("faxno = '{0}', ", EscapeSql(_dtRow["faxno"]));
            strSql += string.Format("email = '{0}', ", EscapeSql(_dtRow["email"]));
            strSql += string.Format("data_updater = {0}, ", GVar.LoginUser.UserCode);
            strSql += string.Format("zipcode = '{0}', ", EscapeSql(_dtRow["zipcode"]));
            strSql += string.Format("addr_m = '{0}', ", EscapeSql(_dtRow["addr_m"]));
            strSql += string.Format("addr_d = '{0}' ", EscapeSql(_dtRow["addr_d"]));

            // The update matches only a project of the login user's office; a row from another
            // office matches nothing and the method returns false.
            strSql += string.Format(" WHERE code = {0} AND ocode = {1}", _dtRow[CODE_FIELD], GVar.LoginUser.OfficeCode);
            if (m_db.ExecuteNonQuery(strSql) <= 0) return false;

            // Link and balance rows are touched only when both customer codes are positive; if
            // they are equal, the same ccode is simply written back, and the balance amounts are
            // still rewritten.
            if (_newCCode > 0 && _oldCCode > 0)
            {
                // The cast needs the code column to hold a boxed int, or it throws
                // InvalidCastException.
                UpdateCustomer_x_ConstrtTable((int)_dtRow[CODE_FIELD], _newCCode, _oldCCode);
                UpdateProjectBeginBalanceTable(_newCCode, _oldCCode, _dtRow);
            }

            return true;
        }
        // 顧客_x_工事情報テーブルを更新する
        private bool UpdateCustomer_x_ConstrtTable(int _code, int _newccode, int _oldccode)
        {
            string strSql = string.Empty;

            strSql = string.Format(" UPDATE {0} SET ", TABLE_NAME2);
            strSql += string.Format("ccode = {0}", _newccode);
            // The link row is found by the old customer code and the project code, then moved to
            // the new customer.
            strSql += " WHERE ccode = " + _oldccode + " AND gcode = " + _code;

            if (m_db.ExecuteNonQuery(strSql) <= 0) return false;

            return true;
        }
        // 工事情報期首テーブルを更新する
        private bool UpdateProjectBeginBalanceTable(int _newccode, int _oldccode, DataRow _dtRow)
        {
            string strSql = string.Empty;

            strSql = string.Format("UPDATE {0} SET ", TABLE_NAME3);
            strSql += string.Format("ccode = {0}, ", _newccode);
            strSql += string.Format("begin_arrear = {0}, ", _dtRow["begin_arrear"]);
            strSql += string.Format("begin_recvbl = {0}, ", _dtRow["begin_recvbl"]);
            strSql += string.Format("data_updater = {0}", GVar.LoginUser.UserCode);
            // Only the yyyymm 0 balance row of the old customer and this project is changed.
            strSql += " WHERE ccode = " + _oldccode + " AND yyyymm = 0 AND gcode = " + _dtRow[CODE_FIELD];

            if (m_db.ExecuteNonQuery(strSql) <= 0) return false;

            return true;
        }
        public override bool IsValidDelete(string _code, string _ccode)
        {
            // The base check receives only the project code.
            if (!base.IsValidDelete(_code)) return false;

            // A null project code means nothing is selected, so a message is shown and deletion is
            // refused.
            if (_code == null)
            {
                MessageBox.Show(Resources.MSG_DEL_SELECT);
                return false;
            }

            DataRow saleRow = null;
            // Counts sales detail rows of this project whose header belongs to _ccode; any count
            // above zero blocks deletion.
            saleRow = m_db.GetDataRow("SELECT count(*) AS cnt FROM sale_m AS m, sale_d AS d " +
                "WHERE m.midx = d.midx AND m.ccode = '" + EscapeSql(_ccode) +
                "' AND d.gcode = '" + EscapeSql(_code) + "'");
            if (saleRow != null && saleRow["cnt"].ToString().ConvertToInt() > 0)
            {
                MessageBox.Show(Resources.Str03942);
                return false;
            }

            DataRow buyRow = null;
            // Purchase detail rows are checked the same way and show the same message.
            buyRow = m_db.GetDataRow("SELECT count(*) AS cnt FROM buy_m AS m, buy_d AS d " +
                    "WHERE m.midx = d.midx AND m.ccode = '" + EscapeSql(_ccode) +
                    "' AND d.gcode = '" + EscapeSql(_code) + "'");
            if (buyRow != null && buyRow["cnt"].ToString().ConvertToInt() > 0)
            {
                MessageBox.Show(Resources.Str03942);
                return false;
            }
            //使用中かどうか
            string[,] aKeyName = new string[,] { 
				{"sale_ord_m",	"ccode",	"gcode", Resources.Str03926},
				{"receive",		"ccode",	"gcode", Resources.Str00744},
                {"payment",		"ccode",	"gcode", Resources.Str00749},
                {"estimate_m",	"ccode",	"gcode", Resources.Str00211},
				};

            // Each row of aKeyName gives a table, its customer column, its project column and a
            // label resource; IsOkForeignKeyChecks receives them with the customer and project
            // codes.
            if (!IsOkForeignKeyChecks(_ccode, _code, aKeyName)) return false;

            return true;
        }
        //タイトルデーター削除
        public override bool DeleteRow(string _code, string _ccode, bool _isCheckedValidity = false)
        {
            string strSql = string.Empty;
            // With no customer code, validation is skipped and the project row is deleted only if
            // no link row of any customer remains; if one exists, nothing is deleted and true is
            // still returned.
            if ((_ccode == string.Empty) || (_ccode == null))
            {
                if (!m_db.IsExistRow(TABLE_NAME2, "gcode = '" + EscapeSql(_code) + "'"))
                    if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
                    {
                        MessageBox.Show(Resources.MSG_DEL_FAIL);
                        return false;
                    }
                return true;
            }
            // Validation runs unless the caller reports it already did.
            if (!_isCheckedValidity && !this.IsValidDelete(_code, _ccode)) return false;

            // If no link row for this pair exists, the method returns false before touching the
            // balance table.
            strSql = " DELETE FROM customer_x_constrt WHERE gcode = '" + EscapeSql(_code) + "' AND ccode = '" + EscapeSql(_ccode) + "'";
            if (m_db.ExecuteNonQuery(strSql) <= 0) return false;

            strSql = " DELETE FROM constrt_begin_balance WHERE gcode = '" + EscapeSql(_code) + "' AND ccode = '" + EscapeSql(_ccode) + "'";
            // At least one balance row must be deleted, otherwise false is returned even though
            // the link row is already gone.
            if (m_db.ExecuteNonQuery(strSql) <= 0) return false;

            // The project row is kept while other customers still link to it: a project linked to
            // customers 5 and 7, deleted for 5, keeps its row because of the link to 7, and true
            // is returned.
            if (!m_db.IsExistRow(TABLE_NAME2, "gcode = '" + EscapeSql(_code) + "'"))
                if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
                {
                    MessageBox.Show(Resources.MSG_DEL_FAIL);
                    return false;
                }
            return true;
        }
        /// <summary>
        /// Both generic overrides report success without touching the database.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false) { return true; }
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false) { return true; }
        //名称取得
        public static string GetName(string _code, Database _db)
        {
            // The code is quoted and escaped, and the name comes from ExecuteScalar.
            string strSql = string.Format("SELECT const_name FROM constrt WHERE code = '{0}'", EscapeSql(_code));
            return _db.ExecuteScalar(strSql, false);
        }

        //  検索画面からの戻り値取得クラス
        //  　・各Findが持つ外部呼出し用の固有項目以外のデータを、抽象クラス（親クラス）に渡す引渡しクラス
        internal class DataFind : J3Main.BaseClasses.IFindBox
        {
            /// -------------------------------------------------------------
            /// <summary>
            ///     検索ウィンドウを取得するメソッド </summary>
            /// <param name="_parms">
            ///     Params抽象クラス（FindWindowParamsBase抽象クラス）を継承した
            ///     各Maintenanceの検索ウィンドウで定義する、Paramsクラスをセット</param>
            /// <returns>
            ///     Findウィンドウが戻り値で返る</returns>
            /// <remarks>
            ///     自身のFindウィンドウ クラスのコンストラクタに、
            ///     各Params抽象クラス（FindWindowParamsBase抽象クラス）を継承した
            ///     各Maintenanceの検索ウィンドウで定義する、Paramsクラスを渡して取得する</remarks>
            /// -------------------------------------------------------------
            public Window GetFindWindow(Object _parms)
            {
                // The given parameters are passed straight to the constructor of
                // ProjectFindWindow.
                return new ProjectFindWindow(_parms);
            }

            /// -------------------------------------------------------------
            /// <summary>
            ///     検索ウィンドウをコールするためのパラメータを取得するメソッド </summary>
            /// <returns>
            ///     Findウィンドウへのパラメータが戻り値で返る</returns>
            /// <remarks>
            ///     自身のFindウィンドウ クラスのコンストラクタに渡すParamsクラスのオブジェクトを渡して
            ///     取得する</remarks>
            /// -------------------------------------------------------------
            public J3Main.BaseClasses.FindWindowParamsBase GetFindParams()
            {
                return new ProjectFindWindow.Params("");
            }

            /// -------------------------------------------------------------
            /// <summary>
            ///     Findウィンドウからコード、名称情報を取得するメソッド </summary>
            /// <param name="_code">
            ///     検索主キーがListで返される</param>
            /// <param name="_name">
            ///     名称がListで返される</param>
            /// <param name="_dtRow">
            ///     Findウィンドウから受け取る情報がDataRowで返される</param>
            /// <returns>
            ///     なし</returns>
            /// -------------------------------------------------------------
            public void SetFindedData(out string _code, out string _name, System.Data.DataRow _dtRow)
            {
                // Code and name are read from the selected row's code and const_name columns.
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["const_name"].ToString();
            }

            /// <summary>
            /// Name lookup uses the same query as ProjectTable.GetName.
            /// </summary>
            public string GetNameByCode(string _code, Database _db) { return GetName(_code, _db); }
        }
    }
}
