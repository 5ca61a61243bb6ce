/*
 * Holds Wi-Fi state (connected flag, SSID, QR code text) as a protobuf-serializable object that
 * raises PropertyChanged on every set, even when the value is unchanged. Clearing the connected
 * flag also empties the SSID.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MireRa.Net.Modules
{
    [ProtoBuf.ProtoContract]
    public class ClassNetInfo : INotifyPropertyChanged
    {
        private bool isWifiConnected;
        /// <summary>
        /// Field tags, not declaration order, identify members on the wire, so changing 4, 1 or 2
        /// breaks reading already serialized data.
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        public bool IsWifiConnected
        {
            get { return isWifiConnected; }
            set
            {
                isWifiConnected = value;
                OnPropertyChanged("IsWifiConnected");
                // Listeners get the IsWifiConnected event first, then a separate Ssid event from
                // the cleared value.
                if(!isWifiConnected)
                {
                    Ssid = string.Empty;
                }
            }
        }

        private string ssid;
        [ProtoBuf.ProtoMember(1)]
        public string Ssid
        {
            get { return ssid; }
            set { ssid = value; OnPropertyChanged("Ssid"); }
        }
        private string qrCode;
        [ProtoBuf.ProtoMember(2)]
        public string QRCode
        {
            get { return qrCode; }
            set { qrCode = value; OnPropertyChanged("QRCode"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on the same delegate if a handler
            // unsubscribes in between.
            var handler = PropertyChanged;
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
