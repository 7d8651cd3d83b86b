/*
 * Reads product prices and flags from product_m and product_d for other tables. GetPrice and
 * GetMakePrice each return one column of product_d for a product code and ocode, giving 0 when the
 * query yields no value. GetSetYn reads set_yn from product_m and keeps each value it finds in a
 * static dictionary for later calls. The row save overrides return true without running any SQL.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using MjLib;
using MjLib.DB;

namespace ValdeTra
{
    class ProductTable : TableBase
    {
        #region Constants
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 1000000;
        private const string MAST_TABLE_NAME = "product_m";
        private const string MAST_TABLE_PK = "code";
        private const string DET_TABLE_NAME = "product_d";
        private const string DET_TABLE_PK = "pcode";
        private const string CAT_TABLE_NAME = "product_category";
        private const string CAT_TABLE_PK = "code";
        private const string LOG_TABLE_NAME = "product_log";
        #endregion

        #region Public Members
        //-- 변경된 행을 저장하는 테이블
        public DataTable GetBeforeTable;
        public DataTable GetAfterTable;
        public DataTable GetProductLogTable;
        public bool IsStopValidCaseUniqName;
        public static string window_name { get; set; }
        public static string remarks { get; set; }
        #endregion

        #region 생성자
        public ProductTable(Database _db)
            : base(_db, MAST_TABLE_NAME, MAST_TABLE_PK, true)
        {
        }
        #endregion
        #region 입력
        /// <summary>
        /// Like the update and delete overrides, this reports success without writing anything.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }
        #endregion

        #region 변경
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }
        #endregion

        #region 삭제
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }
        #endregion

        #region 선택품목의 가격 반환
        /// <summary>
        /// _priceKind selects the column: 0 buyprice, 1 saleprice, 2 baseprice. Any other value
        /// throws IndexOutOfRangeException before a query is built. A null scalar gives 0;
        /// otherwise the value is cast straight to Double.
        /// </summary>
        public static Double GetPrice(Database _db, Int32 _code, Int32 _ocode, Int32 _priceKind)
        {
            string[] colName = { "buyprice", "saleprice", "baseprice" }; // 0: 매입가, 1: 판매가, 2: 기준가 항목중에서
            var query = new System.Text.StringBuilder();
            query.AppendFormat("SELECT {0} FROM {1}", colName[_priceKind], ProductTable.DET_TABLE_NAME);
            query.AppendFormat(" WHERE {0} = {1}", ProductTable.DET_TABLE_PK, _code);
            query.AppendFormat(" AND ocode = {0}", _ocode);
            object scalar = _db.ExecuteScalarObject(query.ToString());
            if (scalar == null)
                return 0;
            return (Double)scalar;
        }
        /// <summary>
        /// Entries are only ever added, so a set_yn changed in the database after the first lookup
        /// for that code is not seen by this class.
        /// </summary>
        private static Dictionary<int, SByte> ProductsSetYnVals = new Dictionary<Int32, SByte>();
        /// <summary>
        /// When _db is null, GVar.Db is used. A product with no row returns 0 and is not cached, so
        /// it is queried again on the next call.
        /// </summary>
        public static Int32 GetSetYn(Int32 _pcode, Database _db = null)
        {
            SByte setYn;
            if (ProductsSetYnVals.TryGetValue(_pcode, out setYn))
                return setYn;
            if (_db == null)
                _db = GVar.Db;
            string query = string.Format("SELECT set_yn FROM product_m WHERE code = {0}", _pcode);
            object scalar = _db.ExecuteScalarObject(query);
            if (scalar == null)
                return 0;
            setYn = Convert.ToSByte(scalar);
            ProductsSetYnVals.Add(_pcode, (sbyte)setYn);
            return setYn;
        }
        #endregion

        #region 제품 판매가격 반환
        /// <summary>
        /// Reads the makeprice column of product_d for the code and ocode, returning 0 when the
        /// scalar is null.
        /// </summary>
        public static Double GetMakePrice(Database _db, Int32 _code, Int32 _ocode)
        {
            var query = new System.Text.StringBuilder();
            query.AppendFormat("SELECT {0} FROM {1}", "makeprice", ProductTable.DET_TABLE_NAME);
            query.AppendFormat(" WHERE {0} = {1}", ProductTable.DET_TABLE_PK, _code);
            query.AppendFormat(" AND ocode = {0}", _ocode);
            object scalar = _db.ExecuteScalarObject(query.ToString());
            if (scalar == null)
                return 0;
            return (Double)scalar;
        }
        #endregion

        #region exceptColumnsAddEventList 컬럼리스트 변수
        public static List<string> columnList = new List<string>();
        #endregion

        #region ExceptColumnsAddEventList
        public static List<string> exceptColumnList = new List<string>(new string[] { "data_created", "data_creator", "data_updated", "data_updater" });
        #endregion

        #region Optimum Quantity  사용여부
        public static int isOptimum = 0;
        #endregion
    }
}
