/*
 * Copies an existing estimate, made of a master row and its detail rows, into a new estimate with
 * a chosen date, office and customer. The constructor keeps the source rows, and loading the
 * window fills the office combo and the customer finder. Pressing OK runs DoCopy, which reads the
 * inputs into fields, validates them and then calls DataCopyMain. DataCopyMain loads the target
 * customer row, may offer to save special prices, inserts the master and then the details, because
 * each detail row needs the new master key. On success NewMasterIndex holds that key and
 * DialogResult becomes true; on failure the source detail table's changes are rolled back.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Editors;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// EstimateCopyDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EstimateCopyDialog : Window
    {
        /// <summary>
        /// Per-window user settings, keyed by this class's type name, are passed to the shared load
        /// and closing routines.
        /// </summary>
        IConfigManager m_cfgForm = null;
        DataRow m_mastRow = null;
        DataTable m_detTable = null;
        /// <summary>
        /// A source customer code of 0 stands for an ad-hoc customer whose master row has no ccode.
        /// </summary>
        int m_custCodeFrom = 0;
        string m_custNameFrom = null;
        DateTime m_estiDate;
        int m_custCodeTo = 0;
        string m_custNameTo = null;
        int m_officeCode;

        /// <summary>
        /// Target customer row loaded by DataCopyMain, with price_no and dcrate aliased from the
        /// sale columns; it stays null when the target is an ad-hoc customer, and the detail copy
        /// and special-price step both read it.
        /// </summary>
        public DataRow dtRowCust = null;

        /// <summary>
        /// Set only by DoCopy, to the new master midx or to -1 when a copy step fails; callers
        /// should read it after DialogResult is true.
        /// </summary>
        public int NewMasterIndex { get; private set; }

        /// <summary>
        /// 생성자
        /// </summary>
        public EstimateCopyDialog(DataRow _mastRow, DataTable _detTable)
        {
            InitializeComponent();
            m_mastRow = _mastRow;
            m_detTable = _detTable;
            // A DBNull ccode maps to 0 so later code can test "code > 0" for a registered
            // customer; the target starts out equal to the source.
            m_custCodeFrom = (_mastRow["ccode"] == DBNull.Value ? 0 : (int)_mastRow["ccode"]);
            m_custNameFrom = _mastRow["comp_name"].ToString();
            m_custCodeTo = m_custCodeFrom;
            m_custNameTo = m_custNameFrom;
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        #region :: 이벤트 핸들러 ::

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the dialog closes before any control is initialised.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            this.InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hands the config object back to the shared closing routine.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // DataCopyDetail recalculates prices on m_detTable before inserting, so a failed copy
            // undoes all edits to it since its last AcceptChanges.
            if (this.DoCopy() == false)
            {
                m_detTable.RejectChanges();
                return;
            }
            // Setting DialogResult on a window shown with ShowDialog also closes it.
            this.DialogResult = true;
        }

        #endregion :: 이벤트 핸들러 ::

        /// <summary>
        /// ui 초기화
        /// </summary>
        /// <returns></returns>
        bool InitControls()
        {
            // The new estimate date defaults to today, not to the source estimate's date.
            this.dtpDate.ToDay();
            // Both branches preselect the source estimate's office; only the second argument of
            // the combo data query differs, depending on the addon setting.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""),
                      FillComboBoxUtil.TopItemType.NONE, (int)m_mastRow["ocode"]);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""),
                       FillComboBoxUtil.TopItemType.NONE, (int)m_mastRow["ocode"]);
            }
            // For non-admin users the office combo is enabled only with the view-or-use
            // permission; admins keep its default state.
            if (GVar.LoginUser.IsAdmin == false)
            {
                if (GVar.Auth.GetValue("SaleCopyDialog_Select_Office", AuthorityType.VIEW_OR_USE , false, true) == false)
                {
                    cmbOffice.IsEnabled = false;
                }
                else
                {
                    cmbOffice.IsEnabled = true;
                }
            }

            // The finder is scoped to the office currently selected, so this must run after the
            // combo has been filled and a value selected.
            CustomersFindWindow.Params findParms = new CustomersFindWindow.Params("");
            findParms.BizMode = BizMode.SALE;
            findParms.Ocode = (int)cmbOffice.SelectedValue;
            findParms.IsAllowAddNew = true;  //신규 거래처 등록
            fbCustomer.Parms = findParms;
            // A registered customer is shown with its code; an ad-hoc one carries only its name,
            // leaving the finder's code at 0.
            if (m_custCodeTo > 0)
            {
                fbCustomer.SetTextCode(m_custCodeTo, m_custNameTo);
            }
            else
            {
                fbCustomer.Text = m_custNameTo;
            }
            return true;
        }

        /// <summary>
        /// 입력값 체크
        /// </summary>
        /// <returns></returns>
        bool IsValid()
        {
            // The date must be strictly after the last closing date: if closing was on the 31st,
            // an estimate dated the 31st is rejected and the 1st is accepted.
            if (m_estiDate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04050, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                return false;
            }

            if (this.fbCustomer.Text == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04056, "");
                return false;
            }
            // A code of 0 means an ad-hoc customer typed as free text.
            if (this.fbCustomer.GetCodeToInt(0) == 0)
            {
                // Index 1 (customer price) and index 2 (base price) need a registered customer's
                // price data, so only index 0, a plain copy, is allowed here.
                int priceTypeIndex = ControlsUtil.GetRadioButtonCheckedIndex(new RadioButton[] { this.rdoPriceType1, this.rdoPriceType2, this.rdoPriceType3 });
                if (priceTypeIndex == 1 || priceTypeIndex == 2)
                {
                    System.Windows.MessageBox.Show("임의 거래처인 경우, 거래처 단가적용 및 기본 단가로 복사할 수 없습니다.");
                    return false;
                }

                // Even with a plain copy, the user must confirm continuing with an ad-hoc
                // customer.
                if (MsgBox.ShowYesNo(Properties.Resources.Str04061, "", false) == MessageBoxResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 복사
        /// </summary>
        /// <returns></returns>
        bool DoCopy()
        {
            // Inputs are copied into fields first, because IsValid and all the copy methods read
            // these fields rather than the controls.
            this.m_estiDate = this.dtpDate.DateTime;
            this.m_custCodeTo = this.fbCustomer.GetCodeToInt(0);
            this.m_custNameTo = this.fbCustomer.Text;
            this.m_officeCode = (int)this.cmbOffice.SelectedValue;

            if (this.IsValid() == false)
            {
                return false;
            }

            this.NewMasterIndex = this.DataCopyMain();
            // -1 is the failure value shared by DataCopyMain, DataCopyMaster and this property.
            if (this.NewMasterIndex == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 데이타 복사 메인
        /// </summary>
        int DataCopyMain()
        {
            // Reset so an earlier attempt's customer row is not reused when the target is now
            // ad-hoc.
            dtRowCust = null;
            if (m_custCodeTo > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("select c.telno, c.faxno, c.email, c.charge_code, c.code,  c.vattype, c.comp_name, c.comp_alias");
                sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate");
                sb.Append(" from customers c");
                // The code is an int, so the formatted value is always numeric.
                sb.AppendFormat(" where c.code = {0}", m_custCodeTo);
                dtRowCust = GVar.Db.GetDataRow(sb.ToString());
            }

            // A blank row from an empty table of the master schema becomes the new estimate
            // master.
            TableBase dbMst = new EstimateMstTable(GVar.Db);
            DataTable dtTableMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
            DataRow dtRowMst = dbMst.GetNewRow(dtTableMst);


            /// :: 특별단가 저장 
            if (GVar.ConfigDB.OptUseSpecialPrice && Convert.ToBoolean(GMod.GetUserConfig("EstimateSaveUC", 1).GetValue("견적서복사_특별단가저장안함", "False")) == false)
            {
                isSaveSpecialPrice(dtTableMst);           
            }


            // The master must be inserted before the details because each detail row stores its
            // midx.
            int midx = DataCopyMaster(dbMst, dtRowMst, dtRowCust);
            if (midx == -1)
            {
                return -1;
            }

            TableBase dbDet = new EstimateDetTable(GVar.Db);
            if (DataCopyDetail(midx, dtRowMst, dbDet) == false)
            {
                return -1;
            }
            return midx;
        }

        /// <summary>
        /// 마스터 복사
        /// </summary>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dtRowCust"></param>
        /// <returns></returns>
        int DataCopyMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _dtRowCust)
        {
            _dtRowMst["estidate"] = this.m_estiDate;
            _dtRowMst["deliverydate"] = this.m_estiDate;

            // For an ad-hoc target, contact and VAT fields come from the source master; otherwise
            // they come from the loaded customer row.
            if (this.m_custCodeTo == 0)
            {
                _dtRowMst["ccode"] = DBNull.Value;
                _dtRowMst["telno"] = this.m_mastRow["telno"];
                _dtRowMst["faxno"] = this.m_mastRow["faxno"];
                _dtRowMst["email"] = this.m_mastRow["email"];
                _dtRowMst["charge_code"] = this.m_mastRow["charge_code"];
                _dtRowMst["vattype"] = this.m_mastRow["vattype"];
            }
            else
            {
                _dtRowMst["ccode"] = this.m_custCodeTo;
                _dtRowMst["telno"] = _dtRowCust["telno"];
                _dtRowMst["faxno"] = _dtRowCust["faxno"];
                _dtRowMst["email"] = _dtRowCust["email"];
                _dtRowMst["charge_code"] = _dtRowCust["charge_code"];
                _dtRowMst["vattype"] = _dtRowCust["vattype"];
            }

            // Both branches keep the name typed in the finder, even for a registered customer.
            _dtRowMst["comp_name"] = this.m_custNameTo;
            _dtRowMst["ocode"] = this.m_officeCode;
            _dtRowMst["input_type"] = DataInputPath.BASIC_COPY;
            _dtRowMst["refer"] = this.m_mastRow["refer"];
            _dtRowMst["validate"] = this.m_mastRow["validate"];
            _dtRowMst["title"] = this.m_mastRow["title"];
            _dtRowMst["paytype"] = this.m_mastRow["paytype"];
            _dtRowMst["gcode"] = this.m_mastRow["gcode"];
            _dtRowMst["remarks"] = this.m_mastRow["remarks"];
            _dtRowMst["extra1"] = this.m_mastRow["extra1"];
            _dtRowMst["extra2"] = this.m_mastRow["extra2"];
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Shows the table's own validation message when there is one, or a generic message
            // otherwise, then fails the copy.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }
            // The new key is read back from the row's midx column after the insert.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 상세 복사
        /// </summary>
        /// <param name="_mastIndex"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dbDet"></param>
        /// <returns></returns>
        bool DataCopyDetail(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet)
        {
            DataTable dtTableDet = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
            // Only these columns are carried over from each source line; keys, sequence and audit
            // fields are set below.
            string[] fields = new string[] { "pcode", "pname", "pnorm", "unit", "qty", "price"
                                                              , "sup_amt", "vat", "tot_amt", "tax_type"
                                                              , "box_qty", "bowl_qty", "pce_qty"
                                                              , "remarks", "pricetype"};

            ProgressDialog pDialog = new ProgressDialog();
            pDialog.Show(this.Owner, Properties.Resources.Str04059, m_detTable.Rows.Count);
            // One row object is reused for every line, with its values overwritten on each pass
            // before its insert.
            DataRow dtRowDet = _dbDet.GetNewRow(dtTableDet);
            
            
            // The radio index becomes the recalculation kind: 0 plain copy, 1 customer price, 2
            // base price, as the special-price switch also treats them.
            FnPrice.PriceReCalcKind priceReCalcKind = (FnPrice.PriceReCalcKind)ControlsUtil.GetRadioButtonCheckedIndex(new RadioButton[] {this.rdoPriceType1, this.rdoPriceType2, this.rdoPriceType3 });
            // Recalculates prices on the source table using the percent box, the new office and
            // the delivery date, which equals the new estimate date, before the lines are copied
            // from it.
            FnPrice.SaleReCalcPrice(GVar.Db, m_detTable, dtRowCust, priceReCalcKind, GMod.ConvertToInt(this.txtPercent.Text), BizMode.SALE, (int)_dtRowMst["ocode"], (DateTime)_dtRowMst["deliverydate"], true, true);      //가격 계산

            for (int i = 0; i < m_detTable.Rows.Count; i++)
            {
                for (int j = 0; j < fields.Length; j++)
                {
                    dtRowDet[fields[j]] = m_detTable.Rows[i][fields[j]];
                }
                dtRowDet["midx"] = _mastIndex;
                // seq is 1-based and follows the source table's row order.
                dtRowDet["seq"] = i + 1;
                dtRowDet["input_type"] = DataInputPath.BASIC_COPY;

                dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

                if (_dbDet.IsValidInput(SaveMode.ADDNEW, dtRowDet) == false)
                {
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return false;
                }

                if (_dbDet.InsertRow(dtRowDet, _dtRowMst, true, false) == false)
                {
                    return false;
                }
                pDialog.Increase();     // 진행바 증가
            }
            pDialog.Close();
            // After every line is inserted, a short floating message confirms the copy, shown for
            // 1000 ms.
            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
            return true;
        }

        /// <summary>
        /// 특별단가 저장
        /// </summary>
        /// <param name="dtTableMst"></param>
        private void isSaveSpecialPrice(DataTable dtTableMst)
        {
            int pcode = 0;
            int custCode = this.m_custCodeTo;    // 거래처 코드
            int ocode = GVar.LoginUser.OfficeCode;
            DateTime busyDate = this.m_estiDate;    // 일자
            double saveprice = 0;
            int saveCnt = 0;

            // No customer row means an ad-hoc target, so there is nothing to save special prices
            // against.
            if (this.dtRowCust == null)
            {
                return;
            }
            int priceNo = int.Parse(dtRowCust["price_no"].ToString());

            //견적서 수정(견적서 테이블 batch가 닫힌상태라 에러가 나서 save안됨) 저장하려면 아래 테이블을 만들어서 넣어줘야함.
            //견적서 입력시는 잘 작동함
            System.Data.DataTable dt = new System.Data.DataTable();
            // Collects pcode and new price pairs for lines whose price would change; it is filled
            // first and written only after confirmation.
            DataColumn column = new DataColumn("pcode", typeof(int));
            dt.Columns.Add(column);
            DataColumn column1 = new DataColumn("price", typeof(double));
            dt.Columns.Add(column1);

            FnPrice.PriceReCalcKind priceReCalcKind = (FnPrice.PriceReCalcKind)ControlsUtil.GetRadioButtonCheckedIndex(new RadioButton[] { this.rdoPriceType1, this.rdoPriceType2, this.rdoPriceType3 });
            for (int i = 0; i < m_detTable.Rows.Count; i++)
            {
                DataRow _dtRow = m_detTable.Rows[i];
                pcode = int.Parse(_dtRow["pcode"].ToString());
                saveprice = (double)_dtRow["price"];

                // The line's saleprice is the reference that the new price is compared with.
                double tempPrice = (double)_dtRow["saleprice"];
                switch ((int)priceReCalcKind)
                {
                    case 0:         //그냥 복사
                        // Plain copy scales the line price by the percent box and rounds half away
                        // from zero: 1250 at 90 gives 1125, and 1005 at 50 gives 502.5, which
                        // becomes 503.
                        saveprice = Math.Round(saveprice * (GMod.ConvertToInt(this.txtPercent.Text) / 100d), 0, MidpointRounding.AwayFromZero);
                        break;
                    case 1:         //사업장별 적용단가
                        // The three stored product prices are passed in the order base price, sale
                        // price 1, sale price 2 to work out the customer's price.
                        double[] priceInfos = J3Main.DbObject.ProductTable.GetAllPrices(GVar.Db, pcode, ocode);
                        saveprice = J3Main.DbObject.FnPrice.GetCustPrice(GVar.Db, pcode, custCode, BizMode.SALE, ocode, busyDate
                                                                            , priceNo, priceInfos[0], priceInfos[1], priceInfos[2]  //  baseprice, saleprice1, saleprice2
                                                                            , false, false, false);
                        break;
                    case 2:        // 기준단가
                        saveprice = J3Main.DbObject.ProductTable.GetPrice(GVar.Db, pcode, ocode, 1);   // Product.saleprice
                        break;
                }

                // Only lines whose new price differs from saleprice are collected; a positive new
                // price also updates the product base price when those sale options allow it.
                if (saveprice != tempPrice)
                {
                    //기준단가가 다를때만
                    if (saveprice > 0 && GVar.ConfigDB.OptCngBasicUnit_Sale && GVar.ConfigDB.OptCngBasicUnit_Estimate_Ext == false)
                    {
                        J3Main.DbObject.ProductTable.SaveBasePrice(GVar.Db, saveprice, pcode, BizMode.SALE);
                    }

                    dt.Rows.Add(new object[] { pcode, saveprice });
                    saveCnt++;
                }
            }

            // With no differing price there is nothing to ask about.
            if (saveCnt == 0)
            {
                return;
            }

            //특별단가
            if (GVar.ConfigDB.OptUseSpecialPrice && custCode > 0)
            {
                string msg = Properties.Resources.Str04072;
                // Offered only when the special-price restriction setting is "0" or the login ID
                // is "admin", compared case-insensitively.
                if (GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin")
                {
                    MessageBoxResult _result = MsgBox.ShowYesNo(msg, Properties.Resources.Str02113, true);
                    if (_result == MessageBoxResult.Yes)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            pcode = (int)row["pcode"];
                            saveprice = (double)row["price"];

                            // With this addon, zero prices are not saved as special prices;
                            // without it, every collected price is saved.
                            if (GVar.ConfigDB.AddonMarsaYn)
                            {
                                if (saveprice != 0)
                                {
                                    J3Main.DbObject.SpecialpriceTable.SaveSpecialPrice(GVar.Db, saveprice, pcode, custCode, BizMode.SALE, busyDate);
                                }
                            }
                            else
                            {
                                J3Main.DbObject.SpecialpriceTable.SaveSpecialPrice(GVar.Db, saveprice, pcode, custCode, BizMode.SALE, busyDate);
                            }
                        }
                    }
                }
            }

        }

        #region :: 여기부터 - 자동수정 메소드 ::

private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
                        // With no removed item the change is the first selection, made while the
                        // combo is filled, so the preloaded customer is kept.
                        if (e.RemovedItems.Count == 0) {
                            return;
                        }

            ((CustomersFindWindow.Params)fbCustomer.Parms).Ocode = (int)cmbOffice.SelectedValue;
            // After a real office change, the finder is rescoped to the new office and the
            // customer is cleared.
            fbCustomer.ClearTextAndCode();
        }

        #endregion :: 여기까지 - 자동수정 메소드 ::
    }
}
