/*
 * Checks and converts a range of spreadsheet rows shown in dataGridExcel into the rows of
 * m_dtImport for a customer import. Every method walks grid rows m_fromIndex-1 through m_toIndex-1
 * and pairs each one with table row newRow, which starts at 0, so m_dtImport must already hold one
 * row per grid row in that range. Single-column checkers accept a small integer or a localized
 * label, write the number into a fixed column and log bad cells through AddLog. IsValidDataType
 * walks every mapped field combo box, can first load the stored record for multi-update, then
 * normalizes, type-checks and assigns each value. Each returns false if any cell failed, but it
 * keeps checking later rows so that every error is logged.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    public partial class CustomersImportUC : MdiChildCommon
    {
        /// <summary>
        /// Validates the column picked in cmbHidden and writes 0 or 1 into "hidden". For example,
        /// with m_fromIndex 3 and m_toIndex 5, grid rows 2, 3 and 4 fill table rows 0, 1 and 2.
        /// </summary>
        private bool IsValidHidden()
        {
            bool bValid = true;
            // rowIndex is the zero-based grid row and newRow the matching table row; both advance
            // together on every pass.
            for (int rowIndex = m_fromIndex - 1, newRow = 0; rowIndex < m_toIndex; rowIndex++)
            {
                bool fieldValidCheck = true;
                // The combo's SelectedIndex doubles as the grid column index, so the combo items
                // must follow the grid column order.
                var oData = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbHidden.SelectedIndex]);
                var cellValue = oData.ToString();
                int nHidden = 0;
                if (int.TryParse(cellValue, out nHidden))
                {
                    // Numbers outside 0..1 are rejected, so "2" or "-1" fails while "0" and "1"
                    // pass.
                    if (nHidden < 0 || nHidden > 1) fieldValidCheck = false;
                }
                else if (cellValue.Equals(Properties.Resources.Str04495))
                {
                    nHidden = 0;
                }
                else if (cellValue.Equals(Properties.Resources.Str04496))
                {
                    nHidden = 1;
                }
                else
                {
                    fieldValidCheck = false;
                }
                if (fieldValidCheck == false)
                {
                    bValid = false;
                    // The log gets the grid row index, not the table row, so messages point at the
                    // spreadsheet row.
                    AddLog(ImportErrorType.DATA, rowIndex, cmbHidden);
                }
                else
                {
                    // Only accepted cells are written; a rejected cell leaves the table row's
                    // existing value in place.
                    m_dtImport.Rows[newRow]["hidden"] = nHidden;
                }
                // Advanced on failure too, so later grid rows still line up with their table rows.
                newRow++;
            }
            return bValid;
        }

        /// <summary>
        /// Same scheme as IsValidHidden for the SMS column: 0 or 1, or the label Str05169 for 0 and
        /// Str03053 for 1, stored in "smsnonuse".
        /// </summary>
        private bool IsValidSMS()
        {
            bool bValid = true;
            for (int rowIndex = m_fromIndex - 1, newRow = 0; rowIndex < m_toIndex; rowIndex++)
            {
                bool fieldValidCheck = true;
                var oData = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbSms.SelectedIndex]);
                var cellValue = oData.ToString();
                int nHidden = 0;
                if (int.TryParse(cellValue, out nHidden))
                {
                    // The variable reuses the name nHidden, but here it holds the SMS flag.
                    if (nHidden < 0 || nHidden > 1) fieldValidCheck = false;
                }
                else if (cellValue.Equals(Properties.Resources.Str05169))
                {
                    nHidden = 0;
                }
                else if (cellValue.Equals(Properties.Resources.Str03053))
                {
                    nHidden = 1;
                }
                else
                {
                    fieldValidCheck = false;
                }
                if (fieldValidCheck == false)
                {
                    bValid = false;
                    AddLog(ImportErrorType.DATA, rowIndex, cmbSms);
                }
                else
                {
                    m_dtImport.Rows[newRow]["smsnonuse"] = nHidden;
                }
                newRow++;
            }
            return bValid;
        }

        /// <summary>
        /// Copies every mapped field from the grid into its table row. Special fields are
        /// normalized first, each value is checked with TableBase.IsValidDataType, and only values
        /// that pass are stored through TableBase.ChangedAssign. A type failure makes the result
        /// false; an email problem is logged but does not.
        /// </summary>
        private bool IsValidDataType()
        {
            bool bValid = true;
            String compareField = string.Empty;
            String overwriteField = string.Empty;
            bool ok = true;

            int compColumnIndex = 0;
            // Picks the key field and the grid column used to find an existing record; any other
            // selection leaves compareField empty and the column at 0.
            switch (cmbCompare.SelectedIndex)
            {
                case 0:
                    compareField = ((ComboBoxTag)cmbCompName.Tag).field;
                    compColumnIndex = cmbCompName.SelectedIndex;
                    break;
                case 1:
                    compareField = ((ComboBoxTag)cmbCode1.Tag).field;
                    compColumnIndex = cmbCode1.SelectedIndex;
                    break;
                case 2:
                    compareField = ((ComboBoxTag)cmbCompAlias.Tag).field;
                    compColumnIndex = cmbCompAlias.SelectedIndex;
                    break;
                case 3:
                    compareField = ((ComboBoxTag)cmbCompSn.Tag).field;
                    compColumnIndex = cmbCompSn.SelectedIndex;
                    break;
            }

            for (int rowIndex = m_fromIndex - 1, newRow = 0; rowIndex < m_toIndex; rowIndex++)
            {
                var dr = m_dtImport.Rows[newRow];

                // Multi-update mode: the row is first filled from the stored record whose key
                // matches the grid cell, so unmapped fields keep their saved values.
                if (cmbOverwrite.SelectedIndex == 1) //멀티업데이트 => 데이터 DB에서 읽어오기
                {
                    DataRow rowVal = null;
                    var cellValue = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[compColumnIndex]).ToString();

                    m_dbObject.LoadDataRow(out rowVal, cellValue, compareField);

                    // Reset on each row in this mode; in any other mode ok keeps its initial true,
                    // so the conversion branches below always run.
                    ok = true;

                    if (rowVal == null)
                    {
                        ok = false;
                    }

                    if (ok)
                    {
                        // Copies the stored record's values into the import row. AcceptChanges
                        // then marks the row Unchanged, so only the edits made after this point
                        // count as modifications.
                        dr.ItemArray = rowVal.ItemArray.Clone() as object[];

                        dr.AcceptChanges();
                    }
                }

                // Visits every MjComboBox under fieldComboBoxes; a selection of 0 means the field
                // is not mapped and is skipped.
                foreach (MjComboBox cb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
                {
                    if (cb.SelectedIndex > 0)
                    {
                        // The Tag's field names the target column in m_dtImport, which is used
                        // both for the type check and for assignment.
                        var col = m_dtImport.Columns[((ComboBoxTag)cb.Tag).field];
                        object val;
                        if (cb == cmbBiztype)
                        {
                            // When no stored record was found in multi-update mode, the row's
                            // current biztype is kept and the cell is ignored.
                            if (ok)
                            {
                                var cellValue = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbBiztype.SelectedIndex]).ToString();

                                int ibiztype = 0;

                                // Numbers are taken as they are, with no range check. Text maps
                                // Str00624 to 0, Str00635 to 1 and Str01765 to 2, and any other
                                // text falls back to 1.
                                if (int.TryParse(cellValue, out ibiztype) == false)
                                {
                                    if (cellValue.Equals(Properties.Resources.Str00624))
                                    {
                                        ibiztype = 0;
                                    }
                                    else if (cellValue.Equals(Properties.Resources.Str00635))
                                    {
                                        ibiztype = 1;
                                    }
                                    else if (cellValue.Equals(Properties.Resources.Str01765))
                                    {
                                        ibiztype = 2;
                                    }
                                    else
                                    {
                                        ibiztype = 1;
                                    }
                                }

                                val = ibiztype;
                            }
                            else
                            {
                                val = dr[col];
                            }
                        }
                        else if (cb == cmbVattype)
                        {
                            if (ok)
                            {
                                var cellValue = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbVattype.SelectedIndex]).ToString();

                                int ivattype = 0;

                                // A numeric cell is used as is; text maps Str00240, Str04055 and
                                // Str04052 to 0, 1 and 2, and unknown text stays 0.
                                if (int.TryParse(cellValue, out ivattype) == false)
                                {
                                    if (cellValue.Equals(Properties.Resources.Str00240))
                                    {
                                        ivattype = 0;
                                    }
                                    else if (cellValue.Equals(Properties.Resources.Str04055))
                                    {
                                        ivattype = 1;
                                    }
                                    else if (cellValue.Equals(Properties.Resources.Str04052))
                                    {
                                        ivattype = 2;
                                    }
                                }

                                val = ivattype;
                            }
                            else
                            {
                                val = dr[col];
                            }
                        }
                        else if (cb == cmbHidden || cb == cmbTradestopYn || cb == cmbLimitAmtOffYn)
                        {
                            var cellValue = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cb.SelectedIndex]).ToString();
                            int nvalue = 0;
                            if (int.TryParse(cellValue, out nvalue))
                            {
                                if (nvalue == 0)// false
                                {
                                    val = false;
                                }
                                else // true
                                {
                                    val = true;
                                }
                            }
                            else
                            {
                                val = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cb.SelectedIndex]);
                            }
                        }
                        else if (cb == cmbSms)
                        {
                            var cellValue = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cb.SelectedIndex]).ToString();
                            int nvalue = 0;
                            if (int.TryParse(cellValue, out nvalue))
                            {
                                if (nvalue == 0)// false
                                {
                                    val = false;
                                }
                                else // true
                                {
                                    val = true;
                                }
                            }
                            else
                            {
                                if (cellValue.Equals(Properties.Resources.Str05169))
                                {
                                    val = false;
                                }
                                else if (cellValue.Equals(Properties.Resources.Str03053))
                                {
                                    val = true;
                                }
                                else
                                {
                                    val = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cb.SelectedIndex]);
                                }
                            }
                        }
                        else if (GVar.ConfigDB.AddonPointManage && cb == cmbPtIndex)
                        {
                            if (ok)
                            {
                                var cellValue = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbPtIndex.SelectedIndex]).ToString();

                                int ibiztype = 0;

                                // Text maps Str01757, Str01756 and Str01615 to 0, 1 and 2; unknown
                                // text stays 0 and numbers are not range-checked here.
                                if (int.TryParse(cellValue, out ibiztype) == false)
                                {
                                    if (cellValue.Equals(Properties.Resources.Str01757))
                                    {
                                        ibiztype = 0;
                                    }
                                    else if (cellValue.Equals(Properties.Resources.Str01756))
                                    {
                                        ibiztype = 1;
                                    }
                                    else if (cellValue.Equals(Properties.Resources.Str01615))
                                    {
                                        ibiztype = 2;
                                    }
                                }

                                val = ibiztype;
                            }
                            else
                            {
                                val = dr[col];
                            }
                        }
                        else if (GVar.ConfigDB.AddonLebj6307 && cb == cmbLebj_autopricedc)
                        {
                            if (ok)
                            {
                                var cellValue = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbLebj_autopricedc.SelectedIndex]).ToString();

                                int ibiztype = 0;

                                if (int.TryParse(cellValue, out ibiztype) == false)
                                {
                                    if (cellValue.Equals("적용안함"))
                                    {
                                        ibiztype = 0;
                                    }
                                    else if (cellValue.Equals("적용함"))
                                    {
                                        ibiztype = 1;
                                    }
                                }

                                val = ibiztype;
                            }
                            else
                            {
                                val = dr[col];
                            }
                        }
                        else
                        {
                            // The generic branch passes the raw cell object on, not its string
                            // form.
                            val = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cb.SelectedIndex]);

                            // Blank cells in these numeric fields become 0, so an empty begin
                            // point or discount rate passes the type check.
                            if ((cb == cmbBeginPt || cb == cmbBeginArrear || cb == cmbBuyDcrate || cb == cmbBeginRecvbl || cb == cmbSaleDcrate || cb == cmbLimitAmt || cb == cmbSettlementDay || cb == cmbSalePriceNo || cb == cmbBuyPriceNo || cb == cmbPtCash || cb == cmbPtCard || cb == cmbPtIndex) && string.IsNullOrEmpty(val.ToString()))
                            {
                                val = 0;
                            }

                            // An empty open date or a settlement day of "0" skips both the type
                            // check and the assignment, so the column keeps its current value.
                            if ((cb == cmbOpendate && string.IsNullOrEmpty(val.ToString())) || (cb == cmbSettlementDay && val.ToString() == "0") || (cb == cmbSettlementDay && val.ToString() == "0"))
                            {
                                continue;
                            }

                            // An invalid email is logged only when the cell is not blank, then
                            // replaced with an empty string. bValid is not cleared, so it does not
                            // fail the import.
                            if (cb == cmbEmail || cb == cmbTaxbillChargeEmail || cb == cmbTaxbillChargeEmail2)
                            {
                                if (MjLib.DataVerify.IsValidEmail(val.ToString()) == false)
                                {
                                    if (string.IsNullOrEmpty(val.ToString()) == false)
                                    {
                                        AddLog(ImportErrorType.DATA, rowIndex, cb, Properties.Resources.Str09281);
                                    }

                                    val = string.Empty;
                                }
                            }
                        }

                        // A value that does not fit the column's type is logged as TYPE_CASTING
                        // and is not stored.
                        if (TableBase.IsValidDataType(col, val) == false)
                        {
                            bValid = false;
                            AddLog(ImportErrorType.TYPE_CASTING, rowIndex, cb);
                        }
                        else // 타입캐스팅에 문제가 없는 경우
                        {
                            // 여기서 오류 검사 후 집어 넣기
                            if (cb == cmbBeginArrear && int.Parse(dr["biztype"].ToString()) == 0)
                            {
                                // dr["biztype"] holds whatever has been assigned to this row so
                                // far, so the result depends on whether cmbBiztype was visited
                                // earlier in the enumeration. Begin arrear is stored only for
                                // biztype 0, begin receivable only for biztype 1, biztype 2 takes
                                // both, and other fields are stored for any biztype.
                                TableBase.ChangedAssign(dr, ((ComboBoxTag)cb.Tag).field, val);
                            }
                            else if (cb == cmbBeginRecvbl && int.Parse(dr["biztype"].ToString()) == 1)
                            {
                                TableBase.ChangedAssign(dr, ((ComboBoxTag)cb.Tag).field, val);
                            }
                            else if (int.Parse(dr["biztype"].ToString()) == 2)
                            {
                                // Biztype 2 stores every field, including both opening balances.
                                TableBase.ChangedAssign(dr, ((ComboBoxTag)cb.Tag).field, val);
                            }
                            else if (cb != cmbBeginRecvbl && cb != cmbBeginArrear)
                            {
                                // The remaining fields are stored for biztypes 0 and 1; a begin
                                // arrear or receivable that does not match the biztype is dropped
                                // without a log entry.
                                if (cb == cmbCompName)
                                {
                                    TableBase.ChangedAssign(dr, ((ComboBoxTag)cb.Tag).field, val);
                                    // When no alias column is mapped and the row has no alias yet,
                                    // one is derived from the company name through
                                    // ElvevanFunc.GetCompNameAlias.
                                    if (cmbCompAlias.SelectedIndex == 0 && dr["comp_alias"].ToString() == "")
                                    {
                                        TableBase.ChangedAssign(dr, "comp_alias", ElvevanFunc.GetCompNameAlias(val.ToString()));
                                    }
                                }
                                else
                                {
                                    TableBase.ChangedAssign(dr, ((ComboBoxTag)cb.Tag).field, val);
                                }
                            }
                        }
                    }
                }

                // The table row advances whether or not any field in this grid row failed.
                newRow++;
            }

            return bValid;
        }

        /// <summary>
        /// Validates the point index column and writes 0, 1 or 2 into "pt_index". The labels
        /// Str01757, Str01756 and Str01615 stand for 0, 1 and 2.
        /// </summary>
        private bool IsValidPtIndex()
        {
            bool bValid = true;
            for (int rowIndex = m_fromIndex - 1, newRow = 0; rowIndex < m_toIndex; rowIndex++)
            {
                bool fieldValidCheck = true;
                var oData = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbPtIndex.SelectedIndex]);
                var cellValue = oData.ToString();
                int nPtIndex = 0;
                if (int.TryParse(cellValue, out nPtIndex))
                {
                    // The range here is 0..2, so "3" or "-1" is rejected and logged.
                    if (nPtIndex < 0 || nPtIndex > 2) fieldValidCheck = false;
                }
                else if (cellValue.Equals(Properties.Resources.Str01757))
                {
                    nPtIndex = 0;
                }
                else if (cellValue.Equals(Properties.Resources.Str01756))
                {
                    nPtIndex = 1;
                }
                else if (cellValue.Equals(Properties.Resources.Str01615))
                {
                    nPtIndex = 2;
                }
                else
                {
                    fieldValidCheck = false;
                }
                if (fieldValidCheck == false)
                {
                    bValid = false;
                    // A rejected cell clears the result but leaves "pt_index" unchanged for that
                    // row.
                    AddLog(ImportErrorType.DATA, rowIndex, cmbPtIndex);
                }
                else
                {
                    m_dtImport.Rows[newRow]["pt_index"] = nPtIndex;
                }
                // Advanced even after a rejected cell, so later grid rows stay paired with the
                // right table rows.
                newRow++;
            }
            return bValid;
        }

        /// <summary>
        /// Validates the automatic price discount column and writes 0 or 1 into "lebj_autopricedc".
        /// Besides digits, it accepts the literal labels "적용안함" for 0 and "적용함" for 1.
        /// </summary>
        private bool IsValidLebjIndex()
        {
            bool bValid = true;
            for (int rowIndex = m_fromIndex - 1, newRow = 0; rowIndex < m_toIndex; rowIndex++)
            {
                bool fieldValidCheck = true;
                var oData = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbLebj_autopricedc.SelectedIndex]);
                var cellValue = oData.ToString();
                int nLebjIndex = 0;
                if (int.TryParse(cellValue, out nLebjIndex))
                {
                    // Numbers outside 0..1 are rejected; this is stricter than IsValidDataType,
                    // where unknown text becomes 0.
                    if (nLebjIndex < 0 || nLebjIndex > 1) fieldValidCheck = false;
                }
                else if (cellValue.Equals("적용안함"))
                {
                    nLebjIndex = 0;
                }
                else if (cellValue.Equals("적용함"))
                {
                    nLebjIndex = 1;
                }
                else
                {
                    fieldValidCheck = false;
                }
                if (fieldValidCheck == false)
                {
                    bValid = false;
                    // Failures are logged under cmbLebj_autopricedc with the spreadsheet row
                    // index.
                    AddLog(ImportErrorType.DATA, rowIndex, cmbLebj_autopricedc);
                }
                else
                {
                    m_dtImport.Rows[newRow]["lebj_autopricedc"] = nLebjIndex;
                }
                // newRow advances whether or not the cell was accepted.
                newRow++;
            }
            return bValid;
        }
    }
}
