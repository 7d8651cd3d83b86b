/*
 * Records livestock trace entries for buy and sale slip lines in the animal_trade_buy and
 * animal_trade_sale tables, keyed back to a slip line by slip_midx and slip_seq, and pushes
 * quantity and deal date onto the buy_m/buy_d or sale_m/sale_d slip tables. The mutable TableName
 * inherited from TableBase decides which table the midx allocation, lookups and DeleteRow act on,
 * so each entry point sets it before it queries. Deletion needs delete_midx and delete_seq to be
 * stored before Delete_Master runs. Static helpers build option, category and storehouse queries,
 * caching names and first storehouses in MemoryCache.Default.
 */
#nullable disable
using DevExpress.Xpf.Bars;
using J3Main.BaseClasses;
using static J3Main.Modules.FillComboBoxUtil;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Caching;
using System.Text;
using System.Windows;


namespace J3Main.DbObject
{
    /// <summary>
    /// Table object for animal trade rows, with midx as the key field, plus static lookup helpers
    /// shared by forms and the find box.
    /// </summary>
    class AnimalTradeBuyTable : TableBase
    {
        #region [상수 - Constants]

        /// <summary>
        /// 테이블명
        /// </summary>
        private const string TABLE_NAME = "animal_trade_buy";

        /// <summary>
        /// 코드 필드명
        /// </summary>
        private const string CODE_FIELD = "midx";

        /// <summary>
        /// 코드 최소값
        /// </summary>
        private const int CODE_MIN = 1;

        /// <summary>
        /// 코드 최대값
        /// </summary>
        private const int CODE_MAX = 9999;

        #endregion [상수 - Constants]
        /// <summary>
        /// Last midx handed out by GetNewMidx; each insert overwrites it, so read it right after
        /// the insert that set it.
        /// </summary>
        public int midx;
        public int AT_code = -1;
        /// <summary>
        /// Slip identifiers saved by AnimalTrace_Delete for Delete_Master, which reads these fields
        /// instead of taking parameters.
        /// </summary>
        public string delete_midx = string.Empty;
        public string delete_seq = string.Empty;
        #region [생성자/해제자 - Constructor/Destructor]

