/*
 * Handles the production-plan screen's printing and grid events. Order rows in prod_order get
 * production-result rows, and the orders are then confirmed. Selected lv3 grid (dataGrid3) rows
 * are gathered into comma-joined key lists, which become either one merged report preview or a
 * direct barcode label print. The event handlers read the shared tables m_dtTable2 and m_dtTable3,
 * the m_SelRow field and the dtpDate date. From a double-click they open plan or product save
 * windows. From a right-click they reload m_dtTable3 through RefreshSheet_Ord, select the
 * unprinted orders and only then raise the print-order button handler.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Drawing.Printing;

using System.Collections.Generic;
using System.Linq;
using System.Data;

using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.XtraReports.UI;
using DevExpress.XtraEditors;

using MjWpfControls;
using MjLib;
using MjWpfForms;

using Microsoft.Win32;
using J3Main.Properties;
using J3Main.BaseClasses.Report;
using System.Printing;
using System.Xaml;



namespace J3Main
{
  /// <summary>
  /// 생산계획 관리 Window에 대한 상호 작용 논리
  /// </summary>
  public partial class ProdPlanUC : MdiChildCommon
  {
    #region UpdateProdPlanQty
    /// <summary>
    /// UpdateProdPlanQty
    /// </summary>
    /// <param name="_iMidx"></param>
    /// <param name="_dQty"></param>
    /// <returns></returns>
    private bool UpdateProdPlanQty(int _iMidx, double _dQty)
    {
      // Sets order_qty of the single prod_order row whose midx matches, building the SQL text from
      // the two numeric arguments.
      string
        sQuery = string.Empty;

      bool
        bRet = true;

      // 실제 데이터에 반영
      sQuery = "UPDATE prod_order AS a";
      sQuery += " SET";
      sQuery += " a.order_qty = " + _dQty.ToString();
      // data_updated is assigned its own current value, so the statement writes the stored value
      // back rather than a new one.
      sQuery += " , a.data_updated = a.data_updated";
      sQuery += " WHERE";
      sQuery += " a.midx = " + _iMidx.ToString();
      // Only a negative result from ExecuteNonQuery counts as failure. An update that matches no
      // midx affects zero rows and still returns true.
      if (GVar.Db.ExecuteNonQuery(sQuery) < 0)
      {
        return false;
      }

      return bRet;
    }
    #endregion
    #region 생산계획 수정 사항 체크 (저장)
    /// <summary>
    /// 생산계획 수정 사항 체크 (저장)
    /// </summary>
    /// <param name="_iPlan_Midx"></param>
    /// <returns></returns>
    private bool UpdateProdResultSave_Total(int _iPlan_Midx)
    {
      // Goes through every order of one plan in orderseq order. For each, it inserts a
      // production-result row via FirstProdResultSave and, when that succeeds, marks the order as
      // result-based (order_state 1) and confirmed before writing it back. The result is true when
      // at least one order update succeeded. For example, with three orders where only the second
      // insert fails, orders 1 and 3 are updated and the method returns true.
      bool
        bRt = false;

      string
        sSql = string.Empty;

      DataTable
        dtTemp = null;

      sSql = "SELECT * FROM prod_order AS a";
      sSql += " WHERE";
      sSql += " a.plan_midx = " + _iPlan_Midx.ToString();
      sSql += " ORDER BY a.orderseq;";
      dtTemp = GVar.Db.GetDataTable(sSql);
      // A failed query or a plan with no orders returns false before any result row is inserted.
      if (dtTemp == null) return false;
      if (dtTemp.Rows.Count == 0) return false;

      // 작업지시서 순번에 맞춰 돌면서 변경사항을 체크 해본다.
      for (int i = 0; i < dtTemp.Rows.Count; i++)
      {
        DataRow
          nRowSel = dtTemp.Rows[i];

        // An order whose result insert fails is left unchanged, and the loop carries on with the
        // next order.
        if (FirstProdResultSave(nRowSel))
        {
          #region 생산 일보의 생성에 따른 작업지시서의 카운트 변경
          CallaVel.DbObject.ProdOrderTable
            _dbTable = new CallaVel.DbObject.ProdOrderTable(GVar.Db);

          nRowSel["order_state"] = 1;				    // 1. 생산일보기준
          nRowSel["confirm_yn"] = "Y";              // 작업지시확정

          nRowSel["data_updater"] = GVar.LoginUser.UserCode;
          if (_dbTable.UpdateRow(nRowSel, true))
          {
            bRt = true;
          }
          #endregion
        }
      }

      return bRt;
    }
    #endregion

    #region 생산일보 생성 및 작업지시서에 카운트 처리
    /// <summary>
    /// 생산일보 생성 및 작업지시서에 카운트 처리 (insert에서 호출되는 update)
    /// </summary>
    /// <param name="_nRow"></param>
    /// <param name="_nMainRow"></param>
    private void UpdateProdResultSave(DataRow _nRow, DataRow _nMainRow)
    {
      // Does the same per-order work as the loop in UpdateProdResultSave_Total, for one row. It
      // also copies the new state onto _nMainRow, the matching row shown in the caller's table.
      if (FirstProdResultSave(_nRow))
      {
        #region 생산 일보의 생성에 따른 작업지시서의 카운트 변경
        CallaVel.DbObject.ProdOrderTable
          _dbTable = new CallaVel.DbObject.ProdOrderTable(GVar.Db);

        _nRow["order_state"] = 1;				    // 1. 생산일보기준
        _nRow["confirm_yn"] = "Y";              // 작업지시확정

        _nRow["data_updater"] = GVar.LoginUser.UserCode;
        if (_dbTable.UpdateRow(_nRow, true))
        {
          // The main row changes only after the database update succeeds, so the screen never
          // shows state 1 for an order that was not saved.
          _nMainRow["order_state"] = 1;
          // AcceptChanges marks the edited main row as unchanged, so the state copy is not tracked
          // as a pending edit in its DataTable.
          _nMainRow.AcceptChanges();
        }
        #endregion
      }
    }
    #endregion
    #region 생산일보 신규 등록
    /// <summary>
    /// 생산일보 신규 등록 (update에서 사용되는 Insert)
    /// </summary>
    /// <param name="_nRow"></param>
    /// <returns></returns>
    private bool FirstProdResultSave(DataRow _nRow)
    {
      // Builds one prod_result row from the empty table schema. It copies the order's number,
      // routing, equipment, product code and quantity, and links back to the order through
      // order_midx = order midx. Day shift (night_yn "N"), work_state 0 and an empty remark are
      // fixed defaults.
      DataRow
        _nDestRow = null;

      #region 생산일보 신규 등록
      CallaVel.DbObject.ProdResultTable
        _dbTable = new CallaVel.DbObject.ProdResultTable(GVar.Db);


      DataTable
        dtTemp = GVar.Db.GetEmptyDataTable(_dbTable.TableName);

      _nDestRow = _dbTable.GetNewRow(dtTemp);

      _nDestRow["order_no"] = _nRow["order_no"];
      _nDestRow["rout_code"] = _nRow["rout_code"];
      _nDestRow["equip_code"] = _nRow["equip_code"];
      _nDestRow["code"] = _nRow["code"];
      _nDestRow["night_yn"] = "N";
      _nDestRow["remark"] = "";
      _nDestRow["order_qty"] = _nRow["order_qty"];
      _nDestRow["work_state"] = 0;
      _nDestRow["order_midx"] = _nRow["midx"];

      _nDestRow["data_creator"] = GVar.LoginUser.UserCode;
      _nDestRow["data_updater"] = GVar.LoginUser.UserCode;

      _nDestRow.AcceptChanges();

      // On a failed insert the caller skips confirming the order, because this false return is the
      // only signal it gets.
      if (!_dbTable.InsertRow(_nDestRow, false))
      {

        return false;
      }

      #endregion

      return true;
    }
    #endregion

    #region 작업지시서 출력

    /// <summary>
    /// 작업지시서 출력
    /// </summary>
    private void PrintOrder_Mast()
    {
      // Collects the midx keys of the selected dataGrid3 orders and hands them to PrintOrder_Det.
      // Printing stops at once with a message box when the local print server reports no print
      // queue.
      int
         i = 0;

      string
        sQuery = string.Empty;

      DataTable
        dtData = null;

      System.Printing.PrintServer
       localPrintServer = new System.Printing.PrintServer();

      if (localPrintServer.GetPrintQueues().Count() == 0)
      {
        System.Windows.MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
        return;
      }

      //체크된 건이 있는지 확인
      string
        tmpKey = String.Empty;

      string[]
        sOrdKey_key;

      foreach (System.Data.DataRowView row in dataGrid3.SelectedItems)
      {
        DataRow
          nSelRow = row.Row;
        // Only orders with order_state above zero are collected. The value must parse as an
        // integer; a DBNull cell gives an empty string, and int.Parse throws on it.
        if (int.Parse(nSelRow["order_state"].ToString()) > 0)
        {
          // When tyn is above zero, the selection widens to every order of the same plan, in
          // orderseq order, instead of just the clicked row.
          if (int.Parse(nSelRow["tyn"].ToString()) > 0)
          {
            sQuery = "SELECT a.midx FROM prod_order AS a WHERE a.plan_midx = " + int.Parse(nSelRow["plan_midx"].ToString()).ToString() + " ORDER BY a.orderseq";
            dtData = GVar.Db.GetDataTable(sQuery);
            // If the plan query returns null, the selected row's own midx is used instead. If it
            // returns an empty table, nothing is added for that row.
            if (dtData == null)
            {
              if (tmpKey == "")
              {
                tmpKey = nSelRow["midx"].ToString();
              }
              else if (!("," + tmpKey + ",").Contains("," + nSelRow["midx"].ToString() + ","))
              {
                tmpKey += ("," + nSelRow["midx"].ToString());
              }
            }
            else if (dtData.Rows.Count > 0)
            {
              for (i = 0; i < dtData.Rows.Count; i++)
              {
                if (tmpKey == "")
                {
                  tmpKey = dtData.Rows[i]["midx"].ToString();
                }
                else if (!("," + tmpKey + ",").Contains("," + dtData.Rows[i]["midx"].ToString() + ","))
                {
                  tmpKey += ("," + dtData.Rows[i]["midx"].ToString());
                }
              }
            }
          }
          else
          {
            if (tmpKey == "")
            {
              tmpKey = nSelRow["midx"].ToString();
            }
            else if (!("," + tmpKey + ",").Contains("," + nSelRow["midx"].ToString() + ","))
            {
              tmpKey += ("," + nSelRow["midx"].ToString());
            }
          }
        }
      }

      if (tmpKey == string.Empty)
      {
        return;
      }

      // The split keeps selection order and holds each key once, so each key yields exactly one
      // report.
      sOrdKey_key = tmpKey.Split(',');

      PrintOrder_Det(sOrdKey_key);
    }

    private void PrintOrder_Det(string[] _sOrdKey_key)
    {
      // Renders one ProdReportNew1 per order key on A4 and appends its pages to a single empty
      // XtraReport, in key order. The merged document is then shown modally in a maximized preview
      // with the open, save, document-map and send functions hidden.
      int
        iCnt = _sOrdKey_key.Length;

      XtraReport
        tempReport = new XtraReport();

      XtraReport[]
        reportList = new XtraReport[iCnt];

      ProgressDialog
        progress = new ProgressDialog();

      // The progress maximum is the key count, and Increase is called once per rendered report, so
      // the bar fills exactly when the loop ends.
      progress.Show(this.Owner, "작업지시서 출력중..", (double)iCnt);

      for (int i = 0; i < iCnt; ++i)
      {
        reportList[i] = new ProdReportNew1(_sOrdKey_key[i], false);
        reportList[i].PrintingSystem.ContinuousPageNumbering = true;
        reportList[i].PaperKind = System.Drawing.Printing.PaperKind.A4;
        reportList[i].CreateDocument();

        // CreateDocument must run before this line, because Pages is filled only once the document
        // has been generated.
        tempReport.Pages.AddRange(reportList[i].Pages);
        progress.Increase();
      }
      progress.Close();

      tempReport.PrintingSystem.ContinuousPageNumbering = false;

      DocumentPreviewWindow documentWindows = new DocumentPreviewWindow()
      {
        Owner = Window.GetWindow(this)
      };
      MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(tempReport, documentWindows);
      model.IsOpenButtonVisible = false;
      model.IsSaveButtonVisible = false;
      model.IsDocumentMapVisible = false;
      model.IsSendVisible = false;
      documentWindows.Model = model;
      documentWindows.WindowState = WindowState.Maximized;
      documentWindows.ShowDialog();
    }
    #endregion
    #region 작업지시서 일반
    /// <summary>
    /// 작업지시서 출력 (일반용지)
    /// </summary>
    private void PrintOrderMain_Mast()
    {
      // Like PrintOrder_Mast, but it collects plan_midx instead of the order midx and has no tyn
      // expansion. Several selected orders of one plan therefore collapse to one key and print
      // once.
      System.Printing.PrintServer
       localPrintServer = new System.Printing.PrintServer();

      if (localPrintServer.GetPrintQueues().Count() == 0)
      {
        System.Windows.MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
        return;
      }

      //체크된 건이 있는지 확인
      string
        tmpKey = String.Empty;

      string[]
        sOrdKey_key;

      foreach (System.Data.DataRowView row in dataGrid3.SelectedItems)
      {
        DataRow
          nSelRow = row.Row;
        if (int.Parse(nSelRow["order_state"].ToString()) > 0)
        {
          if (tmpKey == "")
          {
            tmpKey = nSelRow["plan_midx"].ToString();
          }
          else if (!("," + tmpKey + ",").Contains("," + nSelRow["plan_midx"].ToString() + ","))
          {
            tmpKey += ("," + nSelRow["plan_midx"].ToString());
          }
        }
      }

      if (tmpKey == string.Empty)
      {
        return;
      }

      sOrdKey_key = tmpKey.Split(',');

      PrintOrderMain_Det(sOrdKey_key);
    }

    private void PrintOrderMain_Det(string[] _sOrdKey_key)
    {
      int
        iCnt = _sOrdKey_key.Length;

      XtraReport
        tempReport = new XtraReport();

      XtraReport[]
        reportList = new XtraReport[iCnt];

      ProgressDialog
        progress = new ProgressDialog();

      progress.Show(this.Owner, "작업지시서 출력중..", (double)iCnt);

      for (int i = 0; i < iCnt; ++i)
      {
        // Here the key is a plan midx and the flag is true, while PrintOrder_Det passes an order
        // midx with false.
        reportList[i] = new ProdReportNew1(_sOrdKey_key[i], true);
        reportList[i].PrintingSystem.ContinuousPageNumbering = true;
        reportList[i].PaperKind = System.Drawing.Printing.PaperKind.A4;
        reportList[i].CreateDocument();

        tempReport.Pages.AddRange(reportList[i].Pages);
        progress.Increase();
      }
      progress.Close();

      tempReport.PrintingSystem.ContinuousPageNumbering = false;

      DocumentPreviewWindow documentWindows = new DocumentPreviewWindow()
      {
        Owner = Window.GetWindow(this)
      };
      MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(tempReport, documentWindows);
      model.IsOpenButtonVisible = false;
      model.IsSaveButtonVisible = false;
      model.IsDocumentMapVisible = false;
      model.IsSendVisible = false;
      documentWindows.Model = model;
      documentWindows.WindowState = WindowState.Maximized;
      documentWindows.ShowDialog();
    }
    #endregion
    #region 작업지시서 바코드
    /// <summary>
    /// 바코드 라벨용지 출력
    /// </summary>
    private void PrintBacode_Mast()
    {
      // Follows the same selection rules as PrintOrder_Mast, but the keys are lot strings for
      // barcode labels instead of midx values.
      int
        k = 0;

      string
        sQuery = string.Empty;

      DataTable
        dtData = null;

      System.Printing.PrintServer
       localPrintServer = new System.Printing.PrintServer();

      if (localPrintServer.GetPrintQueues().Count() == 0)
      {
        System.Windows.MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
        return;
      }

      //체크된 건이 있는지 확인
      string
        tmpKey = String.Empty;

      string[]
        sOrdKey_key;

      foreach (System.Data.DataRowView row in dataGrid3.SelectedItems)
      {
        DataRow
          nSelRow = row.Row;
        if (int.Parse(nSelRow["order_state"].ToString()) > 0)
        {
          if (int.Parse(nSelRow["tyn"].ToString()) > 0)
          {
            // Builds each lot as order_no, then "_L", then orderseq. For example, order_no "A100"
            // with orderseq 2 gives "A100_L2".
            sQuery = "SELECT CONCAT(a.order_no, '_L', a.orderseq) AS order_lot FROM prod_order AS a WHERE a.plan_midx = " + int.Parse(nSelRow["plan_midx"].ToString()).ToString() + " ORDER BY a.orderseq";
            dtData = GVar.Db.GetDataTable(sQuery);
            // If the query returns null, the selected row's own order_lot column is used, so the
            // key format then depends on that column.
            if (dtData == null)
            {
              if (tmpKey == "")
              {
                tmpKey = nSelRow["order_lot"].ToString();
              }
              else if (!("," + tmpKey + ",").Contains("," + nSelRow["order_lot"].ToString() + ","))
              {
                tmpKey += ("," + nSelRow["order_lot"].ToString());
              }
            }
            else if (dtData.Rows.Count > 0)
            {
              for (k = 0; k < dtData.Rows.Count; k++)
              {
                if (tmpKey == "")
                {
                  tmpKey = dtData.Rows[k]["order_lot"].ToString();
                }
                else if (!("," + tmpKey + ",").Contains("," + dtData.Rows[k]["order_lot"].ToString() + ","))
                {
                  tmpKey += ("," + dtData.Rows[k]["order_lot"].ToString());
                }
              }
            }
          }
          else
          {
            if (tmpKey == "")
            {
              tmpKey = nSelRow["order_lot"].ToString();
            }
            else if (!("," + tmpKey + ",").Contains("," + nSelRow["order_lot"].ToString() + ","))
            {
              tmpKey += ("," + nSelRow["order_lot"].ToString());
            }
          }
        }
      }

      if (tmpKey == string.Empty)
      {
        return;
      }

      sOrdKey_key = tmpKey.Split(',');

      PrintBacode_Det(sOrdKey_key);
    }

    private void PrintBacode_Det(string[] _sOrdKey_key)
    {
      // Loads the lot keys into a one-column lotno table, offsets the label layout by the
      // configured margins and prints straight to the configured barcode printer, with no preview.
      int
        iCnt = _sOrdKey_key.Length,
        iLeftMargin = 0,
        iUpMargin = 0;

      DataTable
        dtTest = null;

      DataRow
        nDestRow = null;

      dtTest = new DataTable();

      DataColumn
        dc = new DataColumn("lotno", typeof(string));
      dc.DefaultValue = DBNull.Value;
      dtTest.Columns.Add(dc);

      for (int i = 0; i < iCnt; i++)
      {
        nDestRow = dtTest.NewRow();

        nDestRow["lotno"] = _sOrdKey_key[i].ToString();

        dtTest.Rows.Add(nDestRow);
      }

      // An empty key array leaves the table empty, so nothing is printed and no settings are read.
      if (dtTest.Rows.Count > 0)
      {
        iUpMargin = GMod.ConvertToInt(Settings.Default.Printer_BritetiaBrcode_UpMargin);
        iLeftMargin = GMod.ConvertToInt(Settings.Default.Printer_BritetiaBrcode_LeftMargin);

        // Negative settings are clamped to zero, so the offsets can only move labels right or
        // down. For example, a configured -5 becomes 0.
        if (iUpMargin < 0)
          iUpMargin = 0;
        if (iLeftMargin < 0)
          iLeftMargin = 0;

        XtraReport report = new XtraReport();

        // A label setting of 0 selects the ProdBarcode layout; any other value selects
        // ProdBarcode_8.
        if (Settings.Default.Printer_BritetiaBrcode_Lable == 0)
        {
          report = new ProdBarcode(dtTest);
          // Adds the offsets to the layout's own left and top margins and sets right and bottom to
          // zero. A default left margin of 10 with an offset of 3 becomes 13.
          report.Margins = new System.Drawing.Printing.Margins(report.Margins.Left + iLeftMargin, 0, report.Margins.Top + iUpMargin, 0);
          report.Print(Settings.Default.Printer_BritetiaBrcode);
        }
        else
        {
          report = new ProdBarcode_8(dtTest);
          report.Margins = new System.Drawing.Printing.Margins(report.Margins.Left + iLeftMargin, 0, report.Margins.Top + iUpMargin, 0);
          report.Print(Settings.Default.Printer_BritetiaBrcode);
        }
      }
    }
    #endregion

    private void btnExcel_Click(object sender, RoutedEventArgs e)
    {
      // Exports only the top grid (dataGrid1), not the lv2 or lv3 grids.
      GMod.ExportToExcel(this.dataGrid1, false);
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    #region 생산계획(1) 그리드 dataview_RowDoubleClick()
    /// <summary>
    /// Double-clicking a row of the top grid on a product name or spec column (pname/pnorm) edits
    /// that product in ProductSaveWindow. Any other column opens a new plan for that product code,
    /// dated from dtpDate. A click outside any column does nothing.
    /// </summary>
    private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
    {
      DataRowView
        nSelRow = GetFocusedRowView(this.dataGrid1, 1);

      if (nSelRow == null)
      {
        return;
      }

      // The key comes from dataGrid1's focused row and is the product code passed to the product
      // editor.
      string
        sKey = GetRowKey(dataGrid1.View.FocusedRowHandle);

      if (e.HitInfo.Column == null)
      {
        return;
      }

      if (e.HitInfo.Column.FieldName.ToString() == "pname" || e.HitInfo.Column.FieldName.ToString() == "pnorm")
      {
        new ProductSaveWindow(SaveMode.EDIT, "britetia")
        {
          Owner = this.Owner,
          Code = sKey,
          FirstFocusFieldName = this.dataGrid1.CurrentColumn.FieldName,
          CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler_Prod),
        }.ShowDialog();
      }
      else
      {
        bool? rt = new ProdPlanSaveWindow(SaveMode.ADDNEW, int.Parse(nSelRow["code"].ToString()))
        {
          Owner = this.Owner,
          IsShowContinue = false,
          m_bPlandateParam = this.dtpDate.DateTime,
          CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler),
        }.ShowDialog();

        if (rt != null && rt == false)
        {
          return;
        }
      }
    }

    /// <summary>
    /// 행의 key 를 얻는다.
    /// </summary>
    /// <param name="_rowHandle">행 index</param>
    /// <returns>key(없으면 null)</returns>
    private string GetRowKey(int _rowHandle)
    {
      // Negative handles do not map to a data row here and give null.
      if (_rowHandle < 0)
      {
        return null;
      }
      return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row["code"].ToString();
    }
    #endregion
    #region 생산계획(lv2) 그리드 dataview2_RowDoubleClick()
    /// <summary>
    /// On a left double-click in the lv2 grid, this finds the equipment row in m_dtTable2 and, from
    /// the clicked day column, its date, sequence and existing plan midx. It then opens either a
    /// new-plan window or an edit window.
    /// </summary>
    private void dataview2_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
    {
      string
        sColName = "";

      int
        iSelOrderMidx = -1,
        iSelEquipCode = -1;

      string
        sequence = "",
        sOrderno = "";

      int
        iCode1 = -1;

      System.DateTime
        dt = this.dtpDate.DateTime;

      // 이벤트 버튼 체크 왼쪽 버튼 인지.
      if (e.ChangedButton != MouseButton.Left)
      {
        return;
      }

      // Simple 로 선택 되지 않았다.
      if (e.HitInfo.Column == null)
      {
        return;
      }

      int
            iRowHandle = this.dataGrid2.GetListIndexByRowHandle(this.dataview2.FocusedRowHandle),
            iMidxChk = 0;

      // The row handle is converted to a list index first, so the lookup still matches m_dtTable2
      // when the grid is sorted or filtered.
      DataRow
        nEquipRow = m_dtTable2.Rows[iRowHandle];

      iSelEquipCode = int.Parse(nEquipRow["equip_code"].ToString());
      iCode1 = int.Parse(nEquipRow["code1"].ToString());


      // The order number comes from the focused lv3 row only when its index is inside m_dtTable3;
      // otherwise it stays empty.
      iMidxChk = this.dataGrid3.GetListIndexByRowHandle(this.dataview3.FocusedRowHandle);
      if (iMidxChk >= 0 && m_dtTable3 != null && iMidxChk < m_dtTable3.Rows.Count)
      {
        DataRow
          nPOrderRow = m_dtTable3.Rows[iMidxChk];

        sOrderno = nPOrderRow["order_no"].ToString();
      }

      // The band named "line" holds the fixed line columns. Any other band is a day band, whose
      // cells map to plan slots.
      if (((BaseColumn)((GridColumn)e.HitInfo.Column).ParentBand).Name.ToString() != "line")
      {
        sColName = dataGrid2.CurrentColumn.FieldName;
        string
          sDayInfo = (((BaseColumn)((GridColumn)e.HitInfo.Column).ParentBand)).Header.ToString();
        // Rebuilds the date from fixed positions in the header pattern "yyyy년 MM월 dd일" written by
        // SetGrid2HeaderName: the year is at 0-3, the month at 6-7 and the day at 10-11. Changing
        // that pattern breaks this parse.
        dt = Convert.ToDateTime(sDayInfo.Substring(0, 4) + "-" + sDayInfo.Substring(6, 2) + "-" + sDayInfo.Substring(10, 2));

        // Takes the two characters at positions 6 and 7 of the field name, so day-band field names
        // must be at least eight characters long.
        sequence = sColName.Substring(6, 2);

        // Each day column has a companion "<field>_midx" column holding the plan's midx. A value
        // of -1 there, like a click on the line band, opens the new-plan path.
        iSelOrderMidx = int.Parse(nEquipRow[sColName + "_midx"].ToString());
      }
      else
      {
        iSelOrderMidx = -1;
      }

      // 신규 등록.
      if (iSelOrderMidx == -1)
      {
        bool? rt = new ProdPlanSaveWindow(SaveMode.ADDNEW, iCode1, iSelEquipCode, sequence)
        {
          Owner = this.Owner,
          IsShowContinue = false,
          m_bPlandateParam = dt,
          CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler),
        }.ShowDialog();

        if (rt != null && rt == false)
        {
          return;
        }
      }
      else
      {
        bool? rt = new ProdPlanSaveWindow(SaveMode.EDIT)
        {
          Owner = this.Owner,
          CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler),
          Midx = iSelOrderMidx.ToString(),
          Order_No = sOrderno,
        }.ShowDialog();

        // In edit mode only an explicit true result reloads the sheet. Cancel and null both leave
        // the screen as it was.
        if (rt == null || rt == false)
        {
          return;
        }
        RefreshSheet();
      }
    }
    #endregion
    #region 생산계획(lv2) 그리드 dataview2_MouseRightButtonUp()
    /// <summary>
    /// 우측 버튼 선택
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void dataview2_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // On a right-click over an existing plan cell in a day band, this starts the quick
      // work-order print. Headers, empty areas and line-band cells are ignored.
      TableViewHitInfo hitInfo = dataview2.CalcHitInfo(e.OriginalSource as DependencyObject);
      if (hitInfo == null || hitInfo.RowHandle < 0 || hitInfo.Column == null)
      {
        return;
      }

      if (((BaseColumn)((GridColumn)hitInfo.Column).ParentBand).Name.ToString() == "line")
      {
        return;
      }

      int iRowHandle = this.dataGrid2.GetListIndexByRowHandle(hitInfo.RowHandle);
      if (iRowHandle < 0 || m_dtTable2 == null || iRowHandle >= m_dtTable2.Rows.Count)
      {
        return;
      }

      DataRow nPlanRow = m_dtTable2.Rows[iRowHandle];
      string sColumnName = hitInfo.Column.FieldName;
      object planMidxObj = nPlanRow[sColumnName + "_midx"];
      // A null or DBNull midx is read as -1 (no plan), so empty slots never reach the print path.
      int iPlanMidx = (planMidxObj == null || planMidxObj == DBNull.Value) ? -1 : Convert.ToInt32(planMidxObj);

      // 신규 계획이면 종료 / 이미 생성된 계획이면 작업지시서 출력
      if (iPlanMidx == -1)
      {
        return;
      }
      else
      {
        StartWorkOrderQuick(nPlanRow, iPlanMidx, sColumnName);
      }
    }

    /// <summary>
    /// 우클릭 1번 : 미출력 작업지시 조회 후 바로 출력창 호출
    /// </summary>
    private void StartWorkOrderQuick(DataRow _dtPlanRow, int _iPlanMidx, string _sColumnName)
    {
      // 작업자가 [생산작업지시서] 메뉴에 접근 권한이 없으면 종료
      if (!GVar.Auth.CheckAuth("ProdOrderReportUC", J3Main.DbObject.AuthorityType.INPUT))
      {
        return;
      }

      // 계획 기준으로 작업지시 불러오기
      RefreshSheet_Ord(_dtPlanRow);
      
      
      // 불러왔으나 등록된 작업지시가 없으면 종료
      if (m_dtTable3 == null || m_dtTable3.Rows.Count == 0)
      {
        FloatMsg.Show("등록된 작업지시가 없습니다.", this, false, 1000);
        return;
      }

      // 작업지시 미선택
      dataGrid3.SelectedItems.Clear();

      // 표시용 변수 준비
      string prodName = string.Empty;
      string equipName = string.Empty;

      // 미출력(order_state == 0) 선택
      foreach (DataRowView row in m_dtTable3.DefaultView)
      {
        if (Convert.ToInt32(row["plan_midx"]) == _iPlanMidx && Convert.ToInt32(row["order_state"]) == 0)
        {
          dataGrid3.SelectedItems.Add(row);

          // The product and equipment names in the prompt come from the first matching order only.
          if (prodName == string.Empty)
          {
            prodName = row["pname"].ToString();
            equipName = row["equip_name"].ToString();
          }
        }
      }

      if (dataGrid3.SelectedItems.Count == 0)
      {
        FloatMsg.Show("이미 출력했거나 작업지시가 없습니다.", this, false, 1000);
        return;
      }

      // Uses the same field-name positions as the double-click handler. For a field name whose
      // seventh and eighth characters are "09", the label is "09시"; shorter names give an empty
      // label.
      string sequence = _sColumnName.Length >= 8
                ? _sColumnName.Substring(6, 2) + "시"
                : string.Empty;

      // 출력 확인 팝업
      if (MsgBox.ShowYesNo(prodName + " (" + equipName + " " + sequence + ") " + "작업지시서를 출력하시겠습니까?") == MessageBoxResult.No)
      {
        return;
      }

      btnPrintOrder_Click(this, new RoutedEventArgs());
    }
    #endregion
    #region 생산계획(lv2) 그리드 CurrentItemChanged()
    /// <summary>
    /// Reloads the lv3 orders for the newly focused lv2 row, or reloads with null when focus leaves
    /// all rows.
    /// </summary>
    private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
    {
      object
        eRout = e.RoutedEvent;

      // 체크사항(안주면 그리드 뿌릴 때 에러난다.)
      if (eRout == null)
      {
        return;
      }

      DataRowView
        nSelRow = e.NewItem as DataRowView;

      if (nSelRow == null)
      {
        RefreshSheet_Ord(null);
        return;
      }
      // m_SelRow is null while RefreshSheet_Ord runs and is set only after it returns, so code
      // reached during the reload sees no selected plan row.
      m_SelRow = null;
      RefreshSheet_Ord(nSelRow.Row);
      m_SelRow = nSelRow.Row;


    }
    #endregion
    #region 생산계획(lv2) 날짜 가변 처리
    private void dtpDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
    {
      SetGrid2HeaderName();
    }

    // 가변
    private void SetGrid2HeaderName()
    {
      // Labels the 14 day bands with dtpDate plus 0 to 13 days. dataview2_RowDoubleClick parses
      // these header texts back into dates.
      this.day01.Header = this.dtpDate.DateTime.ToString("yyyy년 MM월 dd일");
      this.day02.Header = this.dtpDate.DateTime.AddDays(1).ToString("yyyy년 MM월 dd일");
      this.day03.Header = this.dtpDate.DateTime.AddDays(2).ToString("yyyy년 MM월 dd일");
      this.day04.Header = this.dtpDate.DateTime.AddDays(3).ToString("yyyy년 MM월 dd일");
      this.day05.Header = this.dtpDate.DateTime.AddDays(4).ToString("yyyy년 MM월 dd일");
      this.day06.Header = this.dtpDate.DateTime.AddDays(5).ToString("yyyy년 MM월 dd일");
      this.day07.Header = this.dtpDate.DateTime.AddDays(6).ToString("yyyy년 MM월 dd일");
      this.day08.Header = this.dtpDate.DateTime.AddDays(7).ToString("yyyy년 MM월 dd일");
      this.day09.Header = this.dtpDate.DateTime.AddDays(8).ToString("yyyy년 MM월 dd일");
      this.day10.Header = this.dtpDate.DateTime.AddDays(9).ToString("yyyy년 MM월 dd일");
      this.day11.Header = this.dtpDate.DateTime.AddDays(10).ToString("yyyy년 MM월 dd일");
      this.day12.Header = this.dtpDate.DateTime.AddDays(11).ToString("yyyy년 MM월 dd일");
      this.day13.Header = this.dtpDate.DateTime.AddDays(12).ToString("yyyy년 MM월 dd일");
      this.day14.Header = this.dtpDate.DateTime.AddDays(13).ToString("yyyy년 MM월 dd일");
    }
    #endregion
    #region 생산계획(lv3) 그리드 dataview3_RowDoubleClick()
    private void dataview3_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
    {
      if (e.ChangedButton != MouseButton.Left)
        return;
    }
    #endregion

    #region 생산계획 조회(lv3) 그리드 DataConfirm()
    /// <summary>
    /// 적용 입력
    /// </summary>
    /// <param name="_rowIndex"></param>
    private void DataConfirm(int _rowIndex)
    {
      // Calls DataDelete_Comfirm only when the row's confirm_yn cell converts to boolean true.
      object
        oTemp = this.dataGrid3.GetCellValue(_rowIndex, "confirm_yn");

      if (Convert.ToBoolean(oTemp) == true)
      {
        DataDelete_Comfirm(_rowIndex);
      }
    }

    /// <summary>
    /// 작업지시서 삭제 작업.
    /// </summary>
    /// <param name="_rowIndex"></param>
    /// <returns></returns>
    private bool DataDelete_Comfirm(int _rowIndex)
    {
      return true;
    }
    #endregion
    #region 핸들러
    /// <summary>
    /// Returns the focused row of dataGrid2 when grd is 2, and of dataGrid1 for any other value.
    /// int.MinValue is the grid's handle for no focused row, which gives null.
    /// </summary>
    private DataRowView GetFocusedRowView(MjDataGrid dataGrid, int grd = 0)
    {
      if (grd == 2)
      {
        int handle = dataGrid2.View.FocusedRowHandle;
        if (handle == int.MinValue)
        {
          return null;
        }
        return dataGrid2.GetRow(handle) as DataRowView;
      }
      else
      {
        int handle = dataGrid1.View.FocusedRowHandle;
        if (handle == int.MinValue)
        {
          return null;
        }
        return dataGrid1.GetRow(handle) as DataRowView;
      }
    }
    #endregion
    /// <summary>
    /// Returns true for any string that int.TryParse accepts, except the exact text "0". So "12"
    /// and "-5" give true, "0" and "abc" give false, and "00" gives true because only the literal
    /// "0" is excluded.
    /// </summary>
    public bool chk_num(string str)
    {
      int num = 0;

      if (!int.TryParse(str, out num) || str == "0")
        return false;

      return true;
    }
    #region 미사용
    private void chkShowProdOrder_Click(object sender, RoutedEventArgs e)
    {
    }
    public bool chkPlan(string plan_time, string equip_code, int code)
    {
      string
          sQuery = String.Empty;

      int
          iEquipCode = 0;

      int.TryParse(equip_code, out iEquipCode);

      // Doubles backslashes and single quotes in plan_time before placing it inside the quoted SQL
      // literal, while equip_code falls back to 0 when it does not parse.
      sQuery = " SELECT * FROM prodplan_mmdd WHERE plan_time = '" + (plan_time ?? "").Replace("\\", "\\\\").Replace("'", "''") + "' AND equip_code = " + iEquipCode.ToString() + " AND CODE1 = " + code + " ";

      GVar.Db.GetRowCount(sQuery, "", false);

      return true;
    }
    #endregion

    private void btnProduct_Click(object sender, RoutedEventArgs e)
    {
      // Opens the product category picker in search mode, modally and owned by this screen's
      // owner.
      ProductCategoryPopUpWindow
       productPopWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH)
       {
         Owner = this.Owner
       };

      bool? rt = productPopWindow.ShowDialog();

      // Only an OK result sets the category combo from the picker's result. It also empties
      // dataGrid1, which shows no rows until it is reloaded.
      if (rt != null && (bool)rt == true)
      {
        this.cmbProductCategory.SelectedValue = productPopWindow.Code2_Sub_Result;

        this.dataGrid1.ItemsSource = null;
      }
    }

    private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (e.RemovedItems.Count == 0)
        return;
    }
  }
}
