/*
 * Handles changes to product lines on a sale or purchase slip grid, along with the small grid and
 * button actions around them. ProdCellValueChanged is the main path. A newly added detail row is
 * attached to a master slip, checked for stock and input errors, and inserted together with any
 * further products in m_prodFindedTable. A row that is already stored goes through lock checks and
 * confirmations before UpdateDetail. Both paths then call UpdateMaster for a master that is not
 * new. CellValueChanged_Box_Price derives the piece price and amounts from a box price, and
 * SetFloorGrid builds a one-row selection total that mirrors the main grid's columns.
 */
using System;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Printing;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Export;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using ICSharpCode.SharpZipLib.Zip;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.SerialAndDate;
using J3Main.UserControls;
using DevExpress.Xpf.Grid;
using Oracle.ManagedDataAccess.Client;
using OpenNETCF.Desktop.Communication;
using AxKisPosAgentLib;
using WpfAnimatedGif;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Net.Sockets;
using System.Net.Mail;
using System.Speech.Synthesis;
using System.Windows.Interop;
using DevExpress.Xpf.Core.ConditionalFormatting;
using System.Windows.Input;
namespace J3Main
{
public partial class SaleSaveUC2 : MdiChildCommon  // UserControl
{
///detail line insert 시 설정되는 자동 serial_no
void InsertFirstSerial(DataRow detRow, string insertType)
{
    // Every key starts at -1. Only the SALE branch fills the keys from the detail row; any other
    // mode just sets search_type to 12 and does nothing more.
    int search_type = -1;
    int midx = -1;
    int ocode = -1;
    int scode = -1;
    int gubun = -1;
    int seq = -1;
    int pcode = -1;

    string ccode = "";

    if (m_bizMode == BizMode.SALE)
    {
        search_type = 2;
        ocode = (int)detRow["ocode"];
        scode = (int)detRow["scode"];
        midx = (int)detRow["midx"];
        seq = (int)detRow["seq"];
        pcode = (int)detRow["pcode"];
        gubun = 0;

        // DBNull.ToString() gives an empty string, so a null or empty ccode leaves ccode as "".
        if (!String.IsNullOrEmpty(detRow["ccode"].ToString()))
        {
            ccode = detRow["ccode"].ToString();
        }

        // The cast expects qty to hold a double. A quantity of zero skips the overlap check
        // completely.
        double qty = (double)detRow["qty"];

        if (qty != 0)
        {
            // Runs the duplicate serial check with search type 2 and gubun 0 for this office,
            // storehouse, slip, seq and product.
            J3Main.SerialAndDate.Utill.CheckOverlapSerial(search_type, midx, seq, ocode, scode, gubun, pcode, ccode, qty, false, this.Owner);// 중복 조사
        }                        
    }
    else // 매입이면 바코드를 찍어 상품을 등록하는 기능은 없다
    {
        search_type = 12;
    }
}

/// <summary>
/// Called after a product cell changes on grid row handle _iIndex. An Added row is a first entry:
/// it is attached to a master, stock-checked and inserted, possibly with several found products in
/// a row. Any other row is an edit of a stored line and is passed to UpdateDetail. Each early
/// return rolls the grid row back.
/// </summary>
private void ProdCellValueChanged(int _iIndex, DataRow _nRow, DataTable _dtTable)
{
    DataRow n_dtRow = _nRow;
    bool bCMasterUpdated = false;// m_dmMst.Update() 함. 간혹 dmDet.Update()를 실패했을 때 이후 UpdateMaster가 중복실행되는 것을 제어

    // 기존 자료의 상위 전표가 수정을 허용하는가?
    DataRow drMaster = null;

    // Rows.Find looks up m_dtTableMst by its primary key. A row without midx leaves drMaster null,
    // and CheckEditable receives that null as it is.
    if (n_dtRow["midx"] != DBNull.Value)
        drMaster = m_dtTableMst.Rows.Find(n_dtRow["midx"]);

    // If the owning slip refuses edits, the row is rolled back and nothing is saved.
    if (!CheckEditable(drMaster, 0))
    {
        RowRejectChanges(n_dtRow, _iIndex);
        return;
    }

    // Grid row handles differ from list positions, so the handle is turned into a list index used
    // against m_dtTableDet.Rows. An invalid handle leaves index 0.
    int iRowIndex = 0;
    // 새로 입력한 상품을 기존 자료의 midx에 강제 설정하면 안된다. 최초 한번만 입력되게 수정함.
    if (this.dataGrid1.IsValidRowHandle(_iIndex))
        iRowIndex = this.dataGrid1.GetListIndexByRowHandle(_iIndex);

    // An Added row has never been stored, so it takes the insert path. Every other state is
    // treated as an edit of an existing line.
    if (n_dtRow.RowState == DataRowState.Added)    //	상품코드의 처음 입력
    {
        //
        // [1] 마스터를 INSERT 하고
        //     마스터의 midx 를 받아와서
        //     상세 테이블에 midx 를 설정해준다.
        // 
        if (n_dtRow["midx"] == DBNull.Value)  // 입력창에 자료가 없는 경우 마스터당 하나 밖에 삽입 안된다는 제약때문에 형실정이랑 맞지 않다. 일단 기존 마스터 편집식
        {
            //기존거 중 midx가 가장 큰던것에 연결시킨다.
            string filter = string.Format("dealdate = '{0}' AND ocode = {1} AND receipt_yn = 0", n_dtRow["dealdate"], n_dtRow["ocode"]);
            // The filter matches lines on the same deal date and office whose receipt_yn is 0. For
            // example, ocode 3 matches office 3 lines on that date that have no receipt issued.
            int n_iMidx = 0;

            if (n_dtRow["midx"] != DBNull.Value)
            {
                n_iMidx = (int)n_dtRow["midx"];
                filter += string.Format(" AND midx <> {0}", n_dtRow["midx"]);
            }

            // Purchases must also match gcode. Sales match on date and office only.
            string select = (int)m_bizMode == (int)BizMode.SALE ?
                filter :
                filter + string.Format(" AND gcode = {0}", n_dtRow["gcode"]);

            // Compute returns DBNull when no row matches, and FindEmptyMidx is then asked for a
            // master. If that also gives DBNull, the master columns in the row are cleared and it
            // stays without a midx.
            object o = m_dtTableDet.Compute("MAX(midx)", select);

            if (o == DBNull.Value)
                o = FindEmptyMidx((DateTime)n_dtRow["dealdate"], (int)n_dtRow["ocode"], n_iMidx);

            if (o != DBNull.Value)
            {
                n_dtRow["midx"] = o;
                // Copies the chosen master's columns into the detail row and re-reads drMaster, so
                // later steps work with that slip.
                RefreshMastColumnsInDetRow(n_dtRow, (int)o, false);

                drMaster = m_dtTableMst.Rows.Find(o);
            }
            else
            {
                ClearMastColumnsInDetRow(n_dtRow, true);
            }
        }

        //
        // [2] 신규 입력했으나 바코드 입력에 의해 상품코드가 넘어온 경우 조사한다. keypress-> onkeyup -> 상품찾기 블록 작동
        //

        // 1.1.1.(POS 및 ERP 재고관리 기능 사용) 및 서비스 일반상품, 서비스 묶음상품인 경우 => 재고부족 알림 : 묶음상품인 경우 상품리스트조사
        StringBuilder query = new StringBuilder();

        // The stock check applies only to users who lack the SaleSaveNotRegisterForNoStock
        // permission and are not admins. For a set product, the query lists its child codes from
        // product_set and each child must pass ChecKCurrentQty. A product with no children is
        // checked by itself. Any failure shows a message, rolls the row back and stops.
        if (GVar.Auth.CheckAuth("SaleSaveNotRegisterForNoStock", AuthorityType.VIEW_OR_USE, false, true, false) == false && GVar.LoginUser.IsAdmin == false)
        {
            query.Append("SELECT pm.code, pm.name FROM product_m AS pm ");
            query.Append(" INNER JOIN (");
            query.Append(" SELECT p.child_pcode FROM product_set AS p");
            query.Append(" WHERE");
            query.AppendFormat(" p.parent_pcode = {0}", GMod.ConvertToInt(n_dtRow["pcode"].ToString()));// 상품코드
            query.Append(" ) AS pp ON pm.code = pp.child_pcode");

            DataTable prodTable = GVar.Db.GetDataTable(query.ToString(), true, false);
            if (prodTable.Rows.Count > 0)
            {
                for (int i = 0; i < prodTable.Rows.Count; i++)
                {
                    if (ChecKCurrentQty(GMod.ConvertToInt(prodTable.Rows[i]["code"].ToString()),
                        GMod.ConvertToInt(n_dtRow["scode"].ToString()),
                        GMod.ConvertToInt(n_dtRow["ocode"].ToString()),
                        0,
                        0) == false)
                    {
                        MsgBox.ShowInformation(prodTable.Rows[i]["name"].ToString() + "\n" + Properties.Resources.Str10122, "");
                        RowRejectChanges(n_dtRow, this.dataGrid1.View.FocusedRowHandle);
                        return;
                    }
                }
            }
            else
            {
                if (ChecKCurrentQty(GMod.ConvertToInt(n_dtRow["pcode"].ToString()),
                    GMod.ConvertToInt(n_dtRow["scode"].ToString()),
                    GMod.ConvertToInt(n_dtRow["ocode"].ToString()),
                    0,
                    0) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str10122, "");
                    RowRejectChanges(n_dtRow, this.dataGrid1.View.FocusedRowHandle);
                    return;
                }
            }
        }

        //
        // [3] 마스터행을 맨 위줄랜덤으로 보이므로...이 조건식이 필요하다
        if (GetRowMidx(_iIndex) == -1)
        {
            // A grid row with no midx gets a newly inserted master. If that insert fails, the row
            // is deleted and a fresh blank row is added, so the grid keeps an input line.
            drMaster = InsertMaster(n_dtRow);

            if (drMaster == null)// 마스터 오류
            {
                n_dtRow.Delete();
                AddNewRow(-1);
                return;
            }
        }

        //
        // [4] 저장
        //    
        // 테스트서버에서만 우선 제어
        if (GVar.Db.DbUser.Equals("devuser01") == true || GVar.Db.DbUser.Equals("devuser02") == true)
        {
            // 조건설정 : 저장하고자 하는 midx가 판매전표일때
            if (this.m_bizMode == BizMode.SALE && drMaster != null && IsNewMaster(drMaster) == false)
            {
                // settlement_day이후로 전표가 누락되었는지 체크
                DateTime dtDealDate = (DateTime)drMaster["dealdate"];

                // Applies only to an existing sale master: a false result for the master's deal
                // date cancels the row.
                if (CheckSettlementDayOverSaleInput(dtDealDate) == false)
                {
                    RowRejectChanges(n_dtRow, _iIndex);
                    return;
                }
            }
        }

        MjWpfForms.ProgressDialog pdlg = null;
        // A progress dialog is shown only when several products were found at once, sized to that
        // count.
        if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
        {
            pdlg = new MjWpfForms.ProgressDialog();
            pdlg.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);

        }// m_prodFindedTable.Rows.Count : 다중등록 건수

