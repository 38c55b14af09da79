/*
 * Asks the user whether to open a link a device sent. The constructor builds the dialog from its
 * markup, shows the device and the link on it, and plays the system question sound. The Yes button
 * sets the dialog result to true, while the markup's cancel button, No, ends a modal dialog with
 * false.
 */
using System;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Media;
using VelviLin.Resources;

namespace VelviLin.Dialogs
{
    public partial class LaunchURL : DialogBase
    {
        public static readonly DependencyProperty
        IsRemindCheckedProperty =
        DependencyProperty.Register("IsRemindChecked",
        typeof(bool), typeof(LaunchURL),
        new UIPropertyMetadata(false));

        public bool IsRemindChecked
        {
            get { return (bool)GetValue(IsRemindCheckedProperty); }
            set { SetValue(IsRemindCheckedProperty, value); }
        }
        public LaunchURL(String url, string dev)
        {
            this.InitializeComponent();
            // The Uri constructor throws for a null or malformed url, so no dialog is built for
            // such input.
            Uri uri = new Uri(url);
            _btnYes.Content = UIStrings.str_yes;
            _btnNo.Content = UIStrings.str_no;
            _txtNotify.Text = dev + Environment.NewLine + uri;
            System.Media.SystemSounds.Question.Play();
        }

        private void _btnYes_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
