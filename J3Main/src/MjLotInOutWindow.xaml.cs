/*
 * Shows the lot-level inbound and outbound history for the one stock row handed to the
 * constructor, in two side-by-side grids. The constructor stores that row and loads the per-user
 * form config, and the grid config keyed by the form config's ID. Loading runs the shared window
 * setup and styles both grids. Rendering fills the header label and runs two queries, each
 * assembled from the row's codes and bound as a DataTable. Unbound-column handlers turn numeric
 * type codes into display text, and closing saves the grid layouts and pane widths that the next
 * load reads back.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfForms.ZipCode; 

using MjWpfControls;
using MjLib.DB;
using DevExpress.Xpf.Bars;


namespace J3Main
{
    /// <summary>
    /// MjLotInOutWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MjLotInOutWindow : Window
    {
        /// <summary>
        /// Per-user settings for this window; holds the cdf_left and cdf_right pane widths written
        /// on closing and parsed in InitSpread, and its ID selects the grid config.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        
        /// <summary>
        /// Tables currently bound to dataGrid1 and dataGrid2; each refresh disposes the old one and
        /// binds a newly fetched one.
        /// </summary>
        DataTable m_dtTable_Buy;
        DataTable m_dtTable_Sale;
        /// <summary>
        /// Row the window describes; the queries and header read pcode, ocode, scode, pcode1, pname
        /// and norm from it, plus rcode and rccode when the WMS addon is on.
        /// </summary>
        DataRow m_nRow;

        public MjLotInOutWindow(DataRow _dRow)
        {
            InitializeComponent();
            
            // The grid config is fetched with the form config's ID, so the form config has to be
            // loaded first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_nRow = _dRow;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step returns false the window closes here, before the grids are
            // styled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitSpread();
        }
        private void InitSpread()
        {
            GridLengthConverter gLC = new GridLengthConverter();
            // "-1" is the default returned when no width was saved, and it gives both panes "1*"
            // so they split evenly. A saved value is GridLength.ToString text from Window_Closing,
            // such as "2*" or "350", which GridLengthConverter parses back into the same width.
            if (m_cfgForm.GetValue("cdf_left", "-1") == "-1")
            {
                cdf_left.Width = (GridLength)gLC.ConvertFromString("1*");
            } else {
                cdf_left.Width = (GridLength)gLC.ConvertFromString(m_cfgForm.GetValue("cdf_left", "0").ToString());
            }
            if (m_cfgForm.GetValue("cdf_right", "-1") == "-1")
            {
                cdf_right.Width = (GridLength)gLC.ConvertFromString("1*");
            } else {
                cdf_right.Width = (GridLength)gLC.ConvertFromString(m_cfgForm.GetValue("cdf_right", "0").ToString());
            }

            // Column widths are set first, then each grid gets its style and quantity column.
            InitSpread1();
            InitSpread2();
        }

        private void InitSpread1()
        {
            // The quantity column and its footer Sum both use the configured decimal-place count,
            // so the total shows the same precision as the cells.
            dataGrid1.SetMjStyle(m_cfgGrid, this);            
            dataGrid1.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("f_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);            
        }
        private void InitSpread2()
        {
            dataGrid2.SetMjStyle(m_cfgGrid, this);
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);            
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();

            // These strings are what InitSpread converts on the next open; a star width is stored
            // as text like "1*", a fixed width as a plain number.
            m_cfgForm.SetValue("cdf_left", cdf_left.Width.ToString());
            m_cfgForm.SetValue("cdf_right", cdf_right.Width.ToString());

        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes a window shown with ShowDialog and returns true
            // to the caller.
            this.DialogResult = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Both queries run synchronously on the UI thread, so the wait cursor covers that time
            // and is set back to the arrow afterwards.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // The header is "[code] name spec"; for example, pcode1 "A001", pname "Bolt" and norm
            // "M6" give "[A001] Bolt M6".
            lab_prodname.Content = "[" + m_nRow["pcode1"].ToString() + "] " + m_nRow["pname"].ToString() + " " + m_nRow["norm"].ToString();

            RefreshSheet();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        private void RefreshSheet()
        {
            // The inbound and outbound lists are fetched independently, inbound first, each
            // replacing its own table.
            RefreshSheet_In();
            RefreshSheet_Out();
        }
        private void RefreshSheet_In()
        {
            string strSql = string.Empty;

            // Builds a UNION ALL of mj_lot_stock rows, one branch per in_type. Each branch joins
            // its own source tables only to build the bigo note, and the outer query sorts
            // everything by date, then by lot code.
            strSql = "SELECT";
            strSql += " a.in_type, a.dealdate, a.lot_code, a.f_qty, a.bigo";
            strSql += " FROM";
            strSql += " (SELECT";
            // Type 1 links the lot row to a purchase detail through d.mj_lot_midx = a.midx and
            // names the supplier. The inner joins drop lot rows that have no matching purchase or
            // customer.
            strSql += " 1 AS in_type, a.dealdate, a.lot_code, a.f_qty, CONCAT('입고거래처 : ', c.comp_alias) AS bigo";
            strSql += " FROM mj_lot_stock AS a";
            strSql += " INNER JOIN buy_d AS d ON a.midx = d.mj_lot_midx";
            strSql += " INNER JOIN buy_m AS m ON m.midx = d.midx";
            strSql += " INNER JOIN customers AS c ON m.ccode = c.code";            
            strSql += " WHERE";
            strSql += " a.in_type = 1";
            // Row values are pasted in as bare literals, so they must be numeric text; an empty
            // value leaves "a.pcode = " with nothing after it and the statement fails.
            strSql += " AND a.pcode = " + m_nRow["pcode"].ToString();
            strSql += " AND a.ocode = " + m_nRow["ocode"].ToString();
            strSql += " AND a.scode = " + m_nRow["scode"].ToString();
            // With the WMS addon, every branch except type 5 also filters on the rack and
            // rack-case codes.
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " AND a.rcode = " + m_nRow["rcode"].ToString();
                strSql += " AND a.rccode =" + m_nRow["rccode"].ToString();
            }
            strSql += " UNION all";
            strSql += " SELECT";
            // Type 2 is a warehouse move linked through link_key_mast to stock_move.nidx. Its note
            // names the source office and storehouse, plus the rack and rack case under WMS, which
            // is why the rack joins are added in the same condition.
            strSql += " 2 AS in_type, a.dealdate, a.lot_code, a.f_qty,";
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " CONCAT('출고사업장 : ', o.comp_name, ', 출고창고 : ', s.name, ', 출고랙 : ', r.name, ', 출고랙케이스 : ', rr.name) AS bigo";
            } else
            {
                strSql += " CONCAT('출고사업장 : ', o.comp_name, ', 출고창고 : ', s.name) AS bigo";
            }            
            strSql += " FROM mj_lot_stock AS a";
            strSql += " INNER JOIN stock_move AS b ON a.link_key_mast = b.nidx";
            strSql += " INNER JOIN offices AS o ON b.ocode_o = o.code";
            strSql += " INNER JOIN storehouses AS s ON b.scode_o = s.code";
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " INNER JOIN wms_rack AS r ON b.rcode_o = r.code";
                strSql += " INNER JOIN wms_rack_case AS rr ON b.rccode_o = rr.code";
            }
            strSql += " WHERE";
            strSql += " a.in_type = 2";
            strSql += " AND a.pcode = " + m_nRow["pcode"].ToString();
            strSql += " AND a.ocode = " + m_nRow["ocode"].ToString();
            strSql += " AND a.scode = " + m_nRow["scode"].ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " AND a.rcode = " + m_nRow["rcode"].ToString();
                strSql += " AND a.rccode =" + m_nRow["rccode"].ToString();
            }
            strSql += " UNION all";
            // Type 3 has no joined source table and an empty note, so every matching lot row is
            // listed.
            strSql += " SELECT 3 AS in_type, a.dealdate, a.lot_code, a.f_qty, '' AS bigo  FROM mj_lot_stock AS a";
            strSql += " WHERE";
            strSql += " a.in_type = 3";
            strSql += " AND a.pcode = " + m_nRow["pcode"].ToString();
            strSql += " AND a.ocode = " + m_nRow["ocode"].ToString();
            strSql += " AND a.scode = " + m_nRow["scode"].ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " AND a.rcode = " + m_nRow["rcode"].ToString();
                strSql += " AND a.rccode =" + m_nRow["rccode"].ToString();
            }
            strSql += " UNION all";
            // Type 4 is a sales return, matched on both link_key_mast and link_key_det against the
            // sale detail's midx and seq, so each lot row pairs with one detail line.
            strSql += " SELECT 4 AS in_type, a.dealdate, a.lot_code, a.f_qty, CONCAT('반품거래처 : ', c.comp_alias) AS bigo";
            strSql += " FROM mj_lot_stock AS a";
            strSql += " INNER JOIN sale_d AS d ON a.link_key_mast = d.midx AND a.link_key_det = d.seq";
            strSql += " INNER JOIN sale_m AS m ON m.midx = d.midx";
            strSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            strSql += " WHERE";
            strSql += " a.in_type = 4";
            strSql += " AND a.pcode = " + m_nRow["pcode"].ToString();
            strSql += " AND a.ocode = " + m_nRow["ocode"].ToString();
            strSql += " AND a.scode = " + m_nRow["scode"].ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " AND a.rcode = " + m_nRow["rcode"].ToString();
                strSql += " AND a.rccode =" + m_nRow["rccode"].ToString();
            }
            // Type 5 is added only with the production addon. It filters on product, office and
            // storehouse but not on rack, even when WMS is on.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                strSql += " UNION all";
                strSql += " SELECT 5 AS in_type, a.dealdate, a.lot_code, a.f_qty, CONCAT('입고사업장 : ', o.comp_name, ', 입고창고 : ', s.name) AS bigo";
                strSql += " FROM mj_lot_stock AS a";
                strSql += " INNER JOIN makelist_m AS b ON a.link_key_mast = b.midx";
                strSql += " INNER JOIN offices AS o ON b.ocode = o.code";
                strSql += " INNER JOIN storehouses AS s ON b.scode = s.code";
                strSql += " WHERE";
                strSql += " a.in_type = 5";
                strSql += " AND a.pcode = " + m_nRow["pcode"].ToString();
                strSql += " AND a.ocode = " + m_nRow["ocode"].ToString();
                strSql += " AND a.scode = " + m_nRow["scode"].ToString();
            }
            strSql += " ) AS a";
            strSql += " ORDER BY a.dealdate, a.lot_code";

            // The previous table is disposed before the new result replaces it as the grid's
            // source.
            if (m_dtTable_Buy != null)
            {
                m_dtTable_Buy.Dispose();
            }
            m_dtTable_Buy = GVar.Db.GetDataTable(strSql);
            dataGrid1.ItemsSource = m_dtTable_Buy;

        }
        private void RefreshSheet_Out()
        {
            string strSql = string.Empty;            

            // The outer select of the outbound query picks the display columns. rname and rrname
            // are present only under WMS, so the result's column set depends on that setting.
            strSql = "SELECT";
            strSql += " a.s_type, a.dealdate,";
            strSql += " a.pcode1, a.pname, a.pnorm,";
            strSql += " a.lot_code, a.oname,";
            strSql += " a.sname,";
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " a.rname, a.rrname,";
            }
            strSql += " a.qty, a.pname_set, a.pnorm_set,";
            strSql += " a.mj_lot_midx,";
            // When a row has a set-product name, the note gets that name appended; for example, a
            // note "X" with pname_set "Kit" becomes "X, 세트상품명 : Kit".
            strSql += " CASE WHEN a.pname_set <> '' THEN CONCAT(a.bigo, ', 세트상품명 : ', a.pname_set) ELSE a.bigo END AS bigo";
            strSql += " FROM (";

            strSql += " SELECT";
            strSql += " 1 AS s_type,";
            strSql += " m.dealdate,";
            strSql += " p.code1 AS pcode1,";
            strSql += " p.name AS pname,";
            strSql += " p.norm AS pnorm,";
            strSql += " a.lot_code,";
            strSql += " o.comp_name AS oname, s.name AS sname, ";
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " r.name AS rname, rr.name AS rrname, ";
            }
            strSql += " a.qty,";
            // If the lot's product differs from the sale line's product, the line's name and spec
            // are reported as the set product; otherwise both are empty strings.
            strSql += " case when a.pcode<> d.pcode then d.pname ELSE '' end AS pname_set,";
            strSql += " case when a.pcode<> d.pcode then d.pnorm ELSE '' end AS pnorm_set,";
            strSql += " a.mj_lot_midx,";
            strSql += " CONCAT('출고 거래처: ', c.comp_name) AS bigo";
            strSql += " FROM sale_d_mj_lot AS a";
            // Type 1 sale lines are filtered by the sale master's office and the detail line's
            // storehouse, and under WMS by the detail's rack and rack case.
            strSql += " INNER JOIN sale_d AS d ON a.midx = d.midx AND a.seq = d.seq";
            strSql += " INNER JOIN sale_m AS m ON d.midx = m.midx";
            strSql += " INNER JOIN offices AS o ON m.ocode = o.code";
            strSql += " INNER JOIN storehouses AS s ON d.scode = s.code";
            if(GVar.ConfigDB.AddonWms)
            {
                strSql += " INNER JOIN wms_rack AS r ON d.rcode = r.code";
                strSql += " INNER JOIN wms_rack_case AS rr ON d.rccode = rr.code";
            }
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            strSql += " WHERE";            
            strSql += " a.pcode = " + m_nRow["pcode"].ToString();
            strSql += " AND m.ocode = " + m_nRow["ocode"].ToString();
            strSql += " AND d.scode = " + m_nRow["scode"].ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " AND d.rcode = " + m_nRow["rcode"].ToString();
                strSql += " AND d.rccode =" + m_nRow["rccode"].ToString();
            }
            // Reads a boolean from another screen's user config, defaulting to "False". When it is
            // false, rows without mj_lot_midx are left out. bool.Parse throws if the stored text
            // is not a boolean, and the value is read again in every branch.
            if(!bool.Parse(GMod.GetUserConfig("MjLotStockEditManageUC", 1).GetValue("로트재고조정_수동출고내역포함", false.ToString())))
            {
                strSql += " AND a.mj_lot_midx IS NOT NULL ";
            }
            strSql += " UNION all";
            strSql += " SELECT";
            strSql += " 2 AS s_type,";
            strSql += " m.dealdate,";
            strSql += " p.code1 AS pcode1,";
            strSql += " p.name AS pname,";
            strSql += " p.norm AS pnorm,";
            strSql += " a.lot_code,";
            strSql += " o.comp_name AS oname, s.name AS sname, ";
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " r.name AS rname, rr.name AS rrname,";
            }
            // Type 2 warehouse moves have no set product or note, and they match on the move's
            // source-side codes (ocode_o, scode_o and so on).
            strSql += " a.qty, '' AS pname_set, '' AS pnorm_set, a.mj_lot_midx,";
            strSql += " '' AS bigo";
            strSql += " FROM stock_move_mj_lot AS a";
            strSql += " INNER JOIN stock_move AS m ON a.midx = m.nidx";
            strSql += " INNER JOIN offices AS o ON m.ocode_o = o.code";
            strSql += " INNER JOIN storehouses AS s ON m.scode_o = s.code";
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " INNER JOIN wms_rack AS r ON m.rcode_o = r.code";
                strSql += " INNER JOIN wms_rack_case AS rr ON m.rccode_o = rr.code";
            }
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " WHERE";
            strSql += " a.pcode = " + m_nRow["pcode"].ToString();
            strSql += " AND m.ocode_o = " + m_nRow["ocode"].ToString();
            strSql += " AND m.scode_o = " + m_nRow["scode"].ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " AND m.rcode_o = " + m_nRow["rcode"].ToString();
                strSql += " AND m.rccode_o =" + m_nRow["rccode"].ToString();
            }
            if (!bool.Parse(GMod.GetUserConfig("MjLotStockEditManageUC", 1).GetValue("로트재고조정_수동출고내역포함", false.ToString())))
            {
                strSql += " AND a.mj_lot_midx IS NOT NULL ";
            }
            // Type 5 production usage is included only with the production addon. The LEFT JOIN on
            // pd keeps a row even when the line's product is missing, leaving the set name NULL
            // instead of dropping the row.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                strSql += " UNION all";
                strSql += " SELECT";
                strSql += " 5 AS s_type,";
                strSql += " m.dealdate,";
                strSql += " p.code1 AS pcode1,";
                strSql += " p.name AS pname,";
                strSql += " p.norm AS pnorm,";
                strSql += " a.lot_code,";
                strSql += " o.comp_name AS oname, s.name AS sname, ";
                if (GVar.ConfigDB.AddonWms)
                {
                    strSql += " r.name AS rname, rr.name AS rrname, ";
                }
                strSql += " a.qty,";
                strSql += " case when a.pcode<> d.pcode then pd.name ELSE '' end AS pname_set,";
                strSql += " case when a.pcode<> d.pcode then pd.norm ELSE '' end AS pnorm_set,";
                strSql += " a.mj_lot_midx,";
                strSql += " CONCAT('출고 창고: ', s.name) AS bigo";
                strSql += " FROM makelist_d_mj_lot AS a";
                strSql += " INNER JOIN makelist_d AS d ON a.midx = d.midx AND a.seq = d.seq";
                strSql += " INNER JOIN makelist_m AS m ON d.midx = m.midx";
                strSql += " INNER JOIN offices AS o ON m.ocode = o.code";
                strSql += " INNER JOIN storehouses AS s ON d.scode = s.code";
                if (GVar.ConfigDB.AddonWms)
                {
                    strSql += " INNER JOIN wms_rack AS r ON d.rcode = r.code";
                    strSql += " INNER JOIN wms_rack_case AS rr ON d.rccode = rr.code";
                }
                strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                strSql += " LEFT JOIN product_m AS pd ON d.pcode = pd.code";
                strSql += " WHERE";
                strSql += " a.pcode = " + m_nRow["pcode"].ToString();
                strSql += " AND m.ocode = " + m_nRow["ocode"].ToString();
                strSql += " AND d.scode = " + m_nRow["scode"].ToString();
                if (GVar.ConfigDB.AddonWms)
                {
                    strSql += " AND d.rcode = " + m_nRow["rcode"].ToString();
                    strSql += " AND d.rccode =" + m_nRow["rccode"].ToString();
                }
                if (!bool.Parse(GMod.GetUserConfig("MjLotStockEditManageUC", 1).GetValue("로트재고조정_수동출고내역포함", false.ToString())))
                {
                    strSql += " AND a.mj_lot_midx IS NOT NULL ";
                }

            }
            strSql += " ) AS a";
            // s_type breaks ties, so rows with the same date and lot code list sales before moves,
            // then production.
            strSql += " ORDER BY a.dealdate, a.lot_code, a.s_type";

            if (m_dtTable_Sale != null)
            {
                m_dtTable_Sale.Dispose();
            }
            m_dtTable_Sale = GVar.Db.GetDataTable(strSql);
            dataGrid2.ItemsSource = m_dtTable_Sale;
        }

        /// <summary>
        /// Fills col1_typename from in_type, with codes 1 to 5 mapped to purchase, warehouse move,
        /// stock adjustment, sales return and production. A NULL or any other code shows an empty
        /// string.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if(e.IsGetData)
            {
                if(e.Column == col1_typename)
                {
                    string strTypeName = string.Empty;
                    if(e.GetListSourceFieldValue("in_type")!=DBNull.Value)
                    {
                        int nInType = Convert.ToInt32(e.GetListSourceFieldValue("in_type"));
                        if(nInType==1)
                        {
                            strTypeName = "매입";
                        } else if (nInType == 2)
                        {
                            strTypeName = "창고이동";
                        } else if (nInType == 3)
                        {
                            strTypeName = "재고조정";
                        } else if (nInType == 4)
                        {
                            strTypeName = "매출반품";
                        }
                        else if (nInType == 5)
                        {
                            strTypeName = "생산";
                        }
                    }
                    e.Value = strTypeName;
                }
            }
        }

        /// <summary>
        /// Fills col2_typename from s_type, handling only codes 1, 2 and 5, the only codes the
        /// outbound query produces.
        /// </summary>
        private void dataGrid2_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == col2_typename)
                {
                    string strTypeName = string.Empty;
                    if (e.GetListSourceFieldValue("s_type") != DBNull.Value)
                    {
                        int nsType = Convert.ToInt32(e.GetListSourceFieldValue("s_type"));
                        if (nsType == 1)
                        {
                            strTypeName = "매출";
                        }
                        else if (nsType == 2)
                        {
                            strTypeName = "창고이동";
                        }
                        else if(nsType==5)
                        {
                            strTypeName = "생산";
                        }
                        
                    }
                    e.Value = strTypeName;
                } else if(e.Column == col2_type_name)
                {
                   string strTypeName = string.Empty;
                    if (e.GetListSourceFieldValue("mj_lot_midx") != DBNull.Value)
                    {
                        if(e.GetListSourceFieldValue("mj_lot_midx").ToString() == "")
                        {
                            strTypeName = "수동";
                        } else
                        {
                            strTypeName = "자동";
                        }
                    } else
                    {
                        strTypeName = "수동";
                    }
                    e.Value = strTypeName;
                }
            }
        }
    }
}
