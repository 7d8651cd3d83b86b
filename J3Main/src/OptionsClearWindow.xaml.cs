/*
 * Resets the logged-in user's saved options and grid layouts, and restores both config tables from
 * an XML backup. Clearing first writes the whole user_config and user_grid_config tables to a
 * timestamped XML file under DBS\USER_CONFIG. It then deletes the current user's rows from each
 * ticked table and force-closes the owning MainWindow so the change applies on restart. Restoring
 * reads a chosen backup file and replaces each table's entire contents. The bRecover flag carries
 * that state to btnClose_Click, which then also closes the main window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;
using System.IO;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// optionsclearwindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OptionsClearWindow : Window
    {
        /// <summary>
        /// Per-window configuration passed to the shared load and closing helpers.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Set only after a restore. It makes Close also shut the owning main window, since
        /// restored settings need a restart.
        /// </summary>
        private bool bRecover = false;
        /// <summary>
        /// Resolved against the working directory when the window is constructed. Both the backup
        /// writer and the file picker use this folder.
        /// </summary>
        private String sPath_userconfig = Directory.GetCurrentDirectory() + "\\DBS\\USER_CONFIG";

        public OptionsClearWindow()
        {
            InitializeComponent();

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);    
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If either the shared setup or InitControls fails, the window closes immediately.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            if (!this.InitControls()){
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private bool InitControls()
        {
            return true;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Plain F2, with no modifier, acts as a click on the clear button.
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnClear);
                e.Handled = true;
            }
        }

        private void ClearOptions()
        {
            // 초기화 할 옵션값을 선택하지 않았다면..
            if (this.chkUserConfig.IsChecked == false && this.chkGridConfig.IsChecked == false)
            {
                MsgBox.ShowError(J3Main.Properties.Resources.Str04591); // 초기화 할 옵션값을 선택하세요.
                return;
            }

            string sMsg = J3Main.Properties.Resources.Str04595 + "\n\n" // 선택된 개인옵션정보를 초기화 하시겠습니까?
                        + J3Main.Properties.Resources.Str04593 + "\n\n" // 옵션 초기화는 작업에 영향을 주므로 필요시 백업을 하여 주시기 바랍니다.
                        + J3Main.Properties.Resources.Str04592;         // 재부팅 하셔야 적용됩니다.

            if (MsgBox.ShowYesNo(this, sMsg, J3Main.Properties.Resources.Str00816) == System.Windows.MessageBoxResult.No)
            {
                return;
            }                 

            this.Cursor = System.Windows.Input.Cursors.Wait;

            // One step per table that can be cleared, so the bar reaches 2 only when both boxes
            // are ticked.
            int nMax = 2;
            UpdateProgressUtil.SetMaximum(this.m_totalProgressBar, nMax);
            UpdateProgressUtil.SetValue(this.m_totalProgressBar, 0);    

            // The backup runs before any delete and covers every user's rows. If it fails, it
            // returns an empty name and the deletes still proceed; only the file-name message is
            // skipped.
            string sXmlName = ConvertDataSetToXML();

            if (this.chkUserConfig.IsChecked == true)
            {               
                // Removes only the logged-in user's rows, keyed by user code.
                GVar.Db.ExecuteNonQuery("DELETE FROM user_config WHERE user_code = " + GVar.LoginUser.UserCode);

                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)this.m_totalProgressBar.Value + 1);
            }

            if (this.chkGridConfig.IsChecked == true)
            {
                GVar.Db.ExecuteNonQuery("DELETE FROM user_grid_config WHERE user_code = " + GVar.LoginUser.UserCode);

                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)this.m_totalProgressBar.Value + 1);
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // 백업 파일 저장 유무
            if (sXmlName != string.Empty)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04590 + sXmlName + J3Main.Properties.Resources.Str04594); // 설정 정보 백업 파일 (파일명) 저장 하였습니다.\n재부팅 하셔야 적용됩니다
            }

            // The owner must be a MainWindow, or the cast throws. It is flagged for forced exit,
            // runs its closing routine and is closed, followed by this window.
            UpdateProgressUtil.SetValue(this.m_totalProgressBar, 0);

            ((MainWindow)this.Owner).m_isForceExit = true;

            ((MainWindow)this.Owner).DoWindowClosing();
            ((MainWindow)this.Owner).Close();

            this.Close();
        }           

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {           
            ClearOptions();     
        }

        private void chkUserConfig_Click(object sender, RoutedEventArgs e)
        {
            // If the authority check fails, the tick is undone, so ClearOptions never sees a box
            // the user may not clear.
            if (!GVar.Auth.CheckAuth("OptionsWindow", "PC", DbObject.AuthorityType.DEL))
            {
                this.chkUserConfig.IsChecked = false;
                return;
            }
        }

        private void chkGridConfig_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth("OptionsWindow", "DB", DbObject.AuthorityType.DEL))
            {
                this.chkGridConfig.IsChecked = false;
                return;
            }
        }

        #region DataSet->XML

        private string ConvertDataSetToXML()
        {
            string sXmlName = string.Empty;

            try
            {
                if (!Directory.Exists(sPath_userconfig))
                {
                    System.IO.Directory.CreateDirectory(sPath_userconfig);
                }

                // The name is the DB user plus a minute-resolution timestamp. Two backups in the
                // same minute get the same name, and the earlier file is deleted and overwritten.
                sXmlName = sPath_userconfig + "\\" + GVar.Db.DbUser + "_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".xml";

                DataSet ds = new DataSet();

                DataTable dtUserConfig = GVar.Db.GetDataTable(" SELECT * FROM user_config");
                DataTable dtGridConfig = GVar.Db.GetDataTable(" SELECT * FROM user_grid_config");

                // Table order matters: btnRecover_Click restores Tables[0] into user_config and
                // Tables[1] into user_grid_config.
                ds.Tables.Add(dtUserConfig);
                ds.Tables.Add(dtGridConfig);

                ds.DataSetName = "userconfig";

                if (File.Exists(sXmlName))
                {
                    File.Delete(sXmlName);
                }
                // The schema is written with the data, so column types come back when the file is
                // read with ReadXml.
                ds.WriteXml(sXmlName, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                // Errors are reported to the user and turned into an empty name, which callers
                // treat as "no backup".
                GMod.ExceptionCommon(ex, _isShowMessageBox: true);
                return string.Empty;
            }

            return sXmlName;
        }
        #endregion

        private void btnRecover_Click(object sender, RoutedEventArgs e)
        {
            //XML 파일을 이용하여 설정정보를 복구 하시겠습니까?             
            //설정정보 복구는 기존의 설정정보를 무시하고, 완전히 새로운 정보로 대체되니 주의하시기 바랍니다.          
            string sMsg = J3Main.Properties.Resources.Str04612 + "\n\n" // XML 파일을 이용하여 설정정보를 복구 하시겠습니까?  
                        + J3Main.Properties.Resources.Str04614;         //설정정보 복구는 기존의 설정정보를 무시하고, 완전히 새로운 정보로 대체되니 주의하시기 바랍니다.

            if (MsgBox.ShowYesNo(this, sMsg, J3Main.Properties.Resources.Str04611) == System.Windows.MessageBoxResult.No) //설정정보 복구
            {
                return;
            }

            string sXmlName = SelectXML();
            if (sXmlName != string.Empty)
            {
                DataSet dsRecover = ReadXML(sXmlName);
                // Fewer than two tables means the file is not a usable backup, so nothing is
                // restored.
                if (dsRecover != null && dsRecover.Tables.Count > 1)
                {
                    // 테이블에 Config 정보 Recover
                    Recover(dsRecover.Tables[0], "user_config");
                    Recover(dsRecover.Tables[1], "user_grid_config");

                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04613); // 설정정보 복구를 완료하였습니다.\n재부팅 하셔야 적용됩니다
                    // The success message and the flag do not depend on the bool results of
                    // Recover.
                    bRecover = true;
                }
            }
        }

        #region Select XML
        private string SelectXML()//복구 할 xml 파일
        {
            Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();

            // The folder is created so the dialog can open in it even before any backup exists.
            if (!Directory.Exists(sPath_userconfig))
            {
                System.IO.Directory.CreateDirectory(sPath_userconfig);
            }

            openFileDlg.InitialDirectory = sPath_userconfig;
            openFileDlg.DefaultExt = ".xml";
            openFileDlg.Filter = "XML file|*.xml";

            Nullable<bool> result = openFileDlg.ShowDialog();
            // Cancel or a closed dialog gives an empty string, which the caller treats as nothing
            // chosen.
            if (result == false || result == null)
            {
                return string.Empty;
            }
            if (File.Exists(openFileDlg.FileName) == false)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04393); // 검색한 파일이 없습니다.
                return string.Empty;
            }
            return openFileDlg.FileName;
        }
        #endregion

        #region XML 읽기
        private DataSet ReadXML(string sXmlName)
        {
            DataSet ds = new DataSet();

            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            // The reader rejects DTDs and resolves no external resources while loading the file.
            settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            settings.XmlResolver = null;

            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(sXmlName, settings))
            {
                ds.ReadXml(reader);
            }

            return ds;
        }
        #endregion

        #region 백업 데이터로 테이블 복구
        /// <summary>
        /// Replaces the whole table, for all users, with the rows from readDT using one multi-row
        /// INSERT. Returns true only if the insert reports affected rows.
        /// </summary>
        private bool Recover(DataTable readDT, string sTableName)
        {
            Type[] typeArr = {  typeof(Int64),  typeof(int),   typeof(Int16),
                                typeof(SByte),  typeof(double),typeof(byte)
                                };

            Type strType = typeof(string);
            Type dateTimeType = typeof(DateTime);

            string sQuery = string.Empty;
            System.Text.StringBuilder insertPortion = new System.Text.StringBuilder();

            // The delete runs before the empty check, so an empty backup table leaves the live
            // table empty and returns false.
            GVar.Db.ExecuteNonQuery("DELETE FROM " + sTableName);

            if (readDT.Rows.Count == 0)
            {
                return false;
            }

            sQuery = " INSERT INTO " + sTableName + " (";

            //필드 리스트 만들기
            foreach (DataColumn dc in readDT.Columns)
            {
                // Each column name is back-quoted, with any embedded back-quote doubled.
                sQuery += "`" + dc.ColumnName.Replace("`", "``") + "`,";
            }

            // Drops the trailing comma. For columns a and b this gives " INSERT INTO t (`a`,`b` )
            // VALUES ".
            sQuery = sQuery.Substring(0, sQuery.Length - 1) + " ) VALUES ";
            
            foreach (DataRow dr in readDT.Rows)
            {
                foreach (DataColumn dc in readDT.Columns)
                {
                    // Integer, byte and double columns go through InsertAppendN, strings through
                    // InsertAppendA, and DateTime values are first converted by
                    // GMod.ConvertToDateTimeString.
                    if (typeArr.Contains(dc.DataType))
                    {
                        GVar.Db.InsertAppendN(insertPortion, dr[dc.ColumnName]);
                    }
                    else if (dc.DataType == strType)
                    {
                        GVar.Db.InsertAppendA(insertPortion, dr[dc.ColumnName]);
                    }
                    else if (dc.DataType == dateTimeType)
                    {
                        GVar.Db.InsertAppendA(insertPortion, GMod.ConvertToDateTimeString(dr[dc.ColumnName].ToString()));
                    }
                }

                // Each row becomes "(" + values + "),". The buffer is then emptied for the next
                // row, and the final trailing comma is removed after the loop, giving "(…),(…)".
                insertPortion.Append("),");
                sQuery += "(" + insertPortion.ToString();
                insertPortion.Remove(0, insertPortion.Length);
            }

            sQuery = sQuery.Substring(0, sQuery.Length - 1);

            if (GVar.Db.ExecuteNonQuery(sQuery) > 0)
            {
                return true;
            }

            return false;
        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Without a restore, only this window closes. After a restore, the user is told to
            // restart and the main window is force-closed as in ClearOptions.
            if (bRecover)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04592); // 재부팅 하셔야 적용됩니다.

                ((MainWindow)this.Owner).m_isForceExit = true;

                ((MainWindow)this.Owner).DoWindowClosing();
                ((MainWindow)this.Owner).Close();

                this.Close();
            }
            else
                this.Close();
        }
    }
}
