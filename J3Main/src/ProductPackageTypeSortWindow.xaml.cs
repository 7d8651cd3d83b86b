/*
 * A window that lists every product_package_type row except code 0, in sortorder then code order,
 * with up and down buttons to reorder them. Each click swaps the row with its neighbour in m_items
 * and writes the whole list's order to the database at once. It then rebuilds the list with the
 * moved row flashed. After loading, m_items alone holds the order; rows are not re-read after
 * saving.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace J3Main
{
	public partial class ProductPackageTypeSortWindow : Window
	{
		/// <summary>
		/// Rows in display order; a row's index is both its list position and its buttons' Tag.
		/// </summary>
		private List<DataRow> m_items = new List<DataRow>();

		public ProductPackageTypeSortWindow()
		{
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			LoadItems();
			RefreshList();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void BtnUp_Click(object sender, RoutedEventArgs e)
		{
			// The Tag is valid because the list is rebuilt after every swap. Index 0 is ignored,
			// matching the disabled Up button on the first row.
			int index = (int)((Button)sender).Tag;
			if (index <= 0) return;

			// UI에서 위로 이동 (swap)
			DataRow temp = m_items[index];
			m_items[index] = m_items[index - 1];
			m_items[index - 1] = temp;

			// The moved row is flashed at its new position, e.g. moving up from 3 highlights index
			// 2.
			SaveSortOrder();
			RefreshList(index - 1);
		}

		private void BtnDown_Click(object sender, RoutedEventArgs e)
		{
			int index = (int)((Button)sender).Tag;
			// The last row cannot move down; this matches the disabled Down button.
			if (index >= m_items.Count - 1) return;

			// UI에서 아래로 이동 (swap)
			DataRow temp = m_items[index];
			m_items[index] = m_items[index + 1];
			m_items[index + 1] = temp;

			SaveSortOrder();
			RefreshList(index + 1);
		}

		/// <summary>
		/// DB에서 전체 상품타입 로드 (code=0 제외)
		/// </summary>
		private void LoadItems()
		{
			string sqlQuery = string.Empty;
			sqlQuery += "SELECT code, name, sortorder FROM product_package_type";
			// Code 0 is left out, so this window never changes its sortorder.
			sqlQuery += " WHERE code <> 0";
			// Code breaks ties between rows with equal sortorder.
			sqlQuery += " ORDER BY sortorder, code";

			DataTable dt = GVar.Db.GetDataTable(sqlQuery, true, false);

			m_items.Clear();
			// A null table leaves the list empty, so the placeholder text is shown.
			if (dt != null)
			{
				foreach (DataRow row in dt.Rows)
				{
					m_items.Add(row);
				}
			}
		}

		/// <summary>
		/// 리스트 UI 렌더링
		/// </summary>
		private void RefreshList(int highlightIndex = -1)
		{
			stkItems.Children.Clear();

			if (m_items.Count == 0)
			{
				TextBlock tb = new TextBlock
				{
					Text = "등록된 상품타입이 없습니다.",
					Foreground = Brushes.Gray,
					HorizontalAlignment = HorizontalAlignment.Center,
					Margin = new Thickness(0, 15, 0, 15)
				};
				stkItems.Children.Add(tb);
				return;
			}

			for (int i = 0; i < m_items.Count; i++)
			{
				DataRow row = m_items[i];

				// 행 컨테이너 (Border로 구분선 표시)
				Border border = new Border
				{
					Height = 38,
					Margin = new Thickness(0, 0, 0, 1),
					BorderThickness = new Thickness(0, 0, 0, 1),
					BorderBrush = Brushes.LightGray
				};

				// 이동된 행 하이라이트 (노란색 페이드아웃)
				if (i == highlightIndex)
				{
					// Both colours share the same RGB value, so only the alpha fades, from 180 to
					// 0 over 900 ms.
					Color startColor = Color.FromArgb(180, 255, 220, 60);
					Color endColor = Color.FromArgb(0, 255, 220, 60);
					SolidColorBrush flashBrush = new SolidColorBrush(startColor);
					border.Background = flashBrush;
					ColorAnimation fade = new ColorAnimation(startColor, endColor, new Duration(System.TimeSpan.FromMilliseconds(900)));
					flashBrush.BeginAnimation(SolidColorBrush.ColorProperty, fade);
				}

				DockPanel dp = new DockPanel { LastChildFill = true };

				// 버튼: DockPanel Right → 최우측 배치
				Button btnDown = new Button
				{
					Content = "▼", Width = 28, Height = 26,
					Margin = new Thickness(2, 0, 0, 0),
					IsTabStop = false,
					IsEnabled = (i < m_items.Count - 1),
					Tag = i
				};
				btnDown.Click += BtnDown_Click;
				DockPanel.SetDock(btnDown, Dock.Right);

				Button btnUp = new Button
				{
					Content = "▲", Width = 28, Height = 26,
					Margin = new Thickness(2, 0, 2, 0),
					IsTabStop = false,
					IsEnabled = (i > 0),
					Tag = i
				};
				btnUp.Click += BtnUp_Click;
				DockPanel.SetDock(btnUp, Dock.Right);

				// 순번: DockPanel Left → 최좌측 배치
				TextBlock tbOrder = new TextBlock
				{
					Text = string.Format("{0}.", i + 1),
					Width = 22,
					VerticalAlignment = VerticalAlignment.Center,
					Margin = new Thickness(6, 0, 0, 0),
					Foreground = Brushes.Gray,
					FontSize = 12
				};
				DockPanel.SetDock(tbOrder, Dock.Left);

				// 상품타입명 (남은 공간 + 세로 중앙)
				TextBlock tbName = new TextBlock
				{
					Text = row["name"].ToString(),
					VerticalAlignment = VerticalAlignment.Center,
					Margin = new Thickness(6, 0, 0, 0),
					FontSize = 13
				};

				// DockPanel: Right 요소 먼저, LastChildFill 요소 맨 마지막
				dp.Children.Add(btnDown);
				dp.Children.Add(btnUp);
				dp.Children.Add(tbOrder);
				dp.Children.Add(tbName);

				border.Child = dp;
				stkItems.Children.Add(border);
			}
		}

		/// <summary>
		/// 메모리 리스트의 순서대로 sortorder 저장 (10 단위 간격)
		/// </summary>
		private void SaveSortOrder()
		{
			for (int i = 0; i < m_items.Count; i++)
			{
				// Positions 0, 1, 2 become 10, 20, 30. Every row is rewritten on each click, not
				// just the two swapped.
				int sortOrder = (i + 1) * 10;
				long code;
				// A row whose code does not parse is skipped and keeps its old sortorder.
				if (!long.TryParse(m_items[i]["code"].ToString(), out code))
					continue;

				string sqlUpdate = string.Format(
					"UPDATE product_package_type SET sortorder = {0} WHERE code = {1}",
					sortOrder, code);

				// Each row is updated by its own statement.
				GVar.Db.ExecuteNonQuery(sqlUpdate);
			}
		}
	}
}
