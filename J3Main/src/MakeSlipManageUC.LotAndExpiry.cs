/*
 * Grid handlers and helpers for the production slip screen, working on a master grid (dataGrid1
 * over m_dtTableMst) and a detail grid (dataGrid2 over m_dtTableDet). Master cell validators open
 * lookup windows for the ordering customer and the production line, and a make-type validator
 * reloads cost and customer from the product tables. Expiry and lot button handlers open
 * allocation dialogs, then rebuild one detail row's display text; the Total methods rebuild every
 * detail row from a single query, and the ReturnTotal methods read stock rows with in_type 4 and
 * prefix the text instead. The DBPatch methods add the columns and tables those queries read when
 * they are absent, and the print buttons first check that the selection holds a matching saved
 * row.
 */
namespace J3Main
{
  using System;
  using System.Data;
  using System.Windows;
  using System.Windows.Controls;
  using J3Main.BaseClasses;
  using DevExpress.Xpf.Grid;
  using DevExpress.Xpf.Printing;
  using DevExpress.XtraPrinting;
  using DevExpress.XtraReports.UI;
  using J3Main.DbObject;
  using J3Main.Modules;
  using MjLib;
  using MjWpfControls;
  using MjWpfForms;
  using Newtonsoft.Json;

  public partial class MakeSlipManageUC : MdiChildCommon
  {
    #region GridColumnOrd_Cname_Validate - 납품처
    /// <summary>
    /// Validator for the ordering customer cell. It blocks make type 0 and handles a cleared cell,
    /// then runs a customer lookup seeded with the typed text. A pick writes code and code1 to the
    /// row and puts the name in the editor; a cancel hides the editor and keeps focus if Enter was
    /// pressed.
    /// </summary>
    private void GridColumn1_Ord_Cname_Validate(object sender, GridCellValidationEventArgs e)
    {
      // The make type is read from the focused row, not from e.RowHandle; a value of 0 forbids
      // choosing an ordering customer.
      if (int.Parse(dataGrid1.GetFocusedRowCellValue("maketype").ToString()) == 0)
      {
        MessageBox.Show(Properties.Resources.Str14301, GMod.GetApplicationProductName());
        this.dataGrid1.View.HideEditor();
        if (this.dataGrid1.IsEnterKeyPressed)
        {
          this.dataGrid1.StayCurrentCell(e);
        }

        return;
      }

      // A null new value with a non-null old value means the user emptied the cell. If the user
      // answers No, execution falls through to the lookup with empty search text.
      if (e.Value == null)
      {
        if (e.CellValue != null)
        {
          if (MsgBox.ShowYesNo(Properties.Resources.Str06853, string.Empty, false) == MessageBoxResult.Yes)
          {

            DataRow dr = ((DataRowView)e.Row).Row;
            dr["ord_ccode"] = DBNull.Value;
            dr["ord_ccode1"] = string.Empty;
            dr["ord_cname"] = string.Empty;

            // Nulling the active editor makes the grid commit an empty cell, matching the cleared
            // row fields above.
            this.dataGrid1.View.ActiveEditor.EditValue = null;

            return;
          }
        }
      }

      CustomersFindWindow.Params fparam = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
      // The row handle is converted to a list index because the grid's visible order can differ
      // from the table order. The lookup is then limited to the row's office, buy mode and
      // make-type customers.
      fparam.Ocode = (int)m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["ocode"];
      fparam.BizMode = BizMode.BUY;
      fparam.IsMakeTypeOnlyYn = true;
      DataRow find = TableBase.ShowFindWindow(new CustomersTable.DataFind(), fparam, Window.GetWindow(this));
      
      if (find != null)
      {
        DataRow dr = ((DataRowView)e.Row).Row;
        dr["ord_ccode"] = find["code"];
        dr["ord_ccode1"] = find["code1"];
        this.dataGrid1.View.ActiveEditor.EditValue = find["comp_name"];
      }
      else
      {
        this.dataGrid1.View.HideEditor();
        if (this.dataGrid1.IsEnterKeyPressed)
        {
          this.dataGrid1.StayCurrentCell(e);
        }
      }
    }
    #endregion

