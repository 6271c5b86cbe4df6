/*
 * Declares a WPF control that holds a ListSortDirection in the SortDirection dependency property.
 * The property has no change callback, so the control only stores the value for bindings and its
 * template to read.
 */
namespace AppTransUI.AttachBehavior.ListViewSort
{
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel;

    public class ListSortDecorator : Control
    {
        #region Fields

        public static readonly DependencyProperty SortDirectionProperty;

        #endregion Fields

        #region Constructors

        static ListSortDecorator()
        {
            SortDirectionProperty = DependencyProperty.Register("SortDirection", typeof(ListSortDirection), typeof(ListSortDecorator));
            // Points the default style key at this type, so WPF takes the control's template from
            // a theme style keyed to ListSortDecorator and not to Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListSortDecorator), new FrameworkPropertyMetadata(typeof(ListSortDecorator)));
        }

        #endregion Constructors

        #region Properties

        public ListSortDirection SortDirection
        {
            get { return (ListSortDirection)GetValue(SortDirectionProperty); }
            set { SetValue(SortDirectionProperty, value); }
        }

        #endregion Properties
    }
}
