using System.Data;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// DataRow helpers the screens call in extension form.
    /// </summary>
    public static class DataRowExtensions
    {
        /// <summary>
        /// <c>row.ChangedAssign(field, value)</c>: TableBase.ChangedAssign(row, field, value) (assigns only a
        /// changed value; true when the row changed).
        /// </summary>
        public static bool ChangedAssign(this DataRow _dtRow, string _field, object _value)
        {
            return TableBase.ChangedAssign(_dtRow, _field, _value);
        }
    }
}
