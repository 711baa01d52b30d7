using System.ComponentModel;
using System.Windows;

namespace NorleZo.SecureTower.UIComponents.PropertyGrid
{
    /// <summary>
    /// A row whose value is an IP address. Setting the value queues it for a host name lookup;
    /// the grid shows ResolvedName, and a progress line while ResolvingInProgress is visible.
    /// </summary>
    public class IPAddressPropertyData : PropertyData, INotifyPropertyChanged
    {
        private string _resolvedName;
        private Visibility _resolvingInProgress = Visibility.Collapsed;

        public event PropertyChangedEventHandler PropertyChanged;

        public override string Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
                ResolvedName = value;
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                ResolvingInProgress = Visibility.Visible;
                var request = new IPAddressResolveRequest(value);
                // A found host name is shown after the address, e.g. "10.0.0.5 (mail.example.com)".
                request.OnResolveComplete = () =>
                {
                    if (request.ResolvedName != value)
                    {
                        ResolvedName = value + " (" + request.ResolvedName + ")";
                    }
                    ResolvingInProgress = Visibility.Collapsed;
                };
                IPAddressResolveManager.Instance.AddIPAddressResolveRequest(request);
            }
        }

        public string ResolvedName
        {
            get { return _resolvedName; }
            private set
            {
                _resolvedName = value;
                OnPropertyChanged("ResolvedName");
            }
        }

        public Visibility ResolvingInProgress
        {
            get { return _resolvingInProgress; }
            private set
            {
                _resolvingInProgress = value;
                OnPropertyChanged("ResolvingInProgress");
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
