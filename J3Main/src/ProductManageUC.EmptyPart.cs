using System.Runtime;

// 추가
using System.Windows;
using System.Windows.Controls;

// 추가
using MjLib;
using MjWpfControls;

using J3Main.DbObject;

namespace J3Main
{
    public partial class ProductManageUC : MdiChildCommon
    {
    }
}
