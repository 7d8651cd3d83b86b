/*
 * Stores sub-detail rows in makerequest_sd, keyed by midx, seq and subseq, which record a request
 * detail line sent to a make-order. InsertRow issues a new subseq through GetNewSubDtlSeq, writes
 * the row and puts the subseq back into the DataRow so MakeRequestDetTable.MakePlanOrder can
 * return it. UpdateRow changes only the date, remarks and updater of one sub row. DeleteRow first
 * resets ordqty on the parent makerequest_d row to 0 and only then deletes the sub row.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Data.SqlClient;

using MjLib.DB;
using MjLib;

using J3Main.Modules;

namespace J3Main.DbObject
{
  /// <summary>
  /// 제조 내보내기 테이블
  /// </summary>
  class MakeRequestSubDetTable : TableBase
  {
    private const string TABLE_NAME = "makerequest_sd";
    private const string MST_TABLE_NAME = "makerequest_m";
    private const string DET_TABLE_NAME = "makerequest_d";

    private const string MAST_CODE = "midx";
    private const string DET_SEQ = "seq"; 
    private const string SUB_SEQ = "subseq";

    private BizMode m_bizMode;
    /// <summary>생성자</summary>
    public MakeRequestSubDetTable(Database _db)
      : base(
      _db,
      TABLE_NAME,
      MAST_CODE, true,
      DET_SEQ, true,
      SUB_SEQ, true
      )
    { }

    /// <summary> 법은 행 추가하기 </summary>
    public override bool InsertRow(DataRow _dtRow,
                                    bool _isCheckedValidity = false)
    {
      // Callers that already validated, such as MakePlanOrder, pass true to skip the check here.
      if (!_isCheckedValidity)
      {
        if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;
      }


      //코드 번호 생성
      int code = GetNewSubDtlSeq(_dtRow);
      // A subseq of zero or less aborts the method before any SQL runs.
      if (code <= 0)
        return false;



      //디테일의 실 동작
      string sql = "";

      StringBuilder sbCols = new StringBuilder();
      // The values are appended by position, so this column list and the eleven append calls below
      // must stay in the same order.
      sql = string.Format("INSERT INTO {0} "
                          + " (midx, seq, subseq, makeord_date, makeord_type, makeord_midx, makeord_seq"
                          + "  , remarks, data_created, data_creator, data_updater ) VALUES (", TABLE_NAME);

      m_db.InsertAppendN(sbCols, _dtRow[MAST_CODE]);                  //midx
      m_db.InsertAppendN(sbCols, _dtRow[DET_SEQ]);                    //seq
      m_db.InsertAppendN(sbCols, code);                               //sub_seq
      m_db.InsertAppendD(sbCols, _dtRow["makeord_date"]);             //makeord_date
      m_db.InsertAppendN(sbCols, _dtRow["makeord_type"]);             //makeord_type
      // These two columns receive whatever the row holds. MakePlanOrder sets them only when it was
      // given positive make-order indexes.
      m_db.InsertAppendN(sbCols, _dtRow["makeord_midx"]);             //makeord_midx
      m_db.InsertAppendN(sbCols, _dtRow["makeord_seq"]);              //makeord_seq
      m_db.InsertAppendA(sbCols, _dtRow["remarks"]);                  //remarks
      m_db.InsertAppendN(sbCols, "NOW()");                            //data_created
      m_db.InsertAppendN(sbCols, _dtRow["data_creator"]);             //data_creator
      m_db.InsertAppendN(sbCols, _dtRow["data_updater"]);             //data_updater
      sbCols.Append(")");
      sql += sbCols.ToString();

      if (m_db.ExecuteNonQuery(sql) <= 0)
      {
        return false;
      }

      // The issued subseq is stored in the row's third key column, which is where MakePlanOrder
      // reads its return value.
      _dtRow[this.KeyField3] = code;
      DateTime dtNow = DateTime.Now;
      _dtRow["data_created"] = dtNow;
      _dtRow["data_updated"] = dtNow;
      _dtRow.AcceptChanges();

      return true;
    }

    /// <summary> 법은 행 수정하기 </summary>
    public override bool UpdateRow(DataRow _dtRow,
                                    object _parm,
                                    bool _isCheckedValidity = false,
                                    DataInputPath _dataInputPath = DataInputPath.NONE)
    {
      if (!_isCheckedValidity)
      {
        if (!this.IsValidInput(SaveMode.EDIT, _dtRow)) return false;
      }


      string sql = "";
      StringBuilder sbCols = new StringBuilder();
      sql = string.Format("UPDATE {0} SET ", TABLE_NAME);

      // Only makeord_date, remarks and data_updater change. The WHERE clause uses all three key
      // parts.
      m_db.UpdateAppendD(sbCols, _dtRow, "makeord_date");
      m_db.UpdateAppendA(sbCols, _dtRow, "remarks");
      m_db.UpdateAppendN(sbCols, _dtRow, "data_updater");
      sbCols.AppendFormat(" WHERE {0}={1} AND {2}={3} AND {4}={5}", this.KeyField, _dtRow[this.KeyField], this.KeyField2, _dtRow[this.KeyField2], this.KeyField3, _dtRow[this.KeyField3]);
      sql += sbCols.ToString();

      if (m_db.ExecuteNonQuery(sql) <= 0)
      {
        return false;
      }

      _dtRow["data_updated"] = DateTime.Now;
      _dtRow.AcceptChanges();

      return true;
    }

    /// <summary> 법은 행 삭제하기 </summary>
    public override bool DeleteRow(string _mastCode, string _detSeq, string _subDetSeq, bool _isCheckedValidity = false)
    {
      if (!_isCheckedValidity)
        if (!this.IsValidDelete(_mastCode, _detSeq)) return false;

      long lMastCode;
      long lDetSeq;
      // midx and seq must both parse as long numbers. subseq is passed to the delete without
      // parsing.
      if (!long.TryParse(_mastCode, out lMastCode) || !long.TryParse(_detSeq, out lDetSeq))
      {
        return false;
      }

      //제조지시에 넘긴 품목이 삭제 되었을때
      MakeRequestDetTable mkTable = new MakeRequestDetTable(m_db);
      StringBuilder sbSql = new StringBuilder();
      // The parent makerequest_d row for the same midx and seq gets ordqty 0 first. If that update
      // touches no row, the sub row is not deleted.
      sbSql.AppendFormat("UPDATE {0} SET ", mkTable.TableName);
      sbSql.Append(" ordqty = 0");
      sbSql.AppendFormat(" WHERE {0}={1} AND {2}={3}", this.KeyField, lMastCode, this.KeyField2, lDetSeq);

      //update sql
      if (m_db.ExecuteNonQuery(sbSql.ToString()) <= 0)
      {
        return false;
      }


      // 신청제품 분해 정보를 삭제하기
      if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _mastCode, this.KeyField2, _detSeq, this.KeyField3, _subDetSeq) <= 0)
      {
        // When this runs, the parent's ordqty has already been reset to 0.
        MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
        return false;
      }

      return true;
    }

    /// <summary> 입력값 유효성 체크 </summary>
    public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
    {
      if (!base.IsValidInput(_saveMode, _dtRow)) return false;

      // makeord_date is required, and remarks is limited to 100 characters.
      if (!this.IsValidCaseRequired(Properties.Resources.Str01017, "makeord_date", _dtRow)) return false;
      if (!this.IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100)) return false;

      return true;
    }

    /// <summary> 삭제 유효성 체크 </summary>
    public override bool IsValidDelete(string _mastCode, string _detCode,string _subDetCode)
    {
      // Always true, so deletion has no row-level check here.
      return true;
    }

    /// <summary>
    /// Uses the base row construction unchanged.
    /// </summary>
    public override DataRow GetNewRow(DataTable _dtTable)
    {
      return base.GetNewRow(_dtTable);
    }
  }

}
