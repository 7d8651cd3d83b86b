/*
 * Flattens a BOM tree into a DataTable with one row per node, in depth-first pre-order. Each row
 * carries the node's fields and the path of names from its top node down to itself.
 * ConvertTreeViewDataToDataTable builds the columns and starts the recursion at each top node with
 * an empty path. AddNodeToDataTable copies that path for each call, so sibling branches never
 * share it.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using J3Main.BaseClasses;

namespace J3Main
{
    public class TreeViewDataConverter
    {
        public DataTable ConvertTreeViewDataToDataTable(IEnumerable<BomListTreeObject> nodes)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("parent", typeof(string));
            dt.Columns.Add("lv", typeof(int));
            dt.Columns.Add("prod_type", typeof(string));

            // The path is stored across ten fixed columns. A node more than ten levels deep keeps
            // only the first ten levels of its path.
            for (int level = 1; level <= 10; level++)
            {
                dt.Columns.Add(string.Format("Level{0}", level), typeof(string));
            }


            foreach (var node in nodes)
            {
                AddNodeToDataTable(node, dt, 1, new List<string>());
            }

            return dt;
        }

        private void AddNodeToDataTable(BomListTreeObject node, DataTable dataTable, int level, List<string> parentNodes)
        {
            // The path ends with the node's own name; for example, top node A with child B gives B
            // the values Level1 = A and Level2 = B.
            List<string> currentParentNodes = new List<string>(parentNodes) { node.name };

            DataRow row = dataTable.NewRow();
            // A node named "BOM ROOT" returns before any row is added or any child is visited, so
            // its whole subtree is left out.
            if (node.name == "BOM ROOT")
                return;

            row["name"] = node.name;
            // The parent column holds the parent's code, not its name.
            row["parent"] = node.parent_code;
            row["lv"] = node.lv;
            row["prod_type"] = node.prod_type;


            for (int i = 0; i < currentParentNodes.Count && dataTable.Columns.Contains(string.Format("Level{0}", i + 1)); i++)
            {
                row[string.Format("Level{0}", i + 1)] = currentParentNodes[i];
            }
            dataTable.Rows.Add(row);

            foreach (BomListTreeObject child in node.Children)
            {
                AddNodeToDataTable(child, dataTable, level + 1, currentParentNodes);
            }
        }
    }
}
