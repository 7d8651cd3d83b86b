// MjWpfControls.MjDateTimeTerm: a MjDateTerm with a time on each end. TextFull1/2 give the start and
// end with their times (00:00:00 ~ 23:59:59 unless the user types others); a time that is no time
// counts as that default.
using System;
using System.Windows.Controls;

namespace MjWpfControls
{
    public class MjDateTimeTerm : MjDateTerm
    {
        static readonly TimeSpan DayEnd = new TimeSpan(23, 59, 59);
        readonly TextBox m_time1 = new TextBox { Text = "00:00:00", Width = 60 };
        readonly TextBox m_time2 = new TextBox { Text = "23:59:59", Width = 60 };

        public MjDateTimeTerm()
        {
            var panel = (Panel)Content;
            panel.Children.Insert(1, m_time1);
            panel.Children.Add(m_time2);
        }

        public DateTime TextFull1 { get { return SelectedDate1.Date + Time(m_time1.Text, TimeSpan.Zero); } }
        public DateTime TextFull2 { get { return SelectedDate2.Date + Time(m_time2.Text, DayEnd); } }

        static TimeSpan Time(string text, TimeSpan defaultTime)
        {
            TimeSpan t;
            return TimeSpan.TryParse(text, out t) && t >= TimeSpan.Zero && t < TimeSpan.FromDays(1) ? t : defaultTime;
        }
    }
}
