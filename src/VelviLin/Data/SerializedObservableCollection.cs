using System;
using System.Collections.ObjectModel;

namespace VelviLin.Data
{
    /// <summary>
    /// An ObservableCollection that BinaryFormatter writes while a WPF ListView subscribes to it:
    /// the events of ObservableCollection are NonSerialized, so their subscribers are never written.
    /// </summary>
    [Serializable]
    public class SerializedObservableCollection<T> : ObservableCollection<T>
    {
    }
}
