using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main {
    public partial class ProductCategoryOrderTimeWindow : Window {
        #region 클래스 변수
        private DataTable m_dtTable = null;
        private J3Main.DbObject.ProductCategoryOrderTimeTable m_dbObject = null;
        private IConfigManager m_cfgForm = null;                                    // form 에 해당되는 config manager
        private IConfigManager m_cfgGrid = null;                                    // grid 에 해당되는 config manager
        #endregion

        public ProductCategoryOrderTimeWindow() {
            this.InitializeComponent();

            // 유저 설정파일 초기설정
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);            // form 에 해당되는 config manager
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());                                      // grid 에 해당되는 config manager

            // 오브젝트 생성
            m_dbObject = new J3Main.DbObject.ProductCategoryOrderTimeTable(GVar.Db);
        }

        #region 윈도우 이벤트

        // 윈도우 로드 이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // 윈도우 로드 공통 작업을 수행함
            if(!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                this.Close();
                return;
            }

            // Grid 스타일 설정
            this.InitSpread();
        }

        // 스프레드 초기화 설정
        private void InitSpread() {
            // Grid 스타일 설정
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL | MjDataGrid.MjDataGridStyle.VIEW);
        }

        // 컨텐츠 랜더링 끝나 이벤트
        private void Window_ContentRendered(object sender, EventArgs e) {
            this.Search_Grid();
        }

        // 윈도우닫힘 이벤트
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // 윈도우 닫힘 공통 작업을 수행함
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();                                       // Grid 레이아웃 저장
        }

        // 윈도우에서 키보드 눌림
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Escape is handled only with no modifier keys held, so key combinations that use Esc
            // still reach the grid.
            if(e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(this.btnClose);
                e.Handled = true;
            }
        }
        #endregion

        #region 버튼 클릭 - 닫기
        // 닫기 누름
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }
        #endregion

        #region 자료조회 - Grid 의 자료를 조회

        // Grid 조회
        private void Search_Grid() {
            // 우선 Data 정리
            if (m_dtTable != null) {
                // The previous table is released before the grid is bound to a new query result.
                m_dtTable.Dispose();
            }

            // Grid 에 보여줄 Data 를 조회
            m_dtTable = this.m_dbObject.GetMainCategoryList();
            this.dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count == 0) {
                // 자료가 없다면 화면에 메시지를 표시화면을 띄움
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }
        #endregion

        #region Grid 의 이벤트 처리 - 셀값변경시 자료를 저장함
        /// <summary>
        /// The handler only acts on moves made with Enter. It skips columns that cannot be edited
        /// so Enter moves between the order time cells.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e) {
            // 초기화가 되지 않았으면 점프함
            if (IsInitialized == false) {
                return;
            }

            // 엔터키는 아닌데 넘어왔다면 점프함
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed) {
                return;
            }

            if (IsTabStopColumn(e.NewColumn.FieldName) == false) {
                dataView1.MoveNextCell();
            }
        }

        // 컬럼을 Tab Stop 할것인지? - EnabledEdit 옵션이 꺼져있는 컬럼이면 Tab Stop 함
        private bool IsTabStopColumn(string _fieldName) {
            bool retval = true;                 // Tab stop 하면 True. Tab stop 금지하면 False 를 반환함

            // 매개변수로 넘어온 이름의 열이 없으면 False 를 반환함
            if (dataGrid1.Columns[_fieldName] == null) {
                return false;
            }

            // EnabledEdit 옵션이 꺼져있는 열이면 Tab 처리를 사용 안함
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False) {
                retval = false;
            }

            return retval;
        }

        // 자료 저장
        private void dataView1_CellValueChanged(object sender, CellValueChangedEventArgs e) {
            // 자료가 변경된것이 없다면 점프함
            if((e.OldValue == e.Value)) {
                return;
            }

            // Grid row handles follow the view's sort and filter, so the handle is mapped to a
            // list index before it is used to pick the backing DataTable row.
            DataRow rowPayment = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];
            // An edit still held as a Proposed version is committed first, so the time check and
            // the save below read the value that was just typed.
            if(rowPayment.RowState == DataRowState.Unchanged && rowPayment.HasVersion(DataRowVersion.Proposed)) {
                rowPayment.EndEdit();
            }

            // 마감시간 체크
            if(e.Column.FieldName == "order_start" || e.Column.FieldName == "order_end") {
                // Both times are checked whenever either one changes, so a row is only saved once
                // start and end are both valid.
                if(IsValidTime(rowPayment["order_start"].ToString()) == false || IsValidTime(rowPayment["order_end"].ToString()) == false) {
                    FloatMsg.Show("마감시간 형식(00:00)을 맞춰주시기 바랍니다.", this);
                    // RejectChanges rolls the row back to its last accepted values, the state left
                    // by the AcceptChanges after the previous save.
                    rowPayment.RejectChanges();
                    return;
                }
            }

            // A failed save is rolled back too, so the grid never shows a value the database did
            // not take.
            if(this.m_dbObject.SaveRow(rowPayment, GVar.LoginUser.UserCode) == false) {
                FloatMsg.Show("자료변경시 오류가 발생하였습니다.", this);
                rowPayment.RejectChanges();
                return;
            }
            // Accepting only after a successful save keeps the row's original values as the point
            // that RejectChanges returns to.
            rowPayment.AcceptChanges();
        }

        /// <summary>
        /// Takes only exactly five characters in HH:MM form: "09:30" passes, while "9:30" and
        /// "0930" fail on length.
        /// </summary>
        private bool IsValidTime(string _sTime) {
            int i = 0;

            if(_sTime.Length != 5) {
                return false;
            }

            if(_sTime.Substring(2, 1) != ":") {
                return false;
            }

            // A sign is accepted by TryParse, so "-1:00" gets through this step and is caught by
            // the negative check further down.
            if(!(int.TryParse(_sTime.Split(':')[0], out i) && int.TryParse(_sTime.Split(':')[1], out i))) {
                return false;
            }

            // The limits are inclusive, so "24:00" and "12:60" are still accepted.
            if(Convert.ToInt32(_sTime.Split(':')[0]) > 24 || Convert.ToInt32(_sTime.Split(':')[1]) > 60) {
                return false;
            }
            if(Convert.ToInt32(_sTime.Split(':')[0]) < 0 || Convert.ToInt32(_sTime.Split(':')[1]) < 0) {
                return false;
            }

            return true;
        }

        private void dataView1_ShownEditor(object sender, EditorEventArgs e) {
            // Edit Control이 표시될 때(Grid에서 TextEdit이 활성화 될때에 Text 전체선택
            this.Dispatcher.BeginInvoke(new Action(() => {
                e.Editor.SelectAll();
            }));
        }
        #endregion
    }
}
