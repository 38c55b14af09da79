/*
 * Stand-in for URLNotify, the NFC reader's native helper (a COM server for the device), which can't
 * be had here. Its "antenna" is a folder: NFC_TOUCH_DIR, else nfc-touches in the temp folder. While
 * AdapterEnabled is true, each file that appears there is one touch: its first line the
 * manufacturer, its second the payload. The file is read and deleted, and OpenURL is raised on the
 * SynchronizationContext the stand-in was created on. StartResult reports 0 when the watch starts
 * and 1 when it can't.
 */
using System;
using System.IO;
using System.Threading;

namespace NFCHelperLib
{
    public class URLNotify
    {
        readonly SynchronizationContext _context = SynchronizationContext.Current ?? new SynchronizationContext();
        FileSystemWatcher _watcher;

        public event _IURLNotifyEvents_OpenURLEventHandler OpenURL;
        public event _IURLNotifyEvents_StartResultEventHandler StartResult;

        public bool AdapterEnabled
        {
            get { return _watcher != null; }
            set
            {
                if (value == AdapterEnabled)
                    return;
                if (!value)
                {
                    Stop();
                    return;
                }
                int result = 0;
                try
                {
                    string folder = Environment.GetEnvironmentVariable("NFC_TOUCH_DIR");
                    if (String.IsNullOrEmpty(folder))
                        folder = Path.Combine(Path.GetTempPath(), "nfc-touches");
                    Directory.CreateDirectory(folder);
                    _watcher = new FileSystemWatcher(folder);
                    _watcher.Created += _watcher_Created;
                    _watcher.EnableRaisingEvents = true;
                }
                catch (Exception)
                {
                    Stop();
                    result = 1;
                }
                _context.Post(state => StartResult?.Invoke(result), null);
            }
        }

        public void Stop()
        {
            if (_watcher != null)
            {
                _watcher.Dispose();
                _watcher = null;
            }
        }

        void _watcher_Created(object sender, FileSystemEventArgs e)
        {
            // The writer may still hold the file open for a moment.
            for (int attempt = 0; attempt < 20; attempt++)
            {
                try
                {
                    string[] lines = File.ReadAllLines(e.FullPath);
                    File.Delete(e.FullPath);
                    if (lines.Length >= 2)
                        _context.Post(state => OpenURL?.Invoke(lines[0], lines[1]), null);
                    return;
                }
                catch (IOException)
                {
                    Thread.Sleep(50);
                }
            }
        }
    }
}
