using System.Windows;
using System.Windows.Media;

namespace MelveVo
{
    /// <summary>
    /// Walks the visual tree of a control to find the elements around or inside it.
    /// </summary>
    public static class VisualTreeExt
    {
        /// <summary>
        /// The nearest ancestor of type T, or null when there is none.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return (T)parent;
        }

        /// <summary>
        /// The first descendant of type T with the given name, searched depth first; null when
        /// there is none.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject parent, string name) where T : FrameworkElement
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var element = child as T;
                if (element != null && element.Name == name)
                    return element;
                var found = child.FindVisualChild<T>(name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