        // iApplyRow counts rows actually inserted, and iApplyRow2 counts products taken from
        // m_prodFindedTable. nLastInsIdx ends at the list index of the last inserted row.
        int iApplyRow = 0, iApplyRow2 = 0;
        int nLastInsIdx = iRowIndex;
        DataRow tmpRow;

        //
        // [1] detail 저장과 update(영업구분, 전표번호 update 시간 등)
        //
        tmpRow = n_dtRow;

        // Each pass validates and inserts tmpRow, then fills the next list row from the next found
        // product and repeats. The loop ends on invalid input, a failed insert, a failed
        // InputProduct, or when every found product has been used.
        while (true)
        {
            // 자료 입력값의 오류 조사


            if (m_dbDet.IsValidInput(SaveMode.ADDNEW, tmpRow) == false)
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                // CancelEdit drops the pending edits of the invalid row, and the loop ends without
                // inserting it.
                tmpRow.CancelEdit();
                break;
            }
            // With this add-on, bcnccode is copied from the selected customer row, and an empty
            // indvdlzsuplyqty becomes 0 before the insert.
            if (GVar.ConfigDB.AddonRenlevik == true)
            {
                tmpRow["bcnccode"] = m_dtRowCust["bcnccode"];
                if (tmpRow["indvdlzsuplyqty"].Equals("") == true)
                    tmpRow["indvdlzsuplyqty"] = 0;
            }

