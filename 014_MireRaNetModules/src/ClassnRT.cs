/*
 * Holds a set of flags, a PIN string, an SSID string and a WPF Geometry for data binding. Each
 * setter stores the value and then raises PropertyChanged with the property's name, so bound
 * controls re-read that property.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace MireRa.Net.Modules
{
    class ClassnRT: INotifyPropertyChanged
    {
        /// <summary>
        /// The QR flag starts true, the other flags false and the strings empty, so bound text
        /// never starts as null. qrCode starts null until it is assigned.
        /// </summary>
        private bool isShowQrcode = true;
        private bool isWifiConnection = false;
        private bool isSetPinCode = false;
        private string pinCode = string.Empty;
        private Geometry qrCode;
        private string _Ssid = string.Empty;

        public bool IsShowQrcode
        {
            get { return isShowQrcode; }
            set
            {
                isShowQrcode = value;
                // The event fires even when the value is unchanged. The string must match the
                // property name exactly, or bound targets won't refresh.
                OnPropertyChanged("IsShowQrcode");
            }
        }

        public bool IsWifiConnection
        {
            get
            {
                return isWifiConnection;
            }

            set
            {
                isWifiConnection = value;
                OnPropertyChanged("IsWifiConnection");
            }
        }

        public bool IsSetPinCode
        {
            get
            {
                return isSetPinCode;
            }

            set
            {
                isSetPinCode = value;
                OnPropertyChanged("IsSetPinCode");
            }
        }

        public string PinCode
        {
            get
            {
                return pinCode;
            }

            set
            {
                pinCode = value;
                OnPropertyChanged("PinCode");
            }
        }
        public Geometry QRCode
        {
            get
            {
                return qrCode;
            }

            set
            {
                qrCode = value;
                OnPropertyChanged("QRCode");
            }
        }
        public string Ssid
        {
            get
            {
                return _Ssid;
            }

            set
            {
                _Ssid = value;
                OnPropertyChanged("Ssid");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call can't cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
