// MjWpfControls.MjDatePicker: a DatePicker whose Text is always yyyy-MM-dd (the form the screens
// send on), whatever the machine's culture.
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Markup;

namespace MjWpfControls
{
    public class MjDatePicker : DatePicker
    {
        public MjDatePicker()
        {
            // The picker formats with its Language's short date pattern; ko-KR's is yyyy-MM-dd.
            Language = XmlLanguage.GetLanguage("ko-KR");
            SelectedDateFormat = DatePickerFormat.Short;
        }
    }
}
