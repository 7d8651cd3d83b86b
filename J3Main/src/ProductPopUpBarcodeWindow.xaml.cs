/*
 * Collects up to nine barcode strings, three each for piece, box and bowl, plus an optional
 * quantity for piece barcode 3, and exposes them through read-only Result properties. On load the
 * window applies the shared per-user layout and caps each visible barcode box at 60 characters.
 * When bowls are off it hides the bowl rows and columns and moves the remaining rows up, then
 * labels each slot from its configured barcode type. Clicking confirm copies the text boxes into
 * the backing fields and ends the dialog with DialogResult true, so the Result properties hold
 * input only after that path and are null otherwise.
 */
using MjLib;
using MjWpfControls;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// ProductPopUpBarcodeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductPopUpBarcodeWindow : Window
    {
        /// <summary>
        /// Per-user layout settings, fetched in the constructor and passed to both the shared load
        /// routine and the shared closing routine.
        /// </summary>
        IConfigManager m_cfgForm;                                               // 화면배치 설정

        /// <summary>
        /// Set as MaxLength on the piece and box boxes always, and on the bowl boxes only when
        /// bowls are in use.
        /// </summary>
        private const int BARCODE_MAX_LENGTH = 60;

        /// <summary>
        /// Like the other eight barcode fields, stays null until confirm is clicked, so a window
        /// closed any other way returns null from every Result property.
        /// </summary>
        private string m_Box_bcode1;                                                 // 박스바코드1
        private string m_Box_bcode2;                                                 // 박스바코드2
        private string m_Box_bcode3;                                                 // 박스바코드3
        private string m_Pce_bcode1;                                                // 낱개바코드1
        private string m_Pce_bcode2;                                                // 낱개바코드2
        private string m_Pce_bcode3;                                                // 낱개바코드3
        private string m_Bowl_bcode1;                                             // 볼바코드1
        private string m_Bowl_bcode2;                                             // 볼바코드2
        private string m_Bowl_bcode3;                                             // 볼바코드3
        /// <summary>
        /// Stays null unless AddonMelsavia is on, so callers get null for the quantity otherwise.
        /// </summary>
        private string m_Pce_bcode3_Qty;                                    //낱개 바코드3 수량
        /// <summary>
        /// 박스바코드1
        /// </summary>
        public string ResultBox_bcode1
        {
            get { return m_Box_bcode1; }
        }
        /// <summary>
        /// 박스바코드2
        /// </summary>
        public string ResultBox_bcode2
        {
            get { return m_Box_bcode2; }
        }
        /// <summary>
        /// 박스바코드3
        /// </summary>
        public string ResultBox_bcode3
        {
            get { return m_Box_bcode3; }
        }
        /// <summary>
        /// 낱개바코드1
        /// </summary>
        public string ResultPce_bcode1
        {
            get { return m_Pce_bcode1; }
        }

        /// <summary>
        /// 낱개바코드2
        /// </summary>
        public string ResultPce_bcode2
        {
            get { return m_Pce_bcode2; }
        }
        /// <summary>
        /// 낱개바코드3
        /// </summary>
        public string ResultPce_bcode3
        {
            get { return m_Pce_bcode3; }
        }

        /// <summary>
        /// 볼바코드1
        /// </summary>
        public string Result_Bowl_bcode1
        {
            get { return m_Bowl_bcode1; }
        }
        /// <summary>
        /// 볼바코드2
        /// </summary>
        public string Result_Bowl_bcode2
        {
            get { return m_Bowl_bcode2; }
        }
        /// <summary>
        /// 볼바코드3
        /// </summary>
        public string Result_Bowl_bcode3
        {
            get { return m_Bowl_bcode3; }
        }
        /// <summary>
        /// 낱개 바코드3 수량
        /// </summary>
        public string Result_Pce_bcode3_Qty
        {
            get { return m_Pce_bcode3_Qty; }
        }
        /// <summary>
        /// 생성자
        /// </summary>
        public ProductPopUpBarcodeWindow()
        {
            // Builds the XAML controls that Window_Loaded later resizes, hides, moves and
            // relabels.
            InitializeComponent();

            // 화면배치 정보 : ClassName+LoginId - 개인별로 화면배치 정보를 변경할 수 있게끔
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine reports failure the window closes at once, and none of
            // the setup below runs.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            txtSPce_bcode1.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode2.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode3.MaxLength = BARCODE_MAX_LENGTH;

            txtSBox_bcode1.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode2.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode3.MaxLength = BARCODE_MAX_LENGTH;

            if (GVar.IsBowlUse)
            {
                txtSBowl_bcode1.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode2.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode3.MaxLength = BARCODE_MAX_LENGTH;
            }
            else
            {
                // Without bowls the three bowl rows are hidden and the box rows and bottom bar
                // move up to rows 4 to 7, so no empty gap is left.
                dplBowl1.Visibility = Visibility.Collapsed;
                dplBowl2.Visibility = Visibility.Collapsed;
                dplBowl3.Visibility = Visibility.Collapsed;

                Grid.SetRow(dplBox1, 4);
                Grid.SetRow(dplBox2, 5);
                Grid.SetRow(dplBox3, 6);
                Grid.SetRow(dplBottom, 7);

                // Columns 6 and 5 are removed only when exactly seven exist, so a layout that
                // already lacks them is left alone. Index 6 goes first so that index 5 still
                // points at the same column.
                if (gridMain.ColumnDefinitions.Count == 7)
                {
                    gridMain.ColumnDefinitions.RemoveAt(6);
                    gridMain.ColumnDefinitions.RemoveAt(5);
                }
            }


            //재심 부가기능에서 재심자동차감 을 선택했을 경우 바코드3에 입력받을 수량 영역 사용
            if (GVar.ConfigDB.AddonMelsavia)
            {
                // Shows the quantity area only with this option; otherwise the area keeps the
                // visibility declared in XAML.
                dplBcode3Qty.Visibility = Visibility.Visible;
            }

            if (GVar.IsBowlUse)
            {
                // The nine labels follow slot order, and each type has its own counter, so labels
                // are numbered per type. For example, types 0,0,1,1,1,0 give 낱개바코드1, 낱개바코드2,
                // 박스바코드1, 박스바코드2, 박스바코드3, 낱개바코드3.
                Label[] lbbcodename = { lbbcodename1, lbbcodename2, lbbcodename3, lbbcodename4, lbbcodename5, lbbcodename6, lbbcodename7, lbbcodename8, lbbcodename9 };
                int pcebcordName = 1; // 낱개바코드n                
                int boxbcordName = 1; // 박스바코드n                
                int bowlbcordName = 1; // 볼바코드n                
                for (int i = 0; i < 9; i++)
                {
                    // Key is 바코드 plus the slot number plus 타입. The default is i/3 in integer
                    // division, so slots 1 to 3 default to type 0, slots 4 to 6 to type 1 and
                    // slots 7 to 9 to type 2.
                    if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 0)
                    {
                        lbbcodename[i].Content = "낱개바코드" + pcebcordName;
                        pcebcordName++;
                    }
                    else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 1)
                    {
                        lbbcodename[i].Content = "박스바코드" + boxbcordName;
                        boxbcordName++;
                    }
                    else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 2)
                    {
                        lbbcodename[i].Content = "볼바코드" + bowlbcordName;
                        bowlbcordName++;
                    }
                }
            }
            else
            {
                // Without bowls only six slots are labelled, and type 2 has no branch, so a slot
                // configured as bowl keeps its XAML label.
                Label[] lbbcodename = { lbbcodename1, lbbcodename2, lbbcodename3, lbbcodename4, lbbcodename5, lbbcodename6 };
                int pcebcordName = 1; // 낱개바코드n                
                int boxbcordName = 1; // 박스바코드n                
                for (int i = 0; i < 6; i++)
                {
                    if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 0)
                    {
                        lbbcodename[i].Content = "낱개바코드" + pcebcordName;
                        pcebcordName++;
                    }
                    else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 1)
                    {
                        lbbcodename[i].Content = "박스바코드" + boxbcordName;
                        boxbcordName++;
                    }
                }
            }            
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, including the one triggered by a failed load, and hands the
            // same layout config to the shared routine.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSBcode_Click(object sender, RoutedEventArgs e)
        {
            // All nine boxes are copied, including the bowl boxes while they are hidden.
            m_Box_bcode1 = txtSBox_bcode1.Text;
            m_Box_bcode2 = txtSBox_bcode2.Text;
            m_Box_bcode3 = txtSBox_bcode3.Text;
            m_Pce_bcode1 = txtSPce_bcode1.Text;
            m_Pce_bcode2 = txtSPce_bcode2.Text;
            m_Pce_bcode3 = txtSPce_bcode3.Text;
            m_Bowl_bcode1 = txtSBowl_bcode1.Text;
            m_Bowl_bcode2 = txtSBowl_bcode2.Text;
            m_Bowl_bcode3 = txtSBowl_bcode3.Text;

            if (GVar.ConfigDB.AddonMelsavia)
            {
                // The quantity is stored as the text of the control's Value.
                m_Pce_bcode3_Qty = txtSPce_bcode3_qty.Value.ToString();
            }

            // Callers of ShowDialog should check for true before reading the Result properties,
            // because closing by any other path leaves them unset.
            this.DialogResult = true;
            Close();
        }
    }
}
