/*
 * Integer field restriction that holds one nullable Value.
 */
using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionOperationIntSearch : IRequestRestrictionOperation, IRequestRestriction
    {
        Int32?  Value { get; set; }
    }
}
