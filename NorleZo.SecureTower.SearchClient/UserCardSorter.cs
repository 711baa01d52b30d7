/*
 * Orders UIUser objects for non-generic sorting by a column name fixed at construction. Compare
 * casts both arguments to UIUser and matches the column case-insensitively against "FullName" or
 * "Organization". Organization ties fall through to Department. Empty organization or department
 * values sort after non-empty ones.
 */
using System.Collections;
using System.Collections.Generic;
 
 

namespace NorleZo.SecureTower.SearchClient
{
    public class UserCardSorter : IComparer
    {
        #region Fields (1)

        private readonly string _sortColumn;

        #endregion Fields

        #region Constructors (1)

        public UserCardSorter(string sortColumn)
        {
            _sortColumn = sortColumn;
        }

        #endregion Constructors

        #region Methods (1)

        // Public Methods (1) 

        public int Compare(object x, object y)
        {
            int comparer = 0;
            // FullName is compared case-insensitively. Any column name other than the two handled
            // leaves comparer at 0, so every pair compares equal.
            if (string.Compare(_sortColumn, "FullName", true) == 0)
            {
                comparer = string.Compare(((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)x).FullName,
                                          ((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)y).FullName, true);
            }
            if (string.Compare(_sortColumn, "Organization", true) == 0)
            {
                // Only an exact empty string counts as missing here. If x is empty and y is
                // "Sales", the method returns 1, so x is placed after y.
                if (((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)x).Organization == string.Empty &&
                   ((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)y).Organization == string.Empty)
                    return 0;

                if (((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)x).Organization == string.Empty)
                    return 1;

                if (((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)y).Organization == string.Empty)
                    return -1;
                comparer = string.Compare(((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)x).Organization,
                                          ((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)y).Organization, true);
                // When organizations tie, departments break the tie using the same empty-last
                // rule.
                if (comparer == 0)
                {
                    if (((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)x).Department == string.Empty &&
                       ((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)y).Department == string.Empty)
                        return 0;

                    if (((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)x).Department == string.Empty)
                        return 1;

                    if (((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)y).Department == string.Empty)
                        return -1;
                    comparer = string.Compare(((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)x).Department,
                                              ((NorleZo.SecureTower.UsersAuthServerAPI.UIUser)y).Department, true);
                }
            }
            return comparer;
        }

        #endregion Methods
    }
}
