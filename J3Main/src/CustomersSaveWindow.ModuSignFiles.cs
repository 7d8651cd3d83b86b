/*
 * Shows and fetches e-signature document details for the document ID typed in txtMs_doc_id.
 * LoadMudoSignTable first clears the panel through MudoSignInit. It then reads a stored master row
 * and its participant detail rows from the local database into the text boxes and grid. The two
 * download buttons ask ModModuSign for document detail, take either the signed-file URL or the
 * audit-trail URL from its "Master" table, and hand that URL to the shell to open. Smaller
 * handlers toggle the currency-unit box, detect a changed document ID on a row, and open a web
 * link from the focused grid row.
 */
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    public partial class CustomersSaveWindow : Window
    {
        /// <summary>
        /// Refreshes the panel for the current document ID. MudoSignInit runs first, so a blank ID
        /// or a missing master row leaves everything cleared instead of still showing the previous
        /// document.
        /// </summary>
        private void LoadMudoSignTable()
        {
            MudoSignInit();

            string sSql = string.Empty;
            string sValue = string.Empty;

            sValue = txtMs_doc_id.Text.Trim();
            if (sValue == "")
            {
                return;
            }

            sSql = "SELECT";
            sSql += " a.*";
            sSql += " FROM modusign_list_m AS a";
            sSql += " WHERE";
            // Backslashes and single quotes are doubled so the ID stays inside the quoted literal;
            // for example, O'B becomes O''B.
            sSql += " a.doc_id = '" + sValue.Replace("\\", "\\\\").Replace("'", "''") + "'";

            m_dtTable_ModuSign_m = GVar.Db.GetDataTable(sSql, true, false);
            if (m_dtTable_ModuSign_m != null && m_dtTable_ModuSign_m.Rows.Count > 0)
            {
                // Only the first matching master row is shown, even if several rows share the
                // doc_id.
                DataRow drow = m_dtTable_ModuSign_m.Rows[0];
                txtReq_name.Text = drow["req_name"].ToString();
                txtReq_email.Text = drow["req_email"].ToString();
                txtCreated_dttime.Text = drow["created_dttime"].ToString();
                txtUpdated_dttime.Text = drow["updated_dttime"].ToString();
                txtStarted_dttime.Text = drow["started_dttime"].ToString();
                // abort_status is shown after conversion by GMod.ModuSignChangeCodeName, not as
                // the raw stored code.
                txtAbort_status.Text = GMod.ModuSignChangeCodeName(drow["abort_status"].ToString());
                txtAbort_msg.Text = drow["abort_msg"].ToString();
                txtAbort_dttime.Text = drow["abort_dttime"].ToString();
                txtAbort_name_id.Text = drow["abort_name_id"].ToString();

                sSql = "SELECT";
                sSql += " a.seq,";
                sSql += " a.part_id,";
                // The SQL turns the participant type codes SIGNER and VIEWER into display labels;
                // any other value or NULL shows as empty.
                sSql += " CASE WHEN IFNULL(a.part_type, '') = 'SIGNER' then '서명자'";
                sSql += " WHEN IFNULL(a.part_type,'') = 'VIEWER' then '열람자'";
                sSql += " ELSE '' END";
                sSql += " AS part_type,";
                sSql += " a.part_name,";
                sSql += " a.sign_method_type,";
                sSql += " a.sign_method_value,";
                sSql += " a.signed_dttime,";
                sSql += " a.sign_valid,";
                sSql += " a.valid_dttime";
                sSql += " FROM modusign_list_d AS a";
                sSql += " WHERE";
                // midx from the master row links the detail rows. It is inserted unquoted, so it
                // acts as a numeric key.
                sSql += " a.midx = " + drow["midx"].ToString();
                sSql += " ORDER BY a.seq";

                m_dtTable_ModuSign_d = GVar.Db.GetDataTable(sSql, true, false);
                // seq is made the primary key of the detail table before the table is bound to the
                // grid.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_ModuSign_d, new string[] { "seq" });

                this.dataGrid_ModuSign.ItemsSource = this.m_dtTable_ModuSign_d;
            }

        }

        /// <summary>
        /// Resets both tables, the grid source and all nine header text boxes to empty.
        /// </summary>
        private void MudoSignInit()
        {
            m_dtTable_ModuSign_m = null;
            m_dtTable_ModuSign_d = null;
            this.dataGrid_ModuSign.ItemsSource = null;

            txtReq_name.Text = "";
            txtReq_email.Text = "";
            txtCreated_dttime.Text = "";
            txtUpdated_dttime.Text = "";
            txtStarted_dttime.Text = "";
            txtAbort_status.Text = "";
            txtAbort_msg.Text = "";
            txtAbort_dttime.Text = "";
            txtAbort_name_id.Text = "";
        }

        /// <summary>
        /// Opens the signed document, since type 0 selects file_url. The wait cursor covers the
        /// remote lookup.
        /// </summary>
        private void btnFileDown_Click(object sender, RoutedEventArgs e)
        {
            string sModoSignFileName = string.Empty;
            this.Cursor = Cursors.Wait;
            sModoSignFileName = GetModoSignFileName(0);
            this.Cursor = Cursors.Arrow;

            if (sModoSignFileName != "")
            {
                ViewModoSignFile(sModoSignFileName);
            }
            else
            {
                System.Windows.MessageBox.Show("잘못된 문서ID거나, 관련문서가 없습니다.", "확인");
            }
        }


        /// <summary>
        /// Works like the file download, but type 1 selects trail_url, the audit-trail document.
        /// </summary>
        private void btnAuditDown_Click(object sender, RoutedEventArgs e)
        {
            string sModoSignAuditFileName = string.Empty;

            this.Cursor = Cursors.Wait;
            sModoSignAuditFileName = GetModoSignFileName(1);
            this.Cursor = Cursors.Arrow;

            if (sModoSignAuditFileName != "")
            {
                ViewModoSignFile(sModoSignAuditFileName);
            }
            else
            {
                System.Windows.MessageBox.Show("잘못된 문서ID거나, 관련문서가 없습니다.", "확인");
            }
        }

        /// <summary>
        /// With UseShellExecute set to true, the OS opens the URL or path with its default handler
        /// rather than starting it as an executable.
        /// </summary>
        private void ViewModoSignFile(string _sFileName)
        {
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = _sFileName;
            info.UseShellExecute = true;
            Process.Start(info);
        }

        /// <summary>
        /// 모두싸인파일 받아오기
        /// </summary>
        private string GetModoSignFileName(int _iType)
        {
            string sJsonString = string.Empty;
            string sMudoSignFileName = string.Empty;
            string sFileName = string.Empty;
            // SelectedValue is cast straight to int, so a workplace must be selected before this
            // runs.
            int iOcode = (int)cmbOcode.SelectedValue;
            string filePath = string.Empty;

            ModModuSign _modusign = ModModuSign.Instance;

            // API KEY 존재여부 확인
            if (!_modusign.CheckApiYn(GVar.Db))
            {
                System.Windows.MessageBox.Show("모두싸인 API-KEY가 등록되지 않았습니다.\n\n환경설정 [일반>1-10.모두싸인설정]에 API-KEY를 등록하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return filePath;
            }

            if (!_modusign.RequestModuSign(GVar.Db, iOcode))
            {
                System.Windows.MessageBox.Show("해당 사업장에 등록된 모두싸인 API-KEY가 없습니다. \n\n환경설정 [일반>1-10.모두싸인설정]에서 API-KEY를 등록해 주세요.", J3Main.Properties.Resources.Str01055);
                return filePath;
            }

            sFileName = txtMs_doc_id.Text.Trim();
            if (sFileName == "")
            {
                System.Windows.MessageBox.Show("문서ID를 입력하여 주십시오.", J3Main.Properties.Resources.Str01055);
                txtMs_doc_id.Focus();
                return filePath;
            }

            DataSet ds = _modusign.ModuSignDocDetail(sFileName, true);

            // If the "Master" table is missing or has no rows, filePath stays empty, and the
            // button handlers treat that as an unknown document.
            DataTable dtMaster = ds.Tables.Contains("Master") ? ds.Tables["Master"] : null;
            if (dtMaster != null && dtMaster.Rows.Count > 0)
            {
                if (_iType == 0)
                {
                    filePath = dtMaster.Rows[0]["file_url"].ToString();
                }
                else
                {
                    filePath = dtMaster.Rows[0]["trail_url"].ToString();
                }
            }

            return filePath;
        }

        /// <summary>
        /// 모두싸인 변경여부
        /// </summary>
        private bool CheckModuSignChangeYn(DataRow _dtRow)
        {
            string sOriginalValue = string.Empty;
            string sCurrNewValue = string.Empty;

            sOriginalValue = _dtRow["ms_doc_id", DataRowVersion.Original].ToString();
            sCurrNewValue = _dtRow["ms_doc_id", DataRowVersion.Current].ToString();
            if (sOriginalValue != sCurrNewValue)
            {
                return true;
            }

            return false;
        }

        private void cmbScode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int idx = e.RemovedItems.Count;
        }

        /// <summary>
        /// 환율단위 SelectionChanged
        /// </summary>
        private void cmbCurrency_Unit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the event firing before the text box field is assigned.
            if (this.txtCurrency_Unit == null) return;

            ComboBoxItem CbItem = this.cmbCurrency_Unit.SelectedItem as ComboBoxItem;

            if (CbItem != null)
            {
                // txtCurrency_Unit is enabled only when the chosen item's content matches the
                // direct-input label; any other item clears its text.
                if (CbItem.Content.ToString() == "직접입력")
                {
                    this.txtCurrency_Unit.IsEnabled = true;
                }
                else
                {
                    this.txtCurrency_Unit.Text = string.Empty;
                }
            }
        }

        #region LinkUrlMove - 홈페이지_처리관리

        /// <summary>
        /// Opens the link_url of the focused web row through the shell. A negative row handle means
        /// no data row is focused, and an empty URL prompts the user instead of starting anything.
        /// </summary>
        private void ButtonEditSettings_LinkUrlMoveClick(object sender, RoutedEventArgs e)
        {
            int index = this.dataGrid_Web.View.FocusedRowHandle;

            if (index < 0)
                return;

            var row = this.dataGrid_Web.GetRow(index) as DataRowView;

            if (row == null) return;

            var url = row.Row["link_url"].ToString();
            if (string.IsNullOrEmpty(url))
            {
                MsgBox.ShowInformation("링크주소를 넣어주세요.", "");
                return;
            }

            ProcessStartInfo info = new ProcessStartInfo(url);
            info.UseShellExecute = true;
            Process.Start(info);
        }

        #endregion
    }

}
