using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using NorleZo.SecureTower.UsersAuthServerAPI;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    /// <summary>
    /// Starts the authentication server under Mono on a free port, with a new database.
    /// </summary>
    public class UsersAuthServerFixture : IDisposable
    {
        private readonly Process _server;
        private readonly string _databaseFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public UsersAuthServerFixture()
        {
            // Port 0 lets the system pick a free port. The listener is stopped so the server can
            // bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The server's path comes from the assembly metadata entry with the key
            // "UsersAuthServer"; Single throws if there is none.
            string serverPath = typeof(UsersAuthServerFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .Single(attribute => attribute.Key == "UsersAuthServer").Value;
            var startInfo = new ProcessStartInfo("mono", "\"" + serverPath + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            // The server takes its port and a new database file from these variables.
            startInfo.EnvironmentVariables["SECURETOWER_AUTH_PORT"] = Port.ToString();
            startInfo.EnvironmentVariables["SECURETOWER_AUTH_DATABASE"] = Path.Combine(_databaseFolder, "UsersAuthServer.fdb");
            _server = Process.Start(startInfo);

            // Waits up to 60 × 500 ms, which is 30 seconds, for a session. If none comes, the
            // fixture carries on and the tests fail on their own.
            for (int attempt = 0; attempt < 60 && Connect() == null; attempt++)
                Thread.Sleep(500);
        }

        public int Port { get; private set; }

        /// <summary>
        /// The session of this process, as the client gets it.
        /// </summary>
        public IUsersAuthServerAPI Connect()
        {
            return UsersAuthServerActivator.GetAuthServerInterface("localhost", Port);
        }

        /// <summary>
        /// The session of another client.
        /// </summary>
        public IUsersAuthServerAPI ConnectAnotherClient()
        {
            // A remoting URL made of the port and the interface's full type name. A new GUID gives
            // a session apart from the one Connect returns.
            var sessionManager = (IUsersAuthServerAPISessionManager)Activator.GetObject(typeof(IUsersAuthServerAPISessionManager),
                string.Format("tcp://localhost:{0}/{1}", Port, typeof(IUsersAuthServerAPISessionManager)));
            return sessionManager.InitializeSession(Guid.NewGuid());
        }

        public void Dispose()
        {
            // Wait for the exit so the database file is released before its folder is deleted.
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(_databaseFolder, true);
        }
    }

    /// <summary>
    /// Every class in this collection shares one server and runs one after another, never in
    /// parallel.
    /// </summary>
    [CollectionDefinition("UsersAuthServer")]
    public class UsersAuthServerCollection : ICollectionFixture<UsersAuthServerFixture>
    {
    }

    [Collection("UsersAuthServer")]
    public class UsersAuthServerTests
    {
        private readonly UsersAuthServerFixture _server;

        public UsersAuthServerTests(UsersAuthServerFixture server)
        {
            _server = server;
        }

        internal static User NewUser(string lastName)
        {
            var user = new User { FirstName = "Anna", LastName = lastName, UserName = lastName.ToLower() };
            user.EMails.Add(lastName.ToLower() + "@example.com");
            user.IPAddressLeases.Add(new IPAddressLease { IPAddress = "10.0.0.7", FromDate = new DateTime(2026, 1, 1), ToDate = null });
            return user;
        }

        [Fact]
        public void TheFixedAdministratorGroupsAndRightsAreThere()
        {
            IUsersAuthServerAPI authServer = _server.Connect();

            User administrator = authServer.Users.User(UsersAuthServerOptions.User_Administrator);
            Assert.True(administrator.IsSystemUser);
            // A new database holds only these two groups, in this order.
            Assert.Equal(new[] { "Administrators", "Users" }, authServer.Groups.AllGroups().Select(group => group.Name));
            // Seven access rights exist, and the Administrators group holds all of them.
            Assert.Equal(7, authServer.AccessRights.Count);
            Group administrators = authServer.Groups.Group(UsersAuthServerOptions.Group_Administrators);
            Assert.Equal(7, administrators.Rights.Count);
            Assert.Equal(administrator.ID, Assert.Single(administrators.Users).ID);
            // The system administrator cannot be deleted, so DeleteUser returns false.
            Assert.False(authServer.Users.DeleteUser(administrator));
        }

        [Fact]
        public void ACommittedUserIsSeenByAnotherSessionAndARolledBackOneIsNot()
        {
            var client = new UsersAuthServerAPIObject("localhost", _server.Port);
            // The client connects in its constructor, so Users is available at once.
            Assert.NotNull(client.Users);
            IUsersAuthServerAPI authServer = _server.Connect();
            int committedID = authServer.Users.AddUser(NewUser("Committed"));
            authServer.CommitChanges();
            // Reconnecting makes the client read the user committed by the other session.
            client.Disconnect();
            client.Connect("localhost", _server.Port);
            Assert.Contains(committedID, client.Users.Select(user => user.ID));
            int rolledBackID = authServer.Users.AddUser(NewUser("RolledBack"));
            // The second user is only pending, so the session reports changes until the rollback.
            Assert.True(authServer.IsChanged());
            authServer.RollbackChanges();

            IUsersAuthServerAPI anotherClient = _server.ConnectAnotherClient();
            User committed = anotherClient.Users.User(committedID);
            // FullName is the first name and the last name joined by a space.
            Assert.Equal("Anna Committed", committed.FullName);
            Assert.Equal("committed@example.com", Assert.Single(committed.EMails));
            IPAddressLease lease = Assert.Single(committed.IPAddressLeases.AddressLeases);
            Assert.Equal("10.0.0.7", lease.IPAddress);
            Assert.Equal(new DateTime(2026, 1, 1), lease.FromDate);
            Assert.Null(lease.ToDate);
            Assert.Null(anotherClient.Users.User(rolledBackID));
        }

        [Fact]
        public void AUserHeldByOneSessionIsNotEditableByAnotherUntilItCommits()
        {
            IUsersAuthServerAPI authServer = _server.Connect();
            int userID = authServer.Users.AddUser(NewUser("Held"));
            authServer.CommitChanges();
            User user = authServer.Users.User(userID);

            IUsersAuthServerAPI anotherClient = _server.ConnectAnotherClient();
            Assert.True(anotherClient.Users.IsEditAvailable(user));
            user.Comments = "changed by another client";
            // Modifying a user holds it for this session until that session commits.
            Assert.True(anotherClient.Users.ModifyUser(user));

            Assert.False(authServer.Users.IsEditAvailable(user));
            // While another session holds the user, this one can neither edit nor modify it.
            Assert.False(authServer.Users.ModifyUser(user));

            // The commit releases the hold and makes the new comment visible to the first session.
            anotherClient.CommitChanges();
            Assert.True(authServer.Users.IsEditAvailable(user));
            Assert.Equal("changed by another client", authServer.Users.User(userID).Comments);
            authServer.RollbackChanges();
        }

        [Fact]
        public void AUsersGroupMembershipIsKept()
        {
            IUsersAuthServerAPI authServer = _server.Connect();
            int userID = authServer.Users.AddUser(NewUser("Member"));
            User user = authServer.Users.User(userID);
            Group users = authServer.Groups.Group(UsersAuthServerOptions.Group_Users);
            authServer.Groups.SetUserMembership(user, new List<Group> { users });
            authServer.CommitChanges();

            IUsersAuthServerAPI anotherClient = _server.ConnectAnotherClient();
            // Membership set and committed in one session is read back the same from another.
            Assert.Equal(UsersAuthServerOptions.Group_Users, Assert.Single(anotherClient.Groups.GetUserMembership(user)).ID);
            Assert.Contains(userID, anotherClient.Groups.Group(UsersAuthServerOptions.Group_Users).Users.Select(member => member.ID));
        }

        [Fact]
        public void TheAuthenticationModeIsStored()
        {
            IUsersAuthServerAPI authServer = _server.Connect();
            authServer.AuthenticationMode = AuthenticationMode.Windows;
            authServer.CommitChanges();

            Assert.Equal(AuthenticationMode.Windows, _server.ConnectAnotherClient().AuthenticationMode);

            // Put back to Internal, since the server and its settings are shared across the
            // collection.
            authServer.AuthenticationMode = AuthenticationMode.Internal;
            authServer.CommitChanges();
        }
    }
}
