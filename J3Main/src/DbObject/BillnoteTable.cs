/*
 * Reads and writes bill note records in the billnote table by building SQL text column by column
 * from a DataRow and running it through the Database object given to the constructor. Inserts,
 * updates and deletes first run IsValidInput or IsValidDelete, unless the caller passes true to
 * say the row was already checked. InsertRow_Begin also writes a matching billnote_begin row, and
 * DeleteRow removes that row before the billnote row. Static helpers supply combo box sources, a
 * lookup that returns the code itself, and the latest payment for a bill. The nested DataFind
 * class connects the table to the shared find box.
 */
using MjLib.DB;
using System;
using System.Data;
using System.Text;
using System.Windows;
using J3Main.Modules;

namespace J3Main.DbObject
{
    //수금 지급 테이블
    class BillnoteTable : TableBase
    {
        /// <summary>
        /// The key column code holds a string that the caller supplies; the database does not
        /// generate it.
        /// </summary>
        public const string BASE_TABLE = "billnote";
        public const string BASE_TABLE_PK = "code";

        const string CODE_TABLE_PK = "code";
        /// <summary>
        /// billnote_begin gets one row, keyed by the same code, for each bill note saved through
        /// InsertRow_Begin, and DeleteRow clears that row before it deletes the billnote row.
        /// </summary>
        const string BEGIN_TABLE_NAME = "billnote_begin";
        const string BEGIN_TABLE_PK = "code";
        /// <summary>
        /// The base class receives the string code column as its key field, so the insert methods
        /// copy the row's own code back instead of reading a generated id.
        /// </summary>
        public BillnoteTable(Database _db)
            : base(_db, BASE_TABLE, CODE_TABLE_PK, true)
        {
        }

