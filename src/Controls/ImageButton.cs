/*
 * A Button whose Source dependency property, when set or changed, replaces the button's content
 * with a new Image showing that source at its natural size, because Stretch is None. Setting
 * Content directly works until Source changes again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AppTransUI.Controls
{
    /// <summary>
    /// 以图片为内容的按钮（最小化、关闭）
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null, OnSourceChanged));

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImageButton)d).Content = new Image() { Source = (ImageSource)e.NewValue, Stretch = Stretch.None };
        }
    }
}