            if (GVar.ConfigDB.OptSetProdScode)
            {
                int storeKcode = -1;
                string storeName = string.Empty;

                // A storehouse registered for the product overrides scode and sname. A result of 0
                // or less keeps the row's own storehouse. drMaster is dereferenced here, so it
                // must not be null.
                storeKcode = m_dbProdXStore.GetProductStoreHouse(GVar.Db, m_bizMode, GMod.ConvertToInt(tmpRow["pcode"]), GMod.ConvertToInt(drMaster["ocode"]), GMod.ConvertToInt(drMaster["ccode"]), out storeName);

                if (storeKcode > 0)
                {
                    tmpRow["scode"] = storeKcode;
                    tmpRow["sname"] = storeName;
                }

            }

            // m_dtRow을 저장한다, 이 때 마스터를 관리하는 Det의 midx도 같이 처리한다.

            if (((TableBase)m_dbDet).InsertRow(tmpRow, drMaster, true, false) == false)
                break;
            // 현재고량도 연결된 행들을 불러와서 조기에 갱신
            RefreshRowStock(tmpRow);

            // Reached only after InsertRow succeeds, so both counters reflect stored rows.
            iApplyRow++;
            nLastInsIdx = iRowIndex;

            // 처음 전표등록 창을 열었을때 마지막 행에는 신규행이 있으므로 입력상태에서 한줄을 추가해준다.
            if (iRowIndex == m_dtTableDet.Rows.Count - 1)
            {
                // When the inserted row is the last list row, which is the blank input row, a new
                // blank row is appended. The flag records whether more than one product was found.
                if (m_prodFindedTable.Rows.Count > 1)
                {
                    m_bIsCheckMultiSelectProduct = true;
                }
                else
                {
                    m_bIsCheckMultiSelectProduct = false;
                }
                AddNewRow(-1);
            }
            else if (iApplyRow2 < m_prodFindedTable.Rows.Count - 1)// 자료는 N건 입력한 에 대해 추가할 상품은 N건보다 1건 작다 <- 위에서 먼저 한줄을 추가했기 때문
            {
                // Inside the table, a blank row is inserted after the current one only while more
                // found products remain. With 3 found products, rows are added after the first and
                // second inserts but not after the third.
                AddNewRow(iRowIndex + 1);
            }


            // Refreshes the sum grid for the slip's midx after every inserted line.
            AddSumGridSale((Int32)n_dtRow["midx"]);

