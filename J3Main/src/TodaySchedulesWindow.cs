// 오늘 할 일: 로그인 뒤 MainWindow.CheckSchedules가 schedules에서 오늘 날짜이거나 반복하는 일정을
// 읽어(m_SchedulesTable) 이 창에 넘긴다. 반복 일정은 GetIsNeedShow가 오늘 해당하는 것만 남긴다
// (cycle: 0 없음, 1 매주 같은 요일, 2 매월 같은 날, 3 매년 같은 날, 4 개월주기(부른 쪽이 오늘 것만 넣음),
// 5 매일 — ScheduleManageUC가 달력에 펼치는 규칙과 같다).
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public class TodaySchedulesWindow : Window
    {
        /// <summary>CheckSchedules가 넘기는 후보 일정 (schedules 행).</summary>
        public DataTable m_SchedulesTable;

        private DataTable m_dtToday;

        public TodaySchedulesWindow()
        {
            Title = "오늘의 일정";
            Width = 560;
            Height = 360;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// 후보 가운데 오늘 해당하는 일정만 남기고, 하나라도 있으면 true (그때만 창을 띄운다).
        /// </summary>
        public bool GetIsNeedShow()
        {
            if (m_SchedulesTable == null)
            {
                return false;
            }
            m_dtToday = m_SchedulesTable.Clone();
            DateTime today = DateTime.Today;
            foreach (DataRow row in m_SchedulesTable.Rows)
            {
                if (IsDueOn(row, today))
                {
                    m_dtToday.ImportRow(row);
                }
            }
            if (m_dtToday.Rows.Count == 0)
            {
                return false;
            }
            BuildView();
            return true;
        }

        /// <summary>일정 하나가 그 날에 해당하는지 (반복 규칙은 시작일 이후에만).</summary>
        public static bool IsDueOn(DataRow _row, DateTime _day)
        {
            DateTime start;
            if (!DateTime.TryParse(_row["start_date"].ToString(), out start))
            {
                return false;
            }
            start = start.Date;
            if (start == _day.Date)
            {
                return true;
            }
            if (start > _day.Date)
            {
                return false;
            }
            switch (GMod.ConvertToInt(_row["cycle"].ToString()))
            {
                case 1: return start.DayOfWeek == _day.DayOfWeek;
                case 2: return start.Day == _day.Day;
                case 3: return start.Month == _day.Month && start.Day == _day.Day;
                case 5: return true;
                default: return false;   // 0: 그 날만; 4: 부른 쪽이 오늘 날짜로 바꿔 넣는다
            }
        }

        private void BuildView()
        {
            var grid = new DataGrid
            {
                AutoGenerateColumns = false,
                IsReadOnly = true,
                CanUserAddRows = false,
                HeadersVisibility = DataGridHeadersVisibility.Column,
                ItemsSource = m_dtToday.DefaultView,
                Margin = new Thickness(6),
            };
            AddColumn(grid, "시간", "start_time", 70);
            AddColumn(grid, "제목", "subject", 180);
            AddColumn(grid, "내용", "note", 260);

            var btnOk = new Button { Content = "확인", Width = 80, Height = 26, Margin = new Thickness(6), IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
            btnOk.Click += (s, e) => Close();

            var dock = new DockPanel();
            DockPanel.SetDock(btnOk, Dock.Bottom);
            dock.Children.Add(btnOk);
            dock.Children.Add(grid);
            Content = dock;
        }

        private static void AddColumn(DataGrid _grid, string _header, string _field, double _width)
        {
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = _header,
                Binding = new System.Windows.Data.Binding(_field),
                Width = _width,
            });
        }
    }
}
