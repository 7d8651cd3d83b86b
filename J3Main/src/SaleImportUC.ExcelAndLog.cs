/*
 * Turns a user-chosen Excel workbook into a grid of rows and maps its columns onto database field
 * names through the field combo boxes. OpenFile picks and remembers the file path, InitExcelSheet
 * lists the non-empty sheets of that workbook in cmbSheet, and LoadExcelSheet reads the selected
 * sheet into dataGridExcel and then refills every tagged combo box with the sheet's column
 * captions. Each combo box carries a ComboBoxTag set by InitComboBox, and that tag's label is what
 * auto-selects a matching column. The log list records progress and row/column errors;
 * ExcelCellSelection reads those positions back to focus the offending cell. The flow relies on
 * the order InitComboBox, then OpenFile, InitExcelSheet and LoadExcelSheet, then the IsValid
 * checks.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace J3Main
{
    public partial class SaleImportUC : MdiChildCommon, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// 필드정보 설정
        /// </summary>
        private bool InitComboBox()
        {
            // Each ComboBoxTag pairs the visible label text, which SelectComboBoxItem later
            // compares against Excel header captions, with the database field name the chosen
            // column is imported into. If any step throws, the catch below returns false and the
            // remaining tags are never assigned.
            try
            {
                //화면의 ComboBox에 Tag정보 부여
                //ComboBox 왼쪽의 Label과 DB의 필드명을 매칭 시킴.
                cmbDealdate.Tag = new ComboBoxTag(lblDealdate.Content.ToString(), "dealdate");
                cmbCode2.Tag = new ComboBoxTag(lblCode2.Content.ToString(), "code2");
                cmbPcode.Tag = new ComboBoxTag(lblPcode.Content.ToString(), "pcode");
                cmbPce_bcode1.Tag = new ComboBoxTag(lblPce_bcode1.Content.ToString(), "pce_bcode1");
                cmbPname.Tag = new ComboBoxTag(lblPname.Content.ToString(), "pname");
                cmbCcode.Tag = new ComboBoxTag(lblCcode.Content.ToString(), "ccode");
                cmbPnorm.Tag = new ComboBoxTag(lblPnorm.Content.ToString(), "pnorm");
                cmbScode.Tag = new ComboBoxTag(lblScode.Content.ToString(), "scode");
                cmbQty.Tag = new ComboBoxTag(lblQty.Content.ToString(), "qty");
                cmbBoxQty.Tag = new ComboBoxTag(lblBoxQty.Content.ToString(), "box_qty");
                cmbBowlQty.Tag = new ComboBoxTag(lblBowlQty.Content.ToString(), "bowl_qty");
                cmbPceQty.Tag = new ComboBoxTag(lblPceQty.Content.ToString(), "pce_qty");
                cmbGcode.Tag = new ComboBoxTag(lblGcode.Content.ToString(), "gcode");
                cmbUnit.Tag = new ComboBoxTag(lblUnit.Content.ToString(), "unit");
                // The label names a category name, but the field stored in the tag is
                // "prod_cate_code", so the field name does not always mirror the label.
                cmbProd_cate_name.Tag = new ComboBoxTag(lblProd_cate_name.Content.ToString(), "prod_cate_code");
                cmbBuyPrice.Tag = new ComboBoxTag(lblBuyPrice.Content.ToString(), "buyprice");
                cmbSalePrice.Tag = new ComboBoxTag(lblSalePrice.Content.ToString(), "saleprice");
                // When the box-price addon is off, this method leaves cmbBox_price's Tag
                // untouched, and FillComboBoxItems only fills combo boxes whose Tag is non-null.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    cmbBox_price.Tag = new ComboBoxTag(lblBox_price.Content.ToString(), "box_price");
                }
                cmbVat.Tag = new ComboBoxTag(lblVat.Content.ToString(), "vat");
                cmbRemarks.Tag = new ComboBoxTag(lblRemarks.Content.ToString(), "remarks");
                cmbMstRemarks.Tag = new ComboBoxTag(lblMstRemarks.Content.ToString(), "mst_remarks");
                // This tag takes its label from a resource string instead of a label control, so
                // header matching for this combo uses that resource text.
                cmbSpecialprice.Tag = new ComboBoxTag(global::J3Main.Properties.Resources.Str02113, "special_price_yn");
                cmbDC.Tag = new ComboBoxTag(lblDC.Content.ToString(), "dc");
                // Like the category combo, the label is a charge name while the target field is
                // "charge_code".
                cmbSale_Charge_name.Tag = new ComboBoxTag(lblSale_Charge_name.Content.ToString(), "charge_code");
                cmb_consignee_name.Tag = new ComboBoxTag(lbl_consignee_name.Content.ToString(), "consignee_name");
                cmb_consignee_zipcode.Tag = new ComboBoxTag(lbl_consignee_zipcode.Content.ToString(), "consignee_zipcode");
                cmb_consignee_addr_m.Tag = new ComboBoxTag(lbl_consignee_addr_m.Content.ToString(), "consignee_addr_m");
                cmb_consignee_addr_d.Tag = new ComboBoxTag(lbl_consignee_addr_d.Content.ToString(), "consignee_addr_d");
                cmb_consignee_telno.Tag = new ComboBoxTag(lbl_consignee_telno.Content.ToString(), "consignee_telno");
                cmb_consignee_hpno.Tag = new ComboBoxTag(lbl_consignee_hpno.Content.ToString(), "consignee_hpno");
                cmb_transport_msg.Tag = new ComboBoxTag(lbl_transport_msg.Content.ToString(), "transport_msg");
                cmb_freight_term.Tag = new ComboBoxTag(lbl_freight_term.Content.ToString(), "freight_term");
                cmb_tracking_number.Tag = new ComboBoxTag(lbl_tracking_number.Content.ToString(), "tracking_number");

                // 판매주문번호
                if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b" || GVar.Db.DbUser == "customer_c")
                {
                    this.dck_orderno.Visibility = System.Windows.Visibility.Visible;
                    this.cmb_orderno.Tag = new ComboBoxTag(lbl_orderno.Content.ToString(), "orderno");

                }

                //묶음배송 사용여부 처리(DB FLAG 값으로 Addon)
                if (!GVar.ConfigDB.AddonSaleDelivery)
                {
                    // Without the bundled-delivery addon, both the shipping grid and the
                    // tracking-number row are collapsed, even though their combo tags were
                    // assigned above.
                    this.shippingInfoGrid.Visibility = shippingInfoGrid.Visibility = System.Windows.Visibility.Collapsed;
                    this.dck_trackingNumber.Visibility = dck_trackingNumber.Visibility = System.Windows.Visibility.Collapsed;
                }

                //지정단가 사용여부 처리
                if ((GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0")  || GVar.LoginUser.UserID.ToLower() == "admin")
                {
                    this.DPSpecialprice.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.DPSpecialprice.Visibility = System.Windows.Visibility.Collapsed;
                }

                //유통기한 사용여부 처리(DB FLAG 값으로 Addon)
                if (!GVar.ConfigDB.AddonExpriation)
                {
                    // Setting the grid row height to 0 removes the row's space in the layout, and
                    // collapsing the dock panel hides its controls.
                    this.Rdf_Expr.Height = new System.Windows.GridLength(0);
                    this.dck_expriation_date.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    // Both branches assign the same tag, so the expiration field is mapped the
                    // same way in SALE and non-SALE modes.
                    if (m_bizMode == BizMode.SALE)
                    {
                        this.cmb_expriation_date.Tag = new ComboBoxTag(lbl_expriation_date.Content.ToString(), "expriation_date");
                    }
                    else
                    {
                        this.cmb_expriation_date.Tag = new ComboBoxTag(lbl_expriation_date.Content.ToString(), "expriation_date");
                    }
                }

                //Lot 사용여부 처리(DB FLAG 값으로 Addon)
                if (!GVar.ConfigDB.AddonLotManage)
                {
                    // Lot fields stay hidden and untagged unless the lot-management addon is on.
                    this.Rdf_Lot.Height = new System.Windows.GridLength(0);
                    this.dck_lot_code.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.cmb_lot_code.Tag = new ComboBoxTag(lbl_lot_code.Content.ToString(), "lot_code");
                }

                //웹연동 설정
                if (!GVar.ConfigDB.AddonWeblink)
                {
                    // Web-link fields are hidden unless the addon is on and the form is in SALE
                    // mode; only that last case tags the three web-link combo boxes.
                    this.Rdf_WebLink.Height = new System.Windows.GridLength(0);
                    this.dck_WebLink.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (m_bizMode != BizMode.SALE)
                {
                    this.Rdf_WebLink.Height = new System.Windows.GridLength(0);
                    this.dck_WebLink.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    //웹연동 필드 지정
                    this.cmb_fish_qty.Tag = new ComboBoxTag(lbl_fish_qty.Content.ToString(), "fish_qty");
                    this.cmb_inspection_qty.Tag = new ComboBoxTag(lbl_inspection_qty.Content.ToString(), "inspection_qty");
                    this.cmb_inspection_price.Tag = new ComboBoxTag(lbl_inspection_price.Content.ToString(), "inspection_price");
                }
            }
            catch (Exception ex)
            {
                // The caller gets false so it can stop initialising; the user sees only the
                // exception message.
                MjLib.MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 옵션 초기화
        /// </summary>
        private void InitCheckBox()
        {
            // Each option is read from the form's stored configuration and applied by its Setting_
            // method right after the checkbox is set, so the Setting_ call sees the restored
            // state. bool.Parse accepts only "True" or "False" (any case), and there is no catch
            // here, so another stored value throws to the caller.
            this.chkShowCName.IsChecked = bool.Parse(m_cfgForm.GetValue("거래처필드지정", bool.FalseString));
            this.Setting_ShowCName();
            this.chkShowSName.IsChecked = bool.Parse(m_cfgForm.GetValue("창고필드지정", bool.FalseString));
            this.Setting_ShowSName();
            this.chkAutoPrice.IsChecked = bool.Parse(m_cfgForm.GetValue("단가자동처리", bool.FalseString));
            this.Setting_AutoPrice();
            // Both base-price options default to checked when the key is missing, while the other
            // options default to unchecked.
            this.chkApplyBase1.IsChecked = bool.Parse(m_cfgForm.GetValue("기초단가에적용1", bool.TrueString));
            this.chkApplyBase2.IsChecked = bool.Parse(m_cfgForm.GetValue("기초단가에적용2", bool.TrueString));
            this.chkApplyDC.IsChecked = bool.Parse(m_cfgForm.GetValue("할인액필드지정", bool.FalseString));
            this.Setting_ApplyDC();
            // No checkbox is restored before this call; it applies whatever state the sale-charge
            // control already has.
            this.Setting_ShowSaleCharge();
            // The box-or-quantity option is restored without a Setting_ call.
            this.chkBoxOrQty.IsChecked = bool.Parse(m_cfgForm.GetValue("매출엑셀가져오기_박스수량사용여부", bool.FalseString));
            
        }

        /// <summary>
        /// 파일 열기 버튼 이벤트
        /// </summary>
        private bool OpenFile()
        {
            // 엑셀 파일 가져오기
            string excelPath = string.Empty;
            // The last imported file path is remembered separately for sale and purchase modes in
            // the user settings, and only its folder is used to open the dialog.
            try
            {
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();

                if (m_bizMode == BizMode.SALE)
                {
                    excelPath = J3Main.Properties.Settings.Default.ImportExcelPath_Sale;
                }
                else
                {
                    excelPath = J3Main.Properties.Settings.Default.ImportExcelPath_Buy;
                }

                // An empty remembered path starts the dialog on the desktop.
                if (excelPath == "")
                {
                    ofd.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(excelPath)))
                {
                    ofd.InitialDirectory = System.IO.Path.GetDirectoryName(excelPath);
                }
                else
                {
                    // A remembered path whose folder no longer exists is cleared and saved, and
                    // the dialog falls back to its default start folder.
                    if (m_bizMode == BizMode.SALE)
                    {
                        J3Main.Properties.Settings.Default.ImportExcelPath_Sale = string.Empty;
                    }
                    else
                    {
                        J3Main.Properties.Settings.Default.ImportExcelPath_Buy = string.Empty;
                    }

                    J3Main.Properties.Settings.Default.Save();
                }

                // The filter allows .xls, .xlsx and .xlsm, and the default extension is .xls.
                ofd.DefaultExt = ".xls";
                ofd.Filter = "Excel file" + "|*.xls;*.xlsx;*.xlsm";

                bool? success = ofd.ShowDialog();

                // ShowDialog returns false or null when the user cancels; Convert.ToBoolean turns
                // a null result into false, so cancelling returns false without a message.
                if (!Convert.ToBoolean(success) || success == null)
                {
                    return false;
                }

                // The path is checked again after the dialog, and a missing file ends with an
                // information message.
                if (!System.IO.File.Exists(ofd.FileName))
                {
                    MjLib.MsgBox.ShowInformation(global::J3Main.Properties.Resources.Str04393);
                    return false;
                }

                // txtPath is the single source of the workbook path for InitExcelSheet,
                // LoadExcelSheet and IsValidExcelFile.
                txtPath.Text = ofd.FileName;


                if ((this.txtPath.Text != "") || (this.txtPath.Text != string.Empty))
                {
                    // The chosen full path is saved for this mode so the next OpenFile starts in
                    // the same folder.
                    if (m_bizMode == BizMode.SALE)
                    {
                        J3Main.Properties.Settings.Default.ImportExcelPath_Sale = this.txtPath.Text;
                    }
                    else
                    {
                        J3Main.Properties.Settings.Default.ImportExcelPath_Buy = this.txtPath.Text;
                    }

                    J3Main.Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                // Any failure shows its message and then clears the path, sheet list, grid and
                // combo sources through ResetControls.
                MjLib.MsgBox.ShowInformation(ex.Message);
                // Reset
                ResetControls();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private void ResetControls()
        {
            // Clearing the path, sheet list and grid source makes IsValidExcelFile fail until a
            // new file is opened.
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            // Every MjComboBox inside fieldComboBoxes loses its column list, whether or not it has
            // a tag; their ComboBoxTag values are kept.
            foreach (MjWpfControls.MjComboBox cmb in J3Main.Modules.ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            // With the grid source cleared, the count is recomputed from the emptied grid before
            // the reset is logged.
            RefreshDataCount();
            AddLog(global::J3Main.Properties.Resources.Str04387);
        }

        /// <summary>
        /// 엑셀 시트 초기화
        /// </summary>
        private bool InitExcelSheet()
        {
            // The connection is declared outside the try so the finally block can dispose it on
            // every exit, including the early returns.
            System.Data.OleDb.OleDbConnection excelOLeDBCon = null;
            try
            {
                // 확장자 검사
                if (txtPath.Text == null || txtPath.Text == string.Empty || !System.IO.File.Exists(txtPath.Text))
                {
                    MjLib.MsgBox.ShowInformation(global::J3Main.Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                // 창고 타이블 콤보 박스에 추가
                string connectionString = GMod.GetExcelConnectString(txtPath.Text);
                // The store-house combo box is refilled from the login user's office each time a
                // workbook is opened, without a top item.
                J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses
                    , J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode)
                    , J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);

                excelOLeDBCon = new System.Data.OleDb.OleDbConnection(connectionString);
                excelOLeDBCon.Open();
                // For Excel through OLE DB, each sheet and each named range such as a filter range
                // appears as a row in this schema table.
                System.Data.DataTable excelSchema = excelOLeDBCon.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, null);

                if (excelSchema == null)
                {
                    excelOLeDBCon.Close();
                    MjLib.MsgBox.ShowInformation(global::J3Main.Properties.Resources.Str04391);
                    return false;
                }

                cmbSheet.Items.Clear();
                // Items are KeyValuePairs whose Key is the OLE DB table name used in
                // LoadExcelSheet's SELECT and whose Value is the name shown to the user.
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                /////////////////////////////////////////////////
                ///엑셀 시트 직접 읽기///////////////////////////

                Microsoft.Office.Interop.Excel.Application excelApplication = null;
                Microsoft.Office.Interop.Excel.Workbook excelWorkbook = null; 
                List<string> tempTable = new List<string>();

                //엑셀 불러오기 = > 시트이름 데이터는 불러오지만 옆의 양식지정정보는 출력안됨....이 문제를 해결하기 위해
                if (GVar.Db.DbUser.Equals("customer_d")|| GVar.Db.DbUser.Contains("customer_e")|| GVar.Db.DbUser.Contains("customer_f")|| GVar.Db.DbUser.Contains("customer_g"))
                {
                    // For four database user names the sheet list is read through Excel automation
                    // instead of the OLE DB schema, which gives the workbook's own sheet order and
                    // names. The OLE DB connection is closed first, and the workbook is closed and
                    // Excel quit before the COM objects are released in the finally block.
                    try
                    {
                        excelOLeDBCon.Close();
                        excelApplication = new Microsoft.Office.Interop.Excel.Application();
                        excelWorkbook = excelApplication.Workbooks.Open(txtPath.Text, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);


                        foreach (Microsoft.Office.Interop.Excel.Worksheet sheet in excelWorkbook.Worksheets)
                        {
                            tempTable.Add(sheet.Name);
                        }
                        for (int i = 0; i < tempTable.Count; i++)
                        {
                            // A "$" is appended to each key because OLE DB addresses a worksheet
                            // as its name followed by "$", e.g. sheet "Sales" becomes table
                            // "Sales$". This path does not check sheets for data.
                            cmbSheet.Items.Add(new KeyValuePair<string, string>(tempTable[i] + "$", tempTable[i]));
                        }
                        cmbSheet.SelectedIndex = 0;

                        excelWorkbook.Close(true, Type.Missing, Type.Missing);
                        excelApplication.Quit();
                    }
                    finally
                    {
                        ReleaseObject(excelWorkbook);
                        ReleaseObject(excelApplication);
                    }

                    
                    // Returning here skips the OLE DB listing below; the outer finally still
                    // disposes the closed connection.
                    return true;
                }

                ///엑셀 시트 직접 읽기 종료/////////////////////
                /////////////////////////////////////////////////
                
                for (int i = 0; i < excelSchema.Rows.Count; i++)
                {
                    // Splitting the table name on '$' separates the sheet name from any range
                    // suffix. For example, "Sheet1$" gives ["Sheet1", ""],
                    // "Sheet1$_FilterDatabase" gives ["Sheet1", "_FilterDatabase"], and "'My
                    // Sheet$'" gives ["'My Sheet", "'"].
                    string[] temp = excelSchema.Rows[i]["TABLE_NAME"].ToString().Split('$');
                    if (temp.Length > 1)
                    {
                        // Filter and print-title ranges are named ranges, not sheets, so their
                        // rows are skipped.
                        if (temp[1].Contains("FilterDatabase") || temp[1].Contains("Print_Titles"))
                        {
                            continue;
                        }
                    }

                    // 데이터가 없는 시트 제외, 필터 적용 시트 제외
                    if (!temp[0].Contains("DvListSource1") && !temp[0].ToUpper().Contains("FILTERDATABASE") && !temp[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        // Each remaining sheet is queried once just to see whether it has rows.
                        // Only non-empty sheets are listed, with quotes removed and spaces trimmed
                        // for display, so "'My Sheet$'" shows as "My Sheet".
                        System.Data.OleDb.OleDbCommand excelCommand = new System.Data.OleDb.OleDbCommand("SELECT * FROM [" + excelSchema.Rows[i]["TABLE_NAME"].ToString() + "]", excelOLeDBCon);
                        System.Data.OleDb.OleDbDataReader excelReader = excelCommand.ExecuteReader();
                        bool dataFlag = excelReader.HasRows;
                        excelReader.Close();
                        if (dataFlag)
                        {
                            cmbSheet.Items.Add(new KeyValuePair<string, string>(excelSchema.Rows[i]["TABLE_NAME"].ToString(), temp[0].Replace("'", "").Trim()));
                        }
                    }
                }

                // The first listed sheet is preselected so LoadExcelSheet can run without the user
                // picking one.
                cmbSheet.SelectedIndex = 0;
                excelOLeDBCon.Close();
            }
            catch (InvalidOperationException)
            {
                //에러 발생시 ACE 파일 설치
                GVar.SetUpAccessDataBaseX64();
                // An InvalidOperationException from any step in the try calls
                // GVar.SetUpAccessDataBaseX64 and returns false without showing a message.
                return false;
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
                return false;
            }
            finally
            {
                if (excelOLeDBCon != null)
                {
                    // Dispose also closes a connection left open by an exception partway through
                    // the schema loop.
                    excelOLeDBCon.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// 엑셀시트 불러오기
        /// </summary>
        private bool LoadExcelSheet()
        {
            // IsValidExcelFile guarantees a path on disk and a selected sheet before the sheet's
            // key is read below.
            try
            {
                // 예외처리
                if (!IsValidExcelFile())
                {
                    return false;
                }

                // connectionString
                DataTable excelTable = new DataTable();
                // The whole selected sheet is read with SELECT * into a new DataTable, and the
                // connection is disposed before the grid is bound.
                using (System.Data.OleDb.OleDbConnection excelOLeDBCon = new System.Data.OleDb.OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    excelOLeDBCon.Open();

                    System.Data.OleDb.OleDbDataAdapter excelAdater = new System.Data.OleDb.OleDbDataAdapter();
                    System.Data.OleDb.OleDbCommand excelCommand = new System.Data.OleDb.OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", excelOLeDBCon);

                    excelAdater.SelectCommand = excelCommand;//명령어 삽입

                    excelAdater.Fill(excelTable);
                }
                //엑셀 컬럼처리
                if (GVar.Db.DbUser == "customer_h" || GVar.Db.DbUser == "customer_i" || GVar.Db.DbUser == "customer_j")
                {
                    // For three database user names, when m_bNexusCheck is set, the first data row
                    // is promoted to column names. For example, a first row of ["Date", "", "Qty"]
                    // gives columns Date, temp1 and Qty.
                    if (m_bNexusCheck)
                    {
                        // 첫 번째 행을 컬럼 제목으로 설정
                        for (int j = 0; j < excelTable.Columns.Count; j++)
                        {
                            // Reading Rows[0] throws on a sheet with no data rows, and repeating a
                            // column name throws because DataTable column names must be unique;
                            // both land in the catch below, which shows the message and returns
                            // false.
                            if (excelTable.Rows[0][j].ToString() == "")
                            {
                                excelTable.Columns[j].ColumnName = ("temp" + j.ToString());
                            }
                            else
                            {
                                excelTable.Columns[j].ColumnName = excelTable.Rows[0][j].ToString();
                            }
                        }

                        // Delete only marks the row as deleted, and the table's default view
                        // leaves out deleted rows, so the header row does not appear in the grid.
                        excelTable.Rows[0].Delete();
                    }
                }
    
                dataGridExcel.ItemsSource = excelTable;

                // The grid must be bound before these calls, because both the count and the combo
                // lists are read from dataGridExcel.
                RefreshDataCount();
                FillComboBoxItems();
                // The log names the sheet by its display Value, not its OLE DB key.
                string comment = string.Format(global::J3Main.Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value);
                AddLog(comment);
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 엑셀 데이터 갯수 출력
        /// </summary>
        private void RefreshDataCount()
        {
            if (dataGridExcel == null)
            {
                return;
            }
            // The count uses the grid's visible rows and is formatted with thousands separators,
            // e.g. 12345 shows as "12,345".
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// ComboBox 컨트롤 아이템에 엑셀 시트의 컬럼목록 출력
        /// </summary>
        private void FillComboBoxItems()
        {
            // Index 0 is the "*" placeholder meaning no column. The loop starts at grid column 1,
            // so combo index i for i ≥ 1 holds the caption of grid column i, which AddLog relies
            // on when it turns a combo's SelectedIndex back into a grid column.
            List<string> colmnNameList = new List<string>();

            colmnNameList.Add("*"); // 빈값
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                colmnNameList.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }
            // Every tagged combo box receives the same list instance and then auto-selects its
            // column; untagged combo boxes are left unchanged.
            foreach (MjWpfControls.MjComboBox cmb in J3Main.Modules.ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
            {
                // Tag 정보가 있는 ComboBox는 비교를 위한 대상
                if (cmb.Tag != null)
                {
                    cmb.ItemsSource = colmnNameList;
                    SelectComboBoxItem(cmb);
                }
            }
        }

        /// <summary>
        /// ComboBox 컨트롤 아이템 선택
        /// </summary>
        private void SelectComboBoxItem(System.Windows.Controls.ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }

            // 매칭되는 이름으로 선택.
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                // A column is picked when its header caption equals the tag's label exactly, e.g.
                // a header matching lblQty's text selects that column for cmbQty. The first match
                // wins, and with no match the "*" placeholder at index 0 is selected.
                if (_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// 로그 생성
        /// </summary>
        private void AddLog(string _message)
        {
            try
            {
                ListViewLog item = new ListViewLog();
                // Plain messages carry no row or column, so ExcelCellSelection returns early for
                // them.
                item.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                item.logMessage = _message;
                item.logExcelRow = string.Empty;
                item.logExcelColumn = string.Empty;
                item.logHeaderCaption = string.Empty;
                item.logComboBoxLabel = string.Empty;
                listViewLog.Items.Add(item);
                // Scrolling to the newest entry keeps the latest message visible.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 생성
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjWpfControls.MjComboBox _cmb = null)
        {
            try
            {
                string message = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        // DUPLICATION, DATA, TYPE_CASTING and CLOSING_DATA put the combo tag's
                        // label into the message, so callers pass _cmb for these types. DB_UPDATE,
                        // DB_INSERT and HIDDEN use fixed text, and any other type leaves the
                        // message empty.
                        message = string.Format(global::J3Main.Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        message = string.Format(global::J3Main.Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        message = string.Format(global::J3Main.Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        message = global::J3Main.Properties.Resources.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:
                        message = global::J3Main.Properties.Resources.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        message = string.Format(global::J3Main.Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.HIDDEN:
                        message = global::J3Main.Properties.Resources.Str09002;
                        break;
                }

                ListViewLog item = new ListViewLog();
                item.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                item.logMessage = message;
                // The row is stored one-based, e.g. row index 4 logs "5", and ExcelCellSelection
                // subtracts 1 again.
                item.logExcelRow = (_rowIndex + 1).ToString();
                // The column is the combo's SelectedIndex, which matches the grid column index
                // because of how FillComboBoxItems builds the list.
                item.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                item.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                item.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                listViewLog.Items.Add(item);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 복사
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        // Each entry becomes one line through ListViewLog.ToString, and the lines
                        // are put on the clipboard as a single text.
                        sb.AppendLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        sb.AppendLine(item.ToString());
                    }
                }
                System.Windows.Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 저장하기
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                // An empty log returns before any dialog opens.
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }
                Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();

                sfd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                sfd.Title = J3Main.Properties.Resources.Str04402;
                sfd.DefaultExt = ".txt";
                sfd.Filter = "Text (*.txt)|*.txt;";

                bool? fileCheck = sfd.ShowDialog();
                if (fileCheck == null || !(Convert.ToBoolean(fileCheck)))
                {
                    return;
                }

                // The writer opens in append mode with UTF-8, so picking an existing file adds the
                // lines to its end instead of replacing it.
                System.IO.StreamWriter writer = new System.IO.StreamWriter(sfd.FileName, true, System.Text.Encoding.UTF8);

                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        writer.WriteLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        writer.WriteLine(item.ToString());
                    }
                }
                writer.Close();
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 지우기
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                // Nothing is removed unless the user answers Yes; the prompt text depends on
                // whether all entries or only the selection is being deleted.
                if (MjLib.MsgBox.ShowYesNo(_isSelectAll ? J3Main.Properties.Resources.Str04404 : J3Main.Properties.Resources.Str04405, "", false) != System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }
                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // The selection is copied into an array first, because removing items would
                    // change SelectedItems while it is being enumerated.
                    foreach (object ListViewIndex in listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        listViewLog.Items.Remove(ListViewIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 엑셀 행/열 선택하기
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // Entries without a row, such as those from the plain AddLog overload, do nothing.
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }
                int rowNum;
                if (!Int32.TryParse(_log.logExcelRow, out rowNum))
                {
                    return;
                }

                // 열값. 없으면 0.
                int columnNum;
                // A missing or unreadable column falls back to column 0.
                if (!Int32.TryParse(_log.logExcelColumn, out columnNum))
                {
                    columnNum = 0;
                }

                // Positions beyond the current grid are ignored, which covers log entries left
                // over from a previously loaded sheet.
                if (rowNum > dataGridExcel.VisibleRowCount || columnNum > dataGridExcel.Columns.Count)
                {
                    return;
                }
                // The one-based logged row becomes a zero-based row handle, e.g. row "5" and
                // column "3" focus row handle 4 and Columns[3].
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(rowNum - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[columnNum];
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 유효한 컨트롤인지 검사
        /// </summary>
        private bool IsValidControls()
        {
            // Excel File 유효성 체크
            if (!IsValidExcelFile())
            {
                // The checks run in this order and stop at the first one that fails, so the file
                // and sheet are confirmed before range, customer and field mapping are checked.
                return false;
            }
            // 엑셀 행 범위 선택 유효성 체크
            if (!IsValidRange())
            {
                return false;
            }
            // 거래처 필드 유효성 체크
            if (!IsValidCustomer())
            {
                return false;
            }
            // 필드 설정 유효성 체크
            if (!IsValidCompareComboBox())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 유효한 엑셀 파일인지 검사
        /// </summary>
        private bool IsValidExcelFile()
        {
            // 엑셀 파일 경로 유무 체크 
            if (txtPath.Text == null || txtPath.Text == string.Empty || !System.IO.File.Exists(txtPath.Text))
            {
                // A missing or deleted file shows a message and returns false before the sheet
                // check.
                MjLib.MsgBox.ShowInformation(global::J3Main.Properties.Resources.Str04392);
                return false;
            }

            // 엑셀 sheet 유무 체크 
            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                // No selected sheet means InitExcelSheet listed nothing or has not run, so there
                // is nothing to read.
                MjLib.MsgBox.ShowInformation(global::J3Main.Properties.Resources.Str04403);
                return false;
            }
            return true;
        }
    }
}

#pragma warning restore 1591
