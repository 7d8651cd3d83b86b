/*
 * Backs part of the product management screen: it assigns the next free numeric barcode to a
 * product row, handles the search filter and tree option controls, and opens the related windows.
 * GetNextBcodeSave finds the next number in product_m, optionally appends a check digit through
 * Make_BarCodeChkDigit and Mid, writes it with AssignData and saves the row. Most filter handlers
 * follow one pattern: persist the choice in m_cfgForm under the control's name, then refresh the
 * sheet, the tree or the query. The m_SearchMakerYn and m_SearchPackageTypeYn flags mute two combo
 * handlers while their lists are refilled. m_LinkWinMenu carries the chosen menu item from the
 * click handler to the ContentRendered handler of the opened window.
 */
#region Using directives

using System;
using System.Data;
using System.Threading;

using Microsoft.Win32;

using MjLib;

using MjWpfControls;
using MjWpfForms;
using MjForm = MjWpfForms;

using J3Main.Modules;
using ThreadPool = System.Threading.ThreadPool;

using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

using Newtonsoft.Json.Linq;

using J3Main.DbObject;
using static J3Main.GMod;
using DevExpress.Xpf.Editors;
using J3Main.BaseClasses;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
#endregion

namespace J3Main
{
    public partial class ProductManageUC : MdiChildCommon
    {
        /// <summary>
        /// Finds the next unused numeric barcode of the configured length, stores it in the row and
        /// saves it; returns false only if the assignment or the save fails. When _chkdigit is set
        /// and the length is 13, only the 12-digit body is searched, and the check digit is added
        /// afterwards.
        /// </summary>
        private bool GetNextBcodeSave(DataRow _row, bool _chkdigit)
        {
            string SQL;
            string BcodeNext;
            bool rslt = false;

            // BcodeCheck is the all-nines value, the top of the range. BcodeMaxCheck is all zeros
            // and serves as a numeric format string, so long.ToString(BcodeMaxCheck) pads with
            // leading zeros to the full width (5 with length 8 gives "00000005"). That fixed width
            // is what lets the BETWEEN queries below compare strings in numeric order.
            string BcodeCheck = string.Empty.PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '9');
            string BcodeMaxCheck = string.Empty.PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '0');

