/*
 * Makes the data restore tool run as a single instance: a mutex named after the assembly stops a
 * second copy, then the user must confirm before a modal restore window opens, and the app shuts
 * down whatever the answer.
 */
using MjLib;
using System;
using System.Windows;

namespace RestoreJego3
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a field so the owned mutex stays referenced while the app runs.
        /// </summary>
        private System.Threading.Mutex _mtx;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            String AssyName = Current.GetType().Assembly.GetName().Name + "_MutaxCheck";
            bool Execute_OnDllCheck = true;
            // The out flag is false when a mutex with this name already exists, meaning another
            // copy is running.
            _mtx = new System.Threading.Mutex(true, AssyName, out Execute_OnDllCheck);
            if (!Execute_OnDllCheck)
            {
                MsgBox.ShowInformation(String.Format("이미 '{0}' 프로그램이 실행중입니다.", ApplicationDetails.ProductName), "");
                this.Shutdown();
                return;
            }

            if (MsgBox.ShowYesNo("데이터 복구로 진행됩니다. \n(주의) 데이터 교체 후 기존 데이터는 복구가 불가능합니다.\n\n계속 진행하시겠습니까?", ApplicationDetails.ProductName, false) == MessageBoxResult.Yes)
            {
                J3Main.DataLCDownWindow winDialig = new J3Main.DataLCDownWindow();
                winDialig.ShowDialog();
            }
            // Reached both when the user declines and after the dialog closes.
            this.Shutdown();
        }
    }
}
