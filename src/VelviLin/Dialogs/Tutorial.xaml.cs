/*
 * Shows the three steps of touching a device to the monitor. Close, the markup's cancel button,
 * ends the dialog.
 */
namespace VelviLin.Dialogs
{
    public partial class Tutorial : DialogBase
    {
        public Tutorial()
        {
            this.InitializeComponent();
        }
    }
}