        /// <summary>
        /// Doubles every backslash and every single quote so the value can sit between single
        /// quotes in SQL text; for example O'Neil becomes O''Neil. A null input returns null, and
        /// string concatenation later turns that null into nothing.
        /// </summary>
        private static string EscapeSqlText(string _value)
        {
            if (_value == null)
            {
                return null;
            }
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 테이블에 정보를 추가한다. (기초데이타)
        /// </summary>
        public bool InsertRow_Begin(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that already ran IsValidInput pass true so the checks are not run a second
            // time.
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                {
                    return false;
                }
            }

            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            // The values appended below must match this column list one for one and in order, so
            // adding or moving a column means changing both the list and its append call.
            sSql = string.Format("INSERT INTO {0} (code, ocode, billpart, billtype, bankcode, amount, publisher, issuedate, expiredate, backsign,  ccode, dealdate, hidden, remarks, billstat, ccode2, outdate, outamount, outbigo," +
                "data_created, data_creator, data_updater) VALUES (", BASE_TABLE);
            m_db.InsertAppendA(sb, _dtRow["code"]);
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendN(sb, _dtRow["billpart"]);
            m_db.InsertAppendN(sb, _dtRow["billtype"]);
            m_db.InsertAppendA(sb, _dtRow["bankcode"]);
            m_db.InsertAppendN(sb, _dtRow["amount"]);
            m_db.InsertAppendA(sb, _dtRow["publisher"]);

            // Every date column goes through the same steps. An empty cell, including DBNull
            // because its ToString is empty, is written as null. Otherwise Convert.ToDateTime
            // parses the text and throws on text it cannot read. Any date other than
            // DateTime.MinValue is rewritten as yyyy-MM-dd, so a DateTime that prints with a time
            // part is cut down to its date.
            DateTime dt_iDate, dt_eDate, dt_oDate, dt_dDate;
            string s_iDate = string.Empty;
            string s_eDate = string.Empty;
            string s_oDate = string.Empty;
            string s_dDate = string.Empty;
            if (_dtRow["issuedate"].ToString() != string.Empty)
            {
                s_iDate = _dtRow["issuedate"].ToString();
                dt_iDate = Convert.ToDateTime(s_iDate);
                if (dt_iDate != DateTime.MinValue)
                {
                    s_iDate = dt_iDate.ToString("yyyy-MM-dd");
                }
                m_db.InsertAppendD(sb, s_iDate);
            }
            else
            {
                m_db.InsertAppendD(sb, null);
            }

            if (_dtRow["expiredate"].ToString() != string.Empty)
            {
                s_eDate = _dtRow["expiredate"].ToString();
                dt_eDate = Convert.ToDateTime(s_eDate);
                if (dt_eDate != DateTime.MinValue)
                {
                    s_eDate = dt_eDate.ToString("yyyy-MM-dd");
                }
                m_db.InsertAppendD(sb, s_eDate);
            }
            else
            {
                m_db.InsertAppendD(sb, null);
            }

            m_db.InsertAppendA(sb, _dtRow["backsign"]);

            // GetNewRow leaves ccode and ccode2 as DBNull, so when no customer was picked their
            // empty text sends null instead of the cell.
            if (_dtRow["ccode"].ToString() != string.Empty)
            {
                m_db.InsertAppendN(sb, _dtRow["ccode"]);
            }
            else
            {
                m_db.InsertAppendN(sb, null);
            }

            if (_dtRow["dealdate"].ToString() != string.Empty)
            {
                s_dDate = _dtRow["dealdate"].ToString();
                dt_dDate = Convert.ToDateTime(s_dDate);
                if (dt_dDate != DateTime.MinValue)
                {
                    s_dDate = dt_dDate.ToString("yyyy-MM-dd");
                }
                m_db.InsertAppendD(sb, s_dDate);
            }
            else
            {
                m_db.InsertAppendD(sb, null);
            }
            m_db.InsertAppendN(sb, _dtRow["hidden"]);
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            m_db.InsertAppendN(sb, _dtRow["billstat"]);

            if (_dtRow["ccode2"].ToString() != string.Empty)
            {
                m_db.InsertAppendN(sb, _dtRow["ccode2"]);
            }
            else
            {
                m_db.InsertAppendN(sb, null);
            }
            if (_dtRow["outdate"].ToString() != string.Empty)
            {
                s_oDate = _dtRow["outdate"].ToString();
                dt_oDate = Convert.ToDateTime(s_oDate);
                if (dt_oDate != DateTime.MinValue)
                {
                    s_oDate = dt_oDate.ToString("yyyy-MM-dd");
                }
                m_db.InsertAppendD(sb, s_oDate);
            }
            else
            {
                m_db.InsertAppendD(sb, null);
            }
            m_db.InsertAppendN(sb, _dtRow["outamount"]);
            m_db.InsertAppendA(sb, _dtRow["outbigo"]);

            // data_created takes the database clock through NOW() and not a value from the row.
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);

            sb.Append(")");
            sSql += sb.ToString();

            // Zero or fewer affected rows means nothing was stored, so the method stops before it
            // touches the key or billnote_begin.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            // Copies the stored code into the key field so the caller's row carries the key of the
            // saved record.
            _dtRow[KeyField] = _dtRow["code"];

            // The billnote_begin row is written only after the billnote insert succeeded, so it
            // always refers to a code that was just stored.
            if (Insert_Begin(_dtRow["code"].ToString()) == false)
            {
                return false;
            }

            return true;
        }
        // DB에 처음정보를 입력함. 
        private bool Insert_Begin(string _code)
        {
            // Only the code column is listed, so every other billnote_begin column gets its
            // database default.
            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();


            sSql = string.Format("INSERT INTO {0} (code) VALUES (", BEGIN_TABLE_NAME);
            m_db.InsertAppendA(sb, _code);

            sb.Append(")");
            sSql += sb.ToString();

            // Reports false when the statement affected no row.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// 테이블에 정보를 추가한다.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Builds the same INSERT as InsertRow_Begin column for column but writes no
            // billnote_begin row, so the two methods must be changed together when the table
            // changes.
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                {
                    return false;
                }
            }

            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            sSql = string.Format("INSERT INTO {0} (code, ocode, billpart, billtype, bankcode, amount, publisher, issuedate, expiredate, backsign,  ccode, dealdate, hidden, remarks, billstat, ccode2, outdate, outamount, outbigo," +
                "data_created, data_creator, data_updater) VALUES (", BASE_TABLE);
            m_db.InsertAppendA(sb, _dtRow["code"]);
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendN(sb, _dtRow["billpart"]);
            m_db.InsertAppendN(sb, _dtRow["billtype"]);
            m_db.InsertAppendA(sb, _dtRow["bankcode"]);
            m_db.InsertAppendN(sb, _dtRow["amount"]);
            m_db.InsertAppendA(sb, _dtRow["publisher"]);

