/*
 * Wires the main window's menu, toolbar and logo to the application's screens. Most menu handlers
 * build a new screen object and hand it to MdiChildShow; a few open modal dialogs owned by the
 * main window, and some first ask for confirmation or call CloseAllWindows and stop if that
 * returns false. Toolbar buttons don't open screens themselves: they find the menu item whose name
 * matches theirs and raise its Click event, so each screen has one handler. Settings read from
 * GVar.ConfigPC, GVar.ConfigDB and per-user configuration choose between alternative screens and
 * menu items. The m_isForceExit field is reset by the options handler and set by the other-login
 * handler just before the window closes.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Input;
using System.Media;
using DevExpress.Xpf.Docking;

using Microsoft.Win32;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using J3Main.Modules;
using MjLib.DB;

namespace J3Main
{
  /// <summary>
  /// MainWindow.xaml에 대한 상호 작용 논리
  /// </summary>
  public partial class MainWindow : Window
  {
    #region DockPanel_MouseLeftButtonDown : 도크 왼쪽 상단 로고 선택시
    /// <summary>
    /// Lets the user replace the logo at the top left of the dock after confirming. The chosen file
    /// path is saved in m_cfgForm and only then is LoadUserLogoImage called, so the save comes
    /// before the reload.
    /// </summary>
    private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // A No answer returns before any file dialog is shown, so neither the saved path nor the
      // current logo changes.
      if (MsgBox.ShowYesNo(Properties.Resources.Str06538 + "\n\n" +
                            Properties.Resources.Str06539 + "\n" +
                            Properties.Resources.Str06542) == MessageBoxResult.No)
        return;
      //
      OpenFileDialog openFileDialog = new OpenFileDialog();
      // DefaultExt is the extension the dialog adds when the user types a file name without one.
      openFileDialog.DefaultExt = ".png"; // Default file extension 
      // Filter entries come in label|pattern pairs. The first entry joins the four image patterns
      // and is the one selected when the dialog opens. The last entry lets the user pick any file,
      // so the saved path is not guaranteed to be an image.
      openFileDialog.Filter = "Images |*.jpg; *.gif; *.bmp; *.png;|JPEG |*.jpg|GIF |*.gif|BMP |*.bmp|PNG |*.png|All files|*.*";

      // Show open file dialog box 
      bool? result = openFileDialog.ShowDialog(this);

      // Process open file dialog box results 
      if (result == true)
      {
        // Reached only when ShowDialog returns true. A cancelled dialog returns false, and a null
        // result is treated the same way. The path is saved under the key "메인창_아이콘경로", which
        // LoadUserLogoImage is called right after.
        m_cfgForm.SetValue("메인창_아이콘경로", openFileDialog.FileName);
        LoadUserLogoImage();
      }
    }
    #endregion DockPanel_MouseLeftButtonDown : 도크 왼쪽 상단 로고 선택시

    #region SaveWindowHandler : UI_WindowSAVE, SaveMode _saveMode
    /// <summary>
    /// 윈도우 저장시
    /// </summary>
    /// <param name="_code">업무코드</param>
    /// <param name="_saveMode">저장모드(저장,삭제,개별입력저장)</param>
    private void SaveWindowHandler(string _code, SaveMode _saveMode)
    {
      // Both parameters are ignored: every save, delete or single-entry save reported by a screen
      // rebuilds the toolbar menu in the same way.
      LoadToolbarMenu();

      // Refresh regenerates the toolbar's items view, so items rebuilt by LoadToolbarMenu appear
      // without recreating the toolbar.
      mainToolBar.Items.Refresh();
    }
    #endregion SaveWindowHandler : UI_WindowSAVE, SaveMode _saveMode

    #region MainToolBarItem_Click : 메인폼 툴바아이템 버튼 클릭이벤트
    /// <summary>
    /// 메인폼 툴바아이템 버튼 클릭이벤트
    /// </summary>
    private void MainToolBarItem_Click(object sender, RoutedEventArgs e)
    {
      //early exit
      if (!(sender is Button))
        return;

      //
      Button barButton = sender as Button;

      //
      MenuItem findItem = this.FindName(barButton.Name.Remove(0, 3)) as MenuItem;
      // The menu item's name is the button's name without its first three characters. For example,
      // a button named "btnmnuSaleSave" maps to "mnuSaleSave". Button names shorter than three
      // characters make String.Remove throw. A null result means no element has that name, or the
      // element with that name is not a MenuItem; either way the click does nothing.
      if (findItem == null)
        return;

      // Raising MenuItem.ClickEvent on the found item runs the same Click handler the menu uses,
      // so toolbar and menu open screens through one code path.
      findItem.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
    }
    #endregion MainToolBarItem_Click : 메인폼 툴바아이템 버튼 클릭이벤트

    #region 매매마스터 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 매매마스터 메뉴
    #region mnuOfficeManage_Click : 사업자 관리
    /// <summary>
    /// 사업자 관리
    /// </summary>
    private void mnuOfficeManage_Click(object sender, RoutedEventArgs e)
    {
      // A new screen instance is built on every click and passed to MdiChildShow, which decides
      // how it is docked or displayed. Most handlers below follow this same two-step pattern.
      MdiChildCommon openControl = new OfficesManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuOfficeManage_Click : 사업자 관리

    #region mnuOfficeManageUC_Click : 사업자 관리
    /// <summary>
    /// 사업자 관리
    /// </summary>
    private void mnuOfficeXOfficeManageUC_Click(object sender, RoutedEventArgs e)
    {

    }
    #endregion mnuOfficeManageUC_Click : 사업자 관리

    #region mnuEmployeeManage_Click : 자사직원 관리
    /// <summary>
    /// 자사직원 관리
    /// </summary>
    private void mnuEmployeeManage_Click(object sender, RoutedEventArgs e)
    {
      // The only screen in this file whose constructor receives the window's dockManager.
      MdiChildCommon openControl = new EmployeesManageUC(this.dockManager);
      MdiChildShow(openControl);
    }
    #endregion mnuEmployeeManage_Click : 자사직원 관리

    #region mnuOfficeXProdct_Click : 사업자별 품목 관리
    /// <summary>
    /// 사업자별 품목 관리
    /// </summary>
    private void mnuOfficeXProdct_Click(object sender, RoutedEventArgs e)
    {
      // Same build-and-show pattern as the other master-data screens; the constructor takes no
      // arguments.
      MdiChildCommon openControl = new OfficeXProductUC();
      MdiChildShow(openControl);
    }
    #endregion mnuOfficeXProdct_Click : 사업자별 품목 관리

    #region mnuOfficeXProdctCategory_Click : 사업자별 품목 카테고리 관리
    /// <summary>
    /// 사업자별 품목 카테고리 관리
    /// </summary>
    private void mnuOfficeXProdctCategory_Click(object sender, RoutedEventArgs e)
    {
      // Opens the category-level counterpart of the per-office product screen above.
      MdiChildCommon openControl = new OfficeXProductCategoryUC();
      MdiChildShow(openControl);
    }
    #endregion mnuOfficeXProdctCategory_Click : 사업자별 품목 카테고리 관리

    #region mnuStoreHouseManage_Click : 창고 관리
    /// <summary>
    /// 창고 관리
    /// </summary>
    private void mnuStoreHouseManage_Click(object sender, RoutedEventArgs e)
    {
      // The warehouse screen is built without arguments and shown through MdiChildShow.
      MdiChildCommon openControl = new StoreHouseManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStoreHouseManage_Click : 창고 관리

    #region mnuCustomerManage_Click : 거래처 관리
    /// <summary>
    /// 거래처 관리
    /// </summary>
    private void mnuCustomerManage_Click(object sender, RoutedEventArgs e)
    {
      // Opens the customer management screen with its parameterless constructor.
      MdiChildCommon openControl = new CustomersManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuCustomerManage_Click : 거래처 관리

    #region CustomersManage2UC_Click : 거래처 관리(통합형)
    /// <summary>
    /// 거래처 관리(통합형)
    /// </summary>
    private void CustomersManage2UC_Click(object sender, RoutedEventArgs e)
    {
      // Builds the same control type with the same parameterless constructor as
      // mnuCustomerManage_Click, so both menu entries open identical screens.
      MdiChildCommon openControl = new CustomersManageUC(); // the integrated customer screen (매입/매출/통합 chosen in the screen)
      MdiChildShow(openControl);
    }
    #endregion CustomersManage2UC_Click : 거래처 관리(통합형)

    #region mnuCustomerXProdct_Click : 거래처별 품목 관리
    /// <summary>
    /// 거래처별 품목 관리
    /// </summary>
    private void mnuCustomerXProdct_Click(object sender, RoutedEventArgs e)
    {
      // Per-customer product screen; the category and product-name variants follow in the next two
      // handlers.
      MdiChildCommon openControl = new CustomerXProductUC();
      MdiChildShow(openControl);
    }
    #endregion mnuCustomerXProdct_Click : 거래처별 품목 관리

    #region mnuCustomerXProdctPname_Click : 거래처별 품목관리(제품단위)
    /// <summary>
    /// 거래처별 품목관리(제품단위)
    /// </summary>
    private void mnuCustomerXProdctPname_Click(object sender, RoutedEventArgs e)
    {
      // Product-name variant of the per-customer product screen.
      MdiChildCommon openControl = new CustomerXProductPnameUC();
      MdiChildShow(openControl);
    }
    #endregion mnuCustomerXProdctPname_Click : 거래처별 품목관리(제품단위)

    #region mnuCustomerXProdctCategory_Click : 거래처별 품목 카테고리 관리
    /// <summary>
    /// 거래처별 품목 카테고리 관리
    /// </summary>
    private void mnuCustomerXProdctCategory_Click(object sender, RoutedEventArgs e)
    {
      // Category variant of the per-customer product screen.
      MdiChildCommon openControl = new CustomerXProductCategoryUC();
      MdiChildShow(openControl);
    }
    #endregion mnuCustomerXProductCategory_Click : 거래처별 품목 카테고리 관리

    #region mnuProdManage_Click : 품목 관리
    /// <summary>
    /// 품목 관리
    /// </summary>
    private void mnuProdManage_Click(object sender, RoutedEventArgs e)
    {
      // The variable is typed as ProductManageUC rather than MdiChildCommon. MdiChildShow accepts
      // it the same way as the other screens.
      ProductManageUC openControl = new ProductManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuProdManage_Click : 품목 관리

    #region mnuProdQuick_Click : 품목 관리(퀵)
    /// <summary>
    /// 품목 관리(퀵)
    /// </summary>
    private void mnuProdQuick_Click(object sender, RoutedEventArgs e)
    {
      // Although named a window, the quick product screen is passed to MdiChildShow like the user
      // controls rather than shown as a dialog. Its constructor receives null.
      ProductQuickWindow win = new ProductQuickWindow(null);
      MdiChildShow(win);
    }
    #endregion mnuProdQuick_Click : 품목 관리(퀵)

    #region mnuMultiPriceManage_Click : 가격 관리
    /// <summary>
    /// 가격 관리
    /// </summary>
    private void mnuMultiPriceManage_Click(object sender, RoutedEventArgs e)
    {
      // Multi-price screen with a parameterless constructor.
      MultiPriceManageUC openControl = new MultiPriceManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuMultiPriceManage_Click : 가격 관리

    #region mnuEventPriceManage_Click : 이벤트 가격 관리
    /// <summary>
    /// 이벤트 가격 관리
    /// </summary>
    private void mnuEventPriceManage_Click(object sender, RoutedEventArgs e)
    {
      // Event price screen with a parameterless constructor.
      EventPriceManageUC openControl = new EventPriceManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuEventPriceManage_Click : 이벤트 가격 관리

    #region mnuProductCategoryDcManage_Click : 품목분류 DC 관리
    /// <summary>
    /// 품목분류 DC 관리
    /// </summary>
    private void mnuProductCategoryDcManage_Click(object sender, RoutedEventArgs e)
    {
      // Per-category discount screen, managed one item at a time; the bulk-change dialog is opened
      // by the next handler.
      ProductCategoryDcManageUC openControl = new ProductCategoryDcManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuProductCategoryDcManage_Click : 품목분류 DC 관리

    #region mnuChangeCateDCWindow_Click : 품목분류 DC 일괄변경
    /// <summary>
    /// 품목분류 DC 일괄변경
    /// </summary>
    private void mnuChangeCateDCWindow_Click(object sender, RoutedEventArgs e)
    {
      // The bulk change needs two gates in order. First the user must confirm. Then every open
      // screen must close. If the user answers No, or CloseAllWindows returns false, nothing is
      // opened.
      if (MsgBox.ShowYesNo(Properties.Resources.Str11081 + "\n\n" +
                            Properties.Resources.Str06547) == MessageBoxResult.No)
        return;

      // 모든 UC를 닫은 후 실행
      if (!CloseAllWindows())
        return;

      // The dialog is modal and owned by the main window. This handler doesn't read its result and
      // refreshes nothing afterwards.
      ChangeCateDCWindow win = new ChangeCateDCWindow();
      win.Owner = this;
      win.ShowDialog();
    }
    #endregion mnuChangeCateDCWindow_Click : 품목분류 DC 일괄변경

    #region mnuSpecialpriceBuyingManage_Click : 매입 특판 관리
    /// <summary>
    /// 매입 특판 관리
    /// </summary>
    private void mnuSpecialpriceBuyingManage_Click(object sender, RoutedEventArgs e)
    {
      // BizMode.BUY selects the purchase side. The next handler opens the same control type with
      // BizMode.SALE for the sales side.
      MdiChildCommon openControl = new SpecialpriceManageUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialpriceBuyingManage_Click : 매입 특판 관리

    #region mnuSpecialpriceSellingManage_Click : 매출 특판 관리
    /// <summary>
    /// 매출 특판 관리
    /// </summary>
    private void mnuSpecialpriceSellingManage_Click(object sender, RoutedEventArgs e)
    {
      // Sales-side instance of the special-price screen.
      MdiChildCommon openControl = new SpecialpriceManageUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialpriceSellingManage_Click : 매출 특판 관리

    #region mnuPriceFluctuation_Click : 매출 단가 비교 관리
    /// <summary>
    /// 매출 단가 비교 관리
    /// </summary>
    private void mnuPriceFluctuation_Click(object sender, RoutedEventArgs e)
    {
      // Unlike most handlers, this opens a separate modal window rather than a docked screen. The
      // numeric constructor arguments are passed through as they stand.
      Window win = new PriceFluctuationWindow(BizMode.SALE, 0, 0, 2);
      // Owner is set to this window's own Owner, not to this window as the other dialogs in this
      // file do.
      win.Owner = this.Owner;
      // The handler is attached before ShowDialog because ShowDialog blocks until the window
      // closes. Running on Loaded lets the position be corrected once the window has been laid out
      // and is about to appear.
      win.Loaded += (s, args) =>
      {
        AdjustWindowPosition(win); // 창 위치를 조정하는 함수 호출
      };
      // Blocks until the price-comparison window is closed.
      win.ShowDialog();
    }
    #endregion mnuPriceFluctuation_Click : 매출 단가_비교 관리

    /// <summary>
    /// Moves a window so it lies inside SystemParameters.WorkArea, the primary screen's area
    /// without the taskbar. Only Left and Top change; the size never does.
    /// </summary>
    private void AdjustWindowPosition(Window win)
    {
      // 현재 모니터 작업 영역을 가져옵니다.
      System.Windows.Rect workingArea = SystemParameters.WorkArea;

      // 창의 왼쪽과 위쪽 좌표를 작업 영역 내로 조정합니다.
      double width = win.Left + win.Width;
      // The right and bottom edges are computed once, before any clamping. The right-edge and
      // bottom-edge checks therefore use the original Left and Top, and they run after the left
      // and top checks, so they win when both apply.
      double height = win.Top + win.Height;

      // Worked example in a 0–1920 area: Left -50 becomes 0. A window that is too wide then gets
      // pushed back out. With Left -50 and Width 2000, the stored right edge is 1950, which is
      // more than 1920, so Left ends at -80.
      if (win.Left < workingArea.Left) 
            win.Left = workingArea.Left; // 좌측
      
      // Clamps the top edge the same way the left edge is clamped.
      if (win.Top < workingArea.Top)
          win.Top = workingArea.Top; // 상단
      
      // Worked example in a 0–1920 area: Left 1800 and Width 400 give a right edge of 2200, which
      // is more than 1920, so Left becomes 1920 - 400 = 1520.
      if (width > workingArea.Right)
          win.Left = workingArea.Right - win.Width; // 우측
      
      // Aligns the bottom edge with the work area's bottom when the window would extend past it.
      if (height > workingArea.Bottom)
          win.Top = workingArea.Bottom - win.Height; // 하단
    }

    #region mnuSpecialpriceProdBuyingManage_Click : 매입 특판 품목 관리
    /// <summary>
    /// 매입 특판 품목 관리
    /// </summary>
    private void mnuSpecialpriceProductBuyingManage_Click(object sender, RoutedEventArgs e)
    {
      // Purchase-side special-price product screen; the sales-side handler below differs only in
      // BizMode.
      MdiChildCommon openControl = new SpecialpriceProductManageUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialpriceProdBuyingManage_Click : 매입 특판 품목 관리

    #region mnuSpecialpriceProdSellingManage_Click : 매출 특판 품목 관리
    /// <summary>
    /// 매출 특판 품목 관리
    /// </summary>
    private void mnuSpecialpriceProductSellingManage_Click(object sender, RoutedEventArgs e)
    {
      // Sales-side instance of the special-price product screen.
      MdiChildCommon openControl = new SpecialpriceProductManageUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialpriceProdSellingManage_Click : 매출 특판 품목 관리

    #region mnuSpecialPriceReportBuyingManage_Click : 매입 특판 리포트
    /// <summary>
    /// 매입 특판 리포트
    /// </summary>
    private void mnuSpecialPriceReportBuyingManage_Click(object sender, RoutedEventArgs e)
    {
      // Special-price report, purchase side.
      MdiChildCommon openControl = new SpecialPriceReportUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialPriceReportBuyingManage_Click : 매입 특판 리포트

    #region mnuSpecialPriceReportSellingManage_Click : 매출 특판 리포트
    /// <summary>
    /// 매출 특판 리포트
    /// </summary>
    private void mnuSpecialPriceReportSellingManage_Click(object sender, RoutedEventArgs e)
    {
      // Special-price report, sales side.
      MdiChildCommon openControl = new SpecialPriceReportUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialPriceReportBuyingManage_Click : 매출 특판 리포트

    #region mnuSpecialDcBuyingManage_Click : 매입 특판 DC 관리
    /// <summary>
    /// 매입 특판 DC 관리
    /// </summary>
    private void mnuSpecialDcBuyingManage_Click(object sender, RoutedEventArgs e)
    {
      // Special-discount screen, purchase side.
      MdiChildCommon openControl = new SpecialDcManageUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialDcBuyingManage_Click : 매입 특판 DC 관리

    #region mnuSpecialDcSellingManage_Click : 매출 특판 DC 관리
    /// <summary>
    /// 매출 특판 DC 관리
    /// </summary>
    private void mnuSpecialDcSellingManage_Click(object sender, RoutedEventArgs e)
    {
      // Special-discount screen, sales side.
      MdiChildCommon openControl = new SpecialDcManageUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialDcSellingManage_Click : 매출 특판 DC 관리

    #region mnuSpecialDcProductBuyingManage_Click : 매입 특판 DC 품목 관리
    /// <summary>
    /// 매입 특판 DC 품목 관리
    /// </summary>
    private void mnuSpecialDcProductBuyingManage_Click(object sender, RoutedEventArgs e)
    {
      // Special-discount product screen, purchase side.
      MdiChildCommon openControl = new SpecialDcProductManageUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialDcProductBuyingManage_Click : 매입 특판 DC 품목 관리

    #region mnuSpecialDcProductSellingManage_Click : 매출 특판 DC 품목 관리
    /// <summary>
    /// 매출 특판 DC 품목 관리
    /// </summary>
    private void mnuSpecialDcProductSellingManage_Click(object sender, RoutedEventArgs e)
    {
      // Special-discount product screen, sales side.
      MdiChildCommon openControl = new SpecialDcProductManageUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialDcProductSellingManage_Click : 매출 특판 DC 품목 관리

    #region mnuSpecialDcReportoBuyingManage_Click : 매입 특판 DC 리포트
    /// <summary>
    /// 매입 특판 DC 리포트
    /// </summary>
    private void mnuSpecialDcReportBuyingManage_Click(object sender, RoutedEventArgs e)
    {
      // Special-discount report, purchase side.
      MdiChildCommon openControl = new SpecialDcReportUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialDcReportoBuyingManage_Click : 매입 특판 DC 리포트

    #region mnuSpecialDcReportSellingManage_Click : 매출 특판 DC 리포트
    /// <summary>
    /// 매출 특판 DC 리포트
    /// </summary>
    private void mnuSpecialDcReportSellingManage_Click(object sender, RoutedEventArgs e)
    {
      // Special-discount report, sales side.
      MdiChildCommon openControl = new SpecialDcReportUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSpecialDcReportSellingManage_Click : 매출 특판 DC 리포트

    #region mnuCustPriceCondition_Click : 거래처 가격 조건 관리
    /// <summary>
    /// 거래처 가격 조건 관리
    /// </summary>
    private void mnuCustPriceCondition_Click(object sender, RoutedEventArgs e)
    {
      // Customer price-condition screen with a parameterless constructor.
      MdiChildCommon openControl = new CustPriceConditionUC();
      MdiChildShow(openControl);
    }
    #endregion mnuCustPriceCondition_Click : 거래처 가격 조건 관리

    #region mnuAuthoritySetManage_Click : 로그인 권한설정 관리
    /// <summary>
    /// 로그인 권한설정 관리
    /// </summary>
    private void mnuAuthoritySetManage_Click(object sender, RoutedEventArgs e)
    {
      // Login authority settings screen.
      MdiChildCommon openControl = new AuthoritySetManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuAuthoritySetManage_Click : 로그인 권한설정 관리

    #region mnuLoginPasswdChangeWindow_Click : 로그인 암호 변경
    /// <summary>
    /// 로그인 암호 변경
    /// </summary>
    private void mnuLoginPasswdChangeWindow_Click(object sender, RoutedEventArgs e)
    {
      // The password change dialog is modal and owned by the main window. Its result is not read
      // here.
      LoginPasswdChangeWindow win = new LoginPasswdChangeWindow();
      win.Owner = this;
      win.ShowDialog();
    }
    #endregion mnuLoginPasswdChangeWindow_Click : 로그인 암호 변경

    #region mnuBankbookManage_Click : 통장 관리
    /// <summary>
    /// 통장 관리
    /// </summary>
    private void mnuBankbookManage_Click(object sender, RoutedEventArgs e)
    {
      // Bank book screen with a parameterless constructor.
      MdiChildCommon openControl = new BankbookManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuBankbookManage_Click : 통장 관리

    #region mnuCreditCardManage_Click : 신용카드 관리
    /// <summary>
    /// 신용카드 관리
    /// </summary>
    private void mnuCreditCardManage_Click(object sender, RoutedEventArgs e)
    {
      // Credit card screen with a parameterless constructor.
      MdiChildCommon openControl = new CreditCardManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuCreditCardManage_Click : 신용카드 관리

    #region mnuSerialManage_Click : 시리얼 관리
    /// <summary>
    /// 시리얼 관리
    /// </summary>
    private void mnuSerialManage_Click(object sender, RoutedEventArgs e)
    {
      // The type is written with its full namespace J3Main.SerialAndDate, which isn't among the
      // using directives.
      J3Main.SerialAndDate.SerialManageUC openControl = new J3Main.SerialAndDate.SerialManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuSerialManage_Click : 시리얼 관리

    #region mnuSearchSerial_Click : 시리얼 검색(제조사별)
    /// <summary>
    /// 시리얼 검색(제조사별)
    /// </summary>
    private void mnuSearchSerial_Click(object sender, RoutedEventArgs e)
    {
      // Serial history screen, also taken from the J3Main.SerialAndDate namespace.
      MdiChildCommon openControl = new J3Main.SerialAndDate.SerialHistoryUC();
      MdiChildShow(openControl);
    }
    #endregion mnuSearchSerial_Click : 시리얼 검색(제조사별)

    #region mnuBillnoteManage_Click : 어음 관리
    /// <summary>
    /// 어음 관리
    /// </summary>
    private void mnuBillnoteManage_Click(object sender, RoutedEventArgs e)
    {
      // Bill note screen with a parameterless constructor.
      MdiChildCommon openControl = new BillnoteManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuBillnoteManage_Click : 어음 관리

    #region mnuOptions_Click : 거래처원장 환경설정
    /// <summary>
    /// 거래처원장 환경설정
    /// </summary>
    private void mnuOptions_Click(object sender, RoutedEventArgs e)
    {
      // The flag is cleared before the options dialog opens. A true value afterwards therefore
      // comes from this session, set while the dialog was open, and not from an earlier one.
      m_isForceExit = false;
      OptionsWindow win = new OptionsWindow();
      win.Owner = this;

      // 어플 재시작시 처리
      if (win.ShowDialog() == true)
      {
        // The restart path runs only when the dialog returned true and the flag was set during it.
        if (m_isForceExit)
        {
          // The user is told the application must close before anything is closed.
          MsgBox.ShowInformation(Properties.Resources.Str04592);
          // If any screen refuses to close, the main window stays open even though a restart was
          // requested.
          if (!CloseAllWindows()) return;
          // Closing the main window ends this session. The menu-visibility code below still runs
          // after Close returns.
          this.Close();
        }
      }

      // Runs whatever the dialog result was, so menu visibility follows the current settings even
      // after a cancel. Without the add-on, neither group of menu items is changed here.
      if (GVar.ConfigDB.AddonPlayAuto)
      {
        // The value "0", which is also the default when the key is missing, shows the
        // mnuPlayAuto20 group and hides the mnuPlayAuto group. Any other value does the reverse.
        if (GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
        {
          // One root and two item entries are shown and the other three are collapsed, so only one
          // group is visible at a time.
          this.mnuPlayAuto20ManageRoot.Visibility     = Visibility.Visible;
          this.mnuPlayAuto20OrderManageUC.Visibility  = Visibility.Visible;
          this.mnuPlayAuto20ProductManageUC.Visibility = Visibility.Visible;
          this.mnuPlayAutoManageRoot.Visibility       = Visibility.Collapsed;
          this.mnuPlayAutoProductManageUC.Visibility = Visibility.Collapsed;
          this.mnuPlayAutoOrderManageUC.Visibility = Visibility.Collapsed;
        }
        else
        {
          // The mirror case: the mnuPlayAuto group is shown and the mnuPlayAuto20 group is
          // collapsed.
          mnuPlayAutoManageRoot.Visibility = Visibility.Visible;
          mnuPlayAutoProductManageUC.Visibility = Visibility.Visible;
          mnuPlayAutoOrderManageUC.Visibility = Visibility.Visible;
          mnuPlayAuto20ManageRoot.Visibility = Visibility.Collapsed;
          mnuPlayAuto20OrderManageUC.Visibility = Visibility.Collapsed;
          mnuPlayAuto20ProductManageUC.Visibility = Visibility.Collapsed;
        }
      }
    }
    #endregion mnuOptions_Click : 거래처원장 환경설정
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 매매마스터 메뉴

    #region 거래관리 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 거래관리 메뉴
    #region mnuBuyManage_Click : 매입전표 관리
    /// <summary>
    /// 매입전표 관리
    /// </summary>
    private void mnuBuyManage_Click(object sender, RoutedEventArgs e)
    {
      // 전표등록방식 체크
      if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
      {
        // The PC-level key "매출전표등록방식" is read by the purchase menus as well as the sales menus.
        // With "0" or a missing key, the list-style SaleManageUC opens in purchase mode.
        var openControl = new SaleManageUC(BizMode.BUY);
        MdiChildShow(openControl);
      }
      else {
        // With any other value, both the manage menu and the save menu open the entry screen
        // SaleSaveUC2.
        var openControl = new SaleSaveUC2(BizMode.BUY);
        MdiChildShow(openControl);
      }
    }
    #endregion mnuBuyManage_Click : 매입전표 관리

    #region mnuBuySave_Click : 매입전표 등록
    /// <summary>
    /// 매입전표 등록
    /// </summary>
    private void mnuBuySave_Click(object sender, RoutedEventArgs e)
    {
      // 전표등록방식 체크
      if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
      {
        // Mode "0": the entry screen SaleSaveUC opens in purchase mode.
        var openControl = new SaleSaveUC(BizMode.BUY);
        MdiChildShow(openControl);
      }
      else {
        // Other modes: a fresh SaleSaveUC2 in purchase mode is built first, because it is also
        // what MdiChildClose is given.
        var openControl = new SaleSaveUC2(BizMode.BUY);
        // On the purchase side MdiChildClose is always called with the new instance before showing
        // it. The sales handler calls it only when a user setting asks for it.
        MdiChildClose(openControl);
        // Shows the new purchase entry screen after the close call.
        MdiChildShow(openControl);
      }
    }
    #endregion mnuBuySave_Click : 매입전표 등록

    #region mnuSaleManage_Click : 매출전표 관리
    /// <summary>
    /// 매출전표 관리
    /// </summary>
    private void mnuSaleManage_Click(object sender, RoutedEventArgs e)
    {
      // 매출전표등록방식 체크
      if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
      {
        // Mode "0": the list-style SaleManageUC opens in sales mode.
        var openControl = new SaleManageUC(BizMode.SALE);
        MdiChildShow(openControl);
      }
      else {
        // Other modes: the entry screen SaleSaveUC2 opens in sales mode.
        var openControl = new SaleSaveUC2(BizMode.SALE);
        MdiChildShow(openControl);
      }
    }
    #endregion mnuSaleManage_Click : 매출전표 관리

    #region mnuSaleSave_Click : 매출전표 등록
    /// <summary>
    /// 매출전표 등록
    /// </summary>
    private void mnuSaleSave_Click(object sender, RoutedEventArgs e)
    {
      // 매출전표등록방식 체크
      if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
      {
        // Mode "0": the entry screen SaleSaveUC opens in sales mode.
        var openControl = new SaleSaveUC(BizMode.SALE);
        MdiChildShow(openControl);
      }
      else {
        // The instance is created before the settings check because MdiChildClose needs it.
        var openControl = new SaleSaveUC2(BizMode.SALE);
        // 저장시 이전창 닫기
        if (GMod.GetUserConfig(typeof(SaleSaveUC).Name + "_" + BizMode.SALE, 1).GetValue("새창열때이전창닫기", "False") == "True")
        {
          // The setting key is built from SaleSaveUC's type name, even though SaleSaveUC2 is
          // opened. For example it becomes "SaleSaveUC_SALE", since concatenating the enum uses
          // its name. The comparison is exact: only "True" triggers the close, and the default
          // "False" skips it.
          MdiChildClose(openControl);
        }
        // Shown in both cases, with or without the preceding close.
        MdiChildShow(openControl);
      }
    }
    #endregion mnuSaleSave_Click : 매출전표 등록

    #region mnuBatchSaleDelWebLinkWindow_Click : 웹연동전표 일괄주문상태 변경
    /// <summary>
    /// 웹연동전표 일괄주문상태 변경
    /// </summary>
    private void mnuBatchSaleDelWebLinkWindow_Click(object sender, RoutedEventArgs e)
    {
      // Requires both the web-link add-on and an administrator login. Otherwise the click does
      // nothing and no message is shown.
      if (GVar.ConfigDB.AddonWeblink && GVar.LoginUser.IsAdmin)
      {
        // 모든 UC를 닫은 후 실행
        if (!CloseAllWindows())
          return;

        // Opened only after every screen has closed. The dialog is always created in sales mode
        // and is modal to the main window.
        BatchSaleDelWebLinkWindow win = new BatchSaleDelWebLinkWindow(BizMode.SALE);
        win.Owner = this;
        win.ShowDialog();
      }
    }
    #endregion mnuBatchSaleDelWebLinkWindow_Click : 웹연동전표 일괄주문상태 변경

    #region mnuIxradexDeliveryListManageUC_Click : 부착 출력
    /// <summary>
    /// 부착 출력
    /// </summary>
    private void mnuIxradexDeliveryListManageUC_Click(object sender, RoutedEventArgs e)
    {
      // Label output screen with a parameterless constructor.
      MdiChildCommon openControl = new IxradexDeliveryListManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuIxradexDeliveryListManageUC_Click : 부착 출력

    #region mnuMelsaviaDeliveryListManageUC_Click : 운송장 양식 출력
    /// <summary>
    /// 운송장 양식 출력
    /// </summary>
    private void mnuMelsaviaDeliveryListManageUC_Click(object sender, RoutedEventArgs e)
    {
      // Waybill form output screen with a parameterless constructor.
      MdiChildCommon openControl = new MelsaviaDeliveryListManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuMelsaviaDeliveryListManageUC_Click : 운송장 양식 출력

    #region mnuPaySave_Click : 지출전표(현금매입) - 실매입
    /// <summary>
    /// 지출전표(현금매입) - 실매입
    /// </summary>
    private void mnuPaySave_Click(object sender, RoutedEventArgs e)
    {
      // A null sender marks a call from code rather than from the menu, since menu and toolbar
      // clicks always pass a sender. It then reuses the purchase cash screen found by the tag
      // "RecvPayManageUC_BUY", built from the type name and BizMode.
      if (sender == null)
      {
        // Goes through Application.Current.MainWindow rather than this, which requires the
        // application's main window to be a MainWindow; otherwise the cast throws.
        RecvPayManageUC win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(typeof(RecvPayManageUC).Name+"_"+BizMode.BUY, true) as RecvPayManageUC;
        if (win == null)
        {
          // No open screen was found, so one is created with the arguments -1 and true and shown
          // with the extra MdiChildShow flags.
          win = new RecvPayManageUC(BizMode.BUY, -1, true);
          ((MainWindow)Application.Current.MainWindow).MdiChildShow(win, false, true);
          // Returns right after showing the new screen, so AddAuto is called only on a screen that
          // was already open.
          return;
        }

        // An open screen gets a new entry added through AddAuto instead of a second copy of the
        // screen being opened.
        win.AddAuto();
      }
      else
      {
        // Menu path: a plain purchase-mode screen is opened through the ordinary MdiChildShow
        // overload, and AddAuto isn't called.
        MdiChildCommon openControl = new RecvPayManageUC(BizMode.BUY);
        MdiChildShow(openControl);
      }
    }
    #endregion mnuPaySave_Click : 지출전표(현금매입) - 실매입

    #region mnuRecvSave_Click : 수금전표(현금매출) - 실매출
    /// <summary>
    /// 수금전표(현금매출) - 실매출
    /// </summary>
    private void mnuRecvSave_Click(object sender, RoutedEventArgs e)
    {
      // Sales-side twin of mnuPaySave_Click: a null sender reuses the screen tagged
      // "RecvPayManageUC_SALE" or creates it.
      if (sender == null)
      {
        // Same lookup as the purchase handler, with BizMode.SALE in the tag.
        RecvPayManageUC win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(typeof(RecvPayManageUC).Name + "_" + BizMode.SALE, true) as RecvPayManageUC;
        if (win == null)
        {
          // Created with the same -1 and true arguments as the purchase case, then returned from
          // without calling AddAuto.
          win = new RecvPayManageUC(BizMode.SALE, -1, true);
          ((MainWindow)Application.Current.MainWindow).MdiChildShow(win, false, true);
          // Returns so that a newly created screen doesn't also receive AddAuto.
          return;
        }

        // Adds an entry on the sales cash screen that was already open.
        win.AddAuto();
      }
      else
      {
        // Menu path: a plain sales-mode screen without AddAuto.
        MdiChildCommon openControl = new RecvPayManageUC(BizMode.SALE);
        MdiChildShow(openControl);
      }
    }
    #endregion mnuRecvSave_Click : 수금전표(현금매출) - 실매출
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 거래관리 메뉴

    #region 재고관리 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 재고관리 메뉴
    #region mnuStockBeginManage_Click : 재고 기초 관리
    /// <summary>
    /// 재고 기초 관리
    /// </summary>
    private void mnuStockBeginManage_Click(object sender, RoutedEventArgs e)
    {
      // Opening stock screen with a parameterless constructor.
      MdiChildCommon openControl = new StockBeginManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockBeginManage_Click : 재고 기초 관리

    #region RenlevikStockBeginManageUC_Click : 재고 기초 관리
    /// <summary>
    /// 재고 기초 관리
    /// </summary>
    private void mnuRenlevikStockBeginManage_Click(object sender, RoutedEventArgs e)
    {
      // The handler opens RenlevikStockBeginManage2UC, the "2" variant of the control.
      MdiChildCommon openControl = new RenlevikStockBeginManage2UC();
      MdiChildShow(openControl);
    }
    #endregion RenlevikStockBeginManageUC_Click : 재고 기초 관리
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 재고관리 메뉴

    #region 재고조사 메뉴

    #region mnuClose_Click : 종료
    /// <summary>
    /// 종료
    /// </summary>
    private void mnuClose_Click(object sender, RoutedEventArgs e)
    {
      // Closes the main window, so its closing logic runs the same way as with the title-bar close
      // button.
      Close();
    }
    #endregion mnuClose_Click : 종료

    #region mnuStockCheck_Click : 재고조사 관리
    /// <summary>
    /// 재고조사 관리
    /// </summary>
    private void mnuStockCheck_Click(object sender, RoutedEventArgs e)
    {
      // Stock check screen with a parameterless constructor.
      MdiChildCommon openControl = new StockCheckManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockCheck_Click : 재고조사 관리

    #region mnuStockCheckImport_Click : 재고조사 엑셀가져오기
    /// <summary>
    /// 재고조사 엑셀가져오기
    /// </summary>
    private void mnuStockCheckImport_Click(object sender, RoutedEventArgs e)
    {
      // Stock check import screen with a parameterless constructor.
      MdiChildCommon openControl = new StockCheckImportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockCheckImport_Click : 재고조사 엑셀가져오기

    #region mnuStockMove_Click : 재고이동 관리
    /// <summary>
    /// 재고이동 관리
    /// </summary>
    private void mnuStockMove_Click(object sender, RoutedEventArgs e)
    {
      // Stock move screen with a parameterless constructor.
      MdiChildCommon openControl = new StockMoveManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockMove_Click : 재고이동 관리

    #region mnuBarCodePrintManage_Click : 바코드 출력
    /// <summary>
    /// 바코드 출력
    /// </summary>
    private void mnuBarCodePrintManage_Click(object sender, RoutedEventArgs e)
    {
      // Barcode print screen with a parameterless constructor.
      MdiChildCommon openControl = new BarCodePrintManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuBarCodePrintManage_Click : 바코드 출력

    #region mnuPdaDataSendReceiveWindow_Click : PDA 파일 보내기(PC->PDA)
    /// <summary>
    /// PDA 파일 보내기(PC->PDA)
    /// </summary>
    private void mnuPdaDataSendReceiveWindow_Click(object sender, RoutedEventArgs e)
    {
      // The PDA transfer dialog is modal, owned by the main window, and opened without closing
      // other screens first.
      PdaDataSendReceiveWindow win = new PdaDataSendReceiveWindow();
      win.Owner = this;
      win.ShowDialog();
    }
    #endregion mnuPdaDataSendReceiveWindow_Click : PDA 파일 보내기(PC->PDA)
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 재고조사 메뉴

    #region 보안관리 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 보안관리 메뉴
    #region mnuSecurityManage_Click : 보안설정 관리
    /// <summary>
    /// 보안설정 관리
    /// </summary>
    private void mnuSecurityManage_Click(object sender, RoutedEventArgs e)
    {
      // Security settings screen with a parameterless constructor.
      MdiChildCommon openControl = new SecuritySetManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuSecurityManage_Click : 보안설정 관리
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 보안관리 메뉴

    #region 재고 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 재고 메뉴
    #region mnuStockDaily_Click : 일계표
    /// <summary>
    /// 일계표
    /// </summary>
    private void mnuStockDaily_Click(object sender, RoutedEventArgs e)
    {
      // Daily stock report.
      MdiChildCommon openControl = new StockDailyReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockDaily_Click : 일계표

    #region mnuStockFinal_Click : 일계월계재고표
    /// <summary>
    /// 일계월계재고표
    /// </summary>
    private void mnuStockFinal_Click(object sender, RoutedEventArgs e)
    {
      // Daily and monthly final stock report.
      MdiChildCommon openControl = new StockFinalReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockFinal_Click : 일계월계재고표

    #region mnuStockMovePlan_Click : 재고이동 출고/입고현황
    /// <summary>
    /// 재고이동 출고/입고현황
    /// </summary>
    private void mnuStockMovePlan_Click(object sender, RoutedEventArgs e)
    {
      // Stock move plan screen.
      MdiChildCommon openControl = new StockMovePlanManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockMovePlan_Click : 재고이동 출고/입고현황

    #region mnuStockMoveImport_Click : 재고이동 엑셀가져오기
    /// <summary>
    /// 재고이동 엑셀가져오기
    /// </summary>
    private void mnuStockMoveImport_Click(object sender, RoutedEventArgs e)
    {
      // Stock move import screen.
      MdiChildCommon openControl = new StockMoveImportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockMoveImport_Click : 재고이동 엑셀가져오기

    #region mnuStockSafe_Click : 재고 안전재고현황
    /// <summary>
    /// 재고 안전재고현황
    /// </summary>
    private void mnuStockSafe_Click(object sender, RoutedEventArgs e)
    {
      // Safety stock screen.
      MdiChildCommon openControl = new StockSafeManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockSafe_Click : 재고 안전재고현황

    #region mnuAllalorCostChangeReportUC_Click : 무토변동현황
    /// <summary>
    /// 무토변동현황
    /// </summary>
    private void mnuAllalorCostChangeReportUC_Click(object sender, RoutedEventArgs e)
    {
      // Cost change report with a parameterless constructor.
      MdiChildCommon openControl = new AllalorCostChangeReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuAllalorCostChangeReportUC_Click : 무토변동현황
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 재고 메뉴

    #region 현황 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 통계 분석 메뉴
    #region mnuBuyAnalysisGraph_Click : 매입 현황 분석(그래프)
    /// <summary>
    /// 매입 현황 분석(그래프)
    /// </summary>
    private void mnuBuyAnalysisGraph_Click(object sender, RoutedEventArgs e)
    {
      // One graph control serves both sides; BizMode.BUY selects purchases here.
      MdiChildCommon openControl = new DealAnalysisGraphUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuBuyAnalysisGraph_Click : 매입 현황 분석(그래프)

    #region mnuSaleAnalysisGraph_Click : 매출 현황 분석(그래프)
    /// <summary>
    /// 매출 현황 분석(그래프)
    /// </summary>
    private void mnuSaleAnalysisGraph_Click(object sender, RoutedEventArgs e)
    {
      // Sales-side instance of the analysis graph.
      MdiChildCommon openControl = new DealAnalysisGraphUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleAnalysisGraph_Click : 매출 현황 분석(그래프)

    #region mnuMonthTermBuyReport_Click : 월별현황(매입)
    /// <summary>
    /// 월별현황(매입)
    /// </summary>
    private void mnuMonthTermBuyReport_Click(object sender, RoutedEventArgs e)
    {
      // Monthly report, purchase side.
      MdiChildCommon openControl = new MonthTermReportUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuMonthTermBuyReport_Click : 월별현황(매입)

    #region mnuMonthTermSaleReport_Click : 월별현황(매출)
    /// <summary>
    /// 월별현황(매출)
    /// </summary>
    private void mnuMonthTermSaleReport_Click(object sender, RoutedEventArgs e)
    {
      // Monthly report, sales side.
      MdiChildCommon openControl = new MonthTermReportUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuMonthTermSaleReport_Click : 월별현황(매출)

    #region mnuRecvReport_Click : 수금내역(매출)
    /// <summary>
    /// 수금내역(매출)
    /// </summary>
    private void mnuRecvReport_Click(object sender, RoutedEventArgs e)
    {
      // Note the pairing: receipts use BizMode.SALE and payments use BizMode.BUY in the next
      // handler.
      MdiChildCommon openControl = new RecvPayReportUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuRecvReport_Click : 수금내역(매출)

    #region mnuPayReport_Click : 지급내역(매입)
    /// <summary>
    /// 지급내역(매입)
    /// </summary>
    private void mnuPayReport_Click(object sender, RoutedEventArgs e)
    {
      // Payments report opened with BizMode.BUY.
      MdiChildCommon openControl = new RecvPayReportUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuPayReport_Click : 지급내역(매입)

    #region mnuProductReleaseReport_Click : 품목출고리스트
    /// <summary>
    /// 품목출고리스트
    /// </summary>
    private void mnuProductReleaseReport_Click(object sender, RoutedEventArgs e)
    {
      // Product release report.
      MdiChildCommon openControl = new ProductReleaseReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuProductReleaseReport_Click : 품목출고리스트

    #region mnuProductCustomerReport_Click : 품목거래거래처
    /// <summary>
    /// 품목거래거래처
    /// </summary>
    private void mnuProductCustomerReport_Click(object sender, RoutedEventArgs e)
    {
      // Product-by-customer report.
      MdiChildCommon openControl = new ProductCustomerReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuProductCustomerReport_Click : 품목거래거래처
    #region mnuNonDealCustomerReport_Click : 거래처 미출고리스트
    /// <summary>
    /// 거래처 미출고리스트
    /// </summary>
    private void mnuNonDealCustomerReport_Click(object sender, RoutedEventArgs e)
    {
      // Customers without shipments report.
      MdiChildCommon openControl = new NonDealCustomerReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuNonDealCustomerReport_Click : 거래처 미출고리스트

    #region mnuNonDealProductReport_Click : 품목 미출고리스트
    /// <summary>
    /// 품목 미출고리스트
    /// </summary>
    private void mnuNonDealProductReport_Click(object sender, RoutedEventArgs e)
    {
      // Products without shipments report.
      MdiChildCommon openControl = new NonDealProductReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuNonDealProductReport_Click : 품목 미출고리스트

    #region mnuStockToday_Click : 재고현황
    /// <summary>
    /// 재고현황
    /// </summary>
    private void mnuStockToday_Click(object sender, RoutedEventArgs e)
    {
      // Current stock report.
      MdiChildCommon openControl = new StockTodayReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuStockToday_Click : 재고현황

    #region mnuProductIO_Click : 입출고현황
    /// <summary>
    /// 입출고현황
    /// </summary>
    private void mnuProductIO_Click(object sender, RoutedEventArgs e)
    {
      // Product in/out report.
      MdiChildCommon openControl = new ProductIOReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuProductIO_Click : 입출고현황

    #region mnuBuyTypeReport_Click : 매입유형별분석
    /// <summary>
    /// 매입유형별분석
    /// </summary>
    private void mnuBuyTypeReport_Click(object sender, RoutedEventArgs e)
    {
      // Type analysis, purchase side.
      MdiChildCommon openControl = new BuySaleTypeReportUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuBuyTypeReport_Click : 매입유형별분석

    #region mnuSaleTypeReport_Click : 매출유형별분석
    /// <summary>
    /// 매출유형별분석
    /// </summary>
    private void mnuSaleTypeReport_Click(object sender, RoutedEventArgs e)
    {
      // Type analysis, sales side.
      MdiChildCommon openControl = new BuySaleTypeReportUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleTypeReport_Click : 매출유형별분석

    #region mnuCustom14596Report_Click : 매입매출 12분석(고객사양식)
    /// <summary>
    /// 매입매출 12분석(고객사양식)
    /// </summary>
    private void mnuCustom14596Report_Click(object sender, RoutedEventArgs e)
    {
      // Customer-specific 12-way analysis report with a parameterless constructor.
      MdiChildCommon openControl = new Custom14596ReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuCustom14596Report_Click : 매입매출 12분석(고객사양식)
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 현황 메뉴

    #region 주문 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 주문 메뉴
    #region mnuSaleOrderSave_Click : 판매주문 등록
    /// <summary>
    /// 판매주문 등록
    /// </summary>
    private void mnuSaleOrderSave_Click(object sender, RoutedEventArgs e)
    {
      // Sales order entry with the one-argument constructor; the door, frame and foreign variants
      // below pass extra arguments.
      MdiChildCommon openControl = new SaleOrderSaveUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleOrderSave_Click : 판매주문 등록

    #region mnuSaleOrderSave_Door_Click : 판매주문 등록(문)
    /// <summary>
    /// Door variant: the same control in sales mode, with the last constructor argument set to 1.
    /// </summary>
    private void mnuSaleOrderSave_Door_Click(object sender, RoutedEventArgs e)
    {
      // Differs from the frame handler only in that last argument: 1 here, 2 there.
      MdiChildCommon openControl = new SaleOrderSaveUC(BizMode.SALE, -1, 0, 1);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleOrderSave_Door_Click : 판매주문 등록(문)

    #region mnuSaleOrderSave_Frame_Click : 판매주문 등록(프레임)
    /// <summary>
    /// Frame variant: the same control with the last constructor argument set to 2.
    /// </summary>
    private void mnuSaleOrderSave_Frame_Click(object sender, RoutedEventArgs e)
    {
      // Same -1 and 0 leading arguments as the door variant.
      MdiChildCommon openControl = new SaleOrderSaveUC(BizMode.SALE, -1, 0, 2);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleOrderSave_Frame_Click : 판매주문 등록(프레임)

    #region mnuOrderInvoiceOutputManageUC_Click : 판매주문 거래명세표 출력
    /// <summary>
    /// 판매주문 거래명세표 출력
    /// </summary>
    private void mnuOrderInvoiceOutputManageUC_Click(object sender, RoutedEventArgs e)
    {
      // Sales-mode order invoice output screen.
      MdiChildCommon openControl = new OrderInvoiceOutputManageUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuOrderInvoiceOutputManageUC_Click : 판매주문 거래명세표 출력

    #region mnuSaleInvoiceOutputManageUC_Click : 매출거래명세서 출력(거래품목 정렬)
    /// <summary>
    /// 매출거래명세서 출력(거래품목 정렬)
    /// </summary>
    private void mnuSaleInvoiceOutputManageUC_Click(object sender, RoutedEventArgs e)
    {
      // Sales-mode invoice output screen sorted by item.
      MdiChildCommon openControl = new SaleInvoiceOutputManageUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleInvoiceOutputManageUC_Click : 매출거래명세서 출력(거래품목 정렬)

    #region mnuZalletraSaleDeilCalManageUC_Click : 매출일마감
    /// <summary>
    /// 매출일마감
    /// </summary>
    private void mnuZalletraSaleDeilCalManageUC_Click(object sender, RoutedEventArgs e)
    {
      // Daily sales closing screen with a parameterless constructor.
      MdiChildCommon openControl = new ZalletraSaleDeilCalManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuZalletraSaleDeilCalManageUC_Click : 매출일마감

    #region mnuZalletraSaleInvoiceOutPutManageUC_Click : 매출거래명세서 출력
    /// <summary>
    /// 매출거래명세서 출력
    /// </summary>
    private void mnuZalletraSaleInvoiceOutPutManageUC_Click(object sender, RoutedEventArgs e)
    {
      // Sales-mode invoice output screen for the Zalletra variant.
      MdiChildCommon openControl = new ZalletraSaleInvoiceOutPutManageUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuZalletraSaleInvoiceOutputManageUC_Click : 매출거래명세서 출력

    #region mnuZalletraSaleDeliveryListManageUC_Click : 매출운송장
    /// <summary>
    /// 매출 운송장
    /// </summary>
    private void mnuZalletraSaleDeliveryListManageUC_Click(object sender, RoutedEventArgs e)
    {
      // Sales waybill screen with a parameterless constructor.
      MdiChildCommon openControl = new ZalletraSaleDeliveryListManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuZalletraSaleDeliveryListManageUC_Click : 매출운송장

    #region mnuSaleOrdCopyManageUC_Click : 사입처리현황
    /// <summary>
    /// 사입처리현황
    /// </summary>
    private void mnuSaleOrdCopyManageUC_Click(object sender, RoutedEventArgs e)
    {
      // Copy-processing status screen.
      MdiChildCommon openControl = new SaleOrdCopyManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuSaleOrdCopyManageUC_Click : 사입처리현황

    #region mnuBuyOrderSave_Click : 구매주문 등록
    /// <summary>
    /// 구매주문 등록
    /// </summary>
    private void mnuBuyOrderSave_Click(object sender, RoutedEventArgs e)
    {
      // The sales order control reused in BizMode.BUY for purchase orders.
      MdiChildCommon openControl = new SaleOrderSaveUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuBuyOrderSave_Click : 구매주문 등록


    #region mnuBuyOrderSave_Foreign : 사입 수주 전표 등록
    /// <summary>
    /// Purchase order variant whose third constructor argument is 1, where the door and frame
    /// variants pass 0.
    /// </summary>
    private void mnuBuyOrderSave_Foreign_Click(object sender, RoutedEventArgs e)
    {
      // Leading -1 as in the other order variants; the last argument is 0.
      MdiChildCommon openControl = new SaleOrderSaveUC(BizMode.BUY, -1, 1, 0);
      MdiChildShow(openControl);
    }
    #endregion mnuBuyOrderSave_Foreign : 사입 수주 전표 등록
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 주문 메뉴

    #region 거래처원장 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 거래처원장 메뉴
    #region mnuSaleCustomerLedgerReport_Click : 매출 거래처원장 정식
    /// <summary>
    /// 매출 거래처원장 정식
    /// </summary>
    private void mnuSaleCustomerLedgerReport_Click(object sender, RoutedEventArgs e)
    {
      // Formal customer ledger, sales side.
      MdiChildCommon openControl = new CustomerLedgerReportUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleCustomerLedgerReport_Click : 매출 거래처원장 정식

    #region mnuBuyCustomerLedgerReport_Click : 매입 거래처원장 정식
    /// <summary>
    /// 매입 거래처원장 정식
    /// </summary>
    private void mnuBuyCustomerLedgerReport_Click(object sender, RoutedEventArgs e)
    {
      // Formal customer ledger, purchase side.
      MdiChildCommon openControl = new CustomerLedgerReportUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuBuyCustomerLedgerReport_Click : 매입 거래처원장 정식

    #region mnuEstimateSave_Click : 거래 견적서
    /// <summary>
    /// 거래 견적서 
    /// </summary>
    private void mnuEstimateSave_Click(object sender, RoutedEventArgs e)
    {
      // Estimate entry screen with a parameterless constructor.
      MdiChildCommon openControl = new EstimateSaveUC();
      MdiChildShow(openControl);
    }
    #endregion mnuEstimateSave_Click : 거래 견적서 

    #region mnuBuyCustomerBalanceReport_Click : 매입 거래처별 잔액집계
    /// <summary>
    /// 매입 거래처별 잔액집계
    /// </summary>
    private void mnuBuyCustomerBalanceReport_Click(object sender, RoutedEventArgs e)
    {
      // Balance summary, purchase side.
      MdiChildCommon openControl = new CustomerBalanceReportUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuBuyCustomerBalanceReport_Click : 매입 거래처별 잔액집계

    #region mnuBuyCustomerFinalBalanceReport_Click : 매입 거래처별 전월잔액집계
    /// <summary>
    /// 매입 거래처별 전월잔액집계
    /// </summary>
    private void mnuBuyCustomerFinalBalanceReport_Click(object sender, RoutedEventArgs e)
    {
      // Previous-month balance summary, purchase side.
      MdiChildCommon openControl = new CustomerFinalBalanceReportUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuBuyCustomerFinalBalanceReport_Click : 매입 거래처별 전월잔액집계

    #region mnuSaleCustomerBalanceReport_Click : 매출 거래처별 잔액집계
    /// <summary>
    /// 매출 거래처별 잔액집계
    /// </summary>
    private void mnuSaleCustomerBalanceReport_Click(object sender, RoutedEventArgs e)
    {
      // Balance summary, sales side.
      MdiChildCommon openControl = new CustomerBalanceReportUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleCustomerBalanceReport_Click : 매출 거래처별 잔액집계

    #region mnuSaleCustomerFinalBalanceReport_Click : 매출 거래처별 전월잔액집계
    /// <summary>
    /// 매출 거래처별 전월잔액집계
    /// </summary>
    private void mnuSaleCustomerFinalBalanceReport_Click(object sender, RoutedEventArgs e)
    {
      // Previous-month balance summary, sales side.
      MdiChildCommon openControl = new CustomerFinalBalanceReportUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleCustomerFinalBalanceReport_Click : 매출 거래처별 전월잔액집계

    #region mnuReceivableTrackingUC_Click : 매출채권추적
    /// <summary>
    /// 매출채권추적
    /// </summary>
    private void mnuReceivableTrackingUC_Click(object sender, RoutedEventArgs e)
    {
      // Receivable tracking screen.
      MdiChildCommon openControl = new ReceivableTrackingUC();
      MdiChildShow(openControl);
    }
    #endregion mnuReceivableTrackingUC_Click : 매출채권추적

    #region mnuWeeklyPlanUC_Click : 주간영업일정
    /// <summary>
    /// 주간영업일정
    /// </summary>
    private void mnuWeeklyPlanUC_Click(object sender, RoutedEventArgs e)
    {
      // Weekly plan screen.
      MdiChildCommon openControl = new WeeklyPlanUC();
      MdiChildShow(openControl);
    }
    #endregion mnuWeeklyPlanUC_Click : 주간영업일정

    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 거래처원장 메뉴

    #region 거래관리(세금계산서) 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 거래관리(세금계산서) 메뉴
    #region mnuSaleTaxManage_Click : 매출전표 세금관리
    /// <summary>
    /// 매출전표 세금관리
    /// </summary>
    private void mnuSaleTaxManage_Click(object sender, RoutedEventArgs e)
    {
      // Sales tax screen with a parameterless constructor.
      MdiChildCommon openControl = new SaleTaxManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuSaleTaxManage_Click : 매출전표 세금관리

    #region mnuSaleTaxBatchManage_Click : 매출전표 세금일괄 처리
    /// <summary>
    /// 매출전표 세금일괄 처리
    /// </summary>
    private void mnuSaleTaxBatchManage_Click(object sender, RoutedEventArgs e)
    {
      // Batch sales tax screen.
      MdiChildCommon openControl = new SaleTaxBatchManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuSaleTaxBatchManage_Click : 매출전표 세금일괄 처리

    #region mnuReceiveTaxManage_Click : 수금전표 세금관리
    /// <summary>
    /// 수금전표 세금관리
    /// </summary>
    private void mnuReceiveTaxManage_Click(object sender, RoutedEventArgs e)
    {
      // Receipt tax screen.
      MdiChildCommon openControl = new ReceiveTaxManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuReceiveTaxManage_Click : 수금전표 세금관리

    #region mnuBuyTaxManage_Click : 매입전표 세금관리
    /// <summary>
    /// 매입전표 세금관리
    /// </summary>
    private void mnuBuyTaxManage_Click(object sender, RoutedEventArgs e)
    {
      // Purchase tax screen; sales and purchase use separate control types here, not one type with
      // a BizMode.
      MdiChildCommon openControl = new BuyTaxManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuBuyTaxManage_Click : 매입전표 세금관리

    #region mnuSaleImmdTaxManage_Click : 매출전표 현금영수증관리
    /// <summary>
    /// 매출전표 현금영수증관리
    /// </summary>
    private void mnuSaleImmdTaxManage_Click(object sender, RoutedEventArgs e)
    {
      // The cash-receipt control takes a BizMode: SALE here, BUY in the next handler.
      MdiChildCommon openControl = new SaleImmdTaxManageUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleImmdTaxManage_Click : 매출전표 현금영수증관리

    #region mnuBuyImmdTaxManage_Click : 매입전표 현금영수증관리
    /// <summary>
    /// 매입전표 현금영수증관리
    /// </summary>
    private void mnuBuyImmdTaxManage_Click(object sender, RoutedEventArgs e)
    {
      // Purchase-side instance of the cash-receipt control.
      MdiChildCommon openControl = new SaleImmdTaxManageUC(BizMode.BUY);
      MdiChildShow(openControl);
    }
    #endregion mnuBuyImmdTaxManage_Click : 매입전표 현금영수증관리
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 거래관리(세금계산서) 메뉴

    #region 전표, 자금 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 전표, 자금 메뉴
    #region mnuRecvPaySlipManage_Click : 수금/지불 전표관리
    /// <summary>
    /// 수금/지불 전표관리
    /// </summary>
    private void mnuRecvPaySlipManage_Click(object sender, RoutedEventArgs e)
    {
      // Receipt and payment slip screen.
      MdiChildCommon openControl = new RecvPaySlipManageUC();
      MdiChildShow(openControl);
    }
    #endregion mnuRecvPaySlipManage_Click : 수금/지불 전표관리

    #region mnuDailyWeeklyReport_Click : 일계표/주간계획
    /// <summary>
    /// 일계표/주간계획 
    /// </summary>
    private void mnuDailyWeeklyReport_Click(object sender, RoutedEventArgs e)
    {
      // Daily and weekly report screen.
      MdiChildCommon openControl = new DailyWeeklyReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuDailyWeeklyReport_Click : 일계표/주간계획 

    #region mnuCashTellerReport_Click : 출납장
    /// <summary>
    /// 출납장
    /// </summary>
    private void mnuCashTellerReport_Click(object sender, RoutedEventArgs e)
    {
      // Cash teller report.
      MdiChildCommon openControl = new CashTellerReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuCashTellerReport_Click : 출납장

    #region mnuBankStatementReport_Click : 은행별 거래내역서
    /// <summary>
    /// 은행별 거래내역서
    /// </summary>
    private void mnuBankStatementReport_Click(object sender, RoutedEventArgs e)
    {
      // Bank statement report.
      MdiChildCommon openControl = new BankStatementReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuBankStatementReport_Click : 은행별 거래내역서

    #region mnuFundAccountsReport_Click : 전체 자금현황
    /// <summary>
    /// 전체 자금현황
    /// </summary>
    private void mnuFundAccountsReport_Click(object sender, RoutedEventArgs e)
    {
      // Fund accounts report.
      MdiChildCommon openControl = new FundAccountsReportUC();
      MdiChildShow(openControl);
    }
    #endregion mnuFundAccountsReport_Click : 전체 자금현황

    #region mnuCompReceAmt_Click : 수금/부과현황
    /// <summary>
    /// 수금/부과현황
    /// </summary>
    private void mnuCompReceAmt_Click(object sender, RoutedEventArgs e)
    {
      // Receipt and charge status screen.
      MdiChildCommon openControl = new CompReceAmtUC();
      MdiChildShow(openControl);
    }
    #endregion mnuCompReceAmt_Click : 수금/부과현황
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 전표, 자금 메뉴

    #region 계산서관리 메뉴
    ////////////////////////////////////////////////////////////////////////////////////
    // 계산서관리 메뉴
    #region mnuBuyCustomerLedgerInformality_Click : 매입 거래처원장 간이
    /// <summary>
    /// 매입 거래처원장 간이
    /// </summary>
    private void mnuBuyCustomerLedgerInformality_Click(object sender, RoutedEventArgs e)
    {
      // The simple ledger is a separate top-level window, not an MdiChildShow screen. It is looked
      // up by type plus the string "BUY", so at most one purchase-side instance is reused and the
      // sales side keeps its own.
      Window w = ControlsUtil.GetExistWindow(typeof(CustomerLedgerInformalityWindow), BizMode.BUY.ToString());
      if (w == null)
      {
        // The main window is passed to the constructor.
        w = new CustomerLedgerInformalityWindow(BizMode.BUY, this);
        // Show is non-modal and returns at once, so the user can keep using the main window.
        w.Show();
      }
      else
      {
        // Show is called again in case the window is hidden, and Focus then brings it forward.
        w.Show();
        w.Focus();
      }
    }
    #endregion mnuBuyCustomerLedgerInformality_Click : 매입 거래처원장 간이
    
    #region mnuSaleCustomerLedgerInformality_Click : 매출 거래처원장 간이
    /// <summary>
    /// 매출 거래처원장 간이
    /// </summary>
    private void mnuSaleCustomerLedgerInformality_Click(object sender, RoutedEventArgs e)
    {
      // Same reuse rule as the purchase handler, keyed by "SALE".
      Window w = ControlsUtil.GetExistWindow(typeof(CustomerLedgerInformalityWindow), BizMode.SALE.ToString());
      if (w == null)
      {
        // A new sales-side simple ledger window, given the main window.
        w = new CustomerLedgerInformalityWindow(BizMode.SALE, this);
        // Non-modal show.
        w.Show();
      }
      else
      {
        // Shows the existing sales-side window again and focuses it.
        w.Show();
        w.Focus();
      }
    }
    #endregion mnuSaleCustomerLedgerInformality_Click : 매출 거래처원장 간이
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion 계산서관리 메뉴

    #region mnuLoginOtherID_Click : 다른아이디 접속
    /// <summary>
    /// 다른아이디 접속
    /// </summary>
    private void mnuLoginOtherID_Click(object sender, RoutedEventArgs e)
    {
      // Without the "Other_ID_Login" authority for viewing or use, the click does nothing and no
      // message is shown.
      if (GVar.Auth.CheckAuth("Other_ID_Login", AuthorityType.VIEW_OR_USE))
      {
        // Every screen must close before logging in again; if one refuses, the switch is
        // abandoned.
        if (!CloseAllWindows()) return;

        // The main window is disabled while the login dialog is open. It is re-enabled only on
        // cancel, because on success this window closes.
        this.IsEnabled = false;
        LoginOtherIdWindow win = new LoginOtherIdWindow();
        win.Owner = this;
        // Anything other than true, that is false or null, counts as a cancel.
        if (win.ShowDialog() != true)
        {
          this.IsEnabled = true;
          return;
        }

        // 재접속 : 현재창, 새로운 창
        MainWindow mainWindow = new MainWindow();
        // Position and size are copied only from a Normal window. A maximized or minimized window
        // gives no geometry, and the new window keeps its own defaults.
        if (this.WindowState == System.Windows.WindowState.Normal)
        {
          // Inside this branch the state is Normal, so the new window starts in Normal state with
          // the same bounds.
          mainWindow.WindowState = this.WindowState;
          mainWindow.Left = this.Left;
          mainWindow.Top = this.Top;
          mainWindow.Width = this.Width;
          mainWindow.Height = this.Height;
        }
        // The new main window is shown before this one closes, so one window stays open throughout
        // the switch.
        mainWindow.Show();
        // Set just before Close, so any closing logic that reads this flag sees a forced exit. It
        // is the same flag mnuOptions_Click clears.
        m_isForceExit = true;
        // Closes the old main window; the new one shown above takes its place.
        Close();
      }
    }
    #endregion mnuLoginOtherID_Click : 다른아이디 접속

    #region mnuSaleTaxReport_Click : 매출전표참조 세금계산서
    /// <summary>
    /// 매출전표참조 세금계산서
    /// </summary>
    private void mnuSaleTaxReport_Click(object sender, RoutedEventArgs e)
    {
      // Sales-side tax invoice report opened with BizMode.SALE.
      MdiChildCommon openControl = new TaxReportUC(BizMode.SALE);
      MdiChildShow(openControl);
    }
    #endregion mnuSaleTaxReport_Click : 매출전표참조 세금계산서
  }
}
