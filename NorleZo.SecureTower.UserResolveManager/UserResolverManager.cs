/*
 * Resolves a piece of contact data, such as an account, e-mail, messenger handle, phone or IP
 * address, to the matching users in the auth server's user list. A lookup can run at once on the
 * caller's thread, or go into a queue that one background thread drains. The shared instance
 * starts its worker when it is created. The worker idles until UsersAuthServerAPIObject and its
 * UsersAuthServerAPI are set, then takes queued requests in order, runs the same lookup as the
 * synchronous call and passes each response to the request's callback. The link dialog commits
 * changes on the server afterwards and raises OnInformationChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.UsersAuthServerAPI;



namespace NorleZo.SecureTower.UserResolveManager
{
    public class UserResolverManager
    {

        /// <summary>
        /// Created on first access with no API object, so UsersAuthServerAPIObject has to be
        /// assigned later; until then async requests wait in the queue and synchronous calls return
        /// null.
        /// </summary>
        private static UserResolverManager _userResolverManager;

        public static UserResolverManager Instance
        {
            get
            {
                if (_userResolverManager == null)
                {
                    _userResolverManager = new UserResolverManager(null);
                }
                return _userResolverManager;
            }
        }
        
        /// <summary>
        /// Pending async requests in FIFO order; every access locks the queue itself, because
        /// caller threads add to it and the worker removes from it.
        /// </summary>
        readonly Queue<UserResolveRequest> _resolveRequests = new Queue<UserResolveRequest>();
        /// <summary>
        /// A background thread, so it does not keep the process alive on exit; it runs the worker
        /// loop for the life of the process.
        /// </summary>
        readonly Thread _resolveUserThread;

        
        private UserResolverManager(UsersAuthServerAPIObject usersAuthServerAPIObject)
        {
            // The method group here binds to the parameterless ResolveUser, the worker loop, not
            // the public overload taking a request.
            _resolveUserThread = new Thread(ResolveUser) { IsBackground = true };
            UsersAuthServerAPIObject = usersAuthServerAPIObject;
            _resolveUserThread.Start();
            
        }


        public UsersAuthServerAPIObject UsersAuthServerAPIObject { get; set; }


        /// <summary>
        /// Runs the lookup on the caller's thread and returns its response; it gives null for a
        /// null request or when no user list is available, and never invokes OnResolveComplete.
        /// </summary>
        public UserResolveResponse ResolveUser(UserResolveRequest resolveRequestInformation)
        {
            if (resolveRequestInformation != null)
            {
                return ResolveUserInternal(resolveRequestInformation);
            }
            return null;
        }

        /// <summary>
        /// Queues the request for the worker; the result arrives only through OnResolveComplete,
        /// and a null request is dropped without notice.
        /// </summary>
        public void ResolveUserAsync(UserResolveRequest resolveRequestInformation)
        {
            if (resolveRequestInformation == null)
            {
                return;
            }
            AddResolveRequest(resolveRequestInformation);
        }



        void AddResolveRequest(UserResolveRequest resolveRequestInformation)
        {
            lock (_resolveRequests)
            {
                _resolveRequests.Enqueue(resolveRequestInformation);
            }
        }

        /// <summary>
        /// Returns null instead of blocking when the queue is empty, which is why the worker polls.
        /// </summary>
        UserResolveRequest GetResolveRequest()
        {
            lock (_resolveRequests)
            {
                if (_resolveRequests.Count == 0)
                {
                    return null;
                }
                return _resolveRequests.Dequeue();
            }
        }

        #region Back-ground

        /// <summary>
        /// The worker loop never exits. It polls every 500 ms while no API is set and every 100 ms
        /// while the queue is empty, so a newly queued request can wait about 100 ms before it is
        /// handled.
        /// </summary>
        void ResolveUser()
        {
            while (true)
            {
                if (UsersAuthServerAPIObject == null || UsersAuthServerAPIObject.UsersAuthServerAPI == null)
                {
                    Thread.Sleep(500);  
                    continue;
                }

                var request = GetResolveRequest();
                if (request == null)
                {
                    Thread.Sleep(100);
                    continue;
                }
                var response = ResolveUserInternal(request);
                // The callback runs on the worker thread, so UI code inside it has to marshal to
                // the dispatcher itself. An exception thrown here is logged, and the worker goes
                // on with the next request.
                if (request.OnResolveComplete != null)
                {
                    try
                    {
                        request.OnResolveComplete(response);
                    }
                    catch (Exception ex)
                    {
                        Log.MainLog.Error("Resolve callback failed: ", ex);
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Bounds are inclusive: a date equal to FromDate or ToDate passes. Example: for a lease
        /// from day 10 to day 20, day 5 fails the FromDate test, day 20 passes and day 21 fails. A
        /// lease with no bounds, or a request without a date, always matches.
        /// </summary>
        private static bool CheckIPAddress(IPAddressLease ipAddressLease, DateTime? resolveDate)
        {
          if (!ipAddressLease.FromDate.HasValue && !ipAddressLease.ToDate.HasValue) 
              return true;
          if (resolveDate==null)
          {
              return true;
          }
              // Either bound may be missing on its own, and a missing bound is skipped, so a lease
              // with only FromDate matches every later date.
              if (ipAddressLease.FromDate.HasValue && resolveDate < ipAddressLease.FromDate) 
              return false;
          if (ipAddressLease.ToDate.HasValue && resolveDate > ipAddressLease.ToDate) 
              return false;
          return true;
        }

        /// <summary>
        /// Filters the whole user list by the field that the request's type selects; several users
        /// can match the same data.
        /// </summary>
        private UserResolveResponse ResolveUserInternal(UserResolveRequest resolveRequest)
        {
          List<User> resolvedUsers = null;
          
            if (UsersAuthServerAPIObject == null || UsersAuthServerAPIObject.Users == null)
            {
                return null;
            }

            if (resolveRequest == null || resolveRequest.Data == null)
            {
                return null;
            }
            // The request's Data is lowered in place, so the caller's object keeps the lowered
            // value. The list lookups below ignore case, so stored e-mails, handles and phones in
            // upper case match too.
            resolveRequest.Data = resolveRequest.Data.ToLower();
            // Every named type has a case; a value outside the enum leaves resolvedUsers null, so
            // the response then carries ResolvedUsers null rather than an empty list.
            switch (resolveRequest.InformationType)
            {
                case LinkInformationType.SID:
                    resolvedUsers = UsersAuthServerAPIObject.Users.Where(userCard => string.Compare(userCard.ADAccount, resolveRequest.Data, true)==0).ToList();
                break;
                case LinkInformationType.EMail:
                    resolvedUsers = UsersAuthServerAPIObject.Users.Where(userCard => userCard.EMails.Any(eMail => string.Compare(eMail, resolveRequest.Data, true) == 0)).ToList();
                break;
                case LinkInformationType.ICQUin:
                    resolvedUsers = UsersAuthServerAPIObject.Users.Where(userCard => userCard.ICQUINs.Any(uin => string.Compare(uin, resolveRequest.Data, true) == 0)).ToList();
                break;
                // IP addresses are compared with == against the lowered Data instead of a
                // case-ignoring compare, and a lease counts only if CheckIPAddress accepts the
                // request's Date.
                case LinkInformationType.IPAddress:
                    resolvedUsers =
                        UsersAuthServerAPIObject.Users.Where(
                            userCard =>
                            userCard.IPAddressLeases.AddressLeases.
                                Where(
                                    ipAddress =>
                                    ipAddress.IPAddress == resolveRequest.Data && CheckIPAddress(ipAddress, resolveRequest.Date)).Count() > 0).ToList();
                break;
                case LinkInformationType.MSNAccount:
                    resolvedUsers = UsersAuthServerAPIObject.Users.Where(userCard => userCard.MSNLogins.Any(login => string.Compare(login, resolveRequest.Data, true) == 0)).ToList();
                break;
                case LinkInformationType.Phone:
                    resolvedUsers = UsersAuthServerAPIObject.Users.Where(userCard => userCard.Phones.Any(phone => string.Compare(phone, resolveRequest.Data, true) == 0)).ToList();
                break;
                case LinkInformationType.Skype:
                    resolvedUsers = UsersAuthServerAPIObject.Users.Where(userCard => userCard.SkypeAccounts.Any(account => string.Compare(account, resolveRequest.Data, true) == 0)).ToList();
                break;
            }
            // The result is copied again by ToList; a request that matches nobody gives an empty
            // list, not null.
            return new UserResolveResponse(resolveRequest, resolvedUsers != null ? resolvedUsers.ToList() : null);
        }






        #region Events

        /// <summary>
        /// Raised after the link dialog has committed changes; handlers run on the thread that
        /// called ShowLinkUserWindow.
        /// </summary>
        public event EventHandler OnInformationChange;

        public virtual void RaiseInformationChangeEvent()
        {
            if (OnInformationChange != null)
            {
                OnInformationChange(this, new EventArgs());
            }
        }

        #endregion

        
        /// <summary>
        /// Must run on the UI thread, since it shows message boxes and a modal window owned by the
        /// main window. It warns and returns when there is nothing to link or the users server is
        /// not connected.
        /// </summary>
        public void ShowLinkUserWindow(LinkInformations linkInformations)
        {
            if (linkInformations.Data.Count == 0)
            {
                MessageBox.Show(System.Windows.Application.Current.MainWindow, 
                    TranslationManager.Instance.Translate(
                        @"UserResolveManager.UserResolveManager.MessgaeNoInformationToLink"), 
                        TranslationManager.Instance.Translate(@"Warning"),
                    MessageBoxButton.OK, 
                    MessageBoxImage.Exclamation);
                return;
            }
            if (UsersAuthServerAPIObject == null || !UsersAuthServerAPIObject.IsConnected)
            {
                MessageBox.Show(Application.Current.MainWindow, 
                    TranslationManager.Instance.Translate(@"UserResolveManager.UserResolveManager.UsersServerNotConnected"), 
                    TranslationManager.Instance.Translate(@"Warning"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return;
            }
            var linkUserWindow = new LinkUserWindow(UsersAuthServerAPIObject, linkInformations);
            linkUserWindow.Owner = Application.Current.MainWindow;
            // Blocks until the dialog closes.
            linkUserWindow.ShowDialog();
            // The commit and the change event follow whatever result the dialog had; they are
            // skipped only when the connection dropped while the dialog was open.
            if (!UsersAuthServerAPIObject.IsConnected)
            {
                return;
            }
            UsersAuthServerAPIObject.UsersAuthServerAPI.CommitChanges();
            RaiseInformationChangeEvent();
        }





        /// <summary>
        /// Builds one LinkInformation per resolve request, copying data, date and type, then goes
        /// through the other overload, which repeats the empty and connection checks. Data may
        /// already be lower case if the request went through a lookup first.
        /// </summary>
        public void ShowLinkUserWindow(ResolvedUserInformation userResolvedInformation)
        {
            if (userResolvedInformation.ResolveRequests.Count == 0)
            {
                MessageBox.Show(
                  Application.Current.MainWindow,
                    TranslationManager.Instance.Translate(@"UserResolveManager.UserResolveManager.MessgaeNoInformationToLink"),
                    TranslationManager.Instance.Translate(@"Warning"),
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
                
                return;
            }


            var linkInformations = new LinkInformations();
            foreach (var resolveRequest in userResolvedInformation.ResolveRequests)
            {
                linkInformations.AddLinkInformation(new LinkInformation() {Data = resolveRequest.Data, Date = resolveRequest.Date, Type = resolveRequest.InformationType });
            }
            ShowLinkUserWindow( linkInformations);
        }
    }

    public class UserResolveRequest
    {
        public string Data { get; set; }//can be skype, sid, phone..
        public DateTime? Date { get; set; }//DateTime\TimeInterval when the event happened for IpAddress.
        /// <summary>
        /// Selects which user field is searched; Date is read only for IPAddress.
        /// </summary>
        public LinkInformationType InformationType;
        /// <summary>
        /// Optional; invoked on the worker thread, and only for requests queued through
        /// ResolveUserAsync.
        /// </summary>
        public ResolveComplete OnResolveComplete;
    }

    public class UserResolveResponse
    {
        /// <summary>
        /// Keeps the same request object, whose Data the lookup has already lowered.
        /// </summary>
        public UserResolveResponse(UserResolveRequest request, IList<User> resolvedUsers)
        {
            Request = request;
            ResolvedUsers = resolvedUsers;
        }

        public UserResolveRequest Request { get; private set; }
        public IList<User> ResolvedUsers { get; private set; }
    }


    public enum LinkInformationType
    {
        SID = 0,// must send LinkInformationType,Date=null
        EMail = 1,// must send LinkInformationType,Date=null
        ICQUin = 2,// must send LinkInformationType,Date=null
        MSNAccount = 3,// must send LinkInformationType,Date=null

        //if IP Address has From Date and To Date, do only if (event Date>from && event Date<to)
        //if From Date and only show if event Date>from
        //if To Date and only show if event Date<to
        //else: show


        IPAddress = 4, 
        Skype = 5,// must send LinkInformationType,Date=null
        Phone = 6// must send LinkInformationType,Date=null
    }

    /// <summary>
    /// Receives the response for an async request, including a null response when no user list was
    /// available at lookup time.
    /// </summary>
    public delegate void ResolveComplete(UserResolveResponse userResolveResponse);
}
