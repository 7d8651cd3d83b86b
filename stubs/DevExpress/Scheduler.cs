// Stand-in for DevExpress.Xpf.Scheduler and DevExpress.XtraScheduler: a scheduler keeps its storage, mappings, appointments and view; it draws only plain WPF
// (a list of the days and their appointments, no calendar) and prints nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using DevExpress.XtraScheduler;

namespace DevExpress.XtraScheduler
{
	public enum SchedulerViewType { Day, Week, Month, Timeline, WorkWeek, Gantt, FullWeek, Agenda, Year }
	public enum AppointmentType { Normal, Pattern, Occurrence, ChangedOccurrence, DeletedOccurrence }
	public enum SchedulerGroupType { None, Date, Resource }
	public class Resource
	{
		public object Id { get; set; }
		public string Caption { get; set; }
	}
	public class TimeInterval
	{
		public TimeInterval() { }
		public TimeInterval(DateTime start, DateTime end) { Start = start; End = end; }
		public TimeInterval(DateTime start, TimeSpan duration) { Start = start; End = start + duration; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public TimeSpan Duration => End - Start;
		public bool AllDay { get; set; }
		public bool Contains(DateTime date) => date >= Start && date < End;
	}
	public class Appointment
	{
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public string Subject { get; set; }
		public string Description { get; set; }
		public string Location { get; set; }
		public bool AllDay { get; set; }
		public object Id { get; set; }
		public int LabelId { get; set; }
		public int StatusId { get; set; }
		public AppointmentType Type { get; set; }
		public object RowHandle { get; set; }
		public System.Collections.Generic.Dictionary<string, object> CustomFields { get; } = new System.Collections.Generic.Dictionary<string, object>();
		public object GetSourceObject(object storage) => RowHandle;
	}
	public class AppointmentBaseCollection : Collection<Appointment> { }
	public delegate void AppointmentResizeEventHandler(object sender, AppointmentResizeEventArgs e);
	public class AppointmentResizeEventArgs : EventArgs
	{
		public Appointment SourceAppointment { get; set; }
		public Appointment EditedAppointment { get; set; }
		public bool Allow { get; set; } = true;
		public bool Handled { get; set; }
	}
}

namespace DevExpress.Xpf.Scheduler
{
	// A mapping's Name names a mapped field, not the element: mappings are plain dependency objects.
	public class MappingBase : DependencyObject { }
	public class AppointmentMapping : MappingBase
	{
		string start, end, subject, description;
		internal Action Changed;
		public string Start { get => start; set { start = value; Changed?.Invoke(); } }
		public string End { get => end; set { end = value; Changed?.Invoke(); } }
		public string Subject { get => subject; set { subject = value; Changed?.Invoke(); } }
		public string Description { get => description; set { description = value; Changed?.Invoke(); } }
		/// <summary>
		/// Location, AllDay, AppointmentId, Label, Status and Type are only stored here. Refresh
		/// never reads them, so appointments keep their defaults for those fields, unlike
		/// DevExpress, which maps each of them onto the appointment.
		/// </summary>
		public string Location { get; set; }
		public string AllDay { get; set; }
		public string AppointmentId { get; set; }
		public string Label { get; set; }
		public string Status { get; set; }
		public string Type { get; set; }
	}
	public class SchedulerCustomFieldMapping : MappingBase
	{
		public string Name { get; set; }
		public string Member { get; set; }
	}
	// The appointments are the data source's rows read through the mappings (start, end, subject, description and the custom fields),
	// made anew when the data source or a mapping changes.
	public class AppointmentStorage : FrameworkContentElement
	{
		object dataSource;
		AppointmentMapping mappings;
		public AppointmentStorage() { Mappings = new AppointmentMapping(); }
		public object DataSource { get => dataSource; set { dataSource = value; Refresh(); } }
		public AppointmentMapping Mappings { get => mappings; set { mappings = value; value.Changed = Refresh; Refresh(); } }
		public ObservableCollection<SchedulerCustomFieldMapping> CustomFieldMappings { get; } = new ObservableCollection<SchedulerCustomFieldMapping>();
		public AppointmentBaseCollection Items { get; } = new AppointmentBaseCollection();
		public int Count => Items.Count;
		public Appointment this[int index] => Items[index];
		internal event Action Changed;
		internal void Refresh()
		{
			Items.Clear();
			foreach (var row in dataSource is DataTable t ? t.DefaultView : dataSource as IEnumerable ?? new object[0])
			{
				if (!(DateOf(Field(row, mappings.Start)) is DateTime start)) continue;
				var apt = new Appointment { Start = start, End = DateOf(Field(row, mappings.End)) is DateTime end && end >= start ? end : start, RowHandle = row };
				apt.Subject = Convert.ToString(Field(row, mappings.Subject));
				apt.Description = Convert.ToString(Field(row, mappings.Description));
				foreach (var m in CustomFieldMappings) apt.CustomFields[m.Name] = Field(row, m.Member);
				Items.Add(apt);
			}
			Changed?.Invoke();
		}
		static object Field(object row, string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (row is DataRowView v) return v.Row.Table.Columns.Contains(name) ? v[name] : null;
			return TypeDescriptor.GetProperties(row).Find(name, true)?.GetValue(row);
		}
		static DateTime? DateOf(object value) => value is DateTime d ? d : DateTime.TryParse(Convert.ToString(value), out var p) ? p : (DateTime?)null;
	}
	public class SchedulerStorage : FrameworkContentElement
	{
		AppointmentStorage appointments;
		public SchedulerStorage() { AppointmentStorage = new AppointmentStorage(); }
		public AppointmentStorage AppointmentStorage { get => appointments; set { appointments = value; value.Changed += () => Changed?.Invoke(); Changed?.Invoke(); } }
		internal event Action Changed;
		public void RefreshData() => appointments.Refresh();
		public ObservableCollection<Resource> Resources { get; } = new ObservableCollection<Resource>();
		public Resource CreateResource(object id) => new Resource { Id = id };
		public Appointment CreateAppointment(AppointmentType type) => new Appointment { Type = type };
	}
	public class SchedulerViewBase : FrameworkContentElement
	{
		internal SchedulerControl owner;
		public TimeInterval SelectedInterval { get; private set; } = new TimeInterval(DateTime.Today, TimeSpan.FromDays(1));
		public Resource SelectedResource { get; private set; }
		public void SetSelection(TimeInterval interval, Resource resource) { SelectedInterval = interval; SelectedResource = resource; owner?.ShowSelection(); }
		/// <summary>
		/// DayCount, ShowWorkTimeOnly and MonthView.WeekCount are only kept. The list shows the
		/// same days whatever they are, whereas DevExpress changes the days or hours the view
		/// displays.
		/// </summary>
		public int DayCount { get; set; } = 1;
		public bool ShowWorkTimeOnly { get; set; }
	}
	public class DayView : SchedulerViewBase { }
	public class WeekView : SchedulerViewBase { }
	public class MonthView : SchedulerViewBase { public int WeekCount { get; set; } = 5; }

