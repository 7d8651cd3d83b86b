/*
 * Answers questions about the sale slip grid for the rest of the partial class and loads the
 * master slip table that those answers rely on. The checks work on the selected grid rows
 * (`dataGrid1.SelectedItems`), on the detail table `m_dtTableDet`, whose `m_dbDet.KeyField` column
 * links each detail row to a master slip, and on the master table `m_dtTableMst`. `LoadMaster`
 * rebuilds `m_dtTableMst` and sets its primary key, which `Rows.Find` in the `IsNewMaster` checks
 * depends on. `RefreshDataTable` runs a fixed sequence: it sets edit rights, clears the screen and
 * reloads through `RefreshSheet`, then runs the customer checks. It can still switch the screen to
 * read-only by comparing the user's office with the customer's office.
 */
namespace J3Main
{
    using DevExpress.Xpf.Grid;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using J3Main.UserControls;
    using MjLib;
    using MjLib.DB;
    using MjWpfControls;
    using System;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SaleSaveUC2 : MdiChildCommon
    {
        /// <summary>
        /// Returns true when all selected rows with a non-null value in the column share one value,
        /// and false when nothing is selected. The first non-null value becomes the reference
        /// through the -1 sentinel. For example, values 4, null, 4 give true, and 4, 6 give false.
        /// </summary>
        private bool IsSameValueSelectedRows(string _fieldName)
        {
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                return false;
            }
            int firstValue = -1;
            foreach (DataRowView view in this.dataGrid1.SelectedItems)
            {
                if ((view[_fieldName] != DBNull.Value) && (firstValue == -1))
                {
                    firstValue = (int) view[_fieldName];
                    continue;
                }
                if ((view[_fieldName] != DBNull.Value) && (firstValue != ((int) view[_fieldName])))
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsOneMidxSelectedRows()
        {
            return this.IsSameValueSelectedRows(this.m_dbDet.KeyField);
        }

        /// <summary>
        /// Checks whether every detail row belongs to one master slip. A null key counts as 0. With
        /// `_changeLastRowMidx`, the last row is left out of the comparison and then moved onto the
        /// shared slip. For example, rows 5, 5 and an entry row with null give 5, so the last row
        /// gets midx 5.
        /// </summary>
        private bool IsOneMidx(bool _changeLastRowMidx = false)
        {
            if (this.m_dtTableDet == null)
            {
                return false;
            }
            int rowCount = _changeLastRowMidx ? (this.m_dtTableDet.Rows.Count - 1) : this.m_dtTableDet.Rows.Count;
            int commonMidx = -1;
            for (int i = 0; i < rowCount; i++)
            {
                int rowMidx;
                DataRow row = this.m_dtTableDet.Rows[i];
                if (row[this.m_dbDet.KeyField] == DBNull.Value)
                {
                    rowMidx = 0;
                }
                else
                {
                    rowMidx = (int) row[this.m_dbDet.KeyField];
                }
                if (commonMidx == -1)
                {
                    commonMidx = rowMidx;
                    continue;
                }
                if (commonMidx != rowMidx)
                {
                    return false;
                }
            }
            // commonMidx stays -1 only when no rows were compared, so an empty table, or one holding
            // only the entry row, never rewrites the last row.
            if (_changeLastRowMidx && (commonMidx != -1))
            {
                DataRow firstRow = this.m_dtTableDet.Rows[0];
                DataRow lastRow = this.m_dtTableDet.Rows[this.m_dtTableDet.Rows.Count - 1];
                // The last row is rewritten only when it differs, so a repeated call does not
                // refresh the master columns again.
                if ((lastRow["midx"] == DBNull.Value) || (((int) lastRow["midx"]) != commonMidx))
                {
                    lastRow["midx"] = commonMidx;
                    // The last row takes the deal date of the first row, so it stays on the same
                    // date as the slip it joins.
                    lastRow["dealdate"] = firstRow["dealdate"];
                    this.RefreshMastColumnsInDetRow(lastRow, commonMidx, false);
                    // Records which slip the master columns were last copied from.
                    this.m_iLastRefreshMidx = commonMidx;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects the distinct slip keys of the selected rows, or returns null when nothing is
        /// selected. The array is sized to the selection count and filled only for rows with a
        /// non-null key.
        /// </summary>
        private int[] GetMidxsSelectedRows()
        {
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                return null;
            }
            int[] midxs = new int[this.dataGrid1.SelectedItems.Count];
            int index = -1;
            foreach (DataRowView view in this.dataGrid1.SelectedItems)
            {
                if (view[this.m_dbDet.KeyField] != DBNull.Value)
                {
                    index++;
                    midxs[index] = (int) view[this.m_dbDet.KeyField];
                }
            }
            return midxs.Distinct<int>().ToArray<int>();
        }

        /// <summary>
        /// Counts the selected rows that belong to slip `_midx`. Rows with a null key are never
        /// counted.
        /// </summary>
        private int GetSelectedItemsCount(int _midx)
        {
            int count = 0;
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                return 0;
            }
            foreach (DataRowView view in this.dataGrid1.SelectedItems)
            {
                if ((view[this.m_dbDet.KeyField] != DBNull.Value) && (((int) view[this.m_dbDet.KeyField]) == _midx))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Same as `GetMidxsSelectedRows`, but covers every detail row instead of the selection,
        /// and returns null when the detail table is not loaded.
        /// </summary>
        private int[] GetMidxs()
        {
            if (this.m_dtTableDet == null)
            {
                return null;
            }
            int[] midxs = new int[this.m_dtTableDet.Rows.Count];
            int index = -1;
            foreach (DataRow row in this.m_dtTableDet.Rows)
            {
                if (row[this.m_dbDet.KeyField] != DBNull.Value)
                {
                    index++;
                    midxs[index] = (int) row[this.m_dbDet.KeyField];
                }
            }
            return midxs.Distinct<int>().ToArray<int>();
        }

        /// <summary>
        /// Looks for another master slip on the same date and office that has no detail rows yet.
        /// Slips are scanned from the highest midx down, so the highest free one wins. For example,
        /// with masters 12, 10 and 7, and detail rows on 12 and 7, the result is 10. Returns
        /// `DBNull.Value` when none is free.
        /// </summary>
        private object FindEmptyMidx(DateTime _dealdate, int _ocode, int curMidx)
        {
            string filterExpression = string.Format("dealdate = '{0}' AND ocode = {1} AND midx <> {2}", _dealdate, _ocode, curMidx);
            DataRow[] otherSlips = this.m_dtTableMst.Select(filterExpression, "midx desc");
            if (otherSlips.Length == 0)
            {
                return DBNull.Value;
            }
            // The same filter is applied to the detail table, so it collects the slip keys already
            // used by detail rows for that date and office.
            int[] usedMidxs = (from r in this.m_dtTableDet.Select(filterExpression) select GMod.ConvertToInt(r["midx"].ToString())).Distinct<int>().ToArray<int>();
            foreach (DataRow row in otherSlips)
            {
                if ((usedMidxs.Length == 0) || !usedMidxs.Contains<int>((int) row["midx"]))
                {
                    return (int) row["midx"];
                }
            }
            return DBNull.Value;
        }

        /// <summary>
        /// Returns an n-by-2 array of (midx, seq) pairs for the selected rows whose seq is
        /// positive. The array is sized to the whole selection, and pairs are written from index 0
        /// upward.
        /// </summary>
        private int[,] GetSelectedSeqs()
        {
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                return null;
            }
            int[,] seqs = new int[this.dataGrid1.SelectedItems.Count, 2];
            int index = -1;
            foreach (DataRowView view in this.dataGrid1.SelectedItems)
            {
                if (((int) view[this.m_dbDet.KeyField2]) > 0)
                {
                    index++;
                    seqs[index, 0] = (int) view[this.m_dbDet.KeyField];
                    seqs[index, 1] = (int) view[this.m_dbDet.KeyField2];
                }
            }
            return seqs;
        }

        /// <summary>
        /// `DataTable.Compute` counts rows with a non-null seq for slip `_midx`; the filter `seq
        /// &gt; 0` leaves out rows with no positive seq.
        /// </summary>
        private int GetSeqCount(int _midx)
        {
            return (int) this.m_dtTableDet.Compute("COUNT(seq)", "midx = " + _midx.ToString() + " AND seq > 0");
        }

        /// <summary>
        /// Finds the master row by primary key, which only works after `LoadMaster` has set that
        /// key. An unloaded table, an empty table or a missing row all count as not new.
        /// </summary>
        private bool IsNewMaster(int _midx)
        {
            if ((this.m_dtTableMst == null) || (this.m_dtTableMst.Rows.Count == 0))
            {
                return false;
            }
            DataRow row = this.m_dtTableMst.Rows.Find(_midx);
            if (row == null)
            {
                return false;
            }
            // `Convert.ToInt64` accepts whatever numeric type the column holds. `LoadMaster`
            // selects `0 AS is_new`, so rows read from the database are not new.
            return (Convert.ToInt64(row["is_new"]) == 1L);
        }

        /// <summary>
        /// Unlike the overload that takes a midx, a null row counts as new.
        /// </summary>
        private bool IsNewMaster(DataRow _dtRowMst)
        {
            if (_dtRowMst == null)
            {
                return true;
            }
            return (Convert.ToInt64(_dtRowMst["is_new"]) == 1L);
        }

        /// <summary>
        /// Returns true only when every distinct slip in the selection has a master row marked new.
        /// It returns false for no selection, any missing master row, or any saved slip.
        /// </summary>
        private bool IsNewMasterSelectedRows()
        {
            int[] midxsSelectedRows = this.GetMidxsSelectedRows();
            if (midxsSelectedRows == null)
            {
                return false;
            }
            foreach (int midx in midxsSelectedRows)
            {
                DataRow row = this.m_dtTableMst.Rows.Find(midx);
                if (row == null)
                {
                    return false;
                }
                if (Convert.ToInt64(row["is_new"]) == 0L)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A slip is closed when its deal date is on or before the configured last closing date; a
        /// null row is never closed.
        /// </summary>
        private bool IsClosedData(DataRow _dtRowMst)
        {
            return ((_dtRowMst != null) && (DateTime.Compare((DateTime) _dtRowMst["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0));
        }

        /// <summary>
        /// Users without the past-day permission are blocked from any date before today. Today
        /// comes from network time, so a wrong local clock does not shift the limit.
        /// </summary>
        private bool IsClosedPastDay(DateTime _dealdate)
        {
            if (!GVar.Auth.CheckAuth("SaleSaveUC_PastDay", this.m_bizMode.ToString(), J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, false))
            {
                if (DateTime.Compare(_dealdate, DateTimeUtil.GetNetworkTimeSafe(true).Date) < 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the product code of the grid row at `_rowhandle`. An unusable table or handle
        /// shows the information message and returns -1. A product code of 0 shows the same message
        /// but is still returned.
        /// </summary>
        private int GetRowProductCode(int _rowhandle)
        {
            // A detail table with at most one row holds no product rows, so it is treated like a
            // missing table.
            if (((this.m_dtTableDet == null) || (this.m_dtTableDet.Rows.Count <= 1)) || (_rowhandle < 0))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04327, "");
                return -1;
            }
            int pcode = (int) ((DataRowView) this.dataGrid1.GetRow(_rowhandle)).Row["pcode"];
            if (pcode == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04327, "");
            }
            return pcode;
        }

        /// <summary>
        /// Compares the count of non-null `taxno` values with the count of positive-seq rows on the
        /// slip. For example, with 3 seq rows, 3 tax numbers give `ALL_ISSUED`, 1 gives
        /// `PART_ISSUED`, and 0 gives `NONE`. A midx of 0 or below, or a slip with no seq rows, is
        /// `NONE`.
        /// </summary>
        private TaxIssuedType GetTaxIssuedType(int _midx)
        {
            if (_midx <= 0)
            {
                return TaxIssuedType.NONE;
            }
            int seqCount = this.GetSeqCount(_midx);
            if (seqCount == 0)
            {
                return TaxIssuedType.NONE;
            }
            int taxNoCount = (int) this.m_dtTableDet.Compute("COUNT(taxno)", "midx = " + _midx.ToString() + " AND seq > 0");
            if (taxNoCount == seqCount)
            {
                return TaxIssuedType.ALL_ISSUED;
            }
            if (taxNoCount > 0)
            {
                return TaxIssuedType.PART_ISSUED;
            }
            return TaxIssuedType.NONE;
        }

        public bool RefreshDataTable(int _midx, int _activeSeq = -1, int _activeMidx = -1)
        {
            // Edit rights are reset from the EDIT permission only for a specific slip; a midx of
            // -1 keeps the current read-only state.
            if (_midx != -1)
            {
                this.SetReadOnlyAuth(!GVar.Auth.GetValue("SaleSaveUC", this.m_bizMode.ToString(), J3Main.DbObject.AuthorityType.EDIT, false, true));
            }
            this.ClearScreen(this.m_isFirstQuery);
            // Any failed step stops the refresh and returns false. The later customer checks rely
            // on `m_dtRowCust` being set by this reload.
            if (!this.RefreshSheet(_midx, _activeSeq, _activeMidx, false))
            {
                return false;
            }
            if (!this.CheckTradeStopCustomer())
            {
                return false;
            }
            // When the sign add-ons are on in sale mode and the customer's sign document check
            // fails, the screen is cleared and focus goes back to the customer box.
            if ((GVar.ConfigDB.AddonModuSign && GVar.ConfigDB.AddonBrinelix1937Yn) && ((this.m_bizMode == BizMode.SALE) && !J3Main.DbObject.CustomersTable.CheckModuSignDoc(this.m_dtRowCust, false)))
            {
                this.ClearScreen(false);
                // `BeginInvoke` delays the focus until the current dispatcher work finishes, so
                // clearing the screen cannot take focus away again.
                base.Dispatcher.BeginInvoke(new Action(delegate {
                    this.fbCustomer.Focus();
                }), new object[0]);
                return false;
            }
            if (GVar.ConfigDB.AddonJugaram2014)
            {
                this.AccoutDayNotify();
            }
            // Without the Marsa add-on, a customer from another office that is not shared makes
            // the screen read-only. For the listed database users, this also applies to admin.
            if (!GVar.ConfigDB.AddonMarsaYn && (this.m_dtRowCust != null))
            {
                if (((GVar.LoginUser.UserID.ToLower() != "admin") && (this.m_dtRowCust != null) && (GVar.LoginUser.OfficeCode != ((int) this.m_dtRowCust["ocode"]))) && !((bool) this.m_dtRowCust["custshare"]))
                {
                    this.SetReadOnlyAuth(true);
                }
                if ((((GVar.Db.DbUser == "dbuser_a") || (GVar.Db.DbUser == "dbuser_b")) || (GVar.Db.DbUser == "dbuser_c")) && (((GVar.LoginUser.OfficeCode != ((int) this.m_dtRowCust["ocode"])) && (GVar.LoginUser.UserID.ToLower() == "admin")) && !((bool) this.m_dtRowCust["custshare"])))
                {
                    this.SetReadOnlyAuth(true);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false, after clearing the screen and focusing the customer box, only when the
        /// customer is flagged trade-stop and `IsSaleStopYn` confirms it. Every other case returns
        /// true.
        /// </summary>
        private bool CheckTradeStopCustomer()
        {
            if ((this.m_dtRowCust == null) || !((bool) this.m_dtRowCust["tradestop_yn"]))
            {
                return true;
            }
            if (J3Main.DbObject.CustomersTable.IsSaleStopYn(this.fbCustomer.Text, true))
            {
                this.ClearScreen(false);
                base.Dispatcher.BeginInvoke(new Action(delegate {
                    this.fbCustomer.Focus();
                }), new object[0]);
                return false;
            }
            return true;
        }

        private bool LoadMaster(int _midx)
        {
            // Runs once per office change. It switches the office combo to the slip's office, or
            // to the pending office, after checking cross-office permission. It then resets the
            // pending values so the next load does not repeat the switch.
            if (GVar.ConfigDB.AddonMarsaYn && this.IsSelectedOcodeToMstOcodeChanged)
            {
                DataTable slipTable = null;
                if (_midx > 0)
                {
                    string sSubSQL = "SELECT *";
                    sSubSQL = sSubSQL + " FROM " + this.MST_TABLE_NAME + " m";
                    sSubSQL = sSubSQL + string.Format(" WHERE m.midx = {0}", _midx);
                    if (((slipTable = GVar.Db.GetDataTable(sSubSQL, true, false)) != null) && (slipTable.Rows.Count > 0))
                    {
                        if (!GVar.Auth.IsEnabledOfficeSlipSaleBuyYn && (((int) slipTable.Rows[0]["ocode"]) != ((int) this.cmbOffice.SelectedValue)))
                        {
                            MsgBox.ShowInformation("타사업장 매입/매출처리 권한이 없습니다.", "");
                            return false;
                        }
                        // `m_DoNewSlipNo` is true only while the combo value is assigned, then set
                        // back before `SetOfficeSel` runs.
                        this.m_DoNewSlipNo = true;
                        this.cmbOffice.SelectedValue = (int) slipTable.Rows[0]["ocode"];
                        this.m_DoNewSlipNo = false;
                        this.SetOfficeSel();
                    }
                }
                else if (this.SelectedOcodeToMstOcode > 0)
                {
                    if (!GVar.Auth.IsEnabledOfficeSlipSaleBuyYn && (this.SelectedOcodeToMstOcode != ((int) this.cmbOffice.SelectedValue)))
                    {
                        MsgBox.ShowInformation("타사업장 매입/매출처리 권한이 없습니다.", "");
                        return false;
                    }
                    this.m_DoNewSlipNo = true;
                    this.cmbOffice.SelectedValue = this.SelectedOcodeToMstOcode;
                    this.m_DoNewSlipNo = false;
                    this.SetOfficeSel();
                }
                this.SelectedOcodeToMstOcode = -1;
                this.IsSelectedOcodeToMstOcodeChanged = false;
            }
            if (this.m_dtTableMst != null)
            {
                this.m_dtTableMst.Dispose();
                this.m_dtTableMst = null;
            }
            StringBuilder builder = new StringBuilder();
            // `0 AS is_new` marks every loaded slip as saved. The inner joins drop any slip whose
            // creator or updater has no employee row.
            builder.Append("select m.*, 0 AS is_new");
            builder.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            builder.AppendFormat(" from {0} m", this.MST_TABLE_NAME);
            builder.Append(" inner join employees e1 on m.data_updater=e1.code");
            builder.Append(" inner join employees e2 on m.data_creator=e2.code");
            if (_midx > 0)
            {
                // With a positive midx, only that slip is loaded and the date and customer filters
                // are skipped.
                builder.AppendFormat(" WHERE m.midx = {0}", _midx);
            }
            else
            {
                // On the first query, a 10-character `DealYearMonth` selects one exact date;
                // otherwise the date-range boxes are used. Single quotes are doubled so the text
                // stays inside the SQL literal.
                if (this.m_isFirstQuery && (this.m_initParm.DealYearMonth.Length == 10))
                {
                    builder.AppendFormat(" WHERE m.dealdate = '{0}'", this.m_initParm.DealYearMonth.Replace("'", "''"));
                }
                else
                {
                    builder.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", (this.GetDateText1() ?? string.Empty).Replace("'", "''"), (this.GetDateText2() ?? string.Empty).Replace("'", "''"));
                }
                builder.AppendFormat(" AND m.ccode = {0}", this.fbCustomer.GetCodeToInt(0));
            }
            // Each branch appends with AND, after either WHERE branch above. With the Marsa
            // add-on, slips are limited to the selected office. Without it, a customer that is not
            // shared limits them to the user's own office.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                builder.AppendFormat(" AND m.ocode = {0}", (int) this.cmbOffice.SelectedValue);
            }
            else if (((!this.m_bUniqueYn && !GVar.ConfigDB.OptCustomerOfficeShare) && (this.m_dtRowCust != null)) && !((bool) this.m_dtRowCust["custshare"]))
            {
                builder.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            }
            string sSQL = builder.ToString();
            if (this.m_dtTableMst != null)
            {
                this.m_dtTableMst.Dispose();
            }
            this.m_dtTableMst = GVar.Db.GetDataTable(sSQL, true, false);
            if (this.m_dtTableMst == null)
            {
                return false;
            }
            // The primary key is what lets `Rows.Find(midx)` work elsewhere. `AllowDBNull` is then
            // relaxed on the key column.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTableMst, new string[] { this.m_dbMst.KeyField });
            this.m_dtTableMst.Columns[this.m_dbMst.KeyField].AllowDBNull = true;
            // A requested slip that is not found shows a message with its midx and returns false.
            // An empty result for a date range still returns true.
            if (_midx > 0 && this.m_dtTableMst.Rows.Count == 0)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str04066, _midx));
                return false;
            }
            return true;
        }
    }
}
