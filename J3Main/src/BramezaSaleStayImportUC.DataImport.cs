/*
 * Builds pending-sale detail rows from a chosen range of rows in the loaded Excel grid, then
 * validates and inserts them and logs each insert. IsValidDataType_3 first calls LoadBase, which
 * reloads m_dtTableDet from the detail table. It then reads each grid row through the column index
 * picked in each cmbMk_*_3 combo box and fills a row obtained from m_dbDet.GetNewRow. DataImport
 * later validates and inserts every row of m_dtTableDet. It appends one line per insert to the
 * file named by m_sLogFileName, which LogFileEdit sets. Both loops show a progress dialog and
 * close it on each exit path they take.
 */
#region Using Directives

using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;

#endregion

namespace J3Main
{
    /// <summary>
    /// 엑셀가져오기 회원 판매 대기 UserControl
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        #region //데이타 검증 3
        // 선물하기 데이터 검증  
        private bool IsValidDataType_3()
        {
            // bProcess is returned only when every row in the range is read; each failure returns
            // false directly instead of changing it.
            bool bProcess = true;

            // LoadBase has to run before the loop because it resets MasterIndex and reloads
            // m_dtTableDet, the table every new row below is created for.
            if (!LoadBase())
            {
                return false;
            }

            // The progress total is m_toIndex itself, while the loop runs m_toIndex - m_fromIndex
            // + 1 times: from 3 to 10 gives 8 increments against a total of 10.
            double nCount = double.Parse(m_toIndex.ToString());
            ProgressDialog progress = new ProgressDialog();

            string strMsg = string.Empty;
            strMsg = "대기매출";
            progress.Show(Owner, strMsg + Properties.Resources.Str04407, nCount);

            // m_fromIndex is 1-based and m_toIndex is inclusive: from 3 to 5 visits grid rows 2, 3
            // and 4.
            for (int idx = m_fromIndex - 1; idx < m_toIndex; idx++)
            {

                progress.Increase();

                string mk_dealdate = string.Empty; // 단품배송일
                string mk_ordtime = string.Empty; // 주문일시
                string mk_paytime = string.Empty; // 입금일시
                string mk_coltime = string.Empty; // 교환철회일시
                string mk_site = string.Empty; // 사이트
                string mk_pname = string.Empty; // 상품명
                string mk_opname = string.Empty; // 단품명
                string mk_pcode = string.Empty; // 단품배송코드
                string mk_buyid = string.Empty; // 사이트아이디
                string mk_buyname = string.Empty; // 주문자
                string mk_buytelno = string.Empty; // 주문자 전화번호
                string mk_buyhpno = string.Empty; // 주문자 휴대전화번호
                string mk_receivname = string.Empty; // 받는사람
                string mk_receivtelno = string.Empty; // 받는사람 전화번호 
                string mk_receivhpno = string.Empty; // 받는사람 휴대전화번호 
                string mk_delzip = string.Empty; // 우편번호
                string mk_deladdr = string.Empty; // 주소
                string mk_deladdr_m = string.Empty; // 지번
                string mk_deladdr_d = string.Empty; // 상세주소
                string mk_delmsg = string.Empty; // 배송메세지
                string mk_deltype = string.Empty; // 배송유형
                string mk_invoice = string.Empty; // 운장번호
                string mk_delname = string.Empty; // 운송사명
                string mk_caution = string.Empty; // 기타
                string mk_ordno = string.Empty; // 주문번호
                string mk_sitecode = string.Empty; // 사방넷코드
                string mk_siteordno = string.Empty; // 마켓-주문서번호
                string mk_sitepcode = string.Empty; // 마켓-단품배송코드
                double mk_qnt = 0; // 수량
                double mk_total = 0; // 합계
                string mk_add = string.Empty; // 옵션
                double mk_opprice = 0; // 옵션상품(본품)가격
                double mk_addprice = 0; // 옵션상품(추가)가격
                double mk_price = 0; // 추가선물예정(판매단가)
                double mk_delprice = 0; // 배송비
                double mk_amount = 0; // 추가금액

                // 디비
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                // In this layout the site name is a fixed value for every row rather than a grid
                // column.
                mk_site = "꿈꾸는이웃"; // 사이트  
                // Mandatory fields use the combo's SelectedIndex directly as the grid column
                // position, with no check that a column was picked.
                mk_siteordno = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_siteordno_3.SelectedIndex]).ToString(); // 마켓-주문서번호 
                // The order time column gives both the date-only dealdate and the full timestamp.
                // A blank or unparsable cell closes the progress dialog and ends validation.
                DateTime ordDate = DateTime.MinValue;
                if (!IsDate(Convert.ToString(dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_ordtime_3.SelectedIndex])), ref ordDate))
                {
                    progress.Close();
                    MessageBox.Show(Properties.Resources.Str03985);
                    return false;
                }
                // The same parsed value yields a date-only dealdate and a full timestamp with
                // seconds, both as formatted strings.
                mk_dealdate = ordDate.ToString("yyyy-MM-dd"); // 일자
                mk_ordtime = ordDate.ToString("yyyy-MM-dd HH:mm:ss"); // 주문일시

                mk_buyname = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_buyname_3.SelectedIndex]).ToString(); // 보내는 분 성명
                // Optional columns are read only when their combo's SelectedIndex is above 0.
                // Index 0 means "not mapped", and the field keeps its empty string or 0.
                if (cmbMk_buytelno_3.SelectedIndex > 0)
                {
                    mk_buytelno = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_buytelno_3.SelectedIndex]).ToString(); // 보내는 분 유선
                }
                mk_buyhpno = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_buyhpno_3.SelectedIndex]).ToString(); // 보내는 분 무선
                mk_receivname = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_receivname_3.SelectedIndex]).ToString(); // 받는 분 성명
                mk_receivtelno = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_receivtelno_3.SelectedIndex]).ToString(); // 받는 분 유선
                mk_receivhpno = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_receivhpno_3.SelectedIndex]).ToString(); // 받는 분 무선
                mk_delzip = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_delzip_3.SelectedIndex]).ToString(); // 받는 분 우편번호
                mk_deladdr = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_deladdr_3.SelectedIndex]).ToString(); // 받는 분 주소
                // This one cell carries the product name together with its option.
                // OpnameSeparation, with layout code 3, splits it into mk_pname and mk_opname; the
                // extra name and extra price it returns are not stored.
                var temp_pname = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_pname_3.SelectedIndex]).ToString(); // 품명*옵션*수량*판매가 로우
                string temp_add_name;
                OpnameSeparation(temp_pname, 3, out temp_add_name, out mk_pname, out mk_opname, out double temp_add_price);
                mk_sitepcode = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_sitepcode_3.SelectedIndex]).ToString(); // 마켓-단품배송코드
                // Quantity stays 0 when its column is unmapped or the cell is blank, and that 0
                // also switches off the unit-price division below.
                if (cmbMk_qnt_3.SelectedIndex > 0) { 
                    string productNum = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_qnt_3.SelectedIndex]).ToString(); // 품수 
                    if(productNum != "")
                    {
                        mk_qnt = GMod.ConvertToDouble(productNum);
                    } 
                }
                // The amount cell is a line total that is turned into a unit price. A total of
                // 30000 with mk_qnt 3 gives mk_price 10000. With mk_qnt 0 the price keeps the
                // whole total.
                if (cmbMk_amount_3.SelectedIndex > 0) {
                    string strProcudtTotal = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_amount_3.SelectedIndex]).ToString();  // 금액 
                    if (strProcudtTotal != "")
                    {
                        mk_price = GMod.ConvertToDouble(strProcudtTotal);
                    }

                    //수량 나누기
                    if(mk_qnt != 0)
                    {
                        mk_price = mk_price / mk_qnt;
                    }                 
                }
                // The delivery fee is left at 0 unless its column is mapped and the cell is
                // non-empty.
                if (cmbMk_delprice_3.SelectedIndex > 0)
                {
                    string strDelPrice = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_delprice_3.SelectedIndex]).ToString();  // 택배비(구매처부담) 
                    if (strDelPrice != "")
                    {
                        mk_delprice = GMod.ConvertToDouble(strDelPrice);
                    }
                }
                // mk_total is read as-is and is not recomputed from price and quantity.
                if (cmbMk_total_3.SelectedIndex > 0)
                {
                    string strCashTotal = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_total_3.SelectedIndex]).ToString();  // 합계 
                    if (strCashTotal != "")
                    {
                        mk_total = GMod.ConvertToDouble(strCashTotal);
                    }
                } 
                   
                if (cmbMk_delname_3.SelectedIndex > 0)
                {
                    mk_delname = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_delname_3.SelectedIndex]).ToString(); // 택배사                 
                }
                if(cmbMk_invoice_3.SelectedIndex > 0)
                {
                    mk_invoice = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_invoice_3.SelectedIndex]).ToString(); // 운장번호
                }
                if (cmbMk_delmsg_3.SelectedIndex > 0)
                {
                    mk_delmsg = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_delmsg_3.SelectedIndex]).ToString(); // 주문자메모 
                }
                mk_sitepcode = dataGridExcel.GetCellValue(idx, dataGridExcel.Columns[cmbMk_sitepcode_3.SelectedIndex]).ToString(); // 마켓-단품배송코드 

                // A new row is taken from m_dbDet for m_dtTableDet and then filled column by
                // column. Fields this layout never reads (buyer id, order number, option prices
                // and others) are still written with their empty or zero defaults.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);
                (m_dtRowDet as DataRow)["input_type"] = (DataInputPath.BRAMEZA_EXCEL);// 입력경로 
                (m_dtRowDet as DataRow)["inflow_type"] = 4;// 유입경로 
                (m_dtRowDet as DataRow)["dealdate"] = mk_dealdate;// 일자
                (m_dtRowDet as DataRow)["mk_site"] = (mk_site);// 마송몰        
                (m_dtRowDet as DataRow)["mk_pname"] = mk_pname;// 본품명
                (m_dtRowDet as DataRow)["mk_opname"] = mk_opname;// 옵션명
                (m_dtRowDet as DataRow)["mk_ordtime"] = mk_ordtime;// 주문일

                // Nothing in this loop assigns mk_paytime or mk_coltime, so these guards leave
                // both columns at whatever GetNewRow set.
                if (mk_paytime!="")
                {
                    (m_dtRowDet as DataRow)["mk_paytime"] = mk_paytime;// 결제일
                }
                if(mk_coltime != "") 
                {
                    (m_dtRowDet as DataRow)["mk_coltime"] = mk_coltime;// 회수일
                }
                (m_dtRowDet as DataRow)["mk_qnt"] = mk_qnt;// 수량
                (m_dtRowDet as DataRow)["mk_total"] = mk_total;// 정산예정내역
                (m_dtRowDet as DataRow)["mk_buyid"] = mk_buyid;// 사이트셀러ID
                (m_dtRowDet as DataRow)["mk_buyname"] = mk_buyname;// 사이트셀러명

                (m_dtRowDet as DataRow)["mk_buytelno"] = mk_buytelno;// 보내는사람 전화번호
                (m_dtRowDet as DataRow)["mk_buyhpno"] = mk_buyhpno;// 보내는사람 핸드폰번호

                (m_dtRowDet as DataRow)["mk_receivname"] = mk_receivname;// 받는사람
                // The two receiver phone columns back each other up. With only a mobile number,
                // both columns get that number; with both blank, both stay blank.
                if(mk_receivtelno == "")
                {
                    (m_dtRowDet as DataRow)["mk_receivtelno"] = mk_receivhpno;
                } 
                else
                {
                    (m_dtRowDet as DataRow)["mk_receivtelno"] = mk_receivtelno;
                } 
                if(mk_receivhpno == "")
                {
                    (m_dtRowDet as DataRow)["mk_receivhpno"] = mk_receivtelno;
                }
                else
                {
                    (m_dtRowDet as DataRow)["mk_receivhpno"] = mk_receivhpno;
                } 
                (m_dtRowDet as DataRow)["mk_deltype"] = mk_deltype; // 택배
               
                (m_dtRowDet as DataRow)["mk_delprice"] = mk_delprice; // 배송비

                //지번,상세주소
                AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);
                (m_dtRowDet as DataRow)["mk_delzip"] = mk_delzip;// 우편번호
                (m_dtRowDet as DataRow)["mk_deladdr"] = mk_deladdr;// 주소
                (m_dtRowDet as DataRow)["mk_deladdr_m"] = mk_deladdr_m;// 지번
                (m_dtRowDet as DataRow)["mk_deladdr_d"] = mk_deladdr_d;// 상세주소
                (m_dtRowDet as DataRow)["mk_delmsg"] = mk_delmsg;// 특이사항


                (m_dtRowDet as DataRow)["mk_delname"] = mk_delname;// 운송사명
                (m_dtRowDet as DataRow)["mk_invoice"] = mk_invoice;// 송장번호

                (m_dtRowDet as DataRow)["mk_caution"] = mk_caution;// 기타

                (m_dtRowDet as DataRow)["mk_ordno"] = mk_ordno;// 마독번호
                (m_dtRowDet as DataRow)["mk_pcode"] = mk_pcode; //분리배송코드
                (m_dtRowDet as DataRow)["mk_sitecode"] = mk_sitecode;// 사방넷코드

                (m_dtRowDet as DataRow)["mk_siteordno"] = mk_siteordno;// 마켓-주문서번호
                (m_dtRowDet as DataRow)["mk_sitepcode"] = mk_sitepcode;// 마켓-단품배송

                (m_dtRowDet as DataRow)["mk_add"] = mk_add;// 추가구성
                (m_dtRowDet as DataRow)["mk_opprice"] = mk_opprice; // 옵션상품원가 
                (m_dtRowDet as DataRow)["mk_addprice"] = mk_addprice; // 추가상품원가 
                (m_dtRowDet as DataRow)["mk_price"] = mk_price; // 판매단가
                (m_dtRowDet as DataRow)["mk_amount"] = mk_amount; // 추가금액
            }

            // This is reached only after every row in the range parsed its order time.
            progress.Close();
            return bProcess;
        }
        #endregion

        #region //매출마스터 신규+채번  
        private void NewMaster(int _ccode, string _dealdate, int _ocode, ref int masterIndex, ref int seq)
        {
            

        }
        #endregion

        #region //BASE 화면 구성
        /// <summary>
        /// MasterIndex is reset to 0 and the detail table is queried for rows whose midx equals it.
        /// The resulting DataTable becomes the target of IsValidDataType_3 and the source of
        /// DataImport.
        /// </summary>
        private bool LoadBase()// Base 화면 셋팅
        {
            MasterIndex = 0;
             
            //자료 Load
            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*");
            sb.AppendFormat(" from {0} AS s", DET_TABLE_NAME);
            sb.AppendFormat(" where s.midx={0}", MasterIndex);
            string strSQL = sb.ToString();

            // Dropping the old reference before reloading means rows built by an earlier run are
            // discarded, not carried into the next import.
            if (m_dtTableDet != null)
            {
                m_dtTableDet = null;
            }
            m_dtTableDet = GVar.Db.GetDataTable(strSQL, true, false);

            return true;

        }

        #endregion

        #region //데이터 가져오기
        // 데이타 가져오기
        private bool DataImport()
        {
            int nCount = 0;

            // The progress total is the number of rows built during validation, which matches the
            // loop bound exactly.
            double nTotalTask = m_dtTableDet.Rows.Count;
            ProgressDialog progress = new ProgressDialog();
            string strMsg = string.Empty;
            strMsg = "매출대기";
            progress.Show(Owner, strMsg + Properties.Resources.Str04414, nTotalTask);
            for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
            {
                progress.Increase();

                // Each row is checked in ADDNEW mode before it is inserted. The first failure
                // shows the table's own message, or the generic resource text when that is empty,
                // and stops the loop. Rows already inserted earlier in the loop are left in place.
                if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, m_dtTableDet.Rows[i]))
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    progress.Close();

                    return false;
                }

                // 테이블 insert
                if (!m_dbDet.InsertRow(m_dtTableDet.Rows[i], true))
                {
                    // An insert failure closes the dialog and returns without a message here.
                    // After a successful insert, the row's midx and data_created are logged
                    // instead.
                    progress.Close();

                    return false;
                }
                else
                {
                    //로그
                    AddTextLog(m_dtTableDet.Rows[i]["midx"].ToString(), m_dtTableDet.Rows[i]["data_created"].ToString());
                }

                // nCount counts only successful inserts. It is reported once at the end through
                // AddLog, followed by a resource suffix.
                nCount++;
            }

            progress.Close();

            AddLog(nCount.ToString() + Properties.Resources.Str04422);

            return true;
        }

        #endregion

        #region //로그 파일 만들기
        /// <summary>
        /// Sets m_sLogFileName to a timestamped file under DBS in the current directory, creating
        /// the folder if needed. AddTextLog depends on this having run. When txtPath is empty,
        /// m_sLogFileName is left unchanged.
        /// </summary>
        private void LogFileEdit()
        {
            string strExcelName = string.Empty;
            string dir = string.Empty;

            dir = System.IO.Directory.GetCurrentDirectory() + "\\" + "DBS" + "\\" + "대기매출엑셀가져오기_로그";

            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }            

            if (txtPath.Text.Length > 0)
            {
                // This takes the text after the last backslash. For "...\orders.xlsx" it gives
                // "orders.xlsx", and the next line cuts it at the last dot to "orders". The log is
                // then named like "yyMMdd_HHmmss_orders.log".
                strExcelName = txtPath.Text.Substring(txtPath.Text.LastIndexOf("\\") + 1, txtPath.Text.Length - (txtPath.Text.LastIndexOf("\\")) - 1);
                // The file name must contain a dot. Without one, LastIndexOf returns -1 and
                // Substring throws.
                strExcelName = strExcelName.Substring(0, strExcelName.LastIndexOf("."));

                m_sLogFileName = dir + "\\" + DateTime.Now.ToString("yyMMdd_HHmmss_") + strExcelName + ".log";
            }

        }

        private void AddTextLog(string midx, string data_created)
        {
            // Each line is "midx;yyMMddHHmm". data_created must be parseable by DateTime.Parse, or
            // this throws. AppendAllText creates the file on the first call.
            System.IO.File.AppendAllText(m_sLogFileName, midx + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }
        #endregion

        #region //가져오기 데이타 여부 확인하는거 (날짜형식 쓰는거)
        /// <summary>
        /// TryParse uses the current culture, and datevalue is left untouched on failure. Callers
        /// pass Convert.ToString of the cell, so an empty cell arrives as an empty string and
        /// returns false rather than throwing.
        /// </summary>
        private bool IsDate(object obj, ref DateTime datevalue)
        {
            bool bDate = false;

            DateTime newDateTime;

            if (DateTime.TryParse(obj.ToString(), out newDateTime))
            {
                datevalue = newDateTime;
                bDate = true;
            }

            return bDate;
        }

        #endregion

        #region //화면 Control 이벤트   
        private void cmbCompare_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed items is the initial selection, not a user change, so
            // nothing is saved or reloaded then.
            if (e.RemovedItems.Count == 0 || cmbCompare.Items.Count == 0) return;

            // The new index is stored under the "cmbCompare" key so the choice is kept in
            // m_cfgForm.
            m_cfgForm.SetValue("cmbCompare", cmbCompare.SelectedIndex.ToString());

            SetView();

            // The view is rebuilt first, then the sheet is reloaded; if loading fails, the
            // controls are reset.
            if (!LoadExcelSheet())
                ResetControls();
        }
        #endregion
    }
}
