/*
 * Adds the customer screen's copy, import, shop-sync and image-upload actions, plus a grid cell
 * handler and a right-click handler. Copying clones each selected customer and its contacts into
 * another office. Importing pulls the full customer list through m_modmdeq into the staging table
 * m_dtImport and saves it through m_dbObject. MakeDataTable must run first, then InsertDataTable,
 * then DataImport once as a check and again to write. Shop sync reads the User table through
 * GVar.Db_Brinelix and tracks each result in the hpfsync column. Image upload adds helper columns
 * to m_dtTable for the run, collects failures in m_dtTable_Err and removes the columns again
 * afterwards.
 */
#region USING 선언
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.BaseClasses;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
#endregion

namespace J3Main
{
    /// <summary>
    /// CustomerManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersManageUC : J3Main.MdiChildCommon
    {
        #region 이벤트 처리기

        #region [*컨트롤*] 버튼 

        /// <summary>
        /// Copies every selected grid customer into the office and scode chosen in
        /// CustomersCopyWindow. Each source row is reloaded from the database, reshaped into a new
        /// record and inserted. Its contact rows are then inserted under the new customer code. If
        /// a load or a customer insert fails, the whole handler returns at once. Customers copied
        /// before that point stay in the database.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Stops silently unless the user has INPUT authority for this screen's type name.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
                return;

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_COPY_SELECT, GMod.GetApplicationProductName());
                return;
            }
           
            int iOCode;
            int iSCode;
            // The dialog gets the form's m_cfgForm. m_iOcode and m_iScode are read only after it
            // returns true and the user confirms the copy.
            CustomersCopyWindow cpy = new CustomersCopyWindow(m_cfgForm);
            cpy.Owner = this.Owner;
            if (cpy.ShowDialog() == true)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.MSG_COPY_YN, Properties.Resources.Str00014) == MessageBoxResult.No) return;
                iOCode = cpy.m_iOcode;
                iSCode = cpy.m_iScode;
              
                foreach (object oRow in dataGrid1.SelectedItems)
                {
                    // Each selected grid item is a DataRowView, and its code is the key for both
                    // loads below.
                    DataRow row = ((DataRowView)oRow).Row;

                    CustomersTable Customer = new CustomersTable(GVar.Db);
                    DataTable tbl;
                    CustomerContactTable ccTable = new CustomerContactTable(GVar.Db);

                    // Loads the full customer row and its contacts by the source code. A false
                    // from either load ends the loop, so the remaining selected rows are not
                    // copied.
                    if (Customer.LoadDataTable(out tbl, row["code"].ToString()) == false) return;
                    DataTable CustomerContact;
                    if (ccTable.LoadDataTable(out CustomerContact, row["code"].ToString(), "-1") == false) return;

                    // The loaded row is reused as the new record. Clearing code and code1 lets the
                    // insert assign fresh keys, and the audit columns are stamped with the current
                    // user and time.
                    tbl.Rows[0]["ocode"] = iOCode;
                    tbl.Rows[0]["code"] = DBNull.Value;
                    tbl.Rows[0]["code1"] = DBNull.Value;
                    tbl.Rows[0]["data_created"] = DateTime.Now;
                    tbl.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                    tbl.Rows[0]["data_updated"] = DateTime.Now;
                    tbl.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                  
                    // Current and beginning balances and points are zeroed, so the copy starts
                    // with no arrears, receivables or points.
                    tbl.Rows[0]["cur_arrear"] = 0;
                    tbl.Rows[0]["cur_recvbl"] = 0;
                    tbl.Rows[0]["cur_pt"] = 0;
                    tbl.Rows[0]["begin_arrear"] = 0;
                    tbl.Rows[0]["begin_recvbl"] = 0;
                    tbl.Rows[0]["begin_pt"] = 0;
                    tbl.Rows[0]["scode"] = iSCode;
                    // Bank-link fields are written only when AddonCMSLink is on. The copy gets a
                    // fixed bank code and blank account details.
                    if (GVar.ConfigDB.AddonCMSLink == true)
                    {
                        tbl.Rows[0]["cms_bankcode"] = "003";
                        tbl.Rows[0]["cms_acntnumber"] = string.Empty;
                        tbl.Rows[0]["cms_accountholder"] = string.Empty;
                        tbl.Rows[0]["cms_bank_remarks"] = string.Empty;                      
                    }
                    // Smartphone and quick-order access are switched off and their ids cleared, so
                    // the copy does not reuse the source customer's login credentials.
                    tbl.Rows[0]["usesmartphone"] = 0;
                    tbl.Rows[0]["login_id"] = string.Empty;
                    tbl.Rows[0]["login_passwd"] = DBNull.Value;
                    tbl.Rows[0]["usequickorder"] = 0;
                    tbl.Rows[0]["quickorder_id"] = string.Empty;
                    tbl.Rows[0]["quickorder_passwd"] = DBNull.Value;
                    
                    // After the insert, the new customer's code is read back from the same row and
                    // used as ccode for each copied contact.
                    if (m_dbObject.InsertRow(tbl.Rows[0],true) == false)
                        return;
                    string strCcode = tbl.Rows[0]["code"].ToString();

                    // Contact inserts ignore the result of ccTable.InsertRow, so a failed contact
                    // does not stop the remaining contacts or customers from being copied.
                    if (CustomerContact != null && CustomerContact.Rows.Count > 0)
                    {
                        foreach (DataRow r in CustomerContact.Rows)
                        {
                            r["ccode"] = strCcode;
                            r["data_created"] = DateTime.Now;
                            r["data_creator"] = GVar.LoginUser.UserCode;
                            r["data_updated"] = DateTime.Now;
                            r["data_updater"] = GVar.LoginUser.UserCode;

                            ccTable.InsertRow(r,false);
                        }
                    }
                }
                // The grid is refreshed by clicking btnQuery only when the target office equals
                // the office selected in cmbOffice.
                if (GMod.ConvertToInt(cmbOffice.SelectedValue) == iOCode)
                {
                    ControlsUtil.PerformClick(btnQuery);
                }
            }
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
        }

        /// <summary>
        /// 통합정보시스템에 저장된 모든 거래처 가져오기 버튼 클릭 이벤트.
        /// </summary>
        private void btnRenlevikCustMatch_Click(object sender, RoutedEventArgs e)
        {
            // Runs the full import after confirmation. It gets stored credentials, obtains an
            // access token, then fetches the customer list into m_modmdeq.custlist. The rows are
            // staged with MakeDataTable and InsertDataTable. A validation pass follows, and then
            // the writing pass. A null credential row, a failed token or fetch, or a null custlist
            // ends the handler without any message here.
            if (MsgBox.ShowYesNo("통합정보시스템에 저장된 거래처를 모두 가져오는 기능입니다.\r\n계속 진행하시겠습니까?") == MessageBoxResult.No)
                return;

            // Column 0 of the returned row is passed as the id and column 1 as the password.
            DataRow row = m_modmdeq.ObtainIdandPw();
            
            if (row != null && m_modmdeq.ObtainAccessToken(row[0].ToString(), row[1].ToString(), false) == true)
            {
                if (m_modmdeq.ObtainbcncAll() == true && m_modmdeq.custlist != null)
                {
                    if (MakeDataTable() == false) return;
                    if (InsertDataTable() == false) return;
                
                    // The check pass writes nothing. If any row fails validation, the user decides
                    // whether to continue. Answering anything but Yes restores the cursor and
                    // stops before the write pass.
                    if (DataImport(true) == false)
                    {
                        if (MsgBox.ShowYesNo(Properties.Resources.Str05112) != MessageBoxResult.Yes)
                        {
                            this.Cursor = Cursors.Arrow;
                            return;
                        }
                    }
                    DataImport(false);
                }
            }
        }

        /// <summary>
        /// Builds m_dtImport with the schema of customers, loaded with key "-1", and adds one blank
        /// row per item in custlist. InsertDataTable relies on row i lining up with item i. If the
        /// load fails it returns false.
        /// </summary>
        private bool MakeDataTable()
        {
            if (m_dbObject.LoadDataTable(out m_dtImport, "-1") == true)
            {
                // With three fetched items this adds three blank rows at indexes 0 to 2. An empty
                // custlist leaves the table empty, so the later loops run zero times.
                for (int i = 0; i < m_modmdeq.custlist.Items.Count; i++)
                    m_dbObject.GetNewRow(m_dtImport);
            }
            else
                return false;
            return true;
        }
        /// <summary>
        /// Fills row i from custlist item i. When a customer with the same comp_name exists, its
        /// values are copied in first and AcceptChanges is called, so ChangedAssign marks only the
        /// fields that differ. comp_alias is set from companyName only for a new customer.
        /// </summary>
        private bool InsertDataTable()
        {
            bool bExist = true;
            for (int i = 0; i < m_modmdeq.custlist.Items.Count; i++)
            {
                DataRow iRow = m_dtImport.Rows[i];
                // 기본 거래처 정보
                DataRow iRowData = null;
                // Looks up an existing customer whose comp_name equals the fetched companyName. If
                // none is found, iRowData stays null and the row is treated as new.
                m_dbObject.LoadDataRow(out iRowData, m_modmdeq.custlist.Items[i].companyName, "comp_name");

                bExist = true;
                if (iRowData == null) bExist = false;
                if (bExist == true)
                {
                    // The cloned values include the existing customer's code and alias. Because
                    // comp_alias is not reassigned for an existing customer, DataImport later
                    // finds that same record through its stored alias.
                    iRow.ItemArray = iRowData.ItemArray.Clone() as object[];
                    iRow.AcceptChanges();
                }
                // Fetched fields are written with ChangedAssign even for existing customers. An
                // unchanged comp_name is written again with its current value.
                TableBase.ChangedAssign(iRow, "comp_name", m_modmdeq.custlist.Items[i].companyName);
                if (bExist == false)
                    TableBase.ChangedAssign(iRow, "comp_alias", m_modmdeq.custlist.Items[i].companyName);
                TableBase.ChangedAssign(iRow, "ceo_name", m_modmdeq.custlist.Items[i].bossName);
                TableBase.ChangedAssign(iRow, "addr_m", m_modmdeq.custlist.Items[i].entpAddr1);
                TableBase.ChangedAssign(iRow, "addr_d", m_modmdeq.custlist.Items[i].entpAddr2);
                TableBase.ChangedAssign(iRow, "comp_sn", m_modmdeq.custlist.Items[i].taxNo);
                TableBase.ChangedAssign(iRow, "bcnccode", m_modmdeq.custlist.Items[i].bcncCode);
                TableBase.ChangedAssign(iRow, "bcnccobdetailname", m_modmdeq.custlist.Items[i].bcncCobDetailName);
                TableBase.ChangedAssign(iRow, "bcnccobflagcodenm", m_modmdeq.custlist.Items[i].bcncCobFlagCodeNm);
            }
            return true;
        }

        /// <summary>
        /// Walks every staged row and matches it to a saved customer by comp_alias. A matched row
        /// takes the saved record's keys and account codes and is validated as an EDIT or updated.
        /// An unmatched row gets default account codes and is validated as ADDNEW or inserted. With
        /// bCheckOnly true nothing is written, and the result says whether every row passed
        /// IsValidInput. With bCheckOnly false, the first failed update or insert returns false,
        /// leaving the earlier rows saved. Any exception is passed to GMod.ExceptionCommon and
        /// yields false.
        /// </summary>
        private bool DataImport(bool bCheckOnly)
        {
            try
            {
                int iRecordsAffected = 0;
                int orgRowCount = m_dtImport.Rows.Count;

                string strField;
                bool bValidInput = true;

                ProgressDialog dlg = new ProgressDialog();

                if (bCheckOnly == false)
                {
                    // The overwrite warning is shown only when at least one customer belongs to
                    // the login office or is shared. Declining returns true without writing
                    // anything, and the caller does not use that result.
                    if (GVar.Db.GetRowCount("customers", "ocode = " + GVar.LoginUser.OfficeCode + " OR custshare = True", false)>0)
                    {
                        if (MsgBox.ShowYesNo(Properties.Resources.Str05171 + "\n\n" + "중복 거래처엔 통합정보시스템의 정보가 덮어씌워집니다. 가져오기 하시겠습니까?") != MessageBoxResult.Yes)
                        {
                            this.Cursor = Cursors.Arrow;
                            return true;
                        }
                    }
                    // Both passes show a progress dialog sized to the number of staged rows, each
                    // with its own caption.
                    dlg.Show(this.Owner, Properties.Resources.Str05170, orgRowCount);
                }

                else
                    dlg.Show(this.Owner, Properties.Resources.Str05173, orgRowCount);

                foreach (DataRow iRow in m_dtImport.Rows)
                {
                    strField = "comp_alias";
                    // The INNER JOIN requires a customer_begin_balance row. A customer without one
                    // is not found and is handled as a new customer. The alias is escaped through
                    // GMod.CnvSQLData before it goes into the WHERE clause.
                    string strSQL = string.Format("SELECT a.*, b.begin_arrear, b.begin_recvbl, b.begin_pt FROM customers AS a " + 
                        " INNER JOIN customer_begin_balance AS b ON a.code = b.ccode " +
                        "WHERE {0} = '{1}'", strField, GMod.CnvSQLData(iRow[strField].ToString()));

                    DataRow dr = null;

                    // A row whose escaped alias is empty skips the query, so it always takes the
                    // new-customer path.
                    if (GMod.CnvSQLData(iRow[strField].ToString()) != "")
                    {
                        dr = GVar.Db.GetDataRow(strSQL); ;

                    }

                    bool bExistData = true;

                    bExistData = true;
                    if (dr == null)
                    {
                        bExistData = false;
                    }

                    if (bExistData == true)
                    {
                        // Taking code and code1 from the matched record makes UpdateRow target
                        // that existing customer rather than a new key.
                        iRow["acnt_code_sale"] = dr["acnt_code_sale"];
                        iRow["acnt_code_buy"] = dr["acnt_code_buy"];
                        iRow["acnt_code_dc_sale"] = dr["acnt_code_dc_sale"];
                        iRow["acnt_code_dc_buy"] = dr["acnt_code_dc_buy"];
                        iRow["code"] = dr["code"];
                        iRow["code1"] = dr["code1"];

                       // An empty alias is derived from comp_name by ElvevanFunc.GetCompNameAlias
                       // before validation or saving.
                       if (iRow["comp_alias"].ToString().Equals(string.Empty) == true)
                            iRow["comp_alias"] = ElvevanFunc.GetCompNameAlias(iRow["comp_name"].ToString());

                        if (bCheckOnly == true)
                        {
                            if (m_dbObject.IsValidInput(SaveMode.EDIT, iRow) == false)
                                bValidInput = false;
                        }
                        else
                        {
                            // Each nonzero current or beginning value switches off the matching
                            // bAmtUpdate flag for this row's UpdateRow. The test compares text
                            // with "0", so only a value whose text is exactly "0" counts as zero.
                            if (dr["cur_arrear"].ToString() != "0" || dr["begin_arrear"].ToString() != "0")
                            {
                                m_dbObject.bAmtUpdate_Buy = false;
                            }
                            if (dr["cur_recvbl"].ToString() != "0" || dr["begin_recvbl"].ToString() != "0")
                            {
                                m_dbObject.bAmtUpdate_Sale = false;
                            }
                            if (dr["cur_pt"].ToString() != "0" || dr["begin_pt"].ToString() != "0")
                            {
                                m_dbObject.bAmtUpdate_Pt = false;
                            }

                            // biztype 2 copies both beginning balances into the current ones, 0
                            // copies only the arrear, and any other value copies only the
                            // receivable. For example, biztype 0 with begin_arrear 1500 sets
                            // cur_arrear to 1500 and leaves cur_recvbl as it was. Empty text in
                            // biztype or a balance makes Parse throw, which the catch turns into
                            // false.
                            if (int.Parse(iRow["biztype"].ToString()) == 2)
                            {
                                decimal dBeginRecvbl = decimal.Parse(iRow["begin_recvbl"].ToString());
                                decimal dBeginArrear = decimal.Parse(iRow["begin_arrear"].ToString());

                                TableBase.ChangedAssign(iRow, "cur_recvbl", decimal.Parse(iRow["begin_recvbl"].ToString()));
                                TableBase.ChangedAssign(iRow, "cur_arrear", decimal.Parse(iRow["begin_arrear"].ToString()));
                            }
                            else if (int.Parse(iRow["biztype"].ToString()) == 0)
                                TableBase.ChangedAssign(iRow, "cur_arrear", decimal.Parse(iRow["begin_arrear"].ToString()));
                            else
                                TableBase.ChangedAssign(iRow, "cur_recvbl", decimal.Parse(iRow["begin_recvbl"].ToString()));

                            TableBase.ChangedAssign(iRow, "cur_pt", decimal.Parse(iRow["begin_pt"].ToString()));

                            if (m_dbObject.UpdateRow(iRow, true) == false)
                            {
                                return false;
                            }
                            // The three flags are set back to true after each successful update,
                            // so the next row starts with all amounts updatable.
                            m_dbObject.bAmtUpdate_Buy = true;
                            m_dbObject.bAmtUpdate_Sale = true;
                            m_dbObject.bAmtUpdate_Pt = true;
                        }
                        // Counts both updated and inserted rows, which feeds the final success
                        // message.
                        iRecordsAffected++;
                    }

                    if (!bExistData)
                    {
                        // New customers get fixed default account codes for sale, buy and the two
                        // discount accounts.
                        iRow["acnt_code_sale"] = "10800";
                        iRow["acnt_code_buy"] = "25100";
                        iRow["acnt_code_dc_sale"] = "40200";
                        iRow["acnt_code_dc_buy"] = "14700";

                        // A new code1 is generated only on the write pass. The check pass
                        // validates a new row with code1 left as it came in.
                        if (iRow["code1"].ToString().Equals(string.Empty) == true && bCheckOnly == false)
                            iRow["code1"] = m_dbObject.GetNewCode();
                        if (iRow["comp_alias"].ToString().Equals(string.Empty) == true)
                            iRow["comp_alias"] = ElvevanFunc.GetCompNameAlias(iRow["comp_name"].ToString());

                        if (int.Parse(iRow["biztype"].ToString()) == 2)
                        {
                            decimal dBeginRecvbl = decimal.Parse(iRow["begin_recvbl"].ToString());
                            decimal dBeginArrear = decimal.Parse(iRow["begin_arrear"].ToString());

                            TableBase.ChangedAssign(iRow, "cur_recvbl", decimal.Parse(iRow["begin_recvbl"].ToString()));
                            TableBase.ChangedAssign(iRow, "cur_arrear", decimal.Parse(iRow["begin_arrear"].ToString()));
                        }
                        else if (int.Parse(iRow["biztype"].ToString()) == 0)
                            TableBase.ChangedAssign(iRow, "cur_arrear", decimal.Parse(iRow["begin_arrear"].ToString()));
                        else
                            TableBase.ChangedAssign(iRow, "cur_recvbl", decimal.Parse(iRow["begin_recvbl"].ToString()));

                        // cur_pt is always set from begin_pt, after the same biztype rules used
                        // for matched rows.
                        TableBase.ChangedAssign(iRow, "cur_pt", decimal.Parse(iRow["begin_pt"].ToString()));

                        if (bCheckOnly == true)
                        {
                            if (m_dbObject.IsValidInput(SaveMode.ADDNEW, iRow) == false)
                                bValidInput = false;
                        }
                        else
                        {
                            if (m_dbObject.InsertRow(iRow, true) == false)
                            {
                                return false;
                            }
                        }
                        iRecordsAffected++;
                    }

                    // The progress dialog advances once per staged row, whichever path the row
                    // took.
                    dlg.Increase();
                }
                dlg.Close();

                // Only the write pass shows the count of rows updated or inserted.
                if (bCheckOnly == false)
                {
                    MsgBox.ShowInformation(string.Format("{0}행의 데이터를 성공적으로 가져왔습니다.", iRecordsAffected), GMod.GetApplicationProductName());                   
                }
                return bValidInput;
            }
            catch (Exception excp)
            {
                GMod.ExceptionCommon(excp);
                return false;
            }

        }

        /// <summary>
        /// Opens the customer edit log as an MDI child of the main window with an empty where
        /// string.
        /// </summary>
        private void btnCustEditLog_Click(object sender, RoutedEventArgs e)
        {
            string strWhere = string.Empty;
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(new CustEditLogWindow(strWhere));
        }
        /// <summary>
        /// Saves the checkbox state to m_cfgForm. When the box is not checked, the grid layout is
        /// saved before DataQuery re-queries the grid.
        /// </summary>
        private void chkViewRenlevik_Click(object sender, RoutedEventArgs e)
        {
           
            m_cfgForm.SetValue("chkViewRenlevik", chkViewRenlevik.IsChecked.ToString());
            if (chkViewRenlevik.IsChecked != true)
                dataGrid1.MjSaveLayout();
            DataQuery();
        }
        /// <summary>
        /// Saves the checkbox state to m_cfgForm and re-queries the grid with DataQuery.
        /// </summary>
        private void chkHeadofferyn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkHeadofferyn", chkHeadofferyn.IsChecked.ToString());
            DataQuery();
        }

        private void btnBrinelixCustSync_Click(object sender, RoutedEventArgs e)
        {
           

        }
        /// <summary>
        /// Allows a sync only outside BizMode.BUY, with m_dtTable loaded, and with at least one
        /// selected row whose comp_sn and login_id are both non-empty. Each failing case shows its
        /// own message box and returns false.
        /// </summary>
        private bool BrinelixCustSyncValid()
        {
            int iCnt = 0;
            if (m_bizMode == BizMode.BUY)
            {
                MessageBox.Show("매입처는 동기화를 할수 없습니다.", "확인");
                return false;
            }
                
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 거래처자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("선택된 거래처자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            iCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object oRow in dataGrid1.SelectedItems)
                {
                    DataRow iRow = ((DataRowView)oRow).Row;
                    if (iRow["comp_sn"].ToString() != "" && iRow["login_id"].ToString() != "")
                        iCnt++;
                }
            }
            if (iCnt == 0)
            {
                MessageBox.Show("선택한 거래처 중 동기화 가능 거래처가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads every User row from the shop database once. It then counts the eligible selected
        /// rows, using the same comp_sn and login_id test as BrinelixCustSyncValid, to size the
        /// progress dialog. Each eligible row is synced through BrinelixCustSyncSub. A successful
        /// sync marks hpfsync 1 on the grid row. The progress advances for every eligible row
        /// whether or not its sync succeeded, so it ends at iCntF.
        /// </summary>
        private void BrinelixCustSyncMain()
        {
            string strSQL    = string.Empty;
            DataTable dtData = null;
            double iCntF = 0;
            strSQL = "SELECT a.id, a.mjCode, a.businessName, ";
            strSQL += " a.ceoName, a.businessType, a.businessSector, a.bizNum, a.SpecifiedOrganization, ";
            strSQL += " a.zipCode, a.address, a.phone, a.fax, a.email, a.salesDiscountRate, ";
            strSQL += " a.accountId, a.password, a.name, a.multiPriceGroupId, a.status, a.role, a.usesmartphone";
            strSQL += " FROM User AS a";
            dtData = GVar.Db_Brinelix.GetDataTable(strSQL, true, false);
            // A null result means the shop query failed. A message is shown and no row is synced.
            if (dtData == null)
            {
                MessageBox.Show("쇼핑몰 정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object oRow in dataGrid1.SelectedItems)
                {
                    DataRow iRow = ((DataRowView)oRow).Row;
                    if (iRow["comp_sn"].ToString() != "" && iRow["login_id"].ToString() != "")
                        iCntF++;
                }
            }
            int iCnt = 0;
            ProgressDialog pd = new ProgressDialog();
            pd.Show(Owner, "동기화처리중...", iCntF);
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object oRow in dataGrid1.SelectedItems)
                {
                    DataRow iRow = ((DataRowView)oRow).Row;
                    if (iRow["comp_sn"].ToString() != "" && iRow["login_id"].ToString() != "")
                    {
                        if (BrinelixCustSyncSub(iRow, dtData))
                        {
                            iRow["hpfsync"] = 1;
                            iCnt++;
                        }
                        pd.Increase();
                    }
                }
            }
            pd.Close();
        }
        /// <summary>
        /// Looks for the shop user whose mjCode equals the customer's code and takes the first
        /// match. With no match, or an empty shop table, the customer is sent to InsertCustSync.
        /// Otherwise UpdateCustSync receives both the customer row and the found shop row. The
        /// returned value is the result of whichever call ran.
        /// </summary>
        private bool BrinelixCustSyncSub(DataRow _nRow, DataTable _dtShopCustTable)
        {
            bool bRes = false;
            bool bNewData = true;
            DataRow iRow = null;
            if (_dtShopCustTable.Rows.Count > 0)
            {
                DataRow[] foundRow = _dtShopCustTable.Select(" mjCode = '" + _nRow["code"].ToString() + "'");
                if (foundRow.Length > 0)
                {
                    iRow = foundRow[0];
                    bNewData = false;
                }
            }
            if (bNewData == true)
            {
                bool bSync = ModBrinelixProc.InsertCustSync(_nRow);
                if (bSync == true)
                    bRes = true;
                else
                    bRes = false;
            }
            else
            {
                bool bSync = ModBrinelixProc.UpdateCustSync(_nRow, iRow);
                if (bSync == true)
                    bRes = true;
                else
                    bRes = false;
            }
            return bRes;
        }
        /// <summary>
        /// Marks hpfsync 1 on each m_dtTable row whose code appears as a non-empty mjCode in the
        /// shop User table. Rows with no shop match keep their current hpfsync value, and a failed
        /// or empty query leaves the table untouched.
        /// </summary>
        private void ReFreshBrinelixCustSync()
        {
            string strSQL          = string.Empty;
            DataTable dtData       = null;
            strSQL                 = "SELECT a.id, a.mjCode";
            strSQL                 += " FROM User AS a";
            dtData = GVar.Db_Brinelix.GetDataTable(strSQL, true, false);
            if (dtData == null)
            {
                return;
            }
            if (dtData.Rows.Count == 0)
            {
                return;
            }
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                DataRow iRow = dtData.Rows[i];
                if (iRow["mjCode"].ToString() != "")
                {
                    // mjCode goes unquoted into the Select filter expression, so it is compared to
                    // code as a literal value.
                    DataRow[] foundRow = m_dtTable.Select(" code = " + iRow["mjCode"].ToString());
                    if (foundRow.Length > 0)
                        foundRow[0]["hpfsync"] = 1;
                }
            }
        }

        /// <summary>
        /// Counts shop users whose mjCode equals this customer's code and sets hpfsync to 1 when
        /// there is at least one. AcceptChanges then runs whether or not a match was found, so the
        /// row keeps no pending changes, including any made earlier.
        /// </summary>
        private void ReFreshBrinelixCustSyncRow(DataRow _nRow)
        {
            string strSQL = string.Empty;
            strSQL = "SELECT COUNT(*) AS cnt FROM `User` AS a";
            strSQL += " WHERE";
            strSQL += " a.mjCode = '" + GMod.CnvSQLData(_nRow["code"].ToString()) + "'";
            if (GMod.ConvertToInt(GVar.Db_Brinelix.ExecuteScalar(strSQL, true)) > 0)
            {
                _nRow["hpfsync"] = 1;
            }
            _nRow.AcceptChanges();
        }

        /// <summary>
        /// Fills unbound grid columns only when the grid asks for a value, and each column only
        /// when its add-on flag is on. The shop-sync column shows one label when hpfsync is 1 and
        /// another for 0 or any other number. The document status column uses
        /// GMod.ModuSignChangeCodeName. The lebj_autopricedc column shows a label only for 1 and
        /// stays empty otherwise. A DBNull source value gives an empty string in each column.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if(e.IsGetData)
            {
                if (GVar.ConfigDB.AddonBrinelix1937Yn && e.Column == this.col_shopsyncyn_name)
                {
                    string strVal = string.Empty;


                    if (e.GetListSourceFieldValue("hpfsync") != DBNull.Value)
                    {
                        var num = Convert.ToInt32(e.GetListSourceFieldValue("hpfsync"));
                        if (num == 0)
                            strVal = "미동기";
                        else if (num == 1)
                            strVal = "동기";
                        else
                            strVal = "미동기";
                    }

                    e.Value = strVal;
                }

                if (GVar.ConfigDB.AddonModuSign && e.Column == col_ms_doc_status_name)
                {
                    var strVal = string.Empty;

                    //모두싸인-메일 전송 상태
                    if (e.GetListSourceFieldValue("ms_doc_status") != DBNull.Value)
                        strVal = GMod.ModuSignChangeCodeName(e.GetListSourceFieldValue("ms_doc_status").ToString());

                    e.Value = strVal;
                }

                //lebj - 비외상 자동합산
                if (GVar.ConfigDB.AddonLebj6307 && e.Column == col_lebj_autopricedc_name)
                {
                    string strVal = string.Empty;


                    if (e.GetListSourceFieldValue("lebj_autopricedc") != DBNull.Value)
                    {
                        var num = Convert.ToInt32(e.GetListSourceFieldValue("lebj_autopricedc"));
                        if (num == 0)
                            strVal = "";
                        else if (num == 1)
                            strVal = "적용";
                    }

                    e.Value = strVal;
                }
            }
        }

        /// <summary>
        /// Starts a click-to-call through MainWindow.ClickToCall_DCS when the right-click is on one
        /// of the listed phone fields. This is enabled when AddonCID_DCS is on, or when
        /// AddonCID_Centrex is on and the database user is one of the two listed names. Nothing
        /// happens for a missing focused row, an empty number, or a No answer.
        /// </summary>
        private void dataview_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GVar.ConfigDB.AddonCID_DCS || (GVar.ConfigDB.AddonCID_Centrex
                && (GVar.Db.DbUser == "lorroza2020" || GVar.Db.DbUser == "norlalin2030")))
            {
                string fieldName = dataGrid1.CurrentColumn.FieldName;
                if (fieldName == "telno" || fieldName == "telno2" || fieldName == "telno3" || fieldName == "telno4" || fieldName == "hpno" || fieldName == "tax_charge_hpno" || fieldName == "tax_charge_hpno2")
                {
                    int focusedRowHandle = dataview.FocusedRowHandle;
                    DataRowView dataRow = dataGrid1.GetRow(focusedRowHandle) as DataRowView;
                    if (dataRow == null) return;

                    string telNo = string.Empty;
                    // 전화번호를 인자로 넘김
                    telNo = dataRow[fieldName].ToString();
                    if (telNo == string.Empty) return;
                    // '전화번호로 전화를 거시겠습니까?' 확인 질문 메시지
                    if (MsgBox.ShowYesNo(string.Format("전화번호 '{0}'로 전화를 걸겠습니까?", telNo), "발신확인") == MessageBoxResult.No) return;

                    // 발신을 할 프로세스를 호출 - MainWindow 소환!
                    ((MainWindow)Application.Current.MainWindow).ClickToCall_DCS(telNo);
                }

            }
        }
        #endregion



        private void SetCustomerShopTable()
        {
            // 참고 자료 : https://docs.microsoft.com/ko-kr/dotnet/framework/dataaccess/performing-calculations-on-datatable-data-with-linq

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                return;

            // 참고 : https://msdn.microsoft.com/ko-kr/library/cc840988(v=vs.100).aspx
            DataColumn iCol_sms_ok = new DataColumn("sms_ok", typeof(bool));
            // Adds bool columns sms_ok, mail_ok and deli_free to m_dtTable, each defaulting to
            // false. The method returns before this point when m_dtTable is null or has no rows.
            iCol_sms_ok.DefaultValue = false;
            m_dtTable.Columns.Add(iCol_sms_ok);

            DataColumn iCol_mail_ok = new DataColumn("mail_ok", typeof(bool));
            iCol_mail_ok.DefaultValue = false;
            m_dtTable.Columns.Add(iCol_mail_ok);

            DataColumn iCol_deli_free = new DataColumn("deli_free", typeof(bool));
            iCol_deli_free.DefaultValue = false;
            m_dtTable.Columns.Add(iCol_deli_free);

            // 프로시저에서 bit형 타입을 그대로 리턴하면 리턴되는 베이스 쿼리의 컬럼은 읽기전용으로 리턴되고
            // 이것을 bool 형으로 변경합니다.
            EnumerableRowCollection<DataRow> query = m_dtTable.AsEnumerable().Select(row =>
            {
                // Select is lazy, so these assignments run when ToList enumerates the rows. A
                // *_temp value of 1 becomes true, while 0 or DBNull becomes false.
                row["sms_ok"] = !Convert.IsDBNull(row["sms_ok_temp"]) && Convert.ToByte(row["sms_ok_temp"]) == 1;
                row["mail_ok"] = !Convert.IsDBNull(row["mail_ok_temp"]) && Convert.ToByte(row["mail_ok_temp"]) == 1;
                row["deli_free"] = !Convert.IsDBNull(row["deli_free_temp"]) && Convert.ToByte(row["deli_free_temp"]) == 1;
                return row;
            });

            List<DataRow> list = query.ToList();

            if (list != null)
            {
                // CopyToDataTable builds a new table from the updated rows, which replaces
                // m_dtTable. The *_temp columns are removed from that new table.
                m_dtTable = list.CopyToDataTable();
            }
            m_dtTable.Columns.Remove("sms_ok_temp");
            m_dtTable.Columns.Remove("mail_ok_temp");
            m_dtTable.Columns.Remove("deli_free_temp");

        }

        /// <summary>
        /// Refreshes images for up to 100 selected customers. It adds six helper columns to
        /// m_dtTable, checks the FTP connection, then marks each non-empty pic slot and calls
        /// ModCustImage.Upload_ALL for each row. Any result other than "OK" goes into
        /// m_dtTable_Err. The helper columns are removed afterwards, and a summary is shown.
        /// </summary>
        private void btnFtpImgUpload_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("선택한 거래처의 이미지를 갱신하시겠습니까?") == MessageBoxResult.No) return;
            // Exactly 100 selected rows is allowed. 101 or more stops before any columns are
            // added.
            if (dataGrid1.SelectedItems.Count > 100)
            {
                MessageBox.Show("이미지 일괄갱신은 최대 100건까지 가능합니다.");
                return;
            }
            int iCnt = 0;
            m_dtTable_Err = null;

            DataColumn col1 = new DataColumn();
            col1.DataType = System.Type.GetType("System.Int32");
            col1.ColumnName = "pic1_change";
            col1.DefaultValue = 0;
            // Each column is added with a default value, so rows not flagged in the loop still
            // carry 0 or an empty string.
            m_dtTable.Columns.Add(col1);

            DataColumn col2 = new DataColumn();
            col2.DataType = System.Type.GetType("System.String");
            col2.ColumnName = "pic1_back";
            col2.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(col2);

            DataColumn col3 = new DataColumn();
            col3.DataType = System.Type.GetType("System.Int32");
            col3.ColumnName = "pic2_change";
            col3.DefaultValue = 0;
            m_dtTable.Columns.Add(col3);

            DataColumn col4 = new DataColumn();
            col4.DataType = System.Type.GetType("System.String");
            col4.ColumnName = "pic2_back";
            col4.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(col4);

            DataColumn col5 = new DataColumn();
            col5.DataType = System.Type.GetType("System.Int32");
            col5.ColumnName = "pic3_change";
            col5.DefaultValue = 0;
            m_dtTable.Columns.Add(col5);

            DataColumn col6 = new DataColumn();
            col6.DataType = System.Type.GetType("System.String");
            col6.ColumnName = "pic3_back";
            col6.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(col6);

            // Gives SetErrDataTable a fresh table with the code and msg columns for this run.
            m_dtTable_Err = GetErrEmptyTable();

            ProgressDialog pd = new ProgressDialog();
            pd.Show(Owner, Properties.Resources.Str03710, dataGrid1.SelectedItems.Count);

            // The connection is tested after the progress dialog is shown and the columns are
            // added. If the FTP check fails, the dialog is closed and the columns are removed
            // before returning.
            if (ModCustImage.isFtpConnection_ALL() == false)
            {
                pd.Close();
                m_dtTable.Columns.Remove(col1);
                m_dtTable.Columns.Remove(col2);
                m_dtTable.Columns.Remove(col3);
                m_dtTable.Columns.Remove(col4);
                m_dtTable.Columns.Remove(col5);
                m_dtTable.Columns.Remove(col6);
                MessageBox.Show("FTP 서버에 연결 할 수 없습니다.");
                return;
            }
            
            foreach (object oRow in dataGrid1.SelectedItems)
            {
                DataRow dr = ((DataRowView)oRow).Row;
                // A slot with a picture gets picN_change set to 1 and its current value copied to
                // picN_back before Upload_ALL receives the whole row.
                if (dr["pic1"].ToString() != string.Empty)
                {
                    dr["pic1_change"] = 1;
                    dr["pic1_back"] = dr["pic1"].ToString();
                }
                if (dr["pic2"].ToString() != string.Empty)
                {
                    dr["pic2_change"] = 1;
                    dr["pic2_back"] = dr["pic2"].ToString();
                }   
                if (dr["pic3"].ToString() != string.Empty)
                {
                    dr["pic3_change"] = 1;
                    dr["pic3_back"] = dr["pic3"].ToString();
                }
                // Upload_ALL returns "OK" on success. Any other text is treated as the error
                // message for this customer.
                string sError = ModCustImage.Upload_ALL(dr);
                if (sError != "OK")
                {
                    SetErrDataTable(dr, sError);
                }
                else
                    iCnt++;

                pd.Increase();

            }
            

            m_dtTable.Columns.Remove(col1);
            m_dtTable.Columns.Remove(col2);
            m_dtTable.Columns.Remove(col3);
            m_dtTable.Columns.Remove(col4);
            m_dtTable.Columns.Remove(col5);
            m_dtTable.Columns.Remove(col6);
            // Commits all pending changes in m_dtTable after the helper columns are removed.
            m_dtTable.AcceptChanges();

            pd.Close();

            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {

                    // With any failures, the modal error dialog lists them under a line giving the
                    // selected count and the success count. For example, 10 selected with 8
                    // uploaded reports 10 targets and 8 successes plus two error rows. With no
                    // failures, the same summary is shown as a floating message for 1000 instead.
                    ShowErrDataTable("※ 처리대상 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " + iCnt.ToString() + "건 성공");
                    return;
                }
            }
            MjWpfForms.FloatMsg.Show("※ 처리대상 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " + iCnt.ToString() + "건 성공", this, false, 1000);

        }

        /// <summary>
        /// Shows SLinkerErrDialog, constructed with 1, modally over the owner, with m_dtTable_Err
        /// and the summary text.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dlg = new SLinkerErrDialog(1);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;

            dlg.Owner = Owner;

            dlg.ShowDialog();
        }
        /// <summary>
        /// Adds one error row to m_dtTable_Err, which must already have been created by
        /// GetErrEmptyTable. The row's code column holds the customer's code1. Its msg column holds
        /// a company-name line, a newline, then the error text.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow row = m_dtTable_Err.NewRow();

            row["code"] = _nRow["code1"].ToString();
            row["msg"] = "거래처명: " + _nRow["comp_name"].ToString() + Environment.NewLine + _sMsg;

            m_dtTable_Err.Rows.Add(row);
        }
        /// <summary>
        /// Builds an empty table with the two string columns code and msg that SetErrDataTable
        /// fills and ShowErrDataTable hands to the dialog.
        /// </summary>
        public static DataTable GetErrEmptyTable()
        {
            DataTable table = new DataTable
            {
                Columns =
                    {
                        new DataColumn("code", typeof(string)),
                        new DataColumn("msg", typeof(string))
                    }
            };

            return table;
        }
        #endregion
    }
}
