/*
 * Keeps a tray-resident window that lists paired devices, stores them in a binary file under the
 * user's local application data, and reacts to NFC tag touches reported by the URLNotify engine.
 * The constructor loads saved devices, builds the tray icon and its menu, and pushes one saved
 * enable setting to the checkbox, the tray item and the adapter. Closing the window only hides it
 * unless the tray Close item set isAppExiting, so the app keeps running in the tray. Tag payloads
 * either name a device, with unknown ones offered for pairing, or are handled as plain URLs
 * confirmed through a dialog. Edits and deletes write the whole list back to disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using NFCHelperLib;
using VelviLin.Data;
using VelviLin.Dialogs;
using VelviLin.Util;
using VelviLin.Resources;
using System.Diagnostics;

namespace VelviLin
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : WindowBase
	{
        /// <summary>
        /// Bound as the list's ItemsSource, so adds and removes here show in the UI; it is also the
        /// collection SavePairedDevices writes.
        /// </summary>
        PairedDevices _devices = new PairedDevices();
        URLNotify _notify = new URLNotify();//This is the notify engine for NFC touched tags
        System.Windows.Forms.NotifyIcon trayNotify;
        System.Windows.Forms.ContextMenuStrip ctxTrayMenu;
        /// <summary>
        /// Set only by the tray Close item; MainWindow_Closing reads it to choose between hiding
        /// and really closing.
        /// </summary>
        bool isAppExiting;
        /// <summary>
        /// Tray mirror of chkEnabled; its CheckedChanged handler is where the enable setting is
        /// saved and handed to the adapter.
        /// </summary>
        System.Windows.Forms.ToolStripMenuItem mnuEnable;

        public MainWindow()
        {
            InitializeComponent();
            // Loaded before binding so the list shows saved devices at once, and so
            // ContentRendered sees an empty list only when nothing was saved.
            LoadPairedDevices();
            _deviceList.ItemsSource = _devices;
            _deviceList.SelectionChanged += _deviceList_SelectionChanged;

            ctxTrayMenu = new System.Windows.Forms.ContextMenuStrip();
            ctxTrayMenu.Items.Add(UIStrings.str_mnu_open, null, mnuOpen_Click);
            // Reuses the checkbox caption so both controls read the same.
            mnuEnable = new System.Windows.Forms.ToolStripMenuItem((string)chkEnabled.Content) { CheckOnClick = true };
            ctxTrayMenu.Items.Add(mnuEnable);
            ctxTrayMenu.Items.Add(UIStrings.str_close, null, mnuClose_Click);
            // Visible from creation so the icon appears at once; it is disposed only when the
            // window really closes.
            trayNotify = new System.Windows.Forms.NotifyIcon() { Icon = System.Drawing.SystemIcons.Application, Text = Title, ContextMenuStrip = ctxTrayMenu, Visible = true };
            trayNotify.DoubleClick += trayNotify_DoubleClick;

            ContentRendered += MainWindow_ContentRendered;
            Closing += MainWindow_Closing;
            Application.Current.Exit += Current_Exit;
            _notify.OpenURL += _notify_OpenURL;
            _notify.StartResult += _notify_StartResult;
            // The CheckedChanged handler is attached after this line, so seeding the initial state
            // does not save the settings again.
            chkEnabled.IsChecked = mnuEnable.Checked = _notify.AdapterEnabled = Properties.Settings.Default.AntennaEnabled;
            mnuEnable.CheckedChanged += mnuEnable_CheckedChanged;
        }

        #region Dependency properties
            
        /// <summary>
        /// Toggled by edit, apply, save and selection change; every change refreshes the list items
        /// through the callback below.
        /// </summary>
        public bool ShowNameEditor
        {
            get { return (bool)GetValue(ShowNameEditorProperty); }
            set { SetValue(ShowNameEditorProperty, value); }
        }

        public static readonly DependencyProperty ShowNameEditorProperty =
            DependencyProperty.Register("ShowNameEditor", typeof(bool), typeof(MainWindow),
            new UIPropertyMetadata(false, OnShowNameEditorChangedCallback));

        /// <summary>
        /// The cast with as makes a change on any other object type a no-op.
        /// </summary>
        static void OnShowNameEditorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MainWindow instance = d as MainWindow;
            if( instance != null)
            {
                instance._SelectTemplates();
            }
        }

        /// <summary>
        /// Rebuilds the list's items so their templates reflect the new ShowNameEditor value.
        /// </summary>
        void _SelectTemplates()
        {
            //Refresh Template
            _deviceList.Items.Refresh();
        }
        #endregion

        /// <summary>
        /// Any failure, including a missing file on first run, is swallowed and leaves the list as
        /// it was. Entries are appended to the existing _devices instead of replacing it, and null
        /// entries are skipped.
        /// </summary>
        protected void LoadPairedDevices()
        {
            try
            {
                string folder = System.IO.Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "MellaDor\\IXVEVO Touch to Share");

                SerializedObservableCollection<PairedDevice> loaded;
                using (Stream openFileStream = File.OpenRead(System.IO.Path.Combine(folder, "devices.dat")))
                {
                    BinaryFormatter deserializer = new BinaryFormatter();
                    // A file holding some other type yields null here, which the check below
                    // treats as no saved devices.
                    loaded = deserializer.Deserialize(openFileStream) as SerializedObservableCollection<PairedDevice>;
                    openFileStream.Close();
                }

                if (loaded != null)
                {
                    foreach (PairedDevice device in loaded)
                    {
                        if (device != null)
                        {
                            _devices.Add(device);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Rewrites the whole file each time, since FileMode.Create truncates it, and creates the
        /// folder first because it may not exist yet. Errors appear as a message box and do not
        /// propagate, so callers carry on after a failed save.
        /// </summary>
        public void SavePairedDevices()
        {
            try
            {
                string folder = System.IO.Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "MellaDor\\IXVEVO Touch to Share");
                System.IO.Directory.CreateDirectory(folder);

                using (FileStream writeFileStream = new FileStream(
                    System.IO.Path.Combine(folder, "devices.dat"), FileMode.Create, FileAccess.ReadWrite))
                {
                    BinaryFormatter serializer = new BinaryFormatter();
                    serializer.Serialize(writeFileStream, _devices);
                    writeFileStream.Flush();
                    writeFileStream.Close();
                    writeFileStream.Dispose();
                    serializer = null;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// With no paired devices, offers the GetStarted dialog; a confirmed dialog turns the
        /// adapter on through mnuEnable, whose handler also saves the setting.
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            if (_devices.Count == 0)
            {
                if (System.Windows.Forms.MessageBox.Show(UIStrings.str_welcome, Title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.Yes)
                {
                    GetStarted dlg = new GetStarted();
                    if ((dlg.ShowDialog() ?? false) && !this.mnuEnable.Checked)
                        this.mnuEnable.Checked = true;
                }
            }
        }

        private void mnuOpen_Click(object sender, EventArgs e)
        {
            this.Show();
        }        

        /// <summary>
        /// The flag must be set before Shutdown so MainWindow_Closing lets the close proceed
        /// instead of hiding.
        /// </summary>
        private void mnuClose_Click(object sender, EventArgs e)
        {
            isAppExiting = true;
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Runs for tray clicks and also when code sets mnuEnable.Checked (OK button, setup
        /// dialogs), so every path ends here to save the setting and update the adapter and
        /// checkbox.
        /// </summary>
        private void mnuEnable_CheckedChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.AntennaEnabled = ((System.Windows.Forms.ToolStripMenuItem)sender).Checked;
            this.chkEnabled.IsChecked = _notify.AdapterEnabled = Properties.Settings.Default.AntennaEnabled;
            Properties.Settings.Default.Save();
        }

        private void trayNotify_DoubleClick(object sender, EventArgs e)
        {
            this.Show();
        }

        /// <summary>
        /// Cancelling turns the close button into hide-to-tray; disposing the icon on real exit
        /// removes it from the notification area.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if( !isAppExiting)
            {
                e.Cancel = true;
                this.Hide();
            }
            else
            {
                trayNotify.Dispose();
            }
        }

        #region CommandBinding Handlers

        /// <summary>
        /// Handles Command.About event.
        /// </summary>
        public void AboutEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            About dlg = new About();
            dlg.ShowDialog();
        }
        #endregion

        private void Current_Exit(object sender, ExitEventArgs e)
        {
            _notify.Stop();
        }

        static bool IsOpenableUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile && !uri.IsUnc;
        }

        void _notify_OpenURL(string manufacturer, string url)
        {
            string[] parts = url.Split(';');
            if( parts.Length == 4 && parts[0] == "HTS100")
            {
                string devId = parts[1];
                string name = parts[2];
                string url_open = parts[3];
                PairedDevice device = _devices.Where( p=> p.DeviceID == devId).FirstOrDefault();
                if(device == null)
                {
                    // Restores the window state before showing the pairing prompt.
                    WindowState = WindowState.Normal;
                    if (System.Windows.Forms.MessageBox.Show(String.Format(UIStrings.str_pairdevice, name),
                        Title, System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.Yes)
                    {
                        _devices.Add(new PairedDevice() { DeviceID = devId, DeviceName = name });
                        // Saved at once, so the pairing persists even when the URL fails
                        // IsOpenableUrl.
                        SavePairedDevices();
                        if (IsOpenableUrl(url_open))
                            System.Diagnostics.Process.Start(url_open);
                    }
                }
                else
                {
                    if (IsOpenableUrl(url_open))
                        System.Diagnostics.Process.Start(url_open);
                }
            }
            else if (IsOpenableUrl(url))
            {
                LaunchURL dlg = new LaunchURL(url, manufacturer);
                if (dlg.ShowDialog() ?? false)
                    System.Diagnostics.Process.Start(url);
            }
        }

        void _notify_StartResult(int lRes)
        {
        }
        private void _deviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Moving the selection closes the name editor.
            ShowNameEditor = false;
        }

        private void _btnTutorial_Click(object sender, RoutedEventArgs e)
        {
            Tutorial dlg = new Tutorial();
            dlg.ShowDialog();
        }
        private void _btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Delete buttons sit inside item templates, so the device comes from the button's
            // DataContext.
            PairedDevice device = ((FrameworkElement)sender).DataContext as PairedDevice;
            if (device != null)
            {
                if (System.Windows.Forms.MessageBox.Show(String.Format(UIStrings.str_confirm_delete, device.DeviceName), Title,
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.Yes)
                {
                    _devices.Remove(device);
                    SavePairedDevices();
                }
            }
        }

        private void _btnApply_Click(object sender, RoutedEventArgs e)
        {
            ShowNameEditor = false;
        }
        /// <summary>
        /// When the editor becomes visible, focuses the text box in the selected row's container,
        /// puts the caret after its text and shows that row's save button; returns early when
        /// nothing is selected.
        /// </summary>
        private void _editorBorder_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ListViewItem lvi = _deviceList.ItemContainerGenerator.ContainerFromIndex(_deviceList.SelectedIndex) as  ListViewItem;
                if( _deviceList.SelectedIndex < 0)
                {
                    return;
                }
                TextBox textBox = Helpers.GetDescendantByType<TextBox>(lvi);
                Helpers.FocusElement(textBox);
                textBox.SelectionStart = textBox.Text.Length;
                Button save = Helpers.FindByName("_btnSave", lvi) as Button;
                save.Visibility = Visibility.Visible;
            }
        }

        private void _btnMoreInfo_Click(object sender, RoutedEventArgs e)
        {
            // Opens a fixed web page with the system's default handler.
            Process.Start("http://www.maker.example");
        }

        private void _btnUpdates_Click(object sender, RoutedEventArgs e)
        {
            Process.Start( "http://www.updates.example");
        }

        private void _btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Selects the row that owns this button first, so the editor opens on that row.
            _deviceList.SelectedItem = ((FrameworkElement)sender).DataContext;
            ShowNameEditor = true;
        }
            

        private void _btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Hides the editor, then writes the whole device list to disk.
            ShowNameEditor = false;
            SavePairedDevices();
        }

        private void _btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Routes the choice through mnuEnable so its handler saves it; setting an unchanged
            // value raises no CheckedChanged, so nothing is saved then.
            this.mnuEnable.Checked = this.chkEnabled.IsChecked.Value;
            Hide();
        }

        private void _btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Drops an unconfirmed checkbox change by restoring the saved setting.
            this.chkEnabled.IsChecked = Properties.Settings.Default.AntennaEnabled;
            Hide();
        }

        private void _btnSetupDevice_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the welcome offer: a confirmed setup turns the adapter on if it is off.
            GetStarted dlg = new GetStarted();
            if( (dlg.ShowDialog() ?? false) && !this.mnuEnable.Checked)
                this.mnuEnable.Checked = true;
        }
	}

}
