/*
 * Stores the detail lines of purchase and sales orders. The BizMode given to the constructor picks
 * either buy_ord_d or sale_ord_d, and the matching header table. InsertRow, UpdateRow and
 * DeleteRow build SQL text column by column, and many column groups are switched on by
 * GVar.ConfigDB add-on flags. In sale mode, each write also adjusts the outstanding-quantity
 * ledger in SoUnpaidCurrentTable, spreading set products over their components through
 * product_set. OrderDelivery records a movement in the sub-detail table and then moves the line's
 * counters and the ledger the same way, while the other public methods update single status,
 * costing, picking or warehousing columns. All methods share m_db, the table names fixed at
 * construction and the isOldCreated flag.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using MjLib.DB;


using J3Main.BaseClasses;
namespace J3Main.DbObject
{
    /// <summary>
    /// 판매입력 + 발주입력(발주등록)
    /// </summary>
    class SaleOrderDetTable : TableBase
    {
        /// <summary>Column names of the order lines as the order screens index their rows (row[SaleOrderDetTable.FN.pcode]).</summary>
        public static class FN
        {
            /// <summary>
            /// The SQL in this class does not use these constants. Apart from MAST_CODE and DET_SEQ
            /// it writes the same names as string literals, so changing a constant here changes no
            /// statement below.
            /// </summary>
            public const string midx = "midx";
            public const string seq = "seq";
            public const string pcode = "pcode";
            public const string pname = "pname";
            public const string pnorm = "pnorm";
            public const string qty = "qty";
            public const string price = "price";
            public const string scode = "scode";
            public const string ccode = "ccode";
            public const string blqty = "blqty";
            public const string serialno = "serialno";
            public const string expiration_date = "expiration_date";
        }

        /// <summary>
        /// An element's position is the integer value of BizMode: mode value 0 selects buy_ord_d
        /// and 1 selects sale_ord_d. Any other value makes the constructor throw
        /// IndexOutOfRangeException while it evaluates the base arguments. SepOrdPlus reads element
        /// 0 directly and pairs it with buy_ord_m.
        /// </summary>
        static readonly string[] TABLE_NAMES = new string[] { "buy_ord_d", "sale_ord_d" };
        /// <summary>
        /// This holds the same name the base class receives. The SQL text in this class uses this
        /// copy, except the delete call in DeleteRow, which uses the base TableName.
        /// </summary>
        readonly string TABLE_NAME;
        /// <summary>
        /// Header table joined on midx to reach ocode. BUY maps to buy_ord_m and every other mode
        /// to sale_ord_m. GetMstOcode, DeleteRow and UpdateKeepQty_Allalor all depend on it.
        /// </summary>
        readonly string MST_TABLE_NAME;

        /// <summary>
        /// These two names go to the base as the key pair, so a line is identified by midx (its
        /// order) plus seq (its position inside that order). Several hand-written WHERE clauses
        /// below also use the literals midx and seq directly.
        /// </summary>
        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";

        /// <summary>
        /// The mode decides more than the table. The ledger, the godo5, cafe24, mk_ and belnenor
        /// column groups, and the istoday and insp columns are handled only when it equals
        /// BizMode.SALE.
        /// </summary>
        private BizMode m_bizMode;
        private BelnenorMakeType m_belnenorType;

        /// <summary>
        /// 오픈된 자료 인지 여부 => 자료신규투입
        /// </summary>
        public bool isOldCreated = false;

        /// <summary>
        /// The mode is read twice from the same array, once for the base call and once for
        /// TABLE_NAME, so both always name the same table.
        /// </summary>
        public SaleOrderDetTable(MjLib.DB.Database _db, BizMode _bizMode, BelnenorMakeType _belnenorType = BelnenorMakeType.BASIC)
            : base(_db, TABLE_NAMES[(int)_bizMode], MAST_CODE, true, DET_SEQ, true)
        {
            m_bizMode = _bizMode;
            TABLE_NAME = TABLE_NAMES[(int)m_bizMode];
            MST_TABLE_NAME = (int)m_bizMode == (int)BizMode.BUY ? "buy_ord_m" : "sale_ord_m";
            m_belnenorType = _belnenorType;
        }

        /// <summary>
        /// The steps run in a fixed order: validate (skipped when the caller passes true), reserve
        /// a seq, optionally insert the mid row, then build and run the INSERT. After that it
        /// stores the new seq in the KeyField2 column, stamps times, accepts the row and runs the
        /// follow-ups: ledger, stock sync and invoice row. Every false return comes before the
        /// follow-ups, so a rejected or failed insert never touches the ledger.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            //자료 유효성 검사
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            //midx 부모 번호 + 이월자료 여부 
            bool isIlwil = IsMidInsertedRow(_dtRow);

            //일련번호 구하기.
            int newDtlSeq = GetNewDtlSeq(_dtRow, "", "");
            // GetNewDtlSeq reports that no usable seq exists by returning zero or less. Returning
            // here leaves nothing written for this line.
            if (newDtlSeq <= 0)
            {
                return false;
            }

            //midx 누기 + bunho
            if (isIlwil)
            {
                // This runs only when IsMidInsertedRow flagged the row. It receives the freshly
                // reserved seq, so it must come after GetNewDtlSeq and before the detail INSERT.
                InsertMidRow(newDtlSeq, _dtRow, 1);//이월자료
            }
            string queryInsert;
            System.Text.StringBuilder rowText = new System.Text.StringBuilder();

            // The column list built from here must match the value list built afterwards one for
            // one. Each conditional block in the first half has a twin with the same condition and
            // the same column order in the second half. Changing a column on one side only shifts
            // every later value into the wrong column or breaks the column count.
            queryInsert = "INSERT INTO " + this.TABLE_NAME + " (";
            queryInsert += "midx, seq, pcode, pname, pnorm, qty, price, sup_amt, vat, dc, tot_amt";
            queryInsert += ",tax_type, box_qty, bowl_qty, pce_qty, remarks, input_type";
            queryInsert += ",data_created, data_creator, data_updater";

            // AddonAllalor adds two separate column groups: this one and a second one after
            // pricetype. Their values are appended in the same two places, so both pairs must be
            // edited together.
            if (GVar.ConfigDB.AddonAllalor)
            {
                queryInsert += ",delay_remarks";

                //주문 => 발주변환기능
                queryInsert += ", midx_cnt, seq_cnt, invoiceno_cnt, style_no";
            }

            if (GVar.ConfigDB.AddonDeliveryilogen)
            {
                queryInsert += ",invoiceno_det_moto";
            }

            //고도몰5: 자료저장
            if (GVar.ConfigDB.AddonGodo5 && m_bizMode == BizMode.SALE)
            {
                // Only sale lines carry these three columns; purchase lines skip them even when
                // the flag is on.
                queryInsert += ", godo5_orderno_mast, godo5_orderno_det, godo5_key_c";
            }

            // Three conditions must hold at once: AddonCafe24, AddonAllalor and sale mode. The
            // value block repeats the same three.
            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                queryInsert += ", cafe24_orderno_mast, cafe24_orderno_det, cafe24_key_c";
            }

            if (GVar.ConfigDB.AddonBoxPrice)
            {//구매박스단가올리기 => 하나의 추가 필드를 만들어서 처리
                queryInsert += ", box_price";
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                queryInsert += ", progress";		//진행상태
                queryInsert += ", remarks2";		//비고2
            }

            if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE)
            {
                // The mk_ columns are written only on insert. UpdateRow never lists them, so they
                // keep their inserted values afterwards.
                queryInsert += ", mk_site, mk_pname, mk_opname, mk_ordtime, mk_paytime, mk_coltime, mk_qnt, mk_total";
                queryInsert += ", mk_buyid, mk_buyname, mk_buytelno, mk_buyhpno, mk_receivname, mk_receivtelno, mk_receivhpno, mk_deltype, mk_delprice";
                queryInsert += ", mk_delzip, mk_deladdr, mk_delmsg, mk_delname, mk_invoice, mk_caution, mk_ordno, mk_pcode, mk_sitecode ";
                queryInsert += ", mk_siteordno, mk_sitepcode, mk_add, mk_opprice, mk_addprice, mk_price, mk_amount ";
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                queryInsert += ", fish_qty";
            }

            //가격적용표 사용
            queryInsert += ", pricetype";

            if (GVar.ConfigDB.AddonAllalor)
            {
                queryInsert += ", dc_bigo";
                queryInsert += ", etc_price, etc_bigo";
                queryInsert += ", returncode_allalor, returndetail_bigo, midx_cnt_retrun, seq_cnt_retrun";
            }

            // unit_det and pricetype are the only columns added after the fixed block without any
            // flag.
            queryInsert += ", unit_det";

            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE)
            {
                // The belnenor columns need AddonBelnenor and sale mode. IsValidInput checks their
                // lengths and ranges under the same condition.
                queryInsert += ", belnenor_front, belnenor_back, belnenor_thickness, belnenor_width";
                queryInsert += ", belnenor_height, belnenor_left_qty, belnenor_right_qty, belnenor_both_qty";
                queryInsert += ", belnenor_door_norm, belnenor_hingebar, belnenor_habu, belnenor_gap, belnenor_pin_p";
                queryInsert += ", belnenor_key_k, belnenor_key_p, belnenor_anka_k, belnenor_pin_f, belnenor_cover";
                queryInsert += ", belnenor_paint, belnenor_lacquer, release_num, sitename";
                queryInsert += ", belnenor_paint_text";
                queryInsert += ", siteaddr";
                queryInsert += ", belnenor_baegob, belnenor_condens";
            }

            //발주연동
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_bizMode == 0)
            {
                // The mode is compared with the literal 0, the value that selects buy_ord_d. The
                // column is listed whenever the flag is on, even when the DataTable lacks it,
                // because the value side then writes NULL.
                queryInsert += ", sale_ord_ccode";
            }
            
            // The extra Contains check lets rows from tables without an istoday column still be
            // inserted. The value side repeats all three conditions.
            if (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonGoldentr && _dtRow.Table.Columns.Contains("istoday"))
            {
                queryInsert += ", istoday";
            }

            queryInsert += ") VALUES (";
            
            // InsertAppendN is used for numbers and for the raw expression NOW(); InsertAppendA is
            // used for text and for the formatted creation time. The variant must match how each
            // value has to appear in the SQL. midx comes from the row, but seq comes from
            // newDtlSeq, not from the row.
            m_db.InsertAppendN(rowText, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(rowText, newDtlSeq);
            m_db.InsertAppendN(rowText, _dtRow["pcode"]);
            m_db.InsertAppendA(rowText, _dtRow["pname"]);
            m_db.InsertAppendA(rowText, _dtRow["pnorm"]);

            m_db.InsertAppendN(rowText, _dtRow["qty"]);
            m_db.InsertAppendN(rowText, _dtRow["price"]);
            m_db.InsertAppendN(rowText, _dtRow["sup_amt"]);
            m_db.InsertAppendN(rowText, _dtRow["vat"]);
            m_db.InsertAppendN(rowText, _dtRow["dc"]);
            m_db.InsertAppendN(rowText, _dtRow["tot_amt"]);
            m_db.InsertAppendN(rowText, _dtRow["tax_type"]);

            m_db.InsertAppendN(rowText, _dtRow["box_qty"]);
            m_db.InsertAppendN(rowText, _dtRow["bowl_qty"]);
            m_db.InsertAppendN(rowText, _dtRow["pce_qty"]);

            m_db.InsertAppendA(rowText, _dtRow["remarks"]);
            m_db.InsertAppendN(rowText, _dtRow["input_type"]);

            if (isOldCreated)
            {
                // When isOldCreated is set, the row keeps its own creation time. The value is
                // turned into text, parsed back with Convert.ToDateTime under the current culture
                // and written as yyyy-MM-dd HH:mm:ss. data_created must therefore hold a parsable
                // date; an empty value throws FormatException.
                m_db.InsertAppendA(rowText, Convert.ToDateTime(_dtRow["data_created"].ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else
            {
                // The database server evaluates NOW(), while the in-memory row later gets
                // DateTime.Now from this machine, so the two creation times can differ slightly.
                m_db.InsertAppendN(rowText, "NOW()");
            }

            m_db.InsertAppendN(rowText, _dtRow["data_creator"]);
            m_db.InsertAppendN(rowText, _dtRow["data_updater"]);

            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.InsertAppendA(rowText, _dtRow["delay_remarks"]);

                //주문 => 발주변환기능
                m_db.InsertAppendN(rowText, _dtRow["midx_cnt"]);
                m_db.InsertAppendN(rowText, _dtRow["seq_cnt"]);
                m_db.InsertAppendA(rowText, _dtRow["invoiceno_cnt"]);
                m_db.InsertAppendA(rowText, _dtRow["style_no"]);
            }

            if (GVar.ConfigDB.AddonDeliveryilogen)
            {
                m_db.InsertAppendA(rowText, _dtRow["invoiceno_det_moto"]);
            }

            //고도몰5: 자료저장
            if (GVar.ConfigDB.AddonGodo5 && m_bizMode == BizMode.SALE)
            {
                m_db.InsertAppendA(rowText, _dtRow["godo5_orderno_mast"]);
                m_db.InsertAppendA(rowText, _dtRow["godo5_orderno_det"]);
                m_db.InsertAppendA(rowText, _dtRow["godo5_key_c"]);
            }

            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                m_db.InsertAppendA(rowText, _dtRow["cafe24_orderno_mast"]);
                m_db.InsertAppendA(rowText, _dtRow["cafe24_orderno_det"]);
                m_db.InsertAppendA(rowText, _dtRow["cafe24_key_c"]);
            }

            if (GVar.ConfigDB.AddonBoxPrice)
            {//구매박스단가올리기 => 하나의 추가 필드를 만들어서 처리
                m_db.InsertAppendN(rowText, _dtRow["box_price"]);
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                m_db.InsertAppendA(rowText, _dtRow["progress"]);		//진행상태
                m_db.InsertAppendA(rowText, _dtRow["remarks2"]);		//비고2
            }

            if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE)
            {
                m_db.InsertAppendA(rowText, _dtRow["mk_site"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_pname"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_opname"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_ordtime"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_paytime"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_coltime"]);
                m_db.InsertAppendN(rowText, _dtRow["mk_qnt"]);
                m_db.InsertAppendN(rowText, _dtRow["mk_total"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_buyid"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_buyname"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_buytelno"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_buyhpno"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_receivname"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_receivtelno"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_receivhpno"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_deltype"]);
                m_db.InsertAppendN(rowText, _dtRow["mk_delprice"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_delzip"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_deladdr"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_delmsg"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_delname"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_invoice"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_caution"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_ordno"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_pcode"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_sitecode"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_siteordno"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_sitepcode"]);
                m_db.InsertAppendA(rowText, _dtRow["mk_add"]);
                m_db.InsertAppendN(rowText, _dtRow["mk_opprice"]);
                m_db.InsertAppendN(rowText, _dtRow["mk_addprice"]);
                m_db.InsertAppendN(rowText, _dtRow["mk_price"]);
                m_db.InsertAppendN(rowText, _dtRow["mk_amount"]);
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.InsertAppendN(rowText, _dtRow["fish_qty"]);
            }

            //가격적용표 사용
            m_db.InsertAppendA(rowText, _dtRow["pricetype"]);

            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.InsertAppendA(rowText, _dtRow["dc_bigo"]);
                m_db.InsertAppendN(rowText, _dtRow["etc_price"]);
                m_db.InsertAppendA(rowText, _dtRow["etc_bigo"]);
                m_db.InsertAppendN(rowText, _dtRow["returncode_allalor"]);
                m_db.InsertAppendA(rowText, _dtRow["returndetail_bigo"]);
                m_db.InsertAppendN(rowText, _dtRow["midx_cnt_retrun"]);
                m_db.InsertAppendN(rowText, _dtRow["seq_cnt_retrun"]);
            }

            m_db.InsertAppendA(rowText, _dtRow["unit_det"]);

            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE)
            {
                m_db.InsertAppendA(rowText, _dtRow["belnenor_front"]);
                m_db.InsertAppendA(rowText, _dtRow["belnenor_back"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_thickness"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_width"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_height"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_left_qty"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_right_qty"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_both_qty"]);

                m_db.InsertAppendA(rowText, _dtRow["belnenor_door_norm"]);
                m_db.InsertAppendA(rowText, _dtRow["belnenor_hingebar"]);
                m_db.InsertAppendA(rowText, _dtRow["belnenor_habu"]);
                m_db.InsertAppendA(rowText, _dtRow["belnenor_gap"]);
                m_db.InsertAppendA(rowText, _dtRow["belnenor_pin_p"]);

                m_db.InsertAppendA(rowText, _dtRow["belnenor_key_k"]);
                m_db.InsertAppendA(rowText, _dtRow["belnenor_key_p"]);
                m_db.InsertAppendA(rowText, _dtRow["belnenor_anka_k"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_pin_f"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_cover"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_paint"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_lacquer"]);
                m_db.InsertAppendA(rowText, _dtRow["release_num"]);
                m_db.InsertAppendA(rowText, _dtRow["sitename"]);

                m_db.InsertAppendA(rowText, _dtRow["belnenor_paint_text"]);
                m_db.InsertAppendA(rowText, _dtRow["siteaddr"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_baegob"]);
                m_db.InsertAppendN(rowText, _dtRow["belnenor_condens"]);
            }

            //발주연동
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_bizMode == 0)
            {
                int ccode = 0;
                // TryParse leaves ccode at 0 when the column is missing, or the value is blank,
                // DBNull or non-numeric. Only a positive code is stored: "15" is written as 15,
                // while "", "0" or "-3" become NULL.
                if (_dtRow.Table.Columns.Contains("sale_ord_ccode")) { int.TryParse(_dtRow["sale_ord_ccode"].ToString(), out ccode); }
               
                if(ccode > 0)
                {
                    m_db.InsertAppendN(rowText, _dtRow["sale_ord_ccode"]);
                }
                else
                {
                    m_db.InsertAppendN(rowText, System.DBNull.Value);
                }
            }

            if (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonGoldentr && _dtRow.Table.Columns.Contains("istoday"))
            {
                m_db.InsertAppendN(rowText, _dtRow["istoday"]);
            }

            rowText.Append(")");

            queryInsert += rowText.ToString();

            // A count of zero or less counts as failure. The row keeps its pending state and none
            // of the follow-up work runs.
            if (m_db.ExecuteNonQuery(queryInsert) <= 0)
            {
                return false;
            }
            //최종_주문이월키 갱신
            _dtRow[KeyField2] = newDtlSeq;

            //자료저장시간기록
            DateTime now = DateTime.Now;
            // A fresh row gets this machine's clock as its creation time. A row marked
            // isOldCreated keeps the time that was just written from it.
            if (!isOldCreated)
                _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            // Accepting here makes the saved values the row's Original version. UpdateRow later
            // reads that version to work out how much the ledger must be corrected.
            _dtRow.AcceptChanges();

            //판매만 미수카운트를 처리
            if (m_bizMode == BizMode.SALE)
            {
                //수주수량증가 미수처리
                int ocode = GetMstOcode(m_db, int.Parse(_dtRow[MAST_CODE].ToString()));
                // int.Parse and double.Parse work on the text of the values, so an empty or DBNull
                // pcode or qty throws FormatException here.
                int pcode = int.Parse(_dtRow["pcode"].ToString());
                double qty = double.Parse(_dtRow["qty"].ToString());

                //대형샵체크여부
                Boolean bShopYn = GVar.ConfigDB.AddonShopManage
                    && m_db.GetRowCount("sale_ord_s", "midx = " + int.Parse(_dtRow[MAST_CODE].ToString()).ToString(), true) > 0;

                // A set product adds child_qty × qty to each component instead of to itself. For
                // example, a component with child_qty 2 on a set ordered 3 times gets 6. A plain
                // product adds the whole qty to itself, because a new line has nothing delivered
                // or cancelled yet.
                if (ProductTable.GetSetYn(pcode, m_db) != 0)
                {
                    Insert_unpaid_qty_set(m_db, _dtRow, pcode, ocode, qty, bShopYn);
                }
                else
                {
                    SoUnpaidCurrentTable.UpdateQty(m_db, pcode, qty, ocode, bShopYn);
                }
            }

            //판매연동 재고
            if (GVar.ConfigDB.AddonAllalor && int.Parse(GVar.ConfigDB.GetValue("무토재고연동신방식", "0")) == 1)
            {
                // Stock sync runs only when AddonAllalor is on and the configuration value read
                // here equals 1. It reloads the inserted line by midx and the new seq, and the
                // (int) cast needs midx stored as Int32 in the row.
                UpdateKeepQty_Allalor( (int)_dtRow[MAST_CODE], newDtlSeq); 
            }

            if (GVar.ConfigDB.AddonZalrenex && m_bizMode == BizMode.SALE)
            {
                // Adds a placeholder invoice row for the new sale line.
                AddSaleOrderInvoice(_dtRow);
            }

            return true;
        }

        /// <summary>
        /// The row must have an Original version, meaning it was loaded or accepted earlier;
        /// reading Original values from an Added row throws. The old outstanding amount comes from
        /// that version. Then the UPDATE runs, the production-delivery copy is synchronised and the
        /// row is accepted. Finally the ledger moves from the old outstanding amount to the new
        /// one.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            //자료 유효성 검사
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) { return false; }

            //다른 상품으로 변경시 미수체크
            int oldPCode = (int)_dtRow["pcode", DataRowVersion.Original];

            // These casts require the columns to be typed double in the DataTable. Outstanding is
            // qty minus delivered minus cancelled: 10 ordered, 4 delivered and 1 cancelled leaves
            // 5.
            double oldQty = (double)_dtRow["qty", DataRowVersion.Original];
            double oldDlvQty = (double)_dtRow["delivery_qty", DataRowVersion.Original];
            double oldCnlQty = (double)_dtRow["cancel_qty", DataRowVersion.Original];
            double oldExceptQty = (oldQty - oldDlvQty - oldCnlQty);

            string query;
            StringBuilder query2 = new StringBuilder();

            // An edit writes fewer columns than an insert. midx, seq, input_type, the creation
            // columns and the godo5, cafe24 and mk_ groups are never updated here. delivery_qty
            // and cancel_qty change only through OrderDelivery.
            query = string.Format("UPDATE {0} SET ", this.TABLE_NAME);
            // Unlike the insert helpers, the update helpers take the row and a column name rather
            // than a value.
            m_db.UpdateAppendN(query2, _dtRow, "pcode");
            m_db.UpdateAppendA(query2, _dtRow, "pname");
            m_db.UpdateAppendA(query2, _dtRow, "pnorm");

            m_db.UpdateAppendN(query2, _dtRow, "qty");
            m_db.UpdateAppendN(query2, _dtRow, "price");
            m_db.UpdateAppendN(query2, _dtRow, "sup_amt");
            m_db.UpdateAppendN(query2, _dtRow, "vat");
            m_db.UpdateAppendN(query2, _dtRow, "dc");
            m_db.UpdateAppendN(query2, _dtRow, "tot_amt");
            m_db.UpdateAppendN(query2, _dtRow, "tax_type");

            m_db.UpdateAppendN(query2, _dtRow, "box_qty");
            m_db.UpdateAppendN(query2, _dtRow, "bowl_qty");
            m_db.UpdateAppendN(query2, _dtRow, "pce_qty");

            m_db.UpdateAppendA(query2, _dtRow, "remarks");

            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.UpdateAppendA(query2, _dtRow, "delay_remarks");

                //주문 => 발주변환기능
                m_db.UpdateAppendN(query2, _dtRow, "midx_cnt");
                m_db.UpdateAppendN(query2, _dtRow, "seq_cnt");
                m_db.UpdateAppendA(query2, _dtRow, "invoiceno_cnt");
                m_db.UpdateAppendA(query2, _dtRow, "style_no");
            }

            if (GVar.ConfigDB.AddonDeliveryilogen)
            {
                m_db.UpdateAppendA(query2, _dtRow, "invoiceno_det_moto");
            }
            
            // The SQL does not set data_updated; only the in-memory row is stamped after success.
            m_db.UpdateAppendN(query2, _dtRow, "data_updater");

            if (GVar.ConfigDB.AddonBoxPrice)
            {//구매박스단가올리기 => 하나의 추가 필드를 만들어서 처리
                m_db.UpdateAppendN(query2, _dtRow, "box_price");
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                m_db.UpdateAppendA(query2, _dtRow, "progress");		//진행상태
                m_db.UpdateAppendA(query2, _dtRow, "remarks2");		//비고2
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.UpdateAppendN(query2, _dtRow, "fish_qty");
            }

            //가격적용표
            m_db.UpdateAppendA(query2, _dtRow, "pricetype");

            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.UpdateAppendA(query2, _dtRow, "dc_bigo");
                m_db.UpdateAppendN(query2, _dtRow, "etc_price");
                m_db.UpdateAppendA(query2, _dtRow, "etc_bigo");
                m_db.UpdateAppendN(query2, _dtRow, "returncode_allalor");
                m_db.UpdateAppendA(query2, _dtRow, "returndetail_bigo");
                m_db.UpdateAppendN(query2, _dtRow, "midx_cnt_retrun");
                m_db.UpdateAppendN(query2, _dtRow, "seq_cnt_retrun");
            }

            //단위
            m_db.UpdateAppendA(query2, _dtRow, "unit_det");

            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE)
            {
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_front");
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_back");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_thickness");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_width");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_height");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_left_qty");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_right_qty");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_both_qty");

                m_db.UpdateAppendA(query2, _dtRow, "belnenor_door_norm");
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_hingebar");
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_habu");
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_gap");
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_pin_p");
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_key_k");
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_key_p");
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_anka_k");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_pin_f");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_cover");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_paint");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_lacquer");
                m_db.UpdateAppendA(query2, _dtRow, "release_num");
                m_db.UpdateAppendA(query2, _dtRow, "sitename");
                m_db.UpdateAppendA(query2, _dtRow, "belnenor_paint_text");
                m_db.UpdateAppendA(query2, _dtRow, "siteaddr");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_baegob");
                m_db.UpdateAppendN(query2, _dtRow, "belnenor_condens");
            }


            //발주연동
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_bizMode == 0 && _dtRow.Table.Columns.Contains("sale_ord_ccode"))
            {
                
                // Unlike InsertRow, no positive check is made here. The row's value, including 0
                // or blank, goes straight to the update helper.
                m_db.UpdateAppendN(query2, _dtRow, "sale_ord_ccode");
            }

            // insp_qty and insp_det_yn are written only on edit, in sale mode with AddonGoldentr.
            // InsertRow never lists them.
            if (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonGoldentr)
            {
                // 판매자료에 수량검사값 전달
                m_db.UpdateAppendN(query2, _dtRow, "insp_qty");
                m_db.UpdateAppendN(query2, _dtRow, "insp_det_yn");


                if (_dtRow.Table.Columns.Contains("istoday"))
                {
                    m_db.UpdateAppendN(query2, _dtRow, "istoday");
                }
            }

            // The key values come from the row's current version. midx and seq are not in the SET
            // list, so they must still equal the stored keys for the line to be found.
            query2.AppendFormat(" WHERE {0}={1} AND {2}={3}"
                                    , KeyField
                                    , _dtRow[KeyField]
                                    , KeyField2
                                    , _dtRow[KeyField2]);

            query += query2.ToString();

            // A result of zero or less returns false before the sync, AcceptChanges and the ledger
            // step, so the row keeps its pending changes.
            if (m_db.ExecuteNonQuery(query) <= 0)
            {
                return false;
            }

            _dtRow["data_updated"] = DateTime.Now;

            //생산배송일정 동기화
            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                // This uses GVar.Db, not m_db. If a production-delivery row already exists for
                // this midx and seq it is updated; otherwise one is inserted. A row that fails
                // that table's own validation is skipped silently, but a failed write ends
                // UpdateRow with false before the ledger step.
                SaleOrderProdDelivTable tbl = new SaleOrderProdDelivTable(GVar.Db, m_bizMode);
                if (tbl.GetDataRow(_dtRow[MAST_CODE].ToString(), _dtRow[DET_SEQ].ToString()) != null)
                {
                    if (tbl.IsValidInput(SaveMode.EDIT, _dtRow))
                    {
                        if (!tbl.UpdateRow(_dtRow, _parm, true)) { return false; }
                    }
                }
                else
                {
                    if (tbl.IsValidInput(SaveMode.ADDNEW, _dtRow))
                    {
                        if (!tbl.InsertRow(_dtRow, _parm, true, false)) { return false; }
                    }
                }
            }

            // After this the Original version equals the saved values, so a later edit measures
            // its ledger change from this point.
            _dtRow.AcceptChanges();

            //미수증감량 (변경 후)
            int pcodeNew = (int)_dtRow["pcode"];
            double qtyNew = (double)_dtRow["qty"];
            double dlvQtyNew = (double)_dtRow["delivery_qty"];
            double cnlQtyNew = (double)_dtRow["cancel_qty"];
            // New outstanding amount, taken from the accepted values. The ledger receives the
            // difference between this and oldExceptQty.
            double exceptQtyNew = (qtyNew - dlvQtyNew - cnlQtyNew);

            Boolean oldSetYn = false;	//수정전: 세트상품여부
            Boolean newSetYn = false;	//수정후: 세트상품여부

            // Only sale lines feed the ledger. When the product is unchanged, a plain item gets
            // −old and then +new outstanding: 5 before and 8 after gives −5 then +8, a net rise of
            // 3.
            if (m_bizMode == BizMode.SALE)
            {
                //대형샵체크여부
                Boolean bShopYn = false;
                if (GVar.ConfigDB.AddonShopManage)
                {
                    if (m_db.GetRowCount("sale_ord_s", "midx = " + int.Parse(_dtRow[MAST_CODE].ToString()).ToString(), true) > 0)
                    {
                        bShopYn = true;
                    }
                }

                // The current header ocode is used both to remove the old amount and to add the
                // new one.
                int new_ocode = GetMstOcode(m_db, int.Parse(_dtRow[MAST_CODE].ToString()));

                if (oldPCode == pcodeNew)
                {
                    // For an unchanged set, Update_unpaid_qty_set applies the same −old/+new step
                    // to each component, scaled by its child_qty.
                    oldSetYn = ProductTable.GetSetYn(pcodeNew, null) != 0;

                    if (oldSetYn)
                    {
                        Update_unpaid_qty_set(m_db, pcodeNew, new_ocode, oldExceptQty, exceptQtyNew, bShopYn);
                    }
                    else
                    {
                        SoUnpaidCurrentTable.UpdateQty(m_db, oldPCode, oldExceptQty * -1, new_ocode, bShopYn);
                        SoUnpaidCurrentTable.UpdateQty(m_db, pcodeNew, exceptQtyNew, new_ocode, bShopYn);
                    }
                }
                else
                {
                    //상품다른경우==>여러 경우가 있음
                    oldSetYn = ProductTable.GetSetYn(oldPCode, null) != 0;
                    newSetYn = ProductTable.GetSetYn(pcodeNew, null) != 0;

                    // When the product changes from plain to plain, the same −old/+new pair is
                    // split over the two product codes.
                    if (!oldSetYn && !newSetYn)
                    { //일반상품->일반상품
                        SoUnpaidCurrentTable.UpdateQty(m_db, oldPCode, oldExceptQty * -1, new_ocode, bShopYn);
                        SoUnpaidCurrentTable.UpdateQty(m_db, pcodeNew, exceptQtyNew, new_ocode, bShopYn);
                    }
                    else if (oldPCode == pcodeNew)
                    {	//세트상품->세트상품 (동일 세트로 변경된 경우)
                        Update_unpaid_qty_set(m_db, pcodeNew, new_ocode, oldExceptQty, exceptQtyNew, bShopYn);
                    }
                    else
                    {	//나머지 경우는 Delete + Insert로 처리
                        // Any other product change is handled as a removal plus an addition. The
                        // old outstanding amount leaves the old product, or its components if it
                        // was a set. The new amount goes to the new product, or its components.
                        // For example, plain to set takes 5 off the old product and adds child_qty
                        // × 8 to each new component.
                        if (oldSetYn)
                        {	//세트상품 => 이전 상품 세트구성들 수량감소
                            Delete_unpaid_qty_set(m_db, oldPCode, new_ocode, oldExceptQty, bShopYn);
                        }
                        else
                        {	//일반상품의 경우
                            SoUnpaidCurrentTable.UpdateQty(m_db, oldPCode, oldExceptQty * -1, new_ocode, bShopYn);
                        }

                        if (newSetYn)
                        {	//세트상품 => 현재 상품 세트구성들 수량증가
                            // This passes the outstanding amount, not the whole qty as InsertRow
                            // does, because the edited line may already have deliveries or
                            // cancellations.
                            Insert_unpaid_qty_set(m_db, _dtRow, pcodeNew, new_ocode, exceptQtyNew, bShopYn);
                        }
                        else
                        {	//일반상품의 경우	
                            SoUnpaidCurrentTable.UpdateQty(m_db, pcodeNew, exceptQtyNew, new_ocode, bShopYn);
                        }
                    }//나머지 경우
                }//세트여부체크==========
            }

            //판매연동 재고
            if (GVar.ConfigDB.AddonAllalor && int.Parse(GVar.ConfigDB.GetValue("무토재고연동신방식", "0")) == 1)
            {
                // Stock sync after an edit is keyed on KeyField and KeyField2, both cast to int,
                // so both must be stored as Int32 in the row.
                UpdateKeepQty_Allalor((int)_dtRow[KeyField], (int)_dtRow[KeyField2]);
            }

            return true;
        }

        /// <summary>
        /// Everything needed after the row is gone is read first. That covers customer, product,
        /// outstanding amount and set flag for the ledger, plus product and customer codes for the
        /// stock sync. Then the belnenor lot data is removed and the row is deleted. Finally the
        /// ledger, purchase-conversion links, stock sync and invoice row are brought in line.
        /// Validation runs only when the caller passes false.
        /// </summary>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            string query1 = string.Empty;
            string invoice_no = string.Empty;
            string midx_cnt = string.Empty;

            //자료유효성 검사
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq)) { return false; }

            //세트상품일 경우, 연관된 세트구성들 수량감소 처리
            int ocode = 0;	//거래처코드(차감/매출원장)
            int pcode = 0;	//상품코드
            double remainQty = 0;	//미출고수량 (수량-출고-취소)

            Boolean bSetFlag = false;	//세트상품여부
            Boolean bShopYn = false;	//대형몰여부
            if (m_bizMode == BizMode.SALE)
            {
                //대형샵체크여부
                if (GVar.ConfigDB.AddonShopManage)
                {
                    // _mastCode and _detSeq are placed into SQL text exactly as given, here and
                    // below, so they must carry the numeric keys.
                    if (m_db.GetRowCount("sale_ord_s", "midx = " + _mastCode, true) > 0)
                    {
                        bShopYn = true;
                    }
                }

                StringBuilder query3 = new StringBuilder();
                // The database computes the outstanding amount as qty − delivery_qty − cancel_qty.
                // Because of the inner join with product_m, a line whose pcode has no product row
                // returns nothing. ocode, pcode and remainQty then stay 0 and bSetFlag stays
                // false.
                query3.Append("SELECT m.ocode, d.pcode, (d.qty - d.delivery_qty - d.cancel_qty) AS qty, p.set_yn");
                query3.AppendFormat(" FROM {0} m", this.MST_TABLE_NAME);
                query3.AppendFormat(" INNER JOIN {0} d ON m.{1} = d.{1}", this.TABLE_NAME, this.KeyField);
                query3.AppendFormat(" INNER JOIN product_m p ON d.pcode = p.code", this.TABLE_NAME, this.KeyField);
                query3.AppendFormat(" WHERE d.{0} = {1} AND d.{2} = {3}",
                    KeyField, _mastCode,
                    KeyField2, _detSeq);

                DataRow dtRow = m_db.GetDataRow(query3.ToString());
                if (dtRow != null)
                {
                    ocode = (int)dtRow["ocode"];
                    pcode = (int)dtRow["pcode"];
                    remainQty = double.Parse(dtRow["qty"].ToString());

                    // set_yn is converted with Convert.ToSByte, and any nonzero value marks a set.
                    // Set components are reduced here, before the DELETE runs; a plain product is
                    // reduced only after the DELETE succeeds.
                    if (Convert.ToSByte(dtRow["set_yn"]) != 0)
                    {
                        bSetFlag = true;
                    }
                    else
                    {
                        bSetFlag = false;
                    }
                }

                if (bSetFlag)
                {
                    Delete_unpaid_qty_set(m_db, pcode, ocode, remainQty, bShopYn);
                }
            }

            //판매연동 재고
            if (GVar.ConfigDB.AddonAllalor && int.Parse(GVar.ConfigDB.GetValue("무토재고연동신방식", "0")) == 1)
            {
                DataTable dt = null;

                invoice_no = "";

                // The stock sync needs pcode and ocode, which are kept in invoice_no and midx_cnt
                // respectively. invoice_no stays empty when the flag is off or the line is not
                // found, and that emptiness later switches the sync off.
                query1 = "SELECT a.ocode,  b.pcode";
                query1 += " FROM " + this.MST_TABLE_NAME + " AS a";
                query1 += " INNER JOIN " + this.TABLE_NAME + " AS b ON a.midx = b.midx";
                query1 += " WHERE";
                query1 += " a.midx = " + _mastCode;
                query1 += " AND b.seq = " + _detSeq;

                dt = GVar.Db.GetDataTable(query1, true, false);
                if (dt != null && dt.Rows.Count > 0)
                {
                    invoice_no = dt.Rows[0]["pcode"].ToString();
                    midx_cnt = dt.Rows[0]["ocode"].ToString();
                }
            }

            // Runs in both modes whenever AddonBelnenor is on, before the row itself is removed.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                //목재가공연관된 생산의뢰 지시서
                LotStockTable.DeleteMakeDetLot( m_db, _mastCode, _detSeq );
            }

            //삭제
            if (m_db.ExecuteDeleteN(this.TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                // The user sees the failure message here; the caller learns of it only from the
                // false return.
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            //미출고수량
            if (m_bizMode == BizMode.SALE && bSetFlag == false)
            {
                // Removes the outstanding amount read before the delete. Set products were already
                // handled through their components.
                SoUnpaidCurrentTable.UpdateQty(m_db, pcode, remainQty * -1, ocode, bShopYn);
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                // Deleting a purchase line releases the sale lines that point at it through
                // midx_cnt and seq_cnt. If the first such line also names a second purchase line
                // in midx_cnt_sync/seq_cnt_sync, SepOrdPlus adds af_ord_qty back onto that line.
                // Then every pointing sale line has its order quantities and links zeroed.
                if ((int)m_bizMode == (int)BizMode.BUY)//주문 => 발주변환기능
                {
                    DataTable dt = null;
                    int er_midx = 0;
                    int er_seq = 0;
                    double er_qty = 0.0;
                    query1 = "SELECT";
                    query1 += " a.midx_cnt_sync,";
                    query1 += " a.seq_cnt_sync,";
                    query1 += " a.af_ord_qty FROM sale_ord_d AS a";
                    query1 += " WHERE";
                    query1 += " a.midx_cnt = " + _mastCode;
                    query1 += " AND a.seq_cnt = " + _detSeq;

                    dt = GVar.Db.GetDataTable(query1, true, false);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Only the first matching sale line is checked for a sync target, even
                        // when several point at the deleted purchase line.
                        er_midx = (int)dt.Rows[0]["midx_cnt_sync"];
                        er_seq = (int)dt.Rows[0]["seq_cnt_sync"];
                        er_qty = (double)dt.Rows[0]["af_ord_qty"];

                        if (er_midx != 0)
                        {
                            SepOrdPlus(er_midx, er_seq, er_qty);
                        }
                    }

                    query1 = "UPDATE sale_ord_d SET";
                    query1 += " ord_qty = 0";
                    query1 += " , af_ord_qty = 0";
                    query1 += " , ord_change = 0";
                    query1 += " , midx_cnt = 0";
                    query1 += " , seq_cnt = 0";
                    query1 += " , midx_cnt_sync = 0";
                    query1 += " , seq_cnt_sync = 0";
                    query1 += " , invoiceno_sync = ''";
                    // data_updated is assigned its own value, so this bookkeeping update leaves
                    // the timestamp as it was.
                    query1 += " , data_updated = data_updated";
                    query1 += " WHERE";
                    query1 += " midx_cnt = " + _mastCode;
                    query1 += " AND seq_cnt = " + _detSeq;

                    // The affected count is not checked; having no matching sale lines is a normal
                    // outcome.
                    GVar.Db.ExecuteNonQuerySilent(query1);
                }

                // Runs only when the lookup before the delete found the line. int.Parse turns the
                // captured codes back into numbers for the godo5 stock update, and that call's
                // result text is passed on to the cafe24 update.
                if (invoice_no != "")
                {
                    //판매연동 재고
                    string stockInfo = StockCurrentTable.UpdateGodoProdQty_Allalor(m_db, int.Parse(invoice_no), int.Parse(midx_cnt));
                    if (GVar.ConfigDB.AddonCafe24)
                    {
                        StockCurrentTable.UpdateCafe24ProdQty_Allalor(GVar.Db, int.Parse(invoice_no), int.Parse(midx_cnt), stockInfo);
                    }
                }
            }

            if (GVar.ConfigDB.AddonZalrenex && m_bizMode == BizMode.SALE)
            {
                // Removes the invoice row keyed by this line, converting the string keys with
                // GMod.ConvertToInt.
                DeleteSaleOrderInvoice(GMod.ConvertToInt(_mastCode), GMod.ConvertToInt(_detSeq));
            }

            return true;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: base checks, a required pcode, text
        /// length limits (pname and pnorm 100, remarks 500, plus add-on fields), then numeric
        /// ranges. 9.99999999E+08 is 999,999,999, the bound for qty and the belnenor counts.
        /// 9.99999999999E+11 is 999,999,999,999, the bound for price, tot_amt and box_price.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00081, "pcode", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str00086, "pname", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "pnorm", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 500))
                return false;		//비고

            // remarks2 shares the 500 limit with remarks. It is checked only when AddonCp2201Yn is
            // on, the same flag under which it is written.
            if (GVar.ConfigDB.AddonCp2201Yn && !IsValidCaseMaxLength("비고2", "remarks2", _dtRow, 500))
            {
                return false;
            }

            if (GVar.ConfigDB.AddonAllalor && !IsValidCaseMaxLength("delay일정", "delay_remarks", _dtRow, 100))
            {
                return false;
            }

            if (GVar.ConfigDB.AddonDeliveryilogen && !IsValidCaseMaxLength("송장번호", "invoiceno_det_moto", _dtRow, 100))
            {
                return false;
            }

            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE)
            {
                // These length limits apply only in sale mode with AddonBelnenor, matching when
                // the columns are written.
                if (!IsValidCaseMaxLength("전판", "belnenor_front", _dtRow, 20)) { return false; }
                if (!IsValidCaseMaxLength("후판", "belnenor_back", _dtRow, 20)) { return false; }
                if (!IsValidCaseMaxLength("모델", "belnenor_door_norm", _dtRow, 40)) { return false; }
                if (!IsValidCaseMaxLength("힌지바", "belnenor_hingebar", _dtRow, 30)) { return false; }
                if (!IsValidCaseMaxLength("하부", "belnenor_habu", _dtRow, 30)) { return false; }
                if (!IsValidCaseMaxLength("사춤", "belnenor_gap", _dtRow, 30)) { return false; }
                if (!IsValidCaseMaxLength("핀위치", "belnenor_pin_p", _dtRow, 30)) { return false; }
                if (!IsValidCaseMaxLength("키종류", "belnenor_key_k", _dtRow, 30)) { return false; }
                if (!IsValidCaseMaxLength("키위치", "belnenor_key_p", _dtRow, 30)) { return false; }
                if (!IsValidCaseMaxLength("앙카종류", "belnenor_anka_k", _dtRow, 30)) { return false; }
                if (!IsValidCaseRange("좌", "belnenor_left_qty", _dtRow, -9.99999999E+08, +9.99999999E+08)) { return false; }
                if (!IsValidCaseRange("우", "belnenor_right_qty", _dtRow, -9.99999999E+08, +9.99999999E+08)) { return false; }
                if (!IsValidCaseRange("양", "belnenor_both_qty", _dtRow, -9.99999999E+08, +9.99999999E+08)) { return false; }
            }

            if (!IsValidCaseRange(Properties.Resources.Str00092, "qty", _dtRow, -9.99999999E+08, +9.99999999E+08))
            {
                return false;		//수량
            }
            if (!IsValidCaseRange(Properties.Resources.Str00087, "price", _dtRow, -9.99999999999E+11, +9.99999999999E+11))
            {
                return false;		//단가
            }
            if (!IsValidCaseRange(Properties.Resources.Str00120, "tot_amt", _dtRow, -9.99999999999E+11, +9.99999999999E+11))
            {
                return false;		//합계금액
            }
            if (GVar.ConfigDB.AddonBoxPrice && !IsValidCaseRange("박스단가", "box_price", _dtRow, -9.99999999999E+11, +9.99999999999E+11))
            {
                return false;		//박스단가
            }

            return true;
        }

        /// <summary>
        /// Only a sale line in a WMS setup can be refused. If sale_ord_out holds a row with this
        /// ord_midx and ord_seq, the error type and message are stored for the caller and false is
        /// returned. Every other case allows the delete.
        /// </summary>
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            if (GVar.ConfigDB.AddonWms && m_bizMode == BizMode.SALE)//wms
            {
                DataRow dt = m_db.GetDataRow(string.Format("SELECT ord_midx, ord_seq FROM {0} WHERE ord_midx = {1} AND ord_seq = {2}", "sale_ord_out", _mastCode, _detCode));
                if (dt != null)
                {
                    this.LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                    this.LastInvalidErrMessage = string.Format("WMS불출된 자료이기 때문에 삭제을 할 수 없습니다.\n(주문번호:{0} 순번: {1})", dt["ord_midx"], dt["ord_seq"]);
                    return false;
                }
            }
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Forwards to the overload below with position -1, so both entry points get the same
            // defaults.
            return GetNewRow(_dtTable, -1);
        }

        public override DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            DataRow nRow = base.GetNewRow(_dtTable, _insertPos);

            // tax_type is cleared to DBNull after the base has initialised the row.
            nRow["tax_type"] = System.DBNull.Value;

            // sale_ord_ccode also starts as DBNull. InsertRow's TryParse then fails on it, so NULL
            // is written.
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_bizMode == 0 && nRow.Table.Columns.Contains("sale_ord_ccode"))
                nRow["sale_ord_ccode"] = System.DBNull.Value;

            return nRow;
        }
        
        /// <summary>
        /// 출고처리
        /// </summary>
        /// <returns>처리내역 순번, 실패시 -1</returns>
        public int OrderDelivery(DataRow _dtRowOrderDetail, double _qty, OrderProceedType _proceedType, DateTime _date
            , string _remarks, int _saleMstIdx, int _saleDetIdx, bool _bWarehousinngYn = false, bool _bOrdStateDeliveryYn = true)
        {
            // Records a movement of _qty of kind _proceedType against the line. A sub-detail row
            // is inserted first. Then out_tot_qty and the counter chosen by _proceedType are
            // raised, both in memory and in the database. Finally the ledger moves from the old
            // outstanding amount to the new one. Returns the new sub-detail row's subseq, or -1
            // when validation, the sub-detail insert or the UPDATE fails.
            int mast = (int)_dtRowOrderDetail[MAST_CODE];
            int det = (int)_dtRowOrderDetail[DET_SEQ];
            bool bShopYn = false;

            //대형몰여부
            if (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonShopManage && m_db.GetRowCount("sale_ord_s", "midx = " + mast.ToString(), true) > 0)
            {
                bShopYn = true;
            }

            int pcode = (int)_dtRowOrderDetail["pcode"];
            double qty = (double)_dtRowOrderDetail["qty"];
            double dlvQty = (double)_dtRowOrderDetail["delivery_qty"];
            double cnlQty = (double)_dtRowOrderDetail["cancel_qty"];
            // Outstanding amount before the movement: qty 10, delivered 4 and cancelled 1 gives 5.
            double exceptQty = qty - dlvQty - cnlQty;       //미수량

            SaleOrderSubDetTable tableSubOrderDetail = new SaleOrderSubDetTable(m_db, m_bizMode);
            DataTable dtTable = tableSubOrderDetail.GetEmptyDataTable();
            DataRow dtRow = tableSubOrderDetail.GetNewRow(dtTable);

            dtRow[MAST_CODE] = mast;
            dtRow[DET_SEQ] = det;

            dtRow["dealdate"] = _date;
            dtRow["dealtype"] = _proceedType;
            dtRow["dealqty"] = _qty;

            // The link columns are set only for positive indexes, so 0 or a negative value leaves
            // them at their defaults.
            if (_saleMstIdx > 0) { dtRow["dest_midx"] = _saleMstIdx; }
            if (_saleDetIdx > 0) { dtRow["dest_seq"] = _saleDetIdx; }

            dtRow["remarks"] = _remarks;

            //유효성검사
            if (!tableSubOrderDetail.IsValidInput(SaveMode.ADDNEW, dtRow))
            {
                return -1;
            }

            //삽입작업
            if (!tableSubOrderDetail.InsertRow(dtRow, true)) { return -1; }

            // The integer value of _proceedType indexes this array, so it must stay within 0..3
            // and follow this order. A larger value throws IndexOutOfRangeException.
            string[] proceedCols = new string[] { 
                "delivery_qty",     //출고
                "cancel_qty",       //취소
                "keep_qty",         //보류
                "delay_qty"         //연기
            };

                //출고연기취소보류
                _dtRowOrderDetail["out_tot_qty"] = (double)_dtRowOrderDetail["out_tot_qty"] + _qty;
                // Every kind raises out_tot_qty, but only delivery_qty and cancel_qty enter the
                // outstanding formula. Keep and delay movements therefore leave the ledger
                // unchanged.
                _dtRowOrderDetail[proceedCols[(int)_proceedType]] = (double)_dtRowOrderDetail[proceedCols[(int)_proceedType]] + _qty;

                System.Text.StringBuilder query = new System.Text.StringBuilder();

                query.AppendFormat("UPDATE {0} SET ", this.TABLE_NAME);
                query.AppendFormat("out_tot_qty = out_tot_qty + {0}", _qty);
                query.AppendFormat(", {0} = {0} + {1}", proceedCols[(int)_proceedType], _qty);
                // The updater written here is the logged-in user, not the row's data_updater.
                query.AppendFormat(", data_updater = {0}", GVar.LoginUser.UserCode);

                // With this per-mode user option on, a line with qty 0 gets out_zero_qty = 1. Any
                // other line has _qty added to it, for example 4 + 3 = 7. The result is written as
                // a literal value, not as an increment in SQL.
                if (GMod.GetUserConfig("SaleOrderSaveUC_" + m_bizMode.ToString(), 1).GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE")
                {
                    _dtRowOrderDetail["out_zero_qty"] = (Convert.ToDouble(_dtRowOrderDetail["qty"]) == 0) ? 1 : (double)_dtRowOrderDetail["out_zero_qty"] + _qty;
                    query.AppendFormat(", out_zero_qty = {0}", _dtRowOrderDetail["out_zero_qty"]);
                }

                query.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, mast, KeyField2, det);

                if (m_db.ExecuteNonQuery(query.ToString()) <= 0)
                {
                    return -1;
                }

                _dtRowOrderDetail["data_updated"] = DateTime.Now;
                _dtRowOrderDetail.AcceptChanges();

                
                // Outstanding amount after the movement. Delivering 3 in the example above drops
                // it from 5 to 2, so the ledger gets −5 and then +2, a net −3.
                double qtyNew = (double)_dtRowOrderDetail["qty"];
                double dlvQtyNew = (double)_dtRowOrderDetail["delivery_qty"];
                double cnlQtyNew = (double)_dtRowOrderDetail["cancel_qty"];
                double exceptQtyNew = qtyNew - dlvQtyNew - cnlQtyNew;

                if (m_bizMode == BizMode.SALE)
                {
                    int ocode = GetMstOcode(m_db, mast);

                    if (ProductTable.GetSetYn(pcode, null) != 0)
                    { //세트상품
                        Update_unpaid_qty_set(m_db, pcode, ocode, exceptQty, exceptQtyNew, bShopYn);
                    }
                    else
                    { //일반상품
                        SoUnpaidCurrentTable.UpdateQty(m_db, pcode, exceptQty * -1, ocode, bShopYn);
                        SoUnpaidCurrentTable.UpdateQty(m_db, pcode, exceptQtyNew, ocode, bShopYn);
                    }
                }

                if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
                {
                    //판매 출고상태 연동
                    if (_bOrdStateDeliveryYn)
                    {
                        // The header state and the external order status are updated only when
                        // _bOrdStateDeliveryYn is true.
                        OrderDelivery_After_Allalor(_dtRowOrderDetail);
                    }   
                }

                
                if (GVar.ConfigDB.AddonAllalor && (int)m_bizMode == (int)BizMode.BUY)
                {
                    //입고처리
                    if (_bWarehousinngYn)
                    {
                       // Purchase lines are marked as received only when _bWarehousinngYn is true.
                       AllalorWareHouseAfter(_dtRowOrderDetail);
                    }
                }


            // For one fixed database user name, the product's available stock is recalculated
            // after every movement, in both modes.
            if (GVar.Db.DbUser == "welvebex")
            {
                // 유예수량 업데이트
                RepairListTable.AvailableStockUpdate_ForFor(GVar.Db, int.Parse(_dtRowOrderDetail["pcode"].ToString()));
            }

            // subseq is read back from the sub-detail row after its insert.
            return (int)dtRow["subseq"];
        }

        /* 가접수 변환 발주입력 창: 입고처리
        */
        private void AllalorWareHouseAfter(DataRow _nRow)
        {
            string query = string.Empty;

            // _nRow must carry calc_cost_allalor, pcode and ocode. A nonzero calculated cost
            // becomes the buyprice of the product_d row for that product and customer. A cost log
            // entry is written only when that UPDATE changed a row, and a zero cost leaves prices
            // alone.
            if (GMod.ConvertToDouble(_nRow["calc_cost_allalor"].ToString()) != 0)
            {
                query = "UPDATE product_d AS a SET";
                query += " a.buyprice = " + GMod.ConvertToDouble(_nRow["calc_cost_allalor"].ToString()).ToString();
                query += " WHERE";
                query += " a.pcode = " + _nRow["pcode"].ToString();
                query += " AND a.ocode = " + _nRow["ocode"].ToString();
                if (GVar.Db.ExecuteNonQuerySilent(query) > 0)
                {
                    ProductTable.SaveAllalorPCostLogSub(2, 0
                        , int.Parse(_nRow["pcode"].ToString())
                        , int.Parse(_nRow["ocode"].ToString())
                        , GMod.ConvertToDouble(_nRow["calc_cost_allalor"].ToString()));
                }
            }

            //입고처리: 건바이건
            query = "UPDATE buy_ord_d SET";
            // Sets warehousinng_allalor to 2 for this one line, whether or not the price was
            // updated.
            query += " warehousinng_allalor = 2";
            query += " WHERE";
            query += " midx = " + _nRow[MAST_CODE].ToString();
            query += " AND seq = " + _nRow[DET_SEQ].ToString();
            GVar.Db.ExecuteNonQuerySilent(query);
        }

        private void OrderDelivery_After_Allalor(DataRow _dtRow)
        {
            // Moves the sale header's ordstate to 2, then reads the line's godo5 and cafe24 order
            // keys with their key records. It asks ModGodo5 for the remote order and sends the
            // line's invoice number when the remote detail is not already in status d1, d2 or s1.
            // A missing partner key, order number or detail number, or an empty remote result,
            // ends the method early, which also skips the cafe24 step.
            DataTable dt = null;
            DataTable dt2 = null;
            string postNo = string.Empty;
            string query = string.Empty;
            string poWhere = string.Empty;
            string orderStatus = string.Empty;

            string orderStatusCode = string.Empty;
            string custom_no = string.Empty;
            string invoice_no = string.Empty;
            string midx = string.Empty;
            string seq = string.Empty;
            string godo5_partner_key = string.Empty;
            string godo5_api_key = string.Empty;

            //택배배송
            custom_no = "10";

            //판매전표: 출고상태 업데이트(전체 배송완료) => 출고="2"
            query = "UPDATE sale_ord_m SET";
            query += " ordstate = 2";
            query += " WHERE";
            query += " midx = " + ((int)_dtRow[MAST_CODE]).ToString();
            // Headers already at 2 are not rewritten.
            query += " AND ordstate <> 2 ";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = "SELECT";
            query += " a.midx, a.seq,";
            query += " a.invoiceno_det_moto,";
            query += " a.godo5_orderno_mast,";
            query += " a.godo5_orderno_det,";
            // The cafe24 columns and their join are added only with AddonCafe24. The same flag
            // later guards reading shop_no and cafe24_orderno_mast.
            if (GVar.ConfigDB.AddonCafe24)
            {
                query += " a.cafe24_orderno_mast,";
                query += " a.cafe24_orderno_det,";

                // IFNULL turns a missing key record into empty text, which the checks below treat
                // as not linked.
                query += " IFNULL(k2.mall_id, '') AS mall_id,";
                query += " IFNULL(k2.redirect, '') AS redirect,";
                query += " IFNULL(k2.client_id, '') AS client_id,";
                query += " IFNULL(k2.secret_key, '') AS secret_key,";
                query += " IFNULL(k2.shop_no, '') AS shop_no,";
            }
            query += " IFNULL(k.partner_key, '') AS partner_key,";
            query += " IFNULL(k.api_key, '') AS api_key";
            query += " FROM";
            query += " sale_ord_d AS a";
            query += " INNER JOIN sale_ord_m AS b ON a.midx = b.midx";
            query += " LEFT JOIN godo5_key AS k ON a.godo5_key_c = k.code";

            if (GVar.ConfigDB.AddonCafe24)
            {
                query += " LEFT JOIN cafe24_key AS k2 ON a.cafe24_key_c = k2.shop_no";
            }
            
            query += " WHERE";
            query += " a.midx = " + ((int)_dtRow[MAST_CODE]).ToString();
            query += " and a.seq = " + ((int)_dtRow[DET_SEQ]).ToString();

            dt = GVar.Db.GetDataTable(query, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dtRow = dt.Rows[0];

                godo5_partner_key = dtRow["partner_key"].ToString();
                godo5_api_key = dtRow["api_key"].ToString();
                midx = dtRow["godo5_orderno_mast"].ToString();
				seq = dtRow["godo5_orderno_det"].ToString();
				invoice_no = dtRow["invoiceno_det_moto"].ToString();

				// Each empty value returns at once, since the remote call below needs the partner
				// key, the order number and the detail number.
				if (godo5_partner_key == string.Empty) { return; }
                if (midx == string.Empty) { return; }
                if (seq == string.Empty) { return; }

                dt2 = ModGodo5.GodoOrderSearchDetail(
                        godo5_partner_key, godo5_api_key, midx, string.Empty, string.Empty, string.Empty
                        , string.Empty, string.Empty, string.Empty, string.Empty, false);

                if (dt2 == null) { return; }
                if (dt2.Rows.Count == 0) { return; }

                poWhere = string.Empty;
                poWhere += "orderNo = '" + midx + "'";
                poWhere += " AND detail_sno = '" + seq + "'";

                // DataTable.Select matches the remote rows on orderNo and detail_sno as text.
                // Anything other than exactly one match skips the invoice step but still goes on
                // to the cafe24 block.
                DataRow[] drRows = dt2.Select(poWhere);
                if (drRows.Length == 1)
                {
                    orderStatus = string.Empty;

                    custom_no = drRows[0]["detail_invoiceCompanySno"].ToString();
                    orderStatus = drRows[0]["detail_orderStatusCode"].ToString();

                    // A blank or "0" carrier number from the remote detail falls back to "10", the
                    // value custom_no starts with.
                    if (custom_no == string.Empty || custom_no == "0")
                    {
                        custom_no = "10";
                    }

                    // The update below runs only when the remote status is outside d1, d2 and s1,
                    // so the code passed to GodoOrderUpdate is in practice always "d1".
                    if (orderStatus == "d1" || orderStatus == "d2" || orderStatus == "s1")
                    {
                        orderStatusCode = drRows[0]["detail_orderStatusCode"].ToString();
                    }
                    else
                    {
                        orderStatusCode = "d1";
                    }

                    string orderStatusCheckCode = drRows[0]["detail_orderStatusCode"].ToString();
                    

                    bool bFlag = (orderStatusCheckCode == "d1" || orderStatusCheckCode == "d2" || orderStatusCheckCode == "s1");

                    // The line must have an invoice number. The out parameter overwrites
                    // orderStatus, which is not read afterwards.
                    if (invoice_no != "" && !bFlag)
                    {
                        ModGodo5.GodoOrderUpdate(
                            godo5_partner_key, godo5_api_key, out orderStatus
                            , orderStatusCode
                            , midx, seq, custom_no, invoice_no, false);
                    }
                }

                if (GVar.ConfigDB.AddonCafe24)
                {
                    string shop_no = dtRow["shop_no"].ToString();

                    if (shop_no != "")
                    {
                        // Whenever the line has a cafe24 shop_no, this passes the caller's detail
                        // row, not the queried one.
                        ModCafe24.Instance.Cafe24StatusChange(GVar.Db, _dtRow, 1);
                    }

                    string cafe24_midx = string.Empty;
                    cafe24_midx = dtRow["cafe24_orderno_mast"].ToString();
                    if (cafe24_midx.Trim() != "")
                    {
                        // A nonblank cafe24 order number also gets its sync status set to 1.
                        ModGodo5.SetAllalorCafe24SyncStatus(1, cafe24_midx);
                    }

                }
            }
        }


        /* 판매연동 수정처리(신규): 쇼핑몰 재고수량 갱신
        */
        private void UpdateKeepQty_Allalor(int _iMidx, int _iSeq)
        {
            // Looks up the header ocode and the line's pcode, then refreshes shop stock for that
            // product through StockCurrentTable. The godo5 update runs first, and its returned
            // text is passed to the cafe24 update when AddonCafe24 is on. If the line is missing,
            // nothing happens.
            string invoice_no = string.Empty;
            string midx_cnt = string.Empty;
            string query1 = string.Empty;

            DataTable dt = null;

            query1 = "SELECT a.ocode,  b.pcode";
            query1 += " FROM " + this.MST_TABLE_NAME + " AS a";
            query1 += " INNER JOIN " + this.TABLE_NAME + " AS b ON a.midx = b.midx";
            query1 += " WHERE";
            query1 += " a.midx = " + _iMidx.ToString();
            query1 += " AND b.seq = " + _iSeq.ToString();

            dt = GVar.Db.GetDataTable(query1, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                invoice_no = dt.Rows[0]["pcode"].ToString();
                midx_cnt = dt.Rows[0]["ocode"].ToString();
            }

            if (invoice_no != "")
            {
                string stockInfo = StockCurrentTable.UpdateGodoProdQty_Allalor(GVar.Db, int.Parse(invoice_no), int.Parse(midx_cnt));
                if (GVar.ConfigDB.AddonCafe24)
                {
                    StockCurrentTable.UpdateCafe24ProdQty_Allalor(GVar.Db, int.Parse(invoice_no), int.Parse(midx_cnt), stockInfo);
                }
            }
        }


        /* 가접수 변환 발주입력 창: 유예출고처리로 인한 발주수량 분리 처리
        */
        private void SepOrdPlus(int _iMidx, int _iSeq, double _dOrd_Qty)
        {
            // Adds _dOrd_Qty back onto another purchase line. The line is loaded with its header
            // and product packing data, qty is raised, and the box, bowl and piece split and the
            // amounts are recalculated. The row is then saved through a BUY-mode table's
            // UpdateRow. A zero midx, a failed query, anything other than one matching row, or
            // failed validation ends it without writing.
            if (_iMidx == 0) { return; }

            DataTable dt;
            DataRow dtRow = null;

            StringBuilder query = new StringBuilder();

            query.Append("SELECT");
            query.Append(" a.*, ");
            query.Append(" m.ccode, m.orddate, m.deliverydate,");
            query.Append(" m.ordstate, m.ocode, m.invoiceno_moto, m.ocode,");
            query.Append(" p.code1 AS pcode1, p.code2 AS pcode2, ");
            query.Append(" p.pce_bcode1, p.box_bcode1, ");
            query.Append(" p.packqty, p.bowlpackqty, p.unit, ");
            query.Append(" p.remarks AS prod_remarks,");
            query.Append(" p.goods_cbm, p.prod_wt");
            query.Append(" FROM");
            query.Append(" buy_ord_m AS m");
            query.AppendFormat(" INNER JOIN  {0} as a ON m.midx = a.midx", TABLE_NAMES[0]);
            query.Append(" INNER JOIN product_m as p on a.pcode = p.code");
            query.AppendFormat(" WHERE m.midx={0} AND a.seq={1}", _iMidx, _iSeq);

            dt = GVar.Db.GetDataTable(query.ToString(), true, false);

            if (dt == null) { return; }

            if (dt.Rows.Count == 1)
            {
                dtRow = dt.Rows[0];
            }

            if (dtRow == null) { return; }

            double currTotAmt = (double)dtRow["tot_amt"];

            // New quantity: 20 already ordered plus 5 returned gives 25.
            double _dQty = (double)dtRow["qty"] + _dOrd_Qty;

            dtRow["qty"] = (double)_dQty;

            // packqty and bowlpackqty are cast to int and the quantity columns to double, so the
            // column types from the query must match these casts.
            int infoPacQty = (int)dtRow["packqty"];
            int infoBpacQty = (int)dtRow["bowlpackqty"];

            double oriBoxQty = (double)dtRow["box_qty"];
            double oriBowlQty = (double)dtRow["bowl_qty"];
            double oriPceQty = (double)dtRow["pce_qty"];

            double boxQty;
            double bowlQty;
            double pceQty;

            // GMod.CalculateQtyToBox splits the new total using packqty and bowlpackqty. Only the
            // parts that differ from the stored values are assigned.
            GMod.CalculateQtyToBox(_dQty, infoPacQty, infoBpacQty, out boxQty, out bowlQty, out pceQty);

            if (boxQty != oriBoxQty)
            {
                dtRow["box_qty"] = boxQty;
            }

            if (bowlQty != oriBowlQty)
            {
                dtRow["bowl_qty"] = bowlQty;
            }

            if (pceQty != oriPceQty)
            {
                dtRow["pce_qty"] = pceQty;
            }


            // Recomputes sup_amt, vat, dc and tot_amt from the new quantity, using the line's own
            // price.
            CellValueChanged_QtyOrPrice(dtRow, _dQty);

            // A separate BUY-mode instance is used because the target is always a buy_ord_d line.
            // Its UpdateRow runs the full edit path, including the Allalor stock sync, but does no
            // ledger work because it is not in sale mode.
            SaleOrderDetTable tableForOrderDetail = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);

            if (!tableForOrderDetail.IsValidInput(SaveMode.EDIT, dtRow))
            {
                return;
            }

            // Validation was done just above, so passing true skips a second check.
            tableForOrderDetail.UpdateRow(dtRow, null, true);

        }

        /// <summary>
        /// 수량 변경시 단가, 합계금액 등을 새로 계산합니다.
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_qty_new"></param>
        /// <returns></returns>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, double _qty_new)
        {
            // Recomputes a line's supply, VAT, discount and total for a new quantity, in BUY
            // terms. The supply amount is rounded and split by tax type and customer VAT type.
            // Then a discount rate is looked up, and if one applies the split is redone with it.
            // Returns true on every path that does not throw.
            DataRow row = null;

            //거래처 정보 조회
            row = GetCustInfo(_dtRow["ccode"].ToString());

            // GetCustInfo returns null unless exactly one customer matches ccode, and
            // row["vattype"] below would then throw NullReferenceException. The line's ccode must
            // therefore match exactly one customer.
            int ccode = (int)_dtRow["ccode"];
            int pcode = (int)_dtRow["pcode"];

            double qty = _qty_new;
            double price = (double)_dtRow["price"];
            // The supply amount is qty × price rounded to OptAmtDecNum places, with midpoints
            // rounded away from zero. For example, 3 × 1,234.5 = 3,703.5 becomes 3,704 with 0
            // places.
            double sup_amt = System.Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

            // The row's tax_type, read through Convert.ToSByte, and the customer's vattype decide
            // how FnPrice.GetAmtVatTot splits supply, VAT and total.
            TaxType taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType svattype = (TaxCalculateType)Convert.ToInt32(row["vattype"]);

            double _sup_amt_res, vat_res, tot_amt_res;
            //과세구분을 적용하여 공급가액, 부가세금액, 합계금액 계산
            FnPrice.GetAmtVatTot(sup_amt, taxType, svattype, out _sup_amt_res, out vat_res, out tot_amt_res, 0, m_bizMode);

            //특별단가 여부 (수정된 경우, 자동할인 안함)
            double special_price = FnPrice.GetSpecialPrice(GVar.Db, pcode, ccode, BizMode.BUY, (DateTime)_dtRow["orddate"], true);
            // This is an exact double comparison: the line counts as at special price only when
            // its price equals GetSpecialPrice's result. The flag is passed into the discount
            // lookup.
            bool isPriceFlag = (price == special_price);

            //할인율
            double dc_rate = 0;
            bool bRes;
            // The discount is looked up in BUY mode with the header's orddate and the customer's
            // buy_dcrate, based on the undiscounted total.
            double dc_rate_res = FnPrice.GetAllDiscount(GVar.Db, BizMode.BUY, (DateTime)_dtRow["orddate"], ccode, pcode
                , double.Parse(row["buy_dcrate"].ToString()), qty, price, isPriceFlag, tot_amt_res, out bRes);

            //할인유무
            if (!bRes)
            {
                // When bRes is false the returned rate is used, and if it is nonzero the three
                // amounts are recomputed with it. When bRes is true, dc stays 0 and the
                // undiscounted amounts are kept.
                dc_rate = dc_rate_res;

                if (dc_rate != 0)
                {
                    //할인금액존재 할인공급가, 할인부가세, 합계금액 다시계산
                    FnPrice.GetAmtVatTot(sup_amt, taxType, svattype, out _sup_amt_res, out vat_res, out tot_amt_res, dc_rate, m_bizMode);
                }
            }

            _dtRow["sup_amt"] = _sup_amt_res;
            _dtRow["vat"] = vat_res;
            // dc receives the discount rate, not an amount.
            _dtRow["dc"] = dc_rate;
            _dtRow["tot_amt"] = tot_amt_res;

            return true;
        }

        private DataRow GetCustInfo(string _sCcode)
        {
            // Reads one customer by code from customers, aliasing sale_price_no as price_no.
            // Returns null when the query fails or when zero or several rows match.
            string query = string.Empty;
            DataTable dt = null;
            DataRow row = null;

            query = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, a.buy_dcrate, a.sale_dcrate FROM customers AS a";
            query += " WHERE ";
            query += " a.code = " + _sCcode;

            dt = GVar.Db.GetDataTable(query, true, true);

            if (dt == null) { return null; }

            if (dt.Rows.Count == 1)
            {
                row = dt.Rows[0];
            }

            return row;
        }

        /// <summary>
        /// 옵션창을 열지 않고 자료를 다른 주문서로 옮깁니다.
        /// </summary>
        /// <param name="_m_sKey"></param>
        /// <param name="_dtRowCopy"></param>
        /// <returns></returns>
        public bool DataRowCopy(string _m_sKey, DataRow _dtRowCopy)
        {
            // Moves the existing line rather than copying it. Its midx and seq change to the
            // target order _m_sKey and the next seq there, the old key is kept in midx_rollback
            // and seq_rollback, and a marker is appended to remarks. It always works on
            // sale_ord_d, whatever the mode. It fails when no next seq can be obtained or no row
            // is updated.
            string query = string.Empty;
            int nNewDtlSeq = 0;

            string masterWhereClause = string.Format("{0} = {1}", MAST_CODE, _m_sKey);
            nNewDtlSeq = m_db.GetNextSeq("sale_ord_d", DET_SEQ, masterWhereClause, -1);
            if (nNewDtlSeq <= 0)
            {
                return false;
            }

            query = "UPDATE sale_ord_d AS d SET";
            query += " d.midx = " + _m_sKey;
            query += " , d.seq = " + nNewDtlSeq.ToString();
            query += " , d.midx_rollback = " + _dtRowCopy[MAST_CODE].ToString();
            query += " , d.seq_rollback = " + _dtRowCopy[DET_SEQ].ToString();
            // The marker is appended to the existing remarks text, so moving the same line twice
            // adds it twice.
            query += " , d.remarks = CONCAT(d.remarks,' [추가주문]')";
            query += " WHERE";
            query += " d.midx = " + _dtRowCopy[MAST_CODE].ToString();
            query += " AND d.seq = " + _dtRowCopy[DET_SEQ].ToString();

            if (m_db.ExecuteNonQuery(query) <= 0)
            {
                return false;
            }

            return true;
        }




        public DataTable GetNextPickingNum( DataTable _dtTable )
        {
            // Returns a one-row table with the input's schema. The row holds today's date, the
            // next picking_seq among lines already carrying today's picking_date, and picking_num.
            // picking_num is the date as yyyyMMdd followed by the seq padded to five digits.
            // Nothing is written here, so the number is taken only once a line is saved with it.
            DataTable dataTable = _dtTable.Clone();
            DataRow dataRow = dataTable.NewRow();
            DateTime date = DateTime.Today;
            int seq = 0;
            string picking_num = string.Empty;

            string masterWhereClause = String.Format( "picking_date = '{0}'", date.ToString( "yyyy-MM-dd" ) );

            dataRow[ "picking_date" ] = date;

            seq = m_db.GetNextSeq( TABLE_NAME, "picking_seq", masterWhereClause, -1 );
            dataRow[ "picking_seq" ] = seq;

            // For example, seq 7 gives the eight date digits followed by 00007. "D5" only pads, so
            // seq 123456 still appears in full as six digits.
            picking_num = date.ToString( "yyyyMMdd" ) + seq.ToString( "D5" );
            dataRow[ "picking_num" ] = picking_num;

            dataTable.Rows.Add( dataRow );

            return dataTable;
        }

        public bool PickingConfirmUpdate(DataRow _nRow)
        {
            // Marks one sale line as picked with the given confirmation seq and leaves
            // data_updated unchanged. Only a negative result counts as failure. A call that
            // matches no line therefore still returns true and still sends the status change
            // through ModGodo5, and through ModCafe24 when the row has a cafe24 key.
            string query = string.Empty;

            query = "UPDATE sale_ord_d SET";
            query += " picking_confirm = 1";
            query += " , picking_confirm_seq = " + _nRow["picking_confirm_seq"].ToString();
            query += " , data_updated = data_updated";
            query += " WHERE";
            query += " midx = " + _nRow[MAST_CODE].ToString();
            query += " AND seq = " + _nRow[DET_SEQ].ToString();

            if (GVar.Db.ExecuteNonQuerySilent(query) < 0)
            {
                return false;
            }

            ModGodo5.GodoStatusChange(GVar.Db, _nRow, 1);

            if (GVar.ConfigDB.AddonCafe24 && _nRow["cafe24_key_c"].ToString() != "")
            {
                ModCafe24.Instance.Cafe24StatusChange(GVar.Db, _nRow, 1);
            }

            return true;
        }

       

        /// <summary>
        /// 입고표시 번호 구하기
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public DataTable GetNextWarehousinng_allalor_num( DataTable _dtTable )
        {
            // Works like GetNextPickingNum but builds the receiving number. It is the date digits,
            // then a six-digit seq counted per warehousinng_allalor_date, then the logged-in user
            // code padded to two digits. For example, seq 12 for user 3 ends in 00001203.
            DataTable dataTable = _dtTable.Clone();
            DataRow dataRow = dataTable.NewRow();
            DateTime date = DateTime.Today;
            int seq = 0;
            string picking_num = string.Empty;

            string masterWhereClause = String.Format( "warehousinng_allalor_date = '{0}'", date.ToString( "yyyy-MM-dd" ) );

            dataRow[ "warehousinng_allalor_date" ] = date;

            seq = m_db.GetNextSeq( TABLE_NAME, "warehousinng_allalor_seq", masterWhereClause, -1 );
            dataRow[ "warehousinng_allalor_seq" ] = seq;

            picking_num = date.ToString( "yyyyMMdd" ) + seq.ToString( "D6" )
                + GVar.LoginUser.UserCode.ToString( "D2" );
            dataRow[ "warehousinng_allalor_num" ] = picking_num;

            dataTable.Rows.Add( dataRow );

            return dataTable;
        }

        /* 수수료 단가 적용 후 입고자료 저장
        * 수입주문은 false
        */
        public bool LimitExportToSaleAll(DataRow _nRow, bool _bForeignYn, int _iType
            , double _dChrriage_i_allalor, double _dTariff_f_allalor, double _dVat_f_allalor
            , double _dExchange_f_allalor, double _dChrriage_f_allalor, double _dCommission_f_allalor
            ,DataTable _dataTable = null, bool bCreateNumYn = false)
        {
            // Writes the costing columns already calculated in _nRow to the purchase line. It adds
            // either the domestic charge or the five foreign charges, depending on _bForeignYn.
            // Only _iType 1 also sets the receiving status and its yes flag. With bCreateNumYn and
            // a table such as the one GetNextWarehousinng_allalor_num returns, the date, seq and
            // number from the table's first row are stored too.
            string query = string.Empty;
            query = "UPDATE buy_ord_d SET";
            // Each value is parsed from its text and formatted again, so all seven columns must
            // hold numbers; a blank or DBNull value throws FormatException.
            query += " sup_amt_allalor = " + double.Parse(_nRow["sup_amt_allalor"].ToString()).ToString();
            query += " , vat_allalor = " + double.Parse(_nRow["vat_allalor"].ToString()).ToString();
            query += " , tot_amt_allalor = " + double.Parse(_nRow["tot_amt_allalor"].ToString()).ToString();
            query += " , calc_cost_allalor = " + double.Parse(_nRow["calc_cost_allalor"].ToString()).ToString();
            query += " , out_allalor_qty = " + double.Parse(_nRow["out_allalor_qty"].ToString()).ToString();
            query += " , out_allalor_box_qty = " + double.Parse(_nRow["out_allalor_box_qty"].ToString()).ToString();
            query += " , out_allalor_pce_qty = " + double.Parse(_nRow["out_allalor_pce_qty"].ToString()).ToString();
            if (_iType == 1) { query += " , warehousinng_allalor = " + _iType.ToString(); }
            if (_iType == 1) { query += " , warehousinng_allalor_yn = 1"; }
            if (_bForeignYn == false)
            {
                query += " , chrriage_i_allalor = " + _dChrriage_i_allalor.ToString();
            }
            else
            {
                query += " , tariff_f_allalor = " + _dTariff_f_allalor.ToString();
                query += " , vat_f_allalor = " + _dVat_f_allalor.ToString();
                query += " , exchange_f_allalor = " + _dExchange_f_allalor.ToString();
                query += " , chrriage_f_allalor = " + _dChrriage_f_allalor.ToString();
                query += " , commission_f_allalor = " + _dCommission_f_allalor.ToString();
            }

            if (bCreateNumYn && _dataTable != null)
            {
                // The stored date is parsed back and written as yyyy-MM-dd.
                query += " , warehousinng_allalor_date = '" + Convert.ToDateTime(_dataTable.Rows[0]["warehousinng_allalor_date"].ToString()).ToString("yyyy-MM-dd") + "'";
                query += " , warehousinng_allalor_seq = " + _dataTable.Rows[0]["warehousinng_allalor_seq"].ToString();
                query += " , warehousinng_allalor_num = '" + _dataTable.Rows[0]["warehousinng_allalor_num"].ToString() + "'";
            }

            query += " WHERE";
            query += " midx = " + _nRow[MAST_CODE].ToString();
            query += " AND seq = " + _nRow[DET_SEQ].ToString();

            // Only a negative result counts as failure, so an update that matches no line still
            // returns true.
            if (GVar.Db.ExecuteNonQuerySilent(query) < 0)
            {
                return false;
            }

            return true;
        }

        public bool LimitExportToSaleQtyCheck(DataRow _nRow, bool _bForeignYn
            , double _dChrriage_i_allalor, double _dTariff_f_allalor, double _dVat_f_allalor
            , double _dExchange_f_allalor, double _dChrriage_f_allalor, double _dCommission_f_allalor)
        {
            string query = string.Empty;
            // Writes the same seven costing columns as LimitExportToSaleAll and sets
            // warehousinng_allalor to 3. Only a negative result counts as failure.
            query = "UPDATE buy_ord_d SET";
            query += " sup_amt_allalor = " + double.Parse(_nRow["sup_amt_allalor"].ToString()).ToString();
            query += " , vat_allalor = " + double.Parse(_nRow["vat_allalor"].ToString()).ToString();
            query += " , tot_amt_allalor = " + double.Parse(_nRow["tot_amt_allalor"].ToString()).ToString();
            query += " , calc_cost_allalor = " + double.Parse(_nRow["calc_cost_allalor"].ToString()).ToString();
            query += " , out_allalor_qty = " + double.Parse(_nRow["out_allalor_qty"].ToString()).ToString();
            query += " , out_allalor_box_qty = " + double.Parse(_nRow["out_allalor_box_qty"].ToString()).ToString();
            query += " , out_allalor_pce_qty = " + double.Parse(_nRow["out_allalor_pce_qty"].ToString()).ToString();
            query += " , warehousinng_allalor = 3";

            query += " WHERE";
            query += " midx = " + _nRow[MAST_CODE].ToString();
            query += " AND seq = " + _nRow[DET_SEQ].ToString();

            if (GVar.Db.ExecuteNonQuerySilent(query) < 0)
            {
                return false;
            }

            return true;
        }

        /* 가접수 입고: 포워딩변경비 저장 
        */
        public bool AllalorReceivingChange(DataRow _nRow, bool _bForeignYn
            , double _dChrriage_i_allalor, double _dTariff_f_allalor, double _dVat_f_allalor
            , double _dExchange_f_allalor, double _dChrriage_f_allalor, double _dCommission_f_allalor)
        {
            string query = string.Empty;
            // Writes the same costing columns and the domestic or foreign charges as
            // LimitExportToSaleAll, but never changes the receiving status or number.
            query = "UPDATE buy_ord_d SET";
            query += " sup_amt_allalor = " + double.Parse(_nRow["sup_amt_allalor"].ToString()).ToString();
            query += " , vat_allalor = " + double.Parse(_nRow["vat_allalor"].ToString()).ToString();
            query += " , tot_amt_allalor = " + double.Parse(_nRow["tot_amt_allalor"].ToString()).ToString();
            query += " , calc_cost_allalor = " + double.Parse(_nRow["calc_cost_allalor"].ToString()).ToString();
            query += " , out_allalor_qty = " + double.Parse(_nRow["out_allalor_qty"].ToString()).ToString();
            query += " , out_allalor_box_qty = " + double.Parse(_nRow["out_allalor_box_qty"].ToString()).ToString();
            query += " , out_allalor_pce_qty = " + double.Parse(_nRow["out_allalor_pce_qty"].ToString()).ToString();
            if (_bForeignYn == false)
            {
                query += " , chrriage_i_allalor = " + _dChrriage_i_allalor.ToString();
            }
            else
            {
                query += " , tariff_f_allalor = " + _dTariff_f_allalor.ToString();
                query += " , vat_f_allalor = " + _dVat_f_allalor.ToString();
                query += " , exchange_f_allalor = " + _dExchange_f_allalor.ToString();
                query += " , chrriage_f_allalor = " + _dChrriage_f_allalor.ToString();
                query += " , commission_f_allalor = " + _dCommission_f_allalor.ToString();
            }

            query += " WHERE";
            query += " midx = " + _nRow[MAST_CODE].ToString();
            query += " AND seq = " + _nRow[DET_SEQ].ToString();

            if (GVar.Db.ExecuteNonQuerySilent(query) < 0)
            {
                return false;
            }

            return true;
        }

        public bool UpdateRow_Han(DataRow _dtRow, int _iType )
        {
            // Writes one quantity of a sale line: _iType 0 selects approval_qty and 1 selects
            // distribution_qty. Any other value leaves the SET list empty, so the statement cannot
            // run. On success the row is accepted.
            string query;
            StringBuilder query2 = new StringBuilder();

            query = "UPDATE sale_ord_d SET ";
            if (_iType == 0)
            {
                m_db.UpdateAppendN(query2, _dtRow, "approval_qty");//결제수량
            }
            else if(_iType == 1)
            {
                m_db.UpdateAppendN(query2, _dtRow, "distribution_qty");
            }
            // Keyed directly on the midx and seq columns, always on sale_ord_d whatever the mode.
            query2.AppendFormat(" WHERE {0}={1} and {2}={3}", MAST_CODE, _dtRow[MAST_CODE],DET_SEQ, _dtRow[DET_SEQ]);

            query += query2.ToString();

            if (m_db.ExecuteNonQuery(query) <= 0)
            {
                return false;
            }

            _dtRow.AcceptChanges();

            return true;
        }

        #region unpaid_qty_set 처리
        private void Insert_unpaid_qty_set(MjLib.DB.Database _db, DataRow _dtRow, int _pcode, int _iocode, double _addQty, Boolean _bShopYn = false)
        {
            // Adds child_qty × _addQty to the ledger of each component of set _pcode. The join
            // with product_m drops components whose code has no product row. A set with no
            // components changes nothing, the set's own code included.
            string query = string.Empty;
            query = string.Format("SELECT a.child_pcode, a.child_qty", new object[] { });
            query += string.Format(" FROM product_set AS a INNER JOIN product_m AS p ON a.child_pcode = p.code WHERE a.parent_pcode = {0}", _pcode);

            DataTable dt = _db.GetDataTable(query, true, false);
            if (dt == null || dt.Rows.Count == 0) { return; }

            double _changeQty;

            foreach (DataRow row in dt.Rows)
            {
                int _childCode;
                _childCode = (int)row["child_pcode"];

                // For example, child_qty 2 and _addQty 3 add 6 to that component.
                _changeQty = (double)row["child_qty"] * _addQty;
                SoUnpaidCurrentTable.UpdateQty(_db, _childCode, _changeQty, _iocode, _bShopYn);
            }
        }


        private void Update_unpaid_qty_set(MjLib.DB.Database _db, int _pcode, int _iocode, double _qty_old, double _qty_new, Boolean _bShopYn = false)
        {
            // For each component, takes off child_qty × _qty_old and adds child_qty × _qty_new as
            // two ledger calls. For example, child_qty 2, old 5 and new 3 give −10 then +6.
            string query = string.Empty;
            query = string.Format("SELECT a.child_pcode, a.child_qty", new object[] { });
            query += string.Format(" FROM product_set AS a INNER JOIN product_m AS p ON a.child_pcode = p.code WHERE a.parent_pcode = {0}", _pcode);

            DataTable dt = _db.GetDataTable(query, true, false);
            if (dt == null || dt.Rows.Count == 0) { return; }

            double _changeQty_sub, _changeQty_add;

            foreach (DataRow row in dt.Rows)
            {
                int _childCode;
                _childCode = (int)row["child_pcode"];

                _changeQty_sub = (double)row["child_qty"] * _qty_old;
                _changeQty_add = (double)row["child_qty"] * _qty_new;

                SoUnpaidCurrentTable.UpdateQty(m_db, _childCode, _changeQty_sub * -1, _iocode, _bShopYn);
                SoUnpaidCurrentTable.UpdateQty(m_db, _childCode, _changeQty_add, _iocode, _bShopYn);
            }
        }

        private void Delete_unpaid_qty_set(MjLib.DB.Database _db, int _pcode, int _iocode, double _qty_old, Boolean _bShopYn = false)
        {
            // Takes child_qty × _qty_old off each component's ledger, the reverse of
            // Insert_unpaid_qty_set.
            string query = string.Empty;
            query = string.Format("SELECT a.child_pcode, a.child_qty", new object[] { });
            query += string.Format(" FROM product_set AS a INNER JOIN product_m AS p ON a.child_pcode = p.code WHERE a.parent_pcode = {0}", _pcode);

            DataTable dt = _db.GetDataTable(query, true, false);
            if (dt == null || dt.Rows.Count == 0) { return; }

            double _changeQty;

            foreach (DataRow row in dt.Rows)
            {
                int _childCode;
                _childCode = (int)row["child_pcode"];

                _changeQty = (double)row["child_qty"] * _qty_old;
                SoUnpaidCurrentTable.UpdateQty(m_db, _childCode, _changeQty * -1, _iocode, _bShopYn);
            }
        }
        #endregion

        /// <summary>
        /// 문서번호(midx)로 ocode 거래처 코드 구하기
        /// </summary>
        /// <param name="_iMidx"></param>
        /// <returns></returns>
        private int GetMstOcode(MjLib.DB.Database _db, int _iMidx)
        {
            // Falls back to 1 when the header has no row, so ledger updates for such a line go to
            // ocode 1. A DBNull ocode throws in int.Parse. The query runs on GVar.Db.
            int nRtvOcode = 1;
            string sQuery = string.Empty;

            sQuery = "SELECT a.ocode";
            sQuery = sQuery + " FROM " + this.MST_TABLE_NAME + " AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx = " + _iMidx.ToString();
            DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                nRtvOcode = int.Parse(dt.Rows[0]["ocode"].ToString());
            }

            return nRtvOcode;
        }

        #region 송장자료 관련
        public bool AddSaleOrderInvoice(DataRow _detRow)
        {
            // Creates a placeholder invoice row for a sale line. The key comes from midx and seq,
            // and the product name, code and quantity are copied. The consignee, shipper and
            // remark fields stay empty and caltype is 0. Only exactly zero affected rows counts as
            // failure.
            StringBuilder rowText = new StringBuilder();

            string queryInsert = "INSERT INTO sale_ord_d_invoice (";
            queryInsert += "sdmidx, sdseq, consignee, con_zipcode, con_addr, con_phone1, con_phone2, pname, pcode, qty, remarks, caltype, shipper, ship_addr, ship_phone";
            queryInsert += ") VALUES (";

            m_db.InsertAppendN(rowText, _detRow[MAST_CODE]);
            m_db.InsertAppendN(rowText, _detRow[DET_SEQ]);
            m_db.InsertAppendA(rowText, string.Empty);
            m_db.InsertAppendA(rowText, string.Empty);
            m_db.InsertAppendA(rowText, string.Empty);
            m_db.InsertAppendA(rowText, string.Empty);
            m_db.InsertAppendA(rowText, string.Empty);
            m_db.InsertAppendA(rowText, _detRow["pname"]);
            m_db.InsertAppendN(rowText, _detRow["pcode"]);
            m_db.InsertAppendN(rowText, _detRow["qty"]);
            m_db.InsertAppendA(rowText, string.Empty);
            m_db.InsertAppendN(rowText, 0);
            m_db.InsertAppendA(rowText, string.Empty);
            m_db.InsertAppendA(rowText, string.Empty);
            m_db.InsertAppendA(rowText, string.Empty);
            queryInsert += rowText.ToString();
            queryInsert += ")";

            if (m_db.ExecuteNonQuery(queryInsert) == 0)
            {
                return false;
            }

            return true;
        }

        public bool DeleteSaleOrderInvoice(int _midx, int _seq)
        {
            // Removes the line's invoice row; zero or fewer deleted rows returns false.
            if (m_db.ExecuteDeleteN("sale_ord_d_invoice", "sdmidx", _midx, "sdseq", _seq) <= 0)
            {
                return false;
            }

            return true;
        }
        #endregion
    }


}
