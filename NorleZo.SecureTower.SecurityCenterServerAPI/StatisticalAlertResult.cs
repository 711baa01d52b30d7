/*
 * Extends AlertResultBase with a list of DocumentID values and a user ID, both exposed as plain
 * read-write properties over serializable fields.
 */
using System;
using System.Collections.Generic;

using NorleZo.SecureTower.SearchServerAPI.Statistics;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [Serializable]
    public class StatisticalAlertResult : AlertResultBase
    {
        public List<DocumentID> DocumentIDs
        {
            get
            {
                return this._documentIDs;
            }
            set
            {
                this._documentIDs = value;
            }
        }

        public Int32 ByUserID
        {
            get
            {
                return this._byUserID;
            }
            set
            {
                this._byUserID = value;
            }
        }

        private List<DocumentID> _documentIDs = new List<DocumentID>();
        /// <summary>
        /// DocumentIDs starts as an empty list and ByUserID as -1 until a setter assigns them; the
        /// setters store whatever they are given, null included.
        /// </summary>
        private Int32 _byUserID = -1;
    }
}
