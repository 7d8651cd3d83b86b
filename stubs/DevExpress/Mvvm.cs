// Stand-in for DevExpress.Mvvm.UI notifications and DevExpress.Data.ShellHelper: no Windows toast is shown; a shown notification answers that it was not activated.
using System.Threading.Tasks;

namespace DevExpress.Mvvm
{
	public enum NotificationResult { Activated, UserCanceled, TimedOut, ApplicationHidden, Dropped }
	public interface INotification
	{
		Task<NotificationResult> ShowAsync();
		void Hide();
	}
}

namespace DevExpress.Mvvm.UI
{
	using DevExpress.Mvvm;
	public enum PredefinedNotificationDuration { Default, Long }
	public enum NotificationTemplate { LongText, ShortHeaderAndLongText, LongHeaderAndShortText, ShortHeaderAndTwoTextFields }
	public class NotificationService
	{
		public string ApplicationId { get; set; }
		public PredefinedNotificationDuration PredefinedNotificationDuration { get; set; }
		public NotificationTemplate PredefinedNotificationTemplate { get; set; }
		public bool UseWin8NotificationsIfAvailable { get; set; }
		public INotification CreatePredefinedNotification(string text1, string text2, string text3, System.Windows.Media.ImageSource image = null) => new Notification();
		class Notification : INotification
		{
			public Task<NotificationResult> ShowAsync() => Task.FromResult(NotificationResult.Dropped);
			public void Hide() { }
		}
	}
}

namespace DevExpress.Data
{
	public static class ShellHelper
	{
		public static bool TryCreateShortcut(string applicationId, string name, string iconPath) => false;
	}
}
