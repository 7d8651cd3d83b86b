/*
 * Handles the product save window's Enter-key navigation and delete buttons in the sales-customer
 * exception grid and the three open-market grids, saving exception rows to product_e_customer,
 * local image display and download checks, the product-part combo refresh, and the product's
 * open-market links. Open-market links flow one way: LoadOmProductTable reads om_prod_link into
 * m_dtTable_Product_Om, RefreshDataOmProduct splits it by om_key 1, 3 and 6 into three per-market
 * copies bound to grids, and AssignData_Om_New merges the edited copies back. OmIsValid_New and
 * DbSaveOm read only m_dtTable_Product_Om, so grid edits reach them only after AssignData_Om_New
 * has run. For images, ImageDownBrinelixYn fills the six slots of m_DownFileBrinelixName for a
 * row, and ImageDownHpfload downloads whatever URLs those slots hold.
 */
using MjLib;
using BCrypt.Net;
using MjWpfForms;
using MjWpfControls;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Security.Cryptography.X509Certificates;
using AxLGUBASEOPENAPILib;
using AxKisPosAgentLib;
using J3Main.Properties;

namespace J3Main
{
    public partial class ProductSetSaveWindow : Window
    {
        #region [DataGrid 현재 cell의 이동]

        //엔터시, 체크박스일경우 Cell이동이 안되도록 세팅
        private void dataGrid_Cust_Except_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // Column changes raised before the window has loaded are ignored, so only navigation
            // after load can push the cell forward.
            if (!this.IsLoaded) { return; }

            // Only a change caused by Enter is handled, either because the key is down now or
            // because the grid recorded an Enter press; Tab and mouse changes are left as they
            // are.
            if (!Keyboard.IsKeyDown(Key.Return) && !this.dataGrid_Cust_Except.IsEnterKeyPressed)
            { return; }

