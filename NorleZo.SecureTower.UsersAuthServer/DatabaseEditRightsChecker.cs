using System;
using System.Collections.Generic;

namespace NorleZo.SecureTower.UsersAuthServer
{
    public class DatabaseEditRightsChecker
    {
        private static DatabaseEditRightsChecker _instance;
        private static readonly object _instanceLock = new object();

        private readonly Dictionary<Guid, Dictionary<string, bool>> _databaseLocks =
            new Dictionary<Guid, Dictionary<string, bool>>();

        public static DatabaseEditRightsChecker Instance
        {
            get
            {
                // Remoting clients call in on their own threads, so one instance is made under a
                // lock.
                lock (_instanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new DatabaseEditRightsChecker();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns true when no user holds the lock, otherwise whether userGUID is the holder. Only
        /// key presence counts; the stored bool is always true.
        /// </summary>
        public bool IsEditAvailable(Guid userGUID, int type, int ID)
        {
            // The locks are read and changed under the dictionary's lock, which TakeLock holds
            // across its check and add.
            lock (_databaseLocks)
            {
                foreach (var lockedValue in
                    _databaseLocks)
                {
                    var guidLockedObjects = lockedValue.Value;
                    // The key is type text followed by ID text, so type 1 with ID 23 gives "123".
                    if(guidLockedObjects.ContainsKey(type.ToString() + ID.ToString()))
                        return lockedValue.Key == userGUID;
                }
            }

            return true;

        }

        /// <summary>
        /// Adding a key the user already holds does nothing. Locks held by other users are not
        /// checked here.
        /// </summary>
        public void AddLock(Guid userGUID, int type, int ID)
        {
            lock (_databaseLocks)
            {
                if (!_databaseLocks.ContainsKey(userGUID))
                {
                    _databaseLocks.Add(userGUID, new Dictionary<string, bool>() {{type.ToString() + ID.ToString(), true}});
                }
                else
                {
                    if (!_databaseLocks[userGUID].ContainsKey(type.ToString() + ID.ToString()))
                    {
                        _databaseLocks[userGUID].Add(type.ToString() + ID.ToString(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the object for the user unless another user holds it, in one step; false when
        /// another user does.
        /// </summary>
        public bool TakeLock(Guid userGUID, int type, int ID)
        {
            lock (_databaseLocks)
            {
                if (!IsEditAvailable(userGUID, type, ID))
                    return false;

                AddLock(userGUID, type, ID);
                return true;
            }
        }

        /// <summary>
        /// Drops every lock the user holds. An unknown user is a no-op.
        /// </summary>
        public void RemoveLocks(Guid userGUID)
        {
            lock (_databaseLocks)
            {
                _databaseLocks.Remove(userGUID);
            }
        }
    }
}