    #region MstPriceRenew - 실시간 조회시 동적 단가 업데이트
    /// <summary>
    /// Reloads the stored price of the current master row from makelist_m. It returns at once when
    /// make type is 0 and the PC setting "실시간원가표시" is "True". It also does nothing for unsaved rows
    /// (midx "0") and keeps the old price when the scalar query returns empty text.
    /// </summary>
    private void MstPriceRenew()
    {
      if ((int)this.m_MakeType == 0 && GVar.ConfigPC.GetValue("실시간원가표시", "False") == "True")
      {
        return;
      }

      string sql = string.Empty;
      string rtnS = string.Empty;

      if (m_dtRowMst != null && m_dtRowMst["midx"].ToString() != "0")
      {
        sql = "SELECT a.price FROM makelist_m AS a WHERE a.midx = " + m_dtRowMst["midx"].ToString();

        rtnS = GVar.Db.ExecuteScalar(sql, true);
        if (rtnS != string.Empty)
        {
          m_dtRowMst["price"] = double.Parse(rtnS);
          // AcceptChanges keeps the refreshed price from marking the row as edited.
          m_dtRowMst.AcceptChanges();
        }
      }
    }

    /// <summary>
    /// Fills a master row's unit cost from product_d.makeprice for the login office, and its
    /// ordering customer from bomlist_link and customers. With make type "1" all four fields are
    /// copied, but only when a row is found. Any other type copies the cost if found and always
    /// clears the customer fields. Example: type "2", makeprice 1500 gives pcucost "1500",
    /// ord_ccode DBNull and empty code1 and name.
    /// </summary>
    private void GetMakePriceOrdCCode(int iRow, string _maketype)
    {
      DataRow nRow = this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(iRow)];

      // Rows without a product code have nothing to price, so they are left untouched.
      if (nRow["pcode"].ToString() == string.Empty)
      {
        return;
      }
      
      string sql = string.Empty;
      sql += " SELECT d.makeprice, b.ord_ccode, c.code1 as ord_ccode1, c.comp_name";
      sql += " FROM product_m AS p";
      sql += " INNER JOIN product_d AS d ON p.code=d.pcode";
      // LEFT JOINs keep the price row even when no linked customer exists; the customer columns
      // then come back null.
      sql += " LEFT JOIN bomlist_link AS b ON p.code=b.pcode";
      sql += " LEFT JOIN customers AS c ON b.ord_ccode=c.code";
      sql += " WHERE p.code=" + nRow["pcode"].ToString();
      sql += " AND d.ocode=" + GVar.LoginUser.OfficeCode.ToString();
      
      DataRow nrowPrice = GVar.Db.GetDataRow(sql);

      if (_maketype == "1") 
      {
        if (nrowPrice != null)
        {
          nRow["pcucost"] = nrowPrice["makeprice"].ToString();
          nRow["ord_ccode"] = GMod.ConvertToInt(nrowPrice["ord_ccode"]);
          nRow["ord_ccode1"] = nrowPrice["ord_ccode1"].ToString();
          nRow["ord_cname"] = nrowPrice["comp_name"].ToString();
          
          // The row is accepted so these looked-up values do not count as user edits.
          nRow.AcceptChanges();
        }

        return;
      }

      if (nrowPrice != null)
      {
        nRow["pcucost"] = nrowPrice["makeprice"].ToString();
      }
      nRow["ord_ccode"] = DBNull.Value;
      nRow["ord_ccode1"] = "";
      nRow["ord_cname"] = "";
      nRow.AcceptChanges();
    }
    #endregion

    #region GridColumnline_name_Validate - 라인코드
    /// <summary>
    /// Validator for the production line cell. It opens the line lookup and stores the chosen name
    /// in the editor and the code in line_code.
    /// </summary>
    private void GridColumnline_name_Validate(object sender, GridCellValidationEventArgs e)
    {
      // The last row in m_dtTableMst is exempt; for every other row, a non-zero makeord_midx (data
      // from a work order) locks the line.
      if (this.dataGrid1.GetListIndexByRowHandle(e.RowHandle) != (this.m_dtTableMst.Rows.Count - 1))
      {
        //작업지시건만 체크
        if ((int)this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"] != 0)
        {
          MessageBox.Show("작업지시에서 넘어온 자료는 생산라인을 수정할 수 없습니다.", Properties.Resources.Str01055);
          this.dataGrid1.View.HideEditor();
          return;
        }
      }

      BaseClasses.FindWindowParamsBase fparam = new MakeLineInfoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
      DataRow find = TableBase.ShowFindWindow(new MakeLineTable.DataFind(), fparam, Window.GetWindow(this));
      if (find != null)
      {
        this.dataGrid1.View.ActiveEditor.EditValue = find["name"];
        // The code goes to the focused row, while the name goes through the editor so the grid
        // commits it as the cell value.
        this.dataGrid1.SetFocusedRowCellValue("line_code", find["code"]);
      }
      else
      {
        this.dataGrid1.View.HideEditor();
        if (this.dataGrid1.IsEnterKeyPressed)
        {
          this.dataGrid1.StayCurrentCell(e);
        }
      }
    }

    #endregion

    /// <summary>
    /// Saves the chosen line filter in the form settings and reloads the sheet.
    /// </summary>
    private void cmbLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // No removed items means the initial selection, not a user change, so no reload is done.
      if (e.RemovedItems.Count == 0)
      {
        return;
      }

      if (this.cmbLine.Items.Count == 0)
      {
        return;
      }

      if (this.cmbLine.SelectedValue != null)
      {
        m_cfgForm.SetValue("cmbLine", this.cmbLine.SelectedValue.ToString());
      }
      else
      {
        // A null selection writes back the stored value (default "-1"), leaving the saved filter
        // as it was before the reload.
        m_cfgForm.SetValue("cmbLine", m_cfgForm.GetValue("cmbLine", "-1"));
      }

      RefreshSheet(false);
    }

