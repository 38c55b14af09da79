/*
 * Checks that paired devices survive a BinaryFormatter round trip while a handler of a
 * non-serializable class is subscribed to their CollectionChanged event, and that they come back
 * in the order they were added.
 */
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using VelviLin.Data;
using Xunit;

namespace VelviLin.Tests
{
    public class PairedDevicesTests
    {
        // Stands for the ListView that shows the devices: BinaryFormatter can't write it.
        class DeviceListView
        {
            public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
            }
        }

        [Fact]
        public void DevicesSavedWhileShownReadBackAsMainWindowLoadsThem()
        {
            PairedDevices devices = new PairedDevices();
            DeviceListView view = new DeviceListView();
            // DeviceListView isn't marked Serializable, so Serialize would throw if this
            // subscription were written along with the collection.
            devices.CollectionChanged += view.OnCollectionChanged;
            devices.Add(new PairedDevice() { DeviceID = "dev-1", DeviceName = "My Phone" });
            devices.Add(new PairedDevice() { DeviceID = "dev-2", DeviceName = "Tablet" });

            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, devices);
            // Rewinds the stream, or Deserialize would start reading at its end.
            stream.Position = 0;
            SerializedObservableCollection<PairedDevice> read = new BinaryFormatter().Deserialize(stream) as SerializedObservableCollection<PairedDevice>;

            // Both devices must come back in order, with ID and name intact.
            Assert.Equal(new[] { "dev-1/My Phone", "dev-2/Tablet" }, read.Select(d => d.DeviceID + "/" + d.DeviceName));
        }
    }
}
