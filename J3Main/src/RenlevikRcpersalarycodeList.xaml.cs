/*
 * Lets the user search the medical_device_price_list table and pick one row, handing back its
 * rcpersalarycode and before/after adtstadd and mxcprc values through public string fields. The
 * constructor upper-cases the given brand name and loads the user's form, grid and find settings.
 * Window_Loaded puts that name in the search box, registers three searchable columns and runs a
 * first query through LoadDataTable. F5 or the query button repeat that query, and Enter or the
 * select button copy the focused row into the result fields and set DialogResult to true.
 */
using System;
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using ArgumentNullException = System.ArgumentNullException;
using Exception = System.Exception;
using Task = System.Threading.Tasks.Task;
using ControlsUtil = J3Main.Modules.ControlsUtil;
using J3Main.BaseClasses;

namespace J3Main {
    /// <summary>
    /// RenlevikRcpersalarycodeList.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikRcpersalarycodeList : Window {

        #region 멤버필드
        /// <summary>
        /// DB 오브젝트
        /// </summary>      
        private SaleDetTable m_dbObject;
        /// <summary>
        /// 데이터 테이블
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// 폼 설정 매니저
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// 그리드 설정 매니저
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// 찾기 설정 윈도우
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Upper-cased brand name from the constructor; Window_Loaded uses it as the initial search
        /// text.
        /// </summary>
        private String m_brandname;

		/// <summary>
		/// Result fields filled by btnSelect_Click from the same-named columns as text; they stay
		/// null until a row is selected.
		/// </summary>
		public string resultrcpersalarycode;
		public string resultbeforeadtstadd;
		public string resultbeforemxcprc;
		public string resultadtstadd;
		public string resultmxcprc;

		#endregion

		/// <summary>
		/// Holds ModRenlevik.Instance, the module's shared instance.
		/// </summary>
		public ModRenlevik m_modmdeq;

        public BizMode BizType { get; set; }

		#region 생성자 RenlevikRcpersalarycodeList(string _brandname)
		/// <summary>
		/// 생성자
		/// </summary>
		public RenlevikRcpersalarycodeList(String _brandname) {
			InitializeComponent();

			// 멤버데이터 초기화
			m_dbObject = new SaleDetTable(GVar.Db, BizType);
			// The form settings are keyed by this class name, and the grid and find settings are
			// keyed from the form settings' ID, so each window keeps its own stored layout and
			// search choices.
			m_cfgForm = GMod.GetUserConfig(GetType().Name);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            
            // A null brand name throws here, because ToUpper is called on it.
            m_brandname = _brandname.ToUpper();

            m_modmdeq = ModRenlevik.Instance;
        }
        #endregion


