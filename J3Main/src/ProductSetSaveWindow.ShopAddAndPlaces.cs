/*
 * Backs three grids and a few controls of the product save window: the option grid's delete
 * button, the list of add-on products saved to product_sa, and the per-storehouse load places
 * saved to product_loadplace. It also handles six product image slots and keeps a visible and a
 * masked buy-price field in step. LoadProductAddTable and LoadPplaceTable fill
 * m_dtTable_Product_Add and m_dtTable_Product_Loadplace, the grid handlers edit those tables in
 * place, and DbSaveAdd and DbSaveLoad later turn them into database rows for the product in Code.
 * In the add-on table, a row with pcode -1 is the blank entry row that new products are typed
 * into. Edits set the m_bOpTouch, m_bAddTouch and m_bLoadTouch flags.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.IO;
using ZXing.OneD;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using System.Windows.Media.Imaging;

using MjLib;
using MjWpfControls;

using DevExpress.Utils;
using DevExpress.Xpf;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Editors;

using System.Data;
using System.Data.Common;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    public partial class ProductSetSaveWindow : Window
    {
        #region Option Operation...
        private void ButtonEditSettingsOp_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Queues the delete to run after the button click event has finished, instead of
            // inside the grid editor's button handler.
            Dispatcher.BeginInvoke(new Action(CellButtonClick_Op));
        }

        private void CellButtonClick_Op()
        {
            #region 검색

            // A negative handle means no data row is focused, so there is nothing to delete.
            if (dataGrid_Op.View.FocusedRowHandle < 0)
                return;

            // The grid row handle is converted to its list index, which matches the DataTable row
            // order regardless of sorting or filtering in the grid.
            int nRowIndex = dataGrid_Op.GetListIndexByRowHandle(dataGrid_Op.View.FocusedRowHandle);

            DataRow dr = m_dtTable_Product_Op.Rows[nRowIndex];

            // The pcode -1 row is the blank entry row and cannot be deleted.
            if (dr["pcode"].ToString() == "-1")
                return;
            #endregion

            if (MessageBox.Show(Properties.Resources.Str05946, Properties.Resources.Str05944, MessageBoxButton.YesNo, MessageBoxImage.Question)
                    == MessageBoxResult.No)
                return;

            // Removes the row whose pcode matches the focused row from the option table.
            GVar.Db.DataRowDelete(m_dtTable_Product_Op, dr["pcode"].ToString());

            // AcceptChanges turns every remaining row Unchanged. The last row is then set back to
            // Added so it keeps behaving as a not-yet-committed entry row.
            m_dtTable_Product_Op.AcceptChanges();
            m_dtTable_Product_Op.Rows[m_dtTable_Product_Op.Rows.Count - 1].SetAdded();

            dataGrid_Op.View.Focus();

            m_bOpTouch = true;
        }

        private void tableView_Op_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is queued through the dispatcher so it runs after ShownEditor returns and
            // the editor is fully shown.
            Dispatcher.BeginInvoke(new Action(()
                => {
                    e.Editor.SelectAll();
                }));
        }
        #endregion

        #region object DbSave() - 데이터 신규:수정 저장 [ DbSave_Add() ]...
        /// <summary>
        /// Writes the add-on list for product Code. ADDNEW inserts, any other mode updates, and in
        /// EDIT mode an empty list deletes every stored link.
        /// </summary>
        void DbSaveAdd()
        {
            string query_string;

            #region 검색

            if (m_dtTable_Product_Add == null) return;

            // The pcode = -1 filter is used only to get a table with product_sa's column layout,
            // into which the rows to save are built.
            query_string = "select * from product_sa where pcode = -1";
            DataTable dtResult = GVar.Db.GetDataTable(query_string, true, false);
            if (dtResult == null) return;

            #endregion

            // seq is renumbered from 1 in grid order and skips the blank row. For grid rows [A, B,
            // blank], A gets seq 1 and B gets seq 2, whatever seq they had on load.
            int seq = 1;
            for (int i = 0; i < m_dtTable_Product_Add.Rows.Count; i++)
            {
                var dataRow = m_dtTable_Product_Add.Rows[i];
                // The cast needs pcode to hold an int, which AddEmptyProductAddRow and the find
                // results both supply.
                if ((int)dataRow["pcode"] == -1) continue;

                // The count check below depends on GetNewRow placing each new row into dtResult.
                DataRow newRow = m_dbObject_Product_Add.GetNewRow(dtResult);

                newRow["pcode"] = Code;
                newRow["add_pcode"] = dataRow["pcode"];
                newRow["seq"] = seq++;

                newRow.AcceptChanges();
            }

            // With no rows to save, nothing is inserted. In EDIT mode Mutil_Delete clears every
            // stored link for Code.
            if (dtResult.Rows.Count > 0)
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    // On failure a message is shown and the method returns without further action.
                    if (!m_dbObject_Product_Add.Mutil_Insert(dtResult))
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str05943, Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (!m_dbObject_Product_Add.Mutil_Update(dtResult))
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str05943, Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dbObject_Product_Add.Mutil_Delete(int.Parse(Code));
                }
            }
        }
        #endregion

        /// <summary>
        /// Loads the stored add-on products of Code, with their names and codes from product_m and
        /// prices from product_d for the login user's office. It binds the table to the grid and
        /// appends the blank entry row.
        /// </summary>
        void LoadProductAddTable()
        {
            // add_pcode is aliased to pcode, so each grid row is keyed by the add-on product's own
            // code. Rows are ordered by their saved seq.
            string query_string =
                "SELECT "
                + " s.add_pcode AS pcode, s.seq AS seq, "
                + " m.code1, m.code2, m.name, d.saleprice, d.buyprice, d.baseprice"
                + " FROM product_sa AS s"
                + " INNER JOIN product_m AS m ON s.add_pcode = m.code"
                + " INNER JOIN product_d AS d ON m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode
                + " WHERE"
                + " s.pcode = " + Code
                + " ORDER BY s.seq, s.add_pcode"
            ;

            // The previous table is disposed before a new one replaces it on each reload.
            if (m_dtTable_Product_Add != null) m_dtTable_Product_Add.Dispose();
            m_dtTable_Product_Add = GVar.Db.GetDataTable(query_string, true, false);
            // The primary key on pcode makes Rows.Find work for the duplicate check and the
            // Find(-1) blank-row lookup in GridColumn_AddName_Validate. Because pcode must be
            // unique, only one row can hold -1 at a time.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Add, "pcode");

            dataGrid_Add.ItemsSource = m_dtTable_Product_Add;
            AddEmptyProductAddRow();
        }
        /// <summary>
        /// Appends the entry row marked by pcode -1. ShowingEditor allows editing only its name
        /// cell, DbSaveAdd skips it, and CellButtonClick_Add refuses to delete it.
        /// </summary>
        private void AddEmptyProductAddRow()
        {
            DataRow dr = m_dtTable_Product_Add.NewRow();
            dr["name"] = "";
            dr["pcode"] = -1;
            dr["seq"] = 0;
            m_dtTable_Product_Add.Rows.Add(dr);
        }

        private void tableView_Add_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Parsed as (e.Key == Key.Return) == false, so every key except Enter returns here.
            if (e.Key == Key.Return == false)
                return;

            if (dataGrid_Add.View.ActiveEditor == null)
                return;

            // Only the name column is handled, since that is the cell that opens the product find
            // window.
            if ((new string[] { "name" }).Contains(dataGrid_Add.CurrentColumn.FieldName) == false)
                return;

            string string_PreValue = string.Empty;
            string string_CurValue = string.Empty;
            if (dataGrid_Add.GetFocusedValue() != null)
                string_PreValue = dataGrid_Add.GetFocusedValue().ToString();
            if (dataGrid_Add.View.ActiveEditor != null && dataGrid_Add.View.ActiveEditor.EditValue != null)
                string_CurValue = dataGrid_Add.View.ActiveEditor.EditValue.ToString();

            // When Enter is pressed on a name cell that is empty before and after editing, the
            // editor sees no change. Briefly setting another value and then clearing it makes the
            // editor register an edit, so the grid's value handling still runs.
            if (string_PreValue == string.Empty && string_CurValue == string.Empty)
            {
                dataGrid_Add.View.ActiveEditor.EditValue = 1; // To invoke datagrid's event handler
                dataGrid_Add.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Commits edits in the add-on table. A name entered into the Added entry row appends a new
        /// blank row, and every change ends with AcceptChanges so the row is Unchanged afterwards.
        /// </summary>
        private void tableView_Add_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object val = e.Value;
            DataRow dataRow = ((DataRowView)e.Row).Row;
            // A cleared cell gets the non-null default for its column type and is written back, so
            // the table never holds DBNull from an edit.
            if (val == DBNull.Value)
            {
                val = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Add.Columns[e.Column.FieldName].DataType);
                dataRow[e.Column.FieldName] = val;
            }

            // Returns when the value did not really change, so the row's state and the blank row
            // are left alone.
            if (e.OldValue == val || e.OldValue.Equals(val))
                return;

            dataGrid_Op.GetListIndexByRowHandle(e.RowHandle);

            // Added rows are entry rows that are not yet committed. Only a name change commits one
            // and triggers a new blank row below it.
            if (dataRow.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "name")
                    return;

                AddEmptyProductAddRow();
            }
            else if (dataRow.RowState == DataRowState.Unchanged && dataRow.HasVersion(DataRowVersion.Proposed))
            {
                dataRow.EndEdit();
            }

            // After this the row is Unchanged, so a later name edit on it will not add another
            // blank row.
            dataRow.AcceptChanges();
        }

        /// <summary>
        /// On the blank entry row only the name cell can be edited. Codes and prices come from the
        /// find window.
        /// </summary>
        private void tableView_Add_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (((DataRowView)e.Row)["pcode"].ToString() == "-1"
                && e.Column.FieldName != "name")
            {
                e.Cancel = true;
                return;
            }
        }


        /// <summary>
        /// Opens one of three product find windows with the typed name as the search text, then
        /// fills rows from the products picked. Both config values must parse as booleans and
        /// default to "False". The first flag picks ProductDalvazoFindWindow. Otherwise the second
        /// flag being false picks ProductFindWindow, and being true picks
        /// ProductInformalFindWindow.
        /// </summary>
        private void GridColumn_AddName_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var opfinder = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                opfinder.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox findbox = new ProductTable.DataFind();
                // Multi-select lets one validation add several products at once.
                opfinder.IsAllowMultiSelect = true;
                m_prodFindedTable_OpAdd = TableBase.ShowMuitiFindWindow(findbox, opfinder, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var opfinder = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                opfinder.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox findbox = new ProductTable.DataFind();
                opfinder.IsAllowMultiSelect = true;
                m_prodFindedTable_OpAdd = TableBase.ShowMuitiFindWindow(findbox, opfinder, Window.GetWindow(this));
            }
            else
            {
                var opfinder = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                opfinder.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox findbox = new ProductTable.DataFind();
                opfinder.IsAllowMultiSelect = true;
                m_prodFindedTable_OpAdd = TableBase.ShowMuitiFindWindow(findbox, opfinder, Window.GetWindow(this));
            }

            // Each picked product is either skipped with a message or copied into a row. The first
            // accepted product fills the row being edited, and the later ones become new rows.
            if (m_prodFindedTable_OpAdd != null && m_prodFindedTable_OpAdd.Rows.Count > 0)
            {
                DataRow data = null;
                var row = e.Row as DataRowView;
                var dataRow = row.Row;
                bool flagValidOk = false;
                int i = 0;
                string firstProductName = string.Empty;

                for (int j = 0; j < m_prodFindedTable_OpAdd.Rows.Count; j++)
                {
                    data = m_prodFindedTable_OpAdd.Rows[j];

                    // A product already in the list is rejected through the primary-key lookup on
                    // pcode.
                    if (m_dtTable_Product_Add.Rows.Find(data["code"]) != null)
                    {
                        e.IsValid = false;
                        e.ErrorContent = Properties.Resources.Str05945;
                        MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                        continue;
                    }
                    else if (Code == data["code"].ToString())
                    {
                        e.IsValid = false;
                        e.ErrorContent = Properties.Resources.Str05947;
                        MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                        continue;
                    }

                    DataRow row2;
                    bool isNew = false;
                    // i counts only accepted products. Example: picks X (already listed), Y and Z.
                    // X is skipped, Y fills the edited row at i = 0, and Z is added as a new row
                    // at i = 1.
                    if (i == 0) row2 = dataRow;
                    else
                    {
                        row2 = m_dtTable_Product_Add.NewRow();
                        isNew = true;
                    }

                    // seq is a placeholder. DbSaveAdd assigns the real order at save time.
                    row2["seq"] = 0;
                    row2["pcode"] = data["code"];
                    row2["code1"] = data["code1"];
                    row2["code2"] = data["code2"];
                    row2["saleprice"] = data["saleprice"];
                    row2["buyprice"] = data["buyprice"];
                    row2["baseprice"] = data["baseprice"];
                    row2["name"] = data["name"];

                    if (isNew) m_dtTable_Product_Add.Rows.Add(row2);

                    if (i == 0)
                    {
                        firstProductName = data["name"].ToString();
                    }

                    flagValidOk = true;
                    i++;
                }

                // One accepted product makes the whole validation pass, even if earlier picks set
                // IsValid to false.
                if (flagValidOk)
                {
                    e.IsValid = true;
                    e.Handled = true;

                    // The editor is given the first product's name so the cell shows it instead of
                    // the typed search text.
                    dataGrid_Add.View.ActiveEditor.EditValue = firstProductName;

                    m_bAddTouch = true;
                    // A fresh blank entry row is added below the filled rows when none is left.
                    if (m_dtTable_Product_Add.Rows.Find(-1) == null)
                        AddEmptyProductAddRow();
                    // When the blank row was filled, the check above has added a new one.
                    // RefreshData redraws the grid with the added rows.
                    dataGrid_Add.RefreshData();
                }
            }

            else
            {
                // When nothing was picked, the editor is closed. After Enter, StayCurrentCell
                // keeps focus on the same cell.
                dataGrid_Add.View.HideEditor();
                if (dataGrid_Add.IsEnterKeyPressed)
                {
                    dataGrid_Add.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// During Enter navigation, columns that cannot be edited are skipped. MoveNextCell changes
        /// the current column again, which re-enters this handler for the next column.
        /// </summary>
        private void dataGrid_Add_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Ignores column changes raised while the window is still loading.
            if (!IsLoaded) return;

            if (!Keyboard.IsKeyDown(Key.Return)
                && !dataGrid_Add.IsEnterKeyPressed)
            {
                return;
            }

            if (!IsTabStopColumnAdd(e.NewColumn.FieldName))
            {
                tableView_Add.MoveNextCell();
            }
        }

        /// <summary>
        /// A column counts as a tab stop unless it is missing from the grid or its AllowEditing is
        /// explicitly False. Default and True both count as editable.
        /// </summary>
        private bool IsTabStopColumnAdd(string _fieldName)
        {
            bool flags = true;
            if (dataGrid_Add.Columns[_fieldName] == null)
            {
                return false;
            }

            if ((DefaultBoolean)dataGrid_Add.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
            {
                flags = false;
            }

            return flags;
        }
        #region Operation...
        private void ButtonEditSettingsAdd_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Queued to run after the click event, as in the option grid.
            Dispatcher.BeginInvoke(new Action(CellButtonClick_Add));
        }

        private void CellButtonClick_Add()
        {
            #region 검색

            if (dataGrid_Add.View.FocusedRowHandle < 0)
                return;

            // The grid row handle is converted to its list index, which matches the DataTable row
            // order regardless of sorting or filtering in the grid.
            int nRowIndex = dataGrid_Add.GetListIndexByRowHandle(dataGrid_Add.View.FocusedRowHandle);

            // Uses the list index from above so the right DataTable row is read even when the grid
            // is sorted.
            DataRow dr = m_dtTable_Product_Add.Rows[nRowIndex];

            if (dr["pcode"].ToString() == "-1")
                return;
            #endregion

            if (MessageBox.Show(Properties.Resources.Str05946, Properties.Resources.Str05970, MessageBoxButton.YesNo, MessageBoxImage.Question)
                    == MessageBoxResult.No)
                return;


            // Removes the add-on row by its pcode, which is the table's primary key.
            GVar.Db.DataRowDelete(m_dtTable_Product_Add, dr["pcode"].ToString());

            // As in the option grid, committing resets every row to Unchanged. The last row is
            // then marked Added again so it still acts as the entry row.
            m_dtTable_Product_Add.AcceptChanges();
            m_dtTable_Product_Add.Rows[m_dtTable_Product_Add.Rows.Count - 1].SetAdded();

            tableView_Add.Focus();

            // Marks the add-on list as changed.
            m_bAddTouch = true;
        }
        #endregion

        private void tableView_Add_ShownEditor(object sender, EditorEventArgs e)
        {
            // Selection is queued until the editor has finished showing.
            Dispatcher.BeginInvoke(new Action(()
                => {
                    e.Editor.SelectAll();
                }));
        }

        #region Photo Action... - [ 상품 이미지(일반 / 기타 / 옵션별 일반 메뉴 액션 [ btn~~ ] 버튼 Action...
        /// <summary>
        /// Each delete button clears its slot's picture. Tag is set to an empty string along with
        /// Source.
        /// </summary>
        private void btnDelete1_Add_Click(object sender, RoutedEventArgs e)
        {
            img1_Add.Source = null;
            img1_Add.Tag = string.Empty;
        }

        private void btnDelete2_Add_Click(object sender, RoutedEventArgs e)
        {
            img2_Add.Source = null;
            img2_Add.Tag = string.Empty;
        }

        private void btnDelete3_Add_Click(object sender, RoutedEventArgs e)
        {
            img3_Add.Source = null;
            img3_Add.Tag = string.Empty;
        }

        private void btnDelete4_Add_Click(object sender, RoutedEventArgs e)
        {
            img4_Add.Source = null;
            img4_Add.Tag = string.Empty;
        }

        private void btnDelete5_Add_Click(object sender, RoutedEventArgs e)
        {
            img5_Add.Source = null;
            img5_Add.Tag = string.Empty;
        }

        private void btnDelete6_Add_Click(object sender, RoutedEventArgs e)
        {
            img6_Add.Source = null;
            img6_Add.Tag = string.Empty;
        }


        private void btnPic1_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img1_Add);
        }
        private void btnPic2_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img2_Add);
        }
        private void btnPic3_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img3_Add);
        }
        private void btnPic4_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img4_Add);
        }
        private void btnPic5_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img5_Add);
        }
        private void btnPic6_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img6_Add);
        }
        /// <summary>
        /// With an image already in the slot, opens its file with the shell's default program. With
        /// no image, lets the user pick a file and loads it into the slot.
        /// </summary>
        private void Image_Serch_Add(Image _img)
        {
            if (_img.Source != null)
            {
                string img_path = string.Empty;
                string explorer = "";

                BitmapImage bit = (BitmapImage)_img.Source;
                // An image whose string form starts with "pack" comes from a pack URI, not a local
                // file, so there is no file to open.
                if (bit.ToString().Substring(0, 4) == "pack")
                {
                    #region 이미지를 가져온 경우에는 Skip!
                    return;
                    #endregion
                }

                img_path = (bit.UriSource.LocalPath);
                // The file is opened only if it still exists on disk.
                if (File.Exists(img_path))
                {
                    System.Diagnostics.Process.Start(explorer + img_path);
                }

                return;
            }

            // The default file name and the filter start the dialog on JPEG files, with other
            // image types and all files available.
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.FileName = "Images";
            dlg.DefaultExt = ".jpg";
            dlg.Filter = "JPEG |*.jpg|GIF |*.gif|BMP |*.bmp|PNG |*.png|All files|*.*";

            Nullable<bool> result = dlg.ShowDialog();
            if (result == true)
            {
                string className = dlg.FileName;
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new Uri(className);
                bitmap.EndInit();
                // Freezing makes the bitmap read-only and usable from any thread.
                bitmap.Freeze();

                _img.Source = bitmap;
                // Tag keeps the source URI string next to the displayed image.
                _img.Tag = bitmap.ToString();

            }
        }



        #endregion

        #region Image_Fresh : Photo데이터를 가지고 오는 Function...
        /// <summary>
        /// An empty data string clears the slot and sets Tag to null. Any other value is passed
        /// with the product code to Image_Fresh_Local.
        /// </summary>
        private void Image_Fresh_Add(Image _img, string _data, string _code)
        {
            if (_data == string.Empty)
            {
                _img.Source = null;
                _img.Tag = null;
                return;
            }
            Image_Fresh_Local(_img, _data, _code);
        }
        #endregion

        private void chkSalepriceAuto_Click(object sender, RoutedEventArgs e)
        {
        }
        private void chkBuypriceAuto_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// The text box and the password box show the same buy price and copy each other's value.
        /// Without buy-price edit rights, a change is undone by copying back from the other
        /// control.
        /// </summary>
        private void txtGoods_Buyprice_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!GVar.Auth.IsEditBuyPrice)
            {
                System.Windows.MessageBox.Show("매입가 수정권한이 없습니다.");
                txtGoods_Buyprice.Text = txtGoods_Buyprice_Hide.Password;
            }
            else
            {
                // The null checks cover the handler running before both controls exist.
                if (txtGoods_Buyprice_Hide != null && txtGoods_Buyprice != null)
                {
                    txtGoods_Buyprice_Hide.Password = txtGoods_Buyprice.Text;
                }
            }
        }
        private void txtGoods_Buyprice_Hide_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same rule in the other direction: without edit rights, the masked field is restored
            // from the text box.
            if (!GVar.Auth.IsEditBuyPrice)
            {
                System.Windows.MessageBox.Show("매입가 수정권한이 없습니다.");
                txtGoods_Buyprice_Hide.Password = txtGoods_Buyprice.Text;
            }
            else
            {
                if (txtGoods_Buyprice_Hide != null && txtGoods_Buyprice != null)
                {
                    txtGoods_Buyprice.Text = txtGoods_Buyprice_Hide.Password;
                }
            }
        }

        #region Product Officestorehouse Table...

        /// <summary>
        /// Saves the load place and min/max stock quantities of product Code for each storehouse of
        /// the login user's office.
        /// </summary>
        void DbSaveLoad()
        {
            string query_string;

            #region 검색

            if (m_dtTable_Product_Loadplace == null) return;

            // The pcode = -1 filter only supplies product_loadplace's column layout for the rows
            // being built.
            query_string = "select * from product_loadplace where pcode = -1";
            DataTable dtResult = GVar.Db.GetDataTable(query_string, true, false);
            if (dtResult == null) return;

            // Holds the load-place rows already stored for Code, used below to find storehouses
            // that need overwriting.
            query_string = "select * from product_loadplace where pcode = " + Code;
            DataTable dtResult_shope = GVar.Db.GetDataTable(query_string, true, false);
            #endregion

            double intalloc_min_qyt = 0, intalloc_max_qyt = 0;

            for (int i = 0; i < m_dtTable_Product_Loadplace.Rows.Count; i++)
            {
                intalloc_min_qyt = 0;
                intalloc_max_qyt = 0;

                DataRow dr = m_dtTable_Product_Loadplace.Rows[i];

                #region 최소 최대 재고 기준수량
                // Missing quantities count as 0. Stored values are cast to double, so the columns
                // must be of type double.
                if (dr["min_optimum_qty"] == System.DBNull.Value) { intalloc_min_qyt = 0; }
                else { intalloc_min_qyt = (double)dr["min_optimum_qty"]; }

                if (dr["max_optimum_qty"] == System.DBNull.Value) { intalloc_max_qyt = 0; }
                else { intalloc_max_qyt = (double)dr["max_optimum_qty"]; }

                #endregion

                bool chkSave = false;

                #region loadplace 가 있거나 최소/최대 수량이 있으면 저장...
                // A storehouse is saved when it has a load place or a non-zero minimum or maximum.
                if (dr["loadplace"].ToString() != ""
                    || intalloc_min_qyt != 0
                    || intalloc_max_qyt != 0)
                {
                    chkSave = true;
                }
                #endregion

                // A storehouse that already has a stored row for this office is saved even when
                // cleared. Example: storehouse 3 had a load place and the user blanks it; its row
                // is written with an empty load place and zero quantities.
                if (dtResult_shope.Select(" ocode = " + GVar.LoginUser.OfficeCode.ToString()
                                    + " AND scode = " + dr["scode"]?.ToString()).Length > 0)
                {
                    chkSave = true;
                }

                if (chkSave)
                {
                    // Each storehouse row to save is built with the office, the product, the
                    // creating and updating user, and the quantities after the DBNull defaults.
                    DataRow drNew = m_dbObject_Product_Load.GetNewRow(dtResult);
                    drNew["ocode"] = GVar.LoginUser.OfficeCode;
                    drNew["pcode"] = Code;
                    drNew["scode"] = dr["scode"];
                    drNew["loadplace"] = dr["loadplace"];
                    drNew["min_optimum_qty"] = intalloc_min_qyt;
                    drNew["max_optimum_qty"] = intalloc_max_qyt;

                    drNew["data_creator"] = GVar.LoginUser.UserCode;
                    drNew["data_updater"] = GVar.LoginUser.UserCode;

                    drNew.AcceptChanges();
                }
            }

            // All built rows go through Mutil_Update_All in one call. If none were built, EDIT
            // mode deletes this product's rows for the office.
            if (dtResult.Rows.Count > 0)
            {
                if (!m_dbObject_Product_Load.Mutil_Update_All(dtResult))
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05966, Properties.Resources.Str01055);
                    return;
                }
            }
            else
            {
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dbObject_Product_Load.Mutil_Delete(int.Parse(Code), GVar.LoginUser.OfficeCode);
                }
            }
        }

        /// <summary>
        /// Builds one row per storehouse linked to the login user's office, left-joined with this
        /// product's load place. Storehouses with no stored row get pcode -1 and an empty load
        /// place, and their quantities may be null.
        /// </summary>
        void LoadPplaceTable()
        {
            string query_string =
                " select "
                + " a.ocode, ifnull(c.pcode, -1) as pcode, a.scode, b.name as sname,  "
                + " ifnull(c.loadplace,'') as loadplace, "
                + " c.min_optimum_qty as min_optimum_qty, "
                + " c.max_optimum_qty as max_optimum_qty "
                + " from office_x_storehouse as a "
                + " inner join storehouses as b on a.scode = b.code "
                + " left join product_loadplace as c on  " 
                + " a.ocode = c.ocode  " 
                + " and a.scode = c.scode  "
                + " and c.pcode = " + Code
                + " where ";

            query_string += " a.ocode = " + GVar.LoginUser.OfficeCode;

            #region 정렬 ...
            query_string += " order by a.scode ";

            #endregion

            if (m_dtTable_Product_Loadplace != null) m_dtTable_Product_Loadplace.Dispose();
            m_dtTable_Product_Loadplace = GVar.Db.GetDataTable(query_string, true, false);
            // scode is the key because each storehouse appears at most once per office.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Loadplace, "scode");

            dataGrid_Load.ItemsSource = m_dtTable_Product_Loadplace;

            // In COPY mode, stored load places for the source product mark the grid as touched.
            if (m_saveMode == SaveMode.COPY)
            {
                if (m_dtTable_Product_Loadplace.Select("pcode = " + Code).Length > 0)
                {
                    m_bLoadTouch = true;
                }
            }

            // With the Soltelio add-on, the combo is set to the first storehouse that has a stored
            // row. m_bStoreHouseChange is cleared first so cmbStoreHouses_SelectionChanged ignores
            // this change made in code.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                foreach (DataRow drow in m_dtTable_Product_Loadplace.Rows)
                {
                    if (drow["pcode"].ToString() != "-1")
                    {
                        m_bStoreHouseChange = false;
                        cmbStoreHouses.SelectedValue = drow["scode"];
                        break;
                    }
                }
            }

            gbStock.Visibility = Visibility.Collapsed;

            // The load-place combo is filled with every distinct load place stored for any
            // product, skipping null values.
            var report_dt = GVar.Db.GetDataTable("SELECT loadplace FROM product_loadplace GROUP BY loadplace", true, false);
            if (report_dt.Rows.Count <= 0) return;
            foreach (DataRow row in report_dt.Rows)
            {
                if (row["loadplace"] != DBNull.Value)
                {
                    cmbLoadPlace.Items.Add(row["loadplace"].ToString());
                }
            }
        }


        /// <summary>
        /// Skips read-only columns during Enter navigation, the same way
        /// dataGrid_Add_CurrentColumnChanged does.
        /// </summary>
        private void dataGrid_Load_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (IsLoaded == false)
                return;

            if ((Keyboard.IsKeyDown(Key.Return) == true || dataGrid_Load.IsEnterKeyPressed == true) == false)
                return;
            
            if (IsTabStopColumn_Load(e.NewColumn.FieldName) == false)
            {
                tableView_Load.MoveNextCell();
            }
        }

        /// <summary>
        /// Tab-stop rule for the load grid: a missing column or AllowEditing False is not a stop.
        /// </summary>
        bool IsTabStopColumn_Load(string _fieldName)
        {
            bool flags = true;
            if(dataGrid_Load.Columns[_fieldName] == null)
            {
                return false;
            }

            if((DefaultBoolean)dataGrid_Load.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
            {
                flags = false;
            }
            return flags;
        }

        #region 매장변경   : StoreHouses_Click...

        /// <summary>
        /// The storehouse find window is shown, then the combo is refilled for the office, keeping
        /// the current selection. Storehouses changed in the window then appear in the list.
        /// </summary>
        private void StoreHouses_Click(object sender, RoutedEventArgs e)
        {
            var opFinder = new StoreHousesFindWindow.Params("");
            StoreHousesTable.ShowFindWindow(new StoreHousesTable.DataFind(), opFinder, Window.GetWindow(this));

            FillComboBoxUtil.Fill(cmbStoreHouses,
                StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, "")
                , FillComboBoxUtil.TopItemType.UNKNOWN
                , cmbStoreHouses.SelectedValue);
        }

        #endregion

        #region 매장선택 : cmbStoreHouses_SelectionChanged...

        /// <summary>
        /// Choosing a storehouse sets its load place to its own name and clears every other
        /// storehouse's load place. Index 0 clears them all.
        /// </summary>
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns for selection events whose RoutedEvent is null.
            if (e.RoutedEvent == null)
            {
                return;
            }

            if (m_dtTable_Product_Loadplace == null)
            {
                return;
            }

            // Ignores one selection change after m_bStoreHouseChange was cleared by
            // LoadPplaceTable, and re-arms the flag for later user changes.
            if (!m_bStoreHouseChange)
            {
                m_bStoreHouseChange = true;
                return;
            }

            if (cmbStoreHouses.SelectedValue == null)
                return;

            foreach (DataRow data in m_dtTable_Product_Loadplace.Rows)
            {
                if (cmbStoreHouses.SelectedIndex == 0)
                {
                    data["loadplace"] = string.Empty;
                }
                else
                {
                    // Example: storehouses 1 "Main" and 2 "Annex". Choosing 2 sets row 2's load
                    // place to "Annex" and row 1's to an empty string.
                    if (data["scode"].ToString().Equals(cmbStoreHouses.SelectedValue.ToString()))
                    {
                        data["loadplace"] = data["sname"];
                    }
                    else
                    {
                        data["loadplace"] = string.Empty;
                    }
                }
            }

            // Marks the load places as changed so they are saved.
            m_bLoadTouch = true;
        }
        #endregion



        #region tableView_Load_ShownEditor...
        private void tableView_Load_ShownEditor(object sender, EditorEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(()
                => {
                    e.Editor.SelectAll();
                }));
        }
        #endregion

        #region tableView_Load_CellValueChanged...
        /// <summary>
        /// Replaces a cleared cell with its type's non-null default. On a real change, the new
        /// value is added to the load-place combo and the grid is marked as touched.
        /// </summary>
        private void tableView_Load_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object val = e.Value;
            DataRow dr = ((DataRowView)e.Row).Row;
            if (val == System.DBNull.Value)
            {
                val = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Loadplace.Columns[e.Column.FieldName].DataType);
                dr[e.Column.FieldName] = val;
            }

            // Returns when the value is the same, so the touch flag stays unset.
            if (e.OldValue == val || e.OldValue.Equals(val)) return;

            // The value of whichever column changed is added to the combo when it is not already
            // listed.
            if(!cmbLoadPlace.Items.Contains(val))
                cmbLoadPlace.Items.Add(val);

            #region 변경됨...
            m_bLoadTouch = true;
            #endregion
        }
        #endregion

        #endregion
    }
}
