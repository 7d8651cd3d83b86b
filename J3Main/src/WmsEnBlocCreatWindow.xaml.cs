/*
 * Lets the user create racks and their rack cases in bulk, and wipe them all. Clicking create
 * reads six numeric text boxes and turns the first two into a range of rack numbers. It then
 * queries wms_rack for names already present and asks whether to skip those. Next it builds one
 * multi-row INSERT for all new racks and batched INSERTs of 500 rows for their cases, each case
 * row pointing at its rack's code. The three member lists are cleared and refilled on every create
 * click, so they hold only the last run. Delete-all asks twice, then empties the stock tables, the
 * rack cases and the racks, in that order.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for WmsEnBlocCreatWindow.xaml
    /// </summary>
    public partial class WmsEnBlocCreatWindow : Window
    {
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// Unpadded input rack numbers (such as "7") whose name already exists in wms_rack, either
        /// as typed or zero-padded to three digits ("007"); these are skipped when inserting.
        /// </summary>
        private System.Collections.Generic.List<string> mListOverLapRackName = new List<string>();
        /// <summary>
        /// Value tuples for the wms_rack INSERT, one per new rack, for example "(120, 3, '007',
        /// NOW())".
        /// </summary>
        private System.Collections.Generic.List<string> mListInsertRackBody = new List<string>();
        /// <summary>
        /// Value tuples for the wms_rack_case INSERT, one per case of every new rack.
        /// </summary>
        private System.Collections.Generic.List<string> mListInsertRackCaseBody = new List<string>();

        public WmsEnBlocCreatWindow()
        {
            InitializeComponent();

            // The form configuration is loaded first because the grid configuration is looked up
            // by the form configuration's ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the storehouse combo with the storehouses of the logged-in user's office and
            // no extra top item; its selected value becomes the scode of each new rack.
            FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.NONE);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// A and B bound the rack numbers, Start1..Start2 bound the first part of each case name
        /// and End1..End2 the second part; all bounds are inclusive.
        /// </summary>
        private void btnCreated_Click(object sender, RoutedEventArgs e)
        {
            string sRackA = TextBoxRack1.Text;
            string sRackB = TextBoxRack2.Text;
            string sRackCaseStart1 = TextBoxRackCaseStart1.Text;
            string sRackCaseStart2 = TextBoxRackCaseStart2.Text;
            string sRackCaseEnd1 = TextBoxRackCaseEnd1.Text;
            string sRackCaseEnd2 = TextBoxRackCaseEnd2.Text;

            int iResultA;
            bool aiParseA = Int32.TryParse(sRackA, out iResultA);

            int iResultB;
            bool aiParseB = Int32.TryParse(sRackB, out iResultB);

            int iResultRackCaseStart1;
            bool aiParseRackCaseStart1 = Int32.TryParse(sRackCaseStart1, out iResultRackCaseStart1);

            int iResultRackCaseStart2;
            bool aiParseRackCaseStart2 = Int32.TryParse(sRackCaseStart2, out iResultRackCaseStart2);

            int iResultRackCaseEnd1;
            bool aiParseRackCaseEnd1 = Int32.TryParse(sRackCaseEnd1, out iResultRackCaseEnd1);

            int iResultRackCaseEnd2;
            bool aiParseRackCaseEnd2 = Int32.TryParse(sRackCaseEnd2, out iResultRackCaseEnd2);

            int RackA = 0;
            int RackB = 0;
            int RackCaseStart1 = 0;
            int RackCaseStart2 = 0;
            int RackCaseEnd1 = 0;
            int RackCaseEnd2 = 0;

            List<string> ListInputRackName = new List<string>();

            string sSql = "";
            string sRackIn = "";
            string sRackInBase = "";

            // Each field is checked in turn; the first one that is not an integer shows an error
            // and returns before anything touches the database.
            if (aiParseA == false)
            {
                MjLib.MsgBox.ShowError("A에는 숫자만 입력해주세요.", "");
                return;
            }
            else
            {
                RackA = Int32.Parse(sRackA);
            }

            if (aiParseB == false)
            {
                MjLib.MsgBox.ShowError("B에는 숫자만 입력해주세요.", "");
                return;
            }
            else
            {
                RackB = Int32.Parse(sRackB);
            }

            if (aiParseRackCaseStart1 == false)
            {
                MjLib.MsgBox.ShowError("숫자만 입력해주세요.", "");
                return;
            }
            else
            {
                RackCaseStart1 = Int32.Parse(sRackCaseStart1);
            }

            if (aiParseRackCaseStart2 == false)
            {
                MjLib.MsgBox.ShowError("숫자만 입력해주세요.", "");
                return;
            }
            else
            {
                RackCaseStart2 = Int32.Parse(sRackCaseStart2);
            }

            if (aiParseRackCaseEnd1 == false)
            {
                MjLib.MsgBox.ShowError("숫자만 입력해주세요.", "");
                return;
            }
            else
            {
                RackCaseEnd1 = Int32.Parse(sRackCaseEnd1);
            }

            if (aiParseRackCaseEnd2 == false)
            {
                MjLib.MsgBox.ShowError("숫자만 입력해주세요.", "");
                return;
            }
            else
            {
                RackCaseEnd2 = Int32.Parse(sRackCaseEnd2);
            }

            // A=5, B=7 gives "5", "6", "7"; if A is greater than B the list stays empty.
            for (int i = RackA; i <= RackB; i++)
            {
                ListInputRackName.Add(i.ToString());
            }

            // Builds the IN list, for example "(5, 6, 7)".
            sRackInBase = String.Format("({0})", string.Join(", ", ListInputRackName));

            sSql = "SELECT name FROM wms_rack";
            sSql += " WHERE";
            sSql += " NAME IN " + sRackInBase;

            DataTable dtRack = GVar.Db.GetDataTable(sSql);

            mListOverLapRackName.Clear();

            // A row marks an input as a duplicate if its name equals the input as typed or padded
            // to three digits, so both "7" and "007" in the table mark input 7; each input is
            // recorded only once.
            for (int i = 0; i < dtRack.Rows.Count; i++)
            {
                DataRow drRack = dtRack.Rows[i];
                for (int j = 0; j < ListInputRackName.Count; j++)
                {
                    string sPaddedName = String.Format("{0:D3}", int.Parse(ListInputRackName[j]));
                    if ((drRack["name"].ToString().Equals(ListInputRackName[j]) || drRack["name"].ToString().Equals(sPaddedName))
                        && !mListOverLapRackName.Contains(ListInputRackName[j]))
                    {
                        mListOverLapRackName.Add(ListInputRackName[j]);
                    }
                }
            }


            // Answering No returns with nothing inserted; Yes carries on with only the
            // non-duplicate numbers.
            if (mListOverLapRackName.Count > 0)
            {
                if (MjLib.MsgBox.ShowYesNo(string.Format("중복되는 렉명이 있습니다.\n계속 진행하시겠습니까?\n(중복되는 렉명은 제외하고 진행합니다.)\n중복 렉명 : {0}", string.Join(", ", mListOverLapRackName))) == MessageBoxResult.No)
                {
                    return;
                }
            }

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();

            

            progress.Show(this.Owner, "렉 생성 중입니다.", dtRack.Rows.Count - mListOverLapRackName.Count);

            mListInsertRackBody.Clear();
            mListInsertRackCaseBody.Clear();

            // Codes are fetched once and then incremented locally, one per inserted rack and one
            // per inserted case.
            int nInsertRackCode = GVar.Db.GetNextSeq("wms_rack", "code");
            int nInsertRackCaseCode = GVar.Db.GetNextSeq("wms_rack_case", "code");

            sSql = "INSERT INTO wms_rack (code, scode, NAME, data_created) VALUES ";
            string sInputRackWork;
            string sInputRackCaseWork;

            for (int i = 0; i < ListInputRackName.Count; i++)
            {
                sInputRackWork = "";
                sInputRackCaseWork = "";
                if (!mListOverLapRackName.Contains(ListInputRackName[i]))
                {
                    // Rack names are zero-padded to three digits, so 7 becomes "007".
                    string RackName = String.Format("{0:D3}", int.Parse(ListInputRackName[i]));
                    sInputRackWork = String.Format("({0}, {1}, '{2}', NOW())", nInsertRackCode, cmbStoreHouses.SelectedValue.ToString(), RackName);
                    mListInsertRackBody.Add(sInputRackWork);
                    // Every rack gets the full grid of cases. For example, Start1=1, Start2=2,
                    // End1=1, End2=3 gives 01-001, 01-002, 01-003, 02-001, 02-002 and 02-003,
                    // which is six cases. Each case has its rcode set to the current rack's code
                    // before that code is incremented.
                    for (int j = RackCaseStart1; j <= RackCaseStart2; j++)
                    {
                        for (int k = RackCaseEnd1; k <= RackCaseEnd2; k++)
                        {
                            string RackCaseName = String.Format("{0:D2}-{1:D3}", j, k);
                            sInputRackCaseWork = String.Format("({0}, {1}, '{2}', NOW())", nInsertRackCaseCode, nInsertRackCode, RackCaseName);
                            mListInsertRackCaseBody.Add(sInputRackCaseWork);
                            nInsertRackCaseCode++;
                        }
                    }

                    nInsertRackCode++;
                    // The progress bar advances once per inserted rack, not once per case.
                    progress.Increase();
                }
                
            }

            // All rack rows go in a single statement, which runs before any case insert, so the
            // racks whose codes the case rows reference are already added.
            sRackIn = sSql + string.Join(", ", mListInsertRackBody);

            GVar.Db.ExecuteNonQuery(sRackIn);

            progress.Close();

            sSql = "INSERT INTO wms_rack_case (CODE, rcode, NAME, data_created) VALUES ";
            int chunkSize = 500;
            // Ceiling division: 1201 case rows give (1201 + 499) / 500 = 3 chunks of 500, 500 and
            // 201 rows.
            int totalChunks = (mListInsertRackCaseBody.Count + chunkSize - 1) / chunkSize;

            progress.Show(this.Owner, "렉케이스 생성 중입니다.", totalChunks);

            // Each chunk becomes its own INSERT statement and advances the progress bar by one.
            for (int i = 0; i < mListInsertRackCaseBody.Count; i += chunkSize)
            {
                List<string> chunk = mListInsertRackCaseBody.Skip(i).Take(chunkSize).ToList();
                sRackIn = sSql + string.Join(", ", chunk);

                GVar.Db.ExecuteNonQuery(sRackIn);
                progress.Increase();
            }

            progress.Close();

            MjWpfForms.FloatMsg.Show("렉, 렉케이스 생성이 완료되었습니다.");
        }

        private void CreatedData()
        {

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }


        private void btnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            string sQuery = "";
            // Two Yes answers are required; a No at either prompt deletes nothing.
            if (MjLib.MsgBox.ShowYesNo("등록된 렉, 렉케이스를 전체 삭제하시겠습니까?\n삭제된 자료는 복구되지 않습니다.\n*삭제항목\n1. 현재고, 재고실사, 재고조정 \n2. 렉, 렉케이스") == MessageBoxResult.Yes)
            {
                if (MjLib.MsgBox.ShowYesNo("삭제된 자료는 복구되지 않습니다.\n전체 삭제하시곘습니까?") == MessageBoxResult.Yes)
                {
                    MjWpfForms.WaitDialog waitDialog1 = new MjWpfForms.WaitDialog(this.Owner, "재고실사 삭제 중 입니다.");
                    // Stock check, stock edit and current stock are emptied first, then rack
                    // cases, then racks, so case rows, whose rcode holds a rack code, are gone
                    // before their racks. Each step shows its own wait dialog, which is closed
                    // once the statement returns.
                    sQuery = "DELETE FROM stock_check";
                    GVar.Db.ExecuteNonQuery(sQuery);
                    waitDialog1.Close();

                    MjWpfForms.WaitDialog waitDialog2 = new MjWpfForms.WaitDialog(this.Owner, "재고조정 삭제 중 입니다.");
                    sQuery = "DELETE FROM stock_edit";
                    GVar.Db.ExecuteNonQuery(sQuery);
                    waitDialog2.Close();

                    MjWpfForms.WaitDialog waitDialog3 = new MjWpfForms.WaitDialog(this.Owner, "현재고 삭제 중 입니다.");
                    sQuery = "DELETE FROM stock_current";
                    GVar.Db.ExecuteNonQuery(sQuery);
                    waitDialog3.Close();

                    MjWpfForms.WaitDialog waitDialog4 = new MjWpfForms.WaitDialog(this.Owner, "렉케이스 삭제 중 입니다.");
                    // Rows with code 0 are kept in both rack tables.
                    sQuery = "DELETE FROM wms_rack_case where code <> 0";
                    GVar.Db.ExecuteNonQuery(sQuery);
                    waitDialog4.Close();

                    MjWpfForms.WaitDialog waitDialog5 = new MjWpfForms.WaitDialog(this.Owner, "렉 삭제 중 입니다.");
                    sQuery = "DELETE FROM wms_rack where code <> 0";
                    GVar.Db.ExecuteNonQuery(sQuery);
                    waitDialog5.Close();

                    MjWpfForms.FloatMsg.Show("삭제가 완료되었습니다.");
                }
            }
        }
    }
}
