/*
 * Declares the server operations a client calls: search rules and search groups arranged in a tree
 * addressed by integer node IDs, alerts and statistics per node, e-mail notifier settings, an
 * in-memory logger and a list of regex items. The Add methods return an int, and get, edit and
 * remove calls take int IDs. GetDataRevision reports three separate counters, for structure,
 * content and alerts.
 */
using System;
using System.Collections.Generic;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    public interface ISecurityCenterServerAPI
    {
        EMailNotifierSettings EMailNotifierSettings { get; set; }

        ILogger Logger { get; }

        /// <summary>
        /// Takes its settings as an argument, so it does not depend on the EMailNotifierSettings
        /// property.
        /// </summary>
        void TestSendEMail(EMailNotifierSettings emailNotifierSettings, string eMailTo, string messageText);

        SearchRuleGroup GetRootSearchRuleGroup();

        /// <summary>
        /// The same node ID is looked up twice, giving an OperationBase here and a SearchRuleBase
        /// in the next method.
        /// </summary>
        OperationBase GetSearchRuleByID(int nodeID);

        SearchRuleBase GetSearchRuleBaseByID(int nodeID);

        /// <summary>
        /// Both statistics come back through out parameters, not a return value.
        /// </summary>
        void GetSearchRuleStatByID(int nodeID, out int alertsCount, out DateTime lastSearch);

        void SetSearchRule(int nodeID, OperationBase operation, string name, string description, bool isEnabled);

        void SetSearchRuleNeedSearchBeginIndexState(int nodeID, bool needSearchBeginIndexState);

        int AddSearchRule(int parentID, OperationBase operation, string name, string description, bool isEnabled);

        void RemoveSearchRule(int nodeID);

        int AddSearchGroup(int parentGroupID, string name, string description, List<string> subscribers);

        void EditSearchGroup(int groupID, string name, string description, List<string> subscribers);

        void GetDataRevision(out int revisionStructure, out int revisionContent, out int revisionAlerts);

        void RemoveSearchGroup(int groupID);

        /// <summary>
        /// Returns at most maxCount alerts; alertsCount carries the full total, which may be
        /// larger.
        /// </summary>
        List<AlertResultBase> GetSearchAlerts(int nodeID, int maxCount, out int alertsCount);

        void StartCheckIndexes();

        List<RegexItem> GetRegexes();

        int AddRegexItem(RegexItem regexItem);

        void UpdateRegexItem(RegexItem regexItem);

        void RemoveRegexItem(int regexItemID);

        //test method

        string TestMethod(object obj);
    }
}
