/*
 * Loads, shows and resets one estimate slip. A slip is a master row (m_dtRowMst) plus a grid of
 * detail rows (m_dtTableDet), and the code also drives the product price side panel and the
 * customer and project lookups. RefreshDataTable and DoNewSlip both begin with ClearScreen and
 * then fill the master row, either from LoadMaster's query or from NewMaster's defaults.
 * RefreshMaster then copies that row into the controls, and RefreshSheet loads the detail table
 * and ends by adding an entry row. MasterIndex -1 marks an unsaved slip. The flags
 * m_isRefreshMaster and m_isRefreshCustomer make the customer focus handler ignore changes made
 * while the screen is being rebuilt, and customer or project edits go into the master row through
 * ChangedAssign before UpdateMasterField or UpdateMasterAll is called.
 */
using System;
using System.Data;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

using MjLib;
using MjWpfControls;
using System.Speech.Synthesis;
using DevExpress.Xpf.Printing;
using System.Windows.Interop;
using System.Net.Mail;

namespace J3Main
{
    /// <summary>
    /// EstimateSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EstimateSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Opens the product edit window for the product on the focused detail row; the local named
        /// rowhandle actually holds that product code. GetRowProductCode gives -1 for an empty
        /// sheet or a negative handle and 0 for a row without a product, and both stop here after
        /// its message. A set flag of 1 or 2 shows its own message and stops. Only flag 0 opens
        /// ProductSaveWindow in edit mode, owned by this screen's owner, and any other flag value
        /// does nothing.
        /// </summary>
        private void btnProdInfo_Click(object sender, RoutedEventArgs e)
        {
            int rowhandle = GetRowProductCode(tableView1.FocusedRowHandle);
            if (rowhandle <= 0) return;

            int nSetYn = DbObject.ProductTable.GetSetYn(rowhandle, GVar.Db);
            if (nSetYn == 1)
            {
                MessageBox.Show(Properties.Resources.Str07036, Properties.Resources.Str01055);
                return;
            }
            else if (nSetYn == 2)
            {
                MessageBox.Show(Properties.Resources.Str07037, Properties.Resources.Str01055);
                return;
            }

            if (nSetYn == 0)
            {
                var form = new ProductSaveWindow(SaveMode.EDIT) { Owner = this.Owner, Code = rowhandle.ToString() };
                form.ShowDialog();
                return;
            }

        }

        //2017-12-21 상세패널을 보여준다
        private void btnDetInfo_Click(object sender, RoutedEventArgs e)
        {
            // Each detail toggle button's Tag holds its tab index as text, and int.Parse throws if
            // it is missing or not numeric. The checked state left by the click decides whether
            // the panel is shown or hidden.
            ToggleButton btn = (ToggleButton)sender;
            ClearCheckOtherButtons(btn);

            int tabIndex = int.Parse(btn.Tag.ToString());
            ShowDetailPanel(tabIndex, btn.IsChecked == true);
        }

        //2017-12-21 상세정보 버튼을 클릭시 다른 버튼은 체크를 해지한다
        private void ClearCheckOtherButtons(ToggleButton btn)
        {
            // Only btnPriceInfo is reset, and only when a different button was clicked; the
            // clicked button keeps the state its click gave it.
            if (btn != btnPriceInfo) btnPriceInfo.IsChecked = false;            
        }

        //2017-12-21 상세정보 차트 컨트롤 추가
        private void CreateDetailPanelChildren()
        {
            // The price chart is created on first need, starts collapsed and is given the sales
            // mode and this screen's type name; ShowDetailPanel makes it visible only for tab
            // index 0.
            this.ucPriceFluctuation = new PriceFluctuation(BizMode.SALE, this.GetType().Name) { Visibility = Visibility.Collapsed };
            this.pnlProdDetail.Children.Add(this.ucPriceFluctuation);
        }

        //2017-12-21 상세정보 차트를 보여준다
        private void ShowDetailPanel(int tabIndex, bool _isShow)
        {
            // Hiding stores the current splitter row height in m_oldGridLen before setting it to
            // zero, so the next show restores what the user left; a row dragged to 200 comes back
            // at 200 after a hide and show.
            if (!_isShow)
            {
                this.m_oldGridLen = this.rowDef1.Height;
                this.rowDef1.Height = new GridLength(0);
                this.gdSplit1.Visibility = Visibility.Collapsed;
                this.pnlProdDetail.Visibility = Visibility.Collapsed;
                return;
            }

            if (this.ucPriceFluctuation == null) this.CreateDetailPanelChildren();

            // Chart visibility changes only when the tab index changes: leaving tab 0 collapses
            // the chart and entering tab 0 shows it, while other indexes add nothing of their own.
            if (this.m_detailPanelTabIndex != tabIndex)
            {
                if (this.m_detailPanelTabIndex == 0) this.ucPriceFluctuation.Visibility = Visibility.Collapsed;

                if (tabIndex == 0) this.ucPriceFluctuation.Visibility = Visibility.Visible;

                this.m_detailPanelTabIndex = tabIndex;
            }

            this.rowDef1.Height = this.m_oldGridLen;
            this.gdSplit1.Visibility = Visibility.Visible;
            this.pnlProdDetail.Visibility = Visibility.Visible;

            // The reload comes after the panel is made visible because RefreshDetailPanel does
            // nothing while the panel is collapsed.
            this.RefreshDetailPanel(this.tableView1.FocusedRowHandle);
        }

