/*
 * Handles several parts of the product-set save window: saving sale multi-prices, deleting and
 * exporting set rows, local and downloaded product images, refreshing combo boxes after their
 * manager dialogs, the shop settings row, and the option-product grid. LoadShopTable reads
 * product_s and passes the first row to RefreshDataShop, which shows it or creates a default row.
 * AssignData_Shop later writes the screen values back into that same row, and SetOpState keeps
 * grp_op in step with the option radio buttons. ImageDownYn fills m_DownFileName with the image
 * URLs that still need downloading, and ImageDownload then reads that array, so it must run
 * second. The option grid is bound to m_dtTable_Product_Op with a trailing input row whose pcode
 * is -1: the grid events keep that row present and name-only, and DbSaveOp skips it when it
 * rebuilds product_so.
 */
using DevExpress.Xpf.Grid;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
namespace J3Main
{
    /// <summary>
    /// ProductSetSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSetSaveWindow : Window
    {
        /// <summary>
        /// (매출)다중단가 저장
        /// </summary>
        private bool SaveSaleMutilPrice()
        {
            // The copy source's sale prices are read only in COPY mode and only when none are
            // loaded yet, for the login office and biztype 1. nidx is selected as the constant 0,
            // so every fetched row counts as new in the insert loop below.
            if (m_saveMode == SaveMode.COPY && m_dtTable_Multprice_Sale == null)
            {
                string sql = @"select 0 AS nidx, ocode, biztype, pcode, seq, price , price_type, remarks, data_created, data_creator, data_updated, data_updater from multi_price";

                //검색조건
                string sqlWhere = string.Empty;

                // Each condition begins with " and". The Substring(4) below strips the first one,
                // so " and pcode = 5 and ocode = 1 and biztype = 1" becomes " pcode = 5 and ocode
                // = 1 and biztype = 1" after WHERE.
                sqlWhere += string.Format(" and pcode = {0}", CopyCode);
                sqlWhere += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);

                //매출
                sqlWhere += string.Format(" and biztype = {0}", 1);

                // Conditions are always appended above, so this branch always runs here.
                if (sqlWhere != string.Empty)
                {
                    sql += @" WHERE" + sqlWhere.Substring(4);
                }

                //데이터 가져오기
                m_dtTable_Multprice_Sale = GVar.Db.GetDataTable(sql, true, false);
            }


            // With no price table there is nothing to save, and that counts as success.
            if (m_dtTable_Multprice_Sale == null) { return true; }

            // The untouched rows are kept so the per-office expansion below can be undone after
            // the inserts, leaving the window's table as it was.
            var dtBackup = m_dtTable_Multprice_Sale.Copy();

            // Config value with a default of "False", read as text. Boolean.Parse accepts only
            // "True" or "False" (any case) and throws on anything else.
            bool saveAllOffice = Boolean.Parse(GVar.ConfigDB.GetValue("상품_모든사업장_다중단가_적용(일반)", false.ToString()));
            if (saveAllOffice)
            {
                // One row per distinct office code.
                string sql = @"select code from offices group by code";
                DataTable dtOffice = GVar.Db.GetDataTable(sql, true, false);
                // Rows are expanded only when there is more than one office. With a single office
                // each row keeps the ocode it already has.
                if (dtOffice != null && dtOffice.Rows.Count > 1)
                {
                    // Clone copies only the schema. The key is cleared so that several rows
                    // holding the same values, differing only in ocode, can be added.
                    DataTable dtMultPrice = m_dtTable_Multprice_Sale.Clone();
                    dtMultPrice.PrimaryKey = null;
                    //사업장 수만큼 반복
                    for (int i = 0; i < m_dtTable_Multprice_Sale.Rows.Count; i++)
                    {
                        // Every price row is repeated once per office with that office's code. For
                        // example, 3 price rows and 4 offices give 12 rows.
                        for (int x = 0; x < dtOffice.Rows.Count; x++)
                        {
                            DataRow drMultPrice = dtMultPrice.NewRow();
                            drMultPrice.ItemArray = m_dtTable_Multprice_Sale.Rows[i].ItemArray;
                            drMultPrice["ocode"] = dtOffice.Rows[x]["code"];
                            dtMultPrice.Rows.Add(drMultPrice);
                        }
                    }
                    m_dtTable_Multprice_Sale = dtMultPrice;
                }
            }

            foreach (DataRow drDetail in m_dtTable_Multprice_Sale.Rows)
            {
                // Only rows whose nidx is "0" are inserted. Each one is pointed at this product's
                // Code and stamped with the login user as creator and updater, then marked
                // Unchanged before it is passed to InsertRow.
                if (drDetail["nidx"].ToString() == "0")
                {
                    drDetail["pcode"] = Code;
                    drDetail["data_creator"] = GVar.LoginUser.UserCode;
                    drDetail["data_updater"] = GVar.LoginUser.UserCode;
                    drDetail.AcceptChanges();
                    // The first failed insert shows a message and returns false. Rows inserted
                    // before it stay inserted, and on this path the table keeps the expanded rows
                    // because the backup is not restored.
                    if (m_dbObject_Multprice.InsertRow(drDetail, false) == false)
                    {
                        MessageBox.Show(Properties.Resources.Str05964, Properties.Resources.Str01055);
                        return false;
                    }
                }
            }

            // Puts the pre-expansion rows back so the window again holds one row per price.
            if (saveAllOffice)
            {
                m_dtTable_Multprice_Sale = dtBackup;
            }

            return true;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // The focused grid row handle is converted to a list index, which is then used as the
            // row index in m_dtTable_ProductSet.
            int rowIndex = dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle);