            DateTime dt_iDate, dt_eDate, dt_oDate, dt_dDate;
            string s_iDate = string.Empty;
            string s_eDate = string.Empty;
            string s_oDate = string.Empty;
            string s_dDate = string.Empty;
            // Same date handling as InsertRow_Begin: an empty cell becomes null, and a parsed date
            // other than DateTime.MinValue becomes yyyy-MM-dd.
            if (_dtRow["issuedate"].ToString() != string.Empty)
            {
                s_iDate = _dtRow["issuedate"].ToString();
                dt_iDate = Convert.ToDateTime(s_iDate);
                if (dt_iDate != DateTime.MinValue)
                {
                    s_iDate = dt_iDate.ToString("yyyy-MM-dd");
                }
                m_db.InsertAppendD(sb, s_iDate);
            }
            else
            {
                m_db.InsertAppendD(sb, null);
            }

            if (_dtRow["expiredate"].ToString() != string.Empty)
            {
                s_eDate = _dtRow["expiredate"].ToString();
                dt_eDate = Convert.ToDateTime(s_eDate);
                if (dt_eDate != DateTime.MinValue)
                {
                    s_eDate = dt_eDate.ToString("yyyy-MM-dd");
                }
                m_db.InsertAppendD(sb, s_eDate);
            }
            else
            {
                m_db.InsertAppendD(sb, null);
            }

            m_db.InsertAppendA(sb, _dtRow["backsign"]);

            if (_dtRow["ccode"].ToString() != string.Empty)
            {
                m_db.InsertAppendN(sb, _dtRow["ccode"]);
            }
            else
            {
                m_db.InsertAppendN(sb, null);
            }

            if (_dtRow["dealdate"].ToString() != string.Empty)
            {
                s_dDate = _dtRow["dealdate"].ToString();
                dt_dDate = Convert.ToDateTime(s_dDate);
                if (dt_dDate != DateTime.MinValue)
                {
                    s_dDate = dt_dDate.ToString("yyyy-MM-dd");
                }
                m_db.InsertAppendD(sb, s_dDate);
            }
            else
            {
                m_db.InsertAppendD(sb, null);
            }
            m_db.InsertAppendN(sb, _dtRow["hidden"]);
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            m_db.InsertAppendN(sb, _dtRow["billstat"]);