    /// <summary>
    /// The new make type is passed in from e.Value because the row still holds the old value while
    /// validation runs.
    /// </summary>
    private void col_maketype_Validate(object sender, GridCellValidationEventArgs e)
    {
      int iRow = e.RowHandle;
      GetMakePriceOrdCCode(iRow, e.Value.ToString());
    }

    #region [소비기한]관련
    /// <summary>
    /// BeginInvoke queues the dialog to run after the click event finishes, not inside the button
    /// handler.
    /// </summary>
    private void ButtonEditSettings_ExpriationButtonClick(object sender, RoutedEventArgs e)
    {
      this.Dispatcher.BeginInvoke(new Action(ExpriationButtonClick));
    }

    /// <summary>
    /// Opens the expiry allocation dialog for the focused detail row and refreshes its expiry text
    /// when the dialog returns true.
    /// </summary>
    private void ExpriationButtonClick()
    {
      int iRow = this.tableView2.FocusedRowHandle;
      DataRowView view = this.dataGrid2.GetRow(iRow) as DataRowView;
      DataRow nWorkRow = view.Row;
      bool bIsMoldChange = false;
      int iMidx = 0;
      int iSeq = 0;
      iSeq = int.Parse(nWorkRow["seq"].ToString());
      // A seq of 0 means the detail row has no product yet, so there is nothing to allocate.
      if (iSeq == 0)
      {
        MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
        return;
      }
      iMidx = int.Parse(nWorkRow["midx"].ToString());
      ExpriationOutWindow fform = new ExpriationOutWindow(5, iMidx, iSeq, bIsMoldChange);
      fform.Owner = this.Owner;
      bool? result = fform.ShowDialog();
      if (true == result)
      {
        //[소비기한]갱신
        RefreshSheetExpMakeRow(nWorkRow);
      }
      // This runs whether or not the dialog was confirmed. It moves to the next cell when the
      // expiry add-on is on, the column is a tab stop and the row has a product name, so keyboard
      // entry goes on.
      if (GVar.ConfigDB.AddonExpriation && IsTabStopColumn("expriation_date") &&
          this.dataGrid2.GetCellValue(iRow, "pname").ToString() != "")
      {
        this.dataGrid2.IsEnterKeyPressed = true;
        this.tableView2.MoveNextCell();
      }
    }

