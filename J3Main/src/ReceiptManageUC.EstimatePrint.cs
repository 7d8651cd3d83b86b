/*
 * Builds and previews the estimate printout for the selected record, and handles several grid,
 * combo and print-count events on the same screen. EstimatePrint first calls EstimateSetting,
 * which reads the "EstimateSaveUC" user settings into m_Items and columnWidth. EstimateSetting
 * also picks the office code and loads that office's row through SetOfficeInfo. AddSumGridSale
 * then refreshes m_total from the detail table, and the amount-in-words line is built from it. One
 * of two report classes is shown in a maximized modal preview window. The remaining handlers keep
 * a custom grid summary, re-run the query on a store change, raise print counters in the database
 * and open the e-mail log window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms.ZipCode;

namespace J3Main
{
    public partial class ReceiptManageUC : MdiChildCommon
    {
        /// <summary>
        /// 견적서출력 설정값 셋팅
        /// </summary>
        private void EstimatePrint()
        {         
            // Must run first: it fills m_Items, columnWidth, m_dtRowOffice and m_isPrintVat, and
            // the report constructors below read all of them.
            EstimateSetting();

            // Refreshes m_total from the current detail rows so the words line reflects the rows
            // actually printed, not a total computed earlier.
            AddSumGridSale();

            //부가세별도면세 or 부가세포함 ? 공급가액+ 부가세 : 공급가액
            string strTotalHangul;
            // m_total[2] holds the sum of tot_amt and m_total[0] the sum of sup_amt. m_isPrintVat
            // is true only for the "부가세포함" setting, so only then is the VAT-inclusive total
            // written out.
            double dTotHangul;
            if (m_isPrintVat)
            {
                // The fraction is dropped only for the words. The figure in parentheses keeps up
                // to five decimals. For example, 12345.6 is spelled from "12345" but shown as
                // "12,345.6".
                dTotHangul = Math.Truncate(m_total[2]);
                strTotalHangul = StringUtil.GetNumberToHangul(dTotHangul.ToString());
                strTotalHangul = "일금" + strTotalHangul + "원정  (";
                // This is a single backslash character placed between the opening parenthesis and
                // the digits.
                strTotalHangul += "\\";
                strTotalHangul += " " + string.Format("{0:#,##0.#####}", m_total[2]) + ")";
            }
            else
            {
                // Same layout as the VAT-inclusive branch, but built from the supply amount only;
                // used for both "부가세별도" and the tax-free setting.
                dTotHangul = Math.Truncate(m_total[0]);
                strTotalHangul = StringUtil.GetNumberToHangul(dTotHangul.ToString());
                strTotalHangul = "일금" + strTotalHangul + "원정  (";
                strTotalHangul += "\\";
                strTotalHangul += " " + string.Format("{0:#,##0.#####}", m_total[0]) + ")";
            }

            // Rewrites the master row's date columns as formatted text before they reach the
            // report. A value that is already a string ignores the format specifier and is kept
            // unchanged.
            m_dtRowMst["deliverydate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);
            m_dtRowMst["estidate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["estidate"]);           
            // The person in charge comes from the first detail row, so this step needs at least
            // one detail row to exist.
            m_dtRowMst["charge_name"] = m_dtTableDet.Rows[0]["charge_name"];        
            

            // This switch is read from m_cfgForm, not from the "EstimateSaveUC" settings that
            // EstimateSetting uses. A missing key means the old template.
            if (bool.Parse(m_cfgForm.GetValue("견적서인쇄_커스텀양식사용", false.ToString())))
            {
                ////커스텀 양식
                EstimateReport_New __rpt = new EstimateReport_New(m_dtRowMst, m_dtTableDet, null, m_dtRowOffice, strTotalHangul, columnWidth, m_DataGridPrintWith, m_Items, "");
                // Image export writes every page into one file, page by page.
                __rpt.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage; 
                // Hides the listed toolbar commands in the report's printing system, leaving
                // printing and navigation as the main actions.
                __rpt.PrintingSystem.SetCommandVisibility(new DevExpress.XtraPrinting.PrintingSystemCommand [] {
                    DevExpress.XtraPrinting.PrintingSystemCommand.Scale,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Separator,
                    DevExpress.XtraPrinting.PrintingSystemCommand.PageLayout,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Separator,
                    DevExpress.XtraPrinting.PrintingSystemCommand.ColumnChooser,
                    DevExpress.XtraPrinting.PrintingSystemCommand.FieldList,
                    DevExpress.XtraPrinting.PrintingSystemCommand.PageSettings,
                    DevExpress.XtraPrinting.PrintingSystemCommand.EditPageHF,
                    DevExpress.XtraPrinting.PrintingSystemCommand.ExportFile,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Email,
                    DevExpress.XtraPrinting.PrintingSystemCommand.ExportPdf,
                    DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Open,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Save,
                    DevExpress.XtraPrinting.PrintingSystemCommand.PrintDirect,
                    DevExpress.XtraPrinting.PrintingSystemCommand.FindText,
                    DevExpress.XtraPrinting.PrintingSystemCommand.DocumentMap},
                    DevExpress.XtraPrinting.CommandVisibility.None);
                
                // The preview model hides the open, save, document-map and send buttons that the
                // command list above does not cover.
                DevExpress.Xpf.Printing.XtraReportPreviewModel model = new DevExpress.Xpf.Printing.XtraReportPreviewModel(__rpt);
                model.IsOpenButtonVisible = false;
                model.IsSaveButtonVisible = false;
                model.IsDocumentMapVisible = false;
                model.IsSendVisible = false;
                DevExpress.Xpf.Printing.DocumentPreviewWindow preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
                // Owning the preview by the window that hosts this control keeps the modal dialog
                // in front of it.
                preview.Owner = Window.GetWindow(this);
                preview.Model = model;//견적서인쇄 화면과 동일하도록 창 전체로 표시.
                preview.WindowState = WindowState.Maximized;
                // False builds the pages in the foreground, so the document is complete before the
                // dialog opens.
                __rpt.CreateDocument(false);
                // Blocks until the user closes the preview.
                preview.ShowDialog();
            }
            else
            {
               ////구 양식
                EstimateReport __rpt = new EstimateReport(m_dtRowMst, m_dtTableDet, null, m_dtRowOffice, strTotalHangul, columnWidth, m_DataGridPrintWith, m_Items, "");
                // Same preview setup as the custom branch; only the report class differs.
                __rpt.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage;
                __rpt.PrintingSystem.SetCommandVisibility(new DevExpress.XtraPrinting.PrintingSystemCommand[] {
                    DevExpress.XtraPrinting.PrintingSystemCommand.Scale,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Separator,
                    DevExpress.XtraPrinting.PrintingSystemCommand.PageLayout,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Separator,
                    DevExpress.XtraPrinting.PrintingSystemCommand.ColumnChooser,
                    DevExpress.XtraPrinting.PrintingSystemCommand.FieldList,
                    DevExpress.XtraPrinting.PrintingSystemCommand.PageSettings,
                    DevExpress.XtraPrinting.PrintingSystemCommand.EditPageHF,
                    DevExpress.XtraPrinting.PrintingSystemCommand.ExportFile,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Email,
                    DevExpress.XtraPrinting.PrintingSystemCommand.ExportPdf,
                    DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Open,
                    DevExpress.XtraPrinting.PrintingSystemCommand.Save,
                    DevExpress.XtraPrinting.PrintingSystemCommand.PrintDirect,
                    DevExpress.XtraPrinting.PrintingSystemCommand.FindText,
                    DevExpress.XtraPrinting.PrintingSystemCommand.DocumentMap},
                    DevExpress.XtraPrinting.CommandVisibility.None);
                
                DevExpress.Xpf.Printing.XtraReportPreviewModel model = new DevExpress.Xpf.Printing.XtraReportPreviewModel(__rpt);
                model.IsOpenButtonVisible = false;
                model.IsSaveButtonVisible = false;
                model.IsDocumentMapVisible = false;
                model.IsSendVisible = false;
                DevExpress.Xpf.Printing.DocumentPreviewWindow preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
                preview.Owner = Window.GetWindow(this);
                preview.Model = model;//견적서인쇄 화면과 동일하도록 창 전체로 표시.
                preview.WindowState = WindowState.Maximized;
                __rpt.CreateDocument(false);
                preview.ShowDialog();
            }
        }

        /// <summary>
        /// 클릭한 사업장 정보를 보여준다
        /// </summary>
        private bool SetOfficeInfo()
        {                   
            // Loads the office chosen in EstimateSetting into m_dtRowOffice. It returns false on a
            // query exception or when no row is found, and the caller stops reading settings in
            // either case.
            string __query = string.Empty;            
                __query = " SELECT * FROM offices"
                        + " WHERE code = " + GMod.ConvertToInt(m_PrintOfficeCode);

                try
                {
                    m_dtRowOffice = GVar.Db.GetDataRow(__query);
                }
                catch (Exception __err)
                {
                    // The shared handler reports the exception; m_dtRowOffice keeps whatever it
                    // held before the call.
                    GMod.ExceptionCommon(__err);
                    return false;
                }

                if(m_dtRowOffice == null)
                {
                    // A missing office is reported here with a resource message, so the caller
                    // only needs to check the return value.
                    MsgBox.ShowError(Properties.Resources.Str04092);
                    return false;    
                }

            return true;
        }

        /// <summary>
        /// 견적서 환경설정 값 셋팅
        /// </summary>
        private void EstimateSetting()
        {
            // All estimate print settings below are read from this config object, except the
            // margins, which come from m_cfgForm.
            IConfigManager cfgForm = GMod.GetUserConfig("EstimateSaveUC", 1);           
            string sPrintSealFilePath = cfgForm.GetValue("견적서인쇄_도장파일경로", string.Empty);

            // Clears every width except the last element; the indexed reads further down overwrite
            // indices 0 to 11 again.
            for (int j = 0; j < columnWidth.Length - 1; j++) //디자인뷰확대기능 합계금액 넓이계산
            {
                columnWidth[j] = 0;
            }

            //프린트 출력시 dataGrid 디자인 확대기능
            m_DataGridPrintWith = 0;

            //프린트 출력시 dataGrid 디자인 넓이 확대기능
            m_DataGridPrintWith_Custom = 0;

            // Emptied on each call so the Add calls below always start from an empty set when a
            // second print repeats them.
            m_Items.Clear();

            m_Items.Add("견적서인쇄_도장인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_도장인쇄", false.ToString())));

            //// 견적서인쇄_제목텍스트
            if(cfgForm.GetValue("견적서인쇄_제목텍스트", "견적서") == "견적서")
            {
                m_Items.Add("견적서인쇄_제목텍스트", Properties.Resources.Str04051);
            }
            else
            {
                m_Items.Add("견적서인쇄_제목텍스트", cfgForm.GetValue("견적서인쇄_제목텍스트", string.Empty));
            }

            // Under the AddonMarsaYn option the "login office" choice means m_iOcode. Otherwise it
            // means the login user's office code. Each is also the fallback when no office is
            // configured.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (cfgForm.GetValue("견적서인쇄_로그인사업장", bool.TrueString) == bool.TrueString)
                {
                    m_PrintOfficeCode = m_iOcode.ToString();
                }
                else
                {
                    m_PrintOfficeCode = cfgForm.GetValue("견적서인쇄_사업장설정", m_iOcode.ToString());
                }
            }
            else
            {
                if (cfgForm.GetValue("견적서인쇄_로그인사업장", bool.TrueString) == bool.TrueString)
                {
                    m_PrintOfficeCode = GVar.LoginUser.OfficeCode.ToString();
                }
                else
                {
                    m_PrintOfficeCode = cfgForm.GetValue("견적서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString());
                }
            }

            m_Items.Add("견적서인쇄_사업장코드", m_PrintOfficeCode);
            // The office name is looked up from the same code, so the report receives code and
            // name as a matching pair.
            m_Items.Add("견적서인쇄_사업장", OfficesTable.GetName(m_PrintOfficeCode, GVar.Db));

            //m_PrintOfficeCode로 출력이 필요한 사업장 정보 가져오기
            if (!SetOfficeInfo())
            {
                // Returning here leaves every later key out of m_Items and leaves columnWidth and
                // the VAT flags at their earlier values.
                return;
            }


            //도장파일
            //팩스의 경우 경로를 string파일 경로를 fax까지만 자른 형태의 경로로 읽어가지만, 
            // 나머지 출력이나 파일저장은 끝에 파일명까지 출력해주기 위해서
            // 위에서 filter하지 않은 형태로 파일을 읽일 수 있도록 superpath로 Config파일에 저장되고 있음.
            // [그래서 재출력을 하게 되면 포멧에 맞지 않는 이미지가 출력되 오류가 발생할 수 있음]
            //filter된 형태로 읽어온 파일 또는 database경로를 if문으로 분기해서 
            //m_Items에 파일경로를 담아줌
            m_PrintSealKInd = int.Parse(cfgForm.GetValue("견적서인쇄_도장종류", 0.ToString()));

            // Seal kind 0 takes the seal image path from the loaded office row. Any other kind
            // uses the configured path with its first eight characters removed. A non-empty path
            // shorter than eight characters makes Substring throw.
            if (m_PrintSealKInd == 0) //DB
            {
                m_Items.Add("견적서인쇄_도장파일경로", OfficesTable.GetSealFilePath(GVar.Db, m_dtRowOffice));
            }
            else if (!string.IsNullOrEmpty(sPrintSealFilePath))
            {
                m_Items.Add("견적서인쇄_도장파일경로", sPrintSealFilePath.Substring(8));
            }
            else
            {
                // Reached only when the configured path is null or empty; that value is stored as
                // read.
                m_Items.Add("견적서인쇄_도장파일경로", sPrintSealFilePath);
            }

            m_Items.Add("견적서인쇄_도장종류", m_PrintSealKInd);
            
            m_Items.Add("견적서인쇄_도장사이즈", double.Parse(cfgForm.GetValue("견적서인쇄_도장사이즈", "1.8")));
            m_Items.Add("견적서인쇄_일자설정", cfgForm.GetValue("견적서인쇄_일자설정", "yyyy-MM-dd"));

            m_Items.Add("견적서인쇄_견적번호인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_견적번호인쇄", true.ToString())));
            m_Items.Add("견적서인쇄_규격인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_규격인쇄", true.ToString())));            
            m_Items.Add("견적서인쇄_바코드인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_바코드인쇄", true.ToString())));
            m_Items.Add("견적서인쇄_견적약칭인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_견적약칭인쇄", true.ToString())));
            // Barcode type and quantity display type are stored as integers; a non-numeric stored
            // value makes int.Parse throw.
            m_Items.Add("견적서인쇄_바코드인쇄Type", int.Parse(cfgForm.GetValue("견적서인쇄_바코드인쇄Type", "0")));
            m_Items.Add("견적서인쇄_공급자정보인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_공급자정보인쇄", true.ToString())));
            m_Items.Add("견적서인쇄_합계인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_합계인쇄", true.ToString())));
            m_Items.Add("견적서인쇄_거래처명굵게", bool.Parse(cfgForm.GetValue("견적서인쇄_거래처명굵게", false.ToString())));
            m_Items.Add("견적서인쇄_납품예정일인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_납품예정일인쇄", true.ToString())));
            m_Items.Add("견적서인쇄_수량을박스낱개로", bool.Parse(cfgForm.GetValue("견적서인쇄_수량을박스낱개로", false.ToString())));
            m_Items.Add("견적서인쇄_수량표시type", int.Parse(cfgForm.GetValue("견적서인쇄_수량표시type", "0")));
            // The font size defaults to 8 and is passed as an int for the report to apply.
            m_Items.Add("견적서인쇄_폰트크기", int.Parse(cfgForm.GetValue("견적서인쇄_폰트크기", "8")));
            
            //부가세설정 (종료 직후 설정값 저장한 것과 직행 출력의 문구가 달라서 어쩔 수 없이 분류 처리..)
            string sVat = cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함");

            // Maps the saved text to a code: "부가세포함" gives 1 with VAT shown in the total, "부가세별도"
            // gives 2, and any other text gives 3. Both 2 and 3 leave m_isPrintVat false.
            switch (sVat)
            {
                case "부가세포함":
                    m_isPrintVat = true;
                    m_isPrintSetVat = 1;
                    break;
                case "부가세별도":
                    m_isPrintVat = false;
                    m_isPrintSetVat = 2;
                    break;
                default:
                    m_isPrintVat = false;
                    m_isPrintSetVat = 3;
                    break;
            }

            m_Items.Add("견적서인쇄_부가세설정", m_isPrintSetVat);
            m_Items.Add("견적서인쇄_견적문구", cfgForm.GetValue("견적서인쇄_견적문구", Properties.Resources.Str04053));
            // The product line count is stored as the raw string, not parsed, with "20" as the
            // default.
            m_Items.Add("견적서인쇄_상품라인수", cfgForm.GetValue("견적서인쇄_상품라인수", "20")); //인쇄 상품라인수

            //디자인뷰 컬럼넓이 처리를 위해 부가세설정에 따라서 칼럼넓이의 세팅 값 분류처리
            //부가세설정 (종료 직후 설정값 저장한 것과 직행 출력의 문구가 달라서 어쩔 수 없이 분류 처리..)
            if (m_isPrintSetVat == 3)//면세
            {
                // Each of the twelve column widths defaults to 100 when its key is absent. The
                // trailing comments name the column each index feeds.
                columnWidth[0] = double.Parse(cfgForm.GetValue("견적서_칼럼길이1", "100")); //No
                columnWidth[1] = double.Parse(cfgForm.GetValue("견적서_칼럼길이2", "100")); //월일
                columnWidth[2] = double.Parse(cfgForm.GetValue("견적서_칼럼길이3", "100")); //품목
                columnWidth[3] = double.Parse(cfgForm.GetValue("견적서_칼럼길이4", "100")); //규격
                columnWidth[4] = double.Parse(cfgForm.GetValue("견적서_칼럼길이5", "100")); //수량
                columnWidth[5] = double.Parse(cfgForm.GetValue("견적서_칼럼길이6", "100")); //단가
                columnWidth[6] = double.Parse(cfgForm.GetValue("견적서_칼럼길이7", "100")); //부가세포함 단가
                columnWidth[7] = double.Parse(cfgForm.GetValue("견적서_칼럼길이8", "100")); //공급가액
                columnWidth[8] = double.Parse(cfgForm.GetValue("견적서_칼럼길이9", "100")); //부가세포함 금액
                columnWidth[9] = double.Parse(cfgForm.GetValue("견적서_칼럼길이10", "100")); //부가세
                columnWidth[10] = double.Parse(cfgForm.GetValue("견적서_칼럼길이11", "100")); //합계
                columnWidth[11] = double.Parse(cfgForm.GetValue("견적서_칼럼길이12", "100")); //비고
            }
            else
            {
                columnWidth[0] = double.Parse(cfgForm.GetValue("견적서_칼럼길이1", "100")); //No
                columnWidth[1] = double.Parse(cfgForm.GetValue("견적서_칼럼길이2", "100")); //월일
                columnWidth[2] = double.Parse(cfgForm.GetValue("견적서_칼럼길이3", "100")); //품목
                columnWidth[3] = double.Parse(cfgForm.GetValue("견적서_칼럼길이4", "100")); //규격
                columnWidth[4] = double.Parse(cfgForm.GetValue("견적서_칼럼길이5", "100")); //수량
                columnWidth[5] = double.Parse(cfgForm.GetValue("견적서_칼럼길이6", "100")); //단가
                columnWidth[6] = double.Parse(cfgForm.GetValue("견적서_칼럼길이7", "100")); //부가세포함 단가
                columnWidth[7] = double.Parse(cfgForm.GetValue("견적서_칼럼길이8", "100")); //공급가액
                columnWidth[8] = double.Parse(cfgForm.GetValue("견적서_칼럼길이9", "100")); //부가세포함 금액
                columnWidth[9] = double.Parse(cfgForm.GetValue("견적서_칼럼길이10", "100")); //부가세
                columnWidth[10] = double.Parse(cfgForm.GetValue("견적서_칼럼길이11", "100")); //합계
                columnWidth[11] = double.Parse(cfgForm.GetValue("견적서_칼럼길이12", "100")); //비고               
            }

            //프린트 출력시 dataGrid 디자인 확대기능
            for (int i = 0; i < columnWidth.Length - 1; i++)
            {
                // Sums every width except the last one, then adds a fixed 50. With twelve widths
                // at the default 100, this gives 1100 + 50 = 1150.
                m_DataGridPrintWith += columnWidth[i];
            }
            m_DataGridPrintWith += 50;

            //프린트 출력시 dataGrid 디자인 넓이 확대기능
            for(int i = 0; i < columnWidth.Length; i++)
            {
                // Sums all widths with no padding. The same twelve defaults give 1200.
                m_DataGridPrintWith_Custom += columnWidth[i];
            }

            m_Items.Add("견적서인쇄_페이지마다합계인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_페이지마다합계인쇄", false.ToString())));
            m_Items.Add("견적서인쇄_계좌번호인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_계좌번호인쇄", false.ToString())));
            m_Items.Add("견적서인쇄_계좌번호", cfgForm.GetValue("견적서인쇄_계좌번호", string.Empty));
            m_Items.Add("견적서인쇄_담당자인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_담당자인쇄", "false")));
            m_Items.Add("견적서인쇄_라인수고정", bool.Parse(cfgForm.GetValue("견적서인쇄_라인수고정", false.ToString())));
            m_Items.Add("견적서인쇄_구양식사용", bool.Parse(cfgForm.GetValue("견적서인쇄_구양식사용", false.ToString()))); //구양식사용.
            m_Items.Add("견적서인쇄_번호종류", cfgForm.GetValue("견적서인쇄_번호종류", "0"));

            m_Items.Add("견적서인쇄_이하여백생략", bool.Parse(cfgForm.GetValue("견적서인쇄_이하여백생략", false.ToString())));

            m_Items.Add("견적서인쇄_합계금액인쇄제외", bool.Parse(cfgForm.GetValue("견적서인쇄_합계금액인쇄제외", true.ToString())));

            m_Items.Add("견적서인쇄_프로젝트정보인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_프로젝트정보인쇄", true.ToString())));

            m_Items.Add("견적서인쇄_프로젝트주소인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_프로젝트주소인쇄", true.ToString())));


            // Margins are parsed as floats from m_cfgForm and default to 0.
            m_Items.Add("견적서인쇄_위쪽여백", float.Parse(m_cfgForm.GetValue("견적서인쇄_위쪽여백", "0")));
            m_Items.Add("견적서인쇄_왼쪽여백", float.Parse(m_cfgForm.GetValue("견적서인쇄_왼쪽여백", "0")));

            m_Items.Add("견적서인쇄_견적비고인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_견적비고인쇄", true.ToString())));
            m_Items.Add("견적서인쇄_마지막장총합계", bool.Parse(cfgForm.GetValue("견적서인쇄_마지막장총합계", false.ToString())));
            m_Items.Add("견적서인쇄_금액0인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_금액0인쇄", false.ToString())));
            m_Items.Add("견적서인쇄_금액0표시", bool.Parse(cfgForm.GetValue("견적서인쇄_금액0표시", false.ToString())));

            m_Items.Add("견적서인쇄_비고길면_비고높이_자동", bool.Parse(cfgForm.GetValue("견적서인쇄_비고길면_비고높이_자동", false.ToString())));

            m_Items.Add("견적서인쇄_단가/금액인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_단가/금액인쇄", true.ToString())));


            m_Items.Add("워터마크인쇄", bool.Parse(cfgForm.GetValue("견적서인쇄_워터마크인쇄", false.ToString())));  //워터마크인쇄추가
            // The watermark path is looked up by m_iOcode, not by the print office chosen above.
            m_Items.Add("워터마크파일경로", OfficesTable.GetWatermarkFilePath(GVar.Db, m_iOcode)); //워터마크인쇄추가

        }
        
        /// <summary>
        /// 합계 계산 - 견적서인쇄
        /// </summary>
        private void AddSumGridSale()
        {
            // Index order is supply amount, VAT, total and quantity, matching how EstimatePrint
            // reads m_total. With no detail rows, all four stay 0.
            double[] dSum = new double[4];
            if (m_dtTableDet.Rows.Count >= 1)
            {
                // Each Compute result is cast straight to double, so the column must hold double
                // values and at least one non-null value.
                dSum[0] = (double)m_dtTableDet.Compute("SUM(sup_amt)" + string.Empty, string.Empty);
                dSum[1] = (double)m_dtTableDet.Compute("SUM(vat)" + string.Empty, string.Empty);
                dSum[2] = (double)m_dtTableDet.Compute("SUM(tot_amt)" + string.Empty, string.Empty);
                dSum[3] = (double)m_dtTableDet.Compute("SUM(qty)" + string.Empty, string.Empty);
            }

            // Copies each sum into m_total only where it differs. For example, m_total[2] = 1000
            // and a sum of 1100 give a difference of 100, so m_total[2] becomes 1100. Afterwards
            // all four entries equal the fresh sums.
            double[] dSum_diff = new double[dSum.Length];
            bool bChanged = false;
            for (int i = 0; i < dSum.Length; i++)
            {
                dSum_diff[i] = dSum[i] - m_total[i];
                if (dSum_diff[i] != 0)
                {
                    bChanged = true;
                    m_total[i] = dSum[i];
                }
            }
        }


        //판매현황 그리드에 합계 추가(그룹합계 미포함)
        private void dataGrid1_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            // Custom summary for the sales grid: it starts at 0.0 and adds a row's value only when
            // that row has a non-empty midx. Rows with an empty midx add nothing.
            GridSummaryItem item = (GridSummaryItem)e.Item;

            if (e.SummaryProcess == CustomSummaryProcess.Start)
            {
                e.TotalValue = 0.0;
            }
            else if (e.SummaryProcess == CustomSummaryProcess.Calculate)
            {
                DataRowView row = e.Row as DataRowView;
                // A null field value counts as 0; any other value must be a boxed double for the
                // cast to succeed.
                double num = e.FieldValue == null ? 0 : (double)e.FieldValue;
                if (row.Row["midx"].ToString() != "")
                {
                    e.TotalValue = Convert.ToDouble(e.TotalValue) + (double)num;
                }
            }
        }

        //창고선택 변경시 강제로 조건식 룩업
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when nothing was selected before, such as the first selection
            // on load, so only a real change re-runs the query.
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        #region 각종 이벤트

        /// <summary>
        /// 영수증 출력 횟수 체크(견적서인쇄 또는 거래명세표 인쇄시 한번이상 인쇄 된 건이면 메세지 출력)
        /// </summary>
        private void ReceiptPrintCount(bool _bPrnStand = true, bool _bSendEmail = false)
        {
            // 견적서인쇄 체크
            if (!_bPrnStand && !_bSendEmail)
            {
                // Nothing is counted unless a standard print or an e-mail send is in progress.
                return;
            }

            List<int> _nidxList = new List<int>();
            List<int> _printCountList = new List<int>();

            List<string> _estimateNoList = new List<string>(); // 임시 데이터

            //선택된 명세표(1M) 의 nidx 값 추출
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                // Rows with midx 0 are not counted or updated; only their mkey is collected.
                int iNidx = GMod.ConvertToInt(dr.Row["midx"].ToString());
                int iPrintCount = GMod.ConvertToInt(dr.Row["receipt_print_cnt"].ToString());

                if (iNidx == 0)
                {
                    _estimateNoList.Add(dr.Row["mkey"].ToString());
                    continue;
                }

                // Each midx is kept once, with the print count from its first selected row, so a
                // record selected through several rows is updated only once.
                if (_nidxList.Contains(iNidx) == false)
                {
                    _nidxList.Add(iNidx);
                    _printCountList.Add(iPrintCount);
                }
            }

            for (int g = 0; g < _nidxList.Count; g++)
            {
                string sQuery = string.Empty;

                //영수차대변호 갱신
                sQuery = string.Format("UPDATE {0} SET receipt_yn = 1, receipt_print_cnt = receipt_print_cnt+1  WHERE midx = {1}", m_table1M, _nidxList[g]);

                // A zero or negative affected-row count shows an error and stops, so later records
                // in the list keep their old counts.
                if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                {
                    MsgBox.ShowError(Properties.Resources.Str05338);
                    return;
                }

                //명세표인쇄 할때 출력 횟수가 1이상이면 경고 메세지 출력하기
                if (_printCountList[g] >= 1)
                {
                    // The message shows the new count. A stored count of 2 means this is the third
                    // print, so it reads "3 번".
                    MsgBox.ShowInformation(" '이미 인쇄한 명세표가 있습니다.' \n인쇄물을 반드시 파기 하시기 바랍니다. \n" + "인쇄횟수 : " + (_printCountList[g] + 1).ToString() + " 번");
                }
            }
        }

        /// <summary>
        /// 각건별 이메일 통보 로그 Button Click
        /// </summary>
        private void btnSendEmail_log_Click(object sender, RoutedEventArgs e)
        {
            List<int> _nidxList = new List<int>();

            // The label in the empty-selection message follows the print-type radio button.
            string sPrintType = rdoPrnStand.IsChecked == true ? Properties.Resources.Str01930/*"거래명세표"*/ : Properties.Resources.Str01932/*"영수증"*/;
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str05326, sPrintType));
                return;
            }

            bool bCheckMidxZero = false;
            bool bCombineYn = false;
            double dNidxValue = 0;
            List<double> nidxValueList = new List<double>();

            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                int iNidx = GMod.ConvertToInt(dr.Row["midx"].ToString());

                // Rows without a midx are identified instead by nidx_com when combined sums are
                // checked, or by nidx_recv otherwise. Each distinct value is collected once.
                if (iNidx == 0)
                {
                    bCheckMidxZero = true;
                    bCombineYn = chkSumCom.IsChecked == true ? true : false;

                    if (chkSumCom.IsChecked == true)
                        dNidxValue = GMod.ConvertToDouble(dr.Row["nidx_com"].ToString());
                    else
                        dNidxValue = GMod.ConvertToDouble(dr.Row["nidx_recv"].ToString());

                    if (!nidxValueList.Contains(dNidxValue))
                    {
                        nidxValueList.Add(dNidxValue);
                    }
                }

                // Every distinct midx is collected, including 0, so the log window also receives
                // the zero entry alongside the flag set above.
                if (!_nidxList.Contains(iNidx))
                    _nidxList.Add(iNidx);
            }

            // The log window opens modally with the distinct ids, the zero-midx flag, the combine
            // choice and the collected values.
            new ReceiptSendEmailLogWindow(_nidxList, bCheckMidxZero, bCombineYn, nidxValueList) { Owner = this.Owner }.ShowDialog();
        }
        #endregion
    }
}
