/*
 * Saves an edited product and drives the window's picture and barcode controls. DbUpdate writes
 * the row held in m_dtTable.Rows[0], then the side tables that each add-on flag and change flag
 * selects. btnBCodePrn_Click runs DbUpdate or DbInsert and then passes the saved product code to
 * the barcode print panel. Picture slots img1 to img6 keep the displayed bitmap in Source and the
 * reference to persist in Tag, and each user change to a slot sets that slot's picN_change column
 * in the same row. GetNextBcode proposes the next all-digit barcode from product_m, and
 * Make_BarCodeChkDigit with Mid appends a check digit when that option is on.
 */
using MjLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class ProductSaveWindow : Window
    {

        /// <summary>
        /// Saves the product row being edited and its dependent data; btnBCodePrn_Click calls it in
        /// EDIT mode. The updater code and name are written into the row first, so UpdateRow stores
        /// them with the rest of the edit. The add-on saves, the distribute row and the set hiding
        /// run afterwards, whatever the result flag holds by then.
        /// </summary>
        private bool DbUpdate()
        {
            bool bSuccess = false;

            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // bSuccess is combined with each later write below, so the result fails if any of
            // those writes fails. The add-on saves that follow do not feed into it.
            bSuccess = m_dbObject.UpdateRow(m_dtTable.Rows[0], true);

            // When all-office is checked, the same row is also applied to the product details of
            // every office through UpdateProductDetTable_TotalOffice.
            if (chkAllOffice.IsChecked == true)
            {
                // 전지점 상품 일괄 업데이트
                bSuccess &= m_dbObject.UpdateProductDetTable_TotalOffice(m_dtTable.Rows[0], true);
            }
            // The formatted last closing date is compared with a fixed sentinel string, which the
            // Korean comment says means no closing has ever run. The buy price text must also
            // differ from "0" before UpdateRowStockBegin runs.
            if (GVar.ConfigDB.LastClosingDate.ToString("yyyyMMdd") == "19000101" && txtBuyprice.Text.ToString() != "0")
            {
                //한번도 마감을 안했을때 수정으로 들어와서 매입처를 변경할 경우 재고관리에 넣어준다.
                bSuccess &= m_dbObject.UpdateRowStockBegin(m_dtTable.Rows[0], true);
            }

            // Each save below runs only when its flag is set. The flags are only read here, so a
            // save is skipped unless something elsewhere has set its flag.
            if (m_bBuyTouch)
            {
                //공급처 정보 테이블 업데이트
                DbSaveBuy();
            }

            if (m_bLoadTouch)
            {
                if (GVar.ConfigDB.AddonSoltelio)
                {
                    // With AddonSoltelio, Mutil_Delete first removes the product's load rows for
                    // the login office, and DbSaveLoad then writes them again. Code must parse as
                    // an int, or int.Parse throws before anything is deleted.
                    m_dbObject_Product_Load.Mutil_Delete(int.Parse(Code), GVar.LoginUser.OfficeCode);
                }
                DbSaveLoad();
            }

            if (GVar.ConfigDB.AddonZalrenex && m_bExcept)
            {
                DbSaveExcept();
            }

            if (m_bBritetiaCstYn)
            {
                DbSaveEquip();
            }

            // Option, add and shop-relation saves run only under AddonShopManage, and each also
            // needs its own flag, so any of the three can run alone.
            if (GVar.ConfigDB.AddonShopManage)
            {
                if (m_bOpTouch)
                {
                    DbSaveOp();
                }
                if (m_bAddTouch)
                {
                    DbSaveAdd();
                }
                if (m_bShopProdRelTouch)
                {
                    DbSaveShopProdRel();
                }
            }

            if (m_bNongga2020 && m_bPriceComTouch)
            {
                DbSavePriceCom();
            }

            if (GVar.ConfigDB.AddonMjOpenMarket && m_bOmTouch)
            {
                DbSaveOm();
            }

            if (GVar.ConfigDB.AddonPlayAuto && m_bPtTouch)
            {
                DbSavePlayAuto();
            }

            if (GVar.ConfigDB.AddonCafe24 && m_bCafe24Touch)
            {
                DbSaveCafe24();
            }

            // Keeps product_distribute in step with chkDistribute. When the box is checked and no
            // row exists for this pcode, one is inserted. When it is unchecked and rows exist,
            // every row for the pcode is deleted. The count check avoids adding a second row when
            // one is already present.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                string msql = string.Empty;
                int iChkPcodeDis = GVar.Db.GetRowCount("product_distribute", "pcode = " + Code, false);

                if (chkDistribute.IsChecked == true)
                {
                    if (iChkPcodeDis == 0)
                    {
                        msql = string.Format("INSERT INTO product_distribute (pcode) VALUES ({0})", Code);
                        GVar.Db.ExecuteNonQuery(msql);
                    }
                }
                else
                {
                    if (iChkPcodeDis > 0)
                    {
                        msql = string.Format("DELETE FROM product_distribute WHERE pcode = {0}", Code);
                        GVar.Db.ExecuteNonQuery(msql);
                    }
                }
            }
            // When the product is being hidden, SelectSet finds the box or set products that
            // contain it as a component. If there are any, the user is asked whether to hide them
            // too.
            if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonBoxManage2)
            {
                if (chkHideData.IsChecked == true)
                {
                    DataTable dtTable = m_dbObject.SelectSet(m_dtTable.Rows[0]["code"].ToString());

                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {
                        string msg = string.Empty;
                        string title = string.Empty;

                        // The prompt wording follows the enabled add-ons: both flags give combined
                        // box/set wording, set-only uses resource strings, and box-only uses box
                        // wording. The outer condition ensures one of the three branches is taken.
                        if (GVar.ConfigDB.AddonProductSet && GVar.ConfigDB.AddonBoxManage2)
                        {
                            msg = string.Format("해당 상품이 구성품으로 포함된 박스/세트상품이 {0}건 있습니다. 박스/세트상품도 일괄 숨김처리 하시겠습니까 ? ", dtTable.Rows.Count);
                            title = "박스/세트 상품 숨김";
                        }
                        else if (GVar.ConfigDB.AddonProductSet)
                        {
                            msg = string.Format(J3Main.Properties.Resources.Str10143, dtTable.Rows.Count);
                            title = J3Main.Properties.Resources.Str10144;
                        }
                        else if (GVar.ConfigDB.AddonBoxManage2)
                        {
                            msg = string.Format("해당 상품이 구성품으로 포함된 박스상품이 {0}건 있습니다. 박스상품도 일괄 숨김처리 하시겠습니까 ? ", dtTable.Rows.Count);
                            title = "박스 상품 숨김";
                        }

                        // Only a Yes answer sets isHideProduct and hides the containing products
                        // through HiddenUpdateSet. No leaves them visible, and neither answer
                        // changes the returned flag.
                        if (MsgBox.ShowYesNo(this, msg, title, false) == MessageBoxResult.Yes)
                        {
                            isHideProduct = true;
                            m_dbObject.HiddenUpdateSet(m_dtTable.Rows[0]["code"].ToString(), true);
                        }
                    }
                }
            }

            return bSuccess;
        }
    
