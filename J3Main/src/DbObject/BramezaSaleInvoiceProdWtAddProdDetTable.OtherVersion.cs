/*
 * Validates and writes rows of the brameza_sale_invoice_prod_wt_add_prod_d detail table, which is
 * keyed by the master's midx plus seq, through the TableBase helpers. InsertRow first saves an
 * unsaved master through BramezaSaleInvoiceProdWtAddProdMstTable. It then builds the insert SQL
 * with GetInsertCommandWithIsValid, which runs IsValidInput, and executes it in a transaction.
 * UpdateRow validates the row and runs the update SQL without a transaction, and DeleteRow checks
 * the delete right before removing one midx/seq row. A failed check leaves its code and message in
 * LastInvalidErrCode and LastInvalidErrMessage.
 */
using System;
using System.Linq;
using System.Windows;
using MjLib;
using J3Main.Properties;

namespace J3Main.DbObject
{
// Field: midx	int(11)	NO	MUL	0		select,insert,update,references
// Field: seq	int(11)	NO	PRI	NULL	auto_increment	select,insert,update,references
// Field: pcode	int(11)	NO		0		select,insert,update,references
// Field: qty	double	NO		0		select,insert,update,references
// Field: last_modified_at	datetime	NO		NULL	on update CURRENT_TIMESTAMP	select,insert,update,references

public class BramezaSaleInvoiceProdWtAddProdDetTable : TableBase
{
    public BramezaSaleInvoiceProdWtAddProdDetTable() : base()
    {
    }

    public BramezaSaleInvoiceProdWtAddProdDetTable(Database _dB) : base(_dB)
    {
    }

    public BramezaSaleInvoiceProdWtAddProdDetTable(Database _dB, bool _isSaveChangedUserInfoOnTable, bool _isSaveChangedUserInfoOnDb) : base(_dB)
    {
        SetInitParam(_isSaveChangedUserInfoOnTable,_isSaveChangedUserInfoOnDb);
    }

    override public string TableName
    {
        get
        {
            return "brameza_sale_invoice_prod_wt_add_prod_d";
        }
    }

    override public string KeyField
    {
        get
        {
            return "midx";
        }
    }

    /// <summary>
    /// The second key; IsValidInput assigns it when it is missing.
    /// </summary>
    public override string KeyField2
    {
        get
        {
            return "seq";
        }
    }

    public System.Data.DataRow RowEditing
    {
        get
        {
            return this.RowBaseEdit;
        }
    }

