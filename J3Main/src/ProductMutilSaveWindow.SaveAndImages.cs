/*
 * Saves one set of form edits onto every product selected in m_Grid, and manages the six image
 * slots and the linked unit, box and bowl price boxes of the same window. btnSave_Click runs its
 * checks in order (IsCheckYn, PackQtyCheck, IsValid, then a Yes/No prompt). For each selected row,
 * UpdateUnit reloads that product into m_dtTable, applies the form through AssignData and hands
 * off to DbUpdate, which writes the product row and each section whose checkbox is ticked.
 * m_dtTable and m_bSetYn are per-product state reset on every call. Image buttons record a change
 * in the Image's Tag and in m_iChangeImage, and the price handlers recompute each other's text
 * boxes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Data;
using Microsoft.Win32;
using FluentFTP;
using System.IO;
using DevExpress.Xpf.Grid;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

using MjWpfForms;

using J3Main.DbObject;
using DevExpress.Xpf.Core;
using J3Main.Modules;
using System.Web;

namespace J3Main
{
    /// <summary>
    /// ProductMutilSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductMutilSaveWindow : Window
    {
        #region Private Method

        /// <summary>
        /// Returns true as soon as one checkbox in the window's visual tree is checked, not
        /// counting the seven names in the switch below. Those seven are option boxes rather than
        /// field selectors, so ticking only them (for example chkAllOffice plus chkHideData) yields
        /// false. btnSave_Click then shows Str04197 and stops before anything is written.
        /// </summary>
        private bool IsCheckYn()
        {
            var bReturn = true;
            bool bMsgViwer = false;

            foreach (CheckBox chkForm in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(this))
            {
                // Reset on every box, so an excluded name seen on the previous pass does not also
                // exclude this one.
                bReturn = true;
                string _name = chkForm.Name;
                switch (_name)
                {
                    case "chkEord_hidden":
                        bReturn = false;
                        break;
                    case "chkEord_Stop_yn":
                        bReturn = false;
                        break;
                    case "chkHideData":
                        bReturn = false;
                        break;
                    case "chkAllCheck":
                        bReturn = false;
                        break;
                    case "chkAllOffice":
                        bReturn = false;
                        break;
                    case "chkEord_infinite_Stock":
                        bReturn = false;
                        break;

                    case "chkEord_IsBoxOnlyOrd":
                        bReturn = false;
                        break;

                    default:
                        break;
                }
                if (bReturn)
                {
                    if (chkForm.IsChecked == true)
                    {
                        // One checked selector is enough; the break skips scanning the remaining
                        // controls.
                        bMsgViwer = true;
                        break;
                    }
                }
            }
            return bMsgViwer;
        }

        /// <summary>
		/// 업데이트 1건
		/// </summary>
		/// <param name="_code">상품코드</param>
		/// <returns>업데이트 성공여부</returns>
		private bool UpdateUnit(string _code)
        {
            bool _bNoSaveYn = false;
            // 상품정보 불러오기
            m_dtTable = null;
            // Cleared before each load so that a set flag from the previously updated product does
            // not carry over to this one.
            m_bSetYn = false;
            // If the product cannot be loaded, this code counts as a failure and no distribute or
            // DbUpdate work is done for it.
            if (!LoadDataTable(_code))
            {
                return false;
            }
            // Any nonzero set_yn marks the product as a set. int.Parse throws on a non-numeric
            // value, and that exception is not caught here.
            if (int.Parse(m_dtTable.Rows[0]["set_yn"].ToString()) != 0)
            {
                m_bSetYn = true;
            }
           
            // AssignData copies the ticked form values into m_dtTable.Rows[0]; a false result
            // abandons this product before anything is written.
            if (!AssignData())
            {
                return false;
            }
           
            // 값이 변하지 않으면 DB에 저장하지 않음
            if (m_dtTable.Rows[0].RowState == DataRowState.Unchanged)
            {
                // When AssignData left every column equal to the loaded value, the row stays
                // Unchanged and DbUpdate skips the product table. The checkbox-driven sections
                // (buy, load, optimum, shop) are still saved.
                _bNoSaveYn = true;
            }

            #region 나만알기

            // The product_distribute link is kept outside DbUpdate and runs before it, whatever
            // _bNoSaveYn is. Its outcome does not change this method's return value. It only runs
            // when the AddonSoltelio option is on, chk_Distribute is ticked and the code parses as
            // an integer.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                int iCode;
                if (this.chk_Distribute.IsChecked == true && int.TryParse(_code, out iCode))
                {
                    string strQuery = string.Empty;

                    // The existing row count lets the insert happen only when no row exists and
                    // the delete only when one does. Saving the same state twice therefore writes
                    // nothing the second time.
                    int iRowCnt = GVar.Db.GetRowCount("product_distribute", "pcode = " + iCode, false);

                    // chkDistribute holds the wanted state: checked means the product must have a
                    // row, unchecked means it must have none.
                    if (this.chkDistribute.IsChecked == true)
                    {
                        if (iRowCnt == 0)
                        {
                            strQuery = string.Format(@"INSERT INTO product_distribute (pcode) VALUES ({0})", iCode);
                            GVar.Db.ExecuteNonQuery(strQuery);
                        }
                    }
                    else
                    {
                        if (iRowCnt > 0)
                        {
                            strQuery = string.Format(@"DELETE FROM product_distribute WHERE pcode = {0}", iCode);
                            GVar.Db.ExecuteNonQuery(strQuery);
                        }
                    }
                }
            }

            #endregion

            // Product 테이블에 저장
            return DbUpdate(_bNoSaveYn);
        }
        #endregion
        #region Event

        /// <summary>
        /// 그리드 선택된 자료 업데이트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string strCode = string.Empty;
            bool bChk = false;
            // Moving focus to the button raises LostFocus on the editor that had it, such as
            // txtBuyPrice_Display_LostFocus. That copies a pending display value into the real
            // price box before AssignData reads it.
            if (!this.btnSave.IsFocused) { this.btnSave.Focus(); }

            // The order of checks matters: first at least one field selector must be ticked, then
            // the pack quantities, then field validation, and only then the user is asked to
            // confirm.
            if (!IsCheckYn())
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04197, GMod.GetApplicationProductName());
                return;
            }
            #region 낱개수 또는 묶음수 체크
            if(PackQtyCheck() == false) { return ;}
            #endregion

            if (!IsValid()) { return; }            

            // MSG: 선택한 상품을 수정하시겠습니까?
            if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str05195,
                J3Main.Properties.Resources.Str05937,false) == MessageBoxResult.No) { return; }

            // Only when the product-set add-on is on and chkHideData is ticked, the user is asked
            // whether sets containing the selected products should be hidden as well.
            if(GVar.ConfigDB.AddonProductSet)
            {                
                    if (this.chkHideData.IsChecked == true)
                    {
                        string strCodes = string.Empty;
                        foreach (DataRowView rowView in m_Grid.SelectedItems)
                        {
                            // Builds a list with a leading comma; for codes 12 and 34 this gives
                            // ",12,34", which the Substring below turns into "12,34" for
                            // SelectSet.
                            strCodes += string.Format(",{0}", rowView["code"].ToString());
                        }

                        strCodes = strCodes.Substring(1, strCodes.Length - 1);

                        DataTable dtSet = m_dbObject.SelectSet(strCodes);

                        if (dtSet != null && dtSet.Rows.Count > 0)
                        {
                            if (MjLib.MsgBox.ShowYesNo(this, string.Format(J3Main.Properties.Resources.Str10145), Properties.Resources.Str10144, false) == MessageBoxResult.Yes)
                            {
                                // isHideProduct is only ever set to true here. Once set,
                                // HiddenUpdateSet runs for every code in the loop below.
                                isHideProduct = true;
                            }
                        }
                    }
            }

            // The selection count becomes the progress dialog's maximum; Increase is called once
            // per row, so the bar reaches the maximum when the loop ends.
            var _recCnt = double.Parse(m_Grid.SelectedItems.Count.ToString());
            // 프로그레스 바
            ProgressDialog pdDlg = new ProgressDialog();
            pdDlg.Show(this.Owner, J3Main.Properties.Resources.Str05938, _recCnt);
            
            foreach (DataRowView _drSelected in m_Grid.SelectedItems)
            {
                // 코드 가져오기
                strCode = _drSelected.Row["code"].ToString();
                pdDlg.Increase();
                this.Cursor = Cursors.Wait;
                // 업데이트
                if (UpdateUnit(strCode)) { bChk = true; }
                if (isHideProduct)
                {
                    // Called whether or not UpdateUnit succeeded for this code.
                    m_dbObject.HiddenUpdateSet(strCode, true);
                }
                this.Cursor = Cursors.Arrow;
            }
            pdDlg.Close();
            // Failure is reported only when no selected product was saved at all, for example when
            // every row was unchanged and no extra section was ticked.
            if (!bChk)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC , this.Owner , false, 1000);
            // Setting DialogResult closes the modal window and returns true to whoever opened it.
            this.DialogResult = true;

        }
        
        /// <summary>
		/// 필드 값 Validation
		/// </summary>
		/// <returns>Validation 성공여부</returns>
		private bool IsValid()
        {
            // A ticked field selector needs a value: a category must be chosen, and further down
            // the name must not be blank.
            if (chk_Prod_cate_code.IsChecked == true && cmbProd_cate_code.SelectedValue == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05936, J3Main.Properties.Resources.Str01055);
                cmbProd_cate_code.Focus();
                return false;

            }

            if (chk_Name.IsChecked == true && string.IsNullOrWhiteSpace(txtName.Text))
            {
                MessageBox.Show("[상품명]을 입력하여 주세요!", J3Main.Properties.Resources.Str01055);
                txtName.Focus();
                return false;
            }

            #region 주문시간 체크

            // The order-time check runs when the AddonBrinelix1937Yn option is on or the database
            // user is that specific account name.
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "demo_user01")
            {
                int intTmp = 0;
                string strMsg = string.Empty;
                strMsg = "주문시간 형식(00:00)을 맞춰주시기 바랍니다.";

                // Both times must be exactly five characters with a colon at index 2, for example
                // "09:30". "9:30" fails on length, and "0930a" fails on the colon.
                if (txtOrderStart.Text.Length != 5 || txtOrderEnd.Text.Length != 5)
                {
                    MessageBox.Show(strMsg);
                    return false;
                }
                if (txtOrderStart.Text.Substring(2, 1) != ":" || txtOrderEnd.Text.Substring(2, 1) != ":")
                {
                    MessageBox.Show(strMsg);
                    return false;
                }
                // Each side of the colon must parse as an integer; "ab:30" passes the length and
                // colon checks but fails here.
                if (!int.TryParse(txtOrderStart.Text.Split(':')[0], out intTmp) || !int.TryParse(txtOrderStart.Text.Split(':')[1], out intTmp))
                {
                    MessageBox.Show(strMsg);
                    return false;
                }
                if (!int.TryParse(txtOrderEnd.Text.Split(':')[0], out intTmp) || !int.TryParse(txtOrderEnd.Text.Split(':')[1], out intTmp))
                {
                    MessageBox.Show(strMsg);
                    return false;
                }
                // Hours must be in 0–24 and minutes in 0–60, both inclusive; "-1:00" passes the
                // earlier checks, parses to hour -1 and is rejected here.
                if (Convert.ToInt32(txtOrderStart.Text.Split(':')[0]) > 24 || Convert.ToInt32(txtOrderStart.Text.Split(':')[1]) > 60 || Convert.ToInt32(txtOrderStart.Text.Split(':')[0]) < 0 || Convert.ToInt32(txtOrderStart.Text.Split(':')[1]) < 0)
                {
                    MessageBox.Show(strMsg);
                    return false;
                }
                if (Convert.ToInt32(txtOrderEnd.Text.Split(':')[0]) > 24 || Convert.ToInt32(txtOrderEnd.Text.Split(':')[1]) > 60 || Convert.ToInt32(txtOrderEnd.Text.Split(':')[0]) < 0 || Convert.ToInt32(txtOrderEnd.Text.Split(':')[1]) < 0)
                {
                    MessageBox.Show(strMsg);
                    return false;
                }
            }

            #endregion

            #region 최대수량과 최소수량비교

            try
            {
                bool bCheck = true;

                double OrderMax = 0; double OrderMin = 0;
                // An empty quantity box is read as 0, and 0 means no limit, so the comparison
                // below only runs when both limits are set.
                if (string.IsNullOrEmpty(txtOrderMaxQty.Value.ToString()) == false)
                    OrderMax = double.Parse(txtOrderMaxQty.Value.ToString());
                if (string.IsNullOrEmpty(txtOrderMinQty.Value.ToString()) == false)
                    OrderMin = double.Parse(txtOrderMinQty.Value.ToString());

                // For example, min 10 with max 5 is rejected, and min 5 with max 5 is rejected too
                // because of >=. Min 5 with max 0 passes because max is unset.
                if (OrderMax != 0 && OrderMin != 0 && OrderMin >= OrderMax)
                {
                    MjLib.MsgBox.ShowError("주문최소수량은 주문최대수량을 넘을 수 없습니다.", GMod.GetApplicationProductName());
                    bCheck = false;
                }

                return bCheck;
            }
            catch (Exception)
            {

            }

            #endregion
            return true;
        }

        /// <summary>
        /// 낱개수 또는 묶음수 체크
        /// </summary>
        private bool PackQtyCheck()
        {
            // Only applies when bowl units are in use and both quantity selectors are ticked. With
            // pack 10 and bowl 12 the save is refused. With pack 0 the check is skipped because
            // both values must be positive.
            if (GVar.IsBowlUse == true)
            {
                if ((this.chk_Bowlpackqty.IsChecked == true)
                    && (this.chk_Packqty.IsChecked == true))
                {
                    double dPackqty = GMod.ConvertToDouble(this.txtPackqty.Value.ToString());
                    double dBowlpackqty = GMod.ConvertToDouble(this.txtBowlpackqty.Value.ToString());
                    if (dPackqty > 0 && dBowlpackqty > 0 && dBowlpackqty > dPackqty)
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05939, "");
                        txtPackqty.Focus();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 데이터 베이스에 저장하고 저장에 성공했으면 true 를 리턴, 실패했으면 false 를 리턴한다.
        /// </summary>
        private bool DbUpdate(bool _bNoSaveYn)
        {
            // isSuccess is overwritten by each later step that runs, so the value returned
            // reflects the last section written rather than all of them.
            bool isSuccess = false;
            //================================
            //   Product Table Update
            //================================
            if (!_bNoSaveYn)
            {
                // 1. Product Update
                m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;
                isSuccess = m_dbObject.UpdateRow_Mutil(m_dtTable.Rows[0], true);
                // A failed product-row update returns at once, so none of the office, stock, buy,
                // load, optimum or shop sections are written for this product.
                if (!isSuccess) { return isSuccess; }
                // With chkAllOffice ticked, the same row is also pushed to every office through
                // UpdateProductDetTable_TotalOffice, and that result replaces isSuccess.
                if (chkAllOffice.IsChecked == true)
                {
                    isSuccess = m_dbObject.UpdateProductDetTable_TotalOffice(m_dtTable.Rows[0], true);
                }

                // The opening stock is written only when LastClosingDate formats to that exact
                // sentinel string and the entered buy price is nonzero.
                if (GVar.ConfigDB.LastClosingDate.ToString("yyyyMMdd") == "19000101" && double.Parse(txtBuyPrice.Text.ToString()) != 0)
                {
                    isSuccess = m_dbObject.UpdateRowStockBegin(m_dtTable.Rows[0], true);
                }
            }

            // The buy section is written when its grid data was touched (m_bBuyTouch), or when it
            // was not touched but the delete option is ticked. isSuccess is set to true without
            // checking DbSaveBuy's result. The load and optimum sections below follow the same
            // pattern.
            if (chk_Cust.IsChecked == true)
            {
                if (m_bBuyTouch)
                {
                    DbSaveBuy(int.Parse(m_dtTable.Rows[0]["code"].ToString()));
                    isSuccess = true;
                }
                else
                {
                    if (chk_Cust_Delete.IsChecked == true)
                    {
                        DbSaveBuy(int.Parse(m_dtTable.Rows[0]["code"].ToString()));
                        isSuccess = true;
                    }
                }
            }

            // Same rule as the buy section, using m_bLoadTouch and chk_Load_Delete.
            if (chk_Load.IsChecked == true)
            {
                if (m_bLoadTouch)
                {
                    DbSaveLoad(int.Parse(m_dtTable.Rows[0]["code"].ToString()));
                    isSuccess = true;
                }
                else
                {
                    if (chk_Load_Delete.IsChecked == true)
                    {
                        DbSaveLoad(int.Parse(m_dtTable.Rows[0]["code"].ToString()));
                        isSuccess = true;
                    }
                }
            }

            // Same rule as the buy section, using m_bOptimumTouch and chk_Optimum_Delete.
            if (chk_Optimum.IsChecked == true)
            {
                if (m_bOptimumTouch)
                {
                    DbSaveOptimum(int.Parse(m_dtTable.Rows[0]["code"].ToString()));
                    isSuccess = true;
                }
                else
                {
                    if (chk_Optimum_Delete.IsChecked == true)
                    {
                        DbSaveOptimum(int.Parse(m_dtTable.Rows[0]["code"].ToString()));
                        isSuccess = true;
                    }
                }
            }

            // 쇼핑몰 저장

            if (GVar.ConfigDB.AddonShopManage)
            {
                // Any one of these shop-field selectors being ticked is enough to write the shop
                // data for this product.
                if (this.chk_MultiKeyword.IsChecked == true || this.chk_ShopRemarks.IsChecked == true || this.chk_PSoldout.IsChecked == true
                    || this.chk_PUse.IsChecked == true || this.chk_PType1.IsChecked == true || this.chk_PType2.IsChecked == true
                    || this.chk_PType3.IsChecked == true || this.chk_PType3.IsChecked == true || this.chk_PNaver.IsChecked == true
                    || this.chk_P_deli_type.IsChecked == true || this.chk_PMinBuy.IsChecked == true || this.chk_PMaxBuy.IsChecked == true
                    || this.chk_Marketprice.IsChecked == true || this.chk_OptYn.IsChecked == true || this.chk_POrigin.IsChecked == true|| this.chk_PJegomax.IsChecked == true)
                {
                    DbSaveShop(int.Parse(m_dtTable.Rows[0]["code"].ToString()));
                    isSuccess = true;
                }
            }

            // With _bNoSaveYn true and no section ticked, nothing is written and false is
            // returned. UpdateUnit passes that false on to btnSave_Click.
            return isSuccess;
        }

        #endregion

        #region 이미지

        /// <summary>
        /// Shows the stored image for _data in _img. An empty string, or a path that
        /// ProductTable.GetImageUri maps to a missing local file, leaves the control's current
        /// Source unchanged.
        /// </summary>
        private void Image_Fresh(Image _img, string _data)
        {

            if (_data == String.Empty)
            {
                return;
            }

            Uri imageUri = new Uri(ProductTable.GetImageUri(_data));
            // The existence check runs before BitmapImage is created, so a missing file never
            // reaches the bitmap loader.
            if (!System.IO.File.Exists(imageUri.LocalPath.ToString()))
            {
                return;
            }

            BitmapImage bitmap = new BitmapImage(imageUri);

            _img.Source = bitmap;
        }
        /// <summary>
		/// 이미지 업로드 체크(변경사항이 있을 경우 스트링에 값이 들어 있음)
		/// </summary>
		/// <param name="_img">이미지 컨트롤</param>
		/// <returns>변경 사항이 있을 경우 스트링이 리턴됨</returns>

        private string Image_Save_Check(Image _img)
        {
            // Tag is null when the slot was never touched, so the result is an empty string. The
            // delete buttons set Tag to String.Empty, so a cleared slot also yields an empty
            // string here.
            string strValue;

            if (_img.Tag == null)
            {
                // 변경 사항이 없음.
                strValue = String.Empty;
            }
            else
            {
                // 변경 사항이 있음.
                strValue = _img.Tag.ToString();
            }

            return strValue;

        }
        /// <summary>
		/// 내 컴퓨터를 열거나 그림파일이 표시된다.
		/// </summary>
		/// <remarks>
		/// 사용자가 이미지의 버튼을 누를 경우 이벤트 방생
		/// 이미지를 열어 볼 수 있고 이미지를 클릭하여 내컴 열어 이미지 선택시 그림을 변경
		/// </remarks>
		/// <param name="_img">이미지 컨트롤</param>
        private void Image_Serch(Image _img)
        {
            //logic::
            //현재 폼에서 선택된 상품이 without 등록된 이미지인 경우 그냥 "업로드 창오픈" 한다.
            //현재 폼에서 선택된 상품이 with 등록된 이미지인 경우 추후 그 이미지는 서버 폴더에서 삭제 되어야 한다. .

            if (_img.Source != null)
            {
                // When the slot already shows an image, the button opens that file with the
                // shell's default program instead of choosing a new one. To replace an image, the
                // slot must first be cleared with its delete button.
                string strImageFullName = string.Empty;
                string strFile = @"";

                BitmapImage bitmap = (BitmapImage)_img.Source;

                // The first four characters of the bitmap's string form tell embedded pack
                // resources, which have no local file, apart from images loaded from disk.
                if (bitmap.ToString().Substring(0, 4) != "pack")
                {
                    strImageFullName = bitmap.UriSource.LocalPath;

                    if (File.Exists(strImageFullName))
                    {
                        System.Diagnostics.Process.Start(strFile + strImageFullName);
                    }
                }


            }
            else
            {
                // The slot is empty, so the user picks a new picture. JPEG is listed first and is
                // the default extension.
                OpenFileDialog fileDlg = new OpenFileDialog();

                fileDlg.FileName = "Images";                    // Default file name 
                fileDlg.DefaultExt = ".jpg";                    // Default file extension 

                fileDlg.Filter = "JPEG |*.jpg" +
                    "|GIF |*.gif" +
                    "|BMP |*.bmp" +
                    "|PNG |*.png" +
                    "|All files|*.*";                       // Filter files by extension 

                // Show open file dialog  
                bool? result = fileDlg.ShowDialog();

                if (result == true)
                {
                    string fileName = fileDlg.FileName;
                    BitmapImage bitmap = new BitmapImage();

                    // Freeze makes the finished bitmap read-only and shareable across threads,
                    // which lets it be assigned to the Image once loaded.
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(fileName);
                    bitmap.EndInit();
                    bitmap.Freeze();

                    // The size limit applies only when m_bImageFtp is set. The size in whatever
                    // unit GetFileSizeTrans returns for argument 0 is compared with 20 * 1024 =
                    // 20480, and a larger file is rejected without touching the slot.
                    if (m_bImageFtp)
                    {
                        var sizeByte = GMod.GetFileSize(bitmap.UriSource.LocalPath.ToString());

                        double SetSize;

                        SetSize = GMod.GetFileSizeTrans(double.Parse(sizeByte.ToString()), 0);

                        if (SetSize > 20 * 1024)
                        {
                            MessageBox.Show(Properties.Resources.Str05940 + "\n" + Properties.Resources.Str05941, Properties.Resources.Str01055);
                            return;
                        }
                    }


                    // 이미지 표시
                    _img.Source = bitmap;
                    // 이미지 변경사항 여부
                    _img.Tag = bitmap.ToString();
                    // Member data를 input form에 표시. 이미지 변경사항 확인
                    switch (_img.Name.ToString())
                    {
                        case "img1":
                            m_iChangeImage[0] = 1;
                            break;
                        case "img2":
                            m_iChangeImage[1] = 1;
                            break;
                        case "img3":
                            m_iChangeImage[2] = 1;
                            break;
                        case "img4":
                            m_iChangeImage[3] = 1;
                            break;
                        case "img5":
                            m_iChangeImage[4] = 1;
                            break;
                        case "img6":
                            m_iChangeImage[5] = 1;
                            break;
                    }
                }
            }

        }

        /// <summary>
		/// 그림 검색 창 1을 연다.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void btnPic1_Click(object sender, RoutedEventArgs e)
        {
            // Each picture button passes its own Image control, so all six slots share one
            // pick-or-open routine.
            Image_Serch(this.img1);
        }

        /// <summary>
        /// 그림 검색 창 2을 연다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPic2_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(this.img2);
        }

        /// <summary>
        /// 그림 검색 창 3을 연다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPic3_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(this.img3);
        }

        /// <summary>
        /// 그림 검색 창 4을 연다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPic4_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(this.img4);
        }

        /// <summary>
        /// 그림 검색 창 5을 연다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPic5_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(this.img5);
        }
        /// <summary>
        /// 그림 검색 창 6을 연다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPic6_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(this.img6);
        }

        /// <summary>
        /// 그림 삭제(1)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete1_Click(object sender, RoutedEventArgs e)
        {
            // Clearing Source makes the next press of btnPic1 open the file dialog. Tag becomes an
            // empty string rather than null, and m_iChangeImage is left as it was.
            this.img1.Source = null;
            this.img1.Tag = String.Empty;      // The value Tag확인 
        }

        /// <summary>
        /// 그림 삭제(2)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete2_Click(object sender, RoutedEventArgs e)
        {
            this.img2.Source = null;
            this.img2.Tag = String.Empty;      // The value Tag확인 
        }

        /// <summary>
        /// 그림 삭제(3)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete3_Click(object sender, RoutedEventArgs e)
        {
            this.img3.Source = null;
            this.img3.Tag = String.Empty;      // The value Tag확인 
        }

        /// <summary>
        /// 그림 삭제(4)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete4_Click(object sender, RoutedEventArgs e)
        {
            this.img4.Source = null;
            this.img4.Tag = String.Empty;      // The value Tag확인 
        }
        /// <summary>
        /// 그림 삭제(5)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete5_Click(object sender, RoutedEventArgs e)
        {
            this.img5.Source = null;
            this.img5.Tag = String.Empty;      // The value Tag확인 
        }

        /// <summary>
        /// 그림 삭제(6)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete6_Click(object sender, RoutedEventArgs e)
        {
            this.img6.Source = null;
            this.img6.Tag = String.Empty;      // The value Tag확인 
        }

        #endregion

        /// <summary>
        /// 상품군 선택 팝업
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProd_Click(object sender, RoutedEventArgs e)
        {
            // The category picker is owned by this window's owner, not by this window.
            ProductCategoryPopUpWindow popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.INSERT);
            popup.Owner = this.Owner;

            bool? result = popup.ShowDialog();
            if (result == true)
            {
                // Only a confirmed pick changes the combo; cancelling keeps the previous category.
                this.cmbProd_cate_code.SelectedValue = popup.Code_Result;
            }

        }

        /// <summary>
        /// 가격 변경 체크
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBuyPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            // PriceIsValid returns false while any of the price boxes is still null, which can
            // happen when the event fires during control initialisation.
            if (!PriceIsValid()) { return; }
            // Mirrors the unit buy price into its display box and then recomputes the box and bowl
            // totals. The display box's own handler runs on LostFocus, not on TextChanged, so the
            // two boxes do not update each other in a loop.
            this.txtBuyPrice_Display.Text = this.txtBuyPrice.Text;
            this.PriceCal();
        }

        /// <summary>
        /// 공통 매입가 변경 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBuyPrice_Hide_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The hidden buy-price box changes nothing directly and only triggers a recalculation
            // of the totals.
            if (!PriceIsValid()) { return; }
            this.PriceCal();
        }

        private void chkAllOffice_Click(object sender, RoutedEventArgs e)
        {
            // With the AddonHanForYu option on, the all-offices setting is always stored as true,
            // whatever state the checkbox is in.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                GVar.ConfigDB.SetValue("상품모든사업장적용(다중)", true.ToString());
            }
            else
            {
                GVar.ConfigDB.SetValue("상품모든사업장적용(다중)", this.chkAllOffice.IsChecked.ToString());
            }

        }

        private void txtPackqty_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Called before the null check below because PriceDisPlaySetting has its own guard on
            // the dock panels.
            PriceDisPlaySetting();
            if (txtPackqty == null || txtOrderMinQty == null || txtOrderMaxQty == null) { return; }

            // A nonzero pack quantity forces whole numbers for the order min and max; with no pack
            // size, they use the configured quantity decimal places (OptQtyDecNum).
            if (this.txtPackqty.Value != 0)
            {
                this.txtOrderMinQty.DecimalPlaces = 0;
                this.txtOrderMaxQty.DecimalPlaces = 0;
            }
            else
            {
                this.txtOrderMinQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtOrderMaxQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            }
        }
        /// <summary>
        /// i = 0 picks the unit buy-price panel dock_buy1, and any other value picks the packed
        /// one, dock_buy2; the other panel is always hidden. The chosen panel is shown only when
        /// the user may see buy prices and the form setting chkHidePrice is stored as the string
        /// "False".
        /// </summary>
        private void SetSowBuyPrice(int i = 0)
        {
            #region 매입가 표시 수정
            if (i == 0)
            {
                dock_buy2.Visibility = Visibility.Hidden;
                if (GVar.Auth.IsShowBuyPrice == false)
                {
                    this.dock_buy1.Visibility = Visibility.Hidden;
                }
                else if (m_cfgForm.GetValue("chkHidePrice", false.ToString()) == false.ToString())
                {
                    this.dock_buy1.Visibility = Visibility.Visible;
                }
                else
                {
                    this.dock_buy1.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                dock_buy1.Visibility = Visibility.Hidden;
                if (GVar.Auth.IsShowBuyPrice == false)
                {
                    this.dock_buy2.Visibility = Visibility.Hidden;
                }
                else if (m_cfgForm.GetValue("chkHidePrice", false.ToString()) == false.ToString())
                {
                    this.dock_buy2.Visibility = Visibility.Visible;
                }
                else
                {
                    this.dock_buy2.Visibility = Visibility.Hidden;
                }
            }
            #endregion
        }
        private void PriceDisPlaySetting()
        {
            if (this.dock_buy1 == null || this.dock_buy2 == null) { return; }

            double dPackqty = GMod.ConvertToDouble(this.txtPackqty.Value.ToString());
            double dBowlpackqty = GMod.ConvertToDouble(this.txtBowlpackqty.Value.ToString());

            // A nonzero pack or bowl quantity switches both buy and sale to the packed panels.
            // SetSowBuyPrice then re-applies the buy-panel choice with the permission and
            // hide-price setting, so it must run after the visibility lines above.
            if (dPackqty != 0 || dBowlpackqty != 0)
            {
                this.dock_buy1.Visibility = Visibility.Hidden;
                this.dock_buy2.Visibility = Visibility.Visible;
                this.dock_sale1.Visibility = Visibility.Hidden;
                this.dock_sale2.Visibility = Visibility.Visible;

                this.PriceCal();

                SetSowBuyPrice(1);
            }
            else
            {
                this.dock_buy1.Visibility = Visibility.Visible;
                this.dock_buy2.Visibility = Visibility.Hidden;
                this.dock_sale1.Visibility = Visibility.Visible;
                this.dock_sale2.Visibility = Visibility.Hidden;

                SetSowBuyPrice(0);
            }
        }

        /// <summary>
        /// 낱개매입가 조정에 따른 제품단위별 가격 재 계산
        /// </summary>
        private void PriceCal()
        {
            double _dBuyPrice = 0;
            double _dSalePrice = 0;
            double _dPackQty = 0;
            double _dBowlPackQty = 0;

            // A lone "-" is a negative number still being typed; recalculating now would make
            // double.Parse throw, so the totals wait for the next change.
            if (this.txtBuyPrice.Text == "-" || this.txtSalePrice.Text == "-" || this.txtPackqty.Text == "-" || this.txtBowlpackqty.Text == "-") { return; }

            if (this.txtBuyPrice.Text != "") { _dBuyPrice = double.Parse(this.txtBuyPrice.Text); }
            if (this.txtSalePrice.Text != "") { _dSalePrice = double.Parse(this.txtSalePrice.Text); }
            if (this.txtPackqty.Text != "") { _dPackQty = double.Parse(this.txtPackqty.Text); }
            if (this.txtBowlpackqty.Text != "") { _dBowlPackQty = double.Parse(this.txtBowlpackqty.Text); }

            // Box totals are unit price times pack quantity. A buy price of 1,200 with pack 10
            // gives 12,000; the format shows thousands separators and up to four decimals. An
            // empty box counts as 0.
            this.txtBuyPrice_Box.Text = (_dBuyPrice * _dPackQty).ToString("#,##0.####");
            this.txtSalePrice_Box.Text = (_dSalePrice * _dPackQty).ToString("#,##0.####");

            // Bowl totals use the bowl quantity and are only written when bowl units are in use.
            if (GVar.IsBowlUse)
            {
                this.txtBuyPrice_Bowl.Text = (_dBuyPrice * _dBowlPackQty).ToString("#,##0.####");
                this.txtSalePrice_Bowl.Text = (_dSalePrice * _dBowlPackQty).ToString("#,##0.####");
            }
        }

        /// <summary>
        /// Reverses PriceCal: unit price = box total / pack quantity. A box total of 12,000 with
        /// pack 10 gives 1,200, and a pack quantity of 0 gives 0 instead of dividing by zero.
        /// </summary>
        private void PriceBoxCal()
        {
            double _dBuyPriceTotal = 0;
            double _dSalePriceTotal = 0;
            double _dPackQty = 0;
            double _dBuyUnitPrice = 0;
            double _dSaleUnitPrice = 0;

            if (this.txtBuyPrice_Box.Text != "") { _dBuyPriceTotal = double.Parse(this.txtBuyPrice_Box.Text); }
            if (this.txtSalePrice_Box.Text != "") { _dSalePriceTotal = double.Parse(this.txtSalePrice_Box.Text); }
            if (this.txtPackqty.Text != "") { _dPackQty = double.Parse(this.txtPackqty.Text); }

            if (_dPackQty == 0)
            {
                _dBuyUnitPrice = 0;
                _dSaleUnitPrice = 0;
            }
            else
            {
                _dBuyUnitPrice = _dBuyPriceTotal / _dPackQty;
                _dSaleUnitPrice = _dSalePriceTotal / _dPackQty;
            }

            // Writing txtBuyPrice and txtSalePrice raises their TextChanged handlers, which call
            // PriceCal and recompute the box and bowl totals from the new unit prices.
            this.txtBuyPrice.Text = _dBuyUnitPrice.ToString("#,##0.####");
            this.txtBuyPrice_Display.Text = _dBuyUnitPrice.ToString("#,##0.####");
            this.txtSalePrice.Text = _dSaleUnitPrice.ToString("#,##0.####");
            this.txtSalePrice_Display.Text = _dSaleUnitPrice.ToString("#,##0.####");


        }

        private void txtBuyPrice_Display_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid()) { return; }
            // The edited display value goes back into the real price box when focus leaves. That
            // raises txtBuyPrice_TextChanged, so PriceCal effectively runs twice with the same
            // result.
            this.txtBuyPrice.Text = this.txtBuyPrice_Display.Text;
            this.PriceCal();
        }

        private void txtBuyPrice_Box_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid()) { return; }
            // Finishing an edit in the box total derives the unit prices from it.
            this.PriceBoxCal();
        }

        /// <summary>
        /// True only when all seven price-related text boxes exist.
        /// </summary>
        private bool PriceIsValid()
        {
            if (this.txtBuyPrice_Display == null || this.txtBuyPrice == null || this.txtBuyPrice_Box == null
                || this.txtPackqty == null || this.txtSalePrice == null || this.txtSalePrice_Box == null
                || this.txtSalePrice_Display == null)
            {
                return false;
            }
            return true;
        }

        private void txtSalePrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!PriceIsValid()) { return; }
            // Same mirroring as the buy price: the sale display box follows the unit sale price,
            // and the totals are recomputed.
            this.txtSalePrice_Display.Text = this.txtSalePrice.Text;
            this.PriceCal();
        }

        private void txtSalePrice_Display_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid()) { return; }
            // The edited sale display value is copied back when focus leaves, which raises
            // txtSalePrice_TextChanged as well.
            this.txtSalePrice.Text = this.txtSalePrice_Display.Text;
            this.PriceCal();
        }

        private void txtSalePrice_Box_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid()) { return; }
            // The sale box total drives the unit prices through the same PriceBoxCal as the buy
            // box.
            this.PriceBoxCal();
        }

        /// <summary>
		/// 그룹1 버튼 클릭 이벤트
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void btnProdCateGroup1_Click(object sender, RoutedEventArgs e)
        {
            // The group manager opens as a modal dialog owned by this window; only a true result
            // reloads the combos.
            bool? result = (new ProductCategoryGroupManageWindow(0) { Owner = this }).ShowDialog();
            if (result == true)
            {
                // 데이터 다시 가져오기
                FillComboBoxUtil.Fill(cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.NONE, cmbProdCateGroup1.SelectedValue);
                // Both group combos are refilled from their category tables, each passing its
                // current SelectedValue to the fill helper.
                FillComboBoxUtil.Fill(cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.NONE, cmbProdCateGroup2.SelectedValue);
            }
        }
    }
}
