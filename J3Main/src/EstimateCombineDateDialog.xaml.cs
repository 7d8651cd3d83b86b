/*
 * Merges the estimates in the supplied master table into one estimate dated at the day the user
 * picks. If a row already has that date, the first such row becomes the target. Otherwise the
 * first estimate that has detail rows is inserted again as a new master with the chosen date. The
 * detail rows of every other estimate are inserted under the target and deleted from their source,
 * and a source master left with no details is removed. NewMasterIndex holds the target's midx, and
 * a log line listing the merged estimates is written at the end.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using WForm = MjWpfForms;
using J3Main;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
    public partial class EstimateCombineDateDialog : Window
    {
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Each row must have midx and estidate columns, because DoCombine reads both from every
        /// row.
        /// </summary>
        public DataTable m_MstTable;
        /// <summary>
        /// -1 means no target estimate has been chosen yet. DoCombine sets it to the midx of an
        /// existing master or a newly inserted one.
        /// </summary>
        public int NewMasterIndex { get; private set; }

        /// <summary>
        /// DoCombine sets this from the date picker before it calls IsValid, and IsValid reads only
        /// this value.
        /// </summary>
        private DateTime m_estiDate;

        private EstimateMstTable dbMst;
        private EstimateDetTable dbDet;

        public EstimateCombineDateDialog(DataTable _mstTable)
        {
            InitializeComponent();
            
            m_MstTable = _mstTable;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            
            NewMasterIndex = -1;
                        
            dbMst = new EstimateMstTable(GVar.Db);
            dbDet = new EstimateDetTable(GVar.Db);
        }

        #region Event Handlers

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Answering No leaves the dialog open and nothing is merged.
            if (MsgBox.ShowYesNo(
                "선택한 견적서를 통합 하시겠습니까?\n\n" +
                "설정한 견적일자와 동일한 견적이 없을 경우\n신규 견적서로 생성되며\n\n" +
                "설정한 견적일자의 견적이 있을 경우\n해당 견적서를 기준으로 통합 처리됩니다.\n\n" +
                "(단 동일한 견적일자가 여러건일 경우\n먼저 등록된 견적서를 기준으로 처리됩니다.\n\n", "견적통합"
            ) == MessageBoxResult.No) return;

            
            if(!DoCombine()) return;

            DialogResult = true;
        }

        #endregion Event Handlers

        #region Functions

        private bool InitControls()
        {
            dtpEstiDate.DateTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Compares only the date part of the chosen combine date with the last closing date. A
        /// date equal to the closing date is rejected, as are earlier ones.
        /// </summary>
        private bool IsValid(DataRow cRow)
        {
            //마감일자의 저장허용기간
            if (m_estiDate.Date.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04050,  //마감일자 [{0}] 이전의 데이터는 수정/삭제 할 수 없습니다.
                    DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                return false;
            }
            return true;
        }

        private bool DoCombine()
        {
            m_estiDate = dtpEstiDate.DateTime;

            // Rows are matched by calendar day only: both sides are formatted as yyyy-MM-dd, so
            // the time of day is ignored. FirstOrDefault takes the first match in table order.
            DataRow existEstiRow = m_MstTable.AsEnumerable().FirstOrDefault(r => Convert.ToDateTime(r["estidate"].ToString()).ToString("yyyy-MM-dd") == m_estiDate.ToString("yyyy-MM-dd"));

            if (existEstiRow != null) NewMasterIndex = GMod.ConvertToInt(existEstiRow["midx"].ToString()); //존재하는 견적값
            DataRow dr = null;

            string logText = "[견적통합]";

            foreach (DataRow nRow in m_MstTable.Rows)
            {
                if (!IsValid(nRow))
                    return false;

                //Detail 정보 받아오기.
                DataTable tbl = GetDetData(nRow);

                // An estimate with no detail rows is skipped completely. It is not logged and
                // cannot become the target.
                if (tbl == null || tbl.Rows.Count == 0) continue;

                // Each merged estimate adds a fragment ending in "&"; the last "&" is trimmed
                // after the loop.
                logText += " 견적번호:"+ ((int)nRow["midx"]).ToString() +" ,견적일자:" + Convert.ToDateTime(nRow["estidate"].ToString()).ToString("yyyy-MM-dd") + " &";

                if(NewMasterIndex==-1)//기준 견적서가 없다면
                {

                    // A fresh copy of the source master row gets the combine date in both date
                    // fields and is passed to InsertRow. Its new midx differs from the source's,
                    // so this estimate's own details are then moved under it like any other.
                    dr = GVar.Db.GetDataRow(string.Format("SELECT * from estimate_m WHERE midx = {0}", (int)nRow["midx"]));
                    
                    //1. MASTER 정보 Insert하기
                    dr["estidate"] = m_estiDate;
                    dr["deliverydate"] = m_estiDate;
                    if (!dbMst.InsertRow(dr, true))
                    {
                        NewMasterIndex = -1;
                    }
                    // Inserting is expected to fill midx; the index is taken from the row only
                    // when the insert succeeds.
                    else
                    {
                        // Every later row takes the else branch, so all remaining estimates merge
                        // into this master.
                        NewMasterIndex = (int)dr["midx"]; //기준값 = 추가한 로우 midx
                    }

                }
                else{ //기준값이 있다면
                    dr = GVar.Db.GetDataRow(string.Format("SELECT * from estimate_m WHERE midx = {0}", NewMasterIndex));
                }
                
                //문제가 없다면 detail정보 insert
                if (NewMasterIndex <= 0)
                    return false;
                
                //2. DETAIL 정보 Insert하기
                if (NewMasterIndex != GMod.ConvertToInt(nRow["midx"].ToString())) //값이 다르면..
                {
                    // This block runs only when the source differs from the target, so the target
                    // estimate's own details are left as they are.
                    foreach (DataRow item in tbl.Rows)
                    {
                        string preSeq = item["seq"].ToString();

                        item["midx"] = NewMasterIndex;
                        // seq is cleared so the insert gives the row a new sequence under the
                        // target. The old value stays in preSeq so the source row can still be
                        // deleted afterwards.
                        item["seq"] = DBNull.Value;

                        // A failed insert stops the merge and returns false, and the rows already
                        // moved stay where they are.
                        if (!dbDet.InsertRow(item, dr, true, false))
                            return false;

                        // The empty-master check runs after each deleted detail, so it removes the
                        // source master once its last detail is gone.
                        if (dbDet.DeleteRow(nRow["midx"].ToString(), preSeq, false))
                        {
                            if (GVar.Db.GetRowCount("estimate_d", "midx = " + nRow["midx"].ToString(), true) == 0) //통합했는데 아이템이 없으면..
                            {
                                //마스터도 제거
                                dbMst.DeleteEmptyMaster(GMod.ConvertToInt(nRow["midx"].ToString()));
                            }
                        }
                    }
                }
            }

          // Drops the trailing "&". If no estimate was merged, the text has no "&" and only the
          // prefix is logged.
          if (logText.EndsWith("&")) //마지막 아이템이 이런 모양이면 뒤는 잘라버리기
        {
            logText = logText.Substring(0, logText.Length - 1);
        }
 
        GVar.Db.MsgLogWrite(logText);

            return true;
        }

        /// <summary>
        /// Reads every detail row of one estimate by its midx. DoCombine treats a null or empty
        /// result as nothing to merge.
        /// </summary>
        private DataTable GetDetData(DataRow dRow)
        {
            string sql = string.Empty;

            sql = " SELECT d.* FROM estimate_d as d ";
            sql += " WHERE d.midx = "+ dRow["midx"].ToString();
            
            DataTable table = GVar.Db.GetDataTable(sql, true, false);

            return table;

        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Esc clicks Close and F2 clicks OK, each only when no modifier key is held.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnOK);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion
    }
}
