/*
 * Shows the stock history of one product row as two read-only grids. The left grid lists incoming
 * animal_stock records of four kinds, and the right grid lists outgoing sale and stock-move detail
 * lines. Every query is filtered by the pcode, ocode and scode of the row passed to the
 * constructor, and also by rcode and rccode when the AddonWms option is on. Window_Loaded applies
 * the saved column widths and grid styles. Window_ContentRendered then fills the header label and
 * runs both queries. Window_Closing writes the widths and grid layouts back for the next opening,
 * and the two unbound-column handlers turn the numeric type codes into text labels.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using FluentFTP;
using MjLib;
using System;
using System.Data;
using System.Drawing.Printing;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Core;
using AxLGUBASEOPENAPILib;
using MjWpfControls;
using AxKisPosAgentLib;
using System.Windows.Resources;
using Newtonsoft.Json;
using DevExpress.Xpf.Charts;
using System.Speech;
using ICSharpCode.SharpZipLib.Zip;

namespace J3Main
{
  /// <summary>
  /// AnimalInOutWindow.xaml에 대한 상호 작용 논리
  /// </summary>
  public partial class AnimalInOutWindow : Window
  {
    /// <summary>
    /// Per-form settings; Window_Closing stores the two splitter column widths here and InitSpread
    /// reads them back.
    /// </summary>
    private IConfigManager m_cfgForm = null;
    /// <summary>
    /// Grid settings looked up by the form config's ID, so the form config must be loaded first;
    /// both grids share this one object.
    /// </summary>
    private IConfigManager m_cfgGrid = null;

    /// <summary>
    /// Tables currently bound to the two grids; each refresh disposes the old table before
    /// replacing it.
    /// </summary>
    private DataTable m_dtTable_Buy;
    private DataTable m_dtTable_Sale;

    /// <summary>
    /// Source row supplying the filter keys pcode, ocode, scode, rcode and rccode, and the label
    /// fields pcode1, pname and norm.
    /// </summary>
    private DataRow m_nRow;

    public AnimalInOutWindow(DataRow _dRow)
    {
      InitializeComponent();

      m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
      m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

      m_nRow = _dRow;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // When the common load check fails, the window closes before any grid is set up or queried.
      if (!GMod.WindowLoadedCommon(this, m_cfgForm))
      {
        this.Close();
        return;
      }

      InitSpread();
    }

    private void InitSpread()
    {
      GridLengthConverter cdf = new GridLengthConverter();

      // "-1" is the default returned when no width has been saved, and it falls back to "1*" so
      // the two columns split the space equally. A saved value is whatever GridLength.ToString
      // produced on closing, such as "1*" or "250".
      if (m_cfgForm.GetValue("cdf_left", "-1") == "-1")
      {
        cdf_left.Width = (GridLength)cdf.ConvertFromString("1*");
      }
      else
      {
        cdf_left.Width = (GridLength)cdf.ConvertFromString(m_cfgForm.GetValue("cdf_left", "0").ToString());
      }

      if (m_cfgForm.GetValue("cdf_right", "-1") == "-1")
      {
        cdf_right.Width = (GridLength)cdf.ConvertFromString("1*");
      }
      else
      {
        cdf_right.Width = (GridLength)cdf.ConvertFromString(m_cfgForm.GetValue("cdf_right", "0").ToString());
      }


      InitSpread1();
      InitSpread2();

    }

    private void InitSpread1()
    {
      this.dataGrid1.SetMjStyle(m_cfgGrid, this);
      // Quantity column formatting and its total use the configured number of decimal places.
      this.dataGrid1.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum);
      this.dataGrid1.AddTotalSummary("f_qty", GVar.ConfigDB.OptQtyDecNum);
    }

    private void InitSpread2()
    {
      this.dataGrid2.SetMjStyle(m_cfgGrid, this);
      this.dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      this.dataGrid2.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
    }
    
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      GMod.WindowClosingCommon(this, m_cfgForm);
      // Saved together with the splitter widths, so the next InitSpread restores the same layout.
      dataGrid1.MjSaveLayout();
      dataGrid2.MjSaveLayout();
      m_cfgForm.SetValue("cdf_left", this.cdf_left.Width.ToString());
      m_cfgForm.SetValue("cdf_right", this.cdf_right.Width.ToString());
    }

    private void btnSelect_Click(object sender, RoutedEventArgs e)
    {
      // For a window opened as a dialog, setting DialogResult also closes it and reports true to
      // the caller.
      this.DialogResult = true;
    }

    private void Window_ContentRendered(object sender, EventArgs e)
    {
      this.Cursor = Cursors.Wait;

      // Label text takes the form "[pcode1] pname norm", built from the source row.
      this.lab_prodname.Content = "[" + m_nRow["pcode1"].ToString()+"] "+ m_nRow["pname"].ToString() +  " " + m_nRow["norm"].ToString();

      RefreshSheet();
      this.Cursor = Cursors.Arrow;
    }

    private void RefreshSheet()
    {
      RefreshSheet_In();
      RefreshSheet_Out();
    }

    private void RefreshSheet_In()
    {
      string sql = string.Empty;

      // Builds a UNION of four branches, each tagged with a constant in_type from 1 to 4 that
      // dataGrid1_CustomUnboundColumnData turns into a label. Every branch must produce the same
      // five columns in the same order for the UNION to work.
      sql = "SELECT";
      sql += " a.in_type, a.dealdate, a.animal_no, a.f_qty, a.bigo";
      sql += " FROM";
      sql += " (SELECT";
      // The type 1 branch joins animal_stock to the purchase detail via animal_midx, and to its
      // master and customer, to put the supplier alias in bigo.
      sql += " 1 AS in_type, a.dealdate, a.animal_no, a.f_qty, CONCAT('입고거래처 : ', c.comp_alias) AS bigo";
      sql += " FROM animal_stock AS a";
      sql += " INNER JOIN buy_d AS d ON a.midx = d.animal_midx";
      sql += " INNER JOIN buy_m AS m ON m.midx = d.midx";
      sql += " INNER JOIN customers AS c ON m.ccode = c.code";
      sql += " WHERE";
      sql += " a.in_type = 1";
      sql += " AND a.pcode = " + m_nRow["pcode"].ToString();
      sql += " AND a.ocode = " + m_nRow["ocode"].ToString();
      sql += " AND a.scode = " + m_nRow["scode"].ToString();
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " AND a.rcode = " + m_nRow["rcode"].ToString();
        sql += " AND a.rccode =" + m_nRow["rccode"].ToString();
      }
      sql += " UNION all";
      sql += " SELECT";
      // The type 2 branch reaches stock_move through link_key_mast and describes the move's source
      // office and storehouse, plus the rack and rack case when WMS is on.
      sql += " 2 AS in_type, a.dealdate, a.animal_no, a.f_qty,";
      if (GVar.ConfigDB.AddonWms)
      {
          sql += " CONCAT('출고사업장 : ', o.comp_name, ', 출고창고 : ', s.name, ', 출고랙 : ', r.name, ', 출고랙케이스 : ', rr.name) AS bigo";
      }
      else
      {
          sql += " CONCAT('출고사업장 : ', o.comp_name, ', 출고창고 : ', s.name) AS bigo";
      }
      sql += " FROM animal_stock AS a";
      sql += " INNER JOIN stock_move AS b ON a.link_key_mast = b.nidx";
      sql += " INNER JOIN offices AS o ON b.ocode_o = o.code";
      sql += " INNER JOIN storehouses AS s ON b.scode_o = s.code";
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " INNER JOIN wms_rack AS r ON b.rcode_o = r.code";
        sql += " INNER JOIN wms_rack_case AS rr ON b.rccode_o = rr.code";
      }
      sql += " WHERE";
      sql += " a.in_type = 2";
      sql += " AND a.pcode = " + m_nRow["pcode"].ToString();
      sql += " AND a.ocode = " + m_nRow["ocode"].ToString();
      sql += " AND a.scode = " + m_nRow["scode"].ToString();
      sql += " UNION all";
      // Type 3 rows have no linked document, so bigo is an empty string to keep the column count
      // equal.
      sql += " SELECT 3 AS in_type, a.dealdate, a.animal_no, a.f_qty, '' AS bigo  FROM animal_stock AS a";
      sql += " WHERE";
      sql += " a.in_type = 3";
      sql += " AND a.pcode = " + m_nRow["pcode"].ToString();
      sql += " AND a.ocode = " + m_nRow["ocode"].ToString();
      sql += " AND a.scode = " + m_nRow["scode"].ToString();
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " AND a.rcode = " + m_nRow["rcode"].ToString();
        sql += " AND a.rccode =" + m_nRow["rccode"].ToString();
      }
      sql += " UNION all";
      sql += " SELECT 4 AS in_type, a.dealdate, a.animal_no, a.f_qty, CONCAT('반품거래처 : ', c.comp_alias) AS bigo";
      sql += " FROM animal_stock AS a";
      // Joining on both link_key_mast and link_key_det ties each type 4 row to one sale detail
      // line, not to every line of the sale.
      sql += " INNER JOIN sale_d AS d ON a.link_key_mast = d.midx AND a.link_key_det = d.seq";
      sql += " INNER JOIN sale_m AS m ON m.midx = d.midx";
      sql += " INNER JOIN customers AS c ON m.ccode = c.code";
      sql += " WHERE";
      sql += " a.in_type = 4";
      sql += " AND a.pcode = " + m_nRow["pcode"].ToString();
      sql += " AND a.ocode = " + m_nRow["ocode"].ToString();
      sql += " AND a.scode = " + m_nRow["scode"].ToString();
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " AND a.rcode = " + m_nRow["rcode"].ToString();
        sql += " AND a.rccode =" + m_nRow["rccode"].ToString();
      }
      sql += " ) AS a";
      sql += " ORDER BY a.dealdate, a.animal_no";

      // The previous result is disposed only when one exists; the first refresh finds null.
      if (m_dtTable_Buy != null)
      {
        m_dtTable_Buy.Dispose();
      }

      m_dtTable_Buy = GVar.Db.GetDataTable(sql);
      this.dataGrid1.ItemsSource = m_dtTable_Buy;
    }

    private void RefreshSheet_Out()
    {
      string sql = string.Empty;
      sql = "SELECT";
      // The rname and rrname columns exist in the inner branches only when AddonWms is on, so the
      // outer column list follows the same flag.
      sql += " a.s_type, a.dealdate,";
      sql += " a.pcode1, a.pname, a.pnorm,";
      sql += " a.animal_no, a.oname,";
      sql += " a.sname,";
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " a.rname, a.rrname,";
      }
      sql += " a.qty, a.pname_set, a.pnorm_set,";
      sql += " a.animal_midx,";
      sql += " CASE WHEN a.pname_set <> '' THEN CONCAT(a.bigo, ', 세트상품명 : ', a.pname_set) ELSE a.bigo END AS bigo";
      sql += " FROM (";
      sql += " SELECT";
      sql += " 1 AS s_type,";
      sql += " m.dealdate,";
      sql += " p.code1 AS pcode1,";
      sql += " p.name AS pname,";
      sql += " p.norm AS pnorm,";
      sql += " a.animal_no,";
      sql += " o.comp_name AS oname, s.name AS sname, ";
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " r.name AS rname, rr.name AS rrname, ";
      }
      sql += " a.qty,";
      sql += " case when a.pcode<> d.pcode then d.pname ELSE '' end AS pname_set,";
      sql += " case when a.pcode<> d.pcode then d.pnorm ELSE '' end AS pnorm_set,";
      sql += " a.animal_midx,";
      sql += " CONCAT('출고 거래처: ', c.comp_name) AS bigo";
      sql += " FROM sale_d_animal AS a";
      sql += " INNER JOIN sale_d AS d ON a.midx = d.midx AND a.seq = d.seq";
      sql += " INNER JOIN sale_m AS m ON d.midx = m.midx";
      sql += " INNER JOIN offices AS o ON m.ocode = o.code";
      sql += " INNER JOIN storehouses AS s ON d.scode = s.code";
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " INNER JOIN wms_rack AS r ON d.rcode = r.code";
        sql += " INNER JOIN wms_rack_case AS rr ON d.rccode = rr.code";
      }
      sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
      sql += " INNER JOIN customers AS c ON m.ccode = c.code";
      sql += " WHERE";
      sql += " a.pcode = " + m_nRow["pcode"].ToString();
      sql += " AND m.ocode = " + m_nRow["ocode"].ToString();
      sql += " AND d.scode = " + m_nRow["scode"].ToString();
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " AND d.rcode = " + m_nRow["rcode"].ToString();
        sql += " AND d.rccode =" + m_nRow["rccode"].ToString();
      }
      // Reads a boolean from the AnimalStockEditManageUC user config, defaulting to "False". While
      // it is false, only rows with a non-null animal_midx are kept, which excludes the rows that
      // col2_type_name would label manual. A stored value that is not "True" or "False" makes
      // bool.Parse throw.
      if (!bool.Parse(GMod.GetUserConfig("AnimalStockEditManageUC", 1).GetValue("축산물이력재고조정_수동출고내역포함", false.ToString())))
      {
        sql += " AND a.animal_midx IS NOT NULL ";
      }
      sql += " UNION all";
      sql += " SELECT";
      sql += " 2 AS s_type,";
      sql += " m.dealdate,";
      sql += " p.code1 AS pcode1,";
      sql += " p.name AS pname,";
      sql += " p.norm AS pnorm,";
      sql += " a.animal_no,";
      sql += " o.comp_name AS oname, s.name AS sname, ";
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " r.name AS rname, rr.name AS rrname,";
      }
      // The move branch supplies empty strings for the set and bigo columns so both UNION branches
      // have the same shape.
      sql += " a.qty, '' AS pname_set, '' AS pnorm_set, a.animal_midx,";
      sql += " '' AS bigo";
      sql += " FROM stock_move_animal AS a";
      sql += " INNER JOIN stock_move AS m ON a.midx = m.nidx";
      sql += " INNER JOIN offices AS o ON m.ocode_o = o.code";
      sql += " INNER JOIN storehouses AS s ON m.scode_o = s.code";
      if (GVar.ConfigDB.AddonWms)
      {
        sql += " INNER JOIN wms_rack AS r ON m.rcode_o = r.code";
        sql += " INNER JOIN wms_rack_case AS rr ON m.rccode_o = rr.code";
      }
      sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
      sql += " WHERE";
      sql += " a.pcode = " + m_nRow["pcode"].ToString();
      // Stock moves are matched on the source side, ocode_o and scode_o, because they count as
      // outgoing stock from this location.
      sql += " AND m.ocode_o = " + m_nRow["ocode"].ToString();
      sql += " AND m.scode_o = " + m_nRow["scode"].ToString();
      if (!bool.Parse(GMod.GetUserConfig("AnimalStockEditManageUC", 1).GetValue("축산물이력재고조정_수동출고내역포함", false.ToString())))
      {
        sql += " AND a.animal_midx IS NOT NULL ";
      }
      sql += " ) AS a";
      // s_type is the last sort key, so on the same date and animal number, sale rows come before
      // move rows.
      sql += " ORDER BY a.dealdate, a.animal_no, a.s_type";

      if (m_dtTable_Sale != null)
      {
        m_dtTable_Sale.Dispose();
      }

      m_dtTable_Sale = GVar.Db.GetDataTable(sql);
      this.dataGrid2.ItemsSource = m_dtTable_Sale;
    }

    private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
    {
      if (e.IsGetData)
      {
        // Only col1_typename is computed here; a null in_type or a code outside 1 to 4 gives an
        // empty label.
        if (e.Column == col1_typename)
        {
          string typeName = string.Empty;
          if (e.GetListSourceFieldValue("in_type") != DBNull.Value)
          {
            int iType = Convert.ToInt32(e.GetListSourceFieldValue("in_type"));

            if (iType == 1)
            {
              typeName = "매입";
            }
            else if (iType == 2)
            {
              typeName = "창고이동";
            }
            else if (iType == 3)
            {
              typeName = "재고조정";
            }
            else if (iType == 4)
            {
              typeName = "매출반품";
            }
          }

          e.Value = typeName;
        }
      }
    }

    private void dataGrid2_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
    {
      if (e.IsGetData)
      {
        if (e.Column == col2_typename)
        {
          string typeName = string.Empty;
          if (e.GetListSourceFieldValue("s_type") != DBNull.Value)
          {
            // Code 1 marks rows from the sale branch and code 2 rows from the stock-move branch,
            // matching the constants in RefreshSheet_Out.
            int iType = Convert.ToInt32(e.GetListSourceFieldValue("s_type"));

            if (iType == 1)
            {
              typeName = "매출";
            }
            else if (iType == 2)
            {
              typeName = "창고이동";
            }
          }

          e.Value = typeName;
        }
        else if (e.Column == col2_type_name)
        {
          string typeName = string.Empty;
          if (e.GetListSourceFieldValue("animal_midx") != DBNull.Value)
          {
            if (e.GetListSourceFieldValue("animal_midx").ToString() == "")
            {
              typeName = "수동";
            }
            else
            {
              typeName = "자동";
            }
          }
          else
          {
            typeName = "수동";
          }

          e.Value = typeName;
        }
      }
    }
  }
}
