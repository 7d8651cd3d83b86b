/*
 * Loads one POS sale from the database into the window, decides which controls are enabled, and
 * handles a few input keys. RefreshDataTable drives the load in a fixed order. ClearScreen resets
 * the screen, LoadMaster reads the master row or builds a new one, RefreshMaster fills the header
 * fields, and RefreshSheet binds the detail lines to the grid. For receive type 1,
 * RefreshSheetMisu then turns a receive record into a single display line. These steps share
 * m_dtTableMst, m_dtRowMst and m_dtTableDet, and ButtonsEnabled reads the m_bRecved, m_bCredit,
 * m_iRecvState and m_iInputPath flags that ReceiveCheck and ClearScreen set.
 */
using DevExpress.Xpf.Docking;
using MjLib;
using System;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using J3Main.Properties;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Editors;
using BCrypt.Net;
using System.Text;
using System.Speech.Recognition;
using DevExpress.Xpf.DocumentViewer;
using System.Net.Http;
using System.Windows.Media.Imaging;

namespace J3Main
{
    public partial class PosWindow : Window
    {
        #region   ====================================== 데이터 조회 ======================================
        /// <summary>
        /// Rebuilds the whole screen for one sale index. With m_iReceiveType 0 the given index is
        /// loaded directly. With any other value, master and sheet are loaded under index -1 as a
        /// new empty sale. Only for type 1 is the given index applied afterwards, for
        /// RefreshSheetMisu. For other values MasterIndex stays -1. Returns false at the first
        /// failing step, leaving the screen only partly rebuilt.
        /// </summary>
        public bool RefreshDataTable(int _masterIndex)
        {
            // Must run before MasterIndex is assigned, because ClearScreen itself resets
            // MasterIndex to -1 after possibly deleting the previous empty master.
            ClearScreen();

            if (m_iReceiveType == 0)
            {
                MasterIndex = _masterIndex;
            }
            else
            {
                MasterIndex = -1;
            }

            // LoadMaster must come first: RefreshMaster reads m_dtRowMst, and RefreshSheet loads
            // details for the MasterIndex that LoadMaster may have changed.
            if (!LoadMaster())
                return false;


            // false asks RefreshMaster for the full header refresh rather than only the
            // sale-number update used after an insert.
            if (!RefreshMaster(false))
                return false;
            if (!RefreshSheet())
                return false;

            if (m_iReceiveType == 1)
            {
                // MasterIndex now holds the receive record's nidx for the query in
                // RefreshSheetMisu, while the detail table is still the empty one loaded under -1.
                MasterIndex = _masterIndex;
                RefreshSheetMisu();

                //거래처 수정못하게 비활성
                fbCustomer.IsEnabled = false;
                // The project lookup exists only with this add-on, and it is locked together with
                // the customer.
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    fbProject.IsEnabled = false;
                }
            }

            return true;
        }

        /// <summary>
        /// 마스터 쿼리 및 입력경로 체크
        /// </summary>
        private bool LoadMaster()
        {

            // Default path for a new sale. An existing sale overwrites it with its stored
            // input_type. ButtonsEnabled uses the second branch, which enables editing by receive
            // state, when this is 10 or 11 or when the sale is received.
            m_iInputPath = 10;


            // Master row plus updater and creator names. Because the employee joins are inner
            // joins, a master whose creator or updater code has no employee row comes back with no
            // rows and is reported as not found below.
            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*");

            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");

            sb.AppendFormat(" from {0} as s", MST_TABLE_NAME);


            sb.Append(" inner join employees as e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees as e2 on s.data_creator=e2.code");

            sb.AppendFormat(" where s.midx = {0}", MasterIndex);
            string sql = sb.ToString();

            // The row reference is dropped before its table is disposed, so no field keeps
            // pointing into the old table.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }

            m_dtTableMst = GVar.Db.GetDataTable(sql, true);

            // Runs right after the query and before the null check, so it also runs when the query
            // returned null.
            PosViewSync(1);

            //***************************** 로딩 무한루프 에러 ********************
            if (m_dtTableMst == null)
            {
                // Returning here stops RefreshDataTable before RefreshMaster, which would
                // otherwise read m_dtRowMst.
                return false;
            }
            //***************************** 로딩 무한루프 에러 ********************
            if (MasterIndex == -1)
            {
                // For index -1 the loaded table serves only as a column layout. NewMaster clears
                // it and builds a fresh row. ReceiveCheck is skipped, so the receive flags keep
                // the values ClearScreen set.
                NewMaster();
            }
            else
            {
                m_isNewMaster = false;
                if (m_dtTableMst.Rows.Count == 0)
                {
                    // An index with no matching master shows a message formatted with that index,
                    // and the load fails.
                    System.Windows.MessageBox.Show(string.Format(Properties.Resources.Str04066, MasterIndex));
                    return false;
                }

                m_dtRowMst = m_dtTableMst.Rows[0];

                // int.Parse throws on an empty or non-numeric input_type. The value decides which
                // branch ButtonsEnabled takes.
                m_iInputPath = int.Parse(m_dtRowMst["input_type"].ToString());

                // Needs MasterIndex and m_iInputPath already set, because it ends by recomputing
                // the buttons.
                ReceiveCheck();
            }

            return true;
        }


