/*
 * Shows a caller-ID popup for one call-log entry. It displays the caller's customer details and
 * the ten most recent trade, call and consultation records, and lets the user open the customer
 * editor or trade slip panels in the main window. The constructor copies the log entry into
 * fields. Window_Loaded styles the grids, places and shows the window through ShowAlert, and then
 * runs the queries only when the customer code is positive. When the auto-close setting is on, a
 * one-shot timer closes the window. When the DCS add-on is on, clicking phone numbers offers to
 * place an outbound call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Text;
using System.Speech.Recognition;
using System.Speech.Synthesis;
using System.Timers;
using System.IO;
using System.Windows.Controls;

using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Grid;

using System.Data.SqlClient;

namespace J3Main
{
    /// <summary>
    /// CustomerCallerInformalityWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustomerCallerInformalityWindow : Window
    {
        #region attributes
        /// <summary>
        /// Per-user form settings keyed by this class's type name; the grid settings are looked up
        /// by this object's ID. The form settings are also where location_click stores the chosen
        /// window position.
        /// </summary>
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;
        private System.Data.DataTable m_CustTable = null;
        DataTable m_dtTable_sale = null;
        DataTable m_dtTable_call = null;
        DataTable m_dtTable_consult = null;
        /// <summary>
        /// Selects buy or sale tables in RefreshSheet_sale and the slip panel names. The
        /// constructor overwrites it from the log entry.
        /// </summary>
        private BizMode m_BizMode = BizMode.SALE;
        private J3Main.CustomersFindWindow.Params m_parm_cust = null;
        private DbObject.CustomersTable m_dbObject;


        DbObject.CustomerContactTable m_dbObject2;
        #region ListViewLog
        /// <summary>
        /// A positive code means a registered customer, and Window_Loaded loads data only in that
        /// case. It is replaced when the customer editor dialog returns OK.
        /// </summary>
        int m_iCcode = 0;
        string m_sCName = string.Empty;
        string m_sTelNo = string.Empty;
        string m_sName = string.Empty;
        string m_sDate = string.Empty;
        #endregion
        #endregion
        /// <summary>
        /// Screen coordinates computed by ShowAlert when it stacks popups.
        /// </summary>
        int x = 0;
        int y = 0;

        #region constructor, destructor
        #region constructor

        /// <summary>
        /// The config and DB objects are created here because InitSpread, which runs from
        /// Window_Loaded, needs m_cfgGrid before any grid is filled.
        /// </summary>
        public CustomerCallerInformalityWindow(Modules.CIDManager.ListViewLog _log)
        {
            InitializeComponent();

            m_iCcode = _log.logCCode;
            m_sCName = _log.logCName;
            m_sTelNo = _log.logTellNo;
            m_sName = _log.logCName;
            m_sDate = _log.logDateTime;
            m_BizMode = _log.logBizMode;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Customer search parameters start with an empty string and are limited to the
            // logged-in user's office.
            m_parm_cust = new J3Main.CustomersFindWindow.Params("");
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;

            m_dbObject = new DbObject.CustomersTable(GVar.Db);
            m_dbObject2 = new DbObject.CustomerContactTable(GVar.Db);
        }
        #endregion

        #endregion

        #region UI

        /// <summary>
        /// Always returns true after InitSpread; a false result would make Window_Loaded close the
        /// window.
        /// </summary>
        private bool InitControls()
        {


            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            // All three grids share one user grid config and the CHECKLIST style.
            this.dataGrid_call.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CHECKLIST);
            this.dataGrid_sale.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CHECKLIST);
            this.dataGrid_consult.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CHECKLIST);


            // The trade amount column uses the decimal-place count from the DB config.
            this.dataGrid_sale.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);


        }

        #region 일반
        /// <summary>
        /// Runs in a fixed order: styling, then positioning and showing in ShowAlert, then filling.
        /// An unregistered caller gets only the header texts and empty grids.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.InitControls() == false)
            {
                Close();
            }

            ShowAlert();


            // 거래처 정보가 있는 경우
            if (m_iCcode > 0)
            {
                tbTelNo.Text = m_sTelNo;
                tbTelName.Text = m_sName;
                tbTelName.Tag = m_iCcode.ToString();
                // Convert.ToDateTime throws FormatException if the log's date string does not
                // parse; the format adds the abbreviated weekday in parentheses and a 24-hour
                // time.
                tbTelDt.Text = Convert.ToDateTime(m_sDate).ToString("yyyy-MM-dd(ddd) HH:mm:ss");

                // Customer info is loaded first, so the header name is replaced by the customer's
                // alias before the grids load.
                Refresh_CustInfo();
                RefreshSheet_sale();
                RefreshSheet_call();
                RefreshSheet_consult();
            }
            // 거래처 정보가 없는 경우
            else
            {
                tbTelNo.Text = m_sTelNo;
                // The Tag still holds the code as a string, such as "0", so Refresh_CustInfo can
                // later tell that no code was set yet.
                tbTelName.Text = "미등록 거래처";
                tbTelName.Tag = m_iCcode.ToString();
                tbTelDt.Text = Convert.ToDateTime(m_sDate).ToString("yyyy-MM-dd(ddd) HH:mm:ss");
            }
        }

        /// <summary>
        /// Saves each grid's column layout so the next popup reopens with the same arrangement.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            dataGrid_call.MjSaveLayout();
            dataGrid_consult.MjSaveLayout();
            dataGrid_sale.MjSaveLayout();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {            
            Key key = e.Key;
        }


        #region   InitControlsContent
        /// <summary>
        /// Clears the address and telephone labels to empty content.
        /// </summary>
        private void InitControlsContent()
        {
            this.lblAddress.Content = string.Empty;
            this.lblTelNo.Content = string.Empty;





        }
        #endregion

        #endregion
        #endregion

        #region custom func
        /// <summary>
        /// Reads one customer row by m_iCcode. biztype 0 maps to purchase, 1 to sales and anything
        /// else to both. The balance comes from cur_arrear for biztype 0, otherwise from
        /// cur_recvbl. The address joins zipcode and both address parts with spaces and is then
        /// trimmed. When no row matches, the labels keep their previous content. Exceptions are
        /// handed to GMod.ExceptionCommon.
        /// </summary>
        private void Refresh_CustInfo()
        {
            string sqry1 = string.Empty;
            string err_comment = string.Empty;

            sqry1 = " SELECT code, telno, hpno, comp_name, comp_alias";
            sqry1 += " , case when biztype=0 then '매입처' when biztype=1 then '매출처' else '매입/매출처' end as biztype";
            sqry1 += " , case when biztype=0 then cur_arrear else cur_recvbl end as cur_balance";
            sqry1 += " , TRIM(CONCAT(zipcode , ' ', addr_m , ' ', addr_d)) as address, memo";
            sqry1 += " FROM customers";
            sqry1 += string.Format(" WHERE code ={0}", m_iCcode);
            
          
            try
            {
                this.m_CustTable = GVar.Db.GetDataTable(sqry1);
                if (this.m_CustTable.Rows.Count > 0)
                {
                    // The Tag is overwritten only when it converts to 0. Example: an unregistered
                    // caller starts with Tag "0", and after the editor saves new customer 57 this
                    // refresh sets the Tag to "57".
                    if (GMod.ConvertToInt(tbTelName.Tag) == 0)
                    {
                        tbTelName.Tag = this.m_CustTable.Rows[0]["code"].ToString();
                    }

                    // The header shows the customer alias, while the label shows the full company
                    // name.
                    tbTelName.Text = this.m_CustTable.Rows[0]["comp_alias"].ToString();

                    lblcomp_name.Content = this.m_CustTable.Rows[0]["comp_name"].ToString();
                    lblBizType.Content = this.m_CustTable.Rows[0]["biztype"].ToString();
                    lblTelNo.Content = this.m_CustTable.Rows[0]["telno"].ToString();
                    lblHpNo.Content = this.m_CustTable.Rows[0]["hpno"].ToString();
                    lblAddress.Content = this.m_CustTable.Rows[0]["address"].ToString();

                    
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }
        }

        /// <summary>
        /// Loads the ten newest call-history rows for the customer, ordered by creation time. A
        /// null start time marks an unanswered call, labelled 부재 under either the incoming
        /// (calltype 0) or outgoing label. The end time is blanked for those rows. Numbers are
        /// hyphenated by length: 11 digits, such as 12345678901, become 123-4567-8901, and 10
        /// digits split 3-3-4. Any other length stays as stored. The call duration is shown as
        /// 00:00:00 when there is no difference.
        /// </summary>
        private void RefreshSheet_call()
        {
            string sqry = string.Empty;

            sqry = " SELECT h.ccode, DATE(h.data_created) AS calldate, TIME(h.callstrdate) AS callstrtime";
            sqry += " , CASE WHEN h.callstrdate IS NOT NULL THEN TIME(h.callenddate) END AS callendtime";
            sqry += " , h.callstrdate, CASE WHEN h.callstrdate IS NOT NULL THEN h.callenddate END AS callenddate";            
            sqry += " , CASE WHEN calltype = 0 THEN case when h.callstrdate is null then '수신(부재)' else '수신' end ELSE case when h.callstrdate is null then '발신(부재)' else '발신' end END AS calltype";
            sqry += " , CASE LENGTH(h.callnumber) WHEN 11 THEN CONCAT(LEFT(h.callnumber, 3), '-', MID(h.callnumber, 4, 4), '-', RIGHT(h.callnumber, 4)) WHEN 10 THEN CONCAT(LEFT(h.callnumber, 3), '-', MID(h.callnumber, 4, 3), '-', RIGHT(h.callnumber, 4)) ELSE h.callnumber END AS callnumber";
            sqry += " , CASE LENGTH(h.mynumber)   WHEN 11 THEN CONCAT(LEFT(h.mynumber, 3), '-', MID(h.mynumber, 4, 4), '-', RIGHT(h.mynumber, 4)) WHEN 10 THEN CONCAT(LEFT(h.mynumber, 3), '-', MID(h.mynumber, 4, 3), '-', RIGHT(h.mynumber, 4)) ELSE h.mynumber END AS mynumber";
            sqry += " , SEC_TO_TIME(ifnull(TIMESTAMPDIFF(SECOND, callstrdate, callenddate), 0)) AS calltime";
            sqry += " FROM callhistory AS h";
            sqry += " INNER JOIN customers AS c ON h.ccode = c.code";
            sqry += string.Format(" WHERE h.ccode={0}", m_iCcode);
            sqry += " ORDER BY h.data_created DESC";
            sqry += " LIMIT 10";



            m_dtTable_call = GVar.Db.GetDataTable(sqry);            
            this.dataGrid_call.ItemsSource = m_dtTable_call;
        }

        /// <summary>
        /// Lists the ten latest deal dates from the buy or sale tables chosen by m_BizMode, summing
        /// the detail amounts per date. With several detail rows the item text becomes the largest
        /// name plus " 외 N건", where N is the count minus one; for example, 3 rows give "X 외 2건".
        /// The midx column is what the row double-click opens.
        /// </summary>
        private void RefreshSheet_sale()
        {
            string sqry = string.Empty;
            string tableM = "";
            string tableD = "";

            if (m_BizMode == BizMode.BUY)
            {
                tableM = "buy_m";
                tableD = "buy_d";
            }
            else
            {
                tableM = "sale_m";
                tableD = "sale_d";
            }

            sqry = " SELECT m.midx, m.dealdate, SUM(d.tot_amt) AS tot_amt";
            sqry += " , CASE WHEN COUNT(*) > 1 THEN CONCAT(MAX(d.pname), ' 외 ', COUNT(*) - 1, '건') ELSE MAX(d.pname) END AS pname";
            sqry += string.Format(" FROM {0} AS m", tableM);
            sqry += string.Format(" INNER JOIN {0} AS d ON m.midx = d.midx", tableD);
            sqry += string.Format(" WHERE m.ccode={0}", m_iCcode);
            sqry += " GROUP BY m.dealdate";
            sqry += " ORDER BY m.dealdate DESC";
            sqry += " LIMIT 10";
            
            m_dtTable_sale = GVar.Db.GetDataTable(sqry);
            this.dataGrid_sale.ItemsSource = m_dtTable_sale;
        }
        /// <summary>
        /// Lists the customer's ten most recent consultation memos, newest condate first.
        /// </summary>
        private void RefreshSheet_consult()
        {
            string sqry = string.Empty;

            sqry = " SELECT CODE, ccode, condate, conmemo";
            sqry += " FROM consult";
            sqry += string.Format(" WHERE ccode={0}", m_iCcode);
            sqry += " ORDER BY condate DESC";
            sqry += " LIMIT 10";
            
            m_dtTable_consult = GVar.Db.GetDataTable(sqry);
            this.dataGrid_consult.ItemsSource = m_dtTable_consult;
        }


        #endregion
        
        #region [Method :: close_Event] : 팝업창 닫기 Event정의
        /// <summary>
        /// 팝업창 닫기 Event정의 함수
        /// </summary>
        /// <remarks>
        /// 창을 닫는다.
        /// </remarks>
        public void close_Event(object sender, EventArgs e)
        {
            // Public handler that other objects can attach to any event with the (object,
            // EventArgs) shape to close this popup.
            this.Close();        
        }
        #endregion
        
        #region 기존
        


        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Appends one line, a timestamp followed by the text, to a log file in the application
        /// base directory. Any write error is caught and ignored.
        /// </summary>
        private void WriteTelLog(string sLog)
        {
            StringBuilder strTel = new StringBuilder();
            strTel.AppendLine(String.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now)+" "+sLog);
            string strPath = AppDomain.CurrentDomain.BaseDirectory + "\\CID수신목록.txt";
            try
            {
                System.IO.File.AppendAllText(strPath, strTel.ToString());
            }
            catch (Exception) { }


        }


        #region location_click
        /// <summary>
        /// The radio button Tag must parse as an integer, or int.Parse throws. The value is saved
        /// before it is applied, and only 1 makes the window topmost; 0 and 2 both clear it.
        /// </summary>
        private void location_click(object sender, RoutedEventArgs e)
        {
            int _pos = int.Parse(((RadioButton)sender).Tag.ToString());

            m_cfgForm.SetValue("매입매출장_위치", _pos.ToString());

            switch (_pos)
            {
                case 0: // 최소화
                    this.Topmost = false;
                    break;
                case 1: // 항상 위
                    this.Topmost = true;
                    break;
                case 2:// 일반
                    this.Topmost = false;
                    break;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Created only by ShowAlert when auto-close is enabled; it stays null otherwise.
        /// </summary>
        System.Timers.Timer timer1;

        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, so Close is marshalled to the UI
        /// thread through the Dispatcher.
        /// </summary>
        private void Timer1_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Close();
            }));
        }

        /// <summary>
        /// A positive code opens the editor in edit mode with the current business mode. Otherwise
        /// it opens in add mode as a sales customer, with the caller's number prefilled. When the
        /// dialog returns true, the code is read back and the customer info is reloaded.
        /// </summary>
        private void ShowCustomerInfoWindow(Int32 _ccode)
        {
            SaveMode _mode = SaveMode.NONE;
            if (_ccode > 0)
            {
                _mode = SaveMode.EDIT;
            }
            else { _mode = SaveMode.ADDNEW; }

            CustomersSaveWindow _sw = new CustomersSaveWindow(_mode);

            if (_ccode > 0)
            {
                _sw.Code = _ccode.ToString();
                _sw.BizType = this.m_BizMode;
            }
            else
            {
                _sw.BizType = BizMode.SALE;
                _sw.m_sCIDTelNo = tbTelNo.Text;
            }

            _sw.Owner = this.Owner;
            _sw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (_sw.ShowDialog().Value == true)
            {
                // A new customer's code is stored here, but only the info panel is refreshed; the
                // grids keep their earlier contents.
                m_iCcode = GMod.ConvertToInt(_sw.Code);
                Refresh_CustInfo();
            }
        }

        private void lblCustInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)// 고객정보
        {
            ShowCustomerInfoWindow(m_iCcode);
        }



        /// <summary>
        /// The PC setting with default "0" chooses between the two slip panel types. MdiChildShow
        /// returns either the newly created panel or one already open. A null result stops here. A
        /// new panel receives date, code and name through SetArgs, while an existing one starts a
        /// new slip with DoNewSlip.
        /// </summary>
        private void lblSaleInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // 매입매출 전표 창열기
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                MdiChildCommon _frm = new SaleSaveUC(m_BizMode, -1);
                SaleSaveUC _uc = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(_frm) as SaleSaveUC;
                if (_uc == null)
                {
                    return;
                }

                if (_uc == _frm)
                {
                    Dictionary<String, Object> _argsDic = new Dictionary<string, object>();
                    _argsDic.Add("dealdate", m_sDate);
                    _argsDic.Add("custcode", Convert.ToInt32(m_iCcode));
                    _argsDic.Add("custname", m_sCName);
                    _uc.SetArgs(_argsDic);
                }
                else
                {
                    // This panel type's DoNewSlip also takes the call date, converted here, unlike
                    // the SaleSaveUC2 call below.
                    _uc.DoNewSlip(Convert.ToDateTime(m_sDate), Convert.ToInt32(m_iCcode), m_sCName);
                }
            }
            else
            {
                SaleSaveUC2 _frm2 = new SaleSaveUC2(m_BizMode, -1);
                SaleSaveUC2 _uc2 = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(_frm2) as SaleSaveUC2;
                if (_uc2 == null)
                {
                    return;
                }

                if (_uc2 == _frm2)
                {
                    Dictionary<String, Object> _argsDic = new Dictionary<string, object>();
                    _argsDic.Add("dealdate", m_sDate);
                    _argsDic.Add("custcode", Convert.ToInt32(m_iCcode)); 
                    _argsDic.Add("custname", m_sCName); 
                    _uc2.SetArgs(_argsDic);
                }
                else
                {
                    _uc2.DoNewSlip(Convert.ToInt32(m_iCcode), m_sCName);
                }
            }
        }

        // 판매 전표 더블클릭시 전표이동
        private void dataview_sale_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click on a focused data row with a non-empty midx opens a slip.
            if (e.ChangedButton != MouseButton.Left)
                return;
            if ((dataGrid_sale.View as GridViewBase).FocusedRowHandle < 0)
                return;

            DataRowView _row = dataGrid_sale.GetRow(dataGrid_sale.View.FocusedRowHandle) as DataRowView;

            if (_row["midx"].ToString() == "" || _row["midx"].ToString() == null)
                return;

            string _UCname = string.Empty;
            // Panel tag names combine the panel type and mode, for example SaleSaveUC_BUY. An open
            // panel with that tag reloads the selected midx; otherwise a new panel is created for
            // it and shown.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                if (m_BizMode == BizMode.BUY)
                {
                    _UCname = "SaleSaveUC_BUY";
                }
                else if (m_BizMode == BizMode.SALE)
                {
                    _UCname = "SaleSaveUC_SALE";
                }

                SaleSaveUC _uc = null;
                _uc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(_UCname, true) as SaleSaveUC;
                if (_uc == null)
                {
                    _uc = new SaleSaveUC(m_BizMode, Int32.Parse(_row["midx"].ToString()));
                    ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(_uc);
                }
                else
                {
                    _uc.RefreshDataTable(Int32.Parse(_row["midx"].ToString()), -1);
                }
            }
            else
            {
                if (m_BizMode == BizMode.BUY)
                {
                    _UCname = "SaleSaveUC2_BUY";
                }
                else if (m_BizMode == BizMode.SALE)
                {
                    _UCname = "SaleSaveUC2_SALE";
                }

                SaleSaveUC2 _uc = null;
                _uc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(_UCname, true) as SaleSaveUC2;
                if (_uc == null)
                {
                    _uc = new SaleSaveUC2(m_BizMode, Int32.Parse(_row["midx"].ToString()));
                    ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(_uc);
                }
                else
                {
                    _uc.RefreshDataTable(Int32.Parse(_row["midx"].ToString()), -1, -1);
                }
            }


        }


        /// <summary>
        /// Active only with the DCS add-on and only in the callnumber column. The number arrives
        /// hyphenated from RefreshSheet_call and is dialled after a Yes in the confirmation box.
        /// </summary>
        private void dataview_call_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 디씨솔루션 사용시 우클릭 아웃바운드
            if (GVar.ConfigDB.AddonCID_DCS == true)
            {
                string strField = this.dataGrid_call.CurrentColumn.FieldName;

                if (strField == "callnumber")
                {
                    int nFocusRow = this.dataview_call.FocusedRowHandle;
                    DataRowView _row = this.dataGrid_call.GetRow(nFocusRow) as DataRowView;

                    string sNumber = string.Empty;
                    sNumber = _row[strField].ToString();

                    if (sNumber == string.Empty)
                        return;

                    if (MjLib.MsgBox.ShowYesNo(string.Format("전화번호 \'{0}\'로 전화를 걸겠습니까?", sNumber), "발신확인") == MessageBoxResult.No)
                        return;

                    ((MainWindow)System.Windows.Application.Current.MainWindow).ClickToCall_DCS(sNumber);
                }
            }
        }

        /// <summary>
        /// Shared by labels and text blocks: a Label supplies its Content, and any other sender is
        /// cast to TextBlock. An empty number or a No answer cancels the call.
        /// </summary>
        private void txt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 디씨솔루션 사용시 클릭 아웃바운드
            if (GVar.ConfigDB.AddonCID_DCS == true)
            {
                string sNumber = string.Empty;
                if (sender.GetType().Name.ToString() == "Label")
                {
                    sNumber = ((Label)sender).Content.ToString();
                }
                else
                {
                    sNumber = ((TextBlock)sender).Text.ToString();
                }

                if (sNumber == string.Empty)
                    return;

                if (MjLib.MsgBox.ShowYesNo(string.Format("전화번호 \'{0}\'로 전화를 걸겠습니까?", sNumber), "발신확인") == MessageBoxResult.No)
                    return;

                ((MainWindow)System.Windows.Application.Current.MainWindow).ClickToCall_DCS(sNumber);
            }
        }

        #region Alert
        /// <summary>
        /// Claims the first free name from Alert0 to Alert29 among open popups and offsets this
        /// window 30 pixels up and left per slot from the work area's bottom-right corner. Example:
        /// a work area 1920 wide, a window 400 wide and slot 2 give x = 1920 - 400 - 60 = 1460. If
        /// all thirty names are taken, the window keeps its unnamed startup position.
        /// </summary>
        private void ShowAlert()
        {
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            string sName = string.Empty;

            for (int i = 0; i < 30; i++)
            {
                sName = "Alert" + i.ToString();

                Window ewin = System.Windows.Application.Current.Windows.OfType<CustomerCallerInformalityWindow>().FirstOrDefault(w => w.Name == sName);
                if (ewin == null)
                {
                    this.Name = sName;
                    x = (int)System.Windows.SystemParameters.WorkArea.Width - (int)this.Width - (30 * i);
                    y = (int)System.Windows.SystemParameters.WorkArea.Height - (int)this.Height - (30 * i);

                    this.Left = x;
                    this.Top = y;
                    break;
                }
            }


            // Only the field is recomputed here; Left keeps the slot position set above.
            x = (int)System.Windows.SystemParameters.WorkArea.Width - (int)this.Width - 5;
            this.Show();

            // Auto-close needs both the flag and a positive number of seconds. For example, 5
            // seconds gives an interval of 5000 ms, and AutoReset false makes it fire once.
            if (Properties.Settings.Default.PopupCloseUSE_DCS == true && Properties.Settings.Default.PopupCloseTime_DCS > 0)
            {//창 자동 닫기

                timer1 = new System.Timers.Timer();
                timer1.Interval = (1000 * Properties.Settings.Default.PopupCloseTime_DCS);
                timer1.Elapsed += new System.Timers.ElapsedEventHandler(Timer1_Elapsed);
                timer1.AutoReset = false;
                timer1.Start();
            }
        }
        #endregion
    }
}
