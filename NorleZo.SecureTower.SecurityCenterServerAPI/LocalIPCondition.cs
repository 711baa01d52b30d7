/*
 * Builds the restriction for an IP condition on the local_ip field alone. A range type with both
 * ends filled gives a range restriction, and anything else gives a single-address one; the result
 * is wrapped in NOT for NotEqual and OutOfRange. The inherited GetControl and GetErrorsList are
 * used unchanged, and IPCondition creates this class with the same values to form its local side.
 */
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [System.Serializable]
    public class LocalIPCondition : IPCondition
    {
        public LocalIPCondition() {}

        public LocalIPCondition(string ipAddress)
        {
           Parameter1 = ipAddress;
        }
        public LocalIPCondition(string ipAddress, ConditionType selectedConditionType)
        {
            Parameter1 = ipAddress;
            SelectedConditionType = selectedConditionType;
        }
        public LocalIPCondition(string ipAddressFirst, string ipAddressSecond)
        {
           Parameter1 = ipAddressFirst;
           Parameter2 = ipAddressSecond;
        }
        public LocalIPCondition(string ipAddressFirst, string ipAddressSecond, ConditionType selectedConditionType)
        {
            Parameter1 = ipAddressFirst;
            Parameter2 = ipAddressSecond;
            SelectedConditionType = selectedConditionType;
        }

        public override string ConditionParameterString
        {
            get { return "Local IP address"; }
        }

        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
        {
            // No free-text part is produced; the condition is expressed only through the
            // restriction.
            request = string.Empty;

            // A range is built only for a range condition with both ends filled. With one end
            // filled, the filled one is used as a single address, so "InRange" with one end behaves
            // like "Equal"; Equal and NotEqual ignore a second address left from an earlier range.
            if ((SelectedConditionType == ConditionType.InRange || SelectedConditionType == ConditionType.OutOfRange)
                && !string.IsNullOrEmpty(Parameter1) && !string.IsNullOrEmpty(Parameter2))
            {
               requestRestriction = RequestRestrictionsProcessor.Create_IPAddressRangeSearch_RequestRestriction();
                ((IRequestRestrictionOperationIPAddressRangeSearch)requestRestriction).IPAddress1 = Parameter1;
                ((IRequestRestrictionOperationIPAddressRangeSearch)requestRestriction).IPAddress2 = Parameter2;
                ((IRequestRestrictionOperationIPAddressRangeSearch)requestRestriction).FieldName = "local_ip";
            }
            else
            {
                requestRestriction = RequestRestrictionsProcessor.Create_IPAddressSearch_RequestRestriction();
                ((IRequestRestrictionOperationIPAddressSearch)requestRestriction).IPAddress1 = (string.IsNullOrEmpty(Parameter1))? Parameter2: Parameter1;
                ((IRequestRestrictionOperationIPAddressSearch)requestRestriction).FieldName = "local_ip";                
            }

            // NOT is applied after either shape is built, so OutOfRange with a single filled end
            // becomes "not equal to that address".
            if (SelectedConditionType == ConditionType.NotEqual || SelectedConditionType == ConditionType.OutOfRange)
            {
                requestRestriction = RequestRestrictionsProcessor.MakeRestrictionByNOT(requestRestriction);        
            }
        }

    }
}
