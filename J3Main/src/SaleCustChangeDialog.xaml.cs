/*
 * Moves a sale or buy document (one master row and its detail rows) to a different customer. The
 * constructor copies the master row into a private one-row table and keeps the caller's detail
 * table by reference. OK runs DoMove: isValid checks the chosen customer, then DataMoveMain
 * changes the master's ccode and recalculates detail prices through FnPrice. It checks the credit
 * limit in sale mode and then saves. A single move inserts a new master with copied details; a
 * select-all move updates the existing master and detail rows. NewMasterIndex exposes the
 * resulting midx. If the move fails, both tables are reverted. The price option settings are saved
 * when the window closes.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// SaleCustChangeDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleCustChangeDialog : Window
    {
        /// <summary>
        /// Settings are keyed by the class name plus the business mode, so sale and buy keep
        /// separate price options.
        /// </summary>
        IConfigManager m_cfgForm = null;

        /// <summary>
        /// midx of the master after a move. It is set only by DoMove and holds -1 when DataMoveMain
        /// fails.
        /// </summary>
        public int NewMasterIndex { get; private set; }


        /// <summary>
        /// Three price-type radio buttons whose checked index is cast directly to
        /// FnPrice.PriceReCalcKind.
        /// </summary>
        RadioButton[] m_rdoPriceTypes;
        DataTable m_mastTable;
        DataRow m_mastRow;
        DataTable m_detTable;
        /// <summary>
        /// False means a single move (new master, detail rows inserted); true means a select-all
        /// move (existing master and detail rows updated).
        /// </summary>
        bool m_parmIsSelectAll;


        BizMode m_bizMode;
        /// <summary>
        /// When true, the master takes the target customer's ocode instead of keeping its own.
        /// </summary>
        bool m_bUniqueYn = false;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_bizMode">업무종류</param>
        public SaleCustChangeDialog(BizMode _bizMode, DataRow _mastRow, DataTable _detTable, bool _isSelectAll)
        {
            InitializeComponent();

            // Clone copies only the schema and ImportRow adds a copy of the row, so master edits
            // never touch the caller's row, unlike the detail rows.
            m_mastTable = _mastRow.Table.Clone();
            m_mastTable.ImportRow(_mastRow);
            m_mastRow = m_mastTable.Rows[0];

            m_detTable = _detTable;
            m_bizMode = _bizMode;
            m_parmIsSelectAll = _isSelectAll;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);

            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                m_bUniqueYn = true;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stores the chosen price type and percent for InitControls to restore next time.
            m_cfgForm.SetValue("PriceTypeIndex", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes).ToString());
            m_cfgForm.SetValue("PricePercent", txtPercent.Value.ToString());

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                m_cfgForm.SetValue("chkMutiPriceCopyYn.IsChecked", chkMutiPriceCopyYn.IsChecked.ToString());
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            InitControls();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // 당일 기초자료 수정가능 : ModuSign 첨부기능 활성화시에도 당발주일 경우만 저장가능하도록 수정
            if (GVar.ConfigDB.AddonModuSign == true && GVar.ConfigDB.AddonBrinelix1937Yn == true && m_bizMode == BizMode.SALE)
            {
                // With both add-ons on in sale mode, the target customer must pass
                // CheckModuSignDoc_ExportTo, or OK does nothing.
                if (CustomersTable.CheckModuSignDoc_ExportTo(fbCustomer.GetCodeToInt(0)) == false)
                {
                    return;
                }
            }

            if (DoMove() == false)
            {
                // 전역 테이블을 변경했으니 다른 화면에 영향을 미치지 않도록 원래 값으로 돌려놓기
                m_mastTable.RejectChanges();
                m_detTable.RejectChanges();
                return;
            }
            this.DialogResult = true;
        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (succ == false)
            {
                return;
            }

            // Clears the project whenever a new customer is found, because the project picker is
            // filtered by customer.
            fbProject.ClearTextAndCode();

            if (GVar.ConfigDB.AddonProjectManage)
            {
                ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt(0);
            }
        }

        #region Init Form
        private bool InitControls()
        {
            // Only buy mode changes the title; sale mode keeps the title from the XAML.
            if (m_bizMode == BizMode.BUY) this.Title = Properties.Resources.Str04179; // 발주이관

            #region 콤보박스 초기화
            CustomersFindWindow.Params p = new CustomersFindWindow.Params("");
            p.BizMode = m_bizMode;
            // Customer search is limited to the office code of the document being moved.
            p.Ocode = (int)m_mastRow["ocode"];
            p.IsAllowAddNew = true;
            fbCustomer.Parms = p;

            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                // 프로젝트 관련 정보 숨기기
                pnlProject.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                ProjectFindWindow.Params p2 = new ProjectFindWindow.Params("");
                p2.IsAllowAddNew = true;
                p2.IsMustCustomerSearch = true;
                fbProject.Parms = p2;
            }
            #endregion

            #region 화면 값 초기화
            m_rdoPriceTypes = new RadioButton[] { rdoPriceType1, rdoPriceType2, rdoPriceType3 };

            // 옵션값 조회
            int index;
            // Restores the saved index only when it lies between 1 and Length - 1. For example,
            // "2" selects rdoPriceType3, while "0" or "5" leaves the default.
            if (int.TryParse(m_cfgForm.GetValue("PriceTypeIndex", "0"), out index) &&
                index > 0 && index < m_rdoPriceTypes.Length)
            {
                ControlsUtil.SetRadioButtonCheckedIndex(m_rdoPriceTypes, index);
            }

            int percent;
            // The percent is restored only when it parses and differs from 100. An unparsable
            // value leaves the control as it is.
            if (int.TryParse(m_cfgForm.GetValue("PricePercent", "100"), out percent) &&
                percent != 100)
            {
                txtPercent.Text = percent.ToString();
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                pnlEtc.Visibility = Visibility.Visible;
                // The value was saved from bool ToString, so only "True" ticks the box.
                chkMutiPriceCopyYn.IsChecked = m_cfgForm.GetValue("chkMutiPriceCopyYn.IsChecked", "False") == "True";
            }
            #endregion

            return true;
        }
        /// <summary>
        /// 입력정보 유효성 검증
        /// </summary>
        private bool isValid()
        {
            // 값 체크
            if (fbCustomer.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04110);
                fbCustomer.Focus();
                return false;
            }
            // The target must differ from the current customer. This still reads the original
            // ccode because isValid runs before DataMoveMain overwrites it.
            if (fbCustomer.GetCodeToInt(0) == (int)m_mastRow["ccode"])
            {
                MsgBox.ShowInformation(Properties.Resources.Str04180);
                fbCustomer.Focus();
                return false;
            }
            return true;
        }
        #endregion

        #region Void Function
        bool DoMove()
        {
            if (isValid() == false)
            {
                return false;
            }

            NewMasterIndex = DataMoveMain();
            if (NewMasterIndex == -1)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Data Load & Save Function
        /// <summary>
        /// DB 이관을 처리.
        /// 가격조회시 customer.charge_code,vattype 사용하기 위해 사전에 쿼리.
        /// 프로젝트 정보 반영.
        /// 가격 항목 계산 : m_detTable, m_TableCust에 기록해야 저장이 이루어짐.
        /// DB 이관 : 변경된 m_detTable, m_mastTable를 읽으면서 이관.
        /// </summary>
        /// <returns></returns>
        int DataMoveMain()
        {
            #region 1. 고객정보, 가격정보 조회

            // 가격을 조회하기 위해서는 필요한 정보를 쿼리해야 함.
            StringBuilder strSql = new StringBuilder();
            // charge_code, vattype, price_no and dcrate feed the price recalculation. Aliasing the
            // buy_ or sale_ columns lets the later code read the same names in either mode.
            strSql.Append("select c.code, c.charge_code, c.vattype");
            if (m_bizMode == BizMode.BUY)
            {
                strSql.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate");
            }
            else
            {
                strSql.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate");
            }
            // silver 전용
            if (m_bUniqueYn == true)
            {
                strSql.AppendFormat(", c.ocode ");
            }
            strSql.Append(" from customers c");
            strSql.AppendFormat(" where c.code = {0}", this.fbCustomer.GetCodeToInt(0));

            // Customer row reused for ocode (Silver), charge_code and price recalculation.
            DataRow drCust = GVar.Db.GetDataRow(strSql.ToString());

            // 연산준비
            SaleMstTable dbMst = new SaleMstTable(GVar.Db, m_bizMode);
            SaleDetTable dbDet = new SaleDetTable(GVar.Db, m_bizMode);

            #endregion

            #region 2. master 업데이트

            DataRow dr = m_mastRow;


            // 이관할 master는 이관 대상 거래처로 업데이트한다.
            // 단일이관 : master는 복사버튼 클릭시 표시된 값에 대해 이관.
            // 선택이관 : 하나의 entity -> 다수의 entity 형태로 진행되면서도 동일한 값이어야 하므로,
            //            버튼 클릭시 표시된 값만 이관하고, master가 변경되는 현상 방지.
            int mastIndex;
            SaveMode prcMode;

            // A single move marks the master as a new copy (ADDNEW, BASIC_COPY, creator and
            // updater). A select-all move only edits ccode and the updater on the existing master.
            if (m_parmIsSelectAll == false)
            {
                #region '단일이관'인 경우의 master 처리
                prcMode = SaveMode.ADDNEW;

                // dr is m_mastRow itself, so these assignments change the private copy that is
                // saved later.
                dr["ccode"] = fbCustomer.GetCodeToInt(0);

                dr["input_type"] = DataInputPath.BASIC_COPY;
                dr["data_creator"] = GVar.LoginUser.UserCode;
                dr["data_updater"] = GVar.LoginUser.UserCode;
                #endregion
            }
            else
            {
                #region '선택이관'인 경우의 master 처리
                prcMode = SaveMode.EDIT;

                dr["ccode"] = fbCustomer.GetCodeToInt(0);

                dr["data_updater"] = GVar.LoginUser.UserCode;
                #endregion
            }

            #endregion


            #region 3. 가격정책 변경시 detail 가격항목 계산 : m_detTable, m_dtRowCust에 변경사항이 기록된다.

            // The radio button order in m_rdoPriceTypes must match the enum values, since the
            // index is cast directly.
            FnPrice.PriceReCalcKind reCalcKind =
                (FnPrice.PriceReCalcKind)ControlsUtil.GetRadioButtonCheckedIndex(this.m_rdoPriceTypes);
            int percent = (int)txtPercent.Value;
            int ocode = (int)dr["ocode"];
            // -- silver 전용 : 조회된 거래처의 ocode를 사용하도록 수정.
            if (m_bUniqueYn == true)
            {
                // The target customer's ocode also replaces the master's, and DataMoveMaster later
                // writes it in EDIT mode.
                ocode = (int)drCust["ocode"];
                m_mastRow["ocode"] = ocode;
            }
            DateTime dealDate = (DateTime)dr["dealdate"];
            // Recalculates prices inside m_detTable using the customer row, price kind, percent,
            // office and deal date. A failure aborts the move before any database write.
            if (FnPrice.SaleReCalcPrice(GVar.Db, m_detTable, drCust, reCalcKind,
                percent, m_bizMode, ocode, dealDate, chkMutiPriceCopyYn.IsChecked ?? false) == false)
            {
                return -1;
            }
            #endregion

            #region 4. Credit 확인 : Customer 관련 정보중 기본 db를 갱신한다.
            // Sums tot_amt over all detail rows after the recalculation. Only sale mode checks the
            // credit limit, and exceeding it aborts before anything is saved.
            double totAmt = (double)m_detTable.Compute("SUM(tot_amt)", string.Empty);
            if (m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(GVar.Db, this.fbCustomer.GetCodeToInt(0), totAmt) == true) return -1;
            #endregion

            // -- m_mastRow는 기존 값을 그대로 사용하며, 이관된 값들은 저장하지 않는다.
            // -- 로그는 기존 값을 사용해야 한다.
            DataRow drLog = m_mastTable.Copy().Rows[0];

            #region 5. 마스터 행 추가
            // Returns the saved midx or -1, and -1 aborts before any detail row is written.
            mastIndex = DataMoveMaster(prcMode, dbMst, dr);
            if (mastIndex == -1) return -1;
            drLog["midx"] = mastIndex; // LOG 내역 삽입하기 위해 midx 입력
            #endregion


            #region 6. 디테일 행 추가
            // A select-all move updates the existing detail rows, while a single move inserts
            // copies under the new master.
            if (m_parmIsSelectAll == true)
            {
                if (UpdateDetails(mastIndex, drLog, dbDet, m_detTable, drCust) == false)
                {
                    return -1;
                }
            }
            else
            {
                if (InsertDetails(mastIndex, drLog, dbDet, m_detTable, drCust) == false)
                {
                    return -1;
                }
            }
            #endregion

            return mastIndex;
        }

        /// <summary>
        /// master 테이블에 행을 추가하고 midx 반환
        /// 오류시 -1 반환
        /// </summary>
        /// <param name="_saveMode"></param>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst"></param>
        /// <returns></returns>
        int DataMoveMaster(SaveMode _saveMode, SaleMstTable _dbMst, DataRow _dtRowMst)
        {
            #region 파라미터 유효성 체크
            // Validates the master for the given mode and shows the table's message, or a generic
            // one if that message is empty.
            if (_dbMst.IsValidInput(_saveMode, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985); // 입력정도가 유효하지 않습니다
                }
                return -1;
            }
            #endregion

            #region DB 저장
            if (_saveMode == SaveMode.ADDNEW)
            {
                // Inserts a new master. The midx returned at the end is read from this same row
                // after the insert.
                if (_dbMst.InsertRow(_dtRowMst, true) == false)
                {
                    return -1;
                }
            }
            else
            {
                // In EDIT mode only the ccode column is written.
                if (_dbMst.UpdateField(_dtRowMst, "ccode", false, true) == false)
                {
                    return -1;
                }

                // -- silver : ocode가 복사하는 거래처의 ocode로 변경되었으므로 master의 ocode도 변경.
                if (m_bUniqueYn == true)
                {
                    _dtRowMst["ocode"] = m_mastRow["ocode"];
                    // With the Silver add-on, the ocode column is written as well.
                    if (_dbMst.UpdateField(_dtRowMst, "ocode", false, true) == false)
                    {
                        return -1;
                    }
                }
            }
            #endregion

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// detail 테이블에 행 추가
        /// </summary>
        /// <param name="_mastIndex"></param>
        /// <param name="_dtRowMstLog"></param>
        /// <param name="_dbDet"></param>
        /// <param name="_dtTableSrcDet"></param>
        /// <param name="_dtRowCust"></param>
        /// <returns></returns>
        bool InsertDetails(int _mastIndex, DataRow _dtRowMstLog, TableBase _dbDet, DataTable _dtTableSrcDet, DataRow _dtRowCust)
        {
            #region 앞 준비
            // Empty table with the detail table's schema, used only to create the new rows.
            DataTable tablePrepare = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
            // These columns are copied as they are from the source rows. The remaining columns
            // come from the master, customer, project picker or logged-in user.
            string[] colsCopy = new string[] {"pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type",
                "scode", "box_qty", "bowl_qty", "pce_qty", "remarks"};

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, Properties.Resources.Str04181, _dtTableSrcDet.Rows.Count);

            // Every copied row gets the target customer's charge_code.
            int chargeCode = (int)_dtRowCust["charge_code"]; // 가격결정자 : 거래처를 복사
            #endregion

            #region 하나씩 삽입
            // seq is renumbered by position, so three source rows become seq 1, 2 and 3 under the
            // new midx.
            for (int i = 0; i < _dtTableSrcDet.Rows.Count; i++)
            {
                #region 행 준비 및 유효성 체크
                DataRow dr = _dbDet.GetNewRow(tablePrepare);

                // 복사할 필드 초기화 : pname등 기존 상품코드와 맞지 않는 값을 보정
                for (int j = 0; j < colsCopy.Length; j++)
                {
                    dr[colsCopy[j]] = _dtTableSrcDet.Rows[i][colsCopy[j]];
                }
                dr["midx"] = _mastIndex;
                dr["seq"] = i + 1;

                dr["charge_code"] = chargeCode;
                dr["gcode"] = fbProject.GetCodeToInt(0);

                dr["input_type"] = DataInputPath.BASIC_COPY;
                dr["data_creator"] = GVar.LoginUser.UserCode;
                dr["data_updater"] = GVar.LoginUser.UserCode;

                // 인건비 열 삽입
                dr["pricetype"] = _dtTableSrcDet.Rows[i]["pricetype"];
				
				// 매입원가 : 매출인 경우
                if (m_bizMode == BizMode.SALE) {
                    // The purchase cost is carried over only in sale mode.
                    dr["cost_self"] = _dtTableSrcDet.Rows[i]["cost_self"];
                }
				
                // The first invalid row stops the loop and returns false.
                if (_dbDet.IsValidInput(SaveMode.ADDNEW, dr) == false)
                {
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985); // 입력정도가 유효하지 않습니다
                    }
                    return false;
                }
                #endregion

                #region DB 갱신
                if (_dbDet.InsertRow(dr, _dtRowMstLog, true, false) == false)
                {
                    return false;
                }
                // Copies the new row's data_updated back to the source row before writing the
                // change log for it with the new seq.
                _dtTableSrcDet.Rows[i]["data_updated"] = dr["data_updated"];

                ((SaleDetTable)_dbDet).WriteUpdatedLog(_dtRowMstLog, _dtTableSrcDet.Rows[i], (int)dr["seq"], DataInputPath.BASIC_CUST_CHANGE);
                #endregion
                dlg.Increase();
            }
            #endregion
            dlg.Close();
            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);

            return true;
        }

        /// <summary>
        /// detail 테이블 갱신
        /// </summary>
        /// <param name="_mastIndex"></param>
        /// <param name="_dtRowMstLog"></param>
        /// <param name="_dbDet"></param>
        /// <param name="_dtTableSrcDet"></param>
        /// <param name="_dtRowCust"></param>
        bool UpdateDetails(int _mastIndex, DataRow _dtRowMstLog, TableBase _dbDet, DataTable _dtTableSrcDet, DataRow _dtRowCust)
        {
            #region 앞 준비
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, Properties.Resources.Str04181, _dtTableSrcDet.Rows.Count);

            int chargeCode = (int)_dtRowCust["charge_code"]; // 가격결정자 : 거래처를 복사
            #endregion

            #region 하나씩 삽입
            for (int i = 0; i < _dtTableSrcDet.Rows.Count; i++)
            {
                #region 행 준비 및 유효성 체크
                // Edits the caller's detail rows in place, which is why btnOK_Click rejects them
                // when the move fails.
                DataRow dr = _dtTableSrcDet.Rows[i];

                dr["charge_code"] = chargeCode;
                dr["gcode"] = fbProject.GetCodeToInt(0);

                dr["data_updater"] = GVar.LoginUser.UserCode;

                if (_dbDet.IsValidInput(SaveMode.EDIT, dr) == false)
                {
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985); // 입력정도가 유효하지 않습니다
                    }
                    return false;
                }
                #endregion

                #region DB 갱신
                // Updates the row with the log row copied before the master save and the
                // BASIC_CUST_CHANGE input path. A failure stops the loop.
                if (_dbDet.UpdateRow(dr, _dtRowMstLog, true, DataInputPath.BASIC_CUST_CHANGE) == false)
                {
                    return false;
                }
                #endregion
                dlg.Increase();
            }
            #endregion
            dlg.Close();
            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);

            return true;
        }

        #endregion

    }
}
