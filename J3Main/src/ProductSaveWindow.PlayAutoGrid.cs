/*
 * Links the product being saved to PlayAuto sale and SKU codes, checks open-market codes against
 * other products, and loads the Cafe24 links. LoadPlayAutoProductTable runs one query twice:
 * m_dtTable_PlayAuto is bound to the grid and edited there, and m_dtTable_Product_Pt keeps the
 * stored links. The grid handlers keep a blank entry row at the end of the grid table and delete
 * rows through a cell button. AssignData_PlayAuto removes blank rows and brings the stored-links
 * table in line with the grid, setting m_bPtTouch when they differ. PlayAutoIsValid_New checks
 * that table against other products, and DbSavePlayAuto writes the grid rows and deletes stored
 * links that are gone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main
{
   /// <summary>
   /// ProductSaveWindow.xaml에 대한 상호 작용 논리
   /// </summary>
   public partial class ProductSaveWindow : Window
   {
      /// <summary>
      /// 이 창이 읽는 쇼핑몰 연동 테이블 (플레이오토 상품 연결: pt_kcode, pcode, sale_cd, sku_cd).
      /// </summary>
      private static class TableName
      {
         /// <summary>
         /// Read by the PlayAuto load query and the duplicate check; DbSavePlayAuto writes the same
         /// table name as a literal.
         /// </summary>
         public const string PlayAuto = "playauto20_prod_link";
      }

      //-----------------------------------------------------------------
      //
      //  Validation 정의
      //
      //-----------------------------------------------------------------

      #region Validation 정의 =========================================

      /// <summary>
      /// 오픈마켓 상품코드 중복체크
      /// </summary>
      /// <returns></returns>
      private bool OmIsValid()
      {
         // Each market's check overwrites sMessage, so when several markets have an option code
         // but no product code, the last one in order is reported. For example, if both Naver and
         // 11st fail, the 11번가 message is shown.
         string sMessage = string.Empty;

         //네이버
         if (string.IsNullOrEmpty(this.txtNaverPcode.Text) && !string.IsNullOrEmpty(this.txtNaverOPcode.Text))
         {
            sMessage = "스마트스토어 상품코드를 확인해주세요 ";
         }
         //지마켓/옥션
         if (string.IsNullOrEmpty(this.txtGmarketPcode.Text) && !string.IsNullOrEmpty(this.txtGmarketOPcode.Text))
         {
            sMessage = "G마켓/옥션 상품코드를 확인해주세요 ";
         }
         //11번가
         if (string.IsNullOrEmpty(this.txt11stPcode.Text) && !string.IsNullOrEmpty(this.txt11stOPcode.Text))
         {
            sMessage = "11번가 상품코드를 확인해주세요 ";
         }
         //인터파크
         if (string.IsNullOrEmpty(this.txtInterparkPcode.Text) && !string.IsNullOrEmpty(this.txtInterparkOPcode.Text))
         {
            sMessage = "인터파크 상품코드를 확인해주세요 ";
         }
         //위메프
         if (string.IsNullOrEmpty(this.txtWmpPcode.Text) && !string.IsNullOrEmpty(this.txtWmpOPcode.Text))
         {
            sMessage = "위메프 상품코드를 확인해주세요 ";
         }
         //쿠팡
         if (string.IsNullOrEmpty(this.txtCpPcode.Text) && !string.IsNullOrEmpty(this.txtCpOPcode.Text))
         {
            sMessage = "쿠팡 상품코드를 확인해주세요 ";
         }

         // Only one message is shown, and false stops the save.
         if (!string.IsNullOrEmpty(sMessage))
         {
            MessageBox.Show(sMessage);
            return false;
         }

         return true;
      }

      /// <summary>
      /// For each open-market row, looks in om_prod_link for the same market key, product code and
      /// option code stored under a different product. Single quotes in the codes are doubled, and
      /// the key and Code go through ConvertToInt, so they are inserted as numbers.
      /// </summary>
      private bool OmIsValid_New()
      {
         string message = string.Empty;
         string sql = string.Empty;

         for (int i = 0; i < m_dtTable_Product_Om.Rows.Count; i++)
         {
            DataRow row = m_dtTable_Product_Om.Rows[i];

            sql = string.Format(" SELECT * FROM {0} WHERE om_key = {1} AND pcode <> {2} AND om_pcode = '{3}' AND om_opcode = '{4}' "
               , "om_prod_link", GMod.ConvertToInt(row["om_key"].ToString()), GMod.ConvertToInt(Code), row["om_pcode"].ToString().Replace("'", "''"), row["om_opcode"].ToString().Replace("'", "''"));

            DataTable dt = GVar.Db.GetDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
               // Keys 1, 3 and 6 name their market. Any other key leaves message empty, so the
               // text starts directly with the generic sentence.
               int openMarket = GMod.ConvertToInt(row["om_key"].ToString());
               switch (openMarket)
               {
                  case 1: message = "스마트스토어"; break;
                  case 3: message = "11번가"; break;
                  case 6: message = "쿠팡"; break;
                  default: break;
               }

               message += " 상품정보에 등록하신 코드는 이미 다른 상품에 등록된 코드입니다. 확인 후 다시 등록해주십시오 ";
               message += "\n(상품코드 : " + row["om_pcode"].ToString();
               // The option code is added only when the row has one. This gives "(상품코드 : X)" or
               // "(상품코드 : X 옵션코드 : Y)".
               if (!string.IsNullOrEmpty(row["om_opcode"].ToString()))
               {
                  message += " 옵션코드 : " + row["om_opcode"].ToString();
               }
               message += ")";

               // message always holds text here, so the first row with a duplicate shows its
               // message and returns false without checking later rows.
               if (!string.IsNullOrEmpty(message))
               {
                  MessageBox.Show(message);
                  return false;
               }
            }
         }
         return true;
      }

      #endregion ======================================================

      #region Office : Methods - Load(로드)

      #region ::Methods - 플레이오토 로드::

      /// <summary>
      /// 플레이오토 상품정보 가져오기
      /// </summary>
      private void LoadPlayAutoProductTable()
      {
         // Joins the link table to the key table so only keys of the logged-in office are read.
         // Code is appended directly, so it must be numeric text, and rows come back ordered by
         // sale code and then SKU code.
         string sql = " SELECT a.pt_kcode, a.pcode, a.sale_cd, a.sku_cd";
         sql += " FROM " + TableName.PlayAuto + " AS a";
         sql += " INNER JOIN " + CallaVel.DbObject.PlayAuto20KeyTable.Name + " AS b ON a.pt_kcode = b.code";
         sql += " WHERE b." + CallaVel.DbObject.PlayAuto20KeyTable.ocode + " = " + GVar.LoginUser.OfficeCode.ToString();
         sql += " AND a." + CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode + " = " + Code;
         sql += " ORDER BY a." + CallaVel.DbObject.PlayAuto20ProductLinkTable.saleCode + ", a." + CallaVel.DbObject.PlayAuto20ProductLinkTable.skuCode;


         // The previous grid table is disposed before it is replaced on reload.
         if (m_dtTable_PlayAuto != null)
         {
            m_dtTable_PlayAuto.Dispose();
         }

         // Running the query twice gives two separate tables. Grid edits change m_dtTable_PlayAuto
         // but not m_dtTable_Product_Pt, which AssignData_PlayAuto later compares against the grid
         // and updates.
         m_dtTable_PlayAuto = GVar.Db.GetDataTable(sql);
         m_dtTable_Product_Pt = GVar.Db.GetDataTable(sql);

         // Only the grid table is checked for a failed load. On failure the grid keeps its
         // previous source and no entry row is added.
         if (m_dtTable_PlayAuto == null)
         {
            MessageBox.Show("플레이오토 상품정보 가져오기가 실패하였습니다.", Properties.Resources.Str01055);
            return;
         }

         // The change flag is reset on each load. In COPY mode any loaded link counts as a change,
         // so it is saved under the new product.
         m_bPtTouch = false;
         this.dataGrid_PlayAuto.ItemsSource = m_dtTable_PlayAuto.DefaultView;
         if (m_saveMode == SaveMode.COPY && m_dtTable_PlayAuto.Rows.Count > 0)
         {
            m_bPtTouch = true;
         }

         RefreshDataPtProduct();

         // The blank entry row gets pt_kcode 1 and empty codes. Because its codes are empty,
         // AssignData_PlayAuto's filter removes it before saving.
         AddEmptyPlayAutoRow(m_dtTable_PlayAuto, 1);
      }

      /// <summary>
      /// RefreshDataPtProduct
      /// </summary>
      private void RefreshDataPtProduct()
      {
         // Rebinds the grid only when the table has rows. An empty table keeps the binding set by
         // the caller.
         if (m_dtTable_PlayAuto.Rows.Count == 0)
            return;

         DataRow row = m_dtTable_PlayAuto.Rows[0];

         this.dataGrid_PlayAuto.ItemsSource = m_dtTable_PlayAuto.DefaultView;
      }

      #endregion ------------------------------

      #endregion --------------------

      #region Methods - Verification(검증)

      /// <summary>
      /// 배열된 값을 저장합니다.
      /// </summary>
      /// <returns></returns>
      private bool AssignData_PlayAuto()
      {
         try
         {
            #region ::값 정제 작업::

            // Removes every row with an empty sale or SKU code, including the blank entry row.
            // AcceptChanges then drops the deleted rows from the table, so the key lists below
            // never read a deleted row of the grid table.
            foreach (DataRow r in m_dtTable_PlayAuto.Select("sale_cd = '' or sku_cd = ''").ToArray())
            {
               r.Delete();
            }

            m_dtTable_PlayAuto.AcceptChanges();

            // When no link is left after the blank rows are removed, returns false before the
            // stored-links table is changed.
            if (m_dtTable_PlayAuto == null || m_dtTable_PlayAuto.Rows.Count == 0)
               return false;

            #endregion ------------------------

            #region ::플레이오토 저장 -> 세팅::

            bool bValidation = false;

            // Anonymous types compare by the values of all four properties. This makes Distinct,
            // Contains and Except match rows by pt_kcode, pcode, sku_cd and sale_cd together, each
            // as text.
            var playKeys = m_dtTable_Product_Pt.AsEnumerable().Select(r => new
            {
               PtKcode = $"{r["pt_kcode"]}"
               , Pcode = $"{r["pcode"]}"
               , SkuCd = $"{r["sku_cd"]}"
               , SaleCd = $"{r["sale_cd"]}"
            }).Distinct().ToList();

            var copyPlayKeys = m_dtTable_PlayAuto.AsEnumerable().Where(r => !string.IsNullOrEmpty(r["sku_cd"].ToString())).Select(r => new
            {
               PtKcode = $"{r["pt_kcode"]}"
               , Pcode = $"{r["pcode"]}"
               , SkuCd = $"{r["sku_cd"]}"
               , SaleCd = $"{r["sale_cd"]}"
            }).Distinct().ToList();

            // Stored rows whose four-part key is missing from the grid are marked Deleted. The
            // rows are collected with ToList before any is deleted, so the query is not changed
            // while it is enumerated.
            foreach (DataRow row in m_dtTable_Product_Pt.AsEnumerable().Where(r => !copyPlayKeys.Contains(new
            {
               PtKcode = $"{r["pt_kcode"]}"
               , Pcode = $"{r["pcode"]}"
               , SkuCd = $"{r["sku_cd"]}"
               , SaleCd = $"{r["sale_cd"]}"
            })).ToList())
            {
               row.Delete();
               bValidation = true;
            }

            #region :: 플레이오토 끝 ::
            // Grid keys missing from the stored rows are added as new rows. For example, stored
            // {(1,10,A,S1)} and grid {(1,10,A,S1),(1,10,B,S2)} add (1,10,B,S2), delete nothing,
            // and set bValidation.
            foreach (var key in copyPlayKeys.Except(playKeys).ToList())
            {
               DataRow row = m_dtTable_Product_Pt.NewRow();
               row[CallaVel.DbObject.PlayAuto20ProductLinkTable.pt_kcode] = key.PtKcode;
               row[CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode] = key.Pcode;
               row[CallaVel.DbObject.PlayAuto20ProductLinkTable.skuCode] = key.SkuCd;
               row[CallaVel.DbObject.PlayAuto20ProductLinkTable.saleCode] = key.SaleCd;
               m_dtTable_Product_Pt.Rows.Add(row);
               bValidation = true;
            }

            // The flag is only ever raised here, never cleared, so an earlier true from loading in
            // COPY mode or a deletion stays set.
            if (bValidation)
            {
               m_bPtTouch = true;
            }
            #endregion ---------------------

            #endregion ------------------------
         }
         catch (Exception ex)
         {
            // Any exception is reported through ExceptionCommon and counts as a failed assignment.
            GMod.ExceptionCommon(ex, true);
            return false;
         }

         return true;
      }

      #region ::playauto Addnew,Remove::

      /// <summary>
      /// playauto_new_row 추가
      /// </summary>
      /// <param name="_dataTable"></param>
      /// <param name="_pt_kcode"></param>
      private void AddEmptyPlayAutoRow(DataTable _dataTable, int _pt_kcode)
      {
         // New rows start with empty SKU and sale codes, which is what marks them as the entry row
         // for CellValueChanged, CellButtonClick_PlayAuto and the blank-row filter.
         DataRow emptyRow = (DataRow)_dataTable.NewRow();

         emptyRow[CallaVel.DbObject.PlayAuto20ProductLinkTable.pt_kcode] = _pt_kcode;
         // In ADDNEW mode the product has no code yet, so -1 is used. In other modes the row gets
         // the current Code as an int.
         if (m_saveMode == SaveMode.ADDNEW)
         {
            emptyRow[CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode] = -1;
         }
         else
         {
            emptyRow[CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode] = GMod.ConvertToInt(Code);
         }
         emptyRow[CallaVel.DbObject.PlayAuto20ProductLinkTable.skuCode] = "";
         emptyRow[CallaVel.DbObject.PlayAuto20ProductLinkTable.saleCode] = "";

         _dataTable.Rows.Add(emptyRow);
      }

      #endregion ------------------------------------

      #region ::테이블뷰 이벤트 메소드::

      /// <summary>
      /// PreviewKeyDown -> KeyEventArgs
      /// For: tableView_PlayAuto
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void tableView_PlayAuto_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         // Acts only on Enter while a cell editor is open.
         if (e.Key != Key.Return) return;

         if (((TableView)sender).ActiveEditor == null) return;

         if (sender is TableView)
         {
            // Walks up the visual tree from the view to the MjDataGrid that contains it.
            DependencyObject parent = sender as TableView;
            while (parent != null && !(parent is MjDataGrid))
            {
               parent = VisualTreeHelper.GetParent(parent);
            }

            MjDataGrid dg = null;
            MjDataGrid tmpDg = parent as MjDataGrid;
            if (tmpDg != null)
               dg = tmpDg;

            #region DataGrid Null
            // Only the product, SKU and sale code columns get the empty-value handling below.
            if (!(new string[] { CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode
                        , CallaVel.DbObject.PlayAuto20ProductLinkTable.skuCode
                        , CallaVel.DbObject.PlayAuto20ProductLinkTable.saleCode }).Contains(dg.CurrentColumn.FieldName))
               return;
            #endregion ----------

            #region EditValue Set Null
            string strGridFocusedVal = string.Empty;
            string val = string.Empty;
            if (dg.GetFocusedValue() != null)
               strGridFocusedVal = dg.GetFocusedValue().ToString();

            if (((TableView)sender).ActiveEditor != null && ((TableView)sender).ActiveEditor.EditValue != null)
               val = ((TableView)sender).ActiveEditor.EditValue.ToString();



            // When both the stored value and the editor value are empty, the editor value is set
            // to 1 and then back to an empty string, so the editor ends empty after going through
            // a value change.
            if (strGridFocusedVal == string.Empty && val == string.Empty)
            {
               ((TableView)sender).ActiveEditor.EditValue = 1;
               ((TableView)sender).ActiveEditor.EditValue = string.Empty;
            }

            #endregion -----------------
         }
      }

      /// <summary>
      /// 에디터 보여기-> ShowingEditor
      /// For: tableView_PlayAuto
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void tableView_PlayAuto_ShowingEditor(object sender, ShowingEditorEventArgs e)
      {
         DataRowView dr = (DataRowView)e.Row;

         if (dr[CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode].ToString() == "" && dr[CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode].ToString() != "" &&
             e.Column.FieldName == CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode)
         {
            e.Handled = true;
         }

         // A row whose pcode is empty only allows editing of the pcode column. Every other
         // column's editor is cancelled.
         if (dr[CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode].ToString() == "" && e.Column.FieldName != CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode)
         {
            e.Cancel = true;
         }
      }

      /// <summary>
      /// 셀 값이 바뀔 때 -> CellValueChanged
      /// For: tableView_PlayAuto
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void tableView_PlayAuto_CellValueChanged(object sender, CellValueChangedEventArgs e)
      {
         object value = e.Value;
         DataRow dr = ((e.Row as DataRowView).Row);

         // Changes on a row without a SKU code return early. So typing in the entry row's other
         // columns neither adds a new entry row nor commits the row.
         if (dr["sku_cd"].ToString() == string.Empty)
         {
            return;
         }

         if (sender is TableView)
         {
            DependencyObject parent = sender as TableView;
            // Finds the MjDataGrid that contains the view. Without it the change is not handled
            // further.
            while (parent != null && !(parent is MjDataGrid))
            {
               parent = VisualTreeHelper.GetParent(parent);
            }

            MjDataGrid dg = null;
            MjDataGrid tmpDg = parent as MjDataGrid;
            if (tmpDg != null)
               dg = tmpDg;

            if (dg == null)
               return;

            #region :: 공백값 적용하기 ::

            // A cleared cell gets the non-null value that GetDbNotNullValue returns for the column
            // type. That value is written back to the row, so later string comparisons never see
            // DBNull.
            if (value == DBNull.Value)
            {
               value = GVar.Db.GetDbNotNullValue(m_dtTable_PlayAuto.Columns[e.Column.FieldName].DataType);
               dr[e.Column.FieldName] = value;
            }

            #endregion :: 공백값 적용하기 ::

            // A value that compares equal to the old one needs no further work.
            if (e.OldValue == value || e.OldValue.Equals(value))
               return;

            int idx = dg.GetListIndexByRowHandle(e.RowHandle);

            #region ::추가::

            // An Added row here is the entry row that just received data. When its SKU code is
            // set, a new blank entry row with the same pt_kcode is appended. Changes to its other
            // columns return before AcceptChanges, so the row stays Added.
            if (dr.RowState == DataRowState.Added)
            {
               if (e.Column.FieldName != CallaVel.DbObject.PlayAuto20ProductLinkTable.skuCode)
                  return;

               AddEmptyPlayAutoRow(m_dtTable_PlayAuto, GMod.ConvertToInt(dr[CallaVel.DbObject.PlayAuto20ProductLinkTable.pt_kcode]));
            }

            #endregion -------

            #region ::수정::

            else if (dr.RowState == DataRowState.Unchanged)
            {
               // An unchanged row with a pending proposed version has its edit ended, so the value
               // is committed before AcceptChanges.
               if (dr.HasVersion(DataRowVersion.Proposed))
               {
                  dr.EndEdit();
               }
            }

            #endregion ------

            // AcceptChanges makes the row Unchanged. A later SKU edit on the same row is therefore
            // treated as an edit and does not add another entry row.
            dr.AcceptChanges();
         }
      }

      /// <summary>
      /// 현재 셀이 바뀔 떄, KeyDown과 연관
      /// For: dataGrid_PlayAuto
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void dataGrid_PlayAuto_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
      {
         // Runs only after the window has loaded, and only when the column change came from Enter,
         // either pressed now or flagged by the grid.
         if (!this.IsLoaded)
            return;

         if (!Keyboard.IsKeyDown(Key.Return) && !((MjDataGrid)sender).IsEnterKeyPressed)
            return;

         // Columns that are not tab stops are skipped by moving to the next cell. Each skip raises
         // this handler again for the new column.
         if (!IsTabStopColumn_PlayAuto(e.NewColumn.FieldName, sender))
         {
            ((MjDataGrid)sender).View.MoveNextCell();

            return;
         }


         // Waits 100 ms before opening the editor and stops the timer on the first tick, so the
         // editor is opened at most once per move and only if none is active by then.
         DispatcherTimer timer = new DispatcherTimer();
         timer.Interval = TimeSpan.FromMilliseconds(100);
         timer.Start();
         timer.Tick += (sender2, args) =>
         {
            timer.Stop();

            if (((MjDataGrid)sender).View.ActiveEditor == null)
            {
               ((MjDataGrid)sender).View.ShowEditor();
            }
         };
      }

      /// <summary>
      /// IsTabStopColumn_PlayAuto
      /// </summary>
      /// <param name="_fieldName"></param>
      /// <param name="_dataGrid"></param>
      /// <returns></returns>
      private bool IsTabStopColumn_PlayAuto(string _fieldName, object _dataGrid)
      {
         // Returns false when the sender is not an MjDataGrid or has no column with this name. The
         // delete-button column is the only column excluded otherwise.
         bool isTabStopColumn = true;

         MjDataGrid grid = _dataGrid as MjDataGrid;
         if (grid == null)
            return false;

         if (grid.Columns[_fieldName] == null)
            return false;

         //삭제 컬럼 제외
         if (_fieldName == CallaVel.DbObject.PlayAuto20ProductLinkTable.pt_codeDel)
         {
            isTabStopColumn = false;
         }

         return isTabStopColumn;
      }

      /// <summary>
      /// btnOrderMinQty_Click
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void btnOrderMinQty_Click(object sender, RoutedEventArgs e)
      {
         // Explains the minimum order quantity field: the smallest quantity that can be ordered
         // per product, with decimals not applied when the product has box contents.
         MsgBox.ShowInformation("상품 별로 주문할 수 있는 최소 수량을 의미합니다.\n박스내품이 있는 경우 소수점은 적용되지 않습니다.", GMod.GetApplicationProductName());
      }

      #endregion ------------------------------------

      #region ::메소드::

      /// <summary>
      /// ButtonEditSettings_PlayAuto
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void ButtonEditSettings_PlayAuto(object sender, RoutedEventArgs e)
      {
         // BeginInvoke runs the work after the current click event has been handled. It then walks
         // up from the clicked button to its MjDataGrid and passes that grid on.
         this.Dispatcher.BeginInvoke(new Action(() =>
         {
            Button btn = sender as Button;
            if (btn == null) return;

            DependencyObject parent = btn;
            while (parent != null && !(parent is MjDataGrid))
            {
               parent = VisualTreeHelper.GetParent(parent);
            }

            MjDataGrid dataGrid = parent as MjDataGrid;

            if (dataGrid != null)
            {
               string gridName = dataGrid.Name;

               CellButtonClick_PlayAuto(dataGrid);
            }
         }));
      }

      /// <summary>
      /// CellButtonClick_PlayAuto
      /// </summary>
      /// <param name="sender"></param>
      private void CellButtonClick_PlayAuto(object sender)
      {
         MjDataGrid dataGrid = sender as MjDataGrid;
         if (dataGrid == null)
            return;

         // The row to delete is the grid's focused row, not necessarily the row whose button was
         // pressed.
         int gridIndex = dataGrid.View.FocusedRowHandle;
         DataTable dt = null;
         int pt_kcode = 0;

         dt = m_dtTable_PlayAuto;

         DataRow row = ((DataRowView)dataGrid.GetRow(gridIndex)).Row;
         pt_kcode = GMod.ConvertToInt(row[CallaVel.DbObject.PlayAuto20ProductLinkTable.pt_kcode]);

         // The blank entry row has no SKU code, so its delete button does nothing.
         if (row[CallaVel.DbObject.PlayAuto20ProductLinkTable.skuCode].ToString() == "")
            return;

         // Delete followed by a table-wide AcceptChanges removes the row from the table outright.
         row.Delete();
         dt.AcceptChanges();

         m_bPtTouch = true;

         // The table-wide AcceptChanges also turns the trailing entry row to Unchanged. Marking
         // the last row Added restores it as the row that CellValueChanged treats as new.
         if (dt.Rows.Count > 0)
         {
            dt.Rows[dt.Rows.Count - 1].SetAdded();
         }
         else
         {
            // When the table is now empty, a fresh entry row is created with the deleted row's
            // pt_kcode.
            AddEmptyPlayAutoRow(dt, pt_kcode);
         }

         dataGrid.View.Focus();
      }

      /// <summary>
      /// DbSavePlayAuto
      /// </summary>
      private void DbSavePlayAuto()
      {
         string sql = string.Empty;
         DataTable dt_saved = null;
         DataTable dt_new = null;

         //화면에 올라온 데이터 테이블이 없으면 save안함
         if (m_dtTable_PlayAuto == null)
            return;

         // Reads every stored column of this product's links for the login office. The result
         // gives dt_new its schema and, when editing, the set of stored rows to delete from.
         sql = "SELECT a.*";
         sql += " FROM playauto20_prod_link AS a";
         sql += " INNER JOIN playauto20_key AS b ON a.pt_kcode=b.code";
         sql += " WHERE b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
         sql += " AND a.pcode = " + Code;

         dt_saved = GVar.Db.GetDataTable(sql);
         if (dt_saved == null)
            return;

         //화면에 올라온 데이터 테이블이 없으면 save안함
         if (m_dtTable_PlayAuto == null)
            return;

         dt_new = dt_saved.Clone();

         // Every remaining grid row is copied with pcode replaced by the current Code. This covers
         // the -1 that ADDNEW entry rows carry, and the creator and updater are set to the login
         // user.
         for (int i = 0; i < m_dtTable_PlayAuto.Rows.Count; i++)
         {
            DataRow dr = m_dtTable_PlayAuto.Rows[i];
            DataRow new_row = m_dbObject_Product_Pt.GetNewRow(dt_new);
            new_row[CallaVel.DbObject.PlayAuto20ProductLinkTable.pt_kcode] = dr[CallaVel.DbObject.PlayAuto20ProductLinkTable.pt_kcode].ToString();
            new_row[CallaVel.DbObject.PlayAuto20ProductLinkTable.pcode] = Code;
            new_row[CallaVel.DbObject.PlayAuto20ProductLinkTable.skuCode] = dr[CallaVel.DbObject.PlayAuto20ProductLinkTable.skuCode].ToString();
            new_row[CallaVel.DbObject.PlayAuto20ProductLinkTable.saleCode] = dr[CallaVel.DbObject.PlayAuto20ProductLinkTable.saleCode].ToString();
            new_row["data_creator"] = GVar.LoginUser.UserCode;
            new_row["data_updater"] = GVar.LoginUser.UserCode;
            new_row.AcceptChanges();
         }

         if (dt_new.Rows.Count > 0)
         {
            // ADDNEW and COPY insert the rows. Other modes update them and then delete stored rows
            // whose pt_kcode and sku_cd pair no longer appears. For example, stored S1 and S2 with
            // new S1 deletes S2. An update error shows the message, but the deletions still run.
            if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
            {
               if (!m_dbObject_Product_Pt.Mutil_Insert(dt_new))
               {
                  MessageBox.Show("플레이오토 상품 정보를 저장하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
                  return;
               }
            }
            else
            {
               if (!m_dbObject_Product_Pt.Mutil_Update(dt_new))
               {
                  MessageBox.Show("플레이오토 상품 정보를 저장하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
               }

               List<DataRow> refreshRowList = dt_saved.AsEnumerable().Where(row => !(dt_new.AsEnumerable().Any(tableRow => tableRow["pt_kcode"].ToString() == row["pt_kcode"].ToString() &&
                                                                                               tableRow["sku_cd"].ToString() == row["sku_cd"].ToString()))).ToList();

               if (refreshRowList != null && refreshRowList.Count > 0)
               {
                  foreach (DataRow refreshRow in refreshRowList)
                  {
                     m_dbObject_Product_Pt.Mutil_Delete(int.Parse(refreshRow["pt_kcode"].ToString())
                                                     , int.Parse(Code)
                                                     , refreshRow["sale_cd"].ToString()
                                                     , refreshRow["sku_cd"].ToString());
                  }
               }
            }
         }
         else if (m_saveMode == SaveMode.EDIT)
         {
            // In EDIT mode with no rows to write, each stored-links row whose trimmed four fields
            // match no grid row is imported into delDt and deleted in one call.
            DataTable delDt = m_dtTable_Product_Pt.Clone();

            var playRowList = m_dtTable_PlayAuto.AsEnumerable().Select(r => new
            {
               PtKCode = r["pt_kcode"].ToString().Trim() //플레이오토 코드
               , PCode = r["pcode"].ToString().Trim()    //상품코드
               , SkuCd = r["sku_cd"].ToString().Trim()   //SKU 코드
               , SaleCd = r["sale_cd"].ToString().Trim() //판매 관리 코드
            }).ToList();

            foreach (DataRow row in m_dtTable_Product_Pt.Rows)
            {
               string ptKcode = row["pt_kcode"].ToString().Trim();
               string pcode = row["pcode"].ToString().Trim();
               string skuCd = row["sku_cd"].ToString().Trim();
               string saleCd = row["sale_cd"].ToString().Trim();

               var checkRow = playRowList.FirstOrDefault(k => k.PtKCode == ptKcode
                                                            && k.PCode == pcode
                                                            && k.SkuCd == skuCd
                                                            && k.SaleCd == saleCd);
               //값이 없는 열을 추가
               if (checkRow == null)
               {
                  delDt.ImportRow(row);
               }

            }

            m_dbObject_Product_Pt.Mutil_Delete(delDt);
         }
      }

      /// <summary>
      /// 저장할 수 있는지 체크한다.
      /// </summary>
      /// <returns></returns>
      private bool PlayAutoIsValid_New()
      {
         string message = string.Empty;
         string sql = string.Empty;

         // Walks the stored-links table after AssignData_PlayAuto has aligned it with the grid.
         // Deleted rows are skipped because their field values cannot be read.
         for (int i = 0; i < m_dtTable_Product_Pt.Rows.Count; i++)
         {
            DataRow row = m_dtTable_Product_Pt.Rows[i];

            if (row.RowState == DataRowState.Deleted)
               continue;

            // Finds the same key, sale code and SKU code stored under a different pcode. For
            // example, row (1, 10, A, S1) fails if product 20 already has (1, A, S1). Rows
            // carrying pcode -1 match any stored product.
            sql = string.Format(" SELECT * FROM {0} WHERE pt_kcode = {1} AND pcode <> {2} AND sale_cd = '{3}' AND sku_cd = '{4}' "
               , TableName.PlayAuto, GMod.ConvertToInt(row["pt_kcode"].ToString()), GMod.ConvertToInt(row["pcode"].ToString()), row["sale_cd"].ToString().Replace("'", "''"), row["sku_cd"].ToString().Replace("'", "''"));

            DataTable dt = GVar.Db.GetDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
               message = " 상품정보에 등록하신 SKU코드는 이미 다른 상품에 등록된 SKU코드입니다. 확인 후 다시 등록해주십시오 ";
               message += "\n(판매자관리코드 : " + row["sale_cd"].ToString();
               message += "\n(SKU코드 : " + row["sku_cd"].ToString();

               // message is never empty here, so the first duplicate ends the check with false.
               if (!string.IsNullOrEmpty(message))
               {
                  MessageBox.Show(message);
                  return false;
               }
            }
         }
         return true;
      }

      #endregion ------------------------------------

      #endregion --------------------

      #region Office : Methods - Load(로드)

      #region ::Methods - cafe24 로드::

      /// <summary>
      /// 카페24 상품정보 가져오기
      /// </summary>
      private void LoadCafe24ProductTable()
      {
         #region ::콤보박스 아이템들 가져오기::
         // Lists the office's Cafe24 shops for the shop combo box in the grid, and also supplies
         // the default shop for the entry row.
         string sql = " SELECT code, name FROM cafe24_key WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
         m_dtTable_Cafe24Shop = GVar.Db.GetDataTable(sql);

         ((ComboBoxEditSettings)dataGrid_Cafe24.Columns["c24_kcode"].EditSettings).ItemsSource = m_dtTable_Cafe24Shop;

         #endregion :::::::

         sql = " SELECT a.c24_kcode, a.pcode, a.cafe24_code, a.code2";
         sql += " FROM cafe24_prod_link AS a";
         sql += " INNER JOIN cafe24_key AS b ON a.c24_kcode = b.code";
         sql += " WHERE b." + Cafe24KeyTable.ocode + " = " + GVar.LoginUser.OfficeCode.ToString();
         sql += " AND a." + CallaVel.DbObject.Cafe24ProductLinkTable.pcode + " = " + Code;
         sql += " ORDER BY a." + CallaVel.DbObject.Cafe24ProductLinkTable.cafe24Code + ", a." + CallaVel.DbObject.Cafe24ProductLinkTable.code2;


         if (m_dtTable_Cafe24 != null)
         {
            m_dtTable_Cafe24.Dispose();
         }

         // Same two-table pattern as PlayAuto: m_dtTable_Cafe24 is bound and edited, and
         // m_dtTable_Product_Cafe24 keeps the stored links.
         m_dtTable_Cafe24 = GVar.Db.GetDataTable(sql);
         m_dtTable_Product_Cafe24 = GVar.Db.GetDataTable(sql);

         if (m_dtTable_Cafe24 == null)
         {
            MessageBox.Show("카페24 상품정보 가져오기가 실패하였습니다.", Properties.Resources.Str01055);
            return;
         }

         m_bCafe24Touch = false;
         this.dataGrid_Cafe24.ItemsSource = m_dtTable_Cafe24.DefaultView;
         // In COPY mode any loaded Cafe24 link counts as a change, matching the PlayAuto load.
         if (m_saveMode == SaveMode.COPY && m_dtTable_Cafe24.Rows.Count > 0)
         {
            m_bCafe24Touch = true;
         }

         RefreshDataCafe24Product();

         // The entry row uses the first listed shop's code. It falls back to 1 when the office has
         // no shops or the shop query failed.
         int tmpCafe24 = 1;
         if (m_dtTable_Cafe24Shop != null && m_dtTable_Cafe24Shop.Rows.Count > 0)
         {
            tmpCafe24 = GMod.ConvertToInt(m_dtTable_Cafe24Shop.Rows[0]["code"]);
         }

         AddEmptyCafe24Row(m_dtTable_Cafe24, tmpCafe24);
      }

      /// <summary>
      /// RefreshDataCafe24Product
      /// </summary>
      private void RefreshDataCafe24Product()
      {
         // Rebinds the Cafe24 grid only when rows were loaded.
         if (m_dtTable_Cafe24.Rows.Count == 0)
            return;

         this.dataGrid_Cafe24.ItemsSource = m_dtTable_Cafe24.DefaultView;
      }

      #endregion ------------------------------

      #endregion --------------------
   }
}
