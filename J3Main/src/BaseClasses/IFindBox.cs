/*
 * IFindBox opens a search window, gives its parameters, reads code and name from a chosen row, and
 * looks up a name by code; IFindWindow exposes the chosen row, table and call type.
 */
namespace J3Main.BaseClasses
{
    internal interface IFindBox
    {
        System.Windows.Window GetFindWindow(object _parms);
        FindWindowParamsBase GetFindParams();

        void SetFindedData(out string _code, out string _name, System.Data.DataRow _dtRow);
        string GetNameByCode(string _code, MjLib.DB.Database _db);
    }

    internal interface IFindWindow
    {
        System.Data.DataRow GetResultRow();
        System.Data.DataTable GetResultTable();
        string GetResultCallType();
    }
}
