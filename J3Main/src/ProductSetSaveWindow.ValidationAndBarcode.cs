/*
 * Validates and saves a product-set record for a WPF window, and handles its image slots and
 * barcode fields. IsValid decides whether a save may go ahead, using the mode, the header row's
 * input check, the quantity limits and many "touch" flags that mark changes outside the header
 * row. DbInsert and DbUpdate write the header row first and then run the sub-saves whose flags are
 * set. The image handlers keep each slot's file path in Image.Tag and set the matching picN_change
 * column on the header row. GetNextBcode fills an empty auto-barcode field with the next free
 * numeric code, optionally adding a check digit, and the checkbox handlers store their states
 * under keys suffixed with m_iMode.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.IO;

using MjLib;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using Newtonsoft.Json;
using System.Diagnostics;

namespace J3Main
{
  /// <summary>
  /// ProductSetSaveWindow.xaml에 대한 상호 작용 논리
  /// </summary>
  public partial class ProductSetSaveWindow : Window
  {
    /// <summary>
    /// Returns true when the window may save. A false return has already shown a message or moved
    /// focus. bIsEdited records whether the header row passed IsValidInput; when it did not, some
    /// side change (flags, grid rows, checkbox tags) can still allow the save.
    /// </summary>
    private bool IsValid()
    {
      bool bIsEdited = false;

      // In ADDNEW and COPY an empty code is rejected only while txtCode is editable; when
      // auto-code has made it read-only, the code is left empty for the database object to assign.
      if (m_saveMode == SaveMode.ADDNEW)
      {
        if (txtCode.IsReadOnly == false && ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00081, true))
        {
          return false;
        }

        // Besides the result, IsValidInput leaves LastInvalidErrCode, LastInvalidErrMessage and
        // LastInvalidErrField set, which the checks further down read.
        bIsEdited = m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]);
      }
      else if (m_saveMode == SaveMode.EDIT)
      {
        // m_bTouch makes an EDIT count as edited without calling IsValidInput, so the last-error
        // fields keep whatever a prior call left in them.
        if (m_bTouch == true)
        {
          bIsEdited = true;
        }
        else
        {
          bIsEdited = m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]);
        }
      }
      else if (m_saveMode == SaveMode.COPY)
      {
        if (txtCode.IsReadOnly == false && ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00081, true))
        {
          return false;
        }

        bIsEdited = m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]);
      }

      // A product category is required in every mode, even when nothing else was changed.
      if (cmbProd_cate_code.SelectedValue == null)
      {
        MessageBox.Show(J3Main.Properties.Resources.Str05936, J3Main.Properties.Resources.Str01055);
        cmbProd_cate_code.Focus();
        return false;
      }

      // A parse failure or a null Value throws here and the exception is swallowed, so the
      // quantity rule is simply skipped for bad input.
      try
      {
        double OrderMaxQty = 0;
        double OrderMinQty = 0;
        if (!string.IsNullOrEmpty(this.txtOrderMaxQty.Value.ToString()))
        {
          OrderMaxQty = double.Parse(this.txtOrderMaxQty.Value.ToString()); // 최대수량 넘김
        }

        if (!string.IsNullOrEmpty(this.txtOrderMinQty.Value.ToString()))
        {
          OrderMinQty = double.Parse(this.txtOrderMinQty.Value.ToString()); // 최소수량 넘김
        }

        // A zero or empty limit means no limit. For example, min 5 with max 0 passes, but min 5
        // with max 5 fails because the minimum must be strictly below the maximum.
        if (OrderMaxQty != 0 && OrderMinQty != 0 && OrderMinQty >= OrderMaxQty)
        {
          MsgBox.ShowError("주문최소수량은 주문최대수량을 넘을 수 없습니다.", GMod.GetApplicationProductName());
          return false;
        }
      }
      catch (Exception)
      {
      }

      // Changes to load, buy or except data are saved by their own routines in DbInsert/DbUpdate,
      // so an unchanged header row must not block them.
      if (!bIsEdited && m_dbObject.LastInvalidErrCode == TableBase.InvalidErrorType.NOT_MODIFIED)
      {
        if (m_bLoadTouch == true || m_bBuyTouch == true || m_bExcept == true)
        {
          //DB변경없이 Grid만 변경적용일때 Valid Check 우회.
          return true;
        }
      }

      // With m_iMode 1, a set grid holding exactly one row is rejected and focus moves to the
      // grid.
      if (m_iMode == 1 && m_dtTable_ProductSet.Rows.Count == 1)
      {
        MessageBox.Show(J3Main.Properties.Resources.Str05974, J3Main.Properties.Resources.Str01055);
        dataGrid.Focus();
        return false;
      }

      // Product 정보 편집하지 않은 경우 Validity Check
      if (!bIsEdited)
      {
        //상품설정 해더 수정 없는 경우
        if (m_dbObject.LastInvalidErrCode == TableBase.InvalidErrorType.NOT_MODIFIED)
        {
          // These shortcuts apply only when the header row failed as NOT_MODIFIED. A modified shop
          // row that passes its own check, or any shop touch flag, is enough to allow the save.
          if (GVar.ConfigDB.AddonShopManage)
          {
            // Only Rows[0] of the shop table is looked at, so that table must hold at least one
            // row whenever the shop add-on is on.
            if ((m_dtTable_Product_Shop.Rows[0].RowState == DataRowState.Modified) && m_dbObject_Product_Shop.IsValidInput(m_ShopSaveMode, m_dtTable_Product_Shop.Rows[0]) == true)
            {
              return true;
            }

            if (m_bOpTouch == true || m_bAddTouch == true || m_bShopProdRelTouch == true)
            {
              return true;
            }
          }

          // Open-market data is checked only when its tab is visible. Its validation can veto the
          // save even though the header row is unchanged.
          if (GVar.ConfigDB.AddonMjOpenMarket && tbOpenMarket.Visibility == Visibility.Visible)
          {
            if (OmIsValid_New() == false)
            {
              return false;
            }

            if (m_bOmTouch == true)
            {
              return true;
            }
          }
        }


        // The Tag values are set by chkHidePrice_Click and chkAllOffice_Click, so clicking either
        // box in EDIT is treated as a change that can be saved.
        if (m_saveMode == SaveMode.EDIT)
        {
          if (chkHidePrice.Tag != null || chkAllOffice.Tag != null)
          {
            return true;
          }
        }


        // m_sCheck holds the child product codes to compare against the grid. Example: m_sCheck
        // {"A","B"} against grid rows "A","C" returns true at i = 1, and a grid with three rows
        // returns true at once because the counts differ.
        if (m_sCheck.Length == dataGrid.VisibleRowCount)
        {
          for (int i = 0; i < m_sCheck.Length; i++)
          {
            if (m_sCheck[i] != dataGrid.GetCellValue(i, "child_pcode").ToString())
            {
              return true;
            }
          }
        }
        else
        {
          return true;
        }

        // Nothing in the header, side data or grid changed, so the save is refused with the header
        // object's last message, and focus goes to the control bound to the field it reported.
        if (m_dbObject.LastInvalidErrMessage != string.Empty)
        {
          MessageBox.Show(m_dbObject.LastInvalidErrMessage);
        }

        Control ctl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);

        if (ctl != null)
        {
          if (ctl.Focusable == true)
          {
            ctl.Focus();
          }
        }

        return false;
      }

      return true;
    }

    /// <summary>
    /// Stamps creator and updater on the header row, inserts it and then runs each flagged
    /// sub-save. The return value depends only on InsertRow.
    /// </summary>
    private bool DbInsert()
    {
      m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
      m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
      m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
      m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

      if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false)
      {
        return false;
      }

      // Code is read back after InsertRow so the sub-saves that follow can key their rows to the
      // new product.
      Code = m_dtTable.Rows[0]["code"].ToString();
      if (m_bBuyTouch == true) { DbSaveBuy(); }
      if (m_bLoadTouch == true) { DbSaveLoad(); }

      // The shop sub-saves run only with the shop add-on enabled, which matches the shortcuts
      // IsValid allows for the same flags.
      if (GVar.ConfigDB.AddonShopManage)
      {
        if (m_bOpTouch == true) { DbSaveOp(); }  //운영정보
        if (m_bAddTouch == true) { DbSaveAdd(); }  //광고정산
        if (m_bShopProdRelTouch == true) { DbSaveShopProdRel(); } // 체인점별 적용단가(상품별 원가%)
      }

      if (GVar.ConfigDB.AddonMjOpenMarket && tbOpenMarket.Visibility == Visibility.Visible && m_bOmTouch == true) { DbSaveOm(); }	// 마켓(옥션,지마켓,11번가)

      // The except data is saved on insert only when the record is a copy, whereas DbUpdate saves
      // it whenever m_bExcept is set.
      if (GVar.ConfigDB.AddonZalrenex && m_bExcept == true && m_saveMode == SaveMode.COPY)
      {
        DbSaveExcept(null);
      }

      return true;
    }

    /// <summary>
    /// Updates the header row and then the optional all-office copy. After that it runs the same
    /// flagged sub-saves as DbInsert, and also for the except data whenever m_bExcept is set.
    /// </summary>
    private bool DbUpdate()
    {
      bool bRet = false;
      m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
      m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

      // A failed row update stops the save; otherwise the result of the all-office update, when
      // checked, decides the return value.
      bRet = m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
      if (bRet == false)
      {
        return false;
      }

      // When chkAllOffice is checked, the header row is also written through
      // UpdateProductDetTable_TotalOffice, and the result of that call becomes the return value.
      if (chkAllOffice.IsChecked == true)
      {
        bRet = m_dbObject.UpdateProductDetTable_TotalOffice(m_dtTable.Rows[0], true);
      }


      if (m_bBuyTouch == true) { DbSaveBuy(); }
      if (m_bLoadTouch == true)
      {
        // With this add-on, existing load rows for this product and the login office are deleted
        // before DbSaveLoad writes them again. int.Parse requires Code to be numeric.
        if (GVar.ConfigDB.AddonSoltelio)
        {
          m_dbObject_Product_Load.Mutil_Delete(int.Parse(Code), GVar.LoginUser.OfficeCode);
        }

        DbSaveLoad();
      }

      if (GVar.ConfigDB.AddonShopManage)
      {
        if (m_bOpTouch == true) { DbSaveOp(); }  //운영정보
        if (m_bAddTouch == true) { DbSaveAdd(); }  //광고정산
        if (m_bShopProdRelTouch == true) { DbSaveShopProdRel(); } // 체인점별 적용단가(상품별 원가%)
      }

      if (GVar.ConfigDB.AddonMjOpenMarket && tbOpenMarket.Visibility == Visibility.Visible && m_bOmTouch == true) { DbSaveOm(); }	// 마켓(옥션,지마켓,11번가)

      if (GVar.ConfigDB.AddonZalrenex && m_bExcept == true)
      {
        DbSaveExcept(null);
      }

      return bRet;
    }

    /// <summary>
    /// Only a new record can switch between a typed code and an automatic code.
    /// </summary>
    private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
    {
      if (m_saveMode != SaveMode.ADDNEW) { return; }

      // A checked box makes txtCode read-only and empties it, which also makes IsValid skip its
      // empty-code check.
      txtCode.IsReadOnly = chkCodeAuto.IsChecked ?? false;

      if (txtCode.IsReadOnly == true)
      {
        txtCode.Text = string.Empty;
      }
    }

    /// <summary>
    /// Stores the checkbox state per m_iMode, so each mode of the window remembers its own setting.
    /// </summary>
    private void chkContinueSave_Click(object sender, RoutedEventArgs e)
    {
      m_cfgForm.SetValue("chkContinueSave_" + m_iMode.ToString(), chkContinueSave.IsChecked.ToString());
    }

    /// <summary>
    /// An empty value clears both the picture and the stored path. Otherwise loading goes through
    /// FTP/web or the local disk depending on m_bImageFtp.
    /// </summary>
    private void Image_Fresh(Image _img, string _data, string _code)
    {
      if (_data == string.Empty)
      {
        _img.Source = null;
        _img.Tag = null;
        return;
      }

      if (m_bImageFtp)
      {
        Image_Fresh_Web(_img, _data, _code);
      }
      else
      {
        Image_Fresh_Local(_img, _data, _code);
      }
    }

    /// <summary>
    /// The path goes into Tag even when the file is missing. Image_Save_Check then still returns
    /// it, and the saved value stays as it was.
    /// </summary>
    private void Image_Fresh_Local(Image _img, string _data, string _code)
    {
      Uri uri = new Uri(ProductTable.GetImageUri(_data));

      if (File.Exists(uri.LocalPath.ToString()) == false)
      {
        _img.Tag = _data;
        return;
      }

      System.Windows.Media.Imaging.BitmapImage img = new System.Windows.Media.Imaging.BitmapImage(uri);

      _img.Source = img;
      _img.Tag = _data;
    }

    /// <summary>
    /// Gives the value to save for one image slot: the path or URI text held in Tag, or an empty
    /// string when Tag is null.
    /// </summary>
    private string Image_Save_Check(Image _img)
    {
      string strImg;
      if (_img.Tag == null)
      {
        strImg = string.Empty;
      }
      else
      {
        strImg = _img.Tag.ToString();
      }

      return strImg;
    }

    /// <summary>
    /// One button serves two purposes. If the slot already shows a picture, that file is opened
    /// with the shell; if it is empty, a file dialog lets the user pick a new image.
    /// </summary>
    private void Image_Serch(Image _img)
    {

      if (_img.Source != null)
      {
        string strImage = string.Empty;
        string strPrefixUri = "";

        System.Windows.Media.Imaging.BitmapImage img = (System.Windows.Media.Imaging.BitmapImage)_img.Source;

        // Pictures loaded from a "pack" URI are application resources with no file on disk, so
        // there is nothing to open.
        if (img.ToString().Substring(0, 4) == "pack") // 패키지에 저장된 이미지를 조회하고자 할때
        {
          return;
        }
        else
        {
          strImage = img.UriSource.LocalPath;
        }

        if (File.Exists(strImage) == true)
        {
          Process.Start(strPrefixUri + strImage);
        }
      }
      else
      {
        Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

        dlg.FileName = "Images";
        dlg.DefaultExt = ".jpg";
        dlg.Filter = "JPEG |*.jpg|GIF |*.gif|BMP |*.bmp|PNG |*.png|All files|*.*";

        if (dlg.ShowDialog() == true)
        {
          string fileName = dlg.FileName;

          System.Windows.Media.Imaging.BitmapImage img = new System.Windows.Media.Imaging.BitmapImage();
          img.BeginInit();
          img.UriSource = new Uri(fileName);
          img.EndInit();
          // Freezing makes the bitmap read-only and usable across threads once it is loaded.
          img.Freeze();

          if (m_bImageFtp)
          {
            // The size limit applies only when images go through FTP. GetFileSizeTrans with unit 0
            // is compared against 20480, and a larger file is refused with a message before the
            // slot changes.
            long lFileSize = GMod.GetFileSize(img.UriSource.LocalPath);
            if (GMod.GetFileSizeTrans(Double.Parse(lFileSize.ToString()), 0) > 20480)
            {
              MessageBox.Show(J3Main.Properties.Resources.Str05940 + "\n" + J3Main.Properties.Resources.Str05941, J3Main.Properties.Resources.Str01055);
              return;
            }
          }

          _img.Source = img;
          // Tag receives the bitmap's URI text, and Image_Save_Check later returns it as the value
          // to save.
          _img.Tag = img.ToString();

          DataRow row = m_dtTable.Rows[0];
          // The pic column to flag is chosen by the control's XAML name. An Image with any other
          // name loads the picture but flags nothing.
          switch (_img.Name.ToString())
          {
            case "img1":
              row["pic1_change"] = 1;
              break;
            case "img2":
              row["pic2_change"] = 1;
              break;
            case "img3":
              row["pic3_change"] = 1;
              break;
            case "img4":
              row["pic4_change"] = 1;
              break;
            case "img5":
              row["pic5_change"] = 1;
              break;
            case "img6":
              row["pic6_change"] = 1;
              break;
            default:

              break;
          }
        }
      }


    }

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

    /// <summary>
    /// Each delete handler flags picN_change only when a picture was shown. Tag becomes an empty
    /// string so Image_Save_Check returns empty for that slot.
    /// </summary>
    private void btnDelete1_Click(object sender, RoutedEventArgs e)
    {
      bool bSourceChanged = true;

      if (img1.Source == null)
      {
        bSourceChanged = false;
      }

      if (bSourceChanged)
      {
        m_dtTable.Rows[0]["pic1_change"] = 1;
      }
      img1.Source = null;
      img1.Tag = string.Empty;
    }

    private void btnDelete2_Click(object sender, RoutedEventArgs e)
    {
      bool bSourceChanged = true;

      if (img2.Source == null)
      {
        bSourceChanged = false;
      }

      if (bSourceChanged)
      {
        m_dtTable.Rows[0]["pic2_change"] = 1;
      }

      img2.Source = null;
      img2.Tag = string.Empty;
    }

    private void btnDelete3_Click(object sender, RoutedEventArgs e)
    {
      bool bSourceChanged = true;

      if (img3.Source == null)
      {
        bSourceChanged = false;
      }

      if (bSourceChanged)
      {
        m_dtTable.Rows[0]["pic3_change"] = 1;
      }

      img3.Source = null;
      img3.Tag = string.Empty;
    }

    private void btnDelete4_Click(object sender, RoutedEventArgs e)
    {
      bool bSourceChanged = true;

      if (img4.Source == null)
      {
        bSourceChanged = false;
      }

      if (bSourceChanged)
      {
        m_dtTable.Rows[0]["pic4_change"] = 1;
      }

      img4.Source = null;
      img4.Tag = string.Empty;
    }

    private void btnDelete5_Click(object sender, RoutedEventArgs e)
    {
      bool bSourceChanged = true;

      if (img5.Source == null)
      {
        bSourceChanged = false;
      }

      if (bSourceChanged)
      {
        m_dtTable.Rows[0]["pic5_change"] = 1;
      }

      img5.Source = null;
      img5.Tag = string.Empty;
    }

    private void btnDelete6_Click(object sender, RoutedEventArgs e)
    {
      bool bSourceChanged = true;

      if (img6.Source == null)
      {
        bSourceChanged = false;
      }

      if (bSourceChanged)
      {
        m_dtTable.Rows[0]["pic6_change"] = 1;
      }
      img6.Source = null;
      img6.Tag = string.Empty;
    }

    /// <summary>
    /// Opens the barcode popup with the current six barcode fields and copies them back only when
    /// the dialog returns true.
    /// </summary>
    private void btnBcode_Click(object sender, RoutedEventArgs e)
    {
      // The auto barcode is generated before the fields are copied, so the popup already shows it.
      GetNextBcode();

      ProductPopUpBarcodeWindow win = new ProductPopUpBarcodeWindow();

      win.txtSBox_bcode1.Text = txtBox_bcode1.Text;
      win.txtSBox_bcode2.Text = txtBox_bcode2.Text;
      win.txtSBox_bcode3.Text = txtBox_bcode3.Text;
      win.txtSPce_bcode1.Text = txtPce_bcode1.Text;
      win.txtSPce_bcode2.Text = txtPce_bcode2.Text;
      win.txtSPce_bcode3.Text = txtPce_bcode3.Text;

      // The third piece-barcode quantity is passed both ways only with the Melsavia add-on.
      if (GVar.ConfigDB.AddonMelsavia)
      {
        win.txtSPce_bcode3_qty.Text = txtPce_bcode3_qty.Text;
      }

      win.Owner = Owner;
      if (win.ShowDialog() == true)
      {
        txtBox_bcode1.Text = win.ResultBox_bcode1;
        txtBox_bcode2.Text = win.ResultBox_bcode2;
        txtBox_bcode3.Text = win.ResultBox_bcode3;
        txtPce_bcode1.Text = win.ResultPce_bcode1;
        txtPce_bcode2.Text = win.ResultPce_bcode2;
        txtPce_bcode3.Text = win.ResultPce_bcode3;
        if (GVar.ConfigDB.AddonMelsavia)
        {
          txtPce_bcode3_qty.Text = win.Result_Pce_bcode3_Qty.ToString();
        }


      }
    }

    /// <summary>
    /// Opens the category editor. After a change it refills the combo so that new or renamed
    /// categories appear, with Code_Result selected.
    /// </summary>
    private void btnProd_Click(object sender, RoutedEventArgs e)
    {
      ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.INSERT);

      win.IsEditMode = true;

      win.Owner = this.Owner;

      if (win.ShowDialog() == true)
      {
        if (win.IsValueChanged)
        {
          FillComboBoxUtil.Fill(cmbProd_cate_code, ProductTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, win.Code_Result);
        }
        else
        {
          cmbProd_cate_code.SelectedValue = win.Code_Result;
        }
      }
    }

    /// <summary>
    /// Auto barcode forces "skip" on and locks it, disables the barcode box and, for a new record,
    /// clears it so GetNextBcode will fill it. Turning auto off unlocks and unchecks skip.
    /// </summary>
    private void chkBcodeAuto_Click(object sender, RoutedEventArgs e)
    {
      m_cfgForm.SetValue("chkBcodeAuto_" + m_iMode.ToString(), chkBcodeAuto.IsChecked.ToString());

      if (chkBcodeAuto.IsChecked == true)
      {
        chkBCodeSkip.IsChecked = true;
        chkBCodeSkip.IsEnabled = false;

        txtPce_bcode1.IsEnabled = !(chkBcodeAuto.IsChecked ?? false);

        if (txtPce_bcode1.IsEnabled == false && m_saveMode == SaveMode.ADDNEW)
        {
          txtPce_bcode1.Text = string.Empty;
        }
      }
      else
      {
        chkBCodeSkip.IsChecked = false;
        chkBCodeSkip.IsEnabled = true;
        txtPce_bcode1.IsEnabled = !(chkBcodeAuto.IsChecked ?? false);
      }

      // Skip changes here without its own Click handler running (setting IsChecked in code raises
      // no Click), so its stored value is written here and txtPce_bcode1.IsTabStop is left
      // unchanged.
      m_cfgForm.SetValue("chkBCodeSkip_" + m_iMode.ToString(), chkBCodeSkip.IsChecked.ToString());
    }

    /// <summary>
    /// With skip checked the barcode box is left out of the tab order.
    /// </summary>
    private void chkBCodeSkip_Click(object sender, RoutedEventArgs e)
    {
      m_cfgForm.SetValue("chkBCodeSkip_" + m_iMode.ToString(), chkBCodeSkip.IsChecked.ToString());

      if (chkBCodeSkip.IsChecked == true)
      {
        txtPce_bcode1.IsTabStop = false;
      }
      else
      {
        txtPce_bcode1.IsTabStop = true;
      }
    }

    private void chkBCodeChkDGT_Click(object sender, RoutedEventArgs e)
    {
      m_cfgForm.SetValue("chkBCodeChkDGT_" + m_iMode.ToString(), chkBCodeChkDGT.IsChecked.ToString());
    }

    /// <summary>
    /// Fills txtPce_bcode1 only when auto-barcode is on and the box is empty. Candidates are the
    /// numeric product_m.pce_bcode1 values of length OptBarcodeAutoLen (L), or, with the
    /// check-digit box on and L = 13, their first 12 digits.
    /// </summary>
    private void GetNextBcode()
    {
      string strSql;
      string strBarcode;

      if (chkBcodeAuto.IsChecked == true)
      {
        if (txtPce_bcode1.Text == string.Empty || txtPce_bcode1.Text == "")
        {
          // These are strings of L nines and L zeros. The zero string also works as a custom
          // format, so 42.ToString("00000000") gives "00000042".
          string strMaxBarcode = string.Empty.ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '9');
          string strMinBarcode = string.Empty.ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '0');

          if (chkBCodeChkDGT.IsChecked == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
          {
            strMaxBarcode = string.Empty.ToString().PadLeft(12, '9');
            strMinBarcode = string.Empty.ToString().PadLeft(12, '0');

            strSql = string.Format("SELECT LEFT(pce_bcode1, 12) as cnt FROM product_m WHERE LEFT(pce_bcode1, 12)='{0}'", strMaxBarcode);
            strSql = strSql + " AND LENGTH(pce_bcode1) = 13";
            strSql = strSql + " AND pce_bcode1 REGEXP '^[0-9]+$'";
          }
          else
          {
            strSql = string.Format("SELECT pce_bcode1 as cnt FROM product_m WHERE pce_bcode1='{0}'", strMaxBarcode);
            strSql = strSql + " AND LENGTH(pce_bcode1) =" + GVar.ConfigDB.OptBarcodeAutoLen.ToString();
            strSql = strSql + " AND pce_bcode1 REGEXP '^[0-9]+$'";
          }

          // The first query finds out whether the all-nines code is already taken. If it is not,
          // the code above the current maximum is still free and the else branch simply adds one
          // to MAX.
          object objTmp = GVar.Db.ExecuteScalarObject(strSql);
          if (GMod.ConvertToLong(objTmp) > 0)
          {
            if (objTmp.ToString() == strMaxBarcode)
            {
              // With the top value taken, the search scans blocks of 10^(L-4) codes. For L = 8,
              // prefix = 99999999, postfix = 10000 and iCnt = 9999, giving blocks [1,10000],
              // [10001,20000], and so on.
              long prefix = (long)Math.Pow(10, GVar.ConfigDB.OptBarcodeAutoLen) - 1;
              long postfix = (long)Math.Pow(10, GVar.ConfigDB.OptBarcodeAutoLen - 4);

              long lStart = 1;
              long lEnd = postfix;
              long iCnt = prefix / postfix;

              for (int i = 0; i < iCnt; i++)
              {
                string strSubSql = string.Empty;

                if (chkBCodeChkDGT.IsChecked == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
                {
                  strSubSql = " SELECT LPAD(IFNULL(MAX(LEFT(pce_bcode1, 12)), 0), 12, 0) FROM product_m";
                  strSubSql = strSubSql + string.Format(" WHERE LEFT(pce_bcode1, 12) BETWEEN '{0}' AND '{1}'"
                  , lStart.ToString(strMinBarcode)
                  , lEnd.ToString(strMinBarcode));
                  strSubSql = strSubSql + " AND LENGTH(pce_bcode1) = 13";
                  strSubSql = strSubSql + " AND pce_bcode1 REGEXP '^[0-9]+$'";
                }
                else
                {
                  strSubSql = string.Format("SELECT MAX(pce_bcode1) FROM product_m WHERE pce_bcode1 BETWEEN '{0}' AND '{1}'"
                  , lStart.ToString(strMinBarcode)
                  , lEnd.ToString(strMinBarcode));
                  strSubSql = strSubSql + " AND LENGTH(pce_bcode1) =" + GVar.ConfigDB.OptBarcodeAutoLen.ToString();
                  strSubSql = strSubSql + " AND pce_bcode1 REGEXP '^[0-9]+$'";
                }

                long lResult = GMod.ConvertToLong(GVar.Db.ExecuteScalarObject(strSubSql));

                // An empty block yields lStart - 1, which becomes lStart after the increment
                // below. For the first block that is 0, so the result is 1.
                if (lResult == 0)
                {
                  objTmp = (lStart - 1).ToString(strMinBarcode);
                  break;
                }
                // A block whose maximum lies below its top has a free value right after that
                // maximum. Example: block [1,10000] with max 512 gives 513.
                if (lResult < lEnd)
                {
                  objTmp = lResult.ToString(strMinBarcode);
                  break;
                }
                else
                {
                  lStart += postfix;
                  lEnd += postfix;

                  if (lEnd >= prefix)
                  {
                    // 마지막 횟차는 최대값까지 처리.
                    lEnd = prefix;
                  }
                }
              }
            }

            // The found value is incremented and zero-padded: to 12 digits when a check digit
            // follows, otherwise to L.
            long lBCode = GMod.ConvertToLong(objTmp.ToString());
            lBCode++;

            if (chkBCodeChkDGT.IsChecked == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
            {
              strBarcode = lBCode.ToString().PadLeft(12, '0');
            }
            else
            {
              strBarcode = lBCode.ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '0');
            }
          }
          else
          {
            // When the top code is free, the next code is MAX + 1, or 1 when no matching code
            // exists. For example, a maximum of "00001234" with L = 8 gives "00001235".
            long lMaxBarcode;
            string strMaxSql = string.Empty;

            if (chkBCodeChkDGT.IsChecked == true && GVar.ConfigDB.OptBarcodeAutoLen == 13)
            {
              strMaxSql = " SELECT LPAD(IFNULL(MAX(LEFT(pce_bcode1, 12)), 0), 12, 0) FROM product_m";
              strMaxSql = strMaxSql + " WHERE LENGTH(pce_bcode1) = 13";
              strMaxSql = strMaxSql + " AND pce_bcode1 REGEXP '^[0-9]+$'";

              lMaxBarcode = GMod.ConvertToLong(GVar.Db.ExecuteScalarObject(strMaxSql));
              if (lMaxBarcode == 0)
              {
                objTmp = (1).ToString(strMinBarcode);
              }
              if (lMaxBarcode > 0)
              {
                objTmp = (lMaxBarcode + 1).ToString(strMinBarcode);
              }
              strBarcode = GMod.ConvertToLong(objTmp).ToString().PadLeft(12, '0');
            }
            else
            {
              strMaxSql = "SELECT MAX(pce_bcode1) FROM product_m";
              strMaxSql = strMaxSql + " WHERE LENGTH(pce_bcode1) =" + GVar.ConfigDB.OptBarcodeAutoLen.ToString();
              strMaxSql = strMaxSql + " AND pce_bcode1 REGEXP '^[0-9]+$'";

              lMaxBarcode = GMod.ConvertToLong(GVar.Db.ExecuteScalarObject(strMaxSql));
              if (lMaxBarcode == 0)
              {
                objTmp = (1).ToString(strMinBarcode);
              }
              if (lMaxBarcode > 0)
              {
                objTmp = (lMaxBarcode + 1).ToString(strMinBarcode);
              }
              strBarcode = GMod.ConvertToLong(objTmp).ToString().PadLeft(GVar.ConfigDB.OptBarcodeAutoLen, '0');
            }
          }

          txtPce_bcode1.Text = strBarcode;
        }
      }

      // This also runs for a manually typed 12-character barcode: whenever the check-digit box is
      // on, a 12-character value gets its digit appended.
      if (chkBCodeChkDGT.IsChecked == true && txtPce_bcode1.Text.Length == 12)
      {
        txtPce_bcode1.Text = Make_BarCodeChkDigit(txtPce_bcode1.Text);
      }
    }

    /// <summary>
    /// Computes a mod-10 check digit in which the digit nearest the right end and every second one
    /// before it are weighted 3, and the rest 1. Any non-digit character makes Int32.Parse throw.
    /// </summary>
    private string Make_BarCodeChkDigit(string _Bcode)
    {
      int i;
      int iPareSum, iOddSum, iChk, iChk1, iChk2;
      iPareSum = 0; iOddSum = 0;
      int slen;
      slen = _Bcode.Length;
      // For an even length, positions 2, 4, … are weighted 3; for an odd length, positions 1, 3, …
      // are, so the weighting always starts at the rightmost digit.
      if (slen % 2 == 1)      //홀수
      {
        iChk1 = 1; iChk2 = 2;
      }
      else
      {
        iChk1 = 2; iChk2 = 1;
      }

      for (i = iChk1; i <= slen; i++, i++)
        iPareSum += Int32.Parse(Mid(_Bcode, i, 1));
      iPareSum = iPareSum * 3;

      for (i = iChk2; i <= slen; i++, i++)
        iOddSum += Int32.Parse(Mid(_Bcode, i, 1));
      iChk = iPareSum + iOddSum;
      // Example: "000000000001" gives a weighted sum of 3 and a digit of 10 - 3 = 7, so the result
      // is "0000000000017". A sum ending in 0 yields 10, which is turned into 0.
      iChk = 10 - (int)(iChk % 10);
      if (iChk == 10)
        iChk = 0;

      return _Bcode + iChk.ToString();
    }

    /// <summary>
    /// Takes a 1-based substring, clipping the length at the end of the string. A start past the
    /// end returns an empty string, and nStart must be at least 1.
    /// </summary>
    public string Mid(string sString, int nStart, int nLength)
    {
      nStart--;

      if (nStart <= sString.Length)
      {
        if (nStart + nLength <= sString.Length)
          return sString.Substring(nStart, nLength);
        else
          return sString.Substring(nStart);

      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// When auto code is on and txtCode1 is empty, it is filled from the database object's next
    /// code; a typed value is never overwritten.
    /// </summary>
    private void GetNextCode1()
    {
      if (chkCode1Auto.IsChecked == true)
      {
        if (txtCode1.Text == string.Empty || txtCode1.Text == "")
        {
          txtCode1.Text = m_dbObject.GetNewCode();
        }
      }
    }

    /// <summary>
    /// Tag "1" marks the box as clicked, and IsValid accepts that as a change in EDIT mode. The
    /// state is then stored and the buy-price display is refreshed.
    /// </summary>
    private void chkHidePrice_Click(object sender, RoutedEventArgs e)
    {
      chkHidePrice.Tag = "1";
      m_cfgForm.SetValue("chkHidePrice_" + m_iMode.ToString(), chkHidePrice.IsChecked.ToString());

      SetShowBuyPrice();
    }

    /// <summary>
    /// The visible text box and the password box mirror each other. Without edit permission a
    /// change is undone by copying the value back from the other control.
    /// </summary>
    private void txtBuyPrice_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (!GVar.Auth.IsEditBuyPrice)
      {
        MessageBox.Show("매입가 수정권한이 없습니다.");
        this.txtBuyPrice.Text = this.txtBuyPrice_Hide.Password;
        return;
      }

      // The null checks cover events raised before both controls have been assigned.
      if (txtBuyPrice_Hide != null && txtBuyPrice != null)
      {
        txtBuyPrice_Hide.Password = txtBuyPrice.Text;
      }
    }

    private void txtBuyPrice_Hide_PasswordChanged(object sender, RoutedEventArgs e)
    {
      if (!GVar.Auth.IsEditBuyPrice)
      {
        MessageBox.Show("매입가 수정권한이 없습니다.");
        this.txtBuyPrice_Hide.Password = this.txtBuyPrice.Text;
        return;
      }

      if (txtBuyPrice_Hide != null && txtBuyPrice != null)
      {
        txtBuyPrice.Text = txtBuyPrice_Hide.Password;
      }
    }

    /// <summary>
    /// Tag "1" lets IsValid accept an EDIT when only this box changed, and DbUpdate reads IsChecked
    /// to decide on the all-office update.
    /// </summary>
    private void chkAllOffice_Click(object sender, RoutedEventArgs e)
    {
      chkAllOffice.Tag = "1";

      // With the HanForYu add-on the stored setting is always true, whatever the box shows. The
      // value goes to the shared ConfigDB rather than the form settings.
      if (GVar.ConfigDB.AddonHanForYu)
      {
        GVar.ConfigDB.SetValue("상품모든사업장적용(세트)_" + m_iMode.ToString(), true.ToString());
      }
      else
      {
        GVar.ConfigDB.SetValue("상품모든사업장적용(세트)_" + m_iMode.ToString(), chkAllOffice.IsChecked.ToString());
      }
    }

    /// <summary>
    /// Stores the keep-data checkbox state under a key for this m_iMode.
    /// </summary>
    private void chkKeepData_Click(object sender, RoutedEventArgs e)
    {
      m_cfgForm.SetValue("chkKeepData_" + m_iMode.ToString(), chkKeepData.IsChecked.ToString());
    }
  }
}
