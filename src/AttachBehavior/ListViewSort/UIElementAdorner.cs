/*
 * Adorner that hosts one child element over an adorned element, sizing itself to that element and
 * stretching the child across its full area.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections;

namespace AppTransUI.AttachBehavior.ListViewSort
{
    /// <summary>
    /// GridViewColumnHeader 中附加箭头的 Adorner。
    /// </summary>
    public class UIElementAdorner : Adorner
    {
        public UIElementAdorner(UIElement element, UIElement child)
            : base(element)
        {
            this.child = child; 
            // Registering the child in both trees lets it render and appear in the logical tree.
            this.AddLogicalChild(child);
            this.AddVisualChild(child);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // 在此进行布局这个元素
            child.Arrange(new Rect(finalSize));
            // 返回布局值
            return finalSize;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // 约束元素的布局
            child.Measure(constraint);
            // 返回约束值
            return this.AdornedElement.RenderSize;
        }

        protected override int VisualChildrenCount
        {
            // Must agree with GetVisualChild, which returns the one child for any index.
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                // Built anew on each read, holding just the child.
                ArrayList childlist = new ArrayList();
                childlist.Add(child);
                return childlist.GetEnumerator();
            }
        }

        public UIElement Child
        {
            get { return child; }
        }

        private UIElement child;  // 元素中的一个附加子元素
    }
}
