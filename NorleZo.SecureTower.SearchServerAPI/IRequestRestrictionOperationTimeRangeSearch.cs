/*
 * Field restriction with nullable TimeSpan start and end bounds.
 */
using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionOperationTimeRangeSearch : IRequestRestrictionOperation, IRequestRestriction
    {
        TimeSpan?  StartValue { get; set; }
        TimeSpan?  EndValue { get; set; }
    }
}
