// MjWpfControls.MjStepDateEdit: a MjDateEdit whose date steps a day forward with the Up key and a
// day back with the Down key.
using System.Windows.Input;

namespace MjWpfControls
{
    public class MjStepDateEdit : MjDateEdit
    {
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            int step = e.Key == Key.Up ? 1 : e.Key == Key.Down ? -1 : 0;
            if (step != 0 && SelectedDate.HasValue)
            {
                DateTime = SelectedDate.Value.AddDays(step);
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
