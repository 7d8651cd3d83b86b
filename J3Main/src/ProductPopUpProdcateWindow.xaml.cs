/*
 * Shows the product_category table as a fully expanded tree and lets the user pick a level-2
 * category, which is returned through ResultProd_cate_code with DialogResult true. On load it
 * builds the tree with every table row under one top node. Each row hangs under the node whose
 * position in a flat list equals the row's parent code. The tree is then expanded level by level
 * as containers are generated, and the top node is selected. Enter in the name box selects nodes
 * whose name matches exactly. Enter or a double-click on the tree fires the same confirm handler
 * as the button, which rejects any other level with a message.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using J3Main.BaseClasses;
using MjLib;
using MjWpfControls;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// ProductPopUpProdcateWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductPopUpProdcateWindow : Window
    {
        IConfigManager m_cfgForm;                                               // 화면배치 설정
        /// <summary>
        /// Invisible holder whose Children collection is the tree's ItemsSource; it is replaced on
        /// each RefreshTree.
        /// </summary>
        TreeDataObject _dataRoot;
        /// <summary>
        /// Every node in creation order. A row's parent_code is used as an index here, so position
        /// n must hold the node that categories with parent code n belong under.
        /// </summary>
        ObservableCollection<TreeDataObject> _dataList;
        /// <summary>
        /// Counts nodes as they are appended to _dataList, so it equals each new node's position in
        /// that list.
        /// </summary>
        int _currentId;

        private string m_Prod_cate_code;                                        // 상품분류 코드
        /// <summary>
        /// 상품분류 코드
        /// </summary>
        public string ResultProd_cate_code
        {
            get { return m_Prod_cate_code; }
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public ProductPopUpProdcateWindow()
        {
            InitializeComponent();

            // 화면배치 정보 : ClassName+LoginId - 개인별로 화면배치 정보를 변경할 수 있게끔
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            RefreshTree();

            txtName.Focus();
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void RefreshTree()
        {
            _currentId = 0;

            _dataRoot = new TreeDataObject(0, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataList = new ObservableCollection<TreeDataObject>();

            // Top node at position 0 of _dataList. Rows whose parent_code is 0 attach under it,
            // and IFNULL turns NULL parents into 0.
            TreeDataObject child = new TreeDataObject(_currentId, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataRoot.Children.Add(child);
            _dataList.Add(child);

            _currentId++;

            trvProt.ItemsSource = _dataRoot.Children;
            // Runs after ItemsSource is set; the rows are added into the collections the tree is
            // already bound to.
            CreateAndAddNode();

            ExpandSubContainers(trvProt);

            // Selects the top node. Its level is 0, so confirming without picking another node
            // shows the rejection message.
            TreeViewItem item = trvProt.ItemContainerGenerator.ContainerFromItem(trvProt.Items[0]) as TreeViewItem;
            item.IsSelected = true;
        }
        /// <summary>
        /// 상품분류 불러오기
        /// </summary>
        private void CreateAndAddNode()
        {
            // Rows are attached in the order the reader returns them, so a parent's node must
            // already be in _dataList when a child row is read.
            string strSQL = "SELECT code, IFNULL(parent_code, 0) As parent_code, code2, name, lv FROM product_category ";
            DataTable dt = GVar.Db.GetDataTable(strSQL, true);

            DbDataReader dr = null;
            // The nodes come from this reader; the table fetched above only decides whether
            // reading happens.
            GVar.Db.ExecuteReader(strSQL, out dr, true);

            if (dt != null)
            {
                while (dr.Read())
                {
                    // lv and parent_code go through int.Parse, which throws FormatException on
                    // non-numeric text.
                    TreeDataObject prod = new TreeDataObject(_currentId, dr["name"].ToString(), int.Parse(dr["lv"].ToString()), int.Parse(dr["parent_code"].ToString()), dr["code2"].ToString(), Visibility.Collapsed, false, "");
                    _dataList[int.Parse(dr["parent_code"].ToString())].Children.Add(prod);
                    _dataList.Add(prod);
                    _currentId++;
                }
                dr.Close();
            }
        }

        /// <summary>
        /// Containers for child items may not exist yet when a node is expanded. Such a node is
        /// recursed into later, once its generator reports ContainersGenerated.
        /// </summary>
        private static void ExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object child in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;
                    if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        // Starts as null so the delegate can refer to itself and unsubscribe after
                        // its one successful recursion.
                        EventHandler eh = null;
                        eh = new EventHandler(delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                ExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        });
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        ExpandSubContainers(currentContainer);
                    }
                }
            }
        }

        private void btnSProd_Click(object sender, RoutedEventArgs e)
        {
            TreeDataObject selectedData = trvProt.SelectedItem as TreeDataObject;

            // Only level-2 nodes are accepted; the top node at level 0 and level-1 nodes are
            // refused.
            if (selectedData.lv == 2)
            {
                m_Prod_cate_code = selectedData.Id.ToString();
                this.DialogResult = true;
                Close();
            }
            else
            {
                // Clears the result and keeps the window open so the user can choose again.
                m_Prod_cate_code = string.Empty;
                MessageBox.Show(Properties.Resources.Str05948, Properties.Resources.Str01055);
            }

        }

        private void trvProt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter on the tree goes through the button's Click handler, so the same level
                // check applies.
                btnSProd.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void trvProt_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSProd.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Searches start only from top-level items whose containers have already been
                // generated.
                foreach (var item in trvProt.Items)
                {
                    TreeViewItem tree = trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (tree != null)
                    {
                        FindAll(tree, txtName.Text);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search over generated containers for an exact name match. Each match is
        /// expanded and selected, and because a TreeView keeps one selection, the last match
        /// visited stays selected.
        /// </summary>
        void FindAll(ItemsControl items, string textToFind)
        {
            foreach (var item in items.Items)
            {
                ItemsControl container = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;

                if (container != null)
                {
                    FindAll(container, textToFind);
                }

                TreeViewItem tvi = container as TreeViewItem;
                if (tvi != null)
                {
                    // The header is the bound data object, and name is resolved at run time, so a
                    // header type without that member throws a RuntimeBinderException.
                    dynamic header = tvi.Header;

                    if (header.name == textToFind)
                    {
                        tvi.IsExpanded = true;
                        tvi.IsSelected = true;
                        // left/up arrow key will not work without the below line
                        tvi.Focus();
                    }
                }
            }
        }
    }
}
