/*
 * Turns rows of a loaded spreadsheet grid into pending-sale detail rows, with one set of methods
 * for each inflow type (10, 11 and 12). Each combo box holds the grid column index for one field;
 * index 0 is the "[ * ]" entry, which means no column is mapped. For type 11, IsValidControls_11
 * checks the file, the range and the required mappings, and IsValidExcelData_11 then checks the
 * dates of every row before any detail row is built. The row range is shared through m_fromIndex
 * and m_toIndex, and the detail rows are built through m_dbDet, m_dtTableDet and m_dtRowDet.
 */
using System;
using System.Speech.Synthesis;
using System.Windows;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main {
    /// <summary>
    /// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon {
        /// <summary>
        /// Reads every row in the range with the type-10 column mappings and fills one new detail
        /// row per grid row. It returns false only when LoadBase fails; otherwise it returns true
        /// after the loop. An order time that DateTime.Parse cannot read throws instead of
        /// returning false.
        /// </summary>
        private bool IsValidDataType_10() {
            bool result = true;

            // 기초데이터 조회
            if (LoadBase() == false)
                return false;

            // 프로그래스바에 표현될 목표치
            // 전체 개수를 목표치로 설정
            double goal = double.Parse(this.m_toIndex.ToString());

            // 프로그래스바 띄우기
            ProgressDialog p = new ProgressDialog();
            string title = String.Empty;

            title = "대기매출";

            p.Show(this.Owner, title + J3Main.Properties.Resources.Str04407, goal);

            // m_fromIndex and m_toIndex are 1-based and inclusive, while grid rows are 0-based, so
            // a range of 3 to 5 visits grid rows 2, 3 and 4. If m_fromIndex is greater than
            // m_toIndex, the loop body never runs.
            for (int row = this.m_fromIndex-1; row < this.m_toIndex; row++) {
                // 엑셀 그리드 프로그래스바 increase
                p.Increase();

                // Every field is reset on each pass so no value carries over from the previous
                // row. Fields this type never maps keep their empty or zero values and are still
                // written to the row. m_dbDet is rebuilt on GVar.Db for every row before it
                // supplies the new row for m_dtTableDet.
                string mk_ordtime = string.Empty;
                string mk_ordtime_time = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
                string mk_site = string.Empty;
                string mk_sitecode = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                double mk_qnt = 0;
                double mk_total = 0;
                double mk_delprice = 0;
                string mk_buyid = string.Empty;
                string mk_buyname = string.Empty;
                string mk_buytelno = string.Empty;
                string mk_buyhpno = string.Empty;
                string mk_receivname = string.Empty;
                string mk_receivtelno = string.Empty;
                string mk_receivhpno = string.Empty;
                string mk_deltype = string.Empty;
                string mk_delzip = string.Empty;
                string mk_deladdr = string.Empty;
                string mk_deladdr_m = string.Empty;
                string mk_deladdr_d = string.Empty;
                string mk_delmsg = string.Empty;
                string mk_delname = string.Empty;
                string mk_invoice = string.Empty;
                string mk_caution = string.Empty;
                string mk_ordno = string.Empty;
                string mk_pcode = string.Empty;
                string mk_siteordno = string.Empty;
                string mk_sitepcode = string.Empty;
                string mk_add = string.Empty;
                double mk_opprice = 0;
                double mk_addprice = 0;
                double mk_price = 0;
                double mk_amount = 0;

                // DB 초기화
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                // 컬럼매핑
                {
                    // Every type-10 row gets the same fixed site label, whatever the sheet
                    // contains.
                    mk_site = "팔도감";
                    // Required text fields are read without the "> 0" guard, so the selected index
                    // is used directly as the grid column.
                    mk_ordno = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_ordno_10.SelectedIndex]).ToString();
                    // The same cell is parsed twice: the "yyyy-MM-dd" form goes to dealdate and
                    // the "yyyy-MM-dd HH:mm:ss" form goes to mk_ordtime. A cell that holds only a
                    // date gets the time 00:00:00. DateTime.Parse uses the current culture and
                    // throws FormatException on unreadable text, which IsValidDealDate_10 screens
                    // for.
                    mk_ordtime = DateTime.Parse(this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_ordtime_10.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                    mk_ordtime_time = DateTime.Parse(this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_ordtime_10.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    mk_receivname = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_receivname_10.SelectedIndex]).ToString();
                    // Hyphens are stripped from the zip code, so "12-345" is stored as "12345".
                    mk_delzip = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_delzip_10.SelectedIndex]).ToString().Replace("-", "");
                    mk_deladdr = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_deladdr_10.SelectedIndex]).ToString();
                    // The delivery message is optional: it is read only when a column is mapped
                    // and otherwise stays empty.
                    if (this.cmbMk_delmsg_10.SelectedIndex > 0)
                        mk_delmsg = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_delmsg_10.SelectedIndex]).ToString();
                    mk_receivtelno = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_receivtelno_10.SelectedIndex]).ToString();
                    // A numeric field is converted with GMod.ConvertToDouble only when its column
                    // is mapped and the cell is not blank; otherwise it keeps 0.
                    if (this.cmbMk_total_10.SelectedIndex > 0) {
                        string temp = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_total_10.SelectedIndex]).ToString();
                        if (temp != "") {
                            mk_total = GMod.ConvertToDouble(temp);
                        }
                    }
                    mk_pname = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_pname_10.SelectedIndex]).ToString();
                    mk_sitepcode = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_sitepcode_10.SelectedIndex]).ToString();
                    mk_opname = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_opname_10.SelectedIndex]).ToString();
                    if (this.cmbMk_price_10.SelectedIndex > 0) {
                        string temp = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_price_10.SelectedIndex]).ToString();
                        if (temp != "") {
                            mk_price = GMod.ConvertToDouble(temp);
                        }
                    }
                    if (this.cmbMk_qnt_10.SelectedIndex > 0) {
                        string temp = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_qnt_10.SelectedIndex]).ToString();
                        if (temp != "") {
                            mk_qnt = GMod.ConvertToDouble(temp);
                        }
                    }
                    mk_siteordno = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_siteordno_10.SelectedIndex]).ToString();
                    if (this.cmbMk_delname_10.SelectedIndex > 0)
                        mk_delname = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_delname_10.SelectedIndex]).ToString();
                    mk_invoice = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_invoice_10.SelectedIndex]).ToString();
                }

                // 데이터 삽입
                m_dtRowDet = m_dbDet.GetNewRow(this.m_dtTableDet);
                // inflow_type records which mapping set built the row (10 here); the same constant
                // input_type is written for every row.
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = 10;
                // dealdate takes the date-only string and mk_ordtime takes the full timestamp
                // built from the same cell.
                m_dtRowDet["dealdate"] = mk_ordtime;
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;
                m_dtRowDet["mk_ordtime"] = mk_ordtime_time;
                // Pay and collection times are assigned only when non-empty. Type 10 never fills
                // either one, so both columns are left as GetNewRow created them.
                if (mk_paytime != "") m_dtRowDet["mk_paytime"] = mk_paytime;
                if (mk_coltime != "") m_dtRowDet["mk_coltime"] = mk_coltime;
                m_dtRowDet["mk_qnt"] = mk_qnt;
                m_dtRowDet["mk_total"] = mk_total;
                m_dtRowDet["mk_buyid"] = mk_buyid;
                m_dtRowDet["mk_buyname"] = mk_buyname;
                m_dtRowDet["mk_buytelno"] = mk_buytelno;
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno;
                m_dtRowDet["mk_receivname"] = mk_receivname;
                // Each receiver number falls back to the other when it is blank. Type 10 maps only
                // the telephone column, so a value "X" lands in both columns, and a blank cell
                // leaves both empty.
                if (mk_receivtelno == "")
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
                else
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
                if (mk_receivhpno == "")
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
                else
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
                m_dtRowDet["mk_deltype"] = mk_deltype;
                m_dtRowDet["mk_delprice"] = mk_delprice;
                // AddrSeparation2 splits the delivery address into the two out values written to
                // mk_deladdr_m and mk_deladdr_d, and the unsplit address is stored as well.
                AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);
                m_dtRowDet["mk_delzip"] = mk_delzip;
                m_dtRowDet["mk_deladdr"] = mk_deladdr;
                m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m;
                m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d;
                m_dtRowDet["mk_delmsg"] = mk_delmsg;
                m_dtRowDet["mk_delname"] = mk_delname;
                m_dtRowDet["mk_invoice"] = mk_invoice;
                m_dtRowDet["mk_caution"] = mk_caution;
                m_dtRowDet["mk_ordno"] = mk_ordno;
                m_dtRowDet["mk_pcode"] = mk_pcode;
                m_dtRowDet["mk_sitecode"] = mk_sitecode;
                m_dtRowDet["mk_siteordno"] = mk_siteordno;
                m_dtRowDet["mk_sitepcode"] = mk_sitepcode;
                m_dtRowDet["mk_add"] = mk_add;
                m_dtRowDet["mk_opprice"] = mk_opprice;
                m_dtRowDet["mk_addprice"] = mk_addprice;
                m_dtRowDet["mk_price"] = mk_price;
                m_dtRowDet["mk_amount"] = mk_amount;
            }
            p.Close();
            return result;
        }

        /// <summary>
        /// Runs IsDate on the order-time cell of each row in the range. It stops at the first row
        /// that fails, logs it through AddLog with the 0-based grid row and the combo box, and
        /// returns false. When the order time is unmapped (index 0), no row is checked and the
        /// method returns true.
        /// </summary>
        private bool IsValidDealDate_10() {
            bool result = true;

            string value = String.Empty;

            for (int row = this.m_fromIndex - 1; row < this.m_toIndex; row++) {
                if (this.cmbMk_ordtime_10.SelectedIndex > 0) {
                    value = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_ordtime_10.SelectedIndex]).ToString();
                    DateTime temp = new DateTime();
                    if (IsDate(value, ref temp) == false) {
                        result = false;
                        AddLog(ImportErrorType.DATA, row, this.cmbMk_ordtime_10);
                        return result;
                    }
                }
            }

            return result;
        }

        #region 엑셀 : 농협몰

        /// <summary>
        /// The date check covers the whole range before any row is built, so the conversion step
        /// reads only order-time values that IsDate has already accepted. A false result from
        /// either step stops the import.
        /// </summary>
        private bool IsValidExcelData_11() {
            // 거래일자 확인
            if (IsValidDealDate_11() == false) {
                return false;
            }

            // 전표일자 입력형식 확인
            if (IsValidDataType_11() == false) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same loop as the type-10 conversion, but with the type-11 mappings. Buyer name
        /// and phone and the receiver mobile number are filled here instead of the receiver
        /// telephone. Once LoadBase succeeds, the method returns true.
        /// </summary>
        private bool IsValidDataType_11() {
            bool result = true;

            // 기초데이터 조회
            if (LoadBase() == false)
                return false;

            // 프로그래스바에 표현될 목표치
            // 전체 개수를 목표치로 설정
            double goal = double.Parse(this.m_toIndex.ToString());

            // 프로그래스바 띄우기
            ProgressDialog p = new ProgressDialog();
            string title = String.Empty;

            title = "대기매출";

            p.Show(this.Owner, title + J3Main.Properties.Resources.Str04407, goal);

            // Same 1-based inclusive range as the other loops, so importing rows 1 to 100 again
            // makes 100 Increase calls against a goal of 100.
            for (int row = this.m_fromIndex - 1; row < this.m_toIndex; row++) {
                // 엑셀 그리드 프로그래스바 increase
                p.Increase();

                string mk_ordtime = string.Empty;
                string mk_ordtime_time = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
                string mk_site = string.Empty;
                string mk_sitecode = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                double mk_qnt = 0;
                double mk_total = 0;
                double mk_delprice = 0;
                string mk_buyid = string.Empty;
                string mk_buyname = string.Empty;
                string mk_buytelno = string.Empty;
                string mk_buyhpno = string.Empty;
                string mk_receivname = string.Empty;
                string mk_receivtelno = string.Empty;
                string mk_receivhpno = string.Empty;
                string mk_deltype = string.Empty;
                string mk_delzip = string.Empty;
                string mk_deladdr = string.Empty;
                string mk_deladdr_m = string.Empty;
                string mk_deladdr_d = string.Empty;
                string mk_delmsg = string.Empty;
                string mk_delname = string.Empty;
                string mk_invoice = string.Empty;
                string mk_caution = string.Empty;
                string mk_ordno = string.Empty;
                string mk_pcode = string.Empty;
                string mk_siteordno = string.Empty;
                string mk_sitepcode = string.Empty;
                string mk_add = string.Empty;
                double mk_opprice = 0;
                double mk_addprice = 0;
                double mk_price = 0;
                double mk_amount = 0;

                // DB 초기화
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                // 컬럼매핑
                {
                    // Every type-11 row gets the same fixed site label.
                    mk_site = "농협몰";

                    // The exact formats are parsed with the invariant culture and no styles, so a
                    // cell with extra spaces or another layout fails here and drops to the regex
                    // path. A fourteen-digit "yyyyMMddHHmmss" value parses directly.
                    string[] fomat = { "yyyyMMdd", "yyyy-MM-dd", "yyyyMMddHHmmss" };
                    DateTime tempdate;
                    string ordvalue = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_ordtime_11.SelectedIndex]).ToString();
                    if (!DateTime.TryParseExact(ordvalue, fomat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempdate)) {
                        // Other forms are read the same way IsValidDealDate_11 checked them.
                        ordvalue = System.Text.RegularExpressions.Regex.Replace(ordvalue, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                        // The fourteen-digit rewrite runs first because its output has digit runs
                        // of at most four, so this eight-digit pattern can no longer match it. A
                        // value already shaped like "yyyy-MM-dd HH:mm:ss" passes both replacements
                        // unchanged and goes straight to IsDate.
                        ordvalue = System.Text.RegularExpressions.Regex.Replace(ordvalue, @"(\d{4})(\d{2})(\d{2})", "$1-$2-$3");
                        IsDate(ordvalue, ref tempdate);
                    }
                    // Both order-time strings are taken from tempdate here, before the pay-time
                    // parse below reuses tempdate, so this pair must stay above that parse.
                    mk_ordtime = tempdate.ToString("yyyy-MM-dd");
                    mk_ordtime_time = tempdate.ToString("yyyy-MM-dd HH:mm:ss");                    

                    mk_ordno = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_ordno_11.SelectedIndex]).ToString();

                    mk_buyname = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_buyname_11.SelectedIndex]).ToString();

                    // Price, total and quantity keep the "> 0" and non-blank guards, so an empty
                    // cell leaves 0 instead of calling the converter.
                    if (this.cmbMk_price_11.SelectedIndex > 0) {
                        string temp = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_price_11.SelectedIndex]).ToString();
                        if (temp != "") {
                            mk_price = GMod.ConvertToDouble(temp);
                        }
                    }

                    if (this.cmbMk_total_11.SelectedIndex > 0) {
                        string temp = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_total_11.SelectedIndex]).ToString();
                        if (temp != "") {
                            mk_total = GMod.ConvertToDouble(temp);
                        }
                    }
                    
                    // This parse reuses the same three exact formats and overwrites tempdate, and
                    // its boolean result is not checked.
                    if (this.cmbMk_paytime_11.SelectedIndex > 0) {
                        DateTime.TryParseExact(this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_paytime_11.SelectedIndex]).ToString(), fomat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempdate);
                        // mk_paytime is a formatted non-empty string only when the pay-time column
                        // is mapped, so the pay-time check further down writes it only then.
                        mk_paytime = tempdate.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    
                    // The buyer mobile number and the receiver mobile number come from separate
                    // mapped columns. The receiver telephone is never read for this type.
                    mk_buyhpno = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_buyhpno_11.SelectedIndex]).ToString();
                    
                    mk_receivname = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_receivname_11.SelectedIndex]).ToString();
                    // Hyphens are removed from the zip code here as well, so "12-345" becomes
                    // "12345".
                    mk_delzip = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_delzip_11.SelectedIndex]).ToString().Replace("-", "");
                    mk_deladdr = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_deladdr_11.SelectedIndex]).ToString();
                    mk_receivhpno = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_receivhpno_11.SelectedIndex]).ToString();
                    mk_pname = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_pname_11.SelectedIndex]).ToString();
                    mk_sitepcode = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_sitepcode_11.SelectedIndex]).ToString();
                    if (this.cmbMk_qnt_11.SelectedIndex > 0) {
                        string temp = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_qnt_11.SelectedIndex]).ToString();
                        if (temp != "") {
                            mk_qnt = GMod.ConvertToDouble(temp);
                        }
                    }
                    // The delivery message is the only optional text field for this type; without
                    // a mapped column it stays empty.
                    if (this.cmbMk_delmsg_11.SelectedIndex > 0)
                        mk_delmsg = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_delmsg_11.SelectedIndex]).ToString();
                }

                // 데이터 삽입
                m_dtRowDet = m_dbDet.GetNewRow(this.m_dtTableDet);
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                // inflow_type 11 marks rows built by this mapping set.
                m_dtRowDet["inflow_type"] = 11;
                m_dtRowDet["dealdate"] = mk_ordtime;
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;
                m_dtRowDet["mk_ordtime"] = mk_ordtime_time;
                // Only the pay time can be set for type 11. The collection time is never filled,
                // so its column is never assigned.
                if (mk_paytime != "") m_dtRowDet["mk_paytime"] = mk_paytime;
                if (mk_coltime != "") m_dtRowDet["mk_coltime"] = mk_coltime;
                m_dtRowDet["mk_qnt"] = mk_qnt;
                m_dtRowDet["mk_total"] = mk_total;
                m_dtRowDet["mk_buyid"] = mk_buyid;
                m_dtRowDet["mk_buyname"] = mk_buyname;
                m_dtRowDet["mk_buytelno"] = mk_buytelno;
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno;
                m_dtRowDet["mk_receivname"] = mk_receivname;
                // mk_receivtelno is always empty for type 11, so both receiver number columns get
                // the mapped mobile number.
                if (mk_receivtelno == "")
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
                else
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
                if (mk_receivhpno == "")
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
                else
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
                m_dtRowDet["mk_deltype"] = mk_deltype;
                m_dtRowDet["mk_delprice"] = mk_delprice;
                // The address is split the same way as for type 10, and the full text is kept
                // beside the two parts.
                AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);
                m_dtRowDet["mk_delzip"] = mk_delzip;
                m_dtRowDet["mk_deladdr"] = mk_deladdr;
                m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m;
                m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d;
                m_dtRowDet["mk_delmsg"] = mk_delmsg;
                m_dtRowDet["mk_delname"] = mk_delname;
                m_dtRowDet["mk_invoice"] = mk_invoice;
                m_dtRowDet["mk_caution"] = mk_caution;
                m_dtRowDet["mk_ordno"] = mk_ordno;
                m_dtRowDet["mk_pcode"] = mk_pcode;
                m_dtRowDet["mk_sitecode"] = mk_sitecode;
                m_dtRowDet["mk_siteordno"] = mk_siteordno;
                m_dtRowDet["mk_sitepcode"] = mk_sitepcode;
                m_dtRowDet["mk_add"] = mk_add;
                m_dtRowDet["mk_opprice"] = mk_opprice;
                m_dtRowDet["mk_addprice"] = mk_addprice;
                m_dtRowDet["mk_price"] = mk_price;
                m_dtRowDet["mk_amount"] = mk_amount;
            }
            p.Close();
            return result;
        }

        /// <summary>
        /// Checks the order time and, when mapped, the pay time of every row, after reshaping each
        /// value the same way the conversion does. The first failure is logged against the combo
        /// box of the column that failed, and the method returns false at once.
        /// </summary>
        private bool IsValidDealDate_11() {
            bool result = true;

            string value = String.Empty;

            for (int row = this.m_fromIndex - 1; row < this.m_toIndex; row++) {
                if (this.cmbMk_ordtime_11.SelectedIndex > 0) {
                    value = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_ordtime_11.SelectedIndex]).ToString();
                    // Inserts hyphens into an eight-digit date so IsDate can read it. For example,
                    // "yyyyMMdd" becomes "yyyy-MM-dd". Values that already contain hyphens do not
                    // match and pass through unchanged.
                    // A fourteen-digit stamp is first reshaped into "yyyy-MM-dd HH:mm:ss".
                    value = System.Text.RegularExpressions.Regex.Replace(value, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                    value = System.Text.RegularExpressions.Regex.Replace(value, @"(\d{4})(\d{2})(\d{2})", "$1-$2-$3");
                    DateTime temp = new DateTime();
                    if (IsDate(value, ref temp) == false) {
                        result = false;
                        AddLog(ImportErrorType.DATA, row, this.cmbMk_ordtime_11);
                        return result;
                    }
                }
                // The pay time is optional, and only the fourteen-digit reshape is applied to it.
                // An eight-digit pay date therefore reaches IsDate with no hyphens added.
                if (this.cmbMk_paytime_11.SelectedIndex > 0) {
                    value = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbMk_paytime_11.SelectedIndex]).ToString();
                    value = System.Text.RegularExpressions.Regex.Replace(value, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                    DateTime temp = new DateTime();
                    if (IsDate(value, ref temp) == false) {
                        result = false;
                        AddLog(ImportErrorType.DATA, row, this.cmbMk_paytime_11);
                        return result;
                    }
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Checks, in order, that an Excel file is chosen, that the row range is valid and that
        /// every required field is mapped. The first check that fails returns false.
        /// </summary>
        private bool IsValidControls_11() {
            // 엑셀 파일 선택 확인
            if (!IsValidExcelFile()) {
                return false;
            }

            // 범위 조회 확인
            if (!IsValidRange()) {
                return false;
            }

            // 필수 콤보박스 검사
            if (!IsValidMustComboBox_11()) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects the "[ * ]" entry (index 0) for each of the thirteen required type-11 fields, in
        /// the order listed. The first one found shows a message naming that field and returns
        /// false. The delivery message and pay time are not in this list, so they may stay
        /// unmapped.
        /// </summary>
        private bool IsValidMustComboBox_11() {
            if (this.cmbMk_ordtime_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("주문일자는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_ordno_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_buyname_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("주문자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_price_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("상품금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_total_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("결제금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_buyhpno_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("주문자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_receivname_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("수취인명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_delzip_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("수취인우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_deladdr_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("수취인주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_receivhpno_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("수취인휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_pname_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_sitepcode_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            // Quantity is required here, yet the conversion still guards it with "> 0", so that
            // guard only matters when this check has not run.
            if (this.cmbMk_qnt_11.SelectedIndex == 0) {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            return true;
        }

        #region 당일부터

        /// <summary>
        /// Type 12 has no separate date check at this level; its result is whatever
        /// IsValidDataType_12 returns.
        /// </summary>
        private bool IsValidExcelData_12() {
            // 전표일자 입력형식 확인
            if (IsValidDataType_12() == false) {
                return false;
            }
            return true;
        }
        #endregion
    }
}