//-----------------------------------------------------------------------------------------------------------        		
		private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // Automatic code only applies when adding. In other modes this handler does nothing,
            // though the check box still toggles its own state.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                return;
            }

            // While auto is checked, the code box is read-only and emptied. Unchecking makes it
            // editable again but leaves the text empty.
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();
            if ( txtCode.IsReadOnly ){
                txtCode.Text = string.Empty;
            }
        }

		private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Stores the check state as text under its own key: "True" or "False", or an empty
            // string when the nullable state has no value.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

//-----------------------------------------------------------------------------------------------------------        
        // 이미지 Control

        void Image_Fresh(Image _img, string _data, string _code)
        {
            // An empty reference leaves the image control untouched, including its Tag.
            if (_data == string.Empty)
            {
                return;
            }
            
            // m_bImageFtp selects the web-server loader; otherwise the reference is resolved to a
            // local file.
            if (m_bImageFtp)
            {
                Image_Fresh_Web(_img, _data, _code); // 웹서버 방식
            }
            else
            {
                Image_Fresh_Local(_img, _data, _code);
            }
        }

        void Image_Fresh_Local(Image _img, string _data, string _code)
        {
            // GetImageUri turns the stored reference into a URI, and its LocalPath is then checked
            // on disk.
            Uri uri = new Uri(ProductTable.GetImageUri(_data));

            // A missing file still records the reference in Tag, so Image_Save_Check returns it
            // even though no picture is displayed.
            if (File.Exists(uri.LocalPath.ToString()) == false)
            {
                _img.Tag = _data;
                return;
            }

            BitmapImage bmImg = new BitmapImage(uri);

            _img.Source = bmImg;
            _img.Tag = _data;
        }

        /// <summary>
        /// Returns the reference held in Tag, or an empty string when the slot never had one. The
        /// delete handlers set Tag to empty, so cleared slots also return an empty string.
        /// </summary>
        private string Image_Save_Check(Image _img)
        {
            string s = (_img.Tag == null) ? string.Empty : _img.Tag.ToString();

            return s;
        }

        /// <summary>
        /// Serves the picture button of a slot in two ways: when a picture is shown it opens that
        /// file, and when none is shown it lets the user pick one.
        /// </summary>
        void Image_Serch(Image _img)
        {
            // 이미지가 있으면
            if (_img.Source != null)
            {
                string fileName = string.Empty;
                string msImgViewer = "";

                BitmapImage bmImg = (BitmapImage)_img.Source;

                // Images built from a pack URI come from application resources, not from a file,
                // so they are not opened. Only file-backed images whose file still exists are
                // passed to Process.Start.
                if (bmImg.ToString().Substring(0, 4) != "pack")
                {
                    fileName = bmImg.UriSource.LocalPath;

                    if (File.Exists(fileName))
                    {
                        // msImgViewer is empty, so only the file path is passed, and the shell
                        // opens it with the application associated with its type.
                        System.Diagnostics.Process.Start(msImgViewer + fileName);
                        return;
                    }
                }
            }
            else
            {
                // 파일열기
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.FileName = "Images";
                dlg.DefaultExt = ".jpg";
                dlg.Filter = "JPEG |*.jpg|GIF |*.gif|BMP |*.bmp|PNG |*.png|All files|*.*";
                var result = dlg.ShowDialog();

                if (result == true)
                {
                    string fileName = dlg.FileName;

                    BitmapImage bmImg = new BitmapImage();

                    // BeginInit and EndInit set the source in a single initialisation. Freeze then
                    // makes the bitmap read-only and usable from other threads.
                    bmImg.BeginInit();
                    bmImg.UriSource = new Uri(fileName);
                    bmImg.EndInit();
                    bmImg.Freeze();

                    if (m_bImageFtp)
                    {
                        // In web-server mode, the file size is converted by GMod.GetFileSizeTrans.
                        // A result above 20480 is refused with a message, and the slot keeps its
                        // previous state.
                        var fileSize = GMod.GetFileSize(bmImg.UriSource.LocalPath);
                        if (GMod.GetFileSizeTrans(double.Parse(fileSize.ToString())) > 20480)
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str05940 + "\n" + J3Main.Properties.Resources.Str05941, J3Main.Properties.Resources.Str01055);
                            return;
                        }
                    }

                    _img.Source = bmImg;
                    // Tag takes the bitmap's string form, which is its source URI, so the picked
                    // file's location is what Image_Save_Check later returns.
                    _img.Tag = bmImg.ToString();
                    DataRow dtrow = m_dtTable.Rows[0];
                    // The slot is identified by the control's Name. Only img1 to img6 set a change
                    // column; a control with another name would show the picture without flagging
                    // the row.
                    switch (_img.Name.ToString())
                    {
                        case "img1":
                            dtrow["pic1_change"] = 1;
                            break;
                        case "img2":
                            dtrow["pic2_change"] = 1;
                            break;
                        case "img3":
                            dtrow["pic3_change"] = 1;
                            break;
                        case "img4":
                            dtrow["pic4_change"] = 1;
                            break;
                        case "img5":
                            dtrow["pic5_change"] = 1;
                            break;
                        case "img6":
                            dtrow["pic6_change"] = 1;
                            break;
                    }
                }
            }
        }

		/// <summary>
		/// The six picture-button handlers differ only in the slot they pass to Image_Serch.
		/// </summary>
		private void btnPic1_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(img1);
        }

		private void btnPic2_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(img2);
        }

		private void btnPic3_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(img3);
        }

		private void btnPic4_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(img4);
        }

        private void btnPic5_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(img5);
        }

        private void btnPic6_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(img6);
        }      

        private void btnDelete1_Click(object sender, RoutedEventArgs e)
        {
            // bChk records whether a picture was displayed. The change column is set only in that
            // case, so clearing an already empty slot flags nothing.
            bool bChk = true;
            if ((bool)(img1.Source == null))
            {
                bChk = false;
            }
            if (bChk) // 원래 이미지가 있는 경우,측 변경이 있다. 
            {
                m_dtTable.Rows[0]["pic1_change"] = 1;

            }
            // Source and Tag are cleared in every case, so Image_Save_Check reports the slot as
            // empty afterwards.
            img1.Source = null;
            img1.Tag = string.Empty;
        }

        /// <summary>
        /// Same steps as btnDelete1_Click, for slot 2; the handlers for slots 3 to 6 below follow
        /// the same pattern with their own column.
        /// </summary>
        private void btnDelete2_Click(object sender, RoutedEventArgs e)
        {
            bool bChk = true;
            if ((bool)(img2.Source == null))
            {
                bChk = false;
            }
            if (bChk) // 원래 이미지가 있는 경우,측 변경이 있다. 
            {
                m_dtTable.Rows[0]["pic2_change"] = 1;

            }
            img2.Source = null;
            img2.Tag = string.Empty;
        }

        private void btnDelete3_Click(object sender, RoutedEventArgs e)
        {
            bool bChk = true;
            if ((bool)(img3.Source == null))
            {
                bChk = false;
            }
            if (bChk) // 원래 이미지가 있는 경우,측 변경이 있다. 
            {
                m_dtTable.Rows[0]["pic3_change"] = 1;

            }
            img3.Source = null;
            img3.Tag = string.Empty;
        }

        private void btnDelete4_Click(object sender, RoutedEventArgs e)
        {
            bool bChk = true;
            if ((bool)(img4.Source == null)) 
            {
                bChk = false;
            }
            if (bChk) // 원래 이미지가 있는 경우,측 변경이 있다. 
            {
                m_dtTable.Rows[0]["pic4_change"] = 1;

            }
            img4.Source = null;
            img4.Tag = string.Empty;
        }

        private void btnDelete5_Click(object sender, RoutedEventArgs e)
        {
            bool bChk = true;
            if ((bool)(img5.Source == null))
            {
                bChk = false;
            }
            if (bChk) // 원래 이미지가 있는 경우,측 변경이 있다. 
            {
                m_dtTable.Rows[0]["pic5_change"] = 1;

            }
            img5.Source = null;
            img5.Tag = string.Empty;
        }

        private void btnDelete6_Click(object sender, RoutedEventArgs e)
        {
            bool bChk = true;
            if ((bool)(img6.Source == null)) 
            {
                bChk = false;
            }
            if (bChk) // 원래 이미지가 있는 경우,측 변경이 있다. 
            {
                m_dtTable.Rows[0]["pic6_change"] = 1;

            }
            img6.Source = null;
            img6.Tag = string.Empty;
        }

