/*
 * Handles Enter and cell validation for the lookup columns of the sale detail grid dataGrid1. When
 * Enter is pressed in an empty editor on a lookup column, the preview handler forces an edit so
 * the search window opens. Each store, project and employee validate handler opens a find window
 * seeded with the typed text. On a pick, it writes the chosen code into the underlying DataRow and
 * puts the name into the editor. On cancel, it closes the editor. Serial and expiration edits are
 * passed to UpdateSerial.
 */
namespace J3Main
{
    public partial class SaleSaveUC : MdiChildCommon
    {
        private void tableView1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // 컬럼 수정중이 아니면 실행하지 않는다
            if (e.Key != System.Windows.Input.Key.Return) return;
            if (dataGrid1.View.ActiveEditor == null) return;

            // 처리대상 KeyField 가 아니면 실행하지 않는다
            string[] findNames;
            // With the AddonCp2201Yn option on, charge_name_cp is also a lookup column; the lists
            // are otherwise the same.
            if(GVar.ConfigDB.AddonCp2201Yn)
                findNames = new string[] { "pname", "sname", "const_name", "charge_name",  "charge_name_cp", "serialno", "consignee_zipcode" };
            else
                findNames = new string[] { "pname", "sname", "const_name", "charge_name", "serialno", "consignee_zipcode" };

            if(System.Linq.Enumerable.Contains(findNames, dataGrid1.CurrentColumn.FieldName) == false) return;

            // 수정중이고, 입력된 값이 없는 상태에서 엔터가 들어오면 검색창을 표시한다.
            string columnValue = string.Empty;
            string textValue = string.Empty;

            // Both the committed cell value and the editor's uncommitted text must be empty. Enter
            // on a cell that already holds a name, or on freshly typed text, falls through to
            // normal editing.
            if (dataGrid1.GetFocusedValue() != null) columnValue = dataGrid1.GetFocusedValue().ToString();
            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null) textValue = dataGrid1.View.ActiveEditor.EditValue.ToString();

            // 두개의 값이 모두 비어있으면, 엔터키가 입력된 것으로 보고 DoubleClick 처럼 검색창을 보여준다.
            if (columnValue == string.Empty && textValue == string.Empty)
            {
                // Setting 1 and then the empty string makes the editor see a change while still
                // ending up empty, which, per the comment above, brings up the search window as a
                // double-click would.
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void GridColumn_Sname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // A null cell value becomes an empty search string.
            var param = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The office filter applies only with AddonMarsaYn on, and it casts the combo's
            // SelectedValue to int.
            if (GVar.ConfigDB.AddonMarsaYn) param.Ocode = (int)cmbOffice.SelectedValue;
            var row = DbObject.TableBase.ShowFindWindow(new DbObject.StoreHousesTable.DataFind(), param, System.Windows.Window.GetWindow(this));
            if (row != null)
            {
                // The store code goes into the hidden scode field of the row, while the editor
                // shows the store name as the cell's text.
                System.Data.DataRow dtRow = ((System.Data.DataRowView)e.Row).Row;
                dtRow["scode"] = row["code"];
                dataGrid1.View.ActiveEditor.EditValue = row["name"];

                if (GVar.ConfigDB.AddonWms)
                {   // 확정시에는 지점이 변경될 수 없기 때문에 출고지를 미지정으로 변경한다
                    // Release location codes are reset to 0 with the unassigned label, so no
                    // location from the previous store stays on the row.
                    dtRow["rcode"] = 0;
                    dtRow["rname"] = "(미지정)";
                    dtRow["rccode"] = 0;
                    dtRow["rcname"] = "(미지정)";
                }

                // A pcode of "0" means the row has no product yet, so there is nothing to look up.
                if (GVar.ConfigDB.OptLoadplaceByStore && dtRow["pcode"].ToString() != "0")
                {   // 확정시에는 지점이 변경될 수 있기 때문에 출고위치를 다시 입력한다
                    // Both codes are converted to Int64 before they are placed in the SQL text as
                    // numbers.
                    var sql = $"SELECT loadplace FROM product_loadplace WHERE scode = {System.Convert.ToInt64(row["code"])} AND pcode = {System.Convert.ToInt64(dtRow["pcode"])}";
                    dtRow["loadplace"] = GVar.Db.ExecuteScalar(sql, false);
                }
            }
            else
            {
                // With no pick, the editor closes. If Enter caused the validation, StayCurrentCell
                // keeps focus on this cell instead of moving on.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
            }
        }

        private void GridColumn_ConstName_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            var param = new ProjectFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The project search is narrowed to the master row's ocode and the customer code taken
            // from fbCustomer.
            param.Ocode = (int)m_dtRowMst["ocode"];
            param.CCode = this.fbCustomer.GetCodeToInt(0);
            var row = DbObject.TableBase.ShowFindWindow(new DbObject.ProjectTable.DataFind(), param, System.Windows.Window.GetWindow(this));
            if (row != null)
            {
                ((System.Data.DataRowView)e.Row).Row["gcode"] = row["code"];
                dataGrid1.View.ActiveEditor.EditValue = row["const_name"];
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
            }
        }

        private void GridColumn_ChargeName_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // 새로입력한 항목만 수정할수있다.(웹링크)
            if (GVar.ConfigDB.AddonWeblink && GVar.LoginUser.IsWeblinkLimitYn)
            {
                var drv_row = ((System.Data.DataRowView)e.Row);
                dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                // Per the comment above, only newly entered rows may change the person in charge;
                // a row with a positive KeyField2 is refused with a message.
                if ((int)drv_row[this.m_dbDet.KeyField2] > 0)
                {
                    MjLib.MsgBox.ShowInformation("담당자 변경은 불가합니다.", "");
                    dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
                    return;
                }
            }
            var param = new EmployeesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            if (GVar.ConfigDB.AddonMarsaYn) param.Ocode = (int)cmbOffice.SelectedValue;
            var row = DbObject.TableBase.ShowFindWindow(new DbObject.EmployeesTable.DataFind(), param, System.Windows.Window.GetWindow(this));
            if (row != null)
            {
                ((System.Data.DataRowView)e.Row).Row["charge_code"] = row["code"];
                dataGrid1.View.ActiveEditor.EditValue = row["name"];
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
            }
        }

        private void GridColumn_Serial_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            var row = ((System.Data.DataRowView)e.Row).Row;
            var textValue = e.Value == null ? string.Empty : e.Value.ToString();
            // The serial column passes 0 as the third argument and the typed text; the expiration
            // column below passes 1 and an empty string to the same method.
            UpdateSerial(row, e.Column.FieldName, 0, 0, 0, true, textValue);
        }

        private void GridColumn_Expiration_date_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            var row = ((System.Data.DataRowView)e.Row).Row;
            UpdateSerial(row, e.Column.FieldName, 1, 0, 0, true, "");
        }
    }
}
