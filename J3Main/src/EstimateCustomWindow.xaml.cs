/*
 * Lets the user arrange the columns of an estimate printout in a grid that shows one sample row,
 * then turns the grid's saved layout into numbered config values, one set per column slot. On load
 * it sets number formats, applies the stored grid style and names the ten user-defined columns.
 * Saving, by the button, F2 or closing the window, serializes the grid layout to XML through
 * GetLayoutString and passes it to UpdateLayout. UpdateLayout writes a width, a print order and a
 * column name for each of slots 1 to 25 into the form config, and it closes the gaps that narrow
 * columns leave in the order. m_sDefaultLayout keeps the last layout string taken while the grid
 * was initialized.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 견적서 커스텀 칼럼 설정 창
    /// </summary>
    public partial class EstimateCustomWindow : Window
    {
        /// <summary>
        /// Receives the shared window settings and the per-slot print column values written by
        /// UpdateLayout.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Per-user grid config keyed by this class's type name, used only for the grid style in
        /// LoadSettings.
        /// </summary>
        private IConfigManager m_cfgGrid;
        private DataTable m_PrintSample;

        /// <summary>
        /// Stays null until a save or close with an initialized grid stores a layout; LoadSettings
        /// replays it.
        /// </summary>
        private string m_sDefaultLayout;

        public EstimateCustomWindow(IConfigManager _cfgForm, DataTable _PrintSample)
        {
            InitializeComponent();

            m_cfgForm = _cfgForm;
            m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);
            m_PrintSample = _PrintSample;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes without building the grid.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon( this, m_cfgForm );
            // Layout is written to config on close only when the grid reports it was initialized.
            if (dataGrid_print.m_bGridInited)
            {
                dataGrid_print.MjSaveLayout();
                m_sDefaultLayout = GetLayoutString();
                UpdateLayout(m_sDefaultLayout);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier acts as the save button, and marking the key handled keeps it
            // from the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 저장하기 버튼 이벤트
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if(!SaveSettings())
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // Setting DialogResult closes the modal window with true; a failed save returns early
            // and leaves it open.
            this.DialogResult = true;
        }

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            // Decimal places for the quantity, price and amount columns come from the program
            // config.
            dataGrid_print.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_print.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_print.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_print.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_print.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            LoadSettings();

            // Only the first sample row is shown: Clone copies the schema and the loop imports row
            // 0 alone; an empty sample leaves ItemsSource unset.
            if (m_PrintSample.Rows.Count > 0)
            {

                DataTable table = new DataTable();

                table = m_PrintSample.Clone();

                for (int i = 0; i < 1; i++)
                {
                    table.ImportRow(m_PrintSample.Rows[i]);

                }

                dataGrid_print.ItemsSource = table;
            }

            // Columns user_define1 to user_define10 take their header from config key 상품추가항목명칭_N,
            // and an empty value falls back to a resource text followed by N.
            for (int i = 1; i <= 10; i++)
            {
                string temp_value = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");

                if (temp_value != string.Empty)
                {
                    dataGrid_print.Columns[("user_define" + i.ToString())].Header = temp_value;
                }
                else
                {
                    dataGrid_print.Columns[("user_define" + i.ToString())].Header = Properties.Resources.Str01794 + i.ToString();
                }
            }
                

            // Always true; Window_Loaded does not read the result.
            return true;
        }

        /// <summary>
        /// 저장된 설정 불러오기
        /// </summary>
        private void LoadSettings()
        {
            // This is the grid's own WPF layout pass, not this class's UpdateLayout(string).
            dataGrid_print.UpdateLayout();

            dataGrid_print.RefreshData();

            // 컬럼 스타일 적용
            dataGrid_print.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.VIEW);
            if (dataGrid_print.m_bGridInited)
            {
                // On first load m_sDefaultLayout is null, and UpdateLayout then returns at once.
                UpdateLayout(m_sDefaultLayout);
            }
        }

        /// <summary>
        /// 입력값 확인
        /// </summary>
        private bool IsValid()
        {
            // Always true, so SaveSettings returns whatever SavePrintSettings returns.
            return true;
        }

        /// <summary>
        /// 설정 저장
        /// </summary>
        private bool SaveSettings()
        {
            if (!IsValid())
            {
                return false;
            }

            return SavePrintSettings();
        }


        /// <summary>
        /// 출력 설정 저장
        /// </summary>
        private bool SavePrintSettings()
        {
            dataGrid_print.MjSaveLayout();
            // When the grid is not initialized the layout still reaches config, but
            // m_sDefaultLayout is left unchanged.
            if (dataGrid_print.m_bGridInited)
            {
                m_sDefaultLayout = GetLayoutString();
                UpdateLayout(m_sDefaultLayout);
            }
            else
            {
                UpdateLayout(GetLayoutString());
            }

            return true;
        }

        private void UpdateLayout(string sLayout)
        {
            // Appending to "" turns a null layout into "", so both null and empty input return
            // below.
            string sXmlLayout = "";

            sXmlLayout += sLayout;

            if (sXmlLayout == "")
            {
                return;
            }

            XmlDocument document = new XmlDocument();
            document.LoadXml(sXmlLayout);
            // Matches property elements at any depth; only those with a child property named Name
            // are recorded, in document order, into slots 0 to 24.
            XmlNodeList nodes = document.SelectNodes("//property");
            string[] strHeader = new string[25];
            string[] strlen = new string[25];
            int[] iindex = new int[25];
            int num1 = 0;
            int index = 0;
            foreach (XmlNode parent in nodes)
            {
                string propertyValue = GetPropertyValue(parent, "Name");
                string num2 = GetPropertyValue(parent, "ActualWidth");
                string num3 = GetPropertyValue(parent, "Visible");
                string s = GetPropertyValue(parent, "VisibleIndex");
                if (propertyValue != null)
                {
                    strHeader[index] = propertyValue;
                    strlen[index] = num2;
                    // A visible column gets order VisibleIndex + 1, so index 0 prints first;
                    // Visible "false" gets 20, the hidden marker.
                    if (num3 != "false")
                    {
                        iindex[index] = int.Parse(s) + 1;
                    }
                    else
                        iindex[index] = 20;
                    index++;
                }
            }

            // Print orders as read, before narrow columns are marked -2.
            int[] iorder = (int[])iindex.Clone();

            // All 25 slots are written, unused ones included, under keys numbered n + 1. An empty
            // slot or a hidden column gets width "0" and order -1; a width of 5 or less, such as
            // "4.5", gets width "0" and order -2 and counts as a gap in the next loop.
            for (int n = 0; n < strlen.Length; n++)
            {
                if (strlen[n] == null)
                {
                    strlen[n] = "0";
                    iindex[n] = -1;
                }
                else if (double.Parse(strlen[n].ToString()) <= 5)
                {
                    strlen[n] = "0";
                    iindex[n] = -2;
                }
                else if (iindex[n].ToString() == "20")
                {
                    strlen[n] = "0";
                    iindex[n] = -1;
                }



                m_cfgForm.SetValue("견적서_커스텀칼럼길이" + (n + 1).ToString(), strlen[n].ToString());
                m_cfgForm.SetValue("견적서_커스텀칼럼순서" + (n + 1).ToString(), iindex[n].ToString());
                // A slot with no column stores an empty name.
                m_cfgForm.SetValue("견적서_커스텀칼럼명" + (n + 1).ToString(), (strHeader[n] ?? "").ToString());
            }

            // For each print order k from 1 to 25, the slot holding k is lowered by the number of
            // -2 entries whose original order was below k. Example: orders {4, 2, 1, 3} with slot 1
            // too narrow give {4, -2, 1, 3}; for k=4 one -2 had order 2, so 4 becomes 3.
            for (int nChkIndex = 1; nChkIndex < (strlen.Length + 1); nChkIndex++)
            {
                // Orders are visited in ascending k and only ever lowered, so a lowered value is
                // always below k and is never found again; -1 means no slot holds order k.
                Int32 foundIndex = Array.IndexOf(iindex, nChkIndex);
                num1 = 0;
                
                if (foundIndex != -1)
                {
                    for (int ii = 0; ii < iindex.Length; ii++)
                    {
                        // iorder is compared because a -2 slot no longer holds its own order;
                        // hidden -1 slots are not counted.
                        if (iindex[ii].ToString() == "-2" && iorder[ii] < nChkIndex)
                        {
                            num1 = num1 + 1;
                        }
                    }
                    iindex[foundIndex] = iindex[foundIndex] - num1;
                    // Overwrites only the order key written for this slot in the first loop.
                    m_cfgForm.SetValue("견적서_커스텀칼럼순서" + (foundIndex + 1).ToString(), iindex[foundIndex].ToString());
                    
                }
            }
            
        }

        private static string GetPropertyValue(XmlNode parent, string propertyName)
        {
            // Selects a direct child property element whose name attribute equals propertyName and
            // returns its text, or null when there is none.
            return parent.SelectSingleNode("property[@name='" + propertyName + "']")?.InnerText;
        }
        

        /// <summary>
        /// 레이아웃 문자열 가져오기
        /// </summary>
        private string GetLayoutString()
        {
            string sLayout = string.Empty;

            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    dataGrid_print.SaveLayoutToStream(stream);
                    // Rewinds so the reader starts at the beginning of what the grid wrote.
                    stream.Position = 0L;
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        sLayout = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error goes to the shared handler and an empty string is returned, which
                // UpdateLayout ignores.
                GMod.ExceptionCommon(ex);
            }

            return sLayout;
        }
    }
}
