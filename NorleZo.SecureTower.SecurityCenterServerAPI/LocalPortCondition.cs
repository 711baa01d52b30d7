/*
 * Builds an integer restriction on the local_port field from the inherited port strings. Range
 * types give a range, other types give a single value, and NotEqual and OutOfRange are negated.
 * Unlike the IP case, one filled end is enough for a range. Text that does not parse as an int
 * yields a null restriction and a logged warning instead of an exception reaching the caller.
 */
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [System.Serializable]
    public class LocalPortCondition : PortCondition
    {
        public LocalPortCondition() { }
        public LocalPortCondition(string port)
        {
            Parameter1 = port;
        }
        public LocalPortCondition(string port, ConditionType selectedConditionType)
        {
            Parameter1 = port;
            SelectedConditionType = selectedConditionType;
        }
        public LocalPortCondition(string portFirst, string portSecond)
        {
            Parameter1 = portFirst;
            Parameter2 = portSecond;
        }
        public LocalPortCondition(string portFirst, string portSecond, ConditionType selectedConditionType)
        {
            Parameter1 = portFirst;
            Parameter2 = portSecond;
            SelectedConditionType = selectedConditionType;
        }

        public override string ConditionParameterString
        {
            get { return "Local port"; }
        }

        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
        {
            request = string.Empty;
            // Stays null when nothing is filled, such as Equal with an empty Parameter1 or a range
            // with both ends empty, so callers must accept a null restriction.
            requestRestriction = null;
            try
            {
                if (SelectedConditionType == ConditionType.InRange || SelectedConditionType == ConditionType.OutOfRange)
                {
                    if (!string.IsNullOrEmpty(Parameter1) || !string.IsNullOrEmpty(Parameter2))
                    {
                        // An empty end is open: Parameter1 "1024" with Parameter2 empty gives 1024
                        // to int.MaxValue, and the reverse gives 0 up to the end value.
                        int startPort = (string.IsNullOrEmpty(Parameter1)) ? 0 : int.Parse(Parameter1);
                        int endPort = (string.IsNullOrEmpty(Parameter2))? int.MaxValue : int.Parse(Parameter2);

                        requestRestriction = RequestRestrictionsProcessor.Create_IntRangeSearch_RequestRestriction();
                        ((IRequestRestrictionOperationIntRangeSearch)requestRestriction).StartValue = startPort;
                        ((IRequestRestrictionOperationIntRangeSearch)requestRestriction).EndValue = endPort;
                        ((IRequestRestrictionOperationIntRangeSearch)requestRestriction).FieldName = "local_port";                       
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(Parameter1))
                    {
                        requestRestriction = RequestRestrictionsProcessor.Create_IntSearch_RequestRestriction();
                        ((IRequestRestrictionOperationIntSearch)requestRestriction).Value = int.Parse(Parameter1);
                        ((IRequestRestrictionOperationIntSearch)requestRestriction).FieldName = "local_port";           
                    }
                }

                // The null check keeps NOT from being applied when no restriction was built.
                if (requestRestriction != null)
                {
                    if (SelectedConditionType == ConditionType.NotEqual || SelectedConditionType == ConditionType.OutOfRange)
                    {
                        requestRestriction = RequestRestrictionsProcessor.MakeRestrictionByNOT(requestRestriction);
                    }
                }
            }
            catch (System.SystemException exception)
            {
                // Reached on int.Parse failures, such as a FormatException for "80a" or an
                // OverflowException past the int range. Resetting to null discards any restriction
                // built before the failure.
                Log.MainLog.Warn("Can't create local port SearchRequest: ", exception);
                requestRestriction = null;
            }
        }
    }
}
