using System;

namespace VelviLin.Data
{
    /// <summary>
    /// The paired devices, kept in devices.dat.
    /// </summary>
    [Serializable]
    public class PairedDevices : SerializedObservableCollection<PairedDevice>
    {
    }
}
