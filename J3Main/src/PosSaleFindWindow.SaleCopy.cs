/*
 * Backs the sale-search window's actions for copying a sale, checking for hidden products and
 * validating a cash-receipt issue, along with helpers that build the sale-list SQL and look up
 * receivables and card approval data. A copy starts in btnSaleCopy_Click, which screens the
 * focused grid row and then calls SaleCopy_New. SaleCopy_New reads the master through GetSaleMast
 * and the details through GetSaleDet, both of which rewrite date, user and optionally price fields
 * in memory. It then inserts a new master, repoints the detail rows to the new key and inserts
 * them. If the detail insert fails, RollBackCopySale deletes the detail rows by the new key and
 * removes the empty master. ResultMasterIdx and M_iReceiveType are written by the click handlers
 * and the validator, and m_bIsCopyNowPrice decides whether current prices replace the stored ones.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using J3Main.DbObject;
using J3Main.Properties;

using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// PosSaleFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSaleFindWindow : Window
    {
        /// <summary>
        /// 판매전표 복사시, 수신전표를 자동생성
        /// </summary>
        private string AssignDealNum_recv(DataRow _dtRow)
        {
            // Builds the next receive slip number for the row's office and date from four parts:
            // the date as yyMMdd, a three-digit sequence, the letter R and the two-digit user
            // code. The sequence is the highest existing one plus one; e.g. if the highest is
            // '007', the sequence becomes 8, and with user code 5 the number ends in '008R05'.
            int iDealSeq = 0;
            DateTime dDealDate = (DateTime)_dtRow["dealdate"];
            int iOfficeCode = (int)_dtRow["ocode"];

            string sSQL = string.Empty;
            // SUBSTRING is 1-based, so positions 7 to 9 skip the six date digits. MAX compares
            // these as strings, which matches numeric order only because they are zero-padded to
            // three digits.
            sSQL = "SELECT MAX(SUBSTRING(dealnum_recv, 7, 3)) AS dealseq FROM receive ";
            sSQL += string.Format(" WHERE dealdate = '{0}'", dDealDate.ToString("yyyy-MM-dd"));
            sSQL += string.Format(" AND ocode = {0}", iOfficeCode);
            sSQL += " AND dealnum_recv is not null";
            DataRow drRow = GVar.Db.GetDataRow(sSQL);

            // With no numbered receive on that date and office, MAX returns NULL, which prints as
            // an empty string, so the sequence starts at 1.
            if (drRow["dealseq"].ToString() == string.Empty)
            {
                iDealSeq = 1;
            }
            else
            {
                iDealSeq = GMod.ConvertToInt(drRow["dealseq"].ToString()) + 1;
            }
            // D3 pads to at least three digits, so a sequence of 1000 prints as four digits. D2
            // turns user code 5 into '05'.
            return dDealDate.ToString("yyMMdd") + iDealSeq.ToString("D3") + "R" + string.Format("{0:D2}", GVar.LoginUser.UserCode);
        }

        private string GetSelectSql(string _sWHERE)
        {
            // Returns a full MySQL statement for the sale list. An inner query joins the sale
            // master and detail with customer, product and lookup tables, and an outer select
            // numbers its rows into mkey through the @RNUM user variable. Columns and joins switch
            // on ConfigDB add-on flags, so the column set differs per configuration.
            string sSQL = string.Empty;
            string sProjectManageFrom = string.Empty;
            string sTableSale = "sale_m";
            string sTableSaleDet = "sale_d";

            // Every join in this statement closes one nested parenthesis. Each optional add-on
            // that later appends a LEFT JOIN therefore adds one opening parenthesis here, matched
            // by the ')' after its join.
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // from 문 프로젝트관리에 따라 프로젝트 테이블 변경
                sProjectManageFrom += "(";
            }

            if (GVar.ConfigDB.AddonSoltelio == true)
            {
                sProjectManageFrom += "(";
            }

            // @RNUM is reset to 0 by the cross-joined '(select @RNUM:=0)' at the end, so mkey runs
            // 1, 2, 3 over the returned rows. The outer alias 'a' refers to the derived table, not
            // to sale_m.
            sSQL += "SELECT @RNUM:=@RNUM + 1 AS mkey, a.*";
            sSQL += ", a.dealnum AS sort_receipt"; 

            sSQL += " FROM (";

            sSQL += "SELECT ";

            sSQL += " a.midx, a.dealseq, a.dealnum, a.ccode, a.ocode, a.dealdate, a.receipt_yn";
            sSQL += ", a.remarks as slip_bigo"; // 전표 비고
            sSQL += ", a.email_send_date";             // 조회창에 전자계산서발행일자 추가

            // The POS setting is stored as the text of a bool. Only the text 'True' enables
            // grouping, and a missing value defaults to 'False'.
            Boolean bIntegratePL = GMod.GetUserConfig("PosSetUpWindow", 1)
                                    .GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString();

            if (bIntegratePL)
            {
                // In grouped mode, detail lines that share the GROUP BY keys collapse into one
                // line. Quantities and amounts are summed, and audit fields and seq take the
                // lowest value. E.g. two lines for the same product at the same price, with qty 2
                // and 3, become one line with qty 5.
                sSQL += ", MIN(a.data_created) as data_created";
                sSQL += ", MIN(b.data_created) AS data_created_d, MIN(b.data_creator) AS data_creator_d, MIN(b.data_updated) AS data_updated_d, MIN(b.data_updater) AS data_updater_d";
                sSQL += ", MIN(b.seq) as seq, b.charge_code, b.pname, b.pnorm, SUM(b.qty) as qty, b.price, SUM(b.sup_amt) as sup_amt, SUM(b.vat) as vat, SUM(b.dc) as dc, SUM(b.tot_amt) as tot_amt, b.remarks, b.tax_type";
                sSQL += ", SUM(b.box_qty) as box_qty, SUM(b.pce_qty) as pce_qty, SUM(b.bowl_qty) as bowl_qty";

                // 박스단가
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    sSQL += " , b.box_price";
                }
            }
            else
            {
                sSQL += ", a.data_created";
                sSQL += ", b.data_created AS data_created_d, b.data_creator AS data_creator_d, b.data_updated AS data_updated_d, b.data_updater AS data_updater_d";
                sSQL += ", b.seq, b.charge_code, b.pname, b.pnorm, b.qty, b.price, b.sup_amt, b.vat, b.dc, b.tot_amt, b.remarks, b.tax_type";
                sSQL += ", b.box_qty, b.pce_qty, b.bowl_qty";

                // 박스단가
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    sSQL += " , b.box_price";
                }
            }

            sSQL += ", d.code1 AS cust_code1, d.code2 AS cust_code2, d.biztype AS cust_biztype, d.comp_name, d.comp_alias, d.ceo_name AS cust_ceo_name";
            sSQL += ", d.comp_sn AS cust_comp_sn, d.addr_m AS cust_addr_m, d.addr_d AS cust_addr_d, d.telno AS cust_telno, d.biz_status AS cust_biz_status";
            sSQL += ", d.biz_item AS cust_biz_item, d.hpno AS cust_hpno, d.faxno AS cust_faxno, d.email AS cust_email";
            sSQL += ", d.cust_cate_code, d.cust_cate2_code, d.cust_cate3_code, d.remarks AS cust_remarks, d.cur_recvbl, d.print_recvbl, '' AS print_recvbl_state";
            sSQL += ", d.bankbook_code_sale";
            
            sSQL += ", e.code AS prod_code, e.code1 AS prod_code1, e.code2 AS prod_code2, e.pce_bcode1 AS prod_bcode, e.unit AS prod_unit, e.remarks AS prod_remarks";

            // 이력번호 출력을 위한 제품원장 LOT번호 참조
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sSQL += " , e.cp2201_lot";
            }

            // 색상명
            if (GVar.ConfigDB.AddonSoltelio)
            {
                sSQL += " , e.color_name, e.prod_wt";
                // distr_yn is 1 when the product has a product_distribute row and 0 otherwise. It
                // depends on the distr LEFT JOIN, which is added under the same flag.
                sSQL += ", IF(distr.pcode is null, 0, 1) AS distr_yn";
            }

            sSQL += ", f.loadplace As prod_loadplace";
            sSQL += ", m.name AS prod_category_name";
            sSQL += ", g.name AS cust_cate_name";
            sSQL += ", h.name AS cust_cate2_name";
            sSQL += ", i.name AS cust_cate3_name";
            sSQL += ", j.name AS charge_name";
            sSQL += ", k.qty AS current_qty";

            // 프로젝트 관리 사용
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                sSQL += ", b.gcode, l.const_name, CONCAT('[', b.gcode, '] ', l.const_name) AS const_alias";
                sSQL += ",l.cust_charge_name AS const_cust_charge_name, l.hpno AS const_hpno, l.faxno AS const_faxno, l.remarks AS const_remarks";
                sSQL += ", l.email AS const_email";
                sSQL += ", l.addr_m AS const_addr_m, l.addr_d AS const_addr_d";
            }

            // CONCAT gives e.g. 'ABC [100]' for alias 'ABC' and code1 '100', and returns NULL if
            // either part is NULL.
            sSQL += ", CONCAT(d.comp_alias, ' ', '[', d.code1, ']') AS cust_alias";

            if (GVar.ConfigDB.AddonPointManage == true)
            {
                // Adding 0.0 to the text '0' makes MySQL return a numeric zero, so savepoint and
                // usepoint come back as numeric columns with the value 0.
                sSQL += ", '0' + 0.0 AS savepoint, '0' + 0.0 AS usepoint";
            }

            // CMS 추가
            if (GVar.ConfigDB.AddonCMSLink == true)
            {
                sSQL += ", d.cms_bankcode, d.cms_acntnumber, d.cms_accountholder";
            }

            sSQL += ", maker.name AS maker_name, e.maker_code";

            //공통 사용자필드
            sSQL += ", e.user_define1";
            sSQL += ", e.user_define2";
            sSQL += ", e.user_define3";
            sSQL += ", e.user_define4";
            sSQL += ", e.user_define5";
            sSQL += ", e.user_define6";
            sSQL += ", e.user_define7";
            sSQL += ", e.user_define8";
            sSQL += ", e.user_define9";
            sSQL += ", e.user_define10";

            //담당자
            sSQL += ", c.name AS creator_name";

            // 카테고리 코드
            sSQL += ", m.code2 AS cate_code";
            
            // 창고명
            sSQL += ", sh.name AS storehouses_name";

            sSQL += ", m.cate2_name AS prod_category_name2";

            //시리얼 번호
            if (GVar.ConfigDB.AddonSerialManager)
            {
                // Serial numbers come back as an empty text column; this query does not fill them.
                sSQL += ", '' AS serialno";
            }

            // 카드 검색을 위해 서명인식ID 추가
            sSQL += ", a.sign_nidx";
            sSQL += ", j.hpno AS charge_hp_no";
            // 담당자 HP 정보 추가.
            sSQL += ", c.hpno AS creator_hp_no";

            if (GVar.ConfigDB.AddonMarsaYn)
                sSQL += ", d.memo2";

            sSQL += ", d.memo";
            sSQL += ", '' as number ";
            sSQL += " FROM ";

            // Each join is wrapped in nested parentheses. The 13 opened here are closed by the 13
            // fixed joins that follow: b, d, e, f, m, g, h, i, j, c, maker, k and sh. The optional
            // prefix opens one more per optional join, so adding or removing a join means
            // adjusting this count.
            sSQL = sSQL + sProjectManageFrom + "(((((((((((((" + sTableSale + " AS a";

            // These inner joins drop any detail line whose customer, product, office product row,
            // category, employee or maker lookup is missing, so such lines never appear in the
            // list.
            sSQL = sSQL + " INNER JOIN " + sTableSaleDet + " AS b ON a.midx = b.midx)";
            sSQL += " INNER JOIN customers AS d ON a.ccode = d.code)"; //거래처테이블 정보
            sSQL += " INNER JOIN product_m AS e ON b.pcode = e.code)"; //제품테이블 정보(sample 제외)

            // product_d is matched on both product and office, so a product with no row for the
            // sale's office drops the line.
            sSQL += " INNER JOIN product_d AS f ON b.pcode = f.pcode AND a.ocode = f.ocode)"; //제품-지점 정보(sample 제외)
            sSQL += " INNER JOIN product_category m ON m.code = e.prod_cate_code)";

            sSQL += " INNER JOIN customer_category AS g ON d.cust_cate_code = g.code)";
            sSQL += " INNER JOIN customer_category2 AS h ON d.cust_cate2_code = h.code)";
            sSQL += " INNER JOIN customer_category3 AS i ON d.cust_cate3_code = i.code)";

            sSQL += " INNER JOIN employees AS j ON b.charge_code = j.code)";
            sSQL += " INNER JOIN employees AS c ON b.data_creator = c.code)"; //사원테이블 정보

            sSQL += " INNER JOIN product_maker AS maker ON e.maker_code = maker.code)";

            // 재고수량 확인
            // WMS 사용시 게시판으로 만든 매출 목록에서의 sql생성 부하를 덜기 위해서 지점코드를 와일드카드 한 서브쿼리로 유지 한다
            if (GVar.ConfigDB.AddonWms)
            {
                
                // Stock is summed per product, office and warehouse before the join, which gives
                // at most one k row per detail line. Because the office filter sits in the ON
                // clause, lines without stock still appear, with a NULL current_qty.
                sSQL = sSQL + " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";

                sSQL = sSQL + " GROUP BY a.pcode, a.ocode, a.scode) AS k ON (b.pcode = k.pcode AND"; //창고별로 재고 달라야해서 추가
                sSQL = sSQL + " b.scode = k.scode AND"; //창고별로 재고 달라야해서 추가
                // The office comes from the logged-in user, not from the sale's ocode. The double
                // parenthesis closes both the ON condition and one nesting level.
                sSQL = sSQL + " k.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            }
            else
            {
                // Here stock_current is joined directly, so if it holds several rows for the same
                // product, warehouse and office, the detail line appears once per row.
                sSQL = sSQL + " LEFT JOIN stock_current AS k ON (b.pcode = k.pcode AND"; //창고별로 재고 달라야해서 추가
                sSQL = sSQL + " b.scode = k.scode AND"; //창고별로 재고 달라야해서 추가
                sSQL = sSQL + " k.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            }

            // 프로젝트관리 사용
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                sSQL += " LEFT JOIN constrt AS l ON (b.gcode = l.code))";
            }

            if (GVar.ConfigDB.AddonSoltelio == true)
            {
                sSQL += " LEFT JOIN product_distribute AS distr ON (b.pcode = distr.pcode))";
            }

            sSQL += " LEFT JOIN storehouses AS sh ON b.scode = sh.code)";

            // The caller's WHERE text is placed after every join and before GROUP BY, so it must
            // start with its own space and keyword, or be empty to return every row.
            sSQL += _sWHERE;

            // 동일상품 한건 처리
            if (bIntegratePL)
            {
                // The non-aggregated columns listed here decide which lines merge. Because b.price
                // and b.remarks are among them, the same product at two different prices stays on
                // separate lines.
                sSQL += " GROUP BY a.midx, a.dealseq, a.dealnum, a.ccode, a.ocode, a.dealdate, a.receipt_yn, a.remarks";
                sSQL += " , b.charge_code, b.pname, b.pnorm, b.price, b.remarks, b.tax_type, d.code1, d.code2, d.biztype, d.comp_name, d.comp_alias, d.ceo_name, d.comp_sn, d.addr_m";
                sSQL += " , d.addr_d, d.telno, d.biz_status, d.biz_item, d.hpno, d.faxno, d.email, d.cust_cate_code, d.cust_cate2_code, d.cust_cate3_code, d.remarks, d.cur_recvbl, d.print_recvbl";
                sSQL += " , d.bankbook_code_sale, e.code, e.code1, e.code2, e.pce_bcode1, e.unit, e.remarks, f.loadplace, m.name, g.name, h.name, i.name, j.name, k.qty, d.comp_name, d.code1, maker.name, e.maker_code, e.user_define1 ";
                sSQL += " , sign_nidx";
                sSQL += ", a.email_send_date";
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    sSQL += " , b.box_price";
                }
                // 이력번호 출력을 동일상품 한건 처리인 경우 group by절에 추가한다
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    sSQL += " , e.cp2201_lot";
                }
            }

            // Closes the derived table and cross-joins the one-row variable initializer, which
            // leaves the row count unchanged.
            sSQL += " ) AS a, (select @RNUM:=0) AS b";

            return sSQL;
        }


        /// <summary>
        /// 판매내역복사(원본은 그대로 보관함 현재단가로)
        /// _iSaleMidx 원본 판매전표 마스터키
        /// 성공:판매마스터 MidX, 실패:-1
        /// </summary>
        private int SaleCopy(int _iSaleMidx)
        {
            // Copies one sale using per-row detail inserts and a progress dialog, and returns the
            // new master key or -1. A failure in reading or validating the master returns -1
            // before any insert. A detail failure triggers RollBackCopySale after the new master
            // already exists.
            int iNewSaleMidx = -1;
            DataTable dtSaleMst;
            DataTable dtSaleDet;
            SaleMstTable dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);


            // 원본 매출 필드값 가져오기
            dtSaleMst = GetSaleMast(_iSaleMidx);
            if (dtSaleMst == null)
            {
                return -1;
            }
            // DataTable.Copy duplicates the structure and rows, so the edits below work on a
            // separate table. The details are read next because GetSaleDet uses this already
            // edited master row's ocode for its cost lookups.
            dtSaleMst = dtSaleMst.Copy();

            // 원본 매출 필드값 가져오기
            dtSaleDet = GetSaleDet(_iSaleMidx, dtSaleMst.Rows[0], dbDet);
            if (dtSaleDet == null)
            {
                return -1;
            }
            dtSaleDet = dtSaleDet.Copy();

            // 원본 자료 반복 체크해서 저장
            if (!dbMst.IsValidInput(SaveMode.ADDNEW, dtSaleMst.Rows[0]))
            {
                if (dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            // SALE_M INSERT
            if (!dbMst.InsertRow(dtSaleMst.Rows[0], true))
            {
                return -1;
            }

            // The key is read from the same row that was inserted. Before the insert that row
            // holds the original sale's midx, so the new key is picked up only if InsertRow writes
            // it back into the row.
            iNewSaleMidx = (int)dtSaleMst.Rows[0]["midx"];

            // PosCloseKey의 SaleMidx 갱신
            dbMst.PosCloseKeyUpdate(iNewSaleMidx);

            // 진행창
            ProgressDialog pdChart = new ProgressDialog();
            // The progress maximum is the detail count, and Increase runs once at the start of
            // each iteration.
            pdChart.Show(Owner, "매출복사진행중..", (double)dtSaleDet.Rows.Count);

            // SALE_D INSERT - dbDet.IsValidInput(SaveMode.ADDNEW, dtSaleDet.Rows[i]) 는 시리얼 때문에 많은 시간을 잡아먹는다, 미리 체크후 넣어주자!
            for (int i = 0; i < dtSaleDet.Rows.Count; i++)
            {
                pdChart.Increase();

                // Each row is repointed to the new master key before it is inserted; without that
                // step it would carry the original sale's midx.
                DataRow drRowSaleDet = dtSaleDet.Rows[i];

                // 매출 마스터 키로 매출전표 midx 변경
                drRowSaleDet["midx"] = iNewSaleMidx;

                // 추가이익 입력 항목
                if (drRowSaleDet.Table.Columns.Contains("cost_self"))
                {
                    // The cost is recomputed the same way as in GetSaleDet, using the master's
                    // ocode, which GetSaleMast may have replaced with the customer's office.
                    drRowSaleDet["cost_self"] = dbDet.selectBuyprice(int.Parse(drRowSaleDet["pcode"].ToString()), int.Parse(dtSaleMst.Rows[0]["ocode"].ToString()));
                }

                // 데이터가 있다고 Data Setting
                drRowSaleDet.AcceptChanges();

                // 매출 상세전표 INSERT
                if (!InsertDetail(drRowSaleDet, dtSaleMst.Rows[0], dbDet)) // 원본 전표 ROW
                {
                    // 진행창 닫기
                    pdChart.Close();
                    // 알림
                    MessageBox.Show("처리도중 오류가 발생했습니다. 처리된 자료를 원위치(롤백)시킵니다.\n\n확인버튼 클릭후 잠시만 기다려 주십시오", Properties.Resources.Str01055);

                    // 롤백 처리작업
                    if (!RollBackCopySale((int)dtSaleMst.Rows[0]["midx"], dtSaleMst, dtSaleDet, dbMst, dbDet))
                    {
                        // The rollback deletes by the new master key and walks every detail seq,
                        // including rows that had not yet been inserted when the failure happened.
                        // This message shows only when it stops early.
                        MessageBox.Show("롤백도중 오류가 발행했습니다.\n\n매출전표등록창에서 해당건을 직접삭제바랍니다.", Properties.Resources.Str01055);
                    }

                    return -1;
                }
            }

            // 진행창 닫기
            pdChart.Close();

            // 최종 성공 완료
            return iNewSaleMidx;
        }

        /// <summary>
        /// PosSaleFindWindow :: SaleCopy <- 속도 개선 프로젝트
        /// </summary>
        private int SaleCopy_New(int _iSaleMidx)
        {
            // Follows the same flow as SaleCopy up to the master insert, then repoints all detail
            // rows at once and passes the whole table to InsertTable in a single call. A wait
            // dialog replaces per-row progress. It returns the new key, or -1, and runs the same
            // rollback on a detail failure.
            int iNewSaleMidx = -1;
            DataTable dtSaleMst;
            DataTable dtSaleDet;
            SaleMstTable dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            // 원본 매출 필드값 가져오기
            dtSaleMst = GetSaleMast(_iSaleMidx);
            if (dtSaleMst == null)
            {
                return -1;
            }
            dtSaleMst = dtSaleMst.Copy();

            // 원본 매출 필드값 가져오기
            dtSaleDet = GetSaleDet(_iSaleMidx, dtSaleMst.Rows[0], dbDet);
            if (dtSaleDet == null)
            {
                return -1;
            }
            dtSaleDet = dtSaleDet.Copy();

            // 원본 자료 반복 체크해서 저장
            if (!dbMst.IsValidInput(SaveMode.ADDNEW, dtSaleMst.Rows[0]))
            {
                if (dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            // SALE_M INSERT
            if (!dbMst.InsertRow(dtSaleMst.Rows[0], true))
            {
                return -1;
            }

            iNewSaleMidx = (int)dtSaleMst.Rows[0]["midx"];

            // PosCloseKey의 SaleMidx 갱신
            dbMst.PosCloseKeyUpdate(iNewSaleMidx);

            // 판매 전표 상세 테이블
            for (int i = 0; i < dtSaleDet.Rows.Count; i++)
            {
                // Every detail row gets the new key before insertion, so the rollback can find any
                // inserted line by that key and its seq.
                dtSaleDet.Rows[i]["midx"] = iNewSaleMidx;
            }
            // AcceptChanges marks all repointed rows Unchanged, with the new midx as their
            // original value.
            dtSaleDet.AcceptChanges();

            // 반복문이 도는 동안 안을 검사하면서 넣어준다! -> InsertTable
            // 진행창
            WaitDialog pdChart = new WaitDialog(this.Owner, "매출복사진행중..");

            // SALE_D INSERT - dbDet.IsValidInput(SaveMode.ADDNEW, dtSaleDet.Rows[i]) 는 시리얼 때문에 많은 시간을 잡아먹는다, 미리 체크후 넣어주자!
            if (!InsertTable(dtSaleDet, dtSaleMst.Rows[0]))
            {
                // 진행창 닫기
                pdChart.Close();
                // Focus returns to this window after the wait dialog closes, on both the failure
                // and the success path.
                this.Focus();

                // 알림
                MessageBox.Show("처리도중 오류가 발생했습니다. 처리된 자료를 원위치(롤백)시킵니다.\n\n확인버튼 클릭후 잠시만 기다려 주십시오", Properties.Resources.Str01055);

                // 롤백 처리작업
                if (!RollBackCopySale((int)dtSaleMst.Rows[0]["midx"], dtSaleMst, dtSaleDet, dbMst, dbDet))
                {
                    MessageBox.Show("롤백도중 오류가 발행했습니다.\n\n매출전표등록창에서 해당건을 직접삭제바랍니다.", Properties.Resources.Str01055);
                }

                return -1;
            }

            // 진행창 닫기
            pdChart.Close();
            this.Focus();

            // 최종 성공 완료
            return iNewSaleMidx;
        }

        // 원본매출 마스터 테이블 가져오기
        private DataTable GetSaleMast(int _iKey)
        {
            // Loads the master row with creator and updater names, then rewrites it in memory as a
            // new sale dated DateTime.Today, with the logged-in user as creator and updater. Only
            // Rows[0] is edited, and the midx filter selects a single master.
            DataTable dtSaleMst = null;

            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*");
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");

            // 거래처 본사코드가 지점코드가 되야 하는경우 사용
            if (GVar.ConfigDB.AddonUniqueSilver)
                sb.Append(", c.ocode AS c_ocode");

            sb.AppendFormat(" from {0} as s", "sale_m");
            // Because these are inner joins, a master whose updater or creator code has no
            // employee row returns no rows.
            sb.Append(" inner join employees as e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees as e2 on s.data_creator=e2.code");

            // 거래처를 인서트 시킬때 지점코드가 거래처 본사코드로 변경될수 있도록
            if (GVar.ConfigDB.AddonUniqueSilver)
                sb.Append(" inner join customers as c on s.ccode = c.code");

            sb.AppendFormat(" where s.midx = {0}", _iKey);

            string sSQL = sb.ToString();
            dtSaleMst = GVar.Db.GetDataTable(sSQL);
            if (dtSaleMst == null)
            {
                return null;
            }

            // 필드값 변경
            dtSaleMst.Rows[0]["dealdate"] = DateTime.Today;
            dtSaleMst.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            dtSaleMst.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            dtSaleMst.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            dtSaleMst.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;
            // 지점코드를 거래처 본사코드로 인서트
            if (GVar.ConfigDB.AddonUniqueSilver)
                dtSaleMst.Rows[0]["ocode"] = dtSaleMst.Rows[0]["c_ocode"];

            // With AddonUniqueSilver on, the copy's ocode has just been replaced by the customer's
            // own office code, taken from c_ocode.
            return dtSaleMst;
        }

        // 원본매출 상세 테이블 가져오기
        private DataTable GetSaleDet(int _iKey, DataRow _dtRowMst, SaleDetTable _dbDet)
        {
            // Loads the detail lines in seq order together with product, employee and warehouse
            // fields and the customer's pricing fields as they are now. Each row is then prepared
            // for insertion. price_no, dcrate and vattype come from the current customer record,
            // for CustChangePrice when copying at current prices.
            DataTable dtSaleDet = null;

            StringBuilder sb = new StringBuilder();
            sb.Append("select a.*");
            sb.Append(", p.code1 AS pcode1, p.packqty");
            sb.Append(", e.name AS charge_name");
            sb.Append(", s.name AS sname");
            sb.Append(", p.pce_bcode1");
            sb.Append(", p.set_yn");

            // 현재거래처정보의 단가및 할인율 복사옵션
            sb.Append(", b.ocode, b.ccode, b.dealdate, c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.vattype");

            sb.AppendFormat(" from {0} as a", "sale_d");
            sb.Append(" inner join product_m as p on a.pcode=p.code");
            sb.Append(" inner join employees as e on a.charge_code=e.code");
            sb.Append(" inner join storehouses as s on a.scode=s.code");
            // Joining sale_m again adds the original master's ocode, ccode and dealdate to each
            // detail row.
            sb.AppendFormat(" inner join {0} as b on a.midx = b.midx", "sale_m");
            sb.Append(" inner join customers as c on b.ccode=c.code");
            sb.AppendFormat(" where a.midx = {0}", _iKey);
            sb.Append(" order by a.seq");

            string sSQL = sb.ToString();

            dtSaleDet = GVar.Db.GetDataTable(sSQL);
            if (dtSaleDet == null)
            {
                return null;
            }

            // 현재단가에 대한 처리
            for (int i = 0; i < dtSaleDet.Rows.Count; i++)
            {
                // Each row is edited in place. The user fields are set after any price change, so
                // the copy is attributed to the logged-in user.
                DataRow drRowDet = dtSaleDet.Rows[i];

                // 현재단가로 복사할때 체크되어 있으면 현재단가로 Get하기
                if (m_bIsCopyNowPrice == true) CustChangePrice(drRowDet);

                // 시리얼 중복때문에 위치 변경
                drRowDet["data_creator"] = GVar.LoginUser.UserCode;
                drRowDet["data_updater"] = GVar.LoginUser.UserCode;

                // 추가이익 입력 항목
                if (drRowDet.Table.Columns.Contains("cost_self"))
                {
                    // The cost uses the master row passed in, so its ocode is the one left after
                    // any office replacement in GetSaleMast.
                    drRowDet["cost_self"] = _dbDet.selectBuyprice(int.Parse(drRowDet["pcode"].ToString()), int.Parse(_dtRowMst["ocode"].ToString()));
                }

                // Marks the edited row Unchanged, so the table no longer reports these edits as
                // pending changes.
                drRowDet.AcceptChanges();
            }

            return dtSaleDet;
        }

        // 매출자료 상세 추가
        private bool InsertDetail(DataRow _dRow, DataRow _dRMst, SaleDetTable _dbDet)
        {
            // Validates one detail row for an add and shows the stored message, or a generic
            // resource text if there is none. It then inserts through the TableBase InsertRow
            // overload that takes both the detail and its master row. Returns false on either
            // failure, so the caller rolls back.
            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _dRow))
            {
                if (_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    return false;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                    return false;
                }
            }

            if (!((TableBase)_dbDet).InsertRow(_dRow, _dRMst, true, false)) return false;

            return true;
        }

        // 롤백
        private bool RollBackCopySale(int _midx, DataTable _dtSaleMst, DataTable _dtSaleDet, SaleMstTable _dbMst, SaleDetTable _dbDet)
        {
            // Collects each detail seq first. For each seq it checks IsValidDelete, deletes by
            // master key and seq, and logs each successful delete under POS_COPY_ROLLBACK. A
            // failed validity check returns false at once and leaves earlier deletions in place. A
            // DeleteRow that returns false is passed over without a log entry.
            string[] ArrSeq = new string[_dtSaleDet.Rows.Count];
            int iCnt = 0;
            for (int i = 0; i < _dtSaleDet.Rows.Count; i++)
            {
                ArrSeq[iCnt++] = _dtSaleDet.Rows[i]["seq"].ToString();
            }

            for (int i = 0; i < ArrSeq.Length; i++)
            {
                if (!_dbDet.IsValidDelete(_midx.ToString(), ArrSeq[i]))
                {
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return false;
                }

                if (_dbDet.DeleteRow(_midx.ToString(), ArrSeq[i], true))
                {
                    // The log pairs the master with the detail row at the same index as the seq
                    // just deleted.
                    _dbDet.WriteDeletedLog(_dtSaleMst.Rows[0], _dtSaleDet.Rows[i], false, DataInputPath.POS_COPY_ROLLBACK);
                }
            }

            // Runs only after every detail delete has been attempted, so the master is removed
            // last.
            _dbMst.DeleteEmptyMaster(_midx);

            return true;
        }

        /// <summary>
        /// 원전표내역을 그대로 두고 동일한 새로운 매출 전표를 생성
        /// </summary>
        private void btnSaleCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies the focused sale as a new sale after several checks and a confirmation. On
            // success it stores the new key in ResultMasterIdx and sets DialogResult.
            int ixMidx;
            double dAmt;

            // 선택된 행이 없는 경우
            int iFocusRowHandle = dataview.FocusedRowHandle;
            // A negative handle means no data row has focus.
            if (iFocusRowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView drvSelect = dataGrid1.GetRow(iFocusRowHandle) as DataRowView;
            if (drvSelect == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // 숨김 상품 체크 해제 옵션이 켜져있을때 체크한다.
            if (GVar.ConfigDB.AddonZalletra563Yn == true && m_bIsHideProdCopyNo == true)
            {
                if (IsValidProdNoneHide() == false) { return; }
            }

            // ResultMasterIdx holds the source key until the copy succeeds, so after a failure it
            // still points at the original sale.
            ResultMasterIdx = (int)drvSelect.Row["midx"];
            M_iReceiveType = int.Parse(drvSelect.Row["receivetype"].ToString());
            // The unboxing cast requires tot_amt to be a double column.
            dAmt = (double)drvSelect.Row["tot_amt"];

            // 매출 수신구분
            if (M_iReceiveType == 1)
            {
                // Receive type 1 rows are receivable payments, not sales, so copying them is
                // refused.
                MessageBox.Show("미수금 입금은 [판매복사] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // 마이너스 전표 처리방지
            if (dAmt < 0)
            {
                // A negative total is refused; a total of exactly 0 passes.
                MessageBox.Show("마이너스건은 [판매복사] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return;
            }

            string sMessage = string.Empty;
            if (m_bIsCopyNowPrice)
            {
                // The current-price warning is added to the start of the confirmation text only
                // when that option is on.
                sMessage = "판매복사 시 현재단가로 복사 설정이 되어 있습니다. " + Environment.NewLine +
                                    "해당 설정 체크 시 전표에 등록된 단가가 아닌 " + Environment.NewLine +
                                    "현재 단가로 복사됩니다. " + Environment.NewLine;
            }

            sMessage += "정말 판매복사를 하시겠습니까?";
            if (MjLib.MsgBox.ShowYesNo(sMessage, Properties.Resources.Str02763, false) == MessageBoxResult.No)
                return;

            // The wait cursor covers the synchronous copy and is restored before any result
            // message appears.
            this.Cursor = Cursors.Wait;
            ixMidx = SaleCopy_New(ResultMasterIdx);
            this.Cursor = Cursors.Arrow;

            if (ixMidx == -1)
            {
                MessageBox.Show("판매복사가 실패되었습니다.", Properties.Resources.Str01055);
                return;
            }

            MessageBox.Show("판매복사가 완료되었습니다.", Properties.Resources.Str01055);

            ResultMasterIdx = ixMidx;
            // Setting DialogResult closes a window shown with ShowDialog, after which the caller
            // can read the new key from ResultMasterIdx.
            DialogResult = true;

        }

        // 숨김 상품 복사 체크 확인
        private bool IsValidProdNoneHide()
        {
            // 현금영수증 코드(pcode 1)가 있는 경우 생략
            int[] pcodes = m_dtTable_det.DefaultView.ToTable(true, new string[] { "pcode" }).AsEnumerable().Select(s => s.Field<int>("pcode")).ToArray();
            // Takes the distinct pcodes from m_dtTable_det, drops pcode 1 and queries product_m
            // for hidden products among the rest. Returns true when nothing is left to check or
            // none of them is hidden. Otherwise it lists each hidden product as '[code1] name
            // norm' and returns false.
            int removeIndex = Array.IndexOf(pcodes, 1);
            // The list is distinct, so at most one entry equals 1, and removing that one index is
            // enough.
            if (removeIndex >= 0)
                pcodes = pcodes.Where((val, idx) => idx != removeIndex).ToArray();

            // When the only code was 1, or there were no rows, there is nothing to check and the
            // copy may go ahead.
            if (pcodes.Length == 0)
                return true;

            // The codes are ints, so the IN list holds only digits and commas; e.g. {3, 17}
            // becomes 'in (3,17)'.
            string sPCode = string.Join(",", pcodes);
            string sql = string.Format("select code1, name, norm from product_m where hidden = 1 and code in ({0})", sPCode);
            DataTable dt = GVar.Db.GetDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                string sMsg = Properties.Resources.Str07035 + "\n";

                foreach (DataRow dr in dt.Rows)
                {
                    sMsg += string.Format("\n[{0}] {1} {2}", dr[0], dr[1], dr[2]);
                }

                MjLib.MsgBox.ShowInformation(sMsg, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows a fixed help text for the window's actions, titled with the application product
        /// name.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation("◆결제변경\n" +
"   선택된 매출전표의 입금정보만 수정하는 기능입니다.\n\n" +
"◆현금영수증발행\n" +
"   선택된 매출전표의 현금결제된 건에 대한\n" +
"   현금영수증 추가발행 기능입니다.\n\n" +
"◆전체반품\n" +
"   선택된 매출전표의 내용을 수량 마이너스 및\n" +
"   입금정보 마이너스로 등록되는 기능입니다.\n\n" +
"◆반품후재등록\n" +
"   선택된 매출전표의 내용을 수량 마이너스 및\n" +
"   입금정보 마이너스 등록 처리 후 동일한 매출전표를\n" +
"   자동으로 화면에 띄어주는 기능입니다.\n" +
"   (매출일부수정, 판매추가/일부판매삭제 시 사용)\n\n" +
"◆판매복사\n" +
"   선택된 매출전표의 내용을 입금정보를 빼고\n" +
"   판매내역만 복사하는 기능입니다.\n\n" +
"◆미수금입금취소\n" +
"   선택된 미수금입금 내역을 취소하는 기능입니다.\n" +
"", GMod.GetApplicationProductName()
                );


        }

        /// <summary>
        /// 거래처 현재금액 구하기
        /// </summary>
        private string Get_cur(string _ccode, double _dTotal)
        {
            // Returns the customer's cur_recvbl minus the given total, as a string; e.g. 50000 and
            // 20000 give '30000'. If no customer row matches, the result is '0'.
            string sSQL;
            double dCurRecvbl = 0;

            // 미수금 정보 읽어옴
            sSQL = " SELECT cur_arrear, cur_recvbl FROM customers ";
            // int.Parse throws on a non-numeric code before any query runs and writes the code
            // into the SQL as plain digits.
            sSQL = sSQL + " WHERE code = " + int.Parse(_ccode).ToString();

            DataTable dt = GVar.Db.GetDataTable(sSQL);

            if (dt.Rows.Count > 0)
            {
                dCurRecvbl = double.Parse(dt.Rows[0]["cur_recvbl"].ToString()) - _dTotal;
            }

            return dCurRecvbl.ToString();
        }

        /// <summary>
        /// _sAgreeno 기준으로 부가세(vat)와 할부정보(allot) 4 digit(ex. 0500:할부없음, 0503:3개월할부, 0506:6개월할부 등등..)
        /// </summary>
        /// <param name="_sAgreeno">승인번호</param>
        /// <param name="_dVat">부가세</param>
        /// <param name="_sAllot">할부(4 digit 문자열)</param>
        private void GetApprovalData(string _sAgreeno, out double _dVat, out string _sAllot)
        {
            // Looks up vat and allot in vanindata for an approval number. The outputs stay 0 and
            // '00' when nothing matches or the query returns null.
            string sSQL = string.Empty;
            DataTable dt = null;

            _dVat = 0;
            _sAllot = "00";

            // Null becomes an empty string. Backslashes and single quotes are doubled so the value
            // stays inside the quoted literal; e.g. O'1 becomes O''1.
            string sAgreeno = (_sAgreeno ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
            sSQL = "select vat, allot from vanindata where agreeno = '" + sAgreeno + "'";
            dt = GVar.Db.GetDataTable(sSQL);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The unboxing cast expects vat to come back as a double, and only the first
                // matching row is used.
                _dVat = (double)dt.Rows[0]["vat"];
                _sAllot = dt.Rows[0]["allot"].ToString();
            }
        }

        /// <summary>
        /// Runs validation, then confirmation, then CashRcpt, and stops without a message at any
        /// step that returns false. After success it shows a floating confirmation note and
        /// refreshes the list.
        /// </summary>
        private void btnCashRcpt_Click(object sender, RoutedEventArgs e)
        {
            // 현금영수증 유효성 체크
            if (CashRcptValidate() == false)
                return;

            if (MjLib.MsgBox.ShowYesNo("정말 선택한 현금입금건에 대해 [현금영수증]을 발행하시겠습니까?", Properties.Resources.Str02629, false) == MessageBoxResult.No) return;


            // 현금영수증 발행
            if (CashRcpt() == false)
                return;

            MjWpfForms.FloatMsg.Show("현금영수증이 발행 되었습니다.", false, 1000);

            // 새로고침
            RefreshSheet();
        }

        private bool CashRcptValidate()
        {
            // 기본 유효성 체크 Start
            string sSQL = string.Empty;
            // Checks that the focused row has receive rows a cash receipt can be issued for:
            // positive, uncancelled, and of deal type 0 or 2. Receive type 0 links them by the
            // sale key through dealidx; any other type treats the row's midx as the receive row's
            // own nidx. The row's key and receive type are stored in ResultMasterIdx and
            // M_iReceiveType.
            DataTable dt;

            int tempCount = 0;

            int iFocusRowHandle = dataview.FocusedRowHandle;
            if (iFocusRowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            DataRowView drvSelect = dataGrid1.GetRow(iFocusRowHandle) as DataRowView;
            if (drvSelect == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            // These fields are set even when validation fails later.
            ResultMasterIdx = (int)drvSelect.Row["midx"];
            M_iReceiveType = int.Parse(drvSelect.Row["receivetype"].ToString());

            sSQL = " select a.nidx, a.amount, a.submemo, a.dealdate from receive as a ";
            sSQL += " where";

            // 매출최초입금건
            if (M_iReceiveType == 0)
            {
                sSQL = sSQL + " a.dealidx = " + ResultMasterIdx.ToString();
            }
            // 과거미수금 입금건
            else
            {
                sSQL = sSQL + " a.nidx = " + ResultMasterIdx.ToString();
            }
            sSQL += " and a.dealtype in (0,2)";
            sSQL += " and a.amount > 0";
            sSQL += " and a.cancel_flag = 0";

            dt = GVar.Db.GetDataTable(sSQL);
            // A null table gets the cash-only message, much like an empty result does below.
            if (dt == null)
            {
                MessageBox.Show("현금입금만 [현금영수증]처리 가능합니다.", Properties.Resources.Str01055);
                return false;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    //이미 현금영수증이 발행된 건에 대한 체크
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        // With a single receive row, an issued-receipt label blocks at once;
                        // otherwise the past-date permission check applies.
                        if (dt.Rows.Count == 1)
                        {
                            // Any of these three submemo labels marks a receive that already has a
                            // cash receipt.
                            if (dr["submemo"].ToString() == "지출증빙" || dr["submemo"].ToString() == "소득공제"
                                || dr["submemo"].ToString() == "자진발급")
                            {
                                MessageBox.Show("이미 현금영수증이 발행 된 건 입니다.", Properties.Resources.Str01055);
                                return false;
                            }
                            // 매출전표중 과거 일자인 경우 권한이 없는 사용자라면 안나가져않는다.
                            else if (GVar.Auth.PosLimitCashrcpt == true && (DateTime)dr["dealdate"] < GMod.GetSeverTime())
                            {
                                // The date is compared with the server clock, and under
                                // PosLimitCashrcpt a receive dated before it is refused.
                                MjLib.MsgBox.ShowInformation("과거일자 전표의 현금영수증 발행권한이 없습니다.\n\n프로그램 관리자에게 사용권한에 대해 문의바랍니다.", "권한 제한");
                                return false;
                            }
                        }
                        else
                        {
                            if (dr["submemo"].ToString() == "지출증빙" || dr["submemo"].ToString() == "소득공제"
                                || dr["submemo"].ToString() == "자진발급")
                            {
                                // With several rows, issued rows are only counted, and each
                                // unissued row still goes through the past-date check.
                                tempCount++;
                            }
                            else
                            {
                                // 매출전표중 과거 일자인 경우 권한이 없는 사용자라면 안나가져않는다.
                                if (GVar.Auth.PosLimitCashrcpt == true && (DateTime)dr["dealdate"] < GMod.GetSeverTime())
                                {
                                    MjLib.MsgBox.ShowInformation("과거일자 전표의 현금영수증 발행권한이 없습니다.\n\n프로그램 관리자에게 사용권한에 대해 문의바랍니다.", "권한 제한");
                                    return false;
                                }
                            }
                        }
                    }

                    // Blocks only when every row is already issued; e.g. 3 rows with 2 issued
                    // pass, while 3 of 3 fail.
                    if (dt.Rows.Count > 1 && dt.Rows.Count == tempCount)
                    {
                        MessageBox.Show("이미 현금영수증이 발행 된 건 입니다.", Properties.Resources.Str01055);
                        return false;
                    }
                }
                else
                {
                    // No matching receive row means there is no positive cash or bank deposit to
                    // issue a receipt for.
                    MessageBox.Show("현금/통장입금만 [현금영수증]처리 가능합니다.", Properties.Resources.Str01055);
                    return false;
                }
            }

            // 기본 유효성 체크 End
            return true;
        }
    }
}