            if (_chkdigit == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
            {
                BcodeCheck = string.Empty.PadLeft(12, '9');
                BcodeMaxCheck = string.Empty.PadLeft(12, '0');

                // Asks whether the top value is already taken among purely numeric barcodes of the
                // right length. If so, max plus one would overflow, and the code must look for a
                // gap instead.
                SQL = string.Format("SELECT LEFT(pce_bcode1, 12) as cnt FROM product_m WHERE LEFT(pce_bcode1, 12)='{0}'", BcodeCheck);
                SQL += " AND LENGTH(pce_bcode1) = 13";
                SQL += " AND pce_bcode1 REGEXP '^[0-9]+$'";
            }
            else
            {
                SQL = string.Format("SELECT pce_bcode1 as cnt FROM product_m WHERE pce_bcode1='{0}'", BcodeCheck);
                SQL += " AND LENGTH(pce_bcode1) =" + GVar.ConfigDB.OptBarcodeAutoLen;
                SQL += " AND pce_bcode1 REGEXP '^[0-9]+$'";
            }

            object objVal = GVar.Db.ExecuteScalarObject(SQL);
            if (GMod.ConvertToLong(objVal) > 0)
            {
                if (objVal.ToString() == BcodeCheck)
                {
                    // The range is scanned in blocks of 10^(length-4) values. With length 8, the
                    // blocks are 00000001–00010000, 00010001–00020000 and so on, up to 9999
                    // iterations (99999999 / 10000).
                    long LenMax, LenCheckStart, LenCheckEnd, ChkStart, ChkEnd, ChkLoopCount;

                    LenMax = (long)(Math.Pow(10, GVar.ConfigDB.OptBarcodeAutoLen) - 1);
                    LenCheckStart = (long)Math.Pow(10, GVar.ConfigDB.OptBarcodeAutoLen - 4);
                    LenCheckEnd =(long)Math.Pow(10, GVar.ConfigDB.OptBarcodeAutoLen - 4);
                    ChkStart = 1;
                    ChkEnd = LenCheckEnd;
                    ChkLoopCount = LenMax / LenCheckStart;

                    for (int i = 0; i < ChkLoopCount; i++)
                    {
                        SQL = string.Empty;
                        if (_chkdigit == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
                        {
                            SQL = " SELECT LPAD(IFNULL(MAX(LEFT(pce_bcode1, 12)), 0), 12, 0) FROM product_m";
                            SQL += string.Format(" WHERE LEFT(pce_bcode1, 12) BETWEEN '{0}' AND '{1}'", ChkStart.ToString(BcodeMaxCheck), ChkEnd.ToString(BcodeMaxCheck));
                            SQL += " AND LENGTH(pce_bcode1) = 13";
                            SQL += " AND pce_bcode1 REGEXP '^[0-9]+$'";
                        }
                        else
                        {
                            SQL = string.Format("SELECT MAX(pce_bcode1) FROM product_m WHERE pce_bcode1 BETWEEN '{0}' AND '{1}'", ChkStart.ToString(BcodeMaxCheck), ChkEnd.ToString(BcodeMaxCheck));
                            SQL += " AND LENGTH(pce_bcode1) =" + GVar.ConfigDB.OptBarcodeAutoLen;
                            SQL += " AND pce_bcode1 REGEXP '^[0-9]+$'";
                        }
                        // Takes the highest used code inside the current block. Only the slot just
                        // after a block's maximum is used, so holes below that maximum are never
                        // reused.
                        long getintval = GMod.ConvertToLong(GVar.Db.ExecuteScalarObject(SQL));

                        // An empty block yields ChkStart - 1 here, so the increment below hands
                        // out ChkStart itself. With the second block of length 8, that gives
                        // 00010001.
                        if (getintval == 0)
                        {
                            objVal = (ChkStart - 1).ToString(BcodeMaxCheck);
                            break;
                        }

                        // If the block's maximum is below its upper bound, the next number still
                        // fits in this block. For example, a maximum of 00012345 in block
                        // 00010001–00020000 gives 00012346. A maximum equal to ChkEnd means the
                        // block is full at its top, so the scan moves on.
                        if (getintval < ChkEnd)
                        {
                            objVal = getintval.ToString(BcodeMaxCheck);
                            break;
                        }

                        ChkStart += LenCheckStart;
                        ChkEnd += LenCheckStart;
                        // The last block is clamped so the range never goes past the all-nines
                        // value.
                        if (ChkEnd >= LenMax)
                        {
                            ChkEnd = LenMax;
                        }
                    }
                }

                // objVal is either the padded value chosen by the scan or the result of the first
                // query. It is parsed back to a number, incremented and re-padded to the body
                // width.
                long getintvalNext = GMod.ConvertToLong(objVal.ToString());
                getintvalNext++;

                if (_chkdigit == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
                {
                    BcodeNext = getintvalNext.ToString().PadLeft(12, '0');
                }
                else
                {
                    BcodeNext = getintvalNext.ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '0');
                }
            }
            else
            {
                // Usual case, the top value is free: take the highest numeric code of the right
                // length and add one. An empty table or no match gives 1, so with length 8 the
                // first code is "00000001".
                SQL = string.Empty;
                if (_chkdigit == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
                {
                    SQL = " SELECT LPAD(IFNULL(MAX(LEFT(pce_bcode1, 12)), 0), 12, 0) FROM product_m";
                    SQL += " WHERE LENGTH(pce_bcode1) = 13";
                    SQL += " AND pce_bcode1 REGEXP '^[0-9]+$'";

                    // In the check-digit case, the query pads the 12-digit prefix with LPAD.
                    // ConvertToLong then turns it into a plain number, and the result is padded
                    // again to 12 digits.
                    long a = GMod.ConvertToLong(GVar.Db.ExecuteScalarObject(SQL));

                    if (a == 0)
                    {
                        objVal = 1.ToString(BcodeMaxCheck);
                    }
                    if (a > 0)
                    {
                        objVal = (a + 1).ToString(BcodeMaxCheck);
                    }
                    BcodeNext = GMod.ConvertToLong(objVal).ToString().PadLeft(12, '0');
                }
                else
                {
                    SQL = "SELECT MAX(pce_bcode1) FROM product_m";
                    SQL += " WHERE LENGTH(pce_bcode1) =" + GVar.ConfigDB.OptBarcodeAutoLen;
                    SQL += " AND pce_bcode1 REGEXP '^[0-9]+$'";
                    long a = GMod.ConvertToLong(GVar.Db.ExecuteScalarObject(SQL));
                    if (a == 0)
                    {
                        objVal = 1.ToString(BcodeMaxCheck);
                    }
                    if (a > 0)
                    {
                        objVal = (a + 1).ToString(BcodeMaxCheck);
                    }

                    BcodeNext = GMod.ConvertToLong(objVal).ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '0');
                }
            }

            // The check digit is appended whenever _chkdigit is set and the body is exactly 12
            // characters. With a configured length of 12, that also happens in the plain branch,
            // and the stored barcode then has 13 digits.
            if (_chkdigit == true && BcodeNext.Length == 12)
                BcodeNext = Make_BarCodeChkDigit(BcodeNext);


            // The row is updated in memory first, then persisted through m_dbObject with the
            // total-barcode update.
            if (AssignData(_row, BcodeNext) == false)
                return rslt;
            rslt = m_dbObject.UpdateProductDetTable_BcodeTotal(_row, true);

            return rslt;
        }


        /// <summary>
        /// Marks the barcode and the current login user's code as changed values on the row through
        /// TableBase.ChangedAssign. It has no failure path and returns true in every case.
        /// </summary>
        private bool AssignData(DataRow _row, string _Bcode)
        {
            TableBase.ChangedAssign(_row, "pce_bcode1", _Bcode);
            TableBase.ChangedAssign(_row, "data_updater", GVar.LoginUser.UserCode);

            return true;
        }

        /// <summary>
        /// Appends a modulo-10 check digit to a digit string. Digits are weighted 3 and 1
        /// alternately, counted so that the rightmost digit always gets weight 3. For body
        /// "000000000001", the even positions sum to 1, times 3 gives 3, and the odd positions sum
        /// to 0. That makes 10 - 3 = 7, so the result is "0000000000017". int.Parse throws if the
        /// body contains any non-digit character.
        /// </summary>
        private string Make_BarCodeChkDigit(string _Bcode)
        {
            int lRet;
            int i = 0;
            int lsum = 0;
            int levensum = 0;
            int barcodelen;
            int bcount;
            int bcount2;

            barcodelen = _Bcode.Length;

            // The parity of the length decides which 1-based positions carry weight 3. For an even
            // length such as 12 they are positions 2,4,…,12; for an odd length such as 7 they are
            // 1,3,5,7.
            if (barcodelen % 2 == 1)
            {
                bcount = 1;
                bcount2 = 2;
            }
            else
            {
                bcount = 2;
                bcount2 = 1;
            }

            for (i = bcount; i <= barcodelen; i = i + 2)
            {
                lsum = lsum + int.Parse(this.Mid(_Bcode, i, 1));
            }

            lsum = lsum * 3;

            for (i = bcount2; i <= barcodelen; i = i + 2)
            {
                levensum = levensum + int.Parse(this.Mid(_Bcode, i, 1));
            }

            int total = lsum + levensum;
            // A total that is already a multiple of 10 gives 10 here, which is turned into 0 so
            // the digit stays a single character.
            lRet = 10 - (total % 10);

            if (lRet == 10)
            {
                lRet = 0;
            }

            return _Bcode + lRet.ToString();
        }

        /// <summary>
        /// Returns a substring by 1-based position, like Visual Basic's Mid, clipped at the end of
        /// the string. Mid("12345", 2, 1) gives "2", and Mid("123", 3, 5) gives "3". nStart must be
        /// 1 or more, since 0 becomes -1 and Substring throws.
        /// </summary>
        public string Mid(string sString, int nStart, int nLength)
        {
            nStart--;

            string strReturn;

            if (nStart <= sString.Length) //입력받은 시작지점(nStart)이 문자열의 길이보다 작으면,  
            {
                if (nStart + nLength <= sString.Length)//시작지점 + LENGTH가 문자열의 길이보다 작은 경우 
                {
                    strReturn = sString.Substring(nStart, nLength); //입력받은 Start부터 LENGTH만큼 자름, 
                }
                else //시작지점 + LENGTH가 문자열의 길이보다 크거나 같은 경우 
                {
                    strReturn = sString.Substring(nStart); //입력받은 Start로부터 모든 문자열을 리턴한다. 
                }
            }
            else //입력받은 시작지점이 문자열의 길이보다 크면, 
            {
                strReturn = string.Empty; //빈 문자열 리턴 
            }

            return strReturn;
        }


        /// <summary>
        /// Enter in the search box runs the query through the query button and is marked handled so
        /// it goes no further. If the query returns no rows, focus is put back in the box for
        /// another try.
        /// </summary>
        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);

