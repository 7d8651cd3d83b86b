/*
 * Runs an MDI document for editing one manufacturing order: a master record, a grid of detail
 * production lines, and a second grid of raw-material lines for whichever detail line is current.
 * The constructor picks titles, colours and the BOM table from the BomMode and MakeType pair.
 * Window_Loaded then runs InitControls and RefreshDataTable and adds a blank input row. Edits are
 * saved as they happen: the master is inserted only when the first product is chosen, and each
 * later cell change updates one row through the MakeOrd*Table objects. Moving between detail lines
 * reloads the raw grid, which can be filled from the BOM, optionally recursing through sub-BOMs.
 */
#pragma warning disable 1591
#pragma warning disable 168

using System;
using System.Data;
using System.Linq;
using System.Windows;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main {
    
    
    /// <summary>
    /// MakeOrdManageUC
    /// </summary>
    [System.ComponentModel.DesignTimeVisibleAttribute(false)]
    public partial class MakeOrdManageUC : MdiChildCommon, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Table names fixed in the constructor. The master, detail and raw names are the same in
        /// both modes, while BOM_TABLE_NAME below depends on BomMode.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        
        private readonly string DET_TABLE_NAME;
        
        private readonly string RAW_TABLE_NAME;
        
        /// <summary>
        /// BOM source table read by AddBomData and AddAutoSubMake. The YEO branch of the
        /// constructor assigns one table and the other mode assigns another.
        /// </summary>
        private readonly string BOM_TABLE_NAME;
        
        /// <summary>
        /// Data access objects for the master, detail and raw tables, built from GVar.Db and the
        /// BomMode. They supply new rows, inserts, updates, deletes and the insert-position and
        /// bundle-number helpers used below.
        /// </summary>
        private J3Main.DbObject.MakeOrdMstTable m_dbMst;
        
        private J3Main.DbObject.MakeOrdDetTable m_dbDet;

        private J3Main.DbObject.MakeOrdRawTable m_dbRaw;

        /// <summary>
        /// Result of the master query. It holds at most one row, reached through m_dtRowMst. When
        /// MasterIndex is -1, NewMaster clears it and adds one default row that reuses the query's
        /// columns.
        /// </summary>
        private System.Data.DataTable m_dtTableMst;

        /// <summary>
        /// Detail lines bound to dataGrid1, with 'seq' as primary key. While the sheet is editable
        /// its last row is an unsaved input row with seq 0, so several checks treat a count of one
        /// as having no saved lines.
        /// </summary>
        private System.Data.DataTable m_dtTableDet;

        /// <summary>
        /// Raw-material lines of the current detail line only, bound to dataGrid2 and keyed on
        /// 'wseq'. RefreshSheet_Raw rebuilds it each time the focused detail line changes.
        /// </summary>
        private System.Data.DataTable m_dtTableRaw;

        /// <summary>
        /// Rows chosen in the most recent product find window. The CellValueChanged handlers walk
        /// it to insert one grid row per chosen product, so the matching Pname validator must fill
        /// it before the change event runs.
        /// </summary>
        private System.Data.DataTable m_prodFindedTable;

        /// <summary>
        /// The single master row. Every detail and raw insert or update passes it along with the
        /// row being saved.
        /// </summary>
        private System.Data.DataRow m_dtRowMst;

        /// <summary>
        /// Detail line that the raw grid belongs to. dataGrid1_CurrentItemChanged sets it, and
        /// detail inserts set it too. While it is null, RefreshSheet_Raw, AddBomData and
        /// AddAutoSubMake return without doing anything.
        /// </summary>
        private System.Data.DataRow m_dtRowDet;

        /// <summary>
        /// Customer row loaded by RefreshCustomerInfo. It is read only to fill the customer find
        /// box, and ClearCustomerInfo resets it to null.
        /// </summary>
        private System.Data.DataRow m_dtRowCust;

        /// <summary>
        /// Per-user settings for the form and both grids. The grid IDs are the form ID plus '_1'
        /// and '_2'. The form ID is also the key for every authority check in this class.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;

        private MjLib.IConfigManager m_cfgGrid1;

        private MjLib.IConfigManager m_cfgGrid2;

        /// <summary>
        /// True after NewMaster until LoadMaster reads a stored master. InsertMaster does not reset
        /// it, so btnDel_Click also skips the master timestamp update for a master created in this
        /// session.
        /// </summary>
        private bool m_isNewMaster;

        /// <summary>
        /// Raised while RefreshMaster writes the master into controls. The date and remarks
        /// handlers check it so they do not save those values straight back to the database.
        /// </summary>
        private bool m_isRefreshMaster;

        /// <summary>
        /// Set in Window_ContentRendered when the user lacks INPUT authority. The insert and update
        /// paths then show a message and stop.
        /// </summary>
        private bool m_isReadOnlyAuth;

        /// <summary>
        /// Chooses the BOM table, colours, visible columns and whether automatic sub-production is
        /// offered. It is also stored as 'makemode' on the master.
        /// </summary>
        private BomMode m_BomMode;

        /// <summary>
        /// Stored as 'maketype' on the master. In OUT mode, a detail warehouse whose 'gubun' flag
        /// is false is rejected.
        /// </summary>
        private MakeType m_MakeType;

        /// <summary>
        /// Detail quantity captured before an edit: the old cell value when qty itself changed,
        /// otherwise the row's current qty.
        /// </summary>
        private double m_dOldQty_1;

        /// <summary>
        /// Raw-line quantity captured before an edit, filled the same way by
        /// tableView2_CellValueChanged.
        /// </summary>
        private double m_dOldQty_2;

        /// <summary>
        /// Cleared before AddAutoSubMake runs. It is set when at least one BOM component became its
        /// own production line, and RefreshSheet_Raw then appends a fresh detail input row and
        /// rebinds the raw grid.
        /// </summary>
        private bool m_AutoSubMakeSuccYn;

        /// <summary>
        /// While true, tableView1_ShowingEditor stays silent when it cancels an editor.
        /// tableView1_GotFocus raises it around the editor it opens itself.
        /// </summary>
        private bool m_bShowEditorNo;

        /// <summary>
        /// Database key ('midx') of the loaded master, or -1 while no stored master exists. Many
        /// handlers branch on -1: master field edits reach the database only once a key exists, and
        /// leaving a keyed document whose detail table holds just the input row deletes that
        /// master.
        /// </summary>
        public int MasterIndex {
            get;private set;
        }

        // 생성자 (신규 문서 생성)
        public MakeOrdManageUC(BomMode _bomMode, MakeType _makeType)
            : this(_bomMode, _makeType, -1) {
        }

        /// <summary>
        /// Builds the document for one mode/type pair and an optional master key; the other
        /// constructor passes -1 for a new order. Both the Name and the user-config key combine
        /// mode and type, so each of the four combinations keeps separate settings and layouts. No
        /// data is read here; Window_Loaded does that.
        /// </summary>
        public MakeOrdManageUC(BomMode _bomMode, MakeType _makeType, int _masterIndex) {
            InitializeComponent();

            MasterIndex = _masterIndex;

            m_isReadOnlyAuth = false;
            m_BomMode = _bomMode;
            m_MakeType = _makeType;

            MST_TABLE_NAME = "makeord_m";
            DET_TABLE_NAME = "makeord_d";
            RAW_TABLE_NAME = "makeord_w";

            // One brush is shared by the five sub panels, so each mode shows a single background
            // colour. The YEO branch also uses the BUY panel style and the other branch uses SALE.
            System.Windows.Media.SolidColorBrush myBrush = new System.Windows.Media.SolidColorBrush(); //27.03.10 동일 (PERS00005884)
            // Mode에 따른 Header
            if (m_BomMode == BomMode.YEO) {
                if (m_MakeType == MakeType.NORMAL) {
                    this.Title = J3Main.Properties.Resources.Str08226;
                    this.Name = BomMode.YEO.ToString() + "_" + MakeType.NORMAL.ToString();
                } else {
                    this.Title = J3Main.Properties.Resources.Str08227;
                    this.Name = BomMode.YEO.ToString() + "_" + MakeType.OUT.ToString();
                }
                J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                myBrush.Color = System.Windows.Media.Color.FromArgb(255, 250, 235, 215);       // 27.03.10 수정 (PERS00005884)
                BOM_TABLE_NAME = "bomlist_yeo";
            } else {
                if (m_MakeType == MakeType.NORMAL) {
                    this.Title = J3Main.Properties.Resources.Str08228;
                    this.Name = BomMode.JEONG.ToString() + "_" + MakeType.NORMAL.ToString();
                } else {
                    this.Title = J3Main.Properties.Resources.Str08229;
                    this.Name = BomMode.JEONG.ToString() + "_" + MakeType.OUT.ToString();
                }
                J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                myBrush.Color = System.Windows.Media.Color.FromArgb(255, 238, 238, 238);    // 27.03.10 수정 (PERS00005884)
                BOM_TABLE_NAME = "bomlist";
            }

            grb_Main.Background = myBrush;
            grb_sub.Background = myBrush;
            borderSub.Background = myBrush;
            wrpSub1.Background = myBrush;
            wrpSub2.Background = myBrush;

            // Each table object receives the mode, so the same calls below serve both modes.
            m_dbMst = new J3Main.DbObject.MakeOrdMstTable(GVar.Db, m_BomMode);
            m_dbDet = new J3Main.DbObject.MakeOrdDetTable(GVar.Db, m_BomMode);
            m_dbRaw = new J3Main.DbObject.MakeOrdRawTable(GVar.Db, m_BomMode);

            // The config key is the class name, mode and type, for example
            // "MakeOrdManageUC_YEO_NORMAL". The grid configs derive their IDs from its ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bomMode.ToString() + "_" + _makeType.ToString());
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
        }

        /// <summary>
        /// Startup chain: common loading with the form settings, then control setup, then the data
        /// load. A failure at any step closes the document. RefreshSheet adds no input row when
        /// MasterIndex is -1, which is what the row-count check below makes up for. The raw table
        /// is emptied at the end because no detail line has been selected yet.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {

            txtRemarks.MaxLength = 100; // 27.03.11 추가(비고 100byte 범위 설정)

            if (!LoadedCommon(m_cfgForm)) {
                this.Close();
                return;
            }
            if (!InitControls()) {
                this.Close();
                return;
            }
            if (!RefreshDataTable(MasterIndex)) {
                this.Close();
                return;
            }
            if (m_dtTableDet.Rows.Count == 0) {
                this.AddNewRow();
                this.tableView1.MoveLastRow();
                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
            }

            if (m_dtTableRaw != null) {
                m_dtTableRaw.Clear();
            }
        }

        // Window 컨트롤 초기화
        private bool InitControls() {
            // The office combo is filled from OfficesTable, passing 1 when the
            // AddonOfficesDirector option is on and 0 otherwise, with the user's office
            // preselected. Later code parses its SelectedValue as an int.
            if (GVar.ConfigDB.AddonOfficesDirector) // 원장 지사 생성하기
            {
                J3Main.Modules.FillComboBoxUtil.Fill(cmbOfficeCategory, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                J3Main.Modules.FillComboBoxUtil.Fill(cmbOfficeCategory, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // The header customer find box starts with an empty search and looks up customers in
            // SALE mode.
            CustomersFindWindow.Params findWndParmFixed = new CustomersFindWindow.Params(string.Empty);
            // 27.04.07 BizMode 값 설정 안되어 있어 수정(PERS00007263)
            findWndParmFixed.BizMode = BizMode.SALE;
            fbCustomer.Parms = findWndParmFixed;

            // 생산모드일때만 자동소모 처리 가능
            if (m_BomMode == BomMode.YEO) {
                chkAutoSubMake.Visibility = System.Windows.Visibility.Visible;
                btnAutoSubMake.Visibility = System.Windows.Visibility.Visible;

                // 저장된 자동소모 체크 상태 복원
                if (m_cfgForm.GetValue("chkAutoSubMake", false.ToString()) == false.ToString()) {
                    chkAutoSubMake.IsChecked = false;
                }
                else {
                    chkAutoSubMake.IsChecked = true;
                }
            }
            else {
                chkAutoSubMake.Visibility = System.Windows.Visibility.Collapsed;
                btnAutoSubMake.Visibility = System.Windows.Visibility.Collapsed;
            }

            // InitControls has no failing path, so the check in Window_Loaded closes nothing
            // because of it.
            InitSpread();
            return true;
        }

        // Spread Header & 기본 속성 설정
        private void InitSpread() {
            // Header 설정
            InitSpread_Det();
            InitSpread_Raw();
        }

        private void InitSpread_Det() {
            // Applies the shared grid style and saved layout, fills the lookup columns, and
            // formats box, bowl and piece counts with zero decimals. qty uses the configured
            // number of decimals (OptQtyDecNum).
            this.dataGrid1.SetMjStyle(m_cfgGrid1, this);

            cmbColDataCreator1.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater1.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColBomType.ItemsSource = GMod.GetCodeDictionary(CodeType.BomType);
            cmbColMakeType.ItemsSource = GMod.GetCodeDictionary(CodeType.MakeType);
            // BOM sequence choices are loaded for the current mode, because BOM lists differ
            // between the two modes.
            cmbColBomType_seq.ItemsSource = J3Main.DbObject.BomListSeqTable.GetGridComboBoxItems(GVar.Db, m_BomMode);
            this.dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // 2015.04.27 생산관리 컬럼정리
            if (m_BomMode == BomMode.YEO)         // 정미인 경우 '제조공정' 컬럼 숨김
            {
                // In YEO mode the manufacturing process columns are hidden and also removed from
                // the column chooser, so a saved layout cannot show them again. The other mode
                // only forces mft_name to be visible.
                this.dataGrid1.Columns.GetColumnByFieldName("mft_code").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("mft_name").Visible = false;
                this.dataGrid1.Columns["mft_code"].ShowInColumnChooser = false;
                this.dataGrid1.Columns["mft_name"].ShowInColumnChooser = false;
            }
            else {
                this.dataGrid1.Columns.GetColumnByFieldName("mft_name").Visible = true;
            }
        }

        private void InitSpread_Raw() {
            // The raw grid gets the same style and number formats. Only the office and warehouse
            // headers differ, and only in YEO mode.
            this.dataGrid2.SetMjStyle(m_cfgGrid2, this);

            cmbColDataCreator2.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater2.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            this.dataGrid2.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            this.dataGrid2.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            this.dataGrid2.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
            this.dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            if (m_BomMode == BomMode.YEO) {
                // 컬럼명 변경 요청(작업요청 W16-00272)
                col2_oname.Header = J3Main.Properties.Resources.Str08230;
                col2_sname.Header = J3Main.Properties.Resources.Str08231;
            }
        }

        /// <summary>
        /// Authority is checked once the document has rendered. Without VIEW_OR_USE the document
        /// closes. Without INPUT it becomes read-only: the master panel and both grids stop
        /// editing, and new and delete are disabled.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e) {
            // 조회권한 체크
            bool auth = GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.VIEW_OR_USE);

            if (auth == false) {
                this.Close();
                return;
            }

            // 입력권한 체크
            auth = GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.INPUT);

            if (auth == false) {
                m_isReadOnlyAuth = true;
                SetInputEnabled(false);
                btnNew.IsEnabled = false;
                btnDel.IsEnabled = false;
                btnDelAll.IsEnabled = false;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            // 신규키가 발급되었고 디테일 내역이 비어있으면 마스터를 서버에서 삭제한다(데이터 저장시 DB에서 신규키 발급됨)
            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1) {
                m_dbMst.DeleteEmptyMaster(MasterIndex);
            }

            ClosingCommon(m_cfgForm);

            // 그리드 레이아웃 저장
            this.dataGrid1.MjSaveLayout();
            this.dataGrid2.MjSaveLayout();
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea) {
            // On MDI tab activation, BugFixGridFocus is called with the detail grid and the office
            // combo.
            BugFixGridFocus(dataGrid1, cmbOfficeCategory);
        }

        /// <summary>
        /// Shortcuts: F2 new, F3 find, F4 delete detail lines, F5 delete raw lines, Escape close.
        /// Each acts only when no modifier key is held and then marks the key handled. Escape is
        /// ignored while a detail cell editor is open, so the grid can cancel the edit first.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            switch (e.Key) {
                case System.Windows.Input.Key.F2:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                        J3Main.Modules.ControlsUtil.PerformClick(btnNew);
                        e.Handled = true;
                    }
                    return;

                case System.Windows.Input.Key.F3:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                        J3Main.Modules.ControlsUtil.PerformClick(btnFind);
                        e.Handled = true;
                    }
                    return;

                case System.Windows.Input.Key.F4:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                        J3Main.Modules.ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    return;

                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                        J3Main.Modules.ControlsUtil.PerformClick(btnDel_Raw);
                        e.Handled = true;
                    }
                    return;

                case System.Windows.Input.Key.Escape:
                    // 편집 중인지 체크
                    if (dataGrid1.View.ActiveEditor != null) {
                        return;
                    }

                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                        J3Main.Modules.ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    return;
            }
        }

        #region event

        // btnNew (작업지시)
        private void btnNew_Click(object sender, System.Windows.RoutedEventArgs e) {
            DoNewSlip();
        }
        #endregion

        // btnFind (작업지시)
        private void btnFind_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The find window is limited to the office in the combo. A result key above zero
            // reloads everything through RefreshDataTable, whose ClearScreen first deletes the
            // current master if it has no saved lines.
            MakeOrdFindWindow win = new MakeOrdFindWindow(m_BomMode);
            win.Owner = this.Owner;
            win.m_ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

            if (win.ShowDialog() == true) {
                if (win.ResultMasterIdx > 0) {
                    RefreshDataTable(win.ResultMasterIdx);
                }
            }
        }

        private void btnAutoSubMake_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The auto sub-production button only shows an information message; the actual
            // generation happens in RefreshSheet_Raw when the checkbox is ticked.
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str08243, J3Main.Properties.Resources.Str08244);
        }

        // cancel (작업지시)
        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }

        // btnDelAll (작업지시)
        private void btnDelAll_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.DEL)) {
                return;
            }

            if (DeleteDetail(true) > 0) {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

                // 신규 작업
                DoNewSlip();
            }
        }

        // btnDel (작업지시)
        private void btnDel_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.DEL)) {
                return;
            }

            if (DeleteDetail(false) > 0) {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                if (m_isNewMaster == false) {
                    UpdateMaster("data_updated");
                }
            }
        }

        // btnRowInsert (작업지시)
        private void btnRowInsert_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (m_isReadOnlyAuth) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str06250);
                return;
            }
            // DevExpress 행 핸들 대신 리스트 인덱스로 삽입 위치를 구한다
            int iInsertListIndex = m_dbDet.GetListIndexValidInsertRow(m_dtTableDet, dataGrid1, tableView1.FocusedRowHandle);

            if (iInsertListIndex >= 0) {
                // 찾은 위치에 새로운 row 추가
                AddNewRow(iInsertListIndex);

                // ListIndex를 Handle로 변환
                tableView1.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(iInsertListIndex);
                if (tableView1.ActiveEditor == null) {
                    tableView1.ShowEditor();
                }
            }
        }

        // btnDel_Raw (취급원재료)
        private void btnDel_Raw_Click(object sender, System.Windows.RoutedEventArgs e) {
            // A missing or empty raw table means no saved detail line is loaded, so there is
            // nothing to delete.
            if (m_dtTableRaw == null) {
                return;
            }

            if (m_dtTableRaw.Rows.Count == 0) {
                return;
            }

            if (DeleteDetail_Raw(false) > 0) {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
        }

        // btnRowInserdt_Raw (취급원재료)
        private void btnRowInserdt_Raw_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Inserts a raw line at a chosen position. At least one raw row must exist;
            // RefreshSheet_Raw supplies one as the input row of a saved detail line.
            if (m_dtTableRaw == null) {
                return;
            }

            if (m_dtTableRaw.Rows.Count == 0) {
                return;
            }

            if (m_isReadOnlyAuth) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str06250);
                return;
            }

            // Same position logic as btnRowInsert_Click, applied to the raw table and dataGrid2.
            int iInsertListIndex = m_dbRaw.GetListIndexValidInsertRow(m_dtTableRaw, dataGrid2, tableView2.FocusedRowHandle);

            if (iInsertListIndex >= 0) {
                // 찾은 위치에 새로운 row 추가
                AddNewRow_Raw(iInsertListIndex);

                // ListIndex를 Handle로 변환
                tableView2.FocusedRowHandle = dataGrid2.GetRowHandleByListIndex(iInsertListIndex);
                if (tableView2.ActiveEditor == null) {
                    tableView2.ShowEditor();
                }
            }
        }

        // btnPrint (작업지시)
        private void btnPrint_Click(object sender, System.Windows.RoutedEventArgs e) {
            // 출력권한 체크
            bool auth = GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE);

            if (auth == false) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            MjWpfControls.MjDataGridPrintContent dataGridContent = new MjWpfControls.MjDataGridPrintContent();

            dataGridContent.Header.Title = this.Title;
            dataGridContent.IsLandscape = false;
            dataGrid1.PrintDialog(dataGridContent, false, null, true);
        }

        // [FUNC] GetRowKey 현재 row 키
        private string GetRowKey(int _rowHandle) {
            if (_rowHandle < 0) {
                return null;
            }

            // ItemsSource의 행을 DataRowView로 받아 Row에서 키를 가져온다
            System.Data.DataRow row = ((System.Data.DataRowView)dataGrid1.GetRow(_rowHandle)).Row;
            return row[m_dbDet.KeyField2].ToString();
        }

        // DoNewSlip (작업지시)
        private bool DoNewSlip() {
            ClearScreen();
            NewMaster();

            if (!RefreshMaster(false)) {
                return false;
            }

            fbCustomer.Focus();
            fbCustomer.SetTextCode("", "");

            if (m_dtTableDet.Rows.Count == 0) {
                AddNewRow(-1);
                tableView1.MoveLastRow();
                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
            }

            if (m_dtTableRaw != null) {
                m_dtTableRaw.Clear();
            }
            return true;
        }

        /// <summary>
        /// Loads a master by key, or starts a new one for -1, in four steps: ClearScreen,
        /// LoadMaster, RefreshMaster, RefreshSheet. It stops at the first failure. MasterIndex is
        /// assigned after ClearScreen because ClearScreen uses the old key to decide whether to
        /// delete an empty master and then sets it to -1.
        /// </summary>
        public bool RefreshDataTable(int _masterIndex) {
            System.Diagnostics.Debug.WriteLine("		[design] DataTable 초기화 및 Refresh");
            ClearScreen();

            MasterIndex = _masterIndex;

            // 제조 마스터를 DB에서 가져온다
            if (!LoadMaster()) {
                return false;
            }

            // 마스터 내용을 Screen에 뿌림
            if (!RefreshMaster(false)) {
                return false;
            }

            if (!RefreshSheet()) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the master by midx, with creator and updater names joined from employees. Because
        /// the joins are inner, a master whose creator or updater has no employee row is not found.
        /// For -1 the query matches nothing, and NewMaster adds a default row to the empty result
        /// so it keeps the query's columns.
        /// </summary>
        private bool LoadMaster() {
            System.Diagnostics.Debug.WriteLine("		[design] 제조 Master DB에서 가져옴");
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // 퀘리 생성
            sb.Append("select s.*");
            sb.Append(" , e1.name AS data_updater_name, e2.name AS data_creator_name ");
            sb.AppendFormat(" from {0} s", MST_TABLE_NAME);
            sb.Append(" inner join employees e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees e2 on s.data_creator=e2.code");
            sb.AppendFormat(" where s.midx = {0}", MasterIndex);

            string vSql = sb.ToString();

            // The old row reference is dropped and the table disposed before the new query runs,
            // so a failed load leaves no stale master row.
            if (m_dtTableMst != null) {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            // 퀘리 실행하여 DataTable에 적재함
            m_dtTableMst = GVar.Db.GetDataTable(vSql, true, false);

            if (m_dtTableMst == null) {
                return false;
            }

            if (MasterIndex == -1) {
                NewMaster();
            }
            else {
                m_isNewMaster = false;
                if (m_dtTableMst.Rows.Count == 0) {
                    // The message is formatted with the key that was not found, and the load fails
                    // so the caller closes or keeps the previous state.
                    System.Windows.MessageBox.Show(string.Format(J3Main.Properties.Resources.Str04066, MasterIndex));
                    return false;
                }
                m_dtRowMst = m_dtTableMst.Rows[0];
            }
            return true;
        }

        /// <summary>
        /// 제조지시 초기 데이터 default 값
        /// </summary>
        /// <param name="_ccode"> ccode 값 </param>
		private void NewMaster(int _ccode = 0) {
            m_isNewMaster = true;

            if (MasterIndex != -1) {
                MasterIndex = -1;
            }

            m_dtTableMst.Clear();
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
            
            m_dtRowMst["dealdate"] = DateTime.Today;
            m_dtRowMst["dlvdate"] = DateTime.Today;
            m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            m_dtRowMst["makemode"] = (int) m_BomMode;
            m_dtRowMst["maketype"] = (int) m_MakeType;
            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;

            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// Loads the master's detail lines in seq order, joined to product, warehouse, process,
        /// production line and the optional order customer. The joins to warehouse, process and
        /// line are inner, so a line with an unmatched code is not listed; the customer join is
        /// LEFT. A stored master gets a focused input row at the end. A new master gets none here,
        /// and the caller adds it.
        /// </summary>
        private bool RefreshSheet() {
            System.Diagnostics.Debug.WriteLine("		[design] RefreshSheet -> Detail DB에서 데이턴 읽어옴, RefreshSheet");

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Clear();
            sb.Append("SELECT a.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, a.remarks");
            sb.Append(" , IFNULL(c.code1,'') AS ccode1, IFNULL(c.comp_name,'') AS cname");

            sb.Append(" , m.name AS mft_name");
            sb.Append(" , b.maketype");
            sb.Append(" , l.code as line_code, l.name as line_name ");

            sb.AppendFormat(" FROM ((((({0} AS a", DET_TABLE_NAME);
            sb.Append(" INNER JOIN makeord_m AS b ON a.midx = b.midx)");
            sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code)");
            sb.Append(" INNER JOIN storehouses AS s ON a.scode = s.code)");
            sb.Append(" INNER JOIN mft_process_m AS m ON a.mft_code = m.code)");
            sb.Append(" LEFT JOIN customers AS c ON a.ord_ccode = c.code)");
            sb.Append(" INNER JOIN makeline_m l ON a.line_code=l.code");
            sb.AppendFormat(" WHERE a.midx = {0}", MasterIndex);
            sb.Append(" ORDER BY a.seq");
            
            string vSql = sb.ToString();

            // 쿼리 실행
            if (m_dtTableDet != null) {
                m_dtTableDet.Dispose();
            }
            m_dtTableDet = GVar.Db.GetDataTable(vSql, true, false);
            if (m_dtTableDet == null) {
                return false;
            }

            // 'seq' becomes the primary key before the table is bound to the grid.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, "seq");
            
            // VIEW에 바인딩
            this.dataGrid1.ItemsSource = m_dtTableDet;

            // 신규등록
            if (MasterIndex == -1) {
                return true;
            }
            AddNewRow(-1);
            tableView1.MoveLastRow();
            dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
            // The appended input row is selected so the raw grid header and contents follow it.
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
            
            return true;
        }

        /// <summary>
        /// Reloads the raw lines of m_dtRowDet. It returns false without querying when there is no
        /// current line or the line is unsaved (seq 0). When a saved line has no raw lines and
        /// _bAddBomDataYn is true, lines are generated. In YEO mode with auto sub-production
        /// checked, a production quantity is asked for and AddAutoSubMake runs; otherwise
        /// AddBomData copies the BOM.
        /// </summary>
        private bool RefreshSheet_Raw(bool _bAddBomDataYn = true)
        {
            // Clearing first means that an early false return leaves the raw grid empty rather
            // than showing the previous line's materials.
            if (m_dtTableRaw != null)
            {
                m_dtTableRaw.Clear();
            }
            
            if (m_dtRowDet == null)
            {
                return false;
            }

            // 저장되지 않은 디테일 행은 원재료를 조회하지 않는다
            if (GMod.ConvertToInt(m_dtRowDet["seq"].ToString()) == 0)
            {
                return false;
            }
            
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Clear();
            sb.Append("SELECT a.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
            sb.AppendFormat(" FROM ((({0} AS a", RAW_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code)");
            sb.Append(" INNER JOIN storehouses AS s ON a.scode = s.code)");
            sb.Append(" INNER JOIN offices AS o ON a.ocode = o.code)");
            sb.AppendFormat(" WHERE a.midx = {0}", MasterIndex);
            sb.AppendFormat(" AND a.seq = {0}", GMod.ConvertToInt(m_dtRowDet["seq"].ToString()));
            sb.Append(" ORDER BY a.wseq");

            string vSql = sb.ToString();

            if (m_dtTableRaw != null)
            {
                m_dtTableRaw.Dispose();
            }
            m_dtTableRaw = GVar.Db.GetDataTable(vSql, true, false);
            if (m_dtTableRaw == null)
            {
                return false;
            }

            // wseq is the raw key within a detail line; the query orders by it so lines appear in
            // entry order.
            GVar.Db.CreateTablePrimaryKey(m_dtTableRaw, "wseq");

            // VIEW에 바인딩
            this.dataGrid2.ItemsSource = m_dtTableRaw;

            // Generation is offered only for a saved line that has no raw lines yet, so
            // reselecting a line whose materials already exist does not duplicate them.
            if (m_dtTableRaw.Rows.Count == 0)
            {
                if (m_BomMode == BomMode.YEO)
                {
                    if (_bAddBomDataYn == true)
                    {
                        if (chkAutoSubMake.IsChecked == true)
                        {
                            // 생산량 입력
                            double dInputQty = 1d;
                            double? dInputResult = MjWpfForms.InputBox.ShowNumeric(Window.GetWindow(this), J3Main.Properties.Resources.Str14299, 1d, J3Main.Properties.Resources.Str14300);
                            if (dInputResult != null)
                            {
                                dInputQty = (double)dInputResult;
                            }
                            m_dtRowDet["qty"] = dInputQty;
                            UpdateDetail(m_dtRowDet, "qty", 0);
                            // The wait dialog covers the whole generation and is closed after it,
                            // whether or not a sub-BOM line was created.
                            MjWpfForms.WaitDialog wd = new MjWpfForms.WaitDialog(this.Owner, J3Main.Properties.Resources.Str08232);
                            m_AutoSubMakeSuccYn = false;
                            AddAutoSubMake(dInputQty);

                            // When a sub-BOM line was created, AddAutoProdData has moved
                            // m_dtRowDet to the newest detail line and reloaded m_dtTableRaw for
                            // it. A new detail input row is appended, and the reloaded raw table
                            // is rebound to dataGrid2.
                            if (m_AutoSubMakeSuccYn)
                            {
                                AddNewRow();
                                dataGrid1.UnselectItem(dataGrid1.View.FocusedRowHandle);
                                tableView1.MoveLastRow();
                                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                                if (m_dtTableRaw != null)
                                {
                                    m_dtTableRaw.Dispose();
                                }
                                GVar.Db.CreateTablePrimaryKey(m_dtTableRaw, "wseq");
                                dataGrid2.ItemsSource = m_dtTableRaw;
                            }
                            wd.Close();
                        }
                        else
                        {
                            AddBomData();
                        }
                    }
                }
                else
                {
                    if (_bAddBomDataYn == true)
                    {
                        AddBomData();
                    }
                }
            }

            // 저장된 디테일 행에만 원재료 입력행을 추가한다
            if (m_dtRowDet["seq"].ToString() != "0")
            {
                // Without a base row, AddNewRow_Raw copies seq from the focused detail grid row,
                // so the raw input row belongs to whichever detail line has focus.
                AddNewRow_Raw();
                tableView2.MoveLastRow();
                dataGrid2.CurrentColumn = dataGrid2.Columns["pname"];
                dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
            }
            return true;
        }

        /// <summary>
        /// Copies the master row into the controls. With _isInserted true (right after
        /// InsertMaster), only the key and the creator and updater fields are refreshed before
        /// returning. A stored master also shows these, and then dates, customer and remarks follow
        /// for stored and new masters alike. Errors go to GMod.ExceptionCommon and return false.
        /// The guard flag is cleared in finally so the change handlers resume.
        /// </summary>
        private bool RefreshMaster(bool _isInserted) {
            System.Diagnostics.Debug.WriteLine("		[design] Master DB에서 데이턴 읽어옴, RefreshMaster");
            m_isRefreshMaster = true;

            try {
                if (_isInserted == true || MasterIndex > 0) {
                    txtMidx.Text = m_dtRowMst["midx"].ToString();
                    txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_created"]);
                    txtDataCreatorName.Text = m_dtRowMst["data_creator_name"].ToString();
                    txtDataCreator.Text = string.Format("({0})", m_dtRowMst["data_creator"]);

                    RefreshMaster_DataUpdated();
                    if (_isInserted == true) {
                        return true;
                    }
                }

                dtpDealdate.DateTime = (DateTime) m_dtRowMst["dealdate"];
                dtpDlvdate.DateTime = (DateTime) m_dtRowMst["dlvdate"];

                // 거래처 찾기
                if (m_dtRowMst["ccode"].ToString() != "") {
                    // Customer details are fetched only for a positive code that differs from the
                    // one already in the find box, which avoids a query when the same customer is
                    // shown again. A DBNull ccode turns into empty text and skips this block.
                    int iCustomerCode = (int) m_dtRowMst["ccode"];

                    if (iCustomerCode > 0 && iCustomerCode != fbCustomer.GetCodeToInt(0)) {
                        RefreshCustomerInfo((int) m_dtRowMst["ccode"]);
                        fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_alias"]);
                    }
                }

                txtRemarks.Text = m_dtRowMst["remarks"].ToString();
            }
            catch (Exception ex) {
                GMod.ExceptionCommon(ex);
                return false;
            }
            finally {
                m_isRefreshMaster = false;
            }
            return true;
        }

        /// <summary>
        /// Enables or disables the master panel and editing in both grids together; it is used for
        /// read-only authority.
        /// </summary>
        private void SetInputEnabled(bool _isEnabled) {
            this.panelMaster.IsEnabled = _isEnabled;
            tableView1.AllowEditing = _isEnabled;
            tableView2.AllowEditing = _isEnabled;
        }

        /// <summary>
        /// Loads one customer with sales terms, balance and the charge employee's name. The
        /// han_deposit_amt column is added only when AddonHanForYu is enabled. Codes of zero or
        /// less mean no customer, and the method returns without touching m_dtRowCust.
        /// </summary>
        private void RefreshCustomerInfo(int _customerCode) {
            if (_customerCode <= 0) {
                return;
            }

            string vSql = string.Empty;

            vSql = "select";
            vSql += " c.code";
            vSql += ", c.comp_alias";
            vSql += ", c.charge_code";
            vSql += ", c.charge_code2";
            vSql += ", c.ceo_name";
            vSql += ", c.comp_sn";
            vSql += ", c.telno";
            vSql += ", c.hpno";
            vSql += ", c.faxno";
            vSql += ", c.tradestop_yn";
            vSql += ", c.vattype";
            vSql += ", c.limit_amt";
            vSql += ", c.sale_price_no AS price_no";
            vSql += ", c.sale_dcrate AS dcrate";
            vSql += ", c.cur_recvbl AS cur_baln";
            vSql += ", e1.name AS charge_name";

            if (GVar.ConfigDB.AddonHanForYu) {
                vSql += ", c.han_deposit_amt";
            }

            vSql += " from customers c";
            vSql += " left join employees e1 on c.charge_code = e1.code";
            vSql = vSql + " where c.code = " + _customerCode.ToString();

            DataTable dtTable = GVar.Db.GetDataTable(vSql, true, false);

            if (dtTable == null) {
                return;
            }

            // The single row for the code becomes the cached customer used by RefreshMaster.
            m_dtRowCust = dtTable.Rows[0];
        }

        private void ClearCustomerInfo() {
            m_dtRowCust = null;
        }

        /// <summary>
        /// Shows the updater time as yyyy-MM-dd HH:mm:ss and the updater code in parentheses. It
        /// runs after every successful master update.
        /// </summary>
        private void RefreshMaster_DataUpdated() {
            txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_updated"]);
            txtDataUpdaterName.Text = m_dtRowMst["data_updater_name"].ToString();
            txtDataUpdater.Text = string.Format("({0})", m_dtRowMst["data_updater"]);
        }

        /// <summary>
        /// Empties the form and always leaves MasterIndex at -1. Before the key is dropped, a
        /// stored master whose detail table holds only the input row is deleted on the server.
        /// Creator and updater fields show zero-time placeholders with code 0. Both tables are
        /// cleared, not disposed, so the grids stay bound.
        /// </summary>
        private void ClearScreen() {
            if (MasterIndex != -1) {
                if (m_dtTableDet != null) {
                    // 디테일 내역이 비어있으면 마스터를 서버에서 삭제한다(데이터 저장시 DB에서 신규키 발급됨)
                    if (m_dtTableDet.Rows.Count <= 1) {
                        m_dbMst.DeleteEmptyMaster(MasterIndex);
                    }
                }
                MasterIndex = -1;
            }

            txtMidx.Text = string.Empty;

            dtpDealdate.ToDay();
            dtpDlvdate.ToDay();

            fbCustomer.ClearTextAndCode();
            ClearCustomerInfo();

            txtRemarks.Text = string.Empty;

            txtDataCreated.Text = "0000-00-00 00:00:00";
            txtDataCreatorName.Text = J3Main.Properties.Resources.Str00396;
            txtDataCreator.Text = "(0)";
            txtDataUpdated.Text = "0000-00-00 00:00:00";
            txtDataUpdaterName.Text = J3Main.Properties.Resources.Str00396;
            txtDataUpdater.Text = "(0)";

            if (m_dtTableDet != null) {
                m_dtTableDet.Clear();
            }
            if (m_dtTableRaw != null) {
                m_dtTableRaw.Clear();
            }
        }

        /// <summary>
        /// For a stored master, a changed customer code is saved at once through
        /// UpdateMaster("ccode"). When ChangedAssign reports no change, the method stops there. For
        /// a new master the code is kept only in the row and customer info is loaded; InsertMaster
        /// saves it later through AssignMasterData.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ) {
            if (MasterIndex != -1) {
                if (!TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt(0))) {
                    return;
                }

                UpdateMaster("ccode");
            }

            if (MasterIndex == -1) {
                TableBase.ChangedAssign(m_dtRowMst, "ccode", (int) fbCustomer.GetCodeToInt(0));
                RefreshCustomerInfo(fbCustomer.GetCodeToInt(0));
                return;
            }
        }

        /// <summary>
        /// Saves the master the first time a detail line needs it. The controls are copied into the
        /// row, the row is inserted, and the key set by the database is read back from 'midx' into
        /// MasterIndex. Read-only users are stopped with a message before anything is written.
        /// </summary>
        private bool InsertMaster() {
            if (m_isReadOnlyAuth) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04008);
                return false;
            }

            if (!AssignMasterData()) {
                return false;
            }

            if (!m_dbMst.InsertRow(m_dtRowMst, false)) {
                return false;
            }
            MasterIndex = (int) m_dtRowMst["midx"];

            RefreshMaster(true);

            // In a new document, row 0 is the input row the user is filling. It was created with
            // midx -1 and gets the new key here, before the detail insert.
            m_dtTableDet.Rows[0]["midx"] = MasterIndex;

            return true;
        }

        /// <summary>
        /// Copies the controls into the master row through ChangedAssign. The office is taken as
        /// the combo's SelectedValue object, and mode and type as ints. Clearing IsModified stops
        /// txtRemarks_LostKeyboardFocus from saving the same text again. There is no failing path.
        /// </summary>
        private bool AssignMasterData() {
            TableBase.ChangedAssign(m_dtRowMst, "dealdate", (DateTime) dtpDealdate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "dlvdate", (DateTime) dtpDlvdate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "ccode", (int) fbCustomer.GetCodeToInt(0));

            TableBase.ChangedAssign(m_dtRowMst, "ocode", cmbOfficeCategory.SelectedValue);
            TableBase.ChangedAssign(m_dtRowMst, "remarks", txtRemarks.Text);
            TableBase.ChangedAssign(m_dtRowMst, "makemode", (int) m_BomMode);
            TableBase.ChangedAssign(m_dtRowMst, "maketype", (int) m_MakeType);
            txtRemarks.IsModified = false;

            return true;
        }

        /// <summary>
        /// Writes one master field and stamps the current user as updater. For "data_updated" the
        /// time is set to now, and the method returns true without a database call when
        /// ChangedAssign reports no change. Otherwise the field name goes to m_dbMst.UpdateRow, and
        /// on success the updater display is refreshed.
        /// </summary>
        private bool UpdateMaster(string _fieldName) {
            if (m_isReadOnlyAuth) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04008);
                return false;
            }

            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);

            // 업데이트를 하지 않은 경우에는 일부러 시간을 업데이트하지 않는다.
            if (_fieldName == "data_updated") {
                if (!TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now)) {
                    return true;
                }
            }

            if (!m_dbMst.UpdateRow(m_dtRowMst, _fieldName)) {
                return false;
            }

            RefreshMaster_DataUpdated();

            return true;
        }

        /// <summary>
        /// Skipped while RefreshMaster fills the control. For a stored master a real change is
        /// saved immediately. For a new master the date is picked up later by AssignMasterData.
        /// </summary>
        private void dtpDealdate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
            DateTime val = dtpDealdate.DateTime;

            if (m_isRefreshMaster) {
                return;
            }

            if (MasterIndex != -1) {
                if (!TableBase.ChangedAssign(m_dtRowMst, "dealdate", (DateTime) dtpDealdate.DateTime)) {
                    return;
                }

                UpdateMaster("dealdate");
            }
        }

        /// <summary>
        /// Delivery date counterpart of dtpDealdate_EditValueChanged, saved as "dlvdate".
        /// </summary>
        private void dtpDlvdate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
            DateTime val = dtpDlvdate.DateTime;

            if (m_isRefreshMaster) {
                return;
            }
            if (MasterIndex != -1) {
                if (!TableBase.ChangedAssign(m_dtRowMst, "dlvdate", (DateTime) dtpDlvdate.DateTime)) {
                    return;
                }

                UpdateMaster("dlvdate");
            }
        }

        /// <summary>
        /// Remarks are saved when focus leaves the box, not on every keystroke. This happens only
        /// for a stored master, only when the box reports a modification, and not during
        /// RefreshMaster. IsModified is cleared afterwards, so the next focus loss saves nothing.
        /// </summary>
        private void txtRemarks_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e) {
            if (MasterIndex != -1) {
                if (txtRemarks.IsModified)
                {
                    if (!m_isRefreshMaster)
                    {
                        if (!TableBase.ChangedAssign(m_dtRowMst, "remarks", txtRemarks.Text))
                        {
                            return;
                        }

                        UpdateMaster("remarks");
                        txtRemarks.IsModified = false;
                    }
                }
            }
        }

        // [FUNC] DeleteDetail (작업지시)
        private int DeleteDetail(bool _isAllDelete) {
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.DEL)) {
                return 0;
            }

            // A count of one or less means only the input row remains.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1) {
                return 0;
            }

            // Records whether this method made the selection, so it can undo it when it refuses or
            // the user declines.
            bool canceledRowSelection = false;

            if (!_isAllDelete) {
                // 선택된 내역이 없다면 현재 내역을 선택한다.
                if (dataGrid1.SelectedItems.Count == 0) {
                    dataGrid1.SelectItem(tableView1.FocusedRowHandle);
                    canceledRowSelection = true;
                }
            }
            else {
                dataGrid1.SelectAll();
                canceledRowSelection = true;
            }

            // 마지막 빈 행은 빼준다.
            int lastRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 1) {
                if (dataGrid1.GetSelectedRowHandles()[0] == lastRowHandle) {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DEL_LAST_ROW, "");
                    if (canceledRowSelection) {
                        dataGrid1.UnselectAll();
                    }
                    return 0;
                }

                int iSeq = (int) ((System.Data.DataRowView) dataGrid1.SelectedItems[0])[m_dbDet.KeyField2];
                if (iSeq < 0) {
                    GVar.Db.DataRowDelete(m_dtTableDet, iSeq);
                    return 0;
                }
            }

            // 리스트의 마지막행은 선택되지 못하도록
            dataGrid1.UnselectItem(lastRowHandle);

            string caption, message;

            if (!_isAllDelete) {
                caption = J3Main.Properties.Resources.Str02600;
                message = string.Format(J3Main.Properties.Resources.Str04025, J3Main.Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
            }
            else {
                caption = J3Main.Properties.Resources.Str00003;
                message = string.Format("{0}", J3Main.Properties.Resources.MSG_DEL_ALL_YN);
            }

            // The question names the number of selected lines for a partial delete, or asks about
            // everything for a full delete. Answering No restores the user's own selection.
            if (MjLib.MsgBox.ShowYesNo(message, caption) == System.Windows.MessageBoxResult.No) {
                if (canceledRowSelection) {
                    dataGrid1.UnselectAll();
                }
                return 0;
            }

            // Keys are collected into an array first, so the delete loop does not read
            // SelectedItems while rows are being removed.
            string[] seqListForRemove = new string[dataGrid1.SelectedItems.Count];
            int i = 0;
            foreach (System.Data.DataRowView row in dataGrid1.SelectedItems) {
                seqListForRemove[i] = row[m_dbDet.KeyField2].ToString();
                i++;
            }

            int cnt = 0;
            // Each line is deleted in the database before its table row. If the database delete
            // fails, that row and the rows after it stay, and the count so far is returned.
            for (i = 0; i < seqListForRemove.Length; i++) {
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), seqListForRemove[i], false)) {
                    return cnt;
                }
                cnt++;

                GVar.Db.DataRowDelete(m_dtTableDet, seqListForRemove[i]);
            }
            return cnt;
        }

        // [FUNC] DeleteDetail_Raw (취급원재료)
        private int DeleteDetail_Raw(bool _isAllDelete, bool _isShowMsg = true) {
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.DEL)) {
                return 0;
            }

            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1 || m_dtTableRaw.Rows.Count <= 1) {
                return 0;
            }

            bool canceledRowSelection = false;

            if (!_isAllDelete) {
                // 선택된 내역이 없다면 현재 내역을 선택한다.
                if (dataGrid2.SelectedItems.Count == 0) {
                    dataGrid2.SelectItem(tableView2.FocusedRowHandle);
                    canceledRowSelection = true;
                }
            }
            else {
                dataGrid2.SelectAll();
                canceledRowSelection = true;
            }

            // 마지막 빈 행은 빼준다.
            int lastRowHandle = dataGrid2.GetRowHandleByListIndex(m_dtTableRaw.Rows.Count - 1);
            if (dataGrid2.SelectedItems.Count == 1) {
                if (dataGrid2.GetSelectedRowHandles()[0] == lastRowHandle) {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DEL_LAST_ROW);
                    if (canceledRowSelection) {
                        dataGrid2.UnselectAll();
                    }
                    return 0;
                }

                // As in DeleteDetail, a single selected row with a negative wseq is removed from
                // the table only and 0 is returned.
                int iSeq = (int) ((System.Data.DataRowView) dataGrid2.SelectedItems[0])[m_dbRaw.KeyField3];
                if (iSeq < 0) {
                    GVar.Db.DataRowDelete(m_dtTableRaw, iSeq);
                    return 0;
                }
            }

            dataGrid2.UnselectItem(lastRowHandle);

            string caption, message;

            if (!_isAllDelete) {
                caption = J3Main.Properties.Resources.Str02600;
                message = string.Format(J3Main.Properties.Resources.Str04025, J3Main.Properties.Resources.MSG_DEL_YN, dataGrid2.SelectedItems.Count);
            }
            else {
                caption = J3Main.Properties.Resources.Str00003;
                message = string.Format("{0}", J3Main.Properties.Resources.MSG_DEL_ALL_YN);
            }

            // With _isShowMsg false the short-circuit skips the dialog entirely and deletion goes
            // ahead.
            if (_isShowMsg && MjLib.MsgBox.ShowYesNo(message, caption) == System.Windows.MessageBoxResult.No) {
                if (canceledRowSelection) {
                    dataGrid2.UnselectAll();
                }
                return 0;
            }

            // Each selected line's detail seq and wseq are captured together, because the raw
            // delete needs both along with the master key.
            string[] wSeqInfo = new string[dataGrid2.SelectedItems.Count];
            string[] seqInfo = new string[dataGrid2.SelectedItems.Count];
            int i = 0;
            foreach (System.Data.DataRowView row in dataGrid2.SelectedItems) {
                wSeqInfo[i] = row[m_dbRaw.KeyField3].ToString();
                seqInfo[i] = row[m_dbRaw.KeyField2].ToString();
                i++;
            }

            int cnt = 0;
            for (i = 0; i < wSeqInfo.Length; i++) {
                if (!m_dbRaw.DeleteRow(MasterIndex.ToString(), seqInfo[i], wSeqInfo[i], false)) {
                    return cnt;
                }
                cnt++;
                GVar.Db.DataRowDelete(m_dtTableRaw, wSeqInfo[i]);
            }
            return cnt;
        }

        // 찾기 컬럼에서 빈 값으로 Enter 입력 시 찾기 창이 열리도록 처리
        private void tableView1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key != System.Windows.Input.Key.Return) {
                return;
            }

            if (dataGrid1.View.ActiveEditor == null) {
                return;
            }

            // Only the three lookup columns that open find windows are handled; Enter in other
            // columns keeps its normal behaviour.
            if (!new[] { "pname", "sname", "cname"}.Contains(dataGrid1.CurrentColumn.FieldName)) {
                return;
            }

            // oldValue is the committed cell value and newValue the editor's text. When both are
            // empty, Enter would otherwise commit nothing.
            string oldValue = string.Empty;
            string newValue = string.Empty;

            if (dataGrid1.GetFocusedValue() != null) {
                oldValue = dataGrid1.GetFocusedValue().ToString();
            }
            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null) {
                newValue = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            if (oldValue == string.Empty && newValue == string.Empty) {
                // 값을 한 번 바꿨다가 비워야 검증 이벤트가 발생한다
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        // DataGrid2_preview 연관 이벤트
        private void tableView2_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key != System.Windows.Input.Key.Return) {
                return;
            }

            if (dataGrid2.View.ActiveEditor == null) {
                return;
            }

            if (!new[] { "pname", "oname", "sname"}.Contains(dataGrid2.CurrentColumn.FieldName)) {
                return;
            }

            string oldValue = string.Empty;
            string newValue = string.Empty;

            if (dataGrid2.GetFocusedValue() != null) {
                oldValue = dataGrid2.GetFocusedValue().ToString();
            }
            if (dataGrid2.View.ActiveEditor != null && dataGrid2.View.ActiveEditor.EditValue != null) {
                newValue = dataGrid2.View.ActiveEditor.EditValue.ToString();
            }

            if (oldValue == string.Empty && newValue == string.Empty) {
                dataGrid2.View.ActiveEditor.EditValue = 1;
                dataGrid2.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        // dataGrid1 창고 이벤트
		private void GridColumn1_Sname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e) {
            StoreHousesFindWindow.Params findWndParam = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow selectedRow = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), findWndParam, Window.GetWindow(this));

            if (selectedRow != null) {
                if (m_MakeType == MakeType.OUT && (bool)selectedRow["gubun"] == false) {
                    MessageBox.Show(J3Main.Properties.Resources.Str08233, J3Main.Properties.Resources.Str01055);
                    dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed) {
                        dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }

                // The table row is found by list index, because e.RowHandle is a grid handle and
                // may differ once the grid is sorted.
                int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableDet.Rows[listIndex]["scode"] = selectedRow["code"];
                dataGrid1.View.ActiveEditor.EditValue = selectedRow["name"];
            }
            else {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        // dataGrid1 제품 선택 이벤트
        private void GridColumn1_Pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e) {
            if (int.Parse(((System.Data.DataRowView) e.Row).Row["scode"].ToString()) == -1) {
                System.Windows.MessageBox.Show("지시가능한 창고를 선택하여 주십시오.", "확인"); // 2015.05.15 메시지 추가
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) {
                    dataGrid1.StayCurrentCell(e);
                }
                return;
            }

            int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            ///////////////////////////////////////////////
            // 멀티(행추가) 찾기
            ///////////////////////////////////////////////
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true) {
                ProductDalvazoFindWindow.Params findWndParam = new ProductDalvazoFindWindow.Params((e.Value) == null ? string.Empty : e.Value.ToString());
                findWndParam.IsAllowProdAddNew = false;
                findWndParam.Ccode = (int) fbCustomer.GetCodeToInt(0);
                findWndParam.BizMode = BizMode.SALE;
                findWndParam.Ocode = ((int) m_dtRowMst["ocode"]);
                findWndParam.Scode = GVar.LoginUser.StoreHouseCode;

                IFindBox OBJ = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(OBJ, findWndParam, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false) {
                ProductFindWindow.Params findWndParam = new ProductFindWindow.Params((e.Value) == null ? string.Empty : e.Value.ToString());
                findWndParam.IsAllowProdAddNew = false;
                findWndParam.Ccode = (int) fbCustomer.GetCodeToInt(0);
                findWndParam.BizMode = BizMode.SALE;
                findWndParam.Ocode = ((int) m_dtRowMst["ocode"]);
                findWndParam.Scode = GVar.LoginUser.StoreHouseCode;

                IFindBox OBJ = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(OBJ, findWndParam, Window.GetWindow(this));
            }
            else {
                ProductInformalFindWindow.Params findWndParam = new ProductInformalFindWindow.Params((e.Value) == null ? string.Empty : e.Value.ToString());
                findWndParam.IsAllowProdAddNew = false;
                findWndParam.Ccode = (int) fbCustomer.GetCodeToInt(0);
                findWndParam.BizMode = BizMode.SALE;
                findWndParam.Ocode = ((int)m_dtRowMst["ocode"]);
                findWndParam.Scode = GVar.LoginUser.StoreHouseCode;

                IFindBox OBJ = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(OBJ, findWndParam, Window.GetWindow(this));
            }

            // Only the first chosen product fills the focused row here, with its name written
            // through the open editor. Any further picks are inserted by
            // tableView1_CellValueChanged from m_prodFindedTable.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0) {
                InputProduct(listIndex, m_prodFindedTable.Rows[0], true);
            }
            else {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

		/// <summary>
		/// Saves detail edits immediately. In an Added row only a pname change saves: the master is
		/// inserted if needed, then each chosen product becomes a stored line. In a stored row the
		/// change goes to UpdateDetail. A product change replaces its raw lines, and a qty change
		/// rescales them.
		/// </summary>
		private void tableView1_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e) {
            if (e.OldValue == e.Value)
            {
                return; 
            }
            if (m_isReadOnlyAuth) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04008);
                return;
            }

            // 신규 행
            int iListIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            DataRow row = m_dtTableDet.Rows[iListIndex];

            if (row.RowState == System.Data.DataRowState.Added) {
                // Without INPUT authority the cell goes back to its old value and nothing is
                // saved.
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.INPUT)) {
                    row[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // pname이 변경된 경우에만 저장
                if (e.Column.FieldName != "pname") {
                    return;
                }

                if (MasterIndex == -1) {
                    if (!InsertMaster()) {
                        return;
                    }
                }

                int count = 0;
                int loop = 0;
                System.Data.DataRow rowItem = row;
                // Inserts one line per chosen product. For example, three products picked on the
                // input row of a 2-row table (index 1): pass 1 inserts row 1, loads its raw lines
                // and appends row 2. InputProduct then fills row 2 with product 2, and pass 2
                // inserts it and appends row 3. Pass 3 does product 3 and appends row 4. loop
                // reaches 3 and the loop ends.
                for (; ; ) {
                    if (!m_dbDet.InsertRow((DataRow) rowItem, (DataRow) m_dtRowMst, true, false)) {
                        break;
                    }
                    m_dtRowDet = rowItem;
                    count++;

                    if (iListIndex == m_dtTableDet.Rows.Count - 1) {
                        RefreshSheet_Raw();
                        // 현재 포커스 위치가 마지막일 경우 새로운 행 추가
                        if (m_dtTableDet.Rows[m_dtTableDet.Rows.Count-1]["seq"].ToString() != "0") {
                            AddNewRow();
                        }
                    }
                    else {
                        // When the edited row is not last, a blank row is inserted right after it
                        // only while more products remain, so no empty row is left between lines.
                        if (loop < m_prodFindedTable.Rows.Count-1) {
                            AddNewRow(iListIndex + 1);
                        }
                        RefreshSheet_Raw();
                    }

                    loop++;

                    if (loop >= m_prodFindedTable.Rows.Count) {
                        break;
                    }

                    iListIndex = m_dtTableDet.Rows.Count - 1;
                    rowItem = m_dtTableDet.Rows[iListIndex];

                    InputProduct(iListIndex, m_prodFindedTable.Rows[loop], false);
                }
            }
            else {
                // 수정
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.EDIT)) {
                    row.RejectChanges();
                    return;
                }

                // For example, a qty changed from 5 to 8 stores 5. An edit to another column
                // stores the row's current qty.
                m_dOldQty_1 = 0;
                if (e.Column.FieldName == "qty") {
                    m_dOldQty_1 = double.Parse(e.OldValue.ToString());
                }
                else { 
                    m_dOldQty_1 = (double)row["qty"]; 
                }

                // 행 상태가 Unchanged이면서 Proposed 버전이 남아있으면 편집을 종료한다
                if (row.RowState == System.Data.DataRowState.Unchanged && row.HasVersion(System.Data.DataRowVersion.Proposed)){
                    row.EndEdit();
                }
                
                int customerCode = fbCustomer.GetCodeToInt(0);

                // A failed update rolls the row back to its last accepted values.
                if (!UpdateDetail(row, e.Column.FieldName, iListIndex)) {
                    row.RejectChanges();
                } else {
                    // 제품이 변경된 경우 BOM 정보를 Delete & RefreshRawSheet
                    if (e.Column.FieldName == "pname") {
                        if (e.OldValue.ToString() != e.Value.ToString()) {
                            DeleteDetail_Raw(true, false);
                            RefreshSheet_Raw();
                        }
                    }
                    // For example, qty changed to 4 on a line whose raw material has unitqty 2.5
                    // sets that raw qty to 10.
                    if (e.Column.FieldName == "qty")
                    {
                        // 수량이 변경되면 원재료 수량을 단위수량(unitqty) 기준으로 다시 계산한다
                        ChangeRawQty((double)row["qty"]);
                    }
                }
            }
        }


        /* dataGrid2 이벤트들 */
        // 사업장 선택 이벤트
        private void GridColumn2_Oname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e) {
            FindWindowParamsBase findWndParam = new OfficesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());

            DataRow selectedRow = TableBase.ShowFindWindow(new OfficesTable.DataFind(), findWndParam, Window.GetWindow(this));

            if (selectedRow != null)
            {
                int listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableRaw.Rows[listIndex]["ocode"] = selectedRow["code"];
                dataGrid2.View.ActiveEditor.EditValue = selectedRow["comp_name"];
            }
            else
            {
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed) {
                    dataGrid2.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// The warehouse search is limited to the office already on this raw line, read from its
        /// 'ocode' column.
        /// </summary>
        private void GridColumn2_Sname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e) {
            StoreHousesFindWindow.Params findWndParam = new StoreHousesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());

            findWndParam.Ocode = (int)m_dtTableRaw.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["ocode"];

            DataRow selectedRow = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), findWndParam, Window.GetWindow(this));

            if (selectedRow != null)
            {
                int listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableRaw.Rows[listIndex]["scode"] = selectedRow["code"];
                dataGrid2.View.ActiveEditor.EditValue = selectedRow["name"];
            }
            else
            {
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed) {
                    dataGrid2.StayCurrentCell(e);
                }
            }
        }

        // dataGrid2 Pname (취급원재료)
        private void GridColumn2_Pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e) {
            DataRowView rowView = (DataRowView)e.Row;
            int listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true) {
                ProductDalvazoFindWindow.Params findWndParam = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                findWndParam.IsAllowProdAddNew = false;
                findWndParam.Ccode = fbCustomer.GetCodeToInt(0);
                findWndParam.BizMode = BizMode.SALE;
                findWndParam.Ocode = ((int)m_dtRowMst["ocode"]);
                findWndParam.Scode = GVar.LoginUser.StoreHouseCode;
                ProductTable.DataFind OBJ = new ProductTable.DataFind();

                m_prodFindedTable = TableBase.ShowMuitiFindWindow(OBJ, findWndParam, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false) {
                ProductFindWindow.Params findWndParam = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                findWndParam.IsAllowProdAddNew = false;
                findWndParam.Ccode = fbCustomer.GetCodeToInt(0);
                findWndParam.BizMode = BizMode.SALE;
                findWndParam.Ocode = ((int)m_dtRowMst["ocode"]);
                findWndParam.Scode = GVar.LoginUser.StoreHouseCode;

                ProductTable.DataFind OBJ = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(OBJ, findWndParam, Window.GetWindow(this));
            }
            else {
                ProductInformalFindWindow.Params findWndParam = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                findWndParam.IsAllowProdAddNew = false;
                findWndParam.Ccode = fbCustomer.GetCodeToInt(0);
                findWndParam.BizMode = BizMode.SALE;
                findWndParam.Ocode = ((int)m_dtRowMst["ocode"]);
                findWndParam.Scode = GVar.LoginUser.StoreHouseCode;

                ProductTable.DataFind OBJ = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(OBJ, findWndParam, Window.GetWindow(this));
            }

            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0) {
                if (m_prodFindedTable.Rows[0]["code"].ToString() == m_dtRowDet["pcode"].ToString()){
                    MessageBox.Show(J3Main.Properties.Resources.Str08234, J3Main.Properties.Resources.Str01055);
                    dataGrid2.View.HideEditor();
                    if (dataGrid2.IsEnterKeyPressed) {
                        dataGrid2.StayCurrentCell(e);
                    }
                    return;
                }
                InputProduct_Raw(listIndex, m_prodFindedTable.Rows[0], true);
            }
            else {
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed) {
                    dataGrid2.StayCurrentCell(e);
                }
            }
        }

		/// <summary>
		/// Raw-line counterpart of tableView1_CellValueChanged. In an Added row, any column other
		/// than pname is reverted, so a raw line is saved only once it has a product, and several
		/// chosen products are inserted one row each. In a stored row the change goes to
		/// UpdateDetail_Raw and is rolled back on failure.
		/// </summary>
		private void tableView2_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e) {
            if (e.OldValue == e.Value)
            {
                return;
            }
            if (m_isReadOnlyAuth) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04008);
                return;
            }

            // 신규 행
            int iListIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
            DataRow row = m_dtTableRaw.Rows[iListIndex];

            // 행 추가 모드
            if (row.RowState == System.Data.DataRowState.Added) {
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.INPUT)) {
                    row[e.Column.FieldName] = e.OldValue;
                    return;
                }

                if (e.Column.FieldName != "pname") {
                    row[e.Column.FieldName] = e.OldValue;
                    return;
                }

                int count = 0;
                int loop = 0;
                System.Data.DataRow rowItem = row;
                for (; ; ) {
                    // No master insert is tried here. Raw rows exist only under a saved detail
                    // line, which already means a stored master.
                    if (!m_dbRaw.InsertRow((DataRow) rowItem, (DataRow) m_dtRowMst, true, false)) {
                        break;
                    }
                    count++;

                    // 현재 포커스 위치가 마지막일 경우 새로운 행 추가
                    if (iListIndex == m_dtTableRaw.Rows.Count - 1) {
                        AddNewRow_Raw();
                    } else {
                        if (loop < m_prodFindedTable.Rows.Count - 1) {
                            AddNewRow_Raw(iListIndex + 1);
                        }
                    }

                    loop++;

                    if (loop >= m_prodFindedTable.Rows.Count) {
                        break;
                    }

                    iListIndex = m_dtTableRaw.Rows.Count - 1;
                    rowItem = m_dtTableRaw.Rows[iListIndex];

                    InputProduct_Raw(iListIndex, m_prodFindedTable.Rows[loop], false);
                }
            }
            else {
                // 수정모드
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), J3Main.DbObject.AuthorityType.EDIT)) {
                    row.RejectChanges();
                    return;
                }

                // GetFirstData returns the first warehouse code of the new office and its name
                // through the out parameter. Both are written before the row is saved, so office
                // and warehouse stay consistent.
                if (e.Column.FieldName == "oname") {
                    int scode = 0;
                    string sname = string.Empty;
                    string strName1 = "sname";
                    string strName2 = "scode";
                    scode = StoreHousesTable.GetFirstData(GVar.Db, int.Parse(dataGrid2.GetCellValue(e.RowHandle, "ocode").ToString()), out sname);
                    m_dtTableRaw.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)][strName2] = scode;
                    m_dtTableRaw.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)][strName1] = sname;
                }

                m_dOldQty_2 = 0;
                if (e.Column.Name == "qty") {
                    m_dOldQty_2 = double.Parse(e.OldValue.ToString());
                }
                else { 
                    m_dOldQty_2 = (double)row["qty"];
                }

                if (row.RowState == System.Data.DataRowState.Unchanged && row.HasVersion(System.Data.DataRowVersion.Proposed)) {
                    row.EndEdit();
                }

                int customerCode = fbCustomer.GetCodeToInt(0);

                if (!UpdateDetail_Raw(row, e.Column.FieldName, iListIndex)) {
                    row.RejectChanges();
                }
            }
		}

        #region Update
        // [FUNC] UpdateDetail
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex) {
            if (m_isReadOnlyAuth) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04008);
                return false;
            }

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // 2015.05.27 원재품목월별합계에서 제조상품코드 사용하기 때문에 변경사항이 있을때마다 업데이트 되도록 바꿈
            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst, false, DataInputPath.NONE)) {
                return false;
            }

            return true;
        }

        // [FUNC] UpdateDetail_Raw
        private bool UpdateDetail_Raw(DataRow _dtRow, string _fieldName, int _listindex) {
            if (m_isReadOnlyAuth) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04008);
                return false;
            }

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // 2015.05.27 원재품목월별합계에서 제조상품코드 사용하기 때문에 변경사항이 있을때마다 업데이트 되도록 바꿈
            if (!m_dbRaw.UpdateRow(_dtRow, m_dtRowMst, false, DataInputPath.NONE)) {
                return false;
            }

            return true;
        }

        // [FUNC] InputProduct
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor) {
            // 이미 저장된 행이면 기존 수량을 유지한다.
            DataRow row = m_dtTableDet.Rows[_listindex];
            double originalQty = (double) row["qty"];
            // KeyField2 is the detail seq. A positive value means the row is already stored; for
            // the input row it is 0, so qty comes from the find row.
            bool rowAdded = (int) row[m_dbDet.KeyField2] > 0;              // 기존 추가된 키?
            int ocode = (int) m_dtRowMst["ocode"];
            int ccode = fbCustomer.GetCodeToInt(0);
            int pcode = (int) _prodFindedRow["code"];                                              // 찾은 상품코드
            double qty;
            if (rowAdded) {
                qty = (double) row["qty"];
            } else {
                qty = Convert.ToDouble(_prodFindedRow["qty"]);
            }

            if (_isActiveEditor) {
                dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else {
                row["pname"] = _prodFindedRow["name"];
            }
            row["pnorm"] = _prodFindedRow["norm"];
            row["unit"] = _prodFindedRow["unit"];

            row["pcode"] = _prodFindedRow["code"];
            if (!rowAdded) {
                row["qty"] = qty;
            }

            SetOutData(row);

            return true;
        }
        #endregion

        #region SetOutData
        /// <summary>
        /// Looks up the bomlist_link entry for the row's bomtype, bomtype_seq and pcode, and copies
        /// its process code and name and its order customer name and code1 into the row. A failed
        /// query or no match leaves the row untouched. ord_ccode is overwritten only when the link
        /// has a positive customer; the IFNULL defaults turn a missing customer into 0 and empty
        /// text.
        /// </summary>
        private void SetOutData(DataRow _nRow) {
            DataTable dt = null;
            string vSql = string.Empty;

            vSql = "SELECT";
            vSql += " ifnull(a.ord_ccode, 0) AS ord_ccode,";
            vSql += " a.mft_code,";
            vSql += " IFNULL(c.comp_name, '') AS cname,";
            vSql += " IFNULL(m.name, '') AS mft_name,";
            vSql += " IFNULL(c.code1, '') AS ccode1";
            vSql += " FROM bomlist_link AS a";
            vSql += " LEFT JOIN customers AS c ON a.ord_ccode = c.code";
            vSql += " LEFT JOIN mft_process_m AS m ON a.mft_code = m.code";
            vSql += " WHERE";
            vSql = vSql + " a.bomtype = " + ((int) int.Parse(_nRow["bomtype"].ToString())).ToString();
            vSql = vSql + " AND a.seq = " + ((int) int.Parse(_nRow["bomtype_seq"].ToString())).ToString();
            vSql = vSql + " AND a.pcode = " + ((int) int.Parse(_nRow["pcode"].ToString())).ToString();

            dt = GVar.Db.GetDataTable(vSql, true, false);
            if (dt == null) { return; }

            // 없는 경우 return
            if (dt.Rows.Count == 0) {
                return;
            }

            _nRow["mft_code"] = dt.Rows[0]["mft_code"].ToString();
            _nRow["mft_name"] = dt.Rows[0]["mft_name"].ToString();

            _nRow["cname"] = dt.Rows[0]["cname"].ToString();
            _nRow["ccode1"] = dt.Rows[0]["ccode1"].ToString();

            if (Convert.ToInt32(dt.Rows[0]["ord_ccode"]) > 0)
            {
                _nRow["ord_ccode"] = dt.Rows[0]["ord_ccode"].ToString();
            }

        }
        #endregion

        #region Raw
        // [FUNC] InputProduct_Raw
        private bool InputProduct_Raw(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor) {
            DataRow row = m_dtTableRaw.Rows[_listindex];
            double originalQty = (double) row["qty"];
            bool rowAdded = (int) row[m_dbRaw.KeyField3] > 0;              // 기존 추가된 키?
            int ocode = (int) m_dtRowMst["ocode"];
            int ccode = fbCustomer.GetCodeToInt(0);
            int pcode = (int) _prodFindedRow["code"];                                              // 찾은 상품코드
            double qty;

            if (rowAdded) {
                qty = (double) row["qty"];
            } else {
                qty = Convert.ToDouble(_prodFindedRow["qty"]);
            }

            if (_isActiveEditor) {
                dataGrid2.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else {
                row["pname"] = _prodFindedRow["name"];
            }
            row["pnorm"] = _prodFindedRow["norm"];
            row["unit"] = _prodFindedRow["unit"];
            row["pcode"] = _prodFindedRow["code"];
            if (!rowAdded) {
                row["qty"] = qty;
            }

            return true;
        }
        #endregion

        #region AddNewRow
        /// <summary>신규 디테일 행의 기본값(제조지시)</summary>
        /// <param name="_insertPos">행 추가 위치. -1이면 마지막행에 추가</param>
        private System.Data.DataRow AddNewRow(int _insertPos = -1) {
            DataRow row = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);

            // midx copies MasterIndex, which is -1 until InsertMaster sets the real key on row 0.
            row["midx"] = MasterIndex;
            
            row["unit"] = System.DBNull.Value;
            row["packqty"] = System.DBNull.Value;
            row["bowlpackqty"] = System.DBNull.Value;
            row["qty"] = 0;
            row["ord_ccode"] = System.DBNull.Value;
            
            // 2015.05.15 창고코드 셋팅 NOT NULL이라 입력 안되서 저장 안됨
            // 2015.07.21 출고상품창고 변경사항 요청에 따라 다른 창고를 지정하지 않고 '본사' 창고로 출고되도록 요청
            int iFirstOcode = 0;
            string sFirstOname = string.Empty;
            // The default warehouse is the first warehouse of the office selected in the combo.
            // StoreHousesTable.GetFirstData looks it up and returns its name through the out
            // parameter.
            int iComboCode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            iFirstOcode = StoreHousesTable.GetFirstData(GVar.Db, iComboCode, out sFirstOname);
            
            // With another row present, the bundle number is copied from the second-to-last table
            // row, so a new line continues the previous bundle.
            if (m_dtTableDet.Rows.Count > 1)
            { 
                row["bundlenum"] = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 2]["bundlenum"];
            }
            row["scode"] = iFirstOcode;
            row["sname"] = sFirstOname;
            
            // Process and production line both default to code 1 with fixed display names.
            // RefreshSheet's inner joins list only lines whose codes exist in mft_process_m and
            // makeline_m.
            row["mft_code"] = 1;
            row["mft_name"] = "조립공정";
            row["line_code"] = 1;
            row["line_name"] = "(미지정)";
            row["maketype"] = 0;
            
            // 조회 초기 매개변수 NULL인 경우 추가시 에러 발생(총코드 BOM → 0(일반))
            row["bomtype"] = 0;
            row["bomtype_seq"] = 0;
            
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;
            if (m_dtTableDet.Rows.Count <= 1) {
                row["scode"] = iFirstOcode;
                row["sname"] = sFirstOname;
            }
            else {
                int iIdx = m_dtTableDet.Rows.IndexOf(row);

                if (iIdx == m_dtTableDet.Rows.Count - 1) {
                    DataRow rowPrev = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 2];
                }
                else {
                    DataRow rowPrev = m_dtTableDet.Rows[iIdx + 1];
                }
            }
            return row;
        }

        // [FUNC] AddNewRow_Raw
        /// <summary>신규 원재료 행의 기본값(취급원재료)</summary>
        /// <param name="_insertPos">행 추가 위치. -1이면 마지막행에 추가</param>
        private DataRow AddNewRow_Raw(int _insertPos = -1, DataRow _nRow = null, int _scode = 1, string _sname = "") {
            DataRow nRow = null;
            DataRow oRow = null;

            int iOcode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            string sOcode = GetOfficeName(iOcode);

            // 기준 디테일 행이 없으면 현재 포커스 행을 사용
            if (_nRow == null) {
                int index = dataGrid1.View.FocusedRowHandle;
                if (index < 0) {
                    return null;
                }
                oRow = ((System.Data.DataRowView) dataGrid1.GetRow(index)).Row;
            } else {
                oRow = _nRow;
            }

            nRow = m_dbRaw.GetNewRow_Key3(m_dtTableRaw, _insertPos);
            nRow["midx"] = MasterIndex;
            // Copying seq ties the raw row to its detail line. A raw row under the input row would
            // carry seq 0.
            nRow["seq"] = oRow["seq"];

            nRow["unit"] = System.DBNull.Value;
            nRow["packqty"] = System.DBNull.Value;
            nRow["bowlpackqty"] = System.DBNull.Value;
            nRow["qty"] = 0;
            // unitqty starts at 1, so after a detail qty change to 4, ChangeRawQty sets a stored
            // manual line to 4.
            nRow["unitqty"] = 1;            
            nRow["ocode"] = iOcode;
            nRow["oname"] = sOcode;
            nRow["scode"] = _scode;
            nRow["sname"] = _sname;

            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dtTableRaw.Rows.Count <= 1) {
                nRow["ocode"] = iOcode;
                nRow["oname"] = sOcode;
                nRow["scode"] = _scode;
                nRow["sname"] = _sname;
            } else {
                int iIdx = m_dtTableRaw.Rows.IndexOf(nRow);

                if (iIdx == m_dtTableRaw.Rows.Count - 1) {
                    DataRow oldRow = m_dtTableRaw.Rows[m_dtTableRaw.Rows.Count - 2];
                } else {
                    DataRow oldRow = m_dtTableRaw.Rows[iIdx + 1];
                }
            }
            return nRow;
        }
        #endregion

        // 26.04.21 코드로 사업장 명 불러오기
        private string GetOfficeName(int _iOcode)
        {
            string vSql = string.Empty;
            string sName = string.Empty;

            vSql = "SELECT a.comp_name FROM offices AS a WHERE a.code = " + _iOcode.ToString();
            sName = GVar.Db.ExecuteScalar(vSql);
            return sName;
        }

        // dataGrid1.CurrentColumnChanged Function 
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e) {
            if (this.IsInitialized == false) {
                return;
            }

            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return) == false && dataGrid1.IsEnterKeyPressed == false) {
                return;
            }

            if (IsTabStopColumn(e.NewColumn.FieldName) == false) {
                tableView1.MoveNextCell();
            }
        }

        /// <summary>
        /// Same Enter skipping for the raw grid, using IsTabStopColumn_Raw.
        /// </summary>
        private void dataGrid2_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e) {
            if (this.IsInitialized == false) {
                return;
            }

            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return) == false && dataGrid2.IsEnterKeyPressed == false) {
                return;
            }

            if (IsTabStopColumn_Raw(e.NewColumn.FieldName) == false) {
                tableView2.MoveNextCell();
            }
        }

        // dataGrid1 현재 행 변경 이벤트
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e) {
            string strMsg = string.Empty;

            if (e.RoutedEvent == null) {
                return;
            }

            DataRowView view = e.NewItem as DataRowView;

            if (view == null) {
                grb_sub.Header = "[BOM]";
                m_dtRowDet = null;
                return;
            }

            m_dtRowDet = view.Row;

            strMsg = "[";

            // Type codes 0, 1 and 2 add BOM, SET and BOX labels, and other codes add none. For
            // example, bomtype 1, pname "A", pnorm "10", qty 3 and unit "EA" give "[ SET A(10) x 3
            // EA]".
            if (m_dtRowDet["bomtype"].ToString() != string.Empty) {
                if (int.Parse(m_dtRowDet["bomtype"].ToString()) == 0) {
                    strMsg += " BOM ";
                }
                else if (int.Parse(m_dtRowDet["bomtype"].ToString()) == 1) {
                    strMsg += " SET ";
                }
                else if (int.Parse(m_dtRowDet["bomtype"].ToString()) == 2) {
                    strMsg += " BOX ";
                }
            }

            if (m_dtRowDet["pname"].ToString() != string.Empty) {
                strMsg += m_dtRowDet["pname"].ToString();
            }
            if (m_dtRowDet["pnorm"].ToString() != string.Empty) {
                strMsg += "(" + m_dtRowDet["pnorm"].ToString() + ")";
            }
            if (m_dtRowDet["pnorm"].ToString() != "0") {
                strMsg += " x " + m_dtRowDet["qty"].ToString();
            }
            if (m_dtRowDet["unit"].ToString() != string.Empty) {
                strMsg += " " + m_dtRowDet["unit"].ToString();
            }

            strMsg += "]";

            grb_sub.Header = strMsg;

            // 제조지시 행이 변경되면 원재료 목록을 다시 읽는다
            RefreshSheet_Raw(false);
        }

        // [FUNC] IsTabStopColumn
        private bool IsTabStopColumn(string _fieldName) {
            bool ret = true;

            if (dataGrid1.Columns[_fieldName] == null) {
                return false;
            }

            if ((DevExpress.Utils.DefaultBoolean) dataGrid1.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False) {
                ret = false;
            }
            return ret;
        }

        // [FUNC] IsTabStopColumn_Raw
        private bool IsTabStopColumn_Raw(string _fieldName) {
            bool ret = true;

            if (dataGrid2.Columns[_fieldName] == null) {
                return false;
            }

            if ((DevExpress.Utils.DefaultBoolean) dataGrid2.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False) {
                ret = false;
            }
            return ret;
        }

        #region 그리드 상태 도움말 및 코멘트 처리
        // 추가 이벤트 
        private void ButtonEditSettings1_DefaultButtonClick(object sender, RoutedEventArgs e) {
            // 버튼편집기능의 Parent가 DataGrid이기 때문에 강제로 에디트모드를 Close로 변경하면 폐기되기때문에 Dispatcher만 가능하다.
            Dispatcher.BeginInvoke(new Action(CellButtonClick1));
        }

        /// <summary>
        /// Runs after the click through the dispatcher. Setting an empty editor to 1 and then to
        /// empty guarantees a value change, and closing and reopening the editor commits it, so the
        /// column's Validate handler opens its find window with an empty search.
        /// </summary>
        private void CellButtonClick1() {
            if (dataGrid1.View.ActiveEditor == null) {
                return;
            }

            // 강제명시 기능으로 실제 에디터에 값이 입력되지 않은 상태이기 때문에 행수정된 행유지가 되지 않는다.
            if (Convert.ToString(dataGrid1.View.ActiveEditor.EditValue) == string.Empty) {
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }

            // 값을 INPUT COLUMN 값으로 강제명시시킴(파괴방지)
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }

        private void ButtonEditSettings2_DefaultButtonClick(object sender, RoutedEventArgs e) {
            // 버튼편집기능의 Parent가 DataGrid이기 때문에 강제로 에디트모드를 Close로 변경하면 폐기되기때문에 Dispatcher만 가능하다.
            Dispatcher.BeginInvoke(new Action(CellButtonClick2));
        }

        /// <summary>
        /// Same forced revalidation for the raw grid.
        /// </summary>
        private void CellButtonClick2() {
            if (dataGrid2.View.ActiveEditor == null) {
                return;
            }

            // 강제명시 기능으로 실제 에디터에 값이 입력되지 않은 상태이기 때문에 행수정된 행유지가 되지 않는다.
            if (Convert.ToString(dataGrid2.View.ActiveEditor.EditValue) == string.Empty) {
                dataGrid2.View.ActiveEditor.EditValue = 1;
            }

            // 값을 INPUT COLUMN 값으로 강제명시시킴(파괴방지)
            dataGrid2.View.ActiveEditor.EditValue = string.Empty;
            dataGrid2.View.CloseEditor();
            dataGrid2.View.ShowEditor();
        }

        // 하위 BOM까지 재귀적으로 자동 소모 처리
        private void AddAutoSubMake(double _dInputQty) {
            // sql 문자형
            string vSql = string.Empty;
            // 해당 제조 행의 bomtype, bomtype_seq, pcode 키
            string vPcode = string.Empty;
            int nBomType = 0;
            int nBomTypeSeq = 0;

            DataTable dtTable1 = null;
            DataTable dtTable2 = null;

            // 소모 수량
            double dInput = _dInputQty;

            // Without a current line there is no product to expand, so nothing is generated.
            if (m_dtRowDet != null) {
                vPcode = m_dtRowDet["pcode"].ToString();
                if (m_dtRowDet["bomtype"].ToString() != "") {
                    nBomType = int.Parse(m_dtRowDet["bomtype"].ToString());
                }
                if (m_dtRowDet["bomtype_seq"].ToString() != "") {
                    nBomTypeSeq = int.Parse(m_dtRowDet["bomtype_seq"].ToString());
                }
            } else {
                return;
            }

            #region 생산등록 → BOM 구성재료 첨가
            AddBomData(false);
            #endregion

            // Summing by pscode lists each component once even if the BOM repeats it. 'remarks' is
            // selected as an empty literal.
            vSql = "SELECT a.pscode, SUM(a.qty) AS qty, a.scode, s.name AS sname,";
            vSql += " p.code1 AS pcode1,";
            vSql += " p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name AS pname, p.norm AS pnorm, '' as remarks";
            vSql += " FROM " + BOM_TABLE_NAME + " AS a";
            vSql += " INNER JOIN product_m as p ON a.pscode = p.code";
            vSql += " INNER JOIN storehouses AS s ON a.scode = s.code";
            vSql += " WHERE";
            vSql = vSql + " a.bomtype = " + nBomType.ToString();
            vSql = vSql + " AND a.seq = " + nBomTypeSeq.ToString();
            vSql = vSql + " AND a.pcode = " + vPcode;
            vSql += " GROUP BY a.pscode";
            vSql += " ORDER BY a.pscode ASC";

            dtTable1 = GVar.Db.GetDataTable(vSql, true, false);

            // m_dtRowDet changes inside the loop through AddAutoProdData, but bomtype, seq and the
            // input quantity were copied into locals before the loop, so later components still
            // use the parent's values.
            for (int i = 0; i < dtTable1.Rows.Count; i++) {
                dtTable2 = null;

                DataRow row1 = dtTable1.Rows[i];

                vSql = "SELECT a.pscode, ";
                vSql += " p.code1 AS pcode1,";
                vSql += " p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name AS pname, p.norm AS pnorm, '' as remarks";
                vSql += " FROM  " + BOM_TABLE_NAME + "  AS a";
                vSql += " INNER JOIN product_m as p ON a.pscode = p.code";
                vSql += " WHERE";

                vSql = vSql + " a.bomtype = " + nBomType.ToString();
                vSql = vSql + " AND a.seq = " + nBomTypeSeq.ToString();
                // The probe checks whether the component is itself a product with a BOM under the
                // parent's bomtype and seq. Only the number of rows matters.
                vSql = vSql + " AND a.pcode = " + row1["pscode"].ToString();
                vSql += " GROUP BY a.pscode";
                vSql += " ORDER BY a.pscode ASC";

                dtTable2 = GVar.Db.GetDataTable(vSql, true, false);

                // 하위 BOM이 있으면 재귀 호출
                if (dtTable2 != null && dtTable2.Rows.Count != 0) {
                    // The component's line quantity is the parent's input times the summed
                    // component qty. The recursive call multiplies again at the next level.
                    double iInput = dInput * (double) GMod.ConvertToDouble(row1["qty"]);
                    AddAutoProdData(row1, iInput);
                    m_AutoSubMakeSuccYn = true;
                    AddAutoSubMake((double)iInput);
                }
            }
        }


        /// <summary>
        /// Turns a BOM component into a stored production line. It reuses the trailing input row,
        /// or appends one when the last row is already saved, then copies name, norm, unit and
        /// code, sets qty, optionally takes the BOM warehouse, applies SetOutData and inserts the
        /// row. On success the row becomes m_dtRowDet and its raw lines are reloaded into
        /// m_dtTableRaw; the caller rebinds the grid.
        /// </summary>
        private void AddAutoProdData(DataRow _nRow, double _dQty = 1) {
            System.Data.DataRow rowItem = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1];

            // 마지막 행이 이미 저장된 행이면 새 행 추가
            if (rowItem["seq"].ToString() != "0") {
                AddNewRow();
                rowItem = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1];
            }

            rowItem["pname"] = _nRow["pname"];
            rowItem["pnorm"] = _nRow["pnorm"];
            rowItem["unit"] = _nRow["unit"];

            rowItem["pcode"] = _nRow["pscode"];
            rowItem["qty"] = _dQty;
            
            // With this PC setting on, the warehouse comes from the BOM row instead of the default
            // set by AddNewRow.
            if (System.Convert.ToBoolean(GVar.ConfigPC.GetValue("생산등록_BOM내역창고로출고처리", "False"))) {
                rowItem["scode"] = _nRow["scode"];
                rowItem["sname"] = _nRow["sname"];
            }

            SetOutData(rowItem);

            rowItem.AcceptChanges();

            // Setting m_dtRowDet here is what makes the recursive AddAutoSubMake call work on this
            // new line.
            if (m_dbDet.InsertRow(rowItem, m_dtRowMst, true, false)) {
                m_dtRowDet = rowItem;

                // 현재 Master_Index 및 Seq를 이용
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Clear();
                sb.Append("SELECT a.*");
                sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
                sb.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, a.remarks, o.comp_name AS oname");
                sb.AppendFormat(" FROM {0} AS a", RAW_TABLE_NAME);
                sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code");
                sb.Append(" INNER JOIN storehouses AS s ON a.scode = s.code");
                sb.Append(" INNER JOIN offices AS o ON a.ocode = o.code");
                sb.AppendFormat(" WHERE a.midx = {0}", GMod.ConvertToInt(m_dtRowDet["midx"].ToString()));
                sb.AppendFormat(" AND a.seq = {0}", GMod.ConvertToInt(m_dtRowDet["seq"].ToString()));
                sb.Append(" ORDER BY a.wseq");

                string vSql = sb.ToString();

                if (m_dtTableRaw != null) {
                    m_dtTableRaw.Dispose();
                }

                m_dtTableRaw = GVar.Db.GetDataTable(vSql, true, false);
            }
        }

        /// <summary>
        /// Copies the current line's BOM into raw lines, one per BOM row in pscode order, and
        /// inserts each one. The raw qty is the detail qty times the BOM qty, and the BOM qty is
        /// kept as unitqty for later rescaling. For example, detail qty 4 and BOM qty 0.5 give qty
        /// 2 and unitqty 0.5. With no current line or no BOM rows nothing happens, and a failed
        /// insert returns at once.
        /// </summary>
        private void AddBomData(bool bWaitView = true) {
            string vSql = string.Empty;
            string vPcode = string.Empty;
            int nBomtype = 0;
            int nBomtypeSeq = 0;

            double dInput = 0;

            MjWpfForms.WaitDialog wd = null;

            DataTable dtTable = null;

            if (m_dtRowDet != null) {
                vPcode = m_dtRowDet["pcode"].ToString();
                if (m_dtRowDet["bomtype"].ToString() != "") {
                    nBomtype = int.Parse(m_dtRowDet["bomtype"].ToString());
                }
                if (m_dtRowDet["bomtype_seq"].ToString() != "") {
                    nBomtypeSeq = int.Parse(m_dtRowDet["bomtype_seq"].ToString());
                }
            }
            else {
                return;
            }
            
            vSql = "SELECT";
            vSql += " a.pscode AS pcode, a.qty,";
            vSql += " p.code1 AS pcode1,";
            vSql += " p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name AS pname, p.norm AS pnorm, '' as remarks";
            vSql += " , a.scode, s.name AS sname";
            vSql += " FROM  " + BOM_TABLE_NAME + "  AS a";
            vSql += " INNER JOIN product_m AS p ON a.pscode = p.code";
            vSql += " INNER JOIN storehouses AS s ON a.scode = s.code";
            vSql += " WHERE";
            vSql = vSql + " a.bomtype = " + nBomtype.ToString();
            vSql = vSql + " AND a.seq = " + nBomtypeSeq.ToString();
            vSql = vSql + " AND a.pcode = " + vPcode;
            vSql += " ORDER BY a.pscode ASC";

            dtTable = GVar.Db.GetDataTable(vSql, true, false);

            // A failed query or an empty BOM returns before the wait dialog is created.
            if (dtTable == null) {
                return;
            }

            if (dtTable.Rows.Count == 0) {
                return;
            }

            if (bWaitView) {
                wd = new MjWpfForms.WaitDialog(this.Owner, J3Main.Properties.Resources.Str08232);
            }

            // With this PC setting on, each raw line uses its BOM row's warehouse; otherwise the
            // detail line's warehouse is used.
            bool autoSubmakeVisualizedConfig = System.Convert.ToBoolean(GVar.ConfigPC.GetValue("생산등록_BOM내역창고로출고처리", "False"));

            for (int iIndex = 0; iIndex < dtTable.Rows.Count; iIndex++) {
                dInput = 0;
                DataRow vSubRow = dtTable.Rows[iIndex];
                // 설정에 따라 BOM 내역의 창고 또는 제조지시 행의 창고를 사용
                int scode = autoSubmakeVisualizedConfig ? GMod.ConvertToInt(vSubRow["scode"]) : GMod.ConvertToInt(m_dtRowDet["scode"]);
                string sname = autoSubmakeVisualizedConfig ? vSubRow["sname"].ToString() : m_dtRowDet["sname"].ToString();

                AddNewRow_Raw(-1, m_dtRowDet, scode, sname);
                // Rows[iIndex] assumes the raw table was empty when generation started, so the row
                // appended for BOM row i sits at index i.
                DataRow row2 = m_dtTableRaw.Rows[iIndex];
                dInput = GMod.ConvertToDouble(m_dtRowDet["qty"].ToString()) * GMod.ConvertToDouble(vSubRow["qty"].ToString());
                row2["pname"] = vSubRow["pname"];
                row2["pnorm"] = vSubRow["pnorm"];
                row2["unit"] = vSubRow["unit"];

                row2["pcode"] = vSubRow["pcode"];
                row2["qty"] = dInput;
                // 2015.05.22 생산지시수식 조정
                row2["unitqty"] = GMod.ConvertToDouble(vSubRow["qty"].ToString());
                row2["scode"] = scode;
                // AcceptChanges leaves the row Unchanged before it is inserted. ChangeRawQty skips
                // only Added rows, so it will rescale this row later.
                row2.AcceptChanges();
                if (!m_dbRaw.InsertRow(row2, m_dtRowMst, true, false)) {
                    return;
                }
            }

			if (wd != null) {
                wd.Close();
            }
        }

        /// <summary>
        /// Rescales every stored raw line to the new detail quantity times its unitqty and saves
        /// each one. Rows still in Added state, such as the input row, are skipped. The first
        /// failed save shows a message and stops, leaving the later lines as they were.
        /// </summary>
        private void ChangeRawQty(double _dQty) {
            if (m_dtTableRaw == null) {
                return;
            }

            if (m_dtTableRaw.Rows.Count == 0) {
                return;
            }

            MjWpfForms.WaitDialog wd = new MjWpfForms.WaitDialog(this.Owner, J3Main.Properties.Resources.Str08241);

            for (int i = 0; i < m_dtTableRaw.Rows.Count; i++) {
                DataRow row = m_dtTableRaw.Rows[i];

                // 새로추가되지 않은 것만
                if (row.RowState != System.Data.DataRowState.Added) {
                    row["qty"] = _dQty * (double) row["unitqty"];

                    if (!UpdateDetail_Raw(row, "qty", i)) {
                        MessageBox.Show(J3Main.Properties.Resources.Str08242, J3Main.Properties.Resources.Str01055);
                        break;
                    }
                }
            }

            wd.Close();
        }

        // 자동소모 체크 상태 저장
        private void chkAutoSubMake_Click(object sender, RoutedEventArgs e) {
            // Saves the nullable bool as text so InitControls can restore it, comparing against
            // the text of false.
            m_cfgForm.SetValue("chkAutoSubMake", chkAutoSubMake.IsChecked.ToString());
        }

        /// <summary>
        /// Opening an editor when the grid gets focus lets typing start an edit at once. The flag
        /// keeps ShowingEditor quiet when the focused cell is a locked BOM column.
        /// </summary>
        private void tableView1_GotFocus(object sender, RoutedEventArgs e) {
            if (m_dtTableDet != null)
            {
                if (tableView1.ActiveEditor == null)
                {
                    // 의도하지 않은 안내 메시지가 표시되지 않도록 플래그를 세운다
                    m_bShowEditorNo = true;
                    tableView1.ShowEditor();
                    m_bShowEditorNo = false;
                }
            }
        }
        #endregion 

        #region 주문 거래처(cname) 관련 이벤트

        /// <summary>
        /// Looks up the order customer of a detail line. Clearing a cell that had a value asks
        /// whether to remove the order customer. Yes clears ord_ccode, code1 and name; No falls
        /// through to a find window with an empty search. The search uses the user's office, BUY
        /// mode and IsMakeTypeOnlyYn.
        /// </summary>
        private void GridColumn1_Cname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e) {
            // 값을 지운 경우 주문 거래처 해제 여부 확인
            if (e.Value == null && e.CellValue != null) {
                if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str06853) == MessageBoxResult.Yes) {
                    DataRow row = ((DataRowView) e.Row).Row;
                    row["ord_ccode"] = System.DBNull.Value;
                    row["ccode1"] = string.Empty;
                    row["cname"] = string.Empty;
                    dataGrid1.View.ActiveEditor.EditValue = null;
                    return;
                }
            }

            CustomersFindWindow.Params findWndParam = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            findWndParam.Ocode = GVar.LoginUser.OfficeCode;
            findWndParam.BizMode = BizMode.BUY;
            findWndParam.IsMakeTypeOnlyYn = true;

            DataRow selectedRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), findWndParam, Window.GetWindow(this));

            if (selectedRow != null) {
                DataRow row = ((DataRowView) e.Row).Row;
                row["ord_ccode"] = selectedRow["code"];
                row["ccode1"] = selectedRow["code1"];
                dataGrid1.View.ActiveEditor.EditValue = selectedRow["comp_name"];
            }
            else {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Process lookup. A pick writes the process code to the row and its name to the editor,
        /// and a cancel closes the editor, keeping the cell after Enter.
        /// </summary>
        private void GridColumn_Mft_name_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e) {
            FindWindowParamsBase findWndParam = new MakeProcessInfoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow selectedRow = TableBase.ShowFindWindow(new MakeFtMstTable.DataFind(), findWndParam, Window.GetWindow(this));

            if (selectedRow != null) {
                DataRow row = ((DataRowView) e.Row).Row;
                row["mft_code"] = selectedRow["code"];
                dataGrid1.View.ActiveEditor.EditValue = selectedRow["name"];
            }
            else {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void Mft_Name_ButtonClick(object sender, RoutedEventArgs e) {
            // 버튼편집기능의 Parent가 DataGrid이기 때문에 강제로 에디트모드를 Close로 변경하면 폐기되기때문에 Dispatcher만 가능하다.
            Dispatcher.BeginInvoke(new Action(MftCellButtonClick));
        }

        /// <summary>
        /// Same forced revalidation as CellButtonClick1, for the process column.
        /// </summary>
        private void MftCellButtonClick() {
            if (dataGrid1.View.ActiveEditor == null) {
                return;
            }

            // 강제명시 기능으로 실제 에디터에 값이 입력되지 않은 상태이기 때문에 행수정된 행유지가 되지 않는다.
            if (Convert.ToString(dataGrid1.View.ActiveEditor.EditValue) == string.Empty) {
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }

            // 값을 INPUT COLUMN 값으로 강제명시시킴(파괴방지)
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }

        /// <summary>
        /// BOM type and BOM sequence can be edited only on the unsaved input row (seq 0). For a
        /// stored row or a DBNull seq the editor is cancelled. These two values feed SetOutData and
        /// the BOM queries that run when the line is first saved.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e) {
            DataRowView rowView = (DataRowView)e.Row;
            if (e.Column == col1_bomtype) {
                if (rowView["seq"] == System.DBNull.Value || (int)rowView["seq"] != 0) {
                    e.Cancel = true;

                    // 저장된 행은 BOM 구분을 변경할 수 없음
                    if (!m_bShowEditorNo){
                        MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str08245, false, 1000);
                    }
                }
            }
            else if (e.Column == col1_bomtype_seq) {
                if (rowView["seq"] == System.DBNull.Value || (int) rowView["seq"] != 0) {
                    e.Cancel = true;

                    if (!m_bShowEditorNo){
                        MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str08245, false, 1000);
                    }
                }
            }
        }
        #endregion 

        #region 묶음번호 사용자 버튼 이벤트(BundLen_BtnClick)

        private void BundLenClick(object sender, RoutedEventArgs e) {
            // 버튼편집기능의 Parent가 DataGrid이기 때문에 강제로 에디트모드를 Close로 변경하면 폐기되기때문에 Dispatcher만 가능하다.
            Dispatcher.BeginInvoke(new Action(BundLenRenewal));
        }

        /// <summary>
        /// Gives the focused detail row a new bundle number from m_dbDet.GetBundleNumNext. A stored
        /// row is saved at once. If the save fails the number is blanked and a message shown; if it
        /// succeeds, the trailing input row takes the same number so the next line continues that
        /// bundle. An unsaved row just takes the number and saves it with the row.
        /// </summary>
        private void BundLenRenewal() {
            if (m_isReadOnlyAuth) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04008);
                return;
            }

            // 2015-05-27 묶음번호를 신규로 생성하는 버튼
            if (dataGrid1.View.FocusedRowHandle < 0) {
                return;
            }

            // 처리 후 원래 위치로 돌아오기 위해 현재 행 기억
            int vRet = dataGrid1.View.FocusedRowHandle;
            
            DataRow row = ((DataRowView)dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle)).Row;
            
            // 2015.03.20 : 묶음번호의 최신키 + 1을 생산해서 가져오도록 수정
            string vBundleNum = string.Empty;
            vBundleNum = m_dbDet.GetBundleNumNext(row);

            // For a stored row, an empty number from GetBundleNumNext changes nothing.
            if (row["seq"] != System.DBNull.Value && (int) row["seq"] != 0) {
                if (vBundleNum != string.Empty) {
                    row["bundlenum"] = vBundleNum;
                    row["data_updater"] = GVar.LoginUser.UserCode;
                    if (!m_dbDet.UpdateRow(row, m_dtRowMst, false, DataInputPath.NONE)) {
                        System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str08246, J3Main.Properties.Resources.Str01055);
                        row["bundlenum"] = string.Empty;
                    }
                    else {
                        // 신규입력행의 묶음번호도 동일하게 전환
                        DataRow rowNew = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1];
                        // Only an unsaved trailing row (seq 0) follows the new number; a stored
                        // last row is left alone.
                        if ((int)rowNew["seq"] == 0) {
                            rowNew["bundlenum"] = vBundleNum;
                        }

                        MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str08247, false, 1000);
                    }
                }
            }
            else {
                row["bundlenum"] = vBundleNum;
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str08247, false, 1000);
            }

            // 행이 이동되는 상황을 막기 위해 포커스를 옮긴 뒤 원래 행으로 되돌린다
            txtRemarks.Focus();
            dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(vRet);
        }
        #endregion

		#region 생산라인(line_name)
		// 27.04.29 자동완성(PERS00008649)
        #region #### dataGrid1.GridColumn_Line_name_Validate 이벤트 연동 ####
        private void GridColumn_Line_name_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e) {
            FindWindowParamsBase findWndParam = new MakeLineInfoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow selectedRow = TableBase.ShowFindWindow(new MakeLineTable.DataFind(), findWndParam, Window.GetWindow(this));

            if (selectedRow != null) {
                DataRow row = ((DataRowView)e.Row).Row;
                row["line_code"] = selectedRow["code"];
                dataGrid1.View.ActiveEditor.EditValue = selectedRow["name"];
            }
            else {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void line_Name_ButtonClick(object sender, RoutedEventArgs e) {
            // 버튼편집기능의 Parent가 DataGrid이기 때문에 강제로 에디트모드를 Close로 변경하면 폐기되기때문에 Dispatcher만 가능하다.
            Dispatcher.BeginInvoke(new Action(LineCellButtonClick));
        }

        /// <summary>
        /// Same forced revalidation as CellButtonClick1, for the production line column.
        /// </summary>
        private void LineCellButtonClick() {
            if (dataGrid1.View.ActiveEditor == null) {
                return;
            }

            // 강제명시 기능으로 실제 에디터에 값이 입력되지 않은 상태이기 때문에 행수정된 행유지가 되지 않는다.
            if (Convert.ToString(dataGrid1.View.ActiveEditor.EditValue) == string.Empty) {
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }

            // 값을 INPUT COLUMN 값으로 강제명시시킴(파괴방지)
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }
        #endregion
        #endregion
    }
}