            //그질입력창에 상품코드/바코드 입력할 때 KeyUp처리로 넘어오는 자료들은 관련 정보 강제로 집어넣기
            iApplyRow2++;
            // Moves to the next list row and fills it from the next found product through
            // InputProduct. The loop then validates and inserts it on the next pass.
            if (m_prodFindedTable != null &&
                iApplyRow2 < m_prodFindedTable.Rows.Count)
            {
                iRowIndex++;
                tmpRow = m_dtTableDet.Rows[iRowIndex];
                int n_i_Rhandle = this.dataGrid1.GetRowHandleByListIndex(iRowIndex);
                if (InputProduct(n_i_Rhandle, m_prodFindedTable.Rows[iApplyRow2], false) == false)
                {
                    break;
                }
                if (pdlg != null)
                    pdlg.Increase();
            }
            else
                break;
        }
        // When m_dbDet.m_bChkNewRow is false, the whole sheet reloads and the method ends. This
        // skips the seq range, the focus handling and the add-on steps below.
        if (m_dbDet.m_bChkNewRow == false)
        {
            this.RefreshSheet(-1, -1, -1, false);
            return;
        }
        else
        {
            m_bIsCheckMultiSelectProduct = false;
            if (pdlg != null)
                pdlg.Close();

            // Records the seq range just inserted. Example: 3 products inserted with nLastInsIdx
            // ending at 7 gives rows 5 to 7, so m_InsertedSeq1 is the seq of row 5 and
            // m_InsertedSeq2 is the seq of row 7. Edits inside this range skip the overwrite
            // warning below.
            if (iApplyRow == 1)
            {
                m_InsertedSeq1 = (int)m_dtTableDet.Rows[nLastInsIdx][m_dbDet.KeyField2];
                m_InsertedSeq2 = m_InsertedSeq1;
            }
            else if (iApplyRow > 1)
            {
                m_InsertedSeq1 = (int)m_dtTableDet.Rows[nLastInsIdx - iApplyRow + 1][m_dbDet.KeyField2];
                m_InsertedSeq2 = (int)m_dtTableDet.Rows[nLastInsIdx][m_dbDet.KeyField2];
            }

            // When several rows were inserted and the form option is on, only m_bMoveLastRow is
            // set. Otherwise the stock display and the detail panel for the focused row are
            // refreshed now.
            if (iApplyRow > 1 && m_cfgForm.GetValue("다중등록후새줄포커스", "False") == "True")
            {
                m_bMoveLastRow = true;
            }
            else
            {
                //현재고량도 다시 조회한다.
                DisplayStock();

                //detail정보 갱신
                RefreshDetailPanel(this.tableView1.FocusedRowHandle);
            }
        }

