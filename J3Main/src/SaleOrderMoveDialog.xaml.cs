/*
 * Copies a sale order's master row and its detail rows to a new delivery date picked in the
 * dialog. On OK, DoMove reads the date, checks it against the last closing date and the current
 * delivery date, then DataMoveMain reuses a stored master with the same order key and new date or
 * inserts a copy, and appends copied detail rows under it. NewMasterIndex gives the caller the
 * master the details went to. When the move fails, pending changes in the passed detail table are
 * rejected and the dialog stays open.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 기초 수주 이동
    /// </summary>
    public partial class SaleOrderMoveDialog : Window
    {
        /// <summary>
        /// Set by DoMove once validation passes; -1 means the copy failed.
        /// </summary>
        public int NewMasterIndex { get; private set; }
        private IConfigManager m_cfgForm;

        private DataRow m_mastRow;
        private DataTable m_detTable;

        private BizMode m_bizMode;

        /// <summary>
        /// Taken from the date picker at the start of DoMove; IsValid, GetSameOrder and
        /// DataCopyMaster all read it, so it must be set first.
        /// </summary>
        private DateTime m_dealDate;

        public SaleOrderMoveDialog(BizMode _bizMode, DataRow _mastRow, DataTable _detTable)
        {
            InitializeComponent();

            m_mastRow = _mastRow;
            m_detTable = _detTable;
            m_bizMode = _bizMode;
            // The business mode is part of the config key, so each mode keeps its own window
            // settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if(!GMod.WindowLoadedCommon(this, m_cfgForm))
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
            if(!DoMove())
            {
                m_detTable.RejectChanges();
                return;
            }
            DialogResult = true;
        }
                
        private bool InitControls()
        {
            // The picker starts at the order's current delivery date; the cast expects a non-null
            // date in that column.
            dtpDate.DateTime = (DateTime)m_mastRow["deliverydate"];
            return true;
        }

        private bool IsValid()
        {
            //입력일과 마감일, 기초수주일 비교
            if(m_dealDate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04270,	//SaleOrderMoveDialog_b2	"매출(매입)처리일은 입력월의 마감일보다 뒤의 날짜를 입력해 주셔야 합니다.\n해당월의 마감일 : {0}",
                    DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                return false;
            }
            // Keeping the same delivery date is refused, since the copy would land on the original
            // date.
            if(m_dealDate == (DateTime)m_mastRow["deliverydate"])
            {
                MsgBox.ShowInformation(Properties.Resources.Str04269,		//SaleOrderMoveDialog_b3	"처리일이 기존의 처리일과 같습니다. 다른 처리일을 입력해 주세요",
                    "");
                return false;
            }
            return true;
        }

        private bool DoMove()
        {
            m_dealDate = dtpDate.DateTime;

            if(!IsValid())
            {
                return false;
            }

            NewMasterIndex = DataMoveMain();
            if(NewMasterIndex == -1)
            {
                return false;
            }
            return true;
        }

        //마스터와 디테일의 DataRow를 복사하여 새로 넣는다.
        private int DataMoveMain()
        {
            TableBase dbMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
            bool newMaster = false;

            int mastIndex;
            //같은 주문이 있는지 확인
            DataRow foundRow = GetSameOrder(dbMst);
            // A stored master with the same ocode, ccode, order date and new delivery date is
            // reused; ORDER BY midx DESC makes the newest one win.
            if(foundRow != null)
            {
                mastIndex = (int)foundRow["midx"];
            }
            else
            {
                // The new master row is built from the schema of the source row's table.
                foundRow = dbMst.GetNewRow(m_mastRow.Table);
                mastIndex = DataCopyMaster(dbMst, foundRow);
                if(mastIndex == -1)
                {
                    return -1;
                }
                newMaster = true;
            }

            TableBase dbDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);
            // Details are added under either the reused master or the newly inserted one.
            if(!DataCopyDetail(mastIndex, foundRow, dbDet, newMaster))
            {
                return -1;
            }
            return mastIndex;
        }

        //같은 주문 찾기
        private DataRow GetSameOrder(TableBase dbMst)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * FROM {0}", dbMst.TableName);
            // ocode and ccode are written without quotes, so they are expected to be numeric.
            sb.AppendFormat(" WHERE ocode = {0}", m_mastRow["ocode"]);
            sb.AppendFormat(" AND ccode = {0}", m_mastRow["ccode"]);
            sb.AppendFormat(" AND orddate = '{0}'", DateTimeUtil.GetDate(m_mastRow["orddate"]));
            sb.AppendFormat(" AND deliverydate = '{0}'", DateTimeUtil.GetDate(m_dealDate));
            sb.AppendFormat(" ORDER BY midx DESC");
            return GVar.Db.GetDataRow(sb.ToString());
        }

        private int DataCopyMaster(TableBase _dbMst, DataRow _dtRowMst)
        {
            // Only these columns come from the source; delivery date, input type and
            // creator/updater are set separately below.
            string[] fromColumns = new string[]
            {
                "orddate", "route", "ordstate", "ccode", "ocode", "charge_code", "remarks", 
                "gcode", "consignee_name", "consignee_zipcode", "consignee_addr_m", "consignee_addr_d", "consignee_telno", "consignee_hpno", "transport_msg", 
                "freight_term", "tracking_number"
            };

            for(int i = 0; i < fromColumns.Length; i++)
            {
                _dtRowMst[fromColumns[i]] = m_mastRow[fromColumns[i]];
            }

            _dtRowMst["deliverydate"] = m_dealDate;
            _dtRowMst["input_type"] = DataInputPath.BASIC_MOVE;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if(!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                // The table's own validation message is shown when it has one, otherwise a generic
                // failure message.
                if(_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);      //'이번 작업이 수행되지 못했습니다!'
                }
                return -1;
            }

            if(!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // The new index is read from the same row after InsertRow succeeds.
            return (int)_dtRowMst["midx"];
        }

        private bool DataCopyDetail(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, bool _isNewMaster)
        {
            // Clone copies only the schema, so new detail rows are built against an empty copy
            // rather than the caller's table.
            DataTable dtTemp = m_detTable.Clone();

            string[] FromColumns = new string[]
			{
				"pcode", "pname", "pnorm", "qty", "price", 
				"sup_amt", "vat", "dc", "tot_amt", "tax_type", 
				"box_qty", "bowl_qty", "pce_qty", "remarks", "out_tot_qty", 
				"delivery_qty", "cancel_qty", "keep_qty", "delay_qty", "unit_det", 
				"pricetype"
			};

            ProgressDialog pd = new ProgressDialog();
            pd.Show(Owner, Properties.Resources.Str04241, m_detTable.Rows.Count);

            int seq;
            // A new master numbers its details from 1; a reused one continues from the next seq
            // stored for that midx, e.g. next seq 4 and three rows give 4, 5 and 6.
            if(_isNewMaster)
            {
                seq = 1;
            }
            else
            {
                seq = GVar.Db.GetNextSeq(_dbDet.TableName, _dbDet.KeyField2, string.Format("{0} = {1}", _dbDet.KeyField, _mastIndex));
            }

            for(int i = 0; i < m_detTable.Rows.Count; i++)
            {
                DataRow dtRowDet = _dbDet.GetNewRow(dtTemp);

                for(int j = 0; j < FromColumns.Length; j++)
                {
                    dtRowDet[FromColumns[j]] = m_detTable.Rows[i][FromColumns[j]];
                }

                // Add-on columns are copied only when the matching add-on is enabled.
                if(GVar.ConfigDB.AddonWeblink)
                {
                    dtRowDet["fish_qty"] = m_detTable.Rows[i]["fish_qty"];
                }

                if(GVar.ConfigDB.AddonAllalor)
                {
                    dtRowDet["dc_bigo"] = m_detTable.Rows[i]["dc_bigo"];
                }

                dtRowDet["midx"] = _mastIndex;
                dtRowDet["seq"] = i + seq;
                dtRowDet["input_type"] = DataInputPath.BASIC_MOVE;
                dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

                if(!_dbDet.IsValidInput(SaveMode.ADDNEW, dtRowDet))
                {
                    if(_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);      //'이번 작업이 수행되지 못했습니다!'
                    }
                    return false;
                }

                // Each detail row is inserted together with its master row.
                if(!_dbDet.InsertRow(dtRowDet, _dtRowMst))
                {
                    return false;
                }

                pd.Increase();
            }

            pd.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this);

            return true;
        }

    }
}