	// The scheduler shows a plain list: the days of LimitInterval (when it spans six weeks at most) and the days that have appointments,
	// each day followed by its appointments (start time and subject). Choosing a day or an appointment makes it the active view's
	// SelectedInterval (that day) and SelectedAppointments and raises SelectionChanged; a double-click that no handler has taken, or
	// Enter, raises EditAppointmentFormShowing for the chosen appointment (a new one at SelectedInterval when none is chosen).
	public class SchedulerControl : Control
	{
		readonly ListBox list = new ListBox();
		bool showing;
		DateTime shownFrom, shownTo;
		public SchedulerControl()
		{
			AddVisualChild(list);
			AddLogicalChild(list);
			list.SelectionChanged += (s, e) => { if (!showing) Choose(); };
			DayView = new DayView();
			WeekView = new WeekView();
			MonthView = new MonthView();
			Storage = new SchedulerStorage();
		}
		protected override int VisualChildrenCount => 1;
		protected override Visual GetVisualChild(int index) => list;
		protected override Size MeasureOverride(Size constraint) { list.Measure(constraint); return list.DesiredSize; }
		protected override Size ArrangeOverride(Size arrangeBounds) { list.Arrange(new Rect(arrangeBounds)); return arrangeBounds; }

		SchedulerStorage storage;
		DayView dayView; WeekView weekView; MonthView monthView;
		SchedulerViewType activeViewType;
		TimeInterval limitInterval = new TimeInterval(DateTime.MinValue, DateTime.MaxValue);
		public SchedulerStorage Storage { get => storage; set { storage = value; value.Changed += () => ShowAppointments(true); ShowAppointments(true); } }
		public DayView DayView { get => dayView; set { dayView = value; value.owner = this; } }
		public WeekView WeekView { get => weekView; set { weekView = value; value.owner = this; } }
		public MonthView MonthView { get => monthView; set { monthView = value; value.owner = this; } }
		public SchedulerViewType ActiveViewType { get => activeViewType; set { if (activeViewType == value) return; activeViewType = value; ShowSelection(); ActiveViewChanged?.Invoke(this, EventArgs.Empty); } }
		/// <summary>
		/// GroupType is only stored. The list never groups by date or resource, as DevExpress does.
		/// </summary>
		public SchedulerGroupType GroupType { get; set; }
		/// <summary>
		/// Every view type except Month and Week falls back to the day view here. WorkWeek,
		/// Timeline and the rest have views of their own in DevExpress.
		/// </summary>
		public SchedulerViewBase ActiveView => ActiveViewType == SchedulerViewType.Month ? MonthView : ActiveViewType == SchedulerViewType.Week ? (SchedulerViewBase)WeekView : DayView;
		public DateTime Start { get; set; } = DateTime.Today;
		public TimeInterval LimitInterval { get => limitInterval; set { limitInterval = value; ShowAppointments(false); } }
		public TimeInterval SelectedInterval => ActiveView.SelectedInterval;
		public AppointmentBaseCollection SelectedAppointments { get; } = new AppointmentBaseCollection();
		public event EventHandler ActiveViewChanged;
		public event EventHandler SelectionChanged;
		/// <summary>
		/// AppointmentResizing and PopupMenuShowing are never raised in this stub. DevExpress
		/// raises them when the user resizes an appointment or opens a context menu.
		/// </summary>
		public event AppointmentResizeEventHandler AppointmentResizing;
		public event EditAppointmentFormEventHandler EditAppointmentFormShowing;
		public event SchedulerMenuEventHandler PopupMenuShowing;
		public void RefreshData() => Storage.RefreshData();

