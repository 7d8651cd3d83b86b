/*
 * Shows a grid of icons whose codes and image URLs come from m_ModCafe24.Cafe24IConList, each with
 * a check box and a two-item combo box, and saves the user's choices for every product row in
 * m_DtTable. Window_Loaded runs the shared load helper and then InitControls, which builds the
 * grid through SetDynamicImage. On save, SaveProdIcon walks the grid it built to find checked
 * cells. It turns first-item choices into one joined code string for Cafe24IConSave and sends
 * second-item choices one by one to Cafe24IConDelete. The caller must fill m_DtTable before the
 * save button or F2 is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using MjLib;
using MjWpfForms;
using System.IO;
using System.Net;
using WpfAnimatedGif;

using J3Main.BaseClasses;
using J3Main.Properties;

namespace J3Main
{
    public partial class Cafe24ProdIconImageWindow : Window
    {
        /// <summary>
        /// Passed to the shared GMod load and close helpers.
        /// </summary>
        IConfigManager m_cfgForm = null;

        /// <summary>
        /// Each row's "product_no" column names a product that gets the same save and delete calls.
        /// A null table throws when saving.
        /// </summary>
        public DataTable m_DtTable;

        /// <summary>
        /// Icon list with "code" and "path" columns, one grid cell per row.
        /// </summary>
        private DataTable m_dtTable_Img;

        private ModCafe24 m_ModCafe24;

        bool m_ChangeYn;

        public int m_iCafe24_Key;

        //--------------------------------------------------------------------------
        /// <summary>
        /// 생성자
        /// </summary>
        //--------------------------------------------------------------------------
        public Cafe24ProdIconImageWindow()
        {
            InitializeComponent();

            // Shared singleton used for listing, saving and deleting icons.
            m_ModCafe24 = ModCafe24.Instance;

            m_ChangeYn = false;
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 화면이 로드되었다.
        /// </summary>
        //--------------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any icons are downloaded.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 화면을 닫는다.
        /// </summary>
        //--------------------------------------------------------------------------
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 키보드를 눌렀다.
        /// </summary>
        //--------------------------------------------------------------------------
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F2
                && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                // F2 with no modifier keys acts like the save button, and marking it handled stops
                // further key processing.
                J3Main.Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 저장
        /// </summary>
        //--------------------------------------------------------------------------
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveProdIcon();
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            // For a window opened with ShowDialog, this closes it and reports success to the
            // caller.
            DialogResult = true;
        }

        // 초기화
        //---------------------------------------------------------------
        private bool InitControls()
        {
            // A wait cursor is shown because SetDynamicImage downloads every icon synchronously on
            // this thread.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            SetDynamicImage();

            this.Cursor = System.Windows.Input.Cursors.Arrow;

            return true;
        }

        // 체크된 아이콘 저장
        //---------------------------------------------------------------
        private void SaveProdIcon()
        {
            List<string> m_code_list = new List<string>();
            List<string> m_code_del_list = new List<string>();

            // Relies on the layout built by SetDynamicImage: each cell is a vertical StackPanel
            // whose inner horizontal StackPanel holds one CheckBox and one ComboBox. The Image
            // child is not a StackPanel, so it is skipped.
            foreach (var r in this.grd.Children)
            {
                StackPanel m_root = r as StackPanel;

                if (m_root != null)
                {
                    CheckBox m_chk = null;
                    ComboBox m_cmb = null;

                    foreach (var m_panel in m_root.Children)
                    {
                        StackPanel m_sk = m_panel as StackPanel;
                        if (m_sk != null)
                        {
                            foreach (UIElement u in m_sk.Children)
                            {
                                CheckBox u_c = u as CheckBox;
                                if (u_c != null)
                                {
                                    m_chk = u_c;
                                }
                                else
                                {
                                    ComboBox u_cb = u as ComboBox;
                                    if (u_cb != null)
                                    {
                                        m_cmb = u_cb;
                                    }
                                }
                            }
                        }
                    }

                    // Only checked cells count. Their combo box is enabled only while checked, so
                    // its selection is the user's choice for that icon.
                    if (m_chk != null && m_cmb != null && m_chk.IsChecked == true)
                    {
                        // Tag holds the icon's "code" value, stored when the cell was created.
                        string m_str = m_chk.Tag.ToString();

                        // The first combo item marks the icon for saving. For example, code A
                        // becomes the text { newline "code":"A" newline }.
                        if (m_cmb.SelectedIndex == 0)
                        {
                            m_code_list.Add("{ \n" + "\"code\":\"" + m_str + "\"\n" + "}");
                        }
                        else if (m_cmb.SelectedIndex == 1)
                        {
                            // The second combo item marks the icon for deletion.
                            m_code_del_list.Add(m_str);
                        }
                    }
                }
            }
            
            // With codes A and B, the result is the two objects separated by a comma and newline.
            // No enclosing brackets are added here.
            string m_codes = string.Join(",\n", m_code_list);

            foreach (DataRow r in m_DtTable.Rows)
            {
                // The save call is skipped when nothing is marked for saving. Deletions are
                // separate calls, one per code per product, so 3 products and 2 deleted codes make
                // 6 calls.
                if (m_code_list.Count > 0)
                {
                    m_ModCafe24.Cafe24IConSave(GVar.Db, "1", r["product_no"].ToString(), m_codes);
                }

                foreach (String s in m_code_del_list)
                {
                    m_ModCafe24.Cafe24IConDelete(GVar.Db, "1", r["product_no"].ToString(), s);                    
                }
            }
        }

        /// <summary>
        /// 동적으로 아이콘 불러오기
        /// </summary>
        private void SetDynamicImage()
        {
            // Each load queries the icon list again. If the result is null or empty, the grid is
            // left empty.
            m_dtTable_Img = m_ModCafe24.Cafe24IConList(GVar.Db);

            if(m_dtTable_Img == null)
            {
                return;
            }

            if(m_dtTable_Img.Rows.Count <= 0)
            {
                return;
            }

            int img_list_num = 0;
            // Five icons per grid row.
            int img_row_max = 5;

            // Adding 4 before dividing rounds up. For example, 7 icons give 11 / 5 = 2 rows, and
            // the inner loop's break leaves the second row with only 2 cells.
            for (int i = 0; i < ((m_dtTable_Img.Rows.Count + 4) / img_row_max); i++)
            {
                RowDefinition m_row = new RowDefinition();
                grd.RowDefinitions.Add(m_row);

                for (int j = 0; j < img_row_max; j++)
                {
                    if(img_list_num >= m_dtTable_Img.Rows.Count)
                    {
                        break;
                    }

                    StackPanel m_root_sp = new StackPanel()
                    {
                        Orientation = Orientation.Vertical,
                        MinHeight = 80,
                        MinWidth = 100
                    };

                    // Cell position comes from the row and column counters, not from the icon
                    // index.
                    Grid.SetRow(m_root_sp, i);
                    Grid.SetColumn(m_root_sp, j);

                    StackPanel m_top_sp = new StackPanel()
                    {
                        Orientation = Orientation.Horizontal,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        Margin = new Thickness(0, 10, 0, 0)
                    };

                    // The code is kept on the check box so SaveProdIcon can read it without the
                    // table.
                    CheckBox m_icon_chk = new CheckBox()
                    {
                        Height = 16,
                        Width = 16,
                        Tag = m_dtTable_Img.Rows[img_list_num]["code"].ToString()
                    };

                    m_top_sp.Children.Add(m_icon_chk);

                    // Disabled until the check box is checked, so an unchecked icon's choice
                    // cannot change.
                    ComboBox cmb = new ComboBox()
                    {
                        Height = 20,
                        Width = 60,
                        IsEnabled = false
                    };

                    cmb.Items.Add("표시");
                    cmb.Items.Add("해제");

                    // Defaults to the first item, so just checking an icon marks it for saving.
                    cmb.SelectedIndex = 0;

                    // Each loop pass declares a new cmb, so each lambda enables or disables only
                    // its own cell's combo box.
                    m_icon_chk.Checked += (sender, args) => { cmb.IsEnabled = true;  };
                    m_icon_chk.Unchecked += (sender, args) => { cmb.IsEnabled = false; };

                    m_top_sp.Children.Add(cmb);

                    m_root_sp.Children.Add(m_top_sp);

                    // The "path" column is used as a URL and downloaded directly.
                    string imageUrl = m_dtTable_Img.Rows[img_list_num]["path"].ToString();

                    BitmapImage m_img = new BitmapImage();

                    using (WebClient wc = new WebClient())
                    {
                        var data = wc.DownloadData(imageUrl);

                        m_img.BeginInit();
                        m_img.StreamSource = new MemoryStream(data);
                        // OnLoad decodes the whole stream during EndInit, and Freeze then makes
                        // the image read-only.
                        m_img.CacheOption = BitmapCacheOption.OnLoad;
                        m_img.EndInit();
                        m_img.Freeze();
                    }
                    
                    // Tag links the image to its cell's check box for the click handler.
                    Image m_img_icon = new Image()
                    {
                        Height = 32,
                        Width = 64,
                        Tag = m_icon_chk
                    };

                    m_img_icon.Source = m_img;

                    m_img_icon.MouseLeftButtonUp += Image_MouseLeftButtonUp;

                    ImageBehavior.SetRepeatBehavior(m_img_icon, RepeatBehavior.Forever);
                    // WpfAnimatedGif plays the image's frames, repeating forever.
                    ImageBehavior.SetAnimatedSource(m_img_icon, m_img);

                    m_root_sp.Children.Add(m_img_icon);

                    grd.Children.Add(m_root_sp);

                    img_list_num++;
                }
            }
        }

        /// <summary>
        /// Clicking an icon flips its check box. That raises Checked or Unchecked, which enables or
        /// disables the matching combo box.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Image m_img = sender as Image;

            if(m_img != null)
            {
                CheckBox m_getchk = m_img.Tag as CheckBox;

                if (m_getchk != null)
                {
                    m_getchk.IsChecked = !m_getchk.IsChecked;
                }
            }
        }
    }
}
