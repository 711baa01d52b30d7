using System;
using System.Linq;
using System.Threading;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UserResolveManager;
using NorleZo.SecureTower.UsersAuthServerAPI;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    /// <summary>
    /// Resolves identifiers against a user card stored on the authentication server, which is
    /// handed to the manager as the search client does.
    /// </summary>
    [Collection("UsersAuthServer")]
    public class UserResolveManagerTests
    {
        private readonly int _userID;

        public UserResolveManagerTests(UsersAuthServerFixture server)
        {
            IUsersAuthServerAPI authServer = server.Connect();
            // Every test builds its own user on the shared server. The random number keeps each
            // user's identifiers from matching another's, so a resolve finds just one card.
            string number = new Random().Next(100000, 999999).ToString();
            User user = UsersAuthServerTests.NewUser("Resolved" + number);
            user.ADAccount = "S-1-5-21-" + user.LastName;
            user.ICQUINs.Add(number);
            user.MSNLogins.Add(user.LastName + "@MSN.example");
            user.SkypeAccounts.Add(user.LastName + ".Skype");
            user.Phones.Add("+100" + number);
            user.IPAddressLeases.AddressLeases.Clear();
            user.IPAddressLeases.Add(new IPAddressLease { IPAddress = "10.1.2.3", FromDate = new DateTime(2026, 5, 1), ToDate = new DateTime(2026, 5, 10) });
            _userID = authServer.Users.AddUser(user);
            authServer.CommitChanges();

            // The manager is a singleton. Each test points it at a fresh connection to the
            // fixture's server.
            UserResolverManager.Instance.UsersAuthServerAPIObject = new UsersAuthServerAPIObject("localhost", server.Port);
        }

        private static UserResolveResponse Resolve(LinkInformationType type, string data, DateTime? date)
        {
            return UserResolverManager.Instance.ResolveUser(new UserResolveRequest { InformationType = type, Data = data, Date = date });
        }

        [Fact]
        public void AnIdentifierOfEachKindResolvesToTheUserCardThatHoldsIt()
        {
            // Read back from the server so the identifiers are the ones stored on the card.
            User user = UserResolverManager.Instance.UsersAuthServerAPIObject.Users.Single(card => card.ID == _userID);
            var identifiers = new[]
                {
                    Tuple.Create(LinkInformationType.SID, user.ADAccount),
                    Tuple.Create(LinkInformationType.EMail, user.EMails[0]),
                    Tuple.Create(LinkInformationType.ICQUin, user.ICQUINs[0]),
                    Tuple.Create(LinkInformationType.MSNAccount, user.MSNLogins[0]),
                    Tuple.Create(LinkInformationType.Skype, user.SkypeAccounts[0]),
                    Tuple.Create(LinkInformationType.Phone, user.Phones[0])
                };

            foreach (var identifier in identifiers)
                Assert.Equal(_userID, Assert.Single(Resolve(identifier.Item1, identifier.Item2, null).ResolvedUsers).ID);
        }

        [Fact]
        public void AnIPAddressResolvesOnlyWithinItsLeaseDates()
        {
            // The lease's last day still resolves. The day after it and the day before it do not.
            Assert.Contains(_userID, Resolve(LinkInformationType.IPAddress, "10.1.2.3", new DateTime(2026, 5, 10)).ResolvedUsers.Select(user => user.ID));
            Assert.DoesNotContain(_userID, Resolve(LinkInformationType.IPAddress, "10.1.2.3", new DateTime(2026, 5, 11)).ResolvedUsers.Select(user => user.ID));
            Assert.DoesNotContain(_userID, Resolve(LinkInformationType.IPAddress, "10.1.2.3", new DateTime(2026, 4, 30)).ResolvedUsers.Select(user => user.ID));
        }

        [Fact]
        public void TheLocalAddressOfADocumentOfTheLeasesLastDayResolvesToItsUserCard()
        {
            // Replaces the search data folder for this process until a newer one is created.
            using (var data = new SearchDataFolder())
            {
                data.WriteFile("web/index.txt", "name=Web\n");
                // The address is stored in parts, with the first part in local_ip3. The visit
                // falls at 15:30 on the lease's last day, so the whole day must count.
                data.WriteDocument("web/visit1", "ProtocolName=HTTP\nlocal_ip3=10\nlocal_ip2=1\nlocal_ip1=2\nlocal_ip0=3\nintercept_date=20260510\nintercept_time=153000",
                    "page.html", "text/html", null, "hello");
                var searchServer = new SearchServerAPIClass();
                searchServer.Connect("localhost", ProjectCommonInformation.SearchServerDefaultPort);

                using (SearchDocument visit = searchServer.GetDocumentByID("web", "ds://visit1"))
                using (var localUsers = new ResolvedUserInformation())
                {
                    localUsers.ResolveLocalUserInformationByDocument(visit);
                    // The four parts are joined back into the dotted address.
                    Assert.Equal("10.1.2.3", localUsers.ResolveRequests.Single().Data);
                    // Resolution runs in the background. The loop waits up to 100 × 50 ms, which
                    // is 5 seconds.
                    for (int attempt = 0; attempt < 100 && localUsers.ResolvedUsers.All(user => user.ID != _userID); attempt++)
                        Thread.Sleep(50);

                    Assert.Contains(_userID, localUsers.ResolvedUsers.Select(user => user.ID));
                }
            }
        }

        [Fact]
        public void AnUnknownIdentifierResolvesToNobody()
        {
            Assert.Empty(Resolve(LinkInformationType.EMail, "nobody@example.com", null).ResolvedUsers);
        }

        [Fact]
        public void TheSenderOfAMailDocumentIsResolvedToItsUserCard()
        {
            User user = UserResolverManager.Instance.UsersAuthServerAPIObject.Users.Single(card => card.ID == _userID);
            using (var data = new SearchDataFolder())
            {
                data.WriteFile("mail/index.txt", "name=Mail\n");
                // The sender is in "Name <address>" form and is matched by the address inside the
                // brackets.
                data.WriteDocument("mail/mail1", "ProtocolName=SMTP\nfrom=Anna <" + user.EMails[0] + ">\nto=boss@example.com", "letter.eml", "message/rfc822", null, "hello");
                var searchServer = new SearchServerAPIClass();
                searchServer.Connect("localhost", ProjectCommonInformation.SearchServerDefaultPort);

                using (SearchDocument mail = searchServer.GetDocumentByID("mail", "ds://mail1"))
                using (var fromUsers = new ResolvedUserInformation())
                {
                    fromUsers.ResolveLocalUserInformationByDocument(mail);
                    for (int attempt = 0; attempt < 100 && fromUsers.ResolvedUsers.Count == 0; attempt++)
                        Thread.Sleep(50);

                    Assert.Equal(_userID, Assert.Single(fromUsers.ResolvedUsers).ID);
                    // DisplayName takes the card's full name, not the name written in the mail.
                    Assert.Equal(user.FullName, fromUsers.DisplayName);
                }
            }
        }
    }
}
