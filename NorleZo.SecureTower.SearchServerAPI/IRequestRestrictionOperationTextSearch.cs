/*
 * Field restriction that carries a list of strings for the field named by FieldName.
 */
using System.Collections.Generic;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionOperationTextSearch : IRequestRestrictionOperation, IRequestRestriction
    {
        IList<string> Strings { get; set; }
    }
}
