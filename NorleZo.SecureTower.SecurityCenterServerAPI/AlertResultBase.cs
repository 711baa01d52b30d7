using System;

using NorleZo.SecureTower.SearchServerAPI.Statistics;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// An alert that a security rule raised; SearchRuleNodeID is the ID of that rule.
    /// </summary>
    [Serializable]
    public class AlertResultBase
    {
        public int SearchRuleNodeID { get; set; }
    }

    /// <summary>
    /// An alert of an ordinary rule: the one document that met the rule.
    /// </summary>
    [Serializable]
    public class GeneralAlertResult : AlertResultBase
    {
        public DocumentID DocumentID { get; set; }
    }
}
