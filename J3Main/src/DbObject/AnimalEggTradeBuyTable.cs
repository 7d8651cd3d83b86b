/*
 * Records egg trade entries in animal_egg_trade_buy or animal_egg_trade_sale, each tied to a buy
 * or sale slip line by its slip_midx and slip_seq. It pushes the deal date or quantity back onto
 * buy_m/buy_d or sale_m/sale_d. A "BUY" or "SALE" parameter picks the BizMode, and the trade table
 * is chosen by switching the mutable TableName, which GetNewMidx and DeleteRow then read. Deleting
 * by slip runs AnimalTrace_Delete, then Send_YN, then Delete_Master, which share the slip through
 * the delete_midx and delete_seq fields. Static helpers build option and category combo queries,
 * find an office's first storehouse, and cache lookups in MemoryCache.Default. Report helpers read
 * and flag send_yn on the animal_trace detail tables.
 */
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using J3Main.Modules;

namespace J3Main.DbObject
{
    class AnimalEggTradeBuyTable : TableBase
    {
        private const string TABLE_NAME = "animal_egg_trade_buy";
        private SaleMstTable m_dbMst;
        private SaleDetTable m_dbDet;

        private const string CODE_FIELD = "midx";
        /// <summary>
        /// CODE_MAX is passed to GetNextSeq as the upper bound whenever a new midx is drawn.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;

        #region 필드
        /// <summary>
        /// Holds the midx most recently allocated by an insert on this instance. GetNewMidx also
        /// writes the same value into the row's midx column.
        /// </summary>
        public int midx;
        #endregion
        #region 신고 필드
        public int AT_code = -1;
        /// <summary>
        /// Set by AnimalTrace_Delete and read by Delete_Master, so they must be set before
        /// Delete_Master runs.
        /// </summary>
        public string delete_midx = string.Empty;
        public string delete_seq = string.Empty;
        #endregion

        public AnimalEggTradeBuyTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }

