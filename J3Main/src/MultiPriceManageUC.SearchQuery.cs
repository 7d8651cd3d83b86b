/*
 * Rebuilds the multi-price grid each time the query button is clicked, then runs the loading steps
 * for it. The handler first trims columns and bands from an earlier query back to the base layout
 * and calls Select_Base. It then reads price names from the query built by GetSqlMutilPriceName
 * and adds one band of eleven columns for each price level chosen in cmbMultiNumber, adding a
 * column of the same field name to m_dtTable for each grid column. Add_Multi_Basic,
 * Add_Multi_Value and LoadDataTable run in that order, and DispRealMPriceInfo is then called once
 * per row of m_dtTable. Editability and visibility follow the option checkboxes and
 * m_Is_AuthorityInput.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf;

using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;

using DevExpress.XtraEditors;


using System.Data.SqlClient;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Settings;

namespace J3Main
{
    /// <summary>
	/// MultiPriceManageUC.xaml에 대한 상호 작용 논리
	/// </summary>

	public partial class MultiPriceManageUC : MdiChildCommon
	{
        #region 조회버튼Click
        /// <summary>
        /// Click handler for the query button, and the only method here; everything it builds is
        /// keyed by the level number i, so a field such as price2 belongs to band Band_2.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor and the WaitDialog stay up for the whole rebuild and load, and are
            // reset only by the last lines of the method.
            this.Cursor = Cursors.Wait;
            WaitDialog dlg = null;
            dlg = new WaitDialog(Application.Current.MainWindow, Properties.Resources.Str05265);

            // Is_Save_type stays false for the whole rebuild and row fill, and is set back to true
            // only after every row has gone through DispRealMPriceInfo.
            Is_Save_type = false;

            // The grid is detached from its rows while its columns and bands are removed and
            // recreated.
            dataGrid1.ItemsSource = null;

            // Format conditions are cleared so the red-text rules from an earlier query are not
            // kept alongside the new ones.
            this.dataview.FormatConditions.Clear();
            // BeginUpdate and EndUpdate batch the column removals into one grid update.
            this.dataGrid1.Columns.BeginUpdate();
            int i;

            // Both indexes are captured before anything is removed, and the loop below keeps
            // adding to them. Only columns whose index is greater than the last index of band 0
            // are removed. Example: if band 0 holds 12 columns and the grid has 34, indexes 33
            // down to 12 are removed and 12 columns remain.
            var Column_LastIdx = dataGrid1.Columns.Count - 1;
            var Basic_LastIdx = dataGrid1.Bands[0].Columns.Count - 1;
            // Removal runs from the end backwards so the indexes still to be removed do not shift.
            for (i = Column_LastIdx; i > Basic_LastIdx; i--) { dataGrid1.Columns.RemoveAt(i); }

            var Band_LastIdx = dataGrid1.Bands.Count - 1;
            // Bands 0 and 1 are kept; all bands from index 2 upward are the per-level bands from
            // an earlier query and are removed.
            for (i = Band_LastIdx; i > 1; i--) { dataGrid1.Bands.RemoveAt(i); }

            this.dataGrid1.Columns.EndUpdate();

            
            

            // Select_Base runs before any per-level columns are added to m_dtTable.
            Select_Base();

            int iCount = 0;
            // The number of price levels comes from cmbMultiNumber. If no value is selected,
            // ToString on null throws, and a value that is not an integer makes int.Parse throw.
            iCount = int.Parse(this.cmbMultiNumber.SelectedValue.ToString());

            String Sql;
            Sql = GetSqlMutilPriceName();
            // ValueTable supplies one header name per level, taken by row position: row 0 names
            // level 1, row 1 names level 2.
            DataTable ValueTable = GVar.Db.GetDataTable(Sql, true, false);

            // The conditions are cleared again right before the loop, so the per-level red-text
            // rules start from an empty list.
            this.dataview.FormatConditions.Clear();
            this.dataGrid1.Columns.BeginUpdate();
            //*************************Format 
            for (i = 1; i <= iCount; i++)
            {
                // Kw is the name row for level i, or null when the query returned fewer rows than
                // levels. Example: with 3 levels and 2 rows, level 3 has no name row.
                DataRow Kw = null;
                if (ValueTable.Rows.Count >= i)
                {
                    Kw = ValueTable.Rows[i - 1];
                }
                else { Kw = null; }

                GridControlBand band = new GridControlBand();
                if (Kw != null)
                { band.Header = Kw["pricename"]; }
                else
                {
                    // A level with no name row gets a resource string plus a number as its header:
                    // m_iMultiPriceSeq when it is positive, otherwise the level number i.
                    if (m_iMultiPriceSeq > 0)
                        band.Header = Properties.Resources.Str00944 + m_iMultiPriceSeq.ToString();
                    else 
                        band.Header = Properties.Resources.Str00944 + i.ToString();

                }
                // Bands are named Band_1, Band_2 and so on; VisibleIndex continues from the band
                // count captured before the old bands were removed.
                band.Name = "Band_" + i.ToString();
                band.VisibleIndex = Band_LastIdx++;
                band.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                // The first four columns of each band (nidx, ocode, biztype, seq) are hidden and
                // left out of the column chooser; they exist so each row can hold these values per
                // level. Their m_dtTable columns are added by name only, so they are string
                // columns.
                GridColumn Column_nidx = new GridColumn();
                Column_nidx.Header = Properties.Resources.Str05264;
                Column_nidx.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_nidx.FieldName = "nidx" + i.ToString();
                Column_nidx.Name = "nidx" + i.ToString();
                // Each new column takes the next visible index after the last column counted
                // before removal, so the levels appear in order after the base columns.
                Column_nidx.VisibleIndex = Column_LastIdx++;
                Column_nidx.Visible = false;
                Column_nidx.ShowInColumnChooser = false;
                this.dataGrid1.Columns.Add(Column_nidx);
                m_dtTable.Columns.Add(Column_nidx.FieldName);


                GridColumn Column_1 = new GridColumn();
                Column_1.Header = Properties.Resources.Str00758;
                Column_1.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_1.FieldName = "ocode" + i.ToString();
                Column_1.Name = "ocode" + i.ToString();
                Column_1.VisibleIndex = Column_LastIdx++;
                Column_1.Visible = false;
                Column_1.ShowInColumnChooser = false;
                this.dataGrid1.Columns.Add(Column_1);
                m_dtTable.Columns.Add(Column_1.FieldName);


                GridColumn Column_2 = new GridColumn();
                Column_2.Header = Properties.Resources.Str01037;
                Column_2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_2.FieldName = "biztype" + i.ToString();
                Column_2.Name = "biztype" + i.ToString();
                Column_2.VisibleIndex = Column_LastIdx++;
                Column_2.Visible = false;
                Column_2.ShowInColumnChooser = false;
                this.dataGrid1.Columns.Add(Column_2);
                m_dtTable.Columns.Add(Column_2.FieldName);


                GridColumn Column_3 = new GridColumn();
                Column_3.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_3.Header = Properties.Resources.Str00117;
                Column_3.FieldName = "seq" + i.ToString();
                Column_3.Name = "seq" + i.ToString();
                Column_3.VisibleIndex = Column_LastIdx++;
                Column_3.Visible = false;
                Column_3.ShowInColumnChooser = false;
                this.dataGrid1.Columns.Add(Column_3);
                m_dtTable.Columns.Add(Column_3.FieldName);


                // price_type holds the Key of the chosen combo item, so its m_dtTable column is
                // Int32 and the combo shows the matching Value.
                GridColumn Column_4 = new GridColumn();
                Column_4.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_4.Header = Properties.Resources.Str01904;
                Column_4.FieldName = "price_type" + i.ToString();
                Column_4.Name = "price_type" + i.ToString();
                Column_4.VisibleIndex = Column_LastIdx++;
                Column_4.CellStyle = this.dataGrid1.Columns["packqty"].CellStyle;
                Style sw = new Style(typeof(LightweightCellEditor));
                sw.Setters.Add(new Setter(LightweightCellEditor.BackgroundProperty, System.Windows.Media.Brushes.White)); 

                // price_type is editable only when chkTypeLock is unchecked and
                // m_Is_AuthorityInput is true. Locked cells borrow the cell style of the code
                // column, editable cells that of the packqty column.
                if (this.chkTypeLock.IsChecked == true)
                {
                    Column_4.CellStyle = this.dataGrid1.Columns["code"].CellStyle;
                    Column_4.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                }
                else if (m_Is_AuthorityInput == false)
                {

                    Column_4.CellStyle = this.dataGrid1.Columns["code"].CellStyle;
                    Column_4.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                }
                else
                {
                    Column_4.CellStyle = this.dataGrid1.Columns["packqty"].CellStyle;
                    Column_4.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                }
                if (this.chkMTypeHide.IsChecked == true)
                {
                    Column_4.Visible = false;
                }
                else
                {
                    Column_4.Visible = true;
                }

                Column_4.Width = 80;
                // The combo only offers its list items; text cannot be typed, and AllowNullInput
                // lets a cell stay empty.
                ComboBoxEditSettings cs = new ComboBoxEditSettings();
                cs.Name = "OpComboBox" + i.ToString();
                cs.AllowNullInput = true;
                cs.DisplayMember = "Value";
                cs.IsTextEditable = false;
                cs.ValidateOnTextInput = false;
                cs.ValueMember = "Key";
                Column_4.EditSettings = cs;

                this.dataGrid1.Columns.Add(Column_4);
                m_dtTable.Columns.Add(Column_4.FieldName, typeof(Int32));
                List<KeyValuePair<int, string>> source = new List<KeyValuePair<int, string>>();

                // The three keys 0, 1 and 2 are the same in both modes; chkMTypeSimp only decides
                // whether they are shown as the symbols "=", "+" and "%" or as resource text.
                if (this.chkMTypeSimp.IsChecked == true)
                {
                    source.Add(new KeyValuePair<int, string>(0, "="));
                    source.Add(new KeyValuePair<int, string>(1, "+"));
                    source.Add(new KeyValuePair<int, string>(2, "%"));
                }
                else
                {
                    source.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str01877));
                    source.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01883));
                    source.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str01882));
                }

                cs.ItemsSource = source;



                // The price column borrows the edit settings of the buyprice column and is
                // editable only when m_Is_AuthorityInput is true; unlike price_type, chkTypeLock
                // does not affect it.
                GridColumn Column_5 = new GridColumn();
                Column_5.Header = Properties.Resources.Str00932;
                Column_5.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_5.FieldName = "price" + i.ToString();
                Column_5.Name = "price" + i.ToString();
                Column_5.VisibleIndex = Column_LastIdx++;
                Column_5.Width = 80;
                Column_5.EditSettings = this.dataGrid1.Columns["buyprice"].EditSettings;

                if (m_Is_AuthorityInput == false)
                {
                    Column_5.CellStyle = this.dataGrid1.Columns["code"].CellStyle;
                    Column_5.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                }
                else
                {
                    Column_5.CellStyle = this.dataGrid1.Columns["packqty"].CellStyle;
                    Column_5.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                }
                if (this.chkMPriceHide.IsChecked == true)
                {
                    Column_5.Visible = false;
                }
                else
                {
                    Column_5.Visible = true;
                }
                Column_5.EditSettings.HorizontalContentAlignment = DevExpress.Xpf.Editors.Settings.EditSettingsHorizontalAlignment.Right;

                // A RedText rule shows negative values of this level's price in red; price_cal,
                // percent and profit get the same rule below.
                DevExpress.Xpf.Grid.FormatCondition Column_formatConsition5 = new DevExpress.Xpf.Grid.FormatCondition();
                Column_formatConsition5.Expression = "[price" + i.ToString() + "]  < 0";
                Column_formatConsition5.FieldName = "price" + i.ToString();
                Column_formatConsition5.PredefinedFormatName = "RedText";
                this.dataview.FormatConditions.Add(Column_formatConsition5);


                this.dataGrid1.Columns.Add(Column_5);
                m_dtTable.Columns.Add(Column_5.FieldName, typeof(System.Double));
                // The price column is given OptPriceDecNum decimals from the configuration; the
                // boolean flags are passed exactly as for price_cal.
                this.dataGrid1.SetColumnTypeNumber(Column_5.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true, true);

                // price_cal uses the same buyprice edit settings and decimal count as price, and
                // has no AllowEditing setting of its own. Its visibility follows chkMResultHide.
                GridColumn Column_6 = new GridColumn();
                Column_6.Header = Properties.Resources.Str00936; ;
                Column_6.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_6.FieldName = "price_cal" + i.ToString();
                Column_6.Name = "price_cal" + i.ToString();
                Column_6.Width = 80;
                Column_6.VisibleIndex = Column_LastIdx++;
                Column_6.EditSettings = this.dataGrid1.Columns["buyprice"].EditSettings;
                Column_6.EditSettings.HorizontalContentAlignment = DevExpress.Xpf.Editors.Settings.EditSettingsHorizontalAlignment.Right;
                if (this.chkMResultHide.IsChecked == true)
                {
                    Column_6.Visible = false;
                }
                else
                {
                    Column_6.Visible = true;
                }
                DevExpress.Xpf.Grid.FormatCondition Column_formatConsition6 = new DevExpress.Xpf.Grid.FormatCondition();
                Column_formatConsition6.Expression = "[price_cal" + i.ToString() + "]  < 0";
                Column_formatConsition6.FieldName = "price_cal" + i.ToString();
                Column_formatConsition6.PredefinedFormatName = "RedText";
                this.dataview.FormatConditions.Add(Column_formatConsition6);

                this.dataGrid1.Columns.Add(Column_6);
                m_dtTable.Columns.Add(Column_6.FieldName, typeof(System.Double));
                this.dataGrid1.SetColumnTypeNumber(Column_6.Name, GVar.ConfigDB.OptPriceDecNum, false, false, true, true);


                // percent is a Double column shown as a percentage with 2 decimals; its visibility
                // follows chkMPctHide.
                GridColumn Column_7 = new GridColumn();
                Column_7.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_7.Header = "%";
                Column_7.FieldName = "percent" + i.ToString();
                Column_7.Name = "percent" + i.ToString();

                DevExpress.Xpf.Grid.FormatCondition Column_formatConsition7 = new DevExpress.Xpf.Grid.FormatCondition();
                Column_formatConsition7.Expression = "[percent" + i.ToString() + "]  < 0";
                Column_formatConsition7.FieldName = "percent" + i.ToString();
                Column_formatConsition7.PredefinedFormatName = "RedText";
                this.dataview.FormatConditions.Add(Column_formatConsition7);

                if (this.chkMPctHide.IsChecked == true)
                {
                    Column_7.Visible = false;
                }
                else
                {
                    Column_7.Visible = true;
                }
                Column_7.Width = 80;
                Column_7.VisibleIndex = Column_LastIdx++;
                this.dataGrid1.Columns.Add(Column_7);
                m_dtTable.Columns.Add(Column_7.FieldName, typeof(System.Double));
                this.dataGrid1.SetColumnTypePercent(Column_7.Name, 2, true);

                // The two update columns, data_updated and data_updater, hold text and are hidden
                // only when chkHidedataupdater is checked; no branch here makes them visible
                // otherwise.
                GridColumn Column_8 = new GridColumn();
                Column_8.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_8.Header = "입력값수정일시";
                Column_8.FieldName = "data_updated" + i.ToString();
                Column_8.Name = "data_updated" + i.ToString();

                Column_8.VisibleIndex = Column_LastIdx++;
                if (this.chkHidedataupdater.IsChecked == true)
                {
                    Column_8.Visible = false;
                }
                this.dataGrid1.Columns.Add(Column_8);
                m_dtTable.Columns.Add(Column_8.FieldName);


                GridColumn Column_9 = new GridColumn();
                Column_9.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_9.Header = "입력값수정자";
                Column_9.FieldName = "data_updater" + i.ToString();
                Column_9.Name = "data_updater" + i.ToString();
                Column_9.VisibleIndex = Column_LastIdx++;
                if (this.chkHidedataupdater.IsChecked == true)
                {
                    Column_9.Visible = false;
                }

                this.dataGrid1.Columns.Add(Column_9);
                m_dtTable.Columns.Add(Column_9.FieldName);


                // profit is a Double column shown as a percentage with 2 decimals. No checkbox
                // here controls its visibility.
                GridColumn Column_10 = new GridColumn();
                Column_10.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                Column_10.Header = "이익률";
                Column_10.FieldName = "profit" + i.ToString();
                Column_10.Name = "profit" + i.ToString();

                DevExpress.Xpf.Grid.FormatCondition Column_formatConsition10 = new DevExpress.Xpf.Grid.FormatCondition();
                Column_formatConsition10.Expression = "[profit" + i.ToString() + "]  < 0";
                Column_formatConsition10.FieldName = "profit" + i.ToString();
                Column_formatConsition10.PredefinedFormatName = "RedText";
                this.dataview.FormatConditions.Add(Column_formatConsition10);

                Column_10.Width = 80;
                Column_10.VisibleIndex = Column_LastIdx++;
                this.dataGrid1.Columns.Add(Column_10);
                m_dtTable.Columns.Add(Column_10.FieldName, typeof(System.Double));
                this.dataGrid1.SetColumnTypePercent(Column_10.Name, 2, true);


                // The order in which columns are added to the band sets the order of the eleven
                // columns under its header.
                band.Columns.Add(Column_nidx);
                band.Columns.Add(Column_1);
                band.Columns.Add(Column_2);
                band.Columns.Add(Column_3);
                band.Columns.Add(Column_4);
                band.Columns.Add(Column_5);
                band.Columns.Add(Column_6);
                band.Columns.Add(Column_7);

                band.Columns.Add(Column_8);
                band.Columns.Add(Column_9);


                band.Columns.Add(Column_10);
                this.dataGrid1.Bands.Add(band);

            }
            // The isselect column is added once, after all levels, and belongs to no band. Its
            // m_dtTable column is a Double.
            GridColumn Column_isselect = new GridColumn();
            Column_isselect.Name = "여부";
            Column_isselect.FieldName = "isselect";
            Column_isselect.Header = "여부";
            this.dataGrid1.Columns.Add(Column_isselect);
            m_dtTable.Columns.Add(Column_isselect.FieldName, typeof(System.Double));

            this.dataGrid1.Columns.EndUpdate();



            // These steps run only after every level's columns exist in both the grid and
            // m_dtTable, and in this order: Add_Multi_Basic, Add_Multi_Value, then LoadDataTable.
            Add_Multi_Basic();
            Add_Multi_Value();

            LoadDataTable();
            // The row count is read after LoadDataTable, so DispRealMPriceInfo is called for each
            // row it produced; an empty table skips the loop.
            int iRowCount = m_dtTable.Rows.Count;
            int iRowLoop;

            for (iRowLoop = 0; iRowLoop < iRowCount; iRowLoop++)
            {
                DispRealMPriceInfo(iRowLoop);
            }
            Is_Save_type = true;

            // Visibility of price_cal and percent is set again from the checkboxes after loading,
            // so the final state of these columns matches chkMResultHide and chkMPctHide.
            // GetColumnByFieldName relies on each level from 1 to iCount having been built above.
            for (int Idx = 1; Idx <= iCount; Idx++)
            {
                if (this.chkMResultHide.IsChecked == true)
                {
                    dataGrid1.Columns.GetColumnByFieldName("price_cal" + Idx.ToString()).Visible = false;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("price_cal" + Idx.ToString()).Visible = true;
                }


                if (this.chkMPctHide.IsChecked == true)
                {
                    dataGrid1.Columns.GetColumnByFieldName("percent" + Idx.ToString()).Visible = false;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("percent" + Idx.ToString()).Visible = true;
                }
            }

            // The dialog and cursor are reset only when every step above has completed.
            if (dlg != null)
            {
                dlg.Close();
            }

            this.Cursor = Cursors.Arrow;
        }
        #endregion
    }
}
