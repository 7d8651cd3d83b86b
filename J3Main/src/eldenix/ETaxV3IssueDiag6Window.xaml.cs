namespace J3Main.eldenix
{
    using MjLib;
    using MjWpfControls;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// 세금계산서 발행 후 결과 보여줌
    /// </summary>
    public partial class ETaxV3IssueDiag6Window : Window
    {
        private IConfigManager m_cfgForm; //그리드 설정 및 표시
        private IConfigManager m_cfgGrid; //그리드 설정 및 표시
        private DataTable m_dtTable;
        private DataTable[] m_TempTable;
        private DataTable m_MsgTable;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="_m_TempTable">신청 Midx</param>
        /// <param name="_m_MsgTable">메시지 테이블</param>
        public ETaxV3IssueDiag6Window(DataTable[] _m_TempTable, DataTable _m_MsgTable)
        {
            this.InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);    // 그리드 설정 및 표시
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());    // 그리드 설정 및 표시
            m_TempTable = _m_TempTable;
            m_MsgTable = _m_MsgTable;
        }

        /// <summary>
        /// 시스템 초기 오픈
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 시스템 시작정보 셋팅 및 이벤트 헨들러 연결
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                // Common setup failed, so the window closes before the grid is built or the data
                // is loaded.
                this.Close();
                return;
            }

            // Only the exact value "1" marks the test server; a missing key falls back to "0".
            if (GVar.ConfigPC.GetValue("기능제한_세금계산서테스트서버사용", "0") == "1")
            {
                this.Title += "_Test Server";
            }

            // The grid style is applied first, then the table is built, and the source is bound
            // last.
            this.InitSpread();
            this.LoadDataTable();
            this.RefreshSheet();
        }

        /// <summary>
        /// 그리드 헤더 설정
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid1.SetRowHeight(80);
        }

        // 이벤트 헨들러들 //////////////////////////////////////////////////////////////////////////
        #region 이벤트 헨들러들

        /// <summary>
        /// 시스템 종료시 필요한 로직
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // The grid layout is saved on every close, including a close caused by failed setup.
            dataGrid1.MjSaveLayout();
        }

        #endregion

        // 데이터테이블 관련 로직, 스프레드셋 셀 조작 로직 /////////////////////////////////////////
        #region 데이터테이블 관련 로직, 스프레드셋 셀 조작 로직

        /// <summary>
        /// 데이터테이블 로드
        /// </summary>
        private void LoadDataTable()
        {
            int Lii;
            string Lstr = string.Empty;
            DataRow LdrTemp = null;

            Lstr = "select '' as  midx, '' as name, '' as msg";

            m_dtTable = GVar.Db.GetDataTable(Lstr);
            // The query only supplies the midx, name and msg column layout; its single empty row
            // is dropped so the grid starts with failures only.
            m_dtTable.Rows.RemoveAt(0);

            for (Lii = 0; Lii < m_MsgTable.Rows.Count; Lii++)
            {
                LdrTemp = m_MsgTable.Rows[Lii];


                // Only rows whose pubyn parses to 0 are listed. A non-numeric or empty pubyn
                // throws here and stops the load.
                if (int.Parse(LdrTemp["pubyn"].ToString()) == 0)
                {
                    DataRow LdrRow = m_dtTable.NewRow();
                    // m_TempTable is matched to m_MsgTable by index, so both must be in the same
                    // order and m_TempTable needs at least as many entries. Only the first row of
                    // each table is read.
                    LdrRow["midx"] = m_TempTable[Lii].Rows[0]["midx"].ToString();
                    LdrRow["msg"] = LdrTemp["msg"].ToString();
                    LdrRow["name"] = m_TempTable[Lii].Rows[0]["c_comp_name"].ToString();
                    m_dtTable.Rows.Add(LdrRow);
                }
            }
            // Accepting changes marks the added rows as unchanged before they are bound to the
            // grid.
            m_dtTable.AcceptChanges();
        }

        // 범위 셀 조작 로직 ////////////////////////////////////////////////////////////////////////
        #region 범위 셀 조작 로직
        /// <summary>
        /// 화면 새로고침
        /// </summary>
        private void RefreshSheet()
        {
            dataGrid1.ItemsSource = m_dtTable;
        }

        #endregion

        #endregion

        /// <summary>
        /// 선택
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            this.DialogResult = true;
        }
    }
}
