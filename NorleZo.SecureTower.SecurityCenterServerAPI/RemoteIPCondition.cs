/*
 * Builds a search restriction on the remote_ip field from one or two addresses and a condition
 * type. A range type with both addresses gets a range search, and every other case gets a
 * single-address search; NotEqual and OutOfRange are then wrapped in NOT. The constructors only
 * fill Parameter1, Parameter2 and SelectedConditionType for that method to read.
 */
using System;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [Serializable]
    public class RemoteIPCondition : IPCondition
    {
        #region Constructors
        public RemoteIPCondition()
            : base()
        { }

        public RemoteIPCondition( string ipAddress )
        {
            this.Parameter1 = ipAddress;
        }

        public RemoteIPCondition( string ipAddress, ConditionType selectedConditionType )
        {
            this.Parameter1 = ipAddress;
            this.SelectedConditionType = selectedConditionType;
        }

        public RemoteIPCondition( string ipAddressFirst, string ipAddressSecond )
        {
            this.Parameter1 = ipAddressFirst;
            this.Parameter2 = ipAddressSecond;
        }

        public RemoteIPCondition( string ipAddressFirst, string ipAddressSecond, ConditionType selectedConditionType )
        {
            this.Parameter1 = ipAddressFirst;
            this.Parameter2 = ipAddressSecond;
            this.SelectedConditionType = selectedConditionType;
        }
        #endregion

        #region Properties and members
        /// <summary>
        /// A fixed English label, the same whatever the parameters hold.
        /// </summary>
        public override string ConditionParameterString
        {
            get
            {
                return "Remote IP address";
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Создает SearchRequest на основе заданных параметров условия
        /// </summary>
        /// <param name="request">возвращает тестовую строку запроса</param>
        /// <param name="requestRestriction">возвращает дерево операций запроса</param>
        public override void GetSearchRequest( out string request, out IRequestRestriction requestRestriction )
        {
            // The text query is always empty; only the restriction tree carries the search.
            request = string.Empty;

            // A range search is built only for a range condition with both addresses filled in; an
            // Equal or NotEqual condition ignores a second address left from an earlier range.
            if( ( this.SelectedConditionType == ConditionType.InRange || this.SelectedConditionType == ConditionType.OutOfRange )
                && !string.IsNullOrEmpty( this.Parameter1 ) && !string.IsNullOrEmpty( this.Parameter2 ) )
            {
                // The double casts reach properties declared on the base interfaces of the range
                // interface.
                requestRestriction = RequestRestrictionsProcessor.Create_IPAddressRangeSearch_RequestRestriction();
                ( ( IRequestRestrictionOperationIPAddressSearch )( IRequestRestrictionOperationIPAddressRangeSearch )requestRestriction ).IPAddress1 = this.Parameter1;
                ( ( IRequestRestrictionOperationIPAddressRangeSearch )requestRestriction ).IPAddress2 = this.Parameter2;
                ( ( IRequestRestrictionOperation )( IRequestRestrictionOperationIPAddressRangeSearch )requestRestriction ).FieldName = "remote_ip";
            }
            else
            {
                requestRestriction = RequestRestrictionsProcessor.Create_IPAddressSearch_RequestRestriction();
                ( ( IRequestRestrictionOperationIPAddressSearch )requestRestriction ).IPAddress1 = string.IsNullOrEmpty( this.Parameter1 ) ? this.Parameter2 : this.Parameter1;
                ( ( IRequestRestrictionOperation )( IRequestRestrictionOperationIPAddressSearch )requestRestriction ).FieldName = "remote_ip";
            }

            if( ( this.SelectedConditionType == ConditionType.NotEqual ) || ( this.SelectedConditionType == ConditionType.OutOfRange ) )
            {
                requestRestriction = RequestRestrictionsProcessor.MakeRestrictionByNOT( requestRestriction );
            }
        }

        #endregion
    }
}