        #region Window_Loaded()
        /// <summary>
        /// Window_Loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            //권한에 따른 사용기능 설정
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                // If the common permission check fails, the window closes before the grid is
                // styled or any query runs.
                Close();
                return;
            }

            // Seeding the search box means the first LoadDataTable call searches by the brand name
            // without the user typing anything.
            txtFind.Text = m_brandname;

            // Grid 초기화
            dataGrid1.SetMjStyle(
                m_cfgGrid          // 설정 정보
                , this // 부모 폼
                , MjDataGrid.MjDataGridStyle.VIEW
            );

			// 찾기 설정 초기화

			m_FindSetupWindow.AddA("rcpersalarycode", "보험코드", FindSetupWindow.OperatorType.LIKE, true);
			// The UDI-DI column is matched with LIKE, like the insurance code column.
			m_FindSetupWindow.AddA("udi_di", "고유식별자(UDI-DI)", FindSetupWindow.OperatorType.LIKE, true);
			// Brand name uses EQUAL rather than LIKE, so a search on it must match the whole
			// stored value.
			m_FindSetupWindow.AddA("brandname", "제품명", FindSetupWindow.OperatorType.EQUAL, true);

			// Restores which columns the user last selected, which sets SelCount and so decides
			// whether LoadDataTable queries at all.
			m_FindSetupWindow.LoadRecentSetting();
			// Gives the find-setup window the same owner as this window.
			m_FindSetupWindow.Owner = Owner;

			// 모듈 초기화

			InitSpread();
			// If no query is made or the query returns no table, the grid stays empty but the
			// window stays open.
			LoadDataTable();

			// 전표리스트 출력
			if (!RefreshData()) {
                // RefreshData returns true in every case, so the window stays open at this point.
                Close();
                return;
            }
        }
        #endregion

        #region Window_Closing()
        /// <summary>
        /// 폼 닫기
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // The find-setup window is a separate window held in a field, so it is closed here
            // along with this one.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Grid column layout is saved after the common closing step has stored the form
            // settings.
            dataGrid1.MjSaveLayout();
        }


		#endregion

		#region InitSpread()
		/// <summary>
		/// 폼의 스프레드 초기화
		/// </summary>
		private void InitSpread() {
            // Both price columns are shown with the configured number of price decimal places.
            dataGrid1.SetColumnTypeNumber("mxcprc", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("beforemxcprc", GVar.ConfigDB.OptPriceDecNum);

            InitControl();
		}
		#endregion
		#region InitControl()
		/// <summary>
		/// 폼의 컨트롤 초기화
		/// </summary>
		private void InitControl() {
		}
		#endregion
		#region Window_PreviewKeyDown()
		/// <summary>
		/// Preview Key Down 이벤트
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
			// F5 : 새로고침
			if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                // F5 without modifiers goes through the query button, so it runs the same
                // LoadDataTable path as a click.
                ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}
        #endregion
        private void Window_ContentRendered(object sender, EventArgs e) {
        }

        #region LoadDataTable()
        /// <summary>
        /// 데이터 테이블 가져오기
        /// </summary>
        private bool LoadDataTable() {
            String sql = String.Empty;
            String sif = String.Empty;
            // The query runs only with non-empty search text and at least one selected column.
            // Otherwise m_dtTable keeps its last value, which is null before any successful query.
            if (txtFind.Text != String.Empty && m_FindSetupWindow.SelCount() > 0) {

                // The condition text from GetSQL for the selected columns and search text is
                // appended directly after WHERE.
                sql = "SELECT * FROM medical_device_price_list AS p WHERE";
                sql += m_FindSetupWindow.GetSQL(txtFind.Text);
						
				m_dtTable = GVar.Db.GetDataTable(sql);
            }

            // When no table is available the method returns false and the grid keeps its current
            // source.
            if (m_dtTable == null)
                return false;

            dataGrid1.ItemsSource = m_dtTable;
            return true;
        }
        #endregion

        #region RefreshData()
        /// <summary>
        /// 데이터 새로고침
        /// </summary>
        private bool RefreshData() {
            return true;
        }
        #endregion


        #region txtFind_KeyDown()
        /// <summary>
        /// KeyDown 이벤트
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e) {
            // Enter in the search box selects the focused row rather than re-running the query.
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnSelect);
                e.Handled = true;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            LoadDataTable();
        }
        #endregion


        #region btnClose_Click() 닫기
        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }
        #endregion
        #region btnFindSetup_Click() 찾기 설정
        /// <summary>
        /// 찾기 설정 버튼 클릭
        /// </summary>
        private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        #endregion
        #region btnSelect_Click() 선택
        /// <summary>
        /// 선택
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e) {

            // The grid is bound to a DataTable, so its rows come back as DataRowView. The cast
            // gives null when no data row is focused.
            DataRowView row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            if (row == null) 
                return;

            // A DBNull cell becomes an empty string through ToString, so each result field is
            // non-null after a selection.
            resultrcpersalarycode = row["rcpersalarycode"].ToString();
            resultbeforeadtstadd = row["beforeadtstadd"].ToString();
            resultbeforemxcprc = row["beforemxcprc"].ToString();
            resultadtstadd = row["adtstadd"].ToString();
            resultmxcprc = row["mxcprc"].ToString();

            // Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog
            // return true.
            DialogResult = true;
        }
		#endregion
    }
}