        //
        // [5] 매출전표판매등록시 마이너스재고등록 정책 특수 기능, 코드셋팅
        //
        if (GVar.ConfigDB.AddonMarsaYn)
        {
            // 매출전표는 판매수량이 반영안되어 마이너스 재고가 계산되서 에러
            if (m_bizMode == BizMode.SALE)
            {
                if (m_cfgForm.GetValue("마이너스재고특수기능", "False") == "True")
                {
                    // The special negative-stock handling runs only for a single-product entry
                    // (iApplyRow2 of 1) in sale mode with the form option on, and uses the last
                    // tmpRow.
                    if (iApplyRow2 == 1)
                    {
                        Marsh_StockSpecialF(tmpRow);
                    }
                }
            }
        }

    }
    else    // 입력 방식으로 신규 등록한 줄(이미 마스터 mIDX 설정이 되어 있다) 또는 기존 등록전표 수정시(Pasted) 막줄만 다른 코드가 등록된당... 수량값이 없을때... 
    {
        // When bAllalor2023 is set, rows already synced as stock receipts are read-only. The column
        // must parse as an int, or int.Parse throws.
        if (bAllalor2023 && int.Parse(n_dtRow["out_sync_yn_allalor"].ToString()) == 1)
        {
            System.Windows.MessageBox.Show("입고처리 연동된 자료는 수정이 불가합니다.", "확인");
            RowRejectChanges(n_dtRow, _iIndex);
            return;
        }

        // iSeq is the KeyField2 value of the edited list row. It is compared below with the seq
        // range of the last insert.
        int iSeq = (int)(m_dtTableDet.Rows[iRowIndex][m_dbDet.KeyField2]);
        // For purchases with this add-on, if DBCheckUpdateOrDeleteYn returns false for the row's
        // expriation_midx, the returned message is shown and the edit is rolled back. The two
        // blocks below repeat this pattern for the lot add-ons.
        if (GVar.ConfigDB.AddonExpriation && (int)m_bizMode == (int)BizMode.BUY)
        {
            string message = string.Empty;

            //판매하고 있는 소비기한상품에 대한 사용내역 체크
            if (J3Main.DbObject.ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out message, n_dtRow["expriation_midx"].ToString(), false) == false)
            {
                System.Windows.MessageBox.Show(message, "소비기한상품");
                RowRejectChanges(n_dtRow, _iIndex);
                return;
            }
        }

        // Same check as above, keyed by mj_lot_midx.
        if (GVar.ConfigDB.AddonLotManage && (int)m_bizMode == (int)BizMode.BUY)
        {
            string message = string.Empty;

            //판매하고 있는 로트번호상품에 대한 사용내역 체크
            if (J3Main.DbObject.MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out message, n_dtRow["mj_lot_midx"].ToString(), false) == false)
            {
                System.Windows.MessageBox.Show(message, "로트번호상품");
                RowRejectChanges(n_dtRow, _iIndex);
                return;
            }
        }

        // Same check as above, keyed by lot_midx.
        if (GVar.ConfigDB.AddonBelnenor && (int)m_bizMode == (int)BizMode.BUY)
        {
            string message = string.Empty;

            //판매하고 있는 로트관리상품에 대한 사용내역 체크
            if (J3Main.DbObject.LotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out message, n_dtRow["lot_midx"].ToString(), false) == false)
            {
                System.Windows.MessageBox.Show(message, "로트관리상품");
                RowRejectChanges(n_dtRow, _iIndex);
                return;
            }
        }

        // 수정화면에서 기존 자료  변경시 비가역성을 알리는 경고메세지
        if (m_cfgForm.GetValue("전표수정묻지않기", "False") == "False")
        {
            // 이 전표의 마지막 식별코드를 얻는다

            if (iSeq < m_InsertedSeq1 || iSeq > m_InsertedSeq2)
            {
                // Lines outside the just-inserted seq range ask for confirmation unless the form
                // option turns this off, and No rolls the edit back. After inserting seq 5 to 7,
                // editing seq 6 passes without a question, while editing seq 3 asks.
                if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str08078, "", true) == MessageBoxResult.No)
                {
                    RowRejectChanges(n_dtRow, _iIndex);
                    return;
                }
            }
        }

        if (m_bizMode == BizMode.SALE)
        {
            // For the two listed database users in sale mode, a line with a non-zero
            // receipt_print_cnt asks for confirmation and shows the print count.
            if ((GVar.Db.DbUser == "clientuser01" || GVar.Db.DbUser == "clientuser02") && n_dtRow != null)
            {
                if (n_dtRow["receipt_print_cnt"].ToString() != "0" && MjLib.MsgBox.ShowYesNo("이미 발행된 거래명세표가 있습니다. \n그래도 수정하시겠습니까? \n인쇄횟수: " + n_dtRow["receipt_print_cnt"].ToString() + "회", "명세표 발행", false) == MessageBoxResult.No)
                {
                    RowRejectChanges(n_dtRow, _iIndex);
                    return;
                }
            }
        }

        //
        // [1] 새로 입력 중이던 행의 경우 수정된 자료취급이 되지 않도록 초기화 한다
        //
        if (n_dtRow.RowState == DataRowState.Unchanged && n_dtRow.HasVersion(DataRowVersion.Proposed) == true)
            n_dtRow.EndEdit();

        //
        // [2] detail 저장
        //

        int n_productCode = (int)n_dtRow["pcode"];   // 수정하기 전의 상품코드

        // This path takes the customer code from the customer box, whereas the insert path uses
        // the master's ccode for the storehouse lookup.
        int n_iCustCode = fbCustomer.GetCodeToInt(0);

        if (GVar.ConfigDB.OptSetProdScode)
        {
            int storeKcode = -1;
            string storeName = string.Empty;

            storeKcode = m_dbProdXStore.GetProductStoreHouse(GVar.Db, m_bizMode, n_productCode, GMod.ConvertToInt(n_dtRow["ocode"]), GMod.ConvertToInt(n_iCustCode), out storeName);

            if (storeKcode > 0)
            {
                n_dtRow["scode"] = storeKcode;
                n_dtRow["sname"] = storeName;
            }
        }

        // If UpdateDetail fails, RejectChanges restores the row's original values in the table.
        if (UpdateDetail(n_dtRow, "pname", iRowIndex) == false)
        {
            n_dtRow.RejectChanges();
        }
    }

    // 신규 입력2와 수정 모두 해당, 신규 입력1는 전표 단위로 처리되있음
    if (!IsNewMaster(drMaster) && bCMasterUpdated == false)
    {
        // Reached by the edit path and by any insert path that did not return early. A master that
        // is still new is skipped.
        UpdateMaster("data_updated", drMaster);

    }

    // 판매등록시 서버의 마이너스재고관리 전사옵션값 true일때 화면을 다시 읽음
    if (GVar.ConfigDB.AddonMarsaYn)
    {
        // 매출전표는 판매수량이 반영안되어 마이너스 재고가 계산되서 에러
        if (m_bizMode == BizMode.SALE)
        {
            // After one RefreshSheetKeep the flag is reset, so later edits do not reload unless
            // the flag is set again.
            if (m_bSaleIntactlySucc)
            {
                // 마지막에 침착하게 화면을 다시 읽음 - 재고수량 reload
                this.RefreshSheetKeep(-1, false);

                m_bSaleIntactlySucc = false;
            }
        }
    }
}

/// <summary>
/// Takes the first row of a product lookup result and shows its code and name in fbProduct. It
/// stores the row in Tag and runs the after-find handler as if the user had picked it. A null or
/// empty table does nothing.
/// </summary>
public void ReturnSameProdDataTable(DataTable _dtTable)
{
    if (_dtTable == null || _dtTable.Rows.Count == 0)
    {
        return;
    }

    DataRow n_dr = _dtTable.Rows[0];

    fbProduct.SetTextCode(n_dr["code"].ToString(), n_dr["name"].ToString());
    fbProduct.Tag = n_dr;
    this.fbProduct_AfterFind(this.fbProduct, true);

}

