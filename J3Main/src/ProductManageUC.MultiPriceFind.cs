/*
 * Builds three grid columns for each price tier row in m_multiDt: a price column
 * "Multi_Price"+seq, a rate column "percent"+seq and a "seq"+seq column. It also adds matching
 * typed data columns to m_dtTable, or to the table of a single passed-in row. Select_Multi_Find
 * walks the tiers in row order and either refreshes a column that is already shown or builds a new
 * one, checking bColumnsChoose before each add. It then hides whole tiers flagged in their
 * "hidden" field through HideTierColumn. Once the columns exist, it hands the code and row on to
 * Add_MultiPrice.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Speech.Synthesis;
using Microsoft.Win32;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using Newtonsoft.Json.Linq;
using DevExpress.Xpf.Core;

namespace J3Main
{
    /// <summary>
    /// ProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductManageUC : MdiChildCommon
    {
        /// <summary>
        /// With bFirstFind true, DeleteMutilPrice runs first and every existing-column branch below
        /// is bypassed, because each begins with !bFirstFind, so all three column families take the
        /// new-column path. With tmpRow set, new columns go into tmpRow.Table only and are not put
        /// on the grid. m_multiDt must hold at least _multipricecnt rows, since tier rows are read
        /// by position.
        /// </summary>
        void Select_Multi_Find(string _code = "", System.Data.DataRow tmpRow = null, bool bFirstFind = false)
        {
            // Start position for columns created below; each new GridColumn takes the current
            // value and then bumps it, even when that column is never added to the grid. Example:
            // with 10 grid columns the first new column gets VisibleIndex 9 and the next gets 10.
            int seqeach = dataGrid1.Columns.Count - 1;
            int itemIndex = dataGrid1.Columns.Count - 1;

            int row = 0;
            if(bFirstFind)
            {
                // Runs before the null check on m_multiDt, so it happens even when there are no
                // tiers to rebuild.
                DeleteMutilPrice();
            }

            if (m_multiDt == null)
                return;

            // i only counts iterations; row does the indexing and goes from 0 to _multipricecnt -
            // 1. If _multipricecnt is 0 or less the body never runs and only Add_MultiPrice is
            // called.
            for (int i = 1; i <= _multipricecnt; i++)
            {
                System.Data.DataRow dr = m_multiDt.Rows[row];                
                // Existing-column path: taken only when this is not a first find, bColumnsChoose
                // does not claim the name, and the column is already on the grid and visible.
                // Hidden or absent columns fall to the else branch.
                if( !bFirstFind && !bColumnsChoose("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()) && dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()) != null
                    && dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()).Visible)
                {
                    // The header is refreshed from the tier row, so a renamed tier shows its
                    // current name.
                    dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()).Header = dr["pricename"];
                    itemIndex = dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()).VisibleIndex;                        

                    // The grid column can exist while the backing table lacks it; the table column
                    // is added as double to hold the price values.
                    if (m_dtTable != null && !m_dtTable.Columns.Contains("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()))
                    {
                        m_dtTable.Columns.Add("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString(), typeof(double));

                        if (!bColumnsChoose("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()))
                        {
                            dataGrid1.Columns["Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()].Visible = true;
                            dataGrid1.Columns["Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()].ShowInColumnChooser = true;
                        }
                        else
                        {
                            dataGrid1.Columns["Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()].Visible = false;
                            dataGrid1.Columns["Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()].ShowInColumnChooser = true;
                        }
                    }
                }
                else
                {
                    // 신규 추가
                    GridColumn column = new GridColumn();
                    column.Header = dr["pricename"];
                    column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    column.FieldName = "Multi_Price" + m_multiDt.Rows[row]["seq"].ToString();
                    column.Name = "Multi_Price" + m_multiDt.Rows[row]["seq"].ToString();

                    column.VisibleIndex = seqeach++;
                    // The new price column starts hidden but is listed in the column chooser, so a
                    // user can show it by hand.
                    column.Visible = false;
                    column.ShowInColumnChooser = true;

                    // A passed-in row takes priority: its table gets the column, and the grid and
                    // m_dtTable are left unchanged for this family.
                    if (tmpRow != null)
                    {
                        tmpRow.Table.Columns.Add(column.FieldName, typeof(double));
                    }
                    else if (dataGrid1.Columns.GetColumnByFieldName(column.FieldName) == null)
                    {
                        // The grid column and its table column are added only when bColumnsChoose
                        // does not claim the name; otherwise nothing is added for this tier's
                        // price.
                        if (!bColumnsChoose("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString()))
                        {
                            dataGrid1.Columns.Add(column);
                            // Price cells are formatted with the number of decimals configured in
                            // GVar.ConfigDB.OptPriceDecNum.
                            dataGrid1.SetColumnTypeNumber(column.Name, GVar.ConfigDB.OptPriceDecNum);
                            if (m_dtTable != null)
                            {
                                m_dtTable.Columns.Add(column.FieldName, typeof(double));
                            }
                        }
                    }
                    else if (m_dtTable != null && !m_dtTable.Columns.Contains(column.FieldName) && !bColumnsChoose(column.FieldName))
                    {
                        // Reached when the column is already on the grid but hidden, or on a first
                        // find; only the backing table is filled in, and again not when
                        // bColumnsChoose claims the name.
                        m_dtTable.Columns.Add(column.FieldName, typeof(double));
                    }
                }

                // Rate columns are handled only when chkBuypriceHide is not checked, and a null
                // IsChecked counts as unchecked. When it is checked, no percent columns are
                // touched or built for any tier.
                if(chkBuypriceHide.IsChecked != true)
                {
                    if (!bFirstFind && !bColumnsChoose("percent" + m_multiDt.Rows[row]["seq"].ToString()) && dataGrid1.Columns.GetColumnByFieldName("percent" + m_multiDt.Rows[row]["seq"].ToString()) != null
                        && dataGrid1.Columns.GetColumnByFieldName("percent" + m_multiDt.Rows[row]["seq"].ToString()).Visible)
                    {
                        // A config value of "1" for this key hides an existing rate column; the
                        // default "0" leaves it as it is.
                        if (GVar.ConfigDB.GetValue("다중단가_이익률숨김", "0") == "1")
                        {
                            dataGrid1.Columns.GetColumnByFieldName("percent" + m_multiDt.Rows[row]["seq"].ToString()).Visible = false;
                            dataGrid1.Columns.GetColumnByFieldName("percent" + m_multiDt.Rows[row]["seq"].ToString()).ShowInColumnChooser = false;
                        }

                        if (dataGrid1.Columns.GetColumnByFieldName("percent" + m_multiDt.Rows[row]["seq"].ToString()).VisibleIndex + 1 == dataGrid1.Columns.GetColumnByFieldName("percent" + m_multiDt.Rows[row]["seq"].ToString()).VisibleIndex)
                            dataGrid1.Columns.GetColumnByFieldName("percent" + m_multiDt.Rows[row]["seq"].ToString()).Header = Properties.Resources.Str00110;
                        else
                            dataGrid1.Columns.GetColumnByFieldName("percent" + m_multiDt.Rows[row]["seq"].ToString()).Header = Properties.Resources.Str00110 + "(" + m_multiDt.Rows[row]["pricename"].ToString() + ")";

                        dataGrid1.Columns.GetColumnByFieldName("percent" + m_multiDt.Rows[row]["seq"].ToString()).ShowInColumnChooser = true;
                        itemIndex++;

                        if (m_dtTable != null && !m_dtTable.Columns.Contains("percent" + m_multiDt.Rows[row]["seq"].ToString()))
                        {
                            m_dtTable.Columns.Add("percent" + m_multiDt.Rows[row]["seq"].ToString(), typeof(double));

                            if (!bColumnsChoose("percent" + m_multiDt.Rows[row]["seq"].ToString()))
                            {
                                dataGrid1.Columns["percent" + m_multiDt.Rows[row]["seq"].ToString()].Visible = true;
                            }
                            else
                            {
                                dataGrid1.Columns["percent" + m_multiDt.Rows[row]["seq"].ToString()].Visible = false;
                            }
                        }
                    }
                    else
                    {
                        // 신규 추가
                        GridColumn column = new GridColumn();
                        column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                        column.Header = Properties.Resources.Str00110 + "(" + m_multiDt.Rows[row]["pricename"].ToString() + ")";
                        column.FieldName = "percent" + m_multiDt.Rows[row]["seq"].ToString();
                        column.Name = "percent" + m_multiDt.Rows[row]["seq"].ToString();
                        column.Width = 80;
                        column.VisibleIndex = seqeach++;
                        column.ShowInColumnChooser = true;
                        // Unlike the new price and seq columns, the new rate column is not set
                        // hidden here, so it keeps the grid's default visibility unless the config
                        // flag is "1".
                        if (GVar.ConfigDB.GetValue("다중단가_이익률숨김", "0") == "1")
                        {
                            column.Visible = false;
                        }
                        // Reuses the editor settings of the "buyrate" column, so that column must
                        // already be on the grid before a new rate column is built.
                        column.EditSettings = dataGrid1.Columns["buyrate"].EditSettings;

                        if (tmpRow != null)
                        {
                            tmpRow.Table.Columns.Add(column.FieldName, typeof(double));
                        }
                        else if (dataGrid1.Columns.GetColumnByFieldName(column.FieldName) == null)
                        {
                            if (!bColumnsChoose("percent" + m_multiDt.Rows[row]["seq"].ToString()))
                            {
                                dataGrid1.Columns.Add(column);
                                // Rate cells are formatted as percentages with two decimals.
                                dataGrid1.SetColumnTypePercent(column.Name, 2);
                                if (m_dtTable != null)
                                {
                                    m_dtTable.Columns.Add(column.FieldName, typeof(double));
                                }
                            }
                        }
                        else if (m_dtTable != null && !m_dtTable.Columns.Contains(column.FieldName) && !bColumnsChoose(column.FieldName))
                        {
                            m_dtTable.Columns.Add(column.FieldName, typeof(double));
                        }
                    }
                }



                // Same existing-column test as for price, applied to the per-tier seq column. Here
                // a visible column is hidden and taken out of the chooser rather than refreshed.
                if (!bFirstFind && !bColumnsChoose("seq" + m_multiDt.Rows[row]["seq"].ToString()) && dataGrid1.Columns.GetColumnByFieldName("seq" + m_multiDt.Rows[row]["seq"].ToString()) != null
                    && dataGrid1.Columns.GetColumnByFieldName("seq" + m_multiDt.Rows[row]["seq"].ToString()).Visible)
                {
                    dataGrid1.Columns.GetColumnByFieldName("seq" + m_multiDt.Rows[row]["seq"].ToString()).Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("seq" + m_multiDt.Rows[row]["seq"].ToString()).ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("seq" + m_multiDt.Rows[row]["seq"].ToString()).Header = Properties.Resources.Str00117;
                    itemIndex++;

                    if (m_dtTable != null && !m_dtTable.Columns.Contains("seq" + m_multiDt.Rows[row]["seq"].ToString()))
                    {
                        m_dtTable.Columns.Add("seq" + m_multiDt.Rows[row]["seq"].ToString(), typeof(double));

                        if (!bColumnsChoose("seq" + m_multiDt.Rows[row]["seq"].ToString()))
                        {
                            dataGrid1.Columns["seq" + m_multiDt.Rows[row]["seq"].ToString()].Visible = true;
                            dataGrid1.Columns["seq" + m_multiDt.Rows[row]["seq"].ToString()].ShowInColumnChooser = true;
                        }
                        else
                        {
                            dataGrid1.Columns["seq" + m_multiDt.Rows[row]["seq"].ToString()].Visible = false;
                            dataGrid1.Columns["seq" + m_multiDt.Rows[row]["seq"].ToString()].ShowInColumnChooser = true;
                        }
                    }
                }
                else
                {
                    GridColumn column = new GridColumn();
                    column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    column.Header = Properties.Resources.Str00117;
                    column.FieldName = "seq" + m_multiDt.Rows[row]["seq"].ToString();
                    column.Name = "seq" + m_multiDt.Rows[row]["seq"].ToString();

                    column.VisibleIndex = seqeach++;
                    // A new seq column is always hidden and kept out of the chooser, and its data
                    // column is typed int where the price and rate columns use double.
                    column.Visible = false;
                    column.ShowInColumnChooser = false;

                    if (tmpRow != null)
                    {
                        tmpRow.Table.Columns.Add(column.FieldName, typeof(int));
                    }
                    else if (dataGrid1.Columns.GetColumnByFieldName(column.FieldName) == null)
                    {
                        if (!bColumnsChoose("seq" + m_multiDt.Rows[row]["seq"].ToString()))
                        {
                            dataGrid1.Columns.Add(column);
                            // Unlike the price and rate paths, this one checks m_dtTable for the
                            // column first, so an existing table column is not added a second
                            // time.
                            if (m_dtTable != null && !m_dtTable.Columns.Contains(column.FieldName))
                            {
                                m_dtTable.Columns.Add(column.FieldName, typeof(int));
                            }
                        }
                    }
                    else if (m_dtTable != null && !m_dtTable.Columns.Contains(column.FieldName) && !bColumnsChoose(column.FieldName))
                    {
                        m_dtTable.Columns.Add(column.FieldName, typeof(int));
                    }

                }

                // Tiers flagged hidden = "1" have all three columns hidden and taken out of the
                // chooser. A column that is not on the grid is skipped. That happens when the
                // percent block was skipped, when tmpRow was used, or when bColumnsChoose
                // blocked the add.
                if (m_multiDt.Rows[row]["hidden"].ToString() == "1")
                {
					HideTierColumn("Multi_Price" + m_multiDt.Rows[row]["seq"].ToString());

					HideTierColumn("percent" + m_multiDt.Rows[row]["seq"].ToString());

					HideTierColumn("seq" + m_multiDt.Rows[row]["seq"].ToString());
				}

                row++;
            }
            
            // Called once after all tiers are processed, with the same code and row that came in,
            // whether or not tmpRow was used.
            Add_MultiPrice(_code, tmpRow);
        }

        /// <summary>
        /// Hides one column and removes it from the chooser. The lookup is by Name rather than
        /// FieldName; columns built above set both to the same string, so either lookup finds them.
        /// </summary>
        private void HideTierColumn(string name)
        {
            GridColumn col = dataGrid1.Columns[name];
            if (col != null)
            {
                col.Visible = false;
                col.ShowInColumnChooser = false;
            }
        }
    }
}
