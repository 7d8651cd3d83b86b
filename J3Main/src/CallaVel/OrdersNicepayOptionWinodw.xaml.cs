/*
 * Shows one grid row per office with its payment shop ID, shop key and PG-use flag, and writes
 * each cell edit straight back to the options table. The constructor loads the per-user form and
 * grid configs. Window_Loaded runs InitControls, which styles the grid, binds the query result and
 * applies edit permission. The view permission is checked only after the content is rendered.
 * Every edited cell becomes one UPDATE or INSERT on an option whose name ends with the office
 * code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using System.Data;
using CallaVel.DbObject;
using MjWpfForms;
using MjLib;
using MjWpfControls;
using DevExpress.XtraEditors;
using System.Windows.Markup;
using MjLib.DB;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
  /// <summary>
  /// OrdersNicepayOptionWinodw.xaml에 대한 상호 작용 논리
  /// </summary>
  public partial class OrdersNicepayOptionWinodw : Window
  {
    CallaVel.DbObject.Options m_configDB = null;
    /// <summary>
    /// Holds the table bound to the grid by RefreshSheet; the edit handler reads column data types
    /// from it, so it must be loaded before any edit.
    /// </summary>
    private DataTable m_dtTable = null;
    IConfigManager m_cfgForm;
    IConfigManager m_cfgGrid;

    /// <summary>
    /// When true, an edit whose value did not change is still written; the edit handler resets it
    /// after every edit that reaches the write step.
    /// </summary>
    private bool m_bForceCellValueChanged = false;

    public string FirstFocusFieldName { private get; set; }

    public SaveWindowDelegate CallerHandler { private get; set; }

    /// <summary>
    /// OrdersNicepayOptionWinodw에 대한 새로운 인스턴스를 초기화합니다.
    /// </summary>
    public OrdersNicepayOptionWinodw(CallaVel.DbObject.Options _configDB)
    {
      InitializeComponent();

      m_configDB = _configDB;
      // The grid config is looked up by the form config's ID, so the form config must be loaded
      // first.
      m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
      m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // If common loading or control setup fails, the window closes before it is used.
      if (InitControls() == false)
        Close();
    }
    private void Window_ContentRendered(object sender, EventArgs e)
    {
      // Closes the window after it renders if the user lacks view or use rights.
      if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
        Close();
    }
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      GMod.WindowClosingCommon(this, m_cfgForm);
    }
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      Key _key = e.Key;
      switch (_key)
      {
        default:
          break;
      }
    }

    /// <summary>
    /// 모든 control 초기화
    /// </summary>
    private bool InitControls()
    {
      if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
        return false;

      InitComboBox();
      InitSpread();

      RefreshSheet();

      // Without edit rights the whole grid is disabled, so no cell edit can reach the database
      // handler.
      if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT) == false)
      {
        dataGrid1.IsEnabled = false;
      }

      /// 맨 마지막 행부터 보이도록 설정
      this.tableView1.MoveLastRow();
      // Selects the row that MoveLastRow focused, so the last office starts highlighted.
      this.dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
      return true;
    }
    private void InitComboBox()
    {
    }
    /// <summary>
    /// 그리드 세팅
    /// </summary>
    private void InitSpread()
    {
      dataGrid1.SetMjStyle(
               m_cfgGrid
              , this
              , MjDataGrid.MjDataGridStyle.NORMAL
              , default(MjDataGrid.CustomSummaryType)
              );
    }
    /// <summary>
    /// 그리드 새로고침
    /// </summary>
    private bool RefreshSheet()
    {
      string _query = string.Empty;
      // The subquery folds option rows into one row per suffix after the last underscore:
      // SUBSTRING_INDEX(optname, '_', -1) turns a name ending in _12 into shop_no 12. The LEFT
      // JOIN keeps every office, and offices with no matching options get NULL columns.
      _query += " SELECT o.code, o.comp_name AS oname, p.shop_id, p.shop_key, p.pg_use_yn FROM";
      _query += " offices AS o LEFT JOIN ";
      _query += "(SELECT SUBSTRING_INDEX(optname, '_', -1) AS shop_no";
      _query += ", MAX(CASE WHEN optname LIKE 'ON나이스페이SHOP_ID_%' THEN optvalue END) AS shop_id";
      _query += ", MAX(CASE WHEN optname LIKE 'ON나이스페이SHOP_KEY_%' THEN optvalue END) AS shop_key";
      _query += ", MAX(CASE WHEN optname LIKE 'ONPG결제사용여부_%' THEN optvalue END) AS pg_use_yn";
      _query += " FROM options";
      _query += " WHERE optname LIKE 'ON나이스페이SHOP_ID_%' OR optname LIKE 'ON나이스페이SHOP_KEY_%' OR optname LIKE 'ONPG결제사용여부_%'";
      _query += " GROUP BY SUBSTRING_INDEX(optname, '_', -1)";
      _query += " ORDER BY CAST(SUBSTRING_INDEX(optname, '_', -1) AS UNSIGNED)";
      _query += ") AS p ON o.code = p.shop_no";
      _query += " ORDER BY o.code";

      m_dtTable = GVar.Db.GetDataTable(_query);
      dataGrid1.ItemsSource = m_dtTable;
      return true;
    }

    /// <summary>
    /// Doubles backslashes and single quotes so a value can sit inside a quoted SQL literal, so
    /// O'Brien becomes O''Brien; null becomes an empty string.
    /// </summary>
    private static string EscapeSqlValue(object _value)
    {
      if (_value == null)
        return string.Empty;
      return _value.ToString().Replace("\\", "\\\\").Replace("'", "''");
    }
    
    #region 옵션 수정시, DB 변경 이벤트
    private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      // Skips changes that the grid marks as not being user edits.
      if(dataGrid1.isCellValueChangedNotEvent == true)
        return;

      var _value = e.Value;
      DataRow _row = ((DataRowView)e.Row).Row;
      string _fieldName = e.Column.FieldName;

      // A cleared cell gets its column type's non-null default, which is also stored in the row,
      // so the comparison and the SQL get a real value.
      if (_value == DBNull.Value)
      {
        _value = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
        _row[e.Column.FieldName] = _value;
      }

      // An unchanged value writes nothing unless the force flag is set.
      if (e.OldValue == _value || e.OldValue.Equals(_value) == true)
      {
        if (m_bForceCellValueChanged == false)
          return;
      }
      m_bForceCellValueChanged = false;

      int _rowIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
      string _sqlQuery = String.Empty;

      // An empty old value means the office had no such option row, so it is inserted; otherwise
      // the existing row is updated. For example, setting shop_id on an office with code 5 that
      // had none inserts an option whose name ends in _5.
      if (e.Column.FieldName == "shop_id")
      {
        if(e.OldValue.ToString() != "")
        {
          _sqlQuery = string.Format("UPDATE options SET optvalue = '{0}' WHERE optname = 'ON나이스페이SHOP_ID_{1}'", EscapeSqlValue(e.Value), EscapeSqlValue(_row["code"]));
          GVar.Db.ExecuteNonQuery(_sqlQuery);
        }
        else
        {
          _sqlQuery = string.Format("INSERT INTO options VALUES ('ON나이스페이SHOP_ID_{0}', '{1}')", EscapeSqlValue(_row["code"]), EscapeSqlValue(e.Value));
          GVar.Db.ExecuteNonQuery(_sqlQuery);
        }
      }

      // Same rule as shop_id, applied to the shop key option.
      if (e.Column.FieldName == "shop_key")
      {
        if (e.OldValue.ToString() != "")
        {
          _sqlQuery = string.Format("UPDATE options SET optvalue = '{0}' WHERE optname = 'ON나이스페이SHOP_KEY_{1}'", EscapeSqlValue(e.Value), EscapeSqlValue(_row["code"]));
          GVar.Db.ExecuteNonQuery(_sqlQuery);
        }
        else
        {
          _sqlQuery = string.Format("INSERT INTO options VALUES ('ON나이스페이SHOP_KEY_{0}', '{1}')", EscapeSqlValue(_row["code"]), EscapeSqlValue(e.Value));
          GVar.Db.ExecuteNonQuery(_sqlQuery);
        }
      }
      // Same rule again, applied to the PG-use flag option.
      if (e.Column.FieldName == "pg_use_yn")
      {
        if (e.OldValue.ToString() != "")
        {
          _sqlQuery = string.Format("UPDATE options SET optvalue = '{0}' WHERE optname = 'ONPG결제사용여부_{1}'", EscapeSqlValue(e.Value), EscapeSqlValue(_row["code"]));
          GVar.Db.ExecuteNonQuery(_sqlQuery);
        }
        else
        {
          _sqlQuery = string.Format("INSERT INTO options VALUES ('ONPG결제사용여부_{0}', '{1}')", EscapeSqlValue(_row["code"]), EscapeSqlValue(e.Value));
          GVar.Db.ExecuteNonQuery(_sqlQuery);
        }
      }
    }
    #endregion
  }
}
