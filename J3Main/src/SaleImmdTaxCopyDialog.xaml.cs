/*
 * Copies an existing tax invoice, a master row plus its detail lines, into a new invoice for a
 * chosen customer and write date. The caller passes the source rows, the mode and a customer name;
 * the dialog preselects the source customer and today's date. On OK, DoCopy reads the controls and
 * validates them, then DataCopyMain looks up the customer, inserts the master through
 * DataCopyMaster and the lines through DataCopyDetail inside one transaction. It exposes the new
 * master index and closes with a positive result; any failure discards pending changes on the
 * source detail table and keeps the dialog open.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;
using System.Data;
using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// SaleImmdTaxCopyDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleImmdTaxCopyDialog : Window
    {
        IConfigManager m_cfgForm;

        /// <summary>
        /// Source invoice; values are copied from these into new rows.
        /// </summary>
        System.Data.DataRow m_mastRow = null;
        System.Data.DataTable m_detTable = null;

        SaleTaxTable m_dbObject;

        /// <summary>
        /// Source customer code, 0 when the source row has none.
        /// </summary>
        int m_custCodeFrom;

        /// <summary>
        /// Target date and customer, preset from the source and overwritten from the controls in
        /// DoCopy.
        /// </summary>
        DateTime m_writeDate;
        int m_custCodeTo;
        string m_custNameTo;

        BizMode m_bizMode;
        /// <summary>
        /// midx of the inserted master after a successful copy, -1 after a failed one.
        /// </summary>
        public int NewMasterIndex { get; private set; }

        public SaleImmdTaxCopyDialog(System.Data.DataRow _mastRow, System.Data.DataTable _detTable,
                                    BizMode _bizMode, string _sCustName)
        {
            InitializeComponent();

            m_mastRow = _mastRow;
            m_detTable = _detTable;
            m_bizMode = _bizMode;

            // A DBNull customer code becomes 0, which InitControls treats as "no code".
            m_custCodeFrom = (_mastRow["ccode"] == System.DBNull.Value) ? 0 : (int)_mastRow["ccode"];
            m_custCodeTo = m_custCodeFrom;
            m_custNameTo = _sCustName;

            // 폼 설정 정보
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_dbObject = new SaleTaxTable(GVar.Db);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼 초기화
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            this.InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 폼 종료 공통 처리
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// On failure the dialog stays open and pending changes on the source detail table are
        /// rejected.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (DoCopy() == false)
            {
                m_detTable.RejectChanges();
                return;
            }
            DialogResult = true;
        }

        private bool InitControls()
        {
            this.dtpDate.ToDay();

            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            parms.BizMode = m_bizMode;
            parms.IsAllowAddNew = true;
            this.fbCustomer.Parms = parms;

            // With a known code, the finder gets code and name; otherwise only the name text is
            // shown.
            if (m_custCodeTo > 0)
            {
                this.fbCustomer.SetTextCode(m_custCodeTo, m_custNameTo);
            }
            else
            {
                this.fbCustomer.Text = m_custNameTo;
            }

            return true;
        }

        /// <summary>
        /// 입력 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            if (this.fbCustomer.Text == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04056, ""); // 업체를 입력하십시요.
                return false;
            }
            
            return true;
        }

        private bool DoCopy()
        {
            // Control values are captured before validation so later steps use a single snapshot.
            m_writeDate = this.dtpDate.DateTime;
            m_custCodeTo = this.fbCustomer.GetCodeToInt(0);
            m_custNameTo = this.fbCustomer.Text;

            if (IsValid() == false)
            {
                return false;
            }

            // 복사 생성
            NewMasterIndex = this.DataCopyMain();
            if (NewMasterIndex == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 본문을 추가함.
        /// </summary>
        /// <returns>성공: 추가된 DEAL의 인덱스, 실패 -1</returns>
        private int DataCopyMain()
        {
            // Stays null when the target has no customer code; DataCopyMaster receives it as
            // given.
            System.Data.DataRow custRow = null;
            // 거래처 쿼리 ///////////////////
            if (m_custCodeTo > 0)
            {
                System.Text.StringBuilder sql = new System.Text.StringBuilder();
                sql.Append("select c.telno, c.faxno, c.email, c.charge_code");
                sql.Append(" from customers c");
                sql.AppendFormat(" where c.code = {0}", m_custCodeTo);
                custRow = GVar.Db.GetDataRow(sql.ToString());
            }
            ////////////////////////////////

            // 마스터
            TableBase dbMst = new SaleTaxMstTable(GVar.Db, m_bizMode);
            // An empty table gives the new master row the master table's column layout.
            System.Data.DataTable t = GVar.Db.GetEmptyDataTable(dbMst.TableName);
            System.Data.DataRow row = dbMst.GetNewRow(t);

            // The master and its lines are written in one transaction, so a line that fails
            // rolls back the master and the lines inserted before it.
            System.Data.Common.DbTransaction trans = GVar.Db.BeginTransaction();
            int mastIndex;
            try
            {
                mastIndex = this.DataCopyMaster(dbMst, row, custRow);
                if (mastIndex == -1)
                {
                    trans.Rollback();
                    return -1;
                }

                // 본문
                TableBase dbDet = new SaleTaxDetTable(GVar.Db, m_bizMode);
                if (this.DataCopyDetail(mastIndex, row, dbDet) == false)
                {
                    trans.Rollback();
                    return -1;
                }
                trans.Commit();
            }
            catch
            {
                // The transaction is rolled back before the exception propagates to the caller.
                trans.Rollback();
                throw;
            }

            return mastIndex;
        }

        /// <summary>
        /// 마스터 정보를 추가함.
        /// </summary>
        /// <param name="_dbMst">데이터베이스</param>
        /// <param name="_dtRowMst">행</param>
        /// <returns>성공: 추가된 마스터의 인덱스, 실패 -1</returns>
        private int DataCopyMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _dtRowCust)
        {

            // The new master keeps the source office, which also scopes the number generation
            // below.
            _dtRowMst["ocode"] = m_mastRow["ocode"];
            if (m_bizMode == BizMode.SALE)
            {
                // Numbers restart per office and per year: the filter matches writedate values
                // starting with the four-digit year of the new write date.
                string whereCommon = " ocode = " + m_mastRow["ocode"].ToString();
                // 승인번호 생성
                whereCommon = whereCommon + " and writedate like '" + string.Format("{0:yyyy}", m_writeDate) + "%'";

                // Next six-character serial within that office and year.
                _dtRowMst["taxsn"] = this.m_dbObject.GetNextCode(whereCommon, "taxsn", 6).ToString();

                // The current highest book number; 0 means none yet, so the first book is "001".
                string jjjj = this.m_dbObject.GetMaxCode(whereCommon, "bookno1", 3).ToString();
                if (int.Parse(jjjj) == 0)
                { _dtRowMst["bookno1"] = "001"; }
                else
                { _dtRowMst["bookno1"] = jjjj; }

                // bookno2 is numbered within the chosen book; parsing to int compares the book
                // numerically.
                whereCommon = whereCommon + " and bookno1 = " + int.Parse(_dtRowMst["bookno1"].ToString());
                string ggggg = this.m_dbObject.GetNextCode(whereCommon, "bookno2", 3).ToString();
                // A next bookno2 longer than three characters means the book is full: e.g. with
                // book 004, a result of 1000 moves to book 005 and bookno2 restarts at 001.
                if (ggggg.Length > 3)
                {
                    _dtRowMst["bookno1"] = (int.Parse(_dtRowMst["bookno1"].ToString()) + 1).ToString().PadLeft(3, '0');
                    ggggg = "001";
                }
                _dtRowMst["bookno2"] = ggggg;


                // Issue time and electronic approval number are carried over only in SALE mode.
                _dtRowMst["issue_dttime"] = m_mastRow["issue_dttime"];
                _dtRowMst["etax_appv_no"] = m_mastRow["etax_appv_no"];
            }

            _dtRowMst["immd_yn"] = m_mastRow["immd_yn"];
            _dtRowMst["tax_type"] = m_mastRow["tax_type"];
            // Customer and write date come from the dialog; the remaining fields are copied from
            // the source.
            _dtRowMst["ccode"] = m_custCodeTo;
            _dtRowMst["writedate"] = m_writeDate;
            _dtRowMst["blank"] = m_mastRow["blank"];
            _dtRowMst["remarks"] = m_mastRow["remarks"];
            _dtRowMst["recved_yn"] = m_mastRow["recved_yn"];
            _dtRowMst["card_yn"] = m_mastRow["card_yn"];

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // 입력 체크
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                // The table's own message is preferred; a generic resource text is shown when it
                // is empty.
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985); // 유효하지 않은 입력값이 있습니다. 입력값을 확인해 주십시오.
                }
                return -1;
            }

            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            // midx is read from the row after InsertRow, so the insert is relied on to fill in the
            // new key.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 본문을 추가함.
        /// </summary>
        /// <param name="_mastIndex">마스터 인덱스</param>
        /// <param name="_dbDet">본문 데이터베이스</param>
        /// <returns></returns>
        private bool DataCopyDetail(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet)
        {
            // Empty table supplying the detail column layout for each new row.
            DataTable t = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

            // Only these eight columns come from the source lines; date, master link, sequence and
            // audit fields are set fresh.
            string[] copyColumns = new string[] { "pname", "pnorm", "unit", "qty", "price", "sup_amt", "vat", "remarks" };

            ProgressDialog pd = new ProgressDialog();
            pd.Show(this.Owner, Properties.Resources.Str04059, m_detTable.Rows.Count);

            // An empty source detail table inserts no lines and still returns true, leaving a
            // master with no lines.
            for (int i = 0; i < m_detTable.Rows.Count; i++)
            {
                DataRow row = _dbDet.GetNewRow(t);

                for (int j = 0; j < copyColumns.Length; j++)
                {
                    row[copyColumns[j]] = m_detTable.Rows[i][copyColumns[j]];
                }
                // Every line takes the new write date as its deal date.
                row["dealdate"] = m_writeDate;
                row["midx"] = _mastIndex;
                // Sequence numbers restart at 1 in source row order.
                row["seq"] = i + 1;

                row["data_creator"] = GVar.LoginUser.UserCode;
                row["data_updater"] = GVar.LoginUser.UserCode;

                // 입력 체크
                if (_dbDet.IsValidInput(SaveMode.ADDNEW, row) == false)
                {
                    // The progress dialog is closed before each return.
                    pd.Close();
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985); // 유효하지 않은 입력값이 있습니다. 입력값을 확인해 주십시오.
                    }

                    return false;
                }

                // The new master row is passed along with each line.
                if (_dbDet.InsertRow(row, _dtRowMst, true, false) == false)
                {
                    pd.Close();
                    return false;
                }

                pd.Increase();
            }
            pd.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000); // 본문 입력 완료

            return true;

        }

    }
}
