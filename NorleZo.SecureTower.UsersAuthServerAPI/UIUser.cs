/*
 * Wraps a User for display, passing its text fields through, joining its e-mail list into one
 * comma-separated string and picking an icon key from the system-user flag. Every value is read
 * from User at each get, so nothing refreshes by itself. After the wrapped user changes, the owner
 * calls NotifyPropertyChanged, which raises the six data properties but not UserImage.
 */
using System.ComponentModel;
using System.Linq;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    public class UIUser : INotifyPropertyChanged
    {
        public UIUser(User user)
        {
            User = user;
        }
        /// <summary>
        /// Assigning a different User raises no notification; call NotifyPropertyChanged
        /// afterwards.
        /// </summary>
        public User User { get; set; }
        #region Properties
        public string FullName
        {
            get { return User.FullName; }
        }
        public string EMails
        {
            get
            {
                // The list is copied to an array before joining: ["a@x", "b@y"] gives "a@x, b@y",
                // and an empty list gives an empty string.
                var eMails = User.EMails.ToArray();
                if (eMails.Length > 0)
                    return string.Join(", ", eMails);
                else
                    return string.Empty;
            }
        }
        public string UserImage
        {
            get
            {
                // Non-system users get the plain contact icon and system users get the locked
                // contact icon.
                if (User.IsSystemUser == false)
                    return Images.Image16_ContactsKey;
                else
                    return Images.Image16_ContactsLockedKey;

            }
        }
        /// <summary>
        /// Base64 text; PhotoImageHelper.ConvertDataToImage can turn it into an image, and it
        /// returns null when the data is not a PNG.
        /// </summary>
        public string Photo
        {
            get { return User.Photo; }
        }
        public string Organization
        {
            get { return User.Organization; }
        }
        public string Department
        {
            get { return User.Department; }
        }
        public string Comments
        {
            get { return User.Comments; }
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
            OnPropertyChanged("FullName");
            OnPropertyChanged("Photo");
            OnPropertyChanged("EMails");
            OnPropertyChanged("Comments");
            OnPropertyChanged("Organization");
            OnPropertyChanged("Department");
        }
        #endregion

    }
}
