/*
 * Runs the multi-price management window's lifecycle, shortcuts and toolbar actions. When the
 * window first renders, a chain of authority checks either closes it or sets which grid columns
 * and controls may be edited. Function keys and Escape are turned into clicks on the query, print,
 * Excel and close buttons. The product finder's parameter object is swapped on focus according to
 * PC settings, and a finished product search clears the grid and runs a new query. Closing saves
 * the grid layout after the find-setup window and shared closing logic have run.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace J3Main
{
  public partial class MultiPriceManageUC : MdiChildCommon, IComponentConnector
  {
    private void Window_ContentRendered(object sender, EventArgs e)
    {
      // The checks act as gates in order: no view/use authority closes at once, and hidden buy
      // prices close after a warning. Only when both pass does the input-authority check shape the
      // grid.
      if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
      {
        this.Close();
      }
      else
      {
        if (!GVar.Auth.IsShowBuyPrice)
        {
          MsgBox.ShowExclamation(Properties.Resources.Str04218, "");
          this.Close();
        }
        else
        {
          // Without input authority the price, quantity, barcode and maker columns are locked, but
          // prod_remarks is explicitly left editable.
          if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.INPUT, false, true, true))
          {
            this.m_Is_AuthorityInput = false;
            this.dataGrid1.Columns["code2"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["packqty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["buyprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["saleprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["baseprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["pce_bcode1"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["min_optimum_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["max_optimum_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["maker_code_name"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["prod_remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.True;
            // Locked columns take the code column's cell style, so they share its appearance.
            this.dataGrid1.Columns["code2"].CellStyle = this.dataGrid1.Columns["code"].CellStyle;
            this.dataGrid1.Columns["buyprice"].CellStyle = this.dataGrid1.Columns["code"].CellStyle;
            this.dataGrid1.Columns["saleprice"].CellStyle = this.dataGrid1.Columns["code"].CellStyle;
            this.dataGrid1.Columns["baseprice"].CellStyle = this.dataGrid1.Columns["code"].CellStyle;
            this.dataGrid1.Columns["pce_bcode1"].CellStyle = this.dataGrid1.Columns["code"].CellStyle;
            this.dataGrid1.Columns["min_optimum_qty"].CellStyle = this.dataGrid1.Columns["code"].CellStyle;
            this.dataGrid1.Columns["max_optimum_qty"].CellStyle = this.dataGrid1.Columns["code"].CellStyle;
            this.dataGrid1.Columns["maker_code_name"].CellStyle = this.dataGrid1.Columns["code"].CellStyle;
            this.cmbBasePrice.IsEnabled = false;
          }
          // The customer-purchase panel is hidden on its own flag, whatever the input authority
          // is.
          if (!GVar.Auth.IsVisibleCustBuyInfo)
            this.dplCustBuy.Visibility = Visibility.Collapsed;
          // The hidden and eord_hidden columns are configured only when the Talderio815 add-on is on;
          // otherwise the method ends here and leaves those columns as the XAML defines them.
          if (!GVar.ConfigDB.AddonTalderio815)
            return;
          // Editing the hidden flags needs both this screen's input authority and the separate
          // "_ProductHidden" input authority. Lacking either one locks both columns.
          if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.INPUT, false, true, false) || !GVar.Auth.CheckAuth(this.GetType().Name + "_ProductHidden", DbObject.AuthorityType.INPUT, false, true, false))
          {
            this.dataGrid1.Columns.GetColumnByFieldName("hidden").AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns.GetColumnByFieldName("hidden").CellStyle = this.dataGrid1.Columns["code1"].CellStyle;
            this.dataGrid1.Columns.GetColumnByFieldName("eord_hidden").AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns.GetColumnByFieldName("eord_hidden").CellStyle = this.dataGrid1.Columns["code1"].CellStyle;
          }
          else
          {
            this.dataGrid1.Columns.GetColumnByFieldName("hidden").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
            this.dataGrid1.Columns.GetColumnByFieldName("eord_hidden").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
          }
        }
      }
    }

    /// <summary>
    /// The find-setup window is closed before the shared closing routine runs and before the grid
    /// layout is saved.
    /// </summary>
    private void Window_Closing(object sender, ItemCancelEventArgs e)
    {
      this.m_FindSetupWindow.Close();
      this.ClosingCommon(this.m_cfgForm);
      this.dataGrid1.MjSaveLayout();
    }

    private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea) => this.BugFixGridFocus(this.dataGrid1, this.rdoBuy);

    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Each function key fires only with no modifier held and is then marked handled. With a
      // modifier pressed, the key passes through untouched.
      switch (e.Key)
      {
        case Key.F5:
          if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            break;
          this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
          e.Handled = true;
          break;
        case Key.F7:
          if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            break;
          this.btnPrint.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
          e.Handled = true;
          break;
        case Key.F8:
          if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            break;
          this.btnExcel.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
          e.Handled = true;
          break;
        case Key.F6:
          break;
        case Key.Escape:
          // Escape is marked handled even when a modifier is held, but it clicks Close only with
          // no modifier.
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
            ControlsUtil.PerformClick(this.btnClose);
          e.Handled = true;
          break;
      }
    }

    private void btnPrint_Click(object sender, RoutedEventArgs e)
    {
      // Printing is gated by the "(GV)PrintYn" authority value. Without it, only an information
      // message is shown.
      if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
      {
        MsgBox.ShowInformation(Properties.Resources.Str11068, "");
      }
      else
      {
        // The printout is landscape, titled with the window title, and shows the login user's
        // office name on the left of the header.
        MjDataGridPrintContent printContent = new MjDataGridPrintContent();
        printContent.Header.Title = this.Title;
        printContent.Header.LeftText = GVar.LoginUser.OfficeName;
        printContent.IsLandscape = true;
        this.dataGrid1.PrintDialog(printContent, false, null, true);
      }
    }

    private void btnExcel_Click(object sender, RoutedEventArgs e)
    {
      // The flag stays raised only for the length of the export call and is lowered right after
      // it.
      this.dataGrid1.isCellValueChangedNotEvent = true;
      GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
      this.dataGrid1.isCellValueChangedNotEvent = false;
    }

    private bool ExportToExcel_Test(bool _isSkipMsgBox = false, bool _isOpenExcel = true, bool _isXlsxType = false)
    {
      bool flag = false;
      // Exports go to an ExpExcel folder under the application base directory, which is created on
      // first use.
      string path = AppDomain.CurrentDomain.BaseDirectory + "ExpExcel";
      if (!Directory.Exists(path))
        Directory.CreateDirectory(path);
      // The name is "Exp" plus a yyMMdd_HHmmss timestamp, so two exports in the same second get
      // the same path.
      string str = path + "\\Exp" + DateTime.Now.ToString("yyMMdd_HHmmss");
      if (_isXlsxType)
      {
        str += ".xlsx";
      }
      else
      {
        str += ".xls";
      }
      // Only a TableView can be exported. For any other view, a message is shown and false is
      // returned before any view settings change.
      if (!(this.dataGrid1.View is TableView view))
      {
        int num1 = (int) MessageBox.Show(Properties.Resources.Str04136);
        return false;
      }
      // Grid lines are hidden for the export and turned back on afterwards, whether or not the
      // export succeeded.
      view.ShowHorizontalLines = false;
      view.ShowVerticalLines = false;
      foreach (GridColumn column in (Collection<GridColumn>) this.dataGrid1.Columns)
      {
        // Every column whose editor is exactly DateEditSettings is widened to 130. This width is
        // not restored after the export.
        if (column.EditSettings != null && column.EditSettings.GetType() == typeof (DevExpress.Xpf.Editors.Settings.DateEditSettings))
          column.Width = 130.0;
      }
      if (_isXlsxType)
      {
        new DevExpress.XtraPrinting.XlsxExportOptions().ShowGridLines = true;
        try
        {
          view.ExportToXlsx(str);
          flag = true;
        }
        catch (Exception ex)
        {
          GMod.ExceptionCommon(ex, true, "");
        }
      }
      else
      {
        DevExpress.XtraPrinting.XlsExportOptions exportOptions = new DevExpress.XtraPrinting.XlsExportOptions();
        exportOptions.ShowGridLines = true;
        try
        {
          view.ExportToXls(str, exportOptions);
          flag = true;
        }
        catch (Exception ex)
        {
          GMod.ExceptionCommon(ex, true, "");
        }
      }
      view.ShowHorizontalLines = true;
      view.ShowVerticalLines = true;
      // A failed export shows an error and returns false, and Excel is not started.
      if (!flag)
      {
        int num2 = (int) MessageBox.Show(Properties.Resources.Str04135, Properties.Resources.Str04134);
        return false;
      }
      try
      {
        // Excel is started with the file path as its argument. If the launch throws, a message is
        // shown but the method still returns true, because the file was written.
        if (_isOpenExcel)
          Process.Start("excel.exe", str);
      }
      catch (Exception ex)
      {
        int num3 = (int) MessageBox.Show(Properties.Resources.Str06704 + "\n" + ex.Message, "ExportToExcel Error!");
      }
      return flag;
    }

    private void btnClose_Click(object sender, RoutedEventArgs e) => this.Close();

    private void btnFindSetup_Click(object sender, RoutedEventArgs e) => this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);

    private void txtFind_KeyDown(object sender, KeyEventArgs e)
    {
      // Enter in the search box acts as a click on Query and is consumed. Other keys are ignored.
      if (e.Key != Key.Return)
        return;
      ControlsUtil.PerformClick(this.btnQuery);
      e.Handled = true;
    }

    private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
    {
      // The first setting takes priority over the second. When neither is "True", the standard
      // ProductFindWindow parameters are used. bool.Parse throws if a stored value is not a
      // boolean string.
      if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
      {
        // Parms is replaced only when it currently holds one of the other two finder parameter
        // types, matched by the type name ToString returns. If it already has the wanted type, or
        // any unrelated type, it is kept as is.
        if (!(this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") && !(this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"))
          return;
        // Each replacement allows multi-select and hides the multi-quantity view, the same in all
        // three branches.
        this.fbProduct.Parms = new ProductDalvazoFindWindow.Params("")
        {
          IsAllowMultiSelect = true,
          IsMultiQtyView = false
        };
      }
      else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
      {
        if (!(this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params") && !(this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
          return;
        this.fbProduct.Parms = new ProductInformalFindWindow.Params("")
        {
          IsAllowMultiSelect = true,
          IsMultiQtyView = false
        };
      }
      else
      {
        if (!(this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") && !(this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
          return;
        this.fbProduct.Parms = new ProductFindWindow.Params("")
        {
          IsAllowMultiSelect = true,
          IsMultiQtyView = false
        };
      }
    }

    private void fbProduct_AfterFind(object sender, bool succ)
    {
      // Results are always cleared first. An empty product code therefore leaves the grid empty,
      // and any other code triggers a fresh query.
      this.dataGrid1.ItemsSource = (IEnumerable) null;
      if (this.fbProduct.Code == string.Empty)
        return;
      ControlsUtil.PerformClick(this.btnQuery);
    }
  }
}
