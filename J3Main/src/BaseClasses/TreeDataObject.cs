using System.Collections.ObjectModel;
using System.Windows;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 분류 트리의 노드 (상품분류, 시리얼 분류 화면의 TreeView). Written from its callers (Dalvazo_ProductManageUC,
    /// ProductDalvazoFindWindow, SerialManageUC, ProductQuickWindow, ProductCategoryManageWindow); the first commit has no file of it. Children holds the
    /// sub-nodes, which the HierarchicalDataTemplate binds; name is the shown text, checkyn the node's check box,
    /// IsExpanded/IsSelected the TreeViewItem's state (bound two-way).
    /// </summary>
    public class TreeDataObject
    {
        public TreeDataObject(int id, string name, int lv, int parent_code, string self_code, Visibility chkVisibility, bool checkyn, string imgurl)
        {
            Id = id;
            this.name = name;
            this.lv = lv;
            this.parent_code = parent_code;
            this.self_code = self_code;
            ChkVisibility = chkVisibility;
            this.checkyn = checkyn;
            this.imgurl = imgurl;
            Children = new ObservableCollection<TreeDataObject>();
        }

        public int Id { get; set; }
        public string name { get; set; }
        public int lv { get; set; }
        public int parent_code { get; set; }
        public string self_code { get; set; }
        public Visibility ChkVisibility { get; set; }
        public bool checkyn { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsSelected { get; set; }
        public string imgurl { get; set; }
        public ObservableCollection<TreeDataObject> Children { get; }
    }
}
