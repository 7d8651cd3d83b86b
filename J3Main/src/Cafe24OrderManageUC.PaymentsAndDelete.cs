using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// Cafe24OrderManage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24OrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// Saves one receipt for an order's payment. The receipt kind (0 none, 1 card, 2 bankbook,
        /// 3 billnote) comes from a per-shop config value chosen by the payment method name. The
        /// amount comes either from the order row or from the saved sale lines of _iSaleKey. The
        /// receipt is linked to the sale through dealidx and charged against the customer in
        /// _nRow_Cust.
        /// </summary>
        private void SaveRecv(int _iSaleKey, DataRow nRow, DateTime _DestDate, DataRow _nRow_Cust, int _iCharge_code = 0)
        {
            RecvPayTable recvPayTable = new RecvPayTable(GVar.Db);
            DataTable dt = null;

            // Runs before the method lookup because kind 1 starts from m_sShopCardCode,
            // m_sShopCardText and m_dShopCardFee, which this call refreshes for the customer's
            // ocode.
            SetReceiptCode(int.Parse(_nRow_Cust["ocode"].ToString()));

            string sQuery = string.Empty;

            double dSum_Amt = 0;
            double dDc = 0;

            double dSavePoint = 0;

            string sReturn_Code = string.Empty;
            string sReturn_Text = string.Empty;
            double dReturn_Fee = 0;
            string sMethod_Name = nRow["payment_method_name"].ToString();
            int iKindCardReceive = 0;
            if (sMethod_Name != "")
            {
                // Takes the first array entry that the method name contains, so array order
                // decides ties. If no entry matches, iKindCardReceive stays 0 and the receipt is
                // saved with no sub-account.
                string sFindTemp = new string[] { "무통장입금", "신용카드", "계좌이체", "가상계좌", "휴대폰" }.FirstOrDefault(pm => sMethod_Name.Contains(pm));
                if (sFindTemp != null)
                {
                    string sFindKey = "카페24_" + sFindTemp;
                    // The key joins the matched method, a fixed middle part and cafe24_key, so
                    // each shop key has its own setting per method. A missing value falls back to
                    // "0", which the default case keeps as kind 0.
                    iKindCardReceive = GMod.ConvertToInt(GVar.ConfigDB.GetValue(sFindKey + "_결제방법_" + nRow["cafe24_key"]?.ToString(), "0"));
                    string sTemp_Mapping = string.Empty;
                    string sTemp_Config = string.Empty;
                    // Any value other than 1, 2 or 3 is forced back to 0, so dealtype only ever
                    // receives 0 to 3 from this branch.
                    switch (iKindCardReceive)
                    {
                        case 1:
                            sTemp_Mapping = "credit_card";
                            sTemp_Config = sFindKey + "_카드_" + nRow["cafe24_key"]?.ToString();
                            // Kind 1 is preset with the shop card entry. If the configured card
                            // row is not found below, a credit-card method still records this
                            // default code, name and fee.
                            sReturn_Code = m_sShopCardCode;
                            sReturn_Text = m_sShopCardText;
                            dReturn_Fee = m_dShopCardFee;
                            break;
                        case 2:
                            sTemp_Mapping = "bankbook";
                            sTemp_Config = sFindKey + "_통장_" + nRow["cafe24_key"]?.ToString();
                            break;
                        case 3:
                            sTemp_Mapping = "billnote";
                            sTemp_Config = sFindKey + "_어음_" + nRow["cafe24_key"]?.ToString();
                            break;
                        default:
                            iKindCardReceive = 0;
                            break;
                    }

                    if (iKindCardReceive > 0)
                    {
                        // The configured row id for the chosen table. It is read from a key that,
                        // like the kind setting, holds one value per method and shop key.
                        int iGetKey = GMod.ConvertToInt(GVar.ConfigDB.GetValue(sTemp_Config, "0"));

                        sQuery = string.Empty;
                        // Only credit_card supplies a real fee column. bankbook gets fee 0.
                        // billnote is keyed and named by its code column, so code doubles as the
                        // name and fee is 0.
                        if (iKindCardReceive != 3)
                        {
                            sQuery = "SELECT nidx AS code, name";
                            if (iKindCardReceive == 1)
                            {
                                sQuery += ", fee";
                            }
                            else
                            {
                                sQuery += ", 0 AS fee";
                            }
                            sQuery += " FROM " + sTemp_Mapping;
                            sQuery += string.Format(" WHERE nidx = {0}", iGetKey);
                        }
                        else
                        {
                            sQuery = "SELECT code AS code, code AS name, 0 AS fee";
                            sQuery += " FROM " + sTemp_Mapping;
                            sQuery += string.Format(" WHERE code = {0}", iGetKey);
                        }
                        DataTable dtTemp_Get = GVar.Db.GetDataTable(sQuery, true, false);

                        // On a hit, the looked-up code, name and fee replace any kind-1 defaults.
                        if (dtTemp_Get != null && dtTemp_Get.Rows.Count > 0)
                        {
                            DataRow nRow_Get = dtTemp_Get.Rows[0];

                            sReturn_Code = nRow_Get["code"].ToString();
                            sReturn_Text = nRow_Get["name"].ToString();
                            dReturn_Fee = GMod.ConvertToDouble(nRow_Get["fee"]);
                        }
                        else
                        {
                            // A failed lookup keeps the configured kind only when the matched
                            // method is the credit-card entry. With kind 1 the preset shop card
                            // values then remain. Any other method name drops to kind 0 and writes
                            // no sub-account fields.
                            if (sFindTemp != "신용카드")
                            {
                                iKindCardReceive = 0;
                            }
                        }
                    }
                }
            }

            // With sync_type 0 the gross amount is rebuilt from the order, for example
            // payment_amount 9,000 plus membership_discount_amount 1,000 gives 10,000. Otherwise
            // it is the sum of tot_amt over the sale's sale_d lines, and IFNULL makes it 0 when
            // there are none.
            if (GMod.ConvertToInt(nRow["sync_type"]) == 0)
            {
                dSum_Amt = double.Parse(nRow["payment_amount"].ToString()) + double.Parse(nRow["membership_discount_amount"].ToString());
            }
            else
            {
                sQuery = "";
                sQuery = "SELECT";
                sQuery += " IFNULL(SUM(a.tot_amt),0) AS tot_amt ";
                sQuery += " FROM sale_d AS a";
                sQuery += " WHERE";
                sQuery += " a.midx = " + _iSaleKey.ToString();
                dSum_Amt = double.Parse(GVar.Db.ExecuteScalar(sQuery, true));
            }

            // The discount always comes from the order row. With sync_type 0, total = amount − dc
            // returns exactly payment_amount; in the example, 10,000 − 1,000 = 9,000.
            dDc = double.Parse(nRow["membership_discount_amount"].ToString());

            sQuery = string.Empty;

            if (m_dtTableRecTemp != null)
            {
                // Copy leaves the shared template untouched, so every call starts from the same
                // empty schema.
                dt = m_dtTableRecTemp.Copy();
            }
            if (dt == null) return;

            // The new row is read as Rows[0]. This relies on the template holding no rows, which
            // LoadDataReceipt ensures by filtering on nidx = -1.
            recvPayTable.GetNewRow(dt);
            dt.Rows[0].AcceptChanges();
            DataRow nRow_Rec = dt.Rows[0];

            // cur_recvbl is the customer's current receivable minus this receipt's net total, for
            // example 50,000 − 9,000 = 41,000, stored as the string Get_cur returns.
            TableBase.ChangedAssign(nRow_Rec, "cur_recvbl", Get_cur(_nRow_Cust["code"].ToString(), dSum_Amt - dDc));
            TableBase.ChangedAssign(nRow_Rec, "ocode", int.Parse(_nRow_Cust["ocode"].ToString()));
            if (nRow["payment_date"] != null)
            {
                TableBase.ChangedAssign(nRow_Rec, "dealdate", _DestDate);
            }
            else
            {
                TableBase.ChangedAssign(nRow_Rec, "dealdate", nRow["payment_date"]);
            }
            TableBase.ChangedAssign(nRow_Rec, "ccode", int.Parse(_nRow_Cust["code"].ToString()));
            TableBase.ChangedAssign(nRow_Rec, "gcode", 0);
            TableBase.ChangedAssign(nRow_Rec, "dealtype", iKindCardReceive);
            TableBase.ChangedAssign(nRow_Rec, "amount", dSum_Amt);
            TableBase.ChangedAssign(nRow_Rec, "dc", dDc);
            TableBase.ChangedAssign(nRow_Rec, "usepoint", 0);
            TableBase.ChangedAssign(nRow_Rec, "total", (dSum_Amt - dDc));
            // Only the resolved kind's code column is filled, and subcode and submemo mirror that
            // code and name. Kind 0 leaves fee and every code column at the template's values.
            if (iKindCardReceive == 1)
            {
                TableBase.ChangedAssign(nRow_Rec, "fee", dReturn_Fee);
                TableBase.ChangedAssign(nRow_Rec, "card_code", sReturn_Code);//카드 >>> 코드
                TableBase.ChangedAssign(nRow_Rec, "subcode", sReturn_Code);
                TableBase.ChangedAssign(nRow_Rec, "submemo", sReturn_Text);
            }
            else if (iKindCardReceive == 2)
            {
                TableBase.ChangedAssign(nRow_Rec, "fee", dReturn_Fee);
                TableBase.ChangedAssign(nRow_Rec, "bankbook_code", sReturn_Code);//계좌 >>> 코드
                TableBase.ChangedAssign(nRow_Rec, "subcode", sReturn_Code);
                TableBase.ChangedAssign(nRow_Rec, "submemo", sReturn_Text);
            }
            else if (iKindCardReceive == 3)
            {
                TableBase.ChangedAssign(nRow_Rec, "fee", dReturn_Fee);
                TableBase.ChangedAssign(nRow_Rec, "billnote_code", sReturn_Code);//어음 >>> 코드
                TableBase.ChangedAssign(nRow_Rec, "subcode", sReturn_Code);
                TableBase.ChangedAssign(nRow_Rec, "submemo", sReturn_Text);
            }
            TableBase.ChangedAssign(nRow_Rec, "savepoint", dSavePoint);
            TableBase.ChangedAssign(nRow_Rec, "charge_code", _iCharge_code);

            // With AddonChltmdans set, bank-transfer methods get a marker appended to the
            // order-number remark. In all other cases the remark holds only the order number.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                if (sMethod_Name.Contains("계좌이체"))
                {
                    TableBase.ChangedAssign(nRow_Rec, "remarks", "카페24 주문번호 : " + nRow["order_id"].ToString() + " [계좌이체]");
                }
                else
                {
                    TableBase.ChangedAssign(nRow_Rec, "remarks", "카페24 주문번호 : " + nRow["order_id"].ToString());
                }
            }
            else
            {
                TableBase.ChangedAssign(nRow_Rec, "remarks", "카페24 주문번호 : " + nRow["order_id"].ToString());
            }

            // dealidx ties the receipt to the sale master key. DeleteReceive later finds receipts
            // by this column when the sale is removed.
            TableBase.ChangedAssign(nRow_Rec, "dealidx", _iSaleKey);
            TableBase.ChangedAssign(nRow_Rec, "input_type", DataInputPath.BASIC);
            TableBase.ChangedAssign(nRow_Rec, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(nRow_Rec, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(nRow_Rec, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(nRow_Rec, "data_updater_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(nRow_Rec, "depositor_name", nRow["billing_name"].ToString());

            // SetAccount runs only after InsertRow_Biz reports success, and it gets the whole
            // copied table, which holds just this one row.
            if (recvPayTable.InsertRow_Biz(nRow_Rec, true, BizMode.SALE, false))
            {
                recvPayTable.SetAccount(GVar.Db, dt, BizMode.SALE, SaveMode.ADDNEW, -1, false, false);
            }
        }
        /// <summary>
        /// Saves a second receipt for the naver_point part of an order. It always uses dealtype 1
        /// and the m_sShopNaverPoint* fields as last set by SetReceiptCode, which this method does
        /// not call itself, so a SetReceiptCode call for the same ocode must come first.
        /// </summary>
        private void SaveRecvNaverPoint(int _iSaleKey, DataRow nRow, DateTime _DestDate, DataRow _nRow_Cust, int _iCharge_code = 0)
        {
            RecvPayTable recvPayTable = new RecvPayTable(GVar.Db);
            DataTable dt = null;

            // This receipt has no discount, so amount and total both equal naver_point. cur_recvbl
            // is the receivable minus that same value.
            double dSum_Amt = GMod.ConvertToDouble(nRow["naver_point"]);

            if (m_dtTableRecTemp != null)
            {
                dt = m_dtTableRecTemp.Copy();
            }
            if (dt == null) return;

            recvPayTable.GetNewRow(dt);
            dt.Rows[0].AcceptChanges();
            DataRow nRow_Rec = dt.Rows[0];

            TableBase.ChangedAssign(nRow_Rec, "cur_recvbl", Get_cur(_nRow_Cust["code"].ToString(), dSum_Amt));
            TableBase.ChangedAssign(nRow_Rec, "ocode", int.Parse(_nRow_Cust["ocode"].ToString()));
            if (nRow["payment_date"] != null)
            {
                TableBase.ChangedAssign(nRow_Rec, "dealdate", _DestDate);
            }
            else
            {
                TableBase.ChangedAssign(nRow_Rec, "dealdate", nRow["payment_date"]);
            }
            TableBase.ChangedAssign(nRow_Rec, "ccode", int.Parse(_nRow_Cust["code"].ToString()));
            TableBase.ChangedAssign(nRow_Rec, "gcode", 0);
            TableBase.ChangedAssign(nRow_Rec, "dealtype", 1);
            TableBase.ChangedAssign(nRow_Rec, "amount", dSum_Amt);
            TableBase.ChangedAssign(nRow_Rec, "dc", 0);
            TableBase.ChangedAssign(nRow_Rec, "usepoint", 0);
            TableBase.ChangedAssign(nRow_Rec, "total", dSum_Amt);
            TableBase.ChangedAssign(nRow_Rec, "savepoint", 0);
            // The fee and codes come from the shared naver-point credit_card entry, not from the
            // per-method config used by SaveRecv.
            TableBase.ChangedAssign(nRow_Rec, "fee", m_dShopNaverPointFee);
            TableBase.ChangedAssign(nRow_Rec, "card_code", m_sShopNaverPointCode);
            TableBase.ChangedAssign(nRow_Rec, "subcode", m_sShopNaverPointCode);
            TableBase.ChangedAssign(nRow_Rec, "submemo", m_sShopNaverPointText);
            TableBase.ChangedAssign(nRow_Rec, "remarks", "카페24 주문번호 : " + nRow["order_id"].ToString() + " [네이버포인트]");
            TableBase.ChangedAssign(nRow_Rec, "dealidx", _iSaleKey);
            TableBase.ChangedAssign(nRow_Rec, "input_type", DataInputPath.BASIC);
            TableBase.ChangedAssign(nRow_Rec, "charge_code", _iCharge_code);
            TableBase.ChangedAssign(nRow_Rec, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(nRow_Rec, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(nRow_Rec, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(nRow_Rec, "data_updater_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(nRow_Rec, "depositor_name", nRow["billing_name"].ToString());

            if (recvPayTable.InsertRow_Biz(nRow_Rec, true, BizMode.SALE, false))
            {
                recvPayTable.SetAccount(GVar.Db, dt, BizMode.SALE, SaveMode.ADDNEW, -1, false, false);
            }
        }

        /// <summary>
        /// Builds the receipt template used by both save methods. The nidx = -1 filter returns the
        /// receive columns plus joined display names with no rows. The field is cleared first so
        /// that a failed load leaves it null, and the saves then skip.
        /// </summary>
        private void LoadDataReceipt()
        {
            m_dtTableRecTemp = null;

            string sQuery = " select  m.nidx, m.dealdate,  m.ocode, ";
            sQuery += " m.ccode, c.comp_alias, c.comp_name,  ";
            sQuery += " m.amount, m.total, m.dc, m.dealtype,  ";
            sQuery += " m.fee, m.subcode, m.submemo,  ";
            sQuery += " m.expiredate, m.charge_code,  ";
            sQuery += " e3.name as charge_name, m.remarks,  ";
            sQuery += " m.dealidx, m.input_type,  ";
            sQuery += " m.billnote_code, bi.code as billnote_name,  ";
            sQuery += " m.card_code, cc.name as card_name,  ";
            sQuery += " m.bankbook_code, bb.name as bank_name,  ";
            sQuery += " m.`savepoint`,  ";
            sQuery += " m.usepoint,  ";
            // oldtot adds amount, dc and usepoint back together, and oldpoint is usepoint −
            // savepoint. Both are computed only in this select.
            sQuery += " m.amount + m.dc + m.usepoint as oldtot,  ";
            sQuery += " m.usepoint - m.`savepoint` as oldpoint, ";
            sQuery += " m.gcode, ct.const_name as const_name, m.accountbook_code, ";
            sQuery += " m.data_creator, e2.name as data_creator_name,  ";
            sQuery += " m.data_updater, e3.name as data_updater_name,  ";
            // The customer balance columns are returned net of each other, for example arrear 0
            // and receivable 41,000 give cur_arrear −41,000 and cur_recvbl 41,000.
            sQuery += " m.data_updated, m.data_created, c.cur_arrear - c.cur_recvbl as cur_arrear, ";
            sQuery += " c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.ret_pair_nidx, ";
            sQuery += " m.approvaltype, 0 as vat, '00' as allot, m.changemoney, m.userstype, m.depositor_name ";
            sQuery += " from receive as m ";
            sQuery += " inner join customers as c on m.ccode = c.code ";
            sQuery += " left join employees as e1 on m.data_updater = e1.code  ";
            sQuery += " left join employees as e2 on m.data_creator = e2.code  ";
            sQuery += " left join employees as e3 on m.charge_code = e3.code  ";
            sQuery += " LEFT JOIN billnote as bi ON m.billnote_code = bi.code  ";
            sQuery += " LEFT JOIN credit_card as cc on m.card_code = cc.nidx  ";
            sQuery += " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx  ";
            sQuery += " LEFT JOIN constrt as ct ON m.gcode = ct.code  ";

            sQuery += " where m.nidx = -1 ";

            m_dtTableRecTemp = GVar.Db.GetDataTable(sQuery, true, false);
        }

        /// <summary>
        /// Resets the four card, virtual-account, transfer and naver-point field groups. It then
        /// looks up each fixed-name credit_card row for _iOcode with biztype 1. The first matching
        /// row supplies nidx, name and fee. When the query returns no table or no row,
        /// InsertReceiptCode creates the row and fills the group with fee 0. A group stays empty
        /// only if that insert fails.
        /// </summary>
        private void SetReceiptCode(int _iOcode)
        {
            m_sShopCardCode = string.Empty;
            m_sShopCardText = string.Empty;
            m_dShopCardFee = 0;

            m_sShopVirtualCode = string.Empty;
            m_sShopVirtualText = string.Empty;
            m_dShopVirtualFee = 0;

            m_sShopTransCode = string.Empty;
            m_sShopTransText = string.Empty;
            m_dShopTransFee = 0;

            m_sShopNaverPointCode = string.Empty;
            m_sShopNaverPointText = string.Empty;
            m_dShopNaverPointFee = 0;

            string sQuery = "";

            sQuery = "SELECT a.*";
            sQuery += " FROM credit_card AS a";
            sQuery += " WHERE";
            sQuery += " a.ocode = " + _iOcode.ToString();
            sQuery += " AND a.biztype = 1 ";
            sQuery += " AND a.name = '카페24카드'";
            // Each lookup matches on name, so a renamed row is not found and a new row with the
            // fixed name is created for it.
            DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    m_sShopCardCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopCardText = dt.Rows[0]["name"].ToString();
                    m_dShopCardFee = double.Parse(dt.Rows[0]["fee"].ToString());
                }
                else
                {
                    InsertReceiptCode(_iOcode, 0);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 0);
            }

            sQuery = "SELECT a.*";
            sQuery += " FROM credit_card AS a";
            sQuery += " WHERE";
            sQuery += " a.ocode = " + _iOcode.ToString();
            sQuery += " AND a.biztype = 1 ";
            sQuery += " AND a.name = '카페24가상계좌'";
            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    m_sShopVirtualCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopVirtualText = dt.Rows[0]["name"].ToString();
                    m_dShopVirtualFee = double.Parse(dt.Rows[0]["fee"].ToString());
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

            sQuery = "SELECT a.*";
            sQuery += " FROM credit_card AS a";
            sQuery += " WHERE";
            sQuery += " a.ocode = " + _iOcode.ToString();
            sQuery += " AND a.biztype = 1 ";
            sQuery += " AND a.name = '카페24계좌이체'";
            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    m_sShopTransCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopTransText = dt.Rows[0]["name"].ToString();
                    m_dShopTransFee = double.Parse(dt.Rows[0]["fee"].ToString());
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

            sQuery = "SELECT a.*";
            sQuery += " FROM credit_card AS a";
            sQuery += " WHERE";
            sQuery += " a.ocode = " + _iOcode.ToString();
            sQuery += " AND a.biztype = 1 ";
            sQuery += " AND a.name = '카페24네이버포인트'";
            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    m_sShopNaverPointCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopNaverPointText = dt.Rows[0]["name"].ToString();
                    m_dShopNaverPointFee = double.Parse(dt.Rows[0]["fee"].ToString());
                }
                else
                {
                    InsertReceiptCode(_iOcode, 3);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 3);
            }
        }
        /// <summary>
        /// Returns the customer's cur_recvbl minus _dTotal as a string, for example 50,000 − 9,000
        /// gives "41000". If no customer row matches, the result is "0". _ccode must parse as an
        /// int.
        /// </summary>
        private string Get_cur(string _ccode, double _dTotal)
        {
            string sQuery;

            double dResult = 0;

            sQuery = " SELECT cur_arrear, cur_recvbl FROM customers ";
            sQuery += " WHERE code = " + int.Parse(_ccode).ToString();

            System.Data.DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);

            if (dt.Rows.Count > 0)
            {
                dResult = double.Parse(dt.Rows[0]["cur_recvbl"].ToString()) - _dTotal; //카드랑 >>  dResult = 미수금 - _dTotal 빼주기
            }

            return dResult.ToString();
        }
        /// <summary>
        /// Creates the fixed-name credit_card row for one receipt type on an office code with
        /// biztype 1. It starts from an empty template selected by nidx = -1, with extra columns
        /// only when AddonCardBuyReport is set. After a successful insert it reads nidx back from
        /// the same row into the matching shop fields, with fee 0. A _iType outside 0 to 3 leaves
        /// name unset and updates no field.
        /// </summary>
        private void InsertReceiptCode(int _iOcode, int _iType) //_iType ( 0 - 카드 /  1 - 가상계좌 / 2 - 계좌이체 / 3 - 네이버포인트)
        {
            string sQuery;
            CreditCardTable creditCardTable = new CreditCardTable(GVar.Db);

            DataTable dt = null;
            sQuery = " select ";
            sQuery += " a.nidx,  ";
            sQuery += " a.ocode,  ";
            sQuery += " a.biztype,  ";
            sQuery += " a.name, ";
            sQuery += " a.cardnumber, ";
            sQuery += " a.fee, ";
            sQuery += " a.setday, ";
            sQuery += " a.remarks, ";
            sQuery += " a.hidden, ";
            sQuery += " a.data_created, ";
            sQuery += " a.data_creator, ";
            sQuery += " a.data_updated, ";
            sQuery += " a.data_updater, ";
            sQuery += " c.name as data_creator_name, ";
            sQuery += " d.name as data_updater_name ";
            if (GVar.ConfigDB.AddonCardBuyReport)
            {
                sQuery += " , a.aType, a.loginType, a.abCert, a.abCertPass, a.abID, a.abPwd";
                sQuery += " , a.uIDNum, a.sToMemo, a.drive, a.sbType, a.resultType, a.edate, a.cardcode";
            }
            sQuery += " from  ";
            sQuery += " credit_card a  ";
            sQuery += " left join employees c on a.data_creator = c.code ";
            sQuery += " left join employees d on a.data_updater = d.code ";
            sQuery += " WHERE a.nidx = -1";

            dt = GVar.Db.GetDataTable(sQuery, true, false);

            if (dt != null)
            {
                creditCardTable.GetNewRow(dt);
                DataRow nRow = dt.Rows[0];

                TableBase.ChangedAssign(nRow, "ocode", _iOcode);
                TableBase.ChangedAssign(nRow, "biztype", 1);
                if (_iType == 0)
                {
                    TableBase.ChangedAssign(nRow, "name", "카페24카드");
                }
                else if (_iType == 1)
                {
                    TableBase.ChangedAssign(nRow, "name", "카페24가상계좌");
                }
                else if (_iType == 2)
                {
                    TableBase.ChangedAssign(nRow, "name", "카페24계좌이체");
                }
                else if (_iType == 3)
                {
                    TableBase.ChangedAssign(nRow, "name", "카페24네이버포인트");
                }
                TableBase.ChangedAssign(nRow, "remarks", "카페24전용 [카드/가상계좌/계좌이체/네이버포인트] 코드값");
                TableBase.ChangedAssign(nRow, "data_creator", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(nRow, "data_creator_name", GVar.LoginUser.UserName);
                TableBase.ChangedAssign(nRow, "data_updater", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(nRow, "data_updater_name", GVar.LoginUser.UserName);

                // The extra cardcode column exists in the template only when the same option added
                // it to the select above, so the assignment must sit under the same check.
                if (GVar.ConfigDB.AddonCardBuyReport)
                {
                    TableBase.ChangedAssign(nRow, "cardcode", System.DBNull.Value);
                }

                nRow.AcceptChanges();

                if (creditCardTable.InsertRow(nRow, true))
                {
                    if (_iType == 0)//카드
                    {
                        m_sShopCardCode = nRow["nidx"].ToString();
                        m_sShopCardText = "카페24카드";
                        m_dShopCardFee = 0;
                    }
                    else if (_iType == 1)//가상계좌
                    {
                        m_sShopVirtualCode = nRow["nidx"].ToString();
                        m_sShopVirtualText = "카페24가상계좌";
                        m_dShopVirtualFee = 0;
                    }
                    else if (_iType == 2)//계좌이체
                    {
                        m_sShopTransCode = nRow["nidx"].ToString();
                        m_sShopTransText = "카페24계좌이체";
                        m_dShopTransFee = 0;
                    }
                    else if (_iType == 3)//네이버포인트
                    {
                        m_sShopNaverPointCode = nRow["nidx"].ToString();
                        m_sShopNaverPointText = "카페24네이버포인트";
                        m_dShopNaverPointFee = 0;
                    }
                }
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            TransDel();
        }
        /// <summary>
        /// Deletes the sale and order mappings of the selected grid rows. Each present mapping adds
        /// one to iTotal_Error before the attempt and one to iTotal_Success on success, so
        /// iTotal_Error holds attempts, not errors. If every attempt succeeds, a short float
        /// message appears. Otherwise the collected error table is shown, for example with 3
        /// attempts and 2 successes.
        /// </summary>
        private void TransDel()
        {
            // Errors from the previous run are cleared here, so SetErrDataTable calls in SaleDel
            // collect only this run's failures.
            m_dtTable_Err.Clear();

            if (!TransDelValid()) return;

            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.", "매핑삭제", false) == MessageBoxResult.No)
            {
                return;
            }

            // The progress maximum is the number of selected rows, while Increase is called once
            // per mapping found, so a row with both mappings advances it twice.
            double sTotalCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iTotal_Success = 0;
            int iTotal_Error = 0;
            
            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.Show(this.Owner, "매핑자료삭제중...", sTotalCount);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object obj in dataGrid1.SelectedItems)
                {
                    DataRow dRow = ((DataRowView)obj).Row;
                    // A row without sale_midx is skipped here and adds nothing to either counter.
                    if (dRow["sale_midx"].ToString() != "")
                    {
                        progressDialog.Increase();
                        iTotal_Error++;

                        if (SaleDel(dRow))
                        {
                            iTotal_Success++;
                        }
                    }
                    if (dRow["ord_midx"].ToString() != "")
                    {
                        progressDialog.Increase();
                        iTotal_Error++;

                        if (OrdDel(dRow))
                        {
                            iTotal_Success++;
                        }
                    }

                    // With AddonChltmdans set, sale_request rows for this order_id and cafe24_key
                    // with shop_type 0 go back to REQUEST status. This happens for every selected
                    // row, whatever the delete results were. Single quotes in order_id are doubled
                    // for the string literal.
                    if (GVar.ConfigDB.AddonChltmdans)
                    {
                        string sQuery = string.Empty;
                        sQuery = " UPDATE sale_request";
                        sQuery += " SET status=" + ((int)SaleRequestType.REQUEST).ToString();
                        sQuery += string.Format(" WHERE group_no ='{0}'", dRow["order_id"].ToString().Replace("'", "''"));
                        sQuery += " AND shop_key = " + dRow["cafe24_key"]?.ToString();
                        sQuery += " AND shop_type = 0";
                        GVar.Db.ExecuteNonQuerySilent(sQuery);
                    }
                }
            }

            progressDialog.Close();

            if (iTotal_Error == iTotal_Success)
            {
                FloatMsg.Show("※ 처리대상 " + iTotal_Error.ToString() + "건 중 " + iTotal_Success.ToString() + "건 성공", this, false, 1000);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + iTotal_Error.ToString() + "건 중 " + iTotal_Success.ToString() + "건 성공");
            }
        }
        /// <summary>
        /// Allows deletion only when a search result exists, at least one row is selected and at
        /// least one selected row has a sale_midx or ord_midx. Each failure shows its own message
        /// and returns false.
        /// </summary>
        private bool TransDelValid()
        {
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            int iCountSubbed = 0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object obj in dataGrid1.SelectedItems)
                {
                    DataRow dRow = ((DataRowView)obj).Row;
                    if (dRow["sale_midx"].ToString() != "" || dRow["ord_midx"].ToString() != "")
                    {
                        iCountSubbed = iCountSubbed + 1;
                    }
                }
            }

            if (iCountSubbed == 0)
            {
                MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Deletes the sale mapped to one grid row. It refuses when the sale has no detail lines,
        /// when its dealdate is on or before LastClosingDate, or when the first detail line has a
        /// taxno. Details are deleted one by one, and the first failure returns false with earlier
        /// lines already removed. Success resets the row's sale_trans and sale_midx.
        /// </summary>
        private bool SaleDel(System.Data.DataRow _nRow)
        {
            string sQuery;

            int iNidx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());

            sQuery = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sQuery += " FROM sale_m AS a";
            sQuery += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sQuery += " WHERE";
            sQuery += " b.midx = " + iNidx.ToString();

            DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);

            if (dt == null)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            if (dt.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            // The comparison includes equality, so a sale dated exactly on the closing date is
            // refused. The date is read from the first row, and every row carries the same master
            // dealdate through the join.
            if (DateTime.Compare((DateTime)dt.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }

            // Only the first detail line's taxno is checked before all lines are deleted.
            if (dt.Rows[0]["taxno"].ToString() != string.Empty)
            {
                SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                return false;
            }

            SaleMstTable saleMstTable = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable saleDetTable = new SaleDetTable(GVar.Db, BizMode.SALE);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Lines are deleted by master key and seq, one DeleteRow call per line returned by
                // the query.
                if (!saleDetTable.DeleteRow(iNidx.ToString(), dt.Rows[i]["seq"].ToString(), true))
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            //삭제가 잘되었다면
            if (GVar.Db.GetRowCount("sale_d", "midx = " + iNidx.ToString(), true) == 0)
            {
                // Receipts and the master are removed only once no sale_d line remains for this
                // key. Receipts are deleted before the master, and they are found by dealidx = the
                // sale key.
                DeleteReceive(iNidx.ToString());
                saleMstTable.DeleteEmptyMaster(iNidx);
            }

            // The mapping row is removed by midx alone. SaleDelRollBack also filters it on
            // c24_kcode.
            sQuery = "DELETE FROM cafe24_sale_m";
            sQuery += " WHERE";
            sQuery += " midx = " + iNidx.ToString();
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // Resetting these columns makes a later TransDelValid or TransDel treat the row as
            // unmapped for sales.
            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";
            _nRow.AcceptChanges();

            return true;
        }
        /// <summary>
        /// Removes every receive row linked to a sale through dealidx. For each row it writes a
        /// deletion log, adds the receipt total back to the customer's receivable, updates the
        /// office balance when that option is on, and deletes the row. The loop stops at the first
        /// failing customer update or delete, leaving later rows in place.
        /// </summary>
        private void DeleteReceive(string _sDealidx)
        {
            int iCcode;
            int iB_Logcode;

            double dTotal;

            DataTable dt = null;

            string sQuery = string.Empty;

            sQuery = "SELECT * FROM receive AS a WHERE a.dealidx = " + _sDealidx;

            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt == null) return;

            if (dt.Rows.Count > 0)
            {
                RecvPayTable recvPayTable = new RecvPayTable(GVar.Db);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow nRow = dt.Rows[i];

                    iCcode = int.Parse(nRow["ccode"].ToString());
                    dTotal = double.Parse(nRow["total"].ToString());

                    // b_logcode is read here because DeleteRow_Biz takes it as an argument.
                    iB_Logcode = int.Parse(nRow["b_logcode"].ToString());

                    recvPayTable.WriteLog(null, BizMode.SALE, 2, int.Parse(nRow["nidx"].ToString()), 0, DataInputPath.CAFE24_ORDER);

                    #region 업체원장 갱신
                    // Reverses the receivable reduction made at save time, for example cur_recvbl
                    // 41,000 + total 9,000 returns it to 50,000.
                    if (!Before_Customers_Update(iCcode, dTotal))
                    {
                        break;
                    }
                    #endregion

                    #region 업체별 잔고관리 갱신
                    // With office balance management on, the same total is also applied to the
                    // per-office balance of this customer under the receipt's own ocode.
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        int iOcode = GMod.ConvertToInt(nRow["ocode"]);
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCcode, iOcode, "recvbl", dTotal);
                    }
                    #endregion

                    if (!recvPayTable.DeleteRow_Biz(nRow["nidx"].ToString(), false, BizMode.SALE, true, iB_Logcode, false))
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Adds _total to the customer's cur_recvbl. It returns false when the update affects no
        /// row, for example when _ccode matches no customer, which ends the DeleteReceive loop.
        /// </summary>
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            string sQuery = string.Empty;

            sQuery = "UPDATE customers SET ";
            sQuery += " cur_recvbl = cur_recvbl + " + _total.ToString();
            sQuery += " , data_updated = data_updated";
            sQuery += "  where code = " + _ccode.ToString();

            if (sQuery != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Removes a sale without any closing-date or tax check and without touching receipts. If
        /// no detail lines remain, only the empty master and the mapping row are removed. Otherwise
        /// every line is deleted with failures ignored, and then the master is removed if it is
        /// empty. The mapping row is removed by midx and c24_kcode = cafe24_key. A null query
        /// result returns without any change.
        /// </summary>
        private void SaleDelRollBack(System.Data.DataRow _nRow, int _iNidx)
        {
            string sQuery;

            bool bSuccess = false;

            sQuery = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sQuery += " FROM sale_m AS a";
            sQuery += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sQuery += " WHERE";
            sQuery += " b.midx = " + _iNidx.ToString();

            DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);

            // A null table means the query itself returned nothing usable, and in that case
            // nothing is deleted, not even the mapping row.
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                bSuccess = true;
            }

            SaleMstTable saleMstTable = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable saleDetTable = new SaleDetTable(GVar.Db, BizMode.SALE);

            if (bSuccess)
            {
                //최종삭제!!

                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    saleMstTable.DeleteEmptyMaster(_iNidx);
                }

                sQuery = "DELETE FROM cafe24_sale_m";
                sQuery += " WHERE";
                sQuery += " midx = " + _iNidx.ToString();
                sQuery += " AND c24_kcode = " + _nRow["cafe24_key"].ToString();
                GVar.Db.ExecuteNonQuerySilent(sQuery);

                return;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The DeleteRow result is not checked, so the master and mapping cleanup below
                // runs even when some lines remain. The master is then kept by the row count
                // check.
                saleDetTable.DeleteRow(_iNidx.ToString(), dt.Rows[i]["seq"].ToString(), true);
            }

            //삭제가 잘되었다면
            if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
            {
                saleMstTable.DeleteEmptyMaster(_iNidx);
            }

            sQuery = "DELETE FROM cafe24_sale_m";
            sQuery += " WHERE";
            sQuery += " midx = " + _iNidx.ToString();
            sQuery += " AND c24_kcode = " + _nRow["cafe24_key"].ToString();
            GVar.Db.ExecuteNonQuerySilent(sQuery);        
        }
    }
}
