using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;

namespace J3Main
{
    /// <summary>
    /// ShopMallManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShopMallManageUC : MdiChildCommon
    {
        #region 쇼핑몰미납처리

        // 상단 메뉴 버튼 클릭 : 쇼핑몰미납처리
        private void btnOutportFromSale_Click(object sender, RoutedEventArgs e)
        {
            // Returns before any dialog opens when OrdProc_MainIsValid reports false.
            if (!OrdProc_MainIsValid()) return;

            //-------------------------------------
            WaitDialog wd = new WaitDialog(Application.Current.MainWindow, "미납 유효성 체크중..");

            // Validation only counts eligible rows and writes nothing, so returning here leaves
            // the database untouched.
            if (!OutportFromSaleValid())
            {
                wd.Close();
                // Gives focus back to this control once the message box and the wait dialog are
                // gone.
                this.Focus();
                return;
            }

            wd.Close();
            // The wait cursor covers the whole synchronous batch. RefreshSheet_Ord then reloads
            // the grid so the cleared export codes become visible.
            this.Cursor = Cursors.Wait;
            OutportFromSaleBatch_Mast();
            this.Cursor = Cursors.Arrow;
            RefreshSheet_Ord();
        }

        // 선택한 자료에서 쇼핑몰미납처리시 데이타처리 유효성 체크
        private bool OutportFromSaleValid()
        {
            // iCheck counts the selected rows the batch would act on; zero means there is nothing
            // to process.
            int iCheck = 0;

            foreach (DataRowView nRow in dataGrid_Ord.SelectedItems)
            {
                // A row qualifies when its salestate differs from Str00491. This is the same test
                // the batch uses to skip rows, so both methods agree on which rows are eligible.
                if (nRow["salestate"].ToString() != Properties.Resources.Str00491)    // 완납
                {
                    // With AddonShopOrderManageYn on, only rows whose ocode equals the logged-in
                    // user's OfficeCode count. Example: user office 3 and rows with ocode 3 and 5
                    // give iCheck = 1. int.Parse throws if ocode is empty or not numeric.
                    if (GVar.ConfigDB.AddonShopOrderManageYn == true)
                    {
                        if (GVar.LoginUser.OfficeCode == int.Parse(nRow["ocode"].ToString()))
                        {
                            iCheck++;
                        }
                    }
                    else
                    {
                        iCheck++;
                    }
                }
            }

            // The message depends on the mode, so it mentions the office restriction only when
            // that restriction applies.
            if (iCheck == 0)
            {
                if (GVar.ConfigDB.AddonShopOrderManageYn == true)
                {
                    MessageBox.Show("선택한 주문자료 중 완납자료가 없거나\n타 사업장의 자료는 미납처리가 되지 않습니다.", Properties.Resources.Str01055);
                }
                else
                {
                    MessageBox.Show("선택한 주문자료 중 완납자료는 없습니다.", Properties.Resources.Str01055);
                }

                return false;
            }

            return true;
        }

        // 쇼핑몰미납처리시 주문자료 Update
        private void OutportFromSaleBatch_Mast()
        {

            // With an empty selection nothing is processed, but the completion float message below
            // still appears.
            if (dataGrid_Ord.SelectedItems.Count > 0)
            {
                int iCount = dataGrid_Ord.SelectedItems.Count;
                // The progress total is the number of selected rows. Increase is called once per
                // copied row, skipped rows included, so the bar reaches its total.
                double dTotalCount = double.Parse(iCount.ToString());
                ProgressDialog pd = new ProgressDialog();
                pd.Show(Owner, ("일괄미납처리중..."), dTotalCount);

                // Clone copies only the schema. Each selected row is then copied in by ItemArray,
                // so the loop works on a detached table rather than the grid's live selection,
                // which the later refresh replaces.
                DataTable copiedTable = m_dtTable_Ord.Clone();
                foreach (object objRow in dataGrid_Ord.SelectedItems)
                {
                    System.Data.DataRow nRow = ((DataRowView)objRow).Row;
                    copiedTable.Rows.Add(nRow.ItemArray);
                }

                // Rows are processed in descending od_id order.
                copiedTable.DefaultView.Sort = "od_id DESC";
                // ToTable with distinct = true and an empty column list keeps every column and
                // drops rows that are identical in all columns. A row selected twice is therefore
                // handled once.
                copiedTable = copiedTable.DefaultView.ToTable(true, new string[0]);

                foreach (DataRow drRow in copiedTable.Rows)
                {
                    // Progress advances before the skip test, so skipped rows also move the bar.
                    pd.Increase();

                    // Rows whose salestate equals Str00491 are left as they are, mirroring the
                    // validation count.
                    if (drRow["salestate"].ToString() == Properties.Resources.Str00491)    // 완납
                    {
                        continue;
                    }

                    // The office rule from validation is checked again per row, because validation
                    // only required at least one eligible row and never filtered the others.
                    if (GVar.ConfigDB.AddonShopOrderManageYn == true)
                    {
                        // The three steps run in a fixed order. Sale deletion runs only when
                        // detail loading succeeded. DelExportSale must read shopexport_code before
                        // UpdateExportCheck blanks it, otherwise the linked sale can no longer be
                        // found. The else branch follows the same order for every office.
                        if (GVar.LoginUser.OfficeCode == int.Parse(drRow["ocode"].ToString()))
                        {
                            // 쇼핑몰미납처리시 쇼핑몰상세내역 삭제
                            if (OutportFromSaleBatch_Det(drRow["midx"].ToString()) == true)
                            {
                                // 쇼핑몰미납처리시입금/판매자료삭제
                                DelExportSale(int.Parse(drRow["midx"].ToString()));

                                // 쇼핑몰미납처리시 주문자료 판매자료
                                UpdateExportCheck(drRow, string.Empty);
                            }
                        }
                    }
                    else
                    {
                        // 쇼핑몰미납처리시 쇼핑몰상세내역 삭제
                        if (OutportFromSaleBatch_Det(drRow["midx"].ToString()) == true)
                        {
                            // 쇼핑몰미납처리시입금/판매자료삭제
                            DelExportSale(int.Parse(drRow["midx"].ToString()));

                            // 쇼핑몰미납처리시 주문자료 판매자료
                            UpdateExportCheck(drRow, string.Empty);
                        }
                    }
                }

                // The progress dialog is closed only after every copied row has been visited.
                pd.Close();
            }

            // Shown even when nothing was selected, because it sits outside the selection check.
            FloatMsg.Show(Properties.Resources.Str04060, this);
        }

        // 쇼핑몰미납처리시 상세주문자료 삭제
        private bool OutportFromSaleBatch_Det(string _sMidx)
        {
            // 상세주문자료 DataTable 로드
            if (GetOutportFromSaleTable(_sMidx) == false) return false;

            // Detail rows are deleted through SaleOrderSubDetTable in SALE mode, keyed by midx,
            // seq and subseq.
            TableBase mTable = null;
            mTable = new SaleOrderSubDetTable(GVar.Db, BizMode.SALE);

            // Iterates m_dtTableOrdSub, which GetOutportFromSaleTable just filled for this midx.
            // The method returns true once the loop ends.
            for (int i = 0; i < m_dtTableOrdSub.Rows.Count; i++)
            {
                DataRow dr = m_dtTableOrdSub.Rows[i];
                mTable.DeleteRow(dr["midx"].ToString(), dr["seq"].ToString(), dr["subseq"].ToString(), false);
            }

            return true;
        }

        // 일괄미납처리시 판매상세내역 조회
        private bool GetOutportFromSaleTable(string _sMidx)
        {
            string strQuery = string.Empty;
            // The shared field is cleared first, so a failed load leaves null instead of the
            // previous order's rows.
            m_dtTableOrdSub = null;

            StringBuilder query = new StringBuilder();
            query.Append("SELECT s.*");
            query.AppendFormat(" FROM {0} s", "sale_ord_sd"); //판매주문서상세
            // Only dealtype 0 detail rows of the given midx are loaded. The midx text is placed
            // straight into the SQL, so callers pass the numeric midx taken from the grid row.
            query.AppendFormat(" WHERE s.midx={0} AND s.dealtype = 0", _sMidx); //판매주문서상세
            strQuery = query.ToString();
            m_dtTableOrdSub = GVar.Db.GetDataTable(strQuery, true, false);
            if (m_dtTableOrdSub == null) return false;
            // An order with no dealtype 0 details returns false. The batch then skips that order
            // completely: no sale deletion and no export-code reset.
            if (m_dtTableOrdSub.Rows.Count == 0) return false;

            return true;
        }
        #endregion

        #region 쇼핑몰 비상품(배송비,상품권,예치금 환불,특별할인) 판매 입력 DB

        // 쇼핑몰 완납주문시 입금전표생성
        private void SaveRecv(int _iSaleKey, DataRow nRow, DateTime _DestDate, int _iCharge_code = 0)
        {
            // The voucher is built on a copy of the m_dtTableRecTemp schema and inserted through
            // RecvPayTable.
            RecvPayTable mCharge = new RecvPayTable(GVar.Db);
            DataTable mTable = null;
            string strQuery;

            // A configuration value of "1" switches voucher creation off. The default "0" keeps it
            // on.
            if (GVar.ConfigDB.GetValue("쇼핑몰_완납시입금전표미생성", "0") == "1")
                return;

            // 쇼핑몰 카드코드 조회
            SetReceiptCode(int.Parse(nRow["ocode"].ToString()));

            // The bankbook fields are filled only for 무통장 orders and written to the voucher
            // further down.
            strQuery = string.Empty;
            DataTable mTable2 = null;
            string strBankbook_Code = string.Empty;
            string strBankBook_Name = string.Empty;

            // dDeliveryFee stays 0.0, so a 무통장 voucher always gets a fee of 0.
            double dDeliveryFee = 0.0;  // 배송비

            double savepoint = 0.0;     // 적립포인트

            // 입금 전표 생성
            if (nRow["pay_type"].ToString() == "무통장")
            {
                #region 입금통장 계정코드 조회
                // For 무통장 orders, s_app_no must hold a numeric bankbook nidx. Any other value ends
                // the method without a voucher.
                int iBankbookIdx;
                if (!int.TryParse(nRow["s_app_no"].ToString(), out iBankbookIdx)) return;

                strQuery = "SELECT a.nidx, a.bankcode, a.acntnumber, a.name";
                strQuery = strQuery + " FROM bankbook AS a ";
                strQuery = strQuery + " WHERE ";
                strQuery = strQuery + " a.nidx = " + iBankbookIdx.ToString();

                // A missing query result or an unknown bankbook nidx also ends the method without
                // a voucher.
                mTable2 = GVar.Db.GetDataTable(strQuery, true, false);
                if (mTable2 == null) return;

                if (mTable2.Rows.Count > 0)
                {
                    strBankbook_Code = mTable2.Rows[0]["nidx"].ToString();
                    strBankBook_Name = mTable2.Rows[0]["name"].ToString();
                }
                else
                {
                    return;
                }
                #endregion 입금통장 계정코드 조회
            }

            // If LoadDataReceipt has not run, there is no template and no voucher is written.
            if (m_dtTableRecTemp != null) mTable = m_dtTableRecTemp.Copy();
            if (mTable == null) return;

            double dCash = 0f;

            // Example: deposit_price 9000 and pay_price 10000 give dCash 9000; both equal to 10000
            // give 10000.
            if (double.Parse(nRow["deposit_price"].ToString()) != double.Parse(nRow["pay_price"].ToString()))
                dCash = double.Parse(nRow["deposit_price"].ToString());
            else
                dCash = double.Parse(nRow["pay_price"].ToString());

            // GetNewRow adds the single row used below. AcceptChanges marks it Unchanged, so the
            // later assignments show up as modifications of that row.
            mCharge.GetNewRow(mTable);
            mTable.Rows[0].AcceptChanges();
            DataRow dRow = mTable.Rows[0];

            // cur_recvbl is stored as the string returned by Get_cur: the customer's current
            // cur_recvbl minus (deposit_price + use_point). Example: 50000 − (9000 + 1000) gives
            // "40000". The two branches pass the same arguments.
            if (GVar.Db.DbUser == "custdb_a" || GVar.Db.DbUser == "custdb_b" || GVar.Db.DbUser=="custdb_c")
            {
                TableBase.ChangedAssign(dRow, "cur_recvbl", this.Get_cur(nRow["ccode"].ToString(), double.Parse(nRow["deposit_price"].ToString())+ double.Parse(nRow["use_point"].ToString())));
            }
            else
            {
                TableBase.ChangedAssign(dRow, "cur_recvbl", this.Get_cur(nRow["ccode"].ToString(), double.Parse(nRow["deposit_price"].ToString()) + double.Parse(nRow["use_point"].ToString())));
            }


            // ocode and ccode are parsed with int.Parse, so non-numeric values in the order row
            // throw.
            TableBase.ChangedAssign(dRow, "ocode", int.Parse(nRow["ocode"].ToString()));
            // A null deposit_time falls back to _DestDate. Otherwise the date part of deposit_time
            // is written as yyyy-MM-dd text.
            if (nRow["deposit_time"] == System.DBNull.Value)
                TableBase.ChangedAssign(dRow, "dealdate", _DestDate);
            else
                TableBase.ChangedAssign(dRow, "dealdate", Convert.ToDateTime(nRow["deposit_time"].ToString()).ToString("yyyy-MM-dd"));

            TableBase.ChangedAssign(dRow, "ccode", int.Parse(nRow["ccode"].ToString()));
            TableBase.ChangedAssign(dRow, "gcode", 0); // 그룹코드

            // Any pay_type other than 무통장 and 계좌이체 is recorded as dealtype 1, including 가상계좌, 페이코
            // and 간편결제.
            if (nRow["pay_type"].ToString() == "무통장")
                TableBase.ChangedAssign(dRow, "dealtype", 2); // 무통장
            else if (nRow["pay_type"].ToString() == "계좌이체")
                TableBase.ChangedAssign(dRow, "dealtype", 0); // 계좌이체
            else
                TableBase.ChangedAssign(dRow, "dealtype", 1); // 카드
            // amount holds the cash part only. dc is fixed at 0.
            TableBase.ChangedAssign(dRow, "amount", dCash);
            TableBase.ChangedAssign(dRow, "dc", 0);
            TableBase.ChangedAssign(dRow, "usepoint", double.Parse(nRow["use_point"].ToString()));
            // use_predeposit is assigned only for the DbUser values for which LoadDataReceipt adds
            // that column to the template.
            if(GVar.Db.DbUser == "custdb_a" || GVar.Db.DbUser == "custdb_b" || GVar.Db.DbUser == "custdb_c")
            {
                TableBase.ChangedAssign(dRow, "use_predeposit", double.Parse(nRow["use_predeposit"].ToString()));
            }
            // total is cash plus points used. Example: deposit_price 9000 and use_point 1000 give
            // 10000.
            TableBase.ChangedAssign(dRow, "total", double.Parse(nRow["deposit_price"].ToString()) + double.Parse(nRow["use_point"].ToString()));

            // 무통장 uses the cash point rate (type 0). The card, virtual-account and transfer types
            // use rate type 1 together with the code, name and fee that SetReceiptCode loaded. Any
            // other pay_type gets no fee or subcode, and savepoint stays 0.
            if (nRow["pay_type"].ToString() == "무통장")
            {
                savepoint = GetSavePoint(nRow["ccode"].ToString(), dCash, 0);

                TableBase.ChangedAssign(dRow, "fee", dDeliveryFee);
                TableBase.ChangedAssign(dRow, "bankbook_code", strBankbook_Code);
                TableBase.ChangedAssign(dRow, "subcode", strBankbook_Code);
                TableBase.ChangedAssign(dRow, "submemo", strBankBook_Name);
            }
            else if (nRow["pay_type"].ToString() == "카드" || nRow["pay_type"].ToString() == "페이코" || nRow["pay_type"].ToString() == "간편결제")
            {
                savepoint = GetSavePoint(nRow["ccode"].ToString(), dCash, 1);

                TableBase.ChangedAssign(dRow, "fee", m_dShopCardFee);
                TableBase.ChangedAssign(dRow, "card_code", m_sShopCardCode);
                TableBase.ChangedAssign(dRow, "subcode", m_sShopCardCode);
                TableBase.ChangedAssign(dRow, "submemo", m_sShopCardText);
            }
            else if (nRow["pay_type"].ToString() == "가상계좌")
            {
                savepoint = GetSavePoint(nRow["ccode"].ToString(), dCash, 1);

                TableBase.ChangedAssign(dRow, "fee", m_dShopVirtualFee);
                TableBase.ChangedAssign(dRow, "card_code", m_sShopVirtualCode);
                TableBase.ChangedAssign(dRow, "subcode", m_sShopVirtualCode);
                TableBase.ChangedAssign(dRow, "submemo", m_sShopVirtualText);
            }
            else if (nRow["pay_type"].ToString() == "계좌이체")
            {
                savepoint = GetSavePoint(nRow["ccode"].ToString(), dCash, 1);

                TableBase.ChangedAssign(dRow, "fee", m_dShopTransFee);
                TableBase.ChangedAssign(dRow, "card_code", m_sShopTransCode);
                TableBase.ChangedAssign(dRow, "subcode", m_sShopTransCode);
                TableBase.ChangedAssign(dRow, "submemo", m_sShopTransText);
            }
            // For these DbUser values, points go to savepoint_back, a column the template includes
            // only for the same users. All others write savepoint.
            if(GVar.Db.DbUser == "custdb_d" || GVar.Db.DbUser == "custdb_a" || GVar.Db.DbUser == "custdb_e")
            {
                if(nRow["visit_take"].ToString() == "방문")
                {
                    // A 방문 pickup adds a configured percentage of the cash, defaulting to 1.
                    // Example: dCash 10000 and a setting of 1 add 100 points.
                    savepoint += dCash * ((Convert.ToDouble(GVar.ConfigDB.GetValue("쇼핑몰_방문수령시포인트추가적립", "1")))/100);
                    TableBase.ChangedAssign(dRow, "savepoint_back", savepoint);
                }
                else
                {
                    TableBase.ChangedAssign(dRow, "savepoint_back", savepoint);
                }
            }
            else
            {
                TableBase.ChangedAssign(dRow, "savepoint", savepoint);
            }

            TableBase.ChangedAssign(dRow, "charge_code", _iCharge_code);

            // The remark is written only when s_app_info is not empty.
            if (nRow["s_app_info"].ToString() != "")
            {
                TableBase.ChangedAssign(dRow, "remarks", "쇼핑몰 입금내역 : " + nRow["s_app_info"].ToString());
            }

            // Both column checks are needed because income_name may be absent from the order row
            // and depositor_name from the template. The name is trimmed and cut to its first 50
            // characters.
            if (nRow.Table.Columns.Contains("income_name") && dRow.Table.Columns.Contains("depositor_name"))
            {
                string sUserName = nRow["income_name"].ToString().Trim();
                if (sUserName.Length > 50)
                {
                    sUserName = sUserName.Substring(0, 50);
                }

                TableBase.ChangedAssign(dRow, "depositor_name", sUserName);
            }

            // dealidx links the voucher to the sale key. DeleteReceive and
            // DeleteTable_Customers_Point later find receipts through this column.
            TableBase.ChangedAssign(dRow, "dealidx", _iSaleKey);
            TableBase.ChangedAssign(dRow, "input_type", DataInputPath.BASIC);
            TableBase.ChangedAssign(dRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dRow, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(dRow, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dRow, "data_updater_name", GVar.LoginUser.UserName);

            // SetAccount runs only after the insert reports success.
            if (mCharge.InsertRow_Biz(dRow, true, BizMode.SALE, false))
                mCharge.SetAccount(GVar.Db, mTable, BizMode.SALE, SaveMode.ADDNEW);
        }

        /// <summary>
        /// Returns the points earned on _dTotal. For the listed DbUser values, the rates come from
        /// shop_point through the customer's member level; otherwise they come from the customer
        /// row itself. Points are granted only when pt_index is 1, and 0 is returned in every other
        /// case. Example: 10000 at a pt_cash of 2 gives 200. Math.Round rounds halves to the even
        /// number, so 12.5 becomes 12.
        /// </summary>
        private double GetSavePoint(string _ccode, double _dTotal, int _iRateType)
        {
            string strQuery = string.Empty;
            DataTable mTable = null;
            double dPoint = 0;

            if (GVar.Db.DbUser == "custdb_d" || GVar.Db.DbUser == "custdb_a" || GVar.Db.DbUser == "custdb_e")
            {
                strQuery = "SELECT a.pt_index, c.pt_cash, c.pt_card";
                strQuery = strQuery + " FROM customers AS a";
                strQuery = strQuery + " INNER JOIN customers_s AS b ON a.code = b.ccode";
                strQuery = strQuery + " INNER JOIN shop_point AS c ON b.mb_lv = c.idx";
                strQuery = strQuery + " WHERE";
                // int.Parse on _ccode makes only a numeric customer code reach the SQL.
                strQuery = strQuery + " a.code = " + (int.Parse(_ccode)).ToString();

            }
            else
            {
                strQuery = "SELECT a.pt_index, a.pt_cash, a.pt_card";
                strQuery = strQuery + " FROM customers AS a";
                strQuery = strQuery + " WHERE";
                strQuery = strQuery + " a.code = " + (int.Parse(_ccode)).ToString();
            }

            

            mTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (mTable.Rows.Count > 0)
            {
                DataRow mRow = mTable.Rows[0];
                int iPtIndex = int.Parse(mRow["pt_index"].ToString());        // 포인트 정책
                double dCash = double.Parse(mRow["pt_cash"].ToString());      // 현금 %
                double dCard = double.Parse(mRow["pt_card"].ToString());      // 카드 %

                if (iPtIndex == 1)
                {
                    if (_iRateType == 0)
                    {
                        dPoint = Math.Round(_dTotal * (dCash / 100));
                    }
                    else
                    {
                        dPoint = Math.Round(_dTotal * (dCard / 100));
                    }
                }
            }

            return dPoint;
        }

        /// <summary>
        /// 거래처별 누적잔액 계산
        /// </summary>
        /// <param name="_ccode"></param>
        /// <param name="dTotal"></param>
        /// <returns></returns>
        private string Get_cur(string _ccode, double _dTotal)
        {
            string strQuery;
            double dbl_BalanceSum = 0.0f;

            strQuery = " SELECT cur_arrear, cur_recvbl FROM customers ";
            strQuery = strQuery + " WHERE code = " + int.Parse(_ccode).ToString();

            DataTable mTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (mTable.Rows.Count > 0)
            {
                // When the customer row is missing, the result is "0".
                dbl_BalanceSum = double.Parse(mTable.Rows[0]["cur_recvbl"].ToString()) - _dTotal;
            }

            return dbl_BalanceSum.ToString();
        }

        // 쇼핑몰 입금전표생성을 위한 입금자료 Data Schema 조회
        private void LoadDataReceipt()
        {
            // The query filters on nidx = -1, so it returns no rows, only the column schema that
            // SaveRecv copies.
            m_dtTableRecTemp = null;
            string strQuery = "";

            strQuery = " select "
                + " m.nidx, m.dealdate, "
                + " m.ocode, m.ccode, c.comp_alias, c.comp_name, "
                + " m.amount, m.total, m.dc, m.dealtype, "
                + " m.fee, m.subcode, m.submemo, "
                + " m.expiredate, m.charge_code, "
                + " e3.name as charge_name, m.remarks, "
                + " m.dealidx, m.input_type, "
                + " m.billnote_code, bi.code as billnote_name, "
                + " m.card_code, cc.name as card_name, "
                + " m.bankbook_code, bb.name as bank_name, "
                + " m.`savepoint`, "
                + " m.usepoint, "
                + " m.amount + m.dc + m.usepoint as oldtot, "
                + " m.usepoint - m.`savepoint` as oldpoint, "
                + " m.gcode, ct.const_name as const_name, "
                + " m.accountbook_code, "
                + " m.data_creator, e2.name as data_creator_name, "
                + " m.data_updater, e3.name as data_updater_name, "
                + " m.data_updated, m.data_created , "
                + " c.cur_arrear - c.cur_recvbl as cur_arrear, "
                + " c.cur_recvbl - c.cur_arrear  as cur_recvbl,"
                + " m.ret_pair_nidx, m.approvaltype, "
                + " 0 as vat, '00' as allot, m.changemoney, m.userstype ";

            // custdb_a appears in both lists, so its template holds both use_predeposit and
            // savepoint_back.
            if (GVar.Db.DbUser == "custdb_a" || GVar.Db.DbUser == "custdb_b" || GVar.Db.DbUser == "custdb_c")
            {
                strQuery += " , m.use_predeposit ";
            }
            if (GVar.Db.DbUser == "custdb_d" || GVar.Db.DbUser == "custdb_a" || GVar.Db.DbUser == "custdb_e")
            {
                strQuery += " , m.savepoint_back ";
            }

            // depositor_name is always selected, which lets the column check in SaveRecv pass on
            // the template side.
            strQuery += " , m.depositor_name";

            strQuery = strQuery
                    + " from receive as m "
                    + "inner join customers as c on m.ccode = c.code "
                    + "left join employees as e1 on m.data_updater = e1.code "
                    + "left join employees as e2 on m.data_creator = e2.code "
                    + "left join employees as e3 on m.charge_code = e3.code "
                    + "LEFT JOIN billnote as bi ON m.billnote_code = bi.code "
                    + "LEFT JOIN credit_card as cc on m.card_code = cc.nidx "
                    + "LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx "
                    + "LEFT JOIN constrt as ct ON m.gcode = ct.code "
                    + " where m.nidx = -1 "
                    ;

            m_dtTableRecTemp = GVar.Db.GetDataTable(strQuery, true, false);
        }


        // 쇼핑몰 결제초이스에 대한 카드 코드 조회
        private void SetReceiptCode(int _iOcode)
        {

            string strQuery = string.Empty;
            DataTable mTable = null;

            #region 쇼핑몰 정보 초기화

            // All nine fields are reset first, so codes from a previously processed office cannot
            // carry over when a lookup or insert fails.
            m_sShopCardCode = string.Empty;
            m_sShopCardText = string.Empty;
            m_dShopCardFee = 0.0;

            m_sShopVirtualCode = string.Empty;
            m_sShopVirtualText = string.Empty;
            m_dShopVirtualFee = 0.0;

            m_sShopTransCode = string.Empty;
            m_sShopTransText = string.Empty;
            m_dShopTransFee = 0.0;
            #endregion

            #region 쇼핑몰 카드코드
            strQuery = "";
            strQuery = "SELECT a.*";
            strQuery = strQuery + " FROM credit_card AS a";
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " a.ocode = " + _iOcode.ToString();
            // The lookup matches on office, biztype 1 and the exact name that InsertReceiptCode
            // writes. When several rows match, the first one wins.
            strQuery = strQuery + " AND a.biztype = 1 ";          // 0 매출 1 매입
            strQuery = strQuery + " AND a.name = '쇼핑몰카드'";

            mTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (mTable != null)
            {
                if (mTable.Rows.Count > 0)
                {
                    m_sShopCardCode = mTable.Rows[0]["nidx"].ToString();
                    m_sShopCardText = mTable.Rows[0]["name"].ToString();
                    m_dShopCardFee = double.Parse(mTable.Rows[0]["fee"].ToString());
                }
                else
                {
                    // A missing code is created on the spot with a fee of 0. If that insert fails,
                    // the fields stay empty and the voucher gets empty codes.
                    InsertReceiptCode(_iOcode, 0);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 0);
            }

            mTable = null;
            #endregion 쇼핑몰 카드코드


            #region 쇼핑몰 가상계좌코드
            strQuery = "";
            strQuery = "SELECT a.*";
            strQuery = strQuery + " FROM credit_card AS a";
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " a.ocode = " + _iOcode.ToString();
            strQuery = strQuery + " AND a.biztype = 1 ";          // 0 매출 1 매입
            strQuery = strQuery + " AND a.name = '쇼핑몰가상계좌'";

            // Same lookup-or-create step, for the virtual-account code.
            mTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (mTable != null)
            {
                if (mTable.Rows.Count > 0)
                {
                    m_sShopVirtualCode = mTable.Rows[0]["nidx"].ToString();
                    m_sShopVirtualText = mTable.Rows[0]["name"].ToString();
                    m_dShopVirtualFee = double.Parse(mTable.Rows[0]["fee"].ToString());
                }
                else
                {
                    InsertReceiptCode(_iOcode, 1);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 1);
            }

            mTable = null;
            #endregion 쇼핑몰 가상계좌코드

            #region 쇼핑몰 계좌이체코드
            strQuery = "";
            strQuery = "SELECT a.*";
            strQuery = strQuery + " FROM credit_card AS a";
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " a.ocode = " + _iOcode.ToString();
            strQuery = strQuery + " AND a.biztype = 1 ";          // 0 매출 1 매입
            strQuery = strQuery + " AND a.name = '쇼핑몰계좌이체'";

            // Same lookup-or-create step, for the account-transfer code.
            mTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (mTable != null)
            {
                if (mTable.Rows.Count > 0)
                {
                    m_sShopTransCode = mTable.Rows[0]["nidx"].ToString();
                    m_sShopTransText = mTable.Rows[0]["name"].ToString();
                    m_dShopTransFee = double.Parse(mTable.Rows[0]["fee"].ToString());
                }
                else
                {
                    InsertReceiptCode(_iOcode, 2);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 2);
            }
            #endregion 쇼핑몰 계좌이체코드
        }

        // 쇼핑몰 결제초이스에 대한 카드 코드 생성
        private void InsertReceiptCode(int _iOcode, int _iType)
        {

            string strQuery = string.Empty;
            CreditCardTable mCharge = new CreditCardTable(GVar.Db);
            DataTable mTable = null;
            #region 쇼핑몰 카드코드 생성
            // nidx = -1 returns only the schema of credit_card, joined to creator and updater
            // names, for building one new row.
            strQuery = " select "
                + " a.nidx, "            // 카드코드
                + " a.ocode, "           // 사업장 코드
                + " a.biztype, "         // 매출매입유형
                + " a.name, "            // 카드명
                + " a.cardnumber, "      // 카드번호
                + " a.fee,"              // 수수료율
                + " a.setday,"           // 결제일
                + " a.remarks,"          // 비고
                + " a.hidden,"           // 숨김여부
                + " a.data_created,  "
                + " a.data_creator, "
                + " a.data_updated,  "
                + " a.data_updater, "
                + " c.name as data_creator_name, "
                + " d.name as data_updater_name ";

            // The extra columns are selected only with AddonCardBuyReport, and the assignment
            // block below is guarded by the same flag, so both always match.
            if (GVar.ConfigDB.AddonCardBuyReport == true)
            {
                //카드매입장자동수집추가
                strQuery += ", a.aType, a.loginType, a.abCert, a.abCertPass, a.abID, a.abPwd, a.uIDNum, a.sToMemo, a.drive, a.sbType, a.resultType, a.edate, a.cardcode";
            }

            strQuery += " from  ";

            strQuery += " credit_card a  ";

            strQuery = strQuery + " left join employees c on a.data_creator = c.code "
                    + " left join employees d on a.data_updater = d.code "
                    + " WHERE a.nidx = -1";

            mTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (mTable != null)
            {
                mCharge.GetNewRow(mTable);
                DataRow dRow = mTable.Rows[0];

                TableBase.ChangedAssign(dRow, "ocode", _iOcode);
                TableBase.ChangedAssign(dRow, "biztype", 1);

                // _iType 0, 1 and 2 map to the names that SetReceiptCode searches for. Changing
                // one of these strings without changing the lookup would create a new code on
                // every call.
                if (_iType == 0)
                {
                    TableBase.ChangedAssign(dRow, "name", "쇼핑몰카드");
                }
                else if (_iType == 1)
                {
                    TableBase.ChangedAssign(dRow, "name", "쇼핑몰가상계좌");
                }
                else if (_iType == 2)
                {
                    TableBase.ChangedAssign(dRow, "name", "쇼핑몰계좌이체");
                }

                TableBase.ChangedAssign(dRow, "remarks", "쇼핑몰전용 [카드/가상계좌/계좌이체] 코드값");

                TableBase.ChangedAssign(dRow, "data_creator", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(dRow, "data_creator_name", GVar.LoginUser.UserName);
                TableBase.ChangedAssign(dRow, "data_updater", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(dRow, "data_updater_name", GVar.LoginUser.UserName);

                if (GVar.ConfigDB.AddonCardBuyReport == true)
                {
                    //카드매입장자동수집추가
                    TableBase.ChangedAssign(dRow, "aType", 0);
                    TableBase.ChangedAssign(dRow, "loginType", 0);
                    TableBase.ChangedAssign(dRow, "abCert", "");
                    TableBase.ChangedAssign(dRow, "abCertPass", "");
                    TableBase.ChangedAssign(dRow, "abID", "");
                    TableBase.ChangedAssign(dRow, "abPwd", "");
                    TableBase.ChangedAssign(dRow, "uIDNum", "");
                    TableBase.ChangedAssign(dRow, "sToMemo", "");
                    TableBase.ChangedAssign(dRow, "drive", "");
                    TableBase.ChangedAssign(dRow, "sbType", 0);
                    TableBase.ChangedAssign(dRow, "resultType", "");
                    TableBase.ChangedAssign(dRow, "edate", "");
                    TableBase.ChangedAssign(dRow, "cardcode", System.DBNull.Value);
                }

                dRow.AcceptChanges();

                // On success, nidx is read back from dRow and cached with a fee of 0. When the
                // insert returns false, the cached fields stay as SetReceiptCode reset them.
                if (mCharge.InsertRow(dRow, true))
                {
                    if (_iType == 0)
                    {
                        m_sShopCardCode = dRow["nidx"].ToString();
                        m_sShopCardText = "쇼핑몰카드";
                        m_dShopCardFee = 0.0;
                    }
                    else if (_iType == 1)
                    {
                        m_sShopVirtualCode = dRow["nidx"].ToString();
                        m_sShopVirtualText = "쇼핑몰가상계좌";
                        m_dShopVirtualFee = 0.0;
                    }
                    else if (_iType == 2)
                    {
                        m_sShopTransCode = dRow["nidx"].ToString();
                        m_sShopTransText = "쇼핑몰계좌이체";
                        m_dShopTransFee = 0.0;
                    }
                }

            }
            #endregion 쇼핑몰 카드코드 생성

        }

        // 쇼핑몰주문내역에 매입내역 반영
        private void UpdateExportCheck(System.Data.DataRow _nRow, string _sSaleNO)
        {
            // Writes _sSaleNO into sale_ord_m.shopexport_code. An empty string unlinks the order
            // from its sale, which is how the reversal path calls it.
            string sQuery = string.Empty;

            sQuery = "";
            sQuery += "UPDATE sale_ord_m SET";
            sQuery = sQuery + " shopexport_code = '" + _sSaleNO + "'";
            sQuery += " WHERE";
            sQuery = sQuery + " midx = " + _nRow["midx"].ToString();

            // ExecuteNonQuerySilent returns nothing that is checked here, so the steps below run
            // whatever the update did.
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // 미납처리시 구 상태값 저장처리
            if (_sSaleNO == string.Empty)
            {
                // On reversal, UpdateShopexport is called with 0 and -1 for this midx.
                UpdateShopexport(int.Parse(_nRow["midx"].ToString()), 0, -1);
            }

            // The tax invoice is issued only when the add-on is on, a sale number is given,
            // saletaxtype is 1 and the configuration value is "1". The reversal path passes an
            // empty number, so it never reaches this block.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                // 세금계산서 자동발행 기능추가
                if (_sSaleNO != "" && int.Parse(_nRow["saletaxtype"].ToString()) == 1 &&
                    GVar.ConfigDB.GetValue("쇼핑몰_완납시 세금계산서 자동발행", "0") == "1")
                {
                    string sResult = string.Empty;
                    SaleTaxTable saleTax = new SaleTaxTable(GVar.Db);

                    // A failed issue records sResult against od_id through SetErrDataTable and
                    // stops. A successful issue that still returns a message records it too.
                    if (saleTax.ShopMallTax(GVar.Db, int.Parse(_sSaleNO), out sResult, m_bOpenNetYn, m_bPointExprie) == false)
                    {
                        SetErrDataTable(_nRow["od_id"].ToString(), sResult);
                        return;
                    }

                    if (sResult != "")
                    {
                        SetErrDataTable(_nRow["od_id"].ToString(), sResult);
                    }
                }
            }
        }

        // 쇼핑몰 주문내역에 매입내역 취소
        private void DelExportSale(int _iMidx)
        {
            // With the default "0", reversal keeps the sale and its receipts and only unlinks the
            // order afterwards.
            if (GVar.ConfigDB.GetValue("쇼핑몰_미납처리시내역삭제", "0") == "0")
                return;

            DataTable mTable2 = null;
            DataTable mTable3 = null;
            string strQuery;
            string sSaleNO = string.Empty;
            #region 내역 삭제
            strQuery = "SELECT a.shopexport_code FROM sale_ord_m AS a WHERE a.midx = " + _iMidx.ToString();
            // The linked sale number is read from shopexport_code. An empty value means there is
            // no sale to delete.
            sSaleNO = GVar.Db.ExecuteScalar(strQuery, false);

            if (sSaleNO == string.Empty)
                return;

            // Loads the sale's detail rows and master rows for logging and deletion. The loop uses
            // the first master row for each log entry.
            strQuery = "SELECT a.* FROM sale_d AS a WHERE a.midx = " + sSaleNO;
            mTable2 = GVar.Db.GetDataTable(strQuery, true, false);

            strQuery = "SELECT a.* FROM sale_m AS a WHERE a.midx = " + sSaleNO;
            mTable3 = GVar.Db.GetDataTable(strQuery, true, false);
            if (mTable2 == null) return;

            if (mTable2.Rows.Count > 0)
            {
                SaleMstTable mTriggerMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                SaleDetTable mCharge = new SaleDetTable(GVar.Db, BizMode.SALE);
                // Each detail row is logged with ORDERSHOP as input path before it is deleted. The
                // first failed delete stops the loop.
                for (int i = 0; i < mTable2.Rows.Count; i++)
                {
                    mCharge.WriteDeletedLog(mTable3.Rows[0], mTable2.Rows[i], false, DataInputPath.ORDERSHOP);

                    if (mCharge.DeleteRow(sSaleNO, mTable2.Rows[i]["seq"].ToString(), true) == false)
                        break;
                }

                #region 판매내역 삭제 처리후 기본사항 미입력 또는 판매 자료이 없으면 C022,C027 입금전표 삭제처리
                // Receipts and the master row are removed only when no sale_d rows remain for that
                // sale. A partly failed delete therefore keeps the receipts.
                if (GVar.Db.GetRowCount("sale_d", "midx = " + sSaleNO, true) == 0)
                {
                    DeleteReceive(sSaleNO);
                    mTriggerMst.DeleteEmptyMaster(int.Parse(sSaleNO));
                }
                #endregion 판매내역 삭제 처리후 기본사항 미입력 또는 판매 자료이 없으면 C022,C027 입금전표 삭제처리
            }

            #endregion 내역 삭제
        }

        // 쇼핑몰 주문내역에 매입원장 취소(관련 C022, C027 자료 참조)
        private void DeleteReceive(string _sDealidx)
        {
            int iCcode;
            int iOcode;
            int iLogcode = -1;
            double dTotal;

            DataTable mTable = null;
            string strQuery = string.Empty;

            // Collects every receipt whose dealidx is the sale number, the link SaveRecv wrote.
            strQuery = "SELECT * FROM receive AS a WHERE a.dealidx = " + _sDealidx;
            mTable = GVar.Db.GetDataTable(strQuery, true, false);

            if (mTable == null) return;

            if (mTable.Rows.Count > 0)
            {
                RecvPayTable mCharge = new RecvPayTable(GVar.Db);
                for (int i = 0; i < mTable.Rows.Count; i++)
                {
                    DataRow mRow = mTable.Rows[i];

                    iCcode = int.Parse(mRow["ccode"].ToString());
                    dTotal = double.Parse(mRow["total"].ToString());
                    // b_logcode is parsed for every receipt, so a null or non-numeric value
                    // throws.
                    iLogcode = int.Parse(mRow["b_logcode"].ToString());
                    iOcode = -1;

                    // ocode stays -1 unless office-level balances are on, which tells
                    // Before_Customers_Update to skip the office balance.
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        iOcode = GMod.ConvertToInt(mRow["ocode"]);
                    }

                    // The deletion log is written before the balance and point updates run.
                    mCharge.WriteLog(null, BizMode.SALE, 2, int.Parse(mRow["nidx"].ToString()), 0, DataInputPath.ORDERSHOP);

                    // Three steps run in order and stop at the first failure: restore the balance,
                    // restore the points, delete the receipt. Any false result ends the loop,
                    // leaving later receipts in place.
                    if (Before_Customers_Update(iCcode, iOcode, dTotal) == false
                        || DeleteTable_Customers_Point(_sDealidx) == false
                        || mCharge.DeleteRow_Biz(mRow["nidx"].ToString(), false, BizMode.SALE, true, iLogcode, false) == false)
                        break;
                }
            }
        }

        // 기본 거래송잔액 변경
        private bool Before_Customers_Update(int _ccode, int _ocode, double _total)
        {
            string strQuery = string.Empty;

            strQuery = "UPDATE customers SET ";
            // Adds the receipt total back to customers.cur_recvbl. Example: 40000 plus a total of
            // 10000 gives 50000.
            strQuery = strQuery + " cur_recvbl = cur_recvbl + " + _total.ToString();
            strQuery = strQuery + " , data_updated = data_updated"; // 마지막 수정일자 시간 변경 않되도록
            strQuery = strQuery + "  where code = " + _ccode.ToString();

            if (strQuery != string.Empty)
            {
                // Zero affected rows, for example an unknown customer code, returns false and
                // stops the receipt deletion loop.
                if (GVar.Db.ExecuteNonQuery(strQuery) <= 0) return false;
            }

            // The office-level receivable is adjusted by the same total only when the add-on is on
            // and an office was given.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _ocode != -1)
            {
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "recvbl", _total);
            }

            return true;
        }

        // 입금 되돌리기
        private bool DeleteTable_Customers_Point(string _nidx)
        {
            string strQuery = string.Empty;

            double dbl_point_earned;//적립금
            double dbl_point_used;//사용금

            double pt;


            StringBuilder query = new StringBuilder();

            // Reads a receive row for this dealidx to get the customer, the office and the point
            // amounts.
            System.Data.DataRow row = GVar.Db.GetDataRow(string.Format("SELECT * FROM receive WHERE dealidx = {0}", _nidx));

            int ccode = GMod.ConvertToInt(row["ccode"]);
            int ocode = GMod.ConvertToInt(row["ocode"]);

            dbl_point_used = double.Parse(row["usepoint"].ToString());//사용금
            dbl_point_earned = double.Parse(row["savepoint"].ToString());//적립금
            // pt gives back the points used and takes back the points earned. Example: usepoint
            // 1000 and savepoint 200 raise cur_pt by 800.
            pt = dbl_point_used - dbl_point_earned; //보유포인트에서 더할금액

            // 거래처마스터 입금내역 수정
            strQuery = "UPDATE customers SET ";

            strQuery = strQuery + " cur_pt = cur_pt + " + pt.ToString();
            strQuery = strQuery + ", ";

            // The data_updated clause comes from UpdateAppendN and is joined after the comma. The
            // WHERE clause comes from the same builder.
            GVar.Db.UpdateAppendN(query, "data_updated", "data_updated");
            query.AppendFormat(" WHERE {0} = {1}", "code", row["ccode"]);
            strQuery = strQuery + query.ToString();

            // Zero affected rows returns false, which stops DeleteReceive before the receipt
            // itself is deleted.
            if (GVar.Db.ExecuteNonQuery(strQuery) <= 0) return false;

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                // When office balances are on, the office-level point balance gets the same pt
                // adjustment.
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, ccode, ocode, "pt", pt);
            }

            return true;
        }

        #endregion 쇼핑몰 비상품(배송비,상품권,예치금 환불,특별할인) 판매 입력 DB
    }
}
