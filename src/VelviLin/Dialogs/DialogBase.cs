using System.Windows;

namespace VelviLin.Dialogs
{
    /// <summary>
    /// A modal dialog: centred on the screen, sized to its content and kept out of the taskbar.
    /// </summary>
    public class DialogBase : Window
    {
        public DialogBase()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            MaxWidth = 480;
        }
    }
}
