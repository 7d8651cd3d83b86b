// 회계전표 가져오기: 메뉴 "회계전표 가져오기"(MainWindow.AccountingToolMenus mnuAcntBookImport)가 연다. 형제 RecvPayImportUC(수금/지급 가져오기)처럼
// 엑셀 파일의 시트를 읽어 그리드로 보여 주고, 같은 일자·전표번호의 행을 회계전표 한 장으로 만든다 — 자동 생성 화면들
// (AcntClosingUC, SaleTaxBatchManageUC)처럼 AccountBookCreate.CreateMaster(입력경로 엑셀) → 행마다 AddDetail.
// 시트의 열 (첫 줄이 제목): 일자, 전표번호, 구분(출금·입금·차변·대변 — 전표구분 코드의 이름 또는 번호 1~4), 계정코드, 금액,
// 적요(없어도 된다), 거래처코드(거래처의 코드1 = 회계거래처 account_cust.code, 없어도 된다; 행의 ac_ccode로 적는다).
// 전표 한 장이 모두 맞을 때만 만든다: 마감일 이전·미래 일자, 없는 계정·거래처, 0 이하 금액, 결차·결대(결산처리창 전용),
// 차변·대변 합계가 다른 전표는 건너뛰고 까닭을 결과 열에 적는다.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// The screen runs in three steps. SelectFile fills cmbSheet and loads the first sheet.
    /// LoadSheet reads the chosen sheet into m_dtExcel and binds the grid to it. DataImport groups
    /// those rows into slips, calls ImportSlip once per group and writes the returned text into
    /// every row of that group, so each row shows its slip's outcome.
    /// </summary>
    [DesignTimeVisible(false)]
    public class AcntBookImportUC : MdiChildCommon
    {
        /// <summary>
        /// Name of the column that receives each slip's outcome. LoadSheet adds it as a string
        /// column only when the sheet has no column with this title, so a sheet that already
        /// carries one keeps its old values until DataImport overwrites them.
        /// </summary>
        private const string ColResult = "결과";
        private const int SLIP_TYPE_CATEGORY = 20;     // code_dictionary: 전표구분 (AcntBookSaveUC의 구분 열)

        /// <summary>
        /// Per-user settings for this screen, fetched once in the constructor and handed to both
        /// LoadedCommon and ClosingCommon.
        /// </summary>
        private readonly IConfigManager m_cfgForm;
        /// <summary>
        /// Rows of the last sheet that loaded without error, and null until then. The grid is bound
        /// to its DefaultView, so result texts written by DataImport appear without rebinding.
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
        /// Columns are generated from whatever headers the sheet has, so the result column shows up
        /// at the far right.
        /// </summary>
        private readonly DataGrid dataGridExcel = new DataGrid { IsReadOnly = true, CanUserAddRows = false, AutoGenerateColumns = true, Margin = new Thickness(2) };

        public AcntBookImportUC()
        {
            Title = "회계전표 가져오기";
            // The settings are keyed by this class's name.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            BuildView();
            // Loaded may close the window again when LoadedCommon refuses, while Closing always
            // passes the same settings to ClosingCommon.
            Loaded += Window_Loaded;
            Closing += (s, e) => ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// Builds the whole layout in code and wires the buttons; nothing here touches the file or
        /// the database.
        /// </summary>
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
                Text = "시트 첫 줄의 열 제목: 일자, 전표번호, 구분(출금/입금/차변/대변), 계정코드, 금액, 적요(선택), 거래처코드(선택). "
                     + "같은 일자·전표번호의 행이 회계전표 한 장이 됩니다.",
            };
            // The docked parts are added first. The grid is the last child, and with DockPanel's
            // default LastChildFill it takes all remaining space, so it must stay last.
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
            // When the shared load step fails, the window closes at once and the background is
            // never set.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH);
        }

        private void SelectFile()
        {
            // Only Excel extensions are offered, and the chosen file is opened through OLE DB
            // rather than read directly.
            var diag = new OpenFileDialog { DefaultExt = ".xls", Filter = "Excel file|*.xls;*.xlsx;*.xlsm" };
            if (diag.ShowDialog() != true)
                return;
            txtPath.Text = diag.FileName;
            // The old sheet list is cleared before the new file is opened, so a failure below
            // leaves the list empty instead of showing sheets of the previous file.
            cmbSheet.Items.Clear();
            try
            {
                using (var conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();
                    // Each worksheet comes back as a table whose name ends with '$' and is wrapped
                    // in quotes when it has spaces. The raw name stays the key for the SELECT, and
                    // a cleaned name is shown: 'Sheet 1$' in quotes splits at '$' to 'Sheet 1, and
                    // dropping the quotes leaves Sheet 1.
                    DataTable schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                    if (schema == null)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04391, "");
                        return;
                    }
                    foreach (DataRow row in schema.Rows)
                    {
                        string table = row["TABLE_NAME"].ToString();
                        // Names containing FILTERDATABASE or PRINT_TITLES, compared in upper case,
                        // are Excel's built-in names for filter ranges and print titles rather
                        // than sheets, so they are left out.
                        if (table.ToUpper().Contains("FILTERDATABASE") || table.ToUpper().Contains("PRINT_TITLES"))
                            continue;
                        cmbSheet.Items.Add(new KeyValuePair<string, string>(table, table.Split('$')[0].Replace("'", "").Trim()));
                    }
                }
                // Selecting the first sheet and loading it right away means choosing a file is
                // enough to fill the grid.
                if (cmbSheet.Items.Count > 0)
                {
                    cmbSheet.SelectedIndex = 0;
                    LoadSheet();
                }
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from opening the connection goes to
                // GVar.SetUpAccessDataBaseX64 with no message shown; every other exception only
                // shows its message.
                GVar.SetUpAccessDataBaseX64();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        private void LoadSheet()
        {
            // Needs an existing file and a selected sheet. DataImport shows the same message when
            // there is nothing to import.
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
                    // The key still carries the '$' suffix and any quotes, which is how the sheet
                    // is named for OLE DB, and it sits inside square brackets.
                    var adapter = new OleDbDataAdapter(new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue + "]", conn));
                    var dt = new DataTable();
                    adapter.Fill(dt);
                    // The result column is added before the table is published, so DataImport can
                    // always write to it.
                    if (!dt.Columns.Contains(ColResult))
                        dt.Columns.Add(ColResult, typeof(string));
                    // Assigned only after Fill succeeds, so on an exception the previous table and
                    // grid stay as they were.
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
            // A missing column and a blank cell both give an empty string, because DBNull prints
            // as empty; this is how the optional memo and customer columns count as absent. The
            // text is trimmed so stray spaces do not break lookups or grouping.
            return _row.Table.Columns.Contains(_column) ? _row[_column].ToString().Trim() : string.Empty;
        }

        /// <summary>구분 칸: 전표구분 코드(code_dictionary 20)의 이름이나 번호. 출금·입금·차변·대변만 받는다.</summary>
        private static AccountBookType? SlipType(string _text)
        {
            // Text that parses as an integer is taken as the code itself; anything else is looked
            // up by name in the slip-type dictionary.
            int code;
            if (!int.TryParse(_text, out code))
            {
                // Single quotes are doubled so a name that contains one still forms a valid
                // DataTable.Select filter. If several entries share the name, the first one's code
                // wins.
                DataRow[] found = GMod.GetCodeDictionary(SLIP_TYPE_CATEGORY).Select("name = '" + _text.Replace("'", "''") + "'");
                if (found.Length == 0) return null;
                code = GMod.ConvertToInt(found[0]["code"]);
            }
            // Any code outside the span from PaymentVoucher to Credit yields null, which rejects
            // unknown numbers and the closing-entry kinds alike. ImportSlip turns null into a type
            // error for the row.
            if (code < (int)AccountBookType.PaymentVoucher || code > (int)AccountBookType.Credit) return null;
            return (AccountBookType)code;
        }

        private void DataImport()
        {
            // Stops here, before the rights check, when nothing is loaded or the sheet has no
            // rows.
            if (m_dtExcel == null || m_dtExcel.Rows.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392, "");
                return;
            }
            // Importing needs the same input right as the manual slip entry screen.
            if (!GVar.Auth.CheckAuth("AcntBookSaveUC", AuthorityType.INPUT, false, true))
                return;

            // Rows are grouped by the trimmed text of the date and slip-number cells, in order of
            // first appearance. The tab separator keeps date text ending in 1 with number 12 apart
            // from date text ending in 11 with number 2. Because text is compared, one date typed
            // in two formats makes two slips, and rows with both cells blank form a single group.
            var slips = m_dtExcel.Rows.Cast<DataRow>().GroupBy(r => Cell(r, "일자") + "\t" + Cell(r, "전표번호")).ToList();
            if (MsgBox.ShowYesNo(string.Format("{0:#,##0} 행, 전표 {1:#,##0} 장을 가져오시겠습니까?", m_dtExcel.Rows.Count, slips.Count), Title, false) != MessageBoxResult.Yes)
                return;

            int done = 0;
            var progress = new ProgressDialog();
            progress.Show(Owner, Title, slips.Count);
            try
            {
                // Each slip is checked and saved on its own, so an error in one does not stop the
                // rest.
                foreach (var slip in slips)
                {
                    string result = ImportSlip(slip.ToList());
                    foreach (DataRow r in slip)
                        r[ColResult] = result;
                    // Success is recognised only by the prefix that ImportSlip puts on its success
                    // text.
                    if (result.StartsWith("완료"))
                        done++;
                    progress.Increase();
                }
            }
            finally
            {
                // Closes the progress dialog even when an exception escapes ImportSlip; nothing in
                // this method catches it.
                progress.Close();
            }
            txtInfo.Text = string.Format("전표 {0:#,##0} 장 중 {1:#,##0} 장 가져옴", slips.Count, done);
        }

        /// <summary>
        /// Holds a checked row until every row of the slip has passed, so no master is created
        /// while any row of the slip is still unchecked.
        /// </summary>
        private class Line
        {
            public AccountBookType Type;
            public string Account;
            public double Amount;
            public string Brief;
            public string CustomerCode;
        }

        /// <summary>같은 일자·전표번호의 행들을 검사하고, 모두 맞으면 전표 한 장을 만든다. 결과 열에 적을 글을 돌려준다.</summary>
        private string ImportSlip(List<DataRow> _rows)
        {
            DateTime dealdate;
            // The date is read from the first row only. The other rows of the group have the same
            // cell text because the grouping key includes it.
            if (!DateTime.TryParse(Cell(_rows[0], "일자"), out dealdate))
                return "일자 없음";
            // The time part is dropped, so a date equal to the last closing date is rejected and
            // only later dates up to today pass.
            dealdate = dealdate.Date;
            if (dealdate <= GVar.ConfigDB.LastClosingDate)
                return "마감일 이전";
            if (dealdate > DateTime.Today)
                return "미래 일자";

            var lines = new List<Line>();
            // Rows are checked in sheet order, and the first failing row decides the message;
            // later rows of that slip are not examined.
            foreach (DataRow r in _rows)
            {
                AccountBookType? type = SlipType(Cell(r, "구분"));
                if (type == null)
                    return "구분 오류: " + Cell(r, "구분");
                string account = Cell(r, "계정코드");
                // An account counts as existing when AccountsTable.GetName returns a non-empty
                // name for the code.
                if (account == string.Empty || string.IsNullOrEmpty(AccountsTable.GetName(account, GVar.Db)))
                    return "계정 없음: " + account;
                // Thousands separators are removed before conversion, so the text 1,500 becomes
                // 1500. Zero and negative amounts are refused.
                double amount = GMod.ConvertToDouble(Cell(r, "금액").Replace(",", ""));
                if (amount <= 0)
                    return "금액 오류";
                string custCode = string.Empty;
                string code1 = Cell(r, "거래처코드");
                if (code1 != string.Empty)
                {
                    // The code is passed as a parameter and must match account_cust.code. The
                    // value read back from the table is what the line stores.
                    DataTable cust = GVar.Db.GetDataTable("SELECT code FROM account_cust WHERE code = @code1 LIMIT 1",
                        new[] { GVar.Db.CreateDbParameter("@code1", code1) });
                    if (cust == null || cust.Rows.Count == 0)
                        return "거래처 없음: " + code1;
                    custCode = cust.Rows[0]["code"].ToString();
                }
                lines.Add(new Line { Type = type.Value, Account = account, Amount = amount, Brief = Cell(r, "적요"), CustomerCode = custCode });
            }

            // 대체전표(차변·대변)는 차변 합계와 대변 합계가 같아야 한다.
            double debit = lines.Where(l => l.Type == AccountBookType.Debit).Sum(l => l.Amount);
            // Only debit and credit lines take part, so a slip made only of payment and receipt
            // lines has both sums 0 and passes. Rounding to six places absorbs double error: 0.1 +
            // 0.2 against 0.3 differs by about 5.6e-17, which rounds to zero.
            double credit = lines.Where(l => l.Type == AccountBookType.Credit).Sum(l => l.Amount);
            if (Math.Round(debit - credit, 6) != 0)
                return string.Format("차대 불일치 (차변 {0:#,##0.##}, 대변 {1:#,##0.##})", debit, credit);

            // A new creator is made per slip. AddDetail is given no master index, so its lines go
            // to the master this object just created.
            var acnt = new AccountBookCreate(GVar.Db);
            int midx = acnt.CreateMaster(dealdate, GVar.LoginUser.OfficeCode, DataInputPath.EXCEL, -1, "엑셀 가져오기");
            // A non-positive index means no master was created, and no line is added.
            if (midx <= 0)
                return "저장 실패";
            foreach (Line l in lines)
            {
                // When any line fails, DeleteMaster is called on the new master before returning,
                // and the remaining lines are not attempted.
                if (acnt.AddDetail(l.Type, l.Account, l.Amount, 0, l.Brief, l.CustomerCode) <= 0)
                {
                    acnt.DeleteMaster(midx);
                    return "저장 실패";
                }
            }
            // The new master index follows the prefix that DataImport counts as a success.
            return "완료 " + midx;
        }
    }
}