        //2017-12-21 상세정보를 보여주는 패널 새로고침.
        private void RefreshDetailPanel(int _rowHandle)
        {
            // Negative handles, an unsaved slip, a hidden panel and tab index -1 all return early,
            // so a call on any row change costs nothing while the panel is off.
            if (_rowHandle < 0 || this.MasterIndex == -1) return;
            if (this.pnlProdDetail.Visibility != Visibility.Visible || this.m_detailPanelTabIndex == -1) return;

            // The cast expects the pcode cell to hold a non-null int; a code of 0 stops here like
            // the excluded code 1.
            DataRowView drView = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
            int nPCode = (int)drView["pcode"];

            if (nPCode == 0) return;
            if (nPCode == 1) return; //기초 품목은 제외

            //패널 추가하기
            if (this.ucPriceFluctuation == null) this.CreateDetailPanelChildren();

            // Tab 0 loads the price history for this product and the selected customer code, using
            // 0 when no customer is chosen.
            if (this.m_detailPanelTabIndex == 0)
                this.ucPriceFluctuation.Refresh(BizMode.SALE, nPCode, this.fbCustomer.GetCodeToInt(0));
        }

        //2018-01-05 상세정보 화면을 삭제한다
        private void ClearDetailPanel()
        {
            // Uses the same visibility and tab guard as RefreshDetailPanel, but for tab 0 it
            // empties the chart instead of loading it.
            if (this.pnlProdDetail.Visibility != Visibility.Visible || this.m_detailPanelTabIndex == -1) return;

            //패널 추가하기
            if (this.ucPriceFluctuation == null) this.CreateDetailPanelChildren();

            if (this.m_detailPanelTabIndex == 0)
                this.ucPriceFluctuation.Refresh_Clear();
        }

