/*
 * Lets the user attach livestock trace-number stock lots to one target and detach them again. With
 * _iType 1 the target is a sale detail line (midx and seq), with 2 a stock move (nidx), and in
 * return mode it is a read-only list of returned stock, with the type forced to 3. After the
 * window is shown, Window_ContentRendered loads the head row, whose qty becomes the target
 * quantity. It then loads the available animal_stock lots into dataGrid_Base and the rows already
 * attached into dataGrid. Adding by selected lots, adding a manual quantity and deleting all
 * reload or extend these tables and set m_bChangeYn, which decides the DialogResult the caller
 * receives.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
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

namespace J3Main
{
     /// <summary>
     /// AnimalOutWindow.xaml에 대한 상호 작용 논리
     /// </summary>
     public partial class AnimalOutWindow : Window
     {
          #region --> 선언부 : Global variable

          IConfigManager m_cfgForm;                                                  // 폼단위 자료 : 환경설정 클래스
          IConfigManager m_cfgGrid;                                                  // 그리드 단위 자료 : 환경설정 

          /// <summary>
          /// Rows already attached to the target, bound to dataGrid and keyed on animal_seq;
          /// GetPassQty subtracts the sum of their qty from m_MainQty.
          /// </summary>
          DataTable m_dtTable;
          /// <summary>
          /// Stock lots from animal_stock that still have c_qty above zero and sit at the same
          /// product and location as the target; bound to dataGrid_Base and keyed on midx.
          /// </summary>
          DataTable m_dtTable_Base;
          /// <summary>
          /// Head row for the target. When it holds exactly one row, that row supplies pcode and
          /// qty and is passed whole to the insert calls in the auto-add methods.
          /// </summary>
          DataTable m_dtTable_Head;
          /// <summary>
          /// Table returned by RefreshSheet_Insert from m_sTableName; InsertManual clones only its
          /// structure to build a new row.
          /// </summary>
          DataTable m_dtTable_Insert;

          /// <summary>
          /// Master key of the target: sale master midx for type 1 and return mode, stock_move nidx
          /// for type 2.
          /// </summary>
          int m_iMidx;
          /// <summary>
          /// Detail sequence of the target. It defaults to -1 and is only put into queries for type
          /// 1 and return mode.
          /// </summary>
          int m_iSeq;
          string m_sTableName;
          string m_sSubMastName;
          string m_sSubDetName;
          /// <summary>
          /// 1 = sale line, 2 = stock move, 3 = return view. The constructor sets 3 whenever return
          /// mode is on, whatever value was passed.
          /// </summary>
          int m_iType;
          bool m_bReturnYn;
          /// <summary>
          /// Set after any successful add, manual insert or delete; Window_Closing and
          /// btnSelect_Click turn it into DialogResult true.
          /// </summary>
          bool m_bChangeYn;
          /// <summary>
          /// True when the head product has a non-zero set_yn. In that case InsertManual takes
          /// pcode from cmbProd instead of from the head row.
          /// </summary>
          bool m_bSetYn;
          /// <summary>
          /// Target quantity taken from the head row's qty; it stays 0 when the head row cannot be
          /// loaded.
          /// </summary>
          double m_MainQty;

          #endregion

          /// <summary>
          /// 출력부 초기화
          /// </summary>
          public AnimalOutWindow(int _iType, int _iMidx, int _iSeq = -1, bool _bReturnYn = false)
          {
               InitializeComponent();

               // The grid config is keyed by the form config's ID, so the form config must be
               // loaded first.
               m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
               m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

               m_iMidx = _iMidx;
               m_iSeq = _iSeq;
               m_iType = _iType;
               m_dtTable = null;
               m_dtTable_Base = null;
               m_dtTable_Head = null;
               m_bReturnYn = _bReturnYn;
               m_bSetYn = false;

               m_MainQty = 0;

               // In return mode, rows are read from animal_stock through their link keys to a sale
               // line, and m_iType becomes 3 so that ChangeStatus hides all editing controls.
               if (m_bReturnYn == true)
               {
                    Title = "[축산물이력제]상품 반품입고내역";
                    m_sTableName = "animal_stock";                                  // 저장위치
                    m_sSubMastName = "sale_m";                                      // 출고번호
                    m_sSubDetName = "sale_d";                                       // 출고순번
                    ThemeManager.SetThemeName(dataGrid, "VS2010");

                    ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BUY, true);

                    m_iType = 3;
               }
               else
               {
                    // For type 2 no detail table name is set, because the type 2 head query reads
                    // a single stock_move row. For any other type without return mode, no table
                    // names are set at all.
                    if (m_iType == 1)                                               // 축산물이력제 상품 출고내역
                    {
                         Title = "[축산물이력]상품 출고내역";
                         m_sTableName = "sale_d_animal";                                  // 저장위치
                         m_sSubMastName = "sale_m";                                       // 출고번호
                         m_sSubDetName = "sale_d";                                        // 출고순번
                    }
                    else if (m_iType == 2)                                                // 축산물이력제 상품 창고이동 내역
                    {
                         Title = "[축산물이력]상품 창고이동 내역";
                         m_sTableName = "stock_move_animal";                              // 저장위치
                         m_sSubMastName = "stock_move";                                   // 출고번호
                    }
               }
          }

          #region Windows Event
          private void Window_Loaded(object sender, RoutedEventArgs e)
          {
               // If the shared load routine refuses the window, it closes at once and no grids or
               // data are set up.
               if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
               {
                    Close();
                    return;
               }

               // 수량 소수점 표현
               txt_Qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;

               // Only the layout and grid styles are prepared here; the data is queried later in
               // Window_ContentRendered, after the window has been drawn.
               ChangeStatus();
               InitSpread();
          }


          /// <summary>
          /// 폼 상황표시
          /// </summary>
          private void ChangeStatus()
          {
               // Type 3 is a view-only mode: it removes the row checkbox column and the function
               // panel, and collapses two layout rows to zero height.
               if (m_iType == 3)
               {
                    tableView.ShowCheckBoxSelectorColumn = false;
                    wrpFunction.Visibility = Visibility.Collapsed;

                    grid1.Height = new GridLength(0, GridUnitType.Pixel);
                    grid2.Height = new GridLength(0, GridUnitType.Pixel);
               }
          }

          /// <summary>
          /// 그리드 정의 초기화
          /// </summary>
          private void InitSpread()
          {
               // Both grids show qty with the number of decimal places configured for quantities,
               // the same setting used for txt_Qty.
               dataGrid_Base.SetMjStyle(m_cfgGrid, this);
               dataGrid_Base.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);

               dataGrid.SetMjStyle(m_cfgGrid, this);
               dataGrid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
          }

          /// <summary>
          /// 폼 닫기
          /// </summary>
          private void Window_Closing(object sender, CancelEventArgs e)
          {
               // Grid layouts are saved on every close, whether or not anything changed.
               GMod.WindowClosingCommon(this, m_cfgForm);

               dataGrid_Base.MjSaveLayout();
               dataGrid.MjSaveLayout();

               // Closing by any route, including the title bar, still reports a change to the
               // caller when one was made.
               if (m_bChangeYn)
                    DialogResult = true;
          }


          /// <summary>
          /// 단축키 정의
          /// </summary>
          private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
          {
               // F4 with no modifier key runs the same handler as clicking the delete button, so
               // it goes through the same validation and confirmation.
               if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
               {
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
               }
          }

          /// <summary>
          /// 선택처리
          /// </summary>
          private void btnSelect_Click(object sender, RoutedEventArgs e)
          {
               // The result reports whether the attached rows were changed, not whether a
               // particular row was selected.
               if (m_bChangeYn)
               {
                    this.DialogResult = true;
                    return;
               }
               this.DialogResult = false;
          }

          /// <summary>
          /// 폼 초기화
          /// </summary>
          private void Window_ContentRendered(object sender, EventArgs e)
          {
               Cursor = Cursors.Wait;

               // Type 1 needs exactly one head row. Otherwise RefreshSheet_Head has already shown
               // a message and requested Close, and no grid is loaded.
               if (m_iType == 1)
               {
                    RefreshSheet_Head();
                    if (m_dtTable_Head == null || m_dtTable_Head.Rows.Count != 1)
                    {
                         Cursor = Cursors.Arrow;
                         return;
                    }

                    dck_Main.Visibility = Visibility.Visible;
                    lab_custname.Content = m_dtTable_Head.Rows[0]["compname"].ToString();

                    // A non-zero set_yn shows the product combo, fills it with items for the head
                    // pcode, and selects the first one, so a manual insert always has a selected
                    // pcode.
                    if (int.Parse(m_dtTable_Head.Rows[0]["set_yn"].ToString()) != 0)
                    {
                         m_bSetYn = true;

                         dck_SetProd.Visibility = Visibility.Visible;
                         FillComboBoxUtil.Fill(cmbProd, AnimalStockTable.GetFillComboBoxData(int.Parse(m_dtTable_Head.Rows[0]["pcode"].ToString()), ""));
                         cmbProd.SelectedIndex = 0;
                    }
               }
               else if (m_iType == 2)
               {
                    // Type 2 loads the head row but does not stop here when it is missing.
                    RefreshSheet_Head();
               }

               // In return mode only the returned rows are loaded. m_dtTable_Base and
               // m_dtTable_Insert stay null in that case.
               if (m_bReturnYn == true)
               {
                    RefreshSheetReturn();
               }
               else
               {
                    // The base lots, the attached rows and the insert schema are loaded in that
                    // order; each later step needs only the stored keys and table names.
                    RefreshSheet_Base();
                    RefreshSheet();
                    RefreshSheet_Insert();
               }

               Cursor = Cursors.Arrow;
          }
          #endregion

          #region Function
          /// <summary>
          /// 출고자료 조회
          /// </summary>
          private void RefreshSheet_Head()
          {
               string sSql = string.Empty;

               // Type 1 joins the sale master and detail with the customer and product tables for
               // the single detail line given by midx and seq. It also returns set_yn, which
               // Window_ContentRendered reads.
               if (m_iType == 1)
               {
                    sSql = "SELECT";
                    sSql = sSql + " m.ocode, ";
                    sSql = sSql + " CONCAT('[', c.code1, '] ', c.comp_name) AS compname,";
                    sSql = sSql + " CONCAT('[', p.code1, '] ', d.pname) AS pname, d.pcode, p.set_yn, d.qty, d.midx, d.seq, m.dealdate";
                    sSql = sSql + " FROM " + m_sSubMastName + " AS m";
                    sSql = sSql + " INNER JOIN " + m_sSubDetName + " AS d ON m.midx = d.midx";
                    sSql = sSql + " INNER JOIN customers AS c ON m.ccode = c.code";
                    sSql = sSql + " INNER JOIN product_m AS p ON d.pcode = p.code";
                    sSql = sSql + " WHERE";
                    sSql = sSql + " d.midx = " + m_iMidx.ToString();
                    sSql = sSql + " AND d.seq = " + m_iSeq.ToString();
               }
               else if (m_iType == 2)
               {
                    // Type 2 reads one stock_move row by nidx together with its inbound location
                    // columns (ocode_i, scode_i).
                    sSql = "SELECT";
                    sSql = sSql + " CONCAT('[', p.code1, '] ', p.name) AS pname, a.pcode, a.qty, a.nidx, a.dealdate, a.ocode_i, a.scode_i";
                    // With the WMS add-on the inbound work-area columns are also read, matching
                    // the extra join used in RefreshSheet_Base.
                    if (GVar.ConfigDB.AddonWms == true)
                         sSql = sSql + " , a.rcode_i, a.rccode_i";
                    sSql = sSql + " FROM " + m_sSubMastName + " AS a";
                    sSql = sSql + " INNER JOIN product_m AS p ON a.pcode = p.code";
                    sSql = sSql + " WHERE";
                    sSql = sSql + " a.nidx = " + m_iMidx.ToString();
               }

               // The previous head table is disposed before it is replaced.
               if (m_dtTable_Head != null)
                    m_dtTable_Head.Dispose();

               m_dtTable_Head = GVar.Db.GetDataTable(sSql, true, false);

               // The unboxing cast requires the qty column to come back as System.Double; any
               // other stored type would throw here.
               if (m_dtTable_Head != null && m_dtTable_Head.Rows.Count == 1)
                    m_MainQty = (double)m_dtTable_Head.Rows[0]["qty"];
               else
               {
                    // Close is requested; the type 1 branch of Window_ContentRendered stops when the
                    // head table does not hold exactly one row.
                    MessageBox.Show("필요한 자료를 가져오는 실패하였습니다.", "확인");
                    Close();
               }
          }

          /// <summary>
          /// 이력번호 조회된 자료
          /// </summary>
          private void RefreshSheet()
          {
               // Type 1 rows are identified by midx, seq and animal_seq, while type 2 rows are
               // identified by midx and animal_seq, so seq is selected and filtered only for type
               // 1.
               string sSql = string.Empty;

               sSql = "SELECT";
               sSql = sSql + " a.midx, ";
               if (m_iType == 1)
                    sSql = sSql + " a.seq, ";
               sSql = sSql + " a.pcode, a.animal_seq,";
               sSql = sSql + " a.animal_no, a.qty,";
               sSql = sSql + " a.animal_midx, a.data_created,";
               sSql = sSql + " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm , ";
               // animal_type is read by DeleteDetail to choose which trace table to clean up, and
               // animal_midx is read by the unbound type column and by DelValidation.
               sSql = sSql + " p.animal_type";
               sSql = sSql + " FROM " + m_sTableName + " AS a";
               sSql = sSql + " INNER JOIN product_m AS p ON a.pcode = p.code";
               sSql = sSql + " WHERE";
               sSql = sSql + " a.midx = " + m_iMidx.ToString();

               if (m_iType == 1)
                    sSql = sSql + " AND a.seq = " + m_iSeq.ToString();

               sSql = sSql + " ORDER BY a.animal_seq";

               if (m_dtTable != null)
                    m_dtTable.Dispose();

               m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

               // The primary key on animal_seq identifies each attached row within one target.
               GVar.Db.CreateTablePrimaryKey(m_dtTable, "animal_seq");

               dataGrid.ItemsSource = m_dtTable;
               dataGrid.View.Focus();
          }

          /// <summary>
          /// 이력번호 조회된 자료 반품
          /// </summary>
          private void RefreshSheetReturn()
          {
               // The columns are aliased so the returned stock rows fit the same grid columns as
               // attached rows: link_key_mast becomes midx, link_key_det becomes seq, f_qty
               // becomes qty, and the stock row's own midx becomes animal_seq.
               string sSql = string.Empty;

               sSql = "SELECT";
               sSql = sSql + " a.link_key_mast AS midx,";
               sSql = sSql + " a.link_key_det AS seq,";
               sSql = sSql + " a.pcode,";
               sSql = sSql + " a.animal_no, a.f_qty AS qty,";
               sSql = sSql + " a.midx AS animal_seq, a.data_updated,";
               sSql = sSql + " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
               sSql = sSql + " FROM " + m_sTableName + " AS a";
               sSql = sSql + " INNER JOIN product_m AS p ON a.pcode = p.code";
               sSql = sSql + " WHERE";
               // in_type 4 is the value that dataGrid_Base_CustomUnboundColumnData labels as a
               // sales return.
               sSql = sSql + " a.in_type = 4";
               // The link keys are compared as quoted text, unlike the numeric comparisons used in
               // the other queries.
               sSql = sSql + " AND a.link_key_mast = '" + m_iMidx.ToString() + "'";
               sSql = sSql + " AND a.link_key_det = '" + m_iSeq.ToString() + "'";
               sSql = sSql + " ORDER BY a.animal_no";

               if (m_dtTable != null)
                    m_dtTable.Dispose();

               m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

               GVar.Db.CreateTablePrimaryKey(m_dtTable, "animal_seq");

               dataGrid.ItemsSource = m_dtTable;
               dataGrid.View.Focus();
          }

          /// <summary>
          /// 올리기 데이터테이블 만들기
          /// </summary>
          private void RefreshSheet_Insert()
          {
               string sSql = string.Empty;

               // This query is used to obtain the table's column set; InsertManual later calls
               // Clone on the result, which copies only the structure.
               sSql = "SELECT * FROM " + m_sTableName + " AS a WHERE a.midx = -1";
               m_dtTable_Insert = GVar.Db.GetDataTable(sSql, true, false);
          }

          /// <summary>
          /// 기초 자료 조회
          /// </summary>
          private void RefreshSheet_Base()
          {
               string sSql = string.Empty;

               // Lists stock lots with remaining quantity (c_qty aliased as qty) whose product and
               // outbound location match the target. The inner subquery supplies the pcode, ocode
               // and scode to join on.
               sSql = "SELECT";
               sSql = sSql + " a.midx,";
               sSql = sSql + " a.dealdate, a.pcode,";
               sSql = sSql + " a.c_qty AS qty, a.in_type, a.animal_no,";
               sSql = sSql + " p.name AS pname, p.norm AS pnorm, p.code1 AS pcode1 , ";
               sSql = sSql + " p.animal_type";
               sSql = sSql + " FROM animal_stock AS a";
               sSql = sSql + " INNER JOIN product_m AS p ON a.pcode = p.code";
               sSql = sSql + " INNER JOIN";
               sSql = sSql + " (";

               // For a sale line the location comes from the sale master (ocode) and the sale
               // detail (scode). Any other type uses the stock move's outbound (_o) columns,
               // aliased to the same names.
               if (m_iType == 1)
               {
                    sSql = sSql + " SELECT";
                    sSql = sSql + " d.pcode, m.ocode, d.scode ";

                    sSql = sSql + " FROM sale_m AS m";
                    sSql = sSql + " INNER JOIN sale_d AS d ON m.midx = d.midx";
                    sSql = sSql + " WHERE";
                    sSql = sSql + " d.midx = " + m_iMidx.ToString();
                    sSql = sSql + " AND d.seq = " + m_iSeq.ToString();
               }
               else
               {
                    sSql = sSql + " SELECT";
                    sSql = sSql + " a.pcode, a.ocode_o AS ocode, a.scode_o AS scode";
                    if (GVar.ConfigDB.AddonWms == true)
                         sSql = sSql + " , a.rcode_o AS rcode, a.rccode_o AS rccode";

                    sSql = sSql + " FROM stock_move AS a";
                    sSql = sSql + " WHERE";
                    sSql = sSql + " a.nidx = " + m_iMidx.ToString();
               }

               // A lot is offered only if it matches the target on product, ocode and scode, and
               // also on rcode and rccode when the WMS add-on is on.
               sSql = sSql + " ) AS s ON a.pcode = s.pcode AND a.ocode = s.ocode AND a.scode = s.scode";
               if (GVar.ConfigDB.AddonWms == true)
                    sSql = sSql + " AND a.rcode = s.rcode AND a.rccode = s.rccode";      // 작업장

               sSql = sSql + " WHERE";
               sSql = sSql + " a.c_qty > 0";
               // Lots are shown grouped by trace number, then by how they entered stock, then by
               // lot key.
               sSql = sSql + " ORDER BY a.animal_no ASC, a.in_type, a.midx";

               if (m_dtTable_Base != null)
                    m_dtTable_Base.Dispose();

               m_dtTable_Base = GVar.Db.GetDataTable(sSql, true, false);

               // Keyed on midx, the animal_stock lot id, which the auto-add methods later collect
               // from the selected rows.
               GVar.Db.CreateTablePrimaryKey(m_dtTable_Base, "midx");

               dataGrid_Base.ItemsSource = m_dtTable_Base;

          }



          /// <summary>
          /// 타입 보여주기
          /// </summary>
          private void dataGrid_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
          {
               // The type column is unbound, so its value is computed only when the grid asks for
               // data; set requests are ignored.
               if (!e.IsGetData) return;
               if (e.Column == col_type_name)
               {
                    string sValue = string.Empty;

                    // 반품되었을때 : 자동, 그 외 : 수동 또는 자동
                    if (m_bReturnYn == false)
                    {
                         // An attached row with an empty or null animal_midx is shown as manual;
                         // one that carries a stock lot reference is shown as automatic. Returned
                         // rows have no animal_midx column, which is why the return-mode check
                         // comes first.
                         if (e.GetListSourceFieldValue("animal_midx") != DBNull.Value)

                              if (e.GetListSourceFieldValue("animal_midx").ToString() == "")
                                   sValue = "수동";
                              else
                                   sValue = "자동";

                         else
                              sValue = "수동";
                    }
                    else
                    {
                         sValue = "자동";
                    }

                    e.Value = sValue;
               }
          }

          /// <summary>
          /// 체크된 출고창고 삭제하기
          /// </summary>
          private void btnDel_Click(object sender, RoutedEventArgs e)
          {
               // Validation may unselect rows that must not be deleted, so DeleteDetail only sees
               // the rows that remain selected.
               if (!DelValidation())
                    return;

               // Both grids are reloaded only when at least one stock row was deleted, and that is
               // also the only case that flags a change.
               if (DeleteDetail() > 0)
               {
                    RefreshSheet_Base();
                    RefreshSheet();
                    m_bChangeYn = true;
               }
          }

          /// <summary>
          /// 출고창고 상세 삭제하기
          /// </summary>
          private int DeleteDetail()
          {
               int iSuccess = 0;
               string sMsg = Properties.Resources.Str02600;

               // The confirmation shows the number of selected rows; answering No clears the
               // selection and nothing is deleted.
               if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025
                    , Properties.Resources.MSG_DEL_YN, dataGrid.SelectedItems.Count),
                    sMsg) == MessageBoxResult.No)
               {
                    dataGrid.UnselectAll();
                    return 0;
               }


               ProgressDialog pdlg = null;
               pdlg = new ProgressDialog();
               // The progress dialog is sized to the selected row count and is stepped once per
               // row that finishes the loop body.
               pdlg.Show(Owner, Properties.Resources.Str04026, dataGrid.SelectedItems.Count);


               // Each selected row first has its stock link deleted. Type 1 uses midx, seq and
               // animal_seq, type 2 uses midx and animal_seq, and iSuccess counts only these
               // deletions.
               foreach (DataRowView drView in dataGrid.SelectedItems)
               {
                    // 창고 자료 삭제
                    if (m_iType == 1)
                    {
                         if (AnimalStockTable.DeleteSaleAnimal(GVar.Db, drView["midx"].ToString(), drView["seq"].ToString(),
                              drView["animal_seq"].ToString()))
                              iSuccess++;
                    }
                    else if (m_iType == 2)
                    {
                         if (AnimalStockTable.DeleteMoveAnimal(GVar.Db, drView["midx"].ToString(), drView["animal_seq"].ToString()))
                              iSuccess++;
                    }


                    AnimalTraceBuyTable hTb = new AnimalTraceBuyTable(GVar.Db);
                    AnimalTradeBuyTable hTb2 = new AnimalTradeBuyTable(GVar.Db);
                    AnimalEggTradeBuyTable hTb3 = new AnimalEggTradeBuyTable(GVar.Db);

                    // The trace cleanup is chosen by the row's animal_type: 1, 2, 5 or 6 use the
                    // trace table, 3 the trade table, and 4 the egg trade table. Each call passes
                    // the window's midx and seq with BizMode.SALE, not the row's values.
                    if (drView["animal_type"].ToString() == "1" || drView["animal_type"].ToString() == "2" || drView["animal_type"].ToString() == "5" || drView["animal_type"].ToString() == "6")
                    {
                         // A false result from any trace delete leaves the loop, so later selected
                         // rows are neither deleted nor counted, and the progress dialog is closed
                         // below.
                         if (hTb.AnimalTrace_Delete(BizMode.SALE, m_iMidx.ToString(), m_iSeq.ToString(), "0") == false)
                              break;

                    }
                    else if (drView["animal_type"].ToString() == "3")
                    {
                         if (hTb2.AnimalTrace_Delete(BizMode.SALE, m_iMidx.ToString(), m_iSeq.ToString()) == false)
                              break;
                    }
                    else if (drView["animal_type"].ToString() == "4")
                    {
                         if (hTb3.AnimalTrace_Delete(BizMode.SALE, m_iMidx.ToString(), m_iSeq.ToString()) == false)
                              break;
                    }

                    if (pdlg != null)
                         pdlg.Increase();

               }
               if (pdlg != null)
                    pdlg.Close();


               // 내역 삭제 후 ...
               if (iSuccess > 0)
                    FloatMsg.Show(iSuccess.ToString() + "건의 내역이 삭제되었습니다.", this);

               return iSuccess;
          }

          /// <summary>
          /// 내역 삭제 유효성 검사하기
          /// </summary>
          private bool DelValidation()
          {
               int iCount = 0;

               // m_dtTable is null in any mode where the attached rows were never loaded.
               if (m_dtTable == null)
               {
                    MessageBox.Show("조회된 내역이 없습니다.", "확인");
                    return false;
               }

               if (dataGrid.SelectedItems.Count == 0)
               {
                    MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                    return false;
               }

               // 삭제 할 수 있는 자료가 있는가 ...
               foreach (DataRowView drView in dataGrid.SelectedItems)
                    iCount++;

               if (iCount == 0)
               {
                    MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                    return false;
               }

               bool bFind = false;
               bool bNotDel = false;
               string sNoDelYn = string.Empty;
               string sNotDelRow = string.Empty;

               // For a sale line, rows without an animal_midx (manual rows) are skipped and stay
               // deletable. Other rows are undeletable when some sale_d row names this line as its
               // origin_midx and origin_seq.
               if (m_iType == 1)
               {
                    foreach (int iRowHandle in dataGrid.GetSelectedRowHandles())
                    {
                         DataRowView dRow = (DataRowView)dataGrid.GetRow(iRowHandle);

                         if (dRow["midx"] == null || dRow["midx"].ToString() == string.Empty || dRow["animal_midx"].ToString() == "")
                              continue;

                         // Every row in m_dtTable shares the same midx and seq, because
                         // RefreshSheet filters on both. Once one lookup finds a linked return,
                         // every later automatic row is marked without querying again.
                         if (bFind == false)
                         {
                              if (GVar.Db.GetDataRow(string.Format("SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}",
                                   "sale_d", dRow["midx"].ToString(), dRow["seq"].ToString())) != null)
                              {
                                   bNotDel = true;
                                   if (sNoDelYn == "")
                                        sNoDelYn = iRowHandle.ToString();
                                   else
                                        sNoDelYn = sNoDelYn + "," + iRowHandle.ToString();

                                   bFind = true;
                              }
                         }
                         else
                         {
                              bNotDel = true;
                              if (sNoDelYn == "")
                                   sNoDelYn = iRowHandle.ToString();
                              else
                                   sNoDelYn = sNoDelYn + "," + iRowHandle.ToString();
                         }
                    }
               }
               else if (m_iType == 2)
               {
                    // For a stock move, each row's midx is checked through
                    // DBCheckUpdateOrDeleteYn; a false result marks the row as not deletable.
                    foreach (int iRowHandle in dataGrid.GetSelectedRowHandles())
                    {
                         DataRowView dRow = (DataRowView)dataGrid.GetRow(iRowHandle);

                         if (dRow["midx"] == null || dRow["midx"].ToString() == string.Empty)
                              continue;

                         // 체크로직 - 기존자료 수정 가능한지 검사하기
                         string sError;
                         if (AnimalStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 2, out sError, dRow.Row["midx"].ToString(), false) == false)
                         {
                              bNotDel = true;
                              if (sNoDelYn == "")
                                   sNoDelYn = iRowHandle.ToString();
                              else
                                   sNoDelYn = sNoDelYn + "," + iRowHandle.ToString();
                         }
                    }
               }

               if (bNotDel == true)
               {
                    if (m_iType == 1)
                         MessageBox.Show("반품과 연결된 자료는 [삭제]에서 제외됩니다.", "확인");
                    else
                         MessageBox.Show("축산물이력 출고내역이 있는상품은 [삭제]에서 제외됩니다.", "확인");

                    // The blocked row handles were collected as comma-separated text and are
                    // unselected here, so only the allowed rows go on to DeleteDetail.
                    if (sNoDelYn != "")
                    {
                         string[] split = sNoDelYn.Split(',');
                         for (int i = 0; i < split.Length; i++)
                              dataGrid.UnselectItem(int.Parse(split[i]));
                    }

                    // Validation fails only when nothing is left selected; otherwise the remaining
                    // rows are deleted after the warning.
                    if (dataGrid.SelectedItems.Count == 0)
                         return false;
               }

               return true;
          }

          #region -> 수동입력
          /// <summary>
          /// 엔터키 입력
          /// </summary>
          private void txt_Qty_KeyDown(object sender, KeyEventArgs e)
          {
               // Pressing Enter in the quantity box is the only way this code starts a manual
               // insert.
               if (e.Key == Key.Return)
                    InsertManual();
          }

          /// <summary>
          /// 출고품목 추가하기 - 수동입력
          /// </summary>
          private void InsertManual()
          {
               if (!InsertValidation())
                    return;

               DataTable hTbManualInsert = null;

               // 수동입력
               hTbManualInsert = m_dtTable_Insert.Clone();

               DataRow dtNewRow = hTbManualInsert.NewRow();

               // A type 1 row carries midx and seq. For a set product the pcode comes from the
               // combo; otherwise it comes from the head row.
               if (m_iType == 1)
               {
                    dtNewRow["midx"] = m_iMidx;
                    dtNewRow["seq"] = m_iSeq;

                    if (m_bSetYn == false)
                         dtNewRow["pcode"] = m_dtTable_Head.Rows[0]["pcode"].ToString();
                    else
                         dtNewRow["pcode"] = cmbProd.SelectedValue.ToString();

                    dtNewRow["qty"] = double.Parse(txt_Qty.Text);
               }
               else if (m_iType == 2)
               {
                    // A type 2 row carries only midx, the head pcode and the typed quantity.
                    dtNewRow["midx"] = m_iMidx;

                    dtNewRow["pcode"] = m_dtTable_Head.Rows[0]["pcode"].ToString();
                    dtNewRow["qty"] = double.Parse(txt_Qty.Text);

               }

               hTbManualInsert.Rows.Add(dtNewRow);

               // InsertAfter reads animal_seq from this same row, so it depends on the insert call
               // having filled that column in.
               if (AnimalStockTable.InsertSaleOrMoveManual(GVar.Db, hTbManualInsert.Rows[0], m_iType))
               {
                    InsertAfter(hTbManualInsert.Rows[0]);
                    m_bChangeYn = true;
               }
          }

          /// <summary>
          /// 유효성 검사
          /// </summary>
          private bool InsertValidation()
          {
               // Zero or negative quantities are rejected; the box is reset to "0" and refocused.
               if (double.Parse(txt_Qty.Text) <= 0)
               {
                    MessageBox.Show("수동입력수량은 0 이상이어야 합니다.", "확인");
                    txt_Qty.Text = "0";
                    txt_Qty.Focus();
                    return false;
               }

               return true;
          }

          /// <summary>
          /// 수동입력 추가시점
          /// </summary>
          private void InsertAfter(DataRow _nRow)
          {
               // Reads back the new row with the same columns and filters as RefreshSheet,
               // narrowed to the animal_seq just inserted.
               string sSql = string.Empty;

               sSql = "SELECT";
               sSql = sSql + " a.midx, ";
               if (m_iType == 1)
                    sSql = sSql + " a.seq, ";
               sSql = sSql + " a.pcode, a.animal_seq,";
               sSql = sSql + " a.animal_no, a.qty,";
               sSql = sSql + " a.animal_midx, a.data_created,";
               sSql = sSql + " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
               sSql = sSql + " FROM " + m_sTableName + " AS a";
               sSql = sSql + " INNER JOIN product_m AS p ON a.pcode = p.code";
               sSql = sSql + " WHERE";
               sSql = sSql + " a.midx = " + m_iMidx.ToString();

               if (m_iType == 1)
                    sSql = sSql + " AND a.seq = " + m_iSeq.ToString();

               sSql = sSql + " AND a.animal_seq = " + _nRow["animal_seq"].ToString();

               DataRow dr = GVar.Db.GetDataRow(sSql);

               if (dr == null)
                    return;

               // The row is added to the bound table instead of reloading the whole grid;
               // dataGrid_Base is not reloaded after a manual insert.
               m_dtTable.ImportRow(dr);

          }
          #endregion
          #endregion

          /// <summary>
          /// 기초자료 타입보여주기
          /// </summary>
          private void dataGrid_Base_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
          {
               // Maps the lot's in_type to a label: 1 purchase, 2 stock move, 3 stock adjustment,
               // 4 sales return. A null or any other value shows an empty cell.
               if (!e.IsGetData) return;
               if (e.Column == colb_type_name)
               {
                    string sRetern = string.Empty;


                    if (e.GetListSourceFieldValue("in_type") != DBNull.Value)
                    {
                         int iType = Convert.ToInt32(e.GetListSourceFieldValue("in_type"));

                         if (iType == 1)
                              sRetern = "매입";
                         else if (iType == 2)
                              sRetern = "창고이동";
                         else if (iType == 3)
                              sRetern = "재고조정";
                         else if (iType == 4)
                              sRetern = "매출반품";
                    }

                    e.Value = sRetern;
               }
          }

          /// <summary>
          /// 전 행에 대하여 체크하기 - 유효성 검사
          /// </summary>
          private void btnAdd_Click(object sender, RoutedEventArgs e)
          {
               // Only types 1 and 2 have an add routine; for any other type a passed validation
               // does nothing.
               if (!isValidAdd())
                    return;

               if (m_iType == 1)
                    AutoAddSaleExpriation();      // 추가하기
               else if (m_iType == 2)
                    AutoAddMoveExpriation();      // 추가하기
          }

          /// <summary>
          /// 유효성 검사 - AL
          /// </summary>
          private bool isValidAdd()
          {
               // 기초 자료 없음
               if (m_dtTable_Base == null)
               {
                    MessageBox.Show("추가할 자료가 없습니다.", "확인");
                    return false;
               }

               // 기초 자료 없음
               if (m_dtTable_Base.Rows.Count == 0)
               {
                    MessageBox.Show("추가할 자료가 없습니다.", "확인");
                    return false;
               }

               if (dataGrid_Base.SelectedItems.Count == 0)
               {
                    MessageBox.Show("추가할 자료를 선택하여 주십시오.", "확인");
                    return false;
               }

               // A result of zero or below means the attached quantity already covers the target,
               // so nothing more may be added.
               if (GetPassQty() <= 0)
               {
                    MessageBox.Show("출고수량 모두 추가되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                    return false;
               }

               return true;
          }

          /// <summary>
          /// 남은 출고수량
          /// </summary>
          private double GetPassQty()
          {
               // Remaining quantity is the head qty minus the sum of attached qty. For example, a
               // head qty of 10 with attached rows of 3 and 4.5 gives 2.5; over-attachment gives a
               // negative value.
               double dQty;

               if (m_dtTable == null)
                    dQty = 0;
               else if (m_dtTable.Rows.Count > 0)
                    dQty = Convert.ToDouble(m_dtTable.Compute("SUM(qty)", ""));
               else
                    dQty = 0;

               return m_MainQty - dQty;
          }

          /// <summary>
          /// 일괄 추가하기
          /// </summary>
          private void AutoAddSaleExpriation()
          {
               bool bInert = false;

               string sSql = string.Empty;
               string sCurrentAS = string.Empty;

               double dPassQty = 0;
               double dInsertQty = 0;

               string sEnteredQty = string.Empty;        // 납품수량

               // The outstanding quantity is computed once and then reduced locally as lots are
               // used.
               dPassQty = GetPassQty();

               // The selected lot ids are joined as "a,b,c" for the IN clause, so the lots are
               // re-read from the database with their current c_qty instead of the grid values.
               foreach (DataRowView hRow in dataGrid_Base.SelectedItems)
               {
                    if (sCurrentAS == "")
                         sCurrentAS = hRow["midx"].ToString();
                    else
                         sCurrentAS = sCurrentAS + "," + hRow["midx"].ToString();
               }

               sSql = "SELECT a.* FROM animal_stock AS a";
               sSql = sSql + " WHERE";
               sSql = sSql + " a.midx in ( " + sCurrentAS + ")";
               sSql = sSql + " AND a.c_qty > 0";

               DataTable hTb = GVar.Db.GetDataTable(sSql, true, false);

               if (hTb != null && hTb.Rows.Count > 0)
               {
                    string sFilter = string.Empty;

                    sFilter = " c_qty > 0";

                    // The select has no sort expression, so lots are used in the order the query
                    // returned them, not in the order they were selected in the grid.
                    DataRow[] hDr = hTb.Select(sFilter, "");

                    if (hDr.Length == 0)
                    {
                         MessageBox.Show("선택한 입고내역이 모두 출고되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                         RefreshSheet_Base();
                         return;
                    }

                    dInsertQty = 0;
                    for (int i = 0; i < hDr.Length; i++)
                    {
                         sEnteredQty = hDr[i]["animal_no"].ToString();

                         // Each lot gives its whole remaining quantity, capped at what is still
                         // outstanding. With 5 outstanding and lots of 3 and 4, the first lot
                         // gives 3 (2 left), the second is capped to 2, and the loop ends at 0.
                         dInsertQty = (double)hDr[i]["c_qty"]; // 잔여수량

                         if (dPassQty <= dInsertQty) // 회전일떄만 체크  : 선입선출은 같을 수 있다.		
                         {
                              dInsertQty = dPassQty;
                         }

                         // DBUpdateJego is called for the lot first. If the following
                         // InsertSaleProduct fails, the same call is repeated with the negated
                         // quantity to reverse it. bInert is set in both cases, so the grids are
                         // reloaded.
                         if (AnimalStockTable.DBUpdateJego(GVar.Db, hDr[i]["midx"].ToString(), dInsertQty))
                         {
                              if (AnimalStockTable.InsertSaleProduct(GVar.Db, m_dtTable_Head.Rows[0], hDr[i], dInsertQty) == false)
                              {
                                   AnimalStockTable.DBUpdateJego(GVar.Db, hDr[i]["midx"].ToString(), (-1) * dInsertQty);
                              }
                              bInert = true;
                         }

                         // The local lot and outstanding quantities are updated after each lot.
                         // The loop stops once nothing is outstanding, or when the selected lots
                         // are exhausted.
                         hDr[i]["c_qty"] = (double)hDr[i]["c_qty"] - dInsertQty;
                         hTb.AcceptChanges();
                         dPassQty -= dInsertQty;

                         if (dPassQty == 0) break;
                    }

               }

               // Both grids are reloaded from the database after at least one lot was processed,
               // and the change flag is set for the caller.
               if (bInert)
               {
                    RefreshSheet_Base();
                    RefreshSheet();
                    m_bChangeYn = true;
               }
          }

          /// <summary>
          /// 일괄 추가하기
          /// </summary>
          private void AutoAddMoveExpriation()
          {
               bool bInert = false;

               string sSql = string.Empty;
               string sCurrentAS = string.Empty;

               double dPassQty = 0;
               double dInsertQty = 0;

               string sEnteredQty = string.Empty;        // 납품수량

               // Works the same way as AutoAddSaleExpriation but for a stock move: the same lot
               // selection and capping, with InsertMoveProduct creating the move-side row.
               dPassQty = GetPassQty();

               foreach (DataRowView hRow in dataGrid_Base.SelectedItems)
               {
                    if (sCurrentAS == "")
                         sCurrentAS = hRow["midx"].ToString();
                    else
                         sCurrentAS = sCurrentAS + "," + hRow["midx"].ToString();
               }

               sSql = "SELECT a.* FROM animal_stock AS a";
               sSql = sSql + " WHERE";
               sSql = sSql + " a.midx in ( " + sCurrentAS + ")";
               sSql = sSql + " AND a.c_qty > 0";

               // The lots are re-read from animal_stock by the selected ids, keeping only those
               // with c_qty above zero.
               DataTable hTb = GVar.Db.GetDataTable(sSql, true, false);

               if (hTb != null && hTb.Rows.Count > 0)
               {
                    string sFilter = string.Empty;

                    sFilter = " c_qty > 0";

                    DataRow[] hDr = hTb.Select(sFilter, "");

                    if (hDr.Length == 0)
                    {
                         MessageBox.Show("선택한 입고내역이 모두 출고되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                         RefreshSheet_Base();
                         return;
                    }

                    dInsertQty = 0;
                    for (int i = 0; i < hDr.Length; i++)
                    {
                         sEnteredQty = hDr[i]["animal_no"].ToString();

                         dInsertQty = (double)hDr[i]["c_qty"]; // 잔여수량

                         if (dPassQty <= dInsertQty) // 회전일떄만 체크  : 선입선출은 같을 수 있다.		
                         {
                              dInsertQty = dPassQty;
                         }

                         // The stock update comes first. A failed InsertMoveProduct is reversed by
                         // calling DBUpdateJego again with the negated quantity.
                         if (AnimalStockTable.DBUpdateJego(GVar.Db, hDr[i]["midx"].ToString(), dInsertQty))
                         {
                              if (AnimalStockTable.InsertMoveProduct(GVar.Db, m_dtTable_Head.Rows[0], hDr[i], dInsertQty) == false)
                              {
                                   AnimalStockTable.DBUpdateJego(GVar.Db, hDr[i]["midx"].ToString(), (-1) * dInsertQty);
                              }
                              bInert = true;
                         }

                         // The local lot quantity and the outstanding quantity are reduced after
                         // each lot, as in the sale variant.
                         hDr[i]["c_qty"] = (double)hDr[i]["c_qty"] - dInsertQty;
                         hTb.AcceptChanges();
                         dPassQty -= dInsertQty;

                         if (dPassQty == 0) break;
                    }

               }

               // At least one lot was processed, so both grids are reloaded and the caller is told
               // that something changed.
               if (bInert)
               {
                    RefreshSheet_Base();
                    RefreshSheet();
                    m_bChangeYn = true;
               }
          }


     }
}
