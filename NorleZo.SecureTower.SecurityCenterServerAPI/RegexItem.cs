/*
 * Holds one named regular expression entry with an ID and a RegexType, and notifies bound views
 * when Name, Regex or Type change.
 */
using System;
using System.ComponentModel;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [Serializable]
    public class RegexItem : INotifyPropertyChanged
    {
        private int _id;
        /// <summary>
        /// Name and Regex start as empty strings, so a new item holds no null for them until one is
        /// assigned.
        /// </summary>
        private string _name = String.Empty;
        private string _regex = String.Empty;
        private RegexType _type;

        /// <summary>
        /// Kept out of serialization so that listeners are not saved with the item.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChangedEvent;

        #region Public

        /// <summary>
        /// ID raises no change notification, unlike the other properties.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Notifies only on a real change; Regex and Type follow the same rule.
                if (_name != value)
                {
                    _name = value;
                    if (_propertyChangedEvent != null)
                    {
                        _propertyChangedEvent(this, new PropertyChangedEventArgs("Name"));
                    }
                }
            }
        }

        public string Regex
        {
            get { return _regex; }
            set
            {
                if (_regex != value)
                {
                    _regex = value;
                    if (_propertyChangedEvent != null)
                    {
                        _propertyChangedEvent(this, new PropertyChangedEventArgs("Regex"));
                    }
                }
            }
        }

        public RegexType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    if (_propertyChangedEvent != null)
                    {
                        _propertyChangedEvent(this, new PropertyChangedEventArgs("Type"));
                    }
                }
            }
        }

        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChangedEvent += value; }
            remove { _propertyChangedEvent -= value; }
        }

        #endregion
    }
}
