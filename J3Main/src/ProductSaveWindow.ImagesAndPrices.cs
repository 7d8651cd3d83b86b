/*
 * Holds the ProductSaveWindow handlers for the product unit list, the read-only agency mode, the
 * six extra image slots, the attached file and the buy prices. Editing the unit price, the box
 * price or the bowl price recomputes the other two from the pack quantity and the bowl pack
 * quantity, and each visible price is copied into its hidden password box. The animal welfare
 * combos form a three-level cascade: each level is filled from the value chosen one level up. A
 * medical device lookup fills the first row of m_dtTable and its labels, and the price comparison
 * grid always ends with one empty row for entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Windows;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using Microsoft.Win32;

using MjLib;
using J3Main.Properties;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Opens the unit manager as a modal child window. After it returns true, the unit combo is
        /// refilled because units may have been added or removed.
        /// </summary>
        private void btnUnit_Click(object sender, RoutedEventArgs e)
        {
            ProductMakerManageWindow _wind = new ProductMakerManageWindow(ProductMakerOrUnit.UNIT_MANAGE, false);
            _wind.Owner = this;

            if (_wind.ShowDialog() == true)
            {
                // The typed text is saved before the refill, because refilling the item source can
                // clear free text the user entered.
                string _str = this.cmbUnit.Text;
                // The current SelectedValue is passed so the refill keeps the previous selection
                // when that unit still exists.
                FillComboBoxUtil.Fill(this.cmbUnit, ProductTable.GetFillComboBoxDataUnit(),
                    FillComboBoxUtil.TopItemType.NONE, this.cmbUnit.SelectedValue);

                // A nonzero Code_Result means the dialog picked a unit, and that unit takes
                // priority over the old text. Zero means no pick was made.
                if (_wind.Code_Result != 0)
                {
                    this.cmbUnit.SelectedValue = _wind.Code_Result;
                }
                else
                {
                    // If the typed text is not one of the refilled items, it is put back so the
                    // user's entry is not lost.
                    if (!this.cmbUnit.Items.Contains(_str))
                    {
                        this.cmbUnit.Text = _str;
                    }
                }
            }
        }

        /// <summary>
        /// Locks the form when the license's agency flag is set. It disables the product identity,
        /// category, maker, weight, packing, tax, unit and image panels and every buy and sale
        /// price dock. When the flag is off it returns at once and leaves every control as it is.
        /// </summary>
        private void WelrarioModeChange()
        {
            if (!GVar.License.bWelrarioAgencyYn) return;
            this.dpCode.IsEnabled = false;
            this.dpCode2.IsEnabled = false;
            this.dpName.IsEnabled = false;
            this.dpNorm.IsEnabled = false;
            this.dpProdcatecode.IsEnabled = false;
            this.btnProd.IsEnabled = false;
            this.dpPcebcode1.IsEnabled = false;
            this.dpPcebcode2.IsEnabled = false;
            this.dpRemarks.IsEnabled = false;
            this.dpColorname.IsEnabled = false;
            this.dpColorcode.IsEnabled = false;
            this.dpMakername.IsEnabled = false;
            this.dpMakercode.IsEnabled = false;
            this.dpProdwt.IsEnabled = false;
            this.dplBowl.IsEnabled = false;
            this.dplPackqty.IsEnabled = false;
            this.dpTaxYn.IsEnabled = false;
            this.dpUnit.IsEnabled = false;
            this.dpImage.IsEnabled = false;
            #region 도매3CS
            this.btnBox.IsEnabled = false;
            this.btnBCodePrn.IsEnabled = false;
            this.chkHideData.IsEnabled = false;

            // Barcode printing and the hide-data checkbox are collapsed as well as disabled, so
            // they take no space in this mode.
            this.btnBCodePrn.Visibility = Visibility.Collapsed;
            this.chkHideData.Visibility = Visibility.Collapsed;

            #region dock_buy(공급2)
            this.dock_buy1.IsEnabled = false;
            this.dock_buy_hide.IsEnabled = false;
            this.dock_buy2.IsEnabled = false;
            this.dock_buy2_hide.IsEnabled = false;
            this.dock_sale1.IsEnabled = false;
            this.dock_sale2.IsEnabled = false;
            this.imgBasePrice.IsEnabled = false;
            this.labBasePrice.IsEnabled = false;
            this.txtBasePirce.IsEnabled = false;
            #endregion
            #region dock_Goods(임시)
            this.dock_Goods_Buy1.IsEnabled = false;
            this.dock_Goods_Buy1_Hide.IsEnabled = false;
            this.dock_Goods_Buy2.IsEnabled = false;
            this.dock_Goods_Buy2_hide.IsEnabled = false;
            #endregion

            // The farm price docks are disabled only when m_bNongga2020 is set, the same condition
            // that makes the farm price handlers below mirror prices.
            if (m_bNongga2020)
            {
                this.dock_buy_Nongga1.IsEnabled = false;
                this.dock_sale_Nongga1.IsEnabled = false;
            }
            #endregion
        }
        
        #region 이미지 관련
        #region 이미지 삭제
        /// <summary>
        /// Each delete button clears its own slot by resetting both Source and Tag. With Source
        /// null, the next click on that slot's picture button opens the file picker instead of the
        /// viewer.
        /// </summary>
        private void btnDelete1_Add_Click(object sender, RoutedEventArgs e)
        {
            img1_Add.Source = null;
            img1_Add.Tag = string.Empty; 
        }
        private void btnDelete2_Add_Click(object sender, RoutedEventArgs e)
        {
            img2_Add.Source = null;
            img2_Add.Tag = string.Empty;
        }
        private void btnDelete3_Add_Click(object sender, RoutedEventArgs e)
        {
            img3_Add.Source = null;
            img3_Add.Tag = string.Empty;
        }
        private void btnDelete4_Add_Click(object sender, RoutedEventArgs e)
        {
            img4_Add.Source = null;
            img4_Add.Tag = string.Empty;
        }
        private void btnDelete5_Add_Click(object sender, RoutedEventArgs e)
        {
            img5_Add.Source = null;
            img5_Add.Tag = string.Empty;
        }
        private void btnDelete6_Add_Click(object sender, RoutedEventArgs e)
        {
            img6_Add.Source = null;
            img6_Add.Tag = string.Empty;
        }
        #endregion
        #region 이미지 조회
        /// <summary>
        /// The six picture buttons all share Image_Serch_Add, passing their own slot. The same
        /// button views an image that is already loaded, or picks one when the slot is empty.
        /// </summary>
        private void btnPic1_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img1_Add);
        }
        private void btnPic2_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img2_Add);
        }
        private void btnPic3_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img3_Add);
        }
        private void btnPic4_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img4_Add);
        }
        private void btnPic5_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img5_Add);
        }
        private void btnPic6_Add_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch_Add(img6_Add);
        }

        /// <summary>
        /// Has two modes that depend on whether the slot already shows an image. If it does, the
        /// image's local file is opened with the shell's default viewer. If it doesn't, the user
        /// picks a file, and the file becomes the slot's Source and Tag.
        /// </summary>
        private void Image_Serch_Add(System.Windows.Controls.Image _img)
        {
            // Source is assumed to be a BitmapImage here. Images set by this method and those set
            // elsewhere in the window are both cast that way.
            if (_img.Source != null)
            {
                string _str = string.Empty;
                string _strPath = String.Empty;

                System.Windows.Media.Imaging.BitmapImage _bitmap = (System.Windows.Media.Imaging.BitmapImage)_img.Source;
                // A string form starting with "pack" marks an application resource rather than a
                // file on disk, which has no local path to open, so nothing happens for it.
                if (_bitmap.ToString().Substring(0, 4) != "pack")
                {
                    _str = _bitmap.UriSource.LocalPath;
                    if (File.Exists(_str))
                    {
                        System.Diagnostics.Process.Start(_strPath + _str);
                    }
                }
            }
            else
            {
                // Default name, extension and filter only shape the dialog. The "All files" entry
                // still lets any file through, and it is then decoded as a bitmap.
                Microsoft.Win32.OpenFileDialog _wind = new Microsoft.Win32.OpenFileDialog();
                _wind.FileName = "Images";
                _wind.DefaultExt = ".jpg";
                _wind.Filter = "JPEG |*.jpg|GIF |*.gif|BMP |*.bmp|PNG |*.png|All files|*.*";

                if (_wind.ShowDialog() == true)
                {
                    string _strFile = _wind.FileName;
                    System.Windows.Media.Imaging.BitmapImage _bitmap = new System.Windows.Media.Imaging.BitmapImage();
                    _bitmap.BeginInit();
                    _bitmap.UriSource = new Uri(_strFile);
                    _bitmap.EndInit();
                    // Freezing makes the bitmap read-only, so it can be shared without change
                    // notifications after it is assigned to Source.
                    _bitmap.Freeze();

                    _img.Source = _bitmap;
                    // Tag keeps the bitmap's string form, which for a URI-loaded BitmapImage is
                    // that URI. This is the value the delete handlers reset to an empty string.
                    _img.Tag = _bitmap.ToString();
                }
            }
        }
        #endregion
        #region 이미지 등록
        /// <summary>
        /// Passes stored image data on to Image_Fresh_Local. An empty string returns early, which
        /// leaves the slot's current Source untouched.
        /// </summary>
        private void Image_Fresh_Add(System.Windows.Controls.Image _img, string _data, string _code)
        {
            if (_data == string.Empty) return;
            Image_Fresh_Local(_img, _data, _code);
        }
        #endregion
        #endregion
        /// <summary>
        /// The bool result of OpenFile is discarded here. On failure the text box simply keeps its
        /// previous path.
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            OpenFile();
        }

        /// <summary>
        /// Opens the attached file only when the text box holds a path that exists. An empty box or
        /// a missing file does nothing, with no message.
        /// </summary>
        private void btnFileOpen_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtAttachedfile.Text.Length > 0 && System.IO.File.Exists(this.txtAttachedfile.Text))
            {
                System.Diagnostics.Process _process = new System.Diagnostics.Process();
                _process.StartInfo.FileName = this.txtAttachedfile.Text;
                _process.StartInfo.CreateNoWindow = false;
                // UseShellExecute must be true so that a document path is opened by its associated
                // application rather than run as an executable.
                _process.StartInfo.UseShellExecute = true;
                _process.Start();
            }
        }

        private void btnPathClear_Click(object sender, RoutedEventArgs e)
        {
            this.txtAttachedfile.Text = string.Empty;
        }

        /// <summary>
        /// Lets the user choose an attached file, starting in the desktop folder. It returns true
        /// only when a file was chosen and exists, and in that case its full path is written to
        /// txtAttachedfile.
        /// </summary>
        private Boolean OpenFile()
        {
            string _strCode = string.Empty;
            try
            {
                Microsoft.Win32.OpenFileDialog _OpenFileDialog = new Microsoft.Win32.OpenFileDialog();
                _OpenFileDialog.InitialDirectory = System.Environment.GetFolderPath(
                    System.Environment.SpecialFolder.Desktop);

                bool? _dialogResult = _OpenFileDialog.ShowDialog();

                // ShowDialog returns a nullable bool. Both false (cancelled) and null count as no
                // choice, and the text box is left unchanged.
                if (_dialogResult == false || _dialogResult == null)
                {
                    return false;
                }

                // The existence check covers a name typed into the dialog that does not resolve to
                // a file. A resource message is shown instead of storing the path.
                if (!System.IO.File.Exists(_OpenFileDialog.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393, "");
                    return false;
                }
                else
                {
                    this.txtAttachedfile.Text = _OpenFileDialog.FileName;
                }
            }
            catch (Exception _e)
            {
                // Any exception from the dialog is shown as its message and reported as false
                // rather than passed on to the click handler.
                MsgBox.ShowInformation(_e.Message, "");
                return false;
            }

            return true;
        }

        #region 도매3CS 가격 계산
        #region 가격 체크        
        /// <summary>
        /// Guards the price handlers. It returns false while any of the listed price or quantity
        /// controls is still null, which can happen when a change event fires before the window's
        /// named fields have all been assigned.
        /// </summary>
        private Boolean PriceIsValid_Allalor()
        {
            if (this.txtGoods_Buyprice_Display == null ||
                this.txtGoods_Buyprice == null ||
                this.txtGoods_Buyprice_Hide == null ||
                this.txtGoods_Buyprice_Box == null ||
                this.txtPackqty == null)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region 계산 호출
        /// <summary>
        /// Derives the box and bowl prices from the unit buy price. The box price is unit price
        /// times pack quantity, and the bowl price is unit price times bowl pack quantity. Example:
        /// unit 1200, pack 10, bowl pack 4 gives box "12,000" and bowl "4,800".
        /// </summary>
        private void PriceCal_Allalor()
        {
            double _X;
            double _Y;
            double _Z;
            // A lone "-" or "." is what the user has typed partway through a number. Returning
            // here leaves the derived fields unchanged until the text parses.
            if (this.txtGoods_Buyprice.Text == "-" || this.txtGoods_Buyprice.Text == "." ||
                this.txtPackqty.Text == "-" || this.txtBowlpackqty.Text == "-")
                return;

            if (this.txtGoods_Buyprice.Text != "")
            {
                _X = double.Parse(this.txtGoods_Buyprice.Text);
            }
            else
            {
                _X = 0;
            }

            if (this.txtPackqty.Text != "")
            {
                _Y = double.Parse(this.txtPackqty.Text);
            }
            else
            {
                _Y = 0;
            }

            if (this.txtBowlpackqty.Text != "")
            {
                _Z = double.Parse(this.txtBowlpackqty.Text);
            }
            else
            {
                _Z = 0;
            }

            // The "#,##0.####" format adds group separators and keeps up to four decimals with no
            // trailing zeros. For example, 1234.5 times 10 is shown as "12,345".
            this.txtGoods_Buyprice_Box.Text = ((_X) * (_Y)).ToString("#,##0.####");
            this.txtGoods_Buyprice_Box_Hide.Password = this.txtGoods_Buyprice_Box.Text;
            // Bowl fields are written only when bowl pricing is enabled globally. Otherwise the
            // bowl price keeps whatever value it had.
            if (GVar.IsBowlUse == true)
            {
                this.txtGoods_Buyprice_Bowl.Text = ((_X) * (_Z)).ToString("#,##0.####");
                this.txtGoods_Buyprice_Bowl_Hide.Password = this.txtGoods_Buyprice_Bowl.Text;
            }
        }
        #endregion
        #region 상품 BOWL 계산
        /// <summary>
        /// 상품 BOWL 계산
        /// </summary>
        private void PriceBowlCal_Allalor()
        {
            // Works back from the bowl price. The unit price is bowl price divided by bowl pack
            // quantity, and the box price is that unit price times pack quantity. Example: bowl
            // 4800, bowl pack 4, pack 10 gives unit 1200 and box 12000, each rounded to
            // OptPriceDecNum places, away from zero.
            double _X;
            double _Y;
            double _Z;
            // _Buy starts at 0 because it is only assigned when the bowl price is nonzero, yet it
            // is still used for the box price.
            double _Buy = 0;
            double _Box;

            if (this.txtGoods_Buyprice_Bowl.Text != "")
            {
                _X = double.Parse(this.txtGoods_Buyprice_Bowl.Text);
            }
            else
            {
                _X = 0;
            }

            if (this.txtPackqty.Text != "")
            {
                _Y = double.Parse(this.txtPackqty.Text);
            }
            else
            {
                _Y = 0;
            }

            if (this.txtBowlpackqty.Text != "")
            {
                _Z = double.Parse(this.txtBowlpackqty.Text);
            }
            else
            {
                _Z = 0;
            }

            //입력했을시 박스 단가 계산되도록
            if (_Y == 0 && _Z == 0)
            { _Buy = 0; _Box = 0; }
            else if (_Y != 0)
            {
                // Dividing by a zero bowl pack quantity gives infinity for any nonzero bowl price.
                // The IsInfinity checks below then skip writing those fields.
                if (_X != 0)
                {
                    _Buy = (_X) / (_Z);
                }
                _Box = (_Buy) * (_Y);
            }
            else
            {
                // If pack quantity is 0 but bowl pack quantity is not, nothing is recalculated and
                // every price field keeps its value.
                return;
            }
            // Results are written only when a bowl price was entered. A zero or empty bowl price
            // leaves the unit and box prices as they were, even though the zero branch computed 0.
            if (_X != 0)
            {
                // These assignments use plain rounding and ToString, without the thousands format
                // that the other two calculations use.
                if (!double.IsInfinity(_Buy))
                    this.txtGoods_Buyprice.Text = Math.Round(_Buy, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                if (!double.IsInfinity(_Buy))
                    this.txtGoods_Buyprice_Display.Text = Math.Round(_Buy, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                if (!double.IsInfinity(_Box))
                    this.txtGoods_Buyprice_Box.Text = Math.Round(_Box, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
            }
        }
        #endregion
        #region 상품 BOX 계산
        /// <summary>
        /// 상품 BOX 계산
        /// </summary>
        private void PriceBoxCal_Allalor()
        {
            // Works back from the box price. The unit price is box price divided by pack quantity,
            // and with bowl pricing on, the bowl price is that unit price times bowl pack
            // quantity. Example: box 12000, pack 10, bowl pack 4 gives unit 1200 and bowl 4800.
            double _X;
            double _Y;
            double _Z;
            double _Buy;
            double _Bowl = 0;

            if (this.txtGoods_Buyprice_Box.Text != "")
            {
                _X = double.Parse(this.txtGoods_Buyprice_Box.Text);
            }
            else
            {
                _X = 0;
            }

            if (this.txtPackqty.Text != "")
            {
                _Y = double.Parse(this.txtPackqty.Text);
            }
            else
            {
                _Y = 0;
            }

            if (this.txtBowlpackqty.Text != "")
            {
                _Z = double.Parse(this.txtBowlpackqty.Text);
            }
            else
            {
                _Z = 0;
            }

            // A zero pack quantity makes the unit price 0 rather than dividing by zero. The bowl
            // price then stays at its initial 0.
            if (_Y != 0)
            {
                _Buy = (_X) / (_Y);
                if (GVar.IsBowlUse == true)
                {

                    // With bowl pricing on but no bowl pack quantity, the bowl price is written as
                    // 0.
                    if (_Z == 0)
                    { _Bowl = 0; }
                    else
                    {
                        _Bowl = (_Buy) * (_Z);
                    }
                }
            }
            else
            {
                _Buy = 0;
            }
            // Unlike the bowl calculation, this always overwrites the unit and display prices, so
            // an empty box price sets both to "0".
            this.txtGoods_Buyprice.Text = _Buy.ToString("#,##0.####");
            this.txtGoods_Buyprice_Display.Text = _Buy.ToString("#,##0.####");
            if (GVar.IsBowlUse == true)
                this.txtGoods_Buyprice_Bowl.Text = _Bowl.ToString("#,##0.####");
        }

        #endregion


        #region 단가 텍스트에 입력시
        /// <summary>
        /// The visible unit price is the source value. It is copied to the hidden password box, the
        /// display box and the display's hidden box before the box and bowl prices are recomputed
        /// from it.
        /// </summary>
        private void txtGoods_Buyprice_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!PriceIsValid_Allalor()) return;

            // Each price has a hidden PasswordBox twin. Copying here keeps the twin equal to the
            // plain text so whichever one is on screen shows the same value.
            this.txtGoods_Buyprice_Hide.Password = this.txtGoods_Buyprice.Text;
            this.txtGoods_Buyprice_Display.Text = this.txtGoods_Buyprice.Text;
            this.txtGoods_Buyprice_Display_Hide.Password = this.txtGoods_Buyprice.Text;
            PriceCal_Allalor();
        }

        /// <summary>
        /// The reverse path: when the masked unit price is edited, its value is pushed back into
        /// the plain and display boxes before recalculating.
        /// </summary>
        private void txtGoods_Buyprice_Hide_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid_Allalor()) return;

            this.txtGoods_Buyprice.Text = txtGoods_Buyprice_Hide.Password;
            this.txtGoods_Buyprice_Display.Text = txtGoods_Buyprice_Hide.Password;
            PriceCal_Allalor();
        }

        /// <summary>
        /// The display box is copied into the unit price only when it loses focus, so the
        /// recalculation runs once per edit rather than on every keystroke.
        /// </summary>
        private void txtGoods_Buyprice_Display_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid_Allalor()) return;

            this.txtGoods_Buyprice.Text = this.txtGoods_Buyprice_Display.Text;
            PriceCal_Allalor();
        }
        #endregion
        #region BOWL단가
        /// <summary>
        /// Recalculating from the bowl price also waits for focus to leave, so the division does
        /// not run on partly typed values.
        /// </summary>
        private void txtGoods_Buyprice_Bowl_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid_Allalor()) return;

            PriceBowlCal_Allalor();
        }
        #endregion

        #region BOX단가
        /// <summary>
        /// Recalculating from the box price also runs only when focus leaves, and it reuses the
        /// same null guard.
        /// </summary>
        private void txtGoods_Buyprice_Box_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid_Allalor()) return;

            PriceBoxCal_Allalor();
        }
        #endregion
        #endregion
        #region 동물 복지 인증
        /// <summary>
        /// 동물 복지 인증번호 검색 창
        /// </summary>
        private void btnAnimalCateGroup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the animal welfare category search. When it returns true, its three result
            // codes are used to rebuild all three levels of the cascade at once.
            AnimalCategoryPopUpWindow _wind = new AnimalCategoryPopUpWindow(AnimalCategoryPopUpWindow.ProductType.SEARCH);
            _wind.Owner = this;

            if (_wind.ShowDialog() == true)
            {
                // Level 0 is filled with an UNKNOWN top item and selects Code_Result. Levels 1 and
                // 2 are filtered by the code chosen one level up and select Code2_Result and
                // Code2_Sub_Result.
                FillComboBoxUtil.Fill(this.cmbAnimalTypeM, AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(0, null, false),
                    FillComboBoxUtil.TopItemType.UNKNOWN, _wind.Code_Result);

                FillComboBoxUtil.Fill(this.cmbAnimalTypeD1, AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(1,
                    _wind.Code_Result, false), FillComboBoxUtil.TopItemType.NONE, _wind.Code2_Result);

                FillComboBoxUtil.Fill(this.cmbAnimalTypeD2, AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(2,
                    _wind.Code2_Result, false), FillComboBoxUtil.TopItemType.NONE, _wind.Code2_Sub_Result);

                this.cmbAnimalTypeD1.IsEnabled = true;
                this.cmbAnimalTypeD2.IsEnabled = true;

                // Index 2 of the top-level combo is the one category with the meat/butcher option.
                // For it, the option group is shown with meat preselected and the empty option
                // disabled. For any other index, the group is hidden and forced back to the empty
                // option.
                if (this.cmbAnimalTypeM.SelectedIndex == 2)
                {
                    this.gbOpt.Visibility = Visibility.Visible;
                    this.radOptNull.IsEnabled = false;
                    this.radOptMeat.IsChecked = true;
                    this.radOptMeat.IsEnabled = true;
                    this.radOptButch.IsEnabled = true;
                }
                else
                {
                    this.gbOpt.Visibility = Visibility.Hidden;
                    this.radOptNull.IsChecked = true;
                    this.radOptMeat.IsEnabled = false;
                    this.radOptButch.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Re-runs the cascade when the top-level dropdown closes. The option group is hidden first
        /// and shown again only for index 2.
        /// </summary>
        private void cmbAnimalTypeM_DropDownClosed(object sender, EventArgs e)
        {
            this.gbOpt.Visibility = Visibility.Hidden;

            // Index 0 is treated as no category. Both sub-level combos lose their items and are
            // disabled, and the options are reset to the empty choice.
            if (this.cmbAnimalTypeM.SelectedIndex == 0)
            {
                this.cmbAnimalTypeD1.ItemsSource = null;
                this.cmbAnimalTypeD2.ItemsSource = null;
                this.cmbAnimalTypeD1.IsEnabled = false;
                this.cmbAnimalTypeD2.IsEnabled = false;

                this.radOptNull.IsChecked = true;
                this.radOptMeat.IsEnabled = false;
                this.radOptButch.IsEnabled = false;
            }
            else
            {
                this.cmbAnimalTypeD1.IsEnabled = true;
                this.cmbAnimalTypeD1.ItemsSource = null;

                // This repeats the option rule from the search button, so both entry paths leave
                // the radio buttons in the same state for the same top-level index.
                if (this.cmbAnimalTypeM.SelectedIndex == 2)
                {
                    this.gbOpt.Visibility = Visibility.Visible;

                    this.radOptNull.IsEnabled = false;
                    this.radOptMeat.IsChecked = true;
                    this.radOptMeat.IsEnabled = true;
                    this.radOptButch.IsEnabled = true;
                }
                else
                {
                    this.radOptNull.IsChecked = true;
                    this.radOptMeat.IsEnabled = false;
                    this.radOptButch.IsEnabled = false;
                }

                // Level 1 is refilled for the selected top-level value with no preselection, so
                // the user must choose the middle level again.
                FillComboBoxUtil.Fill(this.cmbAnimalTypeD1,
                        AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(1, this.cmbAnimalTypeM.SelectedValue, false),
                        FillComboBoxUtil.TopItemType.NONE, null);
            }
        }

        /// <summary>
        /// Clears the third level every time. It refills and enables that level only when the
        /// middle level has a selection, so a null selection leaves it empty.
        /// </summary>
        private void cmbAnimalTypeD1_DropDownClosed(object sender, EventArgs e)
        {
            this.cmbAnimalTypeD2.ItemsSource = null;

            if (this.cmbAnimalTypeD1.SelectedValue != null)
            {
                this.cmbAnimalTypeD2.IsEnabled = true;

                FillComboBoxUtil.Fill(this.cmbAnimalTypeD2,
                        AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(2, this.cmbAnimalTypeD1.SelectedValue, false),
                        FillComboBoxUtil.TopItemType.NONE, null);
            }
        }

        /// <summary>
        /// A selection change reuses the dropdown-closed logic. That handler ignores its sender and
        /// arguments, so passing this and null is enough.
        /// </summary>
        private void cmbAnimalTypeD1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            cmbAnimalTypeD1_DropDownClosed(this, null);
        }
        #endregion

        #region 의료기기
        /// <summary>
        /// Looks up a medical device by its standard code and fills the first row of m_dtTable and
        /// the detail labels. m_IsRenlevikChk is set only when the token and product lookups both
        /// succeed.
        /// </summary>
        private void btnRenlevikProduct_Click(object sender, RoutedEventArgs e)
        {
            // A length other than 13 or 14, and over 4, is taken as a full UDI barcode. ReadUDI
            // extracts the device identifier, which then replaces the text. A 13- or 14-character
            // code is used unchanged.
            if (this.txtRenlevik.Text.Length != 13 && this.txtRenlevik.Text.Length != 14 && this.txtRenlevik.Text.Length > 4)
            {
                try
                {
                    // A false result from ReadUDI ends the lookup silently. An exception is
                    // reported as an invalid standard code.
                    if (!m_modmdeq.ReadUDI(this.txtRenlevik.Text, BizMode.BUY, 14))
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    MsgBox.ShowInformation("잘못된 표준코드입니다.", "");
                    return;
                }
                this.txtRenlevik.Text = m_modmdeq.m_UDI_Di;
            }

            // The credentials row supplies the id in column 0 and the password in column 1 for the
            // access token request. A null row ends the method with no message.
            DataRow _data = m_modmdeq.ObtainIdandPw();
            if (_data != null)
            {
                if (m_modmdeq.ObtainAccessToken(_data[0].ToString(), _data[1].ToString(), false) == true)
                {
                    if (m_modmdeq.ObtainProduct(this.txtRenlevik.Text) == true)
                    {
                        this.labMdeqmeddevItemSeq.Content = m_modmdeq.RenlevikUDIcodeinfo.meddevItemSeq;
                        this.labMdeqseq.Content = m_modmdeq.RenlevikUDIcodeinfo.seq;
                        this.labMdequdiDiSeq.Content = m_modmdeq.RenlevikUDIcodeinfo.udiDiSeq;

                        // Results always go into row 0, so m_dtTable must already hold at least
                        // one row when this runs.
                        DataRow _data2 = m_dtTable.Rows[0];

                        _data2["entpname"] = m_modmdeq.RenlevikUDIcodeinfo.entpName;
                        _data2["cobtypename"] = m_modmdeq.RenlevikUDIcodeinfo.cobTypeName;
                        _data2["itemname"] = m_modmdeq.RenlevikUDIcodeinfo.itemName;
                        _data2["typename"] = m_modmdeq.RenlevikUDIcodeinfo.typeName;
                        if (!string.IsNullOrEmpty(m_modmdeq.RenlevikUDIcodeinfo.brandName))
                        {
                            _data2["brandname"] = m_modmdeq.RenlevikUDIcodeinfo.brandName;
                        }
                        else
                        {
                            _data2["brandname"] = string.Empty;
                        }
                        _data2["permitno"] = m_modmdeq.RenlevikUDIcodeinfo.permitNo;
                        _data2["meaclassno"] = m_modmdeq.RenlevikUDIcodeinfo.meaClassNo;
                        _data2["grade"] = m_modmdeq.RenlevikUDIcodeinfo.grade;
                        // The use flags are stored as 1 only when their string form is exactly
                        // "true". Null or any other value is stored as 0.
                        if (m_modmdeq.RenlevikUDIcodeinfo.useLotNo != null && m_modmdeq.RenlevikUDIcodeinfo.useLotNo.ToString().Equals("true"))
                        {
                            _data2["uselotno"] = 1;
                        }
                        else
                        {
                            _data2["uselotno"] = 0;
                        }
                        if (m_modmdeq.RenlevikUDIcodeinfo.useItemSeq != null && m_modmdeq.RenlevikUDIcodeinfo.useItemSeq.ToString().Equals("true"))
                        {
                            _data2["useitemseq"] = 1;
                        }
                        else
                        {
                            _data2["useitemseq"] = 0;
                        }
                        if (m_modmdeq.RenlevikUDIcodeinfo.useManufYm != null && m_modmdeq.RenlevikUDIcodeinfo.useManufYm.ToString().Equals("true"))
                        {
                            _data2["usemanufym"] = 1;
                        }
                        else
                        {
                            _data2["usemanufym"] = 0;
                        }
                        if (m_modmdeq.RenlevikUDIcodeinfo.useTimeLimit != null && m_modmdeq.RenlevikUDIcodeinfo.useTimeLimit.ToString().Equals("true"))
                        {
                            _data2["usetimelimit"] = 1;
                        }
                        else
                        {
                            _data2["usetimelimit"] = 0;
                        }
                        // Pack quantity, sterilization and kit flags are copied as returned,
                        // without the true-to-1 conversion used for the use flags above.
                        _data2["packquantity"] = m_modmdeq.RenlevikUDIcodeinfo.packQuantity;
                        _data2["usersterilizationyn"] = m_modmdeq.RenlevikUDIcodeinfo.userSterilizationYn;
                        _data2["kityn"] = m_modmdeq.RenlevikUDIcodeinfo.kitYn;
                        if (m_modmdeq.RenlevikUDIcodeinfo.rcperSalaryCd == null)
                        {
                            _data2["rcpersalarycode"] = string.Empty;
                        }
                        else
                        {
                            _data2["rcpersalarycode"] = m_modmdeq.RenlevikUDIcodeinfo.rcperSalaryCd;
                        }

                        // The reads use camel-case names such as "itemName" while the writes used
                        // lower case. A DataRow column lookup falls back to a case-insensitive
                        // match, so both refer to the same column.
                        this.labMdeqitemName.Content = _data2["itemName"];
                        this.labMdeqtypeName.Content = _data2["typeName"];
                        this.labMdeqentpname.Content = _data2["entpName"];
                        this.labMdeqcobtypename.Content = _data2["cobTypeName"];
                        this.labMdeqbrandName.Content = _data2["brandName"];
                        this.labMdeqpermitno.Content = _data2["permitNo"];
                        this.labMdeqmeaclassno.Content = _data2["meaClassNo"];
                        // Each flag label shows "사용" when the stored value's string is "1" and
                        // "미사용" otherwise, including the copied sterilization and kit values.
                        this.labMdeqgrade.Content = _data2["grade"] + " 등급";
                        if (_data2["useLotNo"].ToString().Equals("1"))
                        {
                            this.labMdequselotno.Content = "사용";
                        }
                        else
                        {
                            this.labMdequselotno.Content = "미사용";
                        }
                        if (_data2["useItemSeq"].ToString().Equals("1"))
                        {
                            this.labMdequseitemseq.Content = "사용";
                        }
                        else
                        {
                            this.labMdequseitemseq.Content = "미사용";
                        }
                        if (_data2["useManufYm"].ToString().Equals("1"))
                        {
                            this.labMdequsemanufym.Content = "사용";
                        }
                        else
                        {
                            this.labMdequsemanufym.Content = "미사용";
                        }
                        if (_data2["useTimeLimit"].ToString().Equals("1"))
                        {
                            this.labMdequsetimelimit.Content = "사용";
                        }
                        else
                        {
                            this.labMdequsetimelimit.Content = "미사용";
                        }
                        if (_data2["userSterilizationYn"].ToString().Equals("1"))
                        {
                            this.labMdequsersterilizationyn.Content = "사용";
                        }
                        else
                        {
                            this.labMdequsersterilizationyn.Content = "미사용";
                        }
                        if (_data2["kityn"].ToString().Equals("1"))
                        {
                            this.labMdeqkityn.Content = "사용";
                        }
                        else
                        {
                            this.labMdeqkityn.Content = "미사용";
                        }
                        this.labMdeqpackquantity.Content = _data2["packQuantity"];
                        this.labMdeqrcpersalarycode.Content = _data2["rcpersalarycode"];

                        // The reimbursement row, when found, overwrites the four price and
                        // start-date columns. When it is null, the row's existing values stay and
                        // are shown.
                        DataRow _data3 = m_modmdeq.ObtainRcperSalary(m_modmdeq.RenlevikUDIcodeinfo.rcperSalaryCd);
                        if (_data3 != null)
                        {
                            _data2["adtstadd"] = _data3["adtstadd"];
                            _data2["mxcprc"] = _data3["mxcprc"];
                            _data2["beforeadtstadd"] = _data3["beforeadtstadd"];
                            _data2["beforemxcprc"] = _data3["beforemxcprc"];
                        }
                        this.labRenlevikAdtStaDd.Content = _data2["adtstadd"];
                        this.labRenlevikMxCprc.Content = _data2["mxcprc"];
                        this.labRenlevikBeforeAdtStaDd.Content = _data2["beforeadtstadd"];
                        this.labRenlevikBeforeMxCprc.Content = _data2["beforemxcprc"];
                        // An eight-character value is taken as yyyyMMdd and shown with dashes, for
                        // example "12345678" becomes "1234-56-78". Any other length is shown as
                        // stored.
                        if (_data2["adtstadd"].ToString().Length == 8)
                        {
                            this.labRenlevikAdtStaDd.Content = _data2["adtstadd"].ToString().Substring(0,4) + "-" + _data2["adtstadd"].ToString().Substring(4, 2) + "-" + _data2["adtstadd"].ToString().Substring(6, 2);
                        }
                        if (_data2["beforeadtstadd"].ToString().Length == 8)
                        {
                            this.labRenlevikBeforeAdtStaDd.Content = _data2["beforeadtstadd"].ToString().Substring(0, 4) + "-" + _data2["beforeadtstadd"].ToString().Substring(4, 2) + "-" + _data2["beforeadtstadd"].ToString().Substring(6, 2);
                        }
                        // This is reached only after the product lookup succeeds. Failed or
                        // aborted lookups leave the flag at its previous value.
                        m_IsRenlevikChk = true;
                    }
                }
            }
        }
        #endregion
        #region 온라인주문 농가가격
        /// <summary>
        /// In the farm price mode, the online order sale price is mirrored into the main sale price
        /// on each change. Outside that mode the two fields are independent.
        /// </summary>
        private void txtSaleprice_Nongga_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (m_bNongga2020)
            {
                this.txtSaleprice.Text = this.txtSaleprice_Nongga.Text;
            }
        }
        /// <summary>
        /// The same mirroring applies to the buy price, controlled by the same m_bNongga2020 flag.
        /// </summary>
        private void txtBuyprice_Nongga_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (m_bNongga2020)
            {
                this.txtBuyprice.Text = this.txtBuyprice_Nongga.Text;
            }
        }
        #endregion

        #region 가격비교 관리
        //가격 비교 사이트 목록 로드
        private void LoadProductPriceCom()
        {
            // Loads the price comparison sites for the product Code, ordered by seq, concatenating
            // Code into the SQL text.
            string _strSql = "SELECT * FROM product_pricecom AS a";
            _strSql += " WHERE";            
            _strSql += " a.pcode = " + Code;
            _strSql += " ORDER BY a.seq";
            // The previous table is disposed before it is replaced, because the grid is rebound to
            // the new table just below.
            if (m_dtTable_Product_PriceCom != null)
            {
                m_dtTable_Product_PriceCom.Dispose();
            }

            m_dtTable_Product_PriceCom = GVar.Db.GetDataTable(_strSql, true, false);
            // The primary key on seq makes each row's seq unique within the table.
            // AddEmptyProductPriceComRow relies on this column when it picks the next value.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_PriceCom, new string[] { "seq" });
            this.dataGrid_pc.ItemsSource = m_dtTable_Product_PriceCom;
            // The trailing empty row is added after binding, so the grid always offers one blank
            // line for a new site.
            AddEmptyProductPriceComRow();
        }
        #endregion
        private void btnRepProd_Click(object sender, RoutedEventArgs e)
        {
            // Shows fixed help text with an example of a representative product and its size
            // options. The representative product exists only to group the options and is not sold
            // itself.
            MsgBox.ShowInformation("ex) 상품명 : 장화   규격 : 없음\n\n옵션상품   상품명 : 장화   규격 : 100mm\n              상품명 : 장화   규격 : 110mm\n              상품명 : 장화   규격 : 120mm\n\n위 구성 처럼 대표상품은 판매하지않고 상품 구성을 위해 생성합니다.\n대표상품은 천년3CS에서 상품검색창에 노출되지 않도록 추가 설정도 가능합니다.", "");
        }

        /// <summary>
        /// Appends a blank price comparison row with default values and the next seq number.
        /// </summary>
        private void AddEmptyProductPriceComRow()
        {
            int _nSeq = 0;

            // The next seq is the current maximum plus one. Over an empty table Max yields null,
            // which Convert.ToInt32 turns into 0, so the first row gets seq 1. With seqs 1, 2 and
            // 5 the new row gets 6.
            _nSeq = Convert.ToInt32(m_dtTable_Product_PriceCom.AsEnumerable().Max(row => row["seq"])) + 1;

            DataRow _iRow = m_dtTable_Product_PriceCom.NewRow();
            _iRow["sitename"] = "";
            _iRow["siteurl"] = "";
            _iRow["price"] = 0;
            // pcode is set to -1 here rather than to the product's Code. The blank row therefore
            // does not carry this product's code until something assigns it.
            _iRow["pcode"] = -1;           
            _iRow["seq"] = _nSeq;

            m_dtTable_Product_PriceCom.Rows.Add(_iRow);
        }
    }
}