            //TabStop = false의 column에 현재 값이면 Tab을 next으로 이동
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                // When IsTabStopColumn rejects the newly entered column, focus moves one cell
                // further so Enter passes over it.
                this.tableView_Cust_Except.MoveNextCell();
            }
        }
        #endregion

        #region [ 매출거래처예외 관련 메서드 ]

        // 매출거래처 예외 테이블 Db 저장
        private void DbSaveExcept(string _boxCode = null)
        {
            // Nothing is written or deleted when the exception table was never loaded.
            string StrSelect = string.Empty;
            DataTable dtExcept = null;

            if (this.m_dtTable_Product_Except == null) return;

            // Filtering on pcode -1 returns a table with the columns of product_e_customer for the
            // rows built below to be added to.
            StrSelect = @"select * from product_e_customer where pcode = -1";
            dtExcept = GVar.Db.GetDataTable(StrSelect, true);
            // A null result means the query failed; the method then returns without saving or
            // showing a message.
            if (dtExcept == null) return;

            for (int ix = 0; ix < m_dtTable_Product_Except.Rows.Count; ix++)
            {
                DataRow drRow = m_dtTable_Product_Except.Rows[ix];

                // Rows whose ccode is still -1 are blank entry rows and are skipped. Example: grid
                // rows with ccode 12, 37 and -1 give two rows to save.
                if ((int)drRow["ccode"] != -1)  //새 행임에도 불구하고 수정된 경우의 row Update 되지 않도록
                {
                    DataRow dtRow = m_dbObject_Product_Except.GetNewRow(dtExcept);
                    dtRow["ocode"] = GVar.LoginUser.OfficeCode; //지사코드
                    // When a box code is passed, the rows are saved under that product code
                    // instead of this window's Code, so the same exception list can be written for
                    // another product.
                    if (_boxCode == null)
                    {
                        dtRow["pcode"] = this.Code;
                    }
                    else
                    {
                        dtRow["pcode"] = _boxCode;
                    }
                    dtRow["ccode"] = drRow["ccode"];
                    dtRow["except_yn"] = drRow["except_yn"];
                    dtRow["data_creator"] = GVar.LoginUser.UserCode;
                    dtRow.AcceptChanges();
                }
            }

            // ADDNEW and COPY insert every built row and any other mode updates them; a failed
            // call shows a message and ends the method.
            if (dtExcept.Rows.Count > 0)
            {
                //insert, update 분리 저장
                if (this.m_saveMode == SaveMode.ADDNEW || this.m_saveMode == SaveMode.COPY)
                {
                    if (!this.m_dbObject_Product_Except.Mutil_Insert(dtExcept))
                    {
                        MessageBox.Show("e수발주 중지 예외 거래처 저장에 실패하였습니다.", Properties.Resources.Str01055);
                        return;
                    }
                }
                else if (!this.m_dbObject_Product_Except.Mutil_Update(dtExcept))
                {
                    MessageBox.Show("e수발주 중지 예외 거래처 저장에 실패하였습니다.", Properties.Resources.Str01055);
                    return;
                }
            }
            else if (this.m_saveMode == SaveMode.EDIT)
            {
                // 혹시 저장 중에 등록된 게 있을 수 있으니 삭제하기 전에 먼저 결과셋 저장
                m_dbObject.GetBeforeTable = DbObject.ProductTable.GetDeleteQueryResult("product_e_customer", int.Parse(this.Code), 0, 0);
                // The rows were captured before this delete because they can no longer be read
                // once it runs; they are logged only when the capture returned any.
                this.m_dbObject_Product_Except.Mutil_Delete(int.Parse(this.Code),GVar.LoginUser.OfficeCode,-1);
                if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0)
                    m_dbObject.WriteDeletedLog(m_dbObject.GetBeforeTable, "product_e_customer");
            }
        }

        //삭제(Button Click event)
        private void CellButtonClick_Except()
        {
            int hwnd;
            bool blnCngOn = false;
            // Negative handles are not data rows, so nothing is deleted when no data row is
            // focused.
            if (dataGrid_Cust_Except.View.FocusedRowHandle < 0) return;

            hwnd = dataGrid_Cust_Except.View.FocusedRowHandle;

            DataRowView drvExcept = dataGrid_Cust_Except.GetRow(hwnd) as DataRowView;
            if (drvExcept == null) return;
            DataRow dr = drvExcept.Row;
            // The blank entry row (ccode -1) cannot be deleted; it stays as the place to add the
            // next customer.
            if (dr["ccode"].ToString() == "-1") {  //새 행인 경우
                //삭제처리 하지 않음(마지막)
                return;
            }

            if (MessageBox.Show(Properties.Resources.Str05946, "중지 예외 거래처", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // Whether the deleted row had except_yn checked is remembered so the check can be
            // passed on after the delete.
            if (Convert.ToBoolean(dr["except_yn"])) blnCngOn = true;

            GVar.Db.DataRowDelete(this.m_dtTable_Product_Except, dr["ccode"].ToString());
            //전체등록(ccode == 0) and 마지막 행 하나 남은 경우 그냥 체크는 삭제..

            if ((blnCngOn) && (this.m_dtTable_Product_Except.Rows.Count > 1))
            {
                this.m_dtTable_Product_Except.Rows[0]["except_yn"] = true;
            }

            // AcceptChanges commits the deletion and leaves every row Unchanged, which is the only
            // state from which SetAdded below is allowed.
            this.m_dtTable_Product_Except.AcceptChanges();

            //새 행 추가..
            this.m_dtTable_Product_Except.Rows[m_dtTable_Product_Except.Rows.Count - 1].SetAdded();
            this.dataGrid_Cust_Except.View.Focus();

            // Marks the exception list as changed by the user.
            m_bExcept = true;
        }

        //그리드 안의 삭제 버튼 이벤트
        private void ButtonEditSettings_DefaultButtonClick_Except(object sender, RoutedEventArgs e)
        {
            // The delete runs later on the dispatcher rather than inside the button event, so the
            // confirmation box and row removal happen after the grid has finished handling the
            // click.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Except));
        }
        private void chkEord_Stop_yn_Click(object sender, RoutedEventArgs e)
        {
            // The click changes the exception panel only when AddonBeng9292 is on; IsChecked ==
            // true treats the indeterminate (null) state as unchecked and hides the panel.
            if (GVar.ConfigDB.AddonBeng9292)
            {
                //지사에서 e수발주를 지사의 판단에 따라 매출거래별로 중지할 수 있도록 변경
                if (chkEord_Stop_yn.IsChecked == true)
                {
                    dpExcept.Visibility = System.Windows.Visibility.Visible;
                }
                else 
                {
                    dpExcept.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        #endregion

        #region  BRINELIX Value Change ======================================================================================
        private void cmbBrinelixMiscMast_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion

        //##############################################################################################################################
        //   BRINELIX 이미지 등록
        //##############################################################################################################################
        #region BRINELIX 이미지 등록

        //공통적으로 사용할 Image Control 생성
        private void Image_Fresh_Brinelix(Image _img, string _data, string _code)
        {
            // Takes the text after the last '/'. Example: "img/a/123.jpg" gives "123.jpg"; with no
            // '/', LastIndexOf returns -1 and the whole string is used.
            string sFileName = _data.Substring(_data.LastIndexOf('/') + 1, (_data.Length - _data.LastIndexOf('/') - 1));
            // Cached copies are kept per product under m_sLocalFilePathBrinelix\code\fileName.
            string sFilePath = m_sLocalFilePathBrinelix + "\\" + _code + "\\" + sFileName;

            System.Uri InUrl = new System.Uri(DbObject.ProductTable.GetImageUri(_data));

            // The file at the image URI's local path is shown first; otherwise the cached copy is
            // tried, and when neither exists Source is left as it was. Tag always receives the raw
            // value so it is kept even without a picture.
            if (System.IO.File.Exists(InUrl.LocalPath.ToString()))
            {
                BitmapImage imgBitmap = new BitmapImage(InUrl);                     //비트맵으로 읽어들임
                _img.Source = imgBitmap;                                            //비트맵 이미지 보여줌
                _img.Tag = _data;
            }
            else
            {
                _img.Tag = _data;
                if (System.IO.File.Exists(sFilePath))
                {
                    BitmapImage imgBitmap = BaseClasses.ModProdImage.BitmapFromUri(new System.Uri(sFilePath)); //줄여 엑박으로 표현
                    _img.Source = imgBitmap;                                        //비트맵 이미지 보여줌
                    _img.Tag = _data;
                }
                else
                {
                    _img.Tag = _data;
                }
            }
        }

        //이미지 로컬파일--------
        //상품코드 링크 HPF서버에등록된 상품 존재여부 검색
        private bool ImageDownBrinelixYn(DataRow _nRow)
        {
            // Returns true when at least one of pic1 to pic6 still needs downloading; slot n of
            // m_DownFileBrinelixName is filled from column pic(n+1).
            bool blnYn = false;

            string sUrl = string.Empty;
            string sFileName = string.Empty;
            string sFilePath = string.Empty;

            string sCode = _nRow["code"].ToString();    //상품 코드
            // The per-product cache folder is created before checking, so the cached-file checks
            // and the later download share one existing directory.
            MjLib.FileDir.CreateDirectoryIfNotExist(m_sLocalFilePathBrinelix + "\\" + sCode);

            //대표이미지1 체크
            if (_nRow["pic1"].ToString() != "")
            {
                System.Uri InUrl = new System.Uri(DbObject.ProductTable.GetImageUri(_nRow["pic1"].ToString()));
                if (System.IO.File.Exists(InUrl.LocalPath.ToString()))
                {
                    m_DownFileBrinelixName[0] = "";
                }
                else
                {
                    sUrl = _nRow["pic1"].ToString();
                    sFileName = sUrl.Substring(sUrl.LastIndexOf('/') + 1, (sUrl.Length - sUrl.LastIndexOf('/') - 1));
                    if (!System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + sCode + "\\" + sFileName))
                    {
                        m_DownFileBrinelixName[0] = sUrl;
                        blnYn = true;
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

            //대표이미지2 체크
            if (_nRow["pic2"].ToString() != "")
            {
                System.Uri InUrl = new System.Uri(DbObject.ProductTable.GetImageUri(_nRow["pic2"].ToString()));
                if (System.IO.File.Exists(InUrl.LocalPath.ToString()))
                {
                    m_DownFileBrinelixName[1] = "";
                }
                else
                {
                    sUrl = _nRow["pic2"].ToString();
                    sFileName = sUrl.Substring(sUrl.LastIndexOf('/') + 1, (sUrl.Length - sUrl.LastIndexOf('/') - 1));
                    if (!System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + sCode + "\\" + sFileName))
                    {
                        m_DownFileBrinelixName[1] = sUrl;
                        blnYn = true;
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

            //대표이미지3 체크
            if (_nRow["pic3"].ToString() != "")
            {
                System.Uri InUrl = new System.Uri(DbObject.ProductTable.GetImageUri(_nRow["pic3"].ToString()));
                if (System.IO.File.Exists(InUrl.LocalPath.ToString()))
                {
                    m_DownFileBrinelixName[2] = "";
                }
                else
                {
                    sUrl = _nRow["pic3"].ToString();
                    sFileName = sUrl.Substring(sUrl.LastIndexOf('/') + 1, (sUrl.Length - sUrl.LastIndexOf('/') - 1));
                    if (!System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + sCode + "\\" + sFileName))
                    {
                        m_DownFileBrinelixName[2] = sUrl;
                        blnYn = true;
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
            //대표이미지4 체크
            if (_nRow["pic4"].ToString() != "")
            {
                System.Uri InUrl = new System.Uri(DbObject.ProductTable.GetImageUri(_nRow["pic4"].ToString()));
                if (System.IO.File.Exists(InUrl.LocalPath.ToString()))
                {
                    m_DownFileBrinelixName[3] = "";
                }
                else
                {
                    sUrl = _nRow["pic4"].ToString();
                    sFileName = sUrl.Substring(sUrl.LastIndexOf('/') + 1, (sUrl.Length - sUrl.LastIndexOf('/') - 1));
                    if (!System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + sCode + "\\" + sFileName))
                    {
                        m_DownFileBrinelixName[3] = sUrl;
                        blnYn = true;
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
            //대표이미지5 체크
            if (_nRow["pic5"].ToString() != "")
            {
                System.Uri InUrl = new System.Uri(DbObject.ProductTable.GetImageUri(_nRow["pic5"].ToString()));
                if (System.IO.File.Exists(InUrl.LocalPath.ToString()))
                {
                    m_DownFileBrinelixName[4] = "";
                }
                else
                {
                    sUrl = _nRow["pic5"].ToString();
                    sFileName = sUrl.Substring(sUrl.LastIndexOf('/') + 1, (sUrl.Length - sUrl.LastIndexOf('/') - 1));
                    if (!System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + sCode + "\\" + sFileName))
                    {
                        m_DownFileBrinelixName[4] = sUrl;
                        blnYn = true;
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
            //대표이미지6 체크
            if (_nRow["pic6"].ToString() != "")
            {
                System.Uri InUrl = new System.Uri(DbObject.ProductTable.GetImageUri(_nRow["pic6"].ToString()));
                if (System.IO.File.Exists(InUrl.LocalPath.ToString()))
                {
                    m_DownFileBrinelixName[5] = "";
                }
                else
                {
                    sUrl = _nRow["pic6"].ToString();
                    sFileName = sUrl.Substring(sUrl.LastIndexOf('/') + 1, (sUrl.Length - sUrl.LastIndexOf('/') - 1));
                    if (!System.IO.File.Exists(m_sLocalFilePathBrinelix + "\\" + sCode + "\\" + sFileName))
                    {
                        m_DownFileBrinelixName[5] = sUrl;
                        blnYn = true;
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
            // Example: pic1 empty, pic2 already cached and pic3 missing everywhere leave slots "",
            // "" and pic3's URL, and the method returns true.
            return blnYn;
        }
        #endregion

        /// <summary>
        /// 상품코드 링크 HPF서버에등록된 상품 다운로드
        /// </summary>
        /// <param name="_nRow"></param>
        private void ImageDownHpfload(DataRow _nRow)
        {
            // Expects m_DownFileBrinelixName to have just been filled by ImageDownBrinelixYn for
            // this same row.
            string sCode = _nRow["code"].ToString();    //상품 코드

            string sTextData = string.Empty;
            // Starting at -1 makes intCnt end as the number of files other than the first one
            // named. Example: three URLs give "[first.jpg]" plus Str05968 formatted with 2; a
            // single URL gives intCnt 0 and Str05967 is appended instead.
            int intCnt = -1;
            foreach (string sUrl in m_DownFileBrinelixName)
            {
                if (sUrl != "")
                {
                    if (sTextData == "")
                    {
                        // Only the first file's name is shown, in brackets.
                        sTextData = "[" + sUrl.Substring(sUrl.LastIndexOf('/') + 1, (sUrl.Length - sUrl.LastIndexOf('/') - 1)) + "]";
                    }
                    intCnt = intCnt + 1;
                }
            }

            if (intCnt > 0)
            {
                sTextData += string.Format(Properties.Resources.Str05968, intCnt.ToString());
            }
            else
            {
                sTextData += Properties.Resources.Str05967;
            }
            //로딩창
            WaitDialog waitDlg = new WaitDialog(this, sTextData);
            //이미지 순차로 다운로드
            BaseClasses.ModBrinelixProc.FileDownload(m_DownFileBrinelixName, sCode);

            if (waitDlg != null) { waitDlg.Close(); waitDlg = null; }
        }
        //########################################################################################################################################
        // #  부위 설정 관련
        // #######################################################################################################################################
        #region 부위 설정 관련 

        private void btnMarsaProdPart_Click(object sender, RoutedEventArgs e)
        {
            MarsaProdPartManageWindow _win2 = new MarsaProdPartManageWindow();
            _win2.Owner = this;

            // The part combo is reloaded only when the management dialog returns true, and Fill is
            // given the current selected value along with the new list.
            if (_win2.ShowDialog() == true)
            {
                Modules.FillComboBoxUtil.Fill(this.cmbBramezaProdPart, DbObject.BramezaProdPartMTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE
                    , cmbBramezaProdPart.SelectedValue);
            }

        }



        #endregion

        //##############################################################################################################################
        //   오픈마켓 데이터 처리
        //##############################################################################################################################

        #region 오픈마켓 데이터 데이터 처리
        private void LoadOmProductTable()
        {
            // Loads this product's links together with each store's name; the inner join leaves
            // out links whose key_code has no om_sitekey row.
            string StrSelect = " SELECT l.om_key, l.pcode, l.om_pcode, l.om_opcode ";
            StrSelect += ", l.key_code, s.store_name ";
            StrSelect += " FROM om_prod_link AS l ";
            StrSelect += " INNER JOIN om_sitekey AS s ON l.key_code = s.code";
            StrSelect += " WHERE  ";
            StrSelect += " l.pcode = " + GMod.ConvertToInt(this.Code);
            StrSelect += " ORDER BY l.om_key";

            if (m_dtTable_Product_Om != null)
            {
                // The previous table is disposed before being replaced, since this method can run
                // again for the same window.
                m_dtTable_Product_Om.Dispose();
            }
            m_dtTable_Product_Om = GVar.Db.GetDataTable(StrSelect, true);

            // On failure the grids are not refreshed and m_dtTable_Product_Om stays null, which
            // DbSaveOm checks before saving.
            if (m_dtTable_Product_Om == null)
            {
                MessageBox.Show("오픈마켓 상품정보 가져오기가 실패하였습니다.", Properties.Resources.Str01055);
                return;
            }

            // In COPY mode links read from the source product count as changed at once, so they
            // are saved for the new product even if nobody edits them.
            m_bOmTouch = false;
            //복사로 인해 자료조회 되는건..
            if (m_saveMode == SaveMode.COPY && m_dtTable_Product_Om.Rows.Count > 0)
            {
                m_bOmTouch = true;
            }

            RefreshDataOmProduct();
        }

        private void RefreshDataOmProduct()
        {
            // Each market gets its own table: a copy of its rows, or an empty Clone with the same
            // columns, because CopyToDataTable throws on an empty sequence. Edits in these copies
            // do not reach m_dtTable_Product_Om until AssignData_Om_New runs.
            DataRow[] foundRows = m_dtTable_Product_Om.Select("om_key = 1");
            m_dtTable_Product_Naver = foundRows.Length == 0 ? m_dtTable_Product_Om.Clone() : foundRows.CopyToDataTable();
            foundRows = m_dtTable_Product_Om.Select("om_key = 3");
            m_dtTable_Product_11st = foundRows.Length == 0 ? m_dtTable_Product_Om.Clone() : foundRows.CopyToDataTable();
            // 쿠팡
            foundRows = m_dtTable_Product_Om.Select("om_key = 6");
            m_dtTable_Product_Coupang = foundRows.Length == 0 ? m_dtTable_Product_Om.Clone() : foundRows.CopyToDataTable();


            // A blank entry row is added at the end of each market whose store list is not empty.
            AddEmptyOpenMarketRow(this.m_dtTable_Product_Naver, 1, storeListMap[1]);
            AddEmptyOpenMarketRow(this.m_dtTable_Product_11st, 3, storeListMap[3]);
            AddEmptyOpenMarketRow(this.m_dtTable_Product_Coupang, 6, storeListMap[6]);

            this.dataGrid_Naver.ItemsSource = this.m_dtTable_Product_Naver.DefaultView;
            this.dataGrid_11st.ItemsSource = this.m_dtTable_Product_11st.DefaultView;
            this.dataGrid_Coupang.ItemsSource = this.m_dtTable_Product_Coupang.DefaultView;


        }

        private void AddEmptyOpenMarketRow(DataTable _dataTable, int _omKey, List<StoreItem> _storeItems)
        {
            // A market with no stores gets no blank row, so its grid shows only existing links.
            if (_storeItems == null || _storeItems.Count == 0)
            {
                return;
            }
            
            DataRow drEmptyRow = _dataTable.NewRow();
            drEmptyRow["om_key"] = _omKey;
            // A new product has no code yet, so its blank rows carry pcode -1; DbSaveOm writes
            // this.Code over pcode in every row anyway.
            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                drEmptyRow["pcode"] = -1;
            }
            else
            {
                drEmptyRow["pcode"] = this.Code;
            }
            // The empty om_pcode is what marks the blank row: the delete button ignores it and
            // AssignData_Om_New drops or skips it.
            drEmptyRow["om_pcode"] = "";
            drEmptyRow["om_opcode"] = "";
            // The blank row defaults to the first store in the market's list.
            drEmptyRow["key_code"] = GMod.ConvertToInt(_storeItems[0].key_code.ToString());
            _dataTable.Rows.Add(drEmptyRow);
        }
        #region 데이터 데이터 처리
        /// <summary>
        /// 오픈마켓 데이터 저장
        /// </summary>
        /// <returns></returns>
        private bool AssignData_Om_New()
        {
            try
            {

                // Fixed order: Naver (om_key 1), 11st (3), Coupang (6).
                OpenDtArray = new DataTable[3] { this.m_dtTable_Product_Naver
                    , this.m_dtTable_Product_11st
                    , this.m_dtTable_Product_Coupang
                };

                for (int i = 0; i < OpenDtArray.Length; i++)
                {
                    var obj = new
                    {
                        dt = OpenDtArray[i]
                    };
                    // Blank rows are dropped only when the table has other rows. Example: a lone
                    // blank row stays, but its empty om_pcode stops it from being imported below.
                    if (obj.dt.Rows.Count > 1)
                    {
                        foreach (var row in obj.dt.Select("om_pcode = ''"))
                        {
                            obj.dt.Rows.Remove(row);
                        }
                        obj.dt.AcceptChanges();
                    }

                    if (obj.dt != null && obj.dt.Rows.Count > 0)
                    {
                        var isTouched = false;
                        // Collects the om_key values in this market's table, normally just its own
                        // key.
                        var targetOmKeys = obj
                            .dt
                            .AsEnumerable()
                            .Select(row => row["om_key"].ToString()).Distinct().ToList();

                        // All master rows for those keys are removed and the grid rows imported
                        // again, so a market's links are replaced by the grid content. A market
                        // left with only its blank row therefore loses all its links.
                        foreach (var row in m_dtTable_Product_Om
                            .AsEnumerable()
                            .Where((row) =>
                            {
                                return targetOmKeys.Contains(row["om_key"].ToString());
                            }).ToList())
                        {
                            m_dtTable_Product_Om.Rows.Remove(row);
                            isTouched = true;
                        }

                        foreach (DataRow row in obj.dt.Rows)
                        {
                            var omKey = row["om_key"].ToString().Trim();
                            var pcode = row["pcode"].ToString().Trim();
                            var omPcode = row["om_pcode"].ToString().Trim();
                            var omOpcode = row["om_opcode"].ToString().Trim();
                            // A grid row is imported only when it has a code and no master row
                            // matches it on om_key, pcode, om_pcode and om_opcode; grid values are
                            // trimmed before comparing, master values are not.
                            if (!string.IsNullOrEmpty(omPcode) && m_dtTable_Product_Om
                                .AsEnumerable()
                                .Any(tableRow =>
                                    tableRow["om_key"].ToString() == omKey &&
                                    tableRow["pcode"].ToString() == pcode &&
                                    tableRow["om_pcode"].ToString() == omPcode &&
                                    tableRow["om_opcode"].ToString() == omOpcode
                                   ) == false)
                            {
                                m_dtTable_Product_Om.ImportRow(row);
                                isTouched = true;
                            }
                        }
                        // Any removal or import sets the flag, even when the same rows were
                        // removed and imported again; the flag is never cleared here.
                        if (isTouched)
                        {
                            m_bOmTouch = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are passed to GMod.ExceptionCommon and reported to the caller as
                // false.
                GMod.ExceptionCommon(ex);
                return false;
            }
            return true;
        }

        //Product수정시 바.. 선택된 값이 없을수도 있다.
        private void DbSaveOm()
        {
            string StrSelect = string.Empty;
            DataTable dtOm = null;
            DataTable dtTable = null;

            if (m_dtTable_Product_Om == null) return;

            // The current database rows serve both as a column template and as the list checked
            // for rows to delete.
            StrSelect = "select * from om_prod_link where pcode = " + GMod.ConvertToInt(this.Code);
            dtOm = GVar.Db.GetDataTable(StrSelect, true);
            if (dtOm == null) return;

            if (m_dtTable_Product_Om == null) return;

            // Clone gives an empty table with the same columns for the rows to write.
            dtTable = dtOm.Clone();
            for (int ix = 0; ix < m_dtTable_Product_Om.Rows.Count; ix++)
            {
                DataRow drRow = m_dtTable_Product_Om.Rows[ix];

                DataRow dtRow = m_dbObject_Product_Om.GetNewRow(dtTable);
                dtRow["om_key"] = drRow["om_key"].ToString();
                dtRow["key_code"] = drRow["key_code"].ToString();
                dtRow["om_pcode"] = drRow["om_pcode"].ToString();
                // An empty option code is not copied, so the new row keeps its default value for
                // om_opcode.
                if (!string.IsNullOrEmpty(drRow["om_opcode"].ToString()))
                {
                    dtRow["om_opcode"] = drRow["om_opcode"].ToString();
                }
                // pcode is always this window's Code, which replaces the -1 put on blank rows for
                // new products.
                dtRow["pcode"] = this.Code;
                dtRow["data_creator"] = GVar.LoginUser.UserCode;
                dtRow["data_updater"] = GVar.LoginUser.UserCode;
                dtRow.AcceptChanges();
            }

            // ADDNEW and COPY insert every row; other modes update and then delete database rows
            // no longer present.
            if (dtTable.Rows.Count > 0)
            {
                //insert, update 분리 저장
                if (this.m_saveMode == SaveMode.ADDNEW ||
                    this.m_saveMode == SaveMode.COPY)
                {
                    if (!this.m_dbObject_Product_Om.Mutil_Insert(dtTable))
                    {
                        MessageBox.Show("오픈마켓 상품 정보를 저장하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    // A failed update shows a message, but the delete step below still runs.
                    if (!this.m_dbObject_Product_Om.Mutil_Update(dtTable))
                    {
                        MessageBox.Show("오픈마켓 상품 정보를 저장하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
                    }

                    // Database rows are matched to the new rows by the pair om_key and key_code
                    // only. Example: the database holds (1, 10) and (3, 20) and the rows now hold
                    // (1, 10), so Mutil_Delete is called with Code, 3 and 20.
                    var notFoundRows = dtOm
                        .AsEnumerable()
                        .Where(row =>
                        {
                            return !dtTable
                                .AsEnumerable()
                                .Any(tableRow =>
                                    tableRow["om_key"].ToString() == row["om_key"].ToString() &&
                                    tableRow["key_code"].ToString() == row["key_code"].ToString()
                                );
                        }).ToList();

                    if(notFoundRows != null && notFoundRows.Count > 0) {
                        foreach (var row in notFoundRows)
                        {
                            this.m_dbObject_Product_Om.Mutil_Delete(
                                Int32.Parse(this.Code),
                                Int32.Parse(row["om_key"].ToString()),
                                Int32.Parse(row["key_code"].ToString())
                            );
                        }
                    }
                }
            }
            else
            {
                // When no links remain in EDIT mode, Mutil_Delete is called with -1 for both
                // om_key and key_code; ADDNEW and COPY write nothing.
                if (this.m_saveMode == SaveMode.EDIT)
                {
                    this.m_dbObject_Product_Om.Mutil_Delete(Int32.Parse(this.Code), -1, -1);
                }
            }

        }

        /// <summary>
        /// 오픈마켓 데이터 검증
        /// </summary>
        /// <returns></returns>
        private bool OmIsValid_New()
        {
            string resultOm = string.Empty;
            string strSelectOm = string.Empty;

            // Runs one query per link to find the same om_key, om_pcode and om_opcode already used
            // by a different product.
            for (int ix = 0; ix < m_dtTable_Product_Om.Rows.Count; ix++)
            {
                DataRow drRow = m_dtTable_Product_Om.Rows[ix];
                
                // Single quotes are doubled so the codes stay inside their SQL string literals.
                // Example: A'1 is sent as 'A''1'.
                strSelectOm = string.Format(" SELECT * FROM {0} WHERE om_key = {1} AND pcode <> {2} AND om_pcode = '{3}' AND om_opcode = '{4}' ", "om_prod_link", drRow["om_key"].ToString(), GMod.ConvertToInt(this.Code), drRow["om_pcode"].ToString().Replace("'", "''"), drRow["om_opcode"].ToString().Replace("'", "''"));
                
                DataTable dtOm = GVar.Db.GetDataTable(strSelectOm, true);

                if (dtOm != null && dtOm.Rows.Count > 0)
                {
                    // Keys 1, 3 and 6 get a market name in front of the message; any other key
                    // gets no name.
                    switch (GMod.ConvertToInt(drRow["om_key"].ToString()))
                    {
                        case 1:
                            resultOm = "스마트스토어"; break;
                        case 3:
                            resultOm = "11번가"; break;
                        case 6:
                            resultOm = "쿠팡"; break;
                    }

                    resultOm += " 상품정보에 등록하신 코드는 이미 다른 상품에 등록된 코드입니다. 확인 후 다시 등록해주십시오 ";
                    resultOm += "\n(상품코드 : " + drRow["om_pcode"].ToString();
                    if (!string.IsNullOrEmpty(drRow["om_opcode"].ToString()))
                    {
                        resultOm += " 옵션코드 : " + drRow["om_opcode"].ToString();
                    }
                    resultOm += ")";

                    if (!string.IsNullOrEmpty(resultOm))
                    {
                        MessageBox.Show(resultOm);
                        // Stops at the first conflict after showing it; true is returned only when
                        // no link conflicts, including when there are no links at all.
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        //오픈마켓 그리드 이벤트 처리
        ////엔터시, 체크박스일경우 Cell이동이 안되도록 세팅
        private void dataGrid_OpenMarket_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded) { return; }

            // The grid comes from sender, so one handler serves all three market grids.
            if (!Keyboard.IsKeyDown(Key.Return) && !((MjDataGrid)sender).IsEnterKeyPressed)
            { return; }

            //TabStop = false의 column에 현재 값이면 Tab을 next으로 이동
            if (!IsTabStopColumn_OpenMarket(e.NewColumn.FieldName, sender))
            {
                ((MjDataGrid)sender).View.MoveNextCell();
            }
            else
            {
                // For tab-stop columns the editor is opened after a 100 ms one-shot delay when
                // none is active. Tick is attached after Start, but the timer runs on this
                // dispatcher and cannot tick before this method returns.
                System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
                timer.Start();
                timer.Tick += (object sender2, EventArgs args) =>
                {
                    // Stopping on the first tick makes the timer fire once.
                    timer.Stop();

                    if (((MjDataGrid)sender).View.ActiveEditor == null)
                    {
                        ((MjDataGrid)sender).View.ShowEditor();
                    }
                };
            }
        }
        //삭제
        //그리드 안의 삭제 버튼 이벤트
        private void ButtonEditSettings_OpenMarket(object sender, RoutedEventArgs e)
        {
            // Deferred to the dispatcher; walks up the visual tree from the button to its
            // MjDataGrid so one handler serves every market grid. Nothing happens if sender is not
            // a Button or has no MjDataGrid ancestor.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Button btn = sender as Button;
                if (btn == null)
                {
                    return;
                }
                DependencyObject parent = btn;

                while (parent != null && !(parent is MjDataGrid))
                {
                    parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                }

                MjDataGrid dataGrid = parent as MjDataGrid;
                if (dataGrid != null)
                {
                    string name = dataGrid.Name;
                    CellButtonClick_OpenMarket(dataGrid);
                }
            }));
        }

        private void CellButtonClick_OpenMarket(object sender)
        {
            MjDataGrid targetDataGrid = sender as MjDataGrid;
            if (targetDataGrid == null)
            {
                return;
            }
            int rowHandle = targetDataGrid.View.FocusedRowHandle;
            if (rowHandle < 0)
            {
                return;
            }

            DataTable dtTable = null;
            List<StoreItem> storeItems = new List<StoreItem>();
            int omKey = 0;
            // The grid's name picks the market table, om_key and store list; the delete only
            // changes that market table, and m_dtTable_Product_Om and the database follow later
            // through AssignData_Om_New and DbSaveOm.
            switch (targetDataGrid.Name.ToString()) {
                case "dataGrid_Naver": {
                    dtTable =  m_dtTable_Product_Naver;
                    omKey = 1;
                    storeItems = storeListMap[1];
                    break;
                }
                case "dataGrid_11st": {
                    dtTable =  m_dtTable_Product_11st;
                    storeItems = storeListMap[3];
                    omKey = 3;
                    break;
                }
                case "dataGrid_Coupang": {
                    dtTable =  m_dtTable_Product_Coupang;
                    storeItems = storeListMap[6];
                    omKey = 6;
                    break;
                }
            }
            // dtTable stays null for a grid name other than the three marketplaces. The row is
            // taken from the grid by its handle, so sorting does not change which row is used.
            DataRowView drvOm = targetDataGrid.GetRow(rowHandle) as DataRowView;
            if (drvOm == null)
            {
                return;
            }
            DataRow dr = drvOm.Row;

            // The blank entry row, with an empty om_pcode, cannot be deleted.
            if (dr["om_pcode"].ToString() == "")  //새 행인 경우
            {
                return;
            }

            // Delete removes an Added row at once and only marks other rows; AcceptChanges then
            // removes any marked row, so either way the row is gone.
            dr.Delete();
            dtTable.AcceptChanges();

            // AcceptChanges left every row Unchanged, so the last row, normally the blank one, is
            // marked Added again; an emptied table gets a new blank row for the market's first
            // store.
            if (dtTable.Rows.Count > 0)
            {
                //새 행 추가..
                dtTable.Rows[dtTable.Rows.Count - 1].SetAdded();
            }
            else
            {
                AddEmptyOpenMarketRow(dtTable, omKey, storeItems);
            }
            targetDataGrid.View.Focus();
        }

        private bool IsTabStopColumn_OpenMarket(string _fieldName, object _dataGrid)
        {
            // Returns false for a sender that is not an MjDataGrid, for a field with no column,
            // and for the om_code_del delete-button column; false makes the Enter handler move
            // past the column, while true opens its editor.
            bool blnRes = true;
            if (!(_dataGrid is MjDataGrid))
            {
                return false;
            }

            MjDataGrid dataGrid = (MjDataGrid)_dataGrid;
            if (dataGrid.Columns[_fieldName] == null)
            {
                return false;
            }

            if (_fieldName == "om_code_del")
            {
                blnRes = false;
            }

            return blnRes;
        }
        #endregion
    }
}
