using System.Windows;

namespace VelviLin
{
    /// <summary>
    /// The window that the program's main window derives from.
    /// </summary>
    public class WindowBase : Window
    {
    }
}
