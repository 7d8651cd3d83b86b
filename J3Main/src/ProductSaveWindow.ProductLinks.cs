/*
 * Handles the product editor's extra barcodes, product images, the link to a second product, the
 * norm-group pickers and a few field handlers. The barcode dialog takes three slots per unit (box,
 * piece, bowl) from on-screen text boxes and slots 4 to 20 from m_s fields, and writes all of them
 * back only on OK. For images, ImageDownBrinelixYn first fills m_DownFileBrinelixName for a row,
 * and ImageDownHpfload then downloads that list into a per-code folder under
 * m_sLocalFilePathBrinelix. The product link follows a fixed order: LoadProdLink fills
 * m_dtTable_ProdLink, AssignData_LinkPcode writes into its first row, and DbUpdateProdLink or
 * DbInsertProdLink stores that row through m_dbObject_ProdLink.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Data;
using MjWpfForms;
using MjLib;

using ZXing;
using System.Drawing;

using MjWpfControls;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        #region [1.1] variable

        /// <summary>
        /// Writes marsa_prod_link rows for DbInsertProdLink and DbUpdateProdLink. It must be set
        /// before either of those runs, because both call it without a null check.
        /// </summary>
        private DbObject.MarsaProdLinkTable m_dbObject_ProdLink;

        #endregion

        #region [1.2] property

        #endregion

        #region [1.3] private value

        /// <summary>
        /// Slots 1 to 3 of each unit come from this window's text boxes, while slots 4 to 20 exist
        /// only in the m_s fields, so both sources are copied into the dialog. Nothing is written
        /// back unless ShowDialog returns true, so Cancel or closing the dialog leaves every
        /// barcode as it was.
        /// </summary>
        private void ProductPopUpBarcode_Allalor()
        {
            ProductPopUpBarcodeAllalorWindow dlg = new ProductPopUpBarcodeAllalorWindow();

            dlg.txtSBox_bcode1.Text = txtBox_bcode1.Text;
            dlg.txtSBox_bcode2.Text = txtBox_bcode2.Text;
            dlg.txtSBox_bcode3.Text = txtBox_bcode3.Text;

            dlg.txtSPce_bcode1.Text = txtPce_bcode1.Text;
            dlg.txtSPce_bcode2.Text = txtPce_bcode2.Text;
            dlg.txtSPce_bcode3.Text = txtPce_bcode3.Text;

            dlg.txtSBowl_bcode1.Text = txtBowl_bcode1.Text;
            dlg.txtSBowl_bcode2.Text = txtBowl_bcode2.Text;
            dlg.txtSBowl_bcode3.Text = txtBowl_bcode3.Text;
            /////////////////////////////////////////////////
            dlg.txtSPce_bcode4.Text = m_sPce_bcode4;
            dlg.txtSPce_bcode5.Text = m_sPce_bcode5;
            dlg.txtSPce_bcode6.Text = m_sPce_bcode6;
            dlg.txtSPce_bcode7.Text = m_sPce_bcode7;
            dlg.txtSPce_bcode8.Text = m_sPce_bcode8;
            dlg.txtSPce_bcode9.Text = m_sPce_bcode9;
            dlg.txtSPce_bcode10.Text = m_sPce_bcode10;
            dlg.txtSPce_bcode11.Text = m_sPce_bcode11;
            dlg.txtSPce_bcode12.Text = m_sPce_bcode12;
            dlg.txtSPce_bcode13.Text = m_sPce_bcode13;
            dlg.txtSPce_bcode14.Text = m_sPce_bcode14;
            dlg.txtSPce_bcode15.Text = m_sPce_bcode15;
            dlg.txtSPce_bcode16.Text = m_sPce_bcode16;
            dlg.txtSPce_bcode17.Text = m_sPce_bcode17;
            dlg.txtSPce_bcode18.Text = m_sPce_bcode18;
            dlg.txtSPce_bcode19.Text = m_sPce_bcode19;
            dlg.txtSPce_bcode20.Text = m_sPce_bcode20;

            dlg.txtSBox_bcode4.Text = m_sBox_bcode4;
            dlg.txtSBox_bcode5.Text = m_sBox_bcode5;
            dlg.txtSBox_bcode6.Text = m_sBox_bcode6;
            dlg.txtSBox_bcode7.Text = m_sBox_bcode7;
            dlg.txtSBox_bcode8.Text = m_sBox_bcode8;
            dlg.txtSBox_bcode9.Text = m_sBox_bcode9;
            dlg.txtSBox_bcode10.Text = m_sBox_bcode10;
            dlg.txtSBox_bcode11.Text = m_sBox_bcode11;
            dlg.txtSBox_bcode12.Text = m_sBox_bcode12;
            dlg.txtSBox_bcode13.Text = m_sBox_bcode13;
            dlg.txtSBox_bcode14.Text = m_sBox_bcode14;
            dlg.txtSBox_bcode15.Text = m_sBox_bcode15;
            dlg.txtSBox_bcode16.Text = m_sBox_bcode16;
            dlg.txtSBox_bcode17.Text = m_sBox_bcode17;
            dlg.txtSBox_bcode18.Text = m_sBox_bcode18;
            dlg.txtSBox_bcode19.Text = m_sBox_bcode19;
            dlg.txtSBox_bcode20.Text = m_sBox_bcode20;

            dlg.txtSBowl_bcode4.Text = m_sBowl_bcode4;
            dlg.txtSBowl_bcode5.Text = m_sBowl_bcode5;
            dlg.txtSBowl_bcode6.Text = m_sBowl_bcode6;
            dlg.txtSBowl_bcode7.Text = m_sBowl_bcode7;
            dlg.txtSBowl_bcode8.Text = m_sBowl_bcode8;
            dlg.txtSBowl_bcode9.Text = m_sBowl_bcode9;
            dlg.txtSBowl_bcode10.Text = m_sBowl_bcode10;
            dlg.txtSBowl_bcode11.Text = m_sBowl_bcode11;
            dlg.txtSBowl_bcode12.Text = m_sBowl_bcode12;
            dlg.txtSBowl_bcode13.Text = m_sBowl_bcode13;
            dlg.txtSBowl_bcode14.Text = m_sBowl_bcode14;
            dlg.txtSBowl_bcode15.Text = m_sBowl_bcode15;
            dlg.txtSBowl_bcode16.Text = m_sBowl_bcode16;
            dlg.txtSBowl_bcode17.Text = m_sBowl_bcode17;
            dlg.txtSBowl_bcode18.Text = m_sBowl_bcode18;
            dlg.txtSBowl_bcode19.Text = m_sBowl_bcode19;
            dlg.txtSBowl_bcode20.Text = m_sBowl_bcode20;

            // The dialog is owned by this window's own owner rather than by this window, so both
            // windows sit under the same parent.
            dlg.Owner = this.Owner;

            bool? result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool, so the test is against true; both null and false
            // count as cancelled.
            if (result == true)
            {
                // On OK, every slot is overwritten with the dialog's result, including slots the
                // user left untouched. Slots 1 to 3 go back to the text boxes and slots 4 to 20 go
                // back to the m_s fields.
                txtBox_bcode1.Text = dlg.ResultBox_bcode1;
                txtBox_bcode2.Text = dlg.ResultBox_bcode2;
                txtBox_bcode3.Text = dlg.ResultBox_bcode3;

                txtPce_bcode1.Text = dlg.ResultPce_bcode1;
                txtPce_bcode2.Text = dlg.ResultPce_bcode2;
                txtPce_bcode3.Text = dlg.ResultPce_bcode3;

                txtBowl_bcode1.Text = dlg.Result_Bowl_bcode1;
                txtBowl_bcode2.Text = dlg.Result_Bowl_bcode2;
                txtBowl_bcode3.Text = dlg.Result_Bowl_bcode3;

                m_sPce_bcode4 = dlg.ResultPce_bcode4;
                m_sPce_bcode5 = dlg.ResultPce_bcode5;
                m_sPce_bcode6 = dlg.ResultPce_bcode6;
                m_sPce_bcode7 = dlg.ResultPce_bcode7;
                m_sPce_bcode8 = dlg.ResultPce_bcode8;
                m_sPce_bcode9 = dlg.ResultPce_bcode9;
                m_sPce_bcode10 = dlg.ResultPce_bcode10;
                m_sPce_bcode11 = dlg.ResultPce_bcode11;
                m_sPce_bcode12 = dlg.ResultPce_bcode12;
                m_sPce_bcode13 = dlg.ResultPce_bcode13;
                m_sPce_bcode14 = dlg.ResultPce_bcode14;
                m_sPce_bcode15 = dlg.ResultPce_bcode15;
                m_sPce_bcode16 = dlg.ResultPce_bcode16;
                m_sPce_bcode17 = dlg.ResultPce_bcode17;
                m_sPce_bcode18 = dlg.ResultPce_bcode18;
                m_sPce_bcode19 = dlg.ResultPce_bcode19;
                m_sPce_bcode20 = dlg.ResultPce_bcode20;

                m_sBox_bcode4 = dlg.ResultBox_bcode4;
                m_sBox_bcode5 = dlg.ResultBox_bcode5;
                m_sBox_bcode6 = dlg.ResultBox_bcode6;
                m_sBox_bcode7 = dlg.ResultBox_bcode7;
                m_sBox_bcode8 = dlg.ResultBox_bcode8;
                m_sBox_bcode9 = dlg.ResultBox_bcode9;
                m_sBox_bcode10 = dlg.ResultBox_bcode10;
                m_sBox_bcode11 = dlg.ResultBox_bcode11;
                m_sBox_bcode12 = dlg.ResultBox_bcode12;
                m_sBox_bcode13 = dlg.ResultBox_bcode13;
                m_sBox_bcode14 = dlg.ResultBox_bcode14;
                m_sBox_bcode15 = dlg.ResultBox_bcode15;
                m_sBox_bcode16 = dlg.ResultBox_bcode16;
                m_sBox_bcode17 = dlg.ResultBox_bcode17;
                m_sBox_bcode18 = dlg.ResultBox_bcode18;
                m_sBox_bcode19 = dlg.ResultBox_bcode19;
                m_sBox_bcode20 = dlg.ResultBox_bcode20;

                m_sBowl_bcode4 = dlg.Result_Bowl_bcode4;
                m_sBowl_bcode5 = dlg.Result_Bowl_bcode5;
                m_sBowl_bcode6 = dlg.Result_Bowl_bcode6;
                m_sBowl_bcode7 = dlg.Result_Bowl_bcode7;
                m_sBowl_bcode8 = dlg.Result_Bowl_bcode8;
                m_sBowl_bcode9 = dlg.Result_Bowl_bcode9;
                m_sBowl_bcode10 = dlg.Result_Bowl_bcode10;
                m_sBowl_bcode11 = dlg.Result_Bowl_bcode11;
                m_sBowl_bcode12 = dlg.Result_Bowl_bcode12;
                m_sBowl_bcode13 = dlg.Result_Bowl_bcode13;
                m_sBowl_bcode14 = dlg.Result_Bowl_bcode14;
                m_sBowl_bcode15 = dlg.Result_Bowl_bcode15;
                m_sBowl_bcode16 = dlg.Result_Bowl_bcode16;
                m_sBowl_bcode17 = dlg.Result_Bowl_bcode17;
                m_sBowl_bcode18 = dlg.Result_Bowl_bcode18;
                m_sBowl_bcode19 = dlg.Result_Bowl_bcode19;
                m_sBowl_bcode20 = dlg.Result_Bowl_bcode20;
            }
        }

        #endregion

        private void btnMultiKeyword_Click(object sender, RoutedEventArgs e)
        {
            // Explains that the multi-keyword field takes a comma-separated list and gives an
            // example.
            MsgBox.ShowInformation("다중키워드를 통한 검색란입니다. 콤마(,)로 구분해주세요. ex) 참돔,가자미,붕어", GMod.GetApplicationProductName());
        }

        private void cmbBrinelixMiscMast_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Shows a product image, trying first the path the image URI resolves to and then the
        /// per-product cache folder under m_sLocalFilePathBrinelix. The Tag always gets the raw stored
        /// value, even when no file is found, so callers can still read which image belongs to the
        /// control.
        /// </summary>
        private void Image_Fresh_Brinelix(System.Windows.Controls.Image _img, string _data, string _code)
        {
            // 원격 파일명 얻기 
            string sFileName = _data.Substring(_data.LastIndexOf('/') + 1, (_data.Length - _data.LastIndexOf('/') - 1));
            // Local File Name
            string sLocalFileName = m_sLocalFilePathBrinelix + "\\" + _code + "\\" + sFileName;

            // 원격 파일명
            Uri uriImage = new Uri(DbObject.ProductTable.GetImageUri(_data));

            // The URI path is tried first, and its BitmapImage is built straight from the URI. The
            // cache file is tried only when that path is missing. The file name is the text after
            // the last '/': for example, "a/b/p.jpg" gives "p.jpg", and a value with no '/' is
            // kept whole because LastIndexOf returns -1.
            if (System.IO.File.Exists(uriImage.LocalPath.ToString()) == true)
            {
                BitmapImage bmp = new BitmapImage(uriImage);
                _img.Source = bmp;
                _img.Tag = _data;
                return;
            }

            _img.Tag = _data;

            // The fallback is m_sLocalFilePathBrinelix\_code\fileName. For example, code "17" and
            // "a/p.jpg" look for ...\17\p.jpg, the same place ImageDownBrinelixYn checks before
            // queuing a download.
            if (System.IO.File.Exists(sLocalFileName) == true)
            {
                BitmapImage bmp = ModProdImage.BitmapFromUri(new Uri(sLocalFileName));
                _img.Source = bmp;
                _img.Tag = _data;
                return;
            }

            // When neither file exists, Source is not touched, so any image the control already
            // showed stays on screen.
            _img.Tag = _data;
        }

        /// <summary>
        /// Fills m_DownFileBrinelixName[0..5] from columns pic1 to pic6 and returns true when at least
        /// one image must be downloaded. The array must already hold at least six slots, or the
        /// index writes throw.
        /// </summary>
        private bool ImageDownBrinelixYn(DataRow _nRow)
        {
            // Becomes true as soon as any of the six slots receives a name to download, and stays
            // true.
            bool bsw = false;
            string sFileName = string.Empty;
            string sFile2Name = string.Empty;
            string scode = string.Empty;

            // DBNull converts to "" through ToString, so a null pic column takes the same path as
            // an empty one.
            scode = _nRow["code"].ToString();

            // The per-code folder is created even when nothing ends up queued, so later writes
            // into it have a directory.
            MjLib.FileDir.CreateDirectoryIfNotExist(m_sLocalFilePathBrinelix + "\\" + scode);

            // Each picture column leaves its slot empty in three cases: the column is empty, the
            // file at the URI's local path exists, or the cached copy under the code folder
            // exists. Only when all three fail does the slot hold the raw stored value. For
            // example, "x/y/p.jpg" with code 17 is queued unless ...\17\p.jpg is present.
            if (_nRow["pic1"].ToString() != "")
            {

                Uri uriImage = new Uri(DbObject.ProductTable.GetImageUri(_nRow["pic1"].ToString()));
                if (System.IO.File.Exists(uriImage.LocalPath.ToString()) == true)
                {
                    m_DownFileBrinelixName[0] = "";
                }
                else
                {
                    sFileName = _nRow["pic1"].ToString();
                    // Keeps only the text after the last '/', so the cache lookup uses the bare
                    // file name while the queue keeps the full stored value.
                    sFile2Name = sFileName.Substring(sFileName.LastIndexOf('/') + 1, (sFileName.Length - sFileName.LastIndexOf('/') - 1));

                    //파일 존재유무 체크 후 다운로드
                    if (System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + scode + "\\" + sFile2Name) == false)
                    {
                        m_DownFileBrinelixName[0] = sFileName;
                        bsw = true;
                    }
                    else
                    {
                        m_DownFileBrinelixName[0] = "";
                    }
                }
            }
            else
            {
                m_DownFileBrinelixName[0] = "";
            }

            // Same three-way test as pic1, written to slot 1.
            if (_nRow["pic2"].ToString() != "")
            {

                Uri uriImage = new Uri(DbObject.ProductTable.GetImageUri(_nRow["pic2"].ToString()));
                if (System.IO.File.Exists(uriImage.LocalPath.ToString()) == true)
                {
                    m_DownFileBrinelixName[1] = "";
                }
                else
                {
                    sFileName = _nRow["pic2"].ToString();
                    sFile2Name = sFileName.Substring(sFileName.LastIndexOf('/') + 1, (sFileName.Length - sFileName.LastIndexOf('/') - 1));

                    //파일 존재유무 체크 후 다운로드
                    if (System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + scode + "\\" + sFile2Name) == false)
                    {
                        m_DownFileBrinelixName[1] = sFileName;
                        bsw = true;
                    }
                    else
                    {
                        m_DownFileBrinelixName[1] = "";
                    }
                }
            }
            else
            {
                m_DownFileBrinelixName[1] = "";
            }

            // Same test for pic3, written to slot 2.
            if (_nRow["pic3"].ToString() != "")
            {

                Uri uriImage = new Uri(DbObject.ProductTable.GetImageUri(_nRow["pic3"].ToString()));
                if (System.IO.File.Exists(uriImage.LocalPath.ToString()) == true)
                {
                    m_DownFileBrinelixName[2] = "";
                }
                else
                {
                    sFileName = _nRow["pic3"].ToString();
                    sFile2Name = sFileName.Substring(sFileName.LastIndexOf('/') + 1, (sFileName.Length - sFileName.LastIndexOf('/') - 1));

                    //파일 존재유무 체크 후 다운로드
                    if (System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + scode + "\\" + sFile2Name) == false)
                    {
                        m_DownFileBrinelixName[2] = sFileName;
                        bsw = true;
                    }
                    else
                    {
                        m_DownFileBrinelixName[2] = "";
                    }
                }
            }
            else
            {
                m_DownFileBrinelixName[2] = "";
            }

            // Same test for pic4, written to slot 3.
            if (_nRow["pic4"].ToString() != "")
            {

                Uri uriImage = new Uri(DbObject.ProductTable.GetImageUri(_nRow["pic4"].ToString()));
                if (System.IO.File.Exists(uriImage.LocalPath.ToString()) == true)
                {
                    m_DownFileBrinelixName[3] = "";
                }
                else
                {
                    sFileName = _nRow["pic4"].ToString();
                    sFile2Name = sFileName.Substring(sFileName.LastIndexOf('/') + 1, (sFileName.Length - sFileName.LastIndexOf('/') - 1));

                    //파일 존재유무 체크 후 다운로드
                    if (System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + scode + "\\" + sFile2Name) == false)
                    {
                        m_DownFileBrinelixName[3] = sFileName;
                        bsw = true;
                    }
                    else
                    {
                        m_DownFileBrinelixName[3] = "";
                    }
                }
            }
            else
            {
                m_DownFileBrinelixName[3] = "";
            }

            // Same test for pic5, written to slot 4.
            if (_nRow["pic5"].ToString() != "")
            {

                Uri uriImage = new Uri(DbObject.ProductTable.GetImageUri(_nRow["pic5"].ToString()));
                if (System.IO.File.Exists(uriImage.LocalPath.ToString()) == true)
                {
                    m_DownFileBrinelixName[4] = "";
                }
                else
                {
                    sFileName = _nRow["pic5"].ToString();
                    sFile2Name = sFileName.Substring(sFileName.LastIndexOf('/') + 1, (sFileName.Length - sFileName.LastIndexOf('/') - 1));

                    //파일 존재유무 체크 후 다운로드
                    if (System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + scode + "\\" + sFile2Name) == false)
                    {
                        m_DownFileBrinelixName[4] = sFileName;
                        bsw = true;
                    }
                    else
                    {
                        m_DownFileBrinelixName[4] = "";
                    }
                }
            }
            else
            {
                m_DownFileBrinelixName[4] = "";
            }

            // Same test for pic6, written to slot 5, the last slot this method fills.
            if (_nRow["pic6"].ToString() != "")
            {

                Uri uriImage = new Uri(DbObject.ProductTable.GetImageUri(_nRow["pic6"].ToString()));
                if (System.IO.File.Exists(uriImage.LocalPath.ToString()) == true)
                {
                    m_DownFileBrinelixName[5] = "";
                }
                else
                {
                    sFileName = _nRow["pic6"].ToString();
                    sFile2Name = sFileName.Substring(sFileName.LastIndexOf('/') + 1, (sFileName.Length - sFileName.LastIndexOf('/') - 1));

                    //파일 존재유무 체크 후 다운로드
                    if (System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + scode + "\\" + sFile2Name) == false)
                    {
                        m_DownFileBrinelixName[5] = sFileName;
                        bsw = true;
                    }
                    else
                    {
                        m_DownFileBrinelixName[5] = "";
                    }
                }
            }
            else
            {
                m_DownFileBrinelixName[5] = "";
            }

            // False means every slot is empty, so a caller can skip the download step.
            return bsw;
        }

        private void ImageDownHpfload(System.Data.DataRow _nRow)
        {
            string scode = _nRow["code"].ToString();
            string swork = string.Empty;
            int ncntwork = -1;

            // m_DownFileBrinelixName must already be filled by ImageDownBrinelixYn for the same row, since
            // the download list and the scode folder both come from that pass.
            for (int i = 0; i < m_DownFileBrinelixName.Length; i++)
            {
                // Empty slots are skipped, so only queued names count. The first queued name, cut
                // to the text after its last '/', is put in brackets for the wait message.
                if (m_DownFileBrinelixName[i] != "")
                {
                    if (swork == "")
                    {
                        swork = "[" + m_DownFileBrinelixName[i].Substring(m_DownFileBrinelixName[i].LastIndexOf('/') + 1, (m_DownFileBrinelixName[i].Length - m_DownFileBrinelixName[i].LastIndexOf('/') - 1)) + "]";
                    }
                    // The counter starts at -1, so it ends one below the number of queued slots.
                    // One queued file gives 0, which selects Str05967; three queued files give 2,
                    // which is formatted into Str05968.
                    ncntwork++;
                }
            }

            if (ncntwork > 0)
            {
                swork += string.Format(Properties.Resources.Str05968, ncntwork.ToString());
            }
            else
            {
                swork += Properties.Resources.Str05967;
            }

            // The wait dialog is created before the download starts, so the message built above is
            // shown while files are fetched.
            WaitDialog dlg = new WaitDialog(this, swork);

            ///서버에 있는 파일 다운로드

            ModBrinelixProc.FileDownload(m_DownFileBrinelixName, scode);

            // The dialog is closed once FileDownload returns. FileDownload receives the whole
            // array, empty slots included, together with the row's code.
            if (dlg != null)
            {
                dlg.Close();
                dlg = null;
            }
        }

        private void txtOrderStart_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only text of exactly four characters is reformatted: "0930" becomes "09:30". Text
            // such as "930" or an already formatted "09:30" is left alone, and the characters are
            // not checked to be digits.
            if (txtOrderStart.Text.Length == 4)
            {
                txtOrderStart.Text = txtOrderStart.Text.Substring(0, 2) + ":" + txtOrderStart.Text.Substring(2, 2);
            }
        }

        private void txtOrderEnd_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtOrderEnd.Text.Length == 4)
            {
                // Same four-character rule as the start time: "1800" becomes "18:00".
                txtOrderEnd.Text = txtOrderEnd.Text.Substring(0, 2) + ":" + txtOrderEnd.Text.Substring(2, 2);
            }
        }

        private void SetOnlineProd()
        {
            // Loads the box and bowl editor dialog with this window's code, prices and tables.
            ProductBoxSaveWindow dlg = new ProductBoxSaveWindow();
            dlg.Owner = this.Owner;
            dlg.Code = Code;
            // A price box that is empty or holds non-numeric text is passed to the dialog as 0.
            double dBuyPrice, dSalePrice;
            double.TryParse(txtBuyprice.Text, out dBuyPrice);
            double.TryParse(txtSaleprice.Text, out dSalePrice);
            dlg.m_dBuyPrice = dBuyPrice;
            dlg.m_dSalePrice = dSalePrice;
            // The dialog gets this window's DataTable references, not copies, so changes it makes
            // to those rows are visible here.
            dlg.m_dtTable_ProductBoru = m_dtTable_Boru;
            dlg.m_dtTable_ProductBox = m_dtTable_Box;
            dlg.m_dtTable_Product_Loadplace = m_dtTable_Product_Loadplace;
            dlg.m_dtTable_Product_Loadplace_Bowl = m_dtTable_Boru_LoadPlace;
            dlg.m_dtTable_Product_Loadplace_Box = m_dtTable_Box_LoadPlace;
            dlg.dtBeforeBoru = dtBeforeBoru;
            dlg.dtBeforeBox = dtBeforeBox;

            // In copy mode the dialog is told to copy as well, and the current Code is passed as
            // the source.
            if (m_saveMode == SaveMode.COPY)
            {
                dlg.m_saveMode = SaveMode.COPY;
                dlg.CopyCode = Code;
            }

            // When this window has no bowl table yet, the dialog loads one from the database by
            // Code. A successful load is kept here, so the next call passes that table in instead
            // of loading again.
            if (m_dtTable_Boru == null)
            {
                if (dlg.LoadDataTable_Boru(Code) == true)
                    m_dtTable_Boru = dlg.m_dtTable_ProductBoru;
            }

            // Same lazy load for the box table.
            if (m_dtTable_Box == null)
            {
                if (dlg.LoadDataTable_Box(Code) == true)
                    m_dtTable_Box = dlg.m_dtTable_ProductBox;
            }
        }

        private void btnMarsaProdPart_Click(object sender, RoutedEventArgs e)
        {
            MarsaProdPartManageWindow dlg = new MarsaProdPartManageWindow();
            dlg.Owner = this;

            // The part-management window is owned by this window, and it must return true before
            // the combo is refreshed.
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                // Refills the part combo so that added or changed parts appear, and passes the
                // current SelectedValue to keep the selection.
                J3Main.Modules.FillComboBoxUtil.Fill(cmbMarsaProdPart, J3Main.DbObject.BramezaProdPartMTable.GetFillComboBoxData(),
                    J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, cmbMarsaProdPart.SelectedValue);
            }
        }

        private void fbLinkPcode_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                // A product may not link to itself. While Code is "-1" this check is skipped, so
                // only a loaded code is compared against the chosen one.
                if (Code != "-1" && Code == fbLinkPcode.Code)
                {
                    fbLinkPcode.SetTextCode(string.Empty, string.Empty);
                    MjLib.MsgBox.ShowInformation("같은 상품으로 연결 할 수 없습니다.\n다른 상품을 선택해주세요.", "");
                }
                else if (!IsValidProdLink(fbLinkPcode.Code))
                {
                    fbLinkPcode.SetTextCode(string.Empty, string.Empty);
                    MjLib.MsgBox.ShowInformation("해당 상품은 이미 연결된 상품이 있습니다.\n다른 상품을 선택해주세요.", "");
                }

                // The change flag is set after any successful find, including one that was
                // rejected and cleared above, so an emptied link also counts as a change.
                m_IsProdLinkChanged = true;
            }
        }

        private void LoadProdLink(string pcode_a)
        {
            // An empty code and non-numeric text both become -1. The query text then contains only
            // the parsed number, not the raw string.
            if (string.IsNullOrEmpty(pcode_a))
            {
                pcode_a = "-1";
            }

            long nPcodeA;
            if (!long.TryParse(pcode_a, out nPcodeA))
            {
                nPcodeA = -1;
            }

            // pcode_b_back keeps the pcode_b value as loaded, so DbUpdateProdLink can tell what is
            // stored in the database after pcode_b is edited. Because of the inner joins, a link
            // whose product code has no product_m row is not returned.
            string query = "SELECT mpl.*, p1.name AS pname_a, p2.name AS pname_b, mpl.pcode_b AS pcode_b_back";
            query += " FROM marsa_prod_link AS mpl";
            query += " INNER JOIN product_m AS p1 ON mpl.pcode_a = p1.code";
            query += " INNER JOIN product_m AS p2 ON mpl.pcode_b = p2.code";
            query += " WHERE mpl.pcode_a = " + nPcodeA.ToString();

            // The previous table is disposed before it is replaced, so a reload does not keep the
            // old table alive.
            if (m_dtTable_ProdLink != null)
            {
                m_dtTable_ProdLink.Dispose();
            }
            m_dtTable_ProdLink = null;
            m_dtTable_ProdLink = GVar.Db.GetDataTable(query, true, false);
        }

        private bool IsValidProdLink(string pcode_b)
        {
            // An empty target means no link is wanted, so it is accepted. Non-numeric text is
            // refused.
            if (string.IsNullOrEmpty(pcode_b))
            {
                return true;
            }

            long nPcodeB;
            if (!long.TryParse(pcode_b, out nPcodeB))
            {
                return false;
            }

            string query = "SELECT pcode_a FROM marsa_prod_link";
            query += " WHERE pcode_b = " + nPcodeB.ToString();

            // Valid only when no row already uses this product as pcode_b, so each product can be
            // the target of at most one link.
            return (GVar.Db.GetDataRow(query) == null);
        }

        private bool DbInsertProdLink(DataRow _row)
        {
            // An empty pcode_b stores nothing and still reports success, so saving a product
            // without a link does not fail.
            if (string.IsNullOrEmpty(_row["pcode_b"].ToString()))
            {
                return true;
            }

            if (m_dbObject_ProdLink.InsertRow(_row, false) == false)
            {
                return false;
            }

            return true;
        }

        private bool DbUpdateProdLink(DataRow _row)
        {
            string pcode_b = _row["pcode_b"].ToString();
            string pcode_b_back = _row["pcode_b_back"].ToString();

            // The branches are chosen by comparing the edited pcode_b with the loaded
            // pcode_b_back. If the link was cleared, the old pair (pcode_a, pcode_b_back) is
            // deleted. If the link is new, the row is inserted. In every other case, including
            // both values empty, the row is updated using the old pcode_b as its key.
            if (string.IsNullOrEmpty(pcode_b) && !string.IsNullOrEmpty(pcode_b_back))
            {
                if (pcode_b != pcode_b_back)
                {
                    // The delete result is not checked, so this branch always returns true.
                    m_dbObject_ProdLink.DeleteRow(_row["pcode_a"].ToString(), _row["pcode_b_back"].ToString(), false);
                }
            }
            else if (!string.IsNullOrEmpty(pcode_b) && string.IsNullOrEmpty(pcode_b_back))
            {
                return DbInsertProdLink(_row);
            }
            else
            {
                // Uses the old target as the key, so changing the link from 5 to 8 updates the row
                // stored with pcode_b 5.
                if (m_dbObject_ProdLink.UpdateRow_New(_row, GMod.ConvertToInt(pcode_b_back), false) == false)
                {
                    return false;
                }
            }

            return true;
        }

        private void AssignData_LinkPcode()
        {
            DataRow dr;
            // m_dtTable_ProdLink must already be loaded by LoadProdLink. When it has no row, a new
            // one is added, whose pcode_b_back is DBNull and so sends DbUpdateProdLink down the
            // insert branch.
            if (m_dtTable_ProdLink.Rows.Count == 0)
            {
                dr = m_dtTable_ProdLink.NewRow();
                m_dtTable_ProdLink.Rows.Add(dr);
            }
            else
            {
                dr = m_dtTable_ProdLink.Rows[0];
            }

            dr["pcode_a"] = GMod.ConvertToInt(Code);
            if (fbLinkPcode.Code == "")
            {
                // DBNull converts to "" through ToString, which DbInsertProdLink and
                // DbUpdateProdLink treat as no link.
                dr["pcode_b"] = DBNull.Value;
            }
            else
            {
                dr["pcode_b"] = GMod.ConvertToInt(fbLinkPcode.Code);
            }
        }

        private void chkUseNormGroupAdd_Click(object sender, RoutedEventArgs e)
        {
            bool enable = false;
            // A null (indeterminate) IsChecked counts as off.
            if (chkUseNormGroupAdd.IsChecked == true)
            {
                enable = true;
            }
            chkProductNameAddNorm.IsEnabled = enable;
            cmbNormGroup1.IsEnabled = enable;
            cmbNormGroup2.IsEnabled = enable;
            cmbNormGroup3.IsEnabled = enable;
            cmbNormGroupItem1.IsEnabled = enable;
            cmbNormGroupItem2.IsEnabled = enable;
            cmbNormGroupItem3.IsEnabled = enable;

            if (enable)
            {
                // Setting IsChecked does not raise Click, so the event is raised by hand to run
                // chkCode1Auto's handler as if the user had clicked it. Unchecking this box leaves
                // chkCode1Auto as it is.
                if (chkCode1Auto.IsChecked == false)
                {
                    chkCode1Auto.IsChecked = true;
                    chkCode1Auto.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
        }

        private void InitNormGroupComboBox()
        {
            // Each of the three group combos gets its own query result, with an UNKNOWN top item
            // and no value preselected.
            J3Main.Modules.FillComboBoxUtil.Fill(cmbNormGroup1, J3Main.DbObject.NormGroupTable.GetFillComboBoxdata(),
                J3Main.Modules.FillComboBoxUtil.TopItemType.UNKNOWN, null);
            J3Main.Modules.FillComboBoxUtil.Fill(cmbNormGroup2, J3Main.DbObject.NormGroupTable.GetFillComboBoxdata(),
                J3Main.Modules.FillComboBoxUtil.TopItemType.UNKNOWN, null);
            J3Main.Modules.FillComboBoxUtil.Fill(cmbNormGroup3, J3Main.DbObject.NormGroupTable.GetFillComboBoxdata(),
                J3Main.Modules.FillComboBoxUtil.TopItemType.UNKNOWN, null);
        }

        private void InitNormGroupItem(DevExpress.Xpf.Editors.ComboBoxEdit _cmbItem, int _ngcode)
        {
            // Fills an item combo with the items of group _ngcode, replacing the previous list.
            J3Main.Modules.FillComboBoxUtil.Fill(_cmbItem, J3Main.DbObject.NormGroupItemTable.GetFillComboBoxdata(_ngcode), null);
        }

        private void cmbNormGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox cmbNormGroup = sender as System.Windows.Controls.ComboBox;
            // The Tag (1 to 3) picks which item combo to refill from the chosen group. Any other
            // Tag value does nothing.
            int cmbNo = GMod.ConvertToInt(cmbNormGroup.Tag);
            int ngcode = GMod.ConvertToInt(cmbNormGroup.SelectedValue);

            switch (cmbNo)
            {
                case 1:
                    InitNormGroupItem(cmbNormGroupItem1, ngcode);
                    break;

                case 2:
                    InitNormGroupItem(cmbNormGroupItem2, ngcode);
                    break;

                case 3:
                    InitNormGroupItem(cmbNormGroupItem3, ngcode);
                    break;

                default:
                    break;
            }
        }
    }
}
