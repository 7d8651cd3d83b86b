// Stand-in for DevExpress.Xpf.Scheduler and DevExpress.XtraScheduler: a scheduler keeps its storage, mappings, appointments and view; it draws only plain WPF and prints nothing.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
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
		public string Start { get; set; }
		public string End { get; set; }
		public string Subject { get; set; }
		public string Description { get; set; }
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
	public class AppointmentStorage : FrameworkContentElement
	{
		public object DataSource { get; set; }
		public AppointmentMapping Mappings { get; set; } = new AppointmentMapping();
		public ObservableCollection<SchedulerCustomFieldMapping> CustomFieldMappings { get; } = new ObservableCollection<SchedulerCustomFieldMapping>();
		public AppointmentBaseCollection Items { get; } = new AppointmentBaseCollection();
		public int Count => Items.Count;
		public Appointment this[int index] => Items[index];
	}
	public class SchedulerStorage : FrameworkContentElement
	{
		public AppointmentStorage AppointmentStorage { get; set; } = new AppointmentStorage();
		public void RefreshData() { }
		public ObservableCollection<Resource> Resources { get; } = new ObservableCollection<Resource>();
		public Resource CreateResource(object id) => new Resource { Id = id };
		public Appointment CreateAppointment(AppointmentType type) => new Appointment { Type = type };
	}
	public class SchedulerViewBase : FrameworkContentElement
	{
		public TimeInterval SelectedInterval { get; private set; }
		public Resource SelectedResource { get; private set; }
		public void SetSelection(TimeInterval interval, Resource resource) { SelectedInterval = interval; SelectedResource = resource; }
		public int DayCount { get; set; } = 1;
		public bool ShowWorkTimeOnly { get; set; }
	}
	public class DayView : SchedulerViewBase { }
	public class WeekView : SchedulerViewBase { }
	public class MonthView : SchedulerViewBase { public int WeekCount { get; set; } = 5; }

	public class SchedulerControl : Control
	{
		public SchedulerStorage Storage { get; set; } = new SchedulerStorage();
		public DayView DayView { get; set; } = new DayView();
		public WeekView WeekView { get; set; } = new WeekView();
		public MonthView MonthView { get; set; } = new MonthView();
		public SchedulerViewType ActiveViewType { get; set; }
		public SchedulerGroupType GroupType { get; set; }
		public SchedulerViewBase ActiveView => ActiveViewType == SchedulerViewType.Month ? MonthView : ActiveViewType == SchedulerViewType.Week ? (SchedulerViewBase)WeekView : DayView;
		public DateTime Start { get; set; } = DateTime.Today;
		public TimeInterval LimitInterval { get; set; } = new TimeInterval(DateTime.MinValue, DateTime.MaxValue);
		public TimeInterval SelectedInterval { get; set; } = new TimeInterval(DateTime.Today, TimeSpan.FromDays(1));
		public AppointmentBaseCollection SelectedAppointments { get; } = new AppointmentBaseCollection();
		public event EventHandler ActiveViewChanged;
		public event EventHandler SelectionChanged;
		public event AppointmentResizeEventHandler AppointmentResizing;
		public event EditAppointmentFormEventHandler EditAppointmentFormShowing;
		public event SchedulerMenuEventHandler PopupMenuShowing;
		public void RefreshData() => Storage.RefreshData();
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
