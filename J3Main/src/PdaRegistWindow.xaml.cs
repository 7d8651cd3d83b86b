/*
 * Registers handheld devices reached over a RAPI connection against a licensed count, keeping one
 * row per device ID in pda_regist and adding a pda_regist_history row for each registration or
 * release. On load, the window finds the device's program folder, counts active rows (reg_status =
 * 1) to enable or disable the register button, and lists the active rows in the grid. The device
 * ID comes from running a helper executable on the device, waiting for it to write DeviceID.txt,
 * and copying that file into the application folder. mDeviePath must be set by GetDevicePath
 * before PdaIDRef or the download can build device paths.
 */
using System.Windows;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;

using FluentFTP;
using Microsoft.Win32;
using System;
using System.Net;
using System.Net.Mail;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Xml.Linq;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using OpenNETCF.Desktop.Communication;

namespace J3Main
{
    /// <summary>
    /// PdaRegistWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PdaRegistWindow : Window
    {
        #region 포메이션 정의

		/// <summary>
		/// Per-window user settings loaded in the constructor; m_cfgGrid is looked up by this
		/// config's ID, so this one must be loaded first.
		/// </summary>
		IConfigManager		m_cfgForm;
        IConfigManager m_cfgGrid;
		/// <summary>
		/// Connection supplied by the caller; every device file check, copy and process start goes
		/// through it.
		/// </summary>
		RAPI 				m_rapi;
        
		/// <summary>
		/// Folder of the running program; DeviceID.txt is copied here from the device and read
		/// back.
		/// </summary>
		string appPath = System.Windows.Forms.Application.StartupPath;	// 배포 프로그램 경로
        /// <summary>
        /// Device folder chosen by GetDevicePath; it stays empty when no candidate exists, and
        /// device paths then become "\CreateDeviceID.exe" and "\DeviceID.txt".
        /// </summary>
        string mDeviePath = string.Empty;
        /// <summary>
        /// Set together from the selected grid row by dataGrid1_SelectedItemChanged and used by
        /// btnCancel_Click; they stay empty until a row is chosen.
        /// </summary>
        string selectDeviceID = string.Empty;
		string selectregisterCount = string.Empty;
        string selectremainCount = string.Empty;

		bool pdaIDCheckOK;

        /// <summary>
        /// Maximum registrations per device ID; also used in the grid query to compute remainCount.
        /// </summary>
        int pdaRegistLimitCount = 10;
        /// <summary>
        /// Licensed device count, reloaded from GVar.License in InitControls and again in
        /// PdaAddProcess.
        /// </summary>
        int PdaLicenseNum;

        #endregion

        public PdaRegistWindow(RAPI _rapi)
        {
            InitializeComponent();

            // Loaded here because Window_Loaded passes m_cfgForm to the common loader.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_rapi = _rapi;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false from the common loader or from InitControls closes the window straight away.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Stores the grid's column layout so the next opening restores it.
            dataGrid1.MjSaveLayout();
        }
        /// <summary>
        /// The license count is read first, then the device folder is found, then the active count
        /// decides the button: with 3 licenses and 3 active rows, 3 &lt;= 3 disables registering.
        /// The shown code always returns true.
        /// </summary>
        private bool InitControls()
        {
            PdaLicenseNum = GVar.License.PdaLicenseNum;

            lblsendCount.Content = "PDA 구매수: " + PdaLicenseNum.ToString();
            
			// The return value is not used; the call matters for setting mDeviePath.
			GetDevicePath();

			if (PdaLicenseNum <= GetPdaRegistCnt())
			{
				btnRegist.IsEnabled = false;
			}
			else
			{
				btnRegist.IsEnabled = true;
			}

            InitSpread();
            Refresh_DataGrid();

            return true;
        }
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// Checks license room, a non-empty ID and name and the user's confirmation, then either
        /// reactivates an existing row or inserts a new one, and always adds a status-1 history
        /// row. Returns true only after the writes.
        /// </summary>
        public bool PdaAddProcess()
        {
			#region
            PdaLicenseNum = GVar.License.PdaLicenseNum;
            
			// Counts active rows from the database now, so registrations made since the window
			// opened are included.
			if (PdaLicenseNum <= GetPdaRegistCnt())
			{
				MessageBox.Show("PDA 구매수 확인바랍니다.");
				return false;
			}
			else
			{
				if (txtPdaDeviceID.Text.Length == 0)
				{
					MessageBox.Show("PDA 장치ID가 없습니다.");
					return false;
				}
				if (txtPdaName.Text.Length == 0)
				{
					MessageBox.Show("PDA 관리명을 입력해야 합니다.");
					return false;
				}
				if (System.Windows.Forms.MessageBox.Show("장치를 등록하시겠습니까?", "장치 등록", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
				{
					return false;
				}

				StringBuilder sql = new StringBuilder();
				sql.AppendLine(" SELECT reg_count , reg_status  FROM pda_regist");
				// SqlText doubles quotes and backslashes before the ID is placed inside the quoted
				// literal.
				sql.AppendLine(" WHERE device_id = '" + SqlText(txtPdaDeviceID.Text) + "'");

				DataTable dt = GVar.Db.GetDataTable(sql.ToString(), true);

				if (dt.Rows.Count > 0)
				{
					// reg_count is taken from the first active row only; when every row for the
					// device is inactive, regCount stays 0.
					DataRow[] dr = dt.Select(" reg_status = 1 ");
					int regCount = 0;
					if (dr.Length != 0)
					{
						// The direct (int) cast needs the column to come back boxed as a 32-bit
						// integer; any other numeric type throws InvalidCastException.
						regCount = (int)dr[0]["reg_count"];
					}
					// An active row with a positive count means the device is in use, so nothing
					// is written.
					if (dr.Length != 0 && regCount > 0)
					{
						
						MessageBox.Show("현재 사용중인 장비입니다.");
						return false;
					}

					if (MsgBox.ShowYesNo(this, "등록된 이력이 있는 장비입니다.\n다시 등록 하시겠습니까?", "장치 등록") == MessageBoxResult.No)
					{
						return false;
					}

					if (regCount >= pdaRegistLimitCount)
					{
						MessageBox.Show("해당 장비는 등록횟수가 " + pdaRegistLimitCount.ToString() + "회를 초과하여 재등록이 불가능합니다.");
						return false;
					}

					sql.Remove(0, sql.Length);
					// Reactivation also increments reg_count, e.g. 2 becomes 3, and the grid's
					// remainCount drops from 8 to 7.
					sql.AppendLine(" UPDATE pda_regist as a SET ");
					sql.AppendLine("  a.reg_status = 1 ");
					sql.AppendLine("  ,a.reg_count = a.reg_count + 1");
					sql.AppendLine("  ,a.reg_name = '" + SqlText(txtPdaName.Text) + "'");
					sql.AppendLine(" , a.data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'");
					sql.AppendLine("  ,a.data_updater = " + GVar.LoginUser.UserCode.ToString());
					sql.AppendLine("  WHERE a.device_id =  '" + SqlText(txtPdaDeviceID.Text) + "'");

					GVar.Db.ExecuteNonQuery(sql.ToString());

				}
				else
				{
					sql.Remove(0, sql.Length);
					sql.AppendLine(" INSERT INTO pda_regist ");
					sql.AppendLine("  (device_id, reg_name, data_created, data_creator )  VALUES ( ");
					sql.AppendLine("'" + SqlText(txtPdaDeviceID.Text) + "', ");
					sql.AppendLine("'" + SqlText(txtPdaName.Text) + "',");
					sql.AppendLine("'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',");
					sql.AppendLine(GVar.LoginUser.UserCode.ToString() + " )");

					GVar.Db.ExecuteNonQuery(sql.ToString());

				}
				//이력저장
				sql.Remove(0, sql.Length);
				// Status 1 is logged whichever branch wrote the pda_regist row.
				sql.AppendLine(" INSERT INTO pda_regist_history ");
				sql.AppendLine(" (device_id, reg_status, data_created, data_creator) VALUES ( ");
				sql.AppendLine("'" + SqlText(txtPdaDeviceID.Text) + "', ");
				sql.AppendLine("1, ");
				sql.AppendLine("'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',");
				sql.AppendLine(GVar.LoginUser.UserCode.ToString() + " )");

				GVar.Db.ExecuteNonQuery(sql.ToString());

				Refresh_DataGrid();
				
				// Recounting also refreshes lblregistCount, and the button is disabled once active
				// rows reach the licensed count.
				if (PdaLicenseNum <= GetPdaRegistCnt())
				{
					btnRegist.IsEnabled = false;
				}
				else
				{
					btnRegist.IsEnabled = true;
				}

				return true;
			}
			#endregion
        }
        /// <summary>
        /// Reads the ID from the connected device itself and makes sure it has an active row,
        /// reactivating or inserting when licenses allow. Returns true when it is already active or
        /// after the write; returns false when the active count is over the licensed number, when
        /// no ID can be read, when the user declines, when no license is free or when the
        /// registration limit is reached.
        /// </summary>
        public bool CheckDeviceRegist(bool currenForm)
		{
			#region 
			StringBuilder sql = new StringBuilder();

            int count = 0;

            count = GetSQLCount("pda_regist", "reg_status = 1");

            if (GVar.License.PdaLicenseNum < count)
            {
                return false;
            }

			// Removes any earlier local copy before PdaIDRef copies a fresh one.
			if (File.Exists(appPath + "\\DeviceID.txt"))
			{
				File.Delete(appPath + "\\DeviceID.txt");
			}

			string deviceID = string.Empty;

			if (PdaIDRef())
			{
				deviceID = File.ReadAllText(appPath + "\\DeviceID.txt");
			}
			else
			{
				MessageBox.Show("장치ID를 알 수 없습니다.\nPDA와 PC간 연결상태를 확인하세요.");
				return false;
			}

			txtPdaDeviceID.Text = deviceID;

			if (deviceID.Length == 0)
			{
				MessageBox.Show("장치ID를 알 수 없습니다.\nPDA와 PC간 연결상태를 확인하세요.");
				return false;
			}

            // A device that is already active returns true without writing.
            count = GetSQLCount("pda_regist", "device_id = '" + SqlText(deviceID) + "' AND reg_status = 1");
            if (count > 0)
            {
                return true;
            }

            // 상단의 동일한 디바이스ID의 확인이 없는 경우 구매수 정보 확인, 현재 구매수가 부족한 경우 재등록 불가
            count = GetSQLCount("pda_regist", "reg_status = 1");
            // Uses <= where the first check used <: with 5 licenses and 5 active rows the first
            // check passes, but a further activation is refused here.
            if (GVar.License.PdaLicenseNum <= count)
            {
				MsgBox.ShowInformation(this, "PDA 구매수가 부족하여 재등록이 불가능합니다.", GMod.GetApplicationProductName());
                return false;
            }

            count = GetSQLCount("pda_regist", "device_id = '" + SqlText(deviceID) + "'");
            if (count > 0)
            {
				if (MsgBox.ShowYesNo(this, "등록된 이력이 있는 장비입니다.\n다시 등록 하시겠습니까?", "장치 등록") == MessageBoxResult.No)
				{
					return false;
				}
				
				int regCount = 0;

                DataTable dt = GVar.Db.GetDataTable(" SELECT reg_count FROM pda_regist WHERE device_id = '" + SqlText(deviceID) + "'", true);
                if (dt.Rows.Count > 0)
                {
                    // Parsing the string form accepts any numeric column type, unlike the cast in
                    // PdaAddProcess.
                    regCount = int.Parse(dt.Rows[0]["reg_count"].ToString());
                }

                if (regCount >= pdaRegistLimitCount)
                {
                    MsgBox.ShowInformation(this, "해당 장비는 등록횟수가 " + pdaRegistLimitCount.ToString() + "회를 초과하여 재등록이 불가능합니다.", GMod.GetApplicationProductName());
                    return false;
                }

				// This reactivation leaves reg_count unchanged, whereas PdaAddProcess increments
				// it.
				sql.Remove(0, sql.Length);
				sql.AppendLine(" UPDATE pda_regist as a SET ");
				sql.AppendLine("  a.reg_status = 1 ");
				sql.AppendLine(" , a.reg_name = '" + SqlText(txtPdaName.Text) + "'");
				sql.AppendLine(" , a.data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'");
				sql.AppendLine(" , a.data_updater = " + GVar.LoginUser.UserCode.ToString());
				sql.AppendLine(" WHERE a.device_id = '" + SqlText(deviceID) + "'");
			}
			else
			{
                MsgBox.ShowInformation(this, "연결된 장비가 등록되어 있지 않습니다.\n장비 등록을 진행합니다.", GMod.GetApplicationProductName());

				sql.Remove(0, sql.Length);
				sql.AppendLine(" INSERT INTO pda_regist ");
                sql.AppendLine("  (device_id, reg_name, data_created, data_creator )  VALUES ( ");
                sql.AppendLine("'" + SqlText(deviceID) + "', ");
                sql.AppendLine("'" + SqlText(txtPdaName.Text) + "',");
                sql.AppendLine("'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',");
                sql.AppendLine(GVar.LoginUser.UserCode.ToString() + " )");
			}

            // When no row is affected, the message is shown but the method goes on to write
            // history and returns true.
            if (GVar.Db.ExecuteNonQuery(sql.ToString()) == 0)
            {
                MsgBox.ShowInformation(this, "장비 등록을 실패하였습니다", GMod.GetApplicationProductName());
            }

			bool p = true;

			sql.Remove(0, sql.Length);
			sql.AppendLine(" INSERT INTO pda_regist_history ");
			sql.AppendLine(" (device_id, reg_status, data_created, data_creator) VALUES ( ");
			// txtPdaDeviceID.Text was set to deviceID above, so the history row names the same
			// device.
			sql.AppendLine("'" + SqlText(txtPdaDeviceID.Text) + "', ");
			sql.AppendLine("1, ");
			sql.AppendLine("'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',");
			sql.AppendLine(GVar.LoginUser.UserCode.ToString() + " )");

			GVar.Db.ExecuteNonQuery(sql.ToString());

			return p;
			#endregion
		}

        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only after a successful registration; refusals leave it open.
            if (PdaAddProcess())
            {
                MessageBox.Show("등록 처리가 완료 되었습니다.");
                Close();
            }
        }
        /// <summary>
        /// Releases the selected device by setting reg_status to 0 and adding a status-0 history
        /// row; reg_count is kept, so the per-device limit still counts earlier registrations.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // 삭제 할 항목 선택 체크
            if (selectDeviceID.Length == 0)
            {
                MsgBox.ShowInformation(this, "삭제할 자료를 선택하세요.", GMod.GetApplicationProductName());
                return;
            }

            if (System.Windows.Forms.MessageBox.Show("동일한 기기로 최대 " + pdaRegistLimitCount.ToString() + "회까지 등록이 가능합니다.\n해당 PDA의 등록을 해제하시겠습니까?\n잔여등록횟수: " + selectremainCount.ToString(), "등록 해제", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
				return;
            }

			// At the limit, e.g. reg_count 10 with remainCount 0, a second confirmation warns that
			// the device cannot be registered again.
			if (Convert.ToInt16(selectregisterCount) == pdaRegistLimitCount)
			{
                if (System.Windows.Forms.MessageBox.Show("장치등록 해제시 더 이상 등록이 불가능합니다..\n계속 진행하시겠습니까?", "등록 해제", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {
					return;
				}
			}
            
			StringBuilder sql = new StringBuilder();

			sql.AppendLine(" UPDATE pda_regist SET reg_status = 0 ");
			sql.AppendLine(" , data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'");
			sql.AppendLine(" , data_updater = " + GVar.LoginUser.UserCode.ToString());
			sql.AppendLine(" WHERE device_id = '" + SqlText(selectDeviceID) + "'");

			GVar.Db.ExecuteNonQuery(sql.ToString());

            sql.Remove(0, sql.Length);
            sql.AppendLine(" INSERT INTO pda_regist_history ");
            sql.AppendLine(" (device_id, reg_status, data_created, data_creator) VALUES ( ");
            sql.AppendLine("'" + SqlText(selectDeviceID) + "', ");
            sql.AppendLine("0, ");
            sql.AppendLine("'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',");
            sql.AppendLine(GVar.LoginUser.UserCode.ToString() + " )");

            GVar.Db.ExecuteNonQuery(sql.ToString());

			Refresh_DataGrid();

			// Releasing frees a license slot, so the button can become enabled again.
			if (PdaLicenseNum <= GetPdaRegistCnt())
			{
				btnRegist.IsEnabled = false;
			}
			else
			{
				btnRegist.IsEnabled = true;
			}

			MsgBox.ShowInformation(this, "해제가 완료되었습니다.", GMod.GetApplicationProductName());

        }
        private void btnRef_Click(object sender, RoutedEventArgs e)
        {
			pdaIDCheckOK = PdaIDRef();
        }
        /// <summary>
        /// A null NewItem, such as a cleared selection, returns early and leaves the previous
        /// selection values in place.
        /// </summary>
        private void dataGrid1_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            DataRowView drv = e.NewItem as DataRowView;
            if (drv == null)
            {
                return;
            }

            selectDeviceID = drv["device_id"].ToString();
            selectregisterCount = drv["reg_count"].ToString();
            selectremainCount = drv["remainCount"].ToString();
        }

        /// <summary>
        /// Tries the candidate folders in order and keeps the first that exists on the device. When
        /// the device is not connected or an exception occurs, it returns the current value of
        /// mDeviePath, which is empty the first time.
        /// </summary>
        public string GetDevicePath()
        {
            #region NEW
            try
            {
                String[] pathCollection = new String[] { @"\Program Files\MJPDAL3", @"프로그램 파일\MJPDAL3", @"\My Storage\Program Files\MJPDAL3", @"\Flash Disk\MJPDAL3" };

                if (!m_rapi.Connected)
                {
                    return mDeviePath;
                }

                foreach (var path in pathCollection)
                {
                    if (m_rapi.DeviceFileExists(path))
                    {
                        mDeviePath = path;
                        break;
                    }
                }

                if (mDeviePath == string.Empty)
                    MsgBox.ShowInformation(this, "PDA의 Program Files경로를 알수 없습니다.", GMod.GetApplicationProductName());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "GetDevicePath 오류");
            }
            #endregion

            return mDeviePath;

        }

        /// <summary>
        /// Besides returning the active count, it updates lblregistCount; the callers compare the
        /// result with PdaLicenseNum to set the button.
        /// </summary>
        public int GetPdaRegistCnt()
        {
            int count = GetSQLCount("pda_regist", "reg_status = 1");
            lblregistCount.Content = "PDA 등록수: " + count.ToString();
            return count;
        }

        #region 함수 부분

        /// <summary>
        /// The table name and condition are inserted as given, so callers pass SqlText-escaped
        /// values inside the condition; with no result row it returns 0.
        /// </summary>
        private int GetSQLCount(string tblName, string where)
        {
            int ret = 0;

            StringBuilder sql = new StringBuilder();

            sql.AppendLine(" SELECT COUNT(*) FROM " + tblName);
            sql.AppendLine(" WHERE " + where);

            DataTable dt = GVar.Db.GetDataTable(sql.ToString(), true);
            if (dt.Rows.Count > 0)
            {
                ret = int.Parse(dt.Rows[0][0].ToString());
            }

            return ret;
        }

        private void Refresh_DataGrid()
        {
            StringBuilder sql = new StringBuilder();

            // remainCount is computed in SQL: with a limit of 10, reg_count 3 shows 7.
            sql.AppendLine(" SELECT device_id, reg_count, reg_name, " + pdaRegistLimitCount.ToString() + " - reg_count AS remainCount ");
            sql.AppendLine(" FROM pda_regist ");
            sql.AppendLine(" WHERE reg_status = 1");

            DataTable dt = GVar.Db.GetDataTable(sql.ToString(), true);

            // Only active rows are listed, so releasing always picks from registered devices.
            dataGrid1.ItemsSource = dt;
        }

        /// <summary>
        /// Null becomes empty; otherwise backslashes and single quotes are doubled, so "a'b\c"
        /// becomes "a''b\\c".
        /// </summary>
        private string SqlText(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// Starts the helper on the device after downloading it if it is missing. It then checks
        /// for DeviceID.txt up to ten times, sleeping 500 ms after each check, which gives about 5
        /// s. A found file is copied to appPath, read, and placed in txtPdaDeviceID; a timeout or
        /// an exception returns false.
        /// </summary>
        public bool PdaIDRef()
        {
            lblProcess.Content = " > 진행상태 : 장치 ID 구하는중...";

            try
            {
                if (!m_rapi.DeviceFileExists(mDeviePath + "\\CreateDeviceID.exe"))
                {
                    DownloadCreateDeviceID(m_rapi);
                    // Gives the copied executable a fixed 2 s before it is started.
                    Thread.Sleep(2000); // 다운로드 후 생성시간 대기
                }

                m_rapi.CreateProcess(mDeviePath + "\\CreateDeviceID.exe");

                bool fileExistOK = false;
                for (int i = 0; i < 10; i++)
                {
                    if (fileExistOK)
                        break;

                    if (m_rapi.DeviceFileExists(mDeviePath + "\\DeviceID.txt"))
                    {
                        fileExistOK = true;
                    }
                    Thread.Sleep(500);
                }

                if (fileExistOK)
                {
                    // Overwrites any local copy, so CheckDeviceRegist always reads the file from
                    // this run.
                    m_rapi.CopyFileFromDevice(appPath + "\\DeviceID.txt", mDeviePath + "\\DeviceID.txt", true);

                    string deviceID = File.ReadAllText(appPath + "\\DeviceID.txt");

                    txtPdaDeviceID.Text = deviceID;
                }
                else
                {
                    MessageBox.Show("장치ID를 구해올 수 없습니다.(TimeOut)");
                    return false;
                }

                lblWorkPath.Content = " > 작업경로:" + mDeviePath;
                lblProcess.Content = " > 진행상태 : ";
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("장치ID를 구해올 수 없습니다.(TimeOut)" + ex.Message);
                lblProcess.Content = " > 진행상태 : ";
                return false;
            }
        }

        /// <summary>
        /// 다운로드 및 장치 경로에 Atap파일 업로드
        /// </summary>
        private bool DownloadCreateDeviceID(RAPI rapi)
        {
            bool ret = false;

            // 파일 다운로드
            try
            {
                WebClient wc = new WebClient();
                wc.DownloadFile("https://downloads.example/download/pda/CreateDeviceID.exe", "CreateDeviceID.exe");

                m_rapi.CopyFileToDevice(Environment.CurrentDirectory + "\\CreateDeviceID.exe", mDeviePath + "\\CreateDeviceID.exe");

                ret = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return ret;
        }
    }
}
