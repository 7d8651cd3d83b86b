/*
 * A WPF input box that pairs a name text box with code boxes and fills them by opening a modal
 * search window. The search window is chosen through an IFindBox picked from FindTypes, or a quick
 * product window when isSearchProduct is set. Enter or Tab in the name box, or the search button,
 * runs DoFind; Finding shows the window, and the first result row supplies the code and name
 * before AfterFind is raised. Code boxes must be emptied before the name is written, because
 * txtName_TextChanged treats a name change while a code is present as the user editing and
 * discards the selection. The last accepted code and name, the result tables and the multi-select
 * code list are shared between these steps.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;


using MjLib.DB;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main.UserControls
{
    /// <summary>
    /// 사용법
    /// (관련Xaml에 탭 순서 잡아주기)
    /// (코드비하인드에 EnterMoveNextControl를 false로 두어 탭이 이동되는 것을 미리 차단하기)
    /// Init시 : Btn_FindCustomer.EnterMoveNextControl = false;
    /// Find시 : Btn_FindCustomer.DoFind();
    /// </summary>
    [DefaultEvent("AfterFind")]
    public partial class FindBox : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Read only on the product path of DoFind, where it is copied into the quick search
        /// parameters and chooses between the SALE and non-SALE call type strings.
        /// </summary>
        public BizMode bizmode;
        public bool isGetByBarcode;
        /// <summary>
        /// Passed as Ccode to the quick product search; stays -1 unless the host sets it.
        /// </summary>
        public int ccode = -1;
        public int scode = -1;
        /// <summary>
        /// When true, DoFind replaces m_intfFindBox with a product finder on every call and takes
        /// the quick product window path instead of Finding.
        /// </summary>
        public bool isSearchProduct;
        // 검색내부에서 쓰이는 필드(뷰쪽불필요)
        IFindBox m_intfFindBox;
        /// <summary>
        /// Taken when the control loads, because before that the control has no window;
        /// ShowFindWindow makes it the owner of the search dialog.
        /// </summary>
        Window m_parentWindow;
        /// <summary>
        /// Set by Finding around the modal dialog, so focus lost to the dialog does not trigger the
        /// IsRequired restore in UserControl_LostFocus, and a nested search is refused.
        /// </summary>
        bool m_isFinding;
        // 결과
        public delegate void AfterFindEventHandler(object sender, bool succ);
        /// <summary>
        /// DoFind raises this with extra1 = 0 when Enter is pressed on a box that already holds a
        /// code, so the host can run its own Enter logic.
        /// </summary>
        public delegate void ReTryEnterKeyDownEventHandler(object sender, Int32 extra1);
        public event AfterFindEventHandler AfterFind;
        #region - ReTryEnterKeyDown : 엔터키 입력이 미리 막혀있다는 가정하여, 검색킹과 다음엔터키의 로직작동을 다시 처리해주는 이벤트.
        public event ReTryEnterKeyDownEventHandler ReTryEnterKeyDown;
        #endregion
        public enum FindBoxFindType
        {
            None,
            Offices, StoreHouses, Employees, Customers, Product, CreditCard, Bankbook, BillNote, Project,//9
            CashBookAcnt, CustomerContact, Depart, Slip, AcntCode, AcntCustomers, CashBookSubCode, MakeProcessCode,//17
            Vehicle, Category, Event, Taxclassification,
        }
        /// <summary>
        /// 검색을 진행중인지 여부
        /// </summary>
        [Description("검색을 진행중인지 여부"), Category("Mj")]
        public bool IsFinding { get { return m_isFinding; } }

        /// <summary>
        /// Read once, the first time LoadInterfaceFindBox creates the finder; changing it
        /// afterwards does not swap the finder already created.
        /// </summary>
        [Description("검색할 자료 종류"), Category("Mj")]
        public FindBoxFindType FindTypes { get; set; }

        [Browsable(false)]
        public FindWindowParamsBase Parms { get; set; }    // 검색창 변수
        [Browsable(false)]
        public DataRow ResultDataRow { get; private set; }
        [Browsable(false)]
        public DataTable ResultDataTable { get; private set; }
        [Browsable(false)]
        public DataTable ResultDataTable_Real { get; private set; }
        /// <summary>
        /// Holds an " in (...)" list built by SetMutiCode for multi-row picks. Finding passes it
        /// back into Parms on the next search when it is not empty.
        /// </summary>
        [Browsable(false)]
        public string ResultMutiCode { get; private set; }

        /// <summary>
        /// Last accepted name and code. UserControl_LostFocus restores them when IsRequired is set
        /// and the code box has been left empty.
        /// </summary>
        String m_lastFindName = string.Empty;
        string m_lastFindCode = string.Empty;

        /// <summary>
        /// Column read from every row of ResultDataTable_Real when SetMutiCode builds the code
        /// list.
        /// </summary>
        [Description("다중컬럼결과 코드 컬럼명"), Category("Mj")]
        public string ResultMutiCodeColumnName { get; set; } = "code";

        public FindBox()
        {
            InitializeComponent();
            // Enter, Up and Down move focus by default; hosts that handle Enter themselves set
            // this to false after construction.
            this.EnterMoveNextControl = true;
            ResultMutiCode = string.Empty;
        }

        /// <summary>
        /// Maps FindTypes to its table finder and returns at once if one already exists. Both Event
        /// and Taxclassification create the EventPriceTable finder, and None creates nothing.
        /// </summary>
        void LoadInterfaceFindBox()
        {
            if (m_intfFindBox != null) return;
            switch (FindTypes)
            {
                case FindBoxFindType.Offices:
                    m_intfFindBox = new OfficesTable.DataFind(); break;
                case FindBoxFindType.StoreHouses:
                    m_intfFindBox = new StoreHousesTable.DataFind(); break;
                case FindBoxFindType.Employees:
                    m_intfFindBox = new EmployeesTable.DataFind(); break;
                case FindBoxFindType.Customers:
                    m_intfFindBox = new CustomersTable.DataFind(); break;
                case FindBoxFindType.Product:
                    m_intfFindBox = new ProductTable.DataFind(); break;
                case FindBoxFindType.CreditCard:
                    m_intfFindBox = new CreditCardTable.DataFind(); break;
                case FindBoxFindType.Bankbook:
                    m_intfFindBox = new BankbookTable.DataFind(); break;
                case FindBoxFindType.BillNote:
                    m_intfFindBox = new BillnoteTable.DataFind(); break;
                case FindBoxFindType.Project:
                    m_intfFindBox = new ProjectTable.DataFind(); break;
                case FindBoxFindType.CashBookAcnt:
                    m_intfFindBox = new CashBookAccountsTable.DataFind(); break;
                case FindBoxFindType.CustomerContact:
                    m_intfFindBox = new CustomerContactTable.DataFind(); break;
                case FindBoxFindType.Depart:
                    m_intfFindBox = new DepartTable.DataFind(); break;
                case FindBoxFindType.Slip:
                    m_intfFindBox = new RecvPayTable.DataFind(); break;
                case FindBoxFindType.AcntCode:
                    m_intfFindBox = new AccountsTable.DataFind(); break;
                case FindBoxFindType.AcntCustomers:
                    m_intfFindBox = new AccountCustTable.DataFind(); break;
                case FindBoxFindType.CashBookSubCode:
                    m_intfFindBox = new CashBookSubCodeTable.DataFind(); break;
                case FindBoxFindType.MakeProcessCode:
                    m_intfFindBox = new MakeFtMstTable.DataFind(); break;
                case FindBoxFindType.Vehicle:
                    m_intfFindBox = new VehicleTable.DataFind(); break;
                case FindBoxFindType.Category:
                    m_intfFindBox = new ProductCategoryTable.DataFind(); break;
                case FindBoxFindType.Event:
                    m_intfFindBox = new EventPriceTable.DataFind(); break;
                case FindBoxFindType.Taxclassification:
                    m_intfFindBox = new EventPriceTable.DataFind(); break;
            }
        }

        //ctrl
        void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ControlsUtil.RemoveRoutedEventHandlers(this, UserControl.LoadedEvent);
            LoadInterfaceFindBox();
            // BillNote boxes show the name only, with both code boxes collapsed.
            if(this.FindTypes == FindBoxFindType.BillNote)
            {
                txtCode.Visibility = Visibility.Collapsed;
                txtCode1.Visibility = Visibility.Collapsed;
            }
            // Reapplies the IsShowDetail choice at load, so exactly one of txtName and txtNameSub
            // is visible before the multi-select rules below adjust it.
            if (m_isShowDetail == true)
            {
                txtName.Visibility = Visibility.Collapsed;
                this.txtNameSub.Visibility = Visibility.Visible;
            }
            else
            {
                txtName.Visibility = Visibility.Visible;
                this.txtNameSub.Visibility = Visibility.Collapsed;
            }

            m_parentWindow = Window.GetWindow(this);
            if (this.Parms != null)
            {
                // Multi-select shows the multi button in place of the normal one. With
                // IsMultiButtonOnly, the visible name box and txtCode1 are hidden as well.
                // m_isHideCode is set directly here, so the IsHideCode setter is bypassed and
                // SetMutiTextBox will not show txtCode1 again.
                if (this.Parms.IsAllowMultiSelect == true)
                {
                    this.btnSearch_Mutil.Visibility = Visibility.Visible;
                    this.btnSearch.Visibility = Visibility.Collapsed;
                    if (this.Parms.IsMultiButtonOnly == true)
                    {
                        if (this.m_isShowDetail == false)
                        {
                            txtName.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            this.txtNameSub.Visibility = Visibility.Collapsed;
                        }
                        this.txtCode1.Visibility = Visibility.Collapsed;
                        this.m_isHideCode = true;
                    }
                }
                else
                {
                    this.btnSearch_Mutil.Visibility = Visibility.Collapsed;
                    this.btnSearch.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 엔터키와 상하방향키를 눌렀을때 Tab처리 여부
        /// </summary>
        [Description("엔터키와 상하방향키를 눌렀을때 Tab처리 여부"), Category("Mj")]
        public bool EnterMoveNextControl { get; set; }

        /// <summary>
        /// 필수 입력인지 여부. 즉 필수일 경우 빈값을 허용안함. 이 값을 true로 설정 후 공란 입력시 이전값으로 되돌아 갑니다. 
        /// </summary>
        [Description("필수 입력인지 여부. 즉 필수일 경우 빈값을 허용안함. 이 값을 true로 설정 후 공란 입력시 이전값으로 되돌아 갑니다."), Category("Mj"), DefaultValue(false)]
        public bool IsRequired { get; set; }

        /// <summary>
        /// 이름 칸의 안내 문구 (도움말로 보인다)
        /// </summary>
        public string DefaultMsg
        {
            // Stored as the name box tooltip; the getter returns null when the tooltip is not a
            // string.
            get { return txtName.ToolTip as string; }
            set { txtName.ToolTip = value; }
        }

        /// <summary>
        /// 코드 칸의 너비
        /// </summary>
        public double CodeWidth
        {
            get { return txtCode.Width; }
            set { txtCode.Width = value; }
        }
        /// <summary>
        /// Skipped while a search dialog is open, since opening the dialog takes focus from this
        /// control.
        /// </summary>
        void UserControl_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_isFinding)
            {
                return;
            }
            // Example: with IsRequired set, the user deletes the name of a chosen item.
            // txtName_TextChanged empties the code, and on leaving the control the last code and
            // name are put back.
            if ((txtCode.Text == string.Empty) && IsRequired == true && m_lastFindCode != string.Empty)
            {
                SetTextCode(m_lastFindCode, m_lastFindName);
            }

        }
        void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.System && e.KeyboardDevice.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.I)
            {
                this.ShowEditWindow(this.GetCodeToInt(0));
                e.Handled = true;
            }
        }

        private void btnSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // true makes DoFind search even when a code is already set; Enter with a code only
            // moves on.
            DoFind(true);
            // Returns focus to the multi button, since the name box is hidden in this mode.
            if (this.Parms != null && this.Parms.IsMultiButtonOnly == true)
            {
                this.btnSearch_Mutil.Focus();
            }
        }

        private bool m_isHideCode;
        /// <summary>
        /// 코드를 숨길지 여부
        /// </summary>
        [Description("코드를 숨길지 여부"), Category("Mj")]
        public bool IsHideCode
        {
            get { return m_isHideCode; }
            set
            {
                // Only txtCode1 is affected; txtCode visibility is set elsewhere.
                m_isHideCode = value;
                if (m_isHideCode == true)
                {
                    txtCode1.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txtCode1.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 텍스트값을 구하거나 설정합니다.
        /// </summary>
        [Description("텍스트값을 구하거나 설정합니다."), Category("Mj")]
        public string Text
        {
            get
            {
                // Returns txtName only, even when the detail box is the one shown.
                return this.txtName.Text;
            }
            set
            {
                // The code boxes are emptied first, so the following name change finds no code and
                // txtName_TextChanged returns early. The last found pair is forgotten only for an
                // empty value, so a required box may still restore it on focus loss.
                txtCode.Text = string.Empty;
                txtCode1.Text = string.Empty;
                txtName.Text = value;
                if (value == string.Empty)
                {
                    m_lastFindName = string.Empty;
                    m_lastFindCode = string.Empty;
                }
            }
        }

        private bool m_isShowDetail;
        /// <summary>
        /// 상세 내역 표기할지 여부
        /// </summary>
        [Description("상세 내역 표기할지 여부"), Category("Mj")]
        public bool IsShowDetail
        {
            get
            {
                return this.m_isShowDetail;
            }
            set
            {
                // Chooses which of the two name boxes is visible; Focus, key handling and
                // SetMutiTextBox follow the same flag.
                this.m_isShowDetail = value;
                if (this.m_isShowDetail == true)
                {
                    this.txtNameSub.Visibility = Visibility.Visible;
                    this.txtName.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.txtNameSub.Visibility = Visibility.Collapsed;
                    this.txtName.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 상세 텍스트값을 구하거나 설정합니다.
        /// </summary>
        [Description("상세 텍스트값을 구하거나 설정합니다."), Category("Mj")]
        public string TextDetail
        {
            get
            {
                return this.txtNameSub.Text;
            }
            set
            {
                // Same order as the Text setter: the code is cleared before the detail text is
                // written.
                txtCode.Text = string.Empty;
                txtCode1.Text = string.Empty;
                txtNameSub.Text = value;
                if (value == string.Empty)
                {
                    m_lastFindName = string.Empty;
                    m_lastFindCode = string.Empty;
                }
            }
        }

        private bool m_isHideBtn;
        /// <summary>
        /// 검색버튼 감출지 여부
        /// </summary>
        [Description("검색버튼 감출지 여부"), Category("Mj")]
        public bool IsBtnHidden
        {
            get
            {
                return this.m_isHideBtn;
            }
            set
            {
                // Hiding wins over everything. Otherwise the button is chosen from Parms as it is
                // at the moment of setting, and the Loaded handler may choose again later.
                this.m_isHideBtn = value;
                if (this.m_isHideBtn == true)
                {
                    this.btnSearch.Visibility = Visibility.Collapsed;
                    this.btnSearch_Mutil.Visibility = Visibility.Collapsed;
                }
                else if (this.Parms != null && this.Parms.IsAllowMultiSelect == true)
                {
                    this.btnSearch_Mutil.Visibility = Visibility.Visible;
                    this.btnSearch.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.btnSearch.Visibility = Visibility.Visible;
                    this.btnSearch_Mutil.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 코드값
        /// </summary>
        [Browsable(false)]
        public string Code
        {
            get
            {
                // Raw code text; empty while nothing is selected or after the name is edited.
                return this.txtCode.Text;
            }
        }

        /// <summary>
        /// 이벤트처리 : TextBox TextChanged
        /// </summary>
        private void txtName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // An empty code means the text was set by code that clears the code first, or that the
            // selection is already gone, so there is nothing to invalidate. Design mode and
            // not-yet-loaded states are skipped too.
            if (IsLoaded == false || System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) 
                || txtCode.Text == string.Empty ) // 텍스트값 Clear할때만 Clear처리한다.(쓸데없는 빈값Clear처리를 제한한다.)
            {
                if (this.txtCode.Text == string.Empty)
                {
                    this.ResultMutiCode = string.Empty;
                }
                return;
            }

            // Reaching here means the user changed the name of a selected item, so the code and
            // result rows no longer match and are dropped.
            txtCode.Text = string.Empty;
            txtCode1.Text = string.Empty;
            ResultDataRow = null;
            ResultDataTable = null;
            // With ResultDataTable now null and the code empty, SetMutiTextBox resets the
            // background to white; if the last pick had several rows, it also clears
            // ResultMutiCode.
            SetMutiTextBox();

            // Only an emptied box reports a failed find; other edits just drop the selection.
            if (((System.Windows.Controls.TextBox)sender).Text == "" && AfterFind != null)
                AfterFind(this, false);
        }

        /// <summary>
        /// 이벤트처리 : Text Key Down
        /// </summary>
        private void txtName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            int nextControlMove = 0;

            // Both keys trigger a search, but only Return is swallowed here; Tab keeps its normal
            // focus handling.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                if (e.Key == Key.Return)
                {
                    e.Handled = true;               // txtKeyDown Event를 받아서 처리하였음을 표시하여 tab이동을 막는다.
                }

                // A failed or cancelled search stops here, before any focus move; DoFind has
                // already focused the visible name box.
                if (DoFind() == false)
                {
                    return;
                }
            }
            if (EnterMoveNextControl)
            {
                // Tab is not listed, so it leaves nextControlMove at 0 and is moved by WPF itself.
                switch (e.Key)
                {
                    case Key.Up: // 상
                        nextControlMove = -1;
                        break;
                    case Key.Return: // 엔터
                    case Key.Down: // 하
                        nextControlMove = 1;
                        break;
                }
            }

            System.Windows.Controls.TextBox tb = this.txtName;
            // When the name box's parent's parent is named fbBNote, Enter and arrow navigation are
            // turned off.
            if (((System.Windows.FrameworkElement)((System.Windows.FrameworkElement)tb.Parent).Parent).Name == "fbBNote")
            {
                nextControlMove = 0;
            }

            if (nextControlMove != 0)   // 상하엔터 이동이 필요 할 때만 수행
            {
                e.Handled = true;               // txtKeyDown Event를 받아서 처리하였음을 표시하여 tab이동을 막는다.
                if (nextControlMove == 1)       // 이동방향이 다음 이라면
                {
                    // Focus moves from whichever name box is visible, so tab order is taken from
                    // that box.
                    if (!m_isShowDetail)
                        this.txtName.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next)); // 다음응로 이동시킴. 
                    else
                        this.txtNameSub.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next)); // 다음응로 이동시킴.
                }
                else                            // 이동방향이 이전 이라면
                {
                    if (!m_isShowDetail)
                        this.txtName.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Previous)); // 이전으로 이동시킴. 
                    else
                        this.txtNameSub.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Previous)); // 이전으로 이동시킴.
                }
            }
        }

        /// <summary>
        /// Set by a right-button press, so the next keyboard focus keeps the existing selection
        /// instead of selecting all the text.
        /// </summary>
        bool m_isRigtClick;
        /// <summary>
        /// 이벤트처리 : GotFocus
        /// </summary>
        private void txtName_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (m_isRigtClick)
            {
                m_isRigtClick = false;
                return;
            }
            ((System.Windows.Controls.TextBox)sender).SelectAll();
        }

        private void txtName_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The first click on an unfocused box only focuses it; marking the click handled stops
            // the caret from being placed, so the select-all from GotKeyboardFocus stays.
            if (!((System.Windows.Controls.TextBox)sender).IsKeyboardFocusWithin)
            {
                try
                {
                    ((System.Windows.Controls.TextBox)sender).Focus();
                    e.Handled = true;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(String.Format("txtName_PreviewMouseLeftButtonDown : {0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// [공개메서드] 코드값을 int형으로 돌려줌
        /// </summary>
        public int GetCodeToInt(int _defaultValue = 0)
        {
            // An empty code returns the given default; any other text goes through int.Parse.
            if (this.txtCode.Text == string.Empty)
            {
                return _defaultValue;
            }
            else
            {
                return int.Parse(this.txtCode.Text);
            }
        }

        /// <summary>
        /// [공개메서드] 코드, 명 설정하기
        /// </summary>
        public void SetTextCode(string _code, string _name)
        {
            // Order matters: the code is cleared so the name change does not drop a selection,
            // then the code is written last. Result rows are cleared because the pair did not come
            // from a search.
            txtCode.Text = string.Empty; // 텍스트값 강제설정후 텍스트값 변경 이벤트가 발생하므로 이펙트 없는 처리를 한다.
            txtName.Text = _name;
            // Empty unless FindTypes is Bankbook.
            txtNameSub.Text = FindDetail_Main(_code, _name);
            txtCode.Text = _code;
            txtCode1.Text = FindCode1_Main(_code);
            ResultDataRow = null;
            ResultDataTable = null;
            m_lastFindName = _name;
            m_lastFindCode = _code;
        }
        public void SetTextCode(object _code, object _name)
        {
            // Uses ToString on both arguments.
            SetTextCode(_code.ToString(), _name.ToString());
        }

        /// <summary>
        /// [공개메서드] 설정된 코드로 명 찾기
        /// </summary>
        public void FindNameByCode(string _code, Database _db)
        {
            //코드값이 비어져 있을 때 기존 Text도 초기화함
            if (string.IsNullOrEmpty(_code))
            {
                // An empty code clears every box and the remembered pair, so IsRequired has
                // nothing to restore afterwards.
                txtCode.Text = string.Empty;
                txtName.Text = string.Empty;
                txtNameSub.Text = string.Empty;
                txtCode1.Text = string.Empty;
                ResultDataRow = null;
                ResultDataTable = null;
                m_lastFindName = string.Empty;
                m_lastFindCode = string.Empty;
            }
            else
            {
                // Allows use before the Loaded event, which normally creates the finder.
                if (m_intfFindBox == null)
                {
                    LoadInterfaceFindBox();
                }
                // The name comes from the finder; the remaining steps follow the same order as
                // SetTextCode.
                string name = m_intfFindBox.GetNameByCode(_code, _db);
                txtCode.Text = string.Empty; // 텍스트값 강제설정후 텍스트값 변경 이벤트가 발생하므로 이펙트 없는 처리를 한다.
                txtName.Text = name;
                txtNameSub.Text = FindDetail_Main(_code, name);
                txtCode.Text = _code;
                txtCode1.Text = FindCode1_Main(_code);
                ResultDataRow = null;
                ResultDataTable = null;
                m_lastFindName = name;
                m_lastFindCode = _code;
            }
        }

        /// <summary>
        /// [공개메서드] 실제 검색처리함수
        /// </summary>        
        public bool DoFind(bool bSeachBtn = false)
        {
            string code, name;
            string sCode = string.Empty;

            // 검색(1) : 코드값이 있는지 여부부터 판단

            if (txtCode.Text != string.Empty )
            {
                // A code already set means the box holds a valid pick. Enter returns true so the
                // key handler can move on, while the search button falls through and searches
                // again with an empty search text.
                if (bSeachBtn)
                {
                    //다른 처리 없음
                }
                else
                {
                    // Checks the physical key state, so a Tab press or a direct call does not
                    // raise ReTryEnterKeyDown.
                    if (Keyboard.IsKeyDown(Key.Return))
                    {
                        if (this.ReTryEnterKeyDown != null)
                        {
                            this.ReTryEnterKeyDown(this, 0);
                        }
                    }
                    return true;
                }                
            }
            else
            {
                // The search text comes from whichever name box is visible.
                if (this.m_isShowDetail == false)
                {
                    sCode = txtName.Text;
                }
                else
                {
                    sCode = txtNameSub.Text;
                }
            }

            if (isSearchProduct)
            {
                m_intfFindBox = new ProductTable.DataFind();

                var ProductFindWindow_QuickParams = new ProductFindWindow_Quick.Params(sCode);
                ProductFindWindow_QuickParams.Ccode = ccode;
                ProductFindWindow_QuickParams.IsGetByBarCode = isGetByBarcode;
                ProductFindWindow_QuickParams.BizMode = bizmode;
                ProductFindWindow_QuickParams.Scode = scode;

                // The call type string depends on the PC setting (default "0") and on whether
                // bizmode is SALE, giving four combinations.
                if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                {
                    if (bizmode == BizMode.SALE)
                    {
                        ProductFindWindow_QuickParams.sCallType = "12|0|0|";
                    }
                    else
                    {
                        ProductFindWindow_QuickParams.sCallType = "13|0|0|";
                    }
                }
                else
                {
                    if (bizmode == BizMode.SALE)
                    {
                        ProductFindWindow_QuickParams.sCallType = "14|0|0|";
                    }
                    else
                    {
                        ProductFindWindow_QuickParams.sCallType = "15|0|0|";
                    }
                }

                // 내부대상의 자료필터가 존재하는지여부
                bool isProductGetCustomer = false;

                new J3Main.DbObject.ProductTable.DataFind();

                // Shows the quick product window owned by this control's window; only the first
                // returned row is used.
                DataTable dt_PosSearch = TableBase.ShowMuitiFindWindow_Quick(m_intfFindBox, ProductFindWindow_QuickParams, Window.GetWindow(this), out isProductGetCustomer, true);

                if (dt_PosSearch != null && dt_PosSearch.Rows.Count > 0)
                {
                    string code1 = dt_PosSearch.Rows[0]["code1"].ToString();
                    // Writing the code before the name means the name assignment below raises
                    // txtName_TextChanged with a code present, which clears both code boxes and
                    // the result row.
                    this.txtCode.Text = dt_PosSearch.Rows[0]["code"].ToString();
                    this.txtCode1.Text = string.Format("{0}", code1);
                    this.txtName.Text = dt_PosSearch.Rows[0]["name"].ToString();
                    this.txtNameSub.Text = FindDetail_Main(dt_PosSearch.Rows[0]["code"].ToString(), dt_PosSearch.Rows[0]["name"].ToString());
                    // Set after the name change, so the TextChanged handler does not null it.
                    this.ResultDataRow = dt_PosSearch.Rows[0];
                    m_lastFindName = dt_PosSearch.Rows[0]["name"].ToString();
                    m_lastFindCode = dt_PosSearch.Rows[0]["code"].ToString();

                    string codeTemp = "";
                    string nameTemp = "";
                    m_intfFindBox.SetFindedData(out codeTemp, out nameTemp, ResultDataRow);

                    // Written again because the txtName assignment above, with a code already in
                    // place, let txtName_TextChanged clear both code boxes.
                    this.txtCode.Text = dt_PosSearch.Rows[0]["code"].ToString();
                    this.txtCode1.Text = string.Format("{0}", code1);

                    if (this.AfterFind != null)
                    {
                        this.AfterFind(this, true);
                    }
                }


                // The product path returns true whether or not a row was picked, so the key
                // handler still moves focus.
                return true;
            }
            else
            {

                if (Finding(sCode, out code, out name))
                {
                    ResultMutiCode = "";
                    // Example: three rows picked. The name of the first row gets Str04418, then
                    // "2", then Str03460 appended, counting the rows after the first.
                    if (ResultDataTable_Real.Rows.Count > 1)
                    {
                        int ij = 0;
                        ij = ResultDataTable_Real.Rows.Count;
                        ij = ij - 1;
                        name = name + J3Main.Properties.Resources.Str04418 + ij.ToString() + J3Main.Properties.Resources.Str03460;

                    }
                    // Cleared before the name is written so txtName_TextChanged returns early
                    // instead of dropping the fresh result.
                    txtCode.Text = string.Empty; // 텍스트값 강제설정후 텍스트값 변경 이벤트가 발생하므로 이펙트 없는 처리를 한다.
                    txtName.Text = name;

                    if (ResultDataTable_Real.Rows.Count > 1)
                    {
                        // For several rows the detail box shows the same combined name, not a
                        // Bankbook detail.
                        txtNameSub.Text = name;
                    }
                    else
                    {
                        txtNameSub.Text = FindDetail_Main(code, name);
                    }

                    if (ResultDataTable_Real.Rows.Count > 1)
                    {
                        // Builds the list for all picked rows; a single-row pick leaves
                        // ResultMutiCode empty, as set above.
                        SetMutiCode();
                    }
                    txtCode.Text = code;
                    txtCode1.Text = FindCode1_Main(code);
                    m_lastFindName = name;
                    m_lastFindCode = code;

                    if (AfterFind != null)
                    {
                        AfterFind(this, true);
                    }
                }
                else
                {
                    // Focus goes back to the visible box, and false tells the key handler not to
                    // move on.
                    if (!m_isShowDetail)
                        txtName.Focus();
                    else
                        txtNameSub.Focus();
                    return false;

                }

                // With several rows, ResultDataTable has more than one row, so the box turns
                // LawnGreen and txtCode1 is hidden; one row gives white.
                SetMutiTextBox();
            }

            return true;
        }

        /// <summary>
        /// [비공개] 아이템을 찾는 절차 : 조회하기
        /// </summary>
        bool Finding(string _findText, out string _code, out string _name)
        {
            // Reset first, so a cancelled or empty search leaves no stale row count.
            ResultDataTable_Real = null;
            _code = string.Empty;
            _name = string.Empty;

            if (m_isFinding)
            {
                // A search already in progress makes this call fail instead of opening a second
                // dialog.
                return false;
            }
            try
            {
                m_isFinding = true;
                if (m_intfFindBox == null) { return false; }
                if (Parms == null)
                {
                    // Created from the finder only once and then kept, together with any settings
                    // the host placed on it.
                    Parms = m_intfFindBox.GetFindParams();
                }
                Parms.FindText = _findText;
                // An empty list leaves whatever Parms.ResultMutiCode an earlier search stored.
                if (ResultMutiCode != string.Empty)
                {
                    Parms.ResultMutiCode = ResultMutiCode;
                }
                ResultDataTable = ShowFindWindow(Parms);
                if (ResultDataTable == null || ResultDataTable.Rows.Count == 0)
                {
                    ResultDataRow = null;
                    return false;
                }
                // The copy survives when txtName_TextChanged or SetTextCode nulls ResultDataTable,
                // and holds the row count for the multi-row display.
                ResultDataTable_Real = ResultDataTable.Copy();
                ResultDataRow = ResultDataTable.Rows[0];
                // The finder turns the first row into the code and name shown in the box.
                m_intfFindBox.SetFindedData(out _code, out _name, ResultDataRow);
                return true;
            }
            finally
            {
                // Cleared in finally, so an exception from the dialog does not leave the box
                // refusing every later search.
                m_isFinding = false;
            }
        }

        /// <summary>
        /// [비공개] 찾기 창 보여주기
        /// </summary>
        private DataTable ShowFindWindow(FindWindowParamsBase _parms)
        {
            // The window must implement IFindWindow to hand back rows. Otherwise a message is
            // shown and null is returned, which Finding treats as no result.
            Window window = m_intfFindBox.GetFindWindow(_parms);
            window.Owner = m_parentWindow;
            IFindWindow resultInterface = window as IFindWindow;
            if (resultInterface == null)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str03965);
                return null;
            }
            bool? result = window.ShowDialog();
            // Cancel or closing the dialog gives false or null, and both count as no result.
            if (result != true)
            {
                return null;
            }
            return resultInterface.GetResultTable();
        }

        /// <summary>
        /// [공개메서드] 본 컨트롤에 포커스 주기
        /// </summary>
        public bool Focus()
        {
            // Hides UIElement.Focus for calls typed as FindBox and focuses whichever name box is
            // visible.
            if (!m_isShowDetail)
            {
                return this.txtName.Focus();
            }
            else
            {
                return this.txtNameSub.Focus();
            }
        }

        /// <summary>
        /// [공개메서드] 텍스트와 코드 유효값 지워버리기
        /// </summary>
        public void ClearTextAndCode()
        {
            // Nothing happens when both code and name are already empty. ResultDataTable_Real and
            // ResultMutiCode are left as they are.
            if (DesignerProperties.GetIsInDesignMode(this) || (txtCode.Text == string.Empty && txtName.Text == string.Empty))
            {
                return;
            }
            // Code first, so the name change does not run the TextChanged clearing again.
            txtCode.Text = string.Empty;
            txtCode1.Text = string.Empty;
            txtName.Text = string.Empty;
            txtNameSub.Text = string.Empty;
            m_lastFindName = string.Empty;
            m_lastFindCode = string.Empty;
            ResultDataRow = null;
            ResultDataTable = null;
        }

        /// <summary>
        /// [비공개] 결과값의 갯수에 따른 표현 부분
        /// </summary>
        private void SetMutiTextBox()
        {
            // White with txtCode1 shown (unless hidden) when at most one row is involved.
            // LawnGreen with txtCode1 collapsed when the current table has several rows, or when
            // the kept copy has several rows and a code is still set. Example: the user edits a
            // three-row pick, the code becomes empty and the box turns white again.
            if (ResultDataTable == null || ResultDataTable.Rows.Count == 1)
            {
                if (ResultDataTable_Real == null || ResultDataTable_Real.Rows.Count == 1)
                {
                    if (m_isHideCode == false)
                    {
                        txtCode1.Visibility = Visibility.Visible;
                    }

                    if (!m_isShowDetail)
                        txtName.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                    else
                        txtNameSub.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                }
                else
                {
                    if (txtCode.Text == "")
                    {
                        ResultMutiCode = "";
                        if (m_isHideCode == false)
                        {
                            txtCode1.Visibility = Visibility.Visible;
                        }

                        if (!m_isShowDetail)
                            txtName.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                        else
                            txtNameSub.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                    }
                    else
                    {
                        txtCode1.Visibility = Visibility.Collapsed;
                        if (!m_isShowDetail)
                            txtName.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LawnGreen);
                        else
                            txtNameSub.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LawnGreen); 
                    }
                }
                
            }
            else
            {
                txtCode1.Visibility = Visibility.Collapsed;
                if (!m_isShowDetail) txtName.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LawnGreen);
                else txtNameSub.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LawnGreen);
            }
        }

        private void SetMutiCode()
        {
            string sFindCode = string.Empty;
            // Example: codes 5, 8 and 12 give " in (5,8,12)"; values are joined as text without
            // quotes.
            for (int i = 0, il = ResultDataTable_Real.Rows.Count; i < il; i++)
            {
                if (i == il - 1)
                {
                    sFindCode = sFindCode + string.Format("{0}", ResultDataTable_Real.Rows[i][ResultMutiCodeColumnName].ToString());
                }
                else
                {
                    sFindCode = sFindCode + string.Format("{0},", ResultDataTable_Real.Rows[i][ResultMutiCodeColumnName].ToString());
                }
            }

            sFindCode = " in (" + sFindCode + ")";

            ResultMutiCode = sFindCode;
        }

        /// <summary>
        /// Customers and Product look up code1 in their tables; every other type shows the code
        /// itself in txtCode1.
        /// </summary>
        private string FindCode1_Main(string _sCode)
        {
            string rtnVal = string.Empty;

            switch (this.FindTypes)
            {
                case FindBoxFindType.Customers:
                    rtnVal = FindCode1_Det(_sCode, "customers");
                    break;
                case FindBoxFindType.Product:
                    rtnVal = FindCode1_Det(_sCode, "product_m");
                    break;
                default:
                    rtnVal = _sCode;
                    break;
            }

            return rtnVal;
        }

        private string FindCode1_Det(string _sCode, string _sTableName)
        {
            string rtnVal = _sCode;
            string sSql = string.Empty;
            DataTable dt = null;
            long codeValue;

            // Only codes that parse as long are looked up, and the parsed value is what enters the
            // query. When no row matches, the input code is returned.
            if (_sCode != "" && _sCode != null && long.TryParse(_sCode, out codeValue))
            {
                sSql = "select code1 from " + _sTableName + " where code = " + codeValue.ToString();
                dt = GVar.Db.GetDataTable(sSql, true, false);
                if (dt != null && dt.Rows.Count > 0)
                {
                    rtnVal = dt.Rows[0]["code1"].ToString();
                }
            }

            return rtnVal;
        }

        public void SelectAll()
        {
            txtName.SelectAll();
        }

        private void ShowEditWindow(int _code)
        {
            // Zero also covers an empty code, because the caller passes 0 as the default.
            if (_code == 0)
            {
                return;
            }
            // Only customers have an edit window here. The business mode comes from Parms when it
            // is CustomersFindWindow.Params, otherwise BOTH.
            if (this.FindTypes == FindBoxFindType.Customers)
            {
                var parms = this.Parms as CustomersFindWindow.Params;
                var bizMode = (parms == null) ? BizMode.BOTH : parms.BizMode;
                var window = new CustomersSaveWindow(SaveMode.EDIT, false) { Code = _code.ToString(), Owner = m_parentWindow, BizType = bizMode };
                window.ShowDialog();
            }
        }

        private void txtName_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_isRigtClick = true;
        }

        /// <summary>
        /// Only Bankbook yields text; every other type returns an empty string for the detail box.
        /// </summary>
        private string FindDetail_Main(string _sCode, string _sName)
        {
            string rtnVal = string.Empty;
            string val1 = string.Empty;

            if (this.FindTypes == FindBoxFindType.Bankbook)
            {
                // FindField_Val falls back to the code itself when nothing is found, so val1 is
                // empty only for an empty code. Example: code "7" with no bankbook row gives
                // "name(7)".
                val1 = FindField_Val(_sCode, "bankbook", "nidx", "acntnumber");

                if (!string.IsNullOrEmpty(val1))
                {
                    rtnVal = _sName + "(" + val1 + ")";
                }
                else
                {
                    rtnVal = _sName;
                }

            }

            return rtnVal;
        }

        /// <summary>
        /// Reads one column of the first row whose key column equals the numeric code. A
        /// non-numeric code or a missing row returns the code unchanged.
        /// </summary>
        private string FindField_Val(string _sCode, string _sTableName, string _sCodeNm, string _sValue)
        {
            string rtnVal = _sCode;
            string sSql = string.Empty;
            DataTable dt = null;
            long codeValue;

            if (_sCode != "" && _sCode != null && long.TryParse(_sCode, out codeValue))
            {
                sSql = "select " + _sValue + " from " + _sTableName + " where " + _sCodeNm + " = " + codeValue.ToString();
                dt = GVar.Db.GetDataTable(sSql, true, false);
                if (dt != null && dt.Rows.Count > 0)
                {
                    rtnVal = dt.Rows[0][_sValue].ToString();
                }
            }

            return rtnVal;
        }
    }

}
