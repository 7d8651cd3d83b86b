/*
 * Lists livestock trace records for purchase or sale mode, and reports or cancels the selected
 * rows through AnimalSendApi. The user picks the animal type in cmbType (index 0 cattle, 1 pig, 2
 * chicken, 3 egg, as ReportImp's credential columns show) and the pending or reported view with
 * two radio buttons. RefreshSheet builds one SQL query whose columns, tables and joins depend on
 * that index, then binds the result to dataGrid1 grouped by company. Report and cancel both run
 * InnerPrn, which calls ReportImp. ReportImp batches the selected rows per midx, sends each batch,
 * marks it sent in the database and removes its rows from the grid. Failed batches are collected
 * in m_dtTable_Err, which InitControls must build before any report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;

using MjWpfForms;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class AnimalTraceManageUC : MdiChildCommon
    {
        #region 멤버 변수
        /// <summary>
        /// Taken from ModAnimalTrace.GetInstance in the constructor.
        /// </summary>
        private ModAnimalTrace m_modAnimal;
        /// <summary>
        /// Current query result bound as dataGrid1.ItemsSource; RefreshSheet disposes and replaces
        /// it, and ReportImp deletes successfully sent rows from it by mkey.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Saved per user under this type's name; also holds the radio states under the keys
        /// "rdoRptStand" and "rdoRptTake" as "True"/"False" strings.
        /// </summary>
        private IConfigManager m_cfgForm;         // 폼 환경 설정
        private IConfigManager m_cfgGrid;         // 구리드 환경 설정        
        /// <summary>
        /// Mode used for query building and column visibility; ReportImp overwrites it row by row,
        /// so RefreshSheet and ReportImp reset it from _ucBizMode.
        /// </summary>
        private BizMode m_BizMode;                // 업무모드[매입,매출]
        /// <summary>
        /// Constructor's mode, never reassigned, used to restore m_BizMode after it has been
        /// switched.
        /// </summary>
        private BizMode _ucBizMode;                // 업무모드[매입,매출]
        /// <summary>
        /// RefreshSheet reassigns both table names for the selected animal type; for types 2 and 3
        /// the detail name is empty because those queries read only one table.
        /// </summary>
        private string m_TableName_M;             // 마스터 테이블
        private string m_TableName_D;             // 디테일 테이블
        /// <summary>
        /// Built with its columns in InitControls, cleared at the start of each InnerPrn and filled
        /// by SetErrDataTable with one row per failed batch.
        /// </summary>
        private DataTable m_dtTable_Err = null;
        /// <summary>
        /// Caption prefix for the progress dialog; the report and cancel handlers set it before
        /// calling InnerPrn.
        /// </summary>
        private string reportTitle = string.Empty;
        #endregion

        #region 생성자
        /// <summary>
        /// The mode decides the title, a name suffix, the default table pair and the word put into
        /// txtNotify; sale mode also relabels the date column.
        /// </summary>
        public AnimalTraceManageUC(BizMode _bizMode)
        {
            InitializeComponent();

            m_BizMode = _bizMode;
            _ucBizMode = _bizMode;

            m_modAnimal = ModAnimalTrace.GetInstance;

            m_dtTable_Err = null;

            ///////////////////////
            // 매입/매출 제목 출력/글자색 처리
            ///////////////////////        
            if (m_BizMode == BizMode.BUY)
            {
                Title = "축산물이력신고관리(매입)";
                // Appending "BUY" or "SALE" gives purchase and sale instances of this screen
                // different names.
                this.Name = this.Name + BizMode.BUY.ToString();
                m_TableName_M = "animal_trace_buy_m";
                m_TableName_D = "animal_trace_buy_d";
                // txtNotify.Text serves as the format string, so a {0} placeholder in it receives
                // the mode word.
                txtNotify.Text = string.Format(txtNotify.Text, "매입");
            }
            else
            {
                Title = "축산물이력신고관리(매출)";
                this.Name = this.Name + BizMode.SALE.ToString();
                m_TableName_M = "animal_trace_sale_m";
                m_TableName_D = "animal_trace_sale_d";
                txtNotify.Text = string.Format(txtNotify.Text, "반출");

                col_ymd.Header = "반출일자";
            }

            // 항상 최종에
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so it has to be read after
            // GetUserConfig.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region 폼 이벤트 처리
        /// <summary>
        /// If shared setup fails, the window closes before it is used.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        // 공통처리
        private bool InitControls()
        {
            // 초기화
            if (!LoadedCommon(m_cfgForm)) return false;

            // 컨트롤
            InitSpread(dataGrid1);

            // Saved values are compared with "True" because SetValue stores bool.ToString();
            // calling the click handler applies the button states and starts a query.
            if (m_cfgForm.GetValue("rdoRptStand", false.ToString()) == true.ToString())
            {
                rdoRptStand.IsChecked = true;
                rdoRptStand_Click(this, null);
            }

            // Checked after the pending state, so if both keys were saved as "True" the reported
            // view's button states are applied last.
            if (m_cfgForm.GetValue("rdoRptTake", false.ToString()) == true.ToString())
            {
                rdoRptTake.IsChecked = true;
                rdoRptTake_Click(this, null);
            }
                    
            // The handler is called directly with null arguments, so column visibility is set and
            // a query runs even when the index was already 0; together with the radio handlers
            // this can query more than once during load.
            cmbType.SelectedIndex = 0;
            cmbType_SelectionChanged(this, null);            

            // 에러처리시 사용할 데이터 테이블 구성
            m_dtTable_Err = new DataTable();
            // Column names and order must match what SetErrDataTable writes: slip midx, slip seq,
            // product name, animal number, part name and the API message.
            DataColumn column = new DataColumn("midx", typeof(int));
            m_dtTable_Err.Columns.Add(column);
            column = new DataColumn("seq", typeof(int));
            m_dtTable_Err.Columns.Add(column);
            column = new DataColumn("pname", typeof(string));
            m_dtTable_Err.Columns.Add(column);
            column = new DataColumn("animal_no", typeof(string));
            m_dtTable_Err.Columns.Add(column);
            column = new DataColumn("part_nm", typeof(string));
            m_dtTable_Err.Columns.Add(column);
            column = new DataColumn("msg", typeof(string));
            m_dtTable_Err.Columns.Add(column);

            return true;
        }

        /// <summary>
        /// Applies the saved grid layout, then number formats: weight uses the configured quantity
        /// decimal count, and the egg count columns use zero decimals.
        /// </summary>
        private void InitSpread(MjDataGrid _grid)
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.NORMAL);

            dataGrid1.SetColumnTypeNumber("weight", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("king_egg", 0, false);
            dataGrid1.SetColumnTypeNumber("special_egg", 0, false);
            dataGrid1.SetColumnTypeNumber("big_egg", 0, false);
            dataGrid1.SetColumnTypeNumber("middle_egg", 0, false);
            dataGrid1.SetColumnTypeNumber("small_egg", 0, false);
            dataGrid1.SetColumnTypeNumber("etc", 0, false);
        }

        /// <summary>
        /// Viewing needs the VIEW_OR_USE right for this type name and mode; without it the window
        /// closes before the date picker gets focus.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 접근권한 체크
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            dtpDate.Focus();
        }

        // 폼이 닫히면서
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {            
            // Saves the form config, including both radio keys, and then the grid layout.
            ClosingCommon(m_cfgForm);

            // 그리드 설정 저장
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Function keys act only without modifier keys; F2 and F4 mark the key as handled, while
        /// F5, F7 and F8 let it keep routing after the click.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:    // 신고 처리.
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnReport);
                        e.Handled = true;
                    }

                    break;

                case Key.F4: // 신고 취소 처리.
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnCancel);
                        e.Handled = true;
                    }

                    break;

                case Key.F5: // 조회
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }

                    break;

                case Key.F7:    // 출력
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }

                    break;

                case Key.F8: // 엑셀                
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }

                    break;
            }
        }
        #endregion

        #region 컨트롤 이벤트 처리

        /// <summary>
        /// Re-queries after every customer lookup, whether or not it succeeded, so the customer
        /// filter is applied at once.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion

        #region 버튼 이벤트

        /// <summary>
        /// Builds one query and binds its result: an outer SELECT numbers each row of an inner
        /// query as mkey, and the inner query takes one of three shapes depending on cmbType
        /// (master/detail for 0 and 1, trade table for 2, egg trade table for 3). The column set
        /// must match the grid columns that cmbType_SelectionChanged shows.
        /// </summary>
        private void RefreshSheet()
        {
            string sQry = string.Empty;
            string sJoin = string.Empty;     //조인
            string sWhere = string.Empty;    //조건
            string sOrderby = string.Empty;  //소팅

            // @RNUM starts at 0 through the cross-joined "(SELECT @RNUM := 0) tmp" added at the
            // end, so mkey counts 1, 2, 3 over the result; it becomes the primary key used to
            // delete rows after a report.
            sQry += " SELECT @RNUM := @RNUM + 1 AS mkey";
            sQry += ", tot.* ";
            sQry += " FROM (";
            // Cattle and pig read a master table m joined to a detail table d, giving one row per
            // detail line keyed by midx and seq.
            if (cmbType.SelectedIndex <= 1)
            {                
                sQry += " SELECT d.midx";
                sQry += ", d.seq";
                sQry += ", DATE_FORMAT(m.ymd, '%Y-%m-%d') AS ymd";
                sQry += ", m.ocode";
                sQry += ", m.ccode";
                sQry += ", CONCAT('[',m.ccode,']',' ',m.corp_nm) as comp_name_real";
                sQry += ", m.scode";
                sQry += ", p.code1 AS pcode1, p.code2 AS pcode2";
                sQry += ", p.name AS pname";
                sQry += ", m.return_yn ";
                sQry += ", m.refno";
                sQry += ", m.totWeight";
                // Lot type 'L' is labelled as a bundle; every other value, including NULL, is
                // labelled as a trace record.
                sQry += ", (CASE d.lot_type WHEN 'L' THEN '묶음' ELSE '이력' END) AS LotTypeNm";
                sQry += ", d.lot_type ";
                sQry += ", d.lot_no";
                sQry += ", d.animal_no";
                sQry += ", d.but_chery_no";
                // 신고시 검색되는 부위코드
                sQry += ", d.part_cd AS reportPartCode";
                sQry += ", CONCAT(ac.cate1_name, ac.cate2_name, ac.name) AS part_nm";
                sQry += ", d.data_created";
                sQry += ", e.name as data_creator";
                sQry += ", m.part_type ";
                sQry += ", (CASE m.part_type WHEN 'T' THEN '지육' ELSE '정육' END ) AS part_type_nm";
                sQry += ", ac.code2 AS part_cd";
                sQry += ", d.data_sended";
                sQry += ", m.place_nm";
                sQry += ", (CASE m.return_yn WHEN 'N' THEN '일반매입' ELSE '반품입고' END) AS returnYnNm";
                sQry += ", m.corp_no";
                sQry += ", m.corp_nm ";
                sQry += ", m.corp_owner_nm";
                sQry += ", m.corp_tel";
                sQry += ", m.corp_Addr";
                sQry += ", d.weight";
                sQry += ", d.grade_cd";                
                // 특이사항
                sQry += ", ao3.name AS PlaceNm";
                sQry += ", d.slip_midx";
                sQry += ", d.slip_seq";

                // Both branches produce type_nm, typeNm and process_no, so the result has the same
                // columns in either mode; only purchase fills the type names and only sale fills
                // process_no.
                if (m_BizMode == BizMode.BUY)
                {
                    sQry += ", m.type_nm";
                    sQry += ", ao2.name AS typeNm";
                    sQry += ", '' as process_no ";

                    sJoin += " LEFT JOIN animal_trace_option AS ao2 ON ao2.code = 'type_nm' AND ao2.num1 > -1 AND ao2.value1 = m.type_nm ";
                    sJoin += " AND ao2.main_code = 0";

                    // The table names are set again here because the chicken and egg branches
                    // replace them with single-table names.
                    m_TableName_M = "animal_trace_buy_m";
                    m_TableName_D = "animal_trace_buy_d";
                }
                else
                {
                    sQry += ", '' as type_nm";
                    sQry += ", '' as typeNm";
                    sQry += ", d.process_no";

                    m_TableName_M = "animal_trace_sale_m";
                    m_TableName_D = "animal_trace_sale_d";
                }

                // Only pig joins the grade option, so for cattle the result has no grade_nm
                // column.
                if (cmbType.SelectedIndex == 1)
                {
                    // 등급
                    sQry += ", ao.name AS grade_nm";
                    sJoin += " LEFT JOIN animal_trace_option AS ao ON ao.code = 'grade_cd' AND ao.num1 > -1 AND ao.value1 = d.grade_cd ";     
                }
                sJoin += " LEFT JOIN animal_trace_option AS ao3 ON ao3.code = 'place_nm' AND ao3.num1 > -1 AND ao3.value1 = m.place_nm ";
                // The place option join also requires value2 to equal the combo index, 0 for
                // cattle or 1 for pig.
                sJoin += string.Format("AND ao3.value2 = {0}", cmbType.SelectedIndex);
                // Both ends of the date range are inclusive 'YYYY-MM-DD' strings compared with the
                // formatted master date.
                sWhere += string.Format(" WHERE Date_format(m.ymd, '%Y-%m-%d') between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                sQry += " FROM ";
                sQry += string.Format("{0} AS m", m_TableName_M);
                sQry += string.Format(" INNER JOIN {0} AS d ON m.midx = d.midx", m_TableName_D);
                sQry += " INNER JOIN product_m AS p ON p.code = m.pcode ";
                sQry += " INNER JOIN animal_category AS ac ON d.part_cd = ac.code";
                sQry += " INNER JOIN customers c ON m.ccode = c.code ";
                sQry += " INNER JOIN employees e ON d.data_creator = e.code ";
                sQry += sJoin;
                sWhere += string.Format(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
                // The pending view selects detail rows with send_yn 'N'; the reported view selects
                // 'Y'.
                sWhere += string.Format(" AND d.send_yn = '{0}'", rdoRptStand.IsChecked == true ? "N" : "Y");
                // animal_type is stored one above the combo index, so index 1 (pig) filters on
                // '2'.
                sWhere += string.Format(" AND p.animal_type = '{0}'", cmbType.SelectedIndex + 1);
                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    // Backslashes and single quotes in the customer code are doubled before the
                    // code is placed inside the quoted literal.
                    sWhere += string.Format(" AND m.ccode = '{0}'", fbCustomers.Code.Replace("\\", "\\\\").Replace("'", "''"));
                }

                sQry += sWhere;
                // Grouping by midx and seq keeps one row per detail line even if a joined option
                // table matches more than once.
                sQry += " GROUP BY d.midx, d.seq";
                sOrderby = " ORDER BY midx, seq ";               
            }
            else
            {
                // Chicken rows come from one trade table per mode, with company data taken from
                // customers and API credentials from offices.
                if (cmbType.SelectedIndex == 2) // 도계
                {
                    sQry += " SELECT m.midx ";
                    sQry += ", DATE_FORMAT(m.dealdate, '%Y-%m-%d') AS ymd";
                    sQry += ", m.ocode";
                    sQry += ", m.ccode";
                    sQry += ", CONCAT('[',m.ccode,']',' ', c.comp_name) as comp_name_real";
                    sQry += ", m.scode";
                    sQry += ", p.code1 AS pcode1, p.code2 AS pcode2";
                    sQry += ", p.name AS pname";
                    sQry += ", m.weight";
                    sQry += ", m.animal_no";
                    sQry += ", CONCAT(ac.cate2_name, ' ', ac.name) AS part_nm";
                    sQry += ", m.data_created";
                    sQry += ", e.name as data_creator";
                    sQry += ", ac.code2 AS part_cd";
                    sQry += ", m.data_sended";
                    sQry += ", c.auth_no ";
                    sQry += ", c.comp_sn as corp_no";
                    sQry += ", c.comp_name as corp_nm ";
                    sQry += ", c.ceo_name as corp_owner_nm";
                    sQry += ", c.telno as corp_tel";
                    sQry += ", c.zipcode";
                    sQry += ", c.addr_m as corp_addr ";
                    sQry += ", c.addr_d";
                    sQry += ", m.qty";
                    // 특이사항
                    sQry += ", ao3.name AS PlaceNm";
                    sQry += ", m.slip_midx";
                    sQry += ", m.slip_seq";
                    // Hyphens are removed from the office business number before it is returned as
                    // animal_office_comp_sn.
                    sQry += ", replace(o.comp_sn, '-', '') as animal_office_comp_sn";
                    sQry += ", o.animal_auto_no_chicken";
                    sQry += ", o.animal_auto_no_egg";
                    sQry += ", m.type_nm";
                    sQry += ", c.corp_type";
                    sQry += ", ac.code2 as part_type";
                    sQry += ", c.place_nm";
                    // 축산물이력제 추가
                    sQry += ", o.animal_trace_id_cattle";
                    sQry += ", o.animal_trace_id_pig";
                    sQry += ", o.animal_trace_id_chicken";
                    sQry += ", o.animal_trace_id_egg";
                    sQry += ", o.animal_trace_pw_cattle";
                    sQry += ", o.animal_trace_pw_pig";
                    sQry += ", o.animal_trace_pw_chicken";
                    sQry += ", o.animal_trace_pw_egg";

                    if (m_BizMode == BizMode.BUY)
                    {
                        sQry += ", ao2.name AS corp_type_nm";
                        sQry += ", ao2.name AS typeNm"; // 매입구분 -> 처리구분
                        // The constant trade_type 261001 is returned in purchase mode and 261002
                        // in sale mode.
                        sQry += ", 261001 AS trade_type";

                        m_TableName_M = "animal_trade_buy";
                        // No detail table is used, so the query below joins only against the
                        // master alias m.
                        m_TableName_D = string.Empty;

                        sJoin += " LEFT JOIN animal_trace_option AS ao2 ON ao2.num1 > -1 AND ao2.value1 = c.corp_type ";
                        sJoin += " AND ao2.main_code = 1";
                    }
                    else
                    {
                        sQry += ", 261002 AS trade_type";

                        m_TableName_M = "animal_trade_sale";
                        m_TableName_D = string.Empty;
                    }

                    // The place label for chicken uses the option code 'place_nm(chicken)' and is
                    // matched on the customer's place_nm.
                    sJoin += " LEFT JOIN animal_trace_option AS ao3 ON ao3.code = 'place_nm(chicken)' AND ao3.num1 > -1 AND ao3.value1 = c.place_nm ";
                }
                else // 알 계란
                {
                    // The egg query returns its date as dealdate rather than ymd and adds the egg
                    // grading, count, shelf-life and delivery columns.
                    sQry += " SELECT m.midx ";
                    sQry += ", DATE_FORMAT(m.dealdate, '%Y-%m-%d') AS dealdate";
                    sQry += ", m.ocode";
                    sQry += ", m.ccode";
                    sQry += ", CONCAT('[',m.ccode,']',' ', c.comp_name) as comp_name_real";
                    sQry += ", m.scode";
                    sQry += ", p.code1 AS pcode1, p.code2 AS pcode2";
                    sQry += ", p.name AS pname";
                    sQry += ", m.animal_no";
                    sQry += ", CONCAT(ac.cate2_name, ' ', ac.name) AS part_nm";
                    sQry += ", m.data_created";
                    sQry += ", e.name as data_creator";
                    sQry += ", ac.code2 AS part_cd";
                    sQry += ", m.data_sended";
                    sQry += ", c.comp_sn";
                    sQry += ", c.comp_name";
                    sQry += ", c.ceo_name";
                    sQry += ", c.telno as corp_tel";
                    sQry += ", c.addr_m";
                    sQry += ", c.auth_no ";
                    sQry += ", ao6.name AS farm_check_nm";
                    sQry += ", c.farm_no";
                    sQry += ", ao.name as grade_nm";
                    // 특이사항
                    sQry += ", ao3.name AS PlaceNm";
                    sQry += ", ao2.name AS corp_type_nm";
                    sQry += ", m.slip_midx";
                    sQry += ", m.slip_seq";
                    sQry += ", ao4.name AS egg_use_nm";
                    sQry += ", DATE_FORMAT(m.spawn_date, '%Y-%m-%d') AS spawn_date";
                    sQry += ", m.king_egg";
                    sQry += ", m.special_egg";
                    sQry += ", m.big_egg";
                    sQry += ", m.middle_egg";
                    sQry += ", m.small_egg";
                    sQry += ", m.etc";
                    sQry += ", m.grade_cd";
                    sQry += ", m.delivery_yn";
                    sQry += ", DATE_FORMAT(m.shelf_life, '%Y-%m-%d') AS shelf_life";
                    sQry += ", ao5.name AS del_way_nm";
                    sQry += ", m.del_etc";
                    sQry += ", replace(o.comp_sn, '-', '') as animal_office_comp_sn";
                    sQry += ", o.animal_auto_no_chicken";
                    sQry += ", o.animal_auto_no_egg";
                    sQry += ", c.corp_type";
                    sQry += ", ac.code2 as part_type";
                    // 축산물이력제 추가
                    sQry += ", o.animal_trace_id_cattle";
                    sQry += ", o.animal_trace_id_pig";
                    sQry += ", o.animal_trace_id_chicken";
                    sQry += ", o.animal_trace_id_egg";
                    sQry += ", o.animal_trace_pw_cattle";
                    sQry += ", o.animal_trace_pw_pig";
                    sQry += ", o.animal_trace_pw_chicken";
                    sQry += ", o.animal_trace_pw_egg";
                    sQry += ", o.animal_farm_id_no_chicken";
                    sQry += ", o.animal_farm_id_no_egg";
                    sQry += ", c.place_nm2 as place_nm";
                    sQry += ", c.hpno";
                    sQry += ", c.telno";
                    sQry += ", m.egg_use";
                    sQry += ", m.del_way";
                    sQry += ", c.farm_check";

                    // The egg rows carry the constant dealtype 309001 in purchase mode and 309002
                    // in sale mode.
                    if (m_BizMode == BizMode.BUY)
                    {
                        m_TableName_M = "animal_egg_trade_buy";
                        sQry += ", 309001 AS dealtype";
                        m_TableName_D = string.Empty;
                    }
                    else
                    {
                        m_TableName_M = "animal_egg_trade_sale";
                        sQry += ", 309002 AS dealtype";
                        m_TableName_D = string.Empty;
                    }

                    // Each option join matches on its own option code plus the stored value;
                    // unlike the others, the grade join has no num1 > -1 condition.
                    sJoin += " LEFT JOIN animal_trace_option AS ao ON ao.code = 'grade' AND ao.value1 = m.grade_cd"; // 마스터 테이블 등급 코드
                    sJoin += " LEFT JOIN animal_trace_option AS ao2 ON ao2.code = 'corp_type' AND ao2.num1 > -1 AND ao2.value1 = c.corp_type "; // 도계 계란.......
                    sJoin += " LEFT JOIN animal_trace_option AS ao3 ON ao3.code = 'cust_type' AND ao3.num1 > -1 AND ao3.value1 = c.place_nm2 "; //계육/ 계란
                    sJoin += " LEFT JOIN animal_trace_option AS ao4 ON ao4.code = 'egg_use' AND ao4.num1 > -1 AND ao4.value1 = m.egg_use "; // 마스터 테이블 용도 코드
                    sJoin += " LEFT JOIN animal_trace_option AS ao5 ON ao5.code = 'del_way' AND ao5.num1 > -1 AND ao5.value1 = m.del_way ";
                    sJoin += " LEFT JOIN animal_trace_option AS ao6 ON ao6.code = 'farm_yn' AND ao6.num1 > -1 AND ao6.value1 = c.farm_check ";
                }
                // Chicken and egg filter on m.dealdate, using the same inclusive string range as
                // the other branch.
                sWhere += string.Format(" WHERE Date_format(m.dealdate, '%Y-%m-%d') between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                sQry += " FROM ";
                sQry += string.Format("{0} AS m", m_TableName_M);

                sQry += " INNER JOIN product_m AS p ON p.code = m.pcode ";
                // Here the category comes from the product's animal_code, whereas cattle and pig
                // take it from the detail row's part_cd.
                sQry += " INNER JOIN animal_category AS ac ON p.animal_code = ac.code";
                sQry += " INNER JOIN customers c ON m.ccode = c.code ";
                sQry += " INNER JOIN employees e ON m.data_creator = e.code ";
                sQry += " INNER JOIN offices o ON m.ocode = o.code ";
                sQry += sJoin;
                sWhere += string.Format(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
                // The sent flag is read from the master row because these tables have no detail
                // level.
                sWhere += string.Format(" AND m.send_yn = '{0}'", rdoRptStand.IsChecked == true ? "N" : "Y");
                sWhere += string.Format(" AND p.animal_type = '{0}'", cmbType.SelectedIndex + 1);
                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    sWhere += string.Format(" AND m.ccode = '{0}'", fbCustomers.Code.Replace("\\", "\\\\").Replace("'", "''"));
                }

                sQry += sWhere;
                // One result row per trade midx.
                sQry += " GROUP BY m.midx";
                sOrderby = " ORDER BY midx";
            }
            // The inner query is wrapped as tot and cross-joined with the one-row variable
            // initialiser, so ordering by midx is applied to the numbered rows.
            sQry += " ) tot, ";
            sQry += "(SELECT @RNUM := 0) tmp ";
            sQry += sOrderby;

            // The previous result is disposed before the new one is fetched.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sQry, true, false);

            // Puts back the screen's own mode in case reporting left it switched.
            m_BizMode = _ucBizMode;

            // When the fetch returns null, the method stops before binding or grouping.
            if (m_dtTable == null) return;

            // The mkey key lets rows be located and deleted by that value later, as ReportImp does
            // after a successful send.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "mkey");
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
            else
            {
                // Non-empty results are grouped by the "[code] name" company label and all groups
                // are expanded.
                this.dataGrid1.Columns["comp_name_real"].GroupIndex = 0;
                this.dataGrid1.ExpandAllGroups();
            }
        }

        // 조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        // 닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // 축사물 이력관리 신고.
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            // Checks that the grid exists and that rows are selected, asks for confirmation, and
            // then sends with _isReport true so ReportImp uses procType "C".
            if (dataGrid1 == null)
            {
                MessageBox.Show(Properties.Resources.Str05649, Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05652, Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("선택한 내역을 신고하시겠습니까?") == MessageBoxResult.No)
            {
                return;
            }

            // Shown in the progress dialog caption as "신고 진행 중...".
            reportTitle = "신고";
            InnerPrn(true, dataGrid1.SelectedItems.Count);
        }

        // 출력
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        // 엑셀
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region 신고 처리

        /// <summary>
        /// Pending view: only reporting is allowed. Both config keys are stored as opposites so
        /// that InitControls restores one view, then the grid is re-queried with send_yn 'N'.
        /// </summary>
        private void rdoRptStand_Click(object sender, RoutedEventArgs e)
        {
            btnReport.IsEnabled = true;
            btnCancel.IsEnabled = false;
            btnPrint.IsEnabled = false;
            // Here the panel background uses BizMode.SALE; Set_Form switches it to the BUY style
            // only when the reported view is checked.
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);

            // IsChecked is a nullable bool, so its text is "True", "False" or empty, which matches
            // the string comparison in InitControls.
            m_cfgForm.SetValue("rdoRptStand", rdoRptStand.IsChecked.ToString());

            if (rdoRptStand.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRptTake", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoRptTake", "True");
            }

            Set_Form();

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Reported view: reporting is disabled and printing enabled, and cancelling is allowed
        /// only for cattle and pig.
        /// </summary>
        private void rdoRptTake_Click(object sender, RoutedEventArgs e)
        {
            btnReport.IsEnabled = false;
            if (cmbType.SelectedIndex <= 1)
            {
                btnCancel.IsEnabled = true;
            }
            else
            {
                btnCancel.IsEnabled = false;
            }
            btnPrint.IsEnabled = true;

            m_cfgForm.SetValue("rdoRptTake", rdoRptTake.IsChecked.ToString());

            if (rdoRptTake.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRptStand", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoRptStand", "True");
            }

            Set_Form();
            // Raising the Click event runs btnQuery_Click just as PerformClick does in the other
            // handlers.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Shows the grid columns that belong to the chosen animal type and mode, enables
        /// cancelling only for cattle and pig, and re-queries. When dataGrid1 is null, the column
        /// and button block is skipped and only the query runs.
        /// </summary>
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dataGrid1 != null)
            {
                if (cmbType.SelectedIndex == 0)
                {
                    dataGrid1.Columns["part_type_nm"].Visible = false;
                    dataGrid1.Columns["typeNm"].Visible = false;
                    dataGrid1.Columns["returnYnNm"].Visible = true;
                    col_weight.Visible = true;
                    col_but_chery_no.Visible = false;
                    col_grade_nm.Visible = false;
                    col_qty.Visible = false;
                    // The typeNm header is set, but the column stays hidden for cattle.
                    dataGrid1.Columns["typeNm"].Header = "매입구분";
                    dataGrid1.Columns["LotTypeNm"].Visible = true;
                    col_lot_no.Visible = true;
                    dataGrid1.Columns["part_nm"].Visible = true;

                    // process_no is shown only in sale mode, matching RefreshSheet, which selects
                    // d.process_no only for sale.
                    if (m_BizMode == BizMode.SALE)
                    {
                        col_process_no.Visible = true;
                    }
                    else
                    {
                        col_process_no.Visible = false;
                    }
                    
                    col_corp_type_nm.Visible = false;
                    col_auth_no.Visible = false;
                    col_farm_check_nm.Visible = false;
                    col_farm_no.Visible = false;
                    col_egg_use_nm.Visible = false;
                    col_spawn_date.Visible = false;
                    col_king_egg.Visible = false;
                    col_special_egg.Visible = false;
                    col_big_egg.Visible = false;
                    col_middle_egg.Visible = false;
                    col_small_egg.Visible = false;
                    col_etc.Visible = false;
                    col_delivery_yn.Visible = false;
                    col_shelf_life.Visible = false;
                    col_del_way_nm.Visible = false;
                    col_del_etc.Visible = false;
                }
                else if (cmbType.SelectedIndex == 1)
                {
                    // Pig adds part type, butchery number and grade; the purchase type column is
                    // shown only in purchase mode, where the query fills typeNm.
                    dataGrid1.Columns["part_type_nm"].Visible = true;
                    dataGrid1.Columns["returnYnNm"].Visible = true;
                    col_weight.Visible = true;
                    col_but_chery_no.Visible = true;
                    col_grade_nm.Visible = true;
                    col_process_no.Visible = false;
                    col_qty.Visible = false;
                    dataGrid1.Columns["typeNm"].Header = "매입구분";
                    dataGrid1.Columns["LotTypeNm"].Visible = true;
                    col_lot_no.Visible = true;
                    dataGrid1.Columns["part_nm"].Visible = true;

                    if (m_BizMode == BizMode.BUY)
                    {
                        dataGrid1.Columns["typeNm"].Visible = true;
                        dataGrid1.Columns["typeNm"].Header = "매입구분";
                    }
                    else
                    {
                        dataGrid1.Columns["typeNm"].Visible = false;
                    }
                    
                    col_corp_type_nm.Visible = false;
                    col_auth_no.Visible = false;
                    col_farm_check_nm.Visible = false;
                    col_farm_no.Visible = false;
                    col_egg_use_nm.Visible = false;
                    col_spawn_date.Visible = false;
                    col_king_egg.Visible = false;
                    col_special_egg.Visible = false;
                    col_big_egg.Visible = false;
                    col_middle_egg.Visible = false;
                    col_small_egg.Visible = false;
                    col_etc.Visible = false;
                    col_delivery_yn.Visible = false;
                    col_shelf_life.Visible = false;
                    col_del_way_nm.Visible = false;
                    col_del_etc.Visible = false;
                }                
                else if (cmbType.SelectedIndex == 2)
                {
                    // Chicken shows quantity and weight, hides the lot and return columns, and in
                    // purchase mode labels typeNm as a processing type because the query fills it
                    // from the corp_type option.
                    dataGrid1.Columns["part_type_nm"].Visible = false;
                    col_but_chery_no.Visible = false;
                    col_grade_nm.Visible = false;
                    col_process_no.Visible = false;
                    dataGrid1.Columns["returnYnNm"].Visible = false;
                    dataGrid1.Columns["LotTypeNm"].Visible = false;
                    col_lot_no.Visible = false;
                    col_qty.Visible = true;
                    col_weight.Visible = true;
                    dataGrid1.Columns["part_nm"].Visible = true;

                    if (m_BizMode == BizMode.BUY)
                    {
                        dataGrid1.Columns["typeNm"].Visible = true;
                        dataGrid1.Columns["typeNm"].Header = "처리구분";
                    }
                    else
                    {
                        dataGrid1.Columns["typeNm"].Visible = false;
                    }
                    
                    col_corp_type_nm.Visible = false;
                    col_auth_no.Visible = false;
                    col_farm_check_nm.Visible = false;
                    col_farm_no.Visible = false;
                    col_egg_use_nm.Visible = false;
                    col_spawn_date.Visible = false;
                    col_king_egg.Visible = false;
                    col_special_egg.Visible = false;
                    col_big_egg.Visible = false;
                    col_middle_egg.Visible = false;
                    col_small_egg.Visible = false;
                    col_etc.Visible = false;
                    col_delivery_yn.Visible = false;
                    col_shelf_life.Visible = false;
                    col_del_way_nm.Visible = false;
                    col_del_etc.Visible = false;
                }
                else
                {
                    // Egg hides weight, part and lot columns and shows the farm, usage, spawn
                    // date, per-size egg counts, shelf life and delivery columns that only the egg
                    // query returns.
                    dataGrid1.Columns["part_type_nm"].Visible = false;
                    col_but_chery_no.Visible = false;
                    col_process_no.Visible = false;
                    dataGrid1.Columns["returnYnNm"].Visible = false;
                    col_qty.Visible = false;
                    dataGrid1.Columns["LotTypeNm"].Visible = false;
                    col_lot_no.Visible = false;
                    dataGrid1.Columns["part_nm"].Visible = false;
                    dataGrid1.Columns["typeNm"].Visible = false;
                    col_weight.Visible = false;
                    col_grade_nm.Visible = true;
                    col_corp_type_nm.Visible = true;
                    col_auth_no.Visible = true;
                    col_farm_check_nm.Visible = true;
                    col_farm_no.Visible = true;
                    col_egg_use_nm.Visible = true;
                    col_spawn_date.Visible = true;
                    col_king_egg.Visible = true;
                    col_special_egg.Visible = true;
                    col_big_egg.Visible = true;
                    col_middle_egg.Visible = true;
                    col_small_egg.Visible = true;
                    col_etc.Visible = true;
                    col_delivery_yn.Visible = true;
                    col_shelf_life.Visible = true;
                    col_del_way_nm.Visible = true;
                    col_del_etc.Visible = true;
                }

                // 버튼처리
                if (cmbType.SelectedIndex <= 1)
                {
                    btnCancel.IsEnabled = true;
                }
                else
                {
                    btnCancel.IsEnabled = false;
                }
            }

            // Every type change re-queries, because each type reads different tables.
            ControlsUtil.PerformClick(btnQuery);
        }

        #region 사업장 데이타 얻기
        /// <summary>
        /// Reads the logged-in office's sale categories, trace IDs, keys and related numbers for
        /// the API calls; returns null when the query fails or the office code does not match
        /// exactly one row.
        /// </summary>
        private DataRow officeInfoSearch(int _oCode)
        {
            string sQry = string.Empty;
            DataTable dt = null;
            DataRow dr = null;

            sQry     = " SELECT animal_sale_category_cattle";
            sQry += " , animal_sale_category_pig";
            sQry += ", animal_trace_id_cattle";
            sQry += ", animal_trace_id_pig";
            sQry += ", animal_trace_id_chicken";
            sQry += ", animal_trace_id_egg";
            sQry += ", animal_trace_pw_cattle";
            sQry += ", animal_trace_pw_pig";
            sQry += ", animal_trace_pw_chicken";
            sQry += ", animal_trace_pw_egg";
            sQry += ", animal_auto_no_chicken";
            sQry += ", animal_auto_no_egg";
            sQry += ", animal_farm_id_no_chicken";
            sQry += ", animal_farm_id_no_egg";
            sQry += ", animal_type";
            sQry += ", comp_sn";
            sQry += ", animal_sysid_cattle";
            sQry += ", animal_bplcmanageno_cattle";
            sQry += ", animal_sysid_pig";
            sQry += ", animal_bplcmanageno_pig";
            sQry += " FROM offices ";
            // The integer office code is formatted straight into the WHERE clause.
            sQry += string.Format(" WHERE code = {0}", _oCode);
            dt = GVar.Db.GetDataTable(sQry, true, true);

            if (dt == null)
                return null;

            // Zero or several matching rows leave dr null, and the caller treats that like a
            // missing office.
            if (dt.Rows.Count == 1)
            {
                dr = dt.Rows[0];
            }

            return dr;
        }
        #endregion

        /// <summary>
        /// Runs one report or cancel pass with a wait cursor and shows the outcome. _sCount is the
        /// number of selected rows, and the return value is the flag that ReportImp passes back.
        /// </summary>
        private bool InnerPrn(bool _isReport, int _sCount)
        {
            this.Cursor = Cursors.Wait;
            bool isSend = false;

            int iUpdateRow = 0;
            int iErrUpdateRow = 0;
            // Cleared so errors from an earlier pass do not appear in this pass's dialog.
            m_dtTable_Err.Clear();

            // ReportImp also returns false when the office row is missing or a row fails
            // validation; the count shown is then failCount, which can be 0.
            if (!ReportImp(_isReport, out iUpdateRow, out iErrUpdateRow))
            {
                isSend = false;
                FloatMsg.Show(string.Format("신고건수 {0}건 중 {1}건 실패하였습니다.", _sCount, iErrUpdateRow), this, false, 5000);
            }

            // 연동 실패시 별도 창으로 표시
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    // Example: 5 rows selected and a 2-row batch rejected gives the summary "처리대상
                    // 5건 중 3건 성공" above the error list.
                    ShowErrDataTable("※ 처리대상 " + _sCount.ToString() + "건 중 " + iUpdateRow.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + _sCount.ToString() + "건 중 " + iUpdateRow.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                isSend = true;

                string sReportStr = string.Empty;

                // 연동 성공
                if (rdoRptStand.IsChecked == true)
                {
                    sReportStr = "신고완료";
                }
                else
                {
                    sReportStr = "신고취소처리";
                }

                // Full success only when every selected row was counted as sent.
                if (_sCount == iUpdateRow)
                {
                    FloatMsg.Show("※ 정상적으로 " + sReportStr + " 되었습니다.", this, false, 5000);
                }
                else
                {
                    FloatMsg.Show(string.Format("※ 신고건수 {0}건 중 {1}건 실패하였습니다.", _sCount, iErrUpdateRow), this, false, 5000);
                }
            }

            this.Cursor = Cursors.Arrow;

            return isSend;
        }

        /// <summary>
        /// Sends the selected rows batch by batch. It picks the endpoint and credentials per animal
        /// type, copies the selection into cntTable to count rows per midx, and walks the rows
        /// building the payload. When the rows seen for the current midx reach that midx's count,
        /// it calls the API, marks the rows in the database and deletes them from the grid, or
        /// records an error. sccCount and failCount add whole batch counts; the return value is the
        /// result of the last batch handled.
        /// </summary>
        private bool ReportImp(bool _isReport, out int sccCount, out int failCount)
        {
            bool isSend = false;
            sccCount = 0;
            failCount = 0;

            // One table helper serves every animal type: the return check, validation and success
            // update.
            AnimalTraceBuyTable m_dbBuy = new AnimalTraceBuyTable(GVar.Db);
            AnimalSendApi itmApi = new AnimalSendApi();
            AnimalSendApi.Root mstRoot = new AnimalSendApi.Root();
            List<AnimalSendApi.Root> mstRootLst = new List<AnimalSendApi.Root>();

            // 부위일 경우
            mstRoot.inItem = new List<object>();
            mstRoot.outItem = new List<object>();

            // 묶음일 경우
            dynamic itmRoot = new AnimalSendApi.Carcass();

            // 도계
            AnimalSendApi.Root_Chicken mstChickenRoot = new AnimalSendApi.Root_Chicken();
            // A single item object is reused for every chicken or egg row.
            AnimalSendApi.Item_Chicken itmChickenRoot = new AnimalSendApi.Item_Chicken();

            // The loop at the end walks this copy while sent rows are being deleted from the bound
            // table.
            List<DataRowView> drList = dataGrid1.SelectedItems.OfType<DataRowView>().ToList();
            DataRow officeRow = null;
            // 현재 로그인 한 사업장 정보가 유효하지 않을 경우
            officeRow = officeInfoSearch(GVar.LoginUser.OfficeCode);
            if (officeRow == null)
            {
                MessageBox.Show("현재 로그인 한 사업장 정보를 확인해주십시오");
                return isSend;
            }

            ProgressDialog pg = new ProgressDialog();
            int m_midx = 0;
            int cCount = 0;
            DataTable cntTable = null;

            // 도계가 아닐때
            if (cmbType.SelectedIndex >= 0 && cmbType.SelectedIndex <= 1)
            {
                if (cmbType.SelectedIndex == 0)
                {
                    itmApi.groupCode = "C";

                    // The category is compared as text: "0" selects the process upload endpoint,
                    // and any other value, including empty, selects the market endpoint.
                    if (officeRow["animal_sale_category_cattle"].ToString() == "0")
                    {
                        itmApi.URL = "https://api.mtrace.go.kr/rest/cattle/process/uploadProcessDist";
                    }
                    else
                    {
                        itmApi.URL = "https://api.mtrace.go.kr/rest/cattle/market/uploadMarketDist";
                    }

                    itmApi.userID = officeRow["animal_trace_id_cattle"].ToString();
                    itmApi.apiKey = officeRow["animal_trace_pw_cattle"].ToString();
                }
                else
                {
                    itmApi.groupCode = "P";

                    if (officeRow["animal_sale_category_pig"].ToString() == "0")
                    {
                        itmApi.URL = "https://api.mtrace.go.kr/rest/pig/process/uploadProcessDist";
                    }
                    else
                    {
                        itmApi.URL = "https://api.mtrace.go.kr/rest/pig/market/uploadMarketDist";
                    }

                    itmApi.userID = officeRow["animal_trace_id_pig"].ToString();
                    itmApi.apiKey = officeRow["animal_trace_pw_pig"].ToString();
                }

                itmApi.CallType = "T";
                itmApi.procType = _isReport ? "C" : "D"; // 신고(업로드) : C, 신고취소(삭제) : D

                // Cattle sends only an info dictionary; pig also sends a list of parts.
                if (cmbType.SelectedIndex == 0)
                {
                    itmRoot.info = new Dictionary<string, string>();
                }
                else
                {
                    itmRoot.info = new Dictionary<string, string>();
                    itmRoot.part = new List<AnimalSendApi.PigitemPart>();
                }
            }
            else if (cmbType.SelectedIndex == 2 || cmbType.SelectedIndex == 3)
            {

                // 도계일 경우
                string serviceKey = string.Empty;

                if (cmbType.SelectedIndex == 2)
                {
                    serviceKey = "addTrade";
                    mstChickenRoot.userId = officeRow["animal_trace_id_chicken"].ToString();
                    mstChickenRoot.apiKey = officeRow["animal_trace_pw_chicken"].ToString();
                }
                else
                {
                    serviceKey = "addEggTrade";
                    mstChickenRoot.userId = officeRow["animal_trace_id_egg"].ToString();
                    mstChickenRoot.apiKey = officeRow["animal_trace_pw_egg"].ToString();
                }

                mstChickenRoot.serviceKey = serviceKey;
                mstChickenRoot.item = new List<AnimalSendApi.Item_Chicken>();
            }

            // Clone copies only the schema, so cntTable holds just the selected rows and the
            // counts reflect the selection, not the whole grid.
            cntTable = ((DataTable)dataGrid1.ItemsSource).Clone();

            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                cntTable.ImportRow(dr.Row);
            }
            cntTable.AcceptChanges();

            // Example: selected rows with midx 7, 7 and 9 give the rows (7, 2) and (9, 1), with
            // the summed weight for types below 4; midx becomes the key for Rows.Find.
            cntTable = this.GetGroupByCount(cntTable, cmbType.SelectedIndex + 1);
            cntTable.PrimaryKey = new DataColumn[] { cntTable.Columns["midx"] };

            // The progress maximum is the number of selected rows, and each row advances it by
            // one.
            pg.Show(Application.Current.MainWindow, string.Format("{0} 진행 중...", reportTitle), drList.Count);

            string sSeq = string.Empty;
            string sMkey = string.Empty;

            foreach (DataRowView row in drList)
            {
                // Reset each time because the previous row may have switched it.
                m_BizMode = _ucBizMode;

                string sMsgStr = string.Empty;
                double weightSum = 0.0;

                DataRow rw = row.Row;

                // 리턴구분을 봐서 
                if (cmbType.SelectedIndex < 2)
                {
                    if (m_dbBuy.IsReturnYn(row, m_BizMode) == "BUY")
                    {
                        m_BizMode = BizMode.BUY;
                    }
                    else
                    {
                        m_BizMode = BizMode.SALE;
                    }
                }

                // 신고가능한 데이터 체크
                if (m_dbBuy.IsValidReport(row, _isReport, m_BizMode, cmbType.SelectedIndex + 1) == false)
                {
                    pg.Close();
                    m_BizMode = _ucBizMode;
                    return false;
                }

                // A value of 0 means no batch has started yet, so the first row sets it.
                if (m_midx == 0) m_midx = Convert.ToInt32(rw["midx"]);

                // Only pig continues a batch here: rows with the current midx add their part, and
                // the info block is filled once with the batch weight from cntTable. Every other
                // type takes the else branch for each row.
                if (m_midx == Convert.ToInt32(rw["midx"]) && cmbType.SelectedIndex == 1)
                {
                    // 동일 묶음 등급별 투락 합계구하기
                    if (itmRoot.info.Count == 0)
                    {
                        // Example: parts weighing 10.5 and 20 in midx 7 make totWeight 30.5 before
                        // the master data is built.
                        rw["totWeight"] = cntTable.Rows.Find(m_midx)["totWeight"];
                        itmRoot.info = itmApi.GetInputPigMstData(itmRoot.info, rw, m_BizMode);
                    }

                    itmRoot.part.Add(itmApi.GetInputPigItmData(rw, m_BizMode));
                }
                else
                {
                    //에러항목 보여주기위해 초기화
                    cCount = 0;
                    sSeq = string.Empty;
                    sMkey = string.Empty;

                    m_midx = Convert.ToInt32(rw["midx"]); // 전표의 시작 번호 임시 저장용.

                    if (cmbType.SelectedIndex == 0)
                    {
                        // The weight is parsed from its text and written back as a double before
                        // the cattle data is built.
                        weightSum = Convert.ToDouble(rw["weight"].ToString());
                        rw["weight"] = weightSum;

                        itmRoot.info = itmApi.GetInputCowItmData(itmRoot.info, rw, m_BizMode); // 소 일때.
                    }
                    else if (cmbType.SelectedIndex == 1)
                    {
                        itmRoot.info = itmApi.GetInputPigMstData(itmRoot.info, rw, m_BizMode);
                        itmRoot.part.Add(itmApi.GetInputPigItmData(rw, m_BizMode)); // 돼지 일때
                    }
                    else if (cmbType.SelectedIndex == 2)
                    {
                        // The list holds a reference to the shared item, so assigning TransParam
                        // after Add still changes the item that will be sent.
                        mstChickenRoot.item.Add(itmChickenRoot);
                        itmChickenRoot.TransParam = itmApi.GetInputChickenItmData(rw, m_BizMode); // 닭일때
                    }
                    else
                    {
                        mstChickenRoot.item.Add(itmChickenRoot);
                        itmChickenRoot.TransParam = itmApi.GetInputEggItmData(rw, m_BizMode); // 계란 일때
                    }
                }

                if (cmbType.SelectedIndex < 2)
                {
                    // Detail seq numbers are collected only for cattle and pig, each with a
                    // leading comma, for example ",3,4", and passed to successUpdate as built.
                    sSeq += string.Format(",{0}", row["seq"].ToString()); // 상세 일련번호            
                }
                // Grid keys are gathered for every type so that the batch's rows can be removed
                // after a successful update.
                sMkey += string.Format(",{0}", row.Row["mkey"].ToString()); // 마스터 번호

                cCount++; // 연동 시킬 건수 체크
                pg.Increase();

                // The batch is complete when the number of rows processed equals the group count
                // for m_midx, compared as text; for example midx 9 with count "1" is sent right
                // after its only row.
                DataRow dr = cntTable.Rows.Find(m_midx);
                if (dr != null && dr["count"].ToString() == cCount.ToString())
                {
                    // Credentials and call and process types are copied into the trace root for
                    // cattle and pig; chicken and egg carry their own credentials in
                    // mstChickenRoot.
                    mstRoot.userId = itmApi.userID;
                    mstRoot.apiKey = itmApi.apiKey;
                    mstRoot.callType = itmApi.CallType;
                    mstRoot.procType = itmApi.procType;

                    if (cmbType.SelectedIndex < 2)
                    {
                        if (m_BizMode == BizMode.BUY)
                        {
                            mstRoot.inItem.Add(itmRoot);
                        }
                        else
                        {
                            mstRoot.outItem.Add(itmRoot);
                        }

                        mstRootLst.Add(mstRoot);
                        isSend = itmApi.CallApi(rw, out sMsgStr, mstRootLst, BizMode.BUY);
                    }
                    else
                    {
                        isSend = itmApi.CallApi_c(rw, out sMsgStr, mstChickenRoot);
                    }

                    // 연동 성공시
                    if (isSend == true)
                    {
                        // The whole group count is added as sent, then the rows are marked sent
                        // using the current row's midx and the collected seq list.
                        sccCount += Convert.ToInt32(dr["count"]);
                        isSend = m_dbBuy.successUpdate(m_BizMode, row["midx"].ToString(), sSeq, _isReport, cmbType.SelectedIndex + 1);
                        if (isSend == true)
                        {
                            // The leading comma is removed before splitting, so ",4,5" gives the
                            // keys "4" and "5"; each is deleted from the table that the grid is
                            // bound to.
                            string[] array = sMkey.Substring(1).Split(',');
                            for (int i1 = 0; i1 < array.Length; i1++)
                            {
                                GVar.Db.DataRowDelete(rw.Table, array[i1]);
                            }
                        }
                    }
                    else
                    {
                        // A failed batch counts all of its rows, but only one error row is
                        // written, taken from the batch's last row.
                        failCount += Convert.ToInt32(dr["count"]);
                        SetErrDataTable(rw, sMsgStr);
                    }

                    // The payload containers are emptied after every send so the next batch starts
                    // empty, because itmRoot, mstRoot and mstChickenRoot are reused.
                    if (cmbType.SelectedIndex < 2)
                    {
                        if (itmRoot.info != null)
                        {
                            itmRoot.info.Clear();
                        }

                        if (cmbType.SelectedIndex == 1)
                        {
                            if (itmRoot.part != null)
                            {
                                itmRoot.part.Clear();
                            }
                        }

                        if (m_BizMode == BizMode.BUY)
                        {
                            mstRoot.inItem.Clear();
                        }
                        else
                        {
                            mstRoot.outItem.Clear();
                        }

                        mstRootLst.Clear();
                    }
                    else
                    {
                        if (mstChickenRoot.item != null)
                            mstChickenRoot.item.Clear();
                    }
                }
            }

            // The dialog is closed and the mode restored on the normal path, as on the validation
            // exit above.
            pg.Close();
            m_BizMode = _ucBizMode;

            return isSend;
        }

        /// <summary>
        /// The reported view shows the sent-time column and applies the BUY panel background; the
        /// pending view only hides that column and keeps the background set by its caller.
        /// </summary>
        private void Set_Form()
        {
            if (rdoRptTake.IsChecked == true)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                col_data_sended.Visible = true;
            }
            else
            {
                col_data_sended.Visible = false;
            }
        }

        // 신고취소
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1 == null)
            {
                MessageBox.Show(Properties.Resources.Str05649, Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05652, Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("선택한 내역을 신고취소하시겠습니까?") == MessageBoxResult.No)
            {
                return;
            }

            // Cancelling uses the same pass with _isReport false, so procType becomes "D" and
            // successUpdate receives false.
            reportTitle = "신고 취소";
            InnerPrn(false, dataGrid1.SelectedItems.Count);
        }

        /// <summary>
        /// Counts the rows per midx and, for animal types below 4 (cattle, pig, chicken), also sums
        /// weight; egg rows get only a count. The columns are added without a type, so they hold
        /// strings, which is why ReportImp compares count as text.
        /// </summary>
        private DataTable GetGroupByCount(DataTable dt, int _animaltype)
        {
            DataTable dt2 = new DataTable();
            dt2.Columns.Add("midx");
            dt2.Columns.Add("count");

            // count(*) group by midx   --> count(*), sum(weight) group by midx;
            if (_animaltype < 4)
            {
                dt2.Columns.Add("totWeight");
                // Field<int>("midx") and Field<double>("weight") require the source columns to
                // hold those types; the query returns weight for the first three types but not for
                // egg, which is why egg skips the sum.
                var group = from tab in dt.AsEnumerable()
                            group tab by tab.Field<int>("midx") into grp
                            select new
                            {
                                midx = grp.Key,
                                count = grp.Count(),
                                totWeight = grp.Sum(dr => dr.Field<double>("weight"))
                            };

                if (group != null)
                {
                    dt2.Rows.Clear();
                    foreach (var g in group)
                    {
                        DataRow newRow = dt2.NewRow();
                        newRow["midx"] = g.midx;
                        newRow["count"] = g.count;
                        newRow["totWeight"] = g.totWeight;
                        dt2.Rows.Add(newRow);
                    }
                }
            }
            else
            {
                var group = from tab in dt.AsEnumerable()
                            group tab by tab.Field<int>("midx") into grp
                            select new
                            {
                                midx = grp.Key,
                                count = grp.Count()
                            };

                if (group != null)
                {
                    dt2.Rows.Clear();
                    foreach (var g in group)
                    {
                        DataRow newRow = dt2.NewRow();
                        newRow["midx"] = g.midx;
                        newRow["count"] = g.count;
                        dt2.Rows.Add(newRow);
                    }
                }
            }

            return dt2;
        }

        /// <summary>
        /// Records one failed batch for the error dialog, using the slip numbers (slip_midx,
        /// slip_seq) rather than the trace midx, together with the API message.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();

            nRow["midx"] = _nRow["slip_midx"].ToString();
            nRow["seq"] = _nRow["slip_seq"].ToString();
            nRow["pname"] = _nRow["pname"].ToString();
            nRow["animal_no"] = _nRow["animal_no"].ToString();
            nRow["part_nm"] = _nRow["part_nm"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// Opens a modal dialog owned by this window's Owner, showing the collected error rows
        /// under the summary line.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            AnimalTraceErrDialog aErrDlg = new AnimalTraceErrDialog();

            aErrDlg.m_dtTable = m_dtTable_Err;
            aErrDlg.m_TotalMsg = _sMsg;
            aErrDlg.Owner = Owner;

            aErrDlg.ShowDialog();
        }
        #endregion
    }
}
