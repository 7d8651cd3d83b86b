/*
 * Maintains rack category records in a wms_rack_category table: it validates them, inserts them
 * with a generated code, updates them and deletes them. Deletion is tied to wms_rack, whose
 * rack_cate1_code, rack_cate2_code or rack_cate3_code column is chosen by comparing TableName
 * against the three category table names. That choice drives both the reference check and the
 * removal of dependent racks. A static helper builds combo box query settings for any of the three
 * category tables. Code 0 is treated as default data that can be neither edited nor deleted.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
	class WmsRackCategoryTable : TableBase
	{
		const string TABLE_NAME = "wms_rack_category1";
		const string CODE_FIELD = "code";
		/// <summary>
		/// Category codes lie between CODE_MIN and CODE_MAX, 1 to 9999. GetNewCode is capped at
		/// CODE_MAX, and IsValidInput checks user-supplied codes against both bounds.
		/// </summary>
		const int CODE_MIN = 1;
        const int CODE_MAX = 9999;
		
		// Constructor
        public WmsRackCategoryTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
            // 코드 자동 채번 사용
        }

        #region Public
		/// <summary>
		/// 한줄 InsertRow
		/// </summary>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			// Callers that validated already pass true to avoid a second round of checks,
			// including the uniqueness queries.
			if ( _isCheckedValidity == false )
			{
				if ( IsValidInput(SaveMode.ADDNEW, _dtRow) == false )
				{
					return false;
				}
			}
            // GetNewCode returns the key to insert, bounded by CODE_MAX; zero or less stops the
            // insert before any SQL is built.
            int code = GetNewCode(_dtRow, CODE_MAX);
			if ( code <= 0 )
			{
				return false;
			}
			StringBuilder sbValues = new StringBuilder();
			var sSql = string.Format(
								  "INSERT INTO {0} ({1}, name, rc_bcode1, rc_bcode2, rc_bcode3, remarks, data_created, data_creator, data_updater) VALUES ("
								, TableName
								, KeyField
								);

			// Values follow the column list order: the code first, then name, the three barcodes,
			// remarks, the NOW() creation time, creator and updater.
			m_db.InsertAppendN(sbValues, code);
			m_db.InsertAppendA(sbValues, _dtRow["name"]);
            m_db.InsertAppendA(sbValues, _dtRow["rc_bcode1"]);
            m_db.InsertAppendA(sbValues, _dtRow["rc_bcode2"]);
            m_db.InsertAppendA(sbValues, _dtRow["rc_bcode3"]);
			m_db.InsertAppendA(sbValues, _dtRow["remarks"]);
			m_db.InsertAppendN(sbValues, "NOW()");
			m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
			m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);
			sbValues.Append(")");
			sSql += sbValues.ToString();
			// result
			if ( m_db.ExecuteNonQuery(sSql) <= 0 )
			{
				return false;
			}
			
			
			return true;
		}
		/// <summary>
		/// 한줄 UpdateRow
		/// </summary>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if ( _isCheckedValidity == false )
			{
				if ( IsValidInput(SaveMode.EDIT, _dtRow) == false )
				{
					return false;
				}
			}
			
			string sSql;
			StringBuilder sbValueSql = new StringBuilder();
			sSql = string.Format(
								  "UPDATE {0} SET "
								, TableName
								);
			// Every editable column is written on each update, while code and data_created are
			// left as they are.
			m_db.UpdateAppendA(sbValueSql, _dtRow, "name");
            m_db.UpdateAppendA(sbValueSql, _dtRow, "rc_bcode1");
            m_db.UpdateAppendA(sbValueSql, _dtRow, "rc_bcode2");
            m_db.UpdateAppendA(sbValueSql, _dtRow, "rc_bcode3");
			m_db.UpdateAppendA(sbValueSql, _dtRow, "remarks");
			m_db.UpdateAppendN(sbValueSql, _dtRow, "data_updater");
			
			// The row's key value is placed directly into the WHERE clause, so only that category
			// row changes.
			sbValueSql.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
			sSql += sbValueSql.ToString();
			// result
			if ( m_db.ExecuteNonQuery(sSql) <= 0 )
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// 한줄 DeleteRow
		/// 
		/// 관련하는 타이블은 따로 처리 한다.
		/// </summary>
		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			if ( _isCheckedValidity == false )
			{
				if ( IsValidDelete(_code) == false ) return false;
			}

            // Dependent racks are deleted before the category row, using the rack column that
            // matches this table. The row count of that delete is not checked, so a category with
            // no racks still proceeds to its own delete.
            if (this.TableName.ToString() == TABLE_NAME)
            {
                m_db.ExecuteDeleteN("wms_rack", "rack_cate1_code", _code);
            } else if(this.TableName.ToString() == "wms_rack_category2")
            {
                m_db.ExecuteDeleteN("wms_rack", "rack_cate2_code", _code);
            } else if(this.TableName.ToString() == "wms_rack_category3")
            {
                m_db.ExecuteDeleteN("wms_rack", "rack_cate3_code", _code);
            }  
			
			// Only a failure to delete the category row itself shows MSG_DEL_FAIL and returns
			// false.
			if ( m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0 )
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
			if ( base.IsValidInput(_saveMode, _dtRow) == false )
			{
				return false;
			}
			
			// The name is required, at most 50 characters long and must be unique. The three
			// barcode fields are limited to 50 characters and remarks to 100.
			if (base.IsValidCaseRequired(Properties.Resources.Str02889, "name", _dtRow) == false)
                return false;
            if (base.IsValidCaseMaxLength(Properties.Resources.Str02889, "name", _dtRow, 50) == false)
				return false;
            if (base.IsValidCaseMaxLength(Properties.Resources.Str08448, "rc_bcode1", _dtRow, 50) == false)
                return false;
            if (base.IsValidCaseMaxLength(Properties.Resources.Str08449, "rc_bcode2", _dtRow, 50) == false)
                return false;
            if (base.IsValidCaseMaxLength(Properties.Resources.Str08450, "rc_bcode3", _dtRow, 50) == false)
                return false;
			if (base.IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100) == false)
				return false;
            if (IsValidCaseUniq(Properties.Resources.Str02889, "name", _dtRow, false, true, _saveMode) == false)
				return false;

			// On insert, a code is checked only when the row already carries one; a DBNull key is
			// left for GetNewCode to fill.
			if ( _saveMode == SaveMode.ADDNEW )
			{
				if ( _dtRow[KeyField] != DBNull.Value )
				{
					// For example, a code of 10000 fails this 1 to 9999 range check before
					// uniqueness is tested.
					if ( base.IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX) == false )
					{
						return false;
					}
                    if (base.IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true) == false)
                    {
                        return false;
                    }
				}
			}
			else if ( _saveMode == SaveMode.EDIT && _dtRow[KeyField].ToString().Equals("0") == true )
			{
				// Editing the row whose code is 0 is refused. Instead of a message box, the error
				// type, message and field are recorded in the LastInvalid properties for the
				// caller to read.
				LastInvalidErrCode = TableBase.InvalidErrorType.SYSTEM_DATA;
				LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                LastInvalidErrField = KeyField;
				return false;
			}

			return true;
		}
		public override bool IsValidDelete(string _code)
		{
			if ( base.IsValidDelete(_code) == false )
			{
				return false;
			}

			// Code 0 is the default category and cannot be deleted; this check runs before any
			// reference lookup.
			if ( _code == "0" )
			{
				MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
				return false;
			}
            // Each branch checks whether any wms_rack row still refers to this code through the
            // column for this category level. If TableName matches none of the three names, no
            // reference check runs.
            if (this.TableName.ToString() == TABLE_NAME)
            {
                string[,] parentTableFields = {
                                          {"wms_rack", "rack_cate1_code", "WMS랙"}
                                        
                    };

                if (IsOkForeignKeyChecks(_code, parentTableFields, true) == false)
                {
                    return false;
                }
            }
            else if (this.TableName.ToString() == "wms_rack_category2")
            {
                string[,] parentTableFields = {
                                          {"wms_rack", "rack_cate2_code", "WMS랙"}
                                        
                    };

                if (IsOkForeignKeyChecks(_code, parentTableFields, true) == false)
                {
                    return false;
                }
            }
            else if (this.TableName.ToString() == "wms_rack_category3")
            {
                string[,] parentTableFields = {
                                          {"wms_rack", "rack_cate3_code", "WMS랙"}
                                        
                    };

                if (IsOkForeignKeyChecks(_code, parentTableFields, true) == false)
                {
                    return false;
                }
            }
			return true;
		}
		public override DataRow GetNewRow(DataTable _dtTable)
		{
			return base.GetNewRow(_dtTable);
		}
        #endregion
        #region Static
        /// <summary>
        /// GetFillComboBoxData
        /// @note combobox fill with query
        /// @sample 		FillComboBoxUtil.FillComboBoxData _data = WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category1");
        /// _dtRow[mStructData.Table.KeyField].ToString() _data.Fill(cbAdd);
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(string _tableName)
        {
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();
            data.TableName = _tableName;
            // The same descriptor serves all three category tables. The stored value is code, the
            // shown text is built by SqlSelect as, for example, [12] A, and the list is sorted by
            // code.
            data.ValueField = CODE_FIELD;
            data.DisplayField = "name";
            data.SqlSelect = "CONCAT('[', code, '] ', name) AS name";
            data.SqlOrderBy = CODE_FIELD;

            return data;
        }
        #endregion
    }
}