            // Removing the table's last row is refused with a message. Any other focused row is
            // removed and m_bTouch is set.
            if (rowIndex != (m_dtTable_ProductSet.Rows.Count - 1))
            {
                m_dtTable_ProductSet.Rows.RemoveAt(rowIndex);

                m_bTouch = true;
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str05972, Properties.Resources.Str01055);
                return;
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the set grid through GMod.ExportToExcel. What the positional flags mean is
            // defined by that method.
            GMod.ExportToExcel(dataGrid, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        /// <summary>
        /// Shows a product image in _img. It first tries the local file behind the URI that
        /// ProductTable.GetImageUri builds, then the copy cached under m_sLocalFilePath\code\file
        /// name. If neither exists, Source is left unchanged. In every branch Tag ends up holding
        /// the raw _data value.
        /// </summary>
        private void Image_Fresh_Web(System.Windows.Controls.Image _img, string _data, string _code)
        {

            Uri path = new Uri(ProductTable.GetImageUri(_data));
            // The file name is the text after the last '/'. For example, "a/b/123.jpg" gives
            // "123.jpg". With no '/', LastIndexOf returns -1 and the whole string is taken.
            string fileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);

            string filePath = m_sLocalFilePath + "\\" + _code + "\\" + fileName;

            //먼저 이미지 주소의 로컬 파일을 보고, 없으면 다운로드 폴더의 파일을 사용
            if (System.IO.File.Exists(path.LocalPath.ToString()) == true)
            {
                BitmapImage bitmap = new BitmapImage(path);
                _img.Source = bitmap;

                _img.Tag = _data;
            }
            else
            {
                _img.Tag = _data;
                if (System.IO.File.Exists(filePath) == true)
                {
                    // The cached copy is loaded through ModProdImage.BitmapFromUri instead of the
                    // BitmapImage constructor used for the direct path.
                    BitmapImage bitmap = ModProdImage.BitmapFromUri(new Uri(filePath));

                    _img.Source = bitmap;
                    _img.Tag = _data;
                }
                else
                {
                    _img.Tag = _data;
                }

            }
        }

