/*
 * Shows a read-only grid of error rows that the caller fills in, with a total message below it.
 * The constructor loads this window's stored form config and, through its ID, the grid config. A
 * numeric dialog type chosen by the caller sets the key column's header when the window loads. The
 * caller must assign m_dtTable and m_TotalMsg before showing the window, because they are bound
 * only once, on load. Closing saves both the window and grid layouts.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.ComponentModel;
using DevExpress.Xpf.Core;
using MjLib;
using MjWpfControls;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>ShopLinker 오류메시지 창</summary>
    public partial class SLinkerErrDialog : Window
    {
        #region 필드

        /// <summary>
        /// The form config is looked up by this class's type name, and the grid config is then
        /// looked up by the form config's ID. Every instance of this dialog therefore shares one
        /// stored layout.
        /// </summary>
        private IConfigManager m_cfgForm, m_cfgGrid;

        /// <summary>대화상자 타입,
        /// 0 : 샵링커 주문번호, 1 : 천년 상품코드, 2 : 승인번호 , 3 : 주문번호 , 4 : 상품정보 , 5 : 포장LOT번호, 6 : 관리번호
        ///     7 : 위치, 8 : 매출번호 , 9 : 대기송장번호, 10 : 주문번호, 11 : 회계 전표번호 , 12 : 묶음번호
        /// </summary>
        public int m_iDialogType;
        /// <summary>표시할 오류 목록</summary>
        public DataTable m_dtTable { get; set; }
        /// <summary>합계 메세지</summary>
        public string m_TotalMsg { get; set; }

        #endregion 필드

        #region C O N S T R U C T O R
        /// <summary>SLinkerErrDialog 생성자</summary>
        public SLinkerErrDialog(int _iDialogType = 0)
        {
            this.InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_iDialogType = _iDialogType;
            // Starts empty. If the caller does not set it, the grid shows no rows.
            m_dtTable = null;
        }

        #endregion C O N S T R U C T O R

        #region F O R M   E V E N T

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // On a failed shared load the window closes before the grid is styled or bound.
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm)) { Close(); return; }

            InitSpread();
            RefreshSheet();

            btnSelect.Focus();
        }

        /// <summary>자식 UserControl 초기화</summary>
        private void InitSpread()
        {

            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Types 0 to 18 each rename the key column. Types 3 and 10 give the same header. Any
            // other value leaves the headers as they are in the markup.
            if (m_iDialogType == 0)
            {
                this.col_midx.Header = "샵링커 주문번호";
            }
            else if (m_iDialogType == 1)
            {
                this.col_midx.Header = "천년 상품코드";
            }
            else if (m_iDialogType == 2)
            {
                this.col_midx.Header = "승인번호";
            }
            else if (m_iDialogType == 3)
            {
                this.col_midx.Header = "주문번호";
            }
            else if (m_iDialogType == 4)
            {
                this.col_midx.Header = "상품정보";
            }
            else if (m_iDialogType == 5)
            {
                this.col_midx.Header = "포장LOT번호";
            }
            else if (m_iDialogType == 6)
            {
                this.col_midx.Header = "관리번호";
            }
            else if (m_iDialogType == 7)
            {
                this.col_midx.Header = "위치";
            }
            else if (m_iDialogType == 8)
            {
                this.col_midx.Header = "매출번호";
            }
            else if (m_iDialogType == 9)
            {
                this.col_midx.Header = "대기송장번호";
            }
            else if (m_iDialogType == 10)
            {
                this.col_midx.Header = "주문번호";
            }
            else if (m_iDialogType == 11)
            {
                this.col_midx.Header = "회계 전표번호";
            }
            else if (m_iDialogType == 12)
            {
                this.col_midx.Header = "묶음번호";
            }
            else if (m_iDialogType == 13)
            {
                this.col_midx.Header = "전표번호";
                // Type 13 is the only type that also renames the message column.
                this.col_msg.Header = "결과";

            }
            else if (m_iDialogType == 14)
            {
                this.col_midx.Header = "송장번호";
            }
            else if (m_iDialogType == 15)
            {
                this.col_midx.Header = "전표번호 및 거래처명";
                
            }
            else if (m_iDialogType == 16)
            {
                this.col_midx.Header = "거래처정보";
            }
            else if (m_iDialogType == 17)
            {
                this.col_midx.Header = "거래번호";
                
            }
            else if (m_iDialogType == 18)
            {
                this.col_midx.Header = "LOT번호";

            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
            // The grid layout is saved after the shared close step, so column changes made in the
            // dialog are kept for the next time it opens.
            dataGrid1.MjSaveLayout();
        }

        #endregion F O R M   E V E N T 

        #region   U S E R   F U N C T I O N

        /// <summary>시트 화면을 다시 그림</summary>
        private void RefreshSheet()
        {
            // Binds the current table and message once. Changes made to these properties after
            // loading are not shown, because nothing calls this again.
            dataGrid1.ItemsSource = m_dtTable;
            labTotal.Content = m_TotalMsg;
        }
        #endregion M E T H O D

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with a true result. No other action in this window sets a result.
            this.DialogResult = true;
        }
    }
}
