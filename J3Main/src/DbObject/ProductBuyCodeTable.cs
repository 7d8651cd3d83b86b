/*
 * Links a database table keyed on the "ccode" column to a find-box lookup. DataFind opens a find
 * window and builds its parameters from the table's name. It copies the chosen row's code and
 * "comp_name" into the output values, and resolves names through GetName, which gives "unknown"
 * for any code.
 */
using MjLib;
using System.Data;
using MjLib.DB;
using MjWpfControls;
using System.Windows;
using J3Main.BaseClasses;
using System.Windows.Controls;
using System.Windows.Interop;

namespace J3Main.DbObject
{
    class ProductBuyCodeTable : TableBase
    {
        private const string TABLE_NAME = "";
        private const string CODE_FIELD = "ccode";
        public ProductBuyCodeTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, false) { }

        public static string GetName(string _code, Database _db)
        {
            return "unknown";
        }
        internal class DataFind : IFindBox
        {
            public Window GetFindWindow(object _parms)
            {
                return new ProductBuyCodeFindWindow(_parms);
            }
            public FindWindowParamsBase GetFindParams()
            {
                return new ProductBuyCodeFindWindow.Params(TABLE_NAME);
            }
            /// <summary>
            /// Reading a column that the row lacks throws, and a DBNull value becomes an empty
            /// string through ToString.
            /// </summary>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["comp_name"].ToString();
            }
            public string GetNameByCode(string _code, Database _db)
            {
                return GetName(_code, _db);
            }
        }
    }
}
