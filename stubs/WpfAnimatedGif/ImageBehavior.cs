// Stand-in for WpfAnimatedGif.ImageBehavior: the animated source is shown as the Image's plain Source (first frame); the repeat behavior is kept.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WpfAnimatedGif
{
	public static class ImageBehavior
	{
		public static readonly DependencyProperty AnimatedSourceProperty = DependencyProperty.RegisterAttached("AnimatedSource", typeof(ImageSource), typeof(ImageBehavior),
			new PropertyMetadata(null, (d, e) => { if (d is Image img) img.Source = (ImageSource)e.NewValue; }));
		/// <summary>
		/// Only stored: nothing here reads it, while WpfAnimatedGif uses it to set how many times
		/// the animation plays.
		/// </summary>
		public static readonly DependencyProperty RepeatBehaviorProperty = DependencyProperty.RegisterAttached("RepeatBehavior", typeof(RepeatBehavior), typeof(ImageBehavior), new PropertyMetadata(default(RepeatBehavior)));
		public static ImageSource GetAnimatedSource(Image obj) => (ImageSource)obj.GetValue(AnimatedSourceProperty);
		public static void SetAnimatedSource(Image obj, ImageSource value) => obj.SetValue(AnimatedSourceProperty, value);
		public static RepeatBehavior GetRepeatBehavior(Image obj) => (RepeatBehavior)obj.GetValue(RepeatBehaviorProperty);
		public static void SetRepeatBehavior(Image obj, RepeatBehavior value) => obj.SetValue(RepeatBehaviorProperty, value);
	}
}