/// <summary>
/// Marks a master as receipt-issued, with the current time and the login user as publisher.
/// </summary>
public void ReceiptPublish(int _midx = -1)  // 거래명세표(상세) 인쇄물 발행시
{
    int n_iMidx = _midx;
    string n_sQuery = string.Empty;
    DataRowView n_curRow = (DataRowView)this.dataGrid1.GetFocusedRow();

    // The focused row's midx overrides _midx only when that row has a midx and a positive seq.
    // With neither, no update runs.
    if (n_curRow != null && n_curRow.Row["midx"] != DBNull.Value && (int)n_curRow.Row["seq"] > 0)
        n_iMidx = (int)n_curRow.Row["midx"];

    if (n_iMidx != -1)
    {
        this.Cursor = System.Windows.Input.Cursors.Wait;

        n_sQuery = string.Format("UPDATE {0} SET receipt_yn = 1, receipt_date = NOW(), receipt_publisher = {2} WHERE midx = {1}", this.MST_TABLE_NAME, n_iMidx, GVar.LoginUser.UserCode);

        // Zero affected rows counts as failure: an error is shown and the cursor is restored.
        if (GVar.Db.ExecuteNonQuery(n_sQuery) <= 0)
        {
            MsgBox.ShowError(Properties.Resources.Str05338, "");
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            return;
        }
    }

    this.Cursor = System.Windows.Input.Cursors.Arrow;
}

// 박스 단위로 입력하고난 후 수량 계산
// 디테일 테이블 값 구하고 계산
// 입력막대에서 박스에 단가입력 UI에서 직접 QTY가 입력이 되므로... Box 계산은 최소화하고 PCS 수량 갱신은 중요하다
private bool CellValueChanged_Box_Price(System.Data.DataRow _dtRow)
{
    // The casts expect tax_type, packqty, bowlpackqty and the quantity and price columns to be
    // non-null.
    TaxType n_vat_type = (TaxType)System.Convert.ToSByte(_dtRow["tax_type"]);
    TaxCalculateType n_tax_type = (TaxCalculateType)this.cmbVattype.SelectedIndex;


    int n_pCode = (int)_dtRow["pcode"];

    int n_cnt_box = (int)_dtRow["packqty"], n_cnt_bowl = (int)_dtRow["bowlpackqty"];
    double n_qty = (double)_dtRow["qty"], n_qty_box = (double)_dtRow["box_qty"], n_qty_bowl = (double)_dtRow["bowl_qty"], n_qty_pcs = (double)_dtRow["pce_qty"];
    double n_price = (double)_dtRow["price"];
    double n_price_cal, n_sup, n_vat, n_tot;

    double n_pricesum_box = 0;
    double n_pricesum_bowl = 0;
    double n_pricesum_pcs = 0;

    // Any existing discount is reset to 0 before the amounts are recalculated from the box price.
    if ((double)_dtRow["dc"] != 0)
        _dtRow["dc"] = 0; // box 가격을 변경하면 이전가격의 DC는 복잡하므로 '0'으로 만들어줌 재계산

    if ((int)_dtRow["packqty"] > 0)
    {
        // The piece price is box_price divided by packqty, rounded to 4 places away from zero. For
        // example, box_price 10000 with packqty 12 gives 833.3333. Without a packqty the box price
        // is used as the piece price.
        n_price = Math.Round((double)_dtRow["box_price"] / n_cnt_box, 4, MidpointRounding.AwayFromZero);
        _dtRow["price"] = n_price;
    }
    else
        n_price = (double)_dtRow["box_price"];

    double n_BasicPrice = n_price;//상품 등록 모듈에서 변경된 값
    // The total is box_qty*box_price + bowlpackqty*bowl_qty*price + pce_qty*price. For example, 2
    // boxes at 10000, no bowls and 3 pieces at 833.3333 give 22499.9999.
    n_pricesum_box = n_qty_box * (double)_dtRow["box_price"];
    n_pricesum_bowl = n_cnt_bowl * n_qty_bowl * n_price;
    n_pricesum_pcs = n_qty_pcs * n_price;

    n_tot = n_pricesum_box + n_pricesum_bowl + n_pricesum_pcs;

    // Splits the total into supply amount and VAT for the row's tax type and the combo's
    // calculation type. The price it returns is discarded and the per-piece price is kept.
    FnPrice.GetPriceAmtVatByTotal(n_tot, n_qty, n_vat_type, n_tax_type, out n_price_cal, out n_sup, out n_vat);
    n_price = n_BasicPrice;

    _dtRow["price"] = n_price;
    _dtRow["sup_amt"] = n_sup;
    _dtRow["vat"] = n_vat;
    _dtRow["tot_amt"] = n_tot;

    // Only product codes above 1 save a special price or a base price.
    if (n_pCode > 1)  // n_pCode가 1이면  // 일반상품이 아니라면
    {
        SaveSpecialPrice(_dtRow, n_price); // 특수단가 저장

        if (n_price > 0.0)
        {
            // The base price is written back only when the mode's option allows it, and either the
            // special-price exclusion is off or bNewSpecialPriceYN is false. With the add-on,
            // purchases save it only for a positive quantity.
            if (m_bizMode == BizMode.SALE && GVar.ConfigDB.OptCngBasicUnit_Sale && (GVar.ConfigDB.OptCngBasicUnit_Special_SaleExt == false || bNewSpecialPriceYN == false)
                || (int)m_bizMode == (int)BizMode.BUY && GVar.ConfigDB.OptCngBasicUnit_Buy && (GVar.ConfigDB.OptCngBasicUnit_Special_BuyExt == false || bNewSpecialPriceYN == false))    // 기본단가 변경허용
            {
                // 상품기본단가 조정한 경우 관련 단가들 뽑아서 품목박스에서 표시화면에 갱신하고  -> 1판매수량과 2판매수량 계산 사항을 업데이트해줌

                // (특수)판매수량 0일 때 마트는 판매기본단가를 수정하지 않는다 : 정확한 품목 판매기본단가 처리관련 매입/매출전표 옵션처리 사항 20.03.07
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if ((int)m_bizMode == (int)BizMode.BUY)
                    {
                        if (n_qty > 0)
                            J3Main.DbObject.ProductTable.SaveBasePrice(GVar.Db, n_price, n_pCode, m_bizMode);
                    }
                    else  // 기본이 판매전표
                        J3Main.DbObject.ProductTable.SaveBasePrice(GVar.Db, n_price, n_pCode, m_bizMode);
                }
                else
                    J3Main.DbObject.ProductTable.SaveBasePrice(GVar.Db, n_price, n_pCode, m_bizMode);
                //본사 및 직영점 대리점설정 수정
                if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1)
                {
                    // With this add-on, for office 1, purchases also pass the new price to
                    // m_dbFee.UpdateAllOfficeBuypriceByFee.
                    if ((int)m_bizMode == (int)BizMode.BUY)
                    {
                        m_dbFee.UpdateAllOfficeBuypriceByFee(n_pCode, n_price);
                    }
                }
            }
        }
    }

    return true;
}