//-----------------------------------------------------------------------------------------------------------        
        // Barcode Control
		private void btnBcode_Click(object sender, RoutedEventArgs e)
        {
            GetNextBcode();

            if (GVar.ConfigDB.AddonAllalor)
            {
                // With AddonAllalor, a separate popup routine handles the barcodes, and the fields
                // below are not copied.
                ProductPopUpBarcode_Allalor();
            }
            else
            {
                ProductPopUpBarcodeWindow popUp = new ProductPopUpBarcodeWindow();
                // The nine box, piece and bowl barcode fields are copied into the popup and copied
                // back only on OK. Cancelling leaves this window's fields unchanged.
                popUp.txtSBox_bcode1.Text = txtBox_bcode1.Text;
                popUp.txtSBox_bcode2.Text = txtBox_bcode2.Text;
                popUp.txtSBox_bcode3.Text = txtBox_bcode3.Text;
                popUp.txtSPce_bcode1.Text = txtPce_bcode1.Text;
                popUp.txtSPce_bcode2.Text = txtPce_bcode2.Text;
                popUp.txtSPce_bcode3.Text = txtPce_bcode3.Text;
                popUp.txtSBowl_bcode1.Text = txtBowl_bcode1.Text;
                popUp.txtSBowl_bcode2.Text = txtBowl_bcode2.Text;
                popUp.txtSBowl_bcode3.Text = txtBowl_bcode3.Text;
                if (GVar.ConfigDB.AddonMelsavia)
                {
                    popUp.txtSPce_bcode3_qty.Text = txtPce_bcode3_qty.Text;
                }
                // The popup is owned by this window's owner, not by this window itself.
                popUp.Owner = this.Owner;
                var result = popUp.ShowDialog();
                if (result == true)
                {
                    txtBox_bcode1.Text = popUp.ResultBox_bcode1;
                    txtBox_bcode2.Text = popUp.ResultBox_bcode2;
                    txtBox_bcode3.Text = popUp.ResultBox_bcode3;
                    txtPce_bcode1.Text = popUp.ResultPce_bcode1;
                    txtPce_bcode2.Text = popUp.ResultPce_bcode2;
                    txtPce_bcode3.Text = popUp.ResultPce_bcode3;
                    txtBowl_bcode1.Text = popUp.Result_Bowl_bcode1;
                    txtBowl_bcode2.Text = popUp.Result_Bowl_bcode2;
                    txtBowl_bcode3.Text = popUp.Result_Bowl_bcode3;
                    if (GVar.ConfigDB.AddonMelsavia)
                    {
                        // Result_Pce_bcode3_Qty is turned into text with ToString, unlike the
                        // barcode results, which are assigned directly.
                        txtPce_bcode3_qty.Text = popUp.Result_Pce_bcode3_Qty.ToString();
                    }
                }
            }
        }

        private void btnProd_Click(object sender, RoutedEventArgs e)
        {

            ProductCategoryPopUpWindow popUp = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.INSERT);
            popUp.IsEditMode = true;
            popUp.Owner = this.Owner;
            var result = popUp.ShowDialog();
            if (result == true)
            {
                // If the popup changed the categories, the combo box is refilled from the full
                // category list with the returned code selected. Otherwise the returned code is
                // just selected among the existing items.
                if (popUp.IsValueChanged)
                {
                    FillComboBoxUtil.Fill(this.cmbProd_cate_code, ProductCategoryTable.GetFillComboBoxData_AllPCategory(true, -1), FillComboBoxUtil.TopItemType.NONE, popUp.Code_Result);
                }
                else
                { 
                    this.cmbProd_cate_code.SelectedValue = popUp.Code_Result; 
                }
            }            
        }

        //Code 자동생성 선택
        private void chkBcodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // Turning auto barcode on forces skip on and locks that box. It also disables manual
            // entry in the first piece barcode box, and in ADDNEW clears it so that GetNextBcode
            // will fill it.
            m_cfgForm.SetValue("chkBcodeAuto", chkBcodeAuto.IsChecked.ToString());

            if (chkBcodeAuto.IsChecked == true)
            {
                chkBCodeSkip.IsChecked = true;
                chkBCodeSkip.IsEnabled = false;
                // IsChecked is true in this branch, so this always disables the box.
                this.txtPce_bcode1.IsEnabled = !chkBcodeAuto.IsChecked.GetValueOrDefault();

                if (this.txtPce_bcode1.IsEnabled == false && m_saveMode == SaveMode.ADDNEW)
                {
                    txtPce_bcode1.Text = string.Empty;
                }
            }
            else
            {
                chkBCodeSkip.IsChecked = false;
                chkBCodeSkip.IsEnabled = true;
                // Here IsChecked is false, so manual entry is enabled again; the text in the box
                // is kept.
                this.txtPce_bcode1.IsEnabled = !chkBcodeAuto.IsChecked.GetValueOrDefault();
            }

            // Setting IsChecked from code does not raise Click, so chkBCodeSkip_Click does not
            // run. The skip state is saved here instead, and that handler's tab-stop change is not
            // applied.
            m_cfgForm.SetValue("chkBCodeSkip", chkBCodeSkip.IsChecked.ToString());
        }

        private void chkBCodeSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBCodeSkip", chkBCodeSkip.IsChecked.ToString());

            if (chkBCodeSkip.IsChecked == true)
            {
                // Skip only removes the first piece barcode box from tab navigation; the box stays
                // editable.
                this.txtPce_bcode1.IsTabStop = false;
            }
            else
            {
                this.txtPce_bcode1.IsTabStop = true;
            }
        }

        private void chkBCodeChkDGT_Click(object sender, RoutedEventArgs e)
        {
            // Only persists the choice; GetNextBcode reads the check box when it runs.
            m_cfgForm.SetValue("chkBCodeChkDGT", chkBCodeChkDGT.IsChecked.ToString());
        }


        //Code 입력위치 체크해서 Code 생성
        private void GetNextBcode()
        {
            // Fills txtPce_bcode1 with the next free numeric barcode, but only when auto is on and
            // the box is empty. It then appends a check digit to any 12-character value when that
            // option is on.
            String strSql;
            String bCode = String.Empty;

            if (chkBcodeAuto.IsChecked == true)
            {
                // A value already in the box is never replaced, so a typed or previously generated
                // code is kept.
                if (txtPce_bcode1.Text == String.Empty || txtPce_bcode1.Text == "")
                {
                   
                        // _initCode is the all-nines code of the configured length. _initCode2 is
                        // the all-zeros pattern, used as a custom numeric format so that ToString
                        // pads with leading zeros; for example, 42 with length 8 gives "00000042".
                        string _initCode = "".ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '9');
                        string _initCode2 = "".ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '0');

                        // With check digits on and length 13, generation works on the first 12
                        // digits, and the check digit is appended at the end.
                        if (chkBCodeChkDGT.IsChecked == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
                        {
                            _initCode = "".ToString().PadLeft(12,'9');
                            _initCode2 = "".ToString().PadLeft(12, '0');

                            // Only codes made entirely of digits and of the exact length are
                            // considered. This keeps string MAX and BETWEEN in numeric order and
                            // lets the results parse as numbers.
                            strSql = String.Format("SELECT LEFT(pce_bcode1, 12) as cnt FROM product_m WHERE LEFT(pce_bcode1, 12)='{0}'", _initCode);
                            strSql += " AND LENGTH(pce_bcode1) = 13";
                            strSql += " AND pce_bcode1 REGEXP '^[0-9]+$'";
                        }
                        else
                        {
                            strSql = String.Format("SELECT pce_bcode1 as cnt FROM product_m WHERE pce_bcode1='{0}'", _initCode);
                            strSql += " AND LENGTH(pce_bcode1) =" + GVar.ConfigDB.OptBarcodeAutoLen.ToString();
                            strSql += " AND pce_bcode1 REGEXP '^[0-9]+$'";
                        }

                        object reBcode = GVar.Db.ExecuteScalarObject(strSql);

                        // A positive result means the all-nines code is taken, so the maximum plus
                        // one would exceed the length; the code then searches block by block for
                        // room. Otherwise the else branch takes the maximum plus one.
                        if (GMod.ConvertToLong(reBcode) > 0)
                        {
                            long iMaxCode;

                            if (reBcode.ToString() == _initCode)
                            {
                                long iRs;
                                long iStart, iLen, iCount, startCodeT, endCodeT;

                                // Blocks are 10^(length−4) codes wide. With length 8, iMaxCode is
                                // 99999999, each block holds 10000 codes and iCount is 9999; the
                                // first block covers 1 to 10000 and the next 10001 to 20000.
                                iMaxCode = (long)(Math.Pow(10.0, GVar.ConfigDB.OptBarcodeAutoLen) - 1);
                                iStart = (long)Math.Pow(10.0, GVar.ConfigDB.OptBarcodeAutoLen - 4);
                                iLen = iStart;
                                startCodeT = 1;
                                endCodeT = iStart;

                                iCount = iMaxCode / iStart;
                                for (int i = 0; i < iCount; i++)
                                {
                                    if (chkBCodeChkDGT.IsChecked == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
                                    {
                                        strSql = " SELECT LPAD(IFNULL(MAX(LEFT(pce_bcode1, 12)), 0), 12, 0) FROM product_m";
                                        strSql += string.Format(" WHERE LEFT(pce_bcode1, 12) BETWEEN '{0}' AND '{1}'", startCodeT.ToString(_initCode2), endCodeT.ToString(_initCode2));
                                        strSql += " AND LENGTH(pce_bcode1) = 13";
                                        strSql += " AND pce_bcode1 REGEXP '^[0-9]+$'";
                                    }
                                    else
                                    {
                                        strSql = string.Format("SELECT MAX(pce_bcode1) FROM product_m WHERE pce_bcode1 BETWEEN '{0}' AND '{1}'", startCodeT.ToString(_initCode2), endCodeT.ToString(_initCode2));
                                        strSql += " AND LENGTH(pce_bcode1) =" + GVar.ConfigDB.OptBarcodeAutoLen.ToString();
                                        strSql += " AND pce_bcode1 REGEXP '^[0-9]+$'";
                                    }

                                    // iRs is the highest existing code inside the current block.
                                    iRs = GMod.ConvertToLong(GVar.Db.ExecuteScalarObject(strSql));

                                    // For an empty block, the code just before its start is
                                    // chosen, so the later plus one lands on startCodeT; in the
                                    // first block that gives 1.
                                    if (iRs == 0)
                                    {
                                        reBcode = (startCodeT - 1).ToString(_initCode2);
                                        break;
                                    }
                                    else if (iRs < endCodeT)
                                    {
                                        reBcode = iRs.ToString(_initCode2);
                                        break;
                                    }

                                    // When a block is filled up to its end, the window moves on by
                                    // one block, and the last window is clipped at iMaxCode.
                                    startCodeT += iLen;
                                    endCodeT += iLen;
                                    if (endCodeT >= iMaxCode)
                                    {
                                        endCodeT = iMaxCode;
                                    }
                                }
                            }

                            // The chosen value plus one is padded to 12 digits in check-digit
                            // mode, or to the configured length otherwise.
                            iMaxCode = GMod.ConvertToLong(reBcode.ToString());
                            iMaxCode = iMaxCode + 1;

                            if (chkBCodeChkDGT.IsChecked == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
                            {
                                bCode = iMaxCode.ToString().PadLeft(12, '0');
                            }
                            else
                            {
                                bCode = iMaxCode.ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '0');
                            }
                        }
                        else
                        {
                            // The common case is the maximum matching code plus one, or 1 when
                            // none exist. With length 8 and a maximum of "00001234", the new code
                            // is "00001235".
                            string ret1;
                            long iMaxCode;

                            if (chkBCodeChkDGT.IsChecked == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
                            {
                                ret1 = " SELECT LPAD(IFNULL(MAX(LEFT(pce_bcode1, 12)), 0), 12, 0) FROM product_m";
                                ret1 += " WHERE LENGTH(pce_bcode1) = 13";
                                ret1 += " AND pce_bcode1 REGEXP '^[0-9]+$'";

                                iMaxCode = GMod.ConvertToLong(GVar.Db.ExecuteScalarObject(ret1));

                                if (iMaxCode == 0) { reBcode = 1.ToString(_initCode2); }
                                if (iMaxCode > 0) { reBcode = (iMaxCode + 1).ToString(_initCode2); }

                                bCode = GMod.ConvertToLong(reBcode).ToString().PadLeft(12, '0');
                            }
                            else
                            {
                                ret1 = "SELECT MAX(pce_bcode1) FROM product_m";
                                ret1 += " WHERE LENGTH(pce_bcode1) =" + GVar.ConfigDB.OptBarcodeAutoLen.ToString();
                                ret1 += " AND pce_bcode1 REGEXP '^[0-9]+$'";

                                iMaxCode = GMod.ConvertToLong(GVar.Db.ExecuteScalarObject(ret1));

                                if (iMaxCode == 0) { reBcode = 1.ToString(_initCode2); }
                                if (iMaxCode > 0) { reBcode = (iMaxCode + 1).ToString(_initCode2); }

                                bCode = GMod.ConvertToLong(reBcode).ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '0');
                            }
                        }

                        txtPce_bcode1.Text = bCode;
                   

                }
            }

            // This runs whether or not a code was generated, so a typed 12-character code also
            // gets its check digit when the option is on.
            if (chkBCodeChkDGT.IsChecked == true && txtPce_bcode1.Text.Length == 12)
            {
                txtPce_bcode1.Text = Make_BarCodeChkDigit(txtPce_bcode1.Text);
            }
        }
        /// <summary>
        /// Appends a mod-10 check digit with weights 3 and 1, as EAN/UPC barcodes use: digits at
        /// alternate positions ending with the last one are weighted 3, the others 1, and the digit
        /// raises the total to a multiple of ten. Input that is not numeric is returned unchanged.
        /// Example: "000000000001" gives a total of 3, so 7 is appended, giving "0000000000017".
        /// </summary>
        private string Make_BarCodeChkDigit(string _Bcode)
        {
            if (!GMod.IsValidateNumber(_Bcode))
                return _Bcode;

            int i_num, i_no;
            int i_num1 = 0, i_num2 = 0, i_num3 = 0;

            i_no = _Bcode.Length;

            int x1, x2;
            // An odd length starts the weight-3 positions at 1 and an even length at 2, so the
            // last character always gets weight 3.
            if (i_no % 2 == 1)
            {
                x1 = 1;
                x2 = 2;
            }
            else
            {
                x1 = 2;
                x2 = 1;
            }

            for (i_num = x1; i_num <= i_no; i_num += 2)
            {
                i_num1 += int.Parse(Mid(_Bcode, i_num, 1));
            }

            i_num1 *= 3;

            for (i_num = x2; i_num <= i_no; i_num += 2)
            {
                i_num2 += int.Parse(Mid(_Bcode, i_num, 1));
            }

            i_num3 = i_num1 + i_num2;
            // A total already divisible by ten gives 10 here, which is turned into 0 so the check
            // digit is always a single character.
            i_num = 10 - (i_num3 % 10);
            if (i_num == 10) i_num = 0;


            return _Bcode + i_num.ToString();
        }

        /// <summary>
        /// Substring with a 1-based start. A length running past the end returns the rest of the
        /// string, and a start beyond the end returns an empty string.
        /// </summary>
        public string Mid(string sString, int nStart, int nLength)
        {
            // nStart = 시작하고자 하는 문자의 위치
            // nLength = 뽑고자 하는 문자의 길이
            nStart--; // vb는 0이 아닌 1부터 시작이므로
            // After the decrement, nStart equal to the string length is still accepted, and
            // Substring then returns an empty string.
            if (nStart <= sString.Length)
            {
                if (nStart + nLength <= sString.Length)
                {
                    return sString.Substring(nStart, nLength);
                }
                else
                {
                    return sString.Substring(nStart);
                }
            }
            else
            {
                return string.Empty;
            }
        }

        // Code 입력위치 체크해서 Code 생성
        private void GetNextCode1()
        {
            // Same rule as for the barcode: GetNewCode supplies a code only when auto is on and
            // the box is empty.
            if (chkCode1Auto.IsChecked == true)
            {
                if (txtCode1.Text == String.Empty || txtCode1.Text == "")
                {
                    txtCode1.Text = m_dbObject.GetNewCode();
                }
            }
        }

		/// <summary>
		/// Saves the product and sends it to the barcode print panel after a Yes/No confirmation
		/// that defaults to No. In norm group add mode, several products may be saved and sent in
		/// turn.
		/// </summary>
		private void btnBCodePrn_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(J3Main.Properties.Resources.Str05954, J3Main.Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            // The body normally runs once. In ADDNEW with norm group add checked, it repeats for
            // each further product while IsNormGroupProductMoreAdd returns true.
            do {
                if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && chkUseNormGroupAdd.IsChecked == true)
                {
                    // If InitNormGroupAdd fails, the whole action ends without saving or printing.
                    if (InitNormGroupAdd())
                    {
                        UpdateNormGroupProduct();
                    }
                    else
                    {
                        return;
                    }
                }

                // Codes are generated before AssignData and IsValid run, so an empty auto field is
                // filled before the data is taken and checked.
                GetNextCode1();
                GetNextBcode();

                if (AssignData() == false)
                {
                    // On each early exit in norm group add mode, NormGroupProductAddClear runs
                    // before the return.
                    if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && chkUseNormGroupAdd.IsChecked == true) NormGroupProductAddClear();
                    return;
                }

                if (IsValid(true))
                {
                    bool bSuccess = false;

                    // Only ADDNEW and EDIT write the main row here. Any other mode leaves bSuccess
                    // false, and the save is reported as failed.
                    switch (m_saveMode)
                    {
                        case SaveMode.ADDNEW:
                            bSuccess = DbInsert();
                            break;
                        case SaveMode.EDIT:
                            bSuccess = DbUpdate();
                            break;
                    }

                    if (bSuccess == false)
                    {
                        if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && chkUseNormGroupAdd.IsChecked == true) NormGroupProductAddClear();
                        MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                        return;
                    }

                    // SaveBoru and then SaveBox run only after the main row is saved, and if
                    // either fails the action stops before printing.
                    if (!SaveBoru())
                    {
                        if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && chkUseNormGroupAdd.IsChecked == true) NormGroupProductAddClear();
                        return;
                    }
                    if (!SaveBox())
                    {
                        if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && chkUseNormGroupAdd.IsChecked == true) NormGroupProductAddClear();
                        return;
                    }

                    // With AddonMarsaYn and a changed product link, AssignData_LinkPcode rebuilds
                    // the link row. It is inserted for new or copied products and updated for
                    // edits.
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        if (m_IsProdLinkChanged)
                        {
                            AssignData_LinkPcode();
                            switch (m_saveMode)
                            {
                                case SaveMode.ADDNEW:
                                    DbInsertProdLink(m_dtTable_ProdLink.Rows[0]);
                                    break;
                                case SaveMode.EDIT:
                                    DbUpdateProdLink(m_dtTable_ProdLink.Rows[0]);
                                    break;
                                case SaveMode.COPY:
                                    DbInsertProdLink(m_dtTable_ProdLink.Rows[0]);
                                    break;
                            }
                        }
                    }

                    
                }
                else
                {
                    // Failed validation ends the action when adding. In other modes, execution
                    // continues to printing without saving.
                    if (m_saveMode == SaveMode.ADDNEW)
                    {
                        if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && chkUseNormGroupAdd.IsChecked == true) NormGroupProductAddClear();
                        return;
                    }
                }



                MdiChildCommon winJWindow = null;
                // An open barcode print panel is reused and given the product together with its
                // current table. Otherwise a new panel is created by type name, shown as an MDI
                // child and given the product with no table. Code must parse as an int in both
                // cases.
                winJWindow = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("BarCodePrintManageUC_", true);

                if (winJWindow != null)
                {
                    ((BarCodePrintManageUC)winJWindow).SetResult(int.Parse(Code), ((BarCodePrintManageUC)winJWindow).m_dtTable, 1);
                }
                else
                {
                    winJWindow = Activator.CreateInstance(Type.GetType("J3Main.BarCodePrintManageUC")) as MdiChildCommon;
                    ((MainWindow)Application.Current.MainWindow).MdiChildShow(winJWindow);

                    ((BarCodePrintManageUC)winJWindow).SetResult(int.Parse(Code), null, 1);
                }
            } while (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && chkUseNormGroupAdd.IsChecked == true && IsNormGroupProductMoreAdd());

            // After the loop, a brief success message is shown, and setting DialogResult to true
            // closes the window when it was opened with ShowDialog.
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            this.DialogResult = true;
        }
    }
}
