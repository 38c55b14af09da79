using System;

namespace VelviLin.Data
{
    /// <summary>
    /// A device that the user paired on its first touch.
    /// </summary>
    [Serializable]
    public class PairedDevice
    {
        public string DeviceID { get; set; }
        public string DeviceName { get; set; }
    }
}
