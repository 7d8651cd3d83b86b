/*
 * Appends items to a ListBox from any thread by running Items.Add through a cached delegate on the
 * list's Dispatcher at Background priority.
 */
using System.Windows.Controls;
using System.Windows.Threading;

namespace J3Main
{
    internal static class UpdateListboxUtil
    {
        private static UpdateListboxDelegate UpdateListbox = new UpdateListboxDelegate(UpdateListboxSafe);

        private delegate void UpdateListboxDelegate(ListBox sender, object obj);

        private static void UpdateListboxSafe(ListBox list, object obj)
        {
            list.Items.Add(obj);
        }

        public static void AddListboxItem(object sender, object obj)
        {
            if (sender == null) return;

            // A null sender or one that is not a ListBox is ignored without error.
            var list = sender as ListBox;
            if (list == null) return;

            // Invoke blocks until the add has run, and the calling thread then pauses another 10
            // ms.
            list.Dispatcher.Invoke(UpdateListbox, DispatcherPriority.Background, list, obj);
            System.Threading.Thread.Sleep(10);
        }
    }
}
