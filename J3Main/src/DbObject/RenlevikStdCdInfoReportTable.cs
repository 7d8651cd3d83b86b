/*
 * Reads and writes rows of reportlist_renlevik, the medical device supply report list, keyed by an
 * integer code. An insert takes a new code from GetNewCode, capped at CODE_MAX, and writes one row
 * with the supply fields and NOW() as creation time. An update changes a fixed set of columns by
 * key. GetName and GetFillComboBoxData feed the search box and combo box, and DataFind connects
 * this table to the find window. Code-to-udicode lookups are cached in MemoryCache.Default for ten
 * minutes and shared by every caller in the process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using MjLib.DB;

namespace J3Main.DbObject
{
/// <summary>
/// 의료기기 공급내역 보고 테이블 조회
/// </summary>
class RenlevikStdCdInfoReportTable : TableBase
{
    // 테이블명, 키필드(코드)
    private const string TABLE_NAME = "reportlist_renlevik";
    private const string CODE_FIELD = "code";
    // 화면상 코드번호 제한
    private const int CODE_MIN = 1;
    /// <summary>
    /// This range applies only when a user types a code for a new row; GetNewCode is also given
    /// CODE_MAX as its upper limit.
    /// </summary>
    private const int CODE_MAX = 9999;

    public int Office_code = -1;

    #region 생성자 member

    /// <summary>
    /// 생성자
    /// </summary>
    /// <param name="_db">DB 인스턴스</param>
    public RenlevikStdCdInfoReportTable(Database _db)
        : base(_db, TABLE_NAME, CODE_FIELD, true)
    {
    }

    #endregion

    #region 입력, 수정, 삭제 member

    /// <summary>
    /// 입력
    /// </summary>
    /// <param name="_dtRow">입력 데이터</param>
    /// <param name="_isCheckedValidity">유효성 체크 여부</param>
    /// <returns>입력 성공여부</returns>
    public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
    {
        // Validation is skipped only when the caller passes true.
        if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
        {
            return false;
        }

        if (!InsertReport(_dtRow))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Report 테이블에 입력
    /// </summary>
    /// <param name="_dtRow">입력 데이터</param>
    /// <returns>입력 성공여부</returns>
    private bool InsertReport(DataRow _dtRow)
    {
        // A result of zero or less is treated as no usable code, and nothing is inserted.
        int newCode = GetNewCode(_dtRow, CODE_MAX);
        if (newCode <= 0)
        {
            return false;
        }

        string sql;
        StringBuilder sb = new StringBuilder();
        // The column list must match the append calls below one for one and in the same order;
        // adding a column means adding it in both places.
        sql = "INSERT INTO " + TABLE_NAME + " (code, suplycontstdmt, suplyflagcode, suplytypecode, bcnccode, isdiffdvyfg, dvyfgplacebcnccode" +
                                         ", suplydate, suplyqty, indvdlzsuplyqty, suplyuntpc, suplyamt, udicode" +
                                         ", midx, seq, transfer_yn ";
        sql += ", remarks, data_created, data_creator, data_updater ) VALUES (";
        m_db.InsertAppendN(sb, newCode);
        // suplycontstdmt, suplyflagcode, suplytypecode and remarks are written with InsertAppendA,
        // while the other values use InsertAppendN; keep the same writer when moving a column.
        m_db.InsertAppendA(sb, _dtRow["suplycontstdmt"]);
        m_db.InsertAppendA(sb, _dtRow["suplyflagcode"]);
        m_db.InsertAppendA(sb, _dtRow["suplytypecode"]);
        m_db.InsertAppendN(sb, _dtRow["bcnccode"]);
        m_db.InsertAppendN(sb, _dtRow["isdiffdvyfg"]);
        m_db.InsertAppendN(sb, _dtRow["dvyfgplacebcnccode"]);
        m_db.InsertAppendN(sb, _dtRow["suplydate"]);
        m_db.InsertAppendN(sb, _dtRow["suplyqty"]);
        m_db.InsertAppendN(sb, _dtRow["indvdlzsuplyqty"]);
        m_db.InsertAppendN(sb, _dtRow["suplyuntpc"]);
        m_db.InsertAppendN(sb, _dtRow["suplyamt"]);
        m_db.InsertAppendN(sb, _dtRow["udicode"]);
        m_db.InsertAppendN(sb, _dtRow["midx"]);
        m_db.InsertAppendN(sb, _dtRow["seq"]);
        m_db.InsertAppendN(sb, _dtRow["transfer_yn"]);
        m_db.InsertAppendA(sb, _dtRow["remarks"]);
        // Passes the text NOW() so the database supplies the creation time.
        m_db.InsertAppendN(sb, "NOW()");
        m_db.InsertAppendN(sb, _dtRow["data_creator"]);
        m_db.InsertAppendN(sb, _dtRow["data_updater"]);
        sb.Append(")");
        sql += sb.ToString();

        //nonselect query
        if (m_db.ExecuteNonQuery(sql) <= 0)
        {
            return false;	//입력실패 - false리턴
        }

        return true;	//성공시 리턴
    }

    /// <summary>
    /// 수정
    /// </summary>
    /// <param name="_dtRow">수정 데이터</param>
    /// <param name="_isCheckedValidity">유효성 체크 여부</param>
    /// <returns>수정 성공여부</returns>
    public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
    {
        if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
        {
            return false;
        }

        string sql;	//Query
        StringBuilder sb = new StringBuilder();
        // Only pcode, midx, seq, remarks and data_updater change; an edit leaves the supply fields
        // written at insert untouched.
        sql = "UPDATE reportlist_renlevik" + " SET ";
        m_db.UpdateAppendN(sb, _dtRow, "pcode");
        m_db.UpdateAppendN(sb, _dtRow, "midx");
        m_db.UpdateAppendN(sb, _dtRow, "seq");
        m_db.UpdateAppendA(sb, _dtRow, "remarks");
        m_db.UpdateAppendN(sb, _dtRow, "data_updater");
        // The key value is formatted straight into the WHERE clause, so only the row with this
        // code is updated.
        sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
        sql += sb.ToString();

        //nonselect query
        if (m_db.ExecuteNonQuery(sql) <= 0)
        {
            return false;	//수정실패 - false리턴
        }

        //cache에 입력
        ObjectCache cache = MemoryCache.Default;
        // The cached dictionary is refreshed only if it is already cached and already holds this
        // code; otherwise the cache is left alone.
        Dictionary<int, string> udis = cache["RenlevikStdCdInfoReportTable.udi"] as Dictionary<int, string>;
        string saveUdi = "";
        if (udis != null && udis.TryGetValue((int)_dtRow[KeyField], out saveUdi))
        {
            string udi = _dtRow["udi"].ToString();
            // The value is stored again with a new ten-minute policy only when it changed, which
            // also restarts the expiry.
            if (saveUdi != udi)
            {
                udis[(int)_dtRow[KeyField]] = udi;
                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Set("RenlevikStdCdInfoReportTable.udi", udis, policy);
            }
        }

        return true;	//성공시 리턴
    }

    /// <summary>
    /// 삭제
    /// </summary>
    /// <param name="_code">코드</param>
    /// <param name="_isCheckedValidity">유효성 체크 여부</param>
    /// <returns>삭제 성공여부</returns>
    public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
    {
        if (!_isCheckedValidity && !IsValidDelete(_code))
        {
            return false;
        }

        // Deletes the single row with this code; a result of zero rows shows the failure message.
        if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
        {
            MessageBox.Show(Properties.Resources.MSG_DEL_FAIL); //삭제실패
            return false;
        }

        return true;	//성공시 리턴
    }

    #endregion

    #region 부가기능 member

    /// <summary>
    /// 필수항목, 중복체크 등 유효성 체크
    /// </summary>
    /// <param name="_saveMode">입력/수정 판단</param>
    /// <param name="_dtRow">입력 데이터</param>
    /// <returns>유효성 통과여부</returns>
    public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
    {
        if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

        // A typed code is checked only for new rows: it must lie within 1..9999 and must not
        // already be in use. A DBNull code skips both checks, so GetNewCode picks one at insert.
        if (_saveMode == SaveMode.ADDNEW)
        {
            //코드번호 입력시
            if (_dtRow[KeyField] != DBNull.Value)
            {
                //코드번호 입력 범위 확인
                if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) { return false; }
                //코드중복 확인
                if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode)) { return false; }
            }
        }
        return true;
    }

    /// <summary>
    /// 삭제유효성 체크
    /// </summary>
    /// <param name="_code">코드</param>
    /// <returns>삭제 가능여부</returns>
    public override bool IsValidDelete(string _code)
    {
        if (!base.IsValidDelete(_code)) { return false; }
        return true;
    }

    /// <summary>
    /// 신규항목 불러오기(입력폼 초기화)
    /// </summary>
    /// <param name="_dtTable">DataTable</param>
    /// <returns>신규항목 DataRow</returns>
    public override DataRow GetNewRow(DataTable _dtTable)
    {
        return base.GetNewRow(_dtTable);
    }

    /// <summary>
    /// SearchBox 에서 사용하는 코드/UDI코드 가져오기
    /// </summary>
    /// <param name="_code">코드</param>
    /// <param name="_db">Database</param>
    /// <returns>코드에 해당하는 UDI코드</returns>
    public static string GetName(string _code, Database _db)
    {
        // Works in two ways. With no cached dictionary, it loads every code/udicode pair once.
        // With a cached one, it answers from memory and queries only the single code on a miss,
        // adding the result. TryGetValue sets rtn to null on a miss, so an unknown code returns
        // null, not an empty string. int.Parse throws when _code is not an integer.
        string Sql;
        string rtn = string.Empty;

        ObjectCache cache = MemoryCache.Default;
        Dictionary<int, string> udicodes = cache["RenlevikStdCdInfoReportTable.udicode"] as Dictionary<int, string>;
        if (udicodes == null)
        {
            Sql = string.Format("SELECT code, udicode FROM {0}", TABLE_NAME);
            // The full load goes through GVar.Db, while the single-code query below uses the _db
            // argument.
            DataTable tbl = GVar.Db.GetDataTable(Sql, true);
            udicodes = new Dictionary<int, string>();
            foreach (DataRow r in tbl.Rows)
            {
                // The cast requires the code column to come back as int, and Dictionary.Add throws
                // on a repeated code.
                udicodes.Add((int)r[CODE_FIELD], r["udicode"].ToString());
            }
            CacheItemPolicy policy = new CacheItemPolicy();
            policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
            // Add leaves an entry in place if another caller stored one first; the ten-minute
            // expiry is absolute, not sliding.
            cache.Add("RenlevikStdCdInfoReportTable.udicode", udicodes, policy);

            udicodes.TryGetValue(int.Parse(_code), out rtn);
        }
        else
        {
            if (udicodes.TryGetValue(int.Parse(_code), out rtn))
            {
                return rtn;
            }
            
            // DB에서 조회
            Sql = string.Format("select udicode from {0} where code = {1}", TABLE_NAME, _code);
            object objUdi = _db.ExecuteScalarObject(Sql);
            if (objUdi != null)
            {
                rtn = objUdi.ToString();
                // Changes the cached dictionary in place, and Set stores it again with a fresh
                // ten-minute expiry. Example: a code of "12" missing from memory runs one query
                // for code 12 and caches its udicode.
                udicodes.Add(int.Parse(_code), rtn);
                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Set("RenlevikStdCdInfoReportTable.udicode", udicodes, policy);
            }
        }
        return rtn;
    }

    /// <summary>
    /// UDI리스트 반환
    /// </summary>
    /// <returns>코드/UDI코드 리스트</returns>
    public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(int _officeCode, string _sOrder = "")
    {
        Modules.FillComboBoxUtil.FillComboBoxData rtn = new Modules.FillComboBoxUtil.FillComboBoxData();
        rtn.ValueField = CODE_FIELD;
        rtn.DisplayField = "name";

        // The display text is the code in brackets, a space, then udicode; for example, code 7
        // shows as "[7] " followed by its udicode.
        string SQL = "SELECT s.code, CONCAT('[', s.code, '] ', s.udicode) as name FROM " + TABLE_NAME + " AS s";
        // _sOrder is appended unchanged after ORDER BY; an empty value orders by code.
        if (_sOrder != "")  //Order 선정
        {
            SQL += " ORDER BY " + _sOrder;
        }
        else
        {
            SQL += " ORDER BY s.code";
        }

        rtn.FullSql = SQL;

        return rtn;
    }

    #endregion

    #region ISearchBox 멤버

    /// <summary>
    /// Lets the generic find box open LoadRenlevikUdiListWindow and turn a picked row into a code
    /// and a display name.
    /// </summary>
    internal class DataFind : BaseClasses.IFindBox
    {
        public Window GetFindWindow(object _parms)
        {
            return new LoadRenlevikUdiListWindow(_parms);
        }

        public BaseClasses.FindWindowParamsBase GetFindParams()
        {
            //UDI찾기_Parameter
            return new LoadRenlevikUdiListWindow.Params("");
        }

        public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
        {
            // Reads the code and name columns of the picked row.
            _code = _dtRow[CODE_FIELD].ToString();
            _name = _dtRow["name"].ToString();
        }

        public string GetNameByCode(string _code, Database _db)
        {
            // Uses the same cached lookup as GetName, so a typed code can be resolved without
            // opening the window.
            return GetName(_code, _db);
        }
    }

    #endregion
}
}
