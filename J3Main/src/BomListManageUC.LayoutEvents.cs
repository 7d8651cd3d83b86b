/*
 * Attaches this control's UI handlers once WPF initialization is done. OnInitialized runs the base
 * step and then ConnectLayoutEvents. That method subscribes click, selection, key,
 * expand/collapse, focus and drag handlers for the query toolbar, the left and right product
 * lists, and the three trees trvBom, trvSet and trvBox. ConnectTreeMenu links each tree's context
 * menu items, by position, to shared menu handlers. Handlers are added with +=, so running
 * ConnectLayoutEvents a second time would make every handler fire twice per event.
 */
using ICSharpCode.SharpZipLib.Zip;
using J3Main.UserControls;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfForms.ZipCode;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using System.Windows.Threading;
using System.Windows.Shell;
using System.ComponentModel;
using System.Windows.Forms;
using DragEventArgs = System.Windows.DragEventArgs;


namespace J3Main
{
    public partial class BomListManageUC : MdiChildCommon
    {
        #region Layout events

        protected override void OnInitialized(EventArgs e)
        {
            // The base call raises the Initialized event before any of this control's own handlers
            // are attached.
            base.OnInitialized(e);
            ConnectLayoutEvents();
        }

        private void ConnectLayoutEvents()
        {
            btnQuery.Click += btnQuery_Click;
            btnClose.Click += btnClose_Click;
            btnFinLink.Click += btnFinLink_Click;
            btnLink.Click += btnLink_Click;
            btnDel.Click += btnDel_Click;
            btnCopy.Click += btnCopy_Click;
            btnExcel.Click += btnExcel_Click;

            // Search-area filters: the combo boxes react on SelectionChanged, and the name box
            // handles keys in the preview (tunnelling) phase, before the text box itself processes
            // them.
            cmbHideData.SelectionChanged += cmbHideData_SelectionChanged;
            cmbProductCategory.SelectionChanged += cmbProductCategory_SelectionChanged;
            btnProduct.Click += btnProduct_Click;
            cmbProdCateGroup1.SelectionChanged += cmbProdCateGroup1_SelectionChanged;
            cmbProdCateGroup2.SelectionChanged += cmbProdCateGroup2_SelectionChanged;
            txtNameSearch.PreviewKeyDown += txtNameSearch_PreviewKeyDown;
            chkPlus.Click += chkPlus_Click;

            // Left product list
            expLeft.Expanded += expLeft_Expanded;
            expLeft.Collapsed += expLeft_Collapsed;
            cmbHideData_Prod_Left.SelectionChanged += cmbHideData_Prod_Left_SelectionChanged;
            cmbProductCategory_Prod_Left.SelectionChanged += cmbProductCategory_Prod_Left_SelectionChanged;
            btnProduct_Prod_Left.Click += btnProduct_Prod_Left_Click;
            txtFind_Left.KeyDown += txtFind_Left_KeyDown;
            btnFindSetup_Left.Click += btnFindSetup_Left_Click;
            // The left product grid is the only list here that tracks its focused row; it gets no
            // drag handlers.
            tableView_Prod_Left.FocusedRowChanged += tableView_Prod_Left_FocusedRowChanged;

            // Trees
            txtTreeSearch.PreviewKeyDown += txtTreeSearch_PreviewKeyDown;
            btnBomListSeq.Click += btnBomListSeq_Click;
            cmbBomListSeq.SelectionChanged += cmbBomListSeq_SelectionChanged;
            myTabMain.SelectionChanged += myTabMain_SelectionChanged;

            // Each of the three trees gets the same six subscriptions plus menu linking, so a
            // further tree needs all seven lines.
            trvBom.SelectedItemChanged += trvBom_SelectedItemChanged;
            trvBom.PreviewMouseDoubleClick += trvBom_PreviewMouseDoubleClick;
            trvBom.DragOver += trvBom_DragOver;
            trvBom.Drop += trvBom_Drop;
            // MouseDown and MouseMove are subscribed together, on each tree and on the right grid,
            // alongside the drag events.
            trvBom.MouseMove += trvBom_MouseMove;
            trvBom.MouseDown += trvBom_MouseDown;
            ConnectTreeMenu(trvBom);

            trvSet.SelectedItemChanged += trvSet_SelectedItemChanged;
            trvSet.PreviewMouseDoubleClick += trvSet_PreviewMouseDoubleClick;
            trvSet.DragOver += trvSet_DragOver;
            trvSet.Drop += trvSet_Drop;
            trvSet.MouseMove += trvSet_MouseMove;
            trvSet.MouseDown += trvSet_MouseDown;
            ConnectTreeMenu(trvSet);

            trvBox.SelectedItemChanged += trvBox_SelectedItemChanged;
            trvBox.PreviewMouseDoubleClick += trvBox_PreviewMouseDoubleClick;
            trvBox.DragOver += trvBox_DragOver;
            trvBox.Drop += trvBox_Drop;
            trvBox.MouseMove += trvBox_MouseMove;
            trvBox.MouseDown += trvBox_MouseDown;
            ConnectTreeMenu(trvBox);

            // Right product list
            expRight.Expanded += expRight_Expanded;
            expRight.Collapsed += expRight_Collapsed;
            cmbHideData_Prod_Right.SelectionChanged += cmbHideData_Prod_Right_SelectionChanged;
            cmbTypeName_Prod_Right.SelectionChanged += cmbTypeName_Prod_Right_SelectionChanged;
            cmbProductCategory_Prod_Right.SelectionChanged += cmbProductCategory_Prod_Right_SelectionChanged;
            btnProduct_Prod_Right.Click += btnProduct_Prod_Right_Click;
            txtFind_Right.KeyDown += txtFind_Right_KeyDown;
            btnFindSetup_Right.Click += btnFindSetup_Right_Click;
            // The right grid gets DragOver, MouseMove and MouseDown but no Drop handler; Drop is
            // subscribed only on the trees.
            tableView_Prod_Right.DragOver += tableView_Prod_Right_DragOver;
            tableView_Prod_Right.MouseMove += tableView_Prod_Right_MouseMove;
            tableView_Prod_Right.MouseDown += tableView_Prod_Right_MouseDown;
        }

        /// <summary>
        /// Links up to three context menu items to MenuItem1_Click, MenuItem2_Click and
        /// MenuItem3_Click by their order among MenuItem entries.
        /// </summary>
        private void ConnectTreeMenu(System.Windows.Controls.TreeView tree)
        {
            // A tree without a context menu is left as it is.
            if (tree.ContextMenu == null)
                return;

            // OfType drops entries that are not MenuItem, such as separators, so they don't shift
            // positions. For example, [Copy, Separator, Paste] becomes [Copy, Paste], and Paste
            // gets MenuItem2_Click.
            List<System.Windows.Controls.MenuItem> items = tree.ContextMenu.Items.OfType<System.Windows.Controls.MenuItem>().ToList();
            // Each index is checked, so menus with fewer than three items work, and items after
            // the third get no handler.
            if (items.Count > 0)
                items[0].Click += MenuItem1_Click;
            if (items.Count > 1)
                items[1].Click += MenuItem2_Click;
            if (items.Count > 2)
                items[2].Click += MenuItem3_Click;
        }

        #endregion
    }
}
