/*
 * Wraps a Group for display, exposing its name, member count and an icon key chosen by its system
 * flag. Every value is read from Group at each get, so after the group changes the owner calls
 * NotifyPropertyChanged to refresh bindings.
 */
using System.ComponentModel;
using System.Linq;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    public class UIGroup : INotifyPropertyChanged
    {
        public UIGroup(Group group)
        {
            Group = group;
        }
        /// <summary>
        /// Replacing Group raises no notification; call NotifyPropertyChanged afterwards.
        /// </summary>
        public Group Group { get; set; }
        #region Properties
        public string Name
        {
            get { return Group.Name; }
        }
        public int UserCount
        {
            // Count() enumerates Users every time a binding reads this property.
            get { return Group.Users.Count(); }
        }
        public string GroupImage
        {
            get
            {
                // Non-system groups get the plain group icon and system groups get the security
                // icon.
                if (Group.IsSystemGroup == false)
                    return Images.Image16_GroupKey;
                else
                    return Images.Image16_GroupSecurityKey;

            }
        }
        #endregion

        #region INotifyPropertyChanged Members
        private void OnPropertyChanged(string fieldName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(fieldName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged()
        {
            // Raises only Name and UserCount; GroupImage is not included.
            OnPropertyChanged("Name");
            OnPropertyChanged("UserCount");
        }
        #endregion
    }
}
