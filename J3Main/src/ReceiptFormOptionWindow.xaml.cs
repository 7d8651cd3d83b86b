/*
 * Lets a user add, rename, delete and configure saved transaction-statement layouts, each stored
 * as one receipt_custom row, and previews the chosen layout on two canvases. Choosing a form in
 * cmbReceiptType sets MasterIndex, restores that form's grid column layout and calls RefreshSheet.
 * RefreshSheet rereads the row, sets the radio buttons and check boxes from r_type and
 * setting_lock, then draws the top and bottom parts. Drawing fills Document objects with shapes
 * made by the PrintPreviewWindow's Line, Text and Border helpers, and DrawPage copies them onto
 * Canvas_Top and Canvas_Bottom. The button handlers write to the database with SQL keyed on
 * MasterIndex and then refresh; those that refill the combo box turn m_ReceiptType_Flag off first
 * so the refill does not re-enter the selection handler. The grid layout is saved for the current
 * form whenever the form changes or the window closes, so MasterIndex must still name the old form
 * at that moment.
 */
using System;
using System.IO;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// ReceiptFormOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptFormOptionWindow : Window
    {
        /// <summary>
        /// Table helper bound to GVar.Db. It is used only when a form is added: GetNewRow creates
        /// the blank receipt_custom row and InsertRow_Mast inserts it.
        /// </summary>
        private ReceiptCustomTable m_dbMain;

        /// <summary>
        /// Per-window user settings keyed by this class name. Besides the common load and close
        /// handling, it keeps the last chosen form index as text under the key cmbReceiptType.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid settings looked up with the form config's ID and handed to SetMjStyle when
        /// dataGrid_print is styled in InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// 영수증 출력 옵션 화면
        /// </summary>
        private ReceiptOptionWindow m_receiptOptions = null;

        /// <summary>
        /// 영수증 출력 미리보기 화면
        /// </summary>
        private PrintPreviewWindow m_printPreview = null;

        #region 변수

        /// <summary>
        /// Holds the receipt_custom row of the current form. LoadDataTable gives it an empty result
        /// that still has the table's columns, NewReceiptCustom turns it into a single blank row
        /// for inserting, and RefreshSheetMain reloads it by nidx. RefreshSheet reads top_type and
        /// bottom_type from its first row, so it must hold at least one row when a form is drawn.
        /// </summary>
        private DataTable m_dtTable_Main;
        /// <summary>
        /// Seven blank rows bound to dataGrid_print so the column arrangement has rows to show; it
        /// holds no item data.
        /// </summary>
        private DataTable m_dtTable_Print;
        /// <summary>
        /// Scratch copy of the current form's row, reread from the database by each previous/next
        /// variant button before it works out the new top_type or bottom_type.
        /// </summary>
        private DataTable m_dtReceiptType;

        /// <summary>
        /// nidx of the form being edited; -1 or any value at or below 0 means no form is chosen.
        /// btnEdit, btnDel, chkUsingPreprint_Click, chkSettingLock_Click and UpdateLayout return
        /// early in that case. When the layout is saved before a switch, this must still hold the
        /// form being left.
        /// </summary>
        private int MasterIndex;

        /// <summary>
        /// Gate for cmbReceiptType_SelectionChanged. While it is false the handler returns at once,
        /// so the add, rename and delete handlers can refill the combo box and move its selection
        /// without reloading the form or saving a layout twice.
        /// </summary>
        private bool m_ReceiptType_Flag;

        /// <summary>
        /// Grid column layout captured in InitSpread right after the grid is styled and before any
        /// stored layout is restored. It is stored as layout_xml for new forms, used when a form's
        /// stored layout is empty, and written back in place of the live layout whenever
        /// m_bGridInited is set.
        /// </summary>
        private string m_sDefaultLayout = string.Empty;

        /// <summary>
        /// Line and text colour of the half-page previews; the full-page previews use m_BlueColor.
        /// </summary>
        private System.Windows.Media.Color m_RedColor = Colors.Red;
        private System.Windows.Media.Color m_BlueColor = Colors.Blue;

        /// <summary>
        /// Title drawn by the FormType_* top methods. The constructor may copy it from the receipt
        /// options, but InitControls then sets the fixed title on load, so drawings made after
        /// loading show that fixed text.
        /// </summary>
        public string m_Title = string.Empty;

        /// <summary>
        /// Top-part variants of the full-page layouts (r_type 1 and 2). The numeric value is what
        /// receipt_custom.top_type stores, and the count of names is the upper bound btnNext_Top
        /// checks.
        /// </summary>
        public enum FormType_ALL_Top
        {
            DEFAULT,
            OPTION1
        }

        /// <summary>
        /// Bottom-part variants of the full-page layouts, stored in bottom_type. With two names,
        /// btnNext_Bottom lets bottom_type reach 1 at most for r_type 1 and 2.
        /// </summary>
        public enum FormType_ALL_Bottom
        {
            DEFAULT,
            OPTION1
        }

        /// <summary>
        /// Top-part variants of the half-page layouts (r_type 0 and 3), stored in top_type. With
        /// two names, top_type is stepped only between 0 and 1.
        /// </summary>
        public enum FormType_HALF_Top
        {
            DEFAULT,
            OPTION1
        }

        /// <summary>
        /// Bottom-part variants of the half-page layouts. Three names allow bottom_type 0 to 2;
        /// from 2, btnNext_Bottom computes 3 &lt; 3, which fails, and it shows the limit message
        /// instead.
        /// </summary>
        public enum FormType_HALF_Bottom
        {
            DEFAULT,
            OPTION1,
            OPTION2
        }

        #endregion

        #region 폼 표시 이벤트

        /// <summary>
        /// 폼 초기화
        /// </summary>
        /// <param name="_printPreview">영수증 출력 미리보기 화면</param>
        public ReceiptFormOptionWindow(PrintPreviewWindow _printPreview = null)
        {
            // Builds the helpers before the window is shown: the table helper, the two config
            // objects, a ReceiptOptionWindow, and the preview window whose Line, Text and Border
            // methods produce the shapes drawn in the previews.
            InitializeComponent();

            // 초기화
            m_dbMain = new ReceiptCustomTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Created with -1 and false and kept for the window's lifetime; Window_Closing closes
            // it. Only its PrintPapaerType, ReceiptTypeTitle and marginY are read here.
            m_receiptOptions = new ReceiptOptionWindow(-1, false);
            if (_printPreview == null)
            {
                // With no caller-supplied preview, a new PrintPreviewWindow is created. This code
                // never shows it and uses only its shape helpers.
                m_printPreview = new PrintPreviewWindow(true);
            }
            else
            {
                // The caller's preview window is reused, so shapes for this window come from the
                // caller's instance.
                m_printPreview = _printPreview;
            }
            
            // No form is current until a combo selection, a save or a delete sets a positive nidx.
            MasterIndex = -1;

            // Selection handling starts enabled; only the combo refills in the button handlers
            // turn it off for a moment.
            m_ReceiptType_Flag = true;

            // Only paper types above 1000 copy their own title; otherwise m_Title stays empty
            // until InitControls sets the fixed title.
            if (m_receiptOptions.PrintPapaerType > 1000)
            {
                m_Title = m_receiptOptions.ReceiptTypeTitle;
            }
        }

        /// <summary>
        /// 폼 로딩시 발생 이벤트
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼 초기화
            if (InitControls() == false)
            {
                // InitControls returns false when the shared load step fails, and the window is
                // then closed. There is no return after Close, so the radio below is still set.
                Close();
            }

            // Default layout radio before any form is loaded; RefreshSheetMain replaces it from
            // r_type once a form is current.
            rdoHalf.IsChecked = true;
        }

        /// <summary>
        /// 폼 초기화
        /// </summary>
        /// <returns>성공 여부</returns>
        private bool InitControls()
        {
            // Runs the shared window setup with the form config. If it fails, nothing below runs
            // and Window_Loaded closes the window.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                // Failure leaves the grid unstyled and the combo box empty.
                return false;
            }

            // 그리드 초기화
            InitSpread();

            //거래명세표 타입 에 원하는 설정값 보여주는 작업
            LoadDataTable();

            //거래명세표 타입 콤보박스에 값 넣어주기
            J3Main.Modules.FillComboBoxUtil.Fill(cmbReceiptType, ReceiptCustomTable.GetFillComboBoxData()
                , J3Main.Modules.FillComboBoxUtil.TopItemType.UNKNOWN, MasterIndex);

            // The preview grid is shown only while a real form (positive nidx) is current; for -1
            // it is collapsed.
            if (MasterIndex > 0)
            {
                dataGrid_print.Visibility = Visibility.Visible;
            }
            else
            {
                dataGrid_print.Visibility = Visibility.Collapsed;
            }

            // Overrides any title copied in the constructor, so every preview drawn after loading
            // uses this fixed heading.
            m_Title = "거 래 명 세 표";

            // Only administrators can toggle the lock. Others still see its state, and
            // SettingLockChanged applies that state to the editing controls.
            chkSettingLock.IsEnabled = GVar.LoginUser.IsAdmin;

            // 폼 초기화 성공
            return true;
        }

        /// <summary>
        /// 그리드 초기화
        /// </summary>
        private void InitSpread()
        {
            // 그리드 내 컬럼 순서 바꾸는거에 필요한 기본 XML 가져옴
            m_sDefaultLayout = GetLayoutString();
            
            // 기본 세팅
            dataGrid_print.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // 상품명 Head 변경
            ProductName();

            // 환경설정 - 추가기능 시리얼 관리
            if (GVar.ConfigDB.AddonSerialManager == false)
            {
                // Each add-on check here only hides its columns when the add-on is off; otherwise
                // the grid's styled default is left as it is.
                dataGrid_print.SetColumnHidden("serialno", true);
            }

            // preprice is the only column set both ways: it is shown only for three fixed database
            // user names and hidden for every other user.
            if (GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "ixritia" || GVar.Db.DbUser == "talbeto")
            {
                dataGrid_print.SetColumnHidden("preprice", false);
            }
            else
            {
                dataGrid_print.SetColumnHidden("preprice", true);
            }

            // Animal trace numbers appear only with the AddonAnimalTrace option.
            if (GVar.ConfigDB.AddonAnimalTrace == false)
            {
                dataGrid_print.SetColumnHidden("animal_no", true);
            }

            // 환경설정 - 추가기능 무게관리
            if (GVar.ConfigDB.AddonRenlevik == false)
            {
                // Without AddonRenlevik, grade and rcpersalarycode are hidden together.
                dataGrid_print.SetColumnHidden("grade", true);
                dataGrid_print.SetColumnHidden("rcpersalarycode", true);
            }

            // 환경설정 - 박스관리 사용유무
            if (GVar.IsBoxUse == false)
            {
                // The three box quantity columns (pack, box, piece) are hidden as a group when box
                // management is off.
                dataGrid_print.SetColumnHidden("packqty", true);
                dataGrid_print.SetColumnHidden("boxqty", true);
                dataGrid_print.SetColumnHidden("pceqty", true);
            }

            // 환경설정 - 저울관리(묶음) 사용유무
            if (GVar.IsBowlUse == false)
            {
                // The two bowl quantity columns follow the bowl setting the same way.
                dataGrid_print.SetColumnHidden("bowlpackqty", true);
                dataGrid_print.SetColumnHidden("bowlqty", true);
            }
        }

        /// <summary>
        /// Sets the headers of user_define1 to user_define10 from the config entries numbered 1 to
        /// 10. An empty entry falls back to the resource caption plus the number; for example, an
        /// empty entry 3 gives Str01794 followed by "3". The columns are looked up by name, so all
        /// ten must exist in dataGrid_print.
        /// </summary>
        void ProductName()
        {
            string sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_1", "");
            // Only a non-empty caption replaces the fallback; the empty default passed to GetValue
            // is what sends a missing entry to the else branch.
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define1"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define1"].Header = Properties.Resources.Str01794 + "1";
            }

            sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_2", "");
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define2"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define2"].Header = Properties.Resources.Str01794 + "2";
            }

            sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_3", "");
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define3"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define3"].Header = Properties.Resources.Str01794 + "3";
            }

            sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_4", "");
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define4"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define4"].Header = Properties.Resources.Str01794 + "4";
            }

            sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_5", "");
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define5"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define5"].Header = Properties.Resources.Str01794 + "5";
            }

            sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_6", "");
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define6"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define6"].Header = Properties.Resources.Str01794 + "6";
            }

            sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_7", "");
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define7"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define7"].Header = Properties.Resources.Str01794 + "7";
            }

            sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_8", "");
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define8"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define8"].Header = Properties.Resources.Str01794 + "8";
            }

            sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_9", "");
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define9"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define9"].Header = Properties.Resources.Str01794 + "9";
            }

            // The tenth header follows the same rule; its fallback is the caption followed by
            // "10".
            sCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_10", "");
            if (sCaption != string.Empty)
            {
                dataGrid_print.Columns["user_define10"].Header = sCaption;
            }
            else
            {
                dataGrid_print.Columns["user_define10"].Header = Properties.Resources.Str01794 + "10";
            }
        }

        /// <summary>
        /// 폼 화면 렌더링 이벤트
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after the first render. A user without VIEW_OR_USE rights
            // sees the window close straight away, and Window_Closing still runs its save steps.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 폼 종료 이벤트
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the window settings, then stores the grid layout for the current form;
            // UpdateLayout does nothing when no form is chosen.
            GMod.WindowClosingCommon(this, m_cfgForm);
            // When m_bGridInited is set, the captured default layout is written instead of the
            // live one; otherwise the grid's current column arrangement is kept for the form.
            if (dataGrid_print.m_bGridInited)
            {
                UpdateLayout(m_sDefaultLayout);
            }
            else
            {
                UpdateLayout(GetLayoutString());
            }

            // The option window was created in the constructor and belongs to this window, so it
            // is closed together with it.
            m_receiptOptions.Close();
        }

        #endregion

        /// <summary>
        /// 폼 preview Event
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// 폼 MouseDown Event
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 닫기 버튼 이벤트
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing goes through Window_Closing, so the layout is saved on this path too.
            Close();
        }

        /// <summary>
        /// Loads receipt_custom rows with nidx -1, the value this window uses for no form. With no
        /// such row, the result is an empty table that still carries every receipt_custom column,
        /// and NewReceiptCustom adds its blank row to that table.
        /// </summary>
        private void LoadDataTable()
        {
            string sSQL = "select * from receipt_custom where nidx = -1";
            m_dtTable_Main = GVar.Db.GetDataTable(sSQL);
        }

        /// <summary>
        /// Draws the full-page header straight onto Canvas_Top without a Document: the title box,
        /// the date box and the supplier and receiver blocks, each split into four rows 8.5 apart
        /// between y+8 and y+42. With x 10 and y 25, the frame spans x 10 to 194.5 and y 33 to 67.
        /// </summary>
        private void ReceiptPrintA4AllForm_Top()
        {
            // Cleared first, so a second call replaces the drawing instead of stacking another
            // copy on top.
            Canvas_Top.Children.Clear();

            System.Windows.Media.Color mainColor = m_BlueColor;
            double x = 10;
            double y = 25;

            //외부 사각형

            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 8, x + 184.5, y + 8, mainColor, 2));
            // The frame sides stop at y+42, so this preview shows the header block only.
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 8, x, y + 42, mainColor, 2));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 184.5, y + 8, x + 184.5, y + 42, mainColor, 2));

            //공급자/공급받는 자 사각형
            Canvas_Top.Children.Add(m_printPreview.Line(x + 64, y - 4, x + 119, y - 4, mainColor, 1));
            // The title box runs from y-4 to y+7 between x+64 and x+119, which leaves a gap of 1
            // above the frame line at y+8.
            Canvas_Top.Children.Add(m_printPreview.Line(x + 64, y + 7, x + 119, y + 7, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 64, y - 4, x + 64, y + 7, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 119, y - 4, x + 119, y + 7, mainColor, 1));

            //좌측사각형
            Canvas_Top.Children.Add(m_printPreview.Line(x, y, x + 63, y, mainColor, 2));
            // Date box from x to x+63 and y to y+8; the thin line at x+11 separates its label
            // cell.
            Canvas_Top.Children.Add(m_printPreview.Line(x, y, x, y + 8, mainColor, 2));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 63, y, x + 63, y + 8, mainColor, 2));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 11, y, x + 11, y + 8, mainColor, 1));

            // Supplier row dividers at y+16.5, y+25 and y+33.5 split the 34-high block into four
            // rows of 8.5.
            Canvas_Top.Children.Add(m_printPreview.Line(x + 5, y + 16.5, x + 85.5, y + 16.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 5, y + 25, x + 85.5, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 5, y + 33.5, x + 85.5, y + 33.5, mainColor, 1));

            // Left block columns: x+5 bounds the vertical supplier label and x+11 separates field
            // labels from values. The short pairs at 58/64 and 39/45 frame the name and item
            // sub-labels.
            Canvas_Top.Children.Add(m_printPreview.Line(x + 5, y + 8, x + 5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 11, y + 8, x + 11, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 58, y + 16.5, x + 58, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 64, y + 16.5, x + 64, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 39, y + 33.5, x + 39, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 45, y + 33.5, x + 45, y + 42, mainColor, 1));

            //우측사각형
            Canvas_Top.Children.Add(m_printPreview.Line(x + 90.5, y + 16.5, x + 184.5, y + 16.5, mainColor, 1));
            // The receiver block repeats the supplier grid shifted right, starting at x+90.5 after
            // the label column at x+85.5.
            Canvas_Top.Children.Add(m_printPreview.Line(x + 90.5, y + 25, x + 184.5, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 90.5, y + 33.5, x + 184.5, y + 33.5, mainColor, 1));

            // x+85.5 closes the supplier block; x+90.5 and x+96.5 bound the receiver label and
            // field-label columns.
            Canvas_Top.Children.Add(m_printPreview.Line(x + 85.5, y + 8, x + 85.5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 90.5, y + 8, x + 90.5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 96.5, y + 8, x + 96.5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 143.5, y + 16.5, x + 143.5, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 149.5, y + 16.5, x + 149.5, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 128.5, y + 33.5, x + 128.5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 134.5, y + 33.5, x + 134.5, y + 42, mainColor, 1));

            //끝선
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 42, x + 184.5, y + 42, mainColor, 1));

            // The title is a fixed string here, unlike the FormType_* methods, which draw m_Title.
            Canvas_Top.Children.Add(m_printPreview.Text(x + 68, y - 4, "거 래 명 세 표", mainColor, 28, true));

            //일자
            Canvas_Top.Children.Add(m_printPreview.Text(x + 2, y + 1.5, "일자", mainColor, 13));

            // Vertical supplier label, one syllable each at y+13, y+23 and y+33.
            Canvas_Top.Children.Add(m_printPreview.Text(x + 1, y + 13, "공", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 1, y + 23, "급", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 1, y + 33, "자", mainColor, 12));

            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 8.5, "등록", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 12, "번호", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 19, "상호", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 59.5, y + 17, "성", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 59.5, y + 21, "명", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 27.5, "주소", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 36, "업태", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 40.5, y + 34, "종", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 40.5, y + 38, "목", mainColor, 10));

            // The receiver label has five syllables at steps of 5 from y+13, so it fits the same
            // 34-high block.
            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 13, "공", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 18, "급", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 23, "받", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 28, "는", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 33, "자", mainColor, 12));

            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 8.5, "등록", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 12, "번호", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 19, "상호", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 145, y + 17, "성", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 145, y + 21, "명", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 27.5, "주소", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 36, "업태", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 130, y + 34, "종", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 130, y + 38, "목", mainColor, 10));
        }

        /// <summary>
        /// Draws the full-page footer (remarks area and totals row) on Canvas_Bottom. The
        /// coordinates stay as on a full page (229 to 254) and y is -220, so they land at 9 to 34
        /// on the canvas.
        /// </summary>
        private void ReceiptPrintA4AllForm_Bottom()
        {
            Canvas_Bottom.Children.Clear();
            System.Windows.Media.Color mainColor = m_BlueColor;
            double x = 10;
            double y = -220;

            //외부 사각형
            Canvas_Bottom.Children.Add(m_printPreview.Line(x, y + 229, x + 184.5, y + 229, mainColor, 2));
            // The thin rule at 245.5 separates the remarks area above from the totals row below,
            // which leaves 16.5 for remarks and 8.5 for totals.
            Canvas_Bottom.Children.Add(m_printPreview.Line(x, y + 245.5, x + 184.5, y + 245.5, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x, y + 254, x + 184.5, y + 254, mainColor, 2));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x, y + 229, x, y + 254, mainColor, 2));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 184.5, y + 229, x + 184.5, y + 254, mainColor, 2));

            // The line at x+11 is drawn as two segments: one closes the remarks label cell, the
            // other the first totals label cell.
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 11, y + 229, x + 11, y + 245.5, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 11, y + 245.5, x + 11, y + 254, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 41.5, y + 245.5, x + 41.5, y + 254, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 46.5, y + 245.5, x + 46.5, y + 254, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 74.5, y + 245.5, x + 74.5, y + 254, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 79, y + 245.5, x + 79, y + 254, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 111, y + 245.5, x + 111, y + 254, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 119, y + 245.5, x + 119, y + 254, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 146, y + 245.5, x + 146, y + 254, mainColor, 1));
            Canvas_Bottom.Children.Add(m_printPreview.Line(x + 153.5, y + 245.5, x + 153.5, y + 254, mainColor, 1));

            // The two-syllable remarks label sits in the 11-wide cell at 232.5 and 238.
            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 3.5, y + 232.5, "비", mainColor, 13));
            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 3.5, y + 238, "고", mainColor, 13));

            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 2, y + 245.5, "공 급", mainColor, 12));
            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 2, y + 249.5, "가 액", mainColor, 12));
            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 42.5, y + 245.5, "세", mainColor, 12));
            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 42.5, y + 249.5, "액", mainColor, 12));
            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 75, y + 245.5, "합", mainColor, 12));
            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 75, y + 249.5, "계", mainColor, 12));
            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 112, y + 248.5, "미수금", mainColor, 8));
            Canvas_Bottom.Children.Add(m_printPreview.Text(x + 146.5, y + 248.5, "인수자", mainColor, 8));
        }

        /// <summary>
        /// Draws a whole full-page form on Canvas_Top in one pass: header, item-row rules, remarks
        /// and totals area, and column headers taken from m_dtTable_Main. Unlike the split
        /// previews, it starts at x 23 and shifts everything by the option window's marginY.
        /// </summary>
        private void ReceiptPrintA4AllForm()
        {
            Canvas_Top.Children.Clear();
            System.Windows.Media.Color mainColor = m_BlueColor;
            double x = 23;
            // marginY moves the whole form vertically; for example, a marginY of 5 puts the date
            // box top at 30 instead of 25.
            double y = 25 + m_receiptOptions.marginY;

            //외부 사각형
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 8, x + 184.5, y + 8, mainColor, 2));
            // The full-page outline runs from y+8 to y+254, a height of 246, which holds header,
            // items, remarks and totals.
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 254, x + 184.5, y + 254, mainColor, 2));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 8, x, y + 254, mainColor, 2));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 184.5, y + 8, x + 184.5, y + 254, mainColor, 2));

            //공급자/공급받는 자 사각형
            Canvas_Top.Children.Add(m_printPreview.Line(x + 64, y - 4, x + 119, y - 4, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 64, y + 7, x + 119, y + 7, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 64, y - 4, x + 64, y + 7, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 119, y - 4, x + 119, y + 7, mainColor, 1));

            //좌측사각형
            Canvas_Top.Children.Add(m_printPreview.Line(x, y, x + 63, y, mainColor, 2));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y, x, y + 8, mainColor, 2));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 63, y, x + 63, y + 8, mainColor, 2));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 11, y, x + 11, y + 8, mainColor, 1));

            Canvas_Top.Children.Add(m_printPreview.Line(x + 5, y + 16.5, x + 85.5, y + 16.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 5, y + 25, x + 85.5, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 5, y + 33.5, x + 85.5, y + 33.5, mainColor, 1));

            Canvas_Top.Children.Add(m_printPreview.Line(x + 5, y + 8, x + 5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 11, y + 8, x + 11, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 58, y + 16.5, x + 58, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 64, y + 16.5, x + 64, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 39, y + 33.5, x + 39, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 45, y + 33.5, x + 45, y + 42, mainColor, 1));

            //우측사각형
            Canvas_Top.Children.Add(m_printPreview.Line(x + 90.5, y + 16.5, x + 184.5, y + 16.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 90.5, y + 25, x + 184.5, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 90.5, y + 33.5, x + 184.5, y + 33.5, mainColor, 1));

            Canvas_Top.Children.Add(m_printPreview.Line(x + 85.5, y + 8, x + 85.5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 90.5, y + 8, x + 90.5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 96.5, y + 8, x + 96.5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 143.5, y + 16.5, x + 143.5, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 149.5, y + 16.5, x + 149.5, y + 25, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 128.5, y + 33.5, x + 128.5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 134.5, y + 33.5, x + 134.5, y + 42, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 42, x + 184.5, y + 42, mainColor, 1));

            //거래내역 가로선
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 50.5, x + 184.5, y + 50.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 59, x + 184.5, y + 59, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 67.5, x + 184.5, y + 67.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 76, x + 184.5, y + 76, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 84.5, x + 184.5, y + 84.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 93, x + 184.5, y + 93, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 101.5, x + 184.5, y + 101.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 110, x + 184.5, y + 110, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 118.5, x + 184.5, y + 118.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 127, x + 184.5, y + 127, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 135.5, x + 184.5, y + 135.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 144, x + 184.5, y + 144, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 152.5, x + 184.5, y + 152.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 161, x + 184.5, y + 161, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 169.5, x + 184.5, y + 169.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 178, x + 184.5, y + 178, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 186.5, x + 184.5, y + 186.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 195, x + 184.5, y + 195, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 203.5, x + 184.5, y + 203.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 212, x + 184.5, y + 212, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 220.5, x + 184.5, y + 220.5, mainColor, 1));

            // Closes the last item row and opens the 16.5-high remarks area above the totals row
            // at 245.5.
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 229, x + 184.5, y + 229, mainColor, 1));

            //비고 공급가액 세액 합계
            Canvas_Top.Children.Add(m_printPreview.Line(x, y + 245.5, x + 184.5, y + 245.5, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 11, y + 245.5, x + 11, y + 254, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 41.5, y + 245.5, x + 41.5, y + 254, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 46.5, y + 245.5, x + 46.5, y + 254, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 74.5, y + 245.5, x + 74.5, y + 254, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 79, y + 245.5, x + 79, y + 254, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 111, y + 245.5, x + 111, y + 254, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 119, y + 245.5, x + 119, y + 254, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 146, y + 245.5, x + 146, y + 254, mainColor, 1));
            Canvas_Top.Children.Add(m_printPreview.Line(x + 153.5, y + 245.5, x + 153.5, y + 254, mainColor, 1));

            // Title text and size match ReceiptPrintA4AllForm_Top, so the single-pass form and the
            // split preview share the header look.
            Canvas_Top.Children.Add(m_printPreview.Text(x + 68, y - 4, "거 래 명 세 표", mainColor, 28, true));

            //일자
            Canvas_Top.Children.Add(m_printPreview.Text(x + 2, y + 1.5, "일자", mainColor, 13));

            Canvas_Top.Children.Add(m_printPreview.Text(x + 1, y + 13, "공", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 1, y + 23, "급", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 1, y + 33, "자", mainColor, 12));

            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 8.5, "등록", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 12, "번호", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 19, "상호", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 59.5, y + 17, "성", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 59.5, y + 21, "명", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 27.5, "주소", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 5.5, y + 36, "업태", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 40.5, y + 34, "종", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 40.5, y + 38, "목", mainColor, 10));

            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 13, "공", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 18, "급", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 23, "받", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 28, "는", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 86.5, y + 33, "자", mainColor, 12));

            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 8.5, "등록", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 12, "번호", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 19, "상호", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 145, y + 17, "성", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 145, y + 21, "명", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 27.5, "주소", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 91, y + 36, "업태", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 130, y + 34, "종", mainColor, 10));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 130, y + 38, "목", mainColor, 10));

            // beforeXpos is the left edge of the next header cell and moves only when a row has a
            // non-zero x1.
            double beforeXpos = 0;
            double nowXpos = 0;
            // Each row with x1 set adds one column: a vertical rule at x1 from the header down to
            // y+229, and a header cell from the previous x1 to this one labelled with col_name.
            // For x1 values 20 and then 50, the cells span 0 to 20 and 20 to 50. Widths come out
            // positive only when x1 grows from row to row in table order.
            foreach (DataRow _row in m_dtTable_Main.Rows)
            {
                nowXpos = GMod.ConvertDbToDouble(_row["x1"]);
                // A zero x1 adds neither a rule nor a cell, and it leaves beforeXpos where it was.
                if (nowXpos != 0)
                {
                    string strX = _row["col_name"].ToString();

                    Canvas_Top.Children.Add(m_printPreview.Line(x + nowXpos, y + 42, x + nowXpos, y + 229, mainColor, 1));
                    // Header cells are 8.5 high, filling exactly the first row between y+42 and
                    // y+50.5, with centred text at size 14.
                    Canvas_Top.Children.Add(m_printPreview.Border(x + beforeXpos, y + 42, nowXpos - beforeXpos, 8.5, strX, mainColor, 14, TextAlignment.Center, false, false, false, true, true, "",
                                                                  VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));

                    // Reread from the row instead of reusing nowXpos; it converts the same field,
                    // so the value is the same.
                    beforeXpos = GMod.ConvertDbToDouble(_row["x1"]);
                }
            }

            //비고 공급가액 세액 합계 글자
            Canvas_Top.Children.Add(m_printPreview.Text(x + 3.5, y + 232.5, "비", mainColor, 13));
            // The remarks and totals labels sit at the same offsets as in
            // ReceiptPrintA4AllForm_Bottom, measured from this form's y.
            Canvas_Top.Children.Add(m_printPreview.Text(x + 3.5, y + 238, "고", mainColor, 13));

            Canvas_Top.Children.Add(m_printPreview.Text(x + 2, y + 245.5, "공 급", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 2, y + 249.5, "가 액", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 42.5, y + 245.5, "세", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 42.5, y + 249.5, "액", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 75, y + 245.5, "합", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 75, y + 249.5, "계", mainColor, 12));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 112, y + 248.5, "미수금", mainColor, 8));
            Canvas_Top.Children.Add(m_printPreview.Text(x + 146.5, y + 248.5, "인수자", mainColor, 8));
        }

        /// <summary>
        /// Draws a half-page preview: the chosen top variant goes into one Document and the chosen
        /// bottom variant into another, and DrawPage copies each onto its canvas. Both use
        /// m_RedColor and iFrom 0, so the supplier-copy label is shown.
        /// </summary>
        private void ReceiptPrintA4HalfForm(FormType_HALF_Top _top, FormType_HALF_Bottom _bttom)
        {
            double x = 10;
            double y = 25;

            // 문서 클래스
            J3Main.BaseClasses.Document _doc_Half_Top = new J3Main.BaseClasses.Document();
            J3Main.BaseClasses.Document _doc_Half_Bottom = new J3Main.BaseClasses.Document();

            // Each Document needs a current page before shapes are added to it, so page 0 is added
            // and selected first.
            _doc_Half_Top.AddPage(0);
            _doc_Half_Top.CurrentPageIndex = 0;

            _doc_Half_Bottom.AddPage(0);
            _doc_Half_Bottom.CurrentPageIndex = 0;

            // fHeight 42 makes the top drawers end the frame sides at y+42 and close them there
            // instead of at y+123, so only the header block appears.
            Draw_Receipt_A4Half_Top(_top, m_printPreview, x, y, m_RedColor, 0, _doc_Half_Top, 42);
            DrawPage(Canvas_Top, m_printPreview, _doc_Half_Top);

            x = 10;
            // y 9 with _fHeight -110 moves the totals row, laid out at 114.5 to 123, to 13.5 to 22
            // on Canvas_Bottom.
            y = 9;

            // The negative _fHeight also makes the bottom drawers frame the totals row themselves,
            // because the top part is drawn on another canvas.
            Draw_Receipt_A4Half_Bottom(_bttom, m_printPreview, x, y, m_RedColor, 0, _doc_Half_Bottom, -110);
            DrawPage(Canvas_Bottom, m_printPreview, _doc_Half_Bottom);
        }

        /// <summary>
        /// Rebinds the preview grid, reloads the current form's row and copies its settings to the
        /// controls. r_type % 100 picks the layout radio, r_type &gt;= 100 sets the
        /// preprinted-paper box, and setting_lock sets the lock box, which SettingLockChanged then
        /// applies.
        /// </summary>
        private void RefreshSheetMain()
        {
            int rowCount = 7;

            #region 명세서 그리드 구성

            // A new table is built on each refresh and replaces the grid's ItemsSource, so earlier
            // rows never carry over.
            m_dtTable_Print = new DataTable();

            // rowCount blank rows, seven here, give the grid something to show under its column
            // arrangement.
            for (int i = 0; i < rowCount; i++)
            {
                DataRow newRow = m_dtTable_Print.NewRow();
                m_dtTable_Print.Rows.Add(newRow);
            }

            dataGrid_print.ItemsSource = m_dtTable_Print;

            #endregion

            // Reloaded on every refresh so the controls and drawings follow what the handlers have
            // just written to the database.
            m_dtTable_Main = GVar.Db.GetDataTable(string.Format("SELECT * FROM receipt_custom WHERE nidx = {0}", MasterIndex));
            
            if (m_dtTable_Main != null && m_dtTable_Main.Rows.Count > 0)
            {
                // r_type holds two settings. Its last two digits pick the layout (0 half, 1 full
                // with 21 lines, 2 full with 42 lines, 3 half with 7 lines), and 100 is added for
                // preprinted paper. For example, 102 selects rdoAll42 here and checks
                // chkUsingPreprint below.
                if (GMod.ConvertToInt(m_dtTable_Main.Rows[0]["r_type"]) % 100 == 0)
                {
                    rdoHalf.IsChecked = true;
                }
                else if (GMod.ConvertToInt(m_dtTable_Main.Rows[0]["r_type"]) % 100 == 1)
                {
                    // 1 or 101: the 21-line full layout.
                    rdoAll.IsChecked = true;
                }
                else if (GMod.ConvertToInt(m_dtTable_Main.Rows[0]["r_type"]) % 100 == 2)
                {
                    // 2 or 102: the 42-line full layout.
                    rdoAll42.IsChecked = true;
                }
                else if (GMod.ConvertToInt(m_dtTable_Main.Rows[0]["r_type"]) % 100 == 3)
                {
                    // 3 or 103: the 7-line half layout; any other remainder leaves the radios as
                    // they were.
                    rdoHalf7.IsChecked = true;
                }
                // setting_lock must come back as the text True or False in any case, because
                // bool.Parse accepts nothing else.
                chkSettingLock.IsChecked = bool.Parse(m_dtTable_Main.Rows[0]["setting_lock"].ToString());
            }

            if (GMod.ConvertToInt(m_dtTable_Main.Rows[0]["r_type"]) >= 100)
            {
                chkUsingPreprint.IsChecked = true;
            }
            else
            {
                chkUsingPreprint.IsChecked = false;
            }

            // Applied after the lock box is set, so the enabled state of the editing controls
            // matches the loaded lock.
            SettingLockChanged();
        }

        /// <summary>
        /// Switches the current form. It records the choice, saves the grid layout of the form
        /// being left, then loads the new form's layout and drawing, or hides the grid when the new
        /// value is not positive.
        /// </summary>
        private void cmbReceiptType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 마스터 콤보박스 조회
            if (e.RemovedItems.Count == 0 || cmbReceiptType.Items.Count == 0 || m_ReceiptType_Flag == false)
            {
                // Skips a first selection after a fill (nothing removed), an empty list, and any
                // change made while m_ReceiptType_Flag is off.
                return;
            }

            if (cmbReceiptType.SelectedValue != null)
            {
                // The chosen nidx is stored as text in the form config.
                m_cfgForm.SetValue("cmbReceiptType", cmbReceiptType.SelectedValue.ToString());
            }
            else
            {
                // With nothing selected, the stored value is written back unchanged, with -1 as
                // the default when none exists.
                m_cfgForm.SetValue("cmbReceiptType", m_cfgForm.GetValue("cmbReceiptType", "-1"));
            }

            // This runs before MasterIndex changes, so the layout is written to the form being
            // left, not to the one being opened.
            if (dataGrid_print.m_bGridInited)
            {
                UpdateLayout(m_sDefaultLayout);
            }
            else
            {
                UpdateLayout(GetLayoutString());
            }

            // Cleared before the new layout is restored, so the next save for this form writes the
            // live layout unless the flag is set again.
            dataGrid_print.m_bGridInited = false;

            // SelectedValue is the chosen form's nidx and is parsed as an int; this is the moment
            // the current form changes.
            MasterIndex = int.Parse(cmbReceiptType.SelectedValue.ToString());

            // Both canvases are emptied, so switching to no form leaves nothing drawn.
            Canvas_Top.Children.Clear();
            Canvas_Bottom.Children.Clear();

            if (MasterIndex > 0)
            {
                dataGrid_print.Visibility = Visibility.Visible;
                // Layout first, then RefreshSheet, which rebinds the grid and redraws for the new
                // nidx.
                RestoreLayout(MasterIndex);
                RefreshSheet();
            }
            else
            {
                // With no real form, the grid is hidden and the drawings stay empty.
                dataGrid_print.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Adds a new form from a name the user enters. r_type comes from the checked radio and
        /// layout_xml from the captured default layout, and the new form then becomes current.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (btnSave.IsFocused == false)
            {
                btnSave.Focus();
            }

            string sInputValue = string.Empty;
            string sMsg = "추가할 거래명세표 명을 입력하여 주십시오!";

            sInputValue = MjWpfForms.InputBox.Show(this, sMsg, string.Empty, "거래명세표 추가");

            // A cancelled or empty entry does nothing.
            if (sInputValue == null || sInputValue == "")
            {
                return;
            }

            // The limit is 30 length units as GetKoreanLength counts them; the message states this
            // as 15 Korean characters.
            if (MjLib.StringUtil.GetKoreanLength(sInputValue) > 30)
            {
                MessageBox.Show("한글로 최대 15자 까지 입력됩니다.");
                return;
            }

            // Stores the live layout for the form being left, before MasterIndex is replaced by
            // the new row's nidx.
            UpdateLayout(GetLayoutString());

            NewReceiptCustom();

            // NewReceiptCustom cleared the table before adding, so the new row is at index 0.
            DataRow row = m_dtTable_Main.Rows[0];
            
            row.ChangedAssign("name", sInputValue);
            // r_type takes the plain layout code 0 to 3 from the checked radio, with no +100
            // preprinted offset added here.
            if (rdoHalf.IsChecked == true)
            {
                row.ChangedAssign("r_type", 0);
            }
            else if (rdoAll.IsChecked == true)
            {
                row.ChangedAssign("r_type", 1);
            }
            else if (rdoAll42.IsChecked == true)
            {
                row.ChangedAssign("r_type", 2);
            }
            else if (rdoHalf7.IsChecked == true)
            {
                row.ChangedAssign("r_type", 3);
            }

            // New forms start with the layout captured at startup, not the arrangement currently
            // on screen.
            row.ChangedAssign("layout_xml", m_sDefaultLayout);

            // On success, DbInsertReceiptCustom has already set MasterIndex to the new nidx, which
            // the combo refill below then selects.
            if (DbInsertReceiptCustom() == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                // A failed insert leaves the combo box and MasterIndex as they were.
                return;
            }

            // 이벤트 핸들러 비활성화
            m_ReceiptType_Flag = false;

            // 명세표 콤보박스 채워넣기
            J3Main.Modules.FillComboBoxUtil.Fill(cmbReceiptType, ReceiptCustomTable.GetFillComboBoxData()
                           , J3Main.Modules.FillComboBoxUtil.TopItemType.UNKNOWN, MasterIndex);

            // 현재 값 보존
            m_cfgForm.SetValue("cmbReceiptType", MasterIndex.ToString());

            // 이벤트 핸들러 활성화
            m_ReceiptType_Flag = true;

            // 성공 메시지
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);

            // The grid may be hidden if no form was current before; it is shown now that one is.
            if (dataGrid_print.Visibility == Visibility.Collapsed)
            {
                dataGrid_print.Visibility = Visibility.Visible;
            }
            
            // Restores the layout_xml just stored, so the grid shows the default arrangement for
            // the new form before it is redrawn.
            RestoreLayout(MasterIndex);
            RefreshSheet();
        }

        /// <summary>
        /// Renames the current form. It stops when no form is chosen, the input is empty, the name
        /// is unchanged or the text exceeds 30 length units.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (btnEdit.IsFocused == false)
            {
                btnEdit.Focus();
            }

            string sInputValue = string.Empty;
            string sSQL;
            string sMsg = "변경할 거래명세표 명을 입력하여 주십시오!";

            // There is nothing to rename without a current form.
            if (MasterIndex <= 0)
            {
                return;
            }

            sInputValue = MjWpfForms.InputBox.Show(this, sMsg, cmbReceiptType.Text, "거래명세표명 변경");

            if (sInputValue == null || sInputValue == "")
            {
                return;
            }

            // Entering the same name skips the update and the refresh.
            if (sInputValue == cmbReceiptType.Text)
            {
                return;
            }

            if (MjLib.StringUtil.GetKoreanLength(sInputValue) > 30)
            {
                MessageBox.Show("한글로 최대 15자 까지 입력됩니다.");
                return;
            }

            // The name goes through EscapeSql, so a quote stays inside the string literal; for
            // example, A's is written as A''s. data_updater records the logged-in user's code.
            sSQL = "update receipt_custom set";
            sSQL += " name  = '" + EscapeSql(sInputValue) + "'";
            sSQL += " ,data_updater  = " + GVar.LoginUser.UserCode.ToString();
            sSQL += " where ";
            sSQL += " nidx = " + MasterIndex.ToString();

            // If no row is affected, the handler ends silently, with no message and no refresh.
            if (GVar.Db.ExecuteNonQuery(sSQL) <= 0)
            {
                return;
            }

            // 이벤트 핸들러 비활성화
            m_ReceiptType_Flag = false;

            // 명세표 콤보박스 채워넣기
            J3Main.Modules.FillComboBoxUtil.Fill(cmbReceiptType, ReceiptCustomTable.GetFillComboBoxData()
                           , J3Main.Modules.FillComboBoxUtil.TopItemType.UNKNOWN, MasterIndex);

            // 이벤트 핸들러 활성화
            m_ReceiptType_Flag = true;

            // 성공 메시지
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);

            // 명세서 갱신
            RefreshSheet();
        }

        /// <summary>
        /// Deletes the current form after a yes/no prompt, then makes the next lower nidx current,
        /// or no form when none is lower.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            string sSQL;
            DataTable dtTempTable;

            if (btnDel.IsFocused == false)
            {
                btnDel.Focus();
            }

            if (MasterIndex <= 0)
            {
                // Without a current form there is nothing to delete.
                return;
            }

            // 확인
            if (MsgBox.ShowYesNo("정말 해당 거래명세표 양식을 삭제 하시겠습니까?", "거래명세표 양식 삭제") == MessageBoxResult.No)
            {
                return;
            }

            // 삭제
            sSQL = " delete from receipt_custom ";
            sSQL += " where ";
            sSQL += " nidx = " + MasterIndex.ToString();

            // A failed delete shows the failure message and leaves MasterIndex and the combo box
            // unchanged.
            if (GVar.Db.ExecuteNonQuery(sSQL) <= 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_FAIL, this);
                return;
            }

            // 명세표 MasterIndex 세팅
            sSQL = "select ifnull(max(nidx), -1) as nidx from receipt_custom where nidx < " + MasterIndex.ToString();

            // ifnull turns an empty max into -1, so the query still returns one row when no lower
            // form remains. With forms 3, 5 and 8, deleting 5 makes 3 current; deleting 3
            // afterwards gives -1.
            dtTempTable = null;
            dtTempTable = GVar.Db.GetDataTable(sSQL);

            // 거래명세표 양식이 없을 경우 MasterIndex값은 -1
            if (dtTempTable == null || dtTempTable.Rows.Count == 0)
            {
                // Reached only when the query fails or returns no rows; otherwise a -1 comes from
                // ifnull.
                MasterIndex = -1;
            }
            else
            {
                // Parsed from text, so it works with whatever numeric type the database returns
                // for max.
                MasterIndex = int.Parse(dtTempTable.Rows[0]["nidx"].ToString());
            }

            // 이벤트 핸들러 비활성화
            m_ReceiptType_Flag = false;

            // 명세표 콤보박스 채워넣기
            J3Main.Modules.FillComboBoxUtil.Fill(cmbReceiptType, ReceiptCustomTable.GetFillComboBoxData()
                           , J3Main.Modules.FillComboBoxUtil.TopItemType.UNKNOWN, MasterIndex);

            // 현재 값 보존
            m_cfgForm.SetValue("cmbReceiptType", MasterIndex.ToString());

            // 이벤트 핸들러 활성화
            m_ReceiptType_Flag = true;

            // 성공 메시지
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

            // 선택이 되었을때 명세표 갱신
            RestoreLayout(MasterIndex);
            // Only a positive index redraws; otherwise both canvases are cleared so nothing of the
            // deleted form remains on screen.
            if (MasterIndex > 0)
            {
                RefreshSheet();
            }
            else
            {
                Canvas_Top.Children.Clear();
                Canvas_Bottom.Children.Clear();
            }
        }

        /// <summary>
        /// Replaces the contents of m_dtTable_Main with one blank row from the table helper.
        /// DataTable.Clear removes rows only, so the columns stay for the new row.
        /// </summary>
        private void NewReceiptCustom()
        {
            if (m_dtTable_Main != null)
            {
                m_dtTable_Main.Clear();
            }

            m_dbMain.GetNewRow(m_dtTable_Main);
        }

        private bool DbInsertReceiptCustom()
        {
            // Creator and updater are both stamped with the logged-in user's code before the
            // insert.
            m_dtTable_Main.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable_Main.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dbMain.InsertRow_Mast(m_dtTable_Main.Rows[0], true) == false)
            {
                // A failed insert leaves MasterIndex at its old value, and btnSave reports the
                // failure.
                return false;
            }

            // Reads nidx back from the inserted row and parses it from text, so MasterIndex points
            // at the new form.
            MasterIndex = int.Parse(m_dtTable_Main.Rows[0]["nidx"].ToString());

            return true;
        }

        /// <summary>
        /// Reloads the form and redraws it. If rdoHalf or rdoHalf7 is checked after the reload, the
        /// half-page drawing is used; any other case uses the full-page drawing. top_type and
        /// bottom_type are cast straight to the enum of the chosen family.
        /// </summary>
        private void RefreshSheet()
        {
            // Must run first, because it reloads m_dtTable_Main and sets the radio buttons that
            // the branch below reads.
            RefreshSheetMain();

            if (rdoHalf.IsChecked == true || rdoHalf7.IsChecked == true)
            {
                // A top_type with no matching enum name matches no case in the draw method's
                // switch, so that part stays empty while DrawPage still clears its canvas.
                ReceiptPrintA4HalfForm((FormType_HALF_Top)m_dtTable_Main.Rows[0]["top_type"], (FormType_HALF_Bottom)m_dtTable_Main.Rows[0]["bottom_type"]);
                return;
            }

            // Full-page layouts (r_type % 100 of 1 or 2) land here.
            ReceiptPrintALLForm((FormType_ALL_Top)m_dtTable_Main.Rows[0]["top_type"], (FormType_ALL_Bottom)m_dtTable_Main.Rows[0]["bottom_type"]);
        }

        /// <summary>
        /// Changes the current form's layout family after confirmation. Each branch writes the
        /// layout code, plus 100 when preprinted paper is on, and resets top_type and bottom_type
        /// to 0, because the families have different variant counts (half bottom allows up to 2,
        /// full bottom only 1). The redraw happens only when the update touched a row.
        /// </summary>
        private void rdo_Click(object sender, RoutedEventArgs e)
        {
            string sSQL = string.Empty;

            // A RadioButton's IsChecked has already changed when Click fires, so the branches
            // follow the new choice.
            if (rdoHalf.IsChecked == true)
            {
                if (MsgBox.ShowYesNo("정말 해당 거래명세표 반지 약식으로 변경하시겠습니까?", "거래명세표 양식") == MessageBoxResult.No)
                {
                    // Answering No returns before anything is written.
                    return;
                }

                sSQL = "UPDATE receipt_custom SET";

                if (chkUsingPreprint.IsChecked == true)
                {
                    // Example: with preprinted paper on, the half layout is stored as 100.
                    // RefreshSheetMain then reads 100 % 100 = 0 for the radio and 100 >= 100 for
                    // the check box.
                    sSQL += " r_type = 100";
                }
                else
                {
                    sSQL += " r_type = 0";
                }

                sSQL += " ,top_type = 0";
                sSQL += " ,bottom_type = 0";

                sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                // Redraws only when a row was updated.
                if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                {
                    RefreshSheet();
                }
            }
            else if (rdoAll.IsChecked == true)
            {
                if (MsgBox.ShowYesNo("정말 해당 거래명세표 양식을 전지 21라인 양식으로 변경하겠습니까", "거래명세표 양식") == MessageBoxResult.No)
                {
                    return;
                }
                sSQL = "UPDATE receipt_custom SET";

                if (chkUsingPreprint.IsChecked == true)
                {
                    // 101: the 21-line full layout on preprinted paper.
                    sSQL += " r_type = 101";
                }
                else
                {
                    sSQL += " r_type = 1";
                }

                sSQL += " ,top_type = 0";
                sSQL += " ,bottom_type = 0";

                sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                {
                    RefreshSheet();
                }
            }
            else if (rdoAll42.IsChecked == true)
            {
                if (MsgBox.ShowYesNo("정말 해당 거래명세표 양식을 전지 42라인 양식으로 변경하겠습니까", "거래명세표 양식") == MessageBoxResult.No)
                {
                    return;
                }
                sSQL = "UPDATE receipt_custom SET";

                if (chkUsingPreprint.IsChecked == true)
                {
                    // 102: the 42-line full layout on preprinted paper.
                    sSQL += " r_type = 102";
                }
                else
                {
                    sSQL += " r_type = 2";
                }
                sSQL += " ,top_type = 0";
                sSQL += " ,bottom_type = 0";

                sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                {
                    RefreshSheet();
                }
            }
            else
            {
                // The last branch covers rdoHalf7, the only radio left, and stores 3 or 103.
                if (MsgBox.ShowYesNo("정말 해당 거래명세표 양식을 반지 7라인 양식으로 변경하겠습니까", "거래명세표 양식") == MessageBoxResult.No)
                {
                    return;
                }
                sSQL = "UPDATE receipt_custom SET";

                if (chkUsingPreprint.IsChecked == true)
                {
                    sSQL += " r_type = 103";
                }
                else
                {
                    sSQL += " r_type = 3";
                }

                sSQL += " ,top_type = 0";
                sSQL += " ,bottom_type = 0";

                sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                {
                    RefreshSheet();
                }
            }
        }

        /// <summary>
        /// Toggles the preprinted-paper offset on the current form by adding or subtracting 100 in
        /// SQL. The layout code in the last two digits is kept, so 2 becomes 102 and 102 goes back
        /// to 2.
        /// </summary>
        private void chkUsingPreprint_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                // Event args without a RoutedEvent make the handler do nothing.
                return;
            }

            if (MasterIndex <= 0)
            {
                // No current form means nothing to update.
                return;
            }

            if (MsgBox.ShowYesNo("정말 해당 거래명세표 양식지 사용 여부를 변경하시겠습니까?", "거래명세표 양식") == MessageBoxResult.No)
            {
                // On No, the box is set unchecked and nothing is written.
                chkUsingPreprint.IsChecked = false;
                return;
            }

            string sSQL = string.Empty;

            sSQL = "UPDATE receipt_custom SET";

            if (chkUsingPreprint.IsChecked == true)
            {
                // IsChecked already shows the new state when Click fires, so checked means add
                // 100.
                sSQL += " r_type = r_type + 100";
            }
            else
            {
                // Unchecked subtracts 100; the SQL uses the stored value, not a value read here.
                sSQL += " r_type = r_type - 100";
            }

            sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

            if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
            {
                // RefreshSheet rereads r_type, so the check box is set again from what was stored.
                RefreshSheet();
            }
        }

        /// <summary>
        /// 그리드 레이아운 스트링 가져오기
        /// </summary>
        /// <returns></returns>
        private string GetLayoutString()
        {
            // Writes the grid's column layout into a memory stream and reads it back as a string.
            // On any exception the error goes to ExceptionCommon and an empty string is returned.
            string sLayout = string.Empty;

            try
            {
                using (var stream = new MemoryStream())
                {
                    dataGrid_print.SaveLayoutToStream(stream);
                    // Rewound after saving so the reader starts at the beginning of what was
                    // written.
                    stream.Position = 0;

                    using (var reader = new StreamReader(stream))
                    {
                        sLayout = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported, not rethrown, so callers store whatever sLayout holds,
                // which is empty on failure.
                GMod.ExceptionCommon(ex, true);
            }

            return sLayout;
        }

        /// <summary>
        /// 그리드 레이아웃 Update
        /// </summary>
        /// <param name="sLayout"></param>
        private void UpdateLayout(string sLayout)
        {
            // Writes a layout string to the current form's layout_xml and stamps data_updater. It
            // does nothing without a current form, and it does not check the result.
            string sSQL = string.Empty;
            
            if (MasterIndex <= 0)
            {
                return;
            }
            sSQL = "update receipt_custom set";
            // Layout text can contain quotes, so EscapeSql doubles them to keep the SQL literal
            // intact.
            sSQL += " layout_xml  = '" + EscapeSql(sLayout) + "'";
            sSQL += " ,data_updater  = " + GVar.LoginUser.UserCode.ToString();
            sSQL += " where ";
            sSQL += " nidx = " + MasterIndex.ToString();

            // The affected-row count is ignored, so a missing row just stays missing.
            GVar.Db.ExecuteNonQuery(sSQL);
        }

        /// <summary>
        /// SQL 문자열 리터럴용 작은따옴표 처리
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            // A null value maps to an empty literal.
            if (sValue == null)
            {
                return string.Empty;
            }

            // Each single quote is doubled and nothing else changes; for example, O'K becomes
            // O''K, the usual way to write a quote inside an SQL string literal.
            return sValue.Replace("'", "''");
        }

        /// <summary>
        /// 명세표 그리드의 레이아웃 복원
        /// </summary>
        /// <param name="_MasterIndex">마스터 인덱스</param>
        public void RestoreLayout(int _MasterIndex)
        {
            // Loads the stored layout_xml for the given nidx and applies it to the grid, then sets
            // the row height to 30. An empty stored value falls back to m_sDefaultLayout, and any
            // error is reported through ExceptionCommon without being rethrown.
            try
            {
                string sLayout = GVar.Db.ExecuteScalar(string.Format("SELECT layout_xml FROM receipt_custom WHERE nidx = {0}", _MasterIndex));

                // Only an exactly empty string triggers the fallback to the layout captured at
                // startup.
                if (sLayout == string.Empty)
                {
                    sLayout = m_sDefaultLayout;
                }

                using (MemoryStream stream = new MemoryStream())
                {
                    StreamWriter writer = new StreamWriter(stream);
                    writer.Write(sLayout);
                    writer.Flush();
                    // Flushed and rewound so RestoreLayoutFromStream reads the whole text from the
                    // start.
                    stream.Position = 0;
                    dataGrid_print.RestoreLayoutFromStream(stream);
                }

                // Row height is set after every successful restore.
                dataGrid_print.SetRowHeight(30);
            }
            catch (Exception ex)
            {
                // On failure the grid keeps whatever layout it had before the call.
                GMod.ExceptionCommon(ex, true, "그리드 레이아웃 복원 오류");
            }
        }

        #region 반절용지 상단

        /// <summary>
        /// 반절용지 상단
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        /// <param name="iFrom">공급자/공급받는자</param>
        public void Draw_Receipt_A4Half_Top(FormType_HALF_Top _type, PrintPreviewWindow _win, double x, double y, Color mainColor, int iFrom, J3Main.BaseClasses.Document _doc, double _fHeight = 123)
        {
            // Dispatches on the stored top_type. DEFAULT draws the header with the receiver-sign
            // box and OPTION1 the header with the approval grid; all arguments pass through
            // unchanged.
            switch (_type)
            {
                case FormType_HALF_Top.DEFAULT:
                    FormType_HALF_Top_DEFAULT(_win, x, y, mainColor, iFrom, _doc, _fHeight);
                    break;

                case FormType_HALF_Top.OPTION1:
                    FormType_HALF_Top_Option1(_win, x, y, mainColor, iFrom, _doc, _fHeight);
                    break;
            }
        }

        #endregion

        #region 반절용지 하단

        /// <summary>
        /// 반절용지 하단
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        /// <param name="iFrom">공급자/공급받는자</param>
        public void Draw_Receipt_A4Half_Bottom(FormType_HALF_Bottom _type, PrintPreviewWindow _win, double x, double y, Color mainColor, int iFrom, J3Main.BaseClasses.Document _doc, double _fHeight = 0)
        {
            // Same dispatch for the half-page bottom with three variants; other values reach the
            // empty default case and draw nothing.
            switch (_type)
            {
                case FormType_HALF_Bottom.DEFAULT:
                    FormType_HALF_Bottom_DEFAULT(_win, x, y, mainColor, iFrom, _doc, _fHeight);
                    break;

                case FormType_HALF_Bottom.OPTION1:
                    FormType_HALF_Bottom_Option1(_win, x, y, mainColor, iFrom, _doc, _fHeight);
                    break;

                case FormType_HALF_Bottom.OPTION2:
                    FormType_HALF_Bottom_Option2(_win, x, y, mainColor, iFrom, _doc, _fHeight);
                    break;

                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// 전지용지 화면
        /// </summary>
        /// <param name="_top"></param>
        /// <param name="_bttom"></param>
        private void ReceiptPrintALLForm(FormType_ALL_Top _top, FormType_ALL_Bottom _bttom)
        {
            // Full-page counterpart of ReceiptPrintA4HalfForm, drawn in m_BlueColor. The top part
            // is drawn with bOptionForm true, so only the header block's sides appear.
            double x = 10;
            double y = 25;

            // 문서 클래스
            J3Main.BaseClasses.Document _doc_Top = new J3Main.BaseClasses.Document();
            J3Main.BaseClasses.Document _doc_Bottom = new J3Main.BaseClasses.Document();

            // As with the half-page preview, each Document gets a current page 0 before shapes are
            // added.
            _doc_Top.AddPage(0);
            _doc_Top.CurrentPageIndex = 0;

            _doc_Bottom.AddPage(0);
            _doc_Bottom.CurrentPageIndex = 0;

            // bOptionForm true leaves out the outline that would run down to y+254.
            Draw_Receipt_A4ALL_Top(_top, m_printPreview, x, y, m_BlueColor, _doc_Top, true);
            DrawPage(Canvas_Top, m_printPreview, _doc_Top);

            x = 10;
            y = 9;

            // _fHeight -229 cancels the full-page offsets: with y 9, the footer top at 229 lands
            // at 9 and the totals row at 25.5 to 34.
            Draw_Receipt_A4ALL_Bottom(_bttom, m_printPreview, x, y, m_BlueColor, _doc_Bottom, -229);
            DrawPage(Canvas_Bottom, m_printPreview, _doc_Bottom);
        }

        #region 전지용지 상단

        /// <summary>
        /// Dispatches on the full-page top_type.
        /// </summary>
        public void Draw_Receipt_A4ALL_Top(FormType_ALL_Top _type, PrintPreviewWindow _win, double x, double y, Color mainColor, J3Main.BaseClasses.Document _doc, bool bOptionForm)
        {
            switch (_type)
            {
                case FormType_ALL_Top.DEFAULT:
                    FormType_ALL_Top_DEFAULT(_win, x, y, mainColor, _doc, bOptionForm);
                    break;
                case FormType_ALL_Top.OPTION1:
                    // Without the AddonMelsavia option the OPTION1 header draws nothing.
                    if (GVar.ConfigDB.AddonMelsavia == true)
                    {
                        FormType_ALL_Top_OPTION1_Drarotro(_win, x, y, mainColor, _doc, bOptionForm);
                    }
                    break;
            }
        }

        #endregion

        #region 전지용지 하단

        /// <summary>
        /// Dispatches on the full-page bottom_type; other values draw nothing.
        /// </summary>
        public void Draw_Receipt_A4ALL_Bottom(FormType_ALL_Bottom _type, PrintPreviewWindow _win, double x, double y, Color mainColor, J3Main.BaseClasses.Document _doc, double _fHeight = 0)
        {
            switch (_type)
            {
                case FormType_ALL_Bottom.DEFAULT:
                    FormType_ALL_Bottom_DEFAULT(_win, x, y, mainColor, _doc, _fHeight);
                    break;

                case FormType_ALL_Bottom.OPTION1:
                    FormType_ALL_Bottom_Option1(_win, x, y, mainColor, _doc, _fHeight);
                    break;
            }
        }

        #endregion

        #region 반절용지 ㄱ

        /// <summary>
        /// 반절용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        /// <param name="iFrom">공급자/공급받는자</param>
        public void FormType_HALF_Top_DEFAULT(PrintPreviewWindow _win, double x, double y, Color mainColor, int iFrom, J3Main.BaseClasses.Document _doc, double fHeight = 123)
        {
            //외부 사각형

            _doc.AddLine(_win.Line(x, y + 8, x + 184.5, y + 8, mainColor, 2));
            // Draws the half-page header: title box, date box on the left, receiver-sign box on
            // the right, and the supplier and receiver blocks from y+8 to y+42. fHeight sets how
            // far the sides run. Any value other than 42 draws the bottom rule at y+123 and ends
            // the sides at y+fHeight; 42 drops that rule and closes the block at y+42 further
            // down.
            if (fHeight != 42)
            {
                _doc.AddLine(_win.Line(x, y + 123, x + 184.5, y + 123, mainColor, 2));
            }
            // The sides run to y+fHeight, for example 25+42 = 67 in the preview.
            _doc.AddLine(_win.Line(x, y + 8, x, y + fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5, y + 8, x + 184.5, y + fHeight, mainColor, 2));

            //공급자/공급받는 자 사각형
            _doc.AddLine(_win.Line(x + 64, y - 4, x + 119, y - 4, mainColor, 1));
            // The title box spans x+64 to x+119 and y-4 to y+7, between the date box and the
            // receiver-sign box.
            _doc.AddLine(_win.Line(x + 64, y + 7, x + 119, y + 7, mainColor, 1));
            _doc.AddLine(_win.Line(x + 64, y - 4, x + 64, y + 7, mainColor, 1));
            _doc.AddLine(_win.Line(x + 119, y - 4, x + 119, y + 7, mainColor, 1));

            //좌측사각형
            _doc.AddLine(_win.Line(x, y, x + 63, y, mainColor, 2));
            // Date box from x to x+63 and y to y+8, with a label cell up to x+11.
            _doc.AddLine(_win.Line(x, y, x, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 63, y, x + 63, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 11, y, x + 11, y + 8, mainColor, 1));

            //우측사각형
            _doc.AddLine(_win.Line(x + 133, y, x + 184.5, y, mainColor, 2));
            _doc.AddLine(_win.Line(x + 133, y, x + 133, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5, y, x + 184.5, y + 8, mainColor, 2));
            // Splits the right box into a label cell up to x+145.5 and the signing space.
            _doc.AddLine(_win.Line(x + 145.5, y, x + 145.5, y + 8, mainColor, 1));

            //좌측  Middle 선 2개
            //왼쪽 가로선 공급자/공급받는자 밑에 있는 가로(2개 라인) 선 별도 표시
            _doc.AddLine(_win.Line(x + 5, y + 16.5, x + 85.5, y + 16.5, mainColor, 1));
            _doc.AddLine(_win.Line(x + 5, y + 25, x + 85.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 5, y + 33.5, x + 85.5, y + 33.5, mainColor, 1));

            // Left block columns: x+5 bounds the vertical supplier label and x+11 separates field
            // labels from values; the short pairs frame the name and item sub-labels.
            _doc.AddLine(_win.Line(x + 5, y + 8, x + 5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 11, y + 8, x + 11, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 58, y + 16.5, x + 58, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 64, y + 16.5, x + 64, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 39, y + 33.5, x + 39, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 45, y + 33.5, x + 45, y + 42, mainColor, 1));

            //우측  Middle 선 2개
            //오른쪽 가로선 공급자/공급받는자 밑에 있는 가로(2개 라인) 선 별도 표시
            _doc.AddLine(_win.Line(x + 90.5, y + 16.5, x + 184.5, y + 16.5, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5, y + 25, x + 184.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5, y + 33.5, x + 184.5, y + 33.5, mainColor, 1));

            _doc.AddLine(_win.Line(x + 85.5, y + 8, x + 85.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5, y + 8, x + 90.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 96.5, y + 8, x + 96.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 143.5, y + 16.5, x + 143.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 149.5, y + 16.5, x + 149.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 128.5, y + 33.5, x + 128.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 134.5, y + 33.5, x + 134.5, y + 42, mainColor, 1));

            //끝선
            if (fHeight == 42)
            {
                // With fHeight 42 this rule closes the header, because the y+123 rule was skipped
                // above.
                _doc.AddLine(_win.Line(x, y + 42, x + 184.5, y + 42, mainColor, 1));
            }

            //거래명세표
            _doc.AddText(_win.Text(x + 68, y - 4, m_Title, mainColor, 28, true));

            if (iFrom == 0)
            {
                // iFrom 0 labels the supplier's copy. Any other value labels the receiver's copy,
                // which starts at x+153 instead of x+160 to fit the longer text.
                _doc.AddText(_win.Text(x + 160, y - 5, "(공급자 보관용)", mainColor, 13));
            }
            else
            {
                _doc.AddText(_win.Text(x + 153, y - 5, "(공급받는자 보관용)", mainColor, 13));
            }

            //일자
            _doc.AddText(_win.Text(x + 2, y + 1.5, "일자", mainColor, 13));

            //인수자
            _doc.AddText(_win.Text(x + 134, y + 1.5, "인수자", mainColor, 13));


            //공급자
            _doc.AddText(_win.Text(x + 1, y + 13, "공", mainColor, 12));
            // Supplier syllables are 10 apart, while the receiver label below uses steps of 5 for
            // its five syllables.
            _doc.AddText(_win.Text(x + 1, y + 23, "급", mainColor, 12));
            _doc.AddText(_win.Text(x + 1, y + 33, "자", mainColor, 12));

            _doc.AddText(_win.Text(x + 5.5, y + 8.5, "등록", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 12, "번호", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 19, "상호", mainColor, 10));
            _doc.AddText(_win.Text(x + 59.5, y + 17, "성", mainColor, 10));
            _doc.AddText(_win.Text(x + 59.5, y + 21, "명", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 27.5, "주소", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 36, "업태", mainColor, 10));
            _doc.AddText(_win.Text(x + 40.5, y + 34, "종", mainColor, 10));
            _doc.AddText(_win.Text(x + 40.5, y + 38, "목", mainColor, 10));


            //공급받는 자
            _doc.AddText(_win.Text(x + 86.5, y + 13, "공", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 18, "급", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 23, "받", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 28, "는", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 33, "자", mainColor, 12));

            _doc.AddText(_win.Text(x + 91, y + 8.5, "등록", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 12, "번호", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 19, "상호", mainColor, 10));
            _doc.AddText(_win.Text(x + 145, y + 17, "성", mainColor, 10));
            _doc.AddText(_win.Text(x + 145, y + 21, "명", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 27.5, "주소", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 36, "업태", mainColor, 10));
            _doc.AddText(_win.Text(x + 130, y + 34, "종", mainColor, 10));
            _doc.AddText(_win.Text(x + 130, y + 38, "목", mainColor, 10));
        }

        #endregion

        #region 3.반절용지 ㄱ 기존 양식

        /// <summary>
        /// 반절용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        /// <param name="iFrom">공급자/공급받는자</param>
        public void FormType_HALF_Top_Option1(PrintPreviewWindow _win, double x, double y, Color mainColor, int iFrom, J3Main.BaseClasses.Document _doc, double fHeight = 123)
        {
            // 외부 사각형
            
            _doc.AddLine(_win.Line(x, y + 8, x + 184.5, y + 8, mainColor, 2));
            // Half-page header like the DEFAULT variant, but the right box becomes a five-column
            // approval grid from y-5 to y+8 and the copy label moves into the title box. fHeight
            // works the same way.
            if (fHeight != 42)
            {
                _doc.AddLine(_win.Line(x, y + 123, x + 184.5, y + 123, mainColor, 2));
            }
            _doc.AddLine(_win.Line(x, y + 8, x, y + fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5, y + 8, x + 184.5, y + fHeight, mainColor, 2));

            // 공급자/공급받는 사각형

            _doc.AddLine(_win.Line(x + 64, y - 4, x + 119, y - 4, mainColor, 1));
            _doc.AddLine(_win.Line(x + 64, y + 7, x + 119, y + 7, mainColor, 1));
            _doc.AddLine(_win.Line(x + 64, y - 4, x + 64, y + 7, mainColor, 1));
            // The title box is the same as in DEFAULT; only the title text inside it moves.
            _doc.AddLine(_win.Line(x + 119, y - 4, x + 119,y + 7, mainColor, 1));

            // 좌측사각형

            _doc.AddLine(_win.Line(x, y, x + 63, y, mainColor, 2));
            _doc.AddLine(_win.Line(x, y, x, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 63, y, x + 63, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 11, y, x + 11, y + 8, mainColor, 1));

            // 우측사각형

            _doc.AddLine(_win.Line(x + 122, y - 5, x + 184.5, y - 5, mainColor, 2));
            // The rule at y separates the caption row of the signing columns from the signing
            // space. It starts at x+129, so the label column stays a single tall cell.
            _doc.AddLine(_win.Line(x + 129, y, x + 184.5, y, mainColor, 2));
            // Column edges at x+122, 129, 143, 157, 171 and 184.5 give a 7-wide label column and
            // signing columns 14, 14, 14 and 13.5 wide.
            _doc.AddLine(_win.Line(x + 122, y - 5, x + 122, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 129, y - 5, x + 129, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 143, y - 5, x + 143, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 157, y - 5, x + 157, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 171, y - 5, x + 171, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5, y - 5, x + 184.5, y + 8, mainColor, 2));

            // 좌측 Middle 선 2개

            _doc.AddLine(_win.Line(x + 5, y + 16.5, x + 85.5, y + 16.5, mainColor, 1));
            _doc.AddLine(_win.Line(x + 5, y + 25, x + 85.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 5, y + 33.5, x + 85.5, y + 33.5, mainColor, 1));

            _doc.AddLine(_win.Line(x + 5, y + 8, x + 5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 11, y + 8, x + 11, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 58, y + 16.5, x + 58, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 64, y + 16.5, x + 64, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 39, y + 33.5, x + 39, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 45, y + 33.5, x + 45, y + 42, mainColor, 1));

            // 우측 Middle 선 2개

            _doc.AddLine(_win.Line(x + 90.5, y + 16.5, x + 184.5, y + 16.5, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5, y + 25, x + 184.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5, y + 33.5, x + 184.5, y + 33.5, mainColor, 1));

            _doc.AddLine(_win.Line(x + 85.5, y + 8, x + 85.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5, y + 8, x + 90.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 96.5, y + 8, x + 96.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 143.5, y + 16.5, x + 143.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 149.5, y + 16.5, x + 149.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 128.5, y + 33.5, x + 128.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 134.5, y + 33.5, x + 134.5, y + 42, mainColor, 1));

            // 끝선

            if (fHeight == 42)
            {
                // Same closing rule as DEFAULT when only the header is shown.
                _doc.AddLine(_win.Line(x, y + 42, x + 184.5, y + 42, mainColor, 1));
            }

            //거래명세표
            _doc.AddText(_win.Text(x + 2, y + 1.5, "일자", mainColor, 13));

            // Title at x+70 and size 26, where DEFAULT uses x+68 and 28, leaving room for the copy
            // label under it.
            _doc.AddText(_win.Text(x + 70, y - 5, m_Title, mainColor, 26, true));

            if (iFrom == 0)
            {
                // Under OPTION1 the copy label sits inside the title box at y+2.5, because the
                // approval grid takes the top right.
                _doc.AddText(_win.Text(x + 80, y + 2.5, "(공급자 보관용)", mainColor, 13));
            }
            else
            {
                _doc.AddText(_win.Text(x + 77, y + 2.5, "(공급받는자 보관용)", mainColor, 13));
            }

            // 결재 컬럼
            _doc.AddText(_win.Text(x + 124, y - 2 , "결", Colors.Black, 13));
            _doc.AddText(_win.Text(x + 124.0, y + 1.5, "재", Colors.Black, 13));

            // Four column captions at y-4.5, above the rule at y.
            _doc.AddText(_win.Text(x + 133.0, y - 4.5, "전산", Colors.Black, 13));
            _doc.AddText(_win.Text(x + 147.0, y - 4.5, "운송", Colors.Black, 13));
            _doc.AddText(_win.Text(x + 161.0, y - 4.5, "검수", Colors.Black, 13));
            _doc.AddText(_win.Text(x + 174.5, y - 4.5, "확인", Colors.Black, 13));

            // 공급자
            _doc.AddText(_win.Text(x + 1, y + 13, "공", mainColor, 12));
            _doc.AddText(_win.Text(x + 1, y + 23, "급", mainColor, 12));
            _doc.AddText(_win.Text(x + 1, y + 33, "자", mainColor, 12));

            _doc.AddText(_win.Text(x + 5.5, y + 8.5, "등록", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 12, "번호", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 19, "상호", mainColor, 10));
            _doc.AddText(_win.Text(x + 59.5, y + 17, "성", mainColor, 10));
            _doc.AddText(_win.Text(x + 59.5, y + 21, "명", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 27.5, "주소", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 36, "업태", mainColor, 10));
            _doc.AddText(_win.Text(x + 40.5, y + 34, "종", mainColor, 10));
            _doc.AddText(_win.Text(x + 40.5, y + 38, "목", mainColor, 10));

            // 공급받는 자
            _doc.AddText(_win.Text(x + 86.5, y + 13, "공", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 18, "급", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 23, "받", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 28, "는", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 33, "자", mainColor, 12));

            _doc.AddText(_win.Text(x + 91, y + 8.5, "등록", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 12, "번호", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 19, "상호", mainColor, 10));
            _doc.AddText(_win.Text(x + 145, y + 17, "성", mainColor, 10));
            _doc.AddText(_win.Text(x + 145, y + 21, "명", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 27.5, "주소", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 36, "업태", mainColor, 10));
            _doc.AddText(_win.Text(x + 130, y + 34, "종", mainColor, 10));
            _doc.AddText(_win.Text(x + 130, y + 38, "목", mainColor, 10));
        }

        #endregion

        #region 반절용지 하단 그리기

        /// <summary>
        /// 반절용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        /// <param name="iFrom">공급자/공급받는자</param>
        public void FormType_HALF_Bottom_DEFAULT(PrintPreviewWindow _win, double x, double y, Color mainColor, int iFrom, J3Main.BaseClasses.Document _doc, double _fHeight = 0)
        {
            // Draws the half-page totals row between y+114.5 and y+123, shifted by _fHeight, with
            // label and value cells for supply amount, tax, total, previous balance and
            // outstanding. The row's outline is drawn only for a negative _fHeight; with 0 the row
            // gets its dividers only.
            _doc.AddLine(_win.Line(x + 11, y + 114.5 + _fHeight, x + 11, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 43.5, y + 114.5 + _fHeight, x + 43.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 48.5, y + 114.5 + _fHeight, x + 48.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 80.5, y + 114.5 + _fHeight, x + 80.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 85.5, y + 114.5 + _fHeight, x + 85.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 114.5, y + 114.5 + _fHeight, x + 114.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 121.5, y + 114.5 + _fHeight, x + 121.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 149, y + 114.5 + _fHeight, x + 149, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 156, y + 114.5 + _fHeight, x + 156, y + 123 + _fHeight, mainColor, 1));

            // Two-line labels at 114.5 and 118.5 fill the 8.5-high label cells.
            _doc.AddText(_win.Text(x + 2, y + 114.5 + _fHeight, "공 급", mainColor, 12));
            _doc.AddText(_win.Text(x + 2, y + 118.5 + _fHeight, "가 액", mainColor, 12));
            _doc.AddText(_win.Text(x + 44.5, y + 114.5 + _fHeight, "세", mainColor, 12));
            _doc.AddText(_win.Text(x + 44.5, y + 118.5 + _fHeight, "액", mainColor, 12));
            _doc.AddText(_win.Text(x + 81.5, y + 114.5 + _fHeight, "합", mainColor, 12));
            _doc.AddText(_win.Text(x + 81.5, y + 118.5 + _fHeight, "계", mainColor, 12));
            // The two three-syllable labels use size 8 on one line at 117 to fit their narrower
            // cells.
            _doc.AddText(_win.Text(x + 115, y + 117 + _fHeight, "전미수", mainColor, 8));
            _doc.AddText(_win.Text(x + 149.5, y + 117 + _fHeight, "미수금", mainColor, 8));


            // The boolean config value read here defaults to False and must parse with
            // Boolean.Parse. While it is False, two fixed text lines are added just under the row.
            if (!Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False")))
            {
                _doc.AddText(_win.Text(x + 1,     y + 123.5 + _fHeight, "예시상사 http://www.vendor.example", mainColor, 14));
                _doc.AddText(_win.Text(x + 121.0, y + 123.5 + _fHeight, "천년경영(수발주관리) 문의:0000-0000 vendor.example", mainColor, 11));
            }

            // 외곽선
            if (_fHeight < 0)
            {
                // A negative _fHeight, as in the preview call with -110, frames the row with these
                // four lines.
                _doc.AddLine(_win.Line(x + 0, y + 114.5 + _fHeight, x + 0, y + 123 + _fHeight, mainColor, 1));
                _doc.AddLine(_win.Line(x + 184.5, y + 114.5 + _fHeight, x + 184.5, y + 123 + _fHeight, mainColor, 1));
                _doc.AddLine(_win.Line(x, y + 114.5 + _fHeight, x + 184.5, y + 114.5 + _fHeight, mainColor, 1));
                _doc.AddLine(_win.Line(x, y + 123 + _fHeight, x + 184.5, y + 123 + _fHeight, mainColor, 1));
            }
        }

        /// <summary>
        /// 반절용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        /// <param name="iFrom">공급자/공급받는자</param>
        public void FormType_HALF_Bottom_Option1(PrintPreviewWindow _win, double x, double y, Color mainColor, int iFrom, J3Main.BaseClasses.Document _doc, double _fHeight = 0)
        {
            // Same row position and outline rule as DEFAULT, but with different cell widths and
            // labels: previous balance, sales total, grand total, payment and outstanding, all at
            // size 9.
            _doc.AddLine(_win.Line(x + 8, y + 114.5 + _fHeight, x + 8, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 42.5, y + 114.5 + _fHeight, x + 42.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 50.5, y + 114.5 + _fHeight, x + 50.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 78.5, y + 114.5 + _fHeight, x + 78.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 86.5, y + 114.5 + _fHeight, x + 86.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 114.5, y + 114.5 + _fHeight, x + 114.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 122.5, y + 114.5 + _fHeight, x + 122.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 148, y + 114.5 + _fHeight, x + 148, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 156, y + 114.5 + _fHeight, x + 156, y + 123 + _fHeight, mainColor, 1));

            // The first label sits in an 8-wide cell at x+0.5, so it starts almost at the frame.
            _doc.AddText(_win.Text(x + .5, y + 117 + _fHeight, "전미수", mainColor, 9));
            _doc.AddText(_win.Text(x + 43.5, y + 115 + _fHeight, "매 출", mainColor, 9));
            _doc.AddText(_win.Text(x + 43.5, y + 118.5 + _fHeight, "합 계", mainColor, 9));
            _doc.AddText(_win.Text(x + 79, y + 117 + _fHeight, "총합계", mainColor, 9));
            _doc.AddText(_win.Text(x + 115.5, y + 117 + _fHeight, "입 금", mainColor, 9));
            _doc.AddText(_win.Text(x + 148.5, y + 117 + _fHeight, "미수금", mainColor, 9));

            // Same config check and text lines as the DEFAULT bottom.
            if (!Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False")))
            {
                _doc.AddText(_win.Text(x + 1,     y + 123.5 + _fHeight, "예시상사 http://www.vendor.example", mainColor, 14));
                _doc.AddText(_win.Text(x + 121.0, y + 123.5 + _fHeight, "천년경영(수발주관리) 문의:0000-0000 vendor.example", mainColor, 11));
            }

            // 외곽선
            if (_fHeight < 0)
            {
                // Outline only for a negative _fHeight, as in the other half bottoms.
                _doc.AddLine(_win.Line(x + 0, y + 114.5 + _fHeight, x + 0, y + 123 + _fHeight, mainColor, 1));
                _doc.AddLine(_win.Line(x + 184.5, y + 114.5 + _fHeight, x + 184.5, y + 123 + _fHeight, mainColor, 1));
                _doc.AddLine(_win.Line(x, y + 114.5 + _fHeight, x + 184.5, y + 114.5 + _fHeight, mainColor, 1));
                _doc.AddLine(_win.Line(x, y + 123 + _fHeight, x + 184.5, y + 123 + _fHeight, mainColor, 1));
            }
        }

        /// <summary>
        /// 반절용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        /// <param name="iFrom">공급자/공급받는자</param>
        public void FormType_HALF_Bottom_Option2(PrintPreviewWindow _win, double x, double y, Color mainColor, int iFrom, J3Main.BaseClasses.Document _doc, double _fHeight = 0)
        {
            // Same dividers and labels as DEFAULT, plus a receiver-sign box under the row from
            // y+123 to y+130.5.
            _doc.AddLine(_win.Line(x + 11, y + 114.5 + _fHeight, x + 11, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 43.5, y + 114.5 + _fHeight, x + 43.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 48.5, y + 114.5 + _fHeight, x + 48.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 80.5, y + 114.5 + _fHeight, x + 80.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 85.5, y + 114.5 + _fHeight, x + 85.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 114.5, y + 114.5 + _fHeight, x + 114.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 121.5, y + 114.5 + _fHeight, x + 121.5, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 149, y + 114.5 + _fHeight, x + 149, y + 123 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 156, y + 114.5 + _fHeight, x + 156, y + 123 + _fHeight, mainColor, 1));

            _doc.AddText(_win.Text(x + 2, y + 114.5 + _fHeight, "공 급", mainColor, 12));
            _doc.AddText(_win.Text(x + 2, y + 118.5 + _fHeight, "가 액", mainColor, 12));
            _doc.AddText(_win.Text(x + 44.5, y + 114.5 + _fHeight, "세", mainColor, 12));
            _doc.AddText(_win.Text(x + 44.5, y + 118.5 + _fHeight, "액", mainColor, 12));
            _doc.AddText(_win.Text(x + 81.5, y + 114.5 + _fHeight, "합", mainColor, 12));
            _doc.AddText(_win.Text(x + 81.5, y + 118.5 + _fHeight, "계", mainColor, 12));
            _doc.AddText(_win.Text(x + 115, y + 117 + _fHeight, "전미수", mainColor, 8));
            _doc.AddText(_win.Text(x + 149.5, y + 117 + _fHeight, "미수금", mainColor, 8));

            // The sign box spans x+133 to x+184.5 and is 7.5 high, with a label cell up to
            // x+145.5.
            _doc.AddLine(_win.Line(x + 133, y + 130.5 + _fHeight, x + 184.5, y + 130.5 + _fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x + 133, y + 123 + _fHeight, x + 133, y + 130.5 + _fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5, y + 123 + _fHeight, x + 184.5, y + 130.5 + _fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x + 145.5, y + 123 + _fHeight, x + 145.5, y + 130.5 + _fHeight, mainColor, 1));

            _doc.AddText(_win.Text(x + 134, y + 124, "인수자", mainColor, 13));

            if (!Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False")))
            {
                // Here the second text line starts at x+68 instead of x+121 as in the other half
                // bottoms.
                _doc.AddText(_win.Text(x + 1, y + 123.5 + _fHeight, "예시상사 http://www.vendor.example", mainColor, 14));
                _doc.AddText(_win.Text(x + 68, y + 123.5 + _fHeight, "천년경영(수발주관리) 문의:0000-0000 vendor.example", mainColor, 11));
            }

            // 외곽선
            if (_fHeight < 0)
            {
                // The outline rule matches the other half-page bottoms.
                _doc.AddLine(_win.Line(x + 0, y + 114.5 + _fHeight, x + 0, y + 123 + _fHeight, mainColor, 1));
                _doc.AddLine(_win.Line(x + 184.5, y + 114.5 + _fHeight, x + 184.5, y + 123 + _fHeight, mainColor, 1));
                _doc.AddLine(_win.Line(x, y + 114.5 + _fHeight, x + 184.5, y + 114.5 + _fHeight, mainColor, 1));
                _doc.AddLine(_win.Line(x, y + 123 + _fHeight, x + 184.5, y + 123 + _fHeight, mainColor, 1));
            }
        }

        #endregion

        #region 전지용지 ㄱ 외곽선뿐인 기본형태

        /// <summary>
        /// 전지용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        public void FormType_ALL_Top_DEFAULT(PrintPreviewWindow _win, double x, double y, Color mainColor, J3Main.BaseClasses.Document _doc, bool bOptionForm)
        {
            //외부 사각형
            
            _doc.AddLine(_win.Line(x,           y + 8,   x + 184.5, y + 8,   mainColor, 2));
            // Draws the full-page header block: title, date box, and supplier and receiver blocks
            // down to y+42. With bOptionForm false it also draws the page outline down to y+254;
            // with true, as the preview passes, only the header's sides are drawn.
            if (!bOptionForm)
            {
                // The bottom edge and long sides of a full page, 246 high from y+8.
                _doc.AddLine(_win.Line(x,           y + 254, x + 184.5, y + 254, mainColor, 2));
                _doc.AddLine(_win.Line(x,           y + 8,   x,         y + 254, mainColor, 2));
                _doc.AddLine(_win.Line(x + 184.5,   y + 8,   x + 184.5, y + 254, mainColor, 2));
            }

            // Header sides are drawn either way; with bOptionForm false they lie over the longer
            // outline sides.
            _doc.AddLine(_win.Line(x,           y + 8,   x,         y + 42,  mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5,   y + 8,   x + 184.5, y + 42,  mainColor, 2));

            //공급자/공급받는 자 사각형

            _doc.AddLine(_win.Line(x + 64,      y - 4,   x + 119,   y - 4,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 64,      y + 7,   x + 119,   y + 7,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 64,      y - 4,   x + 64,    y + 7,   mainColor, 1));
            // Title box at the same place as in the half-page headers.
            _doc.AddLine(_win.Line(x + 119,     y - 4,   x + 119,     y + 7,   mainColor, 1));

            //좌측사각형
            _doc.AddLine(_win.Line(x,           y,       x + 63,    y,       mainColor, 2));
            _doc.AddLine(_win.Line(x,           y,       x,         y + 8,   mainColor, 2));
            _doc.AddLine(_win.Line(x + 63,      y,       x + 63,    y + 8,   mainColor, 2));
            _doc.AddLine(_win.Line(x + 11,      y,       x + 11,    y + 8,   mainColor, 1));

            //좌측  Middle 선 2개

            _doc.AddLine(_win.Line(x + 5,       y + 16.5, x + 85.5,   y + 16.5, mainColor, 1));
            _doc.AddLine(_win.Line(x + 5,       y + 25,   x + 85.5,   y + 25,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 5,       y + 33.5, x + 85.5,   y + 33.5, mainColor, 1));

            _doc.AddLine(_win.Line(x + 5,       y + 8,    x + 5,      y + 42,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 11,      y + 8,    x + 11,     y + 42,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 58,      y + 16.5, x + 58,     y + 25,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 64,      y + 16.5, x + 64,     y + 25,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 39,      y + 33.5, x + 39,     y + 42,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 45,      y + 33.5, x + 45,     y + 42,   mainColor, 1));

            //우측사각형
            _doc.AddLine(_win.Line(x + 90.5,   y + 16.5, x + 184.5,  y + 16.5, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5,   y + 25,   x + 184.5,  y + 25,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5,   y + 33.5, x + 184.5,  y + 33.5, mainColor, 1));

            _doc.AddLine(_win.Line(x + 85.5,   y + 8,    x + 85.5,   y + 42,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5,   y + 8,    x + 90.5,   y + 42,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 96.5,   y + 8,    x + 96.5,   y + 42,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 143.5,  y + 16.5, x + 143.5,  y + 25,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 149.5,  y + 16.5, x + 149.5,  y + 25,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 128.5,  y + 33.5, x + 128.5,  y + 42,   mainColor, 1));
            _doc.AddLine(_win.Line(x + 134.5,  y + 33.5, x + 134.5,  y + 42,   mainColor, 1));

            //끝선
            _doc.AddLine(_win.Line(x, y + 42, x + 184.5, y + 42, mainColor, 1));

            //거래명세표
            _doc.AddText(_win.Text(x + 68, y - 4, m_Title, mainColor, 28, true));

            //일자
            _doc.AddText(_win.Text(x + 2, y + 1.5, "일자", mainColor, 13));

            _doc.AddText(_win.Text(x + 1, y + 13, "공", mainColor, 12));
            _doc.AddText(_win.Text(x + 1, y + 23, "급", mainColor, 12));
            _doc.AddText(_win.Text(x + 1, y + 33, "자", mainColor, 12));

            _doc.AddText(_win.Text(x + 5.5, y + 8.5, "등록", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 12, "번호", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 19, "상호", mainColor, 10));
            _doc.AddText(_win.Text(x + 59.5, y + 17, "성", mainColor, 10));
            _doc.AddText(_win.Text(x + 59.5, y + 21, "명", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 27.5, "주소", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 36, "업태", mainColor, 10));
            _doc.AddText(_win.Text(x + 40.5, y + 34, "종", mainColor, 10));
            _doc.AddText(_win.Text(x + 40.5, y + 38, "목", mainColor, 10));

            _doc.AddText(_win.Text(x + 86.5, y + 13, "공", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 18, "급", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 23, "받", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 28, "는", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 33, "자", mainColor, 12));

            _doc.AddText(_win.Text(x + 91, y + 8.5, "등록", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 12, "번호", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 19, "상호", mainColor, 10));
            _doc.AddText(_win.Text(x + 145, y + 17, "성", mainColor, 10));
            _doc.AddText(_win.Text(x + 145, y + 21, "명", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 27.5, "주소", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 36, "업태", mainColor, 10));
            _doc.AddText(_win.Text(x + 130, y + 34, "종", mainColor, 10));
            _doc.AddText(_win.Text(x + 130, y + 38, "목", mainColor, 10));
        }

        #endregion

        #region 전지용지 ㄱ 외곽선뿐인 기본형태 기존양식

        /// <summary>
        /// 전지용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        public void FormType_ALL_Top_OPTION1_Drarotro(PrintPreviewWindow _win, double x, double y, Color mainColor, J3Main.BaseClasses.Document _doc, bool bOptionForm)
        {
            //외부 사각형

            _doc.AddLine(_win.Line(x, y + 8, x + 184.5, y + 8, mainColor, 2));
            if (!bOptionForm)
            {
                // Full-page header like DEFAULT plus a two-cell sign-off box above the right side,
                // from y-9 to y+6 and split at x+152. The outline for bOptionForm false is handled
                // the same way.
                _doc.AddLine(_win.Line(x, y + 254, x + 184.5, y + 254, mainColor, 2));
                _doc.AddLine(_win.Line(x, y + 8, x, y + 254, mainColor, 2));
                _doc.AddLine(_win.Line(x + 184.5, y + 8, x + 184.5, y + 254, mainColor, 2));
            }

            _doc.AddLine(_win.Line(x, y + 8, x, y + 42, mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5, y + 8, x + 184.5, y + 42, mainColor, 2));

            //공급자/공급받는 자 사각형

            _doc.AddLine(_win.Line(x + 64, y - 4, x + 119, y - 4, mainColor, 1));
            _doc.AddLine(_win.Line(x + 64, y + 7, x + 119, y + 7, mainColor, 1));
            _doc.AddLine(_win.Line(x + 64, y - 4, x + 64, y + 7, mainColor, 1));
            _doc.AddLine(_win.Line(x + 119, y - 4, x + 119, y + 7, mainColor, 1));

            //우측사각형
            _doc.AddLine(_win.Line(x + 122, y - 9, x + 184.5, y - 9, mainColor, 2));
            // The thin rule at y-3 makes a 6-high caption row over a 9-high signing space.
            _doc.AddLine(_win.Line(x + 122, y - 3, x + 184.5, y - 3, mainColor, 1));
            _doc.AddLine(_win.Line(x + 122, y + 6, x + 184.5, y + 6, mainColor, 2));
            _doc.AddLine(_win.Line(x + 122, y - 9, x + 122, y + 6, mainColor, 2));
            // x+152 splits the box into cells 30 and 32.5 wide for the two captions.
            _doc.AddLine(_win.Line(x + 152, y - 9, x + 152, y + 6, mainColor, 1));
            _doc.AddLine(_win.Line(x + 184.5, y - 9, x + 184.5, y + 6, mainColor, 2));

            //좌측사각형
            _doc.AddLine(_win.Line(x, y, x + 63, y, mainColor, 2));
            _doc.AddLine(_win.Line(x, y, x, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 63, y, x + 63, y + 8, mainColor, 2));
            _doc.AddLine(_win.Line(x + 11, y, x + 11, y + 8, mainColor, 1));

            //좌측  Middle 선 2개
            _doc.AddLine(_win.Line(x + 5, y + 16.5, x + 85.5, y + 16.5, mainColor, 1));
            _doc.AddLine(_win.Line(x + 5, y + 25, x + 85.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 5, y + 33.5, x + 85.5, y + 33.5, mainColor, 1));

            _doc.AddLine(_win.Line(x + 5, y + 8, x + 5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 11, y + 8, x + 11, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 58, y + 16.5, x + 58, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 64, y + 16.5, x + 64, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 39, y + 33.5, x + 39, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 45, y + 33.5, x + 45, y + 42, mainColor, 1));

            //우측  Middle 선 2개
            _doc.AddLine(_win.Line(x + 90.5, y + 16.5, x + 184.5, y + 16.5, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5, y + 25, x + 184.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5, y + 33.5, x + 184.5, y + 33.5, mainColor, 1));

            _doc.AddLine(_win.Line(x + 85.5, y + 8, x + 85.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 90.5, y + 8, x + 90.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 96.5, y + 8, x + 96.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 143.5, y + 16.5, x + 143.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 149.5, y + 16.5, x + 149.5, y + 25, mainColor, 1));
            _doc.AddLine(_win.Line(x + 128.5, y + 33.5, x + 128.5, y + 42, mainColor, 1));
            _doc.AddLine(_win.Line(x + 134.5, y + 33.5, x + 134.5, y + 42, mainColor, 1));

            //끝선
            _doc.AddLine(_win.Line(x, y + 42, x + 184.5, y + 42, mainColor, 1));

            //거래명세표
            _doc.AddText(_win.Text(x + 68, y - 4, m_Title, mainColor, 28, true));

            //일자
            _doc.AddText(_win.Text(x + 2, y + 1.5, "일자", mainColor, 13));

            //출고자
            _doc.AddText(_win.Text(x + 133, y - 8, "출고자", mainColor, 10));

            //검수자
            _doc.AddText(_win.Text(x + 164, y - 8, "검수자", mainColor, 10));

            _doc.AddText(_win.Text(x + 1, y + 13, "공", mainColor, 12));
            _doc.AddText(_win.Text(x + 1, y + 23, "급", mainColor, 12));
            _doc.AddText(_win.Text(x + 1, y + 33, "자", mainColor, 12));

            _doc.AddText(_win.Text(x + 5.5, y + 8.5, "등록", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 12, "번호", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 19, "상호", mainColor, 10));
            _doc.AddText(_win.Text(x + 59.5, y + 17, "성", mainColor, 10));
            _doc.AddText(_win.Text(x + 59.5, y + 21, "명", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 27.5, "주소", mainColor, 10));
            _doc.AddText(_win.Text(x + 5.5, y + 36, "업태", mainColor, 10));
            _doc.AddText(_win.Text(x + 40.5, y + 34, "종", mainColor, 10));
            _doc.AddText(_win.Text(x + 40.5, y + 38, "목", mainColor, 10));

            _doc.AddText(_win.Text(x + 86.5, y + 13, "공", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 18, "급", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 23, "받", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 28, "는", mainColor, 12));
            _doc.AddText(_win.Text(x + 86.5, y + 33, "자", mainColor, 12));

            _doc.AddText(_win.Text(x + 91, y + 8.5, "등록", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 12, "번호", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 19, "상호", mainColor, 10));
            _doc.AddText(_win.Text(x + 145, y + 17, "성", mainColor, 10));
            _doc.AddText(_win.Text(x + 145, y + 21, "명", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 27.5, "주소", mainColor, 10));
            _doc.AddText(_win.Text(x + 91, y + 36, "업태", mainColor, 10));
            _doc.AddText(_win.Text(x + 130, y + 34, "종", mainColor, 10));
            _doc.AddText(_win.Text(x + 130, y + 38, "목", mainColor, 10));
        }

        #endregion

        #region 전지용지 하단 그리기 기본 양식

        /// <summary>
        /// 전지용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        public void FormType_ALL_Bottom_DEFAULT(PrintPreviewWindow _win, double x, double y, Color mainColor, J3Main.BaseClasses.Document _doc, double _fHeight = 0)
        {
            //외부 사각형
            _doc.AddLine(_win.Line(x, y + 229 + _fHeight, x + 184.5, y + 229 + _fHeight, mainColor, 2));
            // Draws the full-page footer at page positions 229 to 254 plus _fHeight: a remarks
            // area down to y+245.5 and a totals row down to y+254. With the preview's _fHeight
            // -229 and y 9 it appears at 9 to 34.
            _doc.AddLine(_win.Line(x, y + 245.5 + _fHeight, x + 184.5, y + 245.5 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x, y + 254 + _fHeight, x + 184.5, y + 254 + _fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x, y + 229 + _fHeight, x, y + 254 + _fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5, y + 229 + _fHeight, x + 184.5, y + 254 + _fHeight, mainColor, 2));

            // The line at x+11 is drawn in two segments, one for the remarks label cell and one
            // for the first totals label cell.
            _doc.AddLine(_win.Line(x + 11, y + 229 + _fHeight, x + 11, y + 245.5 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 11, y + 245.5 + _fHeight, x + 11, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 41.5, y + 245.5 + _fHeight, x + 41.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 46.5, y + 245.5 + _fHeight, x + 46.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 74.5, y + 245.5 + _fHeight, x + 74.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 79, y + 245.5 + _fHeight, x + 79, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 111, y + 245.5 + _fHeight, x + 111, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 119, y + 245.5 + _fHeight, x + 119, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 146, y + 245.5 + _fHeight, x + 146, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 153.5, y + 245.5 + _fHeight, x + 153.5, y + 254 + _fHeight, mainColor, 1));

            // The remarks label syllables sit 5.5 apart inside the 16.5-high remarks area.
            _doc.AddText(_win.Text(x + 3.5, y + 232.5 + _fHeight, "비", mainColor, 13));
            _doc.AddText(_win.Text(x + 3.5, y + 238 + _fHeight, "고", mainColor, 13));

            _doc.AddText(_win.Text(x + 2, y + 245.5 + _fHeight, "공 급", mainColor, 12));
            _doc.AddText(_win.Text(x + 2, y + 249.5 + _fHeight, "가 액", mainColor, 12));
            _doc.AddText(_win.Text(x + 42.5, y + 245.5 + _fHeight, "세", mainColor, 12));
            _doc.AddText(_win.Text(x + 42.5, y + 249.5 + _fHeight, "액", mainColor, 12));
            _doc.AddText(_win.Text(x + 75, y + 245.5 + _fHeight, "합", mainColor, 12));
            _doc.AddText(_win.Text(x + 75, y + 249.5 + _fHeight, "계", mainColor, 12));
            // The last two labels are single-line at size 8 to fit their narrower cells.
            _doc.AddText(_win.Text(x + 112, y + 248.5 + _fHeight, "미수금", mainColor, 8));
            _doc.AddText(_win.Text(x + 146.5, y + 248.5 + _fHeight, "인수자", mainColor, 8));

            // Only the contact line is added here, not the second line the half-page bottoms add.
            if (!Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False")))
            {
                _doc.AddText(_win.Text(x + 121.0, y + 254.5 + _fHeight, "천년경영(수발주관리) 문의:0000-0000 vendor.example", mainColor, 11));
            }
        }

        #endregion

        #region 전지용지 하단 그리기 기존 양식

        /// <summary>
        /// 전지용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        public void FormType_ALL_Bottom_Option1(PrintPreviewWindow _win, double x, double y, Color mainColor, J3Main.BaseClasses.Document _doc, double _fHeight = 0)
        {
            //외부 사각형
            _doc.AddLine(_win.Line(x, y + 229 + _fHeight, x + 184.5, y + 229 + _fHeight, mainColor, 2));
            // Same frame as the DEFAULT footer. The totals dividers match the half-page OPTION1
            // bottom except that the first is at x+11, moved to full-page positions.
            _doc.AddLine(_win.Line(x, y + 245.5 + _fHeight, x + 184.5, y + 245.5 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x, y + 254 + _fHeight, x + 184.5, y + 254 + _fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x, y + 229 + _fHeight, x, y + 254 + _fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5, y + 229 + _fHeight, x + 184.5, y + 254 + _fHeight, mainColor, 2));

            _doc.AddLine(_win.Line(x + 11, y + 229 + _fHeight, x + 11, y + 245.5 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 11, y + 245.5 + _fHeight, x + 11, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 42.5, y + 245.5 + _fHeight, x + 42.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 50.5, y + 245.5 + _fHeight, x + 50.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 78.5, y + 245.5 + _fHeight, x + 78.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 86.5, y + 245.5 + _fHeight, x + 86.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 114.5, y + 245.5 + _fHeight, x + 114.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 122.5, y + 245.5 + _fHeight, x + 122.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 148, y + 245.5 + _fHeight, x + 148, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 156, y + 245.5 + _fHeight, x + 156, y + 254 + _fHeight, mainColor, 1));

            _doc.AddText(_win.Text(x + 3.5, y + 232.5 + _fHeight, "비", mainColor, 13));
            _doc.AddText(_win.Text(x + 3.5, y + 238 + _fHeight, "고", mainColor, 13));

            // Labels at size 9, with the two-line sales total at 246 and 250 and the single-line
            // labels at 248.
            _doc.AddText(_win.Text(x + 1.5, y + 248 + _fHeight, "전미수", mainColor, 9));
            _doc.AddText(_win.Text(x + 43.5, y + 246 + _fHeight, "매 출", mainColor, 9));
            _doc.AddText(_win.Text(x + 43.5, y + 250 + _fHeight, "합 계", mainColor, 9));
            _doc.AddText(_win.Text(x + 79, y + 248 + _fHeight, "총합계", mainColor, 9));
            _doc.AddText(_win.Text(x + 115.5, y + 248 + _fHeight, "입 금", mainColor, 9));
            _doc.AddText(_win.Text(x + 148.5, y + 248 + _fHeight, "미수금", mainColor, 9));

            // Same config condition and contact line as the DEFAULT footer.
            if (!Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False")))
            {
                _doc.AddText(_win.Text(x + 121.0, y + 254.5 + _fHeight, "천년경영(수발주관리) 문의:0000-0000 vendor.example", mainColor, 11));
            }
        }
    
        #endregion

        #region 전지용지 하단 그리기

        /// <summary>
        /// 전지용지
        /// </summary>
        /// <param name="mainColor">그려질 라인 색상</param>
        public void FormType_ALL_Bottom_Option2(PrintPreviewWindow _win, double x, double y, Color mainColor, J3Main.BaseClasses.Document _doc, double _fHeight = 0)
        {
            //외부 사각형
            _doc.AddLine(_win.Line(x, y + 229 + _fHeight, x + 184.5, y + 229 + _fHeight, mainColor, 2));
            // Same frame, dividers, labels and contact-line condition as
            // FormType_ALL_Bottom_DEFAULT.
            _doc.AddLine(_win.Line(x, y + 245.5 + _fHeight, x + 184.5, y + 245.5 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x, y + 254 + _fHeight, x + 184.5, y + 254 + _fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x, y + 229 + _fHeight, x, y + 254 + _fHeight, mainColor, 2));
            _doc.AddLine(_win.Line(x + 184.5, y + 229 + _fHeight, x + 184.5, y + 254 + _fHeight, mainColor, 2));

            _doc.AddLine(_win.Line(x + 11, y + 229 + _fHeight, x + 11, y + 245.5 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 11, y + 245.5 + _fHeight, x + 11, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 41.5, y + 245.5 + _fHeight, x + 41.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 46.5, y + 245.5 + _fHeight, x + 46.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 74.5, y + 245.5 + _fHeight, x + 74.5, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 79, y + 245.5 + _fHeight, x + 79, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 111, y + 245.5 + _fHeight, x + 111, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 119, y + 245.5 + _fHeight, x + 119, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 146, y + 245.5 + _fHeight, x + 146, y + 254 + _fHeight, mainColor, 1));
            _doc.AddLine(_win.Line(x + 153.5, y + 245.5 + _fHeight, x + 153.5, y + 254 + _fHeight, mainColor, 1));

            _doc.AddText(_win.Text(x + 3.5, y + 232.5 + _fHeight, "비", mainColor, 13));
            _doc.AddText(_win.Text(x + 3.5, y + 238 + _fHeight, "고", mainColor, 13));

            _doc.AddText(_win.Text(x + 2, y + 245.5 + _fHeight, "공 급", mainColor, 12));
            _doc.AddText(_win.Text(x + 2, y + 249.5 + _fHeight, "가 액", mainColor, 12));
            _doc.AddText(_win.Text(x + 42.5, y + 245.5 + _fHeight, "세", mainColor, 12));
            _doc.AddText(_win.Text(x + 42.5, y + 249.5 + _fHeight, "액", mainColor, 12));
            _doc.AddText(_win.Text(x + 75, y + 245.5 + _fHeight, "합", mainColor, 12));
            _doc.AddText(_win.Text(x + 75, y + 249.5 + _fHeight, "계", mainColor, 12));
            _doc.AddText(_win.Text(x + 112, y + 248.5 + _fHeight, "미수금", mainColor, 8));
            _doc.AddText(_win.Text(x + 146.5, y + 248.5 + _fHeight, "인수자", mainColor, 8));

            if (!Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False")))
            {
                _doc.AddText(_win.Text(x + 121.0, y + 254.5 + _fHeight, "천년경영(수발주관리) 문의:0000-0000 vendor.example", mainColor, 11));
            }
        }
        #endregion

        /// <summary>
        /// 문서의 현재 페이지를 캔버스에 그리기
        /// </summary>
        private void DrawPage(Canvas _canvas, PrintPreviewWindow _win, J3Main.BaseClasses.Document _doc)
        {
            // Replaces the canvas contents with the Document's current page only: lines first,
            // then texts, then borders. Later children of a Canvas render on top, so texts and
            // borders cover the lines.
            _canvas.Children.Clear();

            J3Main.BaseClasses.Page page = _doc.CurrentPage;

            foreach (J3Main.BaseClasses.CanvasObjectLine line in page._CanvasLineList)
            {
                // Each stored line shape is added as it is.
                _canvas.Children.Add(line.lineObj);
            }

            foreach (J3Main.BaseClasses.CanvasObjectText text in page._CanvasTextList)
            {
                // Text objects follow the lines, so labels are drawn over any line that crosses
                // them.
                _canvas.Children.Add(text.textObj);
            }

            foreach (J3Main.BaseClasses.CanvasObjectBorder border in page._CanvasBorderList)
            {
                // Borders (used for header cells) go last and cover lines and texts under them.
                _canvas.Children.Add(border.BorderObj);
            }
        }

        #region top&bttom Preview(Pre, Next) 이벤트

        /// <summary>
        /// Steps the current form's top variant back by one. It reads the row; if top_type - 1 is
        /// still 0 or more it writes that value and redraws, and otherwise it shows the limit
        /// message Str09145.
        /// </summary>
        private void btnPre_Top_Click(object sender, RoutedEventArgs e)
        {
            string sSQL = string.Empty;

            // Reread from the database instead of using m_dtTable_Main, so the step starts from
            // the stored value.
            m_dtReceiptType = GVar.Db.GetDataTable("SELECT * FROM receipt_custom WHERE nidx = " + MasterIndex.ToString());

            // Each returned row is handled; an empty result does nothing.
            foreach (DataRow _row in m_dtReceiptType.Rows)
            {
                if (GMod.ConvertToInt(_row["r_type"]) % 100 == 0)
                {
                    // Example: top_type 1 becomes 0. At 0 the check fails and the message is shown
                    // instead of storing -1.
                    if ((int)_row["top_type"] - 1 >= 0)
                    {
                        // The new value is computed from the row just read and written into the
                        // SQL as a number.
                        sSQL = "UPDATE receipt_custom SET top_type = " + ((int)_row["top_type"] - 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        // continue skips the limit message after a successful step.
                        continue;
                    }
                    // Reached only when the half-page top is already at variant 0.
                    MessageBox.Show(Properties.Resources.Str09145);
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 1)
                {
                    // Full-page header variants can only be stepped when the AddonMelsavia option
                    // is on; otherwise the limit message is shown.
                    if (GVar.ConfigDB.AddonMelsavia == true)
                    {
                        if ((int)_row["top_type"] - 1 >= 0)
                        {
                            sSQL = "UPDATE receipt_custom SET top_type = " + ((int)_row["top_type"] - 1).ToString();
                            sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                            if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                            {
                                RefreshSheet();
                            }
                            continue;
                        }
                        MessageBox.Show(Properties.Resources.Str09145);
                        continue;
                    }
                    // The limit message also appears when the add-on is off, even if a step would
                    // have been in range.
                    MessageBox.Show(Properties.Resources.Str09145);
                    continue;
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 2)
                {
                    // The 42-line full layout follows the same add-on condition as the 21-line
                    // branch above.
                    if (GVar.ConfigDB.AddonMelsavia == true)
                    {
                        if ((int)_row["top_type"] - 1 >= 0)
                        {
                            sSQL = "UPDATE receipt_custom SET top_type = " + ((int)_row["top_type"] - 1).ToString();
                            sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                            if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                            {
                                RefreshSheet();
                            }
                            continue;
                        }
                        MessageBox.Show(Properties.Resources.Str09145);
                        continue;
                    }
                    MessageBox.Show(Properties.Resources.Str09145);
                    continue;
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 3)
                {
                    // The 7-line half layout shares the half-page top variants with r_type 0 and
                    // has no add-on condition.
                    if ((int)_row["top_type"] - 1 >= 0)
                    {
                        sSQL = "UPDATE receipt_custom SET top_type = " + ((int)_row["top_type"] - 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }
                    MessageBox.Show(Properties.Resources.Str09145);
                }
            }
        }

        /// <summary>
        /// Mirror of btnPre_Top. It steps top_type up while the result stays below the number of
        /// names in the family's enum, and otherwise shows Str09146.
        /// </summary>
        private void btnNext_Top_Click(object sender, RoutedEventArgs e)
        {

            string sSQL = string.Empty;

            // As in btnPre_Top, the stored row is reread so the step starts from the database
            // value.
            m_dtReceiptType = GVar.Db.GetDataTable("SELECT * FROM receipt_custom WHERE nidx = " + MasterIndex.ToString());

            foreach (DataRow _row in m_dtReceiptType.Rows)
            {
                if (GMod.ConvertToInt(_row["r_type"]) % 100 == 0)
                {
                    // With two half-page top variants, 0 can go to 1, but 1 stops here because 2 <
                    // 2 is false.
                    if ((int)_row["top_type"] + 1 < Enum.GetNames(typeof(FormType_HALF_Top)).Length)
                    {
                        sSQL = "UPDATE receipt_custom SET top_type = " + ((int)_row["top_type"] + 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }
                    // Shown when the half-page top is already at its last variant.
                    MessageBox.Show(Properties.Resources.Str09146);
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 1)
                {
                    if (GVar.ConfigDB.AddonMelsavia == true)
                    {
                        // The bound comes from FormType_ALL_Top, so a name added there raises the
                        // limit without any change here.
                        if ((int)_row["top_type"] + 1 < Enum.GetNames(typeof(FormType_ALL_Top)).Length)
                        {
                            sSQL = "UPDATE receipt_custom SET top_type = " + ((int)_row["top_type"] + 1).ToString();
                            sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                            if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                            {
                                RefreshSheet();
                            }
                            continue;
                        }
                        MessageBox.Show(Properties.Resources.Str09146);
                        continue;
                    }
                    // As in btnPre_Top, a disabled add-on also leads to the limit message.
                    MessageBox.Show(Properties.Resources.Str09146);
                    continue;
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 2)
                {
                    if (GVar.ConfigDB.AddonMelsavia == true)
                    {
                        if ((int)_row["top_type"] + 1 < Enum.GetNames(typeof(FormType_ALL_Top)).Length)
                        {
                            sSQL = "UPDATE receipt_custom SET top_type = " + ((int)_row["top_type"] + 1).ToString();
                            sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                            if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                            {
                                RefreshSheet();
                            }
                            continue;
                        }
                        MessageBox.Show(Properties.Resources.Str09146);
                        continue;
                    }
                    MessageBox.Show(Properties.Resources.Str09146);
                    continue;
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 3)
                {
                    // The 7-line half layout uses the FormType_HALF_Top bound, the same as r_type
                    // 0.
                    if ((int)_row["top_type"] + 1 < Enum.GetNames(typeof(FormType_HALF_Top)).Length)
                    {
                        sSQL = "UPDATE receipt_custom SET top_type = " + ((int)_row["top_type"] + 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }
                    MessageBox.Show(Properties.Resources.Str09146);
                }
            }
        }

        /// <summary>
        /// Steps bottom_type back for every layout family; unlike the top buttons, there is no
        /// add-on condition here.
        /// </summary>
        private void btnPre_Bottom_Click(object sender, RoutedEventArgs e)
        {
            string sSQL = string.Empty;

            m_dtReceiptType = GVar.Db.GetDataTable("SELECT * FROM receipt_custom WHERE nidx = " + MasterIndex.ToString());

            foreach (DataRow _row in m_dtReceiptType.Rows)
            {
                if (GMod.ConvertToInt(_row["r_type"]) % 100 == 0)
                {
                    // 0 is the lowest variant; trying to go below it shows the limit message.
                    if ((int)_row["bottom_type"] - 1 >= 0)
                    {
                        sSQL = "UPDATE receipt_custom SET bottom_type = " + ((int)_row["bottom_type"] - 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }

                    MessageBox.Show(Properties.Resources.Str09145);
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 1)
                {
                    // The full-page branches use the same lower bound of 0.
                    if ((int)_row["bottom_type"] - 1 >= 0)
                    {
                        sSQL = "UPDATE receipt_custom SET bottom_type = " + ((int)_row["bottom_type"] - 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }
                    
                    MessageBox.Show(Properties.Resources.Str09145);
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 2)
                {
                    if ((int)_row["bottom_type"] - 1 >= 0)
                    {
                        sSQL = "UPDATE receipt_custom SET bottom_type = " + ((int)_row["bottom_type"] - 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }
                    MessageBox.Show(Properties.Resources.Str09145);
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 3)
                {
                    if ((int)_row["bottom_type"] - 1 >= 0)
                    {
                        sSQL = "UPDATE receipt_custom SET bottom_type = " + ((int)_row["bottom_type"] - 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }
                    MessageBox.Show(Properties.Resources.Str09145);
                }
            }
        }

        /// <summary>
        /// Steps bottom_type forward within the family's enum: up to 2 for half layouts (three
        /// names) and up to 1 for full ones (two names).
        /// </summary>
        private void btnNext_Bottom_Click(object sender, RoutedEventArgs e)
        {
            string sSQL = string.Empty;

            m_dtReceiptType = GVar.Db.GetDataTable("SELECT * FROM receipt_custom WHERE nidx = " + MasterIndex.ToString());

            foreach (DataRow _row in m_dtReceiptType.Rows)
            {
                if (GMod.ConvertToInt(_row["r_type"]) % 100 == 0)
                {
                    // Example for a half layout: 1 becomes 2, and from 2 the check 3 < 3 fails.
                    if ((int)_row["bottom_type"] + 1 < Enum.GetNames(typeof(FormType_HALF_Bottom)).Length)
                    {
                        sSQL = "UPDATE receipt_custom SET bottom_type = " + ((int)_row["bottom_type"] + 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }

                    MessageBox.Show(Properties.Resources.Str09146);
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 1)
                {
                    // For full layouts, from 1 the check 1 + 1 < 2 fails and Str09146 is shown.
                    if ((int)_row["bottom_type"] + 1 < Enum.GetNames(typeof(FormType_ALL_Bottom)).Length)
                    {
                        sSQL = "UPDATE receipt_custom SET bottom_type = " + ((int)_row["bottom_type"] + 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }

                    MessageBox.Show(Properties.Resources.Str09146);
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 2)
                {
                    if ((int)_row["bottom_type"] + 1 < Enum.GetNames(typeof(FormType_ALL_Bottom)).Length)
                    {
                        sSQL = "UPDATE receipt_custom SET bottom_type = " + ((int)_row["bottom_type"] + 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }

                    MessageBox.Show(Properties.Resources.Str09146);
                }
                else if (GMod.ConvertToInt(_row["r_type"]) % 100 == 3)
                {
                    // The 7-line half layout uses the same three-variant bound as r_type 0.
                    if ((int)_row["bottom_type"] + 1 < Enum.GetNames(typeof(FormType_HALF_Bottom)).Length)
                    {
                        sSQL = "UPDATE receipt_custom SET bottom_type = " + ((int)_row["bottom_type"] + 1).ToString();
                        sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            RefreshSheet();
                        }
                        continue;
                    }

                    MessageBox.Show(Properties.Resources.Str09146);
                }
            }
        }
        #endregion 

        #region 주문용지 제작 메시지박스
        /// <summary>
        /// Shows a fixed information text about changing the top and bottom layouts; nothing is
        /// stored.
        /// </summary>
        private void btnCustomFormOrder_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(this, "상단,하단 양식 변경을 통해 업무에 딱 맞는 명세표 양식을 완성해보세요.\n\n"
                + "※상단,하단양식 변경은 유상 서비스입니다.(문의:0000-0000)");
        }

        /// <summary>
        /// Shows a fixed information text about custom-printed paper; nothing is stored.
        /// </summary>
        private void btnTopBottomOrder_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(this, "주문용지는 일반용지와 달리 고객이 원하는 대로 편집ㆍ제작이 가능합니다.\n\n"
                                    + "양식을 만드시고난 다음에 작성한 용지양식은 주문제작발송이 가능합니다.\n\n"
                                    + "용지를 제작하시면 용지 가운데 절취선이 있고, "
                                    + "고정양식과 정보가 인쇄되어 있어서 프린터 사용량을 줄일 수 있습니다.\n\n"
                                    + "주문용지 제작비용과 기간은 고객센터(0000-0000)으로 문의주시면 상담지원드리겠습니다.");
        }
        #endregion

        /// <summary>
        /// Stores the lock state of the current form and applies it to the controls. If the update
        /// changes no row, the check box is flipped back so it keeps matching the stored state.
        /// </summary>
        private void chkSettingLock_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex <= 0)
            {
                // Without a current form the click only toggles the box; nothing is written.
                return;
            }
            string sSQL = "UPDATE receipt_custom SET";

            // A true or false nullable bool formats as True or False, which is written into the
            // SQL as is and read back by bool.Parse in RefreshSheetMain.
            sSQL += string.Format(" setting_lock = {0}", chkSettingLock.IsChecked);
            sSQL += string.Format(", data_updater  = {0}", GVar.LoginUser.UserCode);
            sSQL += string.Format(" WHERE nidx = {0}", MasterIndex);

            if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
            {
                // The controls change only after the lock is stored.
                SettingLockChanged();
                return;
            }
            // Reverts the click: true becomes false and false becomes true, while an indeterminate
            // (null) state stays null.
            chkSettingLock.IsChecked = (chkSettingLock.IsChecked == null) ? null : (!(bool)chkSettingLock.IsChecked);
        }

        private void SettingLockChanged()
        {
            // Only an explicit true locks; null and false both unlock.
            bool bLock = chkSettingLock.IsChecked == true;

            // Locking disables the four variant buttons, the grid, the preprinted-paper box and
            // the layout radio panel; adding, renaming and deleting stay available.
            btnPre_Top.IsEnabled = !bLock;
            btnNext_Top.IsEnabled = !bLock;
            dataGrid_print.IsEnabled = !bLock;       
            btnPre_Bottom.IsEnabled = !bLock;
            btnNext_Bottom.IsEnabled = !bLock;
            chkUsingPreprint.IsEnabled = !bLock;
            // Disabling the radio panel blocks rdo_Click for every layout radio at once.
            dpReceiptTypeRadio.IsEnabled = !bLock;
        }
    }
}
