// SplashScreenView1: the start's splash window (product name and version), written from its caller.
using System.Windows;

namespace J3Main
{
    public partial class SplashScreenView1 : Window
    {
        public SplashScreenView1()
        {
            InitializeComponent();

            txtProduct.Text = GMod.GetApplicationProductName();
            txtVersion.Text = GVar.AppVer;
        }
    }
}
