/*
 * Drives the field-to-column mapping on the customer Excel import screen: relabelling the
 * extra-field combo boxes and filling unset combos automatically. Every field combo shares one
 * convention: item 0 is "*" for no column, and item k stands for grid column k, which is
 * header-list index k-1. A click on the auto-mapping button first offers a cached mapping for the
 * same headers via ModColumnMappingCache.Load. Otherwise BuildAutoMappingRequest gathers headers,
 * sample rows, taken columns and target fields for ModColumnMappingApi.RequestMapping.
 * ApplyColumnMappings then sets only free combos to free columns and highlights them until the
 * user changes the selection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using MjLib;

using J3Main.Modules;
using J3Main.BaseClasses;

using J3Main.Properties;


using Newtonsoft.Json.Linq;

using ZXing;
using ZXing.Common;
using ZXing.Rendering;

using MjWpfForms;
using MjWpfControls;
using ColumnMappingRequest = CallaVel.BaseClasses.ColumnMappingRequest;
using ColumnMappingTarget = CallaVel.BaseClasses.ColumnMappingTarget;
using ColumnMappingItem = CallaVel.BaseClasses.ColumnMappingItem;
using ColumnMappingApiResult = CallaVel.BaseClasses.ColumnMappingApiResult;

namespace J3Main
{
	/// <summary>
	/// CustomersImportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class CustomersImportUC : MdiChildCommon
	{

    private void chkUserDefineView_Click(object sender, RoutedEventArgs e)
    {
      // Relabels the extra-field combos and saves the checkbox state to the form config, so the
      // choice is stored as "True" or "False" text.
      CheckBox vCheckbox = sender as CheckBox;

      if (vCheckbox == null) return;

      UpdateUserDefine(vCheckbox.IsChecked == true);



      m_cfgForm.SetValue("거래처엑셀가져오기_추가항목명칭표기", chkUserDefineView.IsChecked.ToString());
    }

    private void btnUserDefineViewHelp_Click(object sender, RoutedEventArgs e)
    {
      MsgBox.ShowInformation("환경설정 > 1-5. 거래처설정 > 추가항목 설정에\r\n입력된 값이 있을 경우 \r\n해당 값으로 항목별 표기하는 설정입니다.", "");
    }

    /// <summary>
    /// Sets each extra-field label to its configured name when isUserDefine is true, or to the
    /// default numbered text otherwise. It also stores a ComboBoxTag of label and field on the
    /// matching combo. With AddonWeblink on, 16 user-define slots and 8 charge-code slots are
    /// handled; otherwise only 8 user-define slots. When _bIsFirstYn is true, only labels and tags
    /// are set and no item lists are cleared or rebuilt. A later call rebuilds the column list and
    /// reselects through SelectComboBoxItem.
    /// </summary>
    private void UpdateUserDefine(bool isUserDefine, bool _bIsFirstYn = false)
    {
      // Detaches the old item lists before relabelling; the combos get a fresh list at the end of
      // this method.
      if (_bIsFirstYn == false)
      {
        foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
        {
          if (cmb.Name != null && cmb.Name.StartsWith("cmbUserDefine"))
          {
            cmb.ItemsSource = null;
          }

          if (GVar.ConfigDB.AddonWeblink && cmb.Name != null && cmb.Name.StartsWith("cmbWlchargeCode"))
          {
            cmb.ItemsSource = null;
          }
        }
      }


      if (GVar.ConfigDB.AddonWeblink)
      {
        for (int i = 1; i <= 16; i++)
        {
          Label lblUserDefine = this.FindName("lblUserDefine" + i) as Label;
          MjComboBox cmbUserDefine = this.FindName("cmbUserDefine" + i) as MjComboBox;
          if (lblUserDefine != null)
          {
            if (isUserDefine)
            {
              string userDefineName = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
              lblUserDefine.Content = string.IsNullOrEmpty(userDefineName) ? $"{i}번 항목" : userDefineName;
            }
            else
            {
              lblUserDefine.Content = i.ToString() + "번 항목";
            }

            if (cmbUserDefine != null)
            {
              // The tag label is what ApplyColumnMappings shows in its log lines and what
              // IsDefaultNamedExtraField compares, so it must match the label text exactly.
              string label = lblUserDefine.Content?.ToString() ?? "";
              string field = string.Format("user_define{0}", i);
              cmbUserDefine.Tag = new ComboBoxTag(label, field);
            }
          }
        }

        for (int i = 1; i <= 8; i++)
        {
          Label lblWlchargeCode = this.FindName("lblWlchargeCode" + i) as Label;
          MjComboBox cmbWlchargeCode = this.FindName("cmbWlchargeCode" + i) as MjComboBox;

          if (lblWlchargeCode != null)
          {
            if (isUserDefine)
            {
              string WlchargeCodeName = GVar.ConfigDB.GetValue("거래처담당자명칭_" + i, "");
              lblWlchargeCode.Content = string.IsNullOrEmpty(WlchargeCodeName) ? $"추가담당자{i}" : WlchargeCodeName;
            }
            else
            {
              lblWlchargeCode.Content = "추가담당자" + i.ToString();
            }

            if (cmbWlchargeCode != null)
            {
              string label = lblWlchargeCode.Content?.ToString() ?? "";
              // The field name here keeps the "lblWlchargeCode" prefix, and that string is what is
              // sent as a mapping target and matched against returned mappings.
              string field = string.Format("lblWlchargeCode{0}", i);
              cmbWlchargeCode.Tag = new ComboBoxTag(label, field);
            }
          }
        }


        if (_bIsFirstYn == false)
        {
          // Key 0 is "*" and key i is grid column i; grid column 0 is never offered, so
          // SelectedIndex k always means grid column k.
          List<KeyValuePair<int, string>> columnIndex = new List<KeyValuePair<int, string>>();
          columnIndex.Add(new KeyValuePair<int, string>(0, "*"));
          for (int i = 1; i < dataGridExcel.Columns.Count; i++)
          {
            columnIndex.Add(new KeyValuePair<int, string>(i, dataGridExcel.Columns[i].HeaderCaption.ToString()));
          }

          foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
          {
            if (cmb.Name != null && cmb.Name.StartsWith("cmbUserDefine"))
            {
              if ((ComboBoxTag)cmb.Tag != null)
              {
                cmb.ItemsSource = columnIndex;
                cmb.SelectedValuePath = "Key";
                cmb.DisplayMemberPath = "Value";

                SelectComboBoxItem(cmb);
              }
            }
            else if (cmb.Name != null && cmb.Name.StartsWith("cmbWlchargeCode"))
            {
              if ((ComboBoxTag)cmb.Tag != null)
              {
                cmb.ItemsSource = columnIndex;
                cmb.SelectedValuePath = "Key";
                cmb.DisplayMemberPath = "Value";

                SelectComboBoxItem(cmb);
              }
            }
          }
        }
      }
      else
      {
        for (int i = 1; i <= 8; i++)
        {
          Label lblUserDefine = this.FindName("lblUserDefine" + i) as Label;
          MjComboBox cmbUserDefine = this.FindName("cmbUserDefine" + i) as MjComboBox;
          if (lblUserDefine != null)
          {
            if (isUserDefine)
            {
              string userDefineName = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
              lblUserDefine.Content = string.IsNullOrEmpty(userDefineName) ? $"{i}번 항목" : userDefineName;
            }
            else
            {
              lblUserDefine.Content = i.ToString() + "번 항목";
            }

            if (cmbUserDefine != null)
            {
              string label = lblUserDefine.Content?.ToString() ?? "";
              string field = string.Format("user_define{0}", i);
              cmbUserDefine.Tag = new ComboBoxTag(label, field);
            }
          }
        }

        if (_bIsFirstYn == false)
        {
          List<KeyValuePair<int, string>> columnIndex = new List<KeyValuePair<int, string>>();
          columnIndex.Add(new KeyValuePair<int, string>(0, "*"));
          for (int i = 1; i < dataGridExcel.Columns.Count; i++)
          {
            columnIndex.Add(new KeyValuePair<int, string>(i, dataGridExcel.Columns[i].HeaderCaption.ToString()));
          }

          // Outside the AddonWeblink branch only user-define combos get the rebuilt list;
          // charge-code combos are left untouched.
          foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
          {
            if (cmb.Name != null && cmb.Name.StartsWith("cmbUserDefine"))
            {
              if ((ComboBoxTag)cmb.Tag != null)
              {
                cmb.ItemsSource = columnIndex;
                cmb.SelectedValuePath = "Key";
                cmb.DisplayMemberPath = "Value";

                SelectComboBoxItem(cmb);
              }
            }
          }
        }

      }
    }
    /// <summary>
    /// Skips grid column 0, so list index i-1 holds the header of grid column i;
    /// BuildAutoMappingRequest and ApplyColumnMappings rely on this offset.
    /// </summary>
    private List<string> GetExcelHeaders()
    {
      List<string> vHeaders = new List<string>();
      for (int i = 1; i < dataGridExcel.Columns.Count; i++)
      {
        vHeaders.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
      }

      return vHeaders;
    }

    /// <summary>
    /// Walks up the visual tree from the combo itself. Any element on the way that is Hidden or
    /// Collapsed gives false, and reaching fieldComboBoxes gives true. Reaching the root without
    /// meeting fieldComboBoxes also returns true.
    /// </summary>
    private bool IsComboBoxShownByVisibility(MjComboBox _cmb)
    {
      if (_cmb == null) return false;

      DependencyObject vNode = _cmb;
      while (vNode != null)
      {
        UIElement vElement = vNode as UIElement;
        if (vElement != null && vElement.Visibility != Visibility.Visible)
        {
          return false;
        }

        if (vNode == fieldComboBoxes)
        {
          return true;
        }

        vNode = VisualTreeHelper.GetParent(vNode);
      }

      return true;
    }

    /// <summary>
    /// True only for labels still equal to a default text, "1번 항목" to "16번 항목" or "추가담당자1" to
    /// "추가담당자8". Such slots are never sent as targets or filled by auto-mapping.
    /// </summary>
    private bool IsDefaultNamedExtraField(ComboBoxTag _tag)
    {
      if (_tag == null || string.IsNullOrEmpty(_tag.label)) return false;

      for (int vCount = 1; vCount <= 16; vCount++)
      {
        if (_tag.label == vCount.ToString() + "번 항목")
        {
          return true;
        }
      }

      for (int vCount = 1; vCount <= 8; vCount++)
      {
        if (_tag.label == "추가담당자" + vCount)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Returns null after writing a log line when the grid has no data, no headers, or no target
    /// field is left; callers treat null as "nothing to do".
    /// </summary>
    private ColumnMappingRequest BuildAutoMappingRequest()
    {
      if (dataGridExcel.ItemsSource == null || dataGridExcel.VisibleRowCount < 1)
      {
        AddLog(Properties.Resources.Str14315);
        return null;
      }

      List<string> vExcelHeaders = GetExcelHeaders();
      if (vExcelHeaders.Count < 1)
      {
        AddLog(Properties.Resources.Str14316);
        return null;
      }

      List<int> vReservedColumns = new List<int>();
      List<ColumnMappingTarget> vMappingTargets = new List<ColumnMappingTarget>();

      // Combos with a column already chosen reserve that zero-based header index. Empty, visible
      // combos that carry a configured name become mapping targets.
      foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
      {
        ComboBoxTag vTag = cmb.Tag as ComboBoxTag;
        if (vTag == null) continue;

        if (cmb.SelectedIndex > 0)
        {
          int vColumnIndex = cmb.SelectedIndex - 1;
          // Indexes past the header list are dropped and duplicates are kept once, so
          // taken_columns stays a set of valid header positions.
          if (vColumnIndex < vExcelHeaders.Count && !vReservedColumns.Contains(vColumnIndex))
          {
            vReservedColumns.Add(vColumnIndex);
          }
        }
        else if (!IsDefaultNamedExtraField(vTag) && IsComboBoxShownByVisibility(cmb))
        {
          vMappingTargets.Add(new ColumnMappingTarget()
          {
            field = vTag.field,
            label = vTag.label
          });
        }
      }

      if (vMappingTargets.Count < 1)
      {
        AddLog(Properties.Resources.Str14317);
        return null;
      }

      vReservedColumns.Sort();
      // txtFrom is one-based; values below 1 are clamped to 1 and the loop starts at the
      // zero-based row vStartRow-1.
      int vStartRow = (int)txtFrom.Value;
      if (vStartRow < 1) vStartRow = 1;

      List<List<string>> vRows = new List<List<string>>();
      // Sends at most five sample rows. For example, txtFrom = 3 with 10 visible rows reads rows 2
      // to 6, and txtFrom = 9 reads only rows 8 and 9.
      for (int vRow = vStartRow - 1; vRow < dataGridExcel.VisibleRowCount && vRows.Count < 5; vRow++)
      {
        List<string> vCells = new List<string>();
        // Cells start at grid column 1 so each row lines up with the header list; null cells
        // become empty strings.
        for (int vCol = 1; vCol < dataGridExcel.Columns.Count; vCol++)
        {
          object vValue = dataGridExcel.GetCellValue(vRow, dataGridExcel.Columns[vCol]);
          vCells.Add(vValue == null ? string.Empty : vValue.ToString());
        }
        vRows.Add(vCells);
      }

      ColumnMappingRequest vRequest = new ColumnMappingRequest();
      vRequest.headers = vExcelHeaders;
      vRequest.rows = vRows;
      vRequest.taken_columns = vReservedColumns;
      vRequest.targets = vMappingTargets;
      vRequest.hints = ModColumnMappingCache.BuildHints(m_cfgForm, vExcelHeaders);
      return vRequest;
    }

    /// <summary>
    /// Drops the auto-mapping highlight and tooltip on the first selection change after a combo was
    /// filled. The handler then unsubscribes itself, so it runs once per auto-fill.
    /// </summary>
    private void AutoMappedComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      MjComboBox vCmb = sender as MjComboBox;
      if (vCmb == null) return;

      vCmb.ClearValue(Control.BackgroundProperty);
      vCmb.ClearValue(Control.ForegroundProperty);
      vCmb.ClearValue(Control.FontWeightProperty);
      vCmb.ClearValue(FrameworkElement.ToolTipProperty);
      vCmb.SelectionChanged -= AutoMappedComboBox_SelectionChanged;
    }

    /// <summary>
    /// Applies mappings whose column is a zero-based header index, filling only combos that
    /// BuildAutoMappingRequest would also treat as targets. _isRestore only changes the tooltip and
    /// the summary message.
    /// </summary>
    private void ApplyColumnMappings(List<ColumnMappingItem> _mappings, bool _isRestore = false)
    {
      if (_mappings == null || _mappings.Count < 1)
      {
        AddLog(Properties.Resources.Str14318);
        return;
      }

      List<MjComboBox> vCmbList = new List<MjComboBox>();
      List<int> vUsedColumns = new List<int>();

      // Columns chosen by hand are collected here without a range check, so any manual choice
      // blocks that column for automatic mappings.
      foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
      {
        ComboBoxTag vTag = cmb.Tag as ComboBoxTag;
        if (vTag == null) continue;

        if (cmb.SelectedIndex > 0)
        {
          int vColumnIndex = cmb.SelectedIndex - 1;
          if (!vUsedColumns.Contains(vColumnIndex))
          {
            vUsedColumns.Add(vColumnIndex);
          }
        }
        else if (!IsDefaultNamedExtraField(vTag) && IsComboBoxShownByVisibility(cmb))
        {
          vCmbList.Add(cmb);
        }
      }

      int vAppliedCount = 0;
      int vSkippedCount = 0;
      foreach (ColumnMappingItem vMapping in _mappings)
      {
        // Entries with no field, or whose field matches no candidate combo, are passed over
        // without counting them as skipped.
        if (vMapping == null || string.IsNullOrEmpty(vMapping.field)) continue;

        MjComboBox vTargetCmb = null;
        foreach (MjComboBox vCmb in vCmbList)
        {
          ComboBoxTag vTag = vCmb.Tag as ComboBoxTag;
          if (vTag != null && vTag.field == vMapping.field)
          {
            vTargetCmb = vCmb;
            break;
          }
        }

        if (vTargetCmb == null) continue;

        ComboBoxTag vTargetTag = vTargetCmb.Tag as ComboBoxTag;
        if (vMapping.confidence < MAPPING_CONFIDENCE_THRESHOLD)
        {
          vSkippedCount++;
          AddLog(string.Format(Properties.Resources.Str14319, vTargetTag.label, vMapping.confidence.ToString("0.00")));
          continue;
        }

        // The combo item is one past the header index. For example, column 0 selects item 1, the
        // first header, while column -1 gives item 0 and is rejected.
        int vItemIndex = vMapping.column + 1;
        if (vItemIndex < 1 || vItemIndex >= vTargetCmb.Items.Count)
        {
          vSkippedCount++;
          AddLog(string.Format(Properties.Resources.Str14320, vTargetTag.label));
          continue;
        }

        // A combo filled by an earlier entry in the same list is not overwritten; this applies
        // when a field appears twice.
        if (vTargetCmb.SelectedIndex > 0)
        {
          vSkippedCount++;
          AddLog(string.Format(Properties.Resources.Str14321, vTargetTag.label));
          continue;
        }

        // A header column is given to at most one field, whether it was taken by hand or by an
        // earlier mapping.
        if (vUsedColumns.Contains(vMapping.column))
        {
          vSkippedCount++;
          AddLog(string.Format(Properties.Resources.Str14322, vTargetTag.label));
          continue;
        }

        // The selection is set before the handler is attached, so this change does not clear the
        // highlight that follows.
        vTargetCmb.SelectedIndex = vItemIndex;
        vTargetCmb.Background = new SolidColorBrush(Color.FromRgb(221, 235, 247));
        vTargetCmb.Foreground = new SolidColorBrush(Color.FromRgb(0, 96, 223));
        vTargetCmb.FontWeight = FontWeights.Bold;
        vTargetCmb.ToolTip = _isRestore ? Properties.Resources.Str14331 : string.Format(Properties.Resources.Str14332, vMapping.confidence.ToString("0.00"));
        // Removing before adding keeps a single subscription when a combo is filled again.
        vTargetCmb.SelectionChanged -= AutoMappedComboBox_SelectionChanged;
        vTargetCmb.SelectionChanged += AutoMappedComboBox_SelectionChanged;
        vUsedColumns.Add(vMapping.column);
        vAppliedCount++;
      }

      if (_isRestore)
      {
        AddLog(string.Format(Properties.Resources.Str14323, vAppliedCount.ToString(), vSkippedCount.ToString()));
      }
      else
      {
        AddLog(string.Format(Properties.Resources.Str14324, vAppliedCount.ToString(), vSkippedCount.ToString()));
      }

      // Counts headers left unused by any combo, manual or automatic. For example, 10 headers with
      // 7 distinct selected columns logs 3.
      if (vAppliedCount > 0)
      {
        int vExcelColumnsCount = GetExcelHeaders().Count;
        List<int> vRealMappedExcelColumns = new List<int>();
        foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
        {
          if (cmb.SelectedIndex > 0)
          {
            int vColIdx = cmb.SelectedIndex - 1;
            if (!vRealMappedExcelColumns.Contains(vColIdx))
            {
              vRealMappedExcelColumns.Add(vColIdx);
            }
          }
        }
        int vSkippedExcelCount = vExcelColumnsCount - vRealMappedExcelColumns.Count;
        if (vSkippedExcelCount > 0)
        {
          AddLog(string.Format(Properties.Resources.Str14325, vSkippedExcelCount.ToString()));
        }
      }
    }

    /// <summary>
    /// Runs on the UI thread, and the wait cursor, disabled button and WaitDialog cover the
    /// blocking RequestMapping call. The finally block restores them on every exit path, including
    /// early returns and exceptions.
    /// </summary>
    private void btnAutoMapping_Click(object sender, RoutedEventArgs e)
    {
      Cursor = Cursors.Wait;
      btnAutoMapping.IsEnabled = false;

      WaitDialog vWaitDialog = null;
      try
      {
        List<string> vExcelHeaders = GetExcelHeaders();
        if (vExcelHeaders.Count > 0)
        {
          // Cached mappings are looked up by the current header list. Yes restores them and stops,
          // Cancel stops, and No falls through to a fresh request.
          Dictionary<string, int> vSavedMappings = ModColumnMappingCache.Load(m_cfgForm, vExcelHeaders);
          if (vSavedMappings != null && vSavedMappings.Count > 0)
          {
            MessageBoxResult vResult = MsgBox.ShowYesNoCancel(Properties.Resources.Str14330, Properties.Resources.Str14314);
            if (vResult == MessageBoxResult.Cancel)
            {
              return;
            }

            if (vResult == MessageBoxResult.Yes)
            {
              // Restored entries get confidence 1.0 and pass through the same checks as returned
              // mappings, so they too only fill free combos with free columns.
              List<ColumnMappingItem> vRestoreMappings = new List<ColumnMappingItem>();
              foreach (KeyValuePair<string, int> vSavedMapping in vSavedMappings)
              {
                vRestoreMappings.Add(new ColumnMappingItem()
                {
                  field = vSavedMapping.Key,
                  column = vSavedMapping.Value,
                  confidence = 1.0
                });
              }

              ApplyColumnMappings(vRestoreMappings, true);
              return;
            }
          }
        }

        ColumnMappingRequest vRequest = BuildAutoMappingRequest();
        // BuildAutoMappingRequest has already logged the reason when it returns null.
        if (vRequest == null) return;

        vWaitDialog = new WaitDialog(Owner, Properties.Resources.Str14329);
        ColumnMappingApiResult vApiResult = ModColumnMappingApi.RequestMapping(vRequest);
        // A failed result is only logged, and no combo is changed.
        if (vApiResult.success == false)
        {
          AddLog(string.Format(Properties.Resources.Str14326, vApiResult.errorMessage));
          return;
        }

        ApplyColumnMappings(vApiResult.mappings);
      }
      catch (Exception ex)
      {
        // Any exception in loading, requesting or applying is shown as its message text in a
        // message box and is not rethrown.
        MsgBox.ShowInformation(ex.Message, "");
      }
      finally
      {
        btnAutoMapping.IsEnabled = true;
        Cursor = Cursors.Arrow;
        if (vWaitDialog != null)
        {
          vWaitDialog.Close();
        }
      }
    }

    private void btnAutoMappingHelp_Click(object sender, RoutedEventArgs e)
    {
      // Shows the auto-mapping help text with the same title used by the restore prompt.
      MsgBox.ShowInformation(Properties.Resources.Str14333, Properties.Resources.Str14314);
    }

	}
}
