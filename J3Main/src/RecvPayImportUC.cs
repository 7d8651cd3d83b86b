// 수금/지급 가져오기: 메뉴 "수금 가져오기"(mnuRecvPayImport → BizMode.SALE, 표 receive)와 "지급 가져오기"(mnuRecvPayImport2 →
// BizMode.BUY, 표 payment)가 연다. 형제 가져오기 화면들(CustomersImportUC 등)처럼 엑셀 파일의 시트를 읽어 그리드로 보여 주고,
// 행마다 현금 입금(지급) 전표를 만든다. 전표 한 장을 만드는 일은 다른 연동 화면(PlayAuto20OrderManageUC, PDA 가져오기)과 같다:
// RecvPayTable.GetNewRow → 값 → InsertRow_Biz(거래처 잔액·포인트 갱신) → SetAccount(회계 자동생성 설정을 따른다).
// 시트의 열 (첫 줄이 제목): 일자, 거래처코드(거래처의 코드1; 없으면 거래처명으로 찾는다), 금액, 할인(없어도 된다), 비고(없어도 된다).
// 결과 열에 행마다 결과를 적는다; 마감일 이전·미래 일자, 없는 거래처, 0 이하 금액은 건너뛴다.
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// One sheet at a time lives in m_dtExcel: SelectFile lists the sheets and loads the first,
    /// LoadSheet replaces the table, and DataImport walks that same table and writes into its
    /// result column, so the grid bound to its DefaultView shows each outcome in place.
    /// </summary>
    [DesignTimeVisible(false)]
    public class RecvPayImportUC : MdiChildCommon
    {
        /// <summary>
        /// DataImport counts a row as imported only when the text ImportRow wrote here starts with
        /// "완료", so that prefix and ImportRow's success string must stay the same.
        /// </summary>
        private const string ColResult = "결과";

        /// <summary>
        /// Always SALE or BUY, since the constructor folds every other mode to SALE; it picks the
        /// table, title, settings key and background, and is passed to InsertRow_Biz and
        /// SetAccount.
        /// </summary>
        private readonly BizMode m_bizMode;
        private readonly string m_table;
        private readonly IConfigManager m_cfgForm;
        private readonly RecvPayTable m_dbObject;
        /// <summary>
        /// Null until a sheet loads; each load replaces it, which drops any results written by an
        /// earlier import.
        /// </summary>
        private DataTable m_dtExcel;

        private readonly DockPanel backPanel = new DockPanel();
        private readonly TextBox txtPath = new TextBox { Width = 320, Margin = new Thickness(2), IsReadOnly = true };
        private readonly Button btnFile = new Button { Content = "파일 찾기", Width = 80, Margin = new Thickness(2) };
        private readonly ComboBox cmbSheet = new ComboBox { Width = 140, Margin = new Thickness(2), DisplayMemberPath = "Value", SelectedValuePath = "Key" };
        private readonly Button btnLoad = new Button { Content = "불러오기", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnImport = new Button { Content = "가져오기", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnClose = new Button { Content = "닫기", Width = 80, Margin = new Thickness(2) };
        private readonly TextBlock txtInfo = new TextBlock { Margin = new Thickness(6, 2, 2, 2), VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// Columns are generated from whatever the loaded table holds, so the grid shows the
        /// sheet's own headers plus the result column.
        /// </summary>
        private readonly DataGrid dataGridExcel = new DataGrid { IsReadOnly = true, CanUserAddRows = false, AutoGenerateColumns = true, Margin = new Thickness(2) };

        public RecvPayImportUC(BizMode _bizMode = BizMode.SALE)
        {
            m_bizMode = _bizMode == BizMode.BUY ? BizMode.BUY : BizMode.SALE;
            m_table = m_bizMode == BizMode.BUY ? "payment" : "receive";
            Title = m_bizMode == BizMode.BUY ? "지급 가져오기" : "수금 가져오기";
            Name = m_bizMode.ToString();
            // The key joins the type name with the mode, so the receive and payment screens keep
            // separate settings.
            m_cfgForm = GMod.GetUserConfig(GetType().Name + m_bizMode.ToString(), 1);
            m_dbObject = new RecvPayTable(GVar.Db);
            BuildView();
            Loaded += Window_Loaded;
            // Saves through the same config object that Window_Loaded hands to LoadedCommon.
            Closing += (s, e) => ClosingCommon(m_cfgForm);
        }

        private void BuildView()
        {
            var top = new WrapPanel { Margin = new Thickness(2) };
            top.Children.Add(btnImport);
            top.Children.Add(btnClose);
            top.Children.Add(new TextBlock { Text = "파일", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 2, 2, 2) });
            top.Children.Add(txtPath);
            top.Children.Add(btnFile);
            top.Children.Add(new TextBlock { Text = "시트", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 2, 2, 2) });
            top.Children.Add(cmbSheet);
            top.Children.Add(btnLoad);
            var help = new TextBlock
            {
                Margin = new Thickness(4),
                TextWrapping = TextWrapping.Wrap,
                Text = "시트 첫 줄의 열 제목: 일자, 거래처코드(또는 거래처명), 금액, 할인(선택), 비고(선택). 행마다 현금 "
                     + (m_bizMode == BizMode.BUY ? "지급" : "입금") + " 전표를 만듭니다.",
            };
            // Docks are set on the first three children and the grid is added last, so with
            // DockPanel's default LastChildFill it takes all remaining space.
            DockPanel.SetDock(top, Dock.Top);
            DockPanel.SetDock(help, Dock.Top);
            DockPanel.SetDock(txtInfo, Dock.Bottom);
            backPanel.Children.Add(top);
            backPanel.Children.Add(help);
            backPanel.Children.Add(txtInfo);
            backPanel.Children.Add(dataGridExcel);
            Content = backPanel;

            btnFile.Click += (s, e) => SelectFile();
            btnLoad.Click += (s, e) => LoadSheet();
            btnImport.Click += (s, e) => DataImport();
            btnClose.Click += (s, e) => Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the panel closes before the background is set.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_bizMode);
        }

        private void SelectFile()
        {
            var diag = new OpenFileDialog { DefaultExt = ".xls", Filter = "Excel file|*.xls;*.xlsx;*.xlsm" };
            if (diag.ShowDialog() != true)
            {
                return;
            }
            txtPath.Text = diag.FileName;
            // The path is shown and the old sheet list is cleared before the file is opened, so
            // after any failure below the list stays empty and LoadSheet refuses to run for lack
            // of a selected sheet.
            cmbSheet.Items.Clear();
            try
            {
                using (var conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();
                    // The Tables schema lists worksheets and named ranges by TABLE_NAME, e.g. 'My
                    // Sheet$'; splitting at '$' and dropping the quotes gives the label My Sheet,
                    // while the full name is kept as the key for the SELECT in LoadSheet.
                    DataTable schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                    if (schema == null)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04391, "");
                        return;
                    }
                    foreach (DataRow row in schema.Rows)
                    {
                        string table = row["TABLE_NAME"].ToString();
                        string sheet = table.Split('$')[0].Replace("'", "").Trim();
                        // Entries for the hidden FilterDatabase and Print_Titles names are
                        // skipped, so only real sheets are offered.
                        if (table.ToUpper().Contains("FILTERDATABASE") || table.ToUpper().Contains("PRINT_TITLES"))
                        {
                            continue;
                        }
                        cmbSheet.Items.Add(new System.Collections.Generic.KeyValuePair<string, string>(table, sheet));
                    }
                }
                // The first sheet is chosen and loaded at once, so picking a file is enough to
                // fill the grid.
                if (cmbSheet.Items.Count > 0)
                {
                    cmbSheet.SelectedIndex = 0;
                    LoadSheet();
                }
            }
            catch (InvalidOperationException)
            {
                // OleDbConnection raises InvalidOperationException when the provider is not
                // registered; that case goes to GVar.SetUpAccessDataBaseX64 without a message, and
                // any other error is shown as text.
                GVar.SetUpAccessDataBaseX64();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        private void LoadSheet()
        {
            // Stops when no file is chosen, when the file no longer exists on disk, or when no
            // sheet is selected.
            if (string.IsNullOrEmpty(txtPath.Text) || !File.Exists(txtPath.Text) || cmbSheet.SelectedValue == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392, "");
                return;
            }
            try
            {
                using (var conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();
                    // The bracketed name is the full TABLE_NAME from the schema, and the column
                    // names the adapter produces are the ones ImportRow looks up through Cell.
                    var adapter = new OleDbDataAdapter(new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue + "]", conn));
                    var dt = new DataTable();
                    adapter.Fill(dt);
                    // A sheet that already has a 결과 column, such as one saved from an earlier run,
                    // reuses it; adding it again would throw because DataTable column names must
                    // be unique.
                    if (!dt.Columns.Contains(ColResult))
                    {
                        dt.Columns.Add(ColResult, typeof(string));
                    }
                    // Assigned only after Fill succeeds, so a failed load leaves the previous
                    // table and grid as they were.
                    m_dtExcel = dt;
                }
                dataGridExcel.ItemsSource = m_dtExcel.DefaultView;
                txtInfo.Text = string.Format("{0:#,##0} 행", m_dtExcel.Rows.Count);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        private static string Cell(DataRow _row, string _column)
        {
            // A missing column reads as an empty string, and so does a DBNull cell; this is how
            // the optional 할인, 비고 and 거래처명 columns may be absent.
            return _row.Table.Columns.Contains(_column) ? _row[_column].ToString().Trim() : string.Empty;
        }

        /// <summary>거래처코드(코드1)로, 없으면 거래처명으로 거래처를 찾는다. 없으면 null.</summary>
        private static DataRow FindCustomer(string _code1, string _name)
        {
            string where;
            // The code column wins: the name is used only when the code cell is empty, and when
            // both are empty the lookup returns null, which ImportRow reports as 거래처 없음.
            if (_code1 != string.Empty)
            {
                where = "code1 = '" + _code1.Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            else if (_name != string.Empty)
            {
                where = "comp_name = '" + _name.Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            else
            {
                return null;
            }
            // Only customers with code above zero qualify, and LIMIT 1 with no ORDER BY returns
            // one of several matches, for example when two customers share a name.
            return GVar.Db.GetDataRow("SELECT code, ocode, charge_code FROM customers WHERE " + where + " AND code > 0 LIMIT 1");
        }

        /// <summary>행마다 현금 전표 한 장. 건너뛴 까닭이나 만든 전표 번호를 결과 열에 적는다.</summary>
        private void DataImport()
        {
            if (m_dtExcel == null || m_dtExcel.Rows.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392, "");
                return;
            }
            // The permission key is the type name alone, so both modes share one INPUT permission.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true))
            {
                return;
            }
            if (MsgBox.ShowYesNo(string.Format("{0:#,##0} 행을 가져오시겠습니까?", m_dtExcel.Rows.Count), Title, false) != MessageBoxResult.Yes)
            {
                return;
            }

            int done = 0;
            var progress = new ProgressDialog();
            // The progress dialog is sized to the row count and closed in finally, so an exception
            // from ImportRow still closes it; rows saved before the exception stay saved and keep
            // their results.
            progress.Show(Owner, Title, m_dtExcel.Rows.Count);
            try
            {
                // Every row is processed on each run, whatever result it holds from an earlier
                // run.
                foreach (DataRow excelRow in m_dtExcel.Rows)
                {
                    excelRow[ColResult] = ImportRow(excelRow);
                    if (excelRow[ColResult].ToString().StartsWith("완료"))
                    {
                        done++;
                    }
                    progress.Increase();
                }
            }
            finally
            {
                progress.Close();
            }
            txtInfo.Text = string.Format("{0:#,##0} 행 중 {1:#,##0} 건 가져옴", m_dtExcel.Rows.Count, done);
        }

        private string ImportRow(DataRow _excelRow)
        {
            DateTime dealdate;
            // The checks run in this order and the first one that fails names the result, so a row
            // with both a bad date and a bad amount reads 일자 없음.
            if (!DateTime.TryParse(Cell(_excelRow, "일자"), out dealdate))
            {
                return "일자 없음";
            }
            // The time part is dropped, so a cell holding today with a time counts as today, not a
            // future date; a date equal to the last closing date is rejected by the <= test.
            dealdate = dealdate.Date;
            if (dealdate <= GVar.ConfigDB.LastClosingDate)
            {
                return "마감일 이전";
            }
            if (dealdate > DateTime.Today)
            {
                return "미래 일자";
            }
            // Thousands separators are removed before conversion; the amount must be above zero
            // and the discount must not be negative.
            double amount = GMod.ConvertToDouble(Cell(_excelRow, "금액").Replace(",", ""));
            double dc = GMod.ConvertToDouble(Cell(_excelRow, "할인").Replace(",", ""));
            if (amount <= 0 || dc < 0)
            {
                return "금액 오류";
            }
            DataRow cust = FindCustomer(Cell(_excelRow, "거래처코드"), Cell(_excelRow, "거래처명"));
            if (cust == null)
            {
                return "거래처 없음";
            }

            // nidx = -1 returns no rows, only the table's schema, which GetNewRow needs; the same
            // table later goes to SetAccount.
            DataTable dtTemp = GVar.Db.GetDataTable("SELECT m.* FROM " + m_table + " AS m WHERE m.nidx = -1");
            if (dtTemp == null)
            {
                return "저장 실패";
            }
            DataRow row = m_dbObject.GetNewRow(dtTemp);
            // The total is the amount plus the discount: 10,000 received with a 500 discount gives
            // a total of 10,500.
            double total = amount + dc;
            row["ocode"] = GMod.ConvertToInt(cust["ocode"].ToString());
            row["dealdate"] = dealdate;
            row["ccode"] = GMod.ConvertToInt(cust["code"].ToString());
            row["gcode"] = 0;
            row["dealtype"] = 0;          // 현금
            row["amount"] = amount;
            row["dc"] = dc;
            row["total"] = total;
            row["usepoint"] = 0;
            row["savepoint"] = 0;
            row["charge_code"] = GMod.ConvertToInt(cust["charge_code"].ToString());
            row["remarks"] = Cell(_excelRow, "비고");
            // Marks the slip as created from an Excel import.
            row["input_type"] = (int)DataInputPath.EXCEL;
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;
            // 거래처 잔액은 InsertRow_Biz가 갱신한다.

            if (!m_dbObject.InsertRow_Biz(row, true, m_bizMode))
            {
                // On failure no account entry is made and the row reads 저장 실패.
                return "저장 실패";
            }
            // Runs only after the insert succeeded, as an ADDNEW save over the template table the
            // new row came from.
            m_dbObject.SetAccount(GVar.Db, dtTemp, m_bizMode, SaveMode.ADDNEW, -1, false, false);
            // The nidx read here is the value the row holds after InsertRow_Biz, giving for
            // example 완료 1234.
            return "완료 " + row["nidx"];
        }
    }
}
