/*
 * Edits the accounting-slip form's options and keeps them in the form's config manager. These are
 * two tab-stop checkboxes, the grid's column tab stops, four approval names, a created-date
 * checkbox and the widths of the print grid's six columns. Window_Loaded runs the shared load
 * check, then InitControls builds the tab-stop table before LoadSettings fills every control from
 * stored values. IsChanged compares the controls with those stored values and gates both the save
 * button (also F2) and the unsaved-changes prompt on closing. SaveSettings writes everything back,
 * sending column widths either to per-column keys or to the grid's own layout, depending on
 * m_bGridInited.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.UserControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
	/// <summary>
	/// AcntBookSaveOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class AcntBookSaveOptionWindow : Window
	{
		private J3Main.OptionWindowHelper m_helper;
		private IConfigManager m_cfgForm;
		/// <summary>
		/// Grid layout config looked up by this window's type name and used to style
		/// dataGrid_print.
		/// </summary>
		private IConfigManager m_cfgGrid;
		/// <summary>
		/// Backing table for the column tab-stop grid, created in InitControls; IsChanged reads
		/// only its first row's RowState.
		/// </summary>
		private System.Data.DataTable m_dtTableTabStop;
		
		public AcntBookSaveOptionWindow(IConfigManager _cfgForm)
		{
            this.InitializeComponent();
            this.m_helper = new J3Main.OptionWindowHelper(_cfgForm);
            this.m_cfgForm = _cfgForm;
			this.m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes without building its controls.
            if (GMod.WindowLoadedCommon(this, this.m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            this.InitControls();
        }

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// The prompt appears only when the window was not closed by a successful save
			// (DialogResult true) and something differs from the stored values; answering No keeps
			// the window open.
			if (DialogResult != true && this.IsChanged() && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
			{
				e.Cancel = true;
			}
			else
			{
				GMod.WindowClosingCommon(this, this.m_cfgForm);
				// When the grid keeps its own layout, that layout is saved and the per-column
				// width keys, numbered from 1 up to the column count, are removed from the form
				// config.
				if (this.dataGrid_print.m_bGridInited)
				{
					this.dataGrid_print.MjSaveLayout();
					for (int i = 0; i < this.dataGrid_print.Columns.Count; i++)
					{
						this.m_cfgForm.DeleteKey("회계전표_칼럼길이" + (i + 1).ToString());
					}
				}
				return;
			}
		}

		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(this.btnSave);
				e.Handled = true;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// With nothing changed an information message is shown and the window stays open; a
			// failed save also leaves it open.
			if (!this.IsChanged())
			{
				MsgBox.ShowInformation(Properties.Resources.Str00813, "");
			}
			else if (!this.SaveSettings())
			{
			}
			else
			{
				FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
				// Setting DialogResult closes the dialog, and Window_Closing then skips the
				// unsaved-changes prompt.
				this.DialogResult = true;
				return;
			}
		}

		private bool InitControls()
		{
			this.m_dtTableTabStop = new System.Data.DataTable();
			// The table must exist before LoadSettings, which fills it through the helper.
			this.m_helper.InitColumnTabStop(this.dataGrid1, this.m_dtTableTabStop);
			this.LoadSettings();
			return true;
		}

		private void LoadSettings()
		{
			this.m_helper.LoadSettingCheckBox(this.chkTabStop_Dealdate, "TabStop_전표일자", false, null);
			this.m_helper.LoadSettingCheckBox(this.chkTabStop_Bigo, "TabStop_전표비고", false, null);
			this.m_helper.LoadSettingColumnTabStop(this.dataGrid1, this.m_dtTableTabStop, "MainGrid_TabStop", "slip_type;account_name;co_name;brief_cont;dr_amt;cr_amt", null);
			// Stored as four names joined by ';'; the default ";;;" splits into four empty
			// strings, so every box starts blank.
			string[] array_approval_name = this.m_cfgForm.GetValue("회계전표_결재라인", ";;;").Split(new char[]{';'});
			this.txtApproval1.Text = array_approval_name[0];
			this.txtApproval2.Text = array_approval_name[1];
			this.txtApproval3.Text = array_approval_name[2];
			this.txtApproval4.Text = array_approval_name[3];
			this.m_helper.LoadSettingCheckBox(this.chkDataCreatedView, "회계전표_등록일시표시", false, null);
			// Styling comes first, then the widths below are taken from the form config, with
			// defaults of 140, 155, 182, 119, 119 and 0 for the sixth column.
			this.dataGrid_print.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
			this.dataGrid_print.Columns[0].Width = double.Parse(this.m_cfgForm.GetValue("회계전표_칼럼길이1", "140"));
			this.dataGrid_print.Columns[1].Width = double.Parse(this.m_cfgForm.GetValue("회계전표_칼럼길이2", "155"));
			this.dataGrid_print.Columns[2].Width = double.Parse(this.m_cfgForm.GetValue("회계전표_칼럼길이3", "182"));
			this.dataGrid_print.Columns[3].Width = double.Parse(this.m_cfgForm.GetValue("회계전표_칼럼길이4", "119"));
			this.dataGrid_print.Columns[4].Width = double.Parse(this.m_cfgForm.GetValue("회계전표_칼럼길이5", "119"));
			this.dataGrid_print.Columns[5].Width = double.Parse(this.m_cfgForm.GetValue("회계전표_칼럼길이6", "0"));
		}

		private bool IsChanged()
		{
			// Each checkbox's Tag is read as a bool and compared with its current IsChecked to
			// detect an edit.
			if ((bool)this.chkTabStop_Dealdate.Tag != this.chkTabStop_Dealdate.IsChecked)
			{
				return true;
			}
			else if ((bool)this.chkTabStop_Bigo.Tag != this.chkTabStop_Bigo.IsChecked)
			{
				return true;
			}
			else if (this.m_dtTableTabStop.Rows[0].RowState == DataRowState.Modified)
			{
				return true;
			}
			else if (this.txtApproval1.IsModified)
			{
				return true;
			}
			else if (this.txtApproval2.IsModified)
			{
				return true;
			}
			else if (this.txtApproval3.IsModified)
			{
				return true;
			}
			else if (this.txtApproval4.IsModified)
			{
				return true;
			}
			else if ((bool)this.chkDataCreatedView.Tag != this.chkDataCreatedView.IsChecked)
			{
				return true;
			}
			else if (this.m_cfgForm.GetValue("회계전표_칼럼길이1", "140") != this.dataGrid_print.Columns[0].ActualWidth.ToString())
			{
				return true;
			}
			else if (this.m_cfgForm.GetValue("회계전표_칼럼길이2", "155") != this.dataGrid_print.Columns[1].ActualWidth.ToString())
			{
				return true;
			}
			else if (this.m_cfgForm.GetValue("회계전표_칼럼길이3", "182") != this.dataGrid_print.Columns[2].ActualWidth.ToString())
			{
				return true;
			}
			else if (this.m_cfgForm.GetValue("회계전표_칼럼길이4", "119") != this.dataGrid_print.Columns[3].ActualWidth.ToString())
			{
				return true;
			}
			else if (this.m_cfgForm.GetValue("회계전표_칼럼길이5", "119") != this.dataGrid_print.Columns[4].ActualWidth.ToString())
			{
				return true;
			}
			else if (this.m_cfgForm.GetValue("회계전표_칼럼길이6", "0") != this.dataGrid_print.Columns[5].ActualWidth.ToString())
			{
				return true;
			}
			return false;
		}

		private bool IsValid()
		{
			return true;
		}

		private bool SaveSettings()
		{
			// IsValid always returns true here, so this check never stops a save.
			if (!this.IsValid())
			{
				return false;
			}
			
			this.m_helper.SaveSettingCheckBox(this.chkTabStop_Dealdate, "TabStop_전표일자", null);
			this.m_helper.SaveSettingCheckBox(this.chkTabStop_Bigo, "TabStop_전표비고", null);
			this.m_helper.SaveSettingColumnTabStop(this.m_dtTableTabStop, "MainGrid_TabStop", null);
			// Joined with ';' in the same order that LoadSettings splits them.
			this.m_cfgForm.SetValue("회계전표_결재라인", this.txtApproval1.Text + ";" + this.txtApproval2.Text + ";" + this.txtApproval3.Text + ";" + this.txtApproval4.Text);
			this.m_helper.SaveSettingCheckBox(this.chkDataCreatedView, "회계전표_등록일시표시", null);
			this.dataGrid_print.MjSaveLayout();
			
			// Without the grid's own layout, each column's ActualWidth goes to a key numbered from
			// 1, and widths of 5 or less are stored as 0, so 3.5 is saved as "0". Otherwise those
			// keys are deleted, as on closing.
			if (!this.dataGrid_print.m_bGridInited)
			{
				for (int i = 0; i < this.dataGrid_print.Columns.Count; i++)
				{
					double actualWidth = this.dataGrid_print.Columns[i].ActualWidth;
					if (actualWidth <= 5.0)
					{
						actualWidth = 0.0;
					}
					this.m_cfgForm.SetValue("회계전표_칼럼길이" + (i + 1).ToString(), actualWidth.ToString());
				}
			}
			else
			{
				for (int j = 0; j < this.dataGrid_print.Columns.Count; j++)
				{
					this.m_cfgForm.DeleteKey("회계전표_칼럼길이" + (j + 1).ToString());
				}
			}
			return true;
		}
	}
}
