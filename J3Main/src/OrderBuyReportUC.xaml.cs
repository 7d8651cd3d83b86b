/*
 * Shows the sale order lines of the login office, grouped by each product's main purchase
 * supplier, with quantity, buy price and a computed amount, plus a subtotal row per supplier.
 * InitControls runs on Loaded, fills the filter combos and restores their saved indexes from the
 * form config. ContentRendered checks authority and then runs the first query. RefreshSheet turns
 * every filter control into one SQL string, loads the rows, computes the amount and binds the
 * grid; the query button, F5, the search box, the employee finder and a user-type change all lead
 * there. The selection handlers save each index as the user changes it, and Closing saves the
 * out-type boxes and the grid layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using System.Windows.Input;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// OrderBuyReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible( false )]
    public partial class OrderBuyReportUC : MdiChildCommon
    {
        string m_TableName_Sub = string.Empty;
        /// <summary>
        /// Result of the last query. It is cleared at the start of RefreshSheet and bound to the
        /// grid only when rows come back.
        /// </summary>
        DataTable m_dtTable;
        IConfigManager m_cfgForm;                   // 폼 설정
        IConfigManager m_cfgGrid;                   // 그리드 설정
        /// <summary>
        /// Out-type boxes in a fixed order: box i is saved under "chkOutType" + i. The order must
        /// stay the same in InitControls and in Closing, or the saved states land on the wrong
        /// boxes.
        /// </summary>
        CheckBox[] m_chkOutTypes;

        /// <summary>
        /// 생성자
        /// </summary>
        public OrderBuyReportUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig( GetType().Name );
            // The grid config is keyed by the form config's ID, so the form config has to be
            // created first.
            m_cfgGrid = GMod.GetUserGridConfig( m_cfgForm.GetID() );
        }

        /// <summary>
        /// Loaded 이벤트를 처리합니다.
        /// </summary>
        private void MdiChildCommon_Loaded( object sender, RoutedEventArgs e )
        {
            if( !InitControls() )
            {
                Close();                        // 초기화 실패 시 종료
                return;
            }
        }

        /// <summary>
        /// Closing 이벤트를 처리합니다.
        /// </summary>
        private void MdiChildCommon_Closing( object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e )
        {
            ClosingCommon( m_cfgForm );

            // States are written only while at least one box is checked, so an all-unchecked state
            // is never saved and the earlier saved states stay.
            if( IsExistChecked() )
            {
                for( int i = 0; i < this.m_chkOutTypes.Length; i++ )
                {
                    // A nullable bool's ToString gives "True" or "False", which matches the exact
                    // "True" test in InitControls.
                    m_cfgForm.SetValue( "chkOutType" + i.ToString(), this.m_chkOutTypes[i].IsChecked.ToString() );
                }
            }
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// PreviewKeyDown 이벤트를 처리합니다.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            switch( e.Key )
            {
                case Key.F5:
                    // Only the bare key triggers the button; with Ctrl, Shift or Alt held the key
                    // does nothing here.
                    if( e.KeyboardDevice.Modifiers == ModifierKeys.None )
                    {
                        ControlsUtil.PerformClick( btnQuery );
                    }
                    break;
                case Key.F7:
                    if( e.KeyboardDevice.Modifiers == ModifierKeys.None )
                    {
                        ControlsUtil.PerformClick( btnPrint );
                    }
                    break;
                case Key.F8:
                    if( e.KeyboardDevice.Modifiers == ModifierKeys.None )
                    {
                        ControlsUtil.PerformClick( btnExcel );
                    }
                    break;
            }
        }

        private void btnPrint_Click( object sender, RoutedEventArgs e )
        {
            // Printing needs its own authority. Without it, a message is shown and nothing prints.
            if( !GVar.Auth.GetValue( "(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true ) )
            {
                MsgBox.ShowInformation( J3Main.Properties.Resources.Str11068 );
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            string resultMsg = string.Empty;
            // Uses the same index rule as the query: index 0 filters on the order date and any
            // other index on the delivery date.
            if( cmbType.SelectedIndex == 0 )
                resultMsg = J3Main.Properties.Resources.Str00493;
            else
                resultMsg = J3Main.Properties.Resources.Str00494;

            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            // Builds "( label: start ~ end", appends the buyer text when a code is set, and closes
            // with " )".
            content.Header.CenterText = "( " + resultMsg + ": " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            if( fbCustomersBuy.Code != string.Empty )
                content.Header.CenterText += J3Main.Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;

            content.Header.CenterText += " )";
            content.IsLandscape = true;
            dataGrid1.PrintDialog( content );
        }

        private void btnExcel_Click( object sender, RoutedEventArgs e )
        {
            GMod.ExportToExcel( dataGrid1 );
        }

        private void btnQuery_Click( object sender, RoutedEventArgs e )
        {
            RefreshSheet();
        }

        private void btnClose_Click( object sender, RoutedEventArgs e )
        {
            Close();
        }

        /// <summary>
        /// 콘트롤들을 초기화를 합니다.
        /// </summary>
        private bool InitControls()
        {
            if( !LoadedCommon( m_cfgForm ) )
            {
                return false;
            }

            InitSpread();
            // The category combo gets an ALL item at the top, which is why RefreshSheet treats
            // index 0 as no category filter.
            FillComboBoxUtil.Fill( this.cmbProductCategory, DbObject.ProductCategoryTable.GetFillComboBoxData( true, -1 ), FillComboBoxUtil.TopItemType.ALL );

            var rdate = new List<KeyValuePair<int, string>>();
            rdate.Add( new KeyValuePair<int, string>( 0, J3Main.Properties.Resources.Str00493 ) );
            rdate.Add( new KeyValuePair<int, string>( 1, J3Main.Properties.Resources.Str00494 ) );

            this.cmbType.ItemsSource = rdate;
            // The saved index is parsed with int.Parse; the default "0" selects the first entry,
            // which means order date.
            this.cmbType.SelectedIndex = int.Parse( m_cfgForm.GetValue( "구매처별주문현황_기간구분", "0" ).ToString() );

            var Order = new List<KeyValuePair<int, string>>();
            Order.Add( new KeyValuePair<int, string>( 0, J3Main.Properties.Resources.Str05538 ) );
            Order.Add( new KeyValuePair<int, string>( 1, J3Main.Properties.Resources.Str00908 ) );

            // Index 0 sorts by supplier, supplier name, order and line; index 1 sorts by supplier
            // and then product.
            this.cmbOrderBy.ItemsSource = Order;
            this.cmbOrderBy.SelectedIndex = int.Parse( m_cfgForm.GetValue( "구매처별주문현황_정렬구분", "0" ).ToString() );

            var routeData = new List<KeyValuePair<int, string>>();
            routeData.Add( new KeyValuePair<int, string>( 0, J3Main.Properties.Resources.Str00428 ) );
            routeData.Add( new KeyValuePair<int, string>( 1, J3Main.Properties.Resources.Str00471 ) );
            routeData.Add( new KeyValuePair<int, string>( 2, J3Main.Properties.Resources.Str02769 ) );

            // RefreshSheet filters a.route on SelectedIndex - 1. Index 1 gives route 0, index 2
            // gives route 1 with the online sub-route list, and index 0 adds no filter.
            this.cmbOnOffType.ItemsSource = routeData;
            cmbOnOffType.SelectedIndex = int.Parse( m_cfgForm.GetValue( "구매처별주문현황_OnOffLine구분", "0" ).ToString() );

            // An entry with key k filters route_online = k - 1 in RefreshSheet, and key 0 is the
            // entry that means all.
            var OrdRoute = new List<KeyValuePair<int, string>>();
            OrdRoute.Add( new KeyValuePair<int, string>( 0, J3Main.Properties.Resources.Str00428) );    //전체
            OrdRoute.Add( new KeyValuePair<int, string>( 1, J3Main.Properties.Resources.Str01687) );     //전화
            OrdRoute.Add( new KeyValuePair<int, string>( 2, J3Main.Properties.Resources.DB_CD_0760 ) );  // 카카오
            OrdRoute.Add( new KeyValuePair<int, string>( 3, J3Main.Properties.Resources.Str09317 ) );    //네이버
            OrdRoute.Add( new KeyValuePair<int, string>( 4, J3Main.Properties.Resources.Str09318 ) );    //11번가
            // Entry 5 is added only when the AddonChatAccount setting is on.
            if( GVar.ConfigDB.AddonChatAccount )
            {
                OrdRoute.Add( new KeyValuePair<int, string>( 5, "톡채널주문") );    //톡채널
            }

            this.cmbOrdRoute_Online.ItemsSource = OrdRoute;
            // Everything starts selected, so the first query adds no sub-route filter.
            this.cmbOrdRoute_Online.SelectAllItems();

            // The dpChargeCode panel is shown only for two specific DbUser values.
            if (GVar.Db.DbUser == "cyridex" || GVar.Db.DbUser == "dalvalia")
            {
                dpChargeCode.Visibility = Visibility.Visible;
            }
            //거래처 담당자 사용자 
            var userType = new List<KeyValuePair<int, string>>();
            userType.Add( new KeyValuePair<int, string>( 0, J3Main.Properties.Resources.Str05645 ) ); //영업담당자
            userType.Add( new KeyValuePair<int, string>( 1, J3Main.Properties.Resources.Str05646 ) ); //2영업담당

            // Index 0 filters on customers.charge_code and index 1 on charge_code2, whenever an
            // employee is chosen.
            CmbUserType.ItemsSource = userType;
            CmbUserType.SelectedIndex = int.Parse( m_cfgForm.GetValue( "CmbUserType", "0" ).ToString() );

            // 공통코드
            DataTable dt = GMod.GetCodeDictionary( 9 );

            // Works on a copy, so the inserted all row (code -1) stays out of the shared
            // dictionary table. Index 0 then means no state filter.
            DataTable new_dt = dt.Copy();
            DataRow row = new_dt.NewRow();
            row["code"] = -1;
            row["name"] = J3Main.Properties.Resources.Str00428;
            new_dt.Rows.InsertAt( row, 0 );

            this.cmbState.ItemsSource = new_dt.DefaultView;
            this.cmbState.SelectedIndex = int.Parse( m_cfgForm.GetValue( "구매처별주문현황_처리상태", "0" ).ToString() );

            // The date range always starts at the current month; it is not restored from the
            // config.
            dtpDate.ThisMonth();

            // FindBox Info Setting
            CustomersFindWindow.Params cusParams = new CustomersFindWindow.Params( "" );
            cusParams.Ocode = GVar.LoginUser.OfficeCode;
            // Allows several buyers to be picked. RefreshSheet uses ResultMutiCode for a multiple
            // pick and Code for a single one.
            cusParams.IsAllowMultiSelect = true;
            cusParams.BizMode = BizMode.BUY;
            this.fbCustomersBuy.Parms = cusParams;

            //출고유형
            m_chkOutTypes = new CheckBox[] { chkOutType1, chkOutType2, chkOutType3 };

            for( int i = 0; i < m_chkOutTypes.Length; i++ )
            {
                // A missing key falls back to the box's current state, and only the exact text
                // "True" checks the box.
                m_chkOutTypes[i].IsChecked = m_cfgForm.GetValue( "chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString() ) == "True" ? true : false;
            }

            return true;
        }

        /// <summary>
        /// 스프레드 초기화 합니다.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle( m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL );

            dataGrid1.SetColumnTypeNumber( "qty", GVar.ConfigDB.OptQtyDecNum, false,false,true,false );
            dataGrid1.SetColumnTypeNumber( "buyprice", GVar.ConfigDB.OptQtyDecNum, false,false,true,false  );
            dataGrid1.SetColumnTypeNumber( "amount", GVar.ConfigDB.OptQtyDecNum, false,false,true,false );
            dataGrid1.SetColumnTypeNumber( "qty", GVar.ConfigDB.OptQtyDecNum, false,false,true,false );
            dataGrid1.SetColumnTypeNumber( "buyprice", GVar.ConfigDB.OptPriceDecNum, false,false,true,false  );
            dataGrid1.SetColumnTypeNumber( "amount", GVar.ConfigDB.OptAmtDecNum, false,false,true,false );

            // Custom total summaries for the three numeric columns, each with the decimal count
            // configured for it.
            this.dataGrid1.AddTotalSummary( "qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom );
            this.dataGrid1.AddTotalSummary( "buyprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom );
            this.dataGrid1.AddTotalSummary( "amount", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom );
        }

        /// <summary>
        /// 시트를 새로고침을 합니다.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            string Sql = string.Empty;
            string strDateGubun = string.Empty;

            // Clearing first means a failed or empty query leaves the grid empty, not showing old
            // rows.
            dataGrid1.ItemsSource = null;
            m_dtTable = null;

            Cursor = Cursors.Wait;

            // 출고유형 체크 로직
            if( GetCheckedCount() == 0 )
            {
                btnOutTypeAll.RaiseEvent( new System.Windows.RoutedEventArgs( System.Windows.Controls.Primitives.ButtonBase.ClickEvent ) );
            }
            if( cmbType.SelectedIndex == 0 )
                strDateGubun = "a.orddate ";
            else
                strDateGubun = "a.deliverydate";

            Sql = "";
            // amount comes back as 0.0 for every row and is filled in after loading as qty ×
            // buyprice.
            Sql += " SELECT a.midx, g.ccode AS buy_code, a.ccode, c.comp_name AS ord_name, b.pname, b.pnorm, b.qty, e.buyprice, b.pcode";
            Sql += ", h.name AS ord_charge_name, i.comp_name AS buy_name, i.comp_alias AS buy_alias";
            Sql += ", 0.0 AS amount";
            Sql += ", c.comp_alias AS ord_alias";
            Sql += ", d.unit";
            Sql += " FROM sale_ord_m AS a";
            Sql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            Sql += " INNER JOIN customers AS c ON a.ccode = c.code";
            Sql += " INNER JOIN product_m AS d ON b.pcode = d.code";
            Sql += " INNER JOIN product_d AS e ON d.code = e.pcode";

            // product_category is joined only when a category is chosen, because only the code2
            // filter below uses alias f.
            if( cmbProductCategory.SelectedIndex > 0 )
            {
                Sql += " INNER JOIN product_category AS f ON d.prod_cate_code = f.code";
            }

            // g is the product's main supplier (main_yn = 1) in the same office. The LEFT JOIN
            // keeps lines that have none; those lines have an empty buy_code and get a resource
            // name below.
            Sql += " LEFT JOIN product_buy AS g ON ( g.pcode = e.pcode AND g.ocode = e.ocode";
            Sql += " AND g.main_yn = 1 )";
            Sql += " LEFT JOIN employees AS h ON h.code = c.charge_code";
            Sql += " LEFT JOIN customers AS i ON i.code = g.ccode";

            // BETWEEN includes both ends, and it applies to the date column chosen from cmbType.
            Sql += string.Format( " WHERE {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2, strDateGubun );

            if( cmbProductCategory.SelectedIndex > 0 )
            {
                // A prefix LIKE on code2, so choosing a category also matches every code2 that
                // starts with its value.
                Sql += " AND f.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString().Replace( "'", "''" ) + "%'";
            }

            Sql += " AND a.ocode = " + GVar.LoginUser.OfficeCode;
            Sql += " AND e.ocode = " + GVar.LoginUser.OfficeCode;

            // A multiple pick takes priority. Its text is appended right after "g.ccode " as it
            // is, so it has to carry its own operator. Any buyer filter drops lines with no main
            // supplier.
            if( fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null )
            {
                if( fbCustomersBuy.Code != string.Empty && fbCustomersBuy.Code != null )
                {
                    Sql += string.Format( " AND g.ccode = {0}", fbCustomersBuy.Code );
                }
            }
            else
            {
                Sql += string.Format( " AND g.ccode {0}", fbCustomersBuy.ResultMutiCode );
            }

            if( cmbOnOffType.SelectedIndex == 1 )
            {
                Sql += " AND a.route = " + ( cmbOnOffType.SelectedIndex - 1 );
            }
            else if( cmbOnOffType.SelectedIndex == 2 ) // OnLine
            {
                // 전체가 선택되면.
                string onlineTypeEmpty = string.Empty;
                for( int i = 0; i < cmbOrdRoute_Online.SelectedItems.Count; i++ )
                {
                    // Items are KeyValuePair, whose ToString is "[key, value]". Splitting on ','
                    // and removing '[' leaves the key: for example "[3, X]" gives 3, so
                    // route_online is 2. Key 0 is skipped.
                    if( cmbOrdRoute_Online.SelectedItems[i].ToString().Split( ',' )[0].Replace( "[", "" ) != "0" )
                        onlineTypeEmpty += ( Convert.ToInt32( cmbOrdRoute_Online.SelectedItems[i].ToString().Split( ',' )[0].Replace( "[", "" ) ) - 1 ).ToString() + ",";
                }
                // Drops the trailing comma, so "1,2," becomes "1,2".
                onlineTypeEmpty = onlineTypeEmpty == string.Empty ? "" : onlineTypeEmpty.Substring( 0, onlineTypeEmpty.Length - 1 );
                if( string.IsNullOrEmpty( onlineTypeEmpty ) )
                {
                    Sql += " AND a.route = " + ( cmbOnOffType.SelectedIndex - 1 );
                }
                else
                {
                    // When the all entry is the first selected item, the sub-route filter is
                    // dropped even if other routes are also selected.
                    if( cmbOrdRoute_Online.SelectedItems[0].ToString().Split( ',' )[0].Replace( "[", "" ) == "0" )    // 전체가 선택되면.
                    {
                        Sql += " AND a.route = " + ( cmbOnOffType.SelectedIndex - 1 );
                    }
                    else
                    {
                        Sql += string.Format( " AND a.route = {0} AND a.route_online IN ({1})", cmbOnOffType.SelectedIndex - 1, onlineTypeEmpty );
                    }
                }
            }

            // Index 0 is the inserted all row, so no state filter is added.
            if( cmbState.SelectedIndex > 0 )
            {
                Sql += " AND a.ordstate = " + cmbState.SelectedValue?.ToString();
            }

            //영업담당자, 사용자중 선택하여 검색
            if( CmbUserType.SelectedIndex == 0 ) //영업담당자
            {
                if( fbEmployees.Code != "" && fbEmployees.Code != null )
                {
                    Sql += string.Format( " AND c.charge_code = {0}", fbEmployees.Code );
                }
            }
            else if( CmbUserType.SelectedIndex == 1 ) //사용자
            {
                if( fbEmployees.Code != "" && fbEmployees.Code != null )
                {
                    Sql += string.Format( " AND c.charge_code2 = {0}", fbEmployees.Code );
                }
            }

            // A clause is added only when fewer than all boxes are checked, and with two
            // conditions they are ORed inside parentheses. Example: boxes 1 and 3 give " AND
            // ((...) OR b.cancel_qty <> 0)", while a single box gives " AND (...)".
            int checkCount = GetCheckedCount();
            StringBuilder str = new StringBuilder();
            if( checkCount < this.m_chkOutTypes.Length )
            {
                bool hasCondition = false;
                str.Append( " AND " );
                if( checkCount > 1 )
                {
                    str.Append( "(" );
                }
                // Reads a flag from the SaleOrderSaveUC sale config, compared case-insensitively.
                // When it is on, a zero-quantity line counts as type 1 while out_zero_qty is 0 and
                // as type 2 once it is above 0. When it is off, every qty = 0 line is type 1.
                if( GMod.GetUserConfig( nameof( SaleOrderSaveUC ) + "_" + BizMode.SALE.ToString() ).GetValue( "수량0개완납처리", "FALSE" ).ToUpper() == "TRUE" )
                {
                    if( chkOutType1.IsChecked == true )
                    {
                        hasCondition = true;
                        str.Append( "(ABS(b.qty) > ABS(b.out_tot_qty) OR (ABS(b.qty) = 0 and ABS(b.out_zero_qty) = 0))" );
                    }
                    if( chkOutType2.IsChecked == true )
                    {
                        if( hasCondition ) str.Append( " OR " );
                        else hasCondition = true;
                        str.Append( "(ABS(b.qty) <= ABS(b.out_tot_qty) AND b.delivery_qty <> 0 OR (ABS(b.qty) = 0 and ABS(b.out_zero_qty) > 0))" );
                    }
                    if( chkOutType3.IsChecked == true )
                    {
                        if( hasCondition ) str.Append( " OR " );
                        else hasCondition = true;
                        str.Append( "b.cancel_qty <> 0" );
                    }
                }
                else
                {
                    if( chkOutType1.IsChecked == true )
                    {
                        hasCondition = true;
                        str.Append( "(ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)" );
                    }
                    if( chkOutType2.IsChecked == true )
                    {
                        if( hasCondition ) str.Append( " OR " );
                        else hasCondition = true;
                        str.Append( "(ABS(b.qty) <= ABS(b.out_tot_qty) AND b.delivery_qty <> 0)" );
                    }
                    if( chkOutType3.IsChecked == true )
                    {
                        if( hasCondition ) str.Append( " OR " );
                        else hasCondition = true;
                        str.Append( "b.cancel_qty <> 0" );
                    }
                }

                if( checkCount > 1 )
                {
                    str.Append( ")" );
                }
            }
            Sql += str.ToString();
            // Both orders start with g.ccode, so one supplier's lines are next to each other for
            // the subtotal rows.
            if( cmbOrderBy.SelectedIndex == 0 )
            {
                Sql += " ORDER BY g.ccode, i.comp_name, a.midx, b.seq";
            }
            else
            {
                Sql += " ORDER BY g.ccode, b.pname, b.pnorm, b.pcode, b.qty";
            }

            // 조회수행.
            try
            {
                m_dtTable = GVar.Db.GetDataTable( Sql, true );

                foreach( DataRow dr in m_dtTable.Rows )
                {
                    // Lines with no main supplier get a resource name in buy_name, so they still
                    // group under a label.
                    if( dr[ "buy_code" ].ToString().Equals( "" ) )
                    {
                        dr[ "buy_name" ] = J3Main.Properties.Resources.Str03961;
                    }

                    // Multiplies the two values parsed from their text. For example, 3 and 1200
                    // give 3600. A value that doesn't parse throws and goes to the catch below.
                    dr[ "amount" ] = double.Parse( dr[ "qty" ].ToString() ) * double.Parse( dr[ "buyprice" ].ToString() );

                }
            }
            catch( Exception ex )
            {
                // Errors are reported by GMod.ExceptionCommon, and the method returns with the
                // grid left empty.
                GMod.ExceptionCommon( ex );
                return;
            }

            Cursor = Cursors.Arrow;
            // With no rows, a message is shown and the grid stays unbound.
            if( m_dtTable.Rows.Count == 0 )
            {
                FloatMsg.Show( J3Main.Properties.Resources.MSG_ROWS_ZERO );
                return;
            }

            dataGrid1.ItemsSource = m_dtTable;

            if( m_dtTable.Rows.Count > 0 )
            {
                string[] summaryCols = new string[] { "qty", "buyprice", "amount" };
                string[] subTotalCols = new string[] { "buy_code", "buy_name" };

                // Adds subtotal rows for each buy_code/buy_name pair over qty, buyprice and
                // amount, with the label shown in buy_name.
                dataGrid1.AddSubTotalRowMutliIndicate( m_dtTable, subTotalCols, summaryCols, J3Main.Properties.Resources.Str04549, "buy_name" );
                FloatMsg.Show( J3Main.Properties.Resources.MSG_VIEW_SUCC );
            }
        }

        /// <summary>
        /// 윈도우가 출력된 후에 발생하는 Event를 처리합니다.
        /// </summary>
        private void MdiChildCommon_ContentRendered( object sender, EventArgs e )
        {
            // Authority is checked only after rendering; without it the window closes before any
            // query runs.
            if( !GVar.Auth.CheckAuth( GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true ) )
            {
                Close();
                return;
            }

            RefreshSheet();
            dtpDate.Focus();
        }

        private void cmbProductCategory_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
        }

        /// <summary>
        /// 기간구분을 변경한 경우 호출 됩니다.
        /// </summary>
        private void cmbType_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            // RemovedItems is empty for the first selection made in InitControls, so restoring a
            // saved index does not write it back; only user changes are saved.
            if( e.RemovedItems.Count == 0 )
            {
                return;
            }

            m_cfgForm.SetValue( "구매처별주문현황_기간구분", cmbType.SelectedIndex.ToString() );
        }

        private void cmbState_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if( e.RemovedItems.Count == 0 )
            {
                return;
            }

            m_cfgForm.SetValue( "구매처별주문현황_처리상태", this.cmbState.SelectedIndex.ToString() );
        }

        private void cmbOnOffType_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if( e.RemovedItems.Count == 0 )
            {
                return;
            }

            // The online route combo is shown only for index 2, the only case where RefreshSheet
            // reads it.
            if( cmbOnOffType.SelectedIndex == 2 )
            {
                this.cmbOrdRoute_Online.Visibility = Visibility.Visible;
            }
            else
            {
                this.cmbOrdRoute_Online.Visibility = Visibility.Collapsed;
            }

            m_cfgForm.SetValue( "구매처별주문현황_OnOffLine구분", cmbOnOffType.SelectedIndex.ToString() );
        }

        private void cmbOrderBy_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if( e.RemovedItems.Count == 0 )
            {
                return;
            }

            m_cfgForm.SetValue( "구매처별주문현황_정렬구분", cmbOrderBy.SelectedIndex.ToString() );
        }

        private void fbCustomersBuy_AfterFind( object sender, bool succ )
        {

        }

        private void searchManageBox_Query( object sender, EventArgs e )
        {
            ControlsUtil.PerformClick( btnQuery );
        }

        private void btnProduct_Click( object sender, RoutedEventArgs e )
        {
            var c = new ProductCategoryPopUpWindow( ProductCategoryPopUpWindow.ProductType.SEARCH );
            c.Owner = this.Owner;
            var b = c.ShowDialog();

            if( b == true )
            {
                // Selects the category by its code2 value and clears the grid, so the rows shown
                // never belong to a different filter before the next query.
                this.cmbProductCategory.SelectedValue = c.Code2_Sub_Result;
                this.dataGrid1.ItemsSource = null;
            }
        }

        private void CmbUserType_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if( e.RemovedItems.Count == 0 )
            {
                return;
            }

            m_cfgForm.SetValue( "CmbUserType", CmbUserType.SelectedIndex.ToString() );

            // Queries again only when an employee is chosen, because the user type matters only
            // with an employee filter.
            if( fbEmployees.Code != string.Empty )
            {
                btnQuery.RaiseEvent( new System.Windows.RoutedEventArgs( System.Windows.Controls.Primitives.ButtonBase.ClickEvent ) );
            }
        }

        private void fbEmployees_AfterFind( object sender, bool succ )
        {
            // Runs a query after every find, whether or not it succeeded.
            btnQuery.RaiseEvent( new System.Windows.RoutedEventArgs( System.Windows.Controls.Primitives.ButtonBase.ClickEvent ) );
        }

        /// <summary>
        /// RefreshSheet also raises this handler when no box is checked.
        /// </summary>
        private void btnOutTypeAll_Click( object sender, RoutedEventArgs e )
        {
            this.chkOutType1.IsChecked = true;
            this.chkOutType2.IsChecked = true;
            this.chkOutType3.IsChecked = true;
        }

        /// <summary>
        /// 출고유형 중 하나라도 체크되어 있는 경우 참을 반환합니다.
        /// </summary>
        private bool IsExistChecked()
        {
            for( int i = 0; i < this.m_chkOutTypes.Length; i++ )
            {
                if( this.m_chkOutTypes[i].IsChecked == true )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 체크된 출고유형 개수를 반환합니다.
        /// </summary>
        private int GetCheckedCount()
        {
            // Used by RefreshSheet both to decide whether to add the out-type clause and whether
            // to wrap its conditions in parentheses.
            int count = 0;

            for( int i = 0; i < this.m_chkOutTypes.Length; i++ )
            {
                if( this.m_chkOutTypes[i].IsChecked == true )
                {
                    count++;
                }
            }
            return count;
        }
    }
}
