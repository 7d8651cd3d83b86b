using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class KbTransferWindow : Window
    {
        public string Code { get; set; } // [optional] if this value is not "-1", user can modify selection bankbook fill combobox only.
        public SaveWindowDelegate CallerHandler { private get; set; }

        private DataTable m_dtTable; // list 에 Binding 되는 table, 받는거래처 선택 goods_code 는 추가 안됨
        private IConfigManager m_cfgForm;
        private bool m_bDirty; // 저장안할 경우, 메시지 출력하기 위해서.

        private string m_sJi_Acct_Nb = string.Empty; // 출금계좌번호
        private int m_iBankbookCode; // 조회된 잔액의 계좌코드
        private const int MAX_ITEM_COUNT = 10; // 10건 이내는 다건 전용거래(CA2010), 10건 초과부터는 다건 일괄거래(CA1150 - 수수료처리방식 필수)
        private bool m_bRequesting; // 이체요청 중복실행(인증서 비밀번호창 중복표시) 방지
        public bool IsRequested { get; private set; } // KB bulk transfer succeeded

        public KbTransferWindow( DataTable _dt )
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig( GetType().Name, 1 );
            Code = "-1";
            m_dtTable = _dt;
        }

        public KbTransferWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig( GetType().Name, 1 );
            Code = "-1";
            m_dtTable = ModKookminBank.CreateTransferItemTable();
        }

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            // Initialization fails when no account exists or the common load step fails, and the
            // window closes straight away.
            if( !InitControls() )
                Close();
        }

        private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            // The prompt is skipped when the dialog closed with success. Answering No keeps the
            // window open and skips the common closing step.
            if( DialogResult != true && m_bDirty && MsgBox.ShowYesNo( Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false ) == MessageBoxResult.No )
            {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon( this, m_cfgForm );
        }

        private void btnTransfer_Click( object sender, RoutedEventArgs e )
        {
            RequestTransfer();
        }

        #region [[ 내부 메소드 ]]

        private bool InitControls()
        {
            if( !GMod.WindowLoadedCommon( this, m_cfgForm ) )
                return false;

            FillComboBoxUtil.Fill( cmbMyAccount, ModKookminBank.GetFillComboBoxData_MyAccount() );
            // Without any company account nothing can be withdrawn, so the dialog does not open.
            if( cmbMyAccount.Items.Count == 0 )
            {
                MsgBox.ShowExclamation( "등록된 국민은행 계좌가 없습니다.\r\n계좌관리에서 국민은행 계좌를 먼저 등록해 주세요.", "국민은행 바로ERP" );
                return false;
            }

            LoadDataTable();
            return true;
        }

        private void LoadDataTable()
        {
            dataGrid1.ItemsSource = m_dtTable.DefaultView;
            // Every row starts selected, so all loaded rows are transfer targets unless the user
            // deselects them.
            dataGrid1.SelectAll(); // default check 처리
            RecalcTotal();
        }

        // grid 에서 선택(체크)된 행(=이체요청대상)
        private List<DataRow> GetSelectedRows()
        {
            // The HashSet removes duplicate selections. The loop below returns rows in table order
            // rather than selection order, so detail sequence numbers follow the grid list.
            HashSet<DataRow> setSelected = new HashSet<DataRow>();
            foreach( var item in dataGrid1.SelectedItems )
            {
                DataRowView drv = item as DataRowView;
                if( drv != null )
                    setSelected.Add( drv.Row );
            }

            List<DataRow> listRows = new List<DataRow>();
            foreach( DataRow dr in m_dtTable.Rows )
            {
                if( setSelected.Contains( dr ) )
                    listRows.Add( dr );
            }
            return listRows;
        }

        // 선택행 이체금액 합계 -> 이체총금액(취급총금액), 이체건수, 수수료처리방식(10건 초과시)
        private void RecalcTotal()
        {
            List<DataRow> listRows = GetSelectedRows();

            decimal llTotalAmount = 0; // 이체총금액(= 취급총금액, Bulk 일 경우, 취급총금액과 각 상세내역 총합이 일치해야함)
            foreach( DataRow dr in listRows )
            {
                string sTextTransAmt = dr["remainamount"].ToString();
                llTotalAmount += GMod.ConvertToDecimal( sTextTransAmt );
            }
            txtTransAmt.Text = String.Format( "{0:#,##0}", llTotalAmount );

            // The total count includes unselected rows. Only listRows decides the transfer mode.
            int iTotalCount = m_dtTable.Rows.Count; // 등록(조회)건수 - 체크 여부 상관없이 등록건수
            // This uses the same threshold as RequestTransferCore, so the fee box is visible
            // exactly when the bulk path will be taken.
            bool bBulk = listRows.Count > MAX_ITEM_COUNT;
            lblTransferMode.Text = iTotalCount == 0
                ? "받는 거래처를 추가해 주세요."
                : String.Format( "선택 {0}건 / 전체 {1}건", listRows.Count, iTotalCount );
            spChargeFee.Visibility = bBulk ? Visibility.Visible : Visibility.Collapsed;
        }

        private void dataGrid1_SelectionChanged( object sender, GridSelectionChangedEventArgs e )
        {
            RecalcTotal();
        }

        // [추가]
        //   받는 거래처 추가
        private void fbAddCustomer_AfterFind( object sender, bool succ )
        {
            if( succ == false ) return;

            string sCustCode = fbAddCustomer.Code;
            fbAddCustomer.ClearTextAndCode();
            // A code of "0" is treated the same as no selection.
            if( String.IsNullOrEmpty( sCustCode ) || sCustCode == "0" )
                return;

            // 중복 입력 체크
            foreach( DataRow rowItem in m_dtTable.Rows )
            {
                // Duplicates are detected by comparing customer codes as strings.
                if( rowItem["code"].ToString() == sCustCode )
                {
                    FloatMsg.Show( "이미 추가된 거래처입니다.", this );
                    return;
                }
            }

            // 거래처코드(pk)를 이용해 정보 조회
            long lCustCode;
            if( !long.TryParse( sCustCode, out lCustCode ) )
                return;
            string sQuery = "SELECT code, comp_name, cust_bankcode, cust_bankbook, cust_accountholder " +
                            "FROM customers WHERE code=" + lCustCode;
            DataTable dt = GVar.Db.GetDataTable( sQuery );
            if( dt.Rows.Count == 0 )
                return;

            DataRow drCust = dt.Rows[0];
            string sBankCode = drCust["cust_bankcode"].ToString();
            string sBankBook = drCust["cust_bankbook"].ToString();
            // A customer without both a bank code and an account number is never added, so newly
            // added rows always carry bank details.
            if( String.IsNullOrEmpty( sBankCode ) || String.IsNullOrEmpty( sBankBook ) )
            {
                MsgBox.ShowExclamation( "이 거래처는 등록된 계좌정보(은행/계좌번호)가 없습니다.\r\n거래처관리에서 먼저 등록해 주세요.", "국민은행 바로ERP" );
                return;
            }

            DataRow dr = m_dtTable.NewRow();
            dr["code"] = drCust["code"];
            dr["comp_name"] = drCust["comp_name"];
            dr["mnrcv_bankcode"] = sBankCode;
            dr["mnrcv_bankname"] = J3Main.DbObject.BankTable.GetName( sBankCode, GVar.Db );
            dr["mnrcv_acctno"] = sBankBook;
            dr["mnrcv_accountholder"] = drCust["cust_accountholder"];
            // New rows start at 0 and must be edited above 0 before the amount check will pass.
            dr["remainamount"] = 0m;
            dr["tran_ip_naeyong"] = "";
            m_dtTable.Rows.Add( dr );

            m_bDirty = true;
            // The new row is the last one in the default view, and it is selected so it becomes a
            // transfer target immediately.
            dataGrid1.SelectItem( dataGrid1.GetRowHandleByListIndex( m_dtTable.DefaultView.Count - 1 ) );
            RecalcTotal();
        }

        // [행삭제]
        private void btnRemoveRow_Click( object sender, RoutedEventArgs e )
        {
                // 선택행 리스트 생성
                List<DataRowView> listRows = new List<DataRowView>();
                foreach( var item in dataGrid1.SelectedItems )
                {
                    DataRowView drv = item as DataRowView;
                    if( drv != null )
                        listRows.Add( drv );
                }
                if( listRows.Count == 0 )
                {
                    FloatMsg.Show( "삭제할 행을 선택해 주세요.", this );
                    return;
                }

                // Rows are removed only after collecting them, because removing a row changes
                // SelectedItems while it is being read.
                foreach( DataRowView drv in listRows )
                    m_dtTable.Rows.Remove( drv.Row );

                m_bDirty = true;
                RecalcTotal();
        }

        // [수정] 이체금액 수정시 합계 재계산
        private void dataview_CellValueChanged( object sender, CellValueChangedEventArgs e )
        {
            m_bDirty = true;
            // 금액변경시 -> 이체총금액(취급총금액), 이체건수 변경
            if( e.Column.FieldName == "remainamount" )
                RecalcTotal();
        }

        #region 이체요청 - Bulk (CA1150 - )

        // 이체요청 - 10건 이하 CA2010, 10건 초과 CA1150
        private void RequestTransfer()
        {
            // 중복 클릭 방지
            if( m_bRequesting ) return;
            // Set before any dialog is shown. The finally block re-enables the button even when a
            // message box, the bank call or an exception ends the request early.
            m_bRequesting = true;
            btnTransfer.IsEnabled = false;
            try { RequestTransferCore(); }
            finally
            {
                m_bRequesting = false;
                btnTransfer.IsEnabled = true;
            }
        }

        private void RequestTransferCore()
        {
            // undefined data check
            if( m_dtTable.Rows.Count == 0 )
            {
                MsgBox.ShowExclamation( "이체할 내역이 없습니다.", "국민은행 바로ERP" );
                return;
            }

            List<DataRow> selRows = GetSelectedRows(); // 이체 요청 대상 - 선택(체크)행
            if( selRows.Count == 0 )
            {
                MsgBox.ShowExclamation( "이체요청할 행을 선택(체크)해 주세요.", "국민은행 바로ERP" );
                return;
            }

            // 각 선택행 - 입금 계좌 정보 확인
            List<string> listNoBankInfo = new List<string>();
            foreach( DataRow dr in selRows )
            {
                string sBankCode = dr["mnrcv_bankcode"].ToString();
                string sAcctNo = DigitsOnly( dr["mnrcv_acctno"].ToString() );
                string sHolder = dr["mnrcv_accountholder"].ToString();
                if( String.IsNullOrEmpty( sBankCode ) || String.IsNullOrEmpty( sAcctNo ) || String.IsNullOrEmpty( sHolder ) )
                    listNoBankInfo.Add( dr["comp_name"].ToString() );
            }
            if( listNoBankInfo.Count > 0 )
            {
                MsgBox.ShowExclamation( "다음 거래처의 입금은행코드/계좌번호/예금주명을 확인할 수 없어 이체를 진행할 수 없습니다.\r\n" + String.Join( ", ", listNoBankInfo ), "국민은행 바로ERP" );
                return;
            }

            // 각 선택행 - 이체금액 확인 (0 초과, 1원 단위 정수)
            List<string> listBadAmount = new List<string>();
            foreach( DataRow dr in selRows )
            {
                double dAmount = GMod.ConvertToDouble( dr["remainamount"] );
                // Each amount must be a positive whole number. For example, 1500.5 or 0 puts the
                // customer's name in the list.
                if( dAmount <= 0 || dAmount != Math.Floor( dAmount ) )
                    listBadAmount.Add( dr["comp_name"].ToString() );
            }
            if( listBadAmount.Count > 0 )
            {
                MsgBox.ShowExclamation( "다음 거래처의 이체금액이 0 이하이거나 소수점이 포함되어 있습니다. 1원 단위 정수로 입력해 주세요.\r\n" + String.Join( ", ", listBadAmount ), "국민은행 바로ERP" );
                return;
            }

            double transferTotal = 0;
            foreach( DataRow dr in selRows ) transferTotal += GMod.ConvertToDouble( dr["remainamount"] );

            // 출금가능금액 조회 (잔고확인) - 수행시, m_iBankbookCode, m_sJi_Acct_Nb 입력처리
            if( QueryBalance() == false )
                return;
            if( String.IsNullOrEmpty( DigitsOnly( m_sJi_Acct_Nb ) ) )
            {
                MsgBox.ShowExclamation( "출금계좌번호(숫자)를 확인할 수 없습니다. 계좌를 다시 선택해 주세요.", "국민은행 바로ERP" );
                return;
            }

            // 이체금액 합계 체크
            double dWithdrawAmt = GMod.ConvertToDouble( txtBalance.Text.Replace( ",", "" ) );
            // Example: rows of 700,000 and 600,000 total 1,300,000. Against a balance of 1,250,000
            // this is rejected.
            if( transferTotal > dWithdrawAmt )
            {
                MsgBox.ShowExclamation( String.Format( "이체금액 합계({0:#,##0}원)가 출금가능금액({1:#,##0}원)보다 큽니다.", transferTotal, dWithdrawAmt ), "국민은행 바로ERP" );
                return;
            }

            // 이체요청 알림
            if( MsgBox.ShowYesNo( String.Format(
                    "출금계좌: {0}\r\n출금가능금액: {1:#,##0}원\r\n이체요청: {2}건 / 합계 {3:#,##0}원\r\n\r\n" +
                    "※ 요청 후 기업뱅킹에서 인증서 로그인 후 승인해야 이체가 완료됩니다.\r\n\r\n이체를 요청하시겠습니까?",
                    cmbMyAccount.Text, dWithdrawAmt, selRows.Count, transferTotal ), "국민은행 바로ERP", false ) != MessageBoxResult.Yes )
                return;

            // 송금 처리시, wtfaid 이용해 access key 가져옴
            if( !ModKookminBank.Instance.LoadAuthInfo( GVar.Db, m_iBankbookCode, -1 ) )
                return; // LoadAuthInfo 메소드 내부에 오류 메시지 표시 -- 예) "... 송금(wtfaid)번호 또는 API KEY가 입력되지 않았습니다."

            // 10 selected rows still use CA2010. From 11 rows on, CA1150 is used and the fee
            // option applies.
            if( selRows.Count <= MAX_ITEM_COUNT )
                RequestTransfer_TenUnder( selRows ); // CA2010 다건 - 10건 이하
            else
                RequestTransfer_Bulk( selRows ); // CA1150 다건 일괄 - 10건 초과
        }

        // Try( 다건 이체 - CA2010(다건 - 10건 이하) 이체처리 )
        private void RequestTransfer_TenUnder( List<DataRow> selRows )
        {
            // [1] Master 생성(저장은 응답후에)
            int iMaster = CreateTransferMaster( "CA2010" );
            // Zero means the master insert failed. CreateTransferMaster has already shown the
            // message.
            if( iMaster == 0 ) return;

            // [2] Detail 준비 - 받는 사람 정보(최대 10건)
            var items = new List<ModKookminBank.TenUnderTransferItem>();
            List<DataRow> createdDetRows = new List<DataRow>();
            int seq = 0;
            foreach( DataRow dr in selRows )
            {
                seq++;
                DataRow detRow = CreateTransferDetail( iMaster, dr, seq );
                // Returning here leaves the master row, and any detail rows inserted before it,
                // with empty result codes.
                if( detRow == null ) { MsgBox.ShowExclamation( "이체요청(Detail) 데이터 생성 실패", "국민은행 바로ERP" ); return; }
                createdDetRows.Add( detRow );

                items.Add( new ModKookminBank.TenUnderTransferItem
                {
                    MnrcvBankCode = dr["mnrcv_bankcode"].ToString(),
                    MnrcvAccountNo = DigitsOnly( dr["mnrcv_acctno"].ToString() ),
                    TransferAmount = GMod.ConvertToDouble( dr["remainamount"] ),
                    RequesterName = SanitizeKbText( dr["comp_name"].ToString(), 10 ),
                    WithdrawAccountMemo = SanitizeKbText( dr["tran_ip_naeyong"]?.ToString() ?? "", 7 )
                } );
            }

            // [3] 이체요청 CA2010 전송
            JObject resp = ModKookminBank.Instance.ExecuteTransfer_TenUnder( m_sJi_Acct_Nb, items, "" ); //  몇 건 실패하드라도 전체결과는 정상으로 나옴(예금주 틀려도)
            // With no response at all, the master row is marked "9999" and the detail rows keep
            // their empty codes.
            if( resp == null ) { UpdateTransferMasterResult( iMaster, "", "9999", "이체요청 통신 실패" ); return; }

            // [4] 응답결과 받기 (JObject response)
            //   - 전체
            string sTotRtnCode = resp["rtn_code"]?.ToString() ?? "";
            string sTotRtnMsg = resp["rtn_msg"]?.ToString() ?? "";
            string sErpRegNo = resp["erpregno"]?.ToString() ?? "";

            // Only a non-empty code other than "0000" aborts here. An empty overall code falls
            // through to per-row processing.
            if( !String.IsNullOrEmpty( sTotRtnCode ) && sTotRtnCode != "0000" )
            {
                UpdateTransferMasterResult( iMaster, sErpRegNo, sTotRtnCode, sTotRtnMsg );
                return; // 응답자체 실패
            }

            // 응답의 개별 레코드를 DataTable 로 변환
            DataTable dtResp = ModKookminBank.ConvertRecToDataTable( resp );

            // [5] Master 저장 + 개별 응답 행 별로 받는 사람 정보 저장
            //      - 응답 행번호를 상세행 순번에 매핑해서 처리
            int iSuccessCnt = 0;
            List<string> failMsgs = new List<string>();
            var succeededRows = new List<DataRow>(); // 이체에 성공한 행만(이어서 다시 요청할 때 실패분만 남김)
            // Response records are matched to detail rows by position. createdDetRows[i] and
            // selRows[i] refer to the same recipient because both lists were filled in the same
            // loop and the same order.
            for( int i = 0; i < createdDetRows.Count; i++ )
            {
                string sRowRtnCode = "", sRowRtnMsg = "", sErrCd = "";
                if( i < dtResp.Rows.Count )
                {
                    sRowRtnCode = dtResp.Rows[i]["rtn_code"]?.ToString() ?? "";
                    sRowRtnMsg = dtResp.Rows[i]["rtn_msg"]?.ToString() ?? "";
                    sErrCd = dtResp.Rows[i]["errcd"]?.ToString() ?? "";
                }
                UpdateTransferDetailResult( createdDetRows[i], sRowRtnCode, sRowRtnMsg, sErrCd );
                // An empty per-row rtn_code counts as success. A detail row with no matching
                // response record (i beyond dtResp's row count) also keeps empty codes and is
                // counted as a success.
                if( String.IsNullOrEmpty( sRowRtnCode ) ) // 성공
                {
                    iSuccessCnt++;
                    succeededRows.Add( selRows[i] );
                }
                else // 실패 - 실제 원인은 errcd(예: R0T15200 예금주명불일치), errmsg(기업뱅킹 안내메시지)
                {
                    string sName = selRows[i]["comp_name"].ToString();
                    failMsgs.Add( sName + ": [" + sRowRtnCode + "] " + sRowRtnMsg );
                }
            }

            // Master(상위) rtn_code - 모두 실패면 9999, 일부 실패면 PART, 전부 성공이면 0000
            string sMasterRtnCode = failMsgs.Count == 0 ? "0000" : (iSuccessCnt == 0 ? "9999" : "PART");
            string sMasterRtnMsg = failMsgs.Count == 0 ? "정상 처리되었습니다." : String.Join( " / ", failMsgs );
            UpdateTransferMasterResult( iMaster, sErpRegNo, sMasterRtnCode, sMasterRtnMsg );

            // 실패분 통합 안내(사용자가 수정 후 다시 요청 가능하도록 ERP목록에 그대로 남김) - 하나만 실패해도 안내선행함
            if( failMsgs.Count > 0 )
            {
                MsgBox.ShowExclamation( String.Format( "[이체요청 실패]\r\n{0}{1}", String.Join( "\r\n", failMsgs ), iSuccessCnt > 0 ? "\r\n\r\n실패한 거래처만 목록에 남겨 두었습니다. 내용을 수정한 뒤 다시 요청할 수 있습니다." : "" ), "국민은행 바로ERP" );
            }

            // When every row fails, the list is left untouched so the user can correct the rows
            // and request again.
            if( iSuccessCnt == 0 ) return; // 전부 실패면 나갈 때 건수삭감 조회안하고 이전조회 목록 그대로 보여줌

            IsRequested = true;
            FloatMsg.Show( String.Format( "{0}건 이체 요청이 처리되었습니다.", iSuccessCnt ), Owner );
            OfferKbTransferApproval();

            // 전건 성공이면 창을 닫고, 일부 실패면 실패한 거래처만 목록에 남김(수정 후 다시 요청 가능)
            if( failMsgs.Count == 0 && selRows.Count == m_dtTable.Rows.Count )
            {
                DialogResult = true;
            }
            else
            {
                foreach( DataRow drRemove in succeededRows )
                    m_dtTable.Rows.Remove( drRemove );
                // The remaining rows already match what was sent, so the dirty flag is reset to
                // avoid an unsaved-changes prompt on close.
                m_bDirty = false; // 수정 닫을 때 불필용한 메시지
                RecalcTotal();
            }
        }

        // Try( 다건 이체 - CA1150(다건 일괄 - 10건 초과) 이체처리 )
        private void RequestTransfer_Bulk( List<DataRow> selRows )
        {
            // [1] Master 생성(저장은 응답후에)
            int iMaster = CreateTransferMaster( "CA1150" );
            if( iMaster == 0 ) return;

            // [2] Detail 준비 - 받는 사람 정보(10건 초과, 수취인 수수료부담 - ChargeFee="0" - 명세 필드 추가)
            string sChargeFee = cmbChargeFee.SelectedValue?.ToString() ?? "0";
            var items = new List<ModKookminBank.BulkTransferItem>();
            List<DataRow> createdDetRows = new List<DataRow>();
            int seq = 0;
            foreach( DataRow dr in selRows )
            {
                seq++;
                DataRow detRow = CreateTransferDetail( iMaster, dr, seq );
                if( detRow == null ) { MsgBox.ShowExclamation( "이체요청(Detail) 데이터 생성 실패", "국민은행 바로ERP" ); return; }
                createdDetRows.Add( detRow );

                items.Add( new ModKookminBank.BulkTransferItem
                {
                    BankCode = dr["mnrcv_bankcode"].ToString(),
                    AccountNo = DigitsOnly( dr["mnrcv_acctno"].ToString() ),
                    TransferAmount = GMod.ConvertToDouble( dr["remainamount"] ),
                    OwnerName = SanitizeKbText( dr["mnrcv_accountholder"].ToString(), 20 ),
                    DepositMemo = SanitizeKbText( dr["tran_ip_naeyong"]?.ToString() ?? "", 20 ),
                    ChargeFee = sChargeFee
                } );
            }

            // [3] 이체요청 CA1150 전송
            JObject resp = ModKookminBank.Instance.ExecuteTransfer_Bulk( items, "", "" );
            if( resp == null ) { UpdateTransferMasterResult( iMaster, "", "9999", "이체요청 통신 실패" ); return; }

            // [4] 응답결과 받기 (JObject response)
            //   - 전체
            string sTotRtnCode = resp["rtn_code"]?.ToString() ?? "";
            string sTotRtnMsg = resp["rtn_msg"]?.ToString() ?? "";
            string sErpRegNo = resp["erpregno"]?.ToString() ?? "";
            // The master row is updated with the bank's reply before the result code is checked,
            // so a failed bulk request is still logged.
            UpdateTransferMasterResult( iMaster, sErpRegNo, sTotRtnCode, sTotRtnMsg );

            // Only an empty code gets a message here. Any other non-"0000" code returns without
            // one.
            if( sTotRtnCode != "0000" )
            {
                if( String.IsNullOrEmpty( sTotRtnCode ) ) MsgBox.ShowExclamation( "이체요청에 실패하였습니다.", "국민은행 바로ERP" );
                return;
            }

            IsRequested = true;
            MsgBox.ShowInformation( String.Format(
                "{0}건 이체 요청이 등록되었습니다.\r\n기업뱅킹에서 승인해야 실제 이체가 완료됩니다.\r\n(ERP등록처리번호: {1})",
                items.Count, sErpRegNo ), "국민은행 바로ERP" );
            OfferKbTransferApproval();

            // 일괄이체는 전건 동일 결과라 선택행 전체 제거 (bulk = ERPregno 하나만 응답 -> 건별 개개 실패 개념 없음, 실패분 남기려면 전건 CA2010 처리)
            if( selRows.Count == m_dtTable.Rows.Count )
            {
                DialogResult = true;
            }
            else
            {
                foreach( DataRow drRemove in selRows )
                    m_dtTable.Rows.Remove( drRemove );
                m_bDirty = false; // 창이 안 닫히니 직전 이체 등록을 기준으로 이후 변경만 감지
                RecalcTotal();
            }
        }

        #endregion

        // 이체가 완료되려면 기업뱅킹 인증서 로그인 후 승인해야 함 - 승인 페이지 안내/이동 제공
        private void OfferKbTransferApproval()
        {
            if( MsgBox.ShowYesNo( "이체가 등록되었습니다. 실제 이체를 완료하려면 국민은행 기업뱅킹에서 본인인증 후 최종 승인해야 합니다.\r\n지금 승인하러 가시겠습니까?",
                    "국민은행 바로ERP", false ) == MessageBoxResult.Yes )
            {
                Process.Start( "https://obiz.kbstar.com/quics?page=C066733" ); // 기업뱅킹 국내이체 승인 페이지
            }
        }

        // 창에서도 기업뱅킹 승인 페이지 이동 버튼 제공
        private void btnKbApproval_Click( object sender, RoutedEventArgs e )
        {
            Process.Start( "https://obiz.kbstar.com/quics?page=C066733" );
        }

        // 국민은행 전문에 넣는 문자열/숫자 입력값 정리 - 입금계좌번호는 특수문자 제거한 숫자만(전문상 PIC 9(14)), 텍스트는 전문표준 금지문자(틸드/따옴표/앰퍼샌드/백슬래시) 제거 후 길이 제한
        private static string DigitsOnly( string _text )
        {
            if( String.IsNullOrEmpty( _text ) ) return "";
            // For example, "123-45-6789" becomes "1234567890". A null or empty input returns "".
            return Regex.Replace( _text, @"[^0-9]", "" );
        }

        private static string SanitizeKbText( string _text, int _maxLen )
        {
            if( String.IsNullOrEmpty( _text ) ) return "";
            string s = _text.Replace( "~", "" ).Replace( "\"", "" ).Replace( "'", "" ).Replace( "&", "" ).Replace( "\\", "" );
            // Forbidden characters are removed before truncating. For example, "A&B'CDE" with a
            // limit of 3 becomes "ABC".
            if( s.Length > _maxLen ) s = s.Substring( 0, _maxLen );
            return s;
        }

        private void BtnCancel_Click( object sender, RoutedEventArgs e )
        {
            Close();
        }

        private void cmbMyAccount_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if( cmbMyAccount.Items.Count == 0 || cmbMyAccount.SelectedIndex < 0 )
                return;

            // The balance is cleared so a figure from the previous account is never shown next to
            // the new one.
            txtBalance.Text = string.Empty; // 잔액 초기화
        }

        private void btnBalance_Click( object sender, RoutedEventArgs e )
        {
            QueryBalance(); // 실제 잔고 확인
        }

        private bool QueryBalance()
        {
            // [1] 선택된 계좌번호(=bankbook nidx) -> DB 에서 실제 계좌번호 조회
            int iNidx = GMod.ConvertToInt( cmbMyAccount.SelectedValue?.ToString() );
            if( iNidx <= 0 )
            {
                FloatMsg.Show( "계좌를 선택해 주세요.", Owner );
                return false;
            }
            string sQuery = "SELECT * FROM bankbook WHERE nidx=" + iNidx;
            DataTable dt = GVar.Db.GetDataTable( sQuery );
            if( dt.Rows.Count == 0 )
            {
                FloatMsg.Show( "계좌정보가 존재하지 않습니다.", Owner );
                return false;
            }
            DataRow dr = dt.Rows[0];
            m_iBankbookCode = iNidx;
            // This digits-only number is stored on the master row and sent as the withdrawal
            // account.
            m_sJi_Acct_Nb = DigitsOnly( dr["acntnumber"].ToString() ); // 국민은행 조회전문은 계좌번호 숫자만(PIC 9(14))

            // [2] OB_Wtfaid - 조회 수행하면서 bankbook.wtfaid, bankbook.APIKEY 를 m_wtfaid, m_apiKey 에 넣어줌
            if( !ModKookminBank.Instance.LoadAuthInfo( GVar.Db, iNidx ) )
                return false; // LoadAuthInfo 메소드 내부에 오류 메시지 표시 -- 예) "... 송금(wtfaid)번호 또는 API KEY가 입력되지 않았습니다."

            // [3] SelectAccountBalance (잔고조회 수행)
            JObject records = ModKookminBank.Instance.SelectAccountBalance( m_sJi_Acct_Nb );
            if( records == null ) return false;

            string sRecMsgCd = records["rtn_code"]?.ToString();
            // An empty code shows a generic message. Any other non-"0000" code returns false
            // without a message here.
            if( sRecMsgCd != "0000" )
            {
                if( String.IsNullOrEmpty( sRecMsgCd ) )
                    MsgBox.ShowExclamation( "잔액조회에 실패하였습니다.", "국민은행 바로ERP" );
                return false;
            }

            // 잔고조회 응답(EXP-FIN024-1) - 출금가능금액 = drwot_abil_bal(출금가능총금액). 이체 검증은 필드 NULL 방어 처리
            string sAmount = records["drwot_abil_bal"]?.ToString();
            // drwot_abil_bal is used when it is present, then total_bal. If neither exists, the
            // balance shows 0, and any non-zero transfer total will then be rejected.
            if( sAmount == null ) sAmount = records["total_bal"]?.ToString() ?? "0";
            txtBalance.Text = String.Format( "{0:#,##0}", GMod.ConvertToDecimal( sAmount ) );

            return true;
        }

        #endregion

        #region [[ Transfer DB 처리 ]]
        /// <summary>
        /// 이체요청 Master(kb_transfer_m) 행 삽입
        /// </summary>
        private int CreateTransferMaster( string _apiTranCd )
        {
            KbTransferMstTable tbl = new KbTransferMstTable( GVar.Db );
            DataTable emptyTab = GVar.Db.GetEmptyDataTable( tbl.TableName ); // DB 스키마만 가져옴
            DataRow dr = tbl.GetNewRow( emptyTab ); // 빈 테이블에서 행 만듦

            // 스키마 NOT NULL 컬럼은 비우지 않고 ""/"0" 초기화(IsVerified() = "If value is Null or Empty, error" - 응답 미수신 실패건도 삽입)
            dr["ocode"] = GVar.LoginUser.OfficeCode;
            dr["dealdate"] = DateTime.Today;
            dr["bankbook_code"] = m_sJi_Acct_Nb; // 국민은행 거래 출금계좌번호 - bankbook.bankbook_code 는 varchar(20) 이라 8p 마이그레이션처럼 iNidx(nidx) 슬지 말고 계좌번호 사용
            dr["api_tran_cd"] = _apiTranCd; // 거래구분(CA2010=이체(다건), CA1150=다건일괄)
            dr["erpregno"] = ""; // 등록처리번호(예약번호)
            dr["rtn_code"] = ""; // 응답코드
            dr["rtn_msg"] = ""; // 응답메시지
            dr["data_created"] = DateTime.Now;
            dr["data_creator"] = GVar.LoginUser.UserCode;

            if( !tbl.InsertRow( dr, false ) )
            { MsgBox.ShowExclamation( "이체요청(Master) 데이터 생성 실패", "국민은행 바로ERP" ); return 0; }
            // midx is read from the inserted row. A return value of 0 tells the callers the insert
            // failed.
            return Convert.ToInt32( dr["midx"] );
        }

        /// <summary>
        /// ERP 선택행(DataRow) → kb_transfer_d 상세 행 삽입 반환
        /// </summary>
        private DataRow CreateTransferDetail( int midx, DataRow dr, int seq )
        {          
            KbTransferDetTable tbl = new KbTransferDetTable( GVar.Db );
            DataTable emptyTab = GVar.Db.GetEmptyDataTable( tbl.TableName );
            DataRow row = tbl.GetNewRow( emptyTab );

            row["midx"] = midx; // 마스터 종령 - API 서버에서 마스터/상세 트랜잭션을 하나로 받을지(기대값: 송신건수+총금액 == 받는 거래처들의 합)
            row["seq"] = seq; // 받는 거래처 순번
            // payment_id is explicitly NULL.
            row["payment_id"] = DBNull.Value; // NULL 허용
            row["ccode"] = dr["code"]; // 거래처코드 참조
            row["trans_bankcd"] = dr["mnrcv_bankcode"];
            row["trans_acct_nb"] = dr["mnrcv_acctno"];
            // The stored amount is taken from the grid row as it was when sent.
            row["trans_amount"] = dr["remainamount"];
            row["rtn_code"] = ""; // 결과(응답) 받으면 갱신
            row["rtn_msg"] = "";
            row["errcd"] = "";

            if( !tbl.InsertRow( row, false ) ) return null;
            return row;
        }

        /// <summary>
        /// 마스터 행 ERP등록처리번호(erpregno)/응답코드/응답메시지 갱신
        /// </summary>
        private void UpdateTransferMasterResult( int midx, string erpRegNo, string rtnCode, string rtnMsg )
        {
            KbTransferMstTable tbl = new KbTransferMstTable( GVar.Db );
            // The master row is re-read by midx before updating, so its other columns keep their
            // stored values.
            DataTable dt = GVar.Db.GetDataTable( "SELECT * FROM kb_transfer_m WHERE midx=" + midx );
            if( dt.Rows.Count == 0 ) return;
            DataRow row = dt.Rows[0];
            row["erpregno"] = erpRegNo ?? "";
            row["rtn_code"] = rtnCode ?? "";
            row["rtn_msg"] = rtnMsg ?? "";
            tbl.UpdateRow( row );
        }

        private void UpdateTransferDetailResult( DataRow detRow, string rtnCode, string rtnMsg, string errCd )
        {
            KbTransferDetTable tbl = new KbTransferDetTable( GVar.Db );
            // detRow is the row returned by CreateTransferDetail, and it is updated in place.
            detRow["rtn_code"] = rtnCode ?? ""; // EX)'9999' - Exception 케이스(이체불가능 등)
            detRow["rtn_msg"] = rtnMsg ?? "";
            detRow["errcd"] = errCd ?? "";
            tbl.UpdateRow( detRow );
        }

        #endregion
    }
}
