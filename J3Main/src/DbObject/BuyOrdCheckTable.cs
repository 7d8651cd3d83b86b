using System;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using J3Main.Modules;
using MjLib.DB;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    /// <summary>
    /// 발주서
    /// </summary>
    class BuyOrdCheckTable : TableBase
    {
        /// <summary>
        /// TABLE_NAME and CODE_FIELD are handed to the base constructor, which makes midx the
        /// KeyField used in every WHERE clause and delete below.
        /// </summary>
        public const string TABLE_NAME = "buy_ord_check";
        public const string CODE_FIELD = "midx";
						
		// Constructor
        public BuyOrdCheckTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
            // 코드 자동 채번 사용
        }

        #region Public
		/// <summary>
		/// 검수파렛트관리에서 호출하는 검수 수량 데이터 저장 함수
		/// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that already ran IsValidInput pass true to skip a second validation pass.
            if (!_isCheckedValidity)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                {
                    return false;
                }
            }
            
            string sSql;
            StringBuilder sbValueSql = new StringBuilder();
            sSql = string.Empty;

            // 등록일자, 원래거래처, 현재거래처, -> key
            // 상품코드, 수량, 박스수량, 낱개수량, 대접수량, 검수파렛트코드, 파렛트넘버, 검수구분, 입력구분, 입력일시, 등록자, 수정자
            sSql = string.Format(
                          "INSERT INTO {0} ( checkdate, ocode, ccode, pcode, pname, pnorm, qty, box_qty, pce_qty, bowl_qty, pallet_code, pallet_num, check_state, input_type,data_created, data_creator,data_updater) VALUES ("
                        , TABLE_NAME
                        );

            // Values must follow the column list exactly, 17 in all. The date and text fields go
            // through InsertAppendA, while codes, quantities and the NOW() expression go through
            // InsertAppendN.
            m_db.InsertAppendA(sbValueSql, _dtRow["checkdate"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["ocode"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["ccode"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["pcode"]);
            m_db.InsertAppendA(sbValueSql, _dtRow["pname"]);
            m_db.InsertAppendA(sbValueSql, _dtRow["pnorm"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["qty"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["box_qty"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["pce_qty"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["bowl_qty"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["pallet_code"]);
            m_db.InsertAppendA(sbValueSql, _dtRow["pallet_num"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["check_state"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["input_type"]);
            // data_created is filled from the database clock at insert time; the DataRow receives
            // a client-side time afterwards.
            m_db.InsertAppendN(sbValueSql, "NOW()");
            m_db.InsertAppendN(sbValueSql, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValueSql, _dtRow["data_updater"]);
            sbValueSql.Append(")");

            sSql += sbValueSql.ToString();

            // Zero affected rows counts as failure and leaves the DataRow unchanged.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            // The generated midx is copied into the row so later updates and deletes can target it
            // through KeyField.
            int iLastId = m_db.GetLastInsertID();
            _dtRow[KeyField] = iLastId;

            DateTime Now = DateTime.Now;
            _dtRow["data_created"] = Now;
            _dtRow["data_updated"] = Now;
            // AcceptChanges marks the row as saved, so the DataTable no longer holds it as an
            // added row.
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Always throws. Updates go through UpdateRow(DataRow, string), which writes one field
            // or field group.
            throw new System.NotSupportedException();
        }
		/// <summary>
		/// 지정한 필드만 수정한다.
		/// </summary>
		public bool UpdateRow(DataRow _dtRow, string _fieldName)
		{
			// Unlike InsertRow, this overload has no flag to skip validation.
			if ( IsValidInput(SaveMode.EDIT, _dtRow) == false )
			{
				return false;
			}
			
			string sSql;
			StringBuilder sbSetSql = new StringBuilder();

			sSql = string.Format(
								  "UPDATE {0} SET "
								, TABLE_NAME
								);
			if (_fieldName != null)
			{
				// The field name picks which SET clauses are written; data_updater is appended
				// after the switch in every case.
				switch (_fieldName)
				{
					case "checkdate":
						m_db.UpdateAppendD(sbSetSql, _dtRow, _fieldName);
						break;

					// Quantity fields are written as a group. Asking for box_qty, for example,
					// produces SET qty, box_qty, pce_qty, bowl_qty and data_updater, so the four
					// counts change in one statement.
					case "qty":
					case "box_qty":
					case "pce_qty":
					case "bowl_qty":
						m_db.UpdateAppendN(sbSetSql, _dtRow, "qty");
						m_db.UpdateAppendN(sbSetSql, _dtRow, "box_qty");
						m_db.UpdateAppendN(sbSetSql, _dtRow, "pce_qty");
						m_db.UpdateAppendN(sbSetSql, _dtRow, "bowl_qty");
                        break;

                    case "ocode":
                    case "ccode":
                    case "pcode":
                    case "pallet_code":
                    case "check_state":
                    case "input_type":
                    	m_db.UpdateAppendN(sbSetSql, _dtRow, _fieldName);
						break;

					case "data_updated":
						// Sets the column from the database clock instead of reading it from the
						// row.
						m_db.UpdateAppendN(sbSetSql, "data_updated", "NOW()");
                        break;

                    default:
                        // Any other field, such as pname, pnorm or pallet_num, takes the A
                        // variant.
                        m_db.UpdateAppendA(sbSetSql, _dtRow, _fieldName);
                        break;
				}
			}else
            {
                // A null field name takes the same A path as the default case.
                m_db.UpdateAppendA(sbSetSql, _dtRow, _fieldName);
            }



			m_db.UpdateAppendN(sbSetSql, _dtRow, "data_updater");
			// The key value from the row is written directly into the WHERE clause.
			sbSetSql.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
			sSql += sbSetSql.ToString();
            // result
			if ( m_db.ExecuteNonQuery(sSql) <= 0 )
			{
				return false;
			}

			// When data_updated itself was requested, the row keeps its old local value while the
			// database holds NOW().
			if ( _fieldName != "data_updated" )
			{
				_dtRow["data_updated"] = DateTime.Now;
			}
						
			_dtRow.AcceptChanges();

			return true;
		}
		
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidDelete(_code) == false)
                    return false;
            }

            
            // Deletes the single row whose midx equals _code; zero affected rows shows the failure
            // message.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region Validity
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // Required checks run in order and stop at the first missing value: inspection date,
            // site, client, product, then pallet.
            if (IsValidCaseRequired(Properties.Resources.Str08406, "checkdate", _dtRow) == false)
                return false;
            
            if (IsValidCaseRequired("검수사업장", "ocode", _dtRow) == false)
                return false;

            if (IsValidCaseRequired("거래처", "ccode", _dtRow) == false)
                return false;

            if (IsValidCaseRequired("상품", "pcode", _dtRow) == false)
                return false;

            if (IsValidCaseRequired("파렛트", "pallet_code", _dtRow) == false)
                return false;

            // pallet_num is optional but limited to 100 characters.
            if (IsValidCaseMaxLength("파렛트넘버", "pallet_num", _dtRow, 100) == false)
                return false;

            return true;
        }
        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false)
            {
                return false;
            }

            return true;
        }
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
		/// <summary>
		/// Builds a row with type-based defaults instead of using the base GetNewRow. Listed
		/// numeric and Boolean columns get 0 and string columns get an empty string, while any
		/// other type, such as DateTime or Decimal, keeps what NewRow gave it.
		/// </summary>
		public DataRow GetNewRow_Each(DataTable _dtTable)
		{
			// Create a new row, corresponding to the schema of the DataTable.
			DataRow _dtRow = _dtTable.NewRow();
			Type[] numericTypes = new Type[] { typeof(Int64), typeof(Int32), typeof(Int16), typeof(SByte), typeof(Boolean), typeof(Double), typeof(Byte) };
			var stringTypes = typeof(string);

			// Now, add some data for the new row.
			foreach ( DataColumn column in _dtTable.Columns )
			{
				if ( numericTypes.Contains(column.DataType) )
				{
					_dtRow[column.ColumnName] = 0;
				}
				else if ( column.DataType == stringTypes )
				{
					_dtRow[column.ColumnName] = string.Empty;
				}
			}
			// Add the row to the DataTable's collection of DataRow objects.
			_dtTable.Rows.Add(_dtRow);

			// The row is already in _dtTable.Rows when it is returned, so it shows there as an
			// added row.
			return _dtRow;
		}
        #endregion



    }
}
