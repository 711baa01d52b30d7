/*
 * IP-address field restriction that can also be narrowed by a separate date field, whose start and
 * end bounds are nullable.
 */
using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionOperationIPAddressSearch : IRequestRestrictionOperation, IRequestRestriction
    {
        string IPAddress1 { get; set; }
        string DateFieldName { get; set; }
        DateTime?  StartDate { get; set; }
        DateTime?  EndDate { get; set; }
    }
}
