// DepartTable: table depart (departments of an office: code, name, ocode, hidden, remarks), written from
// its callers (the employee windows' department combo, FindBox, the weekly plan).
using System.Data.Common;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// table : depart
    /// </summary>
    class DepartTable : TableBase
    {
        public DepartTable(Database _db)
            : base(_db, "depart", "code", true)
        { }

        /// <summary>
        /// 사업장(_ocode)의 부서 콤보 (숨김 제외)
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(int _ocode)
        {
            return new FillComboBoxUtil.FillComboBoxData()
            {
                TableName = "depart",
                ValueField = "code",
                DisplayField = "name",
                SqlWhere = "hidden = 0 AND ocode = " + _ocode,
                SqlOrderBy = "code"
            };
        }

        internal class DataFind : IFindBox
        {
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new DepartFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new DepartFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, System.Data.DataRow _dtRow)
            {
                _code = _dtRow["code"].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                object name = _db.ExecuteScalarObject("SELECT name FROM depart WHERE code = @code", new DbParameter[] { _db.CreateDbParameter("@code", _code) });
                return name == null ? string.Empty : name.ToString();
            }
        }
    }
}
