using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    internal class RequestRestriction : IRequestRestriction
    {
        public RequestRestriction(RequestRestrictionType type)
        {
            this.Type = type;
        }

        public RequestRestrictionType Type
        {
            get;
            // Private setter keeps the type fixed after construction.
            private set;
        }
    }
}
