/*
 * Base for column-layout types; its helper reads a width set locally on a GridViewColumn.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AppTransUI.AttachBehavior.ListViewColumnLayout
{
    // 描述需要管理布局的列 允许用户为每列设置不同的尺寸
    public abstract class LayoutColumn
    {
        protected static double? GetColumnWidth(GridViewColumn column, DependencyProperty dp)
        {
            if (column == null)
                throw new ArgumentNullException("column");

            // An unset property returns UnsetValue, not a double, so the result is null.
            object value = column.ReadLocalValue(dp);
            if (value != null && value.GetType() == typeof(Double))
                return (double)value;

            return null;
        }
    }
}
