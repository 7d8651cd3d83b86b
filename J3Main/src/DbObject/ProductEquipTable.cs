using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 제품(UV)의 설비관련 테이블입니다.
    /// </summary>
    /// <category>DB 관련</category>
    /// <team>System2</team>
    class ProductEquipTable : TableBase
    {
        /// <summary>
        /// 설비 테이블명입니다.
        /// </summary>
        const string TABLE_NAME = "product_equip";

        /// <summary>
        /// 제품코드 키 필드명입니다.
        /// </summary>
        const string CODE_FIELD1 = "pcode";

        /// <summary>
        /// 설비코드 키 필드명입니다.
        /// </summary>
        const string CODE_FIELD2 = "equip_code";

        public ProductEquipTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        { }

        /// <summary>
        /// 행을 추가합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>System2</team>
        /// <param name="_dtRow">추가할 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>입력 성공 여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }
        /// <summary>
        /// 행을 변경합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>System2</team>
        /// <param name="_dtRow">변경된 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>변경 성공 여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }
        /// <summary>
        /// 행을 삭제합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>System2</team>
        /// <param name="_code">삭제할 행의 코드</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>삭제 성공 여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// 한개의 제품에 등록된 설비를 Insert합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>System2</team>
        /// <param name="_dtTable">추가할 행</param>
        /// <returns>입력 성공 여부</returns>
        public bool Mutil_Insert(DataTable _dtTable)
        {
            // Stops at the first failed insert; earlier rows stay inserted.
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];
                if (InsertEquip(dr) == false)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 한개의 제품에 등록된 설비를 Update합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>System2</team>
        /// <param name="_dtTable">변경된 행</param>
        /// <returns>변경 성공 여부</returns>
        public bool Mutil_Update(DataTable _dtTable)
        {
            // The first row supplies the product code, so the table must hold at least one row,
            // all for the same product.
            int iPcode = (int)(_dtTable.Rows[0][CODE_FIELD1]);
            int iEcode = (int)_dtTable.Rows[0][CODE_FIELD2];
            
            // All existing links for the product are removed before re-inserting, so the table
            // passed in replaces the full equipment list.
            Mutil_Delete(iPcode, iEcode);
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];
                // A failed insert stops the loop and returns false; rows already inserted and the
                // earlier delete are not undone here.
                if (InsertEquip(dr) == false)
                {
                    return false;
                }
            }
            return true;
        }

        private bool InsertEquip(DataRow _dtRow)
        {
            StringBuilder sbValue = new StringBuilder();

            string sSql
                = string.Format("INSERT INTO {0} (pcode, equip_code, data_created, data_creator, data_updated, data_updater) VALUES (",
                                TABLE_NAME);

            m_db.InsertAppendN(sbValue, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sbValue, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(sbValue, "NOW()");
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);
            m_db.InsertAppendA(sbValue, _dtRow["data_updated"]);
            m_db.InsertAppendN(sbValue, _dtRow["data_updater"]);

            sbValue.Append(")"); //마지막콤마제거
            sSql += sbValue.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 신규 행을 만드는 메서드입니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>System2</team>
        /// <param name="_dtTable">행을 만들 테이블</param>
        /// <returns>생성된 행</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow rtn = base.GetNewRow(_dtTable);

            //기본값은 TableBase로
            return rtn;
        }

        /// <summary>
        /// Removes every equipment link of one product.
        /// </summary>
        public void Mutil_Delete(int _iPcode, int _iEcode)
        {
            string sSql = string.Empty;
            // Only pcode is used in the delete, so every equipment link of the product is removed,
            // whatever _iEcode holds.
            sSql = string.Format("DELETE FROM {0} WHERE pcode = {1}", TABLE_NAME, _iPcode);
            m_db.ExecuteNonQuery(sSql);
        }

    }
}
