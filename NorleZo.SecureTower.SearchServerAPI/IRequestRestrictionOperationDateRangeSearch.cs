/*
 * Field restriction with DateTime bounds; either bound is nullable and may be left unset.
 */
using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionOperationDateRangeSearch : IRequestRestrictionOperation, IRequestRestriction
    {
        DateTime? StartValue { get; set; }
        DateTime? EndValue { get; set; }
    }
}
