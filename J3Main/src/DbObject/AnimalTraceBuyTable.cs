/*
 * Stores animal traceability records for purchase and sale slips in master/detail pairs
 * (animal_trace_buy_m/_d or animal_trace_sale_m/_d), then copies quantity, date and product fields
 * back onto the matching slip line in buy_m/buy_d or sale_m/sale_d. Insert and update choose the
 * table pair from the caller's "BUY"/"SALE" parameter together with the row's return_yn flag, so a
 * returned sale lands in the buy tables and a returned purchase in the sale tables. A master
 * insert stores its new key in the instance field midx, which the detail insert then reads.
 * Deletion checks send_yn first, then deletes the detail and hands the captured delete_midx to the
 * master delete. Static helpers build combo-box queries, cache lookups in MemoryCache, and check
 * or set report status per animal type.
 */
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Windows;
using J3Main.BaseClasses;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    /// <summary>
    /// Table object keyed on midx. TableName starts as animal_trace_buy_m but is reassigned by
    /// InsertRow and UpdateRow and stays changed afterwards, so GetNewMidx and DeleteRow use
    /// whatever table the last call left.
    /// </summary>
    class AnimalTraceBuyTable : TableBase
    {
        private const string TABLE_NAME = "animal_trace_buy_m";
        private const string TABLE_NAME2 = "animal_trace_buy_d";
        SaleMstTable m_dbMst = null;
        SaleDetTable m_dbDet = null;
        /// <summary>
        /// Key column passed to the base class; also used as the WHERE key in
        /// UpdateAnimalTraceBuy_M and IsValidReport, and read from the detail row in Delete_Detail.
        /// </summary>
        private const string CODE_FIELD = "midx";
        private const int CODE_MIN = 1;
        /// <summary>
        /// Upper bound passed to GetNextSeq for both new master keys and new detail seq numbers.
        /// </summary>
        private const int CODE_MAX = 9999;

        /// <summary>
        /// Set by InsertAnimalTraceBuy_M / InsertAnimalTraceSale_M and read by the matching detail
        /// insert, so a master insert must run before its detail insert on the same instance.
        /// </summary>
        public int midx;
        public int AT_code = -1;

        /// <summary>
        /// Filled by Delete_Detail with the master key of the detail row it removes;
        /// AnimalTrace_Delete then passes it to Delete_Master. delete_seq is stored alongside it.
        /// </summary>
        public string delete_midx = string.Empty;
        public string delete_seq = string.Empty;

        public AnimalTraceBuyTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true) { }


        #region 입력, 수정, 삭제, 단일건 가져오기
        /// <summary>
        /// Writes one trace master row and one detail row, then pushes the signed quantity to the
        /// slip detail and the date to the slip master. Returns false at the first step that fails;
        /// earlier writes are not undone. Example: _parm "SALE", return_yn "Y", qty 3 → the first
        /// branch writes the buy trace tables, and sale_d gets qty -3 with the slip date in sale_m.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            // Validation is skipped when the caller says the row was already checked.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;
            BizMode _bizmode;
            // "M" makes UpdateValueRowAfter update the slip master through a join rather than the
            // detail line.
            string _updateMain = "M";
            double _qty = 0;
            // Rows with animal_type 5 take the separate path at the bottom; Int32.Parse throws if
            // the column is empty or not numeric.
            if (Int32.Parse(_dtRow["animal_type"].ToString()) != 5)
            {
                // Buy-side trace tables are used for a normal purchase or a returned sale.
                if (("BUY" == _parm.ToString() && _dtRow["return_yn"].ToString() == "N") || ("SALE" == _parm.ToString() && _dtRow["return_yn"].ToString() == "Y")) { 
                    _bizmode = BizMode.BUY;
                    // A return negates the quantity and moves the slip update to the opposite
                    // side, so the slip line the goods came back on is corrected.
                    if (_dtRow["return_yn"].ToString() == "Y")    //반품일때
                    {
                        _qty = -1 * double.Parse(_dtRow["qty"].ToString());
                        _bizmode = BizMode.SALE;
                    }
                    else
                    {
                        _qty = 1 * double.Parse(_dtRow["qty"].ToString());
                        _bizmode = BizMode.BUY;
                    }
                    // GetNewMidx reads TableName, so it must point at the buy master before the
                    // master insert.
                    TableName = TABLE_NAME;
                    // Master first: it sets midx, which InsertAnimalTraceBuy_D needs to key the
                    // detail and to scope its seq.
                    if (!InsertAnimalTraceBuy_M(_dtRow)) return false;
                    if (!InsertAnimalTraceBuy_D(_dtRow)) return false;
                    // Quantity goes to the slip detail line identified by slip_midx/slip_seq; the
                    // date goes to its master on the next call.
                    if (!UpdateValueRowAfter("qty", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _qty.ToString(), _bizmode)) return false;
                    if (!UpdateValueRowAfter("dealdate", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _dtRow["ymd"].ToString(), _bizmode
                                        , _updateMain)) return false;
                    return true;
                }
                else if (("SALE" == _parm.ToString()) || ("BUY" == _parm.ToString() && _dtRow["return_yn"].ToString() == "Y"))
                {
                    TableName = "animal_trace_sale_m";
                    _bizmode = BizMode.SALE;
                    // Example: _parm "BUY", return_yn "Y", qty 2 → sale trace tables are written
                    // and buy_d receives qty -2.
                    if (_dtRow["return_yn"].ToString() == "Y")    //반품일때
                    {
                        _qty = -1 * double.Parse(_dtRow["qty"].ToString());
                        _bizmode = BizMode.BUY;
                    }
                    else
                    {
                        _qty = 1 * double.Parse(_dtRow["qty"].ToString());
                        _bizmode = BizMode.SALE;
                    }
                    TableName = "animal_trace_sale_m";
                    if (!InsertAnimalTraceSale_M(_dtRow)) return false;
                    if (!InsertAnimalTraceSale_D(_dtRow)) return false;
                    if (!UpdateValueRowAfter("qty", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _qty.ToString(), _bizmode)) return false;
                    if (!UpdateValueRowAfter("dealdate", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _dtRow["ymd"].ToString(), _bizmode
                                        , _updateMain)) return false;
                    return true;
                }
                // Reached when _parm is neither value, or when _parm is "BUY" and return_yn is
                // neither "N" nor "Y"; nothing is written.
                return false;
            }
            else
            {
                // BizMode starts as BUY and changes only when _parm compares equal to "SALE"; it
                // selects which slip tables receive the quantity and date.
                _bizmode = BizMode.BUY;
                if (_parm == "BUY")
                {
                    _bizmode = BizMode.BUY;
                }
                else if (_parm == "SALE")
                {
                    _bizmode = BizMode.SALE;
                }
                // In this path return_yn is compared with "1": "1" keeps the quantity positive,
                // any other value negates it.
                if (_dtRow["return_yn"].ToString() == "1")
                {
                    _qty = 1 * double.Parse(_dtRow["qty"].ToString());
                }
                else
                {
                    _qty = -1 * double.Parse(_dtRow["qty"].ToString());
                }
                // This path always writes the buy trace tables, using whatever TableName the
                // previous call left for the master key.
                if (!InsertAnimalTraceBuy_M(_dtRow)) return false;
                if (!InsertAnimalTraceBuy_D(_dtRow)) return false;
                if (!UpdateValueRowAfter("qty", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _qty.ToString(), _bizmode)) return false;
                if (!UpdateValueRowAfter("dealdate", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _dtRow["ymd"].ToString(), _bizmode
                                    , _updateMain)) return false;
                return true;
            }
        }

        /// <summary>
        /// Sets one column on the trace tables for the slip line given by slip_midx/slip_seq: on
        /// the trace master through a join when isMaster is "M", otherwise on the trace detail.
        /// Value is quoted and escaped; Column, Midx and Seq are inserted as given.
        /// </summary>
        public bool UpdateValueRow(string Column, string Midx, string Seq, string Value, BizMode bizMode, string isMaster = "D")
        {
            string sql = string.Empty;

            string maintable = string.Empty;
            string detailtable = string.Empty;

            // A bizMode value of 0 selects the buy trace tables; any other value selects the sale
            // tables.
            if (bizMode == 0)
            {
                maintable = TABLE_NAME;
                detailtable = TABLE_NAME2;
            }
            else
            {
                maintable = "animal_trace_sale_m";
                detailtable = "animal_trace_sale_d";
            }
            if (isMaster == "M")
            {
                sql = " update " + maintable + " AS am INNER JOIN " + detailtable + " AS ad ON am.midx = ad.midx SET  ";
                sql += string.Format(" am.{0} = '{1}'", Column, EscapeLiteral(Value));
                sql += string.Format(" where ad.slip_midx = {0} and slip_seq = {1}", Midx, Seq);
            }
            else
            {
                sql = "UPDATE " + detailtable + " SET ";
                sql += string.Format("{0} = '{1}'", Column, EscapeLiteral(Value));
                sql += string.Format(" where slip_midx ={0} and slip_seq = {1} ", Midx, Seq);
            }
            // The affected-row count is not checked, so this returns true even when no row
            // matched.
            GVar.Db.ExecuteNonQuery(sql);
            return true;
        }
        /// <summary>
        /// Keeps two modes: _bizmode picks the trace tables to update and bizMode picks the slip
        /// tables that receive quantity, date and product fields. For a return the two are always
        /// opposite; otherwise they agree. Example: "SALE" with return_yn "Y" updates the sale
        /// trace tables and writes -qty to buy_d.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            BizMode _bizmode;
            BizMode bizMode;
            string _updateMain = "M";
            double _qty = 0;
            // These defaults remain when neither branch below matches ("BUY" with return_yn other
            // than "N"/"Y"); then _qty stays 0 and 0 is written to the slip quantity.
            if ("BUY" == _parm.ToString()) {
                _bizmode = BizMode.BUY;
                bizMode = BizMode.BUY;
            }
                
            else {
                _bizmode = BizMode.SALE;
                bizMode = BizMode.SALE;
            }
                

            // Validation runs after the mode defaults are set but before any write.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;
            if (("BUY" == _parm.ToString() && _dtRow["return_yn"].ToString() == "N") || ("SALE" == _parm.ToString() && _dtRow["return_yn"].ToString() == "Y"))
            {
                if (_dtRow["return_yn"].ToString() == "Y")    //반품일때
                {
                    _qty = -1 * double.Parse(_dtRow["qty"].ToString());
                    _bizmode = BizMode.SALE;
                    bizMode = BizMode.BUY;
                }
                else
                {
                    _qty = 1 * double.Parse(_dtRow["qty"].ToString());
                    _bizmode = BizMode.BUY;
                    bizMode = BizMode.BUY;
                }
                // Only this branch resets TableName; the sale branch leaves it as the previous
                // call set it.
                TableName = TABLE_NAME;
            }
            else if (("SALE" == _parm.ToString()) || ("BUY" == _parm.ToString() && _dtRow["return_yn"].ToString() == "Y"))
            {
                if (_dtRow["return_yn"].ToString() == "Y")    //반품일때
                {
                    _qty = -1 * double.Parse(_dtRow["qty"].ToString());
                    _bizmode = BizMode.BUY;
                    bizMode = BizMode.SALE;
                }
                else
                {
                    _qty = 1 * double.Parse(_dtRow["qty"].ToString());
                    _bizmode = BizMode.SALE;
                    bizMode = BizMode.SALE;
                }
            }
            // Master and detail must each change at least one row, otherwise the update stops with
            // false before the slip is touched.
            if (!UpdateAnimalTraceBuy_M(_dtRow, _bizmode)) return false;
            if (!UpdateAnimalTraceBuy_D(_dtRow, _bizmode)) return false;

            if (!UpdateValueRowAfter("qty", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _qty.ToString(), bizMode)) return false;
            if (!UpdateValueRowAfter("dealdate", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _dtRow["ymd"].ToString(), bizMode, _updateMain)) return false;
            // pcode is the product code already stored and code is the one now selected; when they
            // differ, the slip detail gets the new code, name and specification.
            if (_dtRow["pcode"].ToString() != _dtRow["code"].ToString())
            {
                if (!UpdateValueRowAfter("pcode", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _dtRow["code"].ToString(), bizMode, "D")) return false;
                if (!UpdateValueRowAfter("pname", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _dtRow["pname"].ToString(), bizMode, "D")) return false;
                if (!UpdateValueRowAfter("pnorm", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _dtRow["pnorm"].ToString(), bizMode, "D")) return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the trace detail row from the DataRow, matching on slip_midx and slip_seq, so
        /// every trace detail row linked to that slip line receives the same values. Returns false
        /// when no row was changed.
        /// </summary>
        private bool UpdateAnimalTraceBuy_D(DataRow _dtRow, BizMode _bizMode)
        {
            string _strQuery = string.Empty;
            StringBuilder _strBuilder = new StringBuilder();
            string dtTable = string.Empty;
            // A _bizMode value of 0 selects the buy detail table; any other value selects the sale
            // detail table.
            if (_bizMode == 0) {

                dtTable = TABLE_NAME2;
            }
            else
            {
                dtTable = "animal_trace_sale_d";
            }
            _strQuery = string.Format("UPDATE {0} SET ", dtTable);

            m_db.UpdateAppendN(_strBuilder, _dtRow, "scode");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "ocode");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "lot_type");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "lot_no");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "animal_no");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "but_chery_no");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "part_cd");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "part_nm");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "weight");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "grade_cd");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "del");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "send_yn");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "slip_type");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "slip_midx");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "slip_seq");
            // process_no is written only for the sale side; the buy detail update leaves that
            // column alone.
            if (_bizMode == BizMode.SALE)
            {
                m_db.UpdateAppendA(_strBuilder, _dtRow, "process_no");
            }
            m_db.UpdateAppendA(_strBuilder, _dtRow, "delng_chitno");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "bcnc_manageno");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "rtngudse");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "sn");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "productse");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "delng_boxqy");

            // The WHERE values come from the same row that was just written into SET, so slip_midx
            // and slip_seq must already be the stored values.
            _strBuilder.AppendFormat(" WHERE {0}={1}", "slip_midx", _dtRow["slip_midx"]);
            _strBuilder.AppendFormat(" AND {0}={1}", "slip_seq", _dtRow["slip_seq"]);
            _strQuery += _strBuilder.ToString();

            if (m_db.ExecuteNonQuery(_strQuery) <= 0) return false;
            return true;
        }

        /// <summary>
        /// Rewrites the trace master row keyed on midx. pcode is set from the row's code column
        /// first, so the product chosen on screen replaces the stored one; type_nm is written only
        /// for the buy master.
        /// </summary>
        private bool UpdateAnimalTraceBuy_M(DataRow _dtRow, BizMode _bizMode)
        {
            string _strQuery;
            StringBuilder _strBuilder = new StringBuilder();
            string dtTable = string.Empty;
            if (_bizMode == 0) {
                dtTable = TABLE_NAME;
                _strBuilder.AppendFormat(" pcode = {0} ", _dtRow["code"]);
                m_db.UpdateAppendA(_strBuilder, _dtRow, "type_nm");
            }
            else
            {
                dtTable = "animal_trace_sale_m";
                _strBuilder.AppendFormat(" pcode = {0} ", _dtRow["code"]);
            }

            _strQuery = string.Format("UPDATE {0} SET ", dtTable);

            m_db.UpdateAppendN(_strBuilder, _dtRow, "scode");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "ocode");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "refno");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "part_type");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "ymd");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "return_yn");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "corp_no");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "corp_nm");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "corp_owner_nm");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "corp_tel");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "corp_Addr");
            m_db.UpdateAppendA(_strBuilder, _dtRow, "place_nm");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "totWeight");
            m_db.UpdateAppendN(_strBuilder, _dtRow, "animal_type");
            // The row's midx must be the existing master key; zero affected rows returns false.
            _strBuilder.AppendFormat(" WHERE {0}={1}", CODE_FIELD, _dtRow[CODE_FIELD]);
            _strQuery += _strBuilder.ToString();

            if (m_db.ExecuteNonQuery(_strQuery) <= 0) return false;
            return true;
        }

        /// <summary>
        /// Sets one column on the slip tables (buy_m/buy_d or sale_m/sale_d). With isMaster "M" it
        /// updates the slip master through its detail line; otherwise it updates the detail line
        /// itself. Example: ("qty","120","2","-3", value 0, "D") gives UPDATE buy_d SET qty = '-3'
        /// where midx =120 and seq = 2. Always returns true.
        /// </summary>
        public bool UpdateValueRowAfter(string Column, string Midx, string Seq, string Value, BizMode bizMode, string isMaster = "D")
        {
            string sql = string.Empty;

            string maintable = string.Empty;
            string detailtable = string.Empty;

            // A bizMode value of 0 targets the buy slip tables; any other value targets the sale
            // slip tables.
            if (bizMode == 0)
            {
                maintable = "buy_m";
                detailtable = "buy_d";
            }
            else
            {
                maintable = "sale_m";
                detailtable = "sale_d";
            }
            if (isMaster == "M")
            {
                sql = " update " + maintable + " AS m INNER JOIN " + detailtable + " AS d ON m.midx = d.midx SET  ";
                // Only Value is escaped; Column, Midx and Seq go into the SQL text unchanged, so
                // callers pass fixed column names and numeric keys.
                sql += string.Format(" m.{0} = '{1}'", Column, EscapeLiteral(Value));
                sql += string.Format(" where d.midx = {0} and d.seq = {1}", Midx, Seq);
            }
            else
            {
                sql = "UPDATE " + detailtable + " SET ";
                sql += string.Format("{0} = '{1}'", Column, EscapeLiteral(Value));
                sql += string.Format(" where midx ={0} and seq = {1} ", Midx, Seq);
            }
            GVar.Db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling backslashes and single
        /// quotes; null becomes an empty string. Example: a'b\c becomes a''b\\c.
        /// </summary>
        private static string EscapeLiteral(string _value)
        {
            if (_value == null) return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        #region 동물이력관리 저장하기
        /// <summary>
        /// Inserts the buy trace master row under a new key and records that key in midx for the
        /// detail insert. Column names and appended values are positional and must stay in the same
        /// order.
        /// </summary>
        private bool InsertAnimalTraceBuy_M(DataRow _dtRow)
        {
            // GetNewMidx uses TableName and KeyField, so InsertRow sets TableName before calling
            // this.
            int _midx = GetNewMidx(_dtRow, CODE_MAX);
            // A key of zero or less aborts before any SQL runs.
            if (_midx <= 0) return false;

            midx = _midx;

            string _strQuery = "INSERT INTO animal_trace_buy_m (midx, pcode, scode, ocode, ccode, refno, part_type, ymd, return_yn, corp_no, corp_nm, corp_owner_nm, corp_tel, corp_Addr, place_nm, type_nm, totWeight, animal_type) VALUES (";
            StringBuilder _strBuilder = new StringBuilder();
            m_db.InsertAppendN(_strBuilder, midx);
            m_db.InsertAppendN(_strBuilder, _dtRow["pcode"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["scode"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["ocode"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["ccode"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["refno"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["part_type"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["ymd"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["return_yn"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_no"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_nm"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_owner_nm"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_tel"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_Addr"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["place_nm"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["type_nm"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["totWeight"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["animal_type"]);
            _strBuilder.Append(")");
            _strQuery += _strBuilder.ToString();

            if (m_db.ExecuteNonQuery(_strQuery) <= 0) return false;
            return true;
        
        }

        /// <summary>
        /// Same as the buy master insert but for animal_trace_sale_m, which has no type_nm column
        /// in this list.
        /// </summary>
        private bool InsertAnimalTraceSale_M(DataRow _dtRow)
        {
            int _midx = GetNewMidx(_dtRow, CODE_MAX);
            if (_midx <= 0) return false;

            midx = _midx;

            string _strQuery = "INSERT INTO animal_trace_sale_m (midx, pcode, scode, ocode, ccode, refno, part_type, ymd, return_yn, corp_no, corp_nm, corp_owner_nm, corp_tel, corp_Addr, place_nm, totWeight, animal_type) VALUES (";
            StringBuilder _strBuilder = new StringBuilder();
            m_db.InsertAppendN(_strBuilder, midx);
            m_db.InsertAppendN(_strBuilder, _dtRow["pcode"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["scode"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["ocode"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["ccode"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["refno"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["part_type"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["ymd"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["return_yn"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_no"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_nm"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_owner_nm"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_tel"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["corp_Addr"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["place_nm"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["totWeight"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["animal_type"]);
            _strBuilder.Append(")");
            _strQuery += _strBuilder.ToString();

            if (m_db.ExecuteNonQuery(_strQuery) <= 0) return false;
            return true;
        
        }
        /// <summary>
        /// Inserts the detail row under the current midx with the next seq inside that master.
        /// data_created is set by the database through NOW(), which goes through the same appender
        /// used for numeric values.
        /// </summary>
        private bool InsertAnimalTraceBuy_D(DataRow _dtRow)
        {
            // Restricts the seq search to details of the master just inserted, so seq restarts per
            // master.
            string _strWhere = string.Format("midx = {0}", midx);

            int _seq = GetNewSeq(_dtRow, CODE_MAX, _strWhere);
            if (_seq <= 0) return false;

            string _strQuery = "INSERT INTO animal_trace_buy_d (midx, seq, scode, ocode, lot_type, lot_no, animal_no, but_chery_no, part_cd, part_nm, weight, grade_cd, data_created, data_creator, slip_type, slip_midx, slip_seq ,  delng_chitno, bcnc_manageno, rtngudse, sn, productse, delng_boxqy ) VALUES (";
            StringBuilder _strBuilder = new StringBuilder();
            m_db.InsertAppendN(_strBuilder, midx);
            m_db.InsertAppendN(_strBuilder, _seq);
            m_db.InsertAppendN(_strBuilder, _dtRow["scode"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["ocode"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["lot_type"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["lot_no"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["animal_no"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["but_chery_no"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["part_cd"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["part_nm"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["weight"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["grade_cd"]);
            m_db.InsertAppendN(_strBuilder, "NOW()");
            m_db.InsertAppendN(_strBuilder, _dtRow["data_creator"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["slip_type"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["slip_midx"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["slip_seq"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["delng_chitno"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["bcnc_manageno"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["rtngudse"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["sn"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["productse"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["delng_boxqy"]);
            _strBuilder.Append(")");
            _strQuery += _strBuilder.ToString();

            if (m_db.ExecuteNonQuery(_strQuery) <= 0) return false;
            return true;
        
        }
        /// <summary>
        /// Inserts the sale detail row under the current midx. Unlike the buy detail insert, it
        /// does not write delng_chitno, bcnc_manageno, rtngudse, sn, productse or delng_boxqy.
        /// </summary>
        private bool InsertAnimalTraceSale_D(DataRow _dtRow)
        {
            string _strQuery;
            string _strWhere = string.Format("midx = {0}", midx);
            StringBuilder _strBuilder = new StringBuilder();

            int _seq = GetNewSeq(_dtRow, CODE_MAX, string.Format("midx = {0}", _strWhere));
            if (_seq <= 0) return false;

            _strQuery = "INSERT INTO animal_trace_sale_d (midx, seq, scode, ocode, lot_type, lot_no, animal_no, but_chery_no, part_cd, part_nm, weight, grade_cd, data_created, data_creator , slip_type, slip_midx, slip_seq) VALUES (";
            m_db.InsertAppendN(_strBuilder, midx);
            m_db.InsertAppendN(_strBuilder, _seq);
            m_db.InsertAppendN(_strBuilder, _dtRow["scode"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["ocode"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["lot_type"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["lot_no"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["animal_no"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["but_chery_no"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["part_cd"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["part_nm"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["weight"]);
            m_db.InsertAppendA(_strBuilder, _dtRow["grade_cd"]);
            m_db.InsertAppendN(_strBuilder, "NOW()");
            m_db.InsertAppendN(_strBuilder, _dtRow["data_creator"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["slip_type"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["slip_midx"]);
            m_db.InsertAppendN(_strBuilder, _dtRow["slip_seq"]);
            _strBuilder.Append(")");
            _strQuery += _strBuilder.ToString();

            if (m_db.ExecuteNonQuery(_strQuery) <= 0) return false;
            return true;

        }
        #endregion

        #region 삭제 동물이력관리
        /// <summary>
        /// Deletes the trace record linked to a slip line when it has not been reported. Send_YN
        /// gates the delete; Delete_Detail must run first because it sets delete_midx, which
        /// Delete_Master uses. If no detail matched, delete_midx keeps the value of an earlier
        /// call.
        /// </summary>
        public bool AnimalTrace_Delete(BizMode _bizMode, string slip_midx, string slip_seq, string _returnYn)
        {
            if (Send_YN(_bizMode, slip_midx, slip_seq, _returnYn))
            {
                if (!Delete_Detail(_bizMode, slip_midx, slip_seq, _returnYn)) return false;
                Delete_Master(_bizMode, delete_midx, _returnYn);
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Returns true when the slip line may be deleted: no trace detail exists, or its send_yn
        /// is "N". "Y" shows a message and returns false, and any other value such as empty also
        /// returns false.
        /// </summary>
        public bool Send_YN(BizMode _bizMode, string slip_midx, string slip_seq, string _returnYn)
        {
            string _strQuery = string.Empty;

            string _strTable = string.Empty;
            // A purchase that is not a return or a sale that is a return maps to the buy detail
            // table; every other combination maps to the sale detail table.
            if ((_bizMode == 0 && _returnYn == "N") || (_bizMode == BizMode.SALE && _returnYn == "Y"))
            {
                _strTable = TABLE_NAME2;
            }
            else
            {
                _strTable = "animal_trace_sale_d";
            }

            _strQuery = string.Format(" select send_yn from {0}", _strTable);
            // The keys are quoted here, so the database compares them as literals instead of bare
            // numbers.
            _strQuery += string.Format(" WHERE slip_midx = '{0}' AND slip_seq ='{1}'", slip_midx, slip_seq);
            var _dtRow = GVar.Db.GetDataRow(_strQuery);
            if (_dtRow == null)
            {
                return true;
            }
            if (_dtRow["send_yn"].ToString() == "Y")
            {
                System.Windows.MessageBox.Show("이미 신고한 이력입니다.");
                return false;
            }

            if (_dtRow["send_yn"].ToString() == "N")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes a trace master by midx from the table chosen by the same buy/sale and return
        /// rule. An empty or "0" key is ignored, and the result is not checked.
        /// </summary>
        private void Delete_Master(BizMode _bizMode, string slip_midx, string _returnYn)
        {
            string _strQuery = string.Empty;
            string _strTable = string.Empty;

            if ((_bizMode == 0 && _returnYn == "N") || (_bizMode == BizMode.SALE && _returnYn == "Y"))
            {
                _strTable = TABLE_NAME;
            }
            else
            {
                _strTable = "animal_trace_sale_m";
            }

            if (!string.IsNullOrEmpty(slip_midx) && slip_midx != "0")
            {
                _strQuery = string.Empty;

                _strQuery = string.Format(" delete from {0}", _strTable);
                _strQuery += string.Format(" WHERE midx = '{0}' ", slip_midx);
                GVar.Db.ExecuteNonQuery(_strQuery);
            }

        }
        /// <summary>
        /// Reads the master key and seq of the trace detail linked to the slip line, keeps them in
        /// delete_midx and delete_seq, then deletes every detail row for that slip line. No
        /// matching row returns true without changing the stored keys.
        /// </summary>
        private bool Delete_Detail(BizMode _bizMode, string slip_midx, string slip_seq, string _returnYn)
        {
            string _strQuery = string.Empty;

            string _strTable = string.Empty;
            if ((_bizMode == 0 && _returnYn == "N") || (_bizMode == BizMode.SALE && _returnYn == "Y"))
            {
                _strTable = TABLE_NAME2;
            }
            else
            {
                _strTable = "animal_trace_sale_d";
            }

            _strQuery = string.Empty;
            _strQuery = string.Format(" select midx,seq from {0}", _strTable);
            _strQuery += string.Format(" WHERE slip_midx = '{0}' AND slip_seq ='{1}'", slip_midx, slip_seq);

            var _dtRow = GVar.Db.GetDataRow(_strQuery);
            if (_dtRow == null)
            {
                return true;
            }
            delete_midx = _dtRow[CODE_FIELD].ToString();
            delete_seq = _dtRow["seq"].ToString();

            _strQuery = string.Empty;

            _strQuery = string.Format(" delete from {0}", _strTable);
            _strQuery += string.Format(" WHERE slip_midx = '{0}' AND slip_seq ='{1}'", slip_midx, slip_seq);
            GVar.Db.ExecuteNonQuery(_strQuery);
            return true;
        }
        /// <summary>
        /// Deletes the buy trace details under the key, then the master from TableName by KeyField.
        /// Only the master delete decides success; zero affected master rows shows the failure
        /// message and returns false.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            m_db.ExecuteDeleteN(TABLE_NAME2, CODE_FIELD, _code);
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }

        #region 입력, 수정 체크
        /// <summary>
        /// Runs the base checks, then maximum-length checks on the master fields; the first field
        /// that fails stops validation with false.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            if (!IsValidCaseMaxLength("매입일자", "ymd", _dtRow, 8)) return false;
            if (!IsValidCaseMaxLength("지육/정육구분", "part_type", _dtRow, 6)) return false;
            if (!IsValidCaseMaxLength("사업장관리번호", "refno", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength("지육/정육구분", "part_type", _dtRow, 6)) return false;
            if (!IsValidCaseMaxLength("매입일자", "ymd", _dtRow, 8)) return false;
            if (!IsValidCaseMaxLength("반품여부", "return_yn", _dtRow, 1)) return false;
            if (!IsValidCaseMaxLength("반출처사업자등록번호", "corp_no", _dtRow, 10)) return false;
            if (!IsValidCaseMaxLength("반출처상호", "corp_nm", _dtRow, 200)) return false;
            if (!IsValidCaseMaxLength("반출처대표명", "corp_owner_nm", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength("반출처연락처", "corp_tel", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength("반출처 주소", "corp_Addr", _dtRow, 200)) return false;
            if (!IsValidCaseMaxLength("반출처유형", "place_nm", _dtRow, 20)) return false;

            return true;
        }
        #endregion

        #region 삭제 시 유효성 검사
        /// <summary>
        /// Besides the base check, code "1" is refused with a message. The foreign-key check gets
        /// an empty table list.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) return false;

            if (_code == "1")
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            string[,] _tableList = {};
            if (!IsOkForeignKeyChecks(_code, _tableList, true)) return false;

            return true;

        }
        #endregion


        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        
        /// <summary>
        /// Returns the name for a code through a shared MemoryCache dictionary with a 10-minute
        /// absolute expiry. On a cold cache it loads every code/name pair; on a warm cache it
        /// queries a missing code alone and adds it. A code that is not found returns null, because
        /// TryGetValue sets its out value to null. Int32.Parse throws on a non-numeric code.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string _sql;

            string _name = string.Empty;

            ObjectCache _cache = MemoryCache.Default;

            Dictionary<int, string> _names =
                _cache["AnimalTraceBuyTable.Names"] as Dictionary<int, string>;

            if (_names == null)
            {
                // The bulk load uses GVar.Db, while the single-code query below uses the _db
                // argument.
                _sql = string.Format("SELECT code, name FROM {0}", TABLE_NAME);

                DataTable _dt = GVar.Db.GetDataTable(_sql, true, false);

                _names = new Dictionary<int, string>();

                foreach (DataRow _dtRow in _dt.Rows)
                {
                    // The cast requires an integer code column, and Add throws if the result
                    // contains the same code twice.
                    _names.Add((int)_dtRow["code"], _dtRow["name"].ToString());
                }

                CacheItemPolicy _policy = new CacheItemPolicy();

                _policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                _cache.Add("AnimalTraceBuyTable.Names", _names, _policy);

                _names.TryGetValue(Int32.Parse(_code), out _name);
            }
            else
            {
                if (_names.TryGetValue(Int32.Parse(_code), out _name)) return _name;

                _sql = string.Format("select name from {0} where code = {1}", TABLE_NAME, _code);

                var _obj = _db.ExecuteScalarObject(_sql);

                if (_obj != null)
                {
                    _name = _obj.ToString();

                    _names.Add(Int32.Parse(_code), _name);

                    CacheItemPolicy _policy = new CacheItemPolicy();

                    _policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                    // Set replaces the entry with the same dictionary, which also restarts the
                    // 10-minute expiry.
                    _cache.Set("AnimalTraceBuyTable.Names", _names, _policy);
                }
            }

            return _name;
        }

        /// <summary>
        /// Returns option rows from animal_trace_option for one option CODE, with value1 as both
        /// code and value and "[value1] name" for display. Example with defaults: WHERE main_code=
        /// 0 AND CODE ='X' AND num1 != -1 ORDER BY num1.
        /// </summary>
        public static DataTable GetComboboxData(string _Code, int num = -1, int _main_Code = 0,string _animal = "")
        {
            string _sql = string.Empty;

            _sql = "SELECT value1 as code,  CONCAT('[', VALUE1, '] ', name) as name , value1 as value  FROM animal_trace_option ";

            if (_main_Code != 0)
            {
                _sql += string.Format("WHERE main_code= {1} AND CODE ='{0}' ", _Code,_main_Code);
            }
            else
            {
                _sql += string.Format("WHERE main_code= 0 AND CODE ='{0}' ", _Code);
            }

            // A num of 0 or more keeps only rows whose num1 is greater than it; the default -1
            // only excludes rows marked -1.
            if (num > -1)
            {
                _sql += string.Format(" AND num1 > {0}", num);
            }
            else
            {
                _sql += string.Format(" AND num1 != -1");
            }
            if (_animal != "")
            {
                // _animal is inserted without quotes, unlike in GetFillComboBoxData.
                _sql += string.Format(" AND value2 = {0}", _animal);
            }
            _sql += " ORDER BY num1";
            return GVar.Db.GetDataTable(_sql, true, false);
        }

        /// <summary>
        /// Builds, but does not run, the query for filling a combo box from animal_trace_option;
        /// num1 becomes the code and value1 the bound value. A positive num picks that exact num1;
        /// otherwise rows with num1 greater than num are kept.
        /// </summary>
        public static FillComboBoxData GetFillComboBoxData(string _Code, int num = -1, int _main_Code = 0, string _animal = "")
        {
            FillComboBoxData _cmbData = new FillComboBoxData();

            _cmbData.ValueField = "value";
            _cmbData.DisplayField = "name";


            string _sql = "SELECT num1 as code,  CONCAT('[', VALUE1, '] ', name) as name , value1 as value  FROM animal_trace_option ";

            _sql += string.Format("WHERE main_code= {1} AND CODE ='{0}' ", _Code, _main_Code);

            if (num > 0)
            {
                _sql += string.Format(" AND num1 = {0}", num);
            }
            else
            {
                _sql += string.Format(" AND num1 > {0}", num);
            }
            if (_animal != "")
            {
                _sql += string.Format(" AND value2 = '{0}'", _animal);
            }

            // Multiplying by 1 makes MySQL sort num1 numerically even when it holds text, so 10
            // sorts after 9.
            _sql += " ORDER BY num1*1 asc";

            _cmbData.FullSql = _sql;

            return _cmbData;
        }
        /// <summary>
        /// Returns the num1 of the option whose CODE and value1 match, num1 is at least 0, and
        /// main_code equals _animal; returns 0 when no row matches. Int32.Parse throws if num1 is
        /// not numeric.
        /// </summary>
        public static int GetIndexComboBoxData(string _Code, string _value1,int _animal = 0)
        {
            int _strindex = 0;
            string _sql = string.Empty;
            
            _sql = " SELECT * FROM animal_trace_option";
            _sql = _sql + " where code = '" + _Code + "' and value1 = '" + _value1 + "' and num1 >=0   ";
            _sql += string.Format("and main_code = '{0}' ",_animal);
            var _dtRow = GVar.Db.GetDataRow(_sql);
            if (_dtRow != null)
            {
                _strindex = Int32.Parse(_dtRow["num1"].ToString());
            }
            else
            {
                _strindex = 0;
            }
            return _strindex;
        }

        /// <summary>
        /// Finds the lowest-coded visible storehouse linked to the office. With the AddonJejoPro
        /// setting and _bMakeYn, only gubun 1 storehouses count. Returns -1 and a resource text as
        /// the name when none exists.
        /// </summary>
        public static Int32 GetFirstData(Database _db, int _officeCode, out string _storehouseName, bool _bMakeYn = false)
        {
            int _out;

            string _sql = @"SELECT s.code, s.name FROM storehouses s";

            _sql += string.Format(" INNER JOIN office_x_storehouse os ON (os.scode = s.code AND os.ocode = {0})", _officeCode);

            _sql += " WHERE s.hidden = 0";

            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (_bMakeYn) _sql += " AND s.gubun = 1";
            }

            _sql += " ORDER BY s.code ";

            _sql += " LIMIT 0, 1";

            DataTable _dt = _db.GetDataTable(_sql, true, false);

            if (_dt == null || _dt.Rows.Count < 1)
            {
                _out = -1;
                _storehouseName = J3Main.Properties.Resources.Str03961;
            }
            else
            {
                _out = (int)_dt.Rows[0]["code"];
                _storehouseName = _dt.Rows[0]["name"].ToString();
            }

            if (_dt != null) _dt.Dispose();

            return _out;
        }
        /// <summary>
        /// Caches GetFirstData per office for 30 seconds, including a -1 result, so a newly linked
        /// storehouse can take up to that long to appear. It always calls GetFirstData with
        /// _bMakeYn false.
        /// </summary>
        public static Int32 GetFirstDataInCache(Database _db, int _officeCode, out string _storehouseName)
        {
            int _out;
            string _key = string.Format("AnimalTraceBuyTable.GetFirstDataInCache.{0}", _officeCode);

            ObjectCache _cache = MemoryCache.Default;
            object _obj = _cache[_key];
            if (_obj == null)
            {
                _out = GetFirstData(_db, _officeCode, out _storehouseName);

                var _data = new KeyValuePair<int, string>(_out, _storehouseName);

                CacheItemPolicy _policy = new CacheItemPolicy();
                _policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddSeconds(30);
                _cache.Add(_key, _data, _policy);
            }
            else
            {
                var _data = (KeyValuePair<int, string>)_obj;
                _out = _data.Key;
                _storehouseName = _data.Value;
            }

            return _out;
        }
        /// <summary>
        /// Same lookup for callers that only need the storehouse code.
        /// </summary>
        public static Int32 GetFirstDataInCache(Database _db, int _officeCode)
        {
            string _outString;
            return GetFirstDataInCache(_db, _officeCode, out _outString);
        }
        /// <summary>
        /// Builds the category combo query for one level, optionally under a parent code.
        /// _originType picks rows with non-empty remarks, otherwise rows with empty remarks; the
        /// sort goes in SqlOrderBy instead of the SQL text.
        /// </summary>
        public static FillComboBoxData GetFillComboBoxData_AnimalCategory(int _level, object _code = null, bool _originType = false)
        {
            FillComboBoxData _cmbData = new FillComboBoxData();

            string _sql = "";

            _sql = "SELECT ";
            _sql = _sql + "a.code as code, a.name as name ";
            _sql = _sql + "FROM ";
            _sql = _sql + "animal_category AS a ";
            _sql = _sql + string.Format(" WHERE a.lv = {0}", _level);

            if (_code != null)
            {
                _sql = _sql + string.Format(" AND a.parent_code = {0}", _code);
            }

            if (_originType)
            {
                _sql += " AND a.remarks <> ''";
            }
            else
            {
                _sql += " AND a.remarks = ''";
            }
            _cmbData.FullSql = _sql;
            _cmbData.DisplayField = "name";
            _cmbData.ValueField = "code";

            _cmbData.SqlOrderBy = "a.code2 asc";
            return _cmbData;
        }
        /// <summary>
        /// Loads a joined trace master/detail row for a slip master key, with constant columns
        /// (ocode, weight, grade_cd, qty and others) set to empty or zero. When no detail points at
        /// that slip, it falls back to the row with master midx 1; null comes back if that is also
        /// missing.
        /// </summary>
        public static DataRow GetNewRow_M(string Midx, BizMode _bizMode)
        {
            string _sql = string.Empty;
            string _maintable = string.Empty;
            string _detailtable = string.Empty;
            string _value = string.Empty;


            _sql += "SELECT m.midx, d.seq , m.pcode, m.scode, m.ccode , m.refno, '' as ocode, m.part_type, m.return_yn , ";
            _sql += "m.totWeight, m.animal_type , d.lot_type,d.seq , d.lot_no , d.animal_no , d.but_chery_no , d.part_cd , d.part_nm ";
            // A _bizMode value of 0 reads the buy trace tables and adds type_nm, which only the
            // buy master is selected with.
            if (_bizMode == 0)
            {
                _maintable = TABLE_NAME;
                _detailtable = TABLE_NAME2;
                _sql = _sql + ", m.type_nm as type_nm " ;
            }
            else
            {
                _maintable = "animal_trace_sale_m";
                _detailtable = "animal_trace_sale_d";
            }
            
            _sql += " ,m.ymd as ymd  , m.corp_no as corp_no , m.corp_nm as corp_nm , m.corp_owner_nm as corp_owner_nm , m.corp_tel as corp_tel ";
            _sql += " ,m.corp_Addr as corp_addr , m.place_nm as place_nm, '' as place_name ,''as type_name , '' as corp_tp ";
            _sql += ", 0.0 as weight , 0 as grade_cd , d.del , d.send_yn , d.data_creator , d.slip_type, d.slip_midx, d.slip_seq, 0.0 as qty ";

            _sql += ", d.delng_chitno ";
            _sql += ", d.bcnc_manageno ";
            _sql += ", d.rtngudse ";
            _sql += ", d.sn ";
            _sql += ", d.productse ";
            _sql += ", d.delng_boxqy ";

            _sql = _sql + " FROM " + _maintable + " m ";
            _sql = _sql + "INNER JOIN " + _detailtable + " d ";
            _sql += "ON m.midx = d.midx ";
            // Midx is appended unquoted, so it must be a numeric string.
            _value = "WHERE d.slip_midx =" + Midx;

            
            var _dtRow = GVar.Db.GetDataRow(_sql + _value);
            if (_dtRow == null)
            {
                _value = "WHERE m.midx = 1";
                _dtRow = GVar.Db.GetDataRow(_sql + _value);
            }

           
            return _dtRow;
        }
        /// <summary>
        /// Returns true when a row exists in the table for the animal type whose send_yn is the
        /// opposite of the requested state. Example: reporting a type-1 buy row with midx 7 and seq
        /// 2 gives SELECT send_yn FROM animal_trace_buy_d WHERE midx = 7 AND seq = 2 AND send_yn =
        /// 'N'.
        /// </summary>
        public bool IsValidReport(DataRowView _dataRowView, bool _isReportYn, BizMode _bizMode, int _animalType)
        {
            string _sql = string.Empty;
            string _table = string.Empty;

            if (_dataRowView == null) return false;
            // Types 1 and 2 use the trace detail tables, 3 the trade tables and 4 the egg trade
            // tables.
            switch (_animalType)
            {
                case 1:
                case 2:
                    if (_bizMode == BizMode.BUY)
                    {
                        _table = TABLE_NAME2;
                    }
                    else
                    {
                        _table = "animal_trace_sale_d";
                    }
                    break;
                case 3:
                    if (_bizMode == BizMode.BUY)
                    {
                        _table = "animal_trade_buy";
                    }
                    else
                    {
                        _table = "animal_trade_sale";
                    }
                    break;
                case 4:
                    if (_bizMode == BizMode.BUY)
                    {
                        _table = "animal_egg_trade_buy";
                    }
                    else
                    {
                        _table = "animal_egg_trade_sale";
                    }
                    break;
            }

            _sql = " SELECT send_yn";
            _sql += string.Format(" FROM {0}", _table);
            _sql += string.Format(" WHERE midx = {0}", _dataRowView[CODE_FIELD]);
            // Only types 1 and 2 have a seq filter; the other tables are matched on midx alone.
            if (_animalType <= 2)
            {
                _sql += string.Format(" AND seq = {0}", _dataRowView["seq"]);
            }
            _sql += string.Format(" AND send_yn = '{0}'", _isReportYn ? 'N' : 'Y');

            if (GVar.Db.GetDataRow(_sql) == null) return false;

            return true;
        }

        /// <summary>
        /// Maps a grid row to the "BUY"/"SALE" string that InsertRow and UpdateRow test _parm
        /// against, using the same rule: a non-return purchase or a returned sale gives "BUY". A
        /// null view returns null.
        /// </summary>
        public string IsReturnYn(DataRowView _dataRowView, BizMode _bizMode)
        {
            string _strReturn = string.Empty;
            string _gcode = string.Empty;

            if (_dataRowView == null) return null;

            if ((_bizMode == BizMode.BUY && _dataRowView["return_yn"].ToString() == "N") || (_bizMode == BizMode.SALE && _dataRowView["return_yn"].ToString() == "Y"))
            {
                _strReturn = "BUY";
            }
            else
            {
                _strReturn = "SALE";
            }
            return _strReturn;
        }
        /// <summary>
        /// Sets send_yn, the send time and the sending user on rows in the opposite state, so a
        /// repeated call changes nothing and returns false. Types 5 and 6 use the same trace detail
        /// tables as types 1 and 2.
        /// </summary>
        public bool successUpdate(BizMode _bizMode, string _midx, string _seq, bool _isReport, int _animalType)
        {
            string _strQuery = string.Empty;
            StringBuilder _strBuilder = new StringBuilder();
            string _table = string.Empty;

            switch (_animalType)
            {
                case 1:
                case 2:
                    if (_bizMode == BizMode.BUY)
                    {
                        _table = TABLE_NAME2;
                    }
                    else
                    {
                        _table = "animal_trace_sale_d";
                    }
                    break;
                case 3:
                    if (_bizMode == BizMode.BUY)
                    {
                        _table = "animal_trade_buy";
                    }
                    else
                    {
                        _table = "animal_trade_sale";
                    }
                    break;
                case 4:
                    if (_bizMode == BizMode.BUY)
                    {
                        _table = "animal_egg_trade_buy";
                    }
                    else
                    {
                        _table = "animal_egg_trade_sale";
                    }
                    break;
                case 5:
                    if (_bizMode == BizMode.BUY)
                    {
                        _table = TABLE_NAME2;
                    }
                    else
                    {
                        _table = "animal_trace_sale_d";
                    }
                    break;
                case 6:
                    if (_bizMode == BizMode.BUY)
                    {
                        _table = TABLE_NAME2;
                    }
                    else
                    {
                        _table = "animal_trace_sale_d";
                    }
                    break;
            }
            
            _strQuery = string.Format("UPDATE {0} SET ", _table);
            _strQuery += string.Format(" send_yn = '{0}'", _isReport ? "Y" : "N");
            // The send time is the local clock formatted as a text literal, not a database time
            // function.
            _strQuery += string.Format(", data_sended = '{0}'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            _strQuery += string.Format(", data_sender = '{0}'", GVar.LoginUser.UserCode);
            _strQuery += string.Format(" WHERE midx = {0}", _midx);
            // For types 1 and 2, _seq may be a comma list with one leading comma, e.g. ",3,4"
            // becomes IN (3,4); an empty _seq throws in Substring. Other types update every row
            // under the midx.
            if (_animalType <= 2)
            {
                _strQuery += string.Format(" AND seq in ({0})", _seq.Substring(0,1) == "," ?  _seq.Substring(1) : _seq);
            }
            _strQuery += string.Format(" AND send_yn = '{0}'", _isReport ? "N" : "Y");
            if (m_db.ExecuteNonQuery(_strQuery) <= 0) return false;
            return true;

        }
        /// <summary>
        /// When the row has no key, asks GetNextSeq for the next key in TableName up to _max and
        /// writes it back into the row; otherwise returns the existing key plus one, e.g. 41 gives
        /// 42.
        /// </summary>
        private int GetNewMidx(DataRow _dtRow, int _max, string _sqlWhere = "")
        {
            int _out;

            if (_dtRow[KeyField] == DBNull.Value)
            {
                _out = m_db.GetNextSeq(TableName, KeyField, _sqlWhere, _max);
                _dtRow[KeyField] = _out;
            }
            else
            {
                _out = (int)_dtRow[KeyField] + 1;
            }

            return _out;
        }
        /// <summary>
        /// A missing or "0" seq is replaced by the next seq from the buy detail table within
        /// _sqlWhere and written back into the row; any other value is returned as is and must be
        /// an int.
        /// </summary>
        private int GetNewSeq(DataRow _dtRow, int _max, string _sqlWhere = "")
        {
            int _out;

            if (_dtRow["seq"] == DBNull.Value || _dtRow["seq"].ToString() == "0") 
            {
                _out = m_db.GetNextSeq(TABLE_NAME2, "seq", _sqlWhere, _max);
                _dtRow["seq"] = _out;
            }
            else
            {
                _out = (int)_dtRow["seq"];
            }

            return _out;
        }

        /// <summary>
        /// Checks the fields a report needs and shows a message naming the first missing one. Type
        /// "0" needs an animal number for lot type C and a part name; other types need an animal
        /// number for lot type P, a carcass number when part_type is T and lot_type is L, and a
        /// grade. An animal or carcass number of "0" counts as missing.
        /// </summary>
        public bool IsValidRequire(DataRowView _dataRowView, BizMode _bizMode)
        {
            if (string.IsNullOrEmpty(_dataRowView["animal_type"].ToString()))
            {
                System.Windows.MessageBox.Show("신고 대상이 아닙니다.");
                return false;
            }
            
            

            string _returnYn = _dataRowView["return_yn"].ToString();
            string _typeNm = _dataRowView["type_nm"].ToString();
            string _corpNo = _dataRowView["corp_no"].ToString();
            string _corpNm = _dataRowView["corp_nm"].ToString();
            string _placeNm = _dataRowView["place_nm"].ToString();
            string _lotType = _dataRowView["lot_type"].ToString();
            string _animalNo = _dataRowView["animal_no"].ToString();
            string _lotNo = _dataRowView["lot_no"].ToString();
            string _weight = _dataRowView["weight"].ToString();
            string _partCd = _dataRowView["part_cd"].ToString();
            string _partNm = _dataRowView["part_nm"].ToString();
            string _partType = _dataRowView["part_type"].ToString();
            string _buteCheryNo = _dataRowView["but_chery_no"].ToString();
            string _gradeCd = _dataRowView["grade_cd"].ToString();

            if (string.IsNullOrEmpty(_returnYn))
            {
                System.Windows.MessageBox.Show("반품구분을 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(_corpNo) || string.IsNullOrEmpty(_corpNm)) 
            { 
                System.Windows.MessageBox.Show("반출처 상호 및 반출처 사업자등록번호를 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(_placeNm))
            {
                System.Windows.MessageBox.Show("반품처 유형을 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(_partCd))
            {
                System.Windows.MessageBox.Show("부위코드를 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(_lotType))
            {
                System.Windows.MessageBox.Show("이력&묶음 구분을 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(_weight))
            {
                System.Windows.MessageBox.Show("중량을 확인해주십시오");
                return false;
            }
            if (_dataRowView["animal_type"].ToString() == "0")
            {
                if (_lotType == "C")
                {
                    if (string.IsNullOrEmpty(_animalNo) || _animalNo == "0") 
                    {
                        System.Windows.MessageBox.Show("이력번호를 확인해주십시오");
                        return false;
                    }
                }
                if (string.IsNullOrEmpty(_partNm))
                {
                    System.Windows.MessageBox.Show("부위명을 확인해주십시오");
                    return false;
                }

            }
            else
            {
                if (_lotType == "P")
                {
                    if (string.IsNullOrEmpty(_animalNo) || _animalNo == "0")
                    {
                        System.Windows.MessageBox.Show("이력번호를 확인해주십시오");
                        return false;
                    }
                }
                if (_partType == "T" && _lotType == "L")
                {
                    if (string.IsNullOrEmpty(_buteCheryNo) || _buteCheryNo == "0")
                    {
                        System.Windows.MessageBox.Show("도체번호를 확인해주십시오");
                        return false;
                    }
                }
                if (string.IsNullOrEmpty(_gradeCd))
                {
                    System.Windows.MessageBox.Show("등급을 확인해주십시오");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when a trace detail row is linked to the slip line. The table follows the
        /// same cross rule as elsewhere: a non-return purchase or a returned sale maps to the buy
        /// detail table, the other two combinations to the sale detail table.
        /// </summary>
        public bool IsValidDeleteCheck(string midx, string seq, BizMode bizMode, string returnYn)
        {
            string _strQuery = string.Empty;

            string _gcode = string.Empty;
            string _strTable = string.Empty;

            if (bizMode == BizMode.BUY)
            {
                if (returnYn == "N")
                {
                    _strTable = TABLE_NAME2;

                }
                else
                {
                    _strTable = "animal_trace_sale_d";
                }

            }
            else //판매일때
            {
                if (returnYn == "N")
                {
                    _strTable = "animal_trace_sale_d";

                }
                else
                {
                    _strTable = TABLE_NAME2;
                }
            }

            _strQuery = string.Format(" select * ");
            _strQuery += string.Format(" FROM {0} ", _strTable);
            // Both keys are appended unquoted, so they must be numeric strings.
            _strQuery += string.Format(" WHERE slip_midx = {0} AND slip_seq = {1}", midx, seq);

            if (GVar.Db.GetDataRow(_strQuery) == null) return false;

            return true;
        }
        #region IFindBox를 통한 검색 Class
        /// <summary>
        /// Connects the generic find box to the animal-number lookup window and to the cached
        /// GetName lookup.
        /// </summary>
        internal class DataFind : IFindBox
        {
            /// <summary>
            /// 데이터 찾기 화면 Frame을 생성하여 반환.
            /// </summary>
            /// <param name="_parms">데이터 찾기 화면에서 사용할 Parameter</param>
            public Window GetFindWindow(Object _parms)
            {
                return new LoadAnimalNumberWindow(_parms);
            }

            /// <summary>
            /// 데이터 찾기 화면창에 보낼 파라미터 반환.
            /// </summary>
            public FindWindowParamsBase GetFindParams()
            {
                return new LoadAnimalNumberWindow.Params("");
            }

            /// <summary>
            /// 데이터 찾기 화면창으로부터 받아 올 파라미터 지정.
            /// </summary>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                // The row chosen in the find window must have code and name columns.
                _code = _dtRow["code"].ToString();
                _name = _dtRow["name"].ToString();
            }

            /// <summary>
            /// 코드로 이름 가져오기.
            /// </summary>
            public string GetNameByCode(string _code, Database _db)
            {
                // Goes through the cached lookup, so a name changed in the database can take up to
                // 10 minutes to show here.
                return AnimalTraceBuyTable.GetName(_code, _db);
            }
        }
        #endregion
    }
}
