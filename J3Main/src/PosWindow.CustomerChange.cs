/*
 * Handles changing the customer on the POS sale slip. CustChange runs a chain of guards and then
 * wraps CustChangeSave in one database transaction. Each guard that refuses puts the previous
 * customer back in the picker and stops. CustChangeSave moves the slip's amount and points from
 * the old customer to the new one, either keeping line prices or repricing each line through
 * CustChangePrice. On an existing slip it also moves linked receipts and account-book rows, and
 * for some database users it calls ReCalcPoint to rebuild saved points. m_sCurrentCcode is the
 * shared state: it holds the previous customer code until a save succeeds, and every revert path
 * reads it.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.Common;
using System.Printing;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Xml.Serialization;
using PdfSharp;

namespace J3Main
{
	/// <summary>
	/// PosWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PosWindow : Window
	{
        #region 고객변경 checked

        /// <summary>
        /// Runs when the picker's customer changes. The guards run in this order: same customer,
        /// e-tax issued, receipts linked to the slip, past trade date, sale stop, repricing with
        /// receipts, credit limit, and confirmation. Only when none of them refuses does it save
        /// and update the in-memory master row, the trade date and the phone label.
        /// </summary>
        private void CustChange()
        {
            string sSql = string.Empty;
            // Both codes go through int.Parse, so "007" and "7" count as the same customer. An
            // empty m_sCurrentCcode skips the comparison, so the first selection always proceeds.
            // A picker code that is not numeric makes int.Parse throw FormatException.
            if( m_sCurrentCcode != "" && int.Parse( m_sCurrentCcode ) == int.Parse( fbCustomer.Code.ToString() ) )
                return;


            // 전자세금 발행내역에서 거래처변경금지
            if( MasterIndex != -1 && m_itaxIssuedType != 0 )
            {
                // MasterIndex of -1 marks a new slip. Only a saved slip whose m_itaxIssuedType is
                // nonzero is refused here.
                MsgBox.ShowInformation( this, J3Main.Properties.Resources.Str06943, GMod.GetApplicationProductName() );

                if( m_sCurrentCcode != "" )
                {
                    // Revert pattern reused by every guard below. The user setting, stored as the
                    // text "True" or "False" and defaulting to false, chooses whether the picker
                    // shows comp_name or comp_alias for the old code. bool.Parse throws if the
                    // stored text is neither. When m_sCurrentCcode is empty the picker is left as
                    // is.
                    if( bool.Parse( GMod.GetUserConfig("CustomersFindWindow").GetValue( "거래처검색_상호명보기", false.ToString() ) ) )
                        fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_name FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );                        
                    else
                        fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_alias FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                }
                
                // Returning here leaves the slip, the totals and m_sCurrentCcode untouched.
                return;
            }

            // The setting is compared as text with "True" and defaults to true. When it matches
            // and at least one receive row points at this slip (dealidx = MasterIndex), the screen
            // is cleared and the totals reset before the later checks continue.
            if( MasterIndex != -1 && GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_입금연결전표거래처수정가능", true.ToString()) == true.ToString()
                && GVar.Db.GetRowCount("receive", string.Format("dealidx = {0}" , MasterIndex)) > 0)
            {
                // 전표 초기화
            	this.ClearScreen();

                // The "#,##0.#####" pattern prints 0 as "0" and 1234.5 as "1,234.5". Up to five
                // decimals are kept and trailing zeros are dropped.
                txtReturnTotal.Text = string.Format("{0:#,##0.#####}", 0);
                txtPayment.Text = string.Format("{0:#,##0.#####}", 0);
                txtTotDc.Text = string.Format("{0:#,##0.#####}", 0);
                txtTotAmt.Text = string.Format("{0:#,##0.#####}", 0);
                txtTotQty.Text = string.Format("{0:#,##0.#####}", 0);
                txtTot.Text = string.Format("{0:#,##0.#####}", 0);

                //미수금 보이기 --; 값이 안넘어가서 재계산함
                this.CalTotalMisu( );
            }            

            #region 당일매출 날자 선택유무 확인
            // A user without the past-day sale authority cannot change the customer while the
            // trade date falls on a past day, as GMod.GetPastDayYN judges it.
            if( GVar.Auth.GetValue("SaleSaveUC_PastDay_SALE", AuthorityType.VIEW_OR_USE, false, true ) == false && GMod.GetPastDayYN( dtpTradeDate.DateTime ) )
            {
                // The caption is an empty string here, unlike the other guards.
                MsgBox.ShowInformation( this, J3Main.Properties.Resources.Str04341, "" );

                if( m_sCurrentCcode != "" )
                {
                    if( bool.Parse( GMod.GetUserConfig("CustomersFindWindow").GetValue( "거래처검색_상호명보기", false.ToString() ) ) )
                        fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_name FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );                        
                    else
                        fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_alias FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                }
                
                return;
            }
            #endregion

            #region 출고중지 고객
            // The sale-stop check tests the newly picked code. No message is shown: the picker
            // simply reverts.
            if( CustomersTable.IsSaleStopYn( GVar.Db, int.Parse( fbCustomer.Code.ToString() ) ) == true )
            {
                if( m_sCurrentCcode != "" )
                {
                    if( bool.Parse( GMod.GetUserConfig("CustomersFindWindow").GetValue( "거래처검색_상호명보기", false.ToString() ) ) )
                        fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_name FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                    else
                        fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_alias FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                }
                
                return;
            }
            #endregion

            #region 단가 재계산
            // The repricing, credit-limit and confirmation checks apply only when the slip has
            // detail lines. An empty or null detail table goes straight to the save.
            if( m_dtTableDet != null && m_dtTableDet.Rows.Count > 0 )
            {
                // When repricing on customer change is enabled and the slip already has received
                // payments (m_bRecved), the change is refused.
                if( GMod.GetUserConfig("PosSetUpWindow").GetValue( "POS_고객변경시단가재계산", false.ToString() ) == true.ToString() && m_bRecved == true )
                {
                    MsgBox.ShowInformation( this, J3Main.Properties.Resources.Str06944, J3Main.Properties.Resources.Str01055 );
                    if( m_sCurrentCcode != "" )
                    {
                        if( bool.Parse( GMod.GetUserConfig("CustomersFindWindow").GetValue( "거래처검색_상호명보기", false.ToString() ) ) )
                            fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_name FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                        else
                            fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_alias FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                    }
                    return;
                }

                // The new customer's current sale balance, compared below against its credit
                // limit.
                double dCurrentBalance = CustomersTable.GetCurnBalance( fbCustomer.GetCodeToInt( 0 ), BizMode.SALE );

                // 고객 한도 체크
                double dLimitAmt = 0;

                DataTable dtError = null;

                // With the AddonHanForYu option the query also reads han_deposit_amt, which raises
                // the effective limit.
                sSql = "select a.limit_amt, a.limit_amt_off_yn";

                if( GVar.ConfigDB.AddonHanForYu == true )
                {
                    sSql += ", a.han_deposit_amt";
                }

                sSql += " from customers as a where a.code = " + fbCustomer.GetCodeToInt( 0 ).ToString();

                dtError = GVar.Db.GetDataTable( sSql, true, false );

                if( dtError != null && dtError.Rows.Count > 0 )
                {
                    // The direct (double) and (bool) unboxing needs the columns to come back as
                    // exactly those .NET types. Otherwise InvalidCastException is thrown.
                    dLimitAmt = (double)dtError.Rows[0]["limit_amt"];

                    if( GVar.ConfigDB.AddonHanForYu == true )
                    {
                        dLimitAmt += (double)dtError.Rows[0]["han_deposit_amt"];
                    }

                    // The limit is enforced only when limit_amt_off_yn is true and the effective
                    // limit is above zero, so a limit of 0 means no check. Example: limit
                    // 1,000,000 plus deposit 200,000 gives 1,200,000. A balance of 1,300,000 is
                    // refused, while a balance of 1,200,000 passes because the test is strictly
                    // less-than.
                    if( (bool)dtError.Rows[0]["limit_amt_off_yn"] == true && dLimitAmt < dCurrentBalance && dLimitAmt > 0 )
                    {
                        MsgBox.ShowInformation( this, "[" + fbCustomer.Text + "]의 [한도(" + string.Format( "{0:#,##0.#####}", dLimitAmt ) + ")]가 초가되어 거래처를 변경 할 수 없습니다.", J3Main.Properties.Resources.Str01055 );
                        if( m_sCurrentCcode != "" )
                        {
                            if( bool.Parse( GMod.GetUserConfig("CustomersFindWindow").GetValue( "거래처검색_상호명보기", false.ToString() ) ) )
                                fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_name FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                            else
                                fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_alias FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                        }
                        return;
                    }
                }

                // Unless the skip-warning setting is "True", the user is asked to confirm.
                // Answering No reverts the picker.
                if( GMod.GetUserConfig("PosSetUpWindow").GetValue( "POS_고객변경시경고메시지생략", false.ToString() ) == false.ToString() && MsgBox.ShowYesNo( this, J3Main.Properties.Resources.Str06949, J3Main.Properties.Resources.Str00056, false ) == MessageBoxResult.No )
                {
                    if( m_sCurrentCcode != "" )
                    {
                        if( bool.Parse( GMod.GetUserConfig("CustomersFindWindow").GetValue( "거래처검색_상호명보기", false.ToString() ) ) )
                            fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_name FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                        else
                            fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_alias FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                    }
                    return;
                }
            }
            #endregion


            #region 고객변경
            // The master row is updated only after CustChangeSave succeeds. A failed save restores
            // the previous customer and leaves m_dtTableMst unchanged. Its writes run in one
            // transaction, which a failed save rolls back.
            System.Data.Common.DbTransaction trans = GVar.Db.BeginTransaction();
            bool isSaved;
            try
            {
                // CustChangeSave does all the database writes. Any failure inside it is reported
                // only through its return value.
                isSaved = CustChangeSave();
                if( isSaved ) trans.Commit(); else trans.Rollback();
            }
            catch
            {
                // An exception rolls back and rethrows, so the revert below is skipped and the
                // picker keeps showing the new code.
                trans.Rollback();
                throw;
            }
            // A refused or failed save puts the old customer back in the picker. The database is
            // already rolled back at this point.
            if( isSaved == false )
            {
                if( m_sCurrentCcode != "" )
                {
                    if( bool.Parse( GMod.GetUserConfig("CustomersFindWindow").GetValue( "거래처검색_상호명보기", false.ToString() ) ) )
                        fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_name FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                    else
                        fbCustomer.SetTextCode( int.Parse( m_sCurrentCcode ), GVar.Db.ExecuteScalar( "SELECT comp_alias FROM customers WHERE code = " + int.Parse( m_sCurrentCcode ).ToString(), false ) );
                }
                return;
            }
            // AcceptChanges clears the Modified state of the in-memory master row, so the new
            // ccode and ocode are not taken as pending edits. They were already written by
            // CustChangeSave for saved slips.
            m_dtTableMst.Rows[0]["ccode"] = fbCustomer.Code;
            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                m_dtTableMst.Rows[0]["ocode"] = m_iOcode;
            }
            m_dtTableMst.Rows[0].AcceptChanges();
            // Only a new slip, and only when chkDate is unchecked, has its trade date moved to the
            // server time at the moment of the change.
            if( MasterIndex == -1 ) //새전표
            {
                if( chkDate.IsChecked == false )
                {
                    dtpTradeDate.DateTime = this.GetSeverTime( );
                    m_dtTableMst.Rows[0]["dealdate"] = dtpTradeDate.DateTime;
                    m_dtTableMst.Rows[0].AcceptChanges();
                }
            }

            FloatMsg.Show( J3Main.Properties.Resources.Str06952, this, false, 1000 );

			// The phone label is refreshed for the new customer. A null or empty telno blanks it,
			// and any exception is swallowed, which leaves the previous label content.
			try {
				string tel = GVar.Db.ExecuteScalar(string.Format("SELECT c.telno FROM customers AS c WHERE c.code = {0}", fbCustomer.Code), false);

				if (!string.IsNullOrEmpty(tel)) {
					LbTel.Content = tel;
				} else {
					LbTel.Content = "";
				}
			} catch (Exception) {
			}

            PosViewSync( 1, "0" );
            #endregion
            
        }
        #endregion

        #region 고객변경시 저장
        /// <summary>
        /// Moves the slip and its money to the new customer. It returns false to make the caller
        /// restore the old customer. m_sCurrentCcode must still hold the old code on entry, because
        /// balances are moved off it, and it is set to the new code only when the change succeeds.
        /// The caller runs it in one transaction and rolls its writes back when it returns false.
        /// </summary>
        private bool CustChangeSave()
        {
            // With the AddonMelsavia option, a slip for which m_dbMst.IsValidChanged_SignupIng
            // returns false cannot be changed.
            if( GVar.ConfigDB.AddonMelsavia == true && m_dbMst.IsValidChanged_SignupIng( MasterIndex ) == false )
            {
                MsgBox.ShowInformation( this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName() );
                return false;
            }

			if (GVar.ConfigDB.AddonUniqueSilver)
			{
				// m_iOcode is looked up for the new customer first, because the sale_m, receive
				// and accountbook_m updates below all write it.
				m_iOcode = CustomersTable.GetOcode(GVar.Db, fbCustomer.GetCodeToInt(0));
			}

            string sSql = string.Empty;
            DataTable dtError = null;

            // tot and pt stay 0 for a new slip or an empty detail table. The balance moves below
            // then add and subtract nothing.
            double tot = 0;
            double pt = 0;

            // Clears gcode on the slip's lines when project management is on and the slip is new
            // or not closed. For a new slip the statement filters on midx = -1.
            if( GVar.ConfigDB.AddonProjectManage == true && ( MasterIndex == -1 || this.m_isClosedData == false ) )
            {
                #region 프로젝트 초기화
                sSql = "";
                sSql += " update sale_d set  ";
                sSql += " gcode = 0  ";
                sSql += " where  ";
                sSql += " midx = " + MasterIndex.ToString();

                GVar.Db.ExecuteNonQuery( sSql );
                #endregion
            }

            #region 마스터 토탈 구하기
            // Reads the slip's stored line total and saved points from the database, grouped by
            // the stored ccode. These figures, not the on-screen ones, are taken off the old
            // customer. Example: lines of 3,000 and 2,000 give tot 5,000.
            if( MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0 )
            {
                sSql = "";
                sSql += " select a.ccode, sum(b.tot_amt) as sum_total, sum(b.`savepoint`) as sum_point ";
                sSql += " from sale_m as a ";
                sSql += " inner join sale_d as b on a.midx = b.midx ";
                sSql += " where ";
                sSql += " a.midx = " + MasterIndex.ToString();
                sSql += " group by a.ccode";

                dtError = GVar.Db.GetDataTable( sSql, true, false );
                
                // A null result means the query failed. The caller then rolls back and reverts.
                if( dtError == null )
                {
                    System.Windows.MessageBox.Show( J3Main.Properties.Resources.Str06794 , J3Main.Properties.Resources.Str01055 );
                    return false;
                }

                tot = double.Parse( dtError.Rows[0]["sum_total"].ToString() );
                pt = double.Parse( dtError.Rows[0]["sum_point"].ToString() );  

                // The local is reset because the name dtError is reused for another purpose
                // elsewhere in this class.
                dtError = null; 
            }
            #endregion
            
            #region CustChange

            // This branch keeps line prices. The other branch reprices each line for the new
            // customer.
            if( GMod.GetUserConfig("PosSetUpWindow").GetValue( "POS_고객변경시단가재계산", false.ToString() ) == false.ToString() )
            {
                if( MasterIndex != -1 ) //수정
				{
					// Closed data cannot be changed. The check sits inside the saved-slip branch
					// because a new slip has no closing state.
					if( this.m_isClosedData == true ) {
						MsgBox.ShowInformation( this, J3Main.Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName() );
						return false;
					}

                    sSql = "";
                    sSql += " update sale_m set ";
                    sSql += " ccode = " + fbCustomer.Code;
                    sSql += " , data_updater = " + GVar.LoginUser.UserCode.ToString();

					if (GVar.ConfigDB.AddonUniqueSilver) {
						sSql += " , ocode = " + m_iOcode.ToString();
					}

                    sSql += " where  ";
                    sSql += " midx = " + MasterIndex.ToString();
                    GVar.Db.ExecuteNonQuery( sSql );

                    // All line points are zeroed, so the old points are not carried to the new
                    // customer. Only ReCalcPoint, for the listed database users, writes new ones.
                    sSql = "";
                    sSql += " update sale_d set  ";
                    sSql += " `savepoint` = 0  ";
                    sSql += " where  ";
                    sSql += " midx = " + MasterIndex.ToString();

                    GVar.Db.ExecuteNonQuery( sSql );
					
					// to_ocode
					int toOcode = -1;
					// toOcode stays -1 unless per-office customer balances are managed. In that
					// case the slip's own ocode is used for every balance move.
					if( GVar.ConfigDB.AddonOfficeCustomerBalanceManage )
					{
						toOcode = SaleMstTable.GetOcode( GVar.Db, BizMode.SALE, MasterIndex );
					}

					// Takes the slip total off the old customer's balance (tot × -1). Points are
					// taken off only when the slip saved any.
					J3Main.DbObject.CustomersTable.UpdateCurrentBalance( GVar.Db, int.Parse( m_sCurrentCcode ), tot * -1, BizMode.SALE, 0, toOcode );

                    if( pt != 0 )
					{
						J3Main.DbObject.CustomersTable.UpdateCurnPoint( GVar.Db, int.Parse( m_sCurrentCcode ), pt * -1, toOcode );
					}

                    this.RefreshCustomerInfo( fbCustomer.GetCodeToInt( 0 ) );

                    // m_dtRowMst carries the new ccode and ocode, so each m_dbDet.UpdateRow call
                    // below writes its line against the new customer.
                    m_dtRowMst["ccode"] = fbCustomer.Code;

                    if (GVar.ConfigDB.AddonUniqueSilver)
                    {
                        m_dtRowMst["ocode"] = m_iOcode;
                    }

                    tot = 0;
                    //info가 바뀌었었.. 저장부분
                    for( int i = 0; i < m_dtTableDet.Rows.Count; i++ )
                    {
                        tot += (double)m_dtTableDet.Rows[i]["tot_amt"];
                        if( m_dbDet.UpdateRow( m_dtTableDet.Rows[i], m_dtRowMst, true, DataInputPath.POS ) == false )
                        {
                            // On a failed line write, the master row's pending edits are accepted
                            // and false is returned. The caller then rolls back every write made
                            // so far.
                            m_dtRowMst.AcceptChanges();
                            return false;
                        }
                    }
                    m_dtRowMst.AcceptChanges();
                    J3Main.DbObject.CustomersTable.UpdateCurrentBalance( GVar.Db, int.Parse( fbCustomer.Code.ToString() ), tot, BizMode.SALE, 0, toOcode );

                    if( m_bRecved == true ) //입금 전표가 있을경우
                    {
                        // The new customer's account code, used for the account-book rows. A
                        // customer with no account_cust row gives null, which is written as an
                        // empty string further down.
                        sSql = "select code from account_cust where ccode = " + int.Parse( fbCustomer.Code.ToString() );
                        string sAcCode = GVar.Db.ExecuteScalar( sSql, false );

                        sSql = "";
                        // The receipt's total is amount + dc + usepoint, which is the full amount
                        // the receipt settled.
                        sSql += " select a.nidx, a.amount + a.dc + a.usepoint as total, a.savepoint, ";
                        sSql += " a.accountbook_code ";
						
						if( GVar.ConfigDB.AddonOfficeCustomerBalanceManage )
						{
							sSql += ", a.ocode";
						}

                        sSql += " from receive as a ";
                        sSql += " where ";
                        sSql += " a.dealidx = " + MasterIndex.ToString();

                        DataTable dtRecv = GVar.Db.GetDataTable( sSql, true, false );

                        DataRow dtRecvRow;

                        // Each receipt on the slip is moved to the new customer with its saved
                        // points cleared.
                        if( dtRecv != null && dtRecv.Rows.Count > 0 )
                        {
                            for( int j = 0; j < dtRecv.Rows.Count; j++ )
                            {
                                #region 반복
                                dtRecvRow = dtRecv.Rows[j];
                                sSql = "";
                                sSql += " update receive set ";
                                sSql += " ccode = " + fbCustomer.Code;
                                sSql += " ,`savepoint` = 0  ";
                                sSql += " , data_updater = " + GVar.LoginUser.UserCode.ToString();

                                if (GVar.ConfigDB.AddonUniqueSilver)
                                {
                                    sSql += " , ocode = " + m_iOcode.ToString();
                                }

                                sSql += " where  ";
                                sSql += " nidx = " + int.Parse( dtRecvRow["nidx"].ToString() );
                                GVar.Db.ExecuteNonQuery( sSql );

								// to_ocode
								int adjOcode = -1;

								if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
								{
									adjOcode = GMod.ConvertToInt(dtRecvRow["ocode"]);
								}

                                // A receipt lowers a balance, so moving it adds the total back to
                                // the old customer and takes it off the new one. Example: slip
                                // 5,000 and receipt 3,000. The old customer nets -5,000 + 3,000 =
                                // -2,000, and the new one +5,000 - 3,000 = +2,000. Each receipt
                                // row uses its own ocode when office balances are on.
                                J3Main.DbObject.CustomersTable.UpdateCurrentBalance( GVar.Db, int.Parse( m_sCurrentCcode ), double.Parse( dtRecvRow["total"].ToString() ), BizMode.SALE, 0, adjOcode );
                                J3Main.DbObject.CustomersTable.UpdateCurrentBalance( GVar.Db, int.Parse( fbCustomer.Code.ToString() ), double.Parse( dtRecvRow["total"].ToString() ) * -1, BizMode.SALE, 0, adjOcode );
                                if( double.Parse( dtRecvRow["savepoint"].ToString() ) != 0 )
								{
									// The receipt's saved points come off the old customer. They
									// are not added to the new customer here.
									J3Main.DbObject.CustomersTable.UpdateCurnPoint( GVar.Db, int.Parse( m_sCurrentCcode ), double.Parse( dtRecvRow["savepoint"].ToString() ) * -1, adjOcode );
								}

                                sSql = "";
                                sSql += " update accountbook_d set ";
                                // Backslashes are doubled and single quotes escaped so the account
                                // code stays inside the SQL string literal.
                                sSql += " ac_ccode = '" + ( sAcCode ?? "" ).Replace( "\\", "\\\\" ).Replace( "'", "''" ) + "'";
                                sSql += " , data_updater = " + GVar.LoginUser.UserCode.ToString();
                                sSql += " where  ";
                                sSql += " midx = " + int.Parse( dtRecvRow["accountbook_code"].ToString() );
                                GVar.Db.ExecuteNonQuery( sSql );

                                if( GVar.ConfigDB.AddonUniqueSilver )
                                {
                                    sSql = "";
                                    sSql += " update accountbook_m set ";
                                    sSql += " ocode = " + m_iOcode.ToString();
                                    sSql += " where  ";
                                    sSql += " midx = " + int.Parse( dtRecvRow["accountbook_code"].ToString() );
                                    GVar.Db.ExecuteNonQuery(sSql);
                                }
                                #endregion
                            }
                        }
                    }


                    #region 포인트 다시계산~~~~~!!!!
                    // Points are recomputed only when the connection's DbUser is one of these
                    // exact names. Other users keep the zeroed points.
                    if( GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02" || GVar.Db.DbUser == "dbuser03" || GVar.Db.DbUser == "dbuser04" || GVar.Db.DbUser == "dbuser05" || GVar.Db.DbUser == "dbuser06" || GVar.Db.DbUser == "dbuser07" ||
                        GVar.Db.DbUser == "dbuser08" || GVar.Db.DbUser == "dbuser09" || GVar.Db.DbUser == "dbuser10" )
                    {
                        ReCalcPoint( );
                    }
                    #endregion
                    // m_sCurrentCcode is set last, after every balance move that read the old
                    // code.
                    m_sCurrentCcode = fbCustomer.Code.ToString();
                }
                else
                {
                    // A new slip has nothing in the database yet, so only the customer info and
                    // the current code change.
                    this.RefreshCustomerInfo( fbCustomer.GetCodeToInt( 0 ) );
                    m_sCurrentCcode = fbCustomer.Code.ToString();
                }
                return true;
            }
            else
            {
                // The setting is compared as text with "True". When it matches, lines whose pcode
                // is "1" keep their price.
                bool bNoPriceChange = GMod.GetUserConfig("PosSetUpWindow").GetValue( "POS_임의상품_단가_재계산_제외", false.ToString() ) == true.ToString();
                if( MasterIndex == -1 )
                {
                    this.RefreshCustomerInfo( fbCustomer.GetCodeToInt( 0 ) );

                    // Each line is repriced in memory only. AcceptChanges then clears the row
                    // states, and AddSumGridSale recomputes the on-screen totals.
                    for( int i = 0; i < m_dtTableDet.Rows.Count; i++ )
                    {
                        // 임의상품 단가재계산 제외
                        if( bNoPriceChange && m_dtTableDet.Rows[i]["pcode"].ToString() == "1" )
                            continue;

                        CustChangePrice( m_dtTableDet.Rows[i] );
                    }

                    m_dtTableDet.AcceptChanges();
                    m_sCurrentCcode = fbCustomer.Code.ToString();
                    this.AddSumGridSale( );

                    return true;
                }
                else
				{
					// Closed data is refused before any write in this branch as well.
					if( this.m_isClosedData == true ) {
						MsgBox.ShowInformation( this, J3Main.Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName() );
						return false;
					}

                    sSql = "";
                    sSql += " update sale_m set ";
                    sSql += " ccode = " + fbCustomer.Code;
                    sSql += " , data_updater = " + GVar.LoginUser.UserCode.ToString();

					if (GVar.ConfigDB.AddonUniqueSilver) {
						sSql += " , ocode = " + m_iOcode.ToString();
					}

                    sSql += " where  ";
                    sSql += " midx = " + MasterIndex.ToString();
                    GVar.Db.ExecuteNonQuery( sSql );

                    sSql = "";
                    sSql += " update sale_d set  ";
                    sSql += " `savepoint` = 0  ";
                    sSql += " where  ";
                    sSql += " midx = " + MasterIndex.ToString();

                    GVar.Db.ExecuteNonQuery( sSql );
					
					// to_ocode
					int toOcode = -1;
					
					if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
					{
						toOcode = SaleMstTable.GetOcode(GVar.Db, BizMode.SALE, MasterIndex);
					}

                    // The stored total read at the start comes off the old customer, the same as
                    // in the price-keeping branch.
                    J3Main.DbObject.CustomersTable.UpdateCurrentBalance( GVar.Db, int.Parse( m_sCurrentCcode ), tot * -1, BizMode.SALE, 0, toOcode );
                    if( pt != 0 )
					{
						J3Main.DbObject.CustomersTable.UpdateCurnPoint( GVar.Db, int.Parse( m_sCurrentCcode ), pt * -1, toOcode );
					}

                    this.RefreshCustomerInfo( fbCustomer.GetCodeToInt( 0 ) );

                    m_dtRowMst["ccode"] = fbCustomer.Code;
                    m_dtRowMst.AcceptChanges();

                    // Only the lines that are repriced here are saved and summed into tot, which
                    // is then credited to the new customer below.
                    tot = 0;

                    for( int i = 0; i < m_dtTableDet.Rows.Count; i++ )
                    {
                        if( bNoPriceChange == false || m_dtTableDet.Rows[i]["pcode"].ToString() != "1" )
                        {
                            CustChangePrice( m_dtTableDet.Rows[i] );
                            m_dtTableDet.Rows[i].AcceptChanges();
                            tot += (double)m_dtTableDet.Rows[i]["tot_amt"];
                            if( m_dbDet.UpdateRow( m_dtTableDet.Rows[i], m_dtRowMst, true, DataInputPath.POS ) == false )
                                return false;
                        }
                    }
                    J3Main.DbObject.CustomersTable.UpdateCurrentBalance( GVar.Db, int.Parse( fbCustomer.Code.ToString() ), tot, BizMode.SALE, 0, toOcode );
                    m_sCurrentCcode = fbCustomer.Code.ToString();
                    this.AddSumGridSale( );


                    #region 포인트 다시계산~~~~~
                    // This list matches the same check used when prices are not recalculated.
                    if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02" || GVar.Db.DbUser == "dbuser03" || GVar.Db.DbUser == "dbuser04" || GVar.Db.DbUser == "dbuser05" || GVar.Db.DbUser == "dbuser06" || GVar.Db.DbUser == "dbuser07" ||
                        GVar.Db.DbUser == "dbuser08" || GVar.Db.DbUser == "dbuser09" || GVar.Db.DbUser == "dbuser10" )
                    {
                        ReCalcPoint( );
                    }
                    #endregion

                    return true;
                }                
            }

            #endregion
        }
        #endregion

        #region 포인트 다시계산
        /// <summary>
        /// Rebuilds saved points for the current slip under the new customer. Mode 1 rates the
        /// slip's cash and card receipts, and any other nonzero mode rates each sale line by its
        /// product. The result is added to the customer's points and then shown in txtPoint.
        /// </summary>
        private void ReCalcPoint( )
        {
            string sSql = string.Empty;

            // m_iPointIndex of 0 turns point saving off. Nothing is written and the display is not
            // refreshed.
            if( m_iPointIndex == 0 )
                return;

            #region 계산
            // Mode 1 applies the customer's pt_cash percent to cash receipts (dealtype 0) and
            // pt_card percent to card receipts (dealtype 1). Example: cash 10,000 at 2 and card
            // 5,000 at 1 give 200 + 50 = 250 points.
            if( m_iPointIndex == 1 ) // 현금 or 카드 결제금액에 대해서 별도 적용기준 존재
            {
                #region 입금내역!
                sSql = " SELECT ";
                sSql += " IFNULL(max(IFNULL(cashamt.total, 0) * IFNULL(cashyul.pt_cash, 0) / 100 + IFNULL(cardamt.total, 0) * IFNULL(cardyul.pt_card, 0) / 100), 0) AS new_point";
                sSql += " , cashyul.pt_index ";
                sSql += " , IFNULL(max(cashamt.total), 0) * IFNULL(cashyul.pt_cash, 0) / 100 as pt_cash ";
                sSql += " , IFNULL(max(cardamt.total), 0) * IFNULL(cardyul.pt_card, 0) / 100 as pt_card ";
                sSql += " FROM customers AS cashyul ";
                sSql += " INNER JOIN customers AS cardyul ON cashyul.code=cardyul.code ";
                sSql += " LEFT JOIN receive AS cashamt ON cashamt.dealidx = " + this.MasterIndex.ToString() + " AND cashamt.dealtype = 0 ";
                sSql += " LEFT JOIN receive AS cardamt ON cardamt.dealidx = " + this.MasterIndex.ToString() + " AND cardamt.dealtype = 1 ";
                // The sale_d and product joins require at least one receipt on the slip and
                // product rows for the customer's ocode. Without them no rows match.
                sSql += " INNER JOIN sale_d AS sd ON (cashamt.dealidx= sd.midx OR cardamt.dealidx= sd.midx)";
                sSql += " INNER JOIN product_d AS pd ON sd.pcode=pd.pcode and pd.ocode=cashyul.ocode";
                sSql += " INNER JOIN product_m AS pm ON pd.pcode=pm.code ";
                sSql += " WHERE cashyul.code = " + fbCustomer.Code;
                #endregion
            }
            else
            {
                #region 상품별
                // In per-product mode each line earns tot_amt × pointrate / 100, with one row per
                // line seq. Example: tot_amt 20,000 at rate 5 earns 1,000.
                sSql = " SELECT ";
                sSql += " IFNULL(sd.tot_amt, 0) * (IFNULL(pd.pointrate, 0) / 100) AS new_point ";
                sSql += " , cashyul.pt_index ";
                sSql += " , IFNULL(max(cashamt.total), 0) * IFNULL(cashyul.pt_cash, 0) / 100 as pt_cash ";
                sSql += " , IFNULL(max(cardamt.total), 0) * IFNULL(cardyul.pt_card, 0) / 100 as pt_card ";
                sSql += " , sd.seq ";
                sSql += " FROM customers AS cashyul ";
                sSql += " INNER JOIN customers AS cardyul ON cashyul.code=cardyul.code ";
                sSql += " LEFT JOIN receive AS cashamt ON cashamt.dealidx = " + this.MasterIndex.ToString() + " AND cashamt.dealtype = 0 ";
                sSql += " LEFT JOIN receive AS cardamt ON cardamt.dealidx = " + this.MasterIndex.ToString() + " AND cardamt.dealtype = 1 ";
                sSql += " INNER JOIN sale_d AS sd ON (cashamt.dealidx= sd.midx OR cardamt.dealidx= sd.midx)";
                sSql += " INNER JOIN product_d AS pd ON sd.pcode=pd.pcode and pd.ocode=cashyul.ocode";
                sSql += " INNER JOIN product_m AS pm ON pd.pcode=pm.code ";
                sSql += " WHERE cashyul.code = " + fbCustomer.Code;
                sSql += " GROUP BY sd.seq ";
                #endregion
            }       
            #endregion
            
            DataTable dtPt = GVar.Db.GetDataTable( sSql, true, false );
            double dbNewcur_pt = 0;
            
            // iToOcode stays -1 unless per-office balances are managed. In that case the slip's
            // ocode is used.
            int iToOcode = -1;
			if( GVar.ConfigDB.AddonOfficeCustomerBalanceManage )
			{
				iToOcode = SaleMstTable.GetOcode( GVar.Db, BizMode.SALE, MasterIndex );
			}

            #region 포인트 임의적용
            if( m_iPointIndex == 1 )
            {
                // Only a positive total is added. The receipts' savepoint columns are rewritten
                // per dealtype only after the customer's points update reports success.
                if( GMod.ConvertToDouble( dtPt.Rows[0]["new_point"].ToString() ) > 0 )
                {
                    dbNewcur_pt = GMod.ConvertToDouble( dtPt.Rows[0]["new_point"].ToString() );
                    if( CustomersTable.UpdateCurnPoint( GVar.Db, int.Parse( fbCustomer.Code ), dbNewcur_pt, iToOcode ) == true )
                    {
                        #region 전표 포인트 변경
                        sSql = "";
                        sSql += " update receive set ";
                        sSql += " `savepoint` = case when dealtype=0 then " + dtPt.Rows[0]["pt_cash"].ToString();
                        sSql += " when dealtype=1 then " + dtPt.Rows[0]["pt_card"].ToString() + " end ";
                        sSql += " , data_updater = " + GVar.LoginUser.UserCode.ToString();
                        sSql += " where  ";
                        sSql += " dealidx = " + this.MasterIndex.ToString();
                        GVar.Db.ExecuteNonQuery( sSql );
                        #endregion
                    }
                }
            }
            else
            {

                // Every line's savepoint is overwritten, even with 0. Only positive values are
                // summed into the customer's new points.
                for( int i = 0; i < dtPt.Rows.Count; i++ )
                {
                    #region 조건만족 포인트 계산
                    sSql = "";
                    sSql += " update sale_d set  ";
                    sSql += " `savepoint` = " + GMod.ConvertToDouble( dtPt.Rows[i]["new_point"].ToString() ).ToString();
                    sSql += " , data_updater = " + GVar.LoginUser.UserCode.ToString();
                    sSql += " where  ";
                    sSql += " midx = " + this.MasterIndex.ToString();
                    sSql += " and seq = " + dtPt.Rows[i]["seq"]?.ToString();

                    GVar.Db.ExecuteNonQuery( sSql );
                    #endregion

                    if( GMod.ConvertToDouble( dtPt.Rows[i]["new_point"].ToString() ) > 0 )
                    {
                        dbNewcur_pt += GMod.ConvertToDouble( dtPt.Rows[i]["new_point"].ToString() );
					}
                }

				// The summed points are added to the customer's current points as an increment,
				// matching how CustChangeSave subtracts with negative amounts.
				CustomersTable.UpdateCurnPoint( GVar.Db, int.Parse( fbCustomer.Code ), dbNewcur_pt, iToOcode );
			}
            #endregion
            #region 비모인감
			// With per-office balances shown, the point display reads the office-specific balance
			// for the login office. Otherwise it reads the customer's overall cur_pt.
			if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && m_bIsOfficeCustomerBalanceShow)
			{
				sSql = string.Format( "SELECT cur_pt FROM office_x_customer_current_balance WHERE ccode = {0} AND ocode = {1}", fbCustomer.Code, GVar.LoginUser.OfficeCode );
			}
			else
            {
                sSql = " select cur_pt from customers where code=" + fbCustomer.Code;
			}
            #endregion
            // The scalar comes back as text, so the numeric format pattern has no effect and the
            // value is shown as returned.
            txtPoint.Text = string.Format( "{0:#,##0.#####}", GVar.Db.ExecuteScalar( sSql, false ) );

            PosViewSync( 7, "0" );
        }
        #endregion
    }
}