    /// <summary>
    /// Rebuilds one detail row's expiry text from makelist_d_expriation as comma-joined
    /// "yyyy-MM-dd[qty]" entries, ordered by date and expiry seq. With no records, or a null
    /// result, the row gets the placeholder text that invites registering.
    /// </summary>
    private void RefreshSheetExpMakeRow(DataRow _nRow)
    {
      if (!GVar.ConfigDB.AddonExpriation)
      {
        return;
      }
      int i;
      string sql = string.Empty;
      string s1 = string.Empty;
      string s2 = string.Empty;
      sql = "SELECT * FROM makelist_d_expriation AS a";
      sql += " WHERE";
      sql += " a.midx = " + _nRow["midx"].ToString();
      sql += " AND a.seq = " + _nRow["seq"].ToString();
      sql += " ORDER BY a.midx, a.seq, a.expriation_date, a.expriation_seq";

      DataTable dtS = GVar.Db.GetDataTable(sql, true, false);
      if (null == dtS)
      {
        _nRow["expriation_date"] = "등록/보기";
        _nRow.AcceptChanges();
        return;
      }
      if (dtS.Rows.Count == 0)
      {
        _nRow["expriation_date"] = "등록/보기";
        _nRow.AcceptChanges();
        return;
      }
      for (i = 0; i < dtS.Rows.Count; i++)
      {
        // The qty format adds thousands separators and keeps up to four decimals with trailing
        // zeros dropped: 1234.5 gives "1,234.5" and 3 gives "3".
        s2 = Convert.ToDateTime(dtS.Rows[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", dtS.Rows[i]["qty"]) + "]";
        if (s1 == "")
        {
          s1 = s2;
        }
        else
        {
          s1 = s1 + "," + s2;
        }
      }
      if (s1 != "")
      {
        _nRow["expriation_date"] = s1;
        _nRow.AcceptChanges();
      }
      else
      {
        _nRow["expriation_date"] = "등록/보기";
        _nRow.AcceptChanges();
      }
    }

    /// <summary>
    /// Rebuilds expiry text for every detail row with one query over all their midx values, then
    /// filters the result per row by midx and seq. Rows with no records keep their current text
    /// instead of getting the placeholder.
    /// </summary>
    private void RefreshSheetExpMakeTotal()
    {
      if (!GVar.ConfigDB.AddonExpriation)
      {
        return;
      }
      int i;
      string sql = string.Empty;
      DataRow[] dtR;
      string s0 = string.Empty;
      string s1 = string.Empty;
      string s2 = string.Empty;
      DataTable dt;

      foreach (DataRow nrow in this.m_dtTableDet.Rows)
      {
        if (s0 == "")
        {
          s0 = nrow["midx"].ToString();
        }
        else
        {
          // Wrapping both sides in commas matches whole ids only: with s0 "12,30", id 2 checks
          // ",12,30," for ",2," and is appended, where a plain Contains would have matched.
          if (!("," + s0 + ",").Contains("," + nrow["midx"].ToString() + ","))
          {
            s0 = s0 + "," + nrow["midx"].ToString();
          }
        }
      }
      if (s0 == "")
      {
        return;
      }
      sql = "SELECT * FROM makelist_d_expriation AS a";
      sql += " WHERE";
      sql += " a.midx in (" + s0 + ")";
      sql += " ORDER BY a.midx, a.seq, a.expriation_date, a.expriation_seq";

      dt = GVar.Db.GetDataTable(sql, true, false);
      if (null == dt)
      {
        return;
      }
      if (dt.Rows.Count == 0)
      {
        return;
      }
      foreach (DataRow nrow in this.m_dtTableDet.Rows)
      {
        // Parsing then reprinting midx and seq gives bare integers for the numeric filter
        // expression.
        dtR = dt.Select(" midx = " + int.Parse(nrow["midx"].ToString()).ToString() + " AND seq = " + int.Parse(nrow["seq"].ToString()).ToString(), "expriation_date, expriation_seq");
        s1 = string.Empty;
        if (dtR.Length != 0)
        {
          for (i = 0; i < dtR.Length; i++)
          {
            s2 = string.Empty;
            s2 = System.Convert.ToDateTime(dtR[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", dtR[i]["qty"]) + "]";
            if (s1 == "")
            {
              s1 = s2;
            }
            else
            {
              s1 = s1 + "," + s2;
            }
          }
        }
        if (s1 != "")
        {
          nrow["expriation_date"] = s1;
          nrow.AcceptChanges();
        }
      }
    }

    /// <summary>
    /// Shows returned-in stock for each detail row, taken from expriation_stock rows with in_type 4
    /// that are linked by link_key_mast and link_key_det. It uses f_qty as the quantity and puts
    /// the "[반입]:" prefix before the list.
    /// </summary>
    private void RefreshSheetExpMakeReturnTotal()
    {
      if (!GVar.ConfigDB.AddonExpriation)
      {
        return;
      }
      int i;
      string sql = string.Empty;
      DataRow[] dtR;
      string s0 = string.Empty;
      string s1 = string.Empty;
      string s2 = string.Empty;
      DataTable dt;

      foreach (DataRow nrow in this.m_dtTableDet.Rows)
      {
        // Unlike RefreshSheetExpMakeTotal, ids are not deduplicated here; repeated values in an
        // SQL IN list do not change the result.
        s0 = s0 == "" ? nrow["midx"].ToString() : s0 + "," + nrow["midx"].ToString();
      }
      if (s0 == "")
      {
        return;
      }
      sql = "SELECT * FROM expriation_stock AS a";
      sql += " WHERE";
      sql += " a.in_type = 4";
      sql += " AND a.link_key_mast in (" + s0 + ")";
      sql += " ORDER BY a.link_key_mast, a.link_key_det, a.expriation_date";

      dt = GVar.Db.GetDataTable(sql, true, false);
      if (null == dt)
      {
        return;
      }
      if (dt.Rows.Count == 0)
      {
        return;
      }
      foreach (DataRow nrow in this.m_dtTableDet.Rows)
      {
        // The link keys are matched as quoted literals, while RefreshSheetExpMakeTotal filters
        // with bare numbers.
        dtR = dt.Select(" link_key_mast = '" + nrow["midx"].ToString() + "' AND link_key_det = '" + nrow["seq"].ToString() + "'", "expriation_date");
        s1 = string.Empty;
        if (dtR.Length != 0)
        {
          for (i = 0; i < dtR.Length; i++)
          {
            s2 = string.Empty;
            s2 = Convert.ToDateTime(dtR[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", dtR[i]["f_qty"]) + "]";
            if (s1 == "")
            {
              s1 = s2;
            }
            else
            {
              s1 = s1 + "," + s2;
            }
          }
        }
        if (s1 != "")
        {
          nrow["expriation_date"] = "[반입]:" + s1;
          nrow.AcceptChanges();
        }
      }
    }

    /// <summary>
    /// Schema patch for the expiry add-on. Each column or table is checked on its own before it is
    /// created, so repeated runs and partly patched databases both end up complete.
    /// </summary>
    private void DBPatch_Expriation()
    {
      //생산마스터
      string sql = string.Empty;
      if (!GVar.Db.IsExistColumn("makelist_m", "expriation_date"))
      {
        sql = "ALTER TABLE `makelist_m`";
        sql += " ADD COLUMN `expriation_date` DATE NULL DEFAULT NULL COMMENT '소비기한'";
        GVar.Db.ExecuteNonQuerySilent(sql);
      }
      if (!GVar.Db.IsExistColumn("makelist_m", "expriation_midx"))
      {
        //소비기한입고KEY
        sql = "ALTER TABLE `makelist_m`";
        sql += " ADD COLUMN `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY'";
        GVar.Db.ExecuteNonQuerySilent(sql);
      }
      if (!GVar.Db.IsExistTable("makelist_d_expriation"))
      {
        //[소비기한]생산 원재료 불출내역
        sql = "CREATE TABLE `makelist_d_expriation` (";
        sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
        sql += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
        sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
        sql += " `expriation_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '소비기한 순번',";
        sql += " `expriation_date` DATE NOT NULL COMMENT '소비기한/제조일자',";
        sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
        sql += " `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY',";
        sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
        // expriation_seq in the key lets one detail line hold several expiry entries of the same
        // product. Entries are deleted with their makelist_d line or their stock entry, and a
        // referenced product cannot be deleted.
        sql += " PRIMARY KEY(`midx`, `seq`, `pcode`, `expriation_seq`),";
        sql += " INDEX `fk_makelist_d_expriation__pcode` (`pcode`),";
        sql += " INDEX `fk_makelist_d_expriation__udi_midx` (`expriation_midx`),";
        sql += " CONSTRAINT `fk_makelist_d_expriation__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makelist_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
        sql += " CONSTRAINT `fk_makelist_d_expriation__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
        sql += " CONSTRAINT `fk_makelist_d_expriation__expriation_midx` FOREIGN KEY(`expriation_midx`) REFERENCES `expriation_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
        sql += " )";
        sql += " COMMENT = '[소비기한]생산 원재료 불출내역'";
        sql += " COLLATE = 'utf8_general_ci'";
        sql += " ENGINE = INNODB";
        GVar.Db.ExecuteNonQuerySilent(sql);
      }
    }
    #endregion [소비기한]관련

    #region [로트번호제품]관련
    /// <summary>
    /// Schema patch for the lot add-on, mirroring DBPatch_Expriation: lot columns on makelist_m and
    /// a makelist_d_mj_lot table keyed by lot_code_seq, cascading from makelist_d and mj_lot_stock.
    /// </summary>
    private void DBPatch_LotCode()
    {
      //생산마스터
      string sql = string.Empty;
      if (!GVar.Db.IsExistColumn("makelist_m", "lot_code"))
      {
        //[로트번호제품]로트번호
        sql = "ALTER TABLE `makelist_m`";
        sql += " ADD COLUMN `lot_code`  VARCHAR(50)  NOT NULL COMMENT '로트번호'";
        GVar.Db.ExecuteNonQuerySilent(sql);
      }
      if (!GVar.Db.IsExistColumn("makelist_m", "mj_lot_midx"))
      {
        //[로트번호제품]로트입고KEY
        sql = "ALTER TABLE `makelist_m`";
        sql += " ADD COLUMN `mj_lot_midx` INT(11) NULL DEFAULT NULL COMMENT '로트입고KEY'";
        GVar.Db.ExecuteNonQuerySilent(sql);
      }
      if (!GVar.Db.IsExistTable("makelist_d_mj_lot"))
      {
        //[로트번호제품]생산 원재료 불출내역
        sql = "CREATE TABLE `makelist_d_mj_lot` (";
        sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
        sql += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
        sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
        sql += " `lot_code_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '로트순번',";
        sql += " `lot_code`  VARCHAR(50)  NOT NULL COMMENT '로트번호',";
        sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
        sql += " `mj_lot_midx` INT(11) NULL DEFAULT NULL COMMENT '로트입고KEY',";
        sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
        sql += " PRIMARY KEY(`midx`, `seq`, `pcode`, `lot_code_seq`),";
        sql += " INDEX `fk_makelist_d_mj_lot__pcode` (`pcode`),";
        sql += " INDEX `fk_makelist_d_mj_lot__mj_lot_midx` (`mj_lot_midx`),";
        sql += " CONSTRAINT `fk_makelist_d_mj_lot__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makelist_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
        sql += " CONSTRAINT `fk_makelist_d_mj_lot__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
        sql += " CONSTRAINT `fk_makelist_d_mj_lot__mj_lot_midx` FOREIGN KEY(`mj_lot_midx`) REFERENCES `mj_lot_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
        sql += " )";
        sql += " COMMENT = '[로트번호제품] 원재료 불출내역'";
        sql += " COLLATE = 'utf8_general_ci'";
        sql += " ENGINE = INNODB";
        GVar.Db.ExecuteNonQuerySilent(sql);
      }
    }

    /// <summary>
    /// Stops editing of the expiry or lot cell on products not flagged for that tracking, but only
    /// while the matching add-on is enabled. The short notice is suppressed while m_bShowEditorNo
    /// is set.
    /// </summary>
    private void tableView2_ShowingEditor(object sender, ShowingEditorEventArgs e)
    {
      DataRowView view = (DataRowView)e.Row;
      if (e.Column == this.col2_expriation_date)
      {
        if (GVar.ConfigDB.AddonExpriation && System.Convert.ToSByte(view["expriation_yn"]) == 0)
        {
          e.Cancel = true;
          if (!this.m_bShowEditorNo)
          {
            FloatMsg.Show("[소비기한]관리제품만 소비기한 입력가능!", false, 1000);
          }
        }
      }
      if (e.Column == this.col2_lot_code)
      {
        if (GVar.ConfigDB.AddonLotManage && System.Convert.ToSByte(view["mj_lot_yn"]) == 0)
        {
          e.Cancel = true;
          if (!this.m_bShowEditorNo)
          {
            FloatMsg.Show("[로트번호]관리제품만 로트번호 입력가능!", false, 1000);
          }
        }
      }
    }

    /// <summary>
    /// Lot counterpart of RefreshSheetExpMakeTotal. It builds "lot_code[qty]" entries ordered by
    /// lot code, then lot seq, and leaves rows without records unchanged.
    /// </summary>
    private void RefreshSheetLotCodeMakeTotal()
    {
      if (!GVar.ConfigDB.AddonLotManage)
      {
        return;
      }
      int i;
      string sql = string.Empty;
      DataRow[] dtR;
      string s0 = string.Empty;
      string s1 = string.Empty;
      string s2 = string.Empty;
      DataTable dt;
      foreach (DataRow nrow in this.m_dtTableDet.Rows)
      {
        if (s0 == "")
        {
          s0 = nrow["midx"].ToString();
        }
        else
        {
          if (!("," + s0 + ",").Contains("," + nrow["midx"].ToString() + ","))
          {
            s0 = s0 + "," + nrow["midx"].ToString();
          }
        }
      }
      if (s0 == "")
      {
        return;
      }
      sql = "SELECT * FROM makelist_d_mj_lot AS a";
      sql += " WHERE";
      sql += " a.midx in (" + s0 + ")";
      sql += " ORDER BY a.midx, a.seq, a.lot_code, a.lot_code_seq";
      dt = GVar.Db.GetDataTable(sql, true, false);
      if (null == dt)
      {
        return;
      }
      if (dt.Rows.Count == 0)
      {
        return;
      }
      foreach (DataRow nrow in this.m_dtTableDet.Rows)
      {
        dtR = dt.Select(" midx = " + int.Parse(nrow["midx"].ToString()).ToString() + " AND seq = " + int.Parse(nrow["seq"].ToString()).ToString(), "lot_code, lot_code_seq");
        s1 = string.Empty;
        if (dtR.Length != 0)
        {
          for (i = 0; i < dtR.Length; i++)
          {
            s2 = string.Empty;
            s2 = dtR[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", dtR[i]["qty"]) + "]";
            if (s1 == "")
            {
              s1 = s2;
            }
            else
            {
              s1 = s1 + "," + s2;
            }
          }
        }
        if (s1 != "")
        {
          nrow["lot_code"] = s1;
          nrow.AcceptChanges();
        }
      }
    }

    /// <summary>
    /// Lot counterpart of RefreshSheetExpMakeReturnTotal, reading mj_lot_stock rows with in_type 4
    /// and prefixing the list with "[반입]:".
    /// </summary>
    private void RefreshSheetLotCodeMakeReturnTotal()
    {
      if (!GVar.ConfigDB.AddonLotManage)
      {
        return;
      }
      int i;
      string sql = string.Empty;
      DataRow[] dtR;
      string s0 = string.Empty;
      string s1 = string.Empty;
      string s2 = string.Empty;
      DataTable dt;
      foreach (DataRow nrow in this.m_dtTableDet.Rows)
      {
        s0 = s0 == "" ? nrow["midx"].ToString() : s0 + "," + nrow["midx"].ToString();
      }
      if (s0 == "")
      {
        return;
      }
      sql = "SELECT * FROM mj_lot_stock AS a";
      sql += " WHERE";
      sql += " a.in_type = 4";
      sql += " AND a.link_key_mast in (" + s0 + ")";
      sql += " ORDER BY a.link_key_mast, a.link_key_det, a.lot_code";
      dt = GVar.Db.GetDataTable(sql, true, false);
      if (null == dt)
      {
        return;
      }
      if (dt.Rows.Count == 0)
      {
        return;
      }
      foreach (DataRow nrow in this.m_dtTableDet.Rows)
      {
        dtR = dt.Select(" link_key_mast = '" + nrow["midx"].ToString() + "' AND link_key_det = '" + nrow["seq"].ToString() + "'", "lot_code");
        s1 = string.Empty;
        if (dtR.Length != 0)
        {
          for (i = 0; i < dtR.Length; i++)
          {
            s2 = string.Empty;
            s2 = dtR[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", dtR[i]["f_qty"]) + "]";
            if (s1 == "")
            {
              s1 = s2;
            }
            else
            {
              s1 = s1 + "," + s2;
            }
          }
        }
        if (s1 != "")
        {
          nrow["lot_code"] = "[반입]:" + s1;
          nrow.AcceptChanges();
        }
      }
    }

    #region Method

    private void ButtonEditSettings_LotCodeButtonClick(object sender, RoutedEventArgs e)
    {
      this.Dispatcher.BeginInvoke(new Action(LotCodeButtonClick));
    }

    /// <summary>
    /// Lot counterpart of ExpriationButtonClick: it opens MjLotOutWindow for the focused detail
    /// row, refreshes its lot text on a true result, then advances the cell when the lot column is
    /// a tab stop.
    /// </summary>
    private void LotCodeButtonClick()
    {
      int iRow = this.tableView2.FocusedRowHandle;
      DataRowView view = this.dataGrid2.GetRow(iRow) as DataRowView;
      DataRow nWorkRow = view.Row;
      bool bIsMoldChange = false;
      int iMidx = 0;
      int iSeq = 0;
      iSeq = int.Parse(nWorkRow["seq"].ToString());
      if (iSeq == 0)
      {
        MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
        return;
      }
      iMidx = int.Parse(nWorkRow["midx"].ToString());
      MjLotOutWindow fform = new MjLotOutWindow(5, iMidx, iSeq, bIsMoldChange);
      fform.Owner = this.Owner;
      bool? result = fform.ShowDialog();
      if (true == result)
      {
        //[로트번호제품]갱신
        RefreshSheetLotCodeMakeRow(nWorkRow);
      }
      if (GVar.ConfigDB.AddonLotManage && IsTabStopColumn("lot_code") &&
          this.dataGrid2.GetCellValue(iRow, "pname").ToString() != "")
      {
        this.dataGrid2.IsEnterKeyPressed = true;
        this.tableView2.MoveNextCell();
      }
    }

    /// <summary>
    /// Rebuilds one detail row's lot text from makelist_d_mj_lot as comma-joined "lot_code[qty]"
    /// entries. Without records it writes the placeholder text, and it accepts the row in every
    /// branch.
    /// </summary>
    private void RefreshSheetLotCodeMakeRow(DataRow _nRow)
    {
      if (!GVar.ConfigDB.AddonLotManage)
      {
        return;
      }
      int i;
      string sql = string.Empty;
      string s1 = string.Empty;
      string s2 = string.Empty;
      sql = "SELECT * FROM makelist_d_mj_lot AS a";
      sql += " WHERE";
      sql += " a.midx = " + _nRow["midx"].ToString();
      sql += " AND a.seq = " + _nRow["seq"].ToString();
      sql += " ORDER BY a.midx, a.seq, a.lot_code, a.lot_code_seq";

      DataTable dtS = GVar.Db.GetDataTable(sql, true, false);
      if (null == dtS)
      {
        _nRow["lot_code"] = "등록/보기";
        _nRow.AcceptChanges();
        return;
      }
      if (dtS.Rows.Count == 0)
      {
        _nRow["lot_code"] = "등록/보기";
        _nRow.AcceptChanges();
        return;
      }
      for (i = 0; i < dtS.Rows.Count; i++)
      {
        // The quantity format matches the expiry text, for example lot A1 with qty 2500 gives
        // "A1[2,500]".
        s2 = dtS.Rows[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", dtS.Rows[i]["qty"]) + "]";
        if (s1 == "")
        {
          s1 = s2;
        }
        else
        {
          s1 = s1 + "," + s2;
        }
      }
      if (s1 != "")
      {
        _nRow["lot_code"] = s1;
        _nRow.AcceptChanges();
      }
      else
      {
        _nRow["lot_code"] = "등록/보기";
        _nRow.AcceptChanges();
      }
    }

    #endregion Method

    #endregion [로트번호제품]관련

    #region 품질/배합/압출/컷팅/조립 공정 리포트 출력
    /// <summary>
    /// Each print button passes its process code to MesPrintValid before printing: 0 quality, 1
    /// mixing, 2 extrusion, 3 cutting, 4 assembly.
    /// </summary>
    private void btnQualityPrint_Click(object sender, RoutedEventArgs e)
    {
      if (MesPrintValid(0) == false) return;

      QualityPrint_Main();
    }

    private void btnCuttingPrint_Click(object sender, RoutedEventArgs e)
    {
      if (MesPrintValid(3) == false) return;

      MesCuttingPrint_Main();
    }

    private void btnMixturePrint_Click(object sender, RoutedEventArgs e)
    {
      if (MesPrintValid(1) == false) return;

      MixturePrint_Main();
    }

    private void btnExtrusionPrint_Click(object sender, RoutedEventArgs e)
    {
      if (MesPrintValid(2) == false) return;

      ExtrusionPrint_Main();
    }

    private void btnAssemblyPrint_Click(object sender, RoutedEventArgs e)
    {
      if (MesPrintValid(4) == false) return;

      MesAssemblyPrint_Main();
    }

    /// <summary>
    /// Maps the process code to the name stored in mes_mft_name and checks that printing has
    /// something to do. It needs a loaded table, at least one selected row, and at least one
    /// selected saved row (midx not "0") of that process.
    /// </summary>
    private bool MesPrintValid(int _iType)
    {
      int chk = 0;
      string sMesName = string.Empty;
       
      switch (_iType)
      {
        case 0 :  // 품질
          sMesName = "품질관리";
          break;
        case 1 :  // 배합
          sMesName = "배합공정";
          break;
        case 2 :  // 압출
          sMesName = "압출공정";
          break;
        case 3 :  // 컷팅
          sMesName = "컷팅공정";
          break;
        case 4 :  // 조립
          sMesName = "조립공정";
          // An unmatched code leaves the name empty, so only rows with an empty mes_mft_name would
          // pass.
          break;
      }



      if (m_dtTableMst == null)
      {
        MessageBox.Show("검색된 생산자료가 없습니다.", Properties.Resources.Str01055);
        return false;
      }

      if (this.dataGrid1.SelectedItems.Count == 0)
      {
        MessageBox.Show("선택한 생산자료가 없습니다.", Properties.Resources.Str01055);
        return false;
      }

      if (this.dataGrid1.SelectedItems.Count > 0)
      {
        foreach (object item in this.dataGrid1.SelectedItems)
        {
          DataRow dr = ((DataRowView)item).Row;
          // One matching row is enough, so the loop stops at the first hit.
          if (dr["midx"].ToString() != "0" && dr["mes_mft_name"].ToString() == sMesName)
          {
            chk++;
            break;
          }
        }
      }

      if (chk == 0)
      {
        MessageBox.Show("선택한 자료 중 출력할 자료가 없습니다.", Properties.Resources.Str01055);
        return false;
      }
                  
      return true;
    }

    #endregion 품질/배합/압출/컷팅/조립 공정 리포트 출력
  }
}
