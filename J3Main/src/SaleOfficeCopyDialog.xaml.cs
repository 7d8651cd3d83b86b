/*
 * Copies a buy or sale document, meaning its master row and detail lines, into the opposite
 * business mode at an office linked to the source office and customer. The constructor fixes the
 * target mode and loads per-mode window settings. On load, GetLinkOCode resolves the target office
 * and customer through the ocustlink table, then the office, storehouse and rack combos are filled
 * in dependency order. On Copy, DoCopy reads the chosen values, IsValid checks authority, closing
 * date and customer, and DataCopyMain writes the new master and lines in one transaction while
 * counting each copy on the source lines. A caller reads NewMasterIndex after the dialog returns
 * true.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using DevEx = DevExpress.Xpf.Printing;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class SaleOfficeCopyDialog : Window
    {
        /// <summary>
        /// Settings key is the class name plus the source mode, so buy and sale copies keep
        /// separate window settings; it is handed to the common load and closing handlers.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Source master row; only its remarks are copied, and it is passed as the master when
        /// source lines are updated.
        /// </summary>
        private System.Data.DataRow         m_mastRow;
        private System.Data.DataTable       m_detTable;

        /// <summary>
        /// The target mode is always the opposite of the source; any mode other than BUY maps to
        /// BUY.
        /// </summary>
        private BizMode m_bizModeFrom;
        private BizMode m_bizModeTo;

        /// <summary>
        /// Deal date, storehouse and rack codes are read from the controls in DoCopy; office and
        /// customer codes and the customer name are set once by GetLinkOCode.
        /// </summary>
        private DateTime    m_dealDateTo;
        private int         m_officeCodeTo;
        private int         m_storehouseCodeTo;
        private int         m_custCodeTo;
        private string      m_custNameTo;
        private int         m_rackCodeTo;
        private int         m_rackcaseCodeTo;

        /// <summary>
        /// midx of the inserted master; set to -1 when the write fails, and left untouched when
        /// validation stops the copy.
        /// </summary>
        public int NewMasterIndex { get; private set; }

        /// <summary>
        /// Returns the linked office from GetLinkOCode, not the value selected in cmbOffice.
        /// </summary>
        public int ToOfficeCode { get { return m_officeCodeTo; } }

        public SaleOfficeCopyDialog(BizMode _bizMode, DataRow _mastRow, DataTable _detTable)
        {
            InitializeComponent();
            m_mastRow = _mastRow;
            m_detTable = _detTable;

            m_bizModeFrom = _bizMode;
            m_bizModeTo   = _bizMode == BizMode.BUY ? BizMode.SALE : BizMode.BUY;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
        }

        #region event

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// If the common load or InitControls fails, for example when no office link exists, the
        /// dialog closes before it can be used.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (!DoCopy())
            {
                // DataCopyMain rolls a failed copy back in the database and changes only a copy of
                // the source detail rows, so these rows hold no copy count or remarks from it.
                m_detTable.RejectChanges();
                return;
            }
            // Setting DialogResult closes the dialog and signals the caller that NewMasterIndex
            // holds the new master.
            base.DialogResult = true;
        }

        #endregion

        /// <summary>
        /// Order matters: storehouses are listed for cmbOffice.SelectedValue, racks for the
        /// storehouse and cases for the rack, and each int cast needs the previous combo to have a
        /// selection.
        /// </summary>
        private bool InitControls()
        {
            if (m_bizModeFrom == BizMode.BUY)
                this.Title = Properties.Resources.Str04242;

            // Returns before any control is filled when no link exists; GetLinkOCode has already
            // shown any message.
            if (GetLinkOCode(GVar.Db, m_bizModeFrom, (int)m_mastRow["ocode"], (int)m_mastRow["ccode"],
                out m_officeCodeTo, out m_custCodeTo, out m_custNameTo) == false)
                return false;

            this.dtpDate.DateTime = (DateTime)m_mastRow["dealdate"];

            // The office list is filtered by SALE when AddonOfficesDirector is on and by BUY
            // otherwise, with the linked office preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)BizMode.SALE), FillComboBoxUtil.TopItemType.NONE, this.m_officeCodeTo);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)BizMode.BUY), FillComboBoxUtil.TopItemType.NONE, this.m_officeCodeTo);
            }

            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)this.cmbOffice.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
            if (GVar.ConfigDB.AddonWms == true)
            {
                pnlRack.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(this.cmbRack, WmsRackTable.GetFillComboBoxData((int)this.cmbStoreHouses.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);

                pnlRackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(this.cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)this.cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
            }

            // The customer finder is limited to the target mode and office and preset with the
            // linked customer; the customer written to the copy is m_custCodeTo, and
            // fbCustomer.Code is only checked for emptiness in IsValid.
            var param = new CustomersFindWindow.Params("");
            param.BizMode = m_bizModeTo;
            param.Ocode = m_officeCodeTo;
            fbCustomer.Parms = param;

            this.fbCustomer.SetTextCode(m_custCodeTo, m_custNameTo);

            return true;
        }

        /// <summary>
        /// Two lookups. The first finds the target office from the link row for the source office
        /// and customer, whose customer is BOTH or the source mode. The second reads the reverse
        /// row, from target office back to source office, for a customer of BOTH or the target
        /// mode. Example: BUY, office 3 and customer 10 give ocode_to 7, and then the row with
        /// ocode_from 7 and ocode_to 3 gives the SALE customer.
        /// </summary>
        public static bool GetLinkOCode(Database _db, BizMode _bizModeFrom, int _fromOCode, int _fromCCode, out int _toOCode, out int _toCCode, out string _toCName)
        {
            _toOCode = 0;
            _toCCode = 0;
            _toCName = string.Empty;

            BizMode bizModeTo = _bizModeFrom == BizMode.BUY ? BizMode.SALE : BizMode.BUY;
            StringBuilder sbSQL = new StringBuilder();

            sbSQL.Append("SELECT f.ocode_to FROM ocustlink AS f");
            sbSQL.Append(" INNER JOIN customers AS c ON f.ccode = c.code");
            sbSQL.AppendFormat(" WHERE f.ocode_from = {0}", _fromOCode);
            sbSQL.AppendFormat(" AND f.ccode = {0}", _fromCCode);
            sbSQL.AppendFormat(" AND (c.biztype = {0} OR c.biztype = {1})", (int)BizMode.BOTH, (int)_bizModeFrom);
            object objOCode = _db.ExecuteScalarObject(sbSQL.ToString());
            // No link row: returns false without a message, so the caller just closes.
            if (objOCode == null)
                return false;

            _toOCode = (int)objOCode;

            sbSQL.Clear();
            sbSQL.Append("SELECT k.ccode, c.comp_name FROM ocustlink AS k");
            sbSQL.Append(" INNER JOIN customers AS c ON k.ccode = c.code");
            sbSQL.AppendFormat(" WHERE ocode_from = {0}", _toOCode);
            sbSQL.AppendFormat(" AND ocode_to = {0}", _fromOCode);
            sbSQL.AppendFormat(" AND (c.biztype = {0} OR c.biztype = {1})", (int)BizMode.BOTH, (int)bizModeTo);
            DataRow dr = _db.GetDataRow(sbSQL.ToString());
            if(dr == null)
            {
                // Here _toOCode is already set while _toCCode and _toCName keep their reset
                // values.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04236);
                return false;
            }

            _toCCode = (int)dr["ccode"];
            _toCName = dr["comp_name"].ToString();

            // The row's table is disposed once both values have been read out of it.
            dr.Table.Dispose();

            return true;
        }

        /// <summary>
        /// The checks run in order and the first failure stops validation; the authority check is
        /// for input in the target mode.
        /// </summary>
        private bool IsValid()
        {
            if (GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizModeTo.ToString(),
                    AuthorityType.INPUT, false, true, true) == false)
                return false;

            // The deal date must be strictly after the last closing date; a date equal to it is
            // rejected.
            if (m_dealDateTo.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04194, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                return false;
            }

            if (fbCustomer.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04110);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Control values are stored before IsValid because IsValid reads m_dealDateTo; without WMS
        /// the rack fields keep their defaults and are never written to lines.
        /// </summary>
        private bool DoCopy()
        {
            m_dealDateTo = this.dtpDate.DateTime;
            m_storehouseCodeTo = (int)this.cmbStoreHouses.SelectedValue;
            if (GVar.ConfigDB.AddonWms == true)
            {
                m_rackCodeTo = (int)this.cmbRack.SelectedValue;
                m_rackcaseCodeTo = (int)this.cmbRackCase.SelectedValue;
            }

            if (!IsValid())
                return false;

            // DataCopyMain reports failure as -1, which also ends up in NewMasterIndex.
            this.NewMasterIndex = DataCopyMain();
            if (this.NewMasterIndex == -1)
                return false;

            return true;
        }

        /// <summary>
        /// Reads the target customer's buy_ or sale_ price number and discount rate, aliased to
        /// common names for either mode; the lines take charge_code from this row.
        /// </summary>
        private int DataCopyMain()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select c.charge_code, c.vattype");
                
            if (m_bizModeTo == BizMode.BUY)
                sbSql.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate");
            else // m_bizMode == BizMode.SALE
                sbSql.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate");

            sbSql.Append(" from customers c");
            sbSql.AppendFormat(" where c.code = {0}", m_custCodeTo);

            DataRow dtRowCust = GVar.Db.GetDataRow(sbSql.ToString());

            // The master table object and its empty row are built for the target mode.
            TableBase dbMst = new SaleMstTable(GVar.Db, m_bizModeTo);

            DataTable dtTableMst    = GVar.Db.GetEmptyDataTable(dbMst.TableName);
            DataRow dtRowMst        = dbMst.GetNewRow(dtTableMst);

            // The master, the detail lines and the source lines' copy counts are written in one
            // transaction, so a failed line rolls back everything written before it. The source
            // lines are changed in a copy of the table, so a retry starts from them as they were.
            System.Data.Common.DbTransaction trans = GVar.Db.BeginTransaction();
            int mastIndex;
            try
            {
                mastIndex = DataCopyMasterMain(dbMst, dtRowMst, dtRowCust);
                if (mastIndex == -1)
                {
                    trans.Rollback();
                    return -1;
                }

                TableBase dbDet = new SaleDetTable(GVar.Db, m_bizModeTo);
            
                if (!DataCopyDetailMain(mastIndex, dtRowMst, dbDet, m_detTable.Copy(), dtRowCust))
                {
                    trans.Rollback();
                    return -1;
                }
                trans.Commit();
            }
            catch
            {
                trans.Rollback();
                // Rethrows after rolling back, so the exception still reaches the caller with
                // nothing committed.
                throw;
            }

            return mastIndex;
        }

        /// <summary>
        /// Fills the new master, validates it and inserts it, then reads midx back from the row, so
        /// it relies on InsertRow filling that column.
        /// </summary>
        private int DataCopyMasterMain(TableBase _dbMst, DataRow _dtRowMst, DataRow _dtRowCust)
        {
            if (!DataCopyMasterAssignDefault(_dtRowMst))
                return -1;

            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                // Shows the table's own message when it has one and a generic one otherwise.
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return -1;
            }

            if (_dbMst.InsertRow(_dtRowMst, true) == false) return -1;

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Dealing date, customer and office come from the target values and only remarks from the
        /// source; input_type marks the row as a basic copy, and creator and updater are both the
        /// current user.
        /// </summary>
        private bool DataCopyMasterAssignDefault(DataRow _dtRowMst)
        {
            _dtRowMst["dealdate"]       = m_dealDateTo;
            _dtRowMst["ccode"]          = m_custCodeTo;
            _dtRowMst["ocode"]          = m_officeCodeTo;
            _dtRowMst["input_type"]     = DataInputPath.BASIC_COPY;
            _dtRowMst["remarks"]        = m_mastRow["remarks"];
            _dtRowMst["data_creator"]   = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"]   = GVar.LoginUser.UserCode;

            return true;
        }

        /// <summary>
        /// Builds one target line per source line, in source order. After each insert, the source
        /// line's remarks and office_copy_count are changed in the passed table copy and written
        /// back through a source-mode table, with m_mastRow as its master.
        /// </summary>
        private bool DataCopyDetailMain(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, DataTable _dtTableSrcDet, DataRow _dtRowCust)
        {
            TableBase dbDetSrc  = new SaleDetTable(GVar.Db, m_bizModeFrom);

            DataTable dtTableDet    = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

            // Copied verbatim; remarks is among them and may be replaced below when the office
            // remark option is on.
            string[] cpyColNames    = { "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "box_qty", "bowl_qty", "pce_qty", "remarks"};

            ProgressDialog pgDlg = new ProgressDialog();
            // The progress range equals the line count, and each fully written line advances it by
            // one.
            pgDlg.Show(this.Owner, Properties.Resources.Str04059, _dtTableSrcDet.Rows.Count);

            // The target customer's charge code goes on every line, because charge_code is not in
            // the copied columns.
            int custChargeCode = (int)_dtRowCust["charge_code"];
            for (int i = 0; i < _dtTableSrcDet.Rows.Count; i++)
            {
                DataRow dtRowDet = _dbDet.GetNewRow(dtTableDet);

                //공통 필드
                for (int j = 0; j < cpyColNames.Length; j++)
                    dtRowDet[cpyColNames[j]] = _dtTableSrcDet.Rows[i][cpyColNames[j]];

                dtRowDet["midx"]            = _mastIndex;
                // seq restarts at 1 and follows source order, so three source lines become seq 1,
                // 2 and 3.
                dtRowDet["seq"]             = i + 1;
                dtRowDet["scode"]           = m_storehouseCodeTo;
                if (GVar.ConfigDB.AddonWms == true)
                {
                    dtRowDet["rcode"]       = m_rackCodeTo;
                    dtRowDet["rccode"]      = m_rackcaseCodeTo;
                }
                dtRowDet["charge_code"]     = custChargeCode;
                dtRowDet["input_type"]      = DataInputPath.BASIC_COPY;
                dtRowDet["data_creator"]    = GVar.LoginUser.UserCode;
                dtRowDet["data_updater"]    = GVar.LoginUser.UserCode;

                // 대리점 백업시에만 비고 적용,비고에 특정 문구 자동적용
                if (GVar.ConfigDB.OptSaleOfficeBigoYn)
                {
                    // With the option on, the copied remarks are replaced by a fixed text chosen
                    // by the target mode.
                    if (m_bizModeTo == BizMode.BUY)
                        dtRowDet["remarks"] = Properties.Resources.Str00018;
                    else
                        dtRowDet["remarks"] = Properties.Resources.Str04242;
                }

                if (m_bizModeTo == BizMode.SALE)
                {
                    // Only sale targets get cost_self, looked up by product code and the new
                    // master's office; both values are parsed from their string forms.
                    dtRowDet["cost_self"] = ((SaleDetTable)_dbDet).selectBuyprice(int.Parse(dtRowDet["pcode"].ToString()), int.Parse(_dtRowMst["ocode"].ToString()));
                }

                if (_dbDet.IsValidInput(SaveMode.ADDNEW, dtRowDet) == false)
                {
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    else
                        MessageBox.Show(Properties.Resources.Str03985);
                    // On a validation or insert failure the caller rolls back the master and the
                    // earlier lines. The progress dialog is not closed on these paths.
                    return false;
                }

                if (_dbDet.InsertRow(dtRowDet, _dtRowMst, true, false) == false)
                    return false;

                // The source line gets the opposite text to the one on the new line, and only when
                // that text is not already present, so repeated copies do not append it twice. An
                // empty remark becomes the text alone; "A" becomes "A/" followed by the text.
                if (GVar.ConfigDB.OptSaleOfficeBigoYn)
                {
                    string curRemark = _dtTableSrcDet.Rows[i]["remarks"].ToString();
                    bool exist = true;

                    if (this.m_bizModeTo == BizMode.BUY)
                    {
                        if (curRemark.Contains(Properties.Resources.Str04242))
                            exist = false;
                    }
                    else        // BizMode.SALE
                    {
                        if (curRemark.Contains(Properties.Resources.Str00018))
                            exist = false;
                    }

                    if (exist)
                    {
                        if (curRemark == string.Empty)
                        {
                            if (this.m_bizModeTo == BizMode.BUY)
                                curRemark = Properties.Resources.Str04242;
                            else
                                curRemark = Properties.Resources.Str00018;
                        }
                        else
                        {
                            if (this.m_bizModeTo == BizMode.BUY)
                                curRemark = curRemark + "/" + Properties.Resources.Str04242;
                            else
                                curRemark = curRemark + "/" + Properties.Resources.Str00018;
                        }
                        
                        _dtTableSrcDet.Rows[i]["remarks"] = curRemark;
                    }
                }

                // The copy count rises on every copy whether or not the option is on; the cast
                // needs a non-null count.
                _dtTableSrcDet.Rows[i]["office_copy_count"] = (int)_dtTableSrcDet.Rows[i]["office_copy_count"] + 1;
                // The source line is saved with the BASIC_OFFICE input path; a failure returns
                // false, and the caller then rolls back the whole copy.
                if (dbDetSrc.UpdateRow(_dtTableSrcDet.Rows[i], m_mastRow, true, DataInputPath.BASIC_OFFICE) == false)
                    return false;

                pgDlg.Increase();
            }

            pgDlg.Close();

            MjWpfForms.FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);

            return true;
        }

        /// <summary>
        /// A change with no removed item does not refill racks; InitControls fills them itself on
        /// first load. The handler does nothing without WMS.
        /// </summary>
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            if (GVar.ConfigDB.AddonWms == false)
                return;
            SetRackCom();
        }
        /// <summary>
        /// Refills racks for the new storehouse, then always refreshes cases so they follow the new
        /// rack selection.
        /// </summary>
        private void SetRackCom()
        {
            if (this.cmbStoreHouses.SelectedValue != null)
                FillComboBoxUtil.Fill(this.cmbRack, WmsRackTable.GetFillComboBoxData((int)this.cmbStoreHouses.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);

            SetRackCaseCom();
        }
        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            if (GVar.ConfigDB.AddonWms == false)
                return;
            SetRackCaseCom();
        }
        /// <summary>
        /// With no rack selected, the case list is left as it was.
        /// </summary>
        private void SetRackCaseCom()
        {
            if (this.cmbRack.SelectedValue != null)
                FillComboBoxUtil.Fill(this.cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)this.cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
        }
    }
}
