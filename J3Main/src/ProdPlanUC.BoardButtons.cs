/*
 * Handles editing and output of the weekly production plan board grid. When a product-name cell is
 * validated, clearing a filled cell asks for confirmation and then deletes that board record.
 * Typing a name opens a product search, then either updates the existing record or inserts a new
 * one, and writes the product's code, norm and record key back into the grid row. The print and
 * Excel buttons output the same grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;

namespace J3Main
{
	public partial class ProdPlanUC : MdiChildCommon
	{
		private void GridColumn_Board_Validate(object sender,GridCellValidationEventArgs e)
		{
			GridColumn gc;
			if ((gc = sender as GridColumn)==null) return;
			if (gc.FieldName.EndsWith("_pname")==false) return;

			// Column names are a root plus a suffix, and the root's third and fourth characters
			// hold a 1-based equipment index. For example, "xx03_night_pname" gives root
			// "xx03_night", equipment 3, night shift.
			string sRootColName = gc.FieldName.Substring(0,gc.FieldName.Length-"_pname".Length);
			bool   bNight       = sRootColName.EndsWith("_night");
			int    x;
			if ((int.TryParse(sRootColName.Substring(2,2),out x))==false) return;
			if (x<1 || x>BOARD_EQUIP_NAMES.Length) return;

			string      sEquipName = BOARD_EQUIP_NAMES[x-1];
			string      sMidxCol   = sRootColName+"_midx";
			DataRow     dataRow    = ((DataRowView)e.Row).Row;
			object      oPName     = dataRow[gc.FieldName];
			string      sOldValue  = (oPName==DBNull.Value) ? string.Empty : oPName.ToString();
			string      sNewValue  = (e.Value==null) ? string.Empty : e.Value.ToString();
			ProductFindWindow.Params prodFindParam;
			DataRow     drProd;

			// Only going from a filled value to an empty one counts as deletion. Empty to empty
			// falls through to the search with an empty term.
			if (sOldValue!=string.Empty && sNewValue==string.Empty)
			{
				string sOfficeName = (bNight) ? "야간" : "주간";
				object oNorm       = dataRow[sRootColName+"_norm"];
				if (MsgBox.ShowYesNo(string.Format("{0} {1}({2})\n[{3} / {4}]\n등록된 상품을 삭제하시겠습니까?",dataRow["dealdate"],sEquipName,sOfficeName,oPName,(oNorm==DBNull.Value)?string.Empty:oNorm.ToString()),"",false)==MessageBoxResult.Yes)
				{
					if (m_dbProdPlanBoard.DeleteRow(dataRow[sMidxCol].ToString()))
					{
						dataRow[sRootColName+"_pcode"] = DBNull.Value;
						dataRow[sRootColName+"_norm" ] = DBNull.Value;
						dataRow[sMidxCol             ] = DBNull.Value;
						dataGrid4.View.ActiveEditor.EditValue = string.Empty;
					}
					else
					{
						e.IsValid = false;
					}
				}
				else
				{
					// Declining, or cancelling the search, discards the edit, and after Enter the
					// focus stays on this cell.
					dataGrid4.View.HideEditor();
					if (dataGrid4.IsEnterKeyPressed)
					{
						dataGrid4.StayCurrentCell(e);
					}
				}

				return;
			}
			
			prodFindParam       = new ProductFindWindow.Params(sNewValue);
			prodFindParam.Ocode = GVar.LoginUser.OfficeCode;

			if ((drProd=TableBase.ShowFindWindow(new ProductTable.DataFind(),prodFindParam,Window.GetWindow(this)))!=null)
			{
				// This is checked before any insert, so only an insert into the row that was last
				// appends a blank row.
				bool bIsLastRow = (m_dtProdPlanBoard.Rows.IndexOf(dataRow)==m_dtProdPlanBoard.Rows.Count-1);
				bool bOk        = false;

				if (sOldValue!=string.Empty)
				{
					// An update needs only the midx key, the new product code and the updater, so
					// a row from the empty table schema carries just those.
					DataRow drUpProdPlan = GVar.Db.GetEmptyDataTable(m_dbProdPlanBoard.TableName).NewRow();
					drUpProdPlan["midx" ] = dataRow[sMidxCol];
					drUpProdPlan["pcode"] = drProd["code"];
					drUpProdPlan["data_updater"] = GVar.LoginUser.UserCode;
					bOk = m_dbProdPlanBoard.UpdateRow(drUpProdPlan);
				}
				else
				{
					DataTable dtInsert  = GVar.Db.GetEmptyDataTable(m_dbProdPlanBoard.TableName);
					DataRow   drNewProd = m_dbProdPlanBoard.GetNewRow(dtInsert);
					drNewProd["dealdate"  ] = dataRow["dealdate"];
					drNewProd["equip_name"] = sEquipName;
					// night_yn is stored as a bool or as 1/0, depending on the column type in the
					// schema.
					drNewProd["night_yn"  ] = (dtInsert.Columns["night_yn"].DataType==typeof(bool)) ? (object)bNight : (bNight ? 1 : 0);
					drNewProd["pcode"     ] = drProd["code"];
					drNewProd["remarks"   ] = "";
					drNewProd["data_creator"] = GVar.LoginUser.UserCode;
					bOk = m_dbProdPlanBoard.InsertRow(drNewProd);
					if (bOk)
					{
						// The new record's midx is kept so later edits or deletes of this cell
						// target that record.
						dataRow[sMidxCol] = drNewProd["midx"];
						if (bIsLastRow)
						{
							AddBoardBlankRow();
						}
					}
				}
				if (bOk)
				{
					// The grid shows code1, while the database row stores code.
					dataRow[sRootColName+"_pcode"] = drProd["code1"];
					dataRow[sRootColName+"_norm" ] = drProd["norm" ];
					dataGrid4.View.ActiveEditor.EditValue = drProd["name"];
				}
				else
				{
					// A failed database write rejects the edited value.
					e.IsValid = false;
				}
			}
			else
			{
				dataGrid4.View.HideEditor();
				if (dataGrid4.IsEnterKeyPressed)
				{
					dataGrid4.StayCurrentCell(e);
				}
			}
		}

		private void btnPrintBoard_Click(object sender,RoutedEventArgs e)
		{
			MjDataGridPrintContent prtContent = new MjDataGridPrintContent();
			prtContent.Header.Title     = "생산계획보드(설비별 주/야간)";
			// The header covers seven days starting at the selected date, so a Monday gives Monday
			// through the following Sunday.
			prtContent.Header.CenterText = dtpDate.DateTime.ToString("yyyy-MM-dd") + " ~ " + dtpDate.DateTime.AddDays(6).ToString("yyyy-MM-dd");
			prtContent.IsLandscape   = true;

			dataGrid4.PrintDialog(prtContent);
		}
		private void btnExcelBoard_Click(object sender,RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid4);
		}
	}
}
