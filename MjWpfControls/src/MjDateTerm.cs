// MjWpfControls.MjDateTerm: a from ~ to period of two dates. SelectedDate1/2 hold the range,
// Text1/2 give it as yyyy-MM-dd for queries; ToDay, ThisMonth, ThisMonthToday and ThisYear set it.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MjWpfControls
{
    /// <summary>The period a MjDateTerm starts with: today, this month or this year.</summary>
    public enum MjDateTermType { Day, Month, Year }

    public class MjDateTerm : UserControl
    {
        const string DateFormat = "yyyy-MM-dd";
        readonly DatePicker m_from = new DatePicker { MinWidth = 105 };
        readonly DatePicker m_to = new DatePicker { MinWidth = 105 };

        public MjDateTerm()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(m_from);
            panel.Children.Add(new TextBlock { Text = " ~ ", VerticalAlignment = VerticalAlignment.Center });
            panel.Children.Add(m_to);
            Content = panel;
            Focusable = true;
            m_from.SelectedDateChanged += OnDatePicked;
            m_to.SelectedDateChanged += OnDatePicked;
            ToDay();
        }

        /// <summary>Held for the screen as its XAML names them.</summary>
        public string DisableDateID { get; set; }
        public string Footer { get; set; }
        public string GroupEnd { get; set; }
        public string WidthOption { get; set; }
        public string DateOption { get; set; }
        public string xView { get; set; }

        MjDateTermType m_dateType;
        /// <summary>Sets the period to today, this month or this year (XAML: DateType="Day").</summary>
        public MjDateTermType DateType
        {
            get { return m_dateType; }
            set
            {
                m_dateType = value;
                if (value == MjDateTermType.Month) ThisMonth();
                else if (value == MjDateTermType.Year) ThisYear();
                else ToDay();
            }
        }

        public DateTime SelectedDate1
        {
            get { return m_from.SelectedDate ?? DateTime.Today; }
            set { m_from.SelectedDate = value; }
        }

        public DateTime SelectedDate2
        {
            get { return m_to.SelectedDate ?? DateTime.Today; }
            set { m_to.SelectedDate = value; }
        }

        /// <summary>Start date as yyyy-MM-dd; a text that is no date leaves the start unchanged.</summary>
        public string Text1
        {
            get { return SelectedDate1.ToString(DateFormat, CultureInfo.InvariantCulture); }
            set { DateTime d; if (DateTime.TryParse(value, out d)) SelectedDate1 = d; }
        }

        /// <summary>End date as yyyy-MM-dd; a text that is no date leaves the end unchanged.</summary>
        public string Text2
        {
            get { return SelectedDate2.ToString(DateFormat, CultureInfo.InvariantCulture); }
            set { DateTime d; if (DateTime.TryParse(value, out d)) SelectedDate2 = d; }
        }

        public void ToDay() { DateTime f, t; DateTerm.Today(DateTime.Now, out f, out t); SetRange(f, t, "ToDay"); }
        public void ThisMonth() { DateTime f, t; DateTerm.ThisMonth(DateTime.Now, out f, out t); SetRange(f, t, "ThisMonth"); }
        public void ThisMonthToday() { DateTime f, t; DateTerm.ThisMonthToday(DateTime.Now, out f, out t); SetRange(f, t, "ThisMonthToday"); }
        public void ThisYear() { DateTime f, t; DateTerm.ThisYear(DateTime.Now, out f, out t); SetRange(f, t, "ThisYear"); }

        string m_rangeTag;
        /// <summary>The kind of period last set (ToDay, ThisMonth, ThisMonthToday, ThisYear); setting it sets that period.</summary>
        public string RangeTag
        {
            get { return m_rangeTag; }
            set
            {
                if (value == "ThisMonth") ThisMonth();
                else if (value == "ThisMonthToday") ThisMonthToday();
                else if (value == "ThisYear") ThisYear();
                else ToDay();
            }
        }

        /// <summary>Whether the period is longer than one year (queries refuse such periods).</summary>
        public bool IsMoreThenOneYear()
        {
            return DateTerm.IsMoreThanOneYear(SelectedDate1, SelectedDate2);
        }

        bool m_settingRange;
        void SetRange(DateTime from, DateTime to, string rangeTag)
        {
            m_settingRange = true;
            SelectedDate1 = from;
            SelectedDate2 = to;
            m_settingRange = false;
            m_rangeTag = rangeTag;
        }

        /// <summary>A date the user picks is no longer one of the set periods.</summary>
        void OnDatePicked(object sender, SelectionChangedEventArgs e)
        {
            if (!m_settingRange)
                m_rangeTag = null;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // Focus() on the term goes on to its start date.
            if (e.NewFocus == this)
                m_from.Focus();
        }
    }
}
