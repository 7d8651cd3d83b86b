/*
 * Restores held sales into the current sale grid, decides what happens to an unreceived sale when
 * the POS closes, and reprices rows when the VAT type changes. It also opens the receipt screen
 * for the saved sale, mirrors totals and rows onto the customer display window, and maps letter
 * hotkeys from a file to product input. A Win32 hook can pin the window in place, and a handler
 * receives product search results. Most methods share the master row m_dtTableMst, the detail grid
 * table m_dtTableDet and MasterIndex, which is -1 while the sale has no stored master.
 * SaleHoldFind and ReturnProdDataTable both add grid rows through AddNewRow, and the customer
 * display m_WinView follows each new last row. LoadHotKey must fill m_sHotKey before sHotKeyDown
 * can find any entry.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Net.Http;
using System.Windows.Interop;
using System.Speech.Synthesis;
using System.Speech.Recognition;
using System.Data.SqlClient;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using MjWpfControls;
using MjWpfForms;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using System.Web;

namespace J3Main
{
    /// <summary>
    /// PosWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosWindow : Window
    {
        #region PosWindow / 보류건

        /// <summary>
        /// Loads every salehold row for the hold number and rebuilds them as a new sale, then
        /// deletes the hold. Header values (customer, storehouse, rack, event name, price type,
        /// remarks) are all taken from the first hold row. Each row's product details come from the
        /// product master. The held quantities, prices and amounts are kept as stored.
        /// </summary>
        private void SaleHoldFind(string _sKey)                                                  //보류건
        {
            string query = string.Empty;
            DataTable dttable = null;
            DataTable gridDetailTable = null;
            string storeHouseCode = string.Empty;
            string storeHouseRackCode = string.Empty;
            int pkqty = 0;
            double boxQty = 0;
            double pceQty = 0;
            string posEventDcName = string.Empty;
            string priceType = string.Empty;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            // Single quotes in the key are doubled so the key stays one SQL literal. Ordering by
            // seq brings the lines back in the order they were held.
            query = "select * from salehold where holdno = '" + (_sKey ?? string.Empty).Replace("'", "''") + "' order by seq";
            dttable = GVar.Db.GetDataTable(query, true);


            // When this option is on and the held customer differs from the POS base customer, the
            // user may move the hold to the base customer. The hold row is then rewritten in the
            // database before it is loaded.
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_계산보류건거래처비교", false.ToString()) == true.ToString())    //보류건 거래처 가져가기
            {
                string basedCustomerCode = CustomersTable.GetPosBaseCCode();
                // Both codes go through ConvertToInt, so the comparison is numeric and does not
                // depend on how each value is formatted as text.
                if (GMod.ConvertToInt(dttable.Rows[0]["ccode"]) != GMod.ConvertToInt(basedCustomerCode))
                {
                    if (MsgBox.ShowYesNo("보류된 전표의 거래처와 현재 POS의 기본거래처가 다릅니다.\n현재  POS의 기본거래처로  변경하시겠습니까?", Properties.Resources.Str06980) == MessageBoxResult.Yes)
                    {
                        J3Main.DbObject.SaleHoldTable holdTable = new J3Main.DbObject.SaleHoldTable(GVar.Db);

                        dttable.Rows[0]["ccode"] = basedCustomerCode;

                        // AcceptChanges runs only after the database update succeeds, so a failed
                        // update leaves the row marked as modified.
                        if (holdTable.UpdateRow(dttable.Rows[0]) == true)
                        {
                            dttable.Rows[0].AcceptChanges();
                        }
                    }
                }
            }

            // The storehouse and rack are selected from the hold's header values, which int.Parse
            // requires to be integer text.
            storeHouseCode = dttable.Rows[0]["scode"].ToString();
            cmbStoreHouses.SelectedValue = int.Parse(storeHouseCode);

            if (GVar.ConfigDB.AddonWms == true)
            {
                storeHouseRackCode = dttable.Rows[0]["rcode"].ToString();
                cmbRack.SelectedValue = int.Parse(storeHouseRackCode);
            }


            // The event discount name is read once here and then stamped on every restored detail
            // row.
            if (GVar.ConfigDB.AddonHanForYu == true)
            {
                posEventDcName = dttable.Rows[0]["han_eventdc_name"].ToString();
            }

            // As with the event name, the price type of the first hold row is copied to every
            // restored row.
            priceType = dttable.Rows[0]["pricetype"].ToString();


            // dttable is a local table, so starting a new sale does not touch the hold data
            // already read.
            NewSale();

            // The customer box shows either the company name or the alias, chosen by the customer
            // search setting.
            if (GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString()) == true.ToString())
            {
                fbCustomer.SetTextCode(
                                        GMod.ConvertToInt(dttable.Rows[0]["ccode"])
                                        , GVar.Db.ExecuteScalar("SELECT comp_name FROM customers WHERE code = " + dttable.Rows[0]["ccode"])
                                        );

            }
            else
            {
                fbCustomer.SetTextCode(
                                        GMod.ConvertToInt(dttable.Rows[0]["ccode"])
                                        , GVar.Db.ExecuteScalar("SELECT comp_alias FROM customers WHERE code = " + dttable.Rows[0]["ccode"])
                                        );

            }

            // AcceptChanges keeps the copied customer codes from counting as pending edits to the
            // master row.
            m_dtTableMst.Rows[0]["ccode"] = dttable.Rows[0]["ccode"];
            m_dtTableMst.Rows[0]["ocode"] = dttable.Rows[0]["ocode"];
            m_dtTableMst.Rows[0].AcceptChanges();


            m_sCurrentCcode = fbCustomer.Code.ToString();
            RefreshCustomerInfo(fbCustomer.GetCodeToInt());

            // The dialog's limit is Rows.Count - 1, and Increase is called once per row in the
            // loop below.
            ProgressDialog ld = new ProgressDialog();
            ld.Show(this, Properties.Resources.Str06990, dttable.Rows.Count - 1);
            for (int i = 0; i < dttable.Rows.Count; i++)
            {
                gridDetailTable = null;
                pkqty = 0;
                boxQty = 0;
                pceQty = 0;
                DataRow realRow = dttable.Rows[i];

                // Fetches the display and extra fields of the held product together with its maker
                // name through the inner join on product_maker.
                query = @"select a.pce_bcode1, a.code1 as  pcode1, a.name as pname, a.norm as norm, a.packqty, a.code2";
                query += @",a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";
                query += @", a.remarks as prod_remarks ";
                query += @", a.color_name" + " ";
                query += @", a.unit as punit" + " ";
                query += @", pm.name as maker_name" + " ";
                query += @" from product_m as a";
                query += @" INNER JOIN product_maker AS pm ON a.maker_code = pm.code";
                query += @" where a.code = " + realRow["pcode"];

                gridDetailTable = GVar.Db.GetDataTable(query, true);

                // For product code 1, the name stored in the hold replaces the master name
                // whenever the two differ.
                if ((int)realRow["pcode"] == 1)
                {
                    string curName   = realRow["pname"].ToString();
                    string resureName = gridDetailTable.Rows[0]["pname"].ToString();
                    if (curName.Equals(resureName) == false)
                        gridDetailTable.Rows[0]["pname"] = curName;
                }

                
                // packqty is cast straight to int. CalculateQtyToBox then splits the held quantity
                // into box and piece counts through its out parameters.
                pkqty = (int)gridDetailTable.Rows[0]["packqty"];
                GMod.CalculateQtyToBox((double)realRow["qty"], pkqty, out boxQty, out pceQty);

                // AddNewRow appends the row that Rows[i] then addresses. This relies on NewSale
                // having left the detail table empty, so that grid row i lines up with hold row i.
                AddNewRow();
                dataview.MoveLastRow();

                // Moving the display window to its last row keeps the customer display on the line
                // being added.
                if (m_WinView != null)
                    m_WinView.dataview.MoveLastRow();

                DataRow insertRow = m_dtTableDet.Rows[i];
                insertRow["pce_bcode1"] = gridDetailTable.Rows[0]["pce_bcode1"];
                insertRow["code2"]      = gridDetailTable.Rows[0]["code2"];
                insertRow["pcode"]      = realRow["pcode"];
                insertRow["pcode1"]     = gridDetailTable.Rows[0]["pcode1"];
                insertRow["pname"]      = gridDetailTable.Rows[0]["pname"];
                insertRow["pnorm"]      = gridDetailTable.Rows[0]["norm"];
                insertRow["tax_type"]   = realRow["tax_type"];
                insertRow["packqty"]    = pkqty;
                insertRow["box_qty"]    = boxQty;
                insertRow["pce_qty"]    = pceQty;
                insertRow["qty"]        = realRow["qty"];
                insertRow["price"]      = realRow["price"];
                insertRow["sup_amt"]    = realRow["sup_amt"];
                insertRow["vat"]        = realRow["vat"];
                insertRow["dc"]         = realRow["dc"];
                insertRow["tot_amt"]    = realRow["tot_amt"];

                insertRow["user_define1"] = gridDetailTable.Rows[0]["user_define1"];
                insertRow["user_define2"] = gridDetailTable.Rows[0]["user_define2"];
                insertRow["user_define3"] = gridDetailTable.Rows[0]["user_define3"];
                insertRow["user_define4"] = gridDetailTable.Rows[0]["user_define4"];
                insertRow["user_define5"] = gridDetailTable.Rows[0]["user_define5"];
                insertRow["user_define6"] = gridDetailTable.Rows[0]["user_define6"];
                insertRow["user_define7"] = gridDetailTable.Rows[0]["user_define7"];
                insertRow["user_define8"] = gridDetailTable.Rows[0]["user_define8"];
                insertRow["user_define9"] = gridDetailTable.Rows[0]["user_define9"];
                insertRow["user_define10"] = gridDetailTable.Rows[0]["user_define10"];
                insertRow["prod_remarks"] = gridDetailTable.Rows[0]["prod_remarks"];
                insertRow["color_name"] = gridDetailTable.Rows[0]["color_name"];
                insertRow["punit"] = gridDetailTable.Rows[0]["punit"];
                insertRow["maker_name"] = gridDetailTable.Rows[0]["maker_name"];


                // Bundle discount columns are copied only when that add-on is on, so the detail
                // table is expected to have them only then.
                if (GVar.ConfigDB.AddonBundleDisCount == true) //번들할인일때
                {
                    insertRow["bundle"]           = dttable.Rows[i]["bundle"];
                    insertRow["bigo"]             = dttable.Rows[i]["bigo"];
                    insertRow["bundle_midx"]      = dttable.Rows[i]["bundle_midx"];
                    insertRow["bundle_total"]     = dttable.Rows[i]["bundle_total"];
                    insertRow["bundle_seq"]       = dttable.Rows[i]["bundle_seq"];
                }

                // The cost column is optional. When it exists, it gets the buy price looked up by
                // product code and the master ocode.
                if (insertRow.Table.Columns.Contains("cost_self") == true)
                {
                    insertRow["cost_self"] = m_dbDet.selectBuyprice(int.Parse(insertRow["pcode"].ToString()), int.Parse(m_dtTableMst.Rows[0]["ocode"].ToString()));
                }

                if (GVar.ConfigDB.AddonHanForYu == true)
                {
                    insertRow["han_eventdc_name"] = posEventDcName;
                }

                insertRow["pricetype"] = priceType;


                // Both branches insert the detail row when a master already exists. Only when the
                // direct-save option is on does a sale without a master get saved through
                // SaleDataSave.
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_바로저장사용", false.ToString()) == false.ToString())
                {
                    if (MasterIndex != -1)
                        InsertDetail(insertRow);
                }
                else
                {
                    if (MasterIndex != -1)
                        InsertDetail(insertRow);
                    else
                        SaleDataSave();
                }
                ld.Increase();
            }
            ld.Close();

            // After the loop, the stock display shows the product and storehouse of the last hold
            // row.
            SetStockQnt((int)dttable.Rows[dttable.Rows.Count - 1]["pcode"], (int)dttable.Rows[dttable.Rows.Count - 1]["scode"]);


            // The hold is deleted only after all of its rows have been moved into the sale.
            J3Main.DbObject.SaleHoldTable.DeleteHold(GVar.Db, _sKey);


            // Totals are recalculated from the restored rows before the sale remarks are copied
            // from the first hold row.
            AddSumGridSale();
            m_dtTableMst.Rows[0]["remarks"] = dttable.Rows[0]["sale_remarks"].ToString();


            // The remarks text box is filled only when the remarks combo is on its first entry.
            if (cmbRemarks.SelectedIndex == 0)      //전표 건별만
            {
                txtRemarks.Text = dttable.Rows[0]["sale_remarks"].ToString();
            }


            txtInput.Focus();

            
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        #endregion

        #region PosWindow

        /// <summary>
        /// Handles an unreceived sale that still has grid rows when the POS closes, according to
        /// m_iPosCloseType: 0 saves, 1 holds, and 2 asks whether to save or hold. Declining or
        /// cancelling deletes any stored detail through DeleteDetailTotal_New before returning.
        /// </summary>
        private void CloseTrans()
        {
            bool isQuestionIgnore = false;

            // When the "do not ask on close" option is on, each close type skips its question.
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_종료시묻지않기", false.ToString()) == true.ToString())
            {
                isQuestionIgnore = true;
            }

            // After receipt processing (m_bRecved) or with an empty grid, closing does nothing
            // here.
            if (m_bRecved == false)                                                                                 //영수처리전에만 해당
            {
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)                                            //내용이 있을때
                {
                    if (m_iPosCloseType == 0)                          
                    {
                        // Answering No discards the sale. Answering Yes, or skipping the question,
                        // leads to a save.
                        if (isQuestionIgnore == false && MsgBox.ShowYesNo(this, Properties.Resources.Str06991 + "\n\n" + Properties.Resources.Str06992 + "\n\n" + Properties.Resources.Str07002, Properties.Resources.Str06993, false) == MessageBoxResult.No)  //자동저장사용일때
                        {
                            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
                            {
                                DeleteDetailTotal_New(false, true);
                            }

                            return;
                        }
                        else
                        {
                            // The sale is saved only when it has no master yet. An existing master
                            // already holds its rows.
                            if (MasterIndex == -1)
                            {
                                SaleDataSave();
                            }
                        }
                    }
                    else if (m_iPosCloseType == 1)      //자동보류
                    {
                        // Close type 1: answering Yes, or skipping the question, moves the sale to
                        // a hold through SaleHold(false).
                        if (isQuestionIgnore == false && MsgBox.ShowYesNo(this, Properties.Resources.Str06994 + "\n\n" + Properties.Resources.Str06995 + "\n\n" + Properties.Resources.Str07003, Properties.Resources.Str06985, false) == MessageBoxResult.No)  //자동보류사용일때
                        {
                            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
                            {
                                DeleteDetailTotal_New(false, true);
                            }
                            return;
                        }
                        else
                        {
                            SaleHold(false);
                        }
                    }
                    else if (m_iPosCloseType == 2)                                                                           //전표 발행 예, 보류 아니오
                    {
                        // Close type 2 offers three choices: Yes saves, No holds, and Cancel
                        // discards the stored detail.
                        if (isQuestionIgnore == false)
                        {
                            MessageBoxResult QuestionSaleAfterExit;
                            QuestionSaleAfterExit = MsgBox.ShowYesNoCancel(Properties.Resources.Str07004, Properties.Resources.Str06999);   //question_sale_after_exit
                            if (QuestionSaleAfterExit == MessageBoxResult.Yes)
                            {
                                if (MasterIndex == -1)
                                { 
                                    SaleDataSave();
                                }
                            }
                            else if (QuestionSaleAfterExit == MessageBoxResult.No)
                            {
                                SaleHold(false);
                            }
                            else if (QuestionSaleAfterExit == MessageBoxResult.Cancel)
                            {
                                if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
                                {
                                    DeleteDetailTotal_New(false, true);
                                }
                                return;
                            }
                        }
                        else
                        {
                            // With the question skipped, close type 2 neither saves nor holds, and
                            // the stored detail is deleted.
                            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
                            {
                                DeleteDetailTotal_New(false, true);
                            }
                            return;
                        }
                    }
                }
            }
        }
        #region cmbVattype_SelectionChanged

        /// <summary>
        /// Reprices the sale after the user confirms a new VAT type. A saved sale is updated row by
        /// row in the database. An unsaved sale is recalculated in memory only.
        /// </summary>
        private void cmbVattype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events with no removed item or no added item are ignored, such as the
            // first selection when the combo loads.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
                return;

            // With no customer chosen, the change is accepted without a question and without
            // repricing.
            if (fbCustomer.Code == string.Empty)
            {
                return;
            }

            string msg = string.Format(Properties.Resources.Str07005, ((ComboBoxItem)e.AddedItems[0]).Content.ToString());
            if (MsgBox.ShowYesNo(this, msg, Properties.Resources.Str04067) == MessageBoxResult.No)
            {
                // The handler is detached while the old item is restored, so restoring it does not
                // raise this event again and ask twice.
                this.cmbVattype.SelectionChanged -= cmbVattype_SelectionChanged;
                this.cmbVattype.SelectedItem = e.RemovedItems[0];
                this.cmbVattype.SelectionChanged += cmbVattype_SelectionChanged;
                return;
            }

            // For this add-on, a saved sale whose processing is still under way keeps its old VAT
            // type, checked through IsValidChanged_SignupIng.
            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                if (MasterIndex != -1)
                {
                    if (m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                    {
                        MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                        this.cmbVattype.SelectionChanged -= cmbVattype_SelectionChanged;
                        this.cmbVattype.SelectedItem = e.RemovedItems[0];
                        this.cmbVattype.SelectionChanged += cmbVattype_SelectionChanged;
                        return;
                    }
                }
            }

            if (MasterIndex != -1)
            {
                // When m_itaxIssuedType is non-zero, the method shows a message and stops before
                // any row is updated.
                if (m_itaxIssuedType != 0)
                {
                    MsgBox.ShowInformation(this, Properties.Resources.Str04364, GMod.GetApplicationProductName());
                    return;
                }

                // Each row is rewritten with the "c.vattype" field. On the first failure, that
                // row's changes are rejected and the rest are left as they were.
                for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
                {
                    if (UpdateDetail(m_dtTableDet.Rows[i], "c.vattype") == false)
                    {
                        m_dtTableDet.Rows[i].RejectChanges();
                        return;
                    }
                }

                if (m_isNewMaster == false)
                {
                    UpdateMaster("data_updated");
                }
            }
            else
            {
                // Each row goes through the quantity-changed path so its amounts are recomputed
                // under the new VAT type. AcceptChanges then clears the edit state, and the totals
                // are summed again.
                for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
                {
                    CellValueChanged_QtyOrPrice(m_dtTableDet.Rows[i], "qty", false);
                }
                m_dtTableDet.AcceptChanges();
                AddSumGridSale();
            }

            MsgBox.ShowInformation(this, Properties.Resources.Str04069, GMod.GetApplicationProductName());
        }
        #endregion // cmbVattype_SelectionChanged
        /// <summary>
        /// Opens the sale receipt screen in the main window for the saved sale MasterIndex. It uses
        /// the deal date, customer and receipt flag read from sale_m.
        /// </summary>
        private void PrintDeal()
        {
            string query = string.Empty;
            DataTable dtTable = null;

            // Receive type 1 opens no receipt screen.
            if (m_iReceiveType == 1)
                return;

            query = "select b.code, b.comp_alias, a.dealdate, a.receipt_yn from sale_m as a ";
            query += " inner join customers as b on a.ccode = b.code ";
            query += " where ";
            query += " a.midx = " + MasterIndex;

            dtTable = GVar.Db.GetDataTable(query, true);

            if (dtTable == null)
                return;

            // The screen opens only when exactly one master row matches.
            if (dtTable.Rows.Count != 1)
                return;

            string dealdate = ((DateTime)dtTable.Rows[0]["dealdate"]).ToString("yyyy-MM-dd");
            string ccode = dtTable.Rows[0]["code"].ToString();
            string compname = dtTable.Rows[0]["comp_alias"].ToString();
            bool receiptyn = (bool)dtTable.Rows[0]["receipt_yn"];

            string tabTagName = "ReceiptManageUC_" + BizMode.SALE.ToString();
            (Application.Current.MainWindow as MainWindow).WindowState = WindowState.Maximized;
            MdiChildCommon mdiChild = (Application.Current.MainWindow as MainWindow).GetPanelByTagName(tabTagName);
            // An open receipt panel is closed and a new one is created, so the screen always shows
            // this sale. Both branches build the same control.
            if (mdiChild != null)
            {
                mdiChild.Close();
                ReceiptManageUC receipt = new ReceiptManageUC(BizMode.SALE, dealdate, ccode, compname, MasterIndex, receiptyn, true);
                (Application.Current.MainWindow as MainWindow).MdiChildShow(receipt);
            }
            else
            {
                ReceiptManageUC receipt = new ReceiptManageUC(BizMode.SALE, dealdate, ccode, compname, MasterIndex, receiptyn, true);
                (Application.Current.MainWindow as MainWindow).MdiChildShow(receipt);
            }
        }

        #endregion

        #region PosViewWindow  [ WindowFix / UnFix ]

        /// <summary>
        /// The customer display window gets the same owner as the POS window, not the POS window
        /// itself.
        /// </summary>
        private void PosViewDisPlay()
        {
            m_WinView = new PosViewWindow();
            m_WinView.Owner = this.Owner;
            m_WinView.Show();
        }

        private void PosViewClose()
        {
            // Finds any open PosViewWindow by its type, so it does not depend on m_WinView.
            System.Windows.Window extWin = J3Main.Modules.ControlsUtil.GetExistWindow(typeof(PosViewWindow));
            if (extWin != null)
                extWin.Close();
        }

        /// <summary>
        /// Forwards one kind of update to the customer display, chosen by _iType: 0 rows, 1
        /// customer name, 2 to 4 the total, balance and last balance texts, 5 configuration, 6
        /// style, 7 points. Nothing is sent unless a PosViewWindow is open.
        /// </summary>
        private void PosViewSync(int _iType, string _sText = "0")
        {
            if (J3Main.Modules.ControlsUtil.GetExistWindow(typeof(PosViewWindow)) != null)
            {
                if (_iType == 0)            //TableSync
                    m_WinView.TableSync(m_dtTableDet);
                else if (_iType == 1)       //CustNameSync
                    m_WinView.CustNameSync(fbCustomer.Text);
                else if (_iType == 2)       //txtTot
                    m_WinView.TextSync(0, _sText);
                else if (_iType == 3)       //txtBalance
                    m_WinView.TextSync(1, _sText);
                else if (_iType == 4)       //txtBalnLast
                    m_WinView.TextSync(2, _sText);
                else if (_iType == 5)       //InitFormConfig
                {
                    m_WinView.InitFormConfig();
                }
                else if (_iType == 6)       //SetFormStyle
                    m_WinView.SetFormStyle();
                else if (_iType == 7)       //UpdateDisplayPoint
                    m_WinView.UpdateDisplayPoint(txtPoint.Text);
            }
        }

        private void txtTot_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire while XAML is still being built, before the named fields are
            // assigned, so these null checks are needed.
            if (txtTot != null)
            {
                PosViewSync(2, txtTot.Text);
                // Any change of the total clears the tax refund amount and the stored passport
                // data, so a refund taken for an earlier total is not kept.
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    if (txtTaxRefund != null)
                    {
                        txtTaxRefund.Text = "0";
                    }
                    m_sPassPortNumber = "";
                    m_sPassPortName = "";
                    m_sPassPortCountry = "";
                }
            }
        }
        private void txtBalance_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtBalance != null)
                PosViewSync(3, txtBalance.Text);
        }

        private void txtBalnLast_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtBalnLast != null)
                PosViewSync(4, txtBalnLast.Text);
        }

        #endregion

        #region

        #region iHotKey
        /// <summary>
        /// Turns a letter key code into hotkey input. Codes 65 to 90 (A to Z) map to slots 1 to 26;
        /// for example, 67 (C) minus 64 gives slot 3. The slot's text is then entered as if typed.
        /// </summary>
        private void sHotKeyDown(int _iHotKey)
        {
            if (bHotKeyUseYn == false)
                return;

            // A hotkey works only while the input box is empty, so letters typed into existing
            // text stay ordinary input.
            if (txtInput.Text.Length >= 1) 
                return;

            int sHotKey = 0;
            if ((_iHotKey >= 65 && _iHotKey <= 90))
                sHotKey = _iHotKey;
            else
                return;

            sHotKey = sHotKey - 64;

            if (sHotKey < 1 || sHotKey > 26)
                return;

            // Slots with no text do nothing.
            if (m_sHotKey[sHotKey] == "" || m_sHotKey[sHotKey] == null)
                return;

            txtInput.Text = m_sHotKey[sHotKey];
            InputProd(false);
            m_bHotKeyYn = true;
        }

        /// <summary>
        /// Reads DBS\PosHotKey.dat under the application folder. Each line is one letter followed
        /// by the text for that letter; for example, "b123" puts "123" in slot 2.
        /// </summary>
        private void LoadHotKey()
        {
            
            bHotKeyUseYn = GMod.GetUserConfig("PosHotKeyWindow", 1).GetValue("POS_단축키사용여부", false.ToString()) == true.ToString();
            if (bHotKeyUseYn == false)
                return;

            int i = 0; int j = 0;

            string sHotKey = AppDomain.CurrentDomain.BaseDirectory + "DBS\\PosHotKey.dat";
            System.IO.FileInfo f = new System.IO.FileInfo(sHotKey);

            // All slots are cleared first, so letters removed from the file do not keep old text.
            for (i = 0; i < m_sHotKey.Length; i++)
            {
                m_sHotKey[i] = "";
            }

            if (f.Exists == true)
            {
                string[] sText = System.IO.File.ReadAllLines(sHotKey);
                if (sText.Length == 0)
                {
                    return;
                }

                for (i = 0; i < sText.Length; i++)
                {
                    if (sText[i].Length > 0)
                    {
                        // Lower case letters are shifted down by 32 first. For example, 'b' (98)
                        // becomes 66, and 66 minus 64 gives slot 2, the same slot as 'B'.
                        char BeforAsc = char.Parse(sText[i].Substring(0, 1));
                        if (BeforAsc >= 97 && BeforAsc <= 122)          //소문자
                        {
                            j = BeforAsc - 32;
                            j = j - 64;
                        } 
                        else if (BeforAsc >= 65 && BeforAsc <= 90)      //대문자
                        {
                            j = BeforAsc;
                            j = j - 64;
                        }
                        else            //예외처리
                        {
                            // Lines that start with anything other than a letter are skipped. A
                            // later line with the same letter overwrites an earlier one.
                            j = -1;
                        }

                        if (j != -1)
                        {

                            m_sHotKey[j] = sText[i].Substring(1, sText[i].Length - 1);
                        }
                    }
                }
                
            }
        }

        #endregion
        #region btnProdHotKey_Click
        private void btnProdHotKey_Click(Object sender, RoutedEventArgs e)
        {
            // Show does not block, so the LoadHotKey call below reads the file as it stands when
            // the window opens.
            PosHotKeyWindow win = new PosHotKeyWindow();
            win.Owner = this;
            win.Show();

            LoadHotKey();
        }
        #endregion

        #endregion

        #region dataGrid_EndSorting
        /// <summary>
        /// The hook can only be added once the window has its native handle, which exists from
        /// SourceInitialized on.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            HwndSource source = HwndSource.FromHwnd(helper.Handle);
            if (source != null)

                source.AddHook(WndProc);
        }

        /// <summary>
        /// Blocks window moves while POS_WindowFix is set. Double clicks on the non-client area and
        /// SC_MOVE system commands are marked handled so Windows does not act on them. The low four
        /// bits of wParam are masked off, as Win32 requires for system command values.
        /// </summary>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_NCLBUTTONDBLCLK)
            {
                // Button DoubleClick Handling Message ...
                if (Properties.Settings.Default.POS_WindowFix == true)
                {
                    handled = true;
                }
            }
            else if (msg == WM_SYSCOMMAND)
            {
                // System Command Handling Message ...
                if (((wParam.ToInt32() & 0xFFF0) == SC_MOVE) && Properties.Settings.Default.POS_WindowFix == true)
                {
                    handled = true;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// A fixed window uses the tool window style. The display window is then told to restyle
        /// through PosViewSync(6).
        /// </summary>
        private void SetFormStyle()
        {
            if (Properties.Settings.Default.POS_WindowFix == true)
            {
                WindowStyle = System.Windows.WindowStyle.ToolWindow;
            }
            else
            {
                WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
            }
            PosViewSync(6);
        }

        #endregion

        #region  필드커서
        /// <summary>
        /// Records that the grid has been sorted, for code that reads bSortChanged.
        /// </summary>
        private void dataGrid_EndSorting(object sender, RoutedEventArgs e)
        {
            bSortChanged = true;
        }

        /// <summary>
        /// Activating the window and pressing keys in the grid both return focus to txtInput, so
        /// typed and scanned input keeps reaching the input box.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            txtInput.Focus();
        }

        private void dataGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            txtInput.Focus();
        }
        #endregion

        #region GlobalLan-Mode Code

        /// <summary>
        /// Passing true shows the image versions of the button captions and hides the text labels.
        /// Passing false does the reverse.
        /// </summary>
        private void GetGlobalLanStyle(bool bTrue)
        {
            Visibility lbl = System.Windows.Visibility.Visible;
            Visibility img = System.Windows.Visibility.Collapsed;

            if (bTrue == true)
            {
                lbl = System.Windows.Visibility.Collapsed;
                img = System.Windows.Visibility.Visible;
            }

            lmgPosMoney.Visibility = img;
            lblPosMoney.Visibility = lbl;
            lmgSetup.Visibility = img;
            lblSetup.Visibility = lbl;
            lmgProd.Visibility = img;
            lblProd.Visibility = lbl;
            lmgDelRow.Visibility = img;
            lblDelRow.Visibility = lbl;
            lmgDelAll.Visibility = img;
            lblDelAll.Visibility = lbl;
            splDcPct.Visibility = img;
            lmgDcPct.Visibility = img;
            lblDcPct.Visibility = lbl;
            splDcPctP.Visibility = img;
            lmgDcPctP.Visibility = img;
            lblDcPctP.Visibility = lbl;
            imgDCPct_P_Total.Visibility = img;
            lblDCPct_P_Total.Visibility = lbl;
            imgPriceCng.Visibility = img;
            lblPriceCng.Visibility = lbl;
            imgQntCng.Visibility = img;
            lblQntCng.Visibility = lbl;
            imgNewSale.Visibility = img;
            lblNewSale.Visibility = lbl;
            imgFindSlip.Visibility = img;
            lblFindSlip.Visibility = lbl;
            imgSaleHold.Visibility = img;
            lblSaleHold.Visibility = lbl;
            imgSaleHoldSearch.Visibility = img;
            lblSaleHoldSearch.Visibility = lbl;
            imgComplex.Visibility = img;
            lblComplex.Visibility = lbl;
            imgPay_P.Visibility = img;
            lblPay_P.Visibility = lbl;
            imgPay_C.Visibility = img;
            lblPay_C.Visibility = lbl;
            imgPrnPcrt.Visibility = img;
            lblPrnRcpt.Visibility = lbl;
            imgPosOpenCD.Visibility = img;
            lblPosOpenCD.Visibility = lbl;
        }

        private void DockPanel_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        #region

        /// <summary>
        /// 글로벌 효과
        /// </summary>
        private void SetGlobalMode()
        {

            // Any language other than ko-KR switches to text labels and applies fixed widths to
            // the total and stock fields.
            if (Properties.Settings.Default.Language != "ko-KR") //한국어가 아니면 도움말 : 글로벌 모드
            {
                GetGlobalLanStyle(false);

                txtTotQty.MinWidth = 24;
                txtReturnTotal.Width = 62;
                txtTotAmt.MinWidth = 100;
                txtTotAmt.Width = 180;
                txtTotDc.Width = 143;
                txtPayment.Width = 138;
                txtBalance.Width = 175;
                txtBalnLast.Width = 112;
                lblStock.FontSize = 12;
                txtStock.Width = 10;
                txtStockBack.Width = 10;
            }
        }        

        /// <summary>
        /// Hides the POS money button for offline mode.
        /// </summary>
        private void visibleSetOfOfflineMode()
        {
            btnPosMoney.Visibility = Visibility.Collapsed;
        }

        #endregion

        #endregion

        #region ReturnProdDataTable
        /// <summary>
        /// Receives product search results and adds them to the grid. Results are accepted only
        /// when sUuid matches the pending request id, and the id is then cleared, so results from
        /// an older or repeated request are dropped.
        /// </summary>
        public void ReturnProdDataTable(System.Data.DataTable _dtTable, string _sText, string sUuid)
        {
            if (m_sProdUuid != sUuid)
            {
                return;
            }

            m_sProdUuid = string.Empty;

            if (_dtTable != null && _dtTable.Rows.Count > 0)
            {
                m_prodFindedTable = null;
                // The result table is copied, so later changes to the caller's table do not affect
                // these rows.
                m_prodFindedTable = _dtTable.Copy();

                int cust_code = 0;
                int foundRowIndex = -1;
                double add_qty = 0;
                bool isEAN_13 = false;
                bool isMultiRow = false;
                string scaleBarcode = string.Empty;

                // A 13-character code whose first two characters match the configured balance
                // prefix is handled as a scale barcode and passed on with each product.
                if (Properties.Settings.Default.BScaleBarcode == true)
                    if (_sText.Length == 13 && _sText.Substring(0, 2) == Properties.Settings.Default.SBalanceCode)
                    {
                        scaleBarcode = _sText;
                        isEAN_13 = true;
                    }

                if (m_prodFindedTable.Rows.Count > 1)
                {
                    isMultiRow = true;
                }
                else
                {
                    isMultiRow = false;
                }

                ProgressDialog ld = new ProgressDialog();
                if (isMultiRow == true)
                {
                    ld.Show(this.Owner, Properties.Resources.Str06938, m_prodFindedTable.Rows.Count);
                }
                cust_code = fbCustomer.GetCodeToInt();
                for (int i = 0; i < m_prodFindedTable.Rows.Count; i++)
                {
                    foundRowIndex = -1;
                    add_qty = 1;

                    // With the same-product option on, a product already in the grid gets its
                    // quantity added to that row instead of a new row.
                    if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString()
                        && m_dtTableDet.Rows.Count > 0)
                    {
                        foundRowIndex = ProdFindRow(m_prodFindedTable.Rows[i], false);
                    }


                    // The first-sale notice is checked only for products not yet in the grid, so a
                    // repeated scan does not show it again.
                    if (GVar.ConfigPC.GetValue("매출시첫거래상품알림", "False") == "True" && m_dtTableDet.Select(" pcode = " + m_prodFindedTable.Rows[i]["pcode"]).Length == 0)
                    {
                        if (m_dbDet.IsFirstSalesProduct(cust_code, GMod.ConvertToInt(m_prodFindedTable.Rows[i]["pcode"].ToString())))
                        {
                            MsgBox.ShowInformation(string.Format(Properties.Resources.Str06776
                                            , m_prodFindedTable.Rows[i]["name"])
                                            + string.Format(Properties.Resources.Str06777
                                            , Properties.Resources.Str00352
                                            , Properties.Resources.Str06775)
                                            , "");
                        }
                    }

                    if (foundRowIndex != -1)
                    {
                        dataview.MoveFocusedRow(foundRowIndex);
                        dataGrid.SelectedItem = dataGrid.GetRowByListIndex(foundRowIndex);


                        // The added quantity is read from the result row's qty column.
                        add_qty = System.Convert.ToDouble(m_prodFindedTable.Rows[i]["qty"]);
                        AddQty(add_qty);
                    }
                    else
                    {
                            AddNewRow();
                            dataview.MoveLastRow();
                            if (m_WinView != null)
                                m_WinView.dataview.MoveLastRow();
                            dataGrid.SelectedItem = dataGrid.GetRowByListIndex(m_dtTableDet.Rows.Count - 1);


                            // Only the last result row is flagged to InputProduct, and totals are
                            // summed once after it instead of after every row.
                            bool bIsLast = false;
                            if (i == m_prodFindedTable.Rows.Count - 1)
                            {
                                bIsLast = true;
                            }

                            InputProduct(dataGrid.View.FocusedRowHandle, m_prodFindedTable.Rows[i], true, isEAN_13, scaleBarcode, bIsLast, i);
                            if (bIsLast == true)
                            {
                                AddSumGridSale();
                            }
                    }

                    if (isMultiRow == true)
                    {
                        ld.Increase();
                    }
                }

                // For a saved sale with bInsertTable set, several results are written together
                // through InsertTable.
                if (MasterIndex != -1 && bInsertTable == true)
                {
                    if (m_prodFindedTable.Rows.Count > 1)
                    {
                        InsertTable(m_dtTableDet);
                    }
                }

                if (isMultiRow == true)
                {
                    ld.Close();
                }
                ld = null;
            }
            // The input box is cleared and refocused even when no rows came back.
            txtInput.Text = "";
            txtInput.Focus();
        }
        #endregion
    }
}
