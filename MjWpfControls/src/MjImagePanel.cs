// MjWpfControls.MjImagePanel: a panel painted with the picture named by ImageName, looked up in the
// program's Images folder; without that picture it stays plain.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MjWpfControls
{
    public class MjImagePanel : Border
    {
        public static readonly DependencyProperty ImageNameProperty = DependencyProperty.Register("ImageName", typeof(string), typeof(MjImagePanel),
            new PropertyMetadata(null, (d, e) => ((MjImagePanel)d).LoadImage()));

        public string ImageName { get { return (string)GetValue(ImageNameProperty); } set { SetValue(ImageNameProperty, value); } }

        void LoadImage()
        {
            string path = string.IsNullOrEmpty(ImageName) ? null : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", ImageName);
            Background = path != null && File.Exists(path) ? new ImageBrush(new BitmapImage(new Uri(path))) { Stretch = Stretch.Fill } : null;
        }
    }
}