        /// <summary>
        /// Passes the trade buy table name, the midx key field and the flag true to TableBase.
        /// </summary>
        public AnimalTradeBuyTable(MjLib.DB.Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        #endregion [생성자/해제자 - Constructor/Destructor]

        #region [입력]

        /// <summary>
        /// Dispatches on _parm text: "BUY" inserts a buy trace row and updates the buy slip, "SALE"
        /// clones a matching buy trace row into animal_trade_sale, and any other text returns false
        /// with no SQL run; _parm.ToString() throws on a null _parm.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            // "M" makes the second UpdateValueRowAfter call take its master path, joining buy_m to
            // buy_d instead of updating the detail line.
            string Type = "M";
            string Column = "qty";
            BizMode bizMode;
            double val = 0;


            if ("BUY" == _parm.ToString())
            {
                bizMode = BizMode.BUY;
                // Parsed quantity; for example qty "3" gives 3.0, whose ToString() "3" is later
                // written as text to buy_d.qty.
                val = 1 * double.Parse(_dtRow["qty"].ToString());
                // Reset here because a previous SALE call leaves TableName on animal_trade_sale,
                // and GetNewMidx allocates from whatever table TableName names.
                this.TableName = TABLE_NAME;

                // Insert comes first, so a failed midx allocation or insert returns false before
                // buy_d or buy_m are touched.
                if (!InsertAnimalTradeBuy(_dtRow))
                    return false;
                // Default detail path: sets buy_d.qty for the line whose midx and seq equal the
                // row's slip_midx and slip_seq; UpdateValueRowAfter always returns true, so this
                // check never stops the flow.
                if (!this.UpdateValueRowAfter(Column, _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), val.ToString(), bizMode))
                    return false;
                // Copies the row's ymd into buy_m.dealdate for the master that owns the same
                // detail line.
                if (!this.UpdateValueRowAfter("dealdate", _dtRow["slip_midx"].ToString(), _dtRow["slip_seq"].ToString(), _dtRow["ymd"].ToString(), bizMode, Type))
                    return false;

                return true;
            }
            else if ("SALE" == _parm.ToString())
            {
                // TableName points at animal_trade_buy so GetAnimalTradeSale searches the buy
                // trace rows for the template to copy.
                this.TableName = TABLE_NAME;
                bizMode = BizMode.SALE;
                val = 1 * double.Parse(_dtRow["qty"].ToString());

                DataRow tempRow = this.GetAnimalTradeSale(_dtRow);
                // When no buy trace row matches, nothing is inserted and the method still reports
                // success.
                if (tempRow != null)
                {
                    // The clone's slip link is rewritten to the incoming row's own midx and seq,
                    // so the sale trace row refers to that line rather than to the buy slip.
                    tempRow["slip_midx"] = _dtRow[CODE_FIELD].ToString();
                    tempRow["slip_seq"] = _dtRow["seq"].ToString();
                    tempRow["ccode"] = _dtRow["ccode"].ToString();
                    // Cleared so GetNewMidx can write the freshly allocated sale midx into this
                    // column.
                    tempRow[CODE_FIELD] = DBNull.Value;
                    // Weight is product weight times quantity, e.g. prod_wt "20" and qty 2 give
                    // "40"; prod_wt must parse as an integer or int.Parse throws.
                    tempRow["weight"] = (int.Parse(_dtRow["prod_wt"].ToString()) * val).ToString();
                    tempRow["qty"] = val.ToString();// 몇개?박스 ==> 최대 1박스
                    // Switched so midx is allocated from animal_trade_sale; TableName stays on
                    // this table after the method returns.
                    this.TableName = "animal_trade_sale";
                    if (!this.GetInsertAnimalTradeSale(tempRow))
                        return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 판매 테이블에 해당 slip_midx, slip_seq가 있는지 확인
        /// 있으면 해당 행 리턴
        /// </summary>
        /// <param name="_dtrow"></param>
        /// <returns></returns>
        public DataRow GetAnimalTradeSale(DataRow _dtrow)
        {
            string Sql = string.Empty;

            // Queries whatever table TableName currently names, with slip_midx and slip_seq
            // spliced in unquoted, so both must be numeric text.
            Sql = "SELECT * " +
                "FROM " + this.TableName +
                " WHERE slip_midx = " + _dtrow["slip_midx"].ToString() +
                " AND slip_seq = " + _dtrow["slip_seq"].ToString();

            // Callers treat a null result as no matching row.
            return GVar.Db.GetDataRow(Sql);

        }
        /// <summary>
        /// Inserts the given row into animal_trade_sale with a newly allocated midx, the current
        /// database time and a fixed slip_type.
        /// </summary>
        public bool GetInsertAnimalTradeSale(DataRow _dtRow)
        {
            string Sql = string.Empty;

            Sql = " INSERT INTO animal_trade_sale ";
            Sql += "(midx, pcode, scode, ocode, ccode, dealtype, type_nm, animal_no, dealdate, weight, qty, data_created, data_creator, slip_type, slip_midx, slip_seq) VALUES (";

            // Allocation uses the current TableName and caps at CODE_MAX (9999); GetNewMidx also
            // stores the value in _dtRow["midx"].
            int newMidx = this.GetNewMidx(_dtRow, AnimalTradeBuyTable.CODE_MAX);
            // A zero or negative midx means no number could be allocated, so nothing is inserted.
            if (0 >= newMidx)
                return false;
            else
                this.midx = newMidx;

            StringBuilder sbQuery = new StringBuilder();
            this.m_db.InsertAppendN(sbQuery, this.midx);
            this.m_db.InsertAppendN(sbQuery, _dtRow["pcode"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["scode"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["ocode"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["ccode"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["dealtype"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["type_nm"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["animal_no"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["dealdate"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["weight"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["qty"]);
            // The literal NOW() is sent instead of a row value for data_created.
            this.m_db.InsertAppendN(sbQuery, "NOW()");
            this.m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
            // slip_type is always the literal "12" here, whereas InsertAnimalTradeBuy takes
            // slip_type from the row.
            this.m_db.InsertAppendN(sbQuery, "12");//slip_type
            this.m_db.InsertAppendN(sbQuery, _dtRow["slip_midx"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["slip_seq"]);
            sbQuery.Append(")");
            Sql += sbQuery.ToString();

            // Zero affected rows counts as failure, as in the other insert and update helpers.
            if (this.m_db.ExecuteNonQuery(Sql) <= 0)
                return false;

            return true;
        }


        /// <summary>
        /// Sets one column on trace master or detail data addressed by slip_midx and slip_seq;
        /// isMaster "M" goes through a join on midx, any other value updates the second table
        /// directly, and the execute result is ignored so it always returns true.
        /// </summary>
        public bool UpdateValueRow(string Column, string Midx, string Seq, string Value, BizMode bizMode, string isMaster = "D")
        {
            string Sql = string.Empty;
            string TempTableName = string.Empty;
            string TempTableName2 = string.Empty;
            if ((int)bizMode == (int)BizMode.BUY)
            {
                TempTableName = TABLE_NAME;
            }
            else
            {
                TempTableName = "animal_trace_sale_m";
            }

            if (isMaster == "M")
            {
                Sql = " update " + TempTableName + " AS am INNER JOIN " + TempTableName2 + " AS ad ON am.midx = ad.midx SET  ";
                // Value is wrapped in single quotes while Column is inserted bare, so Column must
                // be a literal column name.
                Sql += string.Format(" am.{0} = '{1}'", Column, Value);
                Sql += string.Format(" where ad.slip_midx = {0} and slip_seq = {1}", Midx, Seq);
            }
            else
            {
                Sql = "UPDATE " + TempTableName2 + " SET ";
                Sql += string.Format("{0} = '{1}'", Column, Value);
                Sql += string.Format(" where slip_midx ={0} and slip_seq = {1} ", Midx, Seq);
            }

            GVar.Db.ExecuteNonQuery(Sql);
            return true;
        }
        #endregion [입력]

        #region [수정]

        /// <summary>
        /// Unlike InsertRow, any _parm other than "BUY" is treated as SALE here, and TableName is
        /// left pointing at the chosen trace table.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            BizMode bizMode;
            if ("BUY" == _parm.ToString())
            {
                bizMode = BizMode.BUY;
                this.TableName = TABLE_NAME;
            }
            else
            {
                bizMode = BizMode.SALE;
                this.TableName = "animal_trade_sale";
            }

            double.Parse(_dtRow["qty"].ToString());

            DataRow tempRow = this.GetAnimalTradeSale(_dtRow);
            if (tempRow != null)
            {
                tempRow["slip_midx"] = _dtRow["slip_midx"];
                tempRow["slip_seq"] = _dtRow["slip_seq"];

            }

            // The update result alone decides the return value.
            if (!this.UpdateAnimalTraceBuy_M(_dtRow, bizMode))
                return false;

            return true;
        }

        /// <summary>
        /// Builds one UPDATE on animal_trade_buy or animal_trade_sale from the row's values and
        /// applies it to every trace row of the row's slip line.
        /// </summary>
        private bool UpdateAnimalTraceBuy_M(DataRow _dtRow, BizMode _bizMode)
        {
            string Sql;
            StringBuilder sbQuery = new StringBuilder();

            string tempTableName = string.Empty;
            if ((int)_bizMode == (int)BizMode.BUY)
            {
                tempTableName = TABLE_NAME;
                // pcode is written first with no leading separator; the UpdateAppend helpers add
                // the remaining assignments after it.
                sbQuery.AppendFormat(" pcode = {0} ", _dtRow["pcode"]);
                this.m_db.UpdateAppendA(sbQuery, _dtRow, "type_nm");
            }
            else
            {
                tempTableName = "animal_trade_sale";
                sbQuery.AppendFormat(" pcode = {0} ", _dtRow["pcode"]);
            }
            Sql = string.Format("UPDATE {0} SET ", tempTableName);

            this.m_db.UpdateAppendN(sbQuery, _dtRow, "scode");
            this.m_db.UpdateAppendN(sbQuery, _dtRow, "ocode");
            this.m_db.UpdateAppendA(sbQuery, _dtRow, "dealtype");
            this.m_db.UpdateAppendA(sbQuery, _dtRow, "type_nm");
            this.m_db.UpdateAppendA(sbQuery, _dtRow, "animal_no");
            this.m_db.UpdateAppendA(sbQuery, _dtRow, "dealdate");
            this.m_db.UpdateAppendN(sbQuery, _dtRow, "weight");
            this.m_db.UpdateAppendN(sbQuery, _dtRow, "qty");

            // Rows are matched by slip line, not by midx, so every trace row of that slip line
            // receives the same values.
            sbQuery.AppendFormat(" WHERE {0}={1} and  {2}={3}", "slip_midx", _dtRow["slip_midx"], "slip_seq", _dtRow["slip_seq"]);
            Sql += sbQuery.ToString();


            if (this.m_db.ExecuteNonQuery(Sql) <= 0)
                return false;

            return true;
        }


        /// <summary>
        /// Copies the row's weight into the qty column of the buy_d or sale_d line whose midx and
        /// seq equal the row's slip_midx and slip_seq.
        /// </summary>
        private bool UpdateToBuyOrSale(DataRow _dtRow, BizMode _bizMode)
        {
            string Sql = string.Empty;
            StringBuilder sbQuery = new StringBuilder();

            string tempTableName = string.Empty;
            if ((int)_bizMode == (int)BizMode.BUY)
            {
                tempTableName = "buy_d";
            }
            else
            {
                tempTableName = "sale_d";
            }
            Sql = string.Format("UPDATE {0} SET ", tempTableName);

            // The weight is written quoted into qty, so the slip quantity becomes the trace
            // weight.
            sbQuery.AppendFormat(" qty = '{0}'", _dtRow["weight"].ToString());

            sbQuery.AppendFormat(" WHERE {0} = {1}", CODE_FIELD, _dtRow["slip_midx"]);
            sbQuery.AppendFormat(" AND {0} = {1}", "seq", _dtRow["slip_seq"]);

            Sql += sbQuery.ToString();

            if (this.m_db.ExecuteNonQuery(Sql) <= 0)
                return false;

            return true;
        }
        /// <summary>
        /// Sets one column on a buy or sale slip: "D" (default) updates the detail line, "M"
        /// updates its master through a join; the execute result is ignored and true is always
        /// returned.
        /// </summary>
        public bool UpdateValueRowAfter(string Column, string Midx, string Seq, string Value, BizMode bizMode, string isMaster = "D")
        {
            string Sql = string.Empty;
            string TempTableName = string.Empty;
            string TempTableName2 = string.Empty;
            if ((int)bizMode == (int)BizMode.BUY)
            {
                TempTableName = "buy_m";
                TempTableName2 = "buy_d";
            }
            else
            {
                TempTableName = "sale_m";
                TempTableName2 = "sale_d";
            }

            if (isMaster == "M")
            {
                // For example Column "dealdate", Midx "5", Seq "2", Value "X" on BUY gives update
                // buy_m AS m INNER JOIN buy_d AS d ON m.midx = d.midx SET m.dealdate = 'X' where
                // d.midx = 5 and d.seq = 2.
                Sql = " update " + TempTableName + " AS m INNER JOIN " + TempTableName2 + " AS d ON m.midx = d.midx SET  ";
                Sql += string.Format(" m.{0} = '{1}'", Column, Value);
                Sql += string.Format(" where d.midx = {0} and d.seq = {1}", Midx, Seq);
            }
            else
            {
                // Same inputs on the detail path give UPDATE buy_d SET dealdate = 'X' where midx
                // =5 and seq = 2.
                Sql = " UPDATE " + TempTableName2 + " SET ";
                Sql += string.Format("{0} = '{1}'", Column, Value);
                Sql += string.Format(" where midx ={0} and seq = {1} ", Midx, Seq);
            }

            GVar.Db.ExecuteNonQuery(Sql);
            return true;
        }
        #endregion [수정]

        #region [삽입 - Insert]

        /// <summary>
        /// 삽입 - animal_trade_buy
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool InsertAnimalTradeBuy(DataRow _dtRow)
        {
            // Allocated from the current TableName, which InsertRow sets to animal_trade_buy just
            // before calling, and capped at 9999.
            int newMidx = this.GetNewMidx(_dtRow, AnimalTradeBuyTable.CODE_MAX);
            if (0 >= newMidx)
                return false;
            else
                this.midx = newMidx;

            string Sql;
            StringBuilder sbQuery = new StringBuilder();

            Sql = " INSERT INTO animal_trade_buy ";
            Sql += "(midx, pcode, scode, ocode, ccode, dealtype, type_nm, animal_no, dealdate, weight, qty, data_created, data_creator, slip_type, slip_midx, slip_seq) VALUES (";

            this.m_db.InsertAppendN(sbQuery, this.midx);
            this.m_db.InsertAppendN(sbQuery, _dtRow["pcode"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["scode"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["ocode"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["ccode"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["dealtype"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["type_nm"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["animal_no"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["dealdate"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["weight"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["qty"]);
            this.m_db.InsertAppendN(sbQuery, "NOW()");
            this.m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
            // slip_type, slip_midx and slip_seq come from the row, linking the trace entry to its
            // buy slip line.
            this.m_db.InsertAppendN(sbQuery, _dtRow["slip_type"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["slip_midx"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["slip_seq"]);

            sbQuery.Append(")");
            Sql += sbQuery.ToString();

            if (this.m_db.ExecuteNonQuery(Sql) <= 0)
                return false;

            return true;
        }
        private bool InsertAnimalTradeSale(DataRow _dtRow)
        {
            // GetNewMidx writes the new number into _dtRow["midx"], which is why the insert below
            // reads midx from the row.
            int newMidx = this.GetNewMidx(_dtRow, AnimalTradeBuyTable.CODE_MAX);
            if (0 >= newMidx)
                return false;
            else
                this.midx = newMidx;

            string Sql;
            StringBuilder sbQuery = new StringBuilder();

            Sql = " INSERT INTO animal_trade_sale ";
            // Besides the common columns this insert also carries the deletion flag and the report
            // status fields from the row.
            Sql += "(midx, pcode, scode, ocode, ccode, dealtype, type_nm, animal_no, dealdate, weight, qty, data_created, data_creator, del, send_yn, data_sended, data_sender, slip_type";
            Sql += ", slip_midx, slip_seq";
            Sql += ") VALUES (";
            this.m_db.InsertAppendN(sbQuery, _dtRow["midx"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["pcode"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["scode"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["ocode"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["ccode"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["dealtype"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["type_nm"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["animal_no"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["dealdate"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["weight"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["qty"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["data_created"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["del"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["send_yn"]);
            this.m_db.InsertAppendA(sbQuery, _dtRow["data_sended"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["data_sender"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["slip_type"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["slip_midx"]);
            this.m_db.InsertAppendN(sbQuery, _dtRow["slip_seq"]);
            sbQuery.Append(")");
            Sql += sbQuery.ToString();

            if (this.m_db.ExecuteNonQuery(Sql) <= 0)
                return false;

            return true;
        }
        #endregion [삽입 - Insert]

        #region [삭제 - Delete]

        /// <summary>
        /// Stores the slip identifiers first because Delete_Master reads them from fields; rows are
        /// deleted only when Send_YN allows it, and true is returned whatever the delete affects.
        /// </summary>
        public bool AnimalTrace_Delete(BizMode _bizMode, string slip_midx, string slip_seq)
        {
            delete_midx = slip_midx;
            delete_seq = slip_seq;

            if (this.Send_YN(_bizMode, slip_midx, slip_seq))
            {
                this.Delete_Master( _bizMode);
                return true;
            }
            
            return false;
        }
        /// <summary>
        /// Decides whether a slip line's trace row may be removed from its send_yn value: no row or
        /// "N" allows it, "Y" shows a message and refuses, and any other value, including empty,
        /// refuses silently.
        /// </summary>
        public bool Send_YN(BizMode _bizMode, string slip_midx, string slip_seq)
        {
            string Sql = string.Empty;
            string TempTableName = string.Empty;

            if ((int)_bizMode == (int)BizMode.BUY)
            {
                TempTableName = TABLE_NAME;
            }
            else
            {
                TempTableName = "animal_trade_sale";

            }


            Sql = string.Format(" select send_yn from {0}", TempTableName);
            // Values are quoted here and GetDataRow yields a single row, so only one matching
            // row's flag is examined.
            Sql += string.Format(" WHERE slip_midx = '{0}' AND slip_seq ='{1}'", slip_midx, slip_seq);
            DataRow tempRow = GVar.Db.GetDataRow(Sql);
            if (tempRow == null)
            {
                return true;
            }
            if (tempRow["send_yn"].ToString() == "Y")
            {
                MessageBox.Show("이미 신고한 이력입니다.");
                return false;
            }
            else if (tempRow["send_yn"].ToString() == "N")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes every trace row of the saved slip line from the buy or sale trace table; the
        /// affected-row count is ignored.
        /// </summary>
        private void Delete_Master(BizMode _bizMode)
        {
            string Sql = string.Empty;
            string TempTableName = string.Empty;

            if ((int)_bizMode == (int)BizMode.BUY)
            {
                TempTableName = TABLE_NAME;
            }
            else
            {
                TempTableName = "animal_trade_sale";
            }

            Sql = string.Empty;
            Sql = string.Format(" delete from {0}", TempTableName);
            Sql += string.Format(" WHERE slip_midx = '{0}' and slip_seq = '{1}' ", delete_midx , delete_seq);
            GVar.Db.ExecuteNonQuery(Sql);
        }




        /// <summary>
        /// Deletes by midx from whatever table TableName currently names; passing
        /// _isCheckedValidity true skips IsValidDelete.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidDelete(_code))
                return false;

            
            // Zero deleted rows shows the delete-failure resource message and returns false.
            int nRes = this.m_db.ExecuteDeleteN(this.TableName, this.KeyField, _code);
            if (0 >= nRes)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        #endregion [삭제 - Delete]

        #region [유효성]

        /// <summary>
        /// Base checks run first, then length limits in order; the first failure returns false, so
        /// at most one limit message is raised per call.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // Limits: dealtype 50, type_nm 6, animal_no 15, dealdate 8 and send_yn 1 characters,
            // each reported with its Korean label.
            if (!this.IsValidCaseMaxLength("거래유형", "dealtype", _dtRow, 50))
                return false;

            if (!this.IsValidCaseMaxLength("처리구분", "type_nm", _dtRow, 6))
                return false;

            if (!this.IsValidCaseMaxLength("이력(묶음)번호", "animal_no", _dtRow, 15))
                return false;

            if (!this.IsValidCaseMaxLength("입고/출고일자", "dealdate", _dtRow, 8))
                return false;

            if (!this.IsValidCaseMaxLength("제출(신고)여부(Y:신고, N:미신고)", "send_yn", _dtRow, 1))
                return false;





            string[,] arrList = new string[,]
			{
				{ "offices", "ocode", Properties.Resources.Str03937 },
				{ "product_m", "pcode", Properties.Resources.Str04299},
				{ "storehouses", "scode", Properties.Resources.Str03937},
			};





            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[this.KeyField] != DBNull.Value)
                {
                }
            }
            else
            {
            }

            return true;
        }

        /// <summary>
        /// Code "1" can never be deleted and produces the default-data message.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            if ("1" == _code)
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // The foreign-key check gets an empty 0 by 0 list of referencing tables.
            string[,] arrList = new string[0, 0];
            if (!this.IsOkForeignKeyChecks(_code, arrList, true))
                return false;

            return true;
        }

        /// <summary>
        /// 새 레코드의 row를 리턴한다.
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Adds nothing to the base row.
            return base.GetNewRow(_dtTable);
        }

        #endregion [유효성]

        #region [기타 - Etc]

        /// <summary>
        /// Resolves a code's name through a shared dictionary cached under
        /// "AnimalTradeBuyTable.Names" for 10 minutes; _code must parse as an int, and an unknown
        /// code yields null because TryGetValue leaves retName null.
        /// </summary>
        public static string GetName(string _code, MjLib.DB.Database _db)
        {
            string Sql;
            string retName = string.Empty;

            //자주 쓰는 데이터를 캐싱해 둔다
            System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;
            // The dictionary object in the cache is shared by all callers, so adding to it changes
            // the cached copy directly.
            Dictionary<int, string> dtNames = cache["AnimalTradeBuyTable.Names"] as Dictionary<int, string>;
            if (dtNames == null)
            {
                Sql = string.Format("SELECT code, name FROM {0}", TABLE_NAME);
                // On a cache miss all code/name pairs are loaded through GVar.Db, not the _db
                // argument; the (int) cast needs an Int32 code column, and a duplicated code makes
                // Add throw.
                DataTable dt = GVar.Db.GetDataTable(Sql, true);

                dtNames = new Dictionary<int, string>();
                foreach (DataRow row in dt.Rows)
                {
                    dtNames.Add((int)row["code"], row["name"].ToString());
                }

                System.Runtime.Caching.CacheItemPolicy cp = new System.Runtime.Caching.CacheItemPolicy();
                cp.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("AnimalTradeBuyTable.Names", dtNames, cp);

                dtNames.TryGetValue(int.Parse(_code), out retName);
            }
            else
            {
                // A code absent from the cached dictionary is fetched singly through _db and
                // added, so later lookups skip the database.
                if (dtNames.TryGetValue(int.Parse(_code), out retName) == false)
                {
                    Sql = string.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                    object objName = _db.ExecuteScalarObject(Sql);
                    if (objName != null)
                    {
                        retName = objName.ToString();

                        //캐시에 추가
                        dtNames.Add(int.Parse(_code), retName);

                        System.Runtime.Caching.CacheItemPolicy cp = new System.Runtime.Caching.CacheItemPolicy();
                        cp.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                        // Set replaces the entry and restarts its 10-minute expiry from now.
                        cache.Set("AnimalTradeBuyTable.Names", dtNames, cp);
                    }
                }
            }

            return retName;
        }

        /// <summary>
        /// Runs the option query and returns its table with code and value both taken from value1;
        /// num above -1 keeps options with num1 greater than num, otherwise only num1 of -1 is
        /// excluded.
        /// </summary>
        public static DataTable GetComboboxData(string _Code, int num = -1, int _main_Code = 0, string _animal = "")
        {
            string TableName = string.Empty;

            TableName = "SELECT value1 as code,  CONCAT('[', VALUE1, '] ', name) as name , value1 as value " +
                " FROM animal_trace_option ";
            if (_main_Code != 0)
                TableName += string.Format("WHERE main_code= {1} AND CODE ='{0}' ", _Code, _main_Code);
            else
                TableName += string.Format("WHERE main_code= 0 AND CODE ='{0}' ", _Code);

            if (num > -1)
                TableName += string.Format(" AND num1 > {0}", num);
            else
                TableName += string.Format(" AND num1 != -1");
            if (_animal != "")
                TableName += string.Format(" AND value2 = {0}", _animal);

            TableName += " ORDER BY num1";

            return GVar.Db.GetDataTable(TableName, true);
        }
        /// <summary>
        /// Returns the combo binding without running the query; here code is num1 and value is
        /// value1.
        /// </summary>
        public static FillComboBoxData GetFillComboBoxData(string _Code,int num = -1,int _main_Code = 0,string _animal = "")
        {
            FillComboBoxData result = new FillComboBoxData();

            result.ValueField = "value";
            result.DisplayField = "name";

            string Sql = "SELECT num1 as code,  CONCAT('[', VALUE1, '] ', name) as name , value1 as value " +
                " FROM animal_trace_option ";
            Sql += string.Format("WHERE main_code= {1} AND CODE ='{0}' ", _Code, _main_Code);

            // A positive num selects that one option; otherwise num1 must exceed num, so the
            // default -1 keeps options whose num1 is above -1.
            if(num > 0 )
                Sql += string.Format(" AND num1 = {0}", num);
            else
                Sql += string.Format(" AND num1 > {0}", num);
            if (_animal != "")
                Sql += string.Format(" AND value2 = '{0}'", _animal);

            // Sorts on num1 multiplied by 1, a numeric expression, so ordering is numeric even if
            // num1 is held as text.
            Sql += " ORDER BY num1*1 asc";

            result.FullSql = Sql;

            return result;
        }

        /// <summary>
        /// Returns the num1 of the option whose value1 matches, limited to num1 of 0 or more and
        /// the given main_code, and 0 when none matches; e.g. a row with num1 "3" gives 3.
        /// </summary>
        public static int GetIndexComboBoxData(string _Code, string _value1, int _animal = 0)
        {
            int Num = 0;
            /// code는 순서, value는 값 , name 은 보여지는 거 
            string Sql = string.Empty;
            Sql = " SELECT * FROM animal_trace_option";
            Sql = Sql + " where code = '" + _Code + "' and value1 = '" + _value1 + "' and num1 >=0   ";
            Sql += string.Format("and main_code = '{0}' ", _animal);

            DataRow TempRow = GVar.Db.GetDataRow(Sql);

            if (TempRow != null)
            {
                Num = int.Parse(TempRow["num1"].ToString());
            }
            else
            {
                Num = 0;
            }
            return Num;
        }
        /// <summary>
        /// Returns the lowest-code visible storehouse linked to the office, or -1 with the resource
        /// fallback name when there is none.
        /// </summary>
        public static int GetFirstData(MjLib.DB.Database _db, int _officeCode, out string _storehouseName, bool _bMakeYn = false)
        {
            int nReturn;

            //창고(seq) 콤보를 채우고 해당 창고를 반환한다.
            string strSql = "SELECT s.code, s.name FROM storehouses s";
            strSql += string.Format(" INNER JOIN office_x_storehouse os ON (os.scode = s.code AND os.ocode = {0})", _officeCode);
            strSql += " WHERE s.hidden = 0";

            // The gubun = 1 limit applies only when the AddonJejoPro option is on and the caller
            // passes _bMakeYn true.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (_bMakeYn)
                {
                    //검색만 해야하는 곳에서는 제외 했습니다
                    strSql += " AND s.gubun = 1";
                }
            }

            strSql += " ORDER BY s.code ";
            strSql += " LIMIT 0, 1";
            DataTable dt = _db.GetDataTable(strSql, true);
            if (dt == null || dt.Rows.Count < 1)
            {
                nReturn = -1;
                _storehouseName = Properties.Resources.Str03961;
            }
            else
            {
                // The cast requires storehouses.code to come back as an Int32.
                nReturn = (int)dt.Rows[0]["code"];
                _storehouseName = dt.Rows[0]["name"].ToString();
            }

            if (dt != null)
                dt.Dispose();

            return nReturn;
        }

        /// <summary>
        /// Caches GetFirstData's code and name per office for 30 seconds, so a -1 result is also
        /// reused for that time.
        /// </summary>
        public static int GetFirstDataInCache(MjLib.DB.Database _db, int _officeCode, out string _storehouseName)
        {
            int retVal;

            string cacheKey = string.Format("AnimalTradeBuyTable.GetFirstDataInCache.{0}", _officeCode);

            //캐시로 시도해 본다
            System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;
            object objCache = cache[cacheKey];
            if (objCache == null)
            {
                // _bMakeYn is left at its default false, so the cached path never applies the
                // gubun filter.
                retVal = GetFirstData(_db, _officeCode, out _storehouseName);

                KeyValuePair<int, string> kvpCache = new KeyValuePair<int, string>(retVal, _storehouseName);
                System.Runtime.Caching.CacheItemPolicy cp = new System.Runtime.Caching.CacheItemPolicy();
                cp.AbsoluteExpiration = DateTimeOffset.UtcNow.AddSeconds(30);
                cache.Add(cacheKey, kvpCache, cp);
            }
            else
            {
                KeyValuePair<int, string> kvpCache = (KeyValuePair<int, string>)objCache;
                retVal = kvpCache.Key;
                _storehouseName = kvpCache.Value;
            }

            return retVal;
        }

        /// <summary>
        /// Same cached lookup when only the storehouse code is needed.
        /// </summary>
        public static int GetFirstDataInCache(MjLib.DB.Database _db, int _officeCode)
        {
            string tmpName;
            return GetFirstDataInCache(_db, _officeCode, out tmpName);
        }

        /// <summary>
        /// Returns the binding for one animal_category level, limited to children of _code when it
        /// is given; ordering on code2 travels in SqlOrderBy, not in FullSql.
        /// </summary>
        public static FillComboBoxData GetFillComboBoxData_AnimalCategory(int _level, object _code = null)
        {
            FillComboBoxData result = new FillComboBoxData();
            string fullSql = "";

            fullSql = "SELECT ";
            fullSql += "a.code as code, a.name as name ";
            fullSql += "FROM ";
            fullSql += "animal_category AS a ";
            fullSql += string.Format(" WHERE a.lv = {0}", _level);
            if (_code != null)
            {
                fullSql += string.Format(" AND a.parent_code = {0}", _code);
            }

            result.FullSql = fullSql;
            result.DisplayField = "name";
            result.ValueField = "code";
            result.SqlOrderBy = "a.code2 asc";
            return result;
        }
        /// <summary>
        /// Builds a row with slip master and detail columns plus literal placeholders (empty ocode,
        /// weight 0.0, qty 0.0, grade_cd 0), so the returned row has every column the trace entry
        /// fields read.
        /// </summary>
        public static DataRow GetNewRow_M(string Midx, BizMode _bizMode)
        {
            string Sql = string.Empty;
            string temp = string.Empty;
            string tableBuyOrSale = string.Empty;

            Sql += "SELECT m.midx, d.seq , m.pcode, m.scode, m.ccode , m.refno, '' as ocode, m.part_type, m.return_yn , ";
            Sql += "m.totWeight, m.animal_type , d.lot_type,d.seq , d.lot_no , d.animal_no , d.but_chery_no , d.part_cd , d.part_nm ";

            if ((int)_bizMode == (int)BizMode.BUY)
            {
                tableBuyOrSale = TABLE_NAME;
                // Only the BUY query selects type_nm from the master.
                Sql += ", m.type_nm as type_nm ";
            }
            else
            {
                tableBuyOrSale = "animal_trace_sale_m";
            }
            Sql += " ,m.ymd as ymd  , m.corp_no as corp_no , m.corp_nm as corp_nm , m.corp_owner_nm as corp_owner_nm , m.corp_tel as corp_tel ";
            Sql += " ,m.corp_Addr as corp_addr , m.place_nm as place_nm, '' as place_name ,''as type_name , '' as corp_tp ";
            Sql += ", 0.0 as weight , 0 as grade_cd , d.del , d.send_yn , d.data_creator , d.slip_type, d.slip_midx, d.slip_seq, 0.0 as qty ";

            Sql = Sql + " FROM " + tableBuyOrSale + " m ";
            Sql = Sql + "INNER JOIN " + temp + " d ";
            Sql += "ON m.midx = d.midx ";
            temp = "WHERE d.slip_midx =" + Midx;

            // The lookup is by slip_midx first; when no row matches, the query is rerun for master
            // midx 1, and that row is returned instead.
            DataRow TempDtRow = GVar.Db.GetDataRow(Sql + temp);
            if (TempDtRow == null)
            {
                temp = "WHERE m.midx = 1";
                TempDtRow = GVar.Db.GetDataRow(Sql + temp);
            }
            return TempDtRow;
        }

        /// <summary>
        /// Before reporting (_isReportYn true) a detail line must still have send_yn 'N', and
        /// before cancelling it must have 'Y'; true only when such a row exists.
        /// </summary>
        public bool IsValidReport(DataRowView _dataRowView, bool _isReportYn, BizMode _bizMode)
        {

            string Sql = string.Empty;
            if (_dataRowView == null)
                return false;
            Sql = " SELECT send_yn";

            if ((int)_bizMode == (int)BizMode.BUY)
            {
                Sql += " FROM animal_trace_buy_d ";
            }
            else
            {
                Sql += " FROM animal_trace_sale_d ";
            }
            Sql += string.Format("WHERE midx = {0}", _dataRowView[CODE_FIELD]);
            Sql += string.Format(" AND seq = {0}", _dataRowView["seq"]);
            Sql += string.Format(" AND send_yn = '{0}'", _isReportYn ? 'N' : 'Y');

            if (GVar.Db.GetDataRow(Sql) == null)
                return false;

            return true;
        }

        /// <summary>
        /// 반품 유무
        /// </summary>
        public string IsReturnYn(DataRowView _dataRowView, BizMode _bizMode)
        {
            string temp = string.Empty;
            string Sql = string.Empty;
            if (_dataRowView == null)
                return null;

            if ((int)_bizMode == (int)BizMode.BUY && _dataRowView["return_yn"].ToString() == "N" || _bizMode == BizMode.SALE && _dataRowView["return_yn"].ToString() == "Y")
                temp = "BUY";
            else
                temp = "SALE";

            return temp;
        }

        /// <summary>
        /// Flips send_yn for the listed detail seqs and stamps local send time and the login user;
        /// only rows still in the opposite state change, so a repeated call affects nothing and
        /// returns false.
        /// </summary>
        public bool successUpdate(BizMode _bizMode, string _midx, string _seq, bool _isReport)
        {

            string Sql = string.Empty;
            StringBuilder sbQuery = new StringBuilder();
            Sql = string.Format("UPDATE {0} SET ", (_bizMode == BizMode.BUY ? "animal_trace_buy_d" : "animal_trace_sale_d"));

            Sql += string.Format(" send_yn = '{0}'", _isReport ? "Y" : "N");

            Sql += string.Format(", data_sended = '{0}'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            Sql += string.Format(", data_sender = '{0}'", GVar.LoginUser.UserCode);

            Sql += string.Format(" WHERE midx = {0}", _midx);
            // One leading comma is dropped, e.g. ",1,2" becomes seq in (1,2); _seq must be
            // non-empty or Substring throws.
            Sql += string.Format(" AND seq in ({0})", _seq.Substring(0, 1) == "," ? _seq.Substring(1) : _seq);

            Sql += string.Format(" AND send_yn = '{0}'", _isReport ? "N" : "Y");

            if (this.m_db.ExecuteNonQuery(Sql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the next midx for the current TableName and KeyField, capped by _max, and stores it
        /// in the row's key column so later inserts read it back.
        /// </summary>
        private int GetNewMidx(DataRow _dtRow, int _max, string _sqlWhere = "")
        {
            int newMidx = this.m_db.GetNextSeq(this.TableName, this.KeyField, _sqlWhere, _max);
            newMidx = this.m_db.GetNextSeq(this.TableName, this.KeyField, _sqlWhere, _max);
            _dtRow[this.KeyField] = newMidx;
            return newMidx;
        }

        /// <summary>
        /// Keeps a non-zero seq already in the row; a null or "0" seq is replaced by the next seq
        /// in the current table, and an existing value must be Int32 for the cast.
        /// </summary>
        private int GetNewSeq(DataRow _dtRow, int _max, string _sqlWhere = "")
        {
            int newSqe;

            if (_dtRow["seq"] == DBNull.Value || "0" == _dtRow["seq"].ToString())
            {
                newSqe = this.m_db.GetNextSeq(this.TableName, "seq", _sqlWhere, _max);
                _dtRow["seq"] = newSqe;
            }
            else
            {
                newSqe = (int)_dtRow["seq"];
            }
            return newSqe;
        }

        /// <summary>
        /// 이력출하시 체크해야할 조건들
        /// </summary>
        public bool IsValidRequire(DataRowView _dataRowView, BizMode _bizMode)
        {

            if (string.IsNullOrEmpty(_dataRowView["animal_type"].ToString()))
            {
                MessageBox.Show("신고 대상이 아닙니다.");
                return false;
            }
            string ReturnYn = _dataRowView["return_yn"].ToString();
            string TypeNm = _dataRowView["type_nm"].ToString();
            string CorpNo = _dataRowView["corp_no"].ToString();
            string CorpNm = _dataRowView["corp_nm"].ToString();
            string PlaceNm = _dataRowView["place_nm"].ToString();
            string lotType = _dataRowView["lot_type"].ToString();
            string animal_no = _dataRowView["animal_no"].ToString();
            string lot_no = _dataRowView["lot_no"].ToString();
            string weight = _dataRowView["weight"].ToString();
            string partCd = _dataRowView["part_cd"].ToString();
            string partNm = _dataRowView["part_nm"].ToString();
            string partType = _dataRowView["part_type"].ToString();
            string chery_no = _dataRowView["but_chery_no"].ToString();
            string gradeCd = _dataRowView["grade_cd"].ToString();

            if (string.IsNullOrEmpty(ReturnYn))
            {
                MessageBox.Show("반품구분을 확인해주십시오");
                return false;
            }

            if (string.IsNullOrEmpty(CorpNo) || string.IsNullOrEmpty(CorpNm))
            {
                MessageBox.Show("반출처 상호 및 반출처 사업자등록번호를 확인해주십시오");
                return false;
            }

            if (string.IsNullOrEmpty(PlaceNm))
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

            // Animal type "0" takes the slaughter branch; every other non-empty type takes the
            // packaging or processing branch.
            if (_dataRowView["animal_type"].ToString() == "0")//축산물이력제 유형이 도축이라면
            {
                if (lotType == "C")//하나씩 입고 출고 하는 애들은 이력 번호를 의무적으로 확인한다
                {
                    // An animal_no of "0" is treated as missing, like an empty one.
                    if (string.IsNullOrEmpty(animal_no) || animal_no == "0")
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
            else //축산물이력제 유형이 포장 또는 가공이라면
            {
                if (lotType == "P")//하나씩 입고 출고 하는 애들은 이력 번호를 의무적으로 확인한다
                {
                    if (string.IsNullOrEmpty(animal_no) || animal_no == "0")
                    {
                        MessageBox.Show("이력번호를 확인해주십시오");
                        return false;
                    }
                }
                // A carcass number is required only when part_type is "T" and lot_type is "L".
                if ((partType == "T") && lotType == "L")
                {
                    if (string.IsNullOrEmpty(chery_no) || chery_no == "0")
                    {
                        MessageBox.Show("도체번호를 확인해주십시오");
                        return false;
                    }
                }

                // Rows built by GetNewRow_M carry grade_cd 0, which is non-empty and passes this
                // check.
                if (string.IsNullOrEmpty(gradeCd))
                {
                    MessageBox.Show("등급을 확인해주십시오");
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Returns true when a detail row in the chosen trace table refers to the slip line; BUY
        /// with "N" or SALE with a non-"N" flag searches animal_trace_buy_d, the other pairs search
        /// animal_trace_sale_d.
        /// </summary>
        public bool IsValidDeleteCheck(string midx, string seq, BizMode bizMode, string returnYn)
        {
            string Sql = string.Empty;
            string temp = string.Empty;
            string D_Table_nm = string.Empty;
            string M_Table_nm = string.Empty;

            if ((int)bizMode == (int)BizMode.BUY)
            {
                if (returnYn == "N")
                {
                    D_Table_nm = "animal_trace_buy_d";
                }
                else
                {
                    D_Table_nm = "animal_trace_sale_d";
                }
            }
            else
            {
                if (returnYn == "N")
                {
                    D_Table_nm = "animal_trace_sale_d";
                }
                else
                {
                    D_Table_nm = "animal_trace_buy_d";
                }
            }

            Sql = " SELECT * ";
            Sql += String.Format(" FROM {0} ", D_Table_nm);
            Sql += String.Format(" WHERE slip_midx = {0} AND slip_seq = {1}", midx, seq);

            if (GVar.Db.GetDataRow(Sql) == null)
                return false;

            return true;
        }

        #region [조회창]
        /// <summary>
        /// Find-box adapter: opens the animal number window, takes code and name from the chosen
        /// row, and resolves names through the cached GetName.
        /// </summary>
        internal class DataFind : IFindBox
        {
            public Window GetFindWindow(object _parms)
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

            public string GetNameByCode(string _code, MjLib.DB.Database _db)
            {
                return AnimalTradeBuyTable.GetName(_code, _db);
            }
        }
        #endregion [조회창]
        #endregion [기타 - Etc]
    }

}
