/*
 * Maintains card company records in credit_card, where the database generates the nidx key, and
 * keeps a linked account_cust row in step with each record. InsertRow reads the new nidx with
 * GetLastInsertID and then writes the account_cust row. UpdateRow copies office, name, card
 * number, business type and the hidden flag across to account_cust, and DeleteRow removes the
 * account_cust row before the card row. When GVar.ConfigDB.AddonCardBuyReport is set, thirteen
 * extra columns take part in inserts and updates. Validation, the combo box source and the
 * find-box adapter follow the same pattern as BillnoteTable.
 */
using MjLib.DB;
using System.Data;
using System.Text;
using System.Windows;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 카드사 테이블 관리
    /// </summary>
    class CreditCardTable : TableBase
    {
        /// <summary>
        /// Code range 1 to 9999. Any value in it prints in at most four digits, which is the width
        /// used for account_cust codes.
        /// </summary>
        public const int CODE_MIN = 1;
        public const int CODE_MAX = 9999;

        public const string BASE_TABLE = "credit_card";          //!< 기초테이블 이름
        public const string BASE_TABLE_PK = "nidx";              //!< 기초테이블 컬럼 primary key
        /// <summary>
        /// The generated nidx column is the key field given to the base class.
        /// </summary>
        public CreditCardTable(Database _db) : base(_db, BASE_TABLE, BASE_TABLE_PK, true)
        {
        }

        /// <summary>
        /// Same escaping as in BillnoteTable: backslashes and single quotes are doubled, and null
        /// stays null.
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
        /// 테이블에 정보를 추가한다.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                {
                    return false;
                }
            }
         
            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            // The column list and the value list below both grow under the same AddonCardBuyReport
            // test. The two branches must keep the same order, or values land in the wrong
            // columns.
            sSql = string.Format("INSERT INTO {0} (ocode, biztype, name, cardnumber, hidden, remarks, fee, setday, data_created, data_creator, data_updater", BASE_TABLE);

            if(GVar.ConfigDB.AddonCardBuyReport)
            {
                sSql += ", aType, loginType, abCert, abCertPass, abID, abPwd, uIDNum, sToMemo, drive, sbType, resultType, edate, cardcode";
            }

            sSql += ") VALUES (";
                   

            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendN(sb, _dtRow["biztype"]);          
            m_db.InsertAppendA(sb, _dtRow["name"]);
            m_db.InsertAppendA(sb, _dtRow["cardnumber"]);
            m_db.InsertAppendN(sb, _dtRow["hidden"]);
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            m_db.InsertAppendN(sb, _dtRow["fee"]);
            m_db.InsertAppendN(sb, _dtRow["setday"]);

            // data_created takes the database clock and not a value from the row.
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);

            if (GVar.ConfigDB.AddonCardBuyReport)
            {
                m_db.InsertAppendN(sb, _dtRow["aType"]);
                m_db.InsertAppendN(sb, _dtRow["loginType"]);
                m_db.InsertAppendA(sb, _dtRow["abCert"]);
                m_db.InsertAppendA(sb, _dtRow["abCertPass"]);
                m_db.InsertAppendA(sb, _dtRow["abID"]);
                m_db.InsertAppendA(sb, _dtRow["abPwd"]);
                m_db.InsertAppendA(sb, _dtRow["uIDNum"]);
                m_db.InsertAppendA(sb, _dtRow["sToMemo"]);
                m_db.InsertAppendA(sb, _dtRow["drive"]);
                m_db.InsertAppendN(sb, _dtRow["sbType"]);
                m_db.InsertAppendA(sb, _dtRow["resultType"]);
                m_db.InsertAppendA(sb, _dtRow["edate"]);
                m_db.InsertAppendN(sb, _dtRow["cardcode"]);
            }

            sb.Append(")");

            sSql += sb.ToString();




            // Zero or fewer affected rows ends the insert before the id is read.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            // GetLastInsertID is read right after the INSERT, before any other statement, so it
            // gives this card's nidx. The id goes into the row here because
            // InsertAccountCustomerTable reads nidx from the row.
            int iKeyValue = m_db.GetLastInsertID();
            _dtRow[KeyField] = iKeyValue;

            if (InsertAccountCustomerTable(_dtRow) == false)
            {
                return false;
            }

            return true;
        }
        private  bool InsertAccountCustomerTable(DataRow _dtRow)
        {
            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            sSql = "INSERT INTO account_cust (code, ocode, co_name, comp_sn, biztype, hidden, ccode_type, card_code) VALUES (";

            // The account_cust code is XC followed by nidx padded to four digits, so nidx 42 gives
            // XC0042. D4 only sets a minimum width, so 12345 would give XC12345. card_code below
            // stores the same nidx, which the update and delete use to find this row.
            m_db.InsertAppendA(sb, string.Format("XC{0:D4}", _dtRow[BASE_TABLE_PK]));
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendA(sb, _dtRow["name"]);//co_Name
            m_db.InsertAppendA(sb, _dtRow["cardnumber"]);//comp_sn
            m_db.InsertAppendN(sb, _dtRow["biztype"]);
            m_db.InsertAppendN(sb, _dtRow["hidden"]);//숨김
            m_db.InsertAppendN(sb, 3);
            m_db.InsertAppendN(sb, _dtRow[BASE_TABLE_PK]);
            
            sb.Append(")");
            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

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

            // The SET list mirrors the insert columns except data_created and data_creator, which
            // keep their inserted values.
            sSql = string.Format("UPDATE {0} SET ", BASE_TABLE);

            m_db.UpdateAppendN(sb, _dtRow, "ocode");
            m_db.UpdateAppendN(sb, _dtRow, "biztype");
            m_db.UpdateAppendA(sb, _dtRow, "name");
            m_db.UpdateAppendA(sb, _dtRow, "cardnumber");
            m_db.UpdateAppendN(sb, _dtRow, "fee");
            m_db.UpdateAppendN(sb, _dtRow, "setday");
            m_db.UpdateAppendN(sb, _dtRow, "hidden");
            m_db.UpdateAppendA(sb, _dtRow, "remarks"); 
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            if (GVar.ConfigDB.AddonCardBuyReport)
            {
                m_db.UpdateAppendN(sb, _dtRow, "aType");
                m_db.UpdateAppendN(sb, _dtRow, "loginType");
                m_db.UpdateAppendA(sb, _dtRow, "abCert");
                m_db.UpdateAppendA(sb, _dtRow, "abCertPass");
                m_db.UpdateAppendA(sb, _dtRow, "abID");
                m_db.UpdateAppendA(sb, _dtRow, "abPwd");
                m_db.UpdateAppendA(sb, _dtRow, "uIDNum");
                m_db.UpdateAppendA(sb, _dtRow, "sToMemo");
                m_db.UpdateAppendA(sb, _dtRow, "drive");
                m_db.UpdateAppendN(sb, _dtRow, "sbType");
                m_db.UpdateAppendA(sb, _dtRow, "resultType");
                m_db.UpdateAppendA(sb, _dtRow, "edate");
                m_db.UpdateAppendN(sb, _dtRow, "cardcode");
            }

            // nidx is numeric, so it is written without quotes.
            sb.AppendFormat(" WHERE {0}={1}", BASE_TABLE_PK, _dtRow[BASE_TABLE_PK]);


            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            //account_cust 업데이트
            UpdateAccountCustomerTable(_dtRow);
         
            // The account_cust result does not affect the return value: the method returns true
            // once the credit_card row was updated.
            return true;
        }
        private bool UpdateAccountCustomerTable(DataRow _dtRow)
        {
            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            sSql = "UPDATE account_cust SET ";

            // co_name and comp_sn take the card's name and cardnumber through the name-and-value
            // overload. ocode, biztype and hidden have the same column names in both tables and
            // are read straight from the row.
            m_db.UpdateAppendN(sb, _dtRow, "ocode");
            m_db.UpdateAppendA(sb, "co_name", _dtRow["name"]);//co_Name
            m_db.UpdateAppendA(sb, "comp_sn", _dtRow["cardnumber"]);//comp_sn
            m_db.UpdateAppendN(sb, _dtRow, "biztype");
            m_db.UpdateAppendN(sb, _dtRow, "hidden");//숨김

            // Finds the linked row by card_code, which InsertAccountCustomerTable set to the same
            // nidx.
            sb.AppendFormat(" WHERE card_code={0}", _dtRow[BASE_TABLE_PK]);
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
            if (_isCheckedValidity == false)
            {
                if (IsValidDelete(_code) == false)
                {
                    return false;
                }
            }
            // _code is used as an unquoted number. Linked account_cust rows are removed first and
            // their count is ignored; only a failed credit_card delete shows the failure message.
            m_db.ExecuteDeleteN("account_cust", "card_code", _code);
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
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // Maximum lengths are name 50, card number 30 and remarks 100. biztype and name are
            // required, and cardnumber must be unique, checked in the current save mode.
            if (!IsValidCaseMaxLength(Properties.Resources.Str02488, "name", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str02490, "cardnumber", _dtRow, 30)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100)) return false;

            if (!IsValidCaseRequired(Properties.Resources.Str02489, "biztype", _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str02488, "name", _dtRow)) return false;

            if (!IsValidCaseUniq(Properties.Resources.Str02490, "cardnumber", _dtRow, true, true, _saveMode)) return false;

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
            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Payment or receive rows that point at this card through card_code stop the delete.
            // After that, AccountCustTable is asked whether the linked CreditCard entry in
            // account_cust may be deleted.
            string[,] sCheckList = 
			{
                { "payment", "card_code", Properties.Resources.Str03761}, //{ "payment", "card_code", "지급" },
                { "receive", "card_code", Properties.Resources.Str03762}, //{ "receive", "card_code", "수금" },
			};
            if (IsOkForeignKeyChecks(_code, sCheckList,true) == false)
            {
                return false;
            }

            // account_cust
            AccountCustTable tmpACTable = new AccountCustTable(m_db);
            if (tmpACTable.IsValidDeleteByOriginCode(_code, AccountCustType.CreditCard) == false) return false;


            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow row = base.GetNewRow(_dtTable);

            // New cards start under the logged-in user's office.
            row["ocode"] = GVar.LoginUser.OfficeCode;
            

            return row;
        }

        public static string GetName(string _code, Database _db)
        {
            // Returns the card name for an nidx, passed in as quoted, escaped text.
            string sSql = string.Format("SELECT {0} FROM {1} WHERE {2} = '{3}'",
                                        "name",
                                        CreditCardTable.BASE_TABLE,
                                        CreditCardTable.BASE_TABLE_PK,
                                        EscapeSqlText(_code));

            return _db.ExecuteScalar(sSql);
        }

        /// <summary>
        /// Lists every credit_card row by nidx, with name as the display text and nidx as the sort
        /// order. No where clause is set here.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            FillComboBoxUtil.FillComboBoxData _data = new FillComboBoxUtil.FillComboBoxData();
            _data.TableName = CreditCardTable.BASE_TABLE;
            _data.ValueField = CreditCardTable.BASE_TABLE_PK;
            _data.DisplayField = "name";
            _data.SqlOrderBy = CreditCardTable.BASE_TABLE_PK;
            return _data;
        }

        /// <summary>
        /// Find-box adapter: the code is the row's nidx and the name is its name column, and
        /// GetNameByCode looks up the name from an nidx.
        /// </summary>
        internal class DataFind : J3Main.BaseClasses.IFindBox
        {

            public Window GetFindWindow(object _parms)
            {
                return new CreditCardFindWindow(_parms);
            }

            public J3Main.BaseClasses.FindWindowParamsBase GetFindParams()
            {
                return new CreditCardFindWindow.Params(string.Empty);
            }

            public void SetFindedData(out string _code, out string _name, System.Data.DataRow _dtRow)
            {
                _code = _dtRow[CreditCardTable.BASE_TABLE_PK].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return CreditCardTable.GetName(_code, _db);
            }
        }
    }
}
