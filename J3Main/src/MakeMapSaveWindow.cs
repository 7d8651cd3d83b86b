/*
 * Creates or edits one makemap_m record (name, category, remarks and a picture) in a dialog
 * window. On load the row for Code is read into m_dtTable and copied into the controls by
 * RefreshData. Saving copies the controls back with AssignData, validates, then inserts or updates
 * through m_dbObject. The picture is carried as a path or URI string in img.Tag, which becomes the
 * "pic" column. After each successful save CallerHandler is told, and in add mode with continue
 * checked the form resets for another new record instead of closing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    public partial class MakeMapSaveWindow : Window
    {
        /// <summary>
        /// Table object used for creating the new row, validating, inserting and updating; every
        /// access to the edited data goes through Rows[0] of m_dtTable.
        /// </summary>
        private MakemapMstTable m_dbObject;
        private DataTable m_dtTable;
        /// <summary>
        /// Per-window user settings, also used to remember the continue checkbox between sessions.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Chooses the title suffix, whether Save inserts or updates, and whether the audit fields
        /// are filled.
        /// </summary>
        private SaveMode m_saveMode;

        /// <summary>
        /// Record key as text; "-1" means no record yet. Callers must set it before the window
        /// loads in EDIT mode, and after an insert it holds the new code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Has effect only in ADDNEW mode, where it shows the continue checkbox.
        /// </summary>
        public bool IsShowContinue { private get; set; }

        public string FirstFocusFieldName { private get; set; }

        /// <summary>
        /// Called after every successful save, including each save made while continuing to add.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        public MakeMapSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();
            m_saveMode = _saveMode;
            m_dbObject = new MakemapMstTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            Code = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            txtName.MaxLength = 100;
            txtRemarks.MaxLength = 100;

            // The combo is filled before RefreshData because RefreshData selects the category by
            // value.
            FillComboBoxUtil.Fill(cmbMakeMap_Category, MakemapCategoryTable.GetFillComboBoxData("makemap_category"), FillComboBoxUtil.TopItemType.NONE, null);

            // In ADDNEW mode the query still runs with code -1, so m_dtTable exists for GetNewRow
            // to add the new row to.
            if (!LoadDataTable(Code))
            {
                Close();
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012;
                    m_dbObject.GetNewRow(m_dtTable);
                    // Accepting changes makes the new row Unchanged rather than Added, so the
                    // Modified test in Window_Closing can tell whether the user edited it.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    Title += Properties.Resources.Str04013;
                    break;
            }

            if (!RefreshData())
            {
                Close();
                return;
            }

            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                // The setting is stored as bool text; a missing key defaults to "False" and leaves
                // the box unchecked, while any other stored text checks it.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    chkContinueSave.IsChecked = false;
                }
                else
                {
                    chkContinueSave.IsChecked = true;
                }
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            txtName.Focus();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The prompt is skipped after a successful save (DialogResult true). Otherwise
            // AssignData copies the controls into the row so unsaved edits mark it Modified, and
            // answering No cancels the close; short-circuiting keeps AssignData from running on an
            // empty table.
            if (DialogResult != true
                && m_dtTable != null && m_dtTable.Rows.Count > 0
                && AssignData()
                && m_dtTable.Rows[0].RowState == DataRowState.Modified
                && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys runs the same path as clicking Save.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without input authority for the manage screen the window closes once shown.
            if (!GVar.Auth.CheckAuth("MakeMapManageUC", AuthorityType.INPUT, false, true, true))
            {
                Close();
            }
        }

        private bool LoadDataTable(string _code)
        {
            long codeValue;
            // A non-numeric Code fails the load and closes the window; only the parsed number is
            // written into the query text.
            if (!long.TryParse(_code, out codeValue))
            {
                return false;
            }

            // Employees is joined twice to get the display names for the creator and updater
            // codes.
            string sql = "select a.*, b.name AS data_updater_name, c.name AS data_creator_name from makemap_m a";
            sql += " left join employees as b on a.data_updater=b.code";
            sql += " left join employees as c on a.data_creator=c.code";
            sql += " where a.code=" + codeValue;

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            return m_dtTable != null;
        }

        private bool RefreshData()
        {
            // Needs at least one row, so in EDIT mode Code must match an existing record.
            DataRow row = m_dtTable.Rows[0];

            txtName.Text = row["name"].ToString();
            // The category column is parsed as an integer before selection, so it must hold
            // integer text.
            cmbMakeMap_Category.SelectedValue = int.Parse(row["makemap_cate_code"].ToString());
            // An empty pic leaves the image as it is, which is why ContinueAddNew clears it first.
            Image_Fresh_Add(img, row["pic"].ToString(), row["code"].ToString());
            txtRemarks.Text = row["remarks"].ToString();

            // Only existing records have creation and update audit values to show.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
                txtDataCreatorName.Text = row["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
                txtDataUpdaterName.Text = row["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
            }

            return true;
        }

        private bool AssignData()
        {
            DataRow row = m_dtTable.Rows[0];

            // ChangedAssign is used for each column; the method always reports success.
            TableBase.ChangedAssign(row, "name", txtName.Text);
            TableBase.ChangedAssign(row, "makemap_cate_code", cmbMakeMap_Category.SelectedValue);
            TableBase.ChangedAssign(row, "pic", Image_Save_Check(img));
            TableBase.ChangedAssign(row, "remarks", txtRemarks.Text);

            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!btnSave.IsFocused)
            {
                btnSave.Focus();
            }

            if (!AssignData())
            {
                return;
            }

            if (!IsValid())
            {
                return;
            }

            // saved stays false for any mode other than ADDNEW or EDIT, which shows the failure
            // message.
            bool saved = false;
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    saved = DbInsert();
                    break;
                case SaveMode.EDIT:
                    saved = DbUpdate();
                    break;
            }

            if (!saved)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            if (CallerHandler != null)
            {
                CallerHandler(Code, m_saveMode);
            }

            // Returning without setting DialogResult keeps the window open for the next new
            // record.
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
                return;
            }

            // Setting DialogResult closes the dialog, and Window_Closing then skips the unsaved
            // prompt.
            DialogResult = true;
        }

        private void ContinueAddNew()
        {
            // Resets to the same state Window_Loaded gives a new record: Code "-1", one accepted
            // new row and a cleared image.
            Code = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            img.Source = null;
            img.Tag = string.Empty;

            if (!RefreshData())
            {
                Close();
                return;
            }

            txtName.Focus();
        }

        private bool IsValid()
        {
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                // The table object reports which field failed; it is mapped to its control so
                // focus lands there.
                Control invalidControl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (invalidControl != null && invalidControl.Focusable)
                {
                    invalidControl.Focus();
                }
                return false;
            }

            return true;
        }

        private bool DbInsert()
        {
            // The display-name columns are set along with the codes, so the row holds both after
            // the save.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            // The key is read back from the row after the insert, so InsertRow must write the
            // generated code into it; CallerHandler then receives this value.
            Code = m_dtTable.Rows[0]["code"].ToString();
            return true;
        }

        private bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        private void Image_Fresh_Add(Image _img, string _data, string _code)
        {
            if (_data == string.Empty)
            {
                return;
            }

            Image_Fresh_Local(_img, _data, _code);
        }

        private void Image_Fresh_Local(Image _img, string _data, string _code)
        {
            // When the file is missing the picture stays blank, but Tag still keeps the stored
            // value, so saving again does not lose the path.
            Uri imageUri = new Uri(ProductTable.GetImageUri(_data));
            if (!File.Exists(imageUri.LocalPath))
            {
                _img.Tag = _data;
                return;
            }

            BitmapImage bitmap = new BitmapImage(imageUri);
            _img.Source = bitmap;
            _img.Tag = _data;
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool whose text ("True" or "False") is what Window_Loaded
            // compares against.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        private void btnPic_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(img);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            img.Source = null;
            img.Tag = string.Empty;
        }

        private void Image_Serch(Image _img)
        {
            if (_img.Source != null)
            {
                // 이미 이미지가 있으면 파일을 연결 프로그램으로 연다
                BitmapImage current = (BitmapImage)_img.Source;
                // Images whose string starts with "pack" are not opened; the Delete button must
                // clear the image before another can be chosen.
                if (current.ToString().Substring(0, 4) != "pack")
                {
                    string localPath = current.UriSource.LocalPath;
                    if (File.Exists(localPath))
                    {
                        Process.Start(localPath);
                    }
                }
                return;
            }

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.FileName = "Images";
            dialog.DefaultExt = ".jpg";
            // DXF drawings are listed with the images because they are converted to JPEG below.
            dialog.Filter = "JPEG |*.jpg|GIF |*.gif|BMP |*.bmp|PNG |*.png|DXF (*.dxf)|*.dxf|All files|*.*";

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            string fileName = dialog.FileName;

            // The comparison ignores case, so "x.DXF" is converted too; a file with no extension
            // goes on as an ordinary image.
            if (string.Equals(Path.GetExtension(fileName), ".dxf", StringComparison.OrdinalIgnoreCase))
            {
                string errMessage = string.Empty;
                string jpgPath = ModDxfToJpg.DxfIntoJpg(fileName, out errMessage);
                // An empty path from the converter means failure, and its message is shown
                // instead.
                if (jpgPath == "")
                {
                    MessageBox.Show(errMessage, Properties.Resources.Str01055);
                    return;
                }

                BitmapImage dxfImage = new BitmapImage();
                dxfImage.BeginInit();
                dxfImage.UriSource = new Uri(jpgPath);
                dxfImage.EndInit();
                // Freezing makes the bitmap read-only.
                dxfImage.Freeze();
                _img.Source = dxfImage;
                // For DXF input Tag gets the converted JPEG's URI string, not the drawing's path.
                _img.Tag = dxfImage.ToString();
                return;
            }

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(fileName);
            image.EndInit();
            image.Freeze();
            _img.Source = image;
            // Tag keeps the bitmap's string form, which is what Image_Save_Check hands to the pic
            // column.
            _img.Tag = image.ToString();
        }

        private string Image_Save_Check(Image _img)
        {
            // With no Tag the pic column gets an empty string rather than null.
            if (_img.Tag == null)
            {
                return string.Empty;
            }
            return _img.Tag.ToString();
        }

        private void btnMakeMap_Category_Click(object sender, RoutedEventArgs e)
        {
            MakeMapCategoryManageWindow categoryWindow = new MakeMapCategoryManageWindow { Owner = this };
            if (categoryWindow.ShowDialog() == true)
            {
                // After the category manager closes with true the combo is refilled, passing the
                // current selection so it stays selected.
                FillComboBoxUtil.Fill(cmbMakeMap_Category, MakemapCategoryTable.GetFillComboBoxData("makemap_category"), FillComboBoxUtil.TopItemType.NONE, cmbMakeMap_Category.SelectedValue);
            }
        }
    }
}