        /// <summary>
        /// _parm must not be null, because ToString is called on it. Any text other than "BUY" or
        /// "SALE" returns false without writing anything. The order of steps matters: TableName is
        /// set first because GetNewMidx takes the next midx from whichever table TableName names.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            string _isMaster = "M";
            BizMode bizMode = new BizMode();
            if ("BUY" == _parm.ToString())
            {
                bizMode = BizMode.BUY;
                // qty must hold a parseable number. double.Parse throws on an empty value, and a
                // DBNull value gives empty text.
                double _qty = double.Parse(_dtRow["qty"].ToString());
                TableName = TABLE_NAME;
               
                if (!InsertAnimalTradeBuy(_dtRow))
                {
                    return false;
                }

                // With isMaster "M", UpdateValueRowAfter copies the row's ymd into dealdate on the
                // buy_m row that owns the buy_d line (midx = slip_midx, seq = slip_seq). It always
                // returns true, so this branch succeeds whenever the insert succeeds.
                if (!UpdateValueRowAfter("dealdate", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _dtRow["ymd"].ToString(), bizMode, _isMaster))
                {
                    return false;
                }

                return true;
            }
            else if ("SALE" == _parm.ToString())
            {
                // TableName stays set to the sale table after this branch returns, so a later
                // DeleteRow or GetNewMidx works on animal_egg_trade_sale until a BUY insert or an
                // UpdateRow sets it back.
                TableName = "animal_egg_trade_sale";
                bizMode = BizMode.SALE;
                double _qty = double.Parse(_dtRow["qty"].ToString());
                // The sale entry is built from the existing buy entry linked to the same
                // slip_midx/slip_seq. If there is no such buy entry, nothing is inserted.
                DataRow tradeRow = GetAnimalEggTradeSale(_dtRow);
                if (tradeRow == null)
                {
                    return false;
                }
                // The copied row is relinked to the sale slip line, taking slip_midx from this
                // row's midx and slip_seq from its seq. Its own midx is cleared so that GetNewMidx
                // can give it a fresh one.
                tradeRow["slip_midx"] = _dtRow[CODE_FIELD].ToString();
                tradeRow["slip_seq"] = _dtRow["seq"].ToString();
                tradeRow["ccode"] = _dtRow["ccode"].ToString();
                tradeRow[CODE_FIELD] = DBNull.Value;
                tradeRow["dealtype"] = "309002";
      
                if (!GetInsertAnimalEggTradeSale(tradeRow))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The sale row gets a newly drawn midx from the table TableName names, which the caller
        /// has already switched to animal_egg_trade_sale. data_created and slip_type are written as
        /// the fixed texts NOW() and "12" rather than being taken from the row.
        /// </summary>
        public bool GetInsertAnimalEggTradeSale(DataRow _dtRow)
        {
            string sql = string.Empty;
            sql = "INSERT INTO animal_egg_trade_sale (midx, pcode, scode, ocode, ccode, dealtype, dealdate, animal_no, egg_use, spawn_date, king_egg, special_egg, big_egg, middle_egg, small_egg, etc, grade_cd, delivery_yn, shelf_life, del_way, del_etc, report_no, data_created, data_creator, slip_type, slip_midx, slip_seq) VALUES (";
            // A result of zero or less means no key could be drawn. The method then stops before
            // any SQL runs, although GetNewMidx has already written that value into the row.
            int _newMidx = GetNewMidx(_dtRow, CODE_MAX);
            if (_newMidx <= 0)
            {
                return false; ;
            }
            midx = _newMidx;

            StringBuilder sbValue = new StringBuilder();
            m_db.InsertAppendN(sbValue, midx);
            m_db.InsertAppendN(sbValue, _dtRow["pcode"]);
            m_db.InsertAppendN(sbValue, _dtRow["scode"]);
            m_db.InsertAppendN(sbValue, _dtRow["ocode"]);
            m_db.InsertAppendN(sbValue, _dtRow["ccode"]);
            m_db.InsertAppendA(sbValue, _dtRow["dealtype"]);
            m_db.InsertAppendA(sbValue, _dtRow["dealdate"]);
            m_db.InsertAppendA(sbValue, _dtRow["animal_no"]);
            m_db.InsertAppendN(sbValue, _dtRow["egg_use"]);
            m_db.InsertAppendA(sbValue, _dtRow["spawn_date"]);
            m_db.InsertAppendN(sbValue, _dtRow["king_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["special_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["big_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["middle_egg"]);

            m_db.InsertAppendN(sbValue, _dtRow["small_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["etc"]);
            m_db.InsertAppendN(sbValue, _dtRow["grade_cd"]);
            m_db.InsertAppendA(sbValue, _dtRow["delivery_yn"]);
            m_db.InsertAppendA(sbValue, _dtRow["shelf_life"]);
            m_db.InsertAppendN(sbValue, _dtRow["del_way"]);
            m_db.InsertAppendA(sbValue, _dtRow["del_etc"]);
            m_db.InsertAppendA(sbValue, _dtRow["report_no"]);
            m_db.InsertAppendN(sbValue, "NOW()");
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValue, "12");
            m_db.InsertAppendN(sbValue, _dtRow["slip_midx"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_seq"]);
            sbValue.Append(")");
            sql += sbValue.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads animal_egg_trade_buy, whatever the BizMode, by matching slip_midx and slip_seq.
        /// Both values go into the SQL unquoted, so they must be numeric text. Callers treat a null
        /// result as no match.
        /// </summary>
        public DataRow GetAnimalEggTradeSale(DataRow _dtrow)
        {
            string sql = string.Empty;

            sql = "SELECT * FROM animal_egg_trade_buy WHERE slip_midx = " + _dtrow["slip_midx"].ToString() + " AND slip_seq =" + _dtrow["slip_seq"].ToString();

            return GVar.Db.GetDataRow(sql);
        }


        /// <summary>
        /// With isMaster "M", the table is joined to itself on midx, so Column changes on every row
        /// that shares a midx with the row found by slip. Otherwise only the rows matched by slip
        /// change. Value is always quoted, and the method returns true whatever number of rows
        /// changed.
        /// </summary>
        public bool UpdateValueRow(string Column, string Midx, string Seq, string Value, BizMode bizMode, string isMaster = "D")
        {
            string sql = String.Empty;
            string masterTable = string.Empty;
            string detailTable = string.Empty;
            if (bizMode == BizMode.BUY)
            {
                masterTable = TABLE_NAME;
            }
            else
            {
                masterTable = "animal_egg_trade_sale";
            }
            // The egg tables have no detail table: each row holds its own slip_midx and slip_seq.
            detailTable = masterTable;
            if (isMaster == "M")
            {
                sql = " update " + masterTable + " AS am INNER JOIN " + detailTable + " AS ad ON am.midx = ad.midx SET  ";
                sql += string.Format(" am.{0} = '{1}'", Column, Value);
                sql += string.Format(" where ad.slip_midx = {0} and ad.slip_seq = {1}", Midx, Seq);
            }
            else
            {
                sql = "UPDATE " + detailTable + " SET ";
                sql += string.Format("{0} = '{1}'", Column, Value);
                sql += string.Format(" where slip_midx ={0} and slip_seq = {1} ", Midx, Seq);
            }
            GVar.Db.ExecuteNonQuery(sql);

            return true;
        }
        
        /// <summary>
        /// Unlike InsertRow, any _parm other than "BUY" is treated as SALE here. TableName is reset
        /// to the buy table, so GetNewMidx and DeleteRow use it again afterwards.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            BizMode bizMode = new BizMode();
            double _qty = 0;
            if ("BUY" == _parm.ToString())
            {
                bizMode = BizMode.BUY;
            }
            else
            {
                bizMode = BizMode.SALE;
            }
            TableName = TABLE_NAME;
      

            // Example: a qty of "12.5" parses to 12.5, and the call below then issues UPDATE
            // sale_d SET qty = '12.5' where midx =<slip_midx> and seq = <slip_seq>. This sale_d
            // form applies in SALE mode, and buy_d is used for BUY.
            _qty = 1 * double.Parse(_dtRow["qty"].ToString());
         
            DataRow tradeRow = GetAnimalEggTradeSale(_dtRow);

            if (tradeRow != null)
            {
                tradeRow["slip_midx"] = _dtRow["slip_midx"];
                tradeRow["slip_seq"] = _dtRow["slip_seq"];
            }
          

            // The trade row is updated first. If no trade row matches the slip, this returns false
            // and the slip quantity is left as it was.
            if (!UpdateAnimalTraceBuy_M(_dtRow, bizMode ))
                return false;

         
            //출고 갯수
            if (!UpdateValueRowAfter("qty", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _qty.ToString(), bizMode))
                return false;
          

            return true;
        }
        

        /// <summary>
        /// pcode is written by hand as the first assignment, and the UpdateAppend helper calls add
        /// the remaining ones after it. The WHERE clause matches by slip_midx and slip_seq rather
        /// than by midx, so every trade row linked to that slip line receives the same values. Zero
        /// affected rows returns false.
        /// </summary>
        private bool UpdateAnimalTraceBuy_M(DataRow _dtRow, BizMode _bizMode)
        {
            string sql;
            StringBuilder sbValue = new StringBuilder();

            string detailTableName = string.Empty;
            if (_bizMode == BizMode.BUY)
            {
                detailTableName = TABLE_NAME;
                sbValue.AppendFormat(" pcode = {0} ", _dtRow["pcode"]);
            }
            else
            {
                detailTableName = "animal_egg_trade_sale";
                sbValue.AppendFormat(" pcode = {0} ", _dtRow["pcode"]);
            }

            //Buy_M DB에 저장실패시 종료
            sql = String.Format("UPDATE {0} SET ", detailTableName);
            m_db.UpdateAppendN(sbValue, _dtRow, "scode");
            m_db.UpdateAppendN(sbValue, _dtRow, "ocode");
            m_db.UpdateAppendN(sbValue, _dtRow, "ccode");
            m_db.UpdateAppendA(sbValue, _dtRow, "dealtype");
            m_db.UpdateAppendA(sbValue, _dtRow, "dealdate");
            m_db.UpdateAppendA(sbValue, _dtRow, "animal_no");
            m_db.UpdateAppendN(sbValue, _dtRow, "egg_use");
            m_db.UpdateAppendA(sbValue, _dtRow, "spawn_date");
            m_db.UpdateAppendN(sbValue, _dtRow, "king_egg");
            m_db.UpdateAppendN(sbValue, _dtRow, "special_egg");
            m_db.UpdateAppendN(sbValue, _dtRow, "big_egg");

            m_db.UpdateAppendN(sbValue, _dtRow, "middle_egg");
            m_db.UpdateAppendN(sbValue, _dtRow, "small_egg");
            m_db.UpdateAppendN(sbValue, _dtRow, "etc");
            m_db.UpdateAppendN(sbValue, _dtRow, "grade_cd");
            m_db.UpdateAppendA(sbValue, _dtRow, "delivery_yn");
            m_db.UpdateAppendA(sbValue, _dtRow, "shelf_life");
            m_db.UpdateAppendN(sbValue, _dtRow, "del_way");
            m_db.UpdateAppendA(sbValue, _dtRow, "del_etc");

            m_db.UpdateAppendA(sbValue, _dtRow, "report_no");
            sbValue.AppendFormat(" WHERE {0}={1} and {2} = {3}", "slip_midx", _dtRow["slip_midx"], "slip_seq", _dtRow["slip_seq"]);

            sql += sbValue.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Sets qty on buy_d or sale_d from the row's weight. Here CODE_FIELD is "midx", so the
        /// slip line is found by midx = slip_midx and seq = slip_seq.
        /// </summary>
        private bool UpdateToBuyOrSale(DataRow _dtRow, BizMode _bizMode)
        {

            string sql = string.Empty;
            StringBuilder sbValue = new StringBuilder();
            string detailTableName = string.Empty;
            if (_bizMode == BizMode.BUY)
            {
                detailTableName = "buy_d";
            }
            else
            {
                detailTableName = "sale_d";
            }
            sql = String.Format("UPDATE {0} SET ", detailTableName);
            sbValue.AppendFormat(" qty = '{0}'", _dtRow["weight"].ToString());
            sbValue.AppendFormat(" WHERE {0} = {1}", CODE_FIELD, _dtRow["slip_midx"]);
            sbValue.AppendFormat(" AND {0} = {1}", "seq", _dtRow["slip_seq"]);
            sql += sbValue.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same shape as UpdateValueRow, but it targets the slip tables. The "M" form sets m.Column
        /// on the buy_m or sale_m row joined to the matching detail line. The default "D" form sets
        /// Column on the detail line (midx, seq) itself. Value is always quoted, and the result is
        /// always true.
        /// </summary>
        public bool UpdateValueRowAfter(string Column, string Midx, string Seq, string Value, BizMode bizMode, string isMaster = "D")
        {
            string sql = String.Empty;
            string masterTable = string.Empty;
            string detailTable = string.Empty;
            if (bizMode == BizMode.BUY)
            {
                masterTable = "buy_m";
                detailTable = "buy_d";
            }
            else
            {
                masterTable = "sale_m";
                detailTable = "sale_d";
            }
            if (isMaster == "M")
            {
                sql = " update " + masterTable + " AS m INNER JOIN " + detailTable + " AS d ON m.midx = d.midx SET  ";
                sql += string.Format(" m.{0} = '{1}'", Column, Value);
                sql += string.Format(" where d.midx = {0} and d.seq = {1}", Midx, Seq);
            }
            else
            {
                sql = "UPDATE " + detailTable + " SET ";
                sql += string.Format("{0} = '{1}'", Column, Value);
                sql += string.Format(" where midx ={0} and seq = {1} ", Midx, Seq);
            }
            GVar.Db.ExecuteNonQuery(sql);

            return true;
        }
        
        /// <summary>
        /// GetNewMidx writes the new midx into the row before the values are read. Unlike the sale
        /// insert, slip_type here is taken from the row.
        /// </summary>
        private bool InsertAnimalTradeBuy(DataRow _dtRow)
        {
            int _newMidx = GetNewMidx(_dtRow, CODE_MAX);
            if (_newMidx <= 0)
            {
                return false;
            }
            midx = _newMidx;

            string sql;

            StringBuilder sbValue = new StringBuilder();

            sql = "INSERT INTO animal_egg_trade_buy (midx, pcode, scode, ocode, ccode, dealtype, dealdate, animal_no, egg_use, spawn_date, king_egg, special_egg, big_egg, middle_egg, small_egg, etc, grade_cd, delivery_yn, shelf_life, del_way, del_etc, report_no, data_created, data_creator, slip_type, slip_midx, slip_seq) VALUES (";
            m_db.InsertAppendN(sbValue, midx);
            m_db.InsertAppendN(sbValue, _dtRow["pcode"]);
            m_db.InsertAppendN(sbValue, _dtRow["scode"]);
            m_db.InsertAppendN(sbValue, _dtRow["ocode"]);
            m_db.InsertAppendN(sbValue, _dtRow["ccode"]);
            m_db.InsertAppendA(sbValue, _dtRow["dealtype"]);
            m_db.InsertAppendA(sbValue, _dtRow["dealdate"]);
            m_db.InsertAppendA(sbValue, _dtRow["animal_no"]);
            m_db.InsertAppendN(sbValue, _dtRow["egg_use"]);
            m_db.InsertAppendA(sbValue, _dtRow["spawn_date"]);
            m_db.InsertAppendN(sbValue, _dtRow["king_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["special_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["big_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["middle_egg"]);

            m_db.InsertAppendN(sbValue, _dtRow["small_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["etc"]);
            m_db.InsertAppendN(sbValue, _dtRow["grade_cd"]);
            m_db.InsertAppendA(sbValue, _dtRow["delivery_yn"]);
            m_db.InsertAppendA(sbValue, _dtRow["shelf_life"]);
            m_db.InsertAppendN(sbValue, _dtRow["del_way"]);
            m_db.InsertAppendA(sbValue, _dtRow["del_etc"]);
            m_db.InsertAppendA(sbValue, _dtRow["report_no"]);
            m_db.InsertAppendN(sbValue, "NOW()");

            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_type"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_midx"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_seq"]);
            sbValue.Append(")");
            sql += sbValue.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// GetNewMidx stores the new key in the row's midx column, so the later _dtRow[CODE_FIELD]
        /// reads pick up the newly drawn value.
        /// </summary>
        private bool InsertAnimalTradeSale(DataRow _dtRow)
        {
            int _newMidx = GetNewMidx(_dtRow, CODE_MAX);
            if (_newMidx <= 0)
            {
                return false;
            }
            midx = _newMidx;

            string sql;

            StringBuilder sbValue = new StringBuilder();
            sql = "INSERT INTO animal_egg_trade_sale (midx, pcode, scode, ocode, ccode, dealtype, type_nm, animal_no, dealdate, weight, qty, data_created, data_creator, del, send_yn, data_sended, data_sender, slip_type, slip_midx, slip_seq) VALUES (";
            m_db.InsertAppendN(sbValue, _dtRow[CODE_FIELD]);
            m_db.InsertAppendN(sbValue, _dtRow["pcode"]);
            m_db.InsertAppendN(sbValue, _dtRow["scode"]);
            m_db.InsertAppendN(sbValue, _dtRow["ocode"]);
            m_db.InsertAppendN(sbValue, _dtRow["ccode"]);
            m_db.InsertAppendA(sbValue, _dtRow["dealtype"]);
            m_db.InsertAppendA(sbValue, _dtRow["type_nm"]);
            m_db.InsertAppendA(sbValue, _dtRow["animal_no"]);
            m_db.InsertAppendA(sbValue, _dtRow["dealdate"]);
            m_db.InsertAppendN(sbValue, _dtRow["weight"]);
            m_db.InsertAppendN(sbValue, _dtRow["qty"]);
            m_db.InsertAppendA(sbValue, _dtRow["data_created"]);
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValue, _dtRow["del"]);
            m_db.InsertAppendA(sbValue, _dtRow["send_yn"]);
            m_db.InsertAppendA(sbValue, _dtRow["data_sended"]);
            m_db.InsertAppendN(sbValue, _dtRow["data_sender"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_type"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_midx"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_seq"]);

            sql = "INSERT INTO animal_egg_trade_buy (midx, pcode, scode, ocode, ccode, dealtype, dealdate, animal_no, egg_use, spawn_date, king_egg, special_egg, big_egg, middle_egg, small_egg, etc, grade_cd, delivery_yn, shelf_life, del_way, del_etc, report_no, data_created, data_creator, send_yn, data_sended, data_sender, slip_type, slip_midx, slip_seq) VALUES (";
            m_db.InsertAppendN(sbValue, _dtRow[CODE_FIELD]);
            m_db.InsertAppendN(sbValue, _dtRow["pcode"]);
            m_db.InsertAppendN(sbValue, _dtRow["scode"]);
            m_db.InsertAppendN(sbValue, _dtRow["ocode"]);
            m_db.InsertAppendN(sbValue, _dtRow["ccode"]);
            m_db.InsertAppendA(sbValue, _dtRow["dealtype"]);
            m_db.InsertAppendA(sbValue, _dtRow["dealdate"]);
            m_db.InsertAppendA(sbValue, _dtRow["animal_no"]);
            m_db.InsertAppendN(sbValue, _dtRow["egg_use"]);
            m_db.InsertAppendA(sbValue, _dtRow["spawn_date"]);
            m_db.InsertAppendN(sbValue, _dtRow["king_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["special_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["big_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["middle_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["small_egg"]);
            m_db.InsertAppendN(sbValue, _dtRow["etc"]);
            m_db.InsertAppendN(sbValue, _dtRow["grade_cd"]);
            m_db.InsertAppendA(sbValue, _dtRow["delivery_yn"]);
            m_db.InsertAppendA(sbValue, _dtRow["shelf_life"]);
            m_db.InsertAppendN(sbValue, _dtRow["del_way"]);
            m_db.InsertAppendA(sbValue, _dtRow["del_etc"]);
            m_db.InsertAppendN(sbValue, _dtRow["report_no"]);
            m_db.InsertAppendA(sbValue, _dtRow["data_created"]);
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);
            m_db.InsertAppendA(sbValue, _dtRow["send_yn"]);
            m_db.InsertAppendA(sbValue, _dtRow["data_sended"]);
            m_db.InsertAppendN(sbValue, _dtRow["data_sender"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_type"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_midx"]);
            m_db.InsertAppendN(sbValue, _dtRow["slip_seq"]);
            sbValue.Append(")");
            sql += sbValue.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The slip is stored in the fields before Send_YN runs, because Delete_Master reads it
        /// from there. Once Send_YN allows the delete, the method returns true whatever number of
        /// rows Delete_Master removes.
        /// </summary>
        public bool AnimalTrace_Delete(BizMode _bizMode, string slip_midx, string slip_seq)
        {
            delete_midx = slip_midx;
            delete_seq = slip_seq;
            if (Send_YN(_bizMode, slip_midx, slip_seq))
            {
                Delete_Master(_bizMode);
                return true;
            }
            return false;
        }

        /// <summary>
        /// With no trade row for the slip, the result is true and the delete may go ahead. A
        /// send_yn of "Y" shows an already-reported message and returns false, "N" returns true,
        /// and any other value, including an empty one, returns false.
        /// </summary>
        public bool Send_YN(BizMode _bizMode, string slip_midx, string slip_seq)
        {
            string sql = string.Empty;
            string masterTable = string.Empty;
         
            if (_bizMode == BizMode.BUY)
            {
                masterTable = TABLE_NAME;
            }
            else
            {
                masterTable = "animal_egg_trade_sale";
            }

            sql = string.Format(" select send_yn from {0}", masterTable);
            sql += string.Format(" WHERE slip_midx = '{0}' AND slip_seq ='{1}'", slip_midx, slip_seq);

            DataRow sendYnRow = GVar.Db.GetDataRow(sql);

            if (sendYnRow == null)
                return true;

            if (sendYnRow["send_yn"].ToString() == "Y")
            {
                MessageBox.Show("이미 신고한 이력입니다.");
                return false;
            }
            else if (sendYnRow["send_yn"].ToString() == "N")
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Depends on AnimalTrace_Delete having set delete_midx and delete_seq first. It removes
        /// every trade row in the chosen table linked to that slip line.
        /// </summary>
        private void Delete_Master(BizMode _bizMode)
        {
            string sql = string.Empty;
            string masterTable = string.Empty;
            
            if (_bizMode == BizMode.BUY)
            {
                masterTable = TABLE_NAME;
            }
            else
            {
                masterTable = "animal_egg_trade_sale";
            }
          

            sql = string.Empty;
            sql = string.Format(" delete from {0}", masterTable);
            sql += string.Format(" WHERE slip_midx = '{0}' and slip_seq = '{1}'", delete_midx, delete_seq);
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Deletes from whichever table TableName currently names, which may be the sale table
        /// after a SALE insert.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the base rules first and then the length limits in order, returning false at the
        /// first field that is too long.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("거래유형", "dealtype", _dtRow, 8))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("입고/출고일자", "dealdate", _dtRow, 8))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("이력(묶음)번호", "animal_no", _dtRow, 15))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("산란일자", "spawn_date", _dtRow, 8))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("냉장출하여부", "delivery_yn", _dtRow, 1))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("유통기한", "shelf_life", _dtRow, 8))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("폐기기타사유", "del_etc", _dtRow, 1000))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("제출(신고)여부(Y:신고, N:미신고)", "send_yn", _dtRow, 1))
            {
                return false;
            }

            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != DBNull.Value)
                {
                }
            }
            else
            {
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            // Code "1" is always refused, with a message that default data cannot be deleted.
            if (_code == "1")
            {
                MessageBox.Show(Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            string[,] saWhere = new string[0, 0];
            if (!this.IsOkForeignKeyChecks(_code, saWhere, true))
            {
                return false;
            }
            return true;
        }


        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        #region Static Method

        /// <summary>
        /// Keeps a code-to-name Dictionary in MemoryCache.Default for 10 minutes from the moment it
        /// is stored. On a miss, all rows are loaded, and Dictionary.Add throws if a code repeats.
        /// On a hit, a code not yet in the dictionary is fetched on its own, added to the shared
        /// dictionary, and stored again with Set, which restarts the 10 minutes. int.Parse throws
        /// when _code is not an integer.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string sql;
            string name = string.Empty;

            ObjectCache cache = MemoryCache.Default;
            //캐시에 없으면 DB에서 가져와서 Dictionary
            Dictionary<int, string> dictName = cache["AnimalEggTradeBuyTable.Names"] as Dictionary<int, string>;
            if (dictName == null)
            {
                sql = string.Format("SELECT code, name FROM {0}", TABLE_NAME);

                DataTable dtTable = GVar.Db.GetDataTable(sql, true, false);
                dictName = new Dictionary<int, string>();

                foreach (DataRow dtrow in dtTable.Rows)
                {
                    dictName.Add((int)dtrow["code"], dtrow["name"].ToString());
                }
                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                cache.Add("AnimalEggTradeBuyTable.Names", dictName, policy);
                dictName.TryGetValue(int.Parse(_code), out name);
            }
            else
            {
                if (dictName.TryGetValue(int.Parse(_code), out name))
                {
                    return name;
                }
                else
                {
                    sql = string.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                    object objValue = _db.ExecuteScalarObject(sql);
                    if (objValue != null)
                    {
                        name = objValue.ToString();

                        dictName.Add(int.Parse(_code), name);

                        CacheItemPolicy policy = new CacheItemPolicy();
                        policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                        cache.Set("AnimalEggTradeBuyTable.Names", dictName, policy);
                    }
                }
            }
            return name;
        }


        /// <summary>
        /// Adapts this table to the IFindBox search dialog: it opens LoadAnimalNumberWindow, reads
        /// code and name from the chosen row, and resolves names through GetName.
        /// </summary>
        internal class DataFind : IFindBox
        {
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new LoadAnimalNumberWindow(_parms);
            }
            public FindWindowParamsBase GetFindParams()
            {
                return new LoadAnimalNumberWindow.Params("");
            }
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow["code"].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return GetName(_code, _db);
            }
        }

        /// <summary>
        /// Example: _Code "X" with the defaults gives WHERE main_code= 0 AND CODE ='X' AND num1 !=
        /// -1 ORDER BY num1. A num of 0 or more gives num1 &gt; num instead. _animal is added
        /// unquoted, so it must be numeric text.
        /// </summary>
        public static System.Data.DataTable GetComboboxData(string _Code, int num = -1, int _main_Code = 0, string _animal = "")
        {
            string sql = string.Empty;
            sql = "SELECT value1 as code,  CONCAT('[', VALUE1, '] ', name) as name , value1 as value  FROM animal_trace_option ";

            if (_main_Code != 0)
            {
                sql += string.Format("WHERE main_code= {1} AND CODE ='{0}' ", _Code, _main_Code);
            }
            else
            {
                sql += string.Format("WHERE main_code= 0 AND CODE ='{0}' ", _Code);
            }
            if (num > -1)
            {
                sql += string.Format(" AND num1 > {0}", num);
            }
            else
            {
                sql += string.Format(" AND num1 != -1");
            }

            if (_animal != "")
            {
                sql += string.Format(" AND value2 = {0}", _animal);

            }

            sql += " ORDER BY num1";

            return GVar.Db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// Returns the query rather than running it. A positive num picks exactly that num1, and
        /// otherwise num1 must exceed num, which with the default -1 means num1 &gt; -1. Sorting by
        /// the expression num1*1 orders the options numerically.
        /// </summary>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(string _Code, int num = -1, int _main_Code = 0, string _animal = "")
        {
            Modules.FillComboBoxUtil.FillComboBoxData data = new Modules.FillComboBoxUtil.FillComboBoxData();
            data.ValueField = "value";
            data.DisplayField = "name";

            string sql = "SELECT num1 as code,  CONCAT('[', VALUE1, '] ', name) as name , value1 as value  FROM animal_trace_option ";

            sql += string.Format("WHERE main_code= {1} AND CODE ='{0}' ", _Code, _main_Code);
            if (num > 0)
            {
                sql += string.Format(" AND num1 = {0}", num);
            }
            else
            {
                sql += string.Format(" AND num1 > {0}", num);
            }
            if (_animal != "")
            {
                sql += string.Format(" AND value2 = '{0}'", _animal);

            }
            sql += " ORDER BY num1*1 asc";

            data.FullSql = sql;

            return data;
        }

        /// <summary>
        /// Returns the num1 of the option matching the code, value1 and main_code, or 0 when none
        /// matches. int.Parse throws if num1 is not an integer.
        /// </summary>
        public static int GetIndexComboBoxData(string _Code, string _value1, int _animal = 0)
        {
            int index = 0;
            string sql = string.Empty;
            sql = " SELECT * FROM animal_trace_option";

            sql = sql + " where code = '" + _Code + "' and value1 = '" + _value1 + "' and num1 >=0   ";
            sql += string.Format("and main_code = '{0}' ", _animal);

            DataRow dtRow = GVar.Db.GetDataRow(sql);
            if (dtRow != null)
            {
                index = int.Parse(dtRow["num1"].ToString());
            }
            else
                index = 0;
            return index;
        }

        /// <summary>
        /// Picks the visible storehouse with the lowest code linked to the office. The gubun = 1
        /// filter applies only when AddonJejoPro is on and _bMakeYn is true. With no match, the
        /// result is -1 and the name comes from a resource string.
        /// </summary>
        public static int GetFirstData(Database _db, int _officeCode, out string _storehouseName, bool _bMakeYn = false)
        {
            int retVal;
            string sql = "SELECT s.code, s.name FROM storehouses s";
            sql += string.Format(" INNER JOIN office_x_storehouse os ON (os.scode = s.code AND os.ocode = {0})", _officeCode);
            sql += " WHERE s.hidden = 0";

            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (_bMakeYn)
                    sql += " AND s.gubun = 1";
            }
            sql += " ORDER BY s.code ";
            sql += " LIMIT 0, 1";

            DataTable dtTable = _db.GetDataTable(sql, true, false);
            if (dtTable == null || dtTable.Rows.Count < 1)
            {
                retVal = -1;
                _storehouseName = Resources.Str03961;
            }
            else
            {
                retVal = (int)dtTable.Rows[0]["code"];
                _storehouseName = dtTable.Rows[0]["name"].ToString();
            }

            if (dtTable != null)
            {
                dtTable.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// Caches the code and name for 30 seconds per office, including a -1 result. It always
        /// calls GetFirstData with _bMakeYn false, so the cached value never reflects the gubun
        /// filter.
        /// </summary>
        public static int GetFirstDataInCache(Database _db, int _officeCode, out string _storehouseName)
        {
            int retVal;
            string key = string.Format("AnimalEggTradeBuyTable.GetFirstDataInCache.{0}", _officeCode);
            ObjectCache cache = MemoryCache.Default;
            object cachedValue = cache[key];
            if (cachedValue == null)
            {
                retVal = GetFirstData(_db, _officeCode, out _storehouseName);
                KeyValuePair<int, string> codeAndName = new KeyValuePair<int, string>(retVal, _storehouseName);

                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddSeconds(30);

                cache.Add(key, codeAndName, policy);
            }
            else
            {
                KeyValuePair<int, string> codeAndName = (KeyValuePair<int, string>)cachedValue;
                retVal = codeAndName.Key;
                _storehouseName = codeAndName.Value;
            }
            return retVal;
        }

        public static int GetFirstDataInCache(Database _db, int _officeCode)
        {
            string ignore;
            return GetFirstDataInCache(_db, _officeCode, out ignore);
        }
        /// <summary>
        /// Lists categories at one level, narrowed to one parent when _code is given, and sorted by
        /// code2. Like GetFillComboBoxData, it returns the query without running it.
        /// </summary>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_AnimalCategory(int _level, object _code = null)
        {
            Modules.FillComboBoxUtil.FillComboBoxData data = new Modules.FillComboBoxUtil.FillComboBoxData();

            string sql = "";
            sql = "SELECT ";
            sql += "a.code as code, a.name as name ";
            sql += "FROM ";
            sql += "animal_category AS a ";
            sql += string.Format(" WHERE a.lv = {0}", _level);
            if (_code != null)
            {
                sql += string.Format(" AND a.parent_code = {0}", _code);
            }

            data.FullSql = sql;
            data.DisplayField = "name";
            data.ValueField = "code";
            data.SqlOrderBy = "a.code2 asc";

            return data;
        }
        #endregion

        #region 
        /// <summary>
        /// When the lookup by slip_midx finds no row, the same query is repeated for m.midx = 1,
        /// and that result, which may be null, is returned.
        /// </summary>
        public static DataRow GetNewRow_M(string Midx, BizMode _bizMode)
        {
            string sql = string.Empty;
            string masterTable = string.Empty;
            string detailTable = string.Empty;
            string Where = string.Empty;
            sql += "SELECT m.midx, d.seq , m.pcode, m.scode, m.ccode , m.refno, '' as ocode, m.part_type, m.return_yn , ";
            sql += "m.totWeight, m.animal_type , d.lot_type,d.seq , d.lot_no , d.animal_no , d.but_chery_no , d.part_cd , d.part_nm ";

            if (_bizMode == BizMode.BUY)
            {
                masterTable = TABLE_NAME;
                sql += ", m.type_nm as type_nm ";
            }
            else
            {
                masterTable = "animal_trace_sale_m";
            }

            sql += " ,m.ymd as ymd  , m.corp_no as corp_no , m.corp_nm as corp_nm , m.corp_owner_nm as corp_owner_nm , m.corp_tel as corp_tel ";
            sql += " ,m.corp_Addr as corp_addr , m.place_nm as place_nm, '' as place_name ,''as type_name , '' as corp_tp ";

            sql += ", 0.0 as weight , 0 as grade_cd , d.del , d.send_yn , d.data_creator , d.slip_type, d.slip_midx, d.slip_seq, 0.0 as qty ";
            sql = sql + " FROM " + masterTable + " m ";
            sql = sql + "INNER JOIN " + detailTable + " d ";
            sql += "ON m.midx = d.midx ";

            Where = "WHERE d.slip_midx =" + Midx;

            DataRow dtRow = GVar.Db.GetDataRow(sql + Where);
            if (dtRow == null)
            {
                Where = "WHERE m.midx = 1";
                dtRow = GVar.Db.GetDataRow(sql + Where);
            }

            return dtRow;
        }

        /// <summary>
        /// When _isReportYn is true, it looks for the detail line still at send_yn 'N'; otherwise
        /// it looks for 'Y'. It returns true only if such a line exists, so a report or a
        /// cancellation is allowed only from the opposite state.
        /// </summary>
        public bool IsValidReport(DataRowView _dataRowView, bool _isReportYn, BizMode _bizMode)
        {
            string sql = string.Empty;
            if (_dataRowView == null)
            {
                return false;
            }

            sql = " SELECT send_yn";
            if (_bizMode == BizMode.BUY)
            {
                sql += " FROM animal_trace_buy_d ";
            }
            else
            {
                sql += " FROM animal_trace_sale_d ";
            }

            sql += string.Format("WHERE midx = {0}", _dataRowView[CODE_FIELD]);
            sql += string.Format(" AND seq = {0}", _dataRowView["seq"]);
            sql += string.Format(" AND send_yn = '{0}'", _isReportYn ? 'N' : 'Y');

            if (GVar.Db.GetDataRow(sql) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// "BUY" is returned for a BUY non-return or a SALE return. For example, SALE with
        /// return_yn "Y" gives "BUY", and every other combination gives "SALE".
        /// </summary>
        public string IsReturnYn(DataRowView _dataRowView, BizMode _bizMode)
        {
            string sql = string.Empty;
            string bizModeName = string.Empty;
            if (_dataRowView == null)
            {
                return null;
            }
            if ((_bizMode == BizMode.BUY && _dataRowView["return_yn"].ToString() == "N") || (_bizMode == BizMode.SALE && _dataRowView["return_yn"].ToString() == "Y"))
            {
                bizModeName = "BUY";
            }
            else
            {
                bizModeName = "SALE";
            }
            return bizModeName;
        }

        /// <summary>
        /// _seq is a comma list and one leading comma is dropped: ",1,2" becomes seq in (1,2). An
        /// empty _seq makes Substring throw. Only lines still in the opposite send_yn state are
        /// flipped, and false means none were.
        /// </summary>
        public bool successUpdate(BizMode _bizMode, string _midx, string _seq, bool _isReport)
        {
            string sql;
            StringBuilder sbValue = new StringBuilder();

            sql = String.Format("UPDATE {0} SET ", _bizMode == BizMode.BUY ? "animal_trace_buy_d" : "animal_trace_sale_d");
            sql += string.Format(" send_yn = '{0}'", _isReport ? "Y" : "N");
            sql += string.Format(", data_sended = '{0}'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sql += string.Format(", data_sender = '{0}'", GVar.LoginUser.UserCode);
            sql += string.Format(" WHERE midx = {0}", _midx);
            sql += string.Format(" AND seq in ({0})", _seq.Substring(0, 1) == "," ? _seq.Substring(1) : _seq);
            sql += string.Format(" AND send_yn = '{0}'", _isReport ? "N" : "Y");


            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Draws the next value of KeyField from the table TableName currently names, and writes it
        /// into the row even when it is zero or less.
        /// </summary>
        private int GetNewMidx(DataRow _dtRow, int _max, string _sqlWhere = "")
        {
            int _newMidx = m_db.GetNextSeq(TableName, KeyField, _sqlWhere, _max);
            _dtRow[KeyField] = _newMidx;

            return _newMidx;
        }

        /// <summary>
        /// A seq that is DBNull or "0" gets a newly drawn value. Any other value is unboxed as int,
        /// so it must be stored as an int.
        /// </summary>
        private int GetNewSeq(DataRow _dtRow, int _max, string _sqlWhere = "")
        {
            int _newSeq;
            if (_dtRow["seq"] == DBNull.Value || _dtRow["seq"].ToString() == "0")
            {
                _newSeq = m_db.GetNextSeq(TableName, "seq", _sqlWhere, _max);
                _dtRow["seq"] = _newSeq;
            }
            else
            {
                _newSeq = (int)_dtRow["seq"];
            }

            return _newSeq;
        }

        /// <summary>
        /// Returns false at the first missing value, showing a message in Korean that names the
        /// field to check. An empty animal_type means the row is not something to report. For
        /// animal_type "0", lot type "C" needs an animal number and a part name is required. For
        /// any other animal_type, lot type "P" needs an animal number, part type "T" with lot type
        /// "L" needs a carcass number, and a grade is required.
        /// </summary>
        public bool IsValidRequire(DataRowView _dataRowView, BizMode _bizMode)
        {
            if (string.IsNullOrEmpty(_dataRowView["animal_type"].ToString()))
            {
                MessageBox.Show("신고 대상이 아닙니다.");
                return false;
            }
            string returnYn = _dataRowView["return_yn"].ToString();
            string typeNm = _dataRowView["type_nm"].ToString();
            string corpNo = _dataRowView["corp_no"].ToString();
            string corpNm = _dataRowView["corp_nm"].ToString();
            string placeNm = _dataRowView["place_nm"].ToString();
            string lotType = _dataRowView["lot_type"].ToString();
            string animalNo = _dataRowView["animal_no"].ToString();
            string lotNo = _dataRowView["lot_no"].ToString();
            string weight = _dataRowView["weight"].ToString();
            string partCd = _dataRowView["part_cd"].ToString();
            string partNm = _dataRowView["part_nm"].ToString();
            string partType = _dataRowView["part_type"].ToString();
            string butCheryNo = _dataRowView["but_chery_no"].ToString();
            string gradeCd = _dataRowView["grade_cd"].ToString();
            if (string.IsNullOrEmpty(returnYn))
            {
                MessageBox.Show("반품구분을 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(corpNo) || string.IsNullOrEmpty(corpNm))
            {
                MessageBox.Show("반출처 상호 및 반출처 사업자등록번호를 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(placeNm))
            {
                MessageBox.Show("반품처 유형을 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(partCd))
            {
                MessageBox.Show("부위코드를 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(lotType))
            {
                MessageBox.Show("이력&묶음 구분을 확인해주십시오");
                return false;
            }
            if (string.IsNullOrEmpty(weight))
            {
                MessageBox.Show("중량을 확인해주십시오");
                return false;
            }
           
            if (_dataRowView["animal_type"].ToString() == "0")
            {
                if (lotType == "C")
                {
                    if (string.IsNullOrEmpty(animalNo) || animalNo == "0")
                    {
                        MessageBox.Show("이력번호를 확인해주십시오");
                        return false;
                    }
                }
                if (string.IsNullOrEmpty(partNm))
                {
                    MessageBox.Show("부위명을 확인해주십시오");
                    return false;
                }
            }
            else
            {

                if (lotType == "P")
                {
                    if (string.IsNullOrEmpty(animalNo) || animalNo == "0")
                    {
                        MessageBox.Show("이력번호를 확인해주십시오");
                        return false;
                    }
                }

                if (partType == "T" && lotType == "L")
                {
                    if (string.IsNullOrEmpty(butCheryNo) || butCheryNo == "0")
                    {
                        MessageBox.Show("도체번호를 확인해주십시오");
                        return false;
                    }
                }
                if (string.IsNullOrEmpty(gradeCd))
                {
                    MessageBox.Show("등급을 확인해주십시오");
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// The table is chosen by mode and return flag: BUY with "N" uses animal_trace_buy_d and
        /// SALE with "N" uses animal_trace_sale_d, while any other returnYn uses the other table.
        /// The result is true when a line linked to this slip exists there.
        /// </summary>
        public bool IsValidDeleteCheck(string midx, string seq, BizMode bizMode, string returnYn)
        {
            string sql = string.Empty;
            string ReturnBizMode = string.Empty;
            string detailTable = string.Empty;
            if (bizMode == BizMode.BUY)
            {
                if (returnYn == "N")
                {
                    detailTable = "animal_trace_buy_d";
                }
                else
                {
                    detailTable = "animal_trace_sale_d";
                }
            }
            else
            {
                if (returnYn == "N")
                {
                    detailTable = "animal_trace_sale_d";
                }
                else
                {
                    detailTable = "animal_trace_buy_d";
                }
            }

            sql = " SELECT * ";
            sql += string.Format(" FROM {0} ", detailTable);
            sql += string.Format(" WHERE slip_midx = {0} AND slip_seq = {1}", midx, seq);

            if (GVar.Db.GetDataRow(sql) == null)
            {
                return false;
            }
            return true;
        }
    }
}
