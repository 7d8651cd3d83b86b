/*
 * Lists every entry of ModRenlevik.Instance.RenlevikUDIcodeinfoArray in a read-only grid so the
 * user can pick one. The constructor loads the form and grid settings. Window_Loaded builds the
 * table with RefreshData, then styles the grid. Enter, a row double-click and the select button
 * all end in btnSelect_Click. That handler stores the focused row handle in m_iFocusedRowHandle
 * and returns a true DialogResult for the caller to read.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
namespace J3Main
{
    /// <summary>
    /// RenlevikUdiSelectWindow.xaml에 대한 로직
    /// </summary>
    public partial class RenlevikUdiSelectWindow : Window
    {
        /// <summary>
        /// 기본 자료구조
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        /// <summary>
        /// The grid settings are looked up by the form settings' ID, so m_cfgForm must be created
        /// first.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Set only in btnSelect_Click; the caller reads it after a true DialogResult to find the
        /// chosen entry.
        /// </summary>
        public int m_iFocusedRowHandle;    //선택된 row의 handle
        public ModRenlevik m_modmdeq;

        /// <summary>
        /// 기본 생성자
        /// </summary>
        public RenlevikUdiSelectWindow()
        {
            InitializeComponent();
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_modmdeq = ModRenlevik.Instance;
        }

        /// <summary>
        /// A false from the common load step or from RefreshData closes the window before the grid
        /// is styled.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                Close();
                return;
            }
           
            if (!RefreshData())
            {
                Close();
                return;
            }

            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);

            InitControl();
        }

        /// <summary> 폼 입력요소들 초기화 </summary>
        private void InitControl()
        {
        }

        /// <summary>
        /// The prompt appears only when the dialog was not confirmed and the first table row is in
        /// the Modified state; No cancels the close and skips WindowClosingCommon.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.DialogResult != true)
            {
                if (this.m_dtTable.Rows[0].RowState == DataRowState.Modified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011
                        ) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter without modifiers acts as a click on the select button.
            if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSelect);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 데이터그리드 셋팅
        /// </summary>
        /// <returns></returns>
        private bool RefreshData()
        {
            // The table is rebuilt from scratch on every call, and columns added by name alone are
            // string-typed.
            m_dtTable = new DataTable();
            m_dtTable.Columns.Add("meddevItemSeq");
            m_dtTable.Columns.Add("seq");
            m_dtTable.Columns.Add("udiDiSeq");
            m_dtTable.Columns.Add("entpName");
            m_dtTable.Columns.Add("itemName");
            m_dtTable.Columns.Add("typeName");
            m_dtTable.Columns.Add("brandName");
            m_dtTable.Columns.Add("permitNo");
            m_dtTable.Columns.Add("isRcperSalaryTarget");
            m_dtTable.Columns.Add("rcperSalaryCd");


            // Rows are added in array order, so row i of the table matches element i of
            // RenlevikUDIcodeinfoArray.
            for (int i = 0; i < m_modmdeq.RenlevikUDIcodeinfoArray.Count(); i++)
            {
                m_dtTable.Rows.Add();
                m_dtTable.Rows[i]["meddevItemSeq"] = m_modmdeq.RenlevikUDIcodeinfoArray[i].meddevItemSeq;
                m_dtTable.Rows[i]["seq"] = m_modmdeq.RenlevikUDIcodeinfoArray[i].seq;
                m_dtTable.Rows[i]["udiDiSeq"] = m_modmdeq.RenlevikUDIcodeinfoArray[i].udiDiSeq;
                m_dtTable.Rows[i]["entpName"] = m_modmdeq.RenlevikUDIcodeinfoArray[i].entpName;
                m_dtTable.Rows[i]["itemName"] = m_modmdeq.RenlevikUDIcodeinfoArray[i].itemName;
                m_dtTable.Rows[i]["typeName"] = m_modmdeq.RenlevikUDIcodeinfoArray[i].typeName;
                m_dtTable.Rows[i]["brandName"] = m_modmdeq.RenlevikUDIcodeinfoArray[i].brandName;
                m_dtTable.Rows[i]["permitNo"] = m_modmdeq.RenlevikUDIcodeinfoArray[i].permitNo;
                // The coverage flag is read from the source entry and shown as "예" or "아니오".
                if (Convert.ToString(m_modmdeq.RenlevikUDIcodeinfoArray[i].isRcperSalaryTarget).Equals("True"))
                {
                    m_dtTable.Rows[i]["isRcperSalaryTarget"] = "예";
                }
                else
                {
                    m_dtTable.Rows[i]["isRcperSalaryTarget"] = "아니오";
                }
                m_dtTable.Rows[i]["rcperSalaryCd"] = m_modmdeq.RenlevikUDIcodeinfoArray[i].rcperSalaryCd;
            }



            // Binding happens after all rows are filled, so the grid gets the complete list at
            // once.
            dataGrid1.ItemsSource = m_dtTable;
            return true;
        }


        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (!this.btnSelect.IsFocused) this.btnSelect.Focus();

            // The focused row handle is captured before DialogResult is set, because setting
            // DialogResult closes the dialog.
            FloatMsg.Show("선택된 정보로 저장됩니다.", Owner, false, 1000);
            m_iFocusedRowHandle = dataGrid1.View.FocusedRowHandle;
            

            DialogResult = true;
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// A double-click on a row goes through the same path as the select button.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            ControlsUtil.PerformClick(this.btnSelect);
        }
    }
}
