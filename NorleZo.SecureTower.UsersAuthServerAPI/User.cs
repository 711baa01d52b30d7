/*
 * Holds one user's profile, contact lists, login data and IP address leases, filled from an XML
 * element or copied from another User. The default constructor sets every string to empty and ID
 * to -1 and creates empty collections. The XML constructor chains to it first and then overwrites
 * fields from attributes and child elements. DeepCopyFrom refills the existing collection
 * instances instead of replacing them, so anything bound to those instances keeps seeing current
 * data.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Xml;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    /// <summary>
    /// Class contains user info
    /// </summary>
    [Serializable]
    public class User
    {
        public User()
        {
            // set default values
            ID = -1;
            IsSystemUser = false;
            FirstName = string.Empty;
            LastName = string.Empty;
            MiddleName = string.Empty;
            Organization = string.Empty;
            Department = string.Empty;
            JobPosition = string.Empty;
            Address = string.Empty;
            Comments = string.Empty;
            Photo = string.Empty;
            ADAccount = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            // The collections are created only here and have private setters; later code clears
            // and refills these same instances.
            Phones = new ObservableCollection<string>();
            EMails = new ObservableCollection<string>();
            ICQUINs = new ObservableCollection<string>();
            SkypeAccounts = new ObservableCollection<string>();
            MSNLogins = new ObservableCollection<string>();
            IPAddressLeases = new IPAddressLeases();
        }

        public User(XmlNode _userNode) : this()
        {
            // Only the exact string "1" marks a system user; any other value leaves the flag
            // false.
            IsSystemUser = XmlFunctions.GetAttribute(_userNode, "IsSystem") == "1";
            FirstName = XmlFunctions.GetAttribute(_userNode, "FirstName");
            LastName = XmlFunctions.GetAttribute(_userNode, "LastName");
            MiddleName = XmlFunctions.GetAttribute(_userNode, "MiddleName");
            Organization = XmlFunctions.GetAttribute(_userNode, "Organization");
            Department = XmlFunctions.GetAttribute(_userNode, "Department");
            JobPosition = XmlFunctions.GetAttribute(_userNode, "JobPosition");
            Address = XmlFunctions.GetAttribute(_userNode, "Address");
            Comments = XmlFunctions.GetAttribute(_userNode, "Comments");
            // load photo
            var node = _userNode.SelectSingleNode("Photo");
            Photo = string.Empty;
            if (node != null)
            {
                Photo = node.InnerText;
            }
            ADAccount = XmlFunctions.GetAttribute(_userNode, "ADAccount");

            UserName = XmlFunctions.GetAttribute(_userNode, "UserName");
            Password = XmlFunctions.GetAttribute(_userNode, "Password");

            // Each list is cleared and then filled from the child elements inside a container
            // element, such as EMails holding EMail items; the ICQ container is named "ICQUins" as
            // written here.
            Phones.Clear();
            XmlFunctions.GetStringData(_userNode, "Phones", "Phone", Phones);
            EMails.Clear();
            XmlFunctions.GetStringData(_userNode, "EMails", "EMail", EMails);
            ICQUINs.Clear();
            XmlFunctions.GetStringData(_userNode, "ICQUins", "ICQUin", ICQUINs);
            SkypeAccounts.Clear();
            XmlFunctions.GetStringData(_userNode, "SkypeAccounts", "SkypeAccount", SkypeAccounts);
            MSNLogins.Clear();
            XmlFunctions.GetStringData(_userNode, "MSNLogins", "MSNLogin", MSNLogins);

            // Leases are optional. Without an IPAddressLeases element the constructor returns
            // early, after every other field is already set.
            var tempNode = _userNode.SelectSingleNode("IPAddressLeases");

            if (tempNode == null)
                return;

            var ipAddressLeaseNodeList = tempNode.SelectNodes("IPAddressLease");

            if (ipAddressLeaseNodeList == null)
                return;

            foreach (XmlNode ipAddressLeaseNode in ipAddressLeaseNodeList)
            {
                var ipAddressLease = new IPAddressLease();
                ipAddressLease.IPAddress = XmlFunctions.GetAttribute(ipAddressLeaseNode, "IPAddress");
                try
                {
                    // DateTime.Parse follows the current culture. Any value it rejects throws, is
                    // caught, and leaves FromDate null. A value equal to DateTime.MinValue is also
                    // turned into null, so both cases read the same.
                    ipAddressLease.FromDate = DateTime.Parse(XmlFunctions.GetAttribute(ipAddressLeaseNode, "FromDate"));
                    if (ipAddressLease.FromDate.HasValue && ipAddressLease.FromDate.Value == DateTime.MinValue)
                        ipAddressLease.FromDate = null;
                }
                catch(Exception)
                {
                    ipAddressLease.FromDate = null;
                }
                try
                {
                    // Same rules as FromDate, applied on their own, so one date can be null while
                    // the other is set.
                    ipAddressLease.ToDate = DateTime.Parse(XmlFunctions.GetAttribute(ipAddressLeaseNode, "ToDate"));
                    if (ipAddressLease.ToDate.HasValue && ipAddressLease.ToDate.Value == DateTime.MinValue)
                        ipAddressLease.ToDate = null;
                }
                catch(Exception)
                {
                    ipAddressLease.ToDate = null;
                }
                // The lease is added even when both dates ended up null.
                IPAddressLeases.Add(ipAddressLease);
            }
        }

        /// <summary>
        /// User ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Is system user
        /// </summary>
        public bool IsSystemUser { get; set; }
        /// <summary>
        /// User First Name
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// User Last Name
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// User Middle Name
        /// </summary>
        public string MiddleName { get; set; }
        /// <summary>
        /// User Full Name. Calculated as FirstName + " " + LastName
        /// </summary>
        public string FullName
        {
            get 
            {
                // MiddleName is left out, and Trim drops the gap when one part is empty: "" and
                // "Smith" give "Smith".
                return (FirstName + " " + LastName).Trim();
            }
        }
        /// <summary>
        /// User Organization
        /// </summary>
        public string Organization { get; set; }
        /// <summary>
        /// User Department
        /// </summary>
        public string Department { get; set; }
        /// <summary>
        /// User Job Position
        /// </summary>
        public string JobPosition { get; set; }
        /// <summary>
        /// User Address
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// User Comments
        /// </summary>
        public string Comments { get; set; }
        /// <summary>
        /// User Photo, Base64 Encoded data
        /// </summary>
        public string Photo { get; set; }
        /// <summary>
        /// Active Directory Account
        /// </summary>
        public string ADAccount { get; set; }
        /// <summary>
        /// Login
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Password
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// User phones
        /// </summary>
        public ObservableCollection<string> Phones { get; private set; }
        /// <summary>
        /// User EMails
        /// </summary>
        public ObservableCollection<string> EMails { get; private set; }
        /// <summary>
        /// User ICQ UINs
        /// </summary>
        public ObservableCollection<string> ICQUINs { get; private set; }
        /// <summary>
        /// User Skype accounts
        /// </summary>
        public ObservableCollection<string> SkypeAccounts { get; private set; }
        /// <summary>
        /// User MSN logins
        /// </summary>
        public ObservableCollection<string> MSNLogins { get; private set; }

        /// <summary>
        /// Created empty by the default constructor; the XML constructor and DeepCopyFrom add
        /// entries through Add.
        /// </summary>
        public IPAddressLeases IPAddressLeases { get; private set; }

        /// <summary>
        /// Does same as copy constructor
        /// </summary>
        /// <param name="copyFrom"></param>
        public void DeepCopyFrom(User copyFrom)
        {
            // Scalars and strings are assigned directly; strings are immutable, so later edits to
            // either user do not affect the other.
            ID = copyFrom.ID;
            IsSystemUser = copyFrom.IsSystemUser;
            FirstName = copyFrom.FirstName;
            LastName = copyFrom.LastName;
            MiddleName = copyFrom.MiddleName;
            Organization = copyFrom.Organization;
            Department = copyFrom.Department;
            JobPosition = copyFrom.JobPosition;
            Address = copyFrom.Address;
            Comments = copyFrom.Comments;
            Photo = copyFrom.Photo;
            ADAccount = copyFrom.ADAccount;
            UserName = copyFrom.UserName;
            Password = copyFrom.Password;

            // AddToCollection clears the target first, so the copy replaces the lists rather than
            // appending, while the collection instances stay the same.
            AddToCollection(Phones, copyFrom.Phones);
            AddToCollection(EMails, copyFrom.EMails);
            AddToCollection(ICQUINs, copyFrom.ICQUINs);
            AddToCollection(SkypeAccounts, copyFrom.SkypeAccounts);
            AddToCollection(MSNLogins, copyFrom.MSNLogins);
            // Each lease is rebuilt as a new object, so editing a copied lease leaves the source
            // user's lease unchanged.
            IPAddressLeases.AddressLeases.Clear();
            foreach (var ipAddressLease in copyFrom.IPAddressLeases.AddressLeases)
            {
                IPAddressLeases.Add(new IPAddressLease { FromDate = ipAddressLease.FromDate, IPAddress = ipAddressLease.IPAddress, ToDate = ipAddressLease.ToDate });
            }
        }
        /// <summary>
        /// Clears to before iterating from; if both are the same instance, the clear empties it and
        /// nothing is added back.
        /// </summary>
        private static void AddToCollection(ICollection<string> to, IEnumerable<string> from)
        {
            to.Clear();
            foreach (var item in from)
            {
                to.Add(item);
            }
        }
    }
}