            if (_dtRow["ccode2"].ToString() != string.Empty)
            {
                m_db.InsertAppendN(sb, _dtRow["ccode2"]);
            }
            else
            {
                m_db.InsertAppendN(sb, null);
            }
            if (_dtRow["outdate"].ToString() != string.Empty)
            {
                s_oDate = _dtRow["outdate"].ToString();
                dt_oDate = Convert.ToDateTime(s_oDate);
                if (dt_oDate != DateTime.MinValue)
                {
                    s_oDate = dt_oDate.ToString("yyyy-MM-dd");
                }
                m_db.InsertAppendD(sb, s_oDate);
            }
            else
            {
                m_db.InsertAppendD(sb, null);
            }
            m_db.InsertAppendN(sb, _dtRow["outamount"]);
            m_db.InsertAppendA(sb, _dtRow["outbigo"]);

            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);

            sb.Append(")");
            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            // The key field gets the caller's code, the same as in InsertRow_Begin.
            _dtRow[KeyField] = _dtRow["code"];
            return true;
        }
        /// <summary>
        /// 테이블에 있는 정보를 갱신한다.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false)
                {
                    return false;
                }
            }

            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            // The SET list covers the editable columns only. code is not in it, so an existing
            // bill note keeps its key, and data_created and data_creator keep the values they got
            // at insert.
            sSql = string.Format("UPDATE {0} SET ", BASE_TABLE);

            m_db.UpdateAppendN(sb, _dtRow, "ocode");
            m_db.UpdateAppendN(sb, _dtRow, "billpart");
            m_db.UpdateAppendN(sb, _dtRow, "billtype");
            m_db.UpdateAppendA(sb, _dtRow, "bankcode");
            m_db.UpdateAppendN(sb, _dtRow, "amount");
            m_db.UpdateAppendA(sb, _dtRow, "publisher");

            DateTime dt_iDate, dt_eDate, dt_oDate, dt_dDate;
            string s_iDate = string.Empty;
            string s_eDate = string.Empty;
            string s_oDate = string.Empty;
            string s_dDate = string.Empty;

            // Date columns go through the overload that takes a column name and a value: the
            // formatted text, or null when the cell is empty, parsed the same way as in the insert
            // methods.
            if (_dtRow["issuedate"].ToString() != string.Empty)
            {
                s_iDate = _dtRow["issuedate"].ToString();
                dt_iDate = Convert.ToDateTime(s_iDate);
                if (dt_iDate != DateTime.MinValue)
                {
                    s_iDate = dt_iDate.ToString("yyyy-MM-dd");
                }
                m_db.UpdateAppendA(sb, "issuedate", s_iDate);
            }
            else
            {
                m_db.UpdateAppendA(sb, "issuedate", null);
            }

            if (_dtRow["expiredate"].ToString() != string.Empty)
            {
                s_eDate = _dtRow["expiredate"].ToString();
                dt_eDate = Convert.ToDateTime(s_eDate);
                if (dt_eDate != DateTime.MinValue)
                {
                    s_eDate = dt_eDate.ToString("yyyy-MM-dd");
                }
                m_db.UpdateAppendA(sb, "expiredate", s_eDate);
            }
            else
            {
                m_db.UpdateAppendA(sb, "expiredate", null);
            }

            m_db.UpdateAppendA(sb, _dtRow, "backsign");

            // An empty ccode is written as an explicit null through the name-and-value overload
            // instead of being read from the row.
            if (_dtRow["ccode"].ToString() != string.Empty)
            {
                m_db.UpdateAppendN(sb, _dtRow, "ccode");
            }
            else
            {
                m_db.UpdateAppendN(sb, "ccode", null);
            }

            if (_dtRow["dealdate"].ToString() != string.Empty)
            {
                s_dDate = _dtRow["dealdate"].ToString();
                dt_dDate = Convert.ToDateTime(s_dDate);
                if (dt_dDate != DateTime.MinValue)
                {
                    s_dDate = dt_dDate.ToString("yyyy-MM-dd");
                }
                m_db.UpdateAppendA(sb, "dealdate", s_dDate);
            }
            else
            {
                m_db.UpdateAppendA(sb, "dealdate", null);
            }
            m_db.UpdateAppendN(sb, _dtRow, "hidden");
            m_db.UpdateAppendA(sb, _dtRow, "remarks");
            m_db.UpdateAppendN(sb, _dtRow, "billstat");

            // ccode2 is compared with DBNull here instead of empty text, and a DBNull cell is
            // written as null.
            if (_dtRow["ccode2"] != System.DBNull.Value)
            {
                m_db.UpdateAppendN(sb, _dtRow, "ccode2");
            }
            else
            {
                m_db.UpdateAppendN(sb, "ccode2", null);
            }


            if (_dtRow["outdate"].ToString() != string.Empty)
            {
                s_oDate = _dtRow["outdate"].ToString();
                dt_oDate = Convert.ToDateTime(s_oDate);
                if (dt_oDate != DateTime.MinValue)
                {
                    s_oDate = dt_oDate.ToString("yyyy-MM-dd");
                }
                m_db.UpdateAppendA(sb, "outdate", s_oDate);
            }
            else
            {
                m_db.UpdateAppendA(sb, "outdate", null);
            }
            m_db.UpdateAppendN(sb, _dtRow, "outamount");
            m_db.UpdateAppendA(sb, _dtRow, "outbigo");


            // Of the audit columns, only data_updater is refreshed on edit.
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            // The row is found by its escaped code in quotes, so an update that matches no row
            // gives zero affected rows and returns false below.
            sb.AppendFormat(" WHERE {0} = '{1}'",
                  "code"
                , EscapeSqlText(_dtRow["code"].ToString()));
            sSql += sb.ToString();



            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 테이블에 있는 정보를 삭제한다.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // The code is escaped and wrapped in quotes once, at the start. IsValidDelete, the
            // foreign key checks and both deletes all receive this quoted form; for example AB'1
            // becomes 'AB''1'.
            _code = "'" + EscapeSqlText(_code) + "'";
            if (_isCheckedValidity == false)
            {
                if (IsValidDelete(_code) == false)
                {
                    return false;
                }
            }

            // The billnote_begin row goes first and its count is not checked, because bill notes
            // saved through InsertRow have no such row.
            m_db.ExecuteDeleteN(BEGIN_TABLE_NAME, BEGIN_TABLE_PK, _code);


            // Only a failed delete of the billnote row itself shows the failure message.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력정보가 정해진 유효성 검사에 적합한 지 확인한다.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The base checks run first, then the length limits, then the required fields, then
            // uniqueness of code. The first check that fails ends the method with false.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // Maximum lengths: code and publisher 30, backsign 50, remarks and outbigo 100.
            if (!IsValidCaseMaxLength(Properties.Resources.Str02387, BillnoteTable.BASE_TABLE_PK, _dtRow, 30)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str02389, "publisher", _dtRow, 30)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str02390, "backsign", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str02412, "outbigo", _dtRow, 100)) return false;

            if (!IsValidCaseRequired(Properties.Resources.Str02387, "code", _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str02381, "billtype", _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str02388, "bankcode", _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str02386, "amount", _dtRow)) return false;

            // issuedate, expiredate, ccode and dealdate are required here. The null branches for
            // these columns in the insert and update methods are reached only when a caller skips
            // validation.
            if (!IsValidCaseRequired(Properties.Resources.Str02383, "issuedate", _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str02382, "expiredate", _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str03759, "ccode", _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str03760, "dealdate", _dtRow)) return false;

            // code must be unique, and _saveMode is passed through so the check runs in the same
            // add or edit mode as the save.
            if (!IsValidCaseUniq(Properties.Resources.Str02387, "code", _dtRow, false, true, _saveMode)) return false;

            return true;
        }
        /// <summary>
        /// 삭제하기 전에 적합한 지 확인한다.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false)
            {
                return false;
            }
            // A null code stops the delete with the selection message.
            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Each row names a table, the column in it that holds a bill note code, and the label
            // given to IsOkForeignKeyChecks. When that check fails for payment or receive, the
            // delete is refused.
            string[,] sCheckList = 
			{
                { "payment", "billnote_code", Properties.Resources.Str03761},//{ "payment", "billnote_code", "지급" },
                { "receive", "billnote_code", Properties.Resources.Str03762},//{ "receive", "billnote_code", "수금" }
			};
            if (IsOkForeignKeyChecks(_code, sCheckList, true) == false)
            {
                return false;
            }
            return true;
        }
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // New rows take the logged-in user's office as ocode and start with DBNull customer
            // codes, which the insert methods write as null columns.
            DataRow row = base.GetNewRow(_dtTable);
            row["ocode"] = GVar.LoginUser.OfficeCode;
            row["ccode"] = System.DBNull.Value;
            row["ccode2"] = System.DBNull.Value;
            return row;
        }
        public static string GetName(string _code, Database _db)
        {
            // Selects the code column by itself, so the result is the code when such a bill note
            // exists. DataFind uses this result as the display name.
            string sSql = string.Format("SELECT {0} FROM {1} WHERE {0} = '{2}'",
                                        BillnoteTable.BASE_TABLE_PK,
                                        BillnoteTable.BASE_TABLE,
                                        EscapeSqlText(_code));

            return _db.ExecuteScalar(sSql);
        }

        /// <summary>
        /// Combo box source of code_dictionary entries with cate_code 12: the value is code, the
        /// display text is name, and rows are sorted by code. GMod supplies the table name and the
        /// extra where text.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData12()
        {
            FillComboBoxUtil.FillComboBoxData _data = new FillComboBoxUtil.FillComboBoxData();

            _data.TableName = GMod.GetTransTable("code_dictionary");//"code_dictionary";
            _data.ValueField = "code";//"code";
            _data.DisplayField = "name";//"name";
            _data.SqlWhere = "cate_code = 12" + GMod.GetTransWhr(string.Empty);//"cate_code = 12";
            _data.SqlOrderBy = "code";//"code";

            return _data;
        }

        /// <summary>
        /// Same as GetFillComboBoxData12 but for cate_code 13.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData13()
        {
            FillComboBoxUtil.FillComboBoxData _data = new FillComboBoxUtil.FillComboBoxData();

            _data.TableName = GMod.GetTransTable("code_dictionary");//"code_dictionary";
            _data.ValueField = "code";//"code";
            _data.DisplayField = "name";//"name";
            _data.SqlWhere = "cate_code = 13" + GMod.GetTransWhr(string.Empty);//"cate_code = 13";
            _data.SqlOrderBy = "code";//"code";

            return _data;
        }

        /// <summary>
        /// Same as GetFillComboBoxData12 but for cate_code 14.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData14()
        {
            FillComboBoxUtil.FillComboBoxData _data = new FillComboBoxUtil.FillComboBoxData();

            _data.TableName = GMod.GetTransTable("code_dictionary"); //"code_dictionary";
            _data.ValueField = "code"; //"code";
            _data.DisplayField = "name"; //"name";
            _data.SqlWhere = "cate_code = 14" + GMod.GetTransWhr(string.Empty);//"cate_code = 14";
            _data.SqlOrderBy = "code"; //"code";

            return _data;
        }
        /// <summary>
        /// 최종 지급/수금 정보 구하기
        /// </summary>
        /// <param name="_sCode"></param>
        /// <returns></returns>
        public static DataRow GetLastHistory(string _sCode)
        {
            DataTable dtTemp = null;
            string sSql = string.Empty;

            // Gets the latest payment for the bill. ORDER BY 1 sorts by the first selected column,
            // dealdate, newest first, and LIMIT 1 keeps one row. The INNER JOIN drops payments
            // whose ccode matches no customer, and billstat is the constant 2 in every result.
            sSql = " SELECT ";
            sSql += "  b.dealdate, b.total, c.comp_name, 2 AS billstat";
            sSql += " FROM payment AS b";
            sSql += " INNER JOIN customers AS c ON b.ccode = c.code";
            sSql += " WHERE b.billnote_code = '" + EscapeSqlText(_sCode) + "'";
            sSql += " ORDER BY 1 DESC";
            sSql += " LIMIT 1 ";

            dtTemp = GVar.Db.GetDataTable(sSql, true);

            // When nothing is found, the method still returns a row with billstat 0, dealdate
            // null, total 0 and an empty comp_name. If GetDataTable returned null, a table with
            // those four columns is built first to hold that row.
            if (dtTemp == null || dtTemp.Rows.Count == 0)
            {
                if (dtTemp == null)
                {
                    dtTemp = new DataTable();
                    dtTemp.Columns.Add("dealdate", typeof(object));
                    dtTemp.Columns.Add("total", typeof(object));
                    dtTemp.Columns.Add("comp_name", typeof(object));
                    dtTemp.Columns.Add("billstat", typeof(object));
                }
                DataRow dr = dtTemp.NewRow();
                dr["billstat"] = 0;
                dr["dealdate"] = System.DBNull.Value;
                dr["total"] = 0;
                dr["comp_name"] = string.Empty;

                dtTemp.Rows.Add(dr);
            }

            // Rows[0] always exists here: it is either the query result or the default row.
            return dtTemp.Rows[0];
        }
        /// <summary>
        /// Find-box adapter that opens BillnoteFindWindow and returns the chosen row's code as both
        /// code and name, matching GetName, which also returns the code.
        /// </summary>
        internal class DataFind : J3Main.BaseClasses.IFindBox
        {

            public Window GetFindWindow(object _parms)
            {
                return new BillnoteFindWindow(_parms);
            }

            public J3Main.BaseClasses.FindWindowParamsBase GetFindParams()
            {
                return new BillnoteFindWindow.Params(string.Empty);
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow["code"].ToString();
                _name = _dtRow["code"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return BillnoteTable.GetName(_code, _db);
            }
        }

    }
}