/// <summary>
/// Stores the checkbox state in the form config only when the add-on is on.
/// </summary>
private void ChkCursorP_Click(object sender, RoutedEventArgs e)
{
    if (GVar.ConfigDB.AddonMarsaYn)
    {
        m_cfgForm.SetValue("ChkCursorP", ChkCursorP.IsChecked.ToString());
    }
}

/// <summary>
/// Writes the memo box text to the selected customer's memo and logs the old and new values. It
/// needs a customer code above 0.
/// </summary>
private void btnSave_Cp2201_Click(object sender, RoutedEventArgs e)
{
    if (!GVar.ConfigDB.AddonCp2201Yn) return;

    string query = string.Empty;

    if (fbCustomer.GetCodeToInt(0) <= 0)
    {
        MjLib.MsgBox.ShowExclamation(Properties.Resources.Str05104, GMod.GetApplicationProductName());
        return;
    }

    // The previous memo is read first, so the log row can hold both the before and after values.
    var tmpMemo = GVar.Db.ExecuteScalar("SELECT memo FROM customers WHERE code = " + fbCustomer.GetCodeToInt(0).ToString(), false);

    query = "UPDATE customers";
    // Backslashes and single quotes are doubled before the trimmed text is placed inside the SQL
    // string literal.
    query += " SET `memo` = '" + txtMemo_Cp2201.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "'";
    query += " WHERE code = " + fbCustomer.GetCodeToInt(0).ToString();

    if (GVar.Db.ExecuteNonQuery(query) > 0)
    {
        FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false);

        J3Main.DbObject.CustomersTable.WriteUpdatedLogRow("메모", tmpMemo, txtMemo_Cp2201.Text.Trim(), fbCustomer.Code, "전표등록_샘플주문개발_메모");

    }
    else
        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false);
}

/// <summary>
/// Every validation opens the employee find window seeded with the typed text. A chosen employee
/// sets charge_code_cp and the editor text. Cancelling hides the editor and, after Enter, keeps
/// focus on the cell.
/// </summary>
private void GridColumn_ChargeNameCp_Validate(object sender, GridCellValidationEventArgs e)
{
    // 20190109 입력한 자료가 지정된 사원명이 아닌 경우 팝업 자료창을 띄우는 기능을 조건없이 무조건적으로 구현하므로 CheckNotUsableEmployee()함수도 내부로 집어넣어 여기는 정리함
    EmployeesFindWindow.Params av_params = new EmployeesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

    // 사원의 사무실코드 이용
    if (GVar.ConfigDB.AddonMarsaYn)
    {
        // The cast expects cmbOffice to have an int selected value.
        av_params.Ocode = (int)this.cmbOffice.SelectedValue;
    }

    DataRow n_cpFind = TableBase.ShowFindWindow(new J3Main.DbObject.EmployeesTable.DataFind(), av_params, Window.GetWindow(this));

    if (n_cpFind != null)
    {
        ((DataRowView)e.Row).Row["charge_code_cp"] = n_cpFind["code"];
        this.dataGrid1.View.ActiveEditor.EditValue = n_cpFind["name"];
    }
    else
    {
        this.dataGrid1.View.HideEditor();

        if (this.dataGrid1.IsEnterKeyPressed)
            this.dataGrid1.StayCurrentCell(e);
    }
}

/// <summary>
/// The sum view always refreshes. The selection total grid is rebuilt, under a wait cursor, only
/// with the add-on.
/// </summary>
private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
{
    SelectSumView();

    if (!GVar.ConfigDB.AddonMarsaYn)
        return;

    this.Cursor = System.Windows.Input.Cursors.Wait;
    SetFloorGrid();
    this.Cursor = Cursors.Arrow;
}