        /// <summary>
        /// 수령 확인 후 수령상태 이면
        /// 버튼 및 입력 입력 방식을 제어하는 메서드
        /// </summary>
        private void ReceiveCheck()
        {
            string sql = string.Empty;
            // State stays 0 (not received) unless receive rows exist for this sale.
            m_iRecvState = 0;

            // Any receive row for this dealidx, canceled or not, marks the sale as received.
            sql = "select count(*) as cnt from receive where dealidx = " + MasterIndex.ToString();

            if (double.Parse(GVar.Db.ExecuteScalar(sql).ToString()) > 0)
            {
                m_bRecved = true;

                // Sorting the groups ascending by cancel_flag puts the smallest flag first. If any
                // receive has flag 0 the state is 1; only when the first row's flag is nonzero is
                // it 2. Example: flags 0 and 1 give state 1.
                sql = " select cancel_flag, total from receive ";
                sql = sql + " where dealidx = " + MasterIndex.ToString();
                sql += " group by cancel_flag, total";
                sql += " order by cancel_flag ";

                DataTable dt = GVar.Db.GetDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (int.Parse(dt.Rows[0]["cancel_flag"].ToString()) == 0)
                    {
                        m_iRecvState = 1;//수령상태
                    }
                    else
                    {
                        m_iRecvState = 2;//수령취소상태
                    }

                    // Credit is judged from that same first row only. A total of exactly 0 sets
                    // m_bCredit, which makes ButtonsEnabled re-enable payment and reprint. The
                    // cast requires the column to arrive as double.
                    if ((double)dt.Rows[0]["total"] == 0)
                    {
                        m_bCredit = true;
                    }
                    else
                    {
                        m_bCredit = false;
                    }
                }

                dt = null;

                // Sums changemoney over every receive row of the sale, canceled ones included;
                // ifnull turns an all-null sum into 0.
                sql = " select ifnull(sum(a.changemoney),0) as money from receive as a ";
                sql = sql + " where a.dealidx = " + MasterIndex.ToString();

                dt = GVar.Db.GetDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Format example: 12345.5 shows as 12,345.5, and 1000 shows as 1,000, with up
                    // to five decimals kept.
                    txtReturnTotal.Text = string.Format("{0:#,##0.#####}", double.Parse(dt.Rows[0]["money"].ToString()));
                }
                else
                {
                    txtReturnTotal.Text = "0";
                }
            }
            else
            {
                // No receive rows: the sale counts as unreceived and the change total is cleared.
                m_bRecved = false;
                m_iRecvState = 0;
                txtReturnTotal.Text = "0";
            }



            // The buttons are always recomputed from the flags just set.
            ButtonsEnabled();
        }

        /// <summary>
        /// 버튼 활성화 및 입력방식 선정
        /// 수령상태인경우, 영수증 1건 추가 확인
        /// 버튼 및 입력 입력 방식을 제어하는 메서드
        /// </summary>
        private void ButtonsEnabled()
        {
            // Set in the second branch when storehouse and rack selection must stay locked
            // whatever the receive state.
            bool bStop = false;

            // Taken when the input path is neither 10 nor 11 and nothing is received. Payment
            // buttons are enabled, while every editing, numpad, header, discount and product
            // control is disabled.
            if (m_iInputPath != 10
                && m_iInputPath != 11
                && !m_bRecved)
            {
                // 결재 , 영수증
                btnPay_C_BestPay.IsEnabled = true;
                btnPay_P_BestPay.IsEnabled = true;
                btnPay_Complex_BestPay.IsEnabled = true;
                btnPay_SimplePay_BestPay.IsEnabled = true;
                // m_bRecved is always false inside this branch, so both receipt reprint buttons
                // end up disabled.
                btnPrnRcpt_BestPay.IsEnabled = m_bRecved;
                btnSaleHold_BestPay.IsEnabled = false;
                btnSaleHoldSearch_BestPay.IsEnabled = false;

                btnPay_C.IsEnabled = true;
                btnPay_P.IsEnabled = true;
                btnPay_Complex.IsEnabled = true;
                btnPrnRcpt.IsEnabled = m_bRecved;
                btnSaleHold.IsEnabled = false;
                btnSaleHoldSearch.IsEnabled = false;

                // 그리드 버튼
                btnPlus.IsEnabled = false;
                btnMinus.IsEnabled = false;
                btnDelRow.IsEnabled = false;
                btnDelAll.IsEnabled = false;

                // 입력부
                txtInput.IsEnabled = false;
                // The input box shows the same resource text as a received sale, instead of being
                // left empty.
                txtInput.Text = Properties.Resources.Str06933;
                //
                btnNumPadEnter.IsEnabled = false;
                btnNumPadBack.IsEnabled = false;
                btnNumPad0.IsEnabled = false;
                btnNumPad1.IsEnabled = false;
                btnNumPad2.IsEnabled = false;
                btnNumPad3.IsEnabled = false;
                btnNumPad4.IsEnabled = false;
                btnNumPad5.IsEnabled = false;
                btnNumPad6.IsEnabled = false;
                btnNumPad7.IsEnabled = false;
                btnNumPad8.IsEnabled = false;
                btnNumPad9.IsEnabled = false;
                btnNumPadt.IsEnabled = false;
                btnNumPadtt2.IsEnabled = false;

                // 기본 데이터
                dtpTradeDate.IsEnabled = false;
                fbCustomer.IsEnabled = false;
                cmbStoreHouses.IsEnabled = false;
                if (GVar.ConfigDB.AddonWms)
                {
                    cmbRack.IsEnabled = false;
                }
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    fbProject.IsEnabled = false;
                }
                cmbVattype.IsEnabled = false;
                txtRemarks.IsEnabled = false;

                // 할인버튼
                btnDCPct_M_Piece.IsEnabled = false;
                btnDCPct_P_Piece.IsEnabled = false;
                btnDCPct_P_Total.IsEnabled = false;
                btnPriceCng.IsEnabled = false;
                btnQntCng.IsEnabled = false;

                // 상품
                btnProdHotKey.IsEnabled = false;
                btnProd.IsEnabled = false;

                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    // The tax-refund buttons copy their plain counterparts, so they must be set
                    // after those are final.
                    btnPay_Complex_TaxRefund.IsEnabled = btnPay_Complex.IsEnabled;
                    btnPay_P_TaxRefund.IsEnabled = btnPay_P.IsEnabled;
                    btnPay_C_TaxRefund.IsEnabled = btnPay_C.IsEnabled;
                    btnPay_TaxRefund_Switch.IsEnabled = true;
                    btnPay_CheckTaxRefund.IsEnabled = true;
                    btnSaleHold_TaxRefund.IsEnabled = btnSaleHold.IsEnabled;
                    btnSaleHoldSearch_TaxRefund.IsEnabled = btnSaleHoldSearch.IsEnabled;
                    btnPrnRcpt_TaxRefund.IsEnabled = btnPrnRcpt.IsEnabled;
                }
            }
            else
            {
                //
                btnPay_C.IsEnabled = !m_bRecved;
                btnPay_P.IsEnabled = !m_bRecved;
                btnPay_Complex.IsEnabled = !m_bRecved;
                btnPrnRcpt.IsEnabled = m_bRecved;

                btnPay_C_BestPay.IsEnabled = !m_bRecved;
                btnPay_P_BestPay.IsEnabled = !m_bRecved;
                btnPay_Complex_BestPay.IsEnabled = !m_bRecved;
                btnPay_SimplePay_BestPay.IsEnabled = !m_bRecved;
                btnPrnRcpt_BestPay.IsEnabled = m_bRecved;


                // With PosHoldLimit set, hold and hold search stay disabled even for an unreceived
                // sale.
                if (GVar.Auth.PosHoldLimit)
                {
                    btnSaleHold.IsEnabled = false;
                    btnSaleHoldSearch.IsEnabled = false;

                    btnSaleHold_BestPay.IsEnabled = false;
                    btnSaleHoldSearch_BestPay.IsEnabled = false;
                }
                else
                {
                    btnSaleHold.IsEnabled = !m_bRecved;
                    btnSaleHoldSearch.IsEnabled = !m_bRecved;

                    btnSaleHold_BestPay.IsEnabled = !m_bRecved;
                    btnSaleHoldSearch_BestPay.IsEnabled = !m_bRecved;
                }

                // 수령상태이나, 미수금이 발생할 경우 버튼 제어
                if (m_iRecvState == 2)
                {
                    // State 2, where every receive is canceled, re-enables payment and disables
                    // reprint even though m_bRecved is true.
                    btnPay_C.IsEnabled = true;
                    btnPay_P.IsEnabled = true;
                    btnPay_Complex.IsEnabled = true;
                    btnPrnRcpt.IsEnabled = false;
                }

                // 그리드 버튼
                btnPlus.IsEnabled = !m_bRecved;
                btnMinus.IsEnabled = !m_bRecved;
                btnDelRow.IsEnabled = !m_bRecved;
                btnDelAll.IsEnabled = !m_bRecved;

                // 입력부
                txtInput.IsEnabled = !m_bRecved;
                if (m_bRecved)
                {
                    txtInput.Text = Properties.Resources.Str06933;
                }
                else
                {
                    txtInput.Text = "";
                }

                //
                btnNumPadEnter.IsEnabled = !m_bRecved;
                btnNumPadBack.IsEnabled = !m_bRecved;
                btnNumPad0.IsEnabled = !m_bRecved;
                btnNumPad1.IsEnabled = !m_bRecved;
                btnNumPad2.IsEnabled = !m_bRecved;
                btnNumPad3.IsEnabled = !m_bRecved;
                btnNumPad4.IsEnabled = !m_bRecved;
                btnNumPad5.IsEnabled = !m_bRecved;
                btnNumPad6.IsEnabled = !m_bRecved;
                btnNumPad7.IsEnabled = !m_bRecved;
                btnNumPad8.IsEnabled = !m_bRecved;
                btnNumPad9.IsEnabled = !m_bRecved;
                btnNumPadt.IsEnabled = !m_bRecved;
                btnNumPadtt2.IsEnabled = !m_bRecved;

                // 기본 데이터
                dtpTradeDate.IsEnabled = !m_bRecved;

                // 보관창고
                cmbStoreHouses.IsEnabled = !m_bRecved;
                bStop = false;

                // Admins are locked only when OptFixUserStore is on and OptFixUserStoreAdmin is
                // off, while other users are locked whenever OptFixUserStore is on. Example: a
                // non-admin with OptFixUserStore on cannot change the storehouse even on an
                // unreceived sale.
                if (GVar.LoginUser.IsAdmin || GVar.LoginUser.IsAdminOrOfficeAdmin)
                {
                    if (GVar.ConfigDB.OptFixUserStore & !GVar.ConfigDB.OptFixUserStoreAdmin)
                    {
                        bStop = true;
                    }
                }
                else
                {
                    bStop = GVar.ConfigDB.OptFixUserStore;
                }
                if (bStop)
                {
                    cmbStoreHouses.IsEnabled = false;
                }
                if (GVar.ConfigDB.AddonWms)
                {
                    // The rack follows the same receive state and lock as the storehouse.
                    cmbRack.IsEnabled = !m_bRecved;
                    if (bStop)
                    {
                        cmbRack.IsEnabled = false;
                    }
                }

                cmbVattype.IsEnabled = !m_bRecved;
                txtRemarks.IsEnabled = !m_bRecved;

                // 할인버튼
                if (GVar.ConfigDB.GetValue("POS_할인기능숨김", false.ToString()) == true.ToString())
                {
                    btnDCPct_M_Piece.IsEnabled = false;
                    btnDCPct_P_Piece.IsEnabled = false;
                    btnDCPct_P_Total.IsEnabled = false;
                }
                else
                {
                    btnDCPct_M_Piece.IsEnabled = !m_bRecved;
                    btnDCPct_P_Piece.IsEnabled = !m_bRecved;
                    btnDCPct_P_Total.IsEnabled = !m_bRecved;
                }



                // Price change also needs the PosPriceChangeYn permission, while quantity change
                // needs only an unreceived sale.
                if (GVar.Auth.PosPriceChangeYn)
                {
                    btnPriceCng.IsEnabled = !m_bRecved;
                }
                else
                {
                    btnPriceCng.IsEnabled = false;
                }
                btnQntCng.IsEnabled = !m_bRecved;

                // 상품
                btnProdHotKey.IsEnabled = !m_bRecved;
                btnProd.IsEnabled = !m_bRecved;

                // 미수금이 존재하는 영수증은 결제, 미수금만 제어
                if (m_bCredit)
                {
                    // Applied after the state-2 step, so with m_bCredit set, reprint ends up
                    // enabled even when the state-2 step turned it off.
                    btnPay_C.IsEnabled = true;
                    btnPay_P.IsEnabled = true;
                    btnPay_Complex.IsEnabled = true;
                    btnPrnRcpt.IsEnabled = true;
                }

                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    // Copied after the state-2 and credit overrides, so the tax-refund buttons
                    // mirror the final plain states.
                    btnPay_Complex_TaxRefund.IsEnabled = btnPay_Complex.IsEnabled;
                    btnPay_P_TaxRefund.IsEnabled = btnPay_P.IsEnabled;
                    btnPay_C_TaxRefund.IsEnabled = btnPay_C.IsEnabled;
                    btnPrnRcpt_TaxRefund.IsEnabled = btnPrnRcpt.IsEnabled;

                    btnPay_TaxRefund_Switch.IsEnabled = !m_bRecved;
                    btnPay_CheckTaxRefund.IsEnabled = !m_bRecved;
                    btnSaleHold_TaxRefund.IsEnabled = btnSaleHold.IsEnabled;
                    btnSaleHoldSearch_TaxRefund.IsEnabled = btnSaleHoldSearch.IsEnabled;
                }
            }

            // Runs after both branches, so anything it changes overrides the values set above.
            SetDateIsEnable();




            // 영수증 검색시
            // 직전 영수증재발행 버튼 제어
            if (mIBeforeMast != -1)
            {
                btnPrnRcpt_BestPay.IsEnabled = true;
                btnPrnRcpt.IsEnabled = true;
                imgPrnPcrt.Source = new BitmapImage(new Uri("/Images/POS_직전영수증재발행2.png", UriKind.Relative));
                imgPrnPcrt_BestPay.Source = new BitmapImage(new Uri("/Images/POS_직전영수증재발행2.png", UriKind.Relative));

                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    btnPrnRcpt_TaxRefund.IsEnabled = true;
                    imgPrnPcrt_TaxRefund.Source = new BitmapImage(new Uri("/Images/POS_직전영수증재발행2.png", UriKind.Relative));
                }
            }
        }

        /// <summary>
        /// 신규 거래건을 추가하기위한 속성값 초기화
        /// </summary>
        private void NewMaster(int _ccode = 0)
        {
            // Fills the customer box, then replaces the master table contents with one default
            // row.
            m_isNewMaster = true;

            // 1인칭 거래처 및 상호명 표출
            if (m_sBaseCcode != "")
            {
                // When the current customer equals the base customer, the base one is shown. Names
                // come from comp_name or comp_alias according to the customer-search setting.
                if (m_sBaseCcode == m_sCurrentCcode)
                {
                    if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
                    {
                        fbCustomer.SetTextCode(m_sBaseCcode, GVar.Db.ExecuteScalar("SELECT comp_name FROM customers WHERE code = " + int.Parse(m_sBaseCcode).ToString()));
                    }
                    else
                    {
                        fbCustomer.SetTextCode(m_sBaseCcode, GVar.Db.ExecuteScalar("SELECT comp_alias FROM customers WHERE code = " + int.Parse(m_sBaseCcode).ToString()));
                    }
                }
                else if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_고객유지", false.ToString()) == true.ToString())
                {

                    if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
                    {
                        fbCustomer.SetTextCode(m_sCurrentCcode, GVar.Db.ExecuteScalar("SELECT comp_name FROM customers WHERE code = " + int.Parse(m_sCurrentCcode).ToString()));
                    }
                    else
                    {
                        fbCustomer.SetTextCode(m_sCurrentCcode, GVar.Db.ExecuteScalar("SELECT comp_alias FROM customers WHERE code = " + int.Parse(m_sCurrentCcode).ToString()));
                    }
                }
                else
                {
                    if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
                    {
                        fbCustomer.SetTextCode(m_sBaseCcode, GVar.Db.ExecuteScalar("SELECT comp_name FROM customers WHERE code = " + int.Parse(m_sBaseCcode).ToString()));
                    }
                    else
                    {
                        fbCustomer.SetTextCode(m_sBaseCcode, GVar.Db.ExecuteScalar("SELECT comp_alias FROM customers WHERE code = " + int.Parse(m_sBaseCcode).ToString()));
                    }
                    m_sCurrentCcode = m_sBaseCcode;
                }

            }
            else
            {
                // Without a base code, both codes and the customer box are cleared.
                m_sBaseCcode = "";
                m_sCurrentCcode = m_sBaseCcode;
                fbCustomer.Text = string.Empty;
            }

            if (MasterIndex != -1)
            {
                MasterIndex = -1;
            }


            // Clearing keeps the columns loaded by the master query, including the joined name
            // columns filled just below.
            m_dtTableMst.Clear();
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
            m_dtRowMst["dealdate"] = dtpTradeDate.DateTime;

            // ccode is written only when the customer box holds a code; otherwise it keeps
            // whatever GetNewRow gives.
            if (fbCustomer.Code.ToString() != "")
            {
                m_dtRowMst["ccode"] = fbCustomer.Code;
            }
            
            m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                // With AddonUniqueSilver, m_iOcode replaces the login user's office code.
                m_dtRowMst["ocode"] = m_iOcode;
            }

            m_dtRowMst["input_type"] = DataInputPath.POS;
            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;

            // The defaults become the row's accepted values, so they do not show as pending edits.
            m_dtRowMst.AcceptChanges();


            PosViewSync(1);
        }
        /// <summary>
        /// 화면 초기화
        /// </summary>
        private void ClearScreen()
        {
            // Re-enables the customer and project controls that RefreshDataTable locks for receive
            // type 1.
            fbCustomer.IsEnabled = true;
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.IsEnabled = true;
            }
            m_bStoreHousesSaveYn = false;
            m_bRackSaveYn = false;
            m_isRefreshEmptyChecker = false;

            lblSaleNo.Content = Properties.Resources.Str02841;
            if (MasterIndex != -1)
            {
                // Leaving a stored sale whose detail table has one row or none deletes that master
                // through DeleteEmptyMaster before the index is reset.
                if (m_dtTableDet.Rows.Count <= 1)
                {
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
                }

                MasterIndex = -1;
            }
            // A checked chkDate keeps the chosen trade date across sales; otherwise the date is
            // reset to the server date.
            if (chkDate.IsChecked == false)
            {
                dtpTradeDate.DateTime = GetSeverTime();
            }

            txtRemarks.Text = string.Empty;

            m_itaxIssuedType = 0;

            if (m_dtTableDet != null)
            {
                m_dtTableDet.Clear();
            }

            m_bRecved = false;
            m_bCredit = false;

            // Same defaults LoadMaster uses for a new sale, so the ButtonsEnabled call below gives
            // the editable layout.
            m_iInputPath = 10;
            m_iRecvState = 0;

            ButtonsEnabled();
            SetIMEMode();
        }

        /// <summary>
        /// 서버시간을 가져오는 함수
        /// </summary>
        /// <returns></returns>
        private DateTime GetSeverTime()
        {
            // Local time is the fallback both when the query returns null and when it throws.
            DateTime dtTime = DateTime.Now;

            string sSql = string.Empty;
            DataTable dt = null;

            try
            {
                sSql = "SELECT CURDATE() as today";

                dt = GVar.Db.GetDataTable(sSql);

                if (dt != null)
                {
                    // CURDATE() returns a date only, so the server result has a midnight time,
                    // while the fallback keeps the local clock time. An empty result throws on
                    // Rows[0] and is caught below.
                    dtTime = (DateTime)dt.Rows[0]["today"];
                }
            }
            catch
            {
                dtTime = DateTime.Now;
            }

            return dtTime;
        }

        /// <summary>
        /// 상품 데이터 셋 생성
        /// </summary>
        private bool RefreshSheet()
        {
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            // Detail lines with product, charge employee, storehouse and maker data, ordered by
            // seq. The inner joins drop any line whose product, employee, storehouse or maker code
            // has no match.
            sb.Append("select a.*");
            sb.Append(", p.code1 AS pcode1, p.packqty");
            sb.Append(", e.name AS charge_name");
            sb.Append(", s.name AS sname");
            sb.Append(", p.pce_bcode1");
            sb.Append(", p.code2");
            sb.Append(", p.set_yn");


            if (GVar.ConfigDB.AddonBundleDisCount)
            {                
                // With the bundle add-on, five empty text columns are added so the detail table
                // carries these fields.
                sb.Append(", '' as bundle");
                sb.Append(", '' as bigo");
                sb.Append(", '' as bundle_midx");
                sb.Append(", '' as bundle_total");
                sb.Append(", '' as bundle_seq");
            }

            sb.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");

            sb.Append(", p.color_name");
            sb.Append(", p.remarks as prod_remarks ");
            sb.Append(", p.unit as punit ");

            sb.Append(", pm.name as maker_name ");


            sb.AppendFormat(" from {0} as a", DET_TABLE_NAME);
            sb.Append(" inner join product_m as p on a.pcode=p.code");
            sb.Append(" inner join employees as e on a.charge_code=e.code");
            sb.Append(" inner join storehouses as s on a.scode=s.code");
            sb.Append(" inner join product_maker as pm on p.maker_code=pm.code");



            sb.AppendFormat(" where a.midx = {0}", MasterIndex);
            sb.Append(" order by a.seq");
            string sql = sb.ToString();

            if (m_dtTableDet != null)
            {
                m_dtTableDet.Dispose();
            }

            // The new table replaces the grid's ItemsSource below, after the old one was disposed.
            m_dtTableDet = GVar.Db.GetDataTable(sql);

            // As in LoadMaster, this runs before the null check.
            PosViewSync(0);

            if (m_dtTableDet == null)
            {
                return false;
            }

            // Makes seq the key of the detail table.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new string[] { "seq" });

            dataGrid.ItemsSource = m_dtTableDet;

            if (MasterIndex == -1)
            {
                // A new sale stops here. The tax state, remarks and project keep the values
                // ClearScreen left.
                return true;
            }

            // 세금계산서 상태체크
            int iCntTax2 = (int)m_dtTableDet.Compute("COUNT(taxno)", string.Empty);

            if (iCntTax2 == m_dtTableDet.Rows.Count)
            {
                m_itaxIssuedType = 2;
            }
            else if (iCntTax2 > 0)
            {
                m_itaxIssuedType = 1;
            }
            else
            {
                m_itaxIssuedType = 0;
            }

            // 비고 (Cell) or 비고(Master)
            if (cmbRemarks.SelectedIndex == 1)
            {
                // With index 1, remarks come from the focused detail row. RefreshMaster handles
                // index 0 from the master row.
                if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 0)
                {
                    txtRemarks.Text = string.Empty;
                }
                else
                {
                    DataRow dr = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

                    txtRemarks.Text = dr["remarks"].ToString();
                }
            }

          

            // 현장 관리
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // The project is read from the first detail row, so this needs at least one row
                // and a non-null integer gcode.
                int gcode = (int)m_dtTableDet.Rows[0]["gcode"];

                string projectName = GetProjectName(gcode);

                fbProject.SetTextCode(gcode, projectName);
            }
           
        return true;
        }

        /// <summary>
        /// Looks up a project's const_name by code and returns what ExecuteScalar gives.
        /// </summary>
        private string GetProjectName(int gcode)
        {
            string ret = "";
            ret = string.Format(@"SELECT c.const_name FROM constrt AS c WHERE c.code = {0}", gcode);
            return GVar.Db.ExecuteScalar(ret);
        }

        /// <summary>
        /// 마스터 데이터 출력
        /// </summary>
        /// <param name="_isInserted"></param>
        private bool RefreshMaster(bool _isInserted)
        {
            // Set for the duration of the refresh and cleared in finally, including on early
            // return and on exceptions.
            m_isRefreshMaster = true;


                try
                {
                    // For index -1 without an insert, the sale-number label keeps the default text
                    // set by ClearScreen.
                    if (_isInserted || MasterIndex > 0)
                    {
                        m_sMidx = m_dtRowMst["midx"].ToString();

                        string dealnum = m_dtRowMst["dealnum"].ToString();
                        // A 12-character dealnum gets hyphens at 10 and then at 6. Inserting the
                        // later position first keeps the earlier offset valid. Example:
                        // 123456789012 becomes 123456-7890-12.
                        if (dealnum.Length == 12)
                        {
                            lblSaleNo.Content = Properties.Resources.Str00050 + " " + dealnum.Insert(10, "-").Insert(6, "-");
                        }
                        else
                        {
                            lblSaleNo.Content = Properties.Resources.Str00050 + " " + dealnum;
                        }

                        // After an insert, only midx and the label are updated.
                        if (_isInserted)
                            return true;
                    }
                    // 거래일자                
                    dtpTradeDate.DateTime = (DateTime)m_dtRowMst["dealdate"];

                    // 거래처 정보
                    int ccode;


                    // A DBNull ccode, as on a new sale without a customer, fails this cast. The
                    // catch below then reports it and returns false.
                    ccode = (int)m_dtRowMst["ccode"];

                    RefreshCustomerInfo(ccode);


                    // m_dtRowCust comes from RefreshCustomerInfo. If it is null, the customer box
                    // and current code stay as they were.
                    if (m_dtRowCust != null)
                    {
                        if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
                        {
                            fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_name"]);
                        }
                        else
                        {
                            fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_alias"]);
                        }

                        m_sCurrentCcode = ccode.ToString();
                    }

                    // 비고 (Cell) or 비고(Master)
                    if (cmbRemarks.SelectedIndex == 0)
                    {
                        txtRemarks.Text = m_dtRowMst["remarks"].ToString();
                    }

                    // 매출 마감처리 후, 추가/수정/삭제 불가 처리
                    if (DateTime.Compare(dtpTradeDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
                    {
                        m_isClosedData = true;
                    }


                    // 현장 관리
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        // With project management, the customer titles are hidden and the project
                        // lookup is limited to the customer now in fbCustomer. Without it, the
                        // project controls are hidden.
                        LabelCustTitle.Visibility = Visibility.Hidden;
                        LabelCustTitle2.Visibility = Visibility.Hidden;

                        ProjectFindWindow.Params projectParam = new ProjectFindWindow.Params("");
                        projectParam.IsAllowAddNew = true;
                        projectParam.IsMustCustomerSearch = true;
                        projectParam.CCode = fbCustomer.GetCodeToInt(0);

                        fbProject.Parms = projectParam;
                    }
                    else
                    {
                        cmbCustProject.Visibility = Visibility.Hidden;
                        fbProject.Visibility = Visibility.Hidden;
                    }

                    return true;
                }
                catch (Exception e)
                {
                    // Any exception is reported and false is returned, which stops
                    // RefreshDataTable.
                    GMod.ExceptionCommon(e, true);

                    return false;
                }
                finally
                {
                    m_isRefreshMaster = false;
                }
            
            
        }

        /// <summary>
        /// 미수 영수증은 화면의 기본요소 비어있는 형태. 무결성 일으키므로 기본 값 강제로 밀어넣기
        /// </summary>
        private void RefreshSheetMisu()
        {
            // 미수영수증 -> 신규영수증 자동전환
            string sql = string.Empty;
            DataTable dt = null;
            double dTotal = 0;
            double dChangeMoney = 0;
            int iCcode = -1;

            // Receive rows are looked up by nidx equal to MasterIndex. When none exist, a message
            // is shown and NewSale starts a fresh sale.
            sql = "select a.* from receive as a where a.nidx = " + MasterIndex.ToString();
            dt = GVar.Db.GetDataTable(sql);
            if (dt.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06934, Properties.Resources.Str01055);
                NewSale();
                return;
            }

            DataRow dr = dt.Rows[0];

            // Values come from the first receive row. The casts require total and changemoney as
            // double, ccode as int and dealdate as DateTime.
            dTotal = (double)dr["total"]; //미수금
            iCcode = (int)dr["ccode"];
            dChangeMoney = (double)dr["changemoney"];
            dtpTradeDate.DateTime = (DateTime)dr["dealdate"];

            //거래처 디스플레이
            RefreshCustomerInfo(iCcode);

            RefreshCustomerInfo(iCcode);

            // Shows comp_name or comp_alias according to the same customer-search setting as
            // RefreshMaster.
            if (m_dtRowCust != null)
            {
                if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
                {
                    fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_name"]);
                }
                else
                {
                    fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_alias"]);
                }
            }

            lblSaleNo.Content = Properties.Resources.Str06935;

            // The flags are forced to a received, non-credit state 1. With input path 10 from the
            // new-sale load, ButtonsEnabled locks editing and payment and enables reprint.
            m_bRecved = true;
            m_bCredit = false;
            m_iRecvState = 1;
            ButtonsEnabled();


            // One detail row is appended and focused, then filled as a single summary line.
            // Quantities are zero, and supply and total amounts equal the receive total. Example:
            // total 50000 gives sup_amt and tot_amt 50000.
            AddNewRow();
            dataview.MoveLastRow();
            dataGrid.SelectedItem = dataGrid.GetRowByListIndex(m_dtTableDet.Rows.Count - 1);

            DataRow drd = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            drd["pname"] = Properties.Resources.Str06936;
            drd["packqty"] = 0;
            drd["box_qty"] = 0;
            drd["pce_qty"] = 0;
            drd["qty"] = 0;
            drd["sup_amt"] = dTotal;
            drd["tot_amt"] = dTotal;

            // Marks the filled values as accepted, so the line does not show as an edit.
            drd.AcceptChanges();
            txtReturnTotal.Text = string.Format("{0:#,##0.#####}", dChangeMoney);


            // Runs after the line is filled, so the sums include it.
            AddSumGridSale();
        }


        #endregion

        #region   ====================================== 이벤트 ======================================

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ChangeSize(e.NewSize.Width, e.NewSize.Height);
        }

        // 위치/사이즈 조정
        private void ChangeSize(double width, double height)
        {
            // Each axis is scaled separately against the original size, so the aspect ratio is not
            // kept. Example: 1920 over an original 1280 gives ScaleX 1.5.
            m_scale.ScaleX = width / orginalWidth;
            m_scale.ScaleY = height / originalHeight;
            (this.Content as FrameworkElement).LayoutTransform = m_scale;
        }



        /// <summary>
        /// 텍스트 박스 입력
        /// </summary>
        private void txtInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs Input_Enter and numpad plus adds one to the quantity. Both are marked
            // handled so the text box ignores them, and other keys pass through.
            switch (e.Key)
            {
                case Key.Enter:
                    {
                        Input_Enter();
                        e.Handled = true;
                        break;
                    }
                case Key.Add:
                    {
                        AddQty(1);
                        e.Handled = true;
                        break;
                    }
            }

        }

        /// <summary>
        /// 모두 지우기 단축키 방지
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move the grid focus and are handled so the caret stays put. Every other
            // key goes to sHotKeyDown as a virtual-key code and stays unhandled, so the text box
            // still receives it.
            switch (e.Key)
            {
                case Key.Up:
                    {
                        MoveRowFocuse(true);
                        e.Handled = true;
                        break;
                    }
                case Key.Down:
                    {
                        MoveRowFocuse(false);
                        e.Handled = true;
                        break;
                    }
                default:
                    {
                        sHotKeyDown(KeyInterop.VirtualKeyFromKey(e.Key));
                        break;
                    }
            }
        }

        private void txtInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag lasts for one text change: that change clears the box and resets the flag.
            if (m_bHotKeyYn == true)
            {
                m_bHotKeyYn = false;
                txtInput.Text = "";
            }
        }

        private void MoveRowFocuse(bool _bUp)
        {
            // With no detail rows, focus goes back to the input box.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                txtInput.Focus();
                return;
            }

            int iRow = dataGrid.View.FocusedRowHandle;

            if (_bUp)
            {
                // Movement stops at the ends. Example: with 5 rows and focus on 4, Down keeps
                // focus on 4, and Up from 0 stays at 0.
                if (iRow > 0)
                {
                    iRow -= 1;
                }
            }
            else
            {
                if (iRow != m_dtTableDet.Rows.Count - 1)
                {
                    iRow += 1;
                }
            }

            dataGrid.View.FocusedRowHandle = iRow;

            // The focused handle is also used as the list index for the selection.
            dataGrid.SelectedItem = dataGrid.GetRowByListIndex(iRow);
        }





        #endregion
    }
}
