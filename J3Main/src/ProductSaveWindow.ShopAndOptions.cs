/*
 * Shows, downloads and saves the images, shop settings and set components of the product being
 * edited in this window. Image_Fresh_Web shows one picture from the resolved image path or the
 * local cache. ImageDownYn fills m_DownFileName with the pictures found in neither place, and
 * ImageDownload turns that array into a wait message and hands it to ModProdImage.Download, so
 * ImageDownYn must run first. LoadShopTable reads the product_s row, RefreshDataShop copies it to
 * the controls or creates a new row, and AssignData_Shop writes the controls back into that same
 * row 0. LoadProductOpTable, the grid handlers and DbSaveOp share m_dtTable_Product_Op, whose last
 * row is a placeholder with pcode -1 used for typing new components.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Data;

using MjWpfForms;
using MjWpfControls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using DevExpress.Xpf.Grid;

namespace J3Main {
    /// <summary>
    /// ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : System.Windows.Window
    {
        #region Image Download
        /// <summary>
        /// 
        /// </summary>
        /// <param name="_img"></param>
        /// <param name="_data"></param>
        /// <param name="_code"></param>
        private void Image_Fresh_Web(System.Windows.Controls.Image _img, string _data, string _code)
        {
            // Takes the text after the last '/', for example "img/12/a.jpg" gives "a.jpg"; with no
            // '/', LastIndexOf returns -1 and the whole string is kept.
            string sFileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);
            string sLocalFile = m_sLocalFilePath + "\\" + _code + "\\" + sFileName;
            // The path resolved by ProductTable.GetImageUri is tried first; the per-product cache
            // folder m_sLocalFilePath\code\file is tried only when that file does not exist.
            Uri imageUri = new Uri(ProductTable.GetImageUri(_data), UriKind.Absolute);
            if (System.IO.File.Exists(imageUri.LocalPath.ToString()))
            {
                BitmapImage bitmap = new BitmapImage(imageUri);
                _img.Source = bitmap;
                _img.Tag = _data;
            }
            else
            {
                // Tag holds the raw picture value in every branch, even when no bitmap could be
                // shown.
                _img.Tag = _data;
                //로컬에 이미지 있는지 체크
                if (System.IO.File.Exists(sLocalFile))
                {
                    BitmapImage bitmap = ModProdImage.BitmapFromUri(new Uri(sLocalFile));
                    _img.Source = bitmap;
                    _img.Tag = _data;
                }
                else
                {
                    // Neither file exists, so Source keeps whatever image the control showed
                    // before.
                    _img.Tag = _data;
                }
            }
        }

        /// <summary>
        /// 이미지 다운로드 체크
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool ImageDownYn(DataRow _nRow)
        {
            // Checks the six picture columns pic1 to pic6 the same way and writes slots 0 to 5 of
            // m_DownFileName, so that array must have at least six slots. A slot gets the web path
            // only when the value is non-empty and the file exists neither at the resolved path
            // nor in the cache folder; otherwise it is set to "". The result is true when at least
            // one slot needs a download.
            bool IsResult = false;
            string strWebFile = string.Empty;
            string strFileName = string.Empty;
            string imagePath = string.Empty;
            string sCode = _nRow["code"].ToString();

            #region 기본상품 이미지 다운
            // An empty pic1 clears slot 0, so a stale path from an earlier row is never downloaded
            // again.
            if (_nRow["pic1"].ToString() != "")
            {
                Uri imageUri = new Uri(ProductTable.GetImageUri(_nRow["pic1"].ToString()), UriKind.Absolute);

                if (System.IO.File.Exists(imageUri.LocalPath.ToString()))
                {
                    m_DownFileName[0] = "";
                }
                else
                {
                    strWebFile = _nRow["pic1"].ToString();
                    strFileName = strWebFile.Substring(strWebFile.LastIndexOf('/') + 1, strWebFile.Length - strWebFile.LastIndexOf('/') - 1);
                    // Same cache path that Image_Fresh_Web reads, so a file downloaded here is
                    // found there on the next refresh.
                    if (!System.IO.File.Exists(m_sLocalFilePath + "\\" + sCode + "\\" + strFileName))
                    {
                        m_DownFileName[0] = strWebFile;
                        IsResult = true;
                    }
                    else
                    {
                        m_DownFileName[0] = "";
                    }
                }
            }
            else
            {
                m_DownFileName[0] = "";
            }

            if (_nRow["pic2"].ToString() != "")
            {
                Uri imageUri = new Uri(ProductTable.GetImageUri(_nRow["pic2"].ToString()), UriKind.Absolute);

                if (System.IO.File.Exists(imageUri.LocalPath.ToString()))
                {
                    m_DownFileName[1] = "";
                }
                else
                {
                    strWebFile = _nRow["pic2"].ToString();
                    strFileName = strWebFile.Substring(strWebFile.LastIndexOf('/') + 1, strWebFile.Length - strWebFile.LastIndexOf('/') - 1);
                    if (!System.IO.File.Exists(m_sLocalFilePath + "\\" + sCode + "\\" + strFileName))
                    {
                        m_DownFileName[1] = strWebFile;
                        IsResult = true;
                    }
                    else
                    {
                        m_DownFileName[1] = "";
                    }
                }
            }
            else
            {
                m_DownFileName[1] = "";
            }

            if (_nRow["pic3"].ToString() != "")
            {
                Uri imageUri = new Uri(ProductTable.GetImageUri(_nRow["pic3"].ToString()), UriKind.Absolute);

                if (System.IO.File.Exists(imageUri.LocalPath.ToString()))
                {
                    m_DownFileName[2] = "";
                }
                else
                {
                    strWebFile = _nRow["pic3"].ToString();
                    strFileName = strWebFile.Substring(strWebFile.LastIndexOf('/') + 1, strWebFile.Length - strWebFile.LastIndexOf('/') - 1);
                    if (!System.IO.File.Exists(m_sLocalFilePath + "\\" + sCode + "\\" + strFileName))
                    {
                        m_DownFileName[2] = strWebFile;
                        IsResult = true;
                    }
                    else
                    {
                        m_DownFileName[2] = "";
                    }
                }
            }
            else
            {
                m_DownFileName[2] = "";
            }

            if (_nRow["pic4"].ToString() != "")
            {
                Uri imageUri = new Uri(ProductTable.GetImageUri(_nRow["pic4"].ToString()), UriKind.Absolute);

                if (System.IO.File.Exists(imageUri.LocalPath.ToString()))
                {
                    m_DownFileName[3] = "";
                }
                else
                {
                    strWebFile = _nRow["pic4"].ToString();
                    strFileName = strWebFile.Substring(strWebFile.LastIndexOf('/') + 1, strWebFile.Length - strWebFile.LastIndexOf('/') - 1);
                    if (!System.IO.File.Exists(m_sLocalFilePath + "\\" + sCode + "\\" + strFileName))
                    {
                        m_DownFileName[3] = strWebFile;
                        IsResult = true;
                    }
                    else
                    {
                        m_DownFileName[3] = "";
                    }
                }
            }
            else
            {
                m_DownFileName[3] = "";
            }

            if (_nRow["pic5"].ToString() != "")
            {
                Uri imageUri = new Uri(ProductTable.GetImageUri(_nRow["pic5"].ToString()), UriKind.Absolute);

                if (System.IO.File.Exists(imageUri.LocalPath.ToString()))
                {
                    m_DownFileName[4] = "";
                }
                else
                {
                    strWebFile = _nRow["pic5"].ToString();
                    strFileName = strWebFile.Substring(strWebFile.LastIndexOf('/') + 1, strWebFile.Length - strWebFile.LastIndexOf('/') - 1);
                    if (!System.IO.File.Exists(m_sLocalFilePath + "\\" + sCode + "\\" + strFileName))
                    {
                        m_DownFileName[4] = strWebFile;
                        IsResult = true;
                    }
                    else
                    {
                        m_DownFileName[4] = "";
                    }
                }
            }
            else
            {
                m_DownFileName[4] = "";
            }

            if (_nRow["pic6"].ToString() != "")
            {
                Uri imageUri = new Uri(ProductTable.GetImageUri(_nRow["pic6"].ToString()), UriKind.Absolute);

                if (System.IO.File.Exists(imageUri.LocalPath.ToString()))
                {
                    m_DownFileName[5] = "";
                }
                else
                {
                    strWebFile = _nRow["pic6"].ToString();
                    strFileName = strWebFile.Substring(strWebFile.LastIndexOf('/') + 1, strWebFile.Length - strWebFile.LastIndexOf('/') - 1);
                    if (!System.IO.File.Exists(m_sLocalFilePath + "\\" + sCode + "\\" + strFileName))
                    {
                        m_DownFileName[5] = strWebFile;
                        IsResult = true;
                    }
                    else
                    {
                        m_DownFileName[5] = "";
                    }
                }
            }
            else
            {
                m_DownFileName[5] = "";
            }
            #endregion

            // True means ImageDownload has at least one non-empty slot to fetch.
            return IsResult;
        }
        /// <summary>
        /// 이미지 다운로드
        /// </summary>
        /// <param name="_nRow"></param>
        private void ImageDownload(DataRow _nRow)
        {
            // Relies on m_DownFileName as ImageDownYn left it for this same row.
            string sCode = _nRow["code"].ToString();

            #region 가져오기
            string sDownMsg = string.Empty;
            // idx starts at -1, so after the loop it is the number of non-empty slots minus one;
            // the message names only the first pending file.
            int idx = -1;
            //로딩창 띄우기
            for (int i = 0; i < m_DownFileName.Length; i++)
            {
                if (m_DownFileName[i] != "")
                {
                    if (sDownMsg == "")
                        sDownMsg = "[" + m_DownFileName[i].Substring(m_DownFileName[i].LastIndexOf('/') + 1, m_DownFileName[i].Length - m_DownFileName[i].LastIndexOf('/') - 1) + "]";
                    idx++;
                }
            }

            // With three pending files idx is 2, and the format resource gets "2" for the files
            // beyond the first one named; with one file (idx 0) or none (idx -1) the plain
            // resource is appended instead.
            if (idx > 0)
                sDownMsg += string.Format(Properties.Resources.Str05968, idx.ToString());
            else
                sDownMsg += Properties.Resources.Str05967;

            // The dialog is kept in m_Wait so other code of this window can reach it while the
            // download runs.
            m_Wait = new MjWpfForms.WaitDialog(this, sDownMsg);

            // Empty slots are passed along as "", so Download receives the full array, not just
            // the pending paths.
            ModProdImage.Download(m_DownFileName, sCode);
            #endregion
        }
        #endregion
        /// <summary>
        /// 상점 전용 정보 로딩
        /// </summary>
        private void LoadShopTable()
        {
            int nCode;
            // A Code that does not parse leaves nCode at 0, so the query looks for pcode 0.
            int.TryParse(Code, out nCode);

            //여기서 로딩하면 코드창 닫을때 한방에 저장해준다
            string sql = " SELECT * FROM product_s";
            sql += " WHERE  ";
            sql += " pcode = " + nCode.ToString();
            sql += " ORDER BY p_sort";

            if (m_dtTable_Product_Shop != null)
            {
                // The previous table is disposed before it is replaced, since each reload creates
                // a new DataTable.
                m_dtTable_Product_Shop.Dispose();
            }
            m_dtTable_Product_Shop = GVar.Db.GetDataTable(sql, true);
            // On a failed query the message is shown and the controls are left as they were;
            // RefreshDataShop is not called.
            if (m_dtTable_Product_Shop == null)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05971, J3Main.Properties.Resources.Str01055);
                return;
            }

            RefreshDataShop();
        }

        /// <summary>
        /// 상점 정보 화면에 뿌림
        /// </summary>
        private void RefreshDataShop()
        {
            // No shop row yet: the controls are reset and a blank row is created so that
            // AssignData_Shop always has a row 0 to write into.
            if (m_dtTable_Product_Shop.Rows.Count == 0)
            {
                //체크박스 정리
                this.chkPSoldout.IsChecked = false;
                this.chkPUse.IsChecked = false;
                this.chkPType1.IsChecked = false;
                this.chkPType2.IsChecked = false;
                this.chkPType3.IsChecked = false;
                this.chkPType4.IsChecked = false;
                // Only the first two listed database users have the extra type checkboxes 5 to 7.
                if (GVar.Db.DbUser == "tenant01" || GVar.Db.DbUser == "tenant02")
                {
                    this.chkPType5.IsChecked = false;
                    this.chkPType6.IsChecked = false;
                    this.chkPType7.IsChecked = false;
                }
                this.chkPNaver.IsChecked = false;

                //콤보
                this.cmbP_deli_type.SelectedIndex = 0;

                //라디오버튼
                this.radOptYn1.IsChecked = true;

                //재고맥스
                this.chkJegomax.IsChecked = false;

                // GetNewRow must add the row to the table, since the code below reads it back as
                // Rows[0].
                m_dbObject_Product_Shop.GetNewRow(m_dtTable_Product_Shop);
                // AcceptChanges makes the new row Unchanged, so ChangedAssign later marks only the
                // fields the user actually set; m_ShopSaveMode ADDNEW records that the row must be
                // inserted, not updated.
                m_dtTable_Product_Shop.Rows[0].AcceptChanges();
                m_ShopSaveMode = SaveMode.ADDNEW;
            }
            else
            {
                DataRow dr = m_dtTable_Product_Shop.Rows[0];

                // 체크박스 파싱
                this.chkPSoldout.IsChecked = (bool)dr["p_soldout"];
                this.chkPUse.IsChecked = (bool)dr["p_use"];
                this.chkPType1.IsChecked = (bool)dr["p_type1"];
                this.chkPType2.IsChecked = (bool)dr["p_type2"];
                this.chkPType3.IsChecked = (bool)dr["p_type3"];
                this.chkPType4.IsChecked = (bool)dr["p_type4"];
                // The first two listed users load types 5 to 7, the next two only type 5, and any
                // other user none of them, matching the columns each one writes back in
                // AssignData_Shop.
                if (GVar.Db.DbUser == "tenant01" || GVar.Db.DbUser == "tenant02")
                {
                    this.chkPType5.IsChecked = (bool)dr["p_type5"];
                    this.chkPType6.IsChecked = (bool)dr["p_type6"];
                    this.chkPType7.IsChecked = (bool)dr["p_type7"];
                }
                else if (GVar.Db.DbUser == "tenant03" || GVar.Db.DbUser == "tenant04")
                {
                    this.chkPType5.IsChecked = (bool)dr["p_type5"];
                }
                this.chkPNaver.IsChecked = (bool)dr["p_naver"];

                //배송타입 콤보
                this.cmbP_deli_type.SelectedIndex = int.Parse(dr["p_deli_type"].ToString());

                //라디오 버튼
                if ((bool)dr["opt_yn"] == false)
                {
                    this.radOptYn1.IsChecked = true;
                    chkRepProd.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.radOptYn2.IsChecked = true;
                    chkRepProd.Visibility = Visibility.Visible;

                    // A false rep_yn leaves the checkbox as it was; it is not cleared here.
                    if ((bool)dr["rep_yn"] == true)
                        this.chkRepProd.IsChecked = true;
                }

                this.txtPMinBuy.Text = dr["p_min_buy"].ToString();
                this.txtPMaxBuy.Text = dr["p_max_buy"].ToString();
                this.txtMarketprice.Text = dr["marketprice"].ToString();
                this.txtMultiKeyword.Text = dr["multi_keyword"].ToString();
                this.txtShopRemarks.Text = dr["p_bigo"].ToString();
                this.txtOrigin.Text = dr["p_origin"].ToString();

                // Any non-zero p_jegomax ticks the box; AssignData_Shop writes it back as 1 or 0.
                this.chkJegomax.IsChecked = GMod.ConvertToInt(dr["p_jegomax"]) == 0 ? false : true;

                m_ShopSaveMode = SaveMode.EDIT;
            }

            // Recomputes the option group state from the radio buttons just set, overriding the
            // visibility set in the branch above.
            SetOpState();
        }
        /// <summary>
        /// 상점정보 저장할 준비 (화면에 있는 값 저장)
        /// </summary>
        private bool AssignData_Shop()
        {
            try
            {
                // Needs the row created or loaded by RefreshDataShop; with an empty table Rows[0]
                // throws and the catch returns false.
                DataRow dr = m_dtTable_Product_Shop.Rows[0];
                TableBase.ChangedAssign(dr, "p_type1", chkPType1.IsChecked);
                TableBase.ChangedAssign(dr, "p_type2", chkPType2.IsChecked);
                TableBase.ChangedAssign(dr, "p_type3", chkPType3.IsChecked);
                TableBase.ChangedAssign(dr, "p_type4", chkPType4.IsChecked);
                // Same per-user split as in RefreshDataShop, so each user writes only the type
                // columns it loaded.
                if (GVar.Db.DbUser == "tenant01" || GVar.Db.DbUser == "tenant02")
                {
                    TableBase.ChangedAssign(dr, "p_type5", chkPType5.IsChecked);
                    TableBase.ChangedAssign(dr, "p_type6", chkPType6.IsChecked);
                    TableBase.ChangedAssign(dr, "p_type7", chkPType7.IsChecked);
                }
                else if (GVar.Db.DbUser == "tenant03" || GVar.Db.DbUser == "tenant04")
                {
                    TableBase.ChangedAssign(dr, "p_type5", chkPType5.IsChecked);
                }
                TableBase.ChangedAssign(dr, "p_naver", chkPNaver.IsChecked);
                TableBase.ChangedAssign(dr, "p_soldout", chkPSoldout.IsChecked);
                TableBase.ChangedAssign(dr, "p_use", chkPUse.IsChecked);
                TableBase.ChangedAssign(dr, "p_min_buy", txtPMinBuy.Text);
                TableBase.ChangedAssign(dr, "p_max_buy", txtPMaxBuy.Text);
                TableBase.ChangedAssign(dr, "marketprice", txtMarketprice.Text);
                TableBase.ChangedAssign(dr, "p_deli_type", cmbP_deli_type.SelectedIndex);
                // rep_yn is written from the checkbox even when the option radio hides it.
                if (this.chkRepProd.IsChecked == true)
                    TableBase.ChangedAssign(dr, "rep_yn", true);
                else
                    TableBase.ChangedAssign(dr, "rep_yn", false);

                // opt_yn is the inverse of radOptYn1: the first radio means no options.
                if (this.radOptYn1.IsChecked == true)
                    TableBase.ChangedAssign(dr, "opt_yn", false);
                else
                    TableBase.ChangedAssign(dr, "opt_yn", true);

                // An empty keyword box is stored as DBNull, not as an empty string.
                if (this.txtMultiKeyword.Text.Equals(string.Empty))
                {
                    TableBase.ChangedAssign(dr, "multi_keyword", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "multi_keyword", this.txtMultiKeyword.Text);
                }

                TableBase.ChangedAssign(dr, "p_bigo", txtShopRemarks.Text);
                TableBase.ChangedAssign(dr, "p_origin", txtOrigin.Text);
                // The checkbox becomes 1 or 0 as a double before it is assigned.
                double iVal = this.chkJegomax.IsChecked == true ? 1 : 0;
                TableBase.ChangedAssign(dr, "p_jegomax", iVal);
            }
            catch (Exception ex)
            {
                // Any failure is reported through GMod.ExceptionCommon, and false tells the caller
                // not to go on saving.
                GMod.ExceptionCommon(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 세트정보사용 라디오 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radOptYn1_Click(object sender, RoutedEventArgs e)
        {
            SetOpState();
        }
        /// <summary>
        /// 세트정보사용 라디오 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radOptYn2_Click(object sender, RoutedEventArgs e)
        {
            SetOpState();
        }

        private void SetOpState()
        {
            // The first radio disables the option group and hides the representative-product
            // checkbox; the second enables and shows them.
            if (this.radOptYn1.IsChecked == true)
            {
                grp_op.IsEnabled = false;
                this.chkRepProd.Visibility = Visibility.Collapsed;
            }
            else
            {
                grp_op.IsEnabled = true;
                this.chkRepProd.Visibility = Visibility.Visible;
            }
        }

        private void DbSaveOp()
        {
            string sql = string.Empty;
            DataTable dtTableSave = null;


            // Nothing is saved when the component table was never loaded.
            if (m_dtTable_Product_Op == null)
                return;

            // The result gives the product_so column layout for the rows built below.
            sql = "select * from product_so where parent_pcode = -1";
            dtTableSave = GVar.Db.GetDataTable(sql, true);
            if (dtTableSave == null)
            {
                return;
            }

            int nSeq = 1;
            for (int i = 0; i < m_dtTable_Product_Op.Rows.Count; i++)
            {
                DataRow dr = m_dtTable_Product_Op.Rows[i];
                // Skips the placeholder row, so it is never saved.
                if ((Int32)dr["pcode"] != -1)
                {
                    DataRow drNew = m_dbObject_Product_Op.GetNewRow(dtTableSave);
                    drNew["parent_pcode"] = this.Code;
                    drNew["child_pcode"] = dr["pcode"];
                    // child_seq follows grid order from 1, so components A, B and the placeholder
                    // give A = 1 and B = 2; the seq values in the grid are not used.
                    drNew["child_seq"] = nSeq++;
                    // AcceptChanges leaves each new row Unchanged before the table is passed to
                    // Mutil_Insert or Mutil_Update.
                    drNew.AcceptChanges();
                }
            }

            if (dtTableSave.Rows.Count > 0)
            {
                // Uses the product's save mode m_saveMode, not m_ShopSaveMode, to choose between
                // insert and update.
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (!m_dbObject_Product_Op.Mutil_Insert(dtTableSave))
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str05942, Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (!m_dbObject_Product_Op.Mutil_Update(dtTableSave))
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str05942, Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                // No components left: in edit mode the stored rows are removed by parent code;
                // int.Parse throws if Code is not numeric.
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dbObject_Product_Op.Mutil_Delete(int.Parse(this.Code));
                }
            }
        }

        //입력라인 추가
        private void AddEmptyProductOpRow()
        {
            // Appends the entry row at the end of the table; since pcode is the key used by
            // Rows.Find, only one row with pcode -1 should be present at a time.
            DataRow dr = m_dtTable_Product_Op.NewRow();
            dr["name"] = "";            //상품명
            // pcode -1 marks the placeholder; the grid handlers and DbSaveOp check for this value.
            dr["pcode"] = -1;
            dr["seq"] = 0;
            m_dtTable_Product_Op.Rows.Add(dr);
        }

        /// <summary>
        /// 세트상품 정보 로딩
        /// </summary>
        private void LoadProductOpTable()
        {
            int nCode;
            int.TryParse(this.Code, out nCode);

            //코드값,코드값명,사용여부
            string sql = "SELECT ";
            // Each component is a product_so child joined to its product_m master and to the
            // product_d row of the logged-in office; a child with no product_d row for that office
            // is left out.
            sql += " s.child_pcode AS pcode, s.child_seq AS seq, ";
            sql += " m.code1, m.code2, m.name, d.saleprice, d.buyprice, d.baseprice, s.data_created";
            sql += " , m.norm";
            sql += " FROM product_so AS s";
            sql += " INNER JOIN product_m AS m ON s.child_pcode = m.code";
            sql += " INNER JOIN product_d AS d ON m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sql += " WHERE";
            sql += " s.parent_pcode = " + nCode.ToString();
            sql += " ORDER BY s.child_seq, s.child_pcode";

            //테이블에 바인딩 해주기
            if (m_dtTable_Product_Op != null)
            {
                m_dtTable_Product_Op.Dispose();
            }
            m_dtTable_Product_Op = GVar.Db.GetDataTable(sql, true);
            // pcode becomes the key, so Rows.Find(code) can detect duplicates and the placeholder
            // row.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Op, new string[] { "pcode" });

            //데이타 그리드에 채움
            this.dataGrid_Op.ItemsSource = m_dtTable_Product_Op;
            // The placeholder is added after binding, so it is the last row and has RowState
            // Added, which CellValueChanged uses to recognize it.
            AddEmptyProductOpRow();
        }

        #region grid EVENT
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Op_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter inside an open editor of the name column goes on.
            if (e.Key != Key.Return)
                return;

            if (this.dataGrid_Op.View.ActiveEditor == null)
                return;

            string[] sAllowedFields = new string[] { "name" };
            if (!sAllowedFields.Contains(this.dataGrid_Op.CurrentColumn.FieldName))
                return;


            string sValue = string.Empty;
            string sEditValue = string.Empty;

            if (this.dataGrid_Op.GetFocusedValue() != null)
                sValue = this.dataGrid_Op.GetFocusedValue().ToString();

            if (this.dataGrid_Op.View.ActiveEditor != null)
            {
                if (this.dataGrid_Op.View.ActiveEditor.EditValue != null)
                    sEditValue = this.dataGrid_Op.View.ActiveEditor.EditValue.ToString();
            }

            // When both the stored and the edited value are empty, the editor value is set to 1
            // and then back to empty, so it ends empty but freshly assigned.
            if (sValue == string.Empty && sEditValue == string.Empty)
            {
                this.dataGrid_Op.View.ActiveEditor.EditValue = 1;
                this.dataGrid_Op.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// 셀 값 변경시 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Op_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow rowData = ((System.Data.DataRowView)e.Row).Row;

            // A cleared cell is replaced with the column type's non-null default and written to
            // the row, so the table never holds DBNull here.
            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Op.Columns[e.Column.FieldName].DataType);
                rowData[e.Column.FieldName] = value;
            }

            // No change, so the row is left as it is.
            if (e.OldValue == value || e.OldValue.Equals(value))
                return;

            int rowIndex = this.dataGrid_Op.GetListIndexByRowHandle(e.RowHandle);

            // Typing a name in the placeholder row adds a new placeholder below it; other columns
            // of that row are ignored.
            if (rowData.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "name")
                    return;

                AddEmptyProductOpRow();
            }
            else if (rowData.RowState == DataRowState.Unchanged)
            {
                // A pending proposed version is committed with EndEdit before the row is accepted.
                if (rowData.HasVersion(DataRowVersion.Proposed))
                {
                    rowData.EndEdit();
                }
            }

            // AcceptChanges turns the edited placeholder into Unchanged, so from now on only the
            // new placeholder is treated as the entry row.
            rowData.AcceptChanges();
        }

        /// <summary>
        /// 에디터 표시 전 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Op_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            //제품은 제품명만 수정 가능함
            if (((System.Data.DataRowView)e.Row)["pcode"].ToString() == "-1")
            {
                // In the placeholder row only the name column can be edited, because the other
                // columns are filled from the chosen product.
                if (e.Column.FieldName != "name")
                {
                    e.Cancel = true;
                    return;
                }

            }
        }

        /// <summary>
        /// 그리드 제품명 검색
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridColumn_OpName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Two PC config flags choose the search window: the first flag opens its own window;
            // otherwise the second flag, when false, opens the normal window and, when true, the
            // short one. bool.Parse throws if a stored value is not True or False. All three allow
            // multiple selection and are limited to the login office.
            DataRow dr = null;

            //Input the name of product

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                //코파스 검색 
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(
                        e.Value == null ? string.Empty : e.Value.ToString()
                    );
                param.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox findBox = new J3Main.DbObject.ProductTable.DataFind();
                param.IsAllowMultiSelect = true;
                m_prodFindedTable_Op = TableBase.ShowMuitiFindWindow(
                        findBox, param, System.Windows.Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                //일반 상품 조회
                ProductFindWindow.Params param = new ProductFindWindow.Params(
                        e.Value == null ? string.Empty : e.Value.ToString()
                    );
                param.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox findBox = new J3Main.DbObject.ProductTable.DataFind();
                param.IsAllowMultiSelect = true;
                m_prodFindedTable_Op = TableBase.ShowMuitiFindWindow(
                        findBox, param, System.Windows.Window.GetWindow(this));
            }
            else
            {
                //약식 상품 조회
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(
                        e.Value == null ? string.Empty : e.Value.ToString()
                    );
                param.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox findBox = new J3Main.DbObject.ProductTable.DataFind();
                param.IsAllowMultiSelect = true;
                m_prodFindedTable_Op = TableBase.ShowMuitiFindWindow(
                        findBox, param, System.Windows.Window.GetWindow(this));
            }

            // A null or empty result, as after a cancelled search, goes to the else branch.
            if (m_prodFindedTable_Op != null && m_prodFindedTable_Op.Rows.Count > 0)
            {

                DataRow currentDataRow = ((System.Data.DataRowView)e.Row).Row;
                bool isFindedPro = false;               //정상적으로 찾았는지 체크한다
                int rCnt = 0;                           //루프문 카운팅
                string mainProductName = string.Empty;  //메인이되는 제품명

                for (int i = 0; i < m_prodFindedTable_Op.Rows.Count; i++)
                {
                    dr = m_prodFindedTable_Op.Rows[i];

                    // The check runs against the table as it grows in this loop, so a product that
                    // is already a component or that was picked twice is rejected with a message.
                    if (m_dtTable_Product_Op.Rows.Find(dr["code"]) != null)
                    {
                        e.IsValid = false;
                        e.ErrorContent = Properties.Resources.Str05945;
                        MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    }
                    else if (this.Code == dr["code"].ToString())
                    {
                        // A product cannot be a component of itself.
                        e.IsValid = false;
                        e.ErrorContent = Properties.Resources.Str05947;
                        MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    }
                    else
                    {
                        DataRow row;
                        bool isNewRow = false;

                        // The first valid pick overwrites the row being edited; every later pick
                        // becomes a new row appended after it. For picks X (already present), Y
                        // and Z, X is rejected, Y fills the edited row and Z is added.
                        if (rCnt == 0)
                        {
                            row = currentDataRow;
                        }
                        else
                        {
                            row = m_dtTable_Product_Op.NewRow();
                            isNewRow = true;
                        }

                        // seq is reset to 0, since DbSaveOp numbers the components by grid
                        // position.
                        row["seq"] = 0;
                        row["pcode"] = dr["code"];
                        row["code1"] = dr["code1"];
                        row["code2"] = dr["code2"];
                        row["saleprice"] = dr["saleprice"];
                        row["buyprice"] = dr["buyprice"];
                        row["baseprice"] = dr["baseprice"];
                        row["norm"] = dr["norm"];
                        row["name"] = dr["name"];

                        // Rows filled from scratch are added only after all fields are set, so the
                        // key is already the product code when the row joins the table.
                        if (isNewRow)
                            m_dtTable_Product_Op.Rows.Add(row);

                        if (rCnt == 0)
                            mainProductName = dr["name"].ToString();

                        isFindedPro = true;
                        rCnt++;
                    }
                }

                // If at least one pick was valid, the editor shows the first product's name, the
                // table is marked as changed, and a fresh placeholder is added unless one is still
                // there, as when the edited row was an existing component.
                if (isFindedPro)
                {
                    e.IsValid = true;
                    e.Handled = true;
                    // The editor shows the first product's name instead of the search text typed
                    // into the cell.
                    this.dataGrid_Op.View.ActiveEditor.EditValue = mainProductName;
                    m_bOpTouch = true;
                    if (m_dtTable_Product_Op.Rows.Find(-1) == null)
                        AddEmptyProductOpRow();

                    this.dataGrid_Op.RefreshData();
                }
            }
            else
            {
                // Nothing chosen: the editor is closed; on Enter the focus stays on the same cell
                // instead of moving on.
                this.dataGrid_Op.View.HideEditor();

                //엔터키 검색 빈값으로 리턴시 셀포커스 유지 방법
                if (this.dataGrid_Op.IsEnterKeyPressed)
                {
                    this.dataGrid_Op.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// 컬럼 변경 시 처리한다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_Op_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            //KEY_Down 이벤트보다 CurrentColumnChanged 이벤트가 먼저 발생하여
            //KeyDown으로는 이동컬럼이 탭스톱 컬럼인지 체크할 수 없음
            if (!this.IsLoaded)
                return;

            // Acts only while Enter is involved, so moves by mouse or Tab are not redirected.
            if (!System.Windows.Input.Keyboard.IsKeyDown(Key.Return) && !this.dataGrid_Op.IsEnterKeyPressed)
                return;

            // Columns that cannot be edited are skipped by moving one cell further; this can
            // repeat when several locked columns follow.
            if (!this.IsTabStopColumnOp(((GridColumn)e.NewColumn).FieldName))
                this.tableView_Op.MoveNextCell();
        }

        /// <summary>
        /// 셀 편집 활성화 여부
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        private bool IsTabStopColumnOp(string _fieldName)
        {
            bool bResult = true;

            // A field with no grid column counts as not editable.
            if (this.dataGrid_Op.Columns[_fieldName] == null)
                return false;

            // Only an explicit False for AllowEditing stops the column; Default and True both
            // allow it.
            if ((DevExpress.Utils.DefaultBoolean)this.dataGrid_Op.Columns[_fieldName].GetValue(
                DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty
                ) == DevExpress.Utils.DefaultBoolean.False)
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// ButtonEdit Delete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEditSettingsOp_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher, so the delete runs after the grid finishes handling
            // the button click.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Op));
        }

        /// <summary>
        /// ButtonEdit Delete
        /// </summary>
        private void CellButtonClick_Op()
        {
            // A negative handle means no data row is focused.
            if (this.dataGrid_Op.View.FocusedRowHandle < 0)
                return;

            // The list index is used directly as the table row index, so it relies on the grid
            // keeping the table's row order.
            int rowIndex = this.dataGrid_Op.GetListIndexByRowHandle(this.dataGrid_Op.View.FocusedRowHandle);
            DataRow currentDataRow = this.m_dtTable_Product_Op.Rows[rowIndex];

            // The placeholder row cannot be deleted.
            if (currentDataRow["pcode"].ToString() == "-1")
                return;

            if (System.Windows.MessageBox.Show(
                Properties.Resources.Str05946,
                Properties.Resources.Str05944,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question
                ) == MessageBoxResult.No)
            {
                return;
            }

            // The row is deleted by its pcode key; AcceptChanges then removes it from the table at
            // once.
            GVar.Db.DataRowDelete(m_dtTable_Product_Op, currentDataRow["pcode"].ToString());
            m_dtTable_Product_Op.AcceptChanges();

            // AcceptChanges also made the placeholder Unchanged; SetAdded on the last row, where
            // the placeholder sits, gives it back the Added state that CellValueChanged checks
            // for.
            m_dtTable_Product_Op.Rows[m_dtTable_Product_Op.Rows.Count - 1].SetAdded();
            this.dataGrid_Op.View.Focus();
            // m_bOpTouch marks the component list as changed by the user.
            m_bOpTouch = true;
        }

        /// <summary>
        /// 에디터가 열렸을 때 이벤트 처리하기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Op_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // Deferred so the whole text is selected after the editor has finished opening and has
            // set its own caret.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        #endregion
    }
}
