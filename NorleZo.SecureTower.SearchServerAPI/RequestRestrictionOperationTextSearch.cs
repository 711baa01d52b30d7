/*
 * Leaf restriction node holding the list of strings that the query builder joins with OR and
 * matches against one field.
 */
using System.Collections.Generic;

namespace NorleZo.SecureTower.SearchServerAPI
{
    class RequestRestrictionOperationTextSearch : RequestRestrictionOperation, IRequestRestrictionOperationTextSearch
    {
        public RequestRestrictionOperationTextSearch(RequestRestrictionType type)
            : base(type)
        {
        }

        public IList<string> Strings { get; set; }
    }
}
