using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UserResolveManager
{
    /// <summary>
    /// The users behind one side of a document: the identifiers that the document holds for that
    /// side are resolved in the background against the user cards, and ResolvedUsers fills as the
    /// answers come. Answers are handed to the thread that created the object.
    /// </summary>
    public class ResolvedUserInformation : INotifyPropertyChanged, IDisposable
    {
        private static readonly Regex EMailAddress = new Regex(@"[\w.+-]+@[\w-]+(\.[\w-]+)+");

        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        private bool _isDisposed;

        public ResolvedUserInformation()
        {
            ResolveRequests = new List<UserResolveRequest>();
            ResolvedUsers = new ObservableCollection<User>();
            UserResolverManager.Instance.OnInformationChange += InformationChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public List<UserResolveRequest> ResolveRequests { get; private set; }

        public ObservableCollection<User> ResolvedUsers { get; private set; }

        /// <summary>
        /// The names of the resolved users, or the identifiers themselves while nobody is resolved.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (ResolvedUsers.Count > 0)
                    return string.Join(", ", ResolvedUsers.Select(user => user.FullName).ToArray());
                return string.Join(", ", ResolveRequests.Select(request => request.Data).Distinct().ToArray());
            }
        }

        /// <summary>
        /// The sender of a mail, the local user of a conversation, the local address and account.
        /// </summary>
        public void ResolveLocalUserInformationByDocument(ISearchDocument document)
        {
            AddRequest(LinkInformationType.SID, document.FieldValue("user_sid"), null);
            AddRequest(LinkInformationType.IPAddress, IPAddress(document, "local_ip"), document.InterceptDate.Date);
            AddUsers(document, document.FieldValue("local_user"), document.FieldValue("from"));
            Resolve();
        }

        /// <summary>
        /// The recipients of a mail, the other users of a conversation, the remote address.
        /// </summary>
        public void ResolveRemoteUserInformationByDocument(ISearchDocument document)
        {
            AddRequest(LinkInformationType.IPAddress, IPAddress(document, "remote_ip"), document.InterceptDate.Date);
            AddUsers(document, document.FieldValue("remote_user") + ";" + document.FieldValue("remote_users"), document.FieldValue("to"));
            Resolve();
        }

        public void Dispose()
        {
            _isDisposed = true;
            UserResolverManager.Instance.OnInformationChange -= InformationChanged;
        }

        /// <summary>
        /// Mail documents name users by e-mail addresses, the messengers by their own accounts and a
        /// Skype call to a phone by its number.
        /// </summary>
        private void AddUsers(ISearchDocument document, string users, string mailAddresses)
        {
            string protocol = document.FieldValue("ProtocolName");
            if (AvailableProtocols.MailProtocolNames.Any(name => string.Compare(name, protocol, true) == 0))
            {
                foreach (Match address in EMailAddress.Matches(mailAddresses))
                    AddRequest(LinkInformationType.EMail, address.Value, null);
                return;
            }

            LinkInformationType type;
            if (string.Compare(protocol, AvailableProtocols.OSCARProtocolName, true) == 0)
                type = LinkInformationType.ICQUin;
            else if (string.Compare(protocol, AvailableProtocols.MSNProtocolName, true) == 0)
                type = LinkInformationType.MSNAccount;
            else if (string.Compare(protocol, AvailableProtocols.SkypeProtocolName, true) == 0)
                type = string.Compare(document.FieldValue("MimeType"), MimeTypes.SkypePstnCall, true) == 0 ? LinkInformationType.Phone : LinkInformationType.Skype;
            else
                return;

            foreach (string user in users.Split(',', ';'))
                AddRequest(type, user.Trim(), null);
        }

        private static string IPAddress(ISearchDocument document, string fieldName)
        {
            var parts = new string[4];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = document.FieldValue(fieldName + (parts.Length - 1 - i));
                if (parts[i] == string.Empty)
                    return string.Empty;
            }
            return string.Join(".", parts);
        }

        private void AddRequest(LinkInformationType type, string data, DateTime? date)
        {
            if (string.IsNullOrEmpty(data) || ResolveRequests.Any(request => request.InformationType == type && string.Compare(request.Data, data, true) == 0))
                return;
            ResolveRequests.Add(new UserResolveRequest { InformationType = type, Data = data, Date = date });
        }

        private void Resolve()
        {
            OnPropertyChanged("DisplayName");
            foreach (UserResolveRequest request in ResolveRequests)
            {
                request.OnResolveComplete = ResolveComplete;
                UserResolverManager.Instance.ResolveUserAsync(request);
            }
        }

        private void ResolveComplete(UserResolveResponse response)
        {
            if (_synchronizationContext != null)
                _synchronizationContext.Post(state => AddResolvedUsers(response), null);
            else
                AddResolvedUsers(response);
        }

        private void AddResolvedUsers(UserResolveResponse response)
        {
            if (_isDisposed || response == null || response.ResolvedUsers == null)
                return;
            foreach (User user in response.ResolvedUsers)
            {
                if (ResolvedUsers.All(resolvedUser => resolvedUser.ID != user.ID))
                    ResolvedUsers.Add(user);
            }
            OnPropertyChanged("DisplayName");
        }

        /// <summary>
        /// User cards changed (a link was made): everything is resolved again.
        /// </summary>
        private void InformationChanged(object sender, EventArgs e)
        {
            ResolvedUsers.Clear();
            Resolve();
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