		// The list is made anew when the appointments change (the chosen one is let go) or LimitInterval covers other days.
		void ShowAppointments(bool appointmentsChanged)
		{
			var from = limitInterval.Start.Date;
			var to = limitInterval.End.Date;
			if (!appointmentsChanged && from == shownFrom && to == shownTo) return;
			shownFrom = from;
			shownTo = to;
			if (appointmentsChanged) SelectedAppointments.Clear();
			var appointments = storage.AppointmentStorage.Items.OrderBy(a => a.Start).ToList();
			var days = new SortedSet<DateTime>(appointments.Select(a => a.Start.Date));
			if ((to - from).TotalDays <= 42) for (var day = from; day == from || day < to; day = day.AddDays(1)) days.Add(day);
			showing = true;
			list.Items.Clear();
			foreach (var day in days)
			{
				list.Items.Add(new ListBoxItem { Content = day.ToString("yyyy-MM-dd ddd"), Tag = day, FontWeight = FontWeights.Bold });
				foreach (var a in appointments.Where(x => x.Start.Date == day)) list.Items.Add(new ListBoxItem { Content = "    " + a.Start.ToString("HH:mm") + "  " + a.Subject, Tag = a });
			}
			showing = false;
			ShowSelection();
		}
		// The list marks the chosen appointment, else the day of SelectedInterval.
		internal void ShowSelection()
		{
			object chosen = SelectedAppointments.Count > 0 ? (object)SelectedAppointments[0] : SelectedInterval?.Start.Date;
			showing = true;
			list.SelectedItem = list.Items.Cast<ListBoxItem>().FirstOrDefault(i => Equals(i.Tag, chosen));
			showing = false;
		}
		void Choose()
		{
			var chosen = (list.SelectedItem as ListBoxItem)?.Tag;
			if (chosen == null) return;
			SelectedAppointments.Clear();
			if (chosen is Appointment a) SelectedAppointments.Add(a);
			ActiveView.SetSelection(new TimeInterval(chosen is Appointment apt ? apt.Start.Date : (DateTime)chosen, TimeSpan.FromDays(1)), ActiveView.SelectedResource);
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}
		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (!e.Handled) { e.Handled = true; ShowEditForm(); }
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && e.Key == Key.Enter) { e.Handled = true; ShowEditForm(); }
		}
		// There is no appointment form of its own: the handlers of EditAppointmentFormShowing show theirs.
		void ShowEditForm()
		{
			var apt = SelectedAppointments.Count > 0 ? SelectedAppointments[0] : new Appointment { Start = SelectedInterval.Start, End = SelectedInterval.End };
			EditAppointmentFormShowing?.Invoke(this, new EditAppointmentFormEventArgs { Appointment = apt });
		}
	}
	public delegate void EditAppointmentFormEventHandler(object sender, EditAppointmentFormEventArgs e);
	public delegate void SchedulerMenuEventHandler(object sender, SchedulerMenuEventArgs e);
	public class SchedulerMenuEventArgs : EventArgs
	{
		public DevExpress.Xpf.Bars.PopupMenu Menu { get; set; }
		public ObservableCollection<DevExpress.Xpf.Bars.IControllerAction> Customizations { get; } = new ObservableCollection<DevExpress.Xpf.Bars.IControllerAction>();
	}
	public class EditAppointmentFormEventArgs : EventArgs
	{
		public Appointment Appointment { get; set; }
		public bool Cancel { get; set; }
		public Window Form { get; set; }
	}
}

namespace DevExpress.XtraScheduler.Reporting
{
	public class XtraSchedulerReport : DevExpress.XtraReports.UI.XtraReport
	{
		public object SchedulerAdapter { get; set; }
	}
}

namespace DevExpress.Xpf.Scheduler.Reporting
{
	using DevExpress.XtraScheduler.Reporting;
	public class DXSchedulerPrintAdapter : FrameworkElement
	{
		public TimeInterval TimeInterval { get; set; }
	}
	public class DXSchedulerControlPrintAdapter : DXSchedulerPrintAdapter
	{
		public SchedulerControl SchedulerControl { get; set; }
	}
	public class SchedulerPrintingSettings
	{
		public XtraSchedulerReport ReportInstance { get; set; }
		public DXSchedulerPrintAdapter SchedulerPrintAdapter { get; set; }
	}
	// No options dialog: the settings' adapter is handed to the report as it is.
	public class SchedulerReportConfigurator
	{
		public void Configure(SchedulerPrintingSettings settings)
		{
			if (settings.ReportInstance != null) settings.ReportInstance.SchedulerAdapter = settings.SchedulerPrintAdapter;
		}
	}
}
