/*
 * Reads and writes rows of the brameza_sale_invoice_prod_wt_add_prod_m master table, whose fields
 * are listed above. It builds new rows with defaults and inserts them, updates rows either by key
 * or by a condition row, and deletes rows by midx. It can also remove a master row when no row in
 * the _d detail table points to it. Update and delete first pass a GVar.Auth check on this class's
 * name. When no row is affected, each of these calls returns false, and most of them also show the
 * database error.
 */
using System.Windows;
using MjLib;
using J3Main.Properties;

namespace J3Main.DbObject
{
// Field: midx	int(11)	NO	PRI	NULL	auto_increment	select,insert,update,references
// Field: rowkey	int(11)	NO		NULL		select,insert,update,references
// Field: ccode	int(11)	NO	MUL	0		select,insert,update,references
// Field: min_wt	double	NO		NULL		select,insert,update,references
// Field: max_wt	double	NO		NULL		select,insert,update,references
// Field: last_modified_at	datetime	NO		NULL	on update CURRENT_TIMESTAMP	select,insert,update,references

public class BramezaSaleInvoiceProdWtAddProdMstTable : TableBase
{
    /// <summary>
    /// Read-only access to the base class's RowBaseEdit row.
    /// </summary>
    public System.Data.DataRow RowEditing
    {
        get
        {
            return this.RowBaseEdit;
        }
    }

    public BramezaSaleInvoiceProdWtAddProdMstTable() : base()
    {
    }

    public BramezaSaleInvoiceProdWtAddProdMstTable(Database _dB) : base(_dB)
    {
    }

    /// <summary>
    /// The two flags go to SetInitParam once the base has been built with the database.
    /// </summary>
    public BramezaSaleInvoiceProdWtAddProdMstTable(Database _dB, bool _isSaveChangedUserInfoOnTable, bool _isSaveChangedUserInfoOnDb) : base(_dB)
    {
        SetInitParam(_isSaveChangedUserInfoOnTable,_isSaveChangedUserInfoOnDb);
    }

    override public string TableName
    {
        get
        {
            return "brameza_sale_invoice_prod_wt_add_prod_m";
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
    /// Base fields are set first, then this table's zero defaults, then the writer from the
    /// logged-in user and the time from the server clock.
    /// </summary>
    override public System.Data.DataRow NewRow()
    {
        var row = DataTable.NewRow();

        //PUBLIC
        //INIT
        base.SetNewRowBaseFields(ref row);

        row["midx"]           = 0 ;
        row["rowkey"]         = 0 ;
        row["ccode"]          = 0 ;
        row["min_wt"]         = 0.0 ;
        row["max_wt"]         = 0.0 ;

        //PUBLIC
        row["writer_code"]    = GVar.LoginUser.Code ;
        row["write_time"]     = GVar.Inst.ServerDateTime ;

        return row;
    }

    override public bool InsertRow(System.Data.DataRow _row, bool _bRefresh = true)
    {
        var dbID = "brameza_sale_invoice_prod_wt_add_prod_m.InsertRow : " + _row["midx"];
        var insertCmd = GetInsertCommandText(_row);

        string errMessage = "";
        // ExecuteRecord_ fills errMessage on failure, and dbID is passed along with the command as
        // its label.
        int insertCount = DB.ExecuteRecord_(insertCmd, ref errMessage, dbID);

        // A count of zero or less counts as failure, and the warning shows the database's message.
        if (insertCount <= 0)
        {
            MsgBox.ShowWarning(errMessage);
            return false;
        }

        // AcceptChanges runs only after a successful insert, so a failed row keeps its pending
        // state.
        _row.AcceptChanges();

        return true;
    }

    override public bool UpdateRow(System.Data.DataRow _row, bool _bRefresh = true)
    {
        var auth = AuthorityType.CHANGE;
        var forceDenyAlertOrGetFalse = true;
        var displayAlert = true;
        // Authority for CHANGE is checked on this class's name, and a denial returns false before
        // any SQL is built.
        if (GVar.Auth.CheckAuth(this.GetType().Name, auth, forceDenyAlertOrGetFalse, displayAlert) == false)
            return false;

        var dbID = "brameza_sale_invoice_prod_wt_add_prod_m.UpdateRow : " + _row[this.KeyField];
        var updateCmd = GetUpdateCommandText(_row);
        // A null command ends with false and never reaches the database.
        if (updateCmd == null)
            return false;

        string errMessage = "";
        int updateCount = DB.ExecuteRecord_(updateCmd, ref errMessage, dbID);
        if (updateCount <= 0)
        {
            MsgBox.ShowWarning(errMessage);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Selects the rows to change through a condition row instead of the key, so dbID carries no
    /// key value.
    /// </summary>
    public bool UpdateRow(System.Data.DataRow _row, System.Data.DataRow _rowCond, bool _bRefresh = true)
    {
        var auth = AuthorityType.CHANGE;
        var forceDenyAlertOrGetFalse = true;
        var displayAlert = true;
        if (GVar.Auth.CheckAuth(this.GetType().Name, auth, forceDenyAlertOrGetFalse, displayAlert) == false)
            return false;

        var dbID = "brameza_sale_invoice_prod_wt_add_prod_m.UpdateRow : ";
        var updateCmd = GetUpdateCommandText(_row, _rowCond);
        if (updateCmd == null)
            return false;

        string errMessage = "";
        int updateCount = DB.ExecuteRecord_(updateCmd, ref errMessage, dbID);
        if (updateCount <= 0)
        {
            MsgBox.ShowWarning(errMessage);
            return false;
        }

        return true;
    }

    override public bool DeleteRow(string _value, bool _refresh= false)
    {
        var auth = AuthorityType.DELETE;
        var forceDenyAlertOrGetFalse = true;
        var displayAlert = true;
        if (GVar.Auth.CheckAuth(this.GetType().Name, auth, forceDenyAlertOrGetFalse, displayAlert) == false)
            return false;

        var dbID = "brameza_sale_invoice_prod_wt_add_prod_m.DeleteRow : " + _value;

        int midx;
        // A _value that is not an integer returns false with no message, and only the parsed
        // number is put into the SQL.
        if (int.TryParse(_value, out midx) == false)
            return false;

        var deleteCommand =  @"
    DELETE FROM brameza_sale_invoice_prod_wt_add_prod_m WHERE midx=" + midx + @"
    ";

        string errMessage = "";
        int deleteCount = DB.ExecuteRecord_(deleteCommand, ref errMessage, dbID);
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

    /// <summary>
    /// Deletes master _midx only if NOT EXISTS finds no detail row with that midx, and does so
    /// without an authority check or a message. For example, midx 5 with two detail rows deletes
    /// nothing, so the count is 0 and the method returns false. A midx with no master row also
    /// returns false.
    /// </summary>
    public bool DeleteEmptyMaster(int _midx)
    {
        var deleteCommand = string.Empty;
        deleteCommand += "DELETE FROM brameza_sale_invoice_prod_wt_add_prod_m";
        deleteCommand += " WHERE midx = " + _midx;
        deleteCommand += " AND NOT EXISTS";
        deleteCommand += " (SELECT midx FROM brameza_sale_invoice_prod_wt_add_prod_d WHERE midx = " + _midx + ")";

        int updateCount = DB.ExecuteRecord_(deleteCommand);
        if (updateCount <= 0)
            return false;

        return true;
    }
}
}
