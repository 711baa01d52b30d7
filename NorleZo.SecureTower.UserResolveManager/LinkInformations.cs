using System.Collections.ObjectModel;
using System.Linq;
using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UserResolveManager
{
    /// <summary>
    /// The identifiers offered in the link window, each once.
    /// </summary>
    public class LinkInformations
    {
        public LinkInformations()
        {
            Data = new ObservableCollection<LinkInformation>();
        }

        public ObservableCollection<LinkInformation> Data { get; private set; }

        /// <summary>
        /// An identifier of the same type and text (in any letter case) is not added twice.
        /// </summary>
        public void AddLinkInformation(LinkInformation linkInformation)
        {
            if (Data.Any(information => information.Type == linkInformation.Type && string.Compare(information.Data, linkInformation.Data, true) == 0))
                return;
            Data.Add(linkInformation);
        }
    }

    /// <summary>
    /// A user card that an identifier is linked to, as the link window lists it.
    /// </summary>
    public class LinkInformationUIUser
    {
        public LinkInformationUIUser(User user)
        {
            User = user;
        }

        public User User { get; private set; }

        public string FullName
        {
            get { return User.FullName; }
        }
    }
}
