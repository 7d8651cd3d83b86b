/*
 * Reports the selected detail rows of the sales or purchase grid to the livestock traceability
 * service, one row at a time, when the trace add-on is enabled. The handler first collects the
 * keys, return flag and animal type of every selected data row into parallel arrays. It then loads
 * each row's trace data, builds a request for that animal type through AnimalSendApi, and sends
 * it. Each success is written back through AnimalTraceBuyTable.successUpdate, and each failure is
 * added to m_dtTable_Err. The shared m_bizMode is changed row by row and set back to _ucBizMode at
 * the end, before the summary and the grid refresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Oracle.ManagedDataAccess.Client;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// 매출거래->SAVE 2->계산서
    /// </summary>
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        #region 수행버튼 이벤트
        /// <summary>
        /// 축산물 이력제 신고
        /// </summary>
        private void btnAnimalTrace_Click(object sender, RoutedEventArgs e)
        {
            // When the add-on flag is off the whole handler does nothing and shows no message.
            if(GVar.ConfigDB.AddonAnimalTrace)
            {
                // Holds the result of the latest send, or of the later successUpdate, and is read
                // by the success/error tally after the switch; it is not reset at the start of
                // each row.
                bool ISSUCCESS = false;

                // A detail table with one row or fewer leaves nothing to report, so the handler
                // returns before touching the grid.
                if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1)
                    return;

                m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

                if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
                {
                    // The last list row is deselected so that it never enters the report, even
                    // when the user selected every row.
                    int gridrowhandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
                    dataGrid1.UnselectItem(gridrowhandle);
                }

                // If nothing is still selected after that, the handler stops before the
                // confirmation prompt.
                if (dataGrid1.SelectedItems.Count == 0)
                    return;

                string sTitle = "";

                sTitle = "축산물 이력제 신고";

                string sMsg = "선택된 자료를 신고하시겠습니까?  " + dataGrid1.SelectedItems.Count.ToString() + "건 선택됨";
                // selectRow keeps the count the user confirmed, and the final summary measures
                // successes against it.
                int selectRow = dataGrid1.SelectedItems.Count;

                if (MsgBox.ShowYesNo(sMsg, sTitle) == MessageBoxResult.No){
                    // Answering No clears the selection so that the next click starts from nothing
                    // selected.
                    dataGrid1.UnselectAll();
                    return;
                }

                // Emptied so that the summary and the error list cover only this run;
                // SetAnimalErrDataTable adds one entry per rejected row.
                m_dtTable_Err.Clear();

                AnimalTraceBuyTable tableBuy = new AnimalTraceBuyTable(GVar.Db);
                // travData and send are reused for every row: the URL, CallType and procType are
                // set again per row, and the cattle/pig item lists plus sends are emptied at the
                // bottom of the loop.
                AnimalSendApi travData = new AnimalSendApi();
                AnimalSendApi.Root send = new AnimalSendApi.Root();
                AnimalSendApi.Root_Chicken send_c = new AnimalSendApi.Root_Chicken();
                List<AnimalSendApi.Root_Chicken> sends_c = new List<AnimalSendApi.Root_Chicken>();
                List<AnimalSendApi.Root> sends = new List<AnimalSendApi.Root>();

                List<AnimalSendApi.Item_Chicken> traceItem_c = new List<AnimalSendApi.Item_Chicken>();

                m_dbDet.DeleteSelectedEmptyRows(m_dtTableDet, dataGrid1);

                // params_key, params_seq, params_return_yn and params_animal_type are parallel
                // arrays, all written at the same index multiCnt1 for one selected row.
                int[] params_key = new int[dataGrid1.SelectedItems.Count];
                int[] params_seq = new int[dataGrid1.SelectedItems.Count];
                // Starts at -1 so that the first kept row goes to slot 0; after the collection
                // loop it is the index of the last filled slot, or -1 when no row was kept.
                int multiCnt1 = -1;

                var params_return_yn = new string[dataGrid1.SelectedItems.Count];
                var params_animal_type = new int[dataGrid1.SelectedItems.Count];

                // DevExpress gives group rows negative handles, so only handles of 0 or more point
                // at data rows; this filtered list lines up with the parameter arrays.
                int[] selectedRowHandles = dataGrid1.GetSelectedRowHandles().Where(h => h >= 0).ToArray();

                foreach (int selectedRowHandle in dataGrid1.GetSelectedRowHandles())
                {
                    if (selectedRowHandle >= 0)
                    {
                        DataRowView dv = dataGrid1.GetRow(selectedRowHandle) as DataRowView;
                        multiCnt1++;

                        // The direct (int) and (string) casts need those columns to hold exactly
                        // those types, while animal_type is parsed from its text and so accepts
                        // either a number or a string column.
                        params_key[multiCnt1] = (int)dv[m_dbDet.KeyField];
                        params_seq[multiCnt1] = (int)dv[m_dbDet.KeyField2];
                        params_return_yn[multiCnt1] = (string)dv["return_yn"];
                        params_animal_type[multiCnt1] = int.Parse(dv["animal_type"].ToString());
                    }
                }

                MjWpfForms.ProgressDialog dlgProgress = new MjWpfForms.ProgressDialog();
                // The progress maximum is the selected count, but Increase runs only just before a
                // cattle, pig, poultry or egg send, so skipped rows and raw-material rows do not
                // move the bar.
                dlgProgress.Show(Application.Current.MainWindow, string.Format("신고 진행 중..."), dataGrid1.SelectedItems.Count);

                int sSuccess = 0;
                int sError = 0;
                string sMmes = string.Empty;

                // The params arrays are sized by SelectedItems.Count. If a selected handle was
                // negative, the last slots keep their defaults, so only the multiCnt1 + 1 filled
                // slots are read.
                for (int i = 0; i <= multiCnt1; i++)
                {
                    // Each row starts again from the screen's own mode, because the cattle and pig
                    // branches below overwrite m_bizMode for the row they handle.
                    m_bizMode = _ucBizMode;
                    DataTable iTable = GetAnimalTable(m_dtTableDet, params_key[i], params_seq[i], params_return_yn[i]);

                    // For eggs (type 4) the table from GetEggTable replaces the one just fetched
                    // by GetAnimalTable.
                    if(params_animal_type[i] == 4)
                        iTable = GetEggTable(m_dtTableDet, params_key[i], params_seq[i]);

                    if(iTable == null || iTable.Rows.Count == 0)
                    {
                        // selectedRowHandles and the params arrays share one index because both
                        // hold only the non-negative handles, in the same order.
                        DataRowView dv = dataGrid1.GetRow(selectedRowHandles[i]) as DataRowView;

                        sMmes = "신고할 축산물 이력제 정보가 없습니다.";
                        // When slip_midx is empty, the row's own midx/seq are copied into
                        // slip_midx/slip_seq on the grid's DataRow before it is handed to
                        // SetAnimalErrDataTable.
                        if(string.IsNullOrEmpty(dv.Row["slip_midx"].ToString()))
                        {
                            dv.Row["slip_midx"] = dv.Row["midx"];
                            dv.Row["slip_seq"] = dv.Row["seq"];
                        }
                        SetAnimalErrDataTable(dv.Row, sMmes);
                        sError++;
                        continue;
                    }

                    // Only the first row of the returned table is reported for each selected grid
                    // row.
                    DataRow iRow = iTable.Rows[0];

                    iRow.Table.Columns.Add("position", typeof(int));
                    // Stores a 1-based grid position, so handle 0 is saved as 1.
                    iRow["position"] = selectedRowHandles[i] + 1;

                        if(params_animal_type[i].ToString() == "1")
                        {//소
                            // Inbound (BUY) means a purchase that is not a return, or a sale that
                            // is a return. For example, on the sales screen a row with return_yn
                            // "Y" is sent as BUY; every other case is sent as SALE.
                            if((_ucBizMode == BizMode.BUY 
                                && iRow["return_yn"].ToString() == "N")
                                || (_ucBizMode == BizMode.SALE 
                                && iRow["return_yn"].ToString() == "Y"))
                            { // 매입
                                m_bizMode = BizMode.BUY;
                                // The cattle sale category picks the endpoint: "0" the processing
                                // upload, "1" the market upload. Any other value leaves
                                // travData.URL as the earlier row set it.
                                if(iRow["animal_sale_category_cattle"].ToString() == "0")
                                { // 도축장
                                    travData.URL = "https://api.mtrace.go.kr/rest/cattle/process/uploadProcessDist";
                                }
                                else if(iRow["animal_sale_category_cattle"].ToString() == "1")
                                { // 공판장
                                    travData.URL = "https://api.mtrace.go.kr/rest/cattle/market/uploadMarketDist";
                                }
                            }
                            else
                            { // 매출
                                m_bizMode = BizMode.SALE;
                                if(iRow["animal_sale_category_cattle"].ToString() == "0")
                                { // 도축장
                                    travData.URL = "https://api.mtrace.go.kr/rest/cattle/process/uploadProcessDist";
                                }
                                else if(iRow["animal_sale_category_cattle"].ToString() == "1")
                                { // 공판장
                                    travData.URL = "https://api.mtrace.go.kr/rest/cattle/market/uploadMarketDist";
                                }
                            }
                        }
                        else if(params_animal_type[i].ToString() == "2")
                        { // 돼지
                            // Pigs use the same direction rule as cattle, with the endpoint taken
                            // from the pig category column instead.
                            if((_ucBizMode == BizMode.BUY 
                                && iRow["return_yn"].ToString() == "N")
                                || (_ucBizMode == BizMode.SALE 
                                && iRow["return_yn"].ToString() == "Y"))
                            { // 매입
                                m_bizMode = BizMode.BUY;
                                if(iRow["animal_sale_category_pig"].ToString() == "0")
                                { // 도축장
                                    travData.URL = "https://api.mtrace.go.kr/rest/pig/process/uploadProcessDist";
                                }
                                else if(iRow["animal_sale_category_pig"].ToString() == "1")
                                { // 공판장
                                    travData.URL = "https://api.mtrace.go.kr/rest/pig/market/uploadMarketDist";
                                }
                            }
                            else
                            { // 매출
                                m_bizMode = BizMode.SALE;
                                if(iRow["animal_sale_category_pig"].ToString() == "0")
                                { // 도축장
                                    travData.URL = "https://api.mtrace.go.kr/rest/pig/process/uploadProcessDist";
                                }
                                else if(iRow["animal_sale_category_pig"].ToString() == "1")
                                { // 공판장
                                    travData.URL = "https://api.mtrace.go.kr/rest/pig/market/uploadMarketDist";
                                }
                            }
                        }

                        // A row without a trace number is recorded as an error and never sent.
                        if(iRow == null || iRow["animal_no"].ToString() == "" || iRow["animal_no"] == null)
                        {
                            sMmes = "이력번호를 등록해야 합니다.";
                            SetAnimalErrDataTable(iRow, sMmes);
                            sError++;
                            continue;
                        }

                        // 소(1) 돼지(2) 가금류(3) 알(4) 원부자재(5)
                        int animal_type = int.Parse(iRow["animal_type"].ToString());

                        switch(animal_type)
                        {
                            case 1: // 소
                            case 2: // 돼지
                                travData.CallType = "T";
                                travData.procType = "C";

                                // Only the list for the current direction is created anew; the
                                // other list keeps whatever it held, which the cleanup at the
                                // bottom of the loop emptied.
                                if((int)m_bizMode == (int)BizMode.BUY)
                                {
                                    send.inItem = new List<object>();
                                }
                                else
                                {
                                    send.outItem = new List<object>();
                                }

                                // Cattle and pigs are checked for an earlier report by their slip
                                // keys through Animal_Trace_SendYN; a match counts as an error and
                                // the row is skipped.
                                if(Animal_Trace_SendYN(iRow["slip_midx"].ToString(), iRow["slip_seq"].ToString()))
                                {
                                    sMmes = "이미 신고한 이력번호입니다.";
                                    SetAnimalErrDataTable(iRow, sMmes);
                                    sError++;
                                    continue;
                                }

                                // code is dynamic, so its info and part members are looked up at
                                // run time on the Carcass object.
                                dynamic code = new AnimalSendApi.Carcass();
                                if (iRow["animal_type"].ToString() == "1") // 소
                                {
                                    code.info = new Dictionary<string, string>();
                                    // These values from travData are overwritten a few lines
                                    // below, so the credentials actually sent are the row's own
                                    // cattle id and password columns.
                                    send.userId = travData.userID;
                                    send.apiKey = travData.apiKey;

                                    code.info = travData.GetInputCowItmData(code.info, iRow, m_bizMode);
                                    send.userId = iRow["animal_trace_id_cattle"].ToString();
                                    send.apiKey = iRow["animal_trace_pw_cattle"].ToString();
                                }
                                else
                                {
                                    code.info = new Dictionary<string, string>();
                                    code.part = new List<AnimalSendApi.PigitemPart>();
                                    send.userId = travData.userID;
                                    send.apiKey = travData.apiKey;
                                    // A pig request carries a master dictionary plus one part
                                    // item, both built from the same trace row for the chosen
                                    // direction.
                                    code.info = travData.GetInputPigMstData(code.info, iRow, m_bizMode);
                                    code.part.Add(travData.GetInputPigItmData(iRow, m_bizMode));
                                    send.userId = iRow["animal_trace_id_pig"].ToString();
                                    send.apiKey = iRow["animal_trace_pw_pig"].ToString();
                                }

                                
                                send.callType = travData.CallType;
                                send.procType = travData.procType;

                                if((int)m_bizMode == (int)BizMode.BUY)
                                {
                                    send.inItem.Add(code);
                                }
                                else
                                {
                                    send.outItem.Add(code);
                                }
                                // Because sends is emptied after every cattle or pig row, each
                                // CallApi call receives a list holding only this row's payload.
                                sends.Add(send);

                                dlgProgress.Increase();
                                sMmes = string.Empty;
                                // CallApi is given the row, the payload list and the direction;
                                // its return decides success, and it sets sMmes, which is written
                                // to the error table when the send fails.
                                ISSUCCESS = travData.CallApi(iRow, out sMmes, sends, m_bizMode);
                                
                                // 중복 수정
                                if(code.info != null)
                                {
                                    // The item data is emptied after the call so that nothing from
                                    // this row stays behind in the reused objects.
                                    code.info.Clear();
                                }
                                if (iRow["animal_type"].ToString() == "1")
                                {
                                    if(code.part != null)
                                        code.part.Clear();
                                }
                                break;

                            case 3: // 가금류
                            case 4: // 알
                                string sServiceKey = string.Empty;

                                // Poultry and eggs check for an earlier report with the row's
                                // send_yn flag rather than a lookup by slip keys.
                                if(iRow["send_yn"].ToString() == "Y")
                                {
                                    sMmes = "이미 신고한 이력번호입니다.";
                                    SetAnimalErrDataTable(iRow, sMmes);
                                    sError++;
                                    continue;
                                }

                                if (animal_type == 3) // 가금류
                                {
                                    // Poultry and eggs each build a new Root_Chicken per row, with
                                    // the row's own credential columns, and serviceKey chooses the
                                    // operation: addTrade for poultry, addEggTrade for eggs.
                                    sServiceKey = "addTrade";

                                    AnimalSendApi.Root_Chicken send_temp = new AnimalSendApi.Root_Chicken();
                                    AnimalSendApi.Item_Chicken src = new AnimalSendApi.Item_Chicken();
                                    src.TransParam = travData.GetInputChickenItmData(iRow, m_bizMode);
                                    send_temp.userId = iRow["animal_trace_id_chicken"].ToString();
                                    send_temp.apiKey = iRow["animal_trace_pw_chicken"].ToString();
                                    send_temp.serviceKey = sServiceKey;
                                    send_temp.item = new List<AnimalSendApi.Item_Chicken>();
                                    send_temp.item.Add(src);

                                    dlgProgress.Increase();
                                    sMmes = string.Empty;
                                    ISSUCCESS = travData.CallApi_c(iRow, out sMmes, send_temp);
                                    
                                    if(send_temp.item != null)
                                        send_temp.item.Clear();
                                }
                                else
                                { // 알
                                    sServiceKey = "addEggTrade";

                                    AnimalSendApi.Root_Chicken send_temp = new AnimalSendApi.Root_Chicken();
                                    AnimalSendApi.Item_Chicken src = new AnimalSendApi.Item_Chicken();
                                    src.TransParam = travData.GetInputEggItmData(iRow, m_bizMode);
                                    send_temp.userId = iRow["animal_trace_id_egg"].ToString();
                                    send_temp.apiKey = iRow["animal_trace_pw_egg"].ToString();
                                    send_temp.serviceKey = sServiceKey;
                                    send_temp.item = new List<AnimalSendApi.Item_Chicken>();
                                    send_temp.item.Add(src);

                                    dlgProgress.Increase();
                                    sMmes = string.Empty;
                                    ISSUCCESS = travData.CallApi_c(iRow, out sMmes, send_temp);

                                    if(send_temp.item != null)
                                        send_temp.item.Clear();
                                }
                                break;
                            case 5: // 원부자재
                                if(animal_type == 5)
                                {
                                    // 원부재료
                                    AnimalSendApi.Income_Cattle income_type_cattle = new AnimalSendApi.Income_Cattle();
                                    // Raw materials are sent through CallApi_Income with a new
                                    // Income_Cattle object and the current mode; they get no
                                    // duplicate check and no progress step.
                                    ISSUCCESS = travData.CallApi_Income(iRow, out sMmes, income_type_cattle, m_bizMode);
                                }
                                break;
                        } // switch

                        if(ISSUCCESS)
                        {
                            // A successful send marks the row as reported through successUpdate,
                            // keyed by a_midx/a_seq and the type. The row counts as a success
                            // whatever successUpdate returns, even though its result replaces
                            // ISSUCCESS.
                            ISSUCCESS = tableBuy.successUpdate(m_bizMode, iRow["a_midx"].ToString(), iRow["a_seq"].ToString(), true, animal_type);
                            sSuccess++;
                        }
                        else
                        {
                            sError++;
                            SetAnimalErrDataTable(iRow, sMmes);
                        }

                        // Cattle and pig cleanup empties the direction list and sends, so that the
                        // next row's request starts with a single item.
                        if(animal_type <= 2)
                        {
                            if((int)m_bizMode == (int)BizMode.BUY)
                            {
                                if(send.inItem != null)
                                    send.inItem.Clear();
                            }
                            else
                            {
                                if(send.outItem != null)
                                    send.outItem.Clear();
                            }

                            sends.Clear();
                        }
                }

                dlgProgress.Close();
                // The shared mode goes back to the screen's own mode once every row has been
                // handled.
                m_bizMode = _ucBizMode;

                if (m_dtTable_Err != null)
                {
                    // With any error rows, the error table opens with a line such as "3건 중 2건 성공"
                    // when 3 rows were selected and 2 succeeded. With no errors and every
                    // confirmed row successful, the completion message shows for 5 seconds;
                    // otherwise the count message shows for 1 second.
                    if (m_dtTable_Err.Rows.Count > 0)
                    {
                        ShowAnimalErrDataTable("※ 처리대상 " + selectRow.ToString() + "건 중 " + sSuccess.ToString() + "건 성공");
                    }
                    else if(selectRow == sSuccess)
                    {
                        MjWpfForms.FloatMsg.Show("※ 정상적으로 신고완료 되었습니다. ", this, false, 5000);
                    }
                    else
                    {
                        MjWpfForms.FloatMsg.Show("※ 처리대상 " + selectRow.ToString() + "건 중 " + sSuccess.ToString() + "건 성공", this, false, 1000);
                    }
                }
                else
                {
                    MjWpfForms.FloatMsg.Show("※ 정상적으로 신고완료 되었습니다.", this, false, 5000);
                }

                // The grid is refreshed once after the summary, including when every row failed.
                RefreshSheetKeep(-1, false);
            } //GVar.ConfigDB.AddonAnimalTrace
        }
        #endregion
    }
}
