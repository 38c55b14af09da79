/*
 * Shows the version and the copyright notice. Close, the markup's cancel button, ends the dialog.
 */
namespace VelviLin.Dialogs
{
    public partial class About : DialogBase
    {
        public About()
        {
            this.InitializeComponent();
        }
    }
}
