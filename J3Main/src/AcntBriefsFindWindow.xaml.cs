/*
 * Shows a search list of account_briefs rows for one account code and one brief type, which comes
 * from the slip type in the caller's Params. The grid, the query, the selection and the result are
 * all handled through FindWindowHelper. The constructor builds the helper, configs and find setup;
 * Loaded adds the search fields; ContentRendered runs the first query and acts on the helper's
 * verdict. Callers read the result through the IFindWindow methods.
 */
using System;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfForms;

namespace J3Main
{
	/// <summary>
	/// Interaction logic for AcntBriefsFindWindow.xaml
	/// </summary>
	public partial class AcntBriefsFindWindow : Window, IFindWindow
	{
		/// <summary>
		/// Adds the account code and slip type used in the fixed WHERE conditions to the base find
		/// text.
		/// </summary>
		public class Params : FindWindowParamsBase
		{
			public string			AccountCode { get; set; }
			public AccountBookType	AccountSlipType { get; set; }

			public Params(string _findText = "")
				: base(_findText)
			{
			}
		}

		//--------------------------------------------------
		//	メンバー変数
		//--------------------------------------------------
		Params					m_parms;

		FindWindowHelper		m_helper;
		FindSetupWindow			m_FindSetupWindow;

		AccountBriefsTable		m_dbObject;

		IConfigManager			m_cfgForm;
		IConfigManager			m_cfgGrid;

		//--------------------------------------------------
		//	コンストラクタ
		//--------------------------------------------------
		public AcntBriefsFindWindow(object _parms)
		{
			InitializeComponent();

			// A null or non-Params argument is replaced by defaults, which gives an empty find
			// text and a null AccountCode.
			if (	_parms == null
				||	_parms is Params == false)
			{
				m_parms = new Params();
			}
			else
			{
				m_parms = (Params)_parms;
			}
			var formName = this.GetType().Name;

			m_dbObject = new AccountBriefsTable(GVar.Db);

			m_cfgForm = GMod.GetUserConfig(formName);
			// The grid config and the find-setup config (ID plus "_FindSetup") are both keyed by
			// the form config ID.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

			// The alias "a" matches the table alias in GetSqlSelect and the "a." field names added
			// in InitControls.
			m_helper	= new FindWindowHelper(this, dataGrid1, Properties.Resources.Str01097, m_dbObject, m_FindSetupWindow, m_cfgForm, "a", null);
		}

		//--------------------------------------------------
		//	フォームイベント
		//--------------------------------------------------
		/// <summary> データ読み込み </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (InitControls() == false)
			{
				Close();
			}
		}

		/// <summary> グリッド表示データ初期設定 </summary>
		private void InitSpread()
		{
			dataGrid1.SetMjStyle(	m_cfgGrid,
									this);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			RefreshSheet(true);

			// The first query runs before FormShownCommon decides whether to close, select at
			// once, or stay open for the user.
			switch (m_helper.FormShownCommon(m_parms))
			{
				case FindWindowHelper.FindResult.CLOSE:
					Close();
					return;

				case FindWindowHelper.FindResult.SELECTED:
					DataSelect();
					return;

				case FindWindowHelper.FindResult.SHOW_ADDNEW:
					Close();		// 今はどの検索にも新規登録ボタンはつけていないので考慮はしない。
					return;

				case FindWindowHelper.FindResult.SHOW_DIALOG:
					// ダイアログの場合、ここでは何もしない
					return;
			}
		}

		/// <summary> Window Closingイベント </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The find setup window is closed along with this window before the layout is saved.
			m_FindSetupWindow.Close();

			GMod.WindowClosingCommon(this, m_cfgForm);

			dataGrid1.MjSaveLayout();
		}

		/// <summary> Window KeyDownイベント </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.F5:
					// F5 and Escape act only without modifier keys, and they reuse the button
					// click handlers through PerformClick.
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnQuery);
						e.Handled = true;
					}
					break;

				case Key.Escape:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;
			}
		}

		/// <summary> データ検索・表示 </summary>
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet();
		}

		/// <summary> データ選択 </summary>
		private void btnSelect_Click(object sender, RoutedEventArgs e)
		{
			DataSelect();
		}

		/// <summary> 画面を閉じる </summary>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>  FindSetupWindow直接表示 </summary>
		private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			m_FindSetupWindow.ShowDialog(btnFindSetup);
		}

		/// <summary> １行ダブルクリック </summary>
		private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
		{
			// Only a left-button double-click selects a row.
			if (	e.ChangedButton != MouseButton.Left
				)
			{
				return;
			}

			ControlsUtil.PerformClick(btnSelect);
		}

		/// <summary> グリッドで任意のキーが押された時 </summary>
		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Enter is marked as handled so the grid does not process it further; selection
				// then goes through the Select button.
				e.Handled = true;
				ControlsUtil.PerformClick(btnSelect);
			}
		}

		/// <summary> 指定のキーで検索を実行 </summary>
		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}

		//--------------------------------------------------
		//	その他の処理
		//--------------------------------------------------
		private bool InitControls()
		{
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
			{
				return false;
			}

			InitSpread();

			// seq is matched exactly and brief with LIKE; the recent settings are loaded only
			// after both fields exist.
			m_FindSetupWindow.AddN("a.seq",	Properties.Resources.Str01149, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.brief", Properties.Resources.Str00713, FindSetupWindow.OperatorType.LIKE, true);

			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner	= this;

			// The search box starts with the caller's find text.
			txtFind.Text = m_parms.FindText;

			return true;
		}

		private string GetSqlSelect()
		{
			return "SELECT a.* FROM account_briefs AS a";
		}

		/// <summary> データ検索・表示 </summary>
		private void RefreshSheet(bool _isFirstQuery = false)
		{
			var briefType = AccountBriefsTable.GetBriefTypeByAcntType(m_parms.AccountSlipType);

			var sqlWhere = new StringBuilder();
			// A null account code becomes empty and single quotes are doubled for the SQL literal,
			// so O'X becomes 'O''X'. The slip type is first mapped to a brief type and inserted as
			// a value. Both conditions begin with AND and are added to the helper's WHERE clause.
			sqlWhere.AppendFormat(" AND a.account_code = '{0}'", (m_parms.AccountCode ?? string.Empty).Replace("'", "''"));
			sqlWhere.AppendFormat(" AND a.slip_type = {0}", briefType);

			m_helper.RefreshSheetCommon(
				GetSqlSelect(),
				sqlWhere.ToString(),
				txtFind.Text,
				null,
				isFirstQuery: _isFirstQuery,
				_orderBy :"a.seq");
		}

		/// <summary> 既存データを変更せず、対象行だけデータを再検索して更新 </summary>
		private void RefreshSheetRow(string _code, SaveMode _savemode)
		{
			// Re-runs the same SELECT for one code only, leaving the other grid rows as they are.
			m_helper.RefreshSheetRowCommon(
				GetSqlSelect(),
				_code,
				_savemode);
		}

		/// <summary> データ選択 </summary>
		private bool DataSelect()
		{
			return m_helper.DataSelectCommon();
		}

		/// <summary> 呼び出し結果データ（DataRow）を返す </summary>
		public DataRow GetResultRow()
		{
			return m_helper.GetResultRowCommon();
		}

		/// <summary> 呼び出し結果データ（DataTable）を返す </summary>
		public DataTable GetResultTable()
		{
			return m_helper.SelectedDataTable;
		}

		/// <summary> 呼び出し画面から設定されたコールタイプを返す </summary>
		public string GetResultCallType()
		{
			return m_helper.CallType;
		}
	}
}