                e.Handled = true;

                if (m_dtTable.Rows.Count == 0)
                    txtFind.Focus();
            }
        }

        private void btnFindSetup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the search setup popup centered on its button.
            m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        private void btnMaker_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens maker management as a modal dialog owned by this screen's owner window; the
            // false argument differs from the search-button variant in btnMaker_S_Click.
            ProductMakerManageWindow prodMM = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, false); 
            prodMM.Owner = Owner;
            prodMM.ShowDialog();
        }

        private void btnCategory_Group_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ProductCategoryGroupManageWindow prodGM = new ProductCategoryGroupManageWindow(ProductCategoryOrShape.CATEGORY); 
            prodGM.Owner = Owner;
            prodGM.ShowDialog();
        }

        /// <summary>
        /// Like the other filter combos, it ignores selections with nothing removed (the first
        /// selection after a fill) and empty lists. It stores the selected value, or rewrites the
        /// stored one (default "-1") when nothing is selected, then reloads the sheet.
        /// </summary>
        private void cmbProdCateGroup1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProdCateGroup1.Items.Count == 0)
                return;

            if (cmbProdCateGroup1.SelectedValue != null)
                m_cfgForm.SetValue("cmbProdCateGroup1", cmbProdCateGroup1.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProdCateGroup1", m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));

            RefreshSheet();
        }

        private void cmbProdCateGroup2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProdCateGroup2.Items.Count == 0)
                return;

            if (cmbProdCateGroup2.SelectedValue != null)
                m_cfgForm.SetValue("cmbProdCateGroup2", cmbProdCateGroup2.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProdCateGroup2", m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));

            RefreshSheet();
        }

        private void cmbMaker_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // m_SearchMakerYn is cleared by btnMaker_S_Click while it refills this combo, so the
            // refill's selection changes neither overwrite the setting nor trigger extra
            // refreshes.
            if (m_SearchMakerYn == false)
                return;

            if (e.RemovedItems.Count == 0 || cmbMaker.Items.Count == 0)
                return;

            if (cmbMaker.SelectedValue != null)
                m_cfgForm.SetValue("cmbMaker", cmbMaker.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbMaker", m_cfgForm.GetValue("cmbMaker", "-1"));

            RefreshSheet();
        }

        private void cmbPackageType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Muted by m_SearchPackageTypeYn during the refill in btnPackageType_S_Click, like the
            // maker combo.
            if (m_SearchPackageTypeYn == false)
                return;

            if (e.RemovedItems.Count == 0 || cmbPackageType.Items.Count == 0)
                return;

            if (cmbPackageType.SelectedValue != null)
                m_cfgForm.SetValue("cmbPackageType", cmbPackageType.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbPackageType", m_cfgForm.GetValue("cmbPackageType", "-1"));

            RefreshSheet();
        }

        private void btnImport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the product import screen as a new child of the main window.
            MainWindow mainWindow = ((MainWindow)(Application.Current.MainWindow));

            mainWindow.MdiChildShow(new ProductImportUC());
        }

        /// <summary>
        /// Stores the selected index rather than the value. The sheet is not reloaded; when
        /// Search_type is set, the tree is collapsed and then expanded again so the new view option
        /// applies.
        /// </summary>
        private void cmbViewTree_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbViewTree.Items.Count == 0)
                return;

            if (cmbViewTree.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbViewTree", cmbViewTree.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbViewTree", m_cfgForm.GetValue("cmbViewTree", "0"));
            }

            if (this.Search_type)
            {
                NotExpandSubContainers(trvProt);
                ExpandSubContainers(trvProt);
            }
        }

        /// <summary>
        /// Changing the sort order stores the index and reruns the full query, not just a sheet
        /// refresh.
        /// </summary>
        private void cmbOrderBY_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("cmbOrderBY", cmbOrderBY.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Stores the sort index and rebuilds the tree. In search mode it then collapses and
        /// re-expands the nodes so the result stays open.
        /// </summary>
        private void cmbSortTree_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbSortTree.Items.Count == 0)
                return;

            if (cmbSortTree.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbSortTree", cmbSortTree.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbSortTree", m_cfgForm.GetValue("cmbSortTree", "0"));
            }

            RefreshTree();

            if (this.Search_type)
            {
                NotExpandSubContainers(trvProt);
                ExpandSubContainers(trvProt);
            }
        }


        /// <summary>
        /// Persists the checkbox state and pins or unpins the leading columns to match.
        /// </summary>
        private void chkFixColumn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkFixColumn", chkFixColumn.IsChecked.ToString());

            if (chkFixColumn.IsChecked == true)
                SetFixColumn(true);
            else
                SetFixColumn(false);
        }

        private void chkViewStock_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkViewStock", chkViewStock.IsChecked.ToString());

            // When stock display is turned off, the grid layout is saved before the sheet is
            // reloaded.
            if (chkViewStock.IsChecked != true)
                dataGrid1.MjSaveLayout();

            RefreshSheet();
        }

        /// <summary>
        /// Pins the three classification names, the two codes, the category code, name and norm to
        /// the left edge, or releases them. Each of these field names must exist as a column,
        /// because the lookup result is used directly.
        /// </summary>
        void SetFixColumn(bool _bFixYn)
        {
            if (_bFixYn == true)
            {
                dataGrid1.Columns.GetColumnByFieldName("pclassnm1").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("pclassnm2").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("pclassnm3").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("name").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("name").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("pclassnm3").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("pclassnm2").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("pclassnm1").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
            }
        }


        /// <summary>
        /// Both expander events store the current IsExpanded value, so the saved state follows
        /// every toggle.
        /// </summary>
        private void expander1_Collapsed(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// Opens the set product dialog in add mode. When the selected tree node is at level 2, its
        /// Id is passed as the category code. After a confirmed save the tree is reloaded.
        /// </summary>
        private void btnAddSet_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BaseClasses.TreeDataObject level1 = trvProt.SelectedItem as BaseClasses.TreeDataObject;

            ProductSetSaveWindow prodSav = new ProductSetSaveWindow(SaveMode.ADDNEW, 1, "");
            prodSav.Owner = Owner;

            prodSav.IsShowContinue = true;
            prodSav.CallerHandler = SaveWindowHandler;

            if ((level1 != null) && ((level1.lv == 2)))
            {
                prodSav.Cate_code = level1.Id;
            }

            bool? result = prodSav.ShowDialog();


            if (result == null || result == false)
                return;

            refresh_tree();

            // 추가저장
            if (prodSav.chkContinueSave.IsChecked == true)
                btnAddSet.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Forwards to RefreshSheetRow with the same code and mode.
        /// </summary>
        private void RefreshSheetRow_BoxProduct(string _sCode, SaveMode _sMode)
        {
            RefreshSheetRow(_sCode, _sMode);
        }

        private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            // Counts the selected rows only up to two, which is enough to tell a single selection
            // from several without walking a large selection.
            long SelectOneYn = 0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView item in dataGrid1.SelectedItems)
                {
                    SelectOneYn++;

                    if (SelectOneYn > 1)
                        break;

                }
            }

            // Shows the selection count with thousands separators, such as 1,234.
            txtSelectedProduct.Text = dataGrid1.SelectedItems.Count.ToString("#,##0");


            // The edit button caption switches between two resource strings depending on whether
            // more than one row is selected.
            if (SelectOneYn > 1)
            {
                txtEdit.Text = Properties.Resources.Str05928;
            }
            else
            {
                txtEdit.Text = Properties.Resources.Str00266;
            }

            // The detail panel follows the focused row, not the selection.
            RefreshDetailPanel(dataview.FocusedRowHandle);
        }

        /// <summary>
        /// Applies the options dialog only when it closes with true. The per-storehouse stock
        /// columns are rebuilt only when that option is on and its office setting differs from the
        /// last one applied. The load place columns are rebuilt only when their option changes to
        /// on.
        /// </summary>
        private void btnOption_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ProductSaveOptionWindow prodOpt = new ProductSaveOptionWindow(m_cfgForm);
            prodOpt.Owner = Owner;

            bool? result = prodOpt.ShowDialog();
            if (result != true)
                return;

            // 상품창고별재고칼럼표시
            if (Boolean.Parse(m_cfgForm.GetValue("상품관리_창고별_재고_확인", false.ToString())) == true)
            {
                if (m_lastOfficeType != m_cfgForm.GetValue("상품관리_창고별_재고_확인_사업장", "0"))
                {
                    m_lastOfficeType = m_cfgForm.GetValue("상품관리_창고별_재고_확인_사업장", "0");

                    // Setting "0" means the login user's office. Any other value leaves officeCode
                    // at 0, which is passed as is to both loaders.
                    int officeCode = 0;
                    if (m_lastOfficeType == "0") // 로그인 사업장
                        officeCode = GVar.LoginUser.OfficeCode;

                    // The previous tables are disposed before being replaced, then the grid
                    // columns are rebuilt from the new storehouse list and their saved order is
                    // restored.
                    if (m_storeHouses != null) m_storeHouses.Dispose();
                    if (m_stockCurrent != null) m_stockCurrent.Dispose();
                    m_storeHouses = LoadStoreHouses(officeCode);
                    m_stockCurrent = LoadStockCurrent(officeCode, 0);

                    ClearStoreHousesGridColumns();
                    AddStoreHousesGridColumns(m_storeHouses);

                    // 창고 칼럼 순서를 복구한다.
                    RestoreStoreHousesColumnOrder();
                }
            }
            else
            {
                // Clearing the last office setting makes the next enable differ from any non-empty
                // stored value, so the columns are rebuilt then.
                m_lastOfficeType = string.Empty;

                // 창고 칼럼을 모조리 제거한다.
                ClearStoreHousesGridColumns();
            }

            // 전체 창고의 적재위치 표시

            bool _isLoadplaceColumnAllShow;
            if (bool.Parse(m_cfgForm.GetValue("상품관리_모든창고적재위치_칼럼표시", false.ToString())) == true)
            {
                _isLoadplaceColumnAllShow = bool.Parse(m_cfgForm.GetValue("상품관리_모든창고적재위치_칼럼표시", false.ToString()));

                if (m_isLoadplaceColumnAllShow != _isLoadplaceColumnAllShow)
                {
                    InitLoadplaceColumnAllShow();
                    UpdateProductLoadplaces();
                }
            }
            else
            {
                ClearLoadplaceGridColumns();

                _isLoadplaceColumnAllShow = bool.Parse(m_cfgForm.GetValue("상품관리_모든창고적재위치_칼럼표시", false.ToString()));
                
            }

            // Records the applied state so the next call only rebuilds on a real change.
            m_isLoadplaceColumnAllShow = _isLoadplaceColumnAllShow;
        }

        /// <summary>
        /// When the column chooser closes, stores whether each of the three classification name
        /// columns is visible.
        /// </summary>
        private void dataview_HiddenColumnChooser(object sender, System.Windows.RoutedEventArgs e)
        {
            for (int i = 0; i < dataGrid1.Columns.Count; i++)
            {
                switch (dataGrid1.Columns[i].FieldName)
                {
                    case "pclassnm1":
                        m_bpclassnm1 = dataGrid1.Columns[i].Visible;
                        break;
                    case "pclassnm2":
                        m_bpclassnm2 = dataGrid1.Columns[i].Visible;
                        break;
                    case "pclassnm3":
                        m_bpclassnm3 = dataGrid1.Columns[i].Visible;
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the button's context menu directly below the button on a normal click.
        /// </summary>
        private void btnLinkWin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Button;
            btn.ContextMenu.IsEnabled = true;

            btn.ContextMenu.PlacementTarget = btn;
            btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            btn.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Maps the chosen menu item to a new screen for buy or sale special prices, special
        /// discounts, multiple prices or event prices. The item is kept in m_LinkWinMenu because
        /// LinkWin_ContentRendered reads it later to decide what to prefill.
        /// </summary>
        private void mnuLinkWin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MdiChildCommon newUC = null;
            m_LinkWinMenu = sender as MenuItem;

            if (m_LinkWinMenu == mnuLinkWin1)
            {
                newUC = new SpecialpriceProductManageUC(BizMode.BUY);
            }
            else if (m_LinkWinMenu == mnuLinkWin2)
            {
                newUC = new SpecialpriceProductManageUC(BizMode.SALE);
            }
            else if (m_LinkWinMenu == mnuLinkWin3)
            {
                newUC = new SpecialDcProductManageUC(BizMode.BUY);
            }
            else if (m_LinkWinMenu == mnuLinkWin4)
            {
                newUC = new SpecialDcProductManageUC(BizMode.SALE);
            }
            else if (m_LinkWinMenu == mnuLinkWin5)
            {
                newUC = new MultiPriceManageUC();
            }
            else if (m_LinkWinMenu == mnuLinkWin6)
            {
                newUC = new EventPriceManageUC();
            }
            ShowLinkWindow(newUC);
        }

        /// <summary>
        /// Passes the new instance to the main window's close and show calls. The ContentRendered
        /// handler is attached to the child that MdiChildShow returns, so the prefill runs on the
        /// window actually displayed.
        /// </summary>
        private void ShowLinkWindow(MdiChildCommon newUC)
        {
            MainWindow mainWindow = ((MainWindow)(Application.Current.MainWindow));

            mainWindow.MdiChildClose(newUC);
            MdiChildCommon _ChildForm = mainWindow.MdiChildShow(newUC, true, true);
            _ChildForm.ContentRendered += LinkWin_ContentRendered;
        }

        void LinkWin_ContentRendered(object sender, EventArgs e)
        {
            string _code = string.Empty;
            string _name = string.Empty;
            // The focused grid handle is turned into a list index to read the product's code and
            // name from m_dtTable. With no rows, both stay empty.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                DataRow _row = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];

                _code = _row["code"].ToString();
                _name = _row["name"].ToString();
            }

            MdiChildCommon mdiChildFm = sender as MdiChildCommon;

            // 자식창이 Hide 되어 있으면 가져온 자식창이 이전 창 이므로 리턴한다.
            if (!mdiChildFm.IsVisible) return;

            // Only the multiple price screen is prefilled: it gets the focused product and runs
            // its query. An empty code skips the prefill.
            if (m_LinkWinMenu == mnuLinkWin5)
            {
                MultiPriceManageUC childForm = mdiChildFm as MultiPriceManageUC;
                if (_code != "")
                {
                    childForm.fbProduct.SetTextCode(_code, _name);
                    ControlsUtil.PerformClick(childForm.btnQuery);
                }
            }

            // The handler removes itself so the prefill runs once for this show.
            mdiChildFm.ContentRendered -= LinkWin_ContentRendered;
        }

        /// <summary>
        /// Enter in the name, norm, remarks and load place boxes runs the query and is marked
        /// handled, like the main search box.
        /// </summary>
        private void txtPname_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void txtPnorm_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void txtRemarks_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void txtLoadplace_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens maker management in selection mode. After a confirmed choice, the combo handler is
        /// muted while the list is refilled with an "all" top item, the returned code is selected
        /// and stored, and the sheet is reloaded once before the handler is enabled again.
        /// </summary>
        private void btnMaker_S_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ProductMakerManageWindow prodMM = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            prodMM.Owner = Owner;
            bool? result = prodMM.ShowDialog();
            if (result == true)
            {
                m_SearchMakerYn = false;

                FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = prodMM.Code_Result;
                m_cfgForm.SetValue("cmbMaker", prodMM.Code_Result.ToString());
                RefreshSheet();

                m_SearchMakerYn = true;
            }
        }

        /// <summary>
        /// Same sequence as the maker search button, for the package type combo and its mute flag.
        /// </summary>
        private void btnPackageType_S_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ProductPackageTypeManageWindow prodPT = new ProductPackageTypeManageWindow(true);
            prodPT.Owner = Owner;
            bool? result = prodPT.ShowDialog();
            if (result == true)
            {
                m_SearchPackageTypeYn = false;

                FillComboBoxUtil.Fill(cmbPackageType, ProductPackageTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, cmbPackageType.SelectedValue);
                cmbPackageType.SelectedValue = prodPT.Code_Result;
                m_cfgForm.SetValue("cmbPackageType", prodPT.Code_Result.ToString());
                RefreshSheet();

                m_SearchPackageTypeYn = true;
            }
        }
    }
}
