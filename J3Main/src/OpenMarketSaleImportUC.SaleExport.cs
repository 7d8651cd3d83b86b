/*
 * Turns one imported order, a master row in m_dtRowMst and a detail row in m_dtRowDet, into a new
 * sale or purchase master with one detail line, rescaling the amounts when the Excel quantity
 * differs from the row's quantity. It can also undo an import by reading a log of "midx;seq;time"
 * lines and deleting those detail rows and their masters. LogFileEdit sets m_sLogFileName, and
 * AddTextLog appends to it, so LogFileEdit must run first. Other members save option checkboxes to
 * m_cfgForm, map an unmatched product name to a product code through a search window, insert a
 * fixed commission line, and parse bracketed "[code*qty]" lists into per-code quantities and
 * buy-price amounts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System;
using System.Linq;
using System.Collections.Generic;
using MjLib;
using MjWpfForms;
using J3Main;
using J3Main.DbObject;
using J3Main.Properties;
using DevExpress.Xpf.Grid;
using System.IO;
using System.Text.RegularExpressions;

namespace J3Main
{
    /// <summary>
    /// 매출단품입력UC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OpenMarketSaleImportUC : MdiChildCommon
    {
        /// <summary>
        /// Inserts a master row, taking date, customer and office from m_dtRowMst, then one detail
        /// row under it built from m_dtRowDet. Returns false as soon as validation or an insert
        /// fails. In that case saleMstIndex stays -1 if no master was inserted. saleDetIndex is set
        /// only after the detail insert succeeds.
        /// </summary>
        private bool ExportToSale(out int saleMstIndex, out int saleDetIndex, string dealdate)
        {
            //매출에 쓸 변수들.
            saleMstIndex = -1;
            saleDetIndex = -1;
            System.Data.DataRow drMst = null;
            J3Main.DbObject.TableBase db1 = new J3Main.DbObject.SaleMstTable(GVar.Db, m_bizMode);
            System.Data.DataTable dt1 = GVar.Db.GetEmptyDataTable(db1.TableName);
            drMst = db1.GetNewRow(dt1);

            drMst["dealdate"] = m_dtRowMst["dealdate"];

            drMst["ccode"] = m_dtRowMst["ccode"];
            drMst["ocode"] = m_dtRowMst["ocode"];

            drMst["input_type"] = DataInputPath.EXCEL;
            drMst["data_creator"] = GVar.LoginUser.UserCode;
            drMst["data_updater"] = GVar.LoginUser.UserCode;

            // When validation fails, the table's own message is shown if it set one, otherwise a
            // generic resource message; nothing is written.
            if (!db1.IsValidInput(SaveMode.ADDNEW, drMst))
            {
                if (db1.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(db1.LastInvalidErrMessage);
                }
                else
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }
            // A failed insert returns false with no message from this method.
            if (!(db1.InsertRow(drMst, true)))
            {

                return false;
            }

            // midx is read back from drMst after the insert. A value of -1 stops here, before any
            // detail row is built.
            saleMstIndex = (int)drMst["midx"];
            if (saleMstIndex == -1)
            {

                return false;
            }

            J3Main.DbObject.TableBase db2 = null;
            DataTable dt2 = null;

            db2 = new J3Main.DbObject.SaleDetTable(GVar.Db, m_bizMode);
            dt2 = GVar.Db.GetEmptyDataTable(db2.TableName);

            double dExcelQty = (double)m_dtRowMst["qty"];  //DataGridRow의 Qty. 이건 변하 않는 값으로 사용..(Excel에서 나온 수량)
            // The cast unboxes SelectedValue, so a storehouse must be selected in the combo before
            // export.
            int iSelStorehouseCode = (int)cmbStoreHouses.SelectedValue;

            System.Data.DataRow drDet = db2.GetNewRow(dt2);

            #region 상품 기본정보세팅
            // Product identity, unit price and remarks are copied unchanged; only quantities and
            // amounts are recalculated below.
            string[] arrCols = { "pcode", "pname", "pnorm", "price", "remarks" };

            for (int i = 0; i < arrCols.Length; i++)
            {
                drDet[arrCols[i]] = m_dtRowDet[arrCols[i]];
            }
            #endregion 상품 기본정보세팅

            drDet["midx"] = drMst["midx"];
            drDet["seq"] = 0;

            // These stored amounts are written as they are when the Excel quantity equals the row
            // quantity.
            double dSupMt = (double)m_dtRowDet["sup_amt"];
            double vat = (double)m_dtRowDet["vat"];
            double dc = (double)m_dtRowDet["dc"];
            double totAmt = (double)m_dtRowDet["tot_amt"];

            double boxQty = (double)m_dtRowDet["box_qty"];
            double pceQty = (double)m_dtRowDet["pce_qty"];

            double dProdTotQty = (double)m_dtRowDet["qty"];

            // Worked case: price 1000, row qty 4, Excel qty 2 gives dPriceMul 2000. With vat 0 the
            // supply becomes 2000. If 1000×4 equals the stored supply, supply is 2000 and VAT
            // comes from CalcVatExcluding(2000). Otherwise 2000 is split by CalcSupply, and VAT is
            // the remainder.
            if (dProdTotQty != dExcelQty) //DataRow에 답의 Qty가 Excel에서 가져온 Qty와 다른 경우
            {
                double dPrice = (double)m_dtRowDet["price"];
                double dPriceMul = dPrice * dExcelQty;

                if (vat == 0) //참고: V.A.T포함이면 MGQty와 Qty가 같다.
                {
                    dSupMt = dPriceMul;
                }
                else
                {
                    if (dPrice * dProdTotQty == dSupMt) //단가× Qty == 공급가
                    {// V.A.T 포함일 때
                        dSupMt = dPriceMul;
                        vat = FnPrice.CalcVatExcluding(dPriceMul);  //🔹VAT 포함 상품이라면 Excel에서 가져온 qty에 해당하는 가격만큼 vat액이 1원이라고 해도 잡혀있어야한다.
                    }
                    else
                    {
                        // Here price × quantity is treated as a total that includes VAT, so supply
                        // plus VAT adds back exactly to 2000 in the example.
                        dSupMt = FnPrice.CalcSupply(dPriceMul);
                        vat = dPriceMul - dSupMt;
                    }
                }

                // The discount is scaled by the same ratio and rounded. Stored dc 400 over qty 4
                // with Excel qty 2 gives 200.
                dc = Math.Round((double)m_dtRowDet["dc"] / dProdTotQty * dExcelQty);
                // The total is rebuilt from the scaled parts rather than scaled itself, so it
                // always equals supply + VAT − discount.
                totAmt = dSupMt + vat - dc;
                // The box and piece counts are scaled by Excel qty / product qty and then rounded.
                // Box 2 over qty 4 with 2 Excel units gives 1. Math.Round rounds halves
                // to even, so 0.5 becomes 0.
                boxQty = Math.Round((double)m_dtRowDet["box_qty"] / dProdTotQty * dExcelQty);
                pceQty = Math.Round((double)m_dtRowDet["pce_qty"] / dProdTotQty * dExcelQty);
            }

            #region 가공데이터 세팅
            // The detail quantity is always the Excel quantity, whether or not the branch above
            // ran.
            drDet["qty"] = dExcelQty;

            drDet["sup_amt"] = dSupMt;
            drDet["vat"] = vat;
            drDet["dc"] = dc;
            drDet["tot_amt"] = totAmt;

            drDet["box_qty"] = boxQty;
            drDet["pce_qty"] = pceQty;
            drDet["scode"] = iSelStorehouseCode;
            drDet["charge_code"] = m_dtRowMst["charge_code"];

            #endregion 가공데이터 세팅

            drDet["cost_amt"] = -1;

            drDet["data_creator"] = GVar.LoginUser.UserCode;
            drDet["data_updater"] = GVar.LoginUser.UserCode;

            // Only in SALE mode is cost_self looked up by product code and office code. Both codes
            // are parsed from the row's text, so they must hold integers.
            if (m_bizMode == BizMode.SALE)//판매
            {
                drDet["cost_self"] = ((SaleDetTable)db2).selectBuyprice(int.Parse(drDet["pcode"].ToString()), int.Parse(drMst["ocode"].ToString()));
            }

            if (!db2.IsValidInput(SaveMode.ADDNEW, drDet))
            {
                if (db2.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(db2.LastInvalidErrMessage);
                }
                else
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            // This overload also receives the master row, which the detail insert is tied to.
            if (!db2.InsertRow(drDet, drMst, true))
            {
                return false;
            }
            // seq was set to 0 above; the reported index is whatever drDet holds after InsertRow
            // returns.
            saleDetIndex = (int)drDet["seq"];
            return true;
        }

        /// <summary>
        /// Opens the import-cancel window modally, owned by the window that hosts this control,
        /// passing the current business mode.
        /// </summary>
        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
            SaleImportCancelWindow saleImportCancelWindow = new SaleImportCancelWindow(m_bizMode, false);
            saleImportCancelWindow.Owner = Window.GetWindow(this);
            saleImportCancelWindow.ShowDialog();
        }

        /// <summary>
        /// Sets m_sLogFileName under a log folder inside the working directory's DBS folder,
        /// creating the folder if needed. For txtPath "C:\in\orders.xlsx" the name is "&lt;mode
        /// number&gt;_&lt;yyMMdd&gt;_&lt;HHmmss&gt;_orders.log". An empty txtPath leaves
        /// m_sLogFileName as it was.
        /// </summary>
        private void LogFileEdit()
        {
            string sFile = string.Empty;
            string sLogFileName = string.Empty;

            // The folder is relative to the current working directory, which can differ from the
            // executable's folder.
            sLogFileName = System.IO.Directory.GetCurrentDirectory() + "\\DBS\\엑셀가져오기_로그";

            if (!System.IO.Directory.Exists(sLogFileName))
            {
                System.IO.Directory.CreateDirectory(sLogFileName);
            }

            if (txtPath.Text.Length > 0)
            {
                // Takes the text after the last backslash, then drops everything from the last
                // dot, so "orders.v2.xlsx" becomes "orders.v2".
                sFile = txtPath.Text.Substring(txtPath.Text.LastIndexOf("\\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf("\\") - 1);
                sFile = sFile.Substring(0, sFile.LastIndexOf("."));
                m_sLogFileName = sLogFileName + "\\" + ((int)m_bizMode).ToString() + "_" + System.DateTime.Now.ToString("yyMMdd_HHmmss_") + sFile + ".log";

            }
        }


        /// <summary>
        /// Appends one line "midx;seq;yyMMddHHmm". This is the format SaleDataDelete splits on ';',
        /// requiring at least three fields. data_created is parsed with the current culture's date
        /// rules.
        /// </summary>
        private void AddTextLog(string midx, string seq, string data_created)
        {
            System.IO.File.AppendAllText(m_sLogFileName, midx + ";" + seq + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }

        /// <summary>
        /// Undoes an import recorded in a chosen log file. It parses each line into dic and
        /// collects distinct midx values in masterKey. It then checks that every logged detail row
        /// still exists and, after a Yes answer, deletes those rows master by master and reports
        /// the master count.
        /// </summary>
        private void SaleDataDelete()
        {
            string sPath = string.Empty;

            #region 1. 로그파일 경로 선택창 띄우기
            try
            {
                var dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".log";
                dlg.Filter = "LOG file|*.log;*.log";

                var bResult = dlg.ShowDialog();

                // Cancelling the dialog ends the method with nothing changed.
                if (bResult == false)
                {
                    return;
                }

                if (System.IO.File.Exists(dlg.FileName) == false)
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04393, "");
                    return;
                }
                sPath = dlg.FileName;
            }
            catch (Exception)
            {
            }
            #endregion

            string[] sarr = System.IO.File.ReadAllLines(sPath);
            int iMidx = -1;
            int iSeq = -1;
            string sLogTime = string.Empty;

            // dic and masterKey are fields kept between calls, so they are emptied before this log
            // is read.
            dic.Clear();
            masterKey.Clear();

            // An empty log file ends the method silently.
            if (sarr.Length > 0)
            {
                MjWpfForms.ProgressDialog progressDiaglog = new MjWpfForms.ProgressDialog();

                string keyName = string.Empty;
                if (m_bizMode == BizMode.SALE)
                {
                    keyName = Properties.Resources.Str01035;  //매출
                }
                else
                {
                    keyName = Properties.Resources.Str01036;  //매입
                }

                #region 2. 로드된 파일을 Dictionary에 쓰기
                foreach (string sLine in sarr)
                {
                    string[] sarr2 = sLine.Split(';');
                    // A line with fewer than three fields shows a message; the loop continues with
                    // the next line.
                    if (sarr2.Length > 2)
                    {
                        iMidx = int.Parse(sarr2[0].ToString());
                        iSeq = int.Parse(sarr2[1].ToString());
                        sLogTime = sarr2[2].ToString();

                        readTextClass item = new readTextClass();

                        item.midx = iMidx;
                        item.seq = iSeq;
                        item.key = iMidx.ToString() + iSeq.ToString();
                        item.logtime = sLogTime;

                        // The readTextClass item is the dictionary key and the concatenated
                        // midx+seq string is its value.
                        dic.Add(item, item.key);

                        //mKey 용 Dictionary
                        if (!masterKey.ContainsKey(iMidx.ToString()))
                        {
                            masterKey.Add(iMidx.ToString(), iMidx);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str04616);
                    }
                }
                #endregion

                //1. main
                string sqlDet = "";
                // Only the column filter is appended per logged pair in the loop below.
                sqlDet = " SELECT * FROM " + DET_TABLE_NAME + " WHERE";

                //2. 조건

                string sqlWhere = "";

                #region 상세(det)
                if (dic.Count > 0)
                {
                    // The tables are loaded and then cleared, so afterwards they hold only the
                    // rows added below for this log.
                    LoadMaster();
                    LoadDetail();

                    m_dtTableMst.Clear();
                    m_dtTableDet.Clear();

                    #region det 검색조건 조립 및 조회

                    #region mst 조회
                    // Each distinct midx gets a row holding only midx. AcceptChanges marks it
                    // unchanged. The m_dbMst and m_dbDet created on the last pass are the ones
                    // used for deleting.
                    foreach (KeyValuePair<string, int> item in masterKey)
                    {
                        m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
                        m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);
                        m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

                        m_dtRowMst["midx"] = item.Value;

                        m_dtRowMst.AcceptChanges();

                    }
                    #endregion

                    foreach (KeyValuePair<readTextClass, string> item in dic)
                    {
                        // Each logged midx/seq pair is looked up in the detail table.
                        sqlWhere = " midx = " + item.Key.midx.ToString() + " AND seq = " + item.Key.seq.ToString();

                        DataTable dt = GVar.Db.GetDataTable(sqlDet + sqlWhere);
                        int iRCnt = dt.Rows.Count;

                        //DB에 존재하지 않을 때의 처리
                        if (iRCnt == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str04617);
                            return;
                        }

                        // Only midx and seq are recorded; the deletion loop reads these back to
                        // pick rows per master.
                        m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);

                        m_dtRowDet["midx"] = item.Key.midx;
                        m_dtRowDet["seq"] = item.Key.seq;
                    }

                    if (m_dtTableMst.Rows.Count > 0)
                    {
                        // Nothing is deleted unless the user answers Yes.
                        if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str04405, "", false) != MessageBoxResult.Yes) return;

                        // The progress dialog is sized by the number of masters.
                        progressDiaglog.Show(this.Owner, keyName + Properties.Resources.Str04610, m_dtTableMst.Rows.Count);

                        foreach (System.Data.DataRow item in m_dtTableMst.Rows)
                        {
                            iMidx = int.Parse(item["midx"].ToString());

                            if (m_dtTableDet.Rows.Count > 0)
                            {

                                System.Data.DataRow[] dtRow2 = m_dtTableDet.Select(" midx =" + iMidx.ToString());

                                if (dtRow2.Length > 0)
                                {
                                    foreach (System.Data.DataRow item2 in dtRow2)
                                    {
                                        progressDiaglog.Increase();

                                        // For each logged detail of this master, deletion is first
                                        // checked and then performed. The first refusal or failure
                                        // closes the progress dialog and stops, and earlier
                                        // deletions stay in place.
                                        if (!m_dbDet.IsValidDelete(iMidx.ToString(), item2["seq"].ToString()))
                                        {
                                            // 세부에서 삭제하려는 Seq 삭제 안될경우          
                                            progressDiaglog.Close();
                                            return;
                                        }

                                        if (!m_dbDet.DeleteRow(iMidx.ToString(), item2["seq"].ToString(), true))
                                        {
                                            // 세부에서 삭제하려는 Seq 삭제 안될경우          
                                            progressDiaglog.Close();
                                            return;
                                        }
                                    }
                                    // Called once all logged details of this master have been
                                    // deleted.
                                    m_dbMst.DeleteEmptyMaster(iMidx);
                                }
                            }
                        }
                    }

                    progressDiaglog.Close();

                    // The reported number is the count of distinct masters in the log, not of
                    // deleted detail rows.
                    int iRow = m_dtTableMst.Rows.Count;

                    MjLib.MsgBox.ShowInformation(iRow.ToString() + Properties.Resources.Str04732, GMod.GetApplicationProductName());
                    #endregion
                }
                #endregion
            }
        }
        /// <summary>
        /// Saves the checked state as text, then switches the quantity inputs. Unchecked shows only
        /// the total-quantity panel in bold. Checked hides it and shows unit panels according to
        /// GVar.IsBoxUse and GVar.IsBowlUse.
        /// </summary>
        private void chkBoxOrQty_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("매출엑셀가져오기_박스수량사용여부", Convert.ToString(chkBoxOrQty.IsChecked));
            if (this.chkBoxOrQty.IsChecked == false)
            {
                this.dpQty.Visibility = System.Windows.Visibility.Visible;
                this.dpBoxQty.Visibility = System.Windows.Visibility.Collapsed;
                this.dpBowlQty.Visibility = System.Windows.Visibility.Collapsed;
                this.dpPceQty.Visibility = System.Windows.Visibility.Collapsed;
                this.lblQty.FontWeight = System.Windows.FontWeights.Bold;
                this.lblBoxQty.FontWeight = System.Windows.FontWeights.Normal;
                this.lblBowlQty.FontWeight = System.Windows.FontWeights.Normal;
                this.lblPceQty.FontWeight = System.Windows.FontWeights.Normal;
            }
            else
            {
                this.dpQty.Visibility = System.Windows.Visibility.Collapsed;
                // With neither box nor bowl units in use, no quantity panel is visible while
                // checked.
                if (GVar.IsBoxUse == false && GVar.IsBowlUse == false)
                {
                    this.dpBoxQty.Visibility = System.Windows.Visibility.Collapsed;
                    this.dpBowlQty.Visibility = System.Windows.Visibility.Collapsed;
                    this.dpPceQty.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (GVar.IsBoxUse == true && GVar.IsBowlUse == false)
                {
                    this.chkBoxOrQty.Content = Properties.Resources.Str02052;
                    this.dpBoxQty.Visibility = System.Windows.Visibility.Visible;
                    this.dpBowlQty.Visibility = System.Windows.Visibility.Collapsed;
                    this.dpPceQty.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.chkBoxOrQty.Content = Properties.Resources.Str06922;
                    this.dpBoxQty.Visibility = System.Windows.Visibility.Visible;
                    this.dpBowlQty.Visibility = System.Windows.Visibility.Visible;
                    this.dpPceQty.Visibility = System.Windows.Visibility.Visible;
                }
                // The unit labels are bolded even when their panels are collapsed.
                this.lblQty.FontWeight = System.Windows.FontWeights.Normal;
                this.lblBoxQty.FontWeight = System.Windows.FontWeights.Bold;
                this.lblBowlQty.FontWeight = System.Windows.FontWeights.Bold;
                this.lblPceQty.FontWeight = System.Windows.FontWeights.Bold;
            }

        }

        private void chkApplyBase2_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the setting; nothing else reacts to the click here.
            m_cfgForm.SetValue("기초단가에적용2", Convert.ToString(chkApplyBase2.IsChecked));
        }

        private void btnPNameOnly_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Saves the setting, then syncs the discount combo, so the two always agree after a click.
        /// </summary>
        private void chkApplyDC_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("할인액필드지정", Convert.ToString(chkApplyDC.IsChecked));
            Setting_ApplyDC();
        }

        private void Setting_ApplyDC()
        {
            // IsChecked is a nullable bool; null is treated like unchecked and disables the combo.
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
            // Shows an information message only.
            MjLib.MsgBox.ShowInformation(Properties.Resources.Str04733, GMod.GetApplicationProductName());
        }

        /// <summary>
        /// Shows which name and spec are being mapped, then opens one product search window: single
        /// selection, no new products, limited to the login office. Returns the chosen code or -1.
        /// When a code is chosen, it records the mapping in import_prod_sync.
        /// </summary>
        private int SearchSyncProd(string _sPname, string _sPnorm)
        {
            int iPcode = -1;

            System.Data.DataRow nRow2 = null;
            #region 상품조회창
            // 창을 띄웁니다.
            MsgBox.ShowInformation("매핑할 상품명(규격) :" + _sPname + "(" + _sPnorm + ")", "");

            // Both settings default to False when absent. The Dalvazo window wins when it is on.
            // Otherwise the informal flag chooses between the informal window and the full window.
            bool bsProductDalvazoFindWindow = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));
            // bool.Parse requires the stored text to be "True" or "False", in any case; any other
            // value throws.
            bool bProductInformalFindWindow = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));

            if (bsProductDalvazoFindWindow)
            {
                ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params("");
                p.IsAllowMultiSelect = false;
                p.IsAllowProdAddNew = false;
                p.Ocode = GVar.LoginUser.OfficeCode;

                nRow2 = TableBase.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));

            }
            else if (!bProductInformalFindWindow)
            {//true는 약식 false는 정식


                ProductFindWindow.Params p = new ProductFindWindow.Params("");
                p.IsAllowMultiSelect = false;
                p.IsAllowProdAddNew = false;
                p.Ocode = GVar.LoginUser.OfficeCode;
                
                nRow2 = TableBase.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params("");
                p.IsAllowMultiSelect = false;
                p.IsAllowProdAddNew = false;
                p.Ocode = GVar.LoginUser.OfficeCode;

                nRow2 = TableBase.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));
            }

            if (nRow2 != null)
            {
                // The selected row's code column must hold an integer.
                iPcode = int.Parse(nRow2["code"].ToString());
            }
            #endregion
            if (iPcode != -1)
            {
                //매핑테이블 insert
                InsertImProdMapping(iPcode, _sPname, _sPnorm);
            }
            return iPcode;
        }

        /// <summary>
        /// Inserts one pcode/name/spec row into import_prod_sync, passing the text values through
        /// EscapeSqlValue. ExecuteNonQuerySilent's result is not checked.
        /// </summary>
        private void InsertImProdMapping(int _iPcode, string _sPname, string _sPnorm)
        {
            string fDB = string.Empty;
            fDB = "INSERT INTO `import_prod_sync` (`pcode`, `pname`, `pnorm`) VALUES (";
            fDB = fDB + String.Format("{0}, '{1}', '{2}')", _iPcode, EscapeSqlValue(_sPname), EscapeSqlValue(_sPnorm));

            GVar.Db.ExecuteNonQuerySilent(fDB);
        }

        /// <summary>
        /// Null becomes an empty string. Backslashes are doubled and single quotes doubled, so
        /// "O'Neil\x" becomes "O''Neil\\x", keeping the value inside its quoted SQL literal.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window gets m_cfgForm, so its changes go to the same settings store as
            // this control's checkboxes.
            SaleImportPSOptionWindow saleImportPSOptionWindow = new SaleImportPSOptionWindow(m_cfgForm);
            saleImportPSOptionWindow.Owner = this.Owner;
            if (saleImportPSOptionWindow.ShowDialog() == true)
            {

            }
        }

        #region 수수료데이터를 매출에 Export

        /// <summary>
        /// Fills and inserts a commission detail line: product code 1, quantity 1, price and total
        /// both _dComPrice. Supply and VAT are split from that total by GetPriceAmtVatByTotal,
        /// using normal tax and the customer's vattype. Returns false without a message when
        /// validation or the insert fails.
        /// </summary>
        private bool ExportToSaleDetail_Commission(int _iMidx, System.Data.DataRow _dtRowSaleDet, System.Data.DataRow _dtRowSaleMst, J3Main.DbObject.TableBase _dbSaleDet, int _scode, System.Data.DataRow _nRow_Cust, double _dComPrice)
        {
            double dSupMt = 0;
            double dVat = 0;
            double dTotAmt = 0;

            TaxType m_nTaxType = TaxType.NORMAL_TAX;
            // vattype is converted to an integer and cast to TaxCalculateType, so the customer row
            // must hold a numeric value.
            TaxCalculateType nCalculateType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]) ;

            J3Main.DbObject.FnPrice.GetPriceAmtVatByTotal(_dComPrice, 1, m_nTaxType, nCalculateType, out dTotAmt, out dSupMt, out dVat);

            _dtRowSaleDet["midx"] = _iMidx;
            _dtRowSaleDet["pcode"] = 1; //수수료 1번 코드로 고정
            _dtRowSaleDet["pname"] = "수수료";
            _dtRowSaleDet["pnorm"] = string.Empty;
            _dtRowSaleDet["qty"] = 1;
            _dtRowSaleDet["price"] = _dComPrice;
            _dtRowSaleDet["sup_amt"] = dSupMt;
            _dtRowSaleDet["vat"] = dVat;
            _dtRowSaleDet["dc"] = 0;
            // The total is the commission price itself, not the dTotAmt output.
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
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                return false;
            }
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Excel[2] - Consolidation method (still use)
        /// <summary>
        /// Releases a COM reference, then forces a garbage collection in finally, even when the
        /// release throws. Exceptions are rethrown to the caller.
        /// </summary>
        private void ReleaseObject(object obj)
        {
            try
            {
                if (obj != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                    obj = null;
                }
            }
            catch (Exception ex)
            {
                obj = null;
                throw ex;
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Accepts only flat, closed bracket pairs: the depth may never exceed 1 or drop below 0,
        /// and it must end at 0. "[A][B]" and text with no brackets pass. "[[A]]", "]A[" and "[A"
        /// fail.
        /// </summary>
        private bool HasMatchingBrackets(string code2)
        {
            int bracketCount = 0;
            for (int i = 0; i < code2.Length; i++)
            {
                if (code2[i] == '[')
                {
                    if (bracketCount > 0)
                    {
                        return false;
                    }
                    bracketCount++;
                }
                else if (code2[i] == ']')
                {
                    bracketCount--;
                    if (bracketCount < 0)
                    {
                        return false;
                    }
                }
            }
            return bracketCount == 0;
        }

        /// <summary>
        /// Each lazily matched bracket is split on '*'. "[A1*3]" gives code A1 with quantity 3, and
        /// "[A1]" defaults to quantity 1. Each entry's amount is quantity × the code's buy price
        /// for the login office.
        /// </summary>
        private List<string[]> ExtractCodesAndQuantities(string code2)
        {
            MatchCollection matches = Regex.Matches(code2, @"\[(.*?)\]");
            List<string[]> result = new List<string[]>();

            foreach (Match match in matches)
            {
                string[] items = match.Groups[1].Value.Split('*');
                string codePart = items[0].Trim();
                string quantityPart = items.Length > 1 ? items[1].Trim() : "1";
                // One query is made per bracket. A code with no product row gets code and price
                // -1.
                var dBprice = GVar.Db.GetDataRow($"SELECT d.buyprice FROM product_m AS m INNER JOIN product_d AS d ON m.code = d.pcode WHERE m.code2 = '{EscapeSqlValue(codePart)}' and d.ocode = {GVar.LoginUser.OfficeCode}");
                string buyprice  = "0";
                if (dBprice != null)
                {
                    buyprice = dBprice["buyprice"].ToString();
                }
                else
                {
                    codePart = "-1";
                    buyprice = "-1";
                }
                Regex regex = new Regex(@"^[a-zA-Z0-9]+$");
                // "-1" fails the letters-and-digits test, so an unknown code becomes
                // {"-1","-1","0"}, as does any code with other characters.
                if (regex.IsMatch(codePart))
                {
                    result.Add(new string[] { codePart, quantityPart, (Convert.ToDouble(quantityPart) * Convert.ToDouble(buyprice)).ToString() });
                }
                else
                {
                    result.Add(new string[] { "-1", "-1", "0" });
                }
                
            }
            // Entries with the same code are merged, summing quantities with int.Parse, so a
            // fractional quantity throws. The amount elements (quantity × buy price) of each
            // group are summed as well.
            result = result.GroupBy(item => item[0])
                           .Select(group => new string[] { group.Key, group.Sum(item => int.Parse(item[1])).ToString(),group.Sum(item => Convert.ToDouble(item[2])).ToString() })
                           .ToList();
            return result;
        }

        /// <summary>
        /// Returns false as soon as one code isn't purely letters and digits. After
        /// ExtractCodesAndQuantities that means an unknown code ("-1"). An empty list returns true.
        /// </summary>
        private bool AreCode2sAlphanumeric(List<string[]> code2_arr)
        {
            Regex regex = new Regex(@"^[a-zA-Z0-9]+$");

            foreach (string[] items in code2_arr)
            {
                string codePart = items[0];
                if (!regex.IsMatch(codePart))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sums the third element, the quantity × buy-price amount, of each entry and skips values
        /// that fail to parse. The example above gives 550.
        /// </summary>
        private double CalculateTotalBuyprice(List<string[]> code2_arr)
        {
            double totalQuantity = 0;

            foreach (string[] items in code2_arr)
            {
                double quantity;
                if (double.TryParse(items[2], out quantity))
                {
                    totalQuantity += quantity;
                }
            }
            return totalQuantity;
        }
        #endregion
    }
}
