using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Xpf.Grid;
using MjWpfControls;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 그리드 열병합. Written from its callers (BuySaleTypeReportUC: the TableView.CellMerge handlers and the merge keys
    /// each tab sets); the first commit has no file of it. Two cells of a merge-allowed column merge when they hold the
    /// same value and the rows agree on the key fields set for the view:
    ///  - SetMergeFields(view, keys): every merged cell needs equal keys (null: no merging on that view);
    ///  - SetMutliMergeFields(view, fields, subFields, upperFields): a column of upperFields merges on equal upperFields,
    ///    a column of fields or subFields on equal upperFields and fields; other columns don't merge.
    /// </summary>
    public static class GridCellMergeHelper
    {
        private class MergeKeys
        {
            public List<string> Fields;
            public List<string> SubFields;
            public List<string> UpperFields;
        }

        private static readonly ConditionalWeakTable<TableView, MergeKeys> m_keys = new ConditionalWeakTable<TableView, MergeKeys>();

        public static void SetMergeFields(this TableView _view, List<string> _fields)
        {
            m_keys.Remove(_view);
            if (_fields != null)
                m_keys.Add(_view, new MergeKeys { Fields = _fields });
        }

        public static void SetMutliMergeFields(this TableView _view, List<string> _fields, List<string> _subFields, List<string> _upperFields)
        {
            m_keys.Remove(_view);
            if (_fields != null || _upperFields != null)
                m_keys.Add(_view, new MergeKeys { Fields = _fields ?? new List<string>(), SubFields = _subFields ?? new List<string>(), UpperFields = _upperFields ?? new List<string>() });
        }

        /// <summary>
        /// 열병합이 설정된 열의 필드명.
        /// </summary>
        public static List<string> GetGridMergeFields(MjDataGrid _grid)
        {
            return _grid.Columns.Where(col => col.AllowCellMerge == true).Select(col => col.FieldName).ToList();
        }

        public static void HandleCellMerge(object sender, CellMergeEventArgs e)
        {
            TableView view = sender as TableView;
            MergeKeys keys;
            if (view == null || view.Grid == null || !m_keys.TryGetValue(view, out keys))
                return;

            e.Merge = Equals(e.CellValue1, e.CellValue2) && SameKeys(view.Grid, e.RowHandle1, e.RowHandle2, keys.Fields);
            e.Handled = true;
        }

        public static void HandleMutliCellMerge(object sender, CellMergeEventArgs e)
        {
            TableView view = sender as TableView;
            MergeKeys keys;
            if (view == null || view.Grid == null || !m_keys.TryGetValue(view, out keys) || keys.UpperFields == null)
                return;

            GridControl grid = view.Grid;
            string field = e.Column.FieldName;
            bool bMerge = Equals(e.CellValue1, e.CellValue2) && SameKeys(grid, e.RowHandle1, e.RowHandle2, keys.UpperFields);
            if (bMerge && !keys.UpperFields.Contains(field))
                bMerge = (keys.Fields.Contains(field) || keys.SubFields.Contains(field)) && SameKeys(grid, e.RowHandle1, e.RowHandle2, keys.Fields);

            e.Merge = bMerge;
            e.Handled = true;
        }

        private static bool SameKeys(GridControl _grid, int _row1, int _row2, List<string> _fields)
        {
            return _fields.All(f => Equals(_grid.GetCellValue(_row1, f), _grid.GetCellValue(_row2, f)));
        }
    }
}