        /// <summary>
        /// 상품 그림 다운로드 사항 체크 하여 TRUE 이면 DOWN FILE 실행하고 FALSE 생략
        /// </summary>
        private bool ImageDownYn(DataRow _nRow)
        {
            // Columns pic1 to pic6 map to m_DownFileName slots 0 to 5, so that array needs at
            // least six entries. A slot receives the image URL only when the value is non-empty
            // and neither the local file behind GetImageUri nor the cached copy exists; otherwise
            // it is set to "". The result is true when at least one slot holds a URL.
            bool bDown = false;

            string path = string.Empty;
            string fileName = string.Empty;
            string filePath = string.Empty;
            // This local Code hides the window's Code member and holds the row's own product code,
            // which names the cache subfolder.
            string Code = _nRow["code"].ToString();

            //먼저 로컬폴더를 보아서 있으면 진행안함. 없으면 다운로드
            if (_nRow["pic1"].ToString() != "")
            {
                //이미지 주소값을 오브젝트 값으로 변환하여 주소로 변형.
                Uri path1 = new Uri(ProductTable.GetImageUri(_nRow["pic1"].ToString()));
                //주소값이 로컬에 파일이 있으면.
                if (System.IO.File.Exists(path1.LocalPath.ToString()) == true)
                {
                    // The image already exists at the path its URI resolves to, so no download is
                    // queued for this slot.
                    m_DownFileName[0] = "";
                }
                else
                {
                    //이미지 url .
                    path = _nRow["pic1"].ToString();
                    //이미지 파일명 .
                    fileName = path.Substring(path.LastIndexOf('/') + 1, path.Length - path.LastIndexOf('/') - 1);
                    //다운로드한 이미지 주소값
                    filePath = m_sLocalFilePath + "\\" + Code + "\\" + fileName;

                    // Only a URL with no cached copy under this product's folder is queued.
                    if (System.IO.File.Exists(filePath) == false)
                    {
                        m_DownFileName[0] = path;
                        bDown = true;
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


            // Same three-way check as pic1: empty value, file at the URI's local path, or cached
            // copy. The result goes into slot 1.
            if (_nRow["pic2"].ToString() != "")
            {
                Uri path1 = new Uri(ProductTable.GetImageUri(_nRow["pic2"].ToString()));
                if (System.IO.File.Exists(path1.LocalPath.ToString()) == true)
                {
                    m_DownFileName[1] = "";
                }
                else
                {
                    path = _nRow["pic2"].ToString();
                    fileName = path.Substring(path.LastIndexOf('/') + 1, path.Length - path.LastIndexOf('/') - 1);
                    filePath = m_sLocalFilePath + "\\" + Code + "\\" + fileName;

                    if (System.IO.File.Exists(filePath) == false)
                    {
                        m_DownFileName[1] = path;
                        bDown = true;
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


            // pic3 goes into slot 2, pic4 into slot 3, pic5 into slot 4 and pic6 into slot 5, each
            // checked the same way.
            if (_nRow["pic3"].ToString() != "")
            {
                Uri path1 = new Uri(ProductTable.GetImageUri(_nRow["pic3"].ToString()));
                if (System.IO.File.Exists(path1.LocalPath.ToString()) == true)
                {
                    m_DownFileName[2] = "";
                }
                else
                {
                    path = _nRow["pic3"].ToString();
                    fileName = path.Substring(path.LastIndexOf('/') + 1, path.Length - path.LastIndexOf('/') - 1);
                    filePath = m_sLocalFilePath + "\\" + Code + "\\" + fileName;


                    if (System.IO.File.Exists(filePath) == false)
                    {
                        m_DownFileName[2] = path;
                        bDown = true;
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
                Uri path1 = new Uri(ProductTable.GetImageUri(_nRow["pic4"].ToString()));

                if (System.IO.File.Exists(path1.LocalPath.ToString()) == true)
                {
                    m_DownFileName[3] = "";
                }
                else
                {
                    path = _nRow["pic4"].ToString();
                    fileName = path.Substring(path.LastIndexOf('/') + 1, path.Length - path.LastIndexOf('/') - 1);
                    filePath = m_sLocalFilePath + "\\" + Code + "\\" + fileName;


                    if (System.IO.File.Exists(filePath) == false)
                    {
                        m_DownFileName[3] = path;
                        bDown = true;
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
                Uri path1 = new Uri(ProductTable.GetImageUri(_nRow["pic5"].ToString()));
                if (System.IO.File.Exists(path1.LocalPath.ToString()) == true)
                {
                    m_DownFileName[4] = "";
                }
                else
                {
                    path = _nRow["pic5"].ToString();
                    fileName = path.Substring(path.LastIndexOf('/') + 1, path.Length - path.LastIndexOf('/') - 1);
                    filePath = m_sLocalFilePath + "\\" + Code + "\\" + fileName;

                    if (System.IO.File.Exists(filePath) == false)
                    {
                        m_DownFileName[4] = path;
                        bDown = true;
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
                Uri path1 = new Uri(ProductTable.GetImageUri(_nRow["pic6"].ToString()));

                if (System.IO.File.Exists(path1.LocalPath.ToString()) == true)
                {
                    m_DownFileName[5] = "";
                }
                else
                {
                    path = _nRow["pic6"].ToString();
                    fileName = path.Substring(path.LastIndexOf('/') + 1, path.Length - path.LastIndexOf('/') - 1);
                    filePath = m_sLocalFilePath + "\\" + Code + "\\" + fileName;


                    if (System.IO.File.Exists(filePath) == false)
                    {
                        m_DownFileName[5] = path;
                        bDown = true;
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

            // Every slot was overwritten above, so m_DownFileName reflects only this row.
            return bDown;
        }

        private void ImageDownload(DataRow _nRow)
        {
            // The row's product code names the folder that ModProdImage.Download saves into.
            string Code = _nRow["code"].ToString();

            //배열중 그림파일이 있고 그 수가 몇개 인지 확인한다. 상태바 표시 하기 위함.
            string path = string.Empty;
            // n starts at -1, so after the loop it equals the number of queued files minus one.
            // For example, two queued files give n = 1, and the label becomes the first file name
            // in brackets followed by Str05968 formatted with 1. A single file gives n = 0, and
            // Str05967 is appended instead.
            int n = -1;
            for (int i = 0; i < m_DownFileName.Length; i++)
            {
                if (m_DownFileName[i] != "")
                {

                    if (path == "")
                        path = "[" + m_DownFileName[i].Substring(m_DownFileName[i].LastIndexOf('/') + 1, m_DownFileName[i].Length - m_DownFileName[i].LastIndexOf('/') - 1) + "]";
                    n++;
                }
            }

            // Only the first queued file is named in the label. Any others are counted through the
            // formatted resource string.
            if (n > 0)
                path = path + string.Format(Properties.Resources.Str05968, n.ToString());
            else
                path = path + Properties.Resources.Str05967;


            //상태바 돌리기.
            m_Wait = new WaitDialog(this, path);

            //선택한 상품에 해당 이미지를 모두 내려 받아 저장.
            ModProdImage.Download(m_DownFileName, Code);
        }

        /// <summary>
        /// 상품분류버튼 클릭
        /// </summary>
        private void btnPackageType_Click(object sender, RoutedEventArgs e)
        {
            // Opens the package-type manager modally. On OK, the combo is refilled with the
            // previous selection kept, and a non-zero Code_Result from the dialog then replaces
            // that selection.
            ProductPackageTypeManageWindow pmw = new ProductPackageTypeManageWindow(false);
            pmw.Owner = this;
            if (pmw.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbPackageType, ProductPackageTypeTable.GetFillComboBoxData(),
                    FillComboBoxUtil.TopItemType.NONE, cmbPackageType.SelectedValue);
                if (pmw.Code_Result != 0)
                {
                    cmbPackageType.SelectedValue = pmw.Code_Result;
                }
            }
        }
        /// <summary>
        /// 단위버튼 클릭
        /// </summary>
        private void btnUnit_Click(object sender, RoutedEventArgs e)
        {
            //단위 관리창
            ProductMakerManageWindow pmw = new ProductMakerManageWindow(ProductMakerOrUnit.UNIT_MANAGE, false);
            // The unit manager is opened modally with this window as owner.
            pmw.Owner = this;
            if (pmw.ShowDialog() == true)
            {
                // The typed text is saved before the refill. If the dialog returns no code and the
                // refilled items do not contain that text, it is written back so a free-typed unit
                // survives the refill.
                string oriText = cmbUnit.Text;

                FillComboBoxUtil.Fill(cmbUnit, ProductTable.GetFillComboBoxDataUnit(),
                    FillComboBoxUtil.TopItemType.NONE, cmbUnit.SelectedValue);
                if (pmw.Code_Result != 0)
                {
                    cmbUnit.SelectedValue = pmw.Code_Result;
                }
                else
                {
                    if (!cmbUnit.Items.Contains(oriText))
                    {
                        cmbUnit.Text = oriText;
                    }
                }
            }
        }

        private void LoadShopTable()
        {
            // Reads this product's shop rows ordered by p_sort. Only the first row is used on
            // screen and when saving.
            string sql = @" SELECT * FROM product_s";
            sql += " WHERE  ";
            sql += @" pcode = " + Code;

            sql += @" ORDER BY p_sort";

            // The previous table is disposed before it is replaced. If the query returns null, a
            // message is shown and the method returns, leaving the field null and the screen as it
            // was.
            if (m_dtTable_Product_Shop != null) { m_dtTable_Product_Shop.Dispose(); }

            //데이터 불러오기
            m_dtTable_Product_Shop = GVar.Db.GetDataTable(sql, true, false);

            if (m_dtTable_Product_Shop == null)
            {
                MessageBox.Show(Properties.Resources.Str05971, Properties.Resources.Str01055);
                return;
            }

            // RefreshDataShop needs a non-null table, which the check above guarantees.
            RefreshDataShop();
        }

        //화면에 입력가능한 데이타 준비
        private void RefreshDataShop()
        {
            //쇼핑몰 정보가 없을 경우
            //기본으로 정보를 셋팅한다
            if (m_dtTable_Product_Shop.Rows.Count == 0)
            {
                //필드 초기화				
                chkPSoldout.IsChecked = false;
                // The default path sets only the check boxes, the delivery-type index and the
                // option radio. The min/max buy and market-price text boxes keep whatever they
                // already held.
                chkPUse.IsChecked = false;
                chkPType1.IsChecked = false;
                chkPType2.IsChecked = false;
                chkPType3.IsChecked = false;
                chkPType4.IsChecked = false;
                chkPNaver.IsChecked = false;
                cmbP_deli_type.SelectedIndex = 0;

                radOptYn1.IsChecked = true;
                chkJegomax.IsChecked = false;

                // Rows[0] is read right after this call, so GetNewRow is relied on to add the new
                // row to the table. AcceptChanges marks it Unchanged, and m_ShopSaveMode is set to
                // ADDNEW for it.
                m_dbObject_Product_Shop.GetNewRow(m_dtTable_Product_Shop);
                m_dtTable_Product_Shop.Rows[0].AcceptChanges();

                m_ShopSaveMode = SaveMode.ADDNEW;
            }
            else
            {
                // Only the first row is shown. The bool casts need non-null boolean values, and
                // p_deli_type is used directly as the combo index.
                DataRow dr = m_dtTable_Product_Shop.Rows[0];
                chkPSoldout.IsChecked = (bool)dr["p_soldout"];
                chkPUse.IsChecked = (bool)dr["p_use"];

                chkPType1.IsChecked = (bool)dr["p_type1"];
                chkPType2.IsChecked = (bool)dr["p_type2"];
                chkPType3.IsChecked = (bool)dr["p_type3"];
                chkPType4.IsChecked = (bool)dr["p_type4"];

                chkPNaver.IsChecked = (bool)dr["p_naver"];
                cmbP_deli_type.SelectedIndex = int.Parse(dr["p_deli_type"].ToString());

                // A false opt_yn selects radOptYn1 and a true one selects radOptYn2.
                if ((bool)dr["opt_yn"] == false)
                {
                    radOptYn1.IsChecked = true;
                }
                else
                {
                    radOptYn2.IsChecked = true;
                }

                txtPMinBuy.Text = dr["p_min_buy"].ToString();
                txtPMaxBuy.Text = dr["p_max_buy"].ToString();
                txtMarketprice.Text = dr["marketprice"].ToString();
                // Any non-zero p_jegomax value counts as checked.
                chkJegomax.IsChecked = (GMod.ConvertToInt(dr["p_jegomax"]) != 0);


                m_ShopSaveMode = SaveMode.EDIT;
            }

            // Runs in both branches so grp_op's enabled state matches the radio button that was
            // just set.
            SetOpState();
        }

        //On화면에서 DB로 전송
        private bool AssignData_Shop()
        {
            try
            {
                DataRow dr;
                double jegomax;           //박스체크
                // Writes into the same Rows[0] that RefreshDataShop showed or created, so
                // LoadShopTable has to have run first. Each field goes through
                // ProductTable.ChangedAssign.
                dr = m_dtTable_Product_Shop.Rows[0];

                ProductTable.ChangedAssign(dr, "p_type1", chkPType1.IsChecked);
                ProductTable.ChangedAssign(dr, "p_type2", chkPType2.IsChecked);
                ProductTable.ChangedAssign(dr, "p_type3", chkPType3.IsChecked);
                ProductTable.ChangedAssign(dr, "p_type4", chkPType4.IsChecked);
                ProductTable.ChangedAssign(dr, "p_naver", chkPNaver.IsChecked);
                ProductTable.ChangedAssign(dr, "p_soldout", chkPSoldout.IsChecked);
                ProductTable.ChangedAssign(dr, "p_use", chkPUse.IsChecked);
                ProductTable.ChangedAssign(dr, "p_min_buy", txtPMinBuy.Text);
                ProductTable.ChangedAssign(dr, "p_max_buy", txtPMaxBuy.Text);
                ProductTable.ChangedAssign(dr, "marketprice", txtMarketprice.Text);
                ProductTable.ChangedAssign(dr, "p_deli_type", cmbP_deli_type.SelectedIndex);

                // radOptYn1 stores opt_yn false. Any other state of it stores true, mirroring the
                // load logic.
                if (radOptYn1.IsChecked == true)
                {
                    ProductTable.ChangedAssign(dr, "opt_yn", false);
                }
                else
                {
                    ProductTable.ChangedAssign(dr, "opt_yn", true);
                }

                //재고미만 표시
                jegomax = chkJegomax.IsChecked == true ? 1 : 0;
                // The check box is stored as 1 or 0 (as a double).
                ProductTable.ChangedAssign(dr, "p_jegomax", jegomax);


            }
            catch (Exception ex)
            {
                // Any exception, such as an empty table, is reported through GMod.ExceptionCommon
                // and the method returns false.
                GMod.ExceptionCommon(ex);
                return false;
            }

            return true;
        }

        private void radOptYn1_Click(object sender, RoutedEventArgs e)
        {
            // Both option radio buttons only refresh grp_op's enabled state.
            SetOpState();
        }
        private void radOptYn2_Click(object sender, RoutedEventArgs e)
        {
            SetOpState();
        }

        private void SetOpState()
        {
            // grp_op is disabled when radOptYn1 is checked and enabled otherwise, so option
            // products can be edited only with opt_yn true.
            if (radOptYn1.IsChecked == true)
            {
                grp_op.IsEnabled = false;
            }
            else
            {
                grp_op.IsEnabled = true;
            }
        }

        /// <summary>
        /// DB저장
        /// </summary>
        private void DbSaveOp()
        {
            string sql = string.Empty;
            DataTable dt = null;

            // With no option table loaded there is nothing to write.
            if (m_dtTable_Product_Op == null)
            {
                //저장할 옵션 없음
                return;
            }

            //사용할 쿼리 생성
            sql = "select * from product_so where parent_pcode = -1";
            // The parent_pcode = -1 filter is used to obtain a table with product_so's columns.
            // The child rows are built into it, and a null result stops the save silently.
            dt = GVar.Db.GetDataTable(sql, true, false);
            if (dt == null)
            {
                return;
            }

            //데이터 변환
            int nSeq = 1;
            // The pcode -1 input row is skipped. child_seq is renumbered from 1 in grid order,
            // ignoring the seq column. For example, grid rows 501, 502 and -1 become children 501
            // and 502 with seq 1 and 2. The later Rows.Count check relies on GetNewRow adding each
            // row to dt.
            for (int i = 0; i < m_dtTable_Product_Op.Rows.Count; i++)
            {
                DataRow dr_ = m_dtTable_Product_Op.Rows[i];
                if ((int)dr_["pcode"] != -1)
                {
                    DataRow dr = m_dbObject_Product_Op.GetNewRow(dt);
                    dr["parent_pcode"] = Code;
                    dr["child_pcode"] = dr_["pcode"];
                    dr["child_seq"] = nSeq++;
                    // Each built row is marked Unchanged before the whole table is handed to
                    // Mutil_Insert or Mutil_Update.
                    dr.AcceptChanges();
                }
            }

            if (dt.Rows.Count > 0)
            {
                // ADDNEW inserts the list. Any other save mode passes it to Mutil_Update. Either
                // failure shows a message and returns.
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (m_dbObject_Product_Op.Mutil_Insert(dt) == false)
                    {
                        MessageBox.Show(Properties.Resources.Str05942, Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (m_dbObject_Product_Op.Mutil_Update(dt) == false)
                    {
                        MessageBox.Show(Properties.Resources.Str05942, Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                // With no children left, EDIT mode calls Mutil_Delete for this product.
                // Int32.Parse throws if Code is not numeric.
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dbObject_Product_Op.Mutil_Delete(Int32.Parse(Code));
                }
            }
        }

        private void LoadProductOpTable()
        {
            // Builds the option list: children from product_so, names and codes from product_m,
            // and prices from product_d for the login office. Because the joins are inner joins, a
            // child with no product_d row for that office is not listed.
            string sql = @"SELECT ";
            sql += @" s.child_pcode AS pcode, s.child_seq AS seq, ";
            sql += @" m.code1, m.code2, m.name, d.saleprice, d.buyprice, d.baseprice, s.data_created";
            sql += @" FROM product_so AS s";
            sql += @" INNER JOIN product_m AS m ON s.child_pcode = m.code";
            sql += @" INNER JOIN product_d AS d ON m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode;
            sql += @" WHERE";
            sql += @" s.parent_pcode = " + Code;
            sql += @" ORDER BY s.child_seq, s.child_pcode";


            if (m_dtTable_Product_Op != null) { m_dtTable_Product_Op.Dispose(); }

            m_dtTable_Product_Op = GVar.Db.GetDataTable(sql, true, false);

            // The key on pcode lets Rows.Find look rows up by product code. The duplicate check
            // and the Find(-1) check for the input row depend on it.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Op, new string[] { "pcode" });

            dataGrid_Op.ItemsSource = m_dtTable_Product_Op;

            // The trailing input row is added after binding, so it appears as the grid's last row.
            AddEmptyProductOpRow();
        }

        /// <summary>
        /// 빈 Row 추가
        /// </summary>
        private void AddEmptyProductOpRow()
        {
            // Marks the input row: pcode -1 and seq 0 with an empty name. Only its name can be
            // edited, and DbSaveOp skips it.
            System.Data.DataRow dr = m_dtTable_Product_Op.NewRow();
            dr["name"] = "";
            dr["pcode"] = -1;
            dr["seq"] = 0;
            m_dtTable_Product_Op.Rows.Add(dr);
        }

        /// <summary>
        /// 데이터그리드3 키다운
        /// </summary>
        private void tableView_Op_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only when Enter is pressed while an editor is open on the name column.
            if (e.Key != Key.Return)
            {
                return;
            }
            if (dataGrid_Op.View.ActiveEditor == null)
            {
                return;
            }
            if (!(new string[] { "name" }.Contains(dataGrid_Op.CurrentColumn.FieldName)))
            {
                return;
            }

            string str1 = string.Empty;
            string str2 = string.Empty;

            if (dataGrid_Op.GetFocusedValue() != null) { str1 = dataGrid_Op.GetFocusedValue().ToString(); }
            if (dataGrid_Op.View.ActiveEditor != null && dataGrid_Op.View.ActiveEditor.EditValue != null) { str2 = dataGrid_Op.View.ActiveEditor.EditValue.ToString(); }

            // When both the cell and the editor are empty, the editor value is set to 1 and then
            // back to "", so the cell stays blank after two value changes.
            if (str1 == "" && str2 == "")
            {
                dataGrid_Op.View.ActiveEditor.EditValue = 1;
                dataGrid_Op.View.ActiveEditor.EditValue = "";
            }
        }

        /// <summary>
        /// 데이터그리드3 값이 변경시 다음행에 빈행추가
        /// </summary>
        private void tableView_Op_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object vNew = e.Value;
            System.Data.DataRowView rv = (System.Data.DataRowView)e.Row;
            DataRow dr = rv.Row;
            // A DBNull entry is replaced by the column type's non-null value from
            // GetDbNotNullValue and written into the row.
            if (vNew == System.DBNull.Value)
            {
                vNew = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Op.Columns[e.Column.FieldName].DataType);
                dr[e.Column.FieldName] = vNew;
            }

            //이전값과 변경값이 같으면 중단
            if (e.OldValue == vNew || e.OldValue.Equals(vNew)) return;
            dataGrid_Op.GetListIndexByRowHandle(e.RowHandle);
            // A row still in Added state, such as the input row, spawns a new empty row only when
            // its name changes. An Unchanged row with a pending proposed version has its edit
            // ended. In both cases AcceptChanges then leaves the row Unchanged, so only the newest
            // input row stays Added.
            if (dr.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "name")
                {
                    return;
                }
                AddEmptyProductOpRow();
            }
            else if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
            {
                dr.EndEdit();
            }
            dr.AcceptChanges();
        }

        /// <summary>
        /// 데이터그리드3 에디터 호출 전
        /// 로우인덱스가 맨마지막이면 상품명 편집만 가능
        /// </summary>
        private void tableView_Op_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // On the pcode -1 input row only the name column can open an editor.
            if (((System.Data.DataRowView)e.Row)["pcode"].ToString() == "-1" && e.Column.FieldName != "name")
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// 데이터그리드3, 컬럼이름 체크
        /// </summary>
        private void GridColumn_OpName_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow nRow = null;

            // PC config chooses one of three product search windows. Each is opened with the typed
            // text, the login office and multi-select, and its result is stored in
            // m_prodFindedTable_Op.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                //코파스 상품검색창 호출
                ProductDalvazoFindWindow.Params sParams = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                sParams.Ocode = GVar.LoginUser.OfficeCode;

                IFindBox objFind = new ProductTable.DataFind();
                sParams.IsAllowMultiSelect = true;

                m_prodFindedTable_Op = ProductTable.ShowMuitiFindWindow(objFind, sParams, Window.GetWindow(this));

            }
            else if (!Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                //상품검색창 호출
                ProductFindWindow.Params sParams = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                sParams.Ocode = GVar.LoginUser.OfficeCode;

                IFindBox objFind = new ProductTable.DataFind();
                sParams.IsAllowMultiSelect = true;

                m_prodFindedTable_Op = ProductTable.ShowMuitiFindWindow(objFind, sParams, Window.GetWindow(this));
            }
            else
            {
                //약식 상품검색창 호출
                ProductInformalFindWindow.Params sParams = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                sParams.Ocode = GVar.LoginUser.OfficeCode;

                IFindBox objFind = new ProductTable.DataFind();
                sParams.IsAllowMultiSelect = true;

                m_prodFindedTable_Op = ProductTable.ShowMuitiFindWindow(objFind, sParams, Window.GetWindow(this));
            }

            //검색된 상품목록이 있으면
            if (m_prodFindedTable_Op != null && m_prodFindedTable_Op.Rows.Count > 0)
            {
                // Each found product is rejected with a message if it is already listed or is this
                // product itself. The first accepted product fills the row being edited and later
                // ones are appended. For example, picking A (already listed), B and C fills the
                // current row with B and appends C.
                DataRow rowItem = ((System.Data.DataRowView)e.Row).Row;
                bool bfist = false;
                int nIndex = 0;
                string sName = string.Empty;

                //받은 데이터 갯수 만큼 순회
                for (int i = 0; i < m_prodFindedTable_Op.Rows.Count; i++)
                {
                    nRow = m_prodFindedTable_Op.Rows[i];

                    //이미 등록된 상품이면
                    if (m_dtTable_Product_Op.Rows.Find(nRow["code"]) != null)
                    {
                        e.IsValid = false;
                        e.ErrorContent = Properties.Resources.Str05945;
                        MsgBox.ShowInformation(e.ErrorContent.ToString());
                    }
                    //현재 행에 상품코드와 검색으로 받은 상품코드가 같으면
                    else if (this.Code == nRow["code"].ToString())
                    {
                        e.IsValid = false;
                        e.ErrorContent = Properties.Resources.Str05947;
                        MsgBox.ShowInformation(e.ErrorContent.ToString());
                    }
                    else
                    {
                        DataRow dr;
                        bool bInsert = false;
                        if (nIndex == 0)
                        {
                            dr = rowItem;
                        }
                        else
                        {
                            dr = m_dtTable_Product_Op.NewRow();
                            bInsert = true;
                        }
                        // seq is set to 0 for every added row because DbSaveOp renumbers child_seq
                        // from grid order.
                        dr["seq"] = 0;
                        dr["pcode"] = nRow["code"];
                        dr["code1"] = nRow["code1"];
                        dr["code2"] = nRow["code2"];
                        dr["saleprice"] = nRow["saleprice"];
                        dr["buyprice"] = nRow["buyprice"];
                        dr["baseprice"] = nRow["baseprice"];
                        dr["name"] = nRow["name"];
                        if (bInsert)
                        {
                            m_dtTable_Product_Op.Rows.Add(dr);
                        }
                        if (nIndex == 0)
                        {
                            sName = nRow["name"].ToString();
                        }
                        bfist = true;
                        nIndex++;
                    }
                }
                //받은 데이터중 1개라도 추가 가능한 상품이 있으면
                if (bfist)
                {
                    // If at least one product was accepted, the earlier invalid marks are
                    // overridden, the editor shows the first accepted name and m_bOpTouch is set.
                    // A new input row is added if the edited row was the -1 row and now holds a
                    // real code.
                    e.IsValid = true;
                    e.Handled = true;
                    //선택한 1개만 현재 행에 추가
                    dataGrid_Op.View.ActiveEditor.EditValue = sName;
                    m_bOpTouch = true;
                    if (m_dtTable_Product_Op.Rows.Find(-1) == null)
                        AddEmptyProductOpRow();
                    dataGrid_Op.RefreshData();
                }
            }
            else
            {
                // No result: the editor is closed, and if Enter was pressed the focus stays on the
                // current cell.
                dataGrid_Op.View.HideEditor();
                if (dataGrid_Op.IsEnterKeyPressed)
                {
                    dataGrid_Op.StayCurrentCell(e);
                }
            }

        }

        /// <summary>
        /// 엔터키가 눌렸을때만 다음 필드로 이동
        /// </summary>
        private void dataGrid_Op_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Acts only after the window is loaded and only when the column change came from
            // Enter.
            if (!IsLoaded) { return; }
            if (!(Keyboard.IsKeyDown(Key.Return) || dataGrid_Op.IsEnterKeyPressed)) { return; }

            // A column that cannot be edited is skipped by moving to the next cell.
            if (!IsTabStopColumnOp(e.NewColumn.FieldName))
            {
                tableView_Op.MoveNextCell();

            }
        }

        /// <summary>
        /// 컬럼이 Tab-Stop인지 판단. true의 의미는 차단
        /// </summary>
        private bool IsTabStopColumnOp(string _fieldName)
        {
            // Returns true, meaning the column is skipped, only when the column exists and its
            // AllowEditing value is not True. Default and False both count as not editable, and an
            // unknown field name returns false.
            bool bReturn = true;
            if (dataGrid_Op.Columns[_fieldName] == null)
            {
                return false;
            }
            if ((DevExpress.Utils.DefaultBoolean)dataGrid_Op.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.True)
            {
                bReturn = false;
            }

            return bReturn;
        }

    }
}
