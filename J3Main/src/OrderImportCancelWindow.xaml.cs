/*
 * Lets the user pick a log file left by an earlier Excel order import and deletes the purchase or
 * sales order rows it lists; in PDA rollback mode it only picks a rollback file for the caller.
 * The constructor's mode chooses the master and detail table names. The file list is rebuilt from
 * a dated log folder whenever the window renders or the date changes. Pressing btnDel or F4 parses
 * the selected log into midx/seq pairs and checks each detail row still exists. After a yes/no
 * prompt it deletes those detail rows per master, drops emptied masters, and removes the log file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
	public partial class OrderImportCancelWindow : Window
	{
		/// <summary>
		/// Reset to 0 by LoadMaster and LoadDetail before they build their queries, so it only ever
		/// holds 0 after a delete run.
		/// </summary>
		public int MasterIndex { get; private set; }

		/// <summary>
		/// BUY selects buy_ord_m/buy_ord_d and any other mode selects sale_ord_m/sale_ord_d;
		/// _bMarsaYn switches FillList to the open-market log folder.
		/// </summary>
		public OrderImportCancelWindow(BizMode _bizMode, bool _bMarsaYn = false)
		{
			this.InitializeComponent();
			this.m_cfgForm = GMod.GetUserConfig(base.GetType().Name, 1);
			this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
			this.m_bizMode = _bizMode;
			this.m_bMarsaYn = _bMarsaYn;

			if(this.m_bizMode == BizMode.BUY)
			{
				Title = "기 처리된 엑셀 발주 자료 삭제 - 작업중";
				this.Name = BizMode.BUY.ToString();
				MST_TABLE_NAME = "buy_ord_m";
				DET_TABLE_NAME = "buy_ord_d";
			}
			else
			{
				Title = "기 처리된 엑셀 수주 자료 삭제 - 작업중";
				this.Name = BizMode.SALE.ToString();
				MST_TABLE_NAME = "sale_ord_m";
				DET_TABLE_NAME = "sale_ord_d";
			}
		}

		/// <summary>
		/// MST_TABLE_NAME, DET_TABLE_NAME and m_bMarsaYn are not assigned here, so the table names
		/// stay null and the mode keeps its default value.
		/// </summary>
		public OrderImportCancelWindow()
		{
			this.InitializeComponent();
			this.m_cfgForm = GMod.GetUserConfig(base.GetType().Name, 1);
			this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
			Title = Properties.Resources.Str04737;
			this.lbl1.Content = Properties.Resources.Str04771;
			this.lbl3.Content = Properties.Resources.Str04738;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if(!this.InitControls())
			{
				base.Close();
			}
		}

		private bool InitControls()
		{
			return GMod.WindowLoadedCommon(this, this.m_cfgForm);
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, this.m_cfgForm);
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F4 with no modifier keys does the same as clicking btnDel, and marking it handled
			// stops other controls from seeing the key.
			if(e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(this.btnDel);
				e.Handled = true;
			}
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// m_bPDARollback is read at render time, so a caller must set it before the window is
			// shown. In PDA mode the date picker is locked.
			if(!this.m_bPDARollback)
			{
				this.FillList();
				return;
			}
			this.dtpDate.IsEnabled = false;
			this.FillListPDA();
		}

		private void dtpDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if(!this.m_bPDARollback)
			{
				this.FillList();
				return;
			}
			this.FillListPDA();
		}

		private void FillList()
		{
			this.lstList.Items.Clear();
			if(this.m_bMarsaYn)
			{
				// The folder name depends on m_bMarsaYn, and sPath is kept because DataDelete
				// later rebuilds the full path of the selected file from it.
				this.sPath = Directory.GetCurrentDirectory() + "\\DBS\\오픈마켓엑셀가져오기_로그";
			}
			else
			{
				this.sPath = Directory.GetCurrentDirectory() + "\\DBS\\엑셀가져오기_로그";
			}
			if(!Directory.Exists(this.sPath))
			{
				Directory.CreateDirectory(this.sPath);
			}
			// Only .log files whose names start with the integer value of the current BizMode are
			// listed.
			string[] files = Directory.GetFiles(this.sPath, ((int)this.m_bizMode).ToString() + "*.log");
			for(int i = 0; i < files.Length; i++)
			{
				string fileName = Path.GetFileName(files[i]);
				// The yyMMdd form of the picked day may appear anywhere in the file name, since
				// Contains does a substring match.
				if(fileName.Contains(this.dtpDate.DateTime.ToString("yyMMdd")) && !this.lstList.Items.Contains(fileName))
				{
					this.lstList.Items.Add(fileName);
				}
			}
		}

		private void FillListPDA()
		{
			this.lstList.Items.Clear();
			this.sPath = System.Windows.Forms.Application.StartupPath + "\\PDA_WORK\\Rollback";
			if(!Directory.Exists(this.sPath))
			{
				Directory.CreateDirectory(this.sPath);
			}
			foreach(string filePath in Directory.GetFiles(this.sPath, "*.dat"))
			{
				string fileName = Path.GetFileName(filePath);
				// A rollback file is listed only if its name holds the picked day as yyyy_MM_dd
				// and the logged-in user's ID, and does not contain "done".
				if(fileName.Contains(this.dtpDate.DateTime.ToString("yyyy_MM_dd")) && fileName.Contains(GVar.LoginUser.UserID) && !fileName.Contains("done") && !this.lstList.Items.Contains(fileName))
				{
					this.lstList.Items.Add(fileName);
				}
			}
		}

		private void SelectDeletePDA()
		{
			if(this.lstList.SelectedItem == null || this.lstList.Items.Count == 0 || this.lstList.SelectedItem.ToString() == string.Empty)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04739, "");
				return;
			}
			// The full path stored here is what the caller reads back; btnDel_Click closes the
			// window only once it is non-empty.
			this.m_sLollbakFilename = System.Windows.Forms.Application.StartupPath + "\\PDA_WORK\\Rollback\\" + this.lstList.SelectedItem.ToString();
			base.DialogResult = new bool?(true);
		}

		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			if(!this.m_bPDARollback)
			{
				base.Cursor = Cursors.Wait;
				this.DataDelete();
				base.Cursor = Cursors.Arrow;
			}
			else
			{
				this.SelectDeletePDA();
			}
			// Only in PDA mode does a chosen file close the window; a normal delete keeps it open
			// for further files.
			if(this.m_bPDARollback && this.m_sLollbakFilename != string.Empty)
			{
				base.Close();
			}
		}

		private void DataDelete()
		{

			if(this.lstList.SelectedItem == null || this.lstList.Items.Count == 0 || this.lstList.SelectedItem.ToString() == string.Empty)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04739, "");
				return;
			}
			// Days on or before the configured last closing date are refused, so closed periods
			// cannot be altered.
			if(DateTime.Compare(this.dtpDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
			{
				MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED, "");
				return;
			}
			string logFilePath = string.Empty;
			logFilePath = this.sPath + "\\" + this.lstList.SelectedItem.ToString();
			string[] lines = File.ReadAllLines(logFilePath);
			int midx = -1;
			int seq = -1;
			string logTime = string.Empty;
			this.dic.Clear();
			this.masterKey.Clear();
			if(lines.Length != 0)
			{
				ProgressDialog progressDialog = new ProgressDialog();
				string workTitle = string.Empty;
				if(this.m_bizMode == BizMode.BUY)
				{
					workTitle = "발주-작업중";
				}
				else
				{
					workTitle = "수주-작업중";
				}
				foreach(string line in lines)
				{
					// Each log line is expected as midx;seq;logtime and may have more fields. A
					// non-numeric midx or seq makes int.Parse throw, and lines with two or fewer
					// fields only raise a message.
					string[] fields = line.Split(new char[]
					{
						';'
					});
					if(fields.Length > 2)
					{
						midx = int.Parse(fields[0].ToString());
						seq = int.Parse(fields[1].ToString());
						logTime = fields[2].ToString();
						OrderImportCancelWindow.readTextClass readTextClass = new OrderImportCancelWindow.readTextClass();
						readTextClass.midx = midx;
						readTextClass.seq = seq;
						// The key is plain concatenation: midx 12 with seq 3 and midx 1 with seq
						// 23 both give "123". It is only stored as the value, so they do not
						// collide.
						readTextClass.key = midx.ToString() + seq.ToString();
						readTextClass.logtime = logTime;
						// readTextClass does not override equality, so every line is a distinct
						// dictionary key and repeated lines are kept rather than rejected.
						this.dic.Add(readTextClass, readTextClass.key);
						// masterKey collects each distinct midx once, giving one master entry
						// however many detail lines share it.
						if(!this.masterKey.ContainsKey(midx.ToString()))
						{
							this.masterKey.Add(midx.ToString(), midx);
						}
					}
					else
					{
						MessageBox.Show(Properties.Resources.Str04616);
					}
				}
				string selectQuery = "";
				selectQuery = " SELECT * FROM " + this.DET_TABLE_NAME + " WHERE";
				string whereClause = "";
				if(this.dic.Count > 0)
				{
					// LoadMaster and LoadDetail run with midx 0 and are cleared at once, so the
					// tables keep the column layout while their rows are emptied.
					this.LoadMaster();
					this.LoadDetail();
					this.m_dtTableMst.Clear();
					this.m_dtTableDet.Clear();
					foreach(KeyValuePair<string, int> masterPair in this.masterKey)
					{
						// A new table-object pair is made for each master. The pair left from the
						// last pass is the one used for validation and deletion below.
						this.m_dbMst = new SaleOrderMstTable(GVar.Db, this.m_bizMode);
						this.m_dbDet = new SaleOrderDetTable(GVar.Db, this.m_bizMode, BelnenorMakeType.BASIC);
						this.m_dtRowMst = this.m_dbMst.GetNewRow(this.m_dtTableMst);
						this.m_dtRowMst["midx"] = masterPair.Value;
						this.m_dtRowMst.AcceptChanges();
					}
					foreach(KeyValuePair<OrderImportCancelWindow.readTextClass, string> logPair in this.dic)
					{
						whereClause = string.Concat(new string[]
						{
							" midx = ",
							logPair.Key.midx.ToString(),
							" AND seq = ",
							logPair.Key.seq.ToString()
						});
						// Every logged detail row must still exist in the detail table; one
						// missing row aborts the whole run before anything is deleted.
						if(GVar.Db.GetDataTable(selectQuery + whereClause, true, false).Rows.Count == 0)
						{
							MessageBox.Show(Properties.Resources.Str04617);
							return;
						}
						this.m_dtRowDet = this.m_dbMst.GetNewRow(this.m_dtTableDet);
						this.m_dtRowDet["midx"] = logPair.Key.midx;
						this.m_dtRowDet["seq"] = logPair.Key.seq;
					}
					if(this.m_dtTableMst.Rows.Count > 0)
					{
						if(MsgBox.ShowYesNo(Properties.Resources.Str04405, "", false) != MessageBoxResult.Yes)
						{
							return;
						}
						// The progress maximum is the master row count, while Increase is called
						// once per detail row.
						progressDialog.Show(base.Owner, workTitle + Properties.Resources.Str04610, (double)this.m_dtTableMst.Rows.Count);
						foreach(object mstRow in this.m_dtTableMst.Rows)
						{
							int masterMidx = int.Parse(((DataRow)mstRow)["midx"].ToString());
							if(this.m_dtTableDet.Rows.Count > 0)
							{
								// Detail rows are handled per master by filtering the collected
								// detail table on that midx.
								DataRow[] detRows = this.m_dtTableDet.Select(" midx =" + masterMidx.ToString());
								if(GVar.ConfigDB.AddonMarsaYn)
								{
									// With the open-market add-on, the master's current rows are
									// loaded with primary keys so they can be looked up with
									// Rows.Find.
									this.LoadMaster_Log(masterMidx);
									this.LoadDetail_Log(masterMidx);
								}
								if(detRows.Length != 0)
								{
									foreach(DataRow dataRow in detRows)
									{
										progressDialog.Increase();
										// A failed validity check or a failed DeleteRow stops the
										// run at once. Detail rows already deleted for earlier
										// masters stay deleted, and the log file is kept.
										if(!this.m_dbDet.IsValidDelete(masterMidx.ToString(), dataRow["seq"].ToString()))
										{
											progressDialog.Close();
											return;
										}
										if(GVar.ConfigDB.AddonMarsaYn)
										{
											this.m_dtTableMst_Log.Rows.Find(masterMidx.ToString());
											this.m_dtTableDet_Log.Rows.Find(new object[]
											{
												masterMidx.ToString(),
												dataRow["seq"].ToString()
											});
										}
										if(!this.m_dbDet.DeleteRow(masterMidx.ToString(), dataRow["seq"].ToString(), true))
										{
											progressDialog.Close();
											return;
										}
									}
									// Runs only after all of that master's listed details were
									// removed, so emptiness is judged after the deletions.
									this.m_dbMst.DeleteEmptyMaster(masterMidx);
								}
							}
						}
					}
					progressDialog.Close();
					// Deleting the log keeps the same import from being undone twice. Any file
					// error is swallowed, and the list entry is removed only when the file
					// existed.
					try
					{
						if(File.Exists(logFilePath))
						{
							File.Delete(logFilePath);
							this.lstList.Items.RemoveAt(this.lstList.SelectedIndex);
						}
					}
					catch
					{
					}
					// The reported count is the number of masters gathered from the log, not the
					// number of detail rows deleted.
					int count = this.m_dtTableMst.Rows.Count;
					MsgBox.ShowInformation(count.ToString() + Properties.Resources.Str04732, GMod.GetApplicationProductName());
				}
			}
		}

		private bool LoadMaster()
		{
			this.MasterIndex = 0;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("select s.*");
			stringBuilder.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
			// The inner joins on employees keep only rows whose creator and updater codes exist
			// there.
			stringBuilder.AppendFormat(" from {0} AS s", this.MST_TABLE_NAME);
			stringBuilder.Append(" inner join employees AS e1 on s.data_updater=e1.code");
			stringBuilder.Append(" inner join employees AS e2 on s.data_creator=e2.code");
			stringBuilder.AppendFormat(" where s.midx={0}", this.MasterIndex);
			string selectQuery = stringBuilder.ToString();
			if(this.m_dtTableMst != null)
			{
				this.m_dtRowMst = null;
				// The previous master table is disposed before being replaced; LoadDetail only
				// drops its reference.
				this.m_dtTableMst.Dispose();
			}
			this.m_dtTableMst = GVar.Db.GetDataTable(selectQuery, true, false);
			return true;
		}

		private bool LoadDetail()
		{
			this.MasterIndex = 0;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("select s.*, 0 AS special_price_yn ");
			stringBuilder.AppendFormat(" from {0} AS s", this.DET_TABLE_NAME);
			stringBuilder.AppendFormat(" where s.midx={0}", this.MasterIndex);
			string selectQuery = stringBuilder.ToString();
			if(this.m_dtTableDet != null)
			{
				this.m_dtTableDet = null;
			}
			this.m_dtTableDet = GVar.Db.GetDataTable(selectQuery, true, false);
			return true;
		}

		/// <summary>
		/// Loads the current master row for one midx and sets a primary key on the master key
		/// field, which DataRowCollection.Find requires.
		/// </summary>
		private bool LoadMaster_Log(int _iMidx)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("select s.*");
			stringBuilder.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
			stringBuilder.AppendFormat(" from {0} AS s", this.MST_TABLE_NAME);
			stringBuilder.Append(" inner join employees AS e1 on s.data_updater=e1.code");
			stringBuilder.Append(" inner join employees AS e2 on s.data_creator=e2.code");
			stringBuilder.AppendFormat(" where s.midx={0}", _iMidx);
			string selectQuery = stringBuilder.ToString();
			if(this.m_dtTableMst_Log != null)
			{
				this.m_dtTableMst_Log = null;
			}
			this.m_dtTableMst_Log = GVar.Db.GetDataTable(selectQuery, true, false);
			GVar.Db.CreateTablePrimaryKey(this.m_dtTableMst_Log, new string[]
			{
				this.m_dbMst.KeyField
			});
			return true;
		}

		/// <summary>
		/// Same as LoadMaster_Log for the detail rows of one master, keyed on both key fields so
		/// Find takes a midx and seq pair.
		/// </summary>
		private bool LoadDetail_Log(int _iMidx)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("select s.*, 0 AS special_price_yn ");
			stringBuilder.AppendFormat(" from {0} AS s", this.DET_TABLE_NAME);
			stringBuilder.AppendFormat(" where s.midx={0}", _iMidx);
			string selectQuery = stringBuilder.ToString();
			if(this.m_dtTableDet_Log != null)
			{
				this.m_dtTableDet_Log = null;
			}
			this.m_dtTableDet_Log = GVar.Db.GetDataTable(selectQuery, true, false);
			GVar.Db.CreateTablePrimaryKey(this.m_dtTableDet_Log, new string[]
			{
				this.m_dbDet.KeyField,
				this.m_dbDet.KeyField2
			});
			return true;
		}

		private MjLib.IConfigManager m_cfgForm;

		private MjLib.IConfigManager m_cfgGrid;

		private readonly string MST_TABLE_NAME;

		private readonly string DET_TABLE_NAME;

		private BizMode m_bizMode;

		private DbObject.SaleOrderMstTable m_dbMst;

		private DbObject.SaleOrderDetTable m_dbDet;

		private DataTable m_dtTableMst;

		private DataTable m_dtTableDet;

		private DataRow m_dtRowMst;

		private DataRow m_dtRowDet;

		/// <summary>
		/// Public switch set by the caller: true lists PDA rollback .dat files for selection
		/// instead of deleting import rows.
		/// </summary>
		public bool m_bPDARollback;

		/// <summary>
		/// Folder of the currently listed files, set by FillList or FillListPDA.
		/// </summary>
		private string sPath = string.Empty;

		/// <summary>
		/// One entry per parsed log line; the value is the concatenated midx+seq string.
		/// </summary>
		private Dictionary<OrderImportCancelWindow.readTextClass, string> dic = new Dictionary<OrderImportCancelWindow.readTextClass, string>();

		/// <summary>
		/// Distinct master indexes from the log, keyed by their string form.
		/// </summary>
		private Dictionary<string, int> masterKey = new Dictionary<string, int>();

		/// <summary>
		/// Empty until a PDA rollback file is chosen; holds its full path afterwards.
		/// </summary>
		public string m_sLollbakFilename = string.Empty;

		private bool m_bMarsaYn;

		private DataTable m_dtTableMst_Log;

		private DataTable m_dtTableDet_Log;

		/// <summary>
		/// One parsed log line: master index, detail sequence, concatenated key and the logged time
		/// text.
		/// </summary>
		private class readTextClass
		{
			public int midx;

			public int seq;

			public string key = string.Empty;

			public string logtime = string.Empty;
		}
	}
}