/// <summary>
/// Rebuilds dataGrid_Sum from scratch. It clears its source, format conditions and columns, copies
/// each main-grid column's layout under a name ending in _Sum, sets the number formats, and then
/// binds a single total row.
/// </summary>
private void SetFloorGrid()
{
    // 합계창 구성
    int i;
    DataTable f_dataTable = null;
    dataGrid_Sum.ItemsSource = f_dataTable;
    this.dataview_Sum.FormatConditions.Clear();
    this.dataGrid_Sum.Columns.Clear();
    this.dataGrid_Sum.Columns.BeginUpdate();

    // 컬럼 헤더 지정을 위해 본 그리드에서 읽어옴
    for (i = 0; i < dataGrid1.Columns.Count; i++)
    {
        GridColumn columns = new GridColumn();
        columns.Header = this.dataGrid1.Columns[i].Header;
        columns.HorizontalHeaderContentAlignment = this.dataGrid1.Columns[i].HorizontalHeaderContentAlignment;
        columns.FieldName = this.dataGrid1.Columns[i].FieldName;
        columns.Name = this.dataGrid1.Columns[i].Name + "_Sum";
        columns.VisibleIndex = this.dataGrid1.Columns[i].VisibleIndex;
        columns.Visible = this.dataGrid1.Columns[i].Visible;
        columns.ShowInColumnChooser = this.dataGrid1.Columns[i].ShowInColumnChooser;
        columns.CellStyle = this.dataGrid1.Columns[i].CellStyle;
        // ActualWidth copies the main column's current width, so the totals sit under the matching
        // columns.
        columns.Width = this.dataGrid1.Columns[i].ActualWidth;
        this.dataGrid_Sum.Columns.Add(columns);
    }

    this.dataGrid_Sum.Columns.EndUpdate();

    // 칼럼 포맷 설정함(숫자는 확실함)
    this.dataGrid_Sum.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
    this.dataGrid_Sum.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
    this.dataGrid_Sum.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
    this.dataGrid_Sum.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
    this.dataGrid_Sum.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
    this.dataGrid_Sum.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
    this.dataGrid_Sum.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
    this.dataGrid_Sum.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

    if (m_dtTableDet == null)
    {
        f_dataTable = null;
        dataGrid_Sum.ItemsSource = f_dataTable;
    }
    else
    {
        // Clone copies only the schema, so the total row has the same columns. midx and seq of 0
        // and the label in pname mark it as the total.
        f_dataTable = m_dtTableDet.Clone();
        f_dataTable.Clear();
        double f_box_qty = 0, f_bowl_qty = 0, f_pce_qty = 0, f_qty = 0, f_sup_amt = 0, f_vat = 0, f_dc = 0, f_tot_amt = 0;
        DataRow l_dr = f_dataTable.NewRow();
        l_dr["midx"] = 0;
        l_dr["seq"] = 0;
        l_dr["pname"] = "선택합계";

        // 선택계 합계 구하기
        foreach (DataRowView n_drv in this.dataGrid1.SelectedItems)
        {
            // Empty cells, including DBNull, are skipped and the others are read with
            // double.Parse. Two selected rows with qty 3 and 4 give a qty total of 7.
            if (n_drv.Row["box_qty"].ToString() != "")
                f_box_qty = f_box_qty + double.Parse(n_drv.Row["box_qty"].ToString());
            if (n_drv.Row["bowl_qty"].ToString() != "")
                f_bowl_qty = f_bowl_qty + double.Parse(n_drv.Row["bowl_qty"].ToString());
            if (n_drv.Row["pce_qty"].ToString() != "")
                f_pce_qty = f_pce_qty + double.Parse(n_drv.Row["pce_qty"].ToString());
            if (n_drv.Row["qty"].ToString() != "")
                f_qty = f_qty + double.Parse(n_drv.Row["qty"].ToString());
            if (n_drv.Row["sup_amt"].ToString() != "")
                f_sup_amt = f_sup_amt + double.Parse(n_drv.Row["sup_amt"].ToString());
            if (n_drv.Row["vat"].ToString() != "")
                f_vat = f_vat + double.Parse(n_drv.Row["vat"].ToString());
            if (n_drv.Row["dc"].ToString() != "")
                f_dc = f_dc + double.Parse(n_drv.Row["dc"].ToString());
            if (n_drv.Row["tot_amt"].ToString() != "")
                f_tot_amt = f_tot_amt + double.Parse(n_drv.Row["tot_amt"].ToString());
        }

        l_dr["box_qty"] = f_box_qty;
        l_dr["bowl_qty"] = f_bowl_qty;
        l_dr["pce_qty"] = f_pce_qty;
        l_dr["qty"] = f_qty;
        l_dr["sup_amt"] = f_sup_amt;
        l_dr["vat"] = f_vat;
        l_dr["dc"] = f_dc;
        l_dr["tot_amt"] = f_tot_amt;
        f_dataTable.Rows.Add(l_dr);
        dataGrid_Sum.ItemsSource = f_dataTable;

    }
}

}
}
