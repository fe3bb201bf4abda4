// Plain stand-in for the Infragistics WPF data grid, which can't be had here.
using System;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Windows
{
    public static class Utilities
    {
        /// <summary>
        /// Walks the visual tree below the element, depth first, and returns the first element of
        /// the type (or of a type derived from it, where allowSubclasses is set), else null.
        /// </summary>
        public static DependencyObject GetDescendantFromType(DependencyObject parent, Type type, bool allowSubclasses)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (allowSubclasses ? type.IsInstanceOfType(child) : child.GetType() == type)
                {
                    return child;
                }
                DependencyObject found = GetDescendantFromType(child, type, allowSubclasses);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
