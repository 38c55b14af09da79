using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace VelviLin.Util
{
    /// <summary>
    /// Walks the visual tree and moves the keyboard focus.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// The first descendant of type T in the visual tree of element, or null.
        /// </summary>
        public static T GetDescendantByType<T>(Visual element) where T : Visual
        {
            if (element == null)
                return null;
            if (element is T)
                return (T)element;
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null)
                fe.ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                T found = GetDescendantByType<T>(VisualTreeHelper.GetChild(element, i) as Visual);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The descendant named name in the visual tree of element, or null. Unlike
        /// FrameworkElement.FindName, it reaches into the templates of the tree.
        /// </summary>
        public static FrameworkElement FindByName(string name, FrameworkElement element)
        {
            if (element == null || element.Name == name)
                return element;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                FrameworkElement found = FindByName(name, VisualTreeHelper.GetChild(element, i) as FrameworkElement);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Gives element the keyboard focus once the dispatcher has laid it out.
        /// </summary>
        public static void FocusElement(UIElement element)
        {
            element.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => element.Focus()));
        }
    }
}
