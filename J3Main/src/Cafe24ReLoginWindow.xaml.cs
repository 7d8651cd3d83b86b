/*
 * A dialog listing Cafe24 login keys whose refresh token has expired or was never refreshed, so
 * the user can re-authenticate each one from a grid button. The caller may fill m_dtTable before
 * showing the dialog. RefreshSheet instead queries the keys named in m_sSelectedCodes and closes
 * the window once none of them are expired. On closing, the non-empty codes of the visible grid
 * rows are collected into NotRefreshedKeys, so the caller can see which keys were left
 * unauthenticated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;

using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using Newtonsoft.Json;
using System.Speech.Synthesis;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// Cafe24ReLoginWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24ReLoginWindow : System.Windows.Window
    {
        public System.Data.DataTable m_dtTable = null;
        /// <summary>
        /// A comma-separated list of key codes, which may be single-quoted. For example, '3', 5.
        /// </summary>
        public string m_sSelectedCodes;
        public int m_Cafe24Key { get; set; } // 인증하고자 하는 카페24 로그인 키
        /// <summary>
        /// Rebuilt from the grid rows each time the window closes.
        /// </summary>
        public List<int> NotRefreshedKeys { get; private set; } = new List<int>(); // 인증되지 않은 카페24 로그인 키 담기
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        private BaseClasses.ModCafe24 m_ModCafe24;

        public Cafe24ReLoginWindow()
        {
            InitializeComponent();

            m_ModCafe24 = ModCafe24.Instance;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // IsCancel lets Esc act as this button. The dialog result is set to true even for a
            // plain close.
            this.btnClose.IsCancel = true;
            this.DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();

            // Only a table supplied before the window is shown gets bound here. Otherwise the grid
            // stays empty until a query runs.
            if (m_dtTable != null)
            {
                dataGrid1.ItemsSource = m_dtTable;
                int rows = dataGrid1.VisibleRowCount;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();

            // 인증되지 않은 재인증을 원하지 않는 코드 저장
            NotRefreshedKeys.Clear();
            // Rows with an empty or missing code are skipped. Each remaining code is converted to
            // an int key.
            for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
            {
                string code = dataGrid1.GetCellValue(i, "code")?.ToString() ?? "";

                if (!string.IsNullOrEmpty(code))
                {
                    NotRefreshedKeys.Add(GMod.ConvertToInt(code));
                }
            }
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }

        private void RefreshSheet()
        {
            // Splits on commas, trims spaces and quotes, and keeps only entries that parse as
            // integers. For example, '3', x, 5 becomes 3,5 before it is placed in the IN list.
            string sCodes = string.Join(",", (this.m_sSelectedCodes ?? "").Split(',')
                .Select(s => s.Trim().Trim('\''))
                .Where(s => { int n; return int.TryParse(s, out n); }));

            string query = string.Empty;
            query = $@"SELECT code, shop_no, name AS shop_name, mall_id, ocode, sync_type";
            query += $@" , accesstoken, refreshtoken";
            // A null expiry is shown as fixed placeholder text instead of a formatted date.
            query += $@" , CASE WHEN expires_at IS NULL THEN '갱신이력없음' ELSE DATE_FORMAT(expires_at, '%Y-%m-%d %H:%i:%s') END AS expires_at";
            query += $@" , CASE WHEN refresh_expires_at IS NULL THEN '갱신이력없음' ELSE DATE_FORMAT(refresh_expires_at, '%Y-%m-%d %H:%i:%s') END AS refresh_expires_at";
            query += $@" FROM cafe24_key";
            query += $@" WHERE code IN ({sCodes})";
            // Only keys whose refresh expiry has passed or was never set are returned, so a key
            // drops out of the list once it has been re-authenticated.
            query += $@" AND (refresh_expires_at <= NOW() or refresh_expires_at is null)";

            this.m_dtTable = GVar.Db.GetDataTable(query, true, false);
            if (this.m_dtTable != null && this.m_dtTable.Rows.Count > 0)
            {
                dataGrid1.ItemsSource = this.m_dtTable;
            }
            else
            {
                // When nothing remains, the table is emptied and committed before the window
                // closes, so Window_Closing finds no codes to collect from it.
                this.m_dtTable?.Clear(); // 데이터 비우기
                this.m_dtTable?.AcceptChanges(); // 변경 사항 커밋
                if (this.m_dtTable != null)
                {
                    dataGrid1.ItemsSource = this.m_dtTable;
                }

                this.Close();
                return;
            }
        }

        private void ButtonEditSettings_Login(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the login to run after the current button event has finished.
            Dispatcher.BeginInvoke(
                new Action(Cafe24ReLoginButtonClick));      // 대리자
        }

        private void Cafe24ReLoginButtonClick()
        {
            // The row to authenticate is taken from the view's focused row.
            var v_focuseRowHandle = dataview.FocusedRowHandle; // 마지막 포커스된 행 핸들 가져오기
            var row = ((dataGrid1.GetRow(v_focuseRowHandle) as System.Data.DataRowView).Row);

            // If the login fails, the grid is left unchanged. If it succeeds, the sheet is queried
            // again so the renewed key disappears from the list.
            if (!m_ModCafe24.RequestLoginCafe24(GVar.Db, GMod.ConvertToInt(row["code"]), true))
            {
                return;
            }

            RefreshSheet();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }
    }
}