    /// <summary>
    /// Any mode other than ADDNEW, UPDATE or DELETE warns and fails before the error fields are
    /// reset. DELETE gets no further checks and returns true.
    /// </summary>
    override public bool IsValidInput(SaveMode _mode, System.Data.DataRow _row, System.Data.DataRow _rowMst = null)
    {
        switch (_mode)
        {
            case SaveMode.ADDNEW:
            case SaveMode.UPDATE:
            case SaveMode.DELETE:
                break;
            default:
                UIUtil.WarningBox("IsValidInput : _mode is missing");
                return false;
        }

        // Cleared so that a message from an earlier call isn't shown for this one.
        LastInvalidErrCode = 0;
        LastInvalidErrMessage = string.Empty;

        // 변경 or 추가할 때만 검사
        if (_mode == SaveMode.ADDNEW || _mode == SaveMode.UPDATE)
        {
            if (IsValidCommon(_mode, _row["midx"].ToString()) == false)
                return false;

            // A DBNull or non-positive seq gets a new id from DB.GetTableID for this midx. This
            // happens before the composite-key check so that the key is complete.
            if (_row[KeyField2] is DBNull || Convert.ToInt32(_row[KeyField2]) <= 0)
                _row[KeyField2] = DB.GetTableID(_mode, _row["midx"].ToString(), TableName, KeyField2, LoginID, TableName);

            // The composite key is midx and seq joined by "_"; for example, midx 12 and seq 3 give
            // "12_3".
            if (IsValidCommon(_mode, string.Concat(Convert.ToInt32(_row["midx"]), "_", Convert.ToInt32(_row[KeyField2])), false) == false)
                return false;

            if (_row["pcode"] is DBNull || Convert.ToInt32(_row["pcode"]) == 0)
            {
                LastInvalidErrCode = -659;
                LastInvalidErrMessage = Properties.Resources.Str04954;
                return false;
            }

            // Only exactly 0 is rejected, so a negative qty passes.
            if (_row["qty"] is DBNull || Convert.ToDouble(_row["qty"]) == 0)
            {
                LastInvalidErrCode = -662;
                LastInvalidErrMessage = "수량을 입력해주세요.";
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the insert SQL, or null after an optional message when validation fails. If the
    /// master is unsaved, it is first checked by the master table as a new row, taking the detail's
    /// ccode when the detail has one.
    /// </summary>
    public string GetInsertCommandWithIsValid(SaveMode _mode, System.Data.DataRow _row, System.Data.DataRow _rowMst, bool _displayErrMsg)
    {
        // When the master already has a midx, the detail is checked here. Its message is shown
        // only when _displayErrMsg is set and the message is non-empty.
        if (_rowMst["midx"] != DBNull.Value)
        {
            if (IsValidInput(_mode, _row, _rowMst) == false)
            {
                if (_displayErrMsg == true && this.LastInvalidErrMessage != string.Empty)
                    MsgBox.Show(this.LastInvalidErrMessage);

                return null;
            }
        }
        else
        {
            // This applies only to a new detail whose master is unsaved. The detail's ccode
            // overwrites the master's when the detail table has that column. Other modes with an
            // unsaved master go straight to the detail check below.
            if (_mode == SaveMode.ADDNEW)
            {
                if (_row.Table.Columns.Contains("ccode"))
                    _rowMst["ccode"] = _row["ccode"];
                var mstTable = new BramezaSaleInvoiceProdWtAddProdMstTable(DB);
                if (mstTable.IsValidInput(SaveMode.ADDNEW, _rowMst) == false)
                {
                    if (_displayErrMsg == true && mstTable.LastInvalidErrMessage != string.Empty)
                        MsgBox.Show(mstTable.LastInvalidErrMessage);

                    return null;
                }                
            }
        }

        // Every path reaches this check, so a detail with a saved master is validated a second
        // time.
        if (IsValidInput(_mode, _row, _rowMst) == false)
        {
            if (_displayErrMsg == true && LastInvalidErrMessage.Length > 0)
                MsgBox.Show(this.LastInvalidErrMessage);

            return null;
        }

        // GetInsertCommandText builds the SQL from the detail row together with its master row.
        return GetInsertCommandText(_row, _rowMst);
    }

    public bool InsertRow(System.Data.DataRow _row, System.Data.DataRow _rowMst, bool _forceAfterAddEvent)
    {
        // This overload always passes true for _bRefresh.
        return InsertRow(_row, _rowMst, _forceAfterAddEvent, true);
    }

    public bool InsertRow(System.Data.DataRow _row, System.Data.DataRow _rowMst, bool _forceAfterAddEvent, bool _bRefresh)
    {
        // The master is saved through its own table before the transaction below begins. A later
        // failure of the detail insert rolls back only the detail.
        if (_rowMst["midx"] == System.DBNull.Value)
        {
            if (new BramezaSaleInvoiceProdWtAddProdMstTable(GVar.Db).InsertRow(_rowMst) == false)
                return false;
        }

        Database.DBConnection con = DB.BeginTransaction();

        var dbID = "brameza_sale_invoice_prod_wt_add_prod_d.InsertRow : " + _row["midx"];
        var insertCmd = GetInsertCommandWithIsValid(SaveMode.ADDNEW, _row, _rowMst, true);
        if (insertCmd == null)
        {
            con.m_trans.Rollback();
            return false;
        }

        string errMessage = "";
        // The command runs on con.m_conn so that it belongs to the transaction opened above.
        int insertCount = DB.ExecuteRecord_(insertCmd, ref errMessage, dbID, con.m_conn);
        // Zero rows or an error rolls back the transaction and shows the database's message.
        if (insertCount <= 0)
        {
            con.m_trans.Rollback();
            MsgBox.ShowWarning(errMessage);
            return false;;
        }
        else
        {
            con.m_trans.Commit();
            // AcceptChanges marks the row Unchanged, so later edits are tracked against the saved
            // values.
            _row.AcceptChanges();
        }

        return true;
    }

    public bool UpdateRow(System.Data.DataRow _row, System.Data.DataRow _rowMst, bool _displayIsValidWarning)
    {
        return UpdateRow(_row, _rowMst, _displayIsValidWarning, DataInputPath.NONE);
    }

    public bool UpdateRow(System.Data.DataRow _row, System.Data.DataRow _rowMst, bool _displayIsValidWarning, DataInputPath _dataInputPath)
    {
        // A row still in BeginEdit is Unchanged but holds a Proposed version. EndEdit makes those
        // edits current before validation and SQL building; otherwise the old values would be
        // saved. Unlike InsertRow, this method never calls AcceptChanges.
        if (_row.RowState == System.Data.DataRowState.Unchanged && _row.HasVersion(System.Data.DataRowVersion.Proposed))
            _row.EndEdit();

        var mode = SaveMode.UPDATE;
        if (IsValidInput(mode, _row, _rowMst) == false)
            return false;

        var dbID = "brameza_sale_invoice_prod_wt_add_prod_d.UpdateRow : " + _row[this.KeyField];
        var updateCommand = GetUpdateCommandText(_row, _rowMst);
        // A null command returns false without any message.
        if (updateCommand == null)
            return false;

        string errMessage = "";
        int updateCount = DB.ExecuteRecord_(updateCommand, ref errMessage, dbID);
        if (updateCount <= 0)
        {
            MsgBox.ShowWarning(errMessage);
            return false;
        }

        return true;
    }

    public bool DeleteRow(string _midx, string _seq, bool _refresh = false)
    {
        var auth = AuthorityType.DELETE;
        var forceDenyAlertOrGetFalse = true;
        var displayAlert = true;
        // The delete right is checked by this class's name. A denial shows an alert and returns
        // before any SQL runs.
        if (GVar.Auth.CheckAuth(this.GetType().Name, auth, forceDenyAlertOrGetFalse, displayAlert) == false)
            return false;

        var dbID = "brameza_sale_invoice_prod_wt_add_prod_d.DeleteRow : " + _midx + Properties.Resources.Str04050 + _seq;

        int midx, seq;
        // Non-integer ids return false with no message. Only the parsed integers are placed into
        // the DELETE.
        if (int.TryParse(_midx, out midx) == false || int.TryParse(_seq, out seq) == false)
            return false;

        var deleteCommand =  @"
    DELETE FROM brameza_sale_invoice_prod_wt_add_prod_d WHERE midx=" + midx + @" AND seq=" + seq + @"
    ";

        string errMessage = "";
        int deleteCount = DB.ExecuteRecord_(deleteCommand, ref errMessage, dbID);
        // Deleting zero rows, e.g. when the row is already gone, counts as a failure and shows a
        // warning.
        if (deleteCount <= 0)
        {
            MsgBox.ShowWarning(errMessage);
            return false;
        }
        else
        {
            return true;
        }
    }
}
}
