/*
 * Edits POS receipt layouts. Each layout is a receipt_m master row keyed by nidx, plus ordered
 * receipt_d detail rows keyed by nidx and seq, where each detail row points at a receipt_base item
 * through rcode. The combo box picks the form and MasterIndex holds its nidx. Every query and
 * update is scoped by MasterIndex, so RefreshSheet reloads the used-items grid, the
 * available-items grid and a plain-text preview whenever it changes. Buttons add, rename, delete
 * and copy forms, move items between the two grids, reorder them by swapping seq values, and write
 * widths, font flags and memo text to the database through SQL built from strings. Form 1 is the
 * basic receipt: item edits are blocked for it, and a reset button rebuilds it from a fixed item
 * list.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using MjWpfControls;

using J3Main;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.BaseClasses;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;

using DevExpress.Xpf.Core;

using DevExpress.Xpf.Printing;
using System.Printing;

namespace J3Main
{
    /// <summary>
    /// PosReceiptSetUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosReceiptSetUpWindow : Window
    {
        //영수증 양식 DB 정보
        DbObject.ReceiptTable m_dbMst;
        /// <summary>
        /// Two ReceiptTable helpers on the same database. m_dbMst above creates and inserts
        /// receipt_m rows through NewMaster and DbInsertMst; this one creates and inserts receipt_d
        /// rows through AddNewRow and InsertDetail.
        /// </summary>
        DbObject.ReceiptTable m_dbDet;

        /// <summary>
        /// Grid sources. m_dtTable_Main holds the current form's detail rows joined to their base
        /// items, ordered by seq. m_dtTable_Base holds the receipt_base items the form does not use
        /// yet. Each refresh disposes the old table and replaces it.
        /// </summary>
        private DataTable m_dtTable_Main;
        private DataTable m_dtTable_Base;
        //영수증 양식 테이블 정보
        private DataTable m_dtTableMst;
        /// <summary>
        /// Tables that carry only a schema: LoadDataTable fills m_dtTableMst and m_dtTableDet with
        /// a query for nidx -1, which matches no rows. NewMaster later puts a single new master row
        /// into m_dtTableMst for DbInsertMst to write.
        /// </summary>
        private DataTable m_dtTableDet;

        //컬럼 배치 관련
        IConfigManager m_cfgForm;
        /// <summary>
        /// Per-user settings for this window: the remembered form and layout, plus the grid layout
        /// config looked up by the form config's ID and shared by both grids.
        /// </summary>
        IConfigManager m_cfgGrid;
        /// <summary>
        /// nidx of the form being edited. It is -1 until Window_Loaded reads the combo box and 1
        /// for the basic receipt. Otherwise it is a value chosen in the combo box, returned by
        /// DbInsertMst or picked after a delete.
        /// </summary>
        private int MasterIndex;
        /// <summary>
        /// While this is false, cmbReceiptType_SelectionChanged ignores changes, so refilling or
        /// setting the combo box in code neither saves the config nor reloads the grids twice.
        /// </summary>
        private bool m_ReceiptType_Flag = false;
        /// <summary>
        /// Copied from GVar.ConfigDB.AddonPointManage on load. When false, items with rep_type 5
        /// are left out of the available list and the basic-form reset skips its seq 23 to 27 rows.
        /// </summary>
        private bool m_bPointUseYn = false;
        /// <summary>
        /// Re-entrancy guard shared by both grids' SelectionChanged handlers, so the selection
        /// change made by UnselectItem inside them is ignored instead of handled again.
        /// </summary>
        private bool m_bSelection = false;
        /// <summary>
        /// Reads and writes check box and combo box states under named keys in m_cfgForm; used only
        /// for the load-place ordering controls.
        /// </summary>
        private OptionWindowHelper m_helper;

        /// <summary>
        /// Builds only helpers and config objects; no data is read until Window_Loaded and
        /// Window_ContentRendered run. The flag starts true, but Window_Loaded lowers it around the
        /// first combo fill.
        /// </summary>
        public PosReceiptSetUpWindow()
        {
            InitializeComponent();
            m_dbMst = new ReceiptTable(GVar.Db);
            m_dbDet = new ReceiptTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            MasterIndex = -1;
            m_ReceiptType_Flag = true;
            m_helper = new OptionWindowHelper(m_cfgForm);
        }
        /// <summary>
        /// Order matters here. The grids are styled and the empty schemas loaded before the combo
        /// box is filled, and MasterIndex is read from the combo before UpdatePrintVatState uses
        /// it. The grid data itself is read later, in Window_ContentRendered. If the common load
        /// check fails, the window closes before any of this runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //기본 로드 메소드
            if (false == GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            m_bPointUseYn = GVar.ConfigDB.AddonPointManage ? true : false;

            InitSpread();
            LoadDataTable();

            //영수증 종류 정보를 표시한다.
            FillComboBoxUtil.Fill(cmbReceiptType, DbObject.ReceiptTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            m_ReceiptType_Flag = false;
            // The remembered form number is restored while the flag is down. If it matches no
            // item, for example a form that was deleted, the config falls back to 1 and the basic
            // form is selected.
            cmbReceiptType.SelectedValue = m_cfgForm.GetValue("cmbReceiptType", "1");
            if (null == cmbReceiptType.SelectedValue)
            {
                m_cfgForm.SetValue("cmbReceiptType", "1");
                cmbReceiptType.SelectedValue = m_cfgForm.GetValue("cmbReceiptType", "1");
            }
            m_ReceiptType_Flag = true;
            // int.Parse expects the combo box to hold a value now, which the fallback above only
            // ensures if form 1 is in the list.
            MasterIndex = int.Parse(cmbReceiptType.SelectedValue.ToString());

            //부가세 인쇄여부
            //※주의 위험
            UpdatePrintVatState();

            //상품정렬
            //상세 입력화면의 높이도 조정되어야 한다.
            gridProdPrintInfo.RowDefinitions.Clear();
            // Seven equal-height rows hold the product-line editors; the load-place ordering panel
            // needs an eighth row when the add-on flag is on.
            int iCnt = 7;
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                iCnt = 8;
            }
            for (int i = 0; i < iCnt; i++)
            {//행생성
                RowDefinition row = new RowDefinition();
                row.Height = new GridLength(1, GridUnitType.Star);
                gridProdPrintInfo.RowDefinitions.Add(row);
            }

            //적재장소 출력순서
            dphmhOrderBy.Visibility = Visibility.Collapsed;
            // The load-place panel and its two saved settings exist only with the add-on on.
            // ProdSave_Det writes the same two keys back after a successful save.
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                dphmhOrderBy.Visibility = Visibility.Visible;

                //저장된 설정 불러오기
                m_helper.LoadSettingCheckBox(this.chkOrderbyLoadPlace, "POS영수증인쇄_적재위치정렬", false);
                m_helper.LoadSettingComboBoxIndex(this.cmbOrderByLoadPlace, "POS영수증인쇄_적재위치정렬_Position", "0");
            }
            else
            {
                //원상 복귀
                foreach (UIElement ui in gridProdPrintInfo.Children)
                {
                    // Without the eighth row, any DockPanel placed at row 7 is moved to row 6, the
                    // last of the seven rows created above, so it stays inside the grid.
                    if (ui is System.Windows.Controls.DockPanel)
                    {
                        if (Grid.GetRow(ui) == 7)
                        {
                            Grid.SetRow(ui, 6);
                        }
                    }
                }
            }
      }

        private void InitSpread()
        {
            // Both grids get the check-list style with sum summaries and share m_cfgGrid;
            // Window_Closing saves both layouts through it.
            dataGrid_Main.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.CHECKLIST, MjWpfControls.MjDataGrid.CustomSummaryType.SUM, true);
            dataGrid_Base.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.CHECKLIST, MjWpfControls.MjDataGrid.CustomSummaryType.SUM, true);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first data load happens here, after the window has rendered and after
            // Window_Loaded has set MasterIndex.
            RefreshSheet();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the window settings first, then the column layouts of both grids.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid_Main.MjSaveLayout();
            dataGrid_Base.MjSaveLayout();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // PreviewKeyDown runs before the focused control sees the key, so these shortcuts work
            // anywhere in the window. Each one fires only without modifier keys and marks the
            // event handled. F2 adds, F3 renames, F4 deletes and F5 copies a form, and Escape
            // closes, all through the same click handlers as the buttons.
            switch (e.Key)
            {
                case Key.F2: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnSave); e.Handled = true; }
                    break;
                case Key.F3: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnEdit); e.Handled = true; }
                    break;
                case Key.F4: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnDel); e.Handled = true; }
                    break;
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnCopy); e.Handled = true; }
                    break;
                case Key.Escape: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            //창닫기
            Close();
        }

        private void LoadDataTable()
        {
            string sSql = string.Empty;

            // nidx -1 matches no form, so only the column layout of each table comes back;
            // NewMaster relies on m_dtTableMst having that layout.
            sSql = "select * from receipt_m where nidx = -1";
            m_dtTableMst = GVar.Db.GetDataTable(sSql);

            sSql = "select * from receipt_d where nidx = -1";
            m_dtTableDet = GVar.Db.GetDataTable(sSql);
        }
        /// <summary>
        /// Full reload for the current MasterIndex. The used items load first, then the items still
        /// available, which depend on what the form uses, then the preview, which is read again
        /// from the database.
        /// </summary>
        private void RefreshSheet()
        {
            RefreshSheetMain();
            RefreshSheetBase();
            ReceiptDisPlay();
        }

        private void RefreshSheetMain()
        {
            string strQuery = string.Empty;


            strQuery = "";
            // A line row has rcode 0 and matches no receipt_base code, so its name would be null;
            // ifnull gives it a label. Its rep_type stays null, which the detail editor uses to
            // recognise a line. The constant type column backs the grid's check box.
            strQuery += " select m.nidx, d.seq, ";
            strQuery += " ifnull(b.rep_name,'라인') as rep_name, ";
            strQuery += " d.rcode, false as type,";
            strQuery += " d.prod_length, d.qty_length,d.price_lenght, d.total_lenght, ";
            strQuery += " d.data_created, d.data_creator, d.data_updated, d.data_updater, b.rep_type, d.bigfontyn, d.`memo` ";
            // total_length comes from the master row, so every detail row repeats it; only the
            // first row's value is used, to set the total-length combo.
            strQuery += ", m.total_length";
            strQuery += ", d.doublelineyn";
            strQuery += ", d.vat_lenght, d.vat_printyn";
            strQuery += " from receipt_m as m";
            strQuery += " inner join receipt_d as d on m.nidx = d.nidx";

            strQuery += " left join " + GMod.GetTransTable("receipt_base") + " as b on d.rcode = b.code ";
            strQuery += " where";
            strQuery += " m.nidx = " + MasterIndex.ToString();
            // The GMod.GetTransWhr filter is applied to the joined base table b after the form
            // condition and before the seq ordering.
            strQuery += GMod.GetTransWhr("b");
            strQuery += " order by d.seq";

            if (m_dtTable_Main != null) m_dtTable_Main.Dispose();
            m_dtTable_Main = GVar.Db.GetDataTable(strQuery);
            // seq is unique within one form, so it serves as the key of the in-memory table that
            // RefreshSheetRow later overwrites row by row.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Main, "seq");

            dataGrid_Main.ItemsSource = m_dtTable_Main;

            // The handler is detached while the total length is copied from the first row, so
            // loading a form does not run the width check and save in
            // cmbTotalLength_SelectionChanged. A form with no detail rows leaves the previous text
            // in place.
            cmbTotalLength.SelectionChanged -= cmbTotalLength_SelectionChanged;
            if (m_dtTable_Main.Rows.Count > 0)
            {
                cmbTotalLength.Text = m_dtTable_Main.Rows[0]["total_length"].ToString();
            }
                
            cmbTotalLength.SelectionChanged += cmbTotalLength_SelectionChanged;
        }

        private void RefreshSheetBase()
        {
            string strQuery = string.Empty;

            //포인트 적립 사용유무가 없는 것은 로드하지 않는다.
            strQuery = "";
            // Returns the base items the current form does not use. The left join looks for a
            // matching detail row of this form, and keeping only rows where none matched (b.nidx
            // is null) leaves the unused ones. If form 3 uses codes 1, 4 and 12, those three are
            // missing from the list. The rcode <> 0 condition keeps line rows out of the join.
            strQuery = strQuery + " select a.code, a.rep_name , false as type, a.rep_type from " + GMod.GetTransTable("receipt_base") + " as a ";
            strQuery += " left join receipt_d as b on (a.code = b.rcode and b.rcode <> 0 ";
            strQuery += " and b.nidx = " + MasterIndex.ToString() + ")";
            strQuery += " where ";
            strQuery += " b.nidx is null ";
            strQuery += GMod.GetTransWhr("a");
            // With point management off, items of rep_type 5 are not offered for adding.
            if (!m_bPointUseYn)
            {
                strQuery += " and a.rep_type <> 5 ";
            }
            strQuery += " order by a.code";

            if (m_dtTable_Base != null) m_dtTable_Base.Dispose();
            m_dtTable_Base = GVar.Db.GetDataTable(strQuery);

            dataGrid_Base.ItemsSource = m_dtTable_Base;
        }
        /// <summary>
        /// Mirrors the grid check box into the focused row's type column. A negative handle is not
        /// a data row, so nothing is written. The next three handlers follow the same pattern for
        /// unchecking and for the available-items grid.
        /// </summary>
        private void CheckEdit_Checked(object sender, RoutedEventArgs e)
        {
            //체크 표시
            if (dataGrid_Main.View.FocusedRowHandle < 0) return;

            DataRowView view = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;
            if (view != null)
            {
                view.Row["type"] = true;
            }
        }

        private void CheckEdit_Unchecked(object sender, RoutedEventArgs e)
        {
            //체크 해제
            if (dataGrid_Main.View.FocusedRowHandle < 0) return;

            DataRowView view = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;
            if (view != null)
            {
                view.Row["type"] = false;
            }
        }

        private void chkSelect_Checked(object sender, RoutedEventArgs e)
        {
            //체크 표시
            if (dataGrid_Base.View.FocusedRowHandle < 0) return;

            DataRowView view = dataGrid_Base.GetRow(dataGrid_Base.View.FocusedRowHandle) as DataRowView;
            if (view != null)
            {
                view.Row["type"] = true;
            }
        }

        private void chkSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            //체크 해제
            if (dataGrid_Base.View.FocusedRowHandle < 0) return;

            DataRowView view = dataGrid_Base.GetRow(dataGrid_Base.View.FocusedRowHandle) as DataRowView;
            if (view != null)
            {
                view.Row["type"] = false;
            }
        }

        /// <summary>
        /// Builds a text preview of the current form from the database, not from the grids: one or
        /// more lines per detail row in seq order, with rules 44 characters wide. The box is
        /// cleared first, so an empty or failed query leaves it blank.
        /// </summary>
        private void ReceiptDisPlay()
        {
            txtReceipt.Text = "";

            string strQuery, strMsg, strData;
            DataTable dtReceipt = null;

            strQuery = " select d.rcode, b.rep_name, b.rep_alias, b.rep_col, b.rep_type, b.data_type, ";
            strQuery += " d.prod_length, d.qty_length, d.price_lenght, d.vat_lenght, d.vat_printyn, d.total_lenght, m.total_length from receipt_m as m  ";
            strQuery += " inner join receipt_d as d on m.nidx = d.nidx ";
            strQuery += " left join " + GMod.GetTransTable("receipt_base") + " as b on d.rcode = b.code ";
            strQuery += " where ";
            strQuery += " m.nidx = " + MasterIndex.ToString();
            strQuery += GMod.GetTransWhr("b");
            strQuery += " order by d.seq ";
            dtReceipt = GVar.Db.GetDataTable(strQuery);

            if (dtReceipt == null) return;
            if (dtReceipt.Rows.Count == 0) return;

            strMsg = "영 수 증\n";
            strMsg = strMsg + " ".PadLeft(44, ' ') + "\n";

            for (int i = 0; i < dtReceipt.Rows.Count; i++)
            {
                DataRow dr = dtReceipt.Rows[i];
                // The rcode test must come before rep_type is parsed. A line row has no base item,
                // so its rep_type is null, and int.Parse of its empty text would throw.
                if (int.Parse(dr["rcode"].ToString()) == 0)
                {
                    //라인
                    strMsg = strMsg + "-".PadLeft(44, '-') + "\n";
                    continue;
                }
                // Items of type 0 and 5 print their alias; both data_type branches produce the
                // same line.
                if (int.Parse(dr["rep_type"].ToString()) == 0 || int.Parse(dr["rep_type"].ToString()) == 5)
                {
                    //글자
                    if (int.Parse(dr["data_type"].ToString()) == 0)
                    {//자유입력
                        strMsg = strMsg + dr["rep_alias"].ToString() + "\n";
                    }
                    else
                    {//임의의 데이터
                        strMsg = strMsg + dr["rep_alias"].ToString() + "\n";
                    }
                }
                else
                {
                    //출력정보
                    switch (int.Parse(dr["rep_type"].ToString()))
                    {
                        case 1: //상품명
                            // Product header: KorPad fits each caption into its stored column
                            // width, with the name left-aligned and the numbers right-aligned. For
                            // a row with widths 20, 6, 8, 0 and 8, the header fills 42 characters.
                            strData = KorPad(J3Main.Properties.Resources.Str02455, int.Parse(dr["prod_length"].ToString()), false);
                            strData += KorPad(J3Main.Properties.Resources.Str00092, int.Parse(dr["qty_length"].ToString()), true);
                            strData += KorPad(J3Main.Properties.Resources.Str00087, int.Parse(dr["price_lenght"].ToString()), true);

                            // The VAT column appears only outside the basic form and only while
                            // chkPrintVat is checked. The check box's current state decides it,
                            // not the row's vat_printyn.
                            if (MasterIndex != 1)
                            {
                                if (chkPrintVat.IsChecked == true)
                                {
                                    strData += KorPad("부가세", int.Parse(dr["vat_lenght"].ToString()), true);
                                }
                            }

                            strData += KorPad(J3Main.Properties.Resources.Str00442, int.Parse(dr["total_lenght"].ToString()), true);

                            strMsg = strMsg + strData + "\n";
                            //출력라인
                            strMsg = strMsg + "-".PadLeft(44, '-') + "\n";
                            //상품 내역
                            strMsg = strMsg + "상품내역\n";
                            break;
                        case 2: //TEXT
                            strMsg = strMsg + dr["rep_alias"].ToString() + "\n";
                            break;
                        case 3: //금액 정보
                            // Code 28 prints a fixed block of empty card and cash-receipt labels
                            // between rules; any other amount item prints its alias.
                            if (int.Parse(dr["rcode"].ToString()) == 28)
                            {
                                //---------------------
                                //카드정보
                                //---------------------
                                strMsg = strMsg + "-".PadLeft(44, '-') + "\n";
                                strMsg = strMsg + "<카드 정보>\n";
                                strMsg = strMsg + "-".PadLeft(44, '-') + "\n";
                                strMsg = strMsg + "카드번호:\n";
                                strMsg = strMsg + "카 드 명:\n";
                                strMsg = strMsg + "가맹점NO:\n";
                                strMsg = strMsg + "결제금액:\n";
                                strMsg = strMsg + "할부개월:\n";
                                strMsg = strMsg + J3Main.Properties.Resources.Str02529 + "\n";
                                strMsg = strMsg + "-".PadLeft(44, '-') + "\n";


                                //---------------------
                                //현금영수증 정보
                                //---------------------
                                strMsg = strMsg + "<현금 영수증>\n";
                                strMsg = strMsg + "-".PadLeft(44, '-') + "\n";
                                strMsg = strMsg + "번    호:\n";
                                strMsg = strMsg + J3Main.Properties.Resources.Str02529 + "\n";
                                strMsg = strMsg + "승인금액:\n";
                                strMsg = strMsg + "알    림:\n";
                            }
                            else
                            {
                                strMsg = strMsg + dr["rep_alias"].ToString() + "\n";
                            }
                            break;
                        default:
                            strMsg = strMsg + dr["rep_alias"].ToString() + "\n";
                            break;
                    }
                }
            }

            txtReceipt.Text = strMsg;
        }

        //원하는 길이만큼 한/영 문자열 띄우기
        private static String KorPad(String text, int length, bool isLeftPad)
        {
            // Fits text into exactly length bytes of the system default encoding, starting from
            // spaces. Text that fits goes to the right end when isLeftPad is true and to the left
            // otherwise, so "AB" with length 5 gives "   AB" or "AB   ". A length of 0 returns an
            // empty string, and null text returns only spaces.
            if (length == 0) return "";
            byte[] text_byte;
            byte[] dst_byte = new byte[length];

            for (int i = 0; i < dst_byte.Length; i++)
            {
                dst_byte[i] = System.Text.Encoding.Default.GetBytes(" ")[0];
            }

            if (text == null)
            {
                return System.Text.Encoding.Default.GetString(dst_byte, 0, dst_byte.Length);
            }

            try
            {
                // If the text cannot be encoded, an empty string is returned instead of a padded
                // one, so the column collapses.
                text_byte = System.Text.Encoding.Default.GetBytes(text);
            }
            catch (Exception ex)
            {
                return "";
            }

            if (text_byte.Length <= length)
            {
                if (isLeftPad == true)
                {//오른쪽 정렬
                    Array.Copy(text_byte, 0, dst_byte, (length - (text_byte.Length)), text_byte.Length);
                }
                else
                {//왼쪽 정렬
                    Array.Copy(text_byte, 0, dst_byte, 0, text_byte.Length);
                }
            }
            else
            {//넘어섬...
                // Too long: the text is cut after byte length - 1. High-bit bytes are counted
                // backwards from that point and treated as halves of two-byte characters. An odd
                // count means the last kept byte starts a character, so it becomes a space. With
                // two-byte encoding, "가나다" (6 bytes) in length 4 gives "가나", and in length 5 the
                // count is 5, giving "가나 ". "ab가나" in length 5 counts 3 and gives "ab가 ".
                int korea_count = 0;

                for (int i = (length - 1); i >= 0; i--)
                {
                    if ((text_byte[i] & (byte)128) != 0)
                    { //한글인 경우
                        korea_count++;
                    }
                    else
                    {//한글이 아닌 경우
                        break;
                    }
                }

                if (korea_count % 2 == 1)
                {
                    text_byte[(length - 1)] = System.Text.Encoding.Default.GetBytes(" ")[0];
                }
                Array.Copy(text_byte, 0, dst_byte, 0, length);
            }

            try
            {
                return System.Text.Encoding.Default.GetString(dst_byte, 0, dst_byte.Length);
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Handles user changes only. It returns at once for the first selection (nothing removed),
        /// for an empty list, and while m_ReceiptType_Flag is down during refills from code. The
        /// choice is saved to the config and becomes MasterIndex, then the VAT controls and all
        /// three views are refreshed for it.
        /// </summary>
        private void cmbReceiptType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbReceiptType.Items.Count == 0)
                return;

            if (false == m_ReceiptType_Flag)
                return;

            if (null != cmbReceiptType.SelectedValue)
                m_cfgForm.SetValue("cmbReceiptType", cmbReceiptType.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbReceiptType", m_cfgForm.GetValue("cmbReceiptType", "1"));

            MasterIndex = int.Parse(cmbReceiptType.SelectedValue.ToString());
            UpdatePrintVatState();
            RefreshSheet();
        }
        /// <summary>
        /// Adds an empty form. The name is asked for and checked against a limit of 30, whose
        /// message allows 15 Korean characters. It is written as a new receipt_m row with r_type 0.
        /// DbInsertMst switches MasterIndex to the new nidx, which is then selected in the refilled
        /// combo box and remembered. The new form has no detail rows yet.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Takes focus from whatever control held it, as a mouse click would; the F-key
            // shortcuts reach this handler without clicking. The other form buttons do the same.
            if (btnSave.IsFocused == false)
                btnSave.Focus();

            string strVal = string.Empty;
            string strMsg = "추가할 영수증 명을 입력하여 주십시오!";

            strVal = InputBox.Show(this, strMsg, strVal, "영수증 추가");

            if (strVal == null || strVal == "") return;

            if (StringUtil.GetKoreanLength(strVal) > 30)
            {
                MessageBox.Show("한글로 최대 15자 까지 입력됩니다.");
                return;
            }

            NewMaster();
            // NewMaster leaves exactly one row in m_dtTableMst, so Rows[0] is the new form.
            DataRow dr = m_dtTableMst.Rows[0];
            TableBase.ChangedAssign(dr, "name", strVal);
            TableBase.ChangedAssign(dr, "r_type", 0);

            if (false == DbInsertMst())
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            //콤보박스를 갱신해준다.
            m_ReceiptType_Flag = false;
            // The flag is down while the combo box is refilled and set to the new form, so the
            // selection handler does not refresh; RefreshSheet below does it once.
            FillComboBoxUtil.Fill(cmbReceiptType, DbObject.ReceiptTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            cmbReceiptType.SelectedValue = MasterIndex.ToString();
            m_cfgForm.SetValue("cmbReceiptType", MasterIndex.ToString());
            m_ReceiptType_Flag = true;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
            RefreshSheet();
        }

        /// <summary>
        /// Renames the current form in place. Nothing happens with no form selected, and the basic
        /// form is refused. An empty, unchanged or too long name is dropped. Backslashes and single
        /// quotes are doubled so the name stays inside the SQL literal. A failed or zero-row update
        /// returns without a message.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (btnEdit.IsFocused == false)
                btnEdit.Focus();

            string strVal = string.Empty;
            string strQuery;
            string strMsg = "변경할 영수증 명을 입력하여 주십시오!";

            if (MasterIndex == -1) return;

            if (MasterIndex == 1)
            {
                MessageBox.Show("기본영수증은 수정이 불가합니다!");
                return;
            }

            strVal = InputBox.Show(this, strMsg, cmbReceiptType.Text, "영수증명 변경");

            if (strVal == null || strVal == "") return;

            if (strVal == cmbReceiptType.Text) return;

            if (StringUtil.GetKoreanLength(strVal) > 30)
            {
                MessageBox.Show("한글로 최대 15자 까지 입력됩니다.");
                return;
            }

            strQuery = " update receipt_m set";
            strQuery = strQuery + " name  = '" + strVal.Replace("\\", "\\\\").Replace("'", "''") + "'";
            strQuery = strQuery + " ,data_updater  = " + GVar.LoginUser.UserCode.ToString();
            strQuery += " where ";
            strQuery = strQuery + " nidx = " + MasterIndex.ToString();

            if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
                return;

            //콤보박스를 갱신해준다.
            m_ReceiptType_Flag = false;
            // MasterIndex does not change, so only the combo text is refilled; the stored config
            // already names this form.
            FillComboBoxUtil.Fill(cmbReceiptType, DbObject.ReceiptTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            cmbReceiptType.SelectedValue = MasterIndex.ToString();
            m_ReceiptType_Flag = true;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
            RefreshSheet();
        }

        /// <summary>
        /// Deletes the current form's receipt_m row after a Yes answer. The basic form (nidx 1) is
        /// refused, and a failed delete shows a message and keeps the current form.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (btnDel.IsFocused == false)
                btnDel.Focus();

            if (MasterIndex == -1) return;

            if (MasterIndex == 1)
            {
                MessageBox.Show("기본영수증은 삭제가 불가합니다.");
                return;
            }

            if (MessageBoxResult.No == MsgBox.ShowYesNo("정말 해당 영수증 양식을 삭제 하시겠습니까?", "영수증 양식 삭제", false))
                return;

            string strQuery = " delete from receipt_m ";
            strQuery += " where ";
            strQuery = strQuery + " nidx = " + MasterIndex.ToString();

            if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_FAIL, this);
                return;
            }

            // Picks the nearest lower form as the new selection, with 1 as the fallback. Deleting
            // form 5 when forms 1, 3 and 5 exist selects 3; deleting form 2 when only 1 and 2
            // exist selects 1.
            strQuery = "select ifnull(max(nidx),1) as nidx from receipt_m where nidx < " + MasterIndex.ToString();
            DataTable dtMaxMaster = null;
            dtMaxMaster = GVar.Db.GetDataTable(strQuery);
            if (dtMaxMaster == null)
            {
                MasterIndex = 1;
            }
            else
            {
                MasterIndex = int.Parse(dtMaxMaster.Rows[0]["nidx"].ToString());
            }

            //콤보박스를 갱신해준다.
            m_ReceiptType_Flag = false;
            FillComboBoxUtil.Fill(cmbReceiptType, DbObject.ReceiptTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            cmbReceiptType.SelectedValue = MasterIndex.ToString();
            m_cfgForm.SetValue("cmbReceiptType", MasterIndex.ToString());
            m_ReceiptType_Flag = true;

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            RefreshSheet();
        }

        /// <summary>
        /// Creates a form and copies the detail rows of the form selected before the click.
        /// iFromKey must be captured first, because DbInsertMst replaces MasterIndex with the new
        /// nidx. The copy keeps every seq, width and flag. The result of DbCopyDet is not checked,
        /// so copying a form without rows still reports success.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (btnCopy.IsFocused == false)
                btnCopy.Focus();

            int iFromKey = MasterIndex; //현재 마스터키 
            string strVal = string.Empty;
            string strMsg = "복사할 새로운 영수증 명을 입력하여 주십시오!";

            strMsg = strMsg + "\n\n상세정보는 현재 선택된\n[" + cmbReceiptType.Text + "]에서 복사가 됩니다.";

            strVal = InputBox.Show(this, strMsg, strVal, "영수증 복사");

            if (strVal == null || strVal == "") return;

            if (StringUtil.GetKoreanLength(strVal) > 30)
            {
                MessageBox.Show("한글로 최대 15자 까지 입력됩니다.");
                return;
            }

            NewMaster();
            DataRow dr = m_dtTableMst.Rows[0];
            TableBase.ChangedAssign(dr, "name", strVal);
            TableBase.ChangedAssign(dr, "r_type", 0);

            if (false == DbInsertMst())
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            //상세정보 카피
            DbCopyDet(iFromKey, MasterIndex);

            //콤보박스를 갱신해준다.
            m_ReceiptType_Flag = false;
            FillComboBoxUtil.Fill(cmbReceiptType, DbObject.ReceiptTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            cmbReceiptType.SelectedValue = MasterIndex.ToString();
            m_cfgForm.SetValue("cmbReceiptType", MasterIndex.ToString());
            m_ReceiptType_Flag = true;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
            RefreshSheet();
        }

        /// <summary>
        /// The schema table is cleared before GetNewRow so that the new master row is the only row,
        /// at index 0.
        /// </summary>
        private void NewMaster()
        {
            m_dtTableMst.Clear();
            m_dbMst.GetNewRow(m_dtTableMst);
        }

        //디비에 마스터 자료 입력
        private bool DbInsertMst()
        {
            //입력자, 수정자 정보****************
            m_dtTableMst.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            // Creator and updater are both the logged-in user. After InsertRow_Mast succeeds, the
            // code reads the new nidx from the row and makes it MasterIndex, so every later query
            // in this window targets the new form. On failure MasterIndex is left as it was.
            m_dtTableMst.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            //*********************************

            if (false == m_dbMst.InsertRow_Mast(m_dtTableMst.Rows[0], true)) return false;

            MasterIndex = int.Parse(m_dtTableMst.Rows[0]["nidx"].ToString());
            return true;
        }
        //카피
        private bool DbCopyDet(int iFromKey, int iNewKey)
        {
            // One INSERT ... SELECT copies every receipt_d row of iFromKey under iNewKey. It keeps
            // seq, rcode, widths, flags and memo, and stamps both dates with NOW() and both users
            // with the logged-in user. Returns false when nothing was inserted, which includes a
            // source form with no rows.
            string sSql;

            sSql = " INSERT INTO receipt_d ( nidx, seq, rcode, prod_length, qty_length, price_lenght, vat_lenght, vat_printyn, total_lenght, bigfontyn,  `memo`, doublelineyn, data_created, data_creator, data_updated, data_updater)";
            sSql = sSql + " SELECT " + iNewKey.ToString() + ", seq, rcode, prod_length, qty_length, price_lenght, vat_lenght, vat_printyn, total_lenght, bigfontyn, memo, doublelineyn,";
            sSql = sSql + " NOW(), " + GVar.LoginUser.UserCode.ToString() + ", NOW(), " + GVar.LoginUser.UserCode.ToString();
            sSql += " FROM receipt_d";
            sSql = sSql + " WHERE nidx = " + iFromKey.ToString();

            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// 기본영수증 수정 불가
        /// </summary>
        private bool BisicReceipt()
        {
            // Guard called before item edits. For the basic form it shows the information message
            // and returns true, so every call made on form 1 shows the message again; for any
            // other form it returns false without a message.
            if (MasterIndex == 1)
            {
                MsgBox.ShowInformation(this, "기본영수증은 수정이 불가합니다.\n" +
                    "영수증 종류를 추가 혹은 복사하여 사용바랍니다.", "");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the items selected in the available-items grid to the current form. The first
        /// loop only counts the selection for the progress dialog. Items are added one at a time,
        /// each with the next seq, and the loop stops at the first failed insert, so items added
        /// before it stay. Only the available list and the preview are reloaded afterwards; the
        /// used-items grid gets each new row through RefreshSheetRow inside Add_Item.
        /// </summary>
        private void btnMoveAdd_Click(object sender, RoutedEventArgs e)
        {
            if (BisicReceipt()) return;

            int iSel_Cnt = 0;
            if (dataGrid_Base.VisibleRowCount == 0) return;
            bool anySelected = false;

            foreach (var item in dataGrid_Base.SelectedItems)
            {
                DataRowView selectedRow = item as DataRowView;

                iSel_Cnt++;
                anySelected = true;
            }

            //아무것도 선택되지 않았을 경우..

            if (anySelected == false)
            {
                MessageBox.Show("추가할 항목이 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (MessageBox.Show("선택한 항목을 추가 하시겠습니까?", J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo
                , MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes) return;

            //진행.
            bool bOK = false;

            //파일저장상황...
            MjWpfForms.ProgressDialog dialog = new MjWpfForms.ProgressDialog();
            dialog.Show(this.Owner, "항목 추가중..", iSel_Cnt);

            foreach (DataRowView selectedRow in dataGrid_Base.SelectedItems)
            {
                bOK = Add_Item(int.Parse(selectedRow.Row["code"].ToString()), int.Parse(selectedRow.Row["rep_type"].ToString()));
                if (bOK == false)
                {
                    break;
                }
                dialog.Increase();
            }

            //파일저장상황...
            dialog.Close();

            //이동후 다시 리프레시..
            RefreshSheetBase();
            ReceiptDisPlay();

            if (bOK == false)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
            }

            //부과세 라인 상태 처리
            UpdatePrintVatState();
        }

        /// <summary>
        /// Builds the detail row and inserts it, then re-reads it through the joined query so the
        /// used-items grid shows its name and type. When the insert fails it returns false without
        /// touching the grid.
        /// </summary>
        private bool Add_Item(int _icode, int _irep_type)
        {
            DataRow dr = AddNewRow(_icode, _irep_type);

            if (InsertDetail(dr) == false)
            {
                return false;
            }

            RefreshSheetRow(dr);

            return true;
        }
        private void RefreshSheetRow(DataRow _dtRow)
        {


            string strQuery;
            // Re-reads one detail row of the current form by the seq stored in the given row, with
            // the same columns as RefreshSheetMain. The result goes to DataRowOverwrite together
            // with m_dtTable_Main, whose key is seq. Because the seq comes from the passed row,
            // refreshing after ChangeRow pulls in whichever item now holds that seq. If no row has
            // it, nothing changes.
            int iSeq = (int)_dtRow["seq"];

            strQuery = "";
            strQuery += " select ";
            strQuery += " m.nidx, d.seq, ";
            strQuery += " ifnull(b.rep_name,'라인') as rep_name, ";
            strQuery += " d.rcode, false as type,";
            strQuery += " d.prod_length,d.qty_length,d.price_lenght, d.total_lenght, d.data_created, ";
            strQuery += " d.data_creator,d.data_updated, d.data_updater, b.rep_type, d.bigfontyn, d.`memo` ";
            strQuery += " , m.total_length";
            strQuery += " , d.doublelineyn";
            strQuery += ", d.vat_lenght, d.vat_printyn";
            strQuery += " from receipt_m as m";
            strQuery += " inner join receipt_d as d on m.nidx = d.nidx";
            strQuery += " left join " + GMod.GetTransTable("receipt_base") + " as b on d.rcode = b.code ";
            strQuery += " where";
            strQuery += " m.nidx = " + MasterIndex.ToString();
            strQuery += GMod.GetTransWhr("b");
            strQuery += " and d.seq = " + iSeq.ToString();

            DataRow dr = GVar.Db.GetDataRow(strQuery);
            if (dr == null) return;

            GVar.Db.DataRowOverwrite(dr, m_dtTable_Main);
        }

        private DataRow AddNewRow(int _icode, int _irep_type)
        {
            // The new detail row belongs to the current form and takes the highest seq in
            // m_dtTable_Main plus one, or 1 for an empty form. With seq 1 to 10 present it gets
            // 11, and gaps left by deletions are not reused. Adding a batch relies on
            // RefreshSheetRow having written each earlier row into m_dtTable_Main.
            DataRow row = m_dbDet.GetNewRow(m_dtTable_Main);

            row["nidx"] = MasterIndex;

            //새로 추가될 정보
            DataRow[] drSearch = m_dtTable_Main.Select("", "seq desc");
            row["seq"] = drSearch.Length > 0 ? (int)drSearch[0]["seq"] + 1 : 1;


            row["rcode"] = _icode;


            // Product rows (rep_type 1) get preset widths that depend on the VAT check box: with
            // VAT 15+5+6+8+6 = 40, without 20+6+8+0+8 = 42. Other item types keep whatever
            // GetNewRow put in these columns.
            if (_irep_type == 1)
            {
                if (chkPrintVat.IsChecked == true)
                {
                    row["prod_length"] = 15;
                    row["qty_length"] = 5;
                    row["price_lenght"] = 6;
                    row["vat_lenght"] = 8;
                    row["total_lenght"] = 6;
                    row["vat_printyn"] = 1;
                }
                else
                {
                    //기존 세팅된 값
                    row["prod_length"] = 20;
                    row["qty_length"] = 6;
                    row["price_lenght"] = 8;
                    row["vat_lenght"] = 0;
                    row["total_lenght"] = 8;
                    row["vat_printyn"] = 0;
                }
            }

            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;

            return row;
        }
        /// <summary>
        /// Returns the insert result of the detail helper unchanged; the audit user fields were
        /// already set by AddNewRow.
        /// </summary>
        private bool InsertDetail(DataRow _dRow)
        {
            if (false == m_dbDet.InsertRow_Det(_dRow, true)) return false;

            return true;
        }

        /// <summary>
        /// Removes the selected rows of the current form by seq and stops at the first failed
        /// delete. It then reloads all three views, so the removed items reappear in the available
        /// list. The remaining rows keep their seq values, leaving gaps in the numbering.
        /// </summary>
        private void btnMoveDel_Click(object sender, RoutedEventArgs e)
        {
            if (BisicReceipt()) return;

            int iSel_Cnt = 0;
            if (dataGrid_Main.VisibleRowCount == 0) return;
            bool anySelected = false;

            foreach (var item in dataGrid_Main.SelectedItems)
            {
                DataRowView selectedRow = item as DataRowView;

                iSel_Cnt++;
                anySelected = true;
            }

            //아무것도 선택되지 않았을 경우..

            if (anySelected == false)
            {
                MessageBox.Show("삭제할 항목이 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (MessageBox.Show("정말 선택한 항목을 삭제 하시겠습니까?", J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo
                , MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes) return;

            //진행.
            bool bOK = false;

            //파일저장상황...
            MjWpfForms.ProgressDialog dialog = new MjWpfForms.ProgressDialog();
            dialog.Show(this.Owner, "항목삭제진행중..", iSel_Cnt);

            foreach (DataRowView selectedRow in dataGrid_Main.SelectedItems)
            {
                bOK = Del_Item(int.Parse(selectedRow.Row["seq"].ToString()));
                if (bOK == false)
                {
                    break;
                }
                dialog.Increase();
            }

            //파일저장상황...
            dialog.Close();

            //이동후 다시 리프레시..
            RefreshSheetMain();
            RefreshSheetBase();
            ReceiptDisPlay();

            if (bOK == false)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }
        }
        /// <summary>
        /// Deletes one detail row by nidx and seq. Returns false with no form selected or when no
        /// row matched, so deleting the same seq twice fails the second time.
        /// </summary>
        private bool Del_Item(int _iseq)
        {
            if (MasterIndex == -1) return false;

            string strQuery = " delete from receipt_d ";
            strQuery += " where ";
            strQuery = strQuery + " nidx = " + MasterIndex.ToString();
            strQuery = strQuery + " and seq = " + _iseq.ToString();

            if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the focused detail row into the editors below the grid and shows the panel for its
        /// kind. Events that carry no routed event are ignored. The preview is not rebuilt here,
        /// even though chkPrintVat changes with the row.
        /// </summary>
        private void dataGrid_Main_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            //추가 영수증 선택시에 가능함
            if (e.RoutedEvent == null) return;

            DataRowView view = e.NewItem as DataRowView;

            string strType = "", strCode = "";

            if (view != null)
            {
                //숫자로 된 부분 표시
                this.txtProd.Text = view.Row["prod_length"].ToString();
                this.txtQty.Text = view.Row["qty_length"].ToString();
                this.txtPrice.Text = view.Row["price_lenght"].ToString();
                this.txtVat.Text = view.Row["vat_lenght"].ToString();
                this.txtTot_amt.Text = view.Row["total_lenght"].ToString();
                //큰글짜
                bool bBigfontyn = Convert.ToBoolean(view.Row["bigfontyn"]);
                this.chkBigfontyn.IsChecked = bBigfontyn;
                bBigfontyn = Convert.ToBoolean(view.Row["doublelineyn"]);
                this.chkDoubleLineYn.IsChecked = bBigfontyn;

                //부가세 출력 유무
                bool bvat = Convert.ToBoolean(view.Row["vat_printyn"]);
                this.chkPrintVat.IsChecked = bvat;

                //타입 체크
                strType = view.Row["rep_type"].ToString();
                txtMemo.Text = view.Row["memo"].ToString();
                //코드
                strCode = view.Row["rcode"].ToString();

                // A line row has no base item, so its rep_type text is empty and both edit panels
                // are hidden.
                if (strType == "")
                {//라인
                    //모두 가린다.
                    Dcp_detail_Prod.Visibility = Visibility.Collapsed;
                    Dcp_detail_Base.Visibility = Visibility.Collapsed;
                    return;
                }
                // Product rows use bigfontyn as the two-line choice: it sets cmb2Line's index
                // here, and ProdSave_Det writes it back from that index. chkPrintVat was just set
                // from vat_printyn, so UpdatePrintVatState enables or disables the VAT width box
                // to match.
                if (strType == "1")
                {//상품명
                    //상품이 나온다.
                    Dcp_detail_Prod.Visibility = Visibility.Visible;
                    Dcp_detail_Base.Visibility = Visibility.Collapsed;

                    cmb2Line.SelectedIndex = int.Parse(view.Row["bigfontyn"].ToString());

                    UpdatePrintVatState();
                    return;
                }

                Dcp_detail_Prod.Visibility = Visibility.Collapsed;
                Dcp_detail_Base.Visibility = Visibility.Visible;

                chkBigfontyn.IsEnabled = true;
                dckMemo1.Visibility = Visibility.Collapsed;
                dckMemo2.Visibility = Visibility.Collapsed;
                dckMemo3.Visibility = Visibility.Collapsed;

                // The double-line option is offered only for items with code 4 or 8.
                if (strCode == "4" || strCode == "8")
                {
                    chkDoubleLineYn.Visibility = Visibility.Visible;
                }
                else
                {
                    chkDoubleLineYn.Visibility = Visibility.Collapsed;
                }

                // Types 3 and 4 lock the big-font check box. Type 4 also shows the three memo
                // panels, which start hidden for every other type.
                if (strType == "3")
                {//금액정보
                    //금액정보는 강제로 큰글씨 사용함.
                    chkBigfontyn.IsEnabled = false;
                }
                else if (strType == "4")
                {
                    //제목 메모랑 담당자 메모는 강제로 큰글씨 사용함.
                    chkBigfontyn.IsEnabled = false;
                    dckMemo1.Visibility = Visibility.Visible;
                    dckMemo2.Visibility = Visibility.Visible;
                    dckMemo3.Visibility = Visibility.Visible;
                }
            }
            else
            {//라인이외에는 모두 가림.
                // With no focused data row, both edit panels are hidden.
                Dcp_detail_Prod.Visibility = Visibility.Collapsed;
                Dcp_detail_Base.Visibility = Visibility.Collapsed;
            }
        }

        //라인 추가
        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            // Adds a separator. Code 0 has no base item, and rep_type 0 skips the product widths,
            // so the row carries only its seq and shows as a line in the grid and the preview.
            if (BisicReceipt()) return;

            if (Add_Item(0, 0))
                ReceiptDisPlay();
        }

        //라인 및 항목 위로
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            if (BisicReceipt()) return;

            // 0 moves the focused row up and 1 moves it down.
            MoveUpandDown(0);
        }

        //라인 및 항목 아래로
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            if (BisicReceipt()) return;

            MoveUpandDown(1);
        }

        /// <summary>
        /// Swaps the focused row with its neighbour by trading their seq values in the database.
        /// The focused row handle is used directly as an index into m_dtTable_Main.Rows, which
        /// RefreshSheetMain loads in seq order. The first row cannot move up and the last cannot
        /// move down; both cases show a message.
        /// </summary>
        private void MoveUpandDown(int _iUpandDown)
        {
            DataRowView view = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;

            if (view == null)
            {
                MessageBox.Show("이동할 라인을 선택하여 주십시오");
                return;
            }

            int iRowIndex, iRowIndex_Moving;
            int iRowIndexPre = dataGrid_Main.View.FocusedRowHandle;

            bool bMainSelected, bMovingSelected;

            if (_iUpandDown == 0)
            {

                if (iRowIndexPre == 0)
                {
                    MessageBox.Show("더이상 위로 이동 할 수 없습니다.");
                    return;
                }

                //순서 위치
                iRowIndex = (int)m_dtTable_Main.Rows[iRowIndexPre]["seq"];
                iRowIndex_Moving = (int)m_dtTable_Main.Rows[iRowIndexPre - 1]["seq"];

                // The selection states of both rows are recorded before the swap and given to the
                // other position afterwards, so a selected item stays selected after it moves;
                // focus follows the moved item.
                bMainSelected = dataGrid_Main.View.IsRowSelected(iRowIndexPre);
                bMovingSelected = dataGrid_Main.View.IsRowSelected(iRowIndexPre - 1);

                //위치 변경 진행
                if (ChangeRow(iRowIndexPre, iRowIndexPre - 1, iRowIndex, iRowIndex_Moving) == true)
                {
                    // Each in-memory row keeps its old seq, so re-reading both makes their
                    // contents trade places in the grid.
                    RefreshSheetRow(m_dtTable_Main.Rows[iRowIndexPre]);
                    RefreshSheetRow(m_dtTable_Main.Rows[iRowIndexPre - 1]);

                    if (bMainSelected)
                    {
                        dataGrid_Main.SelectItem(iRowIndexPre - 1);
                    }
                    else
                    {
                        dataGrid_Main.UnselectItem(iRowIndexPre - 1);
                    }

                    if (bMovingSelected)
                    {
                        dataGrid_Main.SelectItem(iRowIndexPre);
                    }
                    else
                    {
                        dataGrid_Main.UnselectItem(iRowIndexPre);
                    }

                    dataGrid_Main.View.FocusedRowHandle = iRowIndexPre - 1;
                }
                else
                {
                    // On failure the whole grid and preview are reloaded from the database, since
                    // ChangeRow may have finished only some of its three steps.
                    this.RefreshSheetMain();
                    this.ReceiptDisPlay();
                    MessageBox.Show("이동중 오류가 발행 하였습니다.");
                    return;
                }
            }
            else
            {
                if (iRowIndexPre == m_dtTable_Main.Rows.Count - 1)
                {
                    MessageBox.Show("더이상 아래로 이동 할 수 없습니다.");
                    return;
                }

                //순서 위치
                iRowIndex = (int)m_dtTable_Main.Rows[iRowIndexPre]["seq"];
                iRowIndex_Moving = (int)m_dtTable_Main.Rows[iRowIndexPre + 1]["seq"];

                bMainSelected = dataGrid_Main.View.IsRowSelected(iRowIndexPre);
                bMovingSelected = dataGrid_Main.View.IsRowSelected(iRowIndexPre + 1);

                //위치 변경 진행
                if (ChangeRow(iRowIndexPre, iRowIndexPre + 1, iRowIndex, iRowIndex_Moving) == true)
                {
                    RefreshSheetRow(m_dtTable_Main.Rows[iRowIndexPre]);
                    RefreshSheetRow(m_dtTable_Main.Rows[iRowIndexPre + 1]);

                    if (bMainSelected)
                    {
                        dataGrid_Main.SelectItem(iRowIndexPre + 1);
                    }
                    else
                    {
                        dataGrid_Main.UnselectItem(iRowIndexPre + 1);
                    }

                    if (bMovingSelected)
                    {
                        dataGrid_Main.SelectItem(iRowIndexPre);
                    }
                    else
                    {
                        dataGrid_Main.UnselectItem(iRowIndexPre);
                    }

                    dataGrid_Main.View.FocusedRowHandle = iRowIndexPre + 1;
                }
                else
                {
                    this.RefreshSheetMain();
                    this.ReceiptDisPlay();
                    MessageBox.Show("이동중 오류가 발행 하였습니다.");
                    return;
                }
            }

            ReceiptDisPlay();
        }
        //라인 위치 변경
        private bool ChangeRow(int _iPre, int _iMove, int _iRow_Cur, int _iRow_Move)
        {
            // Swaps two seq values of the current form in three updates, parking one row at seq 0
            // so the two rows never share a seq. Moving seq 4 up over seq 3: row 3 goes to 0, row
            // 4 to 3, then row 0 to 4. This relies on real rows never having seq 0, which
            // AddNewRow ensures by starting at 1. A failed step skips the rest and returns false.
            DataRow currentRow = m_dtTable_Main.Rows[_iPre];
            DataRow neighbourRow = m_dtTable_Main.Rows[_iMove];

            if (ChangeRowSave(_iRow_Move, 0) == false)
            {
                return false;
            }
            if (ChangeRowSave(_iRow_Cur, _iRow_Move) == false)
            {
                return false;
            }
            if (ChangeRowSave(0, _iRow_Cur) == false)
            {
                return false;
            }

            return true;
        }
        //라인 위치 변경후 저장
        private bool ChangeRowSave(int _iKey, int _iTarget)
        {
            // Moves one detail row of the current form from seq _iKey to _iTarget and records the
            // user. An update that matches no row counts as failure.
            string strQuery;

            strQuery = " update receipt_d set";
            strQuery = strQuery + " seq  = " + _iTarget.ToString();
            strQuery = strQuery + " ,data_updater  = " + GVar.LoginUser.UserCode.ToString();
            strQuery += " where ";
            strQuery = strQuery + " nidx = " + MasterIndex.ToString();
            strQuery = strQuery + " and seq = " + _iKey.ToString();

            if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// By the time Click fires, the check box has already toggled, so on the basic form it is
        /// toggled back to undo the click. Otherwise the new state is saved as 1 or 0 for the
        /// focused row. A failed save puts the check back; a successful one re-reads the row into
        /// the grid.
        /// </summary>
        private void chkBigfontyn_Click(object sender, RoutedEventArgs e)
        {
            int seq, iRowHandle, iBigFontYn;
            DataRowView view;

            if (BisicReceipt())
            {
                //선택 저장 안되게 해둠...
                this.chkBigfontyn.IsChecked = !(this.chkBigfontyn.IsChecked);
                return;
            }
            iBigFontYn = 0;
            view = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;
            iRowHandle = dataGrid_Main.View.FocusedRowHandle;
            if (view == null)
            {
                return;
            }
            seq = (int)m_dtTable_Main.Rows[iRowHandle]["seq"];

            if (chkBigfontyn.IsChecked == true)
            {
                iBigFontYn = 1;
            }
            else
            {
                iBigFontYn = 0;
            }

            this.Cursor = Cursors.Wait;

            if (!SaveBigFontYn(seq, iBigFontYn))
            {
                MessageBox.Show("항목 변경 중 오류가 발행하였습니다.", J3Main.Properties.Resources.Str01055);
                chkBigfontyn.IsChecked = iBigFontYn == 1 ? false : true; //실패시 원상복귀
            }
            else
            {
                RefreshSheetRow(m_dtTable_Main.Rows[iRowHandle]);
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// _iType 0 updates bigfontyn and any other value updates doublelineyn, for one seq of the
        /// current form. Only a negative result counts as failure, so an update that matches no row
        /// still returns true.
        /// </summary>
        private bool SaveBigFontYn(int _iKey, int _iBigfontyn, int _iType = 0)
        {
            string strQuery;
            strQuery = " update receipt_d set";
            if (_iType == 0)
            {
                strQuery = strQuery + " bigfontyn  = " + _iBigfontyn.ToString();
            }
            else
            {
                strQuery = strQuery + " doublelineyn  = " + _iBigfontyn.ToString();
            }
            
            strQuery = strQuery + " ,data_updater  = " + GVar.LoginUser.UserCode.ToString();
            strQuery += " where ";
            strQuery = strQuery + " nidx = " + MasterIndex.ToString();
            strQuery = strQuery + " and seq = " + _iKey.ToString();

            if (GVar.Db.ExecuteNonQuery(strQuery) < 0)
                return false;

            return true;
        }

        /// <summary>
        /// Same flow as chkBigfontyn_Click, but the value goes to doublelineyn through
        /// SaveBigFontYn with type 1.
        /// </summary>
        private void chkDoubleLineYn_Click(object sender, RoutedEventArgs e)
        {
            int seq, iRowHandle, iDbLineYn;
            DataRowView view;

            if (BisicReceipt())
            {
                //선택 저장 안되게 해둠...
                this.chkDoubleLineYn.IsChecked = !(this.chkDoubleLineYn.IsChecked);
                return;
            }
            iDbLineYn = 0;
            view = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;
            iRowHandle = dataGrid_Main.View.FocusedRowHandle;
            if (view == null)
            {
                return;
            }
            seq = (int)m_dtTable_Main.Rows[iRowHandle]["seq"];

            if (chkDoubleLineYn.IsChecked == true)
            {
                iDbLineYn = 1;
            }
            else
            {
                iDbLineYn = 0;
            }

            this.Cursor = Cursors.Wait;

            if (!SaveBigFontYn(seq, iDbLineYn, 1))
            {
                MessageBox.Show("항목 변경 중 오류가 발행하였습니다.", J3Main.Properties.Resources.Str01055);
                chkDoubleLineYn.IsChecked = iDbLineYn == 1 ? false : true; //실패시 원상복귀
            }
            else
            {
                RefreshSheetRow(m_dtTable_Main.Rows[iRowHandle]);
            }

            this.Cursor = Cursors.Arrow;
        }

        //상품라인 저장
        private void ProdSave()
        {
            // The row is written only after all width checks pass.
            if (false == ProdSave_Check()) return;

            ProdSave_Det();
        }
        //상품라인 체크
        private bool ProdSave_Check()
        {
            // Checks the product widths typed in the editors. double.Parse throws on empty or
            // non-numeric text. The VAT box is read only while chkPrintVat is checked, so its
            // width counts as 0 otherwise.
            double d_Prod = 0.0;
            double d_Qty = 0.0;
            double d_Price = 0.0;
            double d_Tot_amt = 0.0;
            double d_Vat = 0.0;

            d_Prod = double.Parse(txtProd.Text.ToString());
            d_Qty = double.Parse(txtQty.Text.ToString());
            d_Price = double.Parse(txtPrice.Text.ToString());
            d_Tot_amt = double.Parse(txtTot_amt.Text.ToString());

            if (chkPrintVat.IsChecked == true)
            {
                d_Vat = double.Parse(txtVat.Text.ToString());
            }

            //추가 24/8/13
            //프로그램에서 상품항목 적용할 때 42(58mm 기준)라인 넘어가지 않게 수정
            double dTotal = d_Prod + d_Qty + d_Price + d_Tot_amt + d_Vat;
            // The five widths must fit the printable line: 42 by default, 48 for the two
            // configurations below. For example 20+6+8+0+8 = 42 passes the default, while
            // 15+5+8+8+8 = 44 passes only with a limit of 48.
            double dTotLine = 42; // 줄수

            // POS_Van 0 with the terminal setting at 1, or POS_Van 4, raises the limit to 48.
            if (Settings.Default.POS_Van == 0 && Settings.Default.POS_KsnetTermianl == 1)
            {
                #region 코드 설명
                //2024.08.20
                //상품항목을 프로그램에서 적용하면(2줄 출력) 프린터에서 줄간격이 일치하지 않는 문제로
                //KSNET 단말기 사용 시 2줄 출력 할 시 48라인으로
                //설정이 가능하도록 수정
                #endregion 코드 설명

                dTotLine = 48;
            }

            else if (Settings.Default.POS_Van == 4)
            {
                dTotLine = 48;
            }

            if (dTotal > dTotLine)
            {

                MessageBox.Show("전체라인수 " + dTotLine.ToString() + "를 초과하였습니다.\n\n다시 지정하여 주십시오", J3Main.Properties.Resources.Str01055);

                //전체라인 넘었을시 다시 포커스 주기
                txtProd.Focus();

                return false;
            }

            // Minimum widths are 12 for the name and 5 for the quantity, always. Price and total
            // need 8 with VAT printing and 6 without, and the VAT width itself needs 8 when
            // printed. Each failure shows a message and focuses the box that failed.
            if (d_Prod < 12)
            {
                MessageBox.Show("상품명 길이는 최소 12자리 지정 가능합니다.", J3Main.Properties.Resources.Str01055);
                txtProd.Focus();
                return false;
            }
            if (d_Qty < 5)
            {
                MessageBox.Show("수량 길이는 최소 5자리 지정 가능합니다.", J3Main.Properties.Resources.Str01055);
                txtQty.Focus();
                return false;
            }
            if (chkPrintVat.IsChecked == true)
            {
                if (d_Price < 8)
                {
                    MessageBox.Show("단가 길이는 최소 8자리 지정 가능합니다.", J3Main.Properties.Resources.Str01055);
                    txtPrice.Focus();
                    return false;
                }
                if (d_Tot_amt < 8)
                {
                    MessageBox.Show("합계 길이는 최소 8자리 지정 가능합니다.", J3Main.Properties.Resources.Str01055);
                    txtTot_amt.Focus();
                    return false;
                }
            }
            else
            {
                if (d_Price < 6)
                {
                    MessageBox.Show("단가 길이는 최소 6자리 지정 가능합니다.", J3Main.Properties.Resources.Str01055);
                    txtPrice.Focus();
                    return false;
                }
                if (d_Tot_amt < 6)
                {
                    MessageBox.Show("합계 길이는 최소 6자리 지정 가능합니다.", J3Main.Properties.Resources.Str01055);
                    txtTot_amt.Focus();
                    return false;
                }
            }

            if (chkPrintVat.IsChecked == true)
            {
                if (d_Vat < 8)
                {
                    MessageBox.Show("부가세 길이는 최소 8자리 지정 가능합니다.", J3Main.Properties.Resources.Str01055);
                    txtVat.Focus();
                    return false;
                }
            }

            return true;
        }
        //디비에 상품라인 입력
        private void ProdSave_Det()
        {
            // Writes the editor values to the focused detail row: all five widths, vat_printyn
            // from the check box and bigfontyn from the two-line combo index. The VAT width is
            // saved even when unchecked. Only a negative result counts as failure. On success the
            // load-place settings are saved when the add-on is on, the row is re-read and the
            // preview rebuilt.
            DataRowView view = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;
            int seq, iRowHandle;

            string strQuery;
            double d_Prod = 0.0;
            double d_Qty = 0.0;
            double d_Price = 0.0;
            double d_Vat = 0.0;
            double d_Tot_amt = 0.0;
            int i_2Line = 0;

            if (view == null) return;

            iRowHandle = dataGrid_Main.View.FocusedRowHandle;
            seq = (int)m_dtTable_Main.Rows[iRowHandle]["seq"];

            d_Prod = double.Parse(txtProd.Text.ToString());
            d_Qty = double.Parse(txtQty.Text.ToString());
            d_Price = double.Parse(txtPrice.Text.ToString());
            d_Vat = double.Parse(txtVat.Text.ToString());
            d_Tot_amt = double.Parse(txtTot_amt.Text.ToString());
            i_2Line = cmb2Line.SelectedIndex;

            this.Cursor = Cursors.Wait;


            strQuery = " update receipt_d set";
            strQuery = strQuery + " prod_length  = " + d_Prod.ToString();
            strQuery = strQuery + " ,qty_length  = " + d_Qty.ToString();
            strQuery = strQuery + " ,price_lenght  = " + d_Price.ToString();
            strQuery = strQuery + " ,vat_lenght  = " + d_Vat.ToString();

            if (chkPrintVat.IsChecked == true)
            {
                strQuery += " ,vat_printyn = 1";
            }
            else
            {
                strQuery += " ,vat_printyn = 0";
            }

            strQuery = strQuery + " ,total_lenght  = " + d_Tot_amt.ToString();
            strQuery = strQuery + " ,bigfontyn  = " + i_2Line.ToString();
            strQuery = strQuery + " ,data_updater  = " + GVar.LoginUser.UserCode.ToString();
            strQuery += " where ";
            strQuery = strQuery + " nidx = " + MasterIndex.ToString();
            strQuery = strQuery + " and seq = " + seq.ToString();

            if (GVar.Db.ExecuteNonQuery(strQuery) < 0)
            {
                MessageBox.Show("항목 변경 중 오류가 발행하였습니다.", J3Main.Properties.Resources.Str01055);
            }
            else
            {
                //적재장소 출력순서

                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    //설정 저장
                    m_helper.SaveSettingCheckBox(chkOrderbyLoadPlace, "POS영수증인쇄_적재위치정렬");
                    m_helper.SaveSettingComboBoxIndex(cmbOrderByLoadPlace, "POS영수증인쇄_적재위치정렬_Position");
                }


                MessageBox.Show("저장되었습니다.", J3Main.Properties.Resources.Str01055);
                RefreshSheetRow(m_dtTable_Main.Rows[iRowHandle]);

                //영수증 미리보기 리프레쉬
                ReceiptDisPlay();
            }

            this.Cursor = Cursors.Arrow;
        }

        //메모 저장
        private void MemoSave()
        {
            // Saves the trimmed memo of the focused row, doubling backslashes and single quotes so
            // the text stays inside the SQL literal. The preview is not rebuilt, since
            // ReceiptDisPlay does not read memo.
            DataRowView view = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;
            int seq, iRowHandle;

            string strQuery;

            if (view == null) return;

            iRowHandle = dataGrid_Main.View.FocusedRowHandle;
            seq = (int)m_dtTable_Main.Rows[iRowHandle]["seq"];

            this.Cursor = Cursors.Wait;

            strQuery = " update receipt_d set";
            strQuery = strQuery + " `memo`  = '" + txtMemo.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "'";
            strQuery = strQuery + " ,data_updater  = " + GVar.LoginUser.UserCode.ToString();
            strQuery += " where ";
            strQuery = strQuery + " nidx = " + MasterIndex.ToString();
            strQuery = strQuery + " and seq = " + seq.ToString();

            if (GVar.Db.ExecuteNonQuery(strQuery) < 0)
            {
                MessageBox.Show("항목 변경 중 오류가 발행하였습니다.", J3Main.Properties.Resources.Str01055);
            }
            else
            {
                MessageBox.Show("저장되었습니다.", J3Main.Properties.Resources.Str01055);
                RefreshSheetRow(m_dtTable_Main.Rows[iRowHandle]);
            }

            this.Cursor = Cursors.Arrow;
        }

        private void btnProdSave_Click(object sender, RoutedEventArgs e)
        {
            // Both save buttons go through BisicReceipt, which shows its message and stops for the
            // basic form.
            if (BisicReceipt()) return;

            ProdSave();
        }

        private void btnMemoSave_Click(object sender, RoutedEventArgs e)
        {
            if (BisicReceipt()) return;

            MemoSave();
        }

        /// <summary>
        /// On the basic form any typed text is cleared at once, and the BisicReceipt check shows
        /// its message on each change.
        /// </summary>
        private void txtMemo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (BisicReceipt())
            {
                txtMemo.Text = string.Empty;
                return;
            }
        }

        //전체길이 저장
        private void TotalLengthSave()
        {
            // Writes the chosen total line length, taken from the selected combo item's content
            // text, to the current form's master row. Only a negative result counts as failure.
            this.Cursor = Cursors.Wait;

            string strQuery;

            ComboBoxItem item = (ComboBoxItem)cmbTotalLength.SelectedValue;

            strQuery = " update receipt_m set";
            strQuery = strQuery + " `total_length`  = " + item.Content?.ToString();
            strQuery = strQuery + " ,data_updater  = " + GVar.LoginUser.UserCode.ToString();
            strQuery += " where ";
            strQuery = strQuery + " nidx = " + MasterIndex.ToString();

            if (GVar.Db.ExecuteNonQuery(strQuery) < 0)
            {
                MessageBox.Show("항목 변경 중 오류가 발행하였습니다.", J3Main.Properties.Resources.Str01055);
            }
            else
            {
                MessageBox.Show("저장되었습니다.", J3Main.Properties.Resources.Str01055);                
            }

            this.Cursor = Cursors.Arrow;
        }
        //전체라인수 변경했을 때
        private void cmbTotalLength_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Checks a new total line length against the widths of the form's product row (code
            // 12) before saving it. A chosen value of 0 is compared as 42. If the five widths
            // exceed the value, for example 20+6+8+8+8 = 50 against 48, a message is shown and
            // nothing is saved. The product row is then focused with the product panel open, so
            // the widths can be reduced. A form without a code 12 row saves nothing either.
            if (e.RemovedItems.Count == 0)
                return;

            var strQuery = string.Empty;

            strQuery = " SELECT  d.prod_length + d.qty_length + d.price_lenght + d.vat_lenght + d.total_lenght AS total ";
            strQuery += " FROM receipt_m AS m";
            strQuery += " INNER JOIN receipt_d AS d ON m.nidx = d.nidx";
            strQuery += " LEFT JOIN " + GMod.GetTransTable("receipt_base") + " as b on d.rcode = b.code ";
            strQuery += " WHERE m.nidx =" + MasterIndex.ToString();
            strQuery += GMod.GetTransWhr("b");
            strQuery += " AND d.rcode =12 "; //추가항목 단가

            DataTable dt = GVar.Db.GetDataTable(strQuery);

            if (dt.Rows.Count > 0)
            {
                var dTotalWitoutTotalLength = GMod.ConvertToDouble(dt.Rows[0]["total"].ToString());
                var dNewTotalLength = GMod.ConvertToDouble(((ComboBoxItem)cmbTotalLength.SelectedValue).Content.ToString());

                //전체라인이 0일 경우 42라인으로 돌림...
                if (dNewTotalLength == 0)
                    dNewTotalLength = 42;

                if (dTotalWitoutTotalLength > dNewTotalLength)
                {
                    MessageBox.Show("전체라인수 " + dNewTotalLength.ToString() + "를 초과하였습니다.\n\n다시 지정하여 주십시오", J3Main.Properties.Resources.Str01055);

                    var iRowHandle = -1;

                    var rcodeRow = m_dtTable_Main.Select("rcode = 12");

                    if (rcodeRow.Length > 0)
                        iRowHandle = m_dtTable_Main.Rows.IndexOf(rcodeRow[0]);

                    if (iRowHandle != -1)
                    {
                        //상품이 나온다.
                        Dcp_detail_Prod.Visibility = Visibility.Visible;
                        Dcp_detail_Base.Visibility = Visibility.Collapsed;

                        dataview_Main.MoveFocusedRow(iRowHandle);

                        RefreshSheetBase();

                        //전체라인 넘었을시 다시 포커스 주기
                        txtProd.Focus();
                    }
                }
                else
                {
                    TotalLengthSave();
                }
            }
        }

        /// <summary>
        /// Rebuilds the basic form (nidx 1) after a Yes answer. The master row is recreated with
        /// creator 0, and the detail rows are deleted and reinserted with seq 1 to 35, where code 0
        /// rows are separators. The seq 23 to 27 rows go in only with point management on; without
        /// it, seq jumps from 22 to 28. No execution result is checked.
        /// </summary>
        private void btnBasicClear_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.No == MsgBox.ShowYesNo("정말 기본 영수증 양식을 초기화 하시겠습니까?", "기본 영수증 양식 초기화"))
                return;

            GVar.Db.ExecuteNonQuery("DELETE FROM receipt_m WHERE nidx = 1");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_m` (`nidx`, `name`, `r_type`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES (1, '기본영수증', 0, now(), 0, now(), 0)");

            GVar.Db.ExecuteNonQuery("DELETE FROM receipt_d WHERE nidx = 1");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 1, 1, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 2, 4, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 3, 3, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 4, 2, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 5, 5, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 6, 6, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 7, 10, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 8, 11, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 9, 0, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            // Seq 10 is the product row (rcode 12), with widths 20+6+8+0+8 = 42.
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 10, 12, 20, 6, 8, 0, 8, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 11, 0, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 12, 13, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 13, 0, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 14, 15, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 15, 16, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 16, 17, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 17, 0, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 18, 18, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 19, 19, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 20, 20, 0, 0, 0, 0, 0, 0, '', now(), 0)"); 
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 21, 21, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 22, 0, 0, 0, 0, 0, 0, 0, '', now(), 0)"); 

            if (m_bPointUseYn == true)
            {
                GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 23, 32, 0, 0, 0, 0, 0, 0, '', now(), 0)");
                GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 24, 33, 0, 0, 0, 0, 0, 0, '', now(), 0)");
                GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 25, 27, 0, 0, 0, 0, 0, 0, '', now(), 0)");
                GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 26, 34, 0, 0, 0, 0, 0, 0, '', now(), 0)");
                GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 27, 0, 0, 0, 0, 0, 0, 0,  '', now(), 0)");
            }
            // Codes 25 and 26 are the only reset rows inserted with bigfontyn 1.
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 28, 25, 0, 0, 0, 0, 0, 1, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 29, 26, 0, 0, 0, 0, 0, 1, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 30, 28, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 31, 0, 0, 0, 0, 0, 0, 0,  '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 32, 29, 0, 0, 0, 0, 0, 0, '', now(), 0)");            
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 33, 0, 0, 0, 0, 0, 0, 0,  '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 34, 31, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            GVar.Db.ExecuteNonQuery("INSERT INTO `receipt_d` (`nidx`, `seq`, `rcode`, `prod_length`, `qty_length`, `price_lenght`, `vat_lenght`, `total_lenght`, `bigfontyn`, `memo`, `data_created`, `vat_printyn`) VALUES (1, 35, 30, 0, 0, 0, 0, 0, 0, '', now(), 0)");
            // RefreshSheet reloads whichever form is selected, so the rebuilt rows show only if
            // the basic form is current.
            RefreshSheet();

        }

        //메인 선택
        private void dataGrid_Main_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // On the basic form, a row the user selects is unselected again, so move and delete
            // find no selection there. m_bSelection is raised first so that the change made by
            // UnselectItem is ignored by this handler and by the other grid's.
            if (m_bSelection == true) return;
            m_bSelection = true;

            if (BisicReceipt())
            {
                //기본영수증은 수정할 수 없음.
                if (dataGrid_Main.View.IsRowSelected(e.ControllerRow) == true)
                {
                    //기본영수증은 수정할 수 없음.
                    dataGrid_Main.UnselectItem(e.ControllerRow);
                }
            }

            m_bSelection = false;
        }

        //추가 항목 선택
        private void dataGrid_Base_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Same rule for the available-items grid: nothing can be selected for adding while the
            // basic form is current.
            if (m_bSelection == true) return;
            m_bSelection = true;

            if (BisicReceipt())
            {
                //기본영수증은 수정할 수 없음.
                if (dataGrid_Base.View.IsRowSelected(e.ControllerRow) == true)
                {
                    //기본영수증은 수정할 수 없음.
                    dataGrid_Base.UnselectItem(e.ControllerRow);
                }
            }

            m_bSelection = false;
        }

        /// <summary>
        /// 부가세 출력 체크시 적용...
        /// </summary>
        private void chkPrintVat_Click(object sender, RoutedEventArgs e)
        {
            // Only the controls and labels change; the preview's VAT column follows the check box
            // the next time ReceiptDisPlay runs.
            UpdatePrintVatState();
        }

        /// <summary>
        /// 버튼 활성성 처리
        /// </summary>
        private void UpdatePrintVatState()
        {
            //1번영수증은 사용 유무 체크를 입력 못하도록...
            if (MasterIndex == 1)
            {
                // On form 1 the VAT width box is always disabled and the check box is replaced by
                // an image. Other forms show the check box and enable the box only while it is
                // checked. The label texts below depend only on the check box, whichever form is
                // current.
                this.txtVat.IsEnabled = false;
                this.chkPrintVat.Visibility = System.Windows.Visibility.Collapsed;
                this.imgPrintVatDot.Visibility = System.Windows.Visibility.Visible;
                txtVat.Style = (Style)FindResource("TextBox_PosStyle_Input_disable");
            }
            else
            {
                this.chkPrintVat.Visibility = System.Windows.Visibility.Visible;
                this.imgPrintVatDot.Visibility = System.Windows.Visibility.Collapsed;

                if (chkPrintVat.IsChecked == true)
                {
                    this.txtVat.IsEnabled = true;
                    txtVat.Style = (Style)FindResource("TextBox_PosStyle_Input");
                }
                else
                {
                    this.txtVat.IsEnabled = false;
                    txtVat.Style = (Style)FindResource("TextBox_PosStyle_Input_disable");
                }
            }

            if (this.chkPrintVat.IsChecked == true)
            {
                this.txtPriceLenght.Content = J3Main.Properties.Resources.Str14038; //부가세 입력시 최소 8자리 이상 입력바랍니다.
                this.txtVatLenght.Content = J3Main.Properties.Resources.Str14031; //부가세 길이
                this.txtTotLenght.Content = J3Main.Properties.Resources.Str14037; //부가세 사용시 8자리 적용됨.
            }
            else
            {
                this.txtPriceLenght.Content = J3Main.Properties.Resources.Str02737; //단가 길이
                this.txtVatLenght.Content = J3Main.Properties.Resources.Str14031; //부가세 길이
                this.txtTotLenght.Content = J3Main.Properties.Resources.Str02736; //합계 길이
            }
        }

        /// <summary>
        /// 적재장소별 분리 후 출력
        /// </summary>
        private void chkOrderbyLoadPlace_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cmb2Line_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

    }
}