        /// <summary>
        /// Returns the row's m_dbDet.KeyField2 value as text, or null for a negative handle. This
        /// is the same column that RefreshSheet makes the table's primary key.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;
            return (this.dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbDet.KeyField2].ToString();
        }

        /// <summary>
        /// Decides whether an edit may proceed. An unsaved slip needs INPUT authority, even for a
        /// delete, because that branch is tested first; a delete on a saved slip needs DEL and any
        /// other change needs EDIT. After the authority check come the read-only flag and then the
        /// closed-period flag, each with its own message, so the first failing rule decides and
        /// true comes back only when all pass.
        /// </summary>
        private bool CheckEditable(bool _isDeleteAction)
        {
            if (this.m_isNewMaster)
            {
                if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false) return false;
            }
            else if (_isDeleteAction)
            {
                if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false) return false;
            }
            else
            {
                if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT, false, true, true) == false) return false;
            }

            if (m_isReadOnlyAuth == true)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04063, "");
                return false;
            }

            if (this.m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns -1 after a message when the sheet has at most one row or the handle is negative;
        /// the single remaining row is the entry row that RefreshSheet adds through AddNewRow. Code
        /// 0 also shows the message but is returned as 0, so callers test for a result of 0 or
        /// less.
        /// </summary>
        private int GetRowProductCode(int _rowhandle)
        {
            if (m_dtTableDet.Rows.Count <= 1 || _rowhandle < 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04327, "");
                return -1;
            }

            int nPCode = (int)(this.dataGrid1.GetRow(_rowhandle) as DataRowView).Row["pcode"];
            if (nPCode == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04327, "");
            }

            return nPCode;
        }

        /// <summary>
        /// Starts a blank slip. The read-only flag follows the user's INPUT authority, then
        /// ClearScreen, NewMaster and the two refreshes run, and false from either refresh stops
        /// before focus is set. NewMaster calls Clear on m_dtTableMst, so a master table must
        /// already exist from an earlier LoadMaster.
        /// </summary>
        bool DoNewSlip()
        {
            SetReadOnlyAuth(!GVar.Auth.GetValue(this.GetType().Name, AuthorityType.INPUT, false, true));

            ClearScreen();
            NewMaster();

            if (this.RefreshMaster(false) == false) return false;
            if (this.RefreshSheet() == false) return false;

            this.DoFirstFocus();

            return true;
        }

        /// <summary>
        /// Read-only authority is taken from EDIT only for an existing slip; for -1 the flag keeps
        /// its previous value. The later order matters because RefreshSheet joins product_d on the
        /// ocode of the row that LoadMaster provides.
        /// </summary>
        public bool RefreshDataTable(int _mastIndex)
        {
            if (_mastIndex != -1) SetReadOnlyAuth(!GVar.Auth.GetValue(this.GetType().Name, AuthorityType.EDIT, false, true));

            ClearScreen();

            // This assignment sits between ClearScreen, which resets MasterIndex to -1 and may
            // delete the previous empty master, and LoadMaster, which builds its query from
            // MasterIndex.
            this.MasterIndex = _mastIndex;

            if (this.LoadMaster() == false) return false;
            // 마스터 테이블 갱신

            if (this.RefreshMaster(false) == false) return false;
            // 상세 테이블 갱신
            if (this.RefreshSheet() == false) return false;

            return true;
        }

        private bool LoadMaster()
        {
            // Reads the master row with names joined from employees, the project table constrt,
            // the deal-state dictionary (category 15) and the customer. The updater, creator,
            // charge employee, project and deal state are inner joins, so a master with any
            // unmatched reference returns no row and is reported as not found below. For
            // MasterIndex -1 no rows come back, but the table still has the column layout that
            // NewMaster fills.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select s.*");
            strSql.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            strSql.Append(", e3.name AS charge_name, e3.hpno AS charge_hp_no");
            strSql.Append(", g.const_name");
            strSql.Append(", c.hpno");
            strSql.Append(", g.hpno AS const_hpno, g.faxno AS const_faxno, g.remarks AS const_remarks, g.addr_m AS const_addr_m, g.addr_d AS const_addr_d, g.cust_charge_name AS const_cust_charge_name");
            strSql.Append(", c15.name AS deal_state_name");
            // faxyn is one of two literal labels, chosen by whether a bizmoashot row matches
            // bizmoa_code through the left join.
            strSql.Append(", IF(bm.code IS NULL, '미전송', '전송') AS faxyn");
            strSql.Append(", c.currency_unit");
            strSql.AppendFormat(" from {0} s", MST_TABLE_NAME);
            strSql.Append(" inner join employees e1 on s.data_updater=e1.code");
            strSql.Append(" inner join employees e2 on s.data_creator=e2.code");
            strSql.Append(" inner join employees e3 on s.charge_code=e3.code");
            strSql.Append(" inner join constrt g on s.gcode=g.code");
            strSql.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c15 ON (s.deal_state=c15.code AND c15.cate_code=15" + GMod.GetTransWhr("c15") + ")");
            strSql.Append(" left join customers c on s.ccode=c.code");
            strSql.Append(" LEFT JOIN bizmoashot AS bm ON s.bizmoa_code = bm.code");
            strSql.AppendFormat(" where s.midx={0}", MasterIndex);
            String strQuery = strSql.ToString();
            
            // The row reference is dropped before the old table is disposed, so m_dtRowMst does
            // not point into a disposed table.
            if (this.m_dtTableMst != null)
            {
                this.m_dtRowMst = null;
                this.m_dtTableMst.Dispose();
            }

            // A null result counts as a query failure and ends the load with false.
            this.m_dtTableMst = GVar.Db.GetDataTable(strQuery, true, false);
            if (this.m_dtTableMst == null) return false;

            // For -1 a defaulted row is built instead; for an existing index an empty result shows
            // a message containing the index and returns false.
            if (MasterIndex == -1)
            {
                NewMaster();
            }
            else
            {
                m_isNewMaster = false;
                if (this.m_dtTableMst.Rows.Count == 0)
                {
                    MessageBox.Show(string.Format(Properties.Resources.Str04066, MasterIndex));
                    return false;
                }

                this.m_dtRowMst = this.m_dtTableMst.Rows[0];
            }

            //견적서 인쇄 부가세 설정 반영
            if (m_cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함") == "전표별")
            {
                // This block runs only when the print VAT setting is per slip, and then the slip's
                // vattype sets the print flags. Value 1 gives m_isPrintVat true and
                // m_isPrintSetVat 1, 2 gives false and 2, 3 gives false and 4, and any other value
                // gives false and 3. A new slip has vattype 1 and so takes the first case. With
                // the other setting, both flags keep their current values.
                if (GMod.ConvertToInt(m_dtRowMst["vattype"]) == 1)
                {
                    m_isPrintVat = true;
                    m_isPrintSetVat = 1;
                }
                else if (GMod.ConvertToInt(m_dtRowMst["vattype"]) == 2)
                {
                    m_isPrintVat = false;
                    m_isPrintSetVat = 2;
                }
                else if (GMod.ConvertToInt(m_dtRowMst["vattype"]) == 3)
                {
                    m_isPrintVat = false;
                    m_isPrintSetVat = 4;
                }
                else
                {
                    m_isPrintVat = false;
                    m_isPrintSetVat = 3;
                }
            }
            

            return true;
        }

        /// <summary>
        /// Turns the screen into an unsaved slip. MasterIndex becomes -1, the master table is
        /// emptied, and m_dbMst.GetNewRow supplies a row that gets today's dates, the user's
        /// office, vattype 1, the basic input path, the office's default remarks from form config,
        /// and the user as creator and updater.
        /// </summary>
        private void NewMaster()
        {
            m_isNewMaster = true;
            if (MasterIndex != -1)
                MasterIndex = -1;

            this.m_dtTableMst.Clear();

            m_dtRowMst = m_dbMst.GetNewRow(this.m_dtTableMst);

            m_dtRowMst["estidate"] = DateTime.Today;
            m_dtRowMst["deliverydate"] = DateTime.Today;
            m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            m_dtRowMst["vattype"] = (sbyte)1;
            m_dtRowMst["input_type"] = DataInputPath.BASIC;
            m_dtRowMst["remarks"] = m_cfgForm.GetValue("기본비고_" + GVar.LoginUser.OfficeCodeStr, string.Empty);

            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;

            // AcceptChanges makes these defaults the row's original values;
            // fbCustomer_LostKeyboardFocus later reads the Original version to restore the
            // customer box.
            this.m_dtRowMst.AcceptChanges();
            
        }


        /// <summary>
        /// For an unsaved slip that already has a detail table, only the rows are cleared, so the
        /// columns and the grid binding stay. Otherwise the detail rows of MasterIndex are queried
        /// in seq order, keyed on KeyField2 and bound to the grid.
        /// </summary>
        private bool RefreshSheet()
        {
            if (MasterIndex == -1 && m_dtTableDet != null)
            {
                this.m_dtTableDet.Clear();
            }
            else
            {
                // d테이블 읽어오기
                StringBuilder strSql = new StringBuilder();
                strSql.Clear();

                strSql.Append("select a.*");
                strSql.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.remarks AS prod_remarks");
                strSql.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
                strSql.Append(", pd.buyprice, k.name AS maker_name");
                strSql.Append(", p.color_code, p.color_name");
                strSql.Append(", pd.saleprice, pd.baseprice");
                strSql.Append(", p.stock_mng_yn, p.set_yn");    // 재고관리, 세트 구분
                // tot_prod_wt is worked out by the query, so it reflects qty as stored at load
                // time; for example, a weight of 2.5 and a qty of 4 give 10.
                strSql.Append(", p.prod_wt, p.prod_wt * a.qty as tot_prod_wt");  // 무게.
                strSql.AppendFormat(" from {0} a", DET_TABLE_NAME);
                strSql.Append(" inner join product_m p on a.pcode=p.code");
                // Prices come from the product_d row of the master's office, so m_dtRowMst must be
                // loaded first. A product with no product_d row for that office, or with no maker
                // row, drops out of the sheet because of the inner joins.
                strSql.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0})", ((int)m_dtRowMst["ocode"]));
                strSql.Append(" inner join product_maker k on p.maker_code=k.code");
                strSql.AppendFormat(" where a.midx={0}", MasterIndex);
                strSql.Append(" order by a.seq");
                String strQuery = strSql.ToString();

                // The previous table is disposed before the new one replaces it and is rebound to
                // the grid.
                if (this.m_dtTableDet != null) this.m_dtTableDet.Dispose();

                this.m_dtTableDet = GVar.Db.GetDataTable(strQuery, true, false);
                if (this.m_dtTableDet == null) return false;

                GVar.Db.CreateTablePrimaryKey(m_dtTableDet, m_dbDet.KeyField2);

                this.dataGrid1.ItemsSource = m_dtTableDet;
            }

            // Stock columns are not part of the query, so a freshly queried table lacks them while
            // a merely cleared table keeps them; each one is therefore added only when missing.
            // Each is filled only while its grid column is visible.
            if(m_dtTableDet.Columns.IndexOf("jqty") == -1)
            {
                DataColumn jQty = new DataColumn("jqty", typeof(double));
                m_dtTableDet.Columns.Add(jQty);                
            }

            if(this.col_jqty.Visible) this.RefreshSheetStock();

            // keepqty and blqty exist only when their add-on options are on, and each has its own
            // stock refresh.
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (m_dtTableDet.Columns.IndexOf("keepqty") == -1)
                {
                    DataColumn keepQty = new DataColumn("keepqty", typeof(double));
                    m_dtTableDet.Columns.Add(keepQty);
                }

                if (this.col_keepqty.Visible) this.RefreshSheetStock_Allalor();
            }

            //예약재고를 재계산한다 2023-04-25
            if(GVar.ConfigDB.AddonCp2201Yn)
            {
                if (m_dtTableDet.Columns.IndexOf("blqty") == -1)
                {
                    DataColumn blQty = new DataColumn("blqty", typeof(double));
                    m_dtTableDet.Columns.Add(blQty);
                }

                if (this.col_blqty.Visible) this.RefreshSheetBLStock_Cp2201();
            }

            // Every load ends with one entry row from AddNewRow(-1), and focus goes to the last
            // row and its first tab-stop column. The "at most one row" checks in GetRowProductCode
            // and ClearScreen treat that lone row as an empty sheet.
            AddNewRow(-1);
            tableView1.MoveLastRow();

            this.dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);
            this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);

            return true;
        }

        /// <summary>
        /// Copies m_dtRowMst into the master controls and sets the closed, print and office-based
        /// enable states. m_isRefreshMaster stays raised for the whole call and is lowered in
        /// finally, even on an early return or an exception, so fbCustomer_LostKeyboardFocus
        /// ignores the control changes made here. An exception is passed to GMod.ExceptionCommon
        /// and the method returns false.
        /// </summary>
        private bool RefreshMaster(bool _isInserted)
        {
            // Refresh 중 이벤트 발생 방지
            m_isRefreshMaster = true;

            try
            {
                // 전표번호
                if (_isInserted || MasterIndex > 0)
                {
                    // After an insert, only the slip number and the updater info are refreshed
                    // before the method returns true.
                    txtMidx.Text = m_dtRowMst["midx"].ToString();
                    // 최종갱신자 정보
                    RefreshMaster_DataUpdated();

                    // insert의 경우 여기서 강제 중지
                    if (_isInserted == true) return true;
                }

                //-----------------------
                // master 항목별 refresh
                //-----------------------

                // 견적일
                dtpEstiDate.DateTime = (DateTime)m_dtRowMst["estidate"];
                // 납품기한
                dtpDlivDate.DateTime = (DateTime)m_dtRowMst["deliverydate"];

                // 거래처
                if (m_dtRowMst["ccode"] == System.DBNull.Value || (int)m_dtRowMst["ccode"] == 0)
                {
                    // A slip without a customer code shows the free-text comp_name. Clearing
                    // m_dtRowCust makes fbCustomer_AfterFind treat the next customer it finds as a
                    // change.
                    fbCustomer.Text = m_dtRowMst["comp_name"].ToString();
                    m_dtRowCust = null;
                }
                else
                {
                    // LoadCustomer fills m_dtRowCust. When the customer search window's user
                    // setting is true, the box shows comp_name; otherwise it shows comp_alias.
                    int nCCode = (int)m_dtRowMst["ccode"];
                    if (LoadCustomer(nCCode) == false) return false;

                    IConfigManager cfgUIEmplFind = GMod.GetUserConfig("CustomersFindWindow", 1);
                    bool isShowComAlias = Boolean.Parse(cfgUIEmplFind.GetValue("거래처검색_상호명보기", false.ToString()));
                    if (isShowComAlias)
                        fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_name"]);
                    else
                        fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_alias"]);

                
                    txtEstiHpno.Text = m_dtRowCust["hpno"].ToString();
                    txtCeoName.Text = m_dtRowCust["ceo_name"].ToString();

                    txtBusinessNo.Visibility = Visibility.Visible;
                    txtBusinessNo.Content = string.Format(Properties.Resources.Str09282, m_dtRowCust["comp_sn"].ToString());

                    txtCustAddr.Visibility = Visibility.Visible;
                    txtCustAddr.Content = string.Format(Properties.Resources.Str10186, m_dtRowCust["addr_m"].ToString() + " " + m_dtRowCust["addr_d"].ToString());
                }

                // The project and the charge employee are shown only for a saved slip. With the
                // project add-on on, the current customer code (0 when there is none) is handed to
                // the project search parameters.
                if (MasterIndex > 0) fbProject.SetTextCode(m_dtRowMst["gcode"], m_dtRowMst["const_name"]);
                if(GVar.ConfigDB.AddonProjectManage)
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt(0);

                txtEstiTelNo.Text = m_dtRowMst["telno"].ToString();
                txtEstiFaxNo.Text = m_dtRowMst["faxno"].ToString();
                txtEstiEmail.address = m_dtRowMst["email"].ToString();


                // 담당자
                if (MasterIndex > 0) fbEmployee.SetTextCode(m_dtRowMst["charge_code"], m_dtRowMst["charge_name"]);

                // 부가세 구분
                cmbVattype.SelectedIndex = Convert.ToInt32(m_dtRowMst["vattype"]);

                // 참조항목
                txtRefer.Text = m_dtRowMst["refer"].ToString();
                // 유효기간
                cmbValidate.Text = m_dtRowMst["validate"].ToString();
                // 견적서제목
                txtTitle.Text = m_dtRowMst["title"].ToString();
                // 결제방법
                cmbPaytype.Text = m_dtRowMst["paytype"].ToString();

                // 비고
                txtRemarks.Text = m_dtRowMst["remarks"].ToString();
                txtExtra1.Text = m_dtRowMst["extra1"].ToString();
                txtExtra2.Text = m_dtRowMst["extra2"].ToString();
                txtemaildate.Text = m_dtRowMst["mail_dttime"].ToString();
                
                // Totals are recomputed for this slip before the closing check runs.
                RefreshSumGridAll(MasterIndex);
                
                //마감여부
                if (DateTime.Compare(dtpEstiDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0) // 마감시
                {
                    // An estimate date on or before the last closing date marks the slip closed,
                    // so a slip dated exactly on the closing date is closed too. A closed slip has
                    // its master panel and grid editing turned off, and CheckEditable refuses
                    // edits until ClearScreen resets the flag.
                    m_isClosedData = true;
                    lblClosingCaption.Visibility = Visibility.Visible;
                    SetInputEnabled(false);
                }

                //업무전송 버튼 활성화
                if (m_dtRowMst["deal_state"].ToString() != "0" || GVar.Db.DbUser == "sample_dbuser")
                {
                    // Print and mail for the sale document are enabled when deal_state is anything
                    // other than "0", and also for one fixed database user name.
                    btnPrnSale.IsEnabled = true;
                    btnSendEmail_Sale.IsEnabled = true;
                }
                else
                {
                    btnPrnSale.IsEnabled = false;
                    btnSendEmail_Sale.IsEnabled = false;
                }

                //다른 부서가 조회시.. 신규/전표삭제폼/저장 비활성화
                if (GVar.Auth.IsEnabledOfficeComboBox)
                {
                    // When the user may switch offices, a slip from another office has input and
                    // both delete buttons turned off, while a slip from the user's own office
                    // turns them back on.
                    if (GMod.ConvertToInt(m_dtRowMst["ocode"]) != GVar.LoginUser.OfficeCode)
                    {
                        SetInputEnabled(false);
                        btnDelAll.IsEnabled = false;
                        btnDel.IsEnabled = false;
                    }
                    else
                    {
                        SetInputEnabled(true);
                        btnDelAll.IsEnabled = true;
                        btnDel.IsEnabled = true;
                    }
                }


                // The deal-state label is blank when the joined name is null or empty, as it is
                // for a new slip built by NewMaster.
                if (m_dtRowMst["deal_state_name"] != System.DBNull.Value && m_dtRowMst["deal_state_name"].ToString().Length > 0)
                    lblDealStateName.Content = string.Format("{0} {1}", Properties.Resources.Str00545, m_dtRowMst["deal_state_name"]);
                else
                    lblDealStateName.Content = string.Empty;


                return true;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
                return false;
            }
            finally
            {
                m_isRefreshMaster = false;
            }
        }

        /// <summary>
        /// The master panel and grid editing are always switched together, so neither half stays
        /// editable alone.
        /// </summary>
        private void SetInputEnabled(bool _isEnabled)
        {
            this.panelMaster.IsEnabled = _isEnabled;
            this.tableView1.AllowEditing = _isEnabled;
        }

        private void RefreshMaster_DataUpdated()
        {
        }

        /// <summary>
        /// Resets the master controls, the totals and both tables. When leaving a saved slip whose
        /// sheet holds at most its entry row, the index is first passed to
        /// m_dbMst.DeleteEmptyMaster, so m_dtTableDet must exist whenever MasterIndex is not -1.
        /// </summary>
        private void ClearScreen()
        {
            if (MasterIndex != -1)
            {
                if (this.m_dtTableDet.Rows.Count <= 1)
                    m_dbMst.DeleteEmptyMaster(MasterIndex);

                MasterIndex = -1;
            }
            m_isRefreshEmptyChecker = false;

            txtMidx.Text = string.Empty;
            dtpEstiDate.ToDay();
            dtpDlivDate.ToDay();
            fbCustomer.Text = string.Empty;
            fbProject.ClearTextAndCode();
            if (GVar.ConfigDB.AddonProjectManage)
                ((ProjectFindWindow.Params)fbProject.Parms).CCode = 0;            
            fbEmployee.Text = string.Empty;
            cmbVattype.SelectedIndex = -1;
            cmbMultiPrice.SelectedIndex = -1;
            lblMultiPrice.Content = string.Empty;

            txtEstiTelNo.Text = string.Empty;
            txtEstiFaxNo.Text = string.Empty;
            txtEstiHpno.Text = string.Empty;
            txtEstiEmail.address = string.Empty;
            txtCeoName.Text = string.Empty;

            txtBusinessNo.Visibility = Visibility.Collapsed;
            txtCustAddr.Visibility = Visibility.Collapsed;

            txtRefer.Text = string.Empty;
            cmbValidate.Text = string.Empty;
            txtTitle.Text = string.Empty;
            cmbPaytype.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtExtra1.Text = String.Empty;
            txtExtra2.Text = String.Empty;

            //# total 
            Array.Clear(m_total, 0, m_total.Length);
            // The totals array is zeroed before it is displayed, so the footer shows zeros for the
            // next slip.
            DisplayTotal();

            // Leaving a closed slip drops the closed state. Input is turned back on only when the
            // user is not read-only, so the read-only flag that DoNewSlip or RefreshDataTable set
            // just before stays in force.
            if (m_isClosedData)
            {
                m_isClosedData = false;
                lblClosingCaption.Visibility = Visibility.Collapsed;

                if (!m_isReadOnlyAuth) SetInputEnabled(true);
            }

            //*table clear
            if (this.m_dtTableMst != null)
            {
                // The tables are emptied but kept, so their columns and grid binding are still
                // there for NewMaster and RefreshSheet.
                if (this.m_dtRowMst != null)
                    this.m_dtRowMst = null;

                this.m_dtTableMst.Clear();
            }

            if (this.m_dtTableDet != null)
            {
                this.m_dtTableDet.Clear();
            }

            m_bMoveLastRow = false;
            //그리드 초기 포커스 이동 관련.. 2016-05-09
            m_bFirstGridFocus = true;
        }

        #region UI 이벤트

        /// <summary>
        /// Applies a project chosen in the project box, and finding the project already in the
        /// master row again does nothing. On a saved slip the new gcode is stored only when
        /// ChangedAssign reports a change, and then UpdateMasterField("gcode") runs. The project's
        /// phone, fax, remarks, address and contact name are then copied into the row's const_*
        /// columns, on unsaved slips as well.
        /// </summary>
        private void fbProject_AfterFind(object sender, bool succ)
        {
            // 같은 프로젝트가 또 검색 됨
            if ((int)this.m_dtTableMst.Rows[0]["gcode"] == fbProject.GetCodeToInt(0)) return;
            if (this.MasterIndex != -1)
            {
                if (DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "gcode", fbProject.GetCodeToInt(0)) == false)
                    return;

                this.UpdateMasterField("gcode");
            }

            System.Data.DataRow drTmp = GVar.Db.GetDataRow(string.Format("SELECT hpno, faxno, remarks, addr_m, addr_d, cust_charge_name FROM constrt WHERE code = {0}", fbProject.GetCodeToInt(0)));
            // When no project row comes back, the const_* columns keep their earlier values.
            if (drTmp != null)
            {
                DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "const_hpno", drTmp["hpno"]);
                DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "const_faxno", drTmp["faxno"]);
                DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "const_remarks", drTmp["remarks"]);
                DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "const_addr_m", drTmp["addr_m"]);
                DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "const_addr_d", drTmp["addr_d"]);
                DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "const_cust_charge_name", drTmp["cust_charge_name"]);
            }
        }

        // 거래처 검색 후
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // A failed search leaves the slip and the boxes as they are.
            if (succ == false) return;

            // isCustUpdate is true when no customer was loaded or a different code was found. In
            // that case the project box is cleared and, with the project add-on, the new customer
            // code is handed to the project search.
            bool isCustUpdate = false;

            // 거래처 변경시 프로젝트 지움.            
            if (this.m_dtRowCust == null || (int)this.m_dtRowCust["code"] != fbCustomer.GetCodeToInt(0))
            {
                isCustUpdate = true;

                // 거래처 정보 갱신
                fbProject.ClearTextAndCode();
                if(GVar.ConfigDB.AddonProjectManage)
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt(0);
            }

            // 기존 MasterIndex가 있는 상태라면....
            if (MasterIndex != -1)
            {
                // With the form option to start a new slip on a customer change, the same customer
                // just reloads the slip. A different customer saves the found code and text,
                // clicks btnNew and then puts them back, because ClearScreen empties the box.
                // m_isRefreshCustomer makes fbCustomer_LostKeyboardFocus ignore these box changes
                // and is lowered in finally, even if the click throws.
                if (m_cfgForm.GetValue("거래처변경시_새전표", "False") == "True")
                {
                    if (!isCustUpdate)
                    {
                        RefreshDataTable(this.MasterIndex);
                        return; //branch. opt
                    }

                    m_isRefreshCustomer = true;

                    try
                    {
                        int code = fbCustomer.GetCodeToInt(0);
                        string text = fbCustomer.Text;
                        // 새전표 작성 전에 거래처 값을 백업함
                        Modules.ControlsUtil.PerformClick(btnNew); // 새전표 작성
                        fbCustomer.SetTextCode(code, text);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        m_isRefreshCustomer = false;
                    }
                }
                else
                {
                    // Without that option, only a real change is applied: the customer info is
                    // refreshed and the whole master is saved through UpdateMasterAll.
                    if (!isCustUpdate) return; //branch. opt
                    
                    RefreshCustomerInfo(fbCustomer.GetCodeToInt(0));

                    // 즉시 반영
                    if (!UpdateMasterAll())
                    {
                        // insert 실패하면 화면 clear(초기화시키기 위해)..                   
                        DoNewSlip();
                    }
                    return;
                }
            }

            // Runs for an unsaved slip, including after the new-slip branch above whenever that
            // branch left MasterIndex at -1. The customer info is loaded first. A trading-stop
            // customer confirmed by IsSaleStopYn, or one that fails the signing-document check
            // under those two add-ons, starts another new slip and puts focus back in the customer
            // box. With the weblink option and user notices on, a modal notice window for the
            // customer follows.
            if (MasterIndex == -1)
            {
                RefreshCustomerInfo(fbCustomer.GetCodeToInt(0));
                
                // 거래처의 거래중지기능 적용
                if((bool)m_dtRowCust["tradestop_yn"] && DbObject.CustomersTable.IsSaleStopYn(fbCustomer.Text, true))
                {
                    Modules.ControlsUtil.PerformClick(btnNew); // 새전표 작성
                    fbCustomer.Focus();
                    return;
                }

                //HF1937 모두싸인 서명에 필요한 정보 입력에 따른 기능 강제
                if(GVar.ConfigDB.AddonModuSign && GVar.ConfigDB.AddonBrinelix1937Yn)
                {
                    if (!DbObject.CustomersTable.CheckModuSignDoc(m_dtRowCust, false))
                    {
                        Modules.ControlsUtil.PerformClick(btnNew); // 새전표 작성
                        fbCustomer.Focus();
                        return;
                    }
                }

                // 확인중인 주의해야할 거래처 단위품목
                if (GVar.ConfigDB.AddonWeblink
                    && GVar.LoginUser.WeblinkNotiYn)
                {
                    new CustomerNoticeWindow(fbCustomer.Code) { Owner = this.Owner }.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Writes a typed or found customer into the master row when focus leaves the box on a
        /// saved slip. Whenever a code is set, focus moves to the grid's first row before any guard
        /// is checked. The guards below skip unsaved slips, refreshes in progress, searches still
        /// running, empty text and an unchanged comp_name.
        /// </summary>
        private void fbCustomer_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            
            if (!string.IsNullOrEmpty(fbCustomer.Code))
            {
                tableView1.Focus();
                tableView1.FocusedRowHandle = 0;
            }
            
            /*-------------------------------------------
             * 2014-03-31 
             * 【시점】 fbCustomer 에서 KeyUp -> GotFocus -> LostFocus 순으로 이벤트가 발생
             * 
             *  notfound 시점의 코드가 -100 이고, ""입력하고 enter키를 치면 -100으로 return 되는 상황에
             *  change 체크없이 disp가 통과 한다면 fbCustomer_AfterFind() 내부에서 반복할 수 있다.
             *  최종적으로 finding 이벤트까지 차단하자.
             *  
             * -------------------------------------------*/

            // 전표 로드때 등 화면을 이동할 때
            if (MasterIndex == -1 || m_isRefreshMaster || m_isRefreshCustomer) return;

            // GotFocus에서 강제적으로 검색을 방지한 경우
            if (fbCustomer.IsFinding) return;

            if (fbCustomer.Text.Trim() == string.Empty) return;
            if (DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "comp_name", fbCustomer.Text) == false) return;

            // A code of 0 means free text not linked to a customer. ccode becomes DBNull, the
            // project box is cleared, and gcode takes the box's code after clearing (0 by the
            // default). Otherwise ccode takes the found code.
            if (fbCustomer.GetCodeToInt(0) == 0)
            {
                DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "ccode", System.DBNull.Value);

                // 거래처 정보 갱신
                fbProject.ClearTextAndCode();
                DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "gcode", fbProject.GetCodeToInt(0));
                if(GVar.ConfigDB.AddonProjectManage)
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt(0);
            }
            else
            {
                DbObject.TableBase.ChangedAssign(this.m_dtRowMst, "ccode", fbCustomer.GetCodeToInt(0));
            }

            // If saving comp_name fails, the box is set back to the row's original ccode and
            // comp_name, which are the values last accepted into the row.
            if (this.UpdateMasterField("comp_name") == false)
            {
                fbCustomer.SetTextCode(this.m_dtRowMst["ccode", DataRowVersion.Original].ToString(),
                    this.m_dtRowMst["comp_name", DataRowVersion.Original].ToString());
            }
        }
        #endregion
    }
}
