/*
 * Base contract for every node in a search-restriction tree, exposing its kind.
 */
using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestriction
    {
        RequestRestrictionType    Type { get; }
    }
}
