/*
 * Copies an imported row into the sale master and detail tables, keeps a log of what was imported,
 * and deletes sales listed in a chosen log file. It also handles the option controls and persists
 * their states through m_cfgForm. ExportToSale reads the shared rows m_dtRowMst and m_dtRowDet,
 * which must be loaded before it runs. LogFileEdit must set m_sLogFileName before AddTextLog
 * appends to it. AddTextLog writes lines in the midx;seq;time layout that SaleDataDelete splits
 * and parses back into master and detail keys. The other helpers pick a product to map an imported
 * name to, add a commission detail line, release COM objects, and resolve the default storehouse
 * from user config.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using FluentFTP;
using J3Main.DbObject;
using J3Main.Properties;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Color = System.Windows.Media.Color;

namespace J3Main
{
    public partial class SaleImportUC : MdiChildCommon
    {
        private void cmbSaleChargeStoreType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves nothing when no item was deselected (the first selection set at load) or when
            // the combo is empty, so only later changes are stored.
            if (e.RemovedItems.Count == 0 || cmbSaleChargeStoreType.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbSaleChargeStoreType", cmbSaleChargeStoreType.SelectedIndex.ToString());
        }

        /// <summary>
        /// Builds one master row and one detail row, validating and inserting each in turn. Any
        /// failed validation or insert returns false. A failure after the master insert still
        /// leaves saleMstIndex set to the new midx.
        /// </summary>
        private bool ExportToSale(out int saleMstIndex, out int saleDetIndex, string dealdate)
        {
            // Both outputs start at -1, so a false return before either insert reports no index.
            saleMstIndex = -1;
            saleDetIndex = -1;

            DataRow nRowMst = null;

            //-------------
            // 매출 마스터
            //-------------
            TableBase _dbSaleMst = new SaleMstTable(GVar.Db, m_bizMode);
            DataTable dtSaleMst = GVar.Db.GetEmptyDataTable(_dbSaleMst.TableName);
            // Only dealdate, ccode and ocode are copied from the imported master row. The other
            // columns keep the defaults that GetNewRow gives the empty table schema.
            nRowMst = _dbSaleMst.GetNewRow(dtSaleMst);
            nRowMst["dealdate"] = m_dtRowMst["dealdate"];
            nRowMst["ccode"] = m_dtRowMst["ccode"];
            nRowMst["ocode"] = m_dtRowMst["ocode"];

            nRowMst["input_type"] = DataInputPath.EXCEL;
            nRowMst["data_creator"] = GVar.LoginUser.UserCode;
            nRowMst["data_updater"] = GVar.LoginUser.UserCode;

            #region 벨리데이션 체크하기

            // If validation fails, the table's own message is shown when it set one. Otherwise the
            // generic resource text is shown.
            if (!_dbSaleMst.IsValidInput(SaveMode.ADDNEW, nRowMst))
            {
                if (_dbSaleMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbSaleMst.LastInvalidErrMessage);
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            #endregion 벨리데이션 체크하기

            if (!_dbSaleMst.InsertRow(nRowMst, true))
            {
                return false;
            }

            // The key is read back from nRowMst after InsertRow, so the cast needs the column to
            // hold an int at this point.
            saleMstIndex = (int)nRowMst["midx"];

            if (saleMstIndex == -1) return false;

            //-------------
            // 매출 상세
            //-------------
            TableBase _dbSaleDet = null;
            DataTable dtSaleDet = null;
            _dbSaleDet = new SaleDetTable(GVar.Db, m_bizMode);
            dtSaleDet = GVar.Db.GetEmptyDataTable(_dbSaleDet.TableName);

            // The target quantity comes from the master row, while the detail row still carries
            // the quantity read from the file. The two are compared below.
            double qty = (double)m_dtRowMst["qty"];

            // The cast needs a selected storehouse. A null SelectedValue throws here.
            int iStoreHouse = (int)cmbStoreHouses.SelectedValue;

            DataRow nRowDet = _dbSaleDet.GetNewRow(dtSaleDet);
            // These columns are copied verbatim from the imported detail row.
            string[] strFields = { "pcode", "pname", "pnorm", "price", "remarks" };
            for (int i = 0; i < strFields.Length; i++)
            {
                nRowDet[strFields[i]] = m_dtRowDet[strFields[i]];
            }
            nRowDet["midx"] = nRowMst["midx"];
            // seq starts at 0 and is read back after the insert to fill saleDetIndex.
            nRowDet["seq"] = 0;

            // The amounts start from the imported detail row and are kept as they are unless the
            // quantity differs.
            double _supAmt = (double)m_dtRowDet["sup_amt"];
            double _vat = (double)m_dtRowDet["vat"];
            double _dc = (double)m_dtRowDet["dc"];
            double _totAmt = (double)m_dtRowDet["tot_amt"];
            double _boxQty = (double)m_dtRowDet["box_qty"];
            double _pceQty = (double)m_dtRowDet["pce_qty"];


            //수량이 변하면 금액,부가세 등 새로 계산한다.
            double _qty = (double)m_dtRowDet["qty"];

            //수량차이 생긴다.
            if (_qty != qty)
            {
                // Amounts are recomputed from unit price times the new quantity. Example: price
                // 1000, old qty 10, new qty 4 gives _money 4000. With vat 0, supply becomes 4000
                // and vat stays 0. If 1000×10 equals the old supply, supply becomes 4000 and VAT
                // is added on top by CalcVatExcluding. Otherwise CalcSupply splits 4000 and vat
                // takes the remainder.
                double _price = (double)m_dtRowDet["price"];
                double _money = _price * qty;

                if (_vat == 0)
                {
                    _supAmt = _money;
                }
                else if ((_price * _qty) == _supAmt)
                {
                    _supAmt = _money;
                    _vat = FnPrice.CalcVatExcluding(_money);
                }
                else
                {
                    _supAmt = FnPrice.CalcSupply(_money);
                    _vat = _money - _supAmt;
                }

                // The discount is prorated per unit and then rounded. Example: dc 500 over old qty
                // 10 gives 50 per unit, so 4 units give 200. A detail qty of 0 makes these ratios
                // non-finite.
                _dc = Math.Round(((double)m_dtRowDet["dc"] / (double)_qty) * qty);
                _totAmt = _supAmt + _vat - _dc;
                // Unlike dc, the rounding is applied to the per-unit ratio before multiplying.
                // Example: box_qty 5 over qty 10 gives 0.5, which Math.Round takes to the even
                // value 0, so the result is 0.
                _boxQty = Math.Round(((double)m_dtRowDet["box_qty"] / (double)_qty)) * qty;
                _pceQty = Math.Round(((double)m_dtRowDet["pce_qty"] / (double)_qty)) * qty;
            }

            // The master quantity is written even when no recalculation happened.
            nRowDet["qty"] = qty;
            nRowDet["sup_amt"] = _supAmt;
            nRowDet["vat"] = _vat;
            nRowDet["dc"] = _dc;
            nRowDet["tot_amt"] = _totAmt;


            nRowDet["box_qty"] = _boxQty;
            nRowDet["pce_qty"] = _pceQty;

            nRowDet["scode"] = iStoreHouse;
            nRowDet["charge_code"] = m_dtRowMst["charge_code"];
            nRowDet["cost_amt"] = -1; //원가입력해주기 원가는 입력되지 않는다. 
            nRowDet["data_creator"] = GVar.LoginUser.UserCode;
            nRowDet["data_updater"] = GVar.LoginUser.UserCode;

            #region 원가 넣기

            // cost_self is filled only in SALE mode, from selectBuyprice using the product code
            // and the master office code. Both are parsed with Int32.Parse, so they must be
            // numeric strings.
            if (m_bizMode == BizMode.SALE)
            {
                nRowDet["cost_self"] = ((SaleDetTable)_dbSaleDet).selectBuyprice(Int32.Parse(nRowDet["pcode"].ToString()),
                    Int32.Parse(nRowMst["ocode"].ToString()));
            }

            #endregion 원가 넣기

            #region 벨리데이션 체크하기

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, nRowDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbSaleDet.LastInvalidErrMessage);
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            #endregion 벨리데이션 체크하기

            // The master row is passed with the detail insert.
            if (!_dbSaleDet.InsertRow(nRowDet, nRowMst, true, false))
            {
                return false;
            }


            // Returns the seq held by nRowDet after the insert.
            saleDetIndex = (int)nRowDet["seq"];

            
            return true;
        }

       

        

        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
            // Opens the cancel window as a modal dialog owned by the window that hosts this
            // control.
            SaleImportCancelWindow saleImportCancelWindow = new SaleImportCancelWindow(m_bizMode, false);
            saleImportCancelWindow.Owner = Window.GetWindow(this);
            saleImportCancelWindow.ShowDialog();
        }
        
        /// <summary>
        /// Sets m_sLogFileName under the current directory, creating the folder when it is missing.
        /// Whatever m_nLogFileff holds, both branches build the same folder path.
        /// </summary>
        private void LogFileEdit()
        {
            string fileName = string.Empty;
            string logPath = string.Empty;

            if (m_nLogFileff == 0)
            {
                logPath = Directory.GetCurrentDirectory() + "\\DBS" + @"\엑셀가져오기_로그";
            }
            else
            {
                logPath = Directory.GetCurrentDirectory() + "\\DBS" + @"\엑셀가져오기_로그";
            }

            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }

            // With an empty path the field keeps its previous value.
            if (this.txtPath.Text.Length > 0)
            {
                // Takes the text after the last backslash. Example: C:\data\sales.xlsx gives
                // sales.xlsx, then sales. The final name is <bizMode
                // number>_<yyMMdd_HHmmss>_sales.log. A name with no dot makes the second Substring
                // throw.
                fileName = txtPath.Text.Substring(txtPath.Text.LastIndexOf(@"\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf(@"\") - 1);
                fileName = fileName.Substring(0, fileName.LastIndexOf("."));

                m_sLogFileName = logPath + @"\" + ((int)m_bizMode).ToString() + "_"
                                + DateTime.Now.ToString("yyMMdd_HHmmss_")
                                + fileName + ".log";
            }
        }

        /// <summary>
        /// Writes one midx;seq;time line per call, which is the layout SaleDataDelete parses.
        /// data_created must be parseable by DateTime.Parse, and the time is cut to minutes.
        /// </summary>
        private void AddTextLog(string midx, string seq, string data_created)
        {
          
            // AppendAllText creates the file on the first call and appends on later calls.
            System.IO.File.AppendAllText(m_sLogFileName,
                midx + ";" +
                seq + ";" +
                DateTime.Parse(data_created).ToString("yyMMddHHmm") +
                System.Environment.NewLine);
        }

        /// <summary>
        /// Reads a chosen log file and rebuilds the listed master and detail keys into m_dtTableMst
        /// and m_dtTableDet. It checks that every detail still exists, asks for confirmation, then
        /// deletes the details master by master and calls DeleteEmptyMaster for each master.
        /// </summary>
        private void SaleDataDelete()
        {
            string adr = string.Empty;

            // An exception inside the try is swallowed, leaving adr empty for the ReadAllLines
            // call below.
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.DefaultExt = ".log";
                ofd.Filter = "LOG file|*.log;*.log";

                var result = ofd.ShowDialog();
                // A cancelled dialog ends the method without touching any data.
                if (result != true) return;

                if (System.IO.File.Exists(ofd.FileName) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393, ""); // 파일이 존재하지 않습니다.
                    return;
                }
                adr = ofd.FileName;
            }
            catch (Exception)
            {

            }

            string[] lines = null;
            lines = File.ReadAllLines(adr);
            int midx = -1, seq = -1;
            string data_created = string.Empty;

            // dic and masterKey are fields that are reused, so they are cleared at the start of
            // each run.
            dic.Clear();
            masterKey.Clear();

            if (lines.Length > 0)
            {
                ProgressDialog f = new ProgressDialog();

                string title = string.Empty;
                if (m_bizMode == BizMode.SALE)
                {
                    title = Properties.Resources.Str01035;// 매출전표 
                }
                else
                {
                    title = Properties.Resources.Str01036;//매입전표
                }

                foreach (var line in lines)
                {
                    var arr = line.Split(';');

                    // A line with fewer than three fields shows a message and is skipped, and the
                    // loop goes on. A non-numeric midx or seq makes int.Parse throw.
                    if (arr.Length > 2)
                    {
                        midx = int.Parse(arr[0].ToString());
                        seq = int.Parse(arr[1].ToString());
                        data_created = arr[2].ToString();

                        readTextClass rtc = new readTextClass();
                        rtc.midx = midx;
                        rtc.seq = seq;
                        // The key joins the two numbers with no separator. For example, 12 and 3
                        // give "123", the same key that 1 and 23 give.
                        rtc.key = midx.ToString() + seq.ToString();
                        rtc.logtime = data_created;

                        dic.Add(rtc, rtc.key);

                        // masterKey keeps each midx once, so each master gets only one row below.
                        if (!masterKey.ContainsKey(midx.ToString()))
                        {
                            masterKey.Add(midx.ToString(), midx);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str04616);
                    }
                }

                string query = "";
                // The prefix is reused, and each detail appends its own midx and seq condition.
                query = " SELECT * FROM " + this.DET_TABLE_NAME + " WHERE";
                string condition = "";

                if (dic.Count > 0)
                {
                    // The tables are loaded for their schema and then emptied. From here on they
                    // hold only rows rebuilt from the log.
                    this.LoadMaster();
                    this.LoadDetail();
                    m_dtTableMst.Clear();
                    m_dtTableDet.Clear();

                    // Each distinct midx becomes a master row with only midx set. AcceptChanges
                    // leaves that row marked unchanged. The table objects are recreated on each
                    // pass, and the last ones are the ones used for deleting.
                    foreach (var items in masterKey)
                    {
                        m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
                        m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);

                        m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
                        m_dtRowMst["midx"] = items.Value;
                        m_dtRowMst.AcceptChanges();
                    }

                    foreach (var item in dic)
                    {
                        condition = " midx = " + item.Key.midx + " AND seq = " + item.Key.seq;

                        // A single missing detail shows a message and ends the whole run before
                        // anything is deleted.
                        if (GVar.Db.GetDataTable(query + condition, true, false).Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str04617);
                            return;
                        }

                        // The detail row carries only midx and seq, which is all the delete loop
                        // reads.
                        m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);
                        m_dtRowDet["midx"] = item.Key.midx;
                        m_dtRowDet["seq"] = item.Key.seq;

                    }

                    if (m_dtTableMst.Rows.Count > 0)
                    {

                        // Answering anything but Yes returns before any delete.
                        if (MsgBox.ShowYesNo(Properties.Resources.Str04405, "", false) != MessageBoxResult.Yes)
                            return;
                        f.Show(this.Owner, title + Properties.Resources.Str04610, m_dtTableMst.Rows.Count);

                        foreach (DataRow nRowMst in m_dtTableMst.Rows)
                        {
                            int midxx = int.Parse(nRowMst["midx"].ToString());

                            if (m_dtTableDet.Rows.Count > 0)
                            {
                                // Picks this master's detail rows from the rebuilt table.
                                DataRow[] drs = this.m_dtTableDet.Select(" midx =" + midxx);

                                if (drs.Length > 0)
                                {
                                    foreach (DataRow nRowDet in drs)
                                    {
                                        f.Increase();
                                        // A failed validity check or delete closes the progress
                                        // dialog and stops the run.
                                        if (m_dbDet.IsValidDelete(midxx.ToString(), nRowDet["seq"].ToString()) == false)
                                        {
                                            f.Close();
                                            return;
                                        }

                                        if (m_dbDet.DeleteRow(midxx.ToString(), nRowDet["seq"].ToString(), true) == false)
                                        {
                                            f.Close();
                                            return;
                                        }
                                    }

                                    // Runs after all of this master's listed details are deleted,
                                    // with the master key.
                                    m_dbMst.DeleteEmptyMaster(midxx);
                                }
                            }
                        }
                    }
                    f.Close();
                    // The reported count is the number of distinct midx values read from the log.
                    int cnt = m_dtTableMst.Rows.Count;
                    
                    MsgBox.ShowInformation(cnt.ToString() +
                                           Properties.Resources.Str04732, GMod.GetApplicationProductName()); // 건의 전표가 삭제 되었습니다.
                }
            }
        }

        private void chkApplyBase1_Click(object sender, RoutedEventArgs e)
        {
            // Stores the check state as text. A null IsChecked gives an empty string.
            this.m_cfgForm.SetValue("기초단가에적용1", chkApplyBase1.IsChecked.ToString());
        }

        private void chkApplyBase2_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("기초단가에적용2", chkApplyBase2.IsChecked.ToString());
        }

        private void btnPNameOnly_Click(object sender, RoutedEventArgs e)
        {
        }

        private void chkApplyDC_Click(object sender, RoutedEventArgs e)
        {
            // Saves the state first, then updates the discount combo to match it.
            this.m_cfgForm.SetValue("할인액필드지정", chkApplyDC.IsChecked.ToString());
            Setting_ApplyDC();
        }

        private void Setting_ApplyDC()
        {
            // Only an explicit true enables the combo. Unchecked and indeterminate both disable
            // it.
            if (chkApplyDC.IsChecked == true)
            {
                this.cmbDC.IsEnabled = true;
            }
            else
            {
                this.cmbDC.IsEnabled = false;
            }
        }

        private void btnApplyDC_Click(object sender, RoutedEventArgs e)
        {
            // Only shows an information message. No setting changes here.
            MsgBox.ShowInformation(Properties.Resources.Str04733, GMod.GetApplicationProductName());
        }

        private void WelrarioModeChange()
        {
            // Without the license flag nothing is hidden. With it, the VAT row height is set to 0
            // as well as the controls being collapsed.
            if (GVar.License.bWelrarioAgencyYn == false)
                return;

            dck_ProdCateName.Visibility = Visibility.Collapsed;

            dck_Vat1.Visibility = Visibility.Collapsed;
            dck_Vat2.Visibility = Visibility.Collapsed;
            Rdf_Vat.Height = new GridLength(0);

            pnlApplyBase1.Visibility = Visibility.Collapsed;
            pnlApplyBase2.Visibility = Visibility.Collapsed;

          }

        /// <summary>
        /// Shows the imported name and spec, then opens one product finder chosen by PC config.
        /// Each finder allows a single selection, no new products, and only the login office.
        /// Returns the picked product code, or -1 when nothing is picked. A mapping row is inserted
        /// only when a code is returned.
        /// </summary>
        private int SearchSyncProd(string _sPname, string _sPnorm)
        {
            int _iPcode = -1;
            DataRow nRow = null;

            MsgBox.ShowInformation("매핑할 상품명(규격) :" + _sPname + "(" + _sPnorm + ")","");
            // The first flag takes priority over the second. bool.Parse throws if either stored
            // value is not True or False.
            if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params("");
                p.IsAllowMultiSelect = false;
                p.IsAllowProdAddNew = false;
                p.Ocode = GVar.LoginUser.OfficeCode;
                nRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params p = new ProductFindWindow.Params("");
                p.IsAllowMultiSelect = false;
                p.IsAllowProdAddNew = false;
                p.Ocode = GVar.LoginUser.OfficeCode;
                nRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params("");
                p.IsAllowMultiSelect = false;
                p.IsAllowProdAddNew = false;
                p.Ocode = GVar.LoginUser.OfficeCode;
                nRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));
            }

            if (nRow != null)
            {
                // The selected row's code column must be a numeric string.
                _iPcode = Int32.Parse(nRow["code"].ToString());
            }

            if (_iPcode != -1)
            {
                InsertImProdMapping(_iPcode, _sPname, _sPnorm);
            }

            return _iPcode;
        }

        private void InsertImProdMapping(int _iPcode, string _sPname, string _sPnorm)
        {
            string qry = string.Empty;
            qry = "INSERT INTO `import_prod_sync` (`pcode`, `pname`, `pnorm`) VALUES (";
            // The product code is written as a number, and both texts go through EscapeSqlText
            // before being quoted.
            qry += string.Format("{0}, '{1}', '{2}')",_iPcode, EscapeSqlText(_sPname), EscapeSqlText(_sPnorm));
            GVar.Db.ExecuteNonQuerySilent(qry);
        }

        /// <summary>
        /// Null becomes an empty string. Backslashes are doubled, then single quotes are doubled.
        /// Example: O'Neil\x becomes O''Neil\\x.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null) return string.Empty;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options window gets the same m_cfgForm, so settings changed there go into the
            // store this control reads.
            var p = new SaleImportPSOptionWindow(m_cfgForm);
            p.Owner = this.Owner;
            var result = p.ShowDialog();
        }

        private void chkBoxOrQty_Click(object sender, RoutedEventArgs e)
        {
            // Unchecked shows the single quantity field. Checked hides it and shows unit fields
            // according to the company flags: neither flag hides all of them, box alone shows box
            // and piece, and any bowl use shows all three.
            this.m_cfgForm.SetValue("매출엑셀가져오기_박스수량사용여부", chkBoxOrQty.IsChecked.ToString());

            if (chkBoxOrQty.IsChecked == false)
            {
                dpQty.Visibility = Visibility.Visible;

                dpBoxQty.Visibility = Visibility.Collapsed;
                dpBowlQty.Visibility = Visibility.Collapsed;
                dpPceQty.Visibility = Visibility.Collapsed;
                lblQty.FontWeight = FontWeights.Bold;
                lblBoxQty.FontWeight = FontWeights.Normal;
                lblBowlQty.FontWeight = FontWeights.Normal;
                lblPceQty.FontWeight = FontWeights.Normal;
            }
            else
            {
                dpQty.Visibility = Visibility.Collapsed;

                if (GVar.IsBoxUse == false && GVar.IsBowlUse == false)
                {
                    //회사가 박스/공기 아닐때는 박스 수량 숨긴다.
                    dpBoxQty.Visibility = Visibility.Collapsed;
                    dpBowlQty.Visibility = Visibility.Collapsed;
                    dpPceQty.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (GVar.IsBoxUse == true && GVar.IsBowlUse == false)
                    {
                        // The checkbox caption is updated only in the checked branch. Unchecking
                        // keeps the last caption.
                        chkBoxOrQty.Content = Properties.Resources.Str02052;
                        dpBoxQty.Visibility = Visibility.Visible;
                        dpBowlQty.Visibility = Visibility.Collapsed;
                        dpPceQty.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        chkBoxOrQty.Content = Properties.Resources.Str06922;
                        dpBoxQty.Visibility = Visibility.Visible;
                        dpBowlQty.Visibility = Visibility.Visible;
                        dpPceQty.Visibility = Visibility.Visible;
                    }
                }

                lblQty.FontWeight = FontWeights.Normal;
                lblBoxQty.FontWeight = FontWeights.Bold;
                lblBowlQty.FontWeight = FontWeights.Bold;
                lblPceQty.FontWeight = FontWeights.Bold;
            }
            
        }

        /// <summary>
        /// Fills the given detail row as a one-unit commission line with product code 1. Price and
        /// total both equal the commission amount. Supply and VAT are split from that amount using
        /// the customer's vattype, and the row is validated and inserted. It returns false with no
        /// message on failure.
        /// </summary>
        private bool ExportToSaleDetail_Commission(int _iMidx, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet ,int _scode, DataRow _nRow_Cust, double _dComPrice)
        {

            double _supAmt = 0, _vat = 0, _money = 0;
            TaxType tax_type = TaxType.NORMAL_TAX; //과세
            TaxCalculateType vat_type = TaxCalculateType.ADD_TAX; //부터세 계산
            // The customer row must carry a numeric vattype; this cast overrides the ADD_TAX
            // default set above.
            vat_type = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            // The split is computed from the total for quantity 1. _money is not written to the
            // row.
            FnPrice.GetPriceAmtVatByTotal(_dComPrice, 1, tax_type, vat_type, out _money, out _supAmt, out _vat);

            _dtRowSaleDet["midx"] = _iMidx;
            _dtRowSaleDet["pcode"] = 1;
            _dtRowSaleDet["pname"] = "수수료";
            _dtRowSaleDet["pnorm"] = string.Empty;
            _dtRowSaleDet["qty"] =1;
            _dtRowSaleDet["price"] = _dComPrice;
            _dtRowSaleDet["sup_amt"] = _supAmt;
            _dtRowSaleDet["vat"] = _vat;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = _dComPrice;
            _dtRowSaleDet["tax_type"] = 1;
            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            _dtRowSaleDet["pce_qty"] = 1;
            _dtRowSaleDet["remarks"] = "거래처 수수료";
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            #region 벨리데이션 체크하기

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                return false;
            }

            #endregion 벨리데이션 체크하기

            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }


            return true;
        }



        private void ReleaseObject(object obj)
        {
            try
            {
                // Only a non-null object is released. GC.Collect runs in the finally block whether
                // or not the release throws.
                if(obj != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                    obj = null;
                }
            }
            catch (Exception e)
            {
                obj = null; //해제시 참조하던 Object를 비운다.
                throw e;
            }
            finally
            {
                GC.Collect();
            }
        }

        private int GetDefaultStoreHouse(out string _storehouseName)
        {
            // Starts from the login user's storehouse. That value is kept when the config value is
            // neither "1" nor "2", which includes the stored default "0".
            int ret = GVar.LoginUser.StoreHouseCode;
            _storehouseName = GVar.LoginUser.StoreHouseName;

            //미지정 출고창고 가져오기
            IConfigManager dic = GMod.GetUserConfig("SaleSaveUC" + m_bizMode.ToString(), 1);
            // The config is read per business mode through the "SaleSaveUC" plus mode key.
            string value = dic.GetValue("창고기본값", "0");
            if (value != null)
            {
                switch (value)
                {
                    //로그인 창고
                    case "1":
                        // Takes the first cached storehouse of the login office and sets its name
                        // through the out parameter.
                        ret = StoreHousesTable.GetFirstDataInCache(GVar.Db,
                                                                   GVar.LoginUser.OfficeCode,
                                                                   out _storehouseName);
                        break;
                    //최근출고 창고
                    case "2":
                        //최근출고창고 찾기
                        StringBuilder strLastOutputSearch = new StringBuilder();
                        strLastOutputSearch.AppendFormat("select d.scode from {0} d", DET_TABLE_NAME);
                        // Looks up the storehouse codes used in the details of the customer's
                        // highest midx master, grouped by scode.
                        strLastOutputSearch.AppendFormat(" where d.midx=(select max(midx) from {0} where ccode={1})", MST_TABLE_NAME, fbCustomer.Code);
                        strLastOutputSearch.Append(" group by d.scode");
                        object data = GVar.Db.ExecuteScalarObject(strLastOutputSearch.ToString());
                        // When the query returns null, the login storehouse and its name are kept.
                        // Otherwise the value must be a boxed int for the cast, and the name is
                        // looked up again.
                        if (data != null)
                        {
                            ret = (int)data;
                            _storehouseName = StoreHousesTable.GetName(ret.ToString(), GVar.Db);
                        }
                        break;
                }

                
            }

            return ret;
        }
    }
}
