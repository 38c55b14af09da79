/*
 * Offers to set up a device. Set Up Device ends the dialog with true, so that the caller switches
 * the reader on; Cancel, the markup's cancel button, ends it with false.
 */
using System;
using System.Windows;
using VelviLin.Resources;

namespace VelviLin.Dialogs
{
    public partial class GetStarted : DialogBase
    {
        public GetStarted()
        {
            this.InitializeComponent();
            _txtStarted.Text = UIStrings.str_started_2.Replace("<LINE>", Environment.NewLine);
        }

        private void _btnSetupDevice_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
