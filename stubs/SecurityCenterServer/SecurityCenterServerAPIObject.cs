/*
 * Stand-in for the Security Center server's API object (see Program.cs).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.SearchServerAPI.Statistics;
using NorleZo.SecureTower.SecurityCenterServerAPI;

namespace NorleZo.SecureTower.SecurityCenterServer
{
    /// <summary>
    /// Keeps the rule tree, regexes, e-mail settings, log and alerts, and counts a revision for the
    /// tree's structure, the rules' content and the alerts, as the client polls them.
    /// </summary>
    public class SecurityCenterServerAPIObject : MarshalByRefObject, ISecurityCenterServerAPI
    {
        private readonly object _locker = new object();
        private readonly SearchRuleGroup _root = new SearchRuleGroup { ID = 0, Name = "Security rules" };
        private readonly Dictionary<int, OperationBase> _operations = new Dictionary<int, OperationBase>();
        private readonly Dictionary<int, List<AlertResultBase>> _alerts = new Dictionary<int, List<AlertResultBase>>();
        private readonly List<RegexItem> _regexes = new List<RegexItem>();
        private readonly Dictionary<string, StatisticalAlertResult> _lastStatisticalAlerts = new Dictionary<string, StatisticalAlertResult>();
        private readonly ServerLogger _logger = new ServerLogger();
        private int _lastID;
        private int _revisionStructure;
        private int _revisionContent;
        private int _revisionAlerts;

        public SecurityCenterServerAPIObject()
        {
            EMailNotifierSettings = new EMailNotifierSettings();
        }

        public EMailNotifierSettings EMailNotifierSettings { get; set; }

        public ILogger Logger
        {
            get { return _logger; }
        }

        /// <summary>
        /// Sends a message through the SMTP server of the given settings; any failure is an
        /// ApplicationException, as the client expects.
        /// </summary>
        public void TestSendEMail(EMailNotifierSettings emailNotifierSettings, string eMailTo, string messageText)
        {
            try
            {
                string[] server = emailNotifierSettings.SMTPServer.Split(':');
                using (var client = new SmtpClient(server[0], server.Length > 1 ? int.Parse(server[1]) : 25) { EnableSsl = emailNotifierSettings.IsSSL })
                {
                    if (emailNotifierSettings.IsSMTPServerAuthentication)
                        client.Credentials = new NetworkCredential(emailNotifierSettings.SMTPLogin, emailNotifierSettings.SMTPPassword);
                    client.Send(emailNotifierSettings.EMailFrom, eMailTo, "Security Center test message",
                        messageText ?? "This is a test message of the Security Center.");
                }
                _logger.Add(LoggerLevel.Message, "Test message sent to " + eMailTo + ".");
            }
            catch (Exception ex)
            {
                _logger.Add(LoggerLevel.Error, "Test message to " + eMailTo + " not sent: " + ex.Message);
                throw new ApplicationException(ex.Message);
            }
        }

        public SearchRuleGroup GetRootSearchRuleGroup()
        {
            lock (_locker)
                return _root;
        }

        public OperationBase GetSearchRuleByID(int nodeID)
        {
            lock (_locker)
                return _operations.ContainsKey(nodeID) ? _operations[nodeID] : null;
        }

        public SearchRuleBase GetSearchRuleBaseByID(int nodeID)
        {
            lock (_locker)
                return Find(_root, nodeID);
        }

        public void GetSearchRuleStatByID(int nodeID, out int alertsCount, out DateTime lastSearch)
        {
            lock (_locker)
            {
                SearchRuleBase rule = Find(_root, nodeID);
                alertsCount = rule == null ? 0 : AlertsOf(rule).Count;
                lastSearch = rule == null ? DateTime.MinValue : rule.LastSearch;
            }
        }

        public void SetSearchRule(int nodeID, OperationBase operation, string name, string description, bool isEnabled)
        {
            lock (_locker)
            {
                var rule = Find(_root, nodeID) as SearchRule;
                if (rule == null)
                    return;
                rule.Name = name;
                rule.Description = description;
                rule.IsEnabled = isEnabled;
                rule.LastModificationDate = DateTime.Now;
                _operations[nodeID] = operation;
                _revisionContent++;
            }
        }

        /// <summary>
        /// A rule that asks for it is run over the whole indexes at once.
        /// </summary>
        public void SetSearchRuleNeedSearchBeginIndexState(int nodeID, bool needSearchBeginIndexState)
        {
            if (needSearchBeginIndexState)
                ThreadPool.QueueUserWorkItem(state => CheckRules(nodeID));
        }

        public int AddSearchRule(int parentID, OperationBase operation, string name, string description, bool isEnabled)
        {
            lock (_locker)
            {
                var parent = Find(_root, parentID) as SearchRuleGroup ?? _root;
                var rule = new SearchRule
                    {
                        ID = ++_lastID,
                        Name = name,
                        Description = description,
                        IsEnabled = isEnabled,
                        IsStatisticalSearchRule = operation is StatisticalOperation,
                        AlertsCount = 0,
                        CreateDate = DateTime.Now,
                        LastModificationDate = DateTime.Now
                    };
                parent.Children.Add(rule);
                _operations[rule.ID] = operation;
                _revisionStructure++;
                return rule.ID;
            }
        }

        public void RemoveSearchRule(int nodeID)
        {
            lock (_locker)
            {
                Remove(_root, nodeID);
                _operations.Remove(nodeID);
                _alerts.Remove(nodeID);
                _revisionStructure++;
            }
        }

        public int AddSearchGroup(int parentGroupID, string name, string description, List<string> subscribers)
        {
            lock (_locker)
            {
                var parent = Find(_root, parentGroupID) as SearchRuleGroup ?? _root;
                var group = new SearchRuleGroup { ID = ++_lastID, Name = name, Description = description };
                group.Subscribers.AddRange(subscribers ?? new List<string>());
                parent.Children.Add(group);
                _revisionStructure++;
                return group.ID;
            }
        }

        public void EditSearchGroup(int groupID, string name, string description, List<string> subscribers)
        {
            lock (_locker)
            {
                var group = Find(_root, groupID) as SearchRuleGroup;
                if (group == null)
                    return;
                group.Name = name;
                group.Description = description;
                group.Subscribers.Clear();
                group.Subscribers.AddRange(subscribers ?? new List<string>());
                _revisionContent++;
            }
        }

        public void GetDataRevision(out int revisionStructure, out int revisionContent, out int revisionAlerts)
        {
            lock (_locker)
            {
                revisionStructure = _revisionStructure;
                revisionContent = _revisionContent;
                revisionAlerts = _revisionAlerts;
            }
        }

        public void RemoveSearchGroup(int groupID)
        {
            lock (_locker)
            {
                var group = Find(_root, groupID) as SearchRuleGroup;
                if (group == null || group == _root)
                    return;
                foreach (SearchRule rule in Rules(group))
                {
                    _operations.Remove(rule.ID);
                    _alerts.Remove(rule.ID);
                }
                Remove(_root, groupID);
                _revisionStructure++;
            }
        }

        /// <summary>
        /// The alerts of a rule, or of all rules of a group, newest first.
        /// </summary>
        public List<AlertResultBase> GetSearchAlerts(int nodeID, int maxCount, out int alertsCount)
        {
            lock (_locker)
            {
                SearchRuleBase rule = Find(_root, nodeID);
                List<AlertResultBase> alerts = rule == null ? new List<AlertResultBase>() : AlertsOf(rule);
                alertsCount = alerts.Count;
                return alerts.AsEnumerable().Reverse().Take(maxCount).ToList();
            }
        }

        public void StartCheckIndexes()
        {
            ThreadPool.QueueUserWorkItem(state => CheckRules(null));
        }

        public List<RegexItem> GetRegexes()
        {
            lock (_locker)
                return _regexes.ToList();
        }

        public int AddRegexItem(RegexItem regexItem)
        {
            lock (_locker)
            {
                regexItem.ID = ++_lastID;
                _regexes.Add(regexItem);
                return regexItem.ID;
            }
        }

        public void UpdateRegexItem(RegexItem regexItem)
        {
            lock (_locker)
            {
                int index = _regexes.FindIndex(item => item.ID == regexItem.ID);
                if (index >= 0)
                    _regexes[index] = regexItem;
            }
        }

        public void RemoveRegexItem(int regexItemID)
        {
            lock (_locker)
                _regexes.RemoveAll(item => item.ID == regexItemID);
        }

        public string TestMethod(object obj)
        {
            return obj == null ? string.Empty : obj.ToString();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Runs the enabled rules (or the one rule given) in all indexes of the search server and
        /// keeps the documents found that are not alerts of the rule yet. A statistical rule counts
        /// the documents of its condition and alerts when the count meets it.
        /// </summary>
        private void CheckRules(int? onlyRuleID)
        {
            var searchServer = new SearchServerAPIClass();
            try
            {
                searchServer.Connect(SecurityCenterServerAuth.SearchServerName, SecurityCenterServerAuth.SearchServerPort);
            }
            catch (ApplicationException ex)
            {
                _logger.Add(LoggerLevel.Error, ex.Message);
                return;
            }

            List<SearchRule> rules;
            lock (_locker)
                rules = Rules(_root).Where(rule => rule.IsEnabled && (onlyRuleID == null || rule.ID == onlyRuleID)).ToList();

            foreach (SearchRule rule in rules)
            {
                OperationBase operation;
                lock (_locker)
                    if (!_operations.TryGetValue(rule.ID, out operation))
                        continue;

                string query;
                IRequestRestriction restriction;
                operation.GetSearchRequest(out query, out restriction);
                var searchRequest = new SecurityCenterSearchRequestGenerator
                    {
                        AvailableIndexes = searchServer.Indexes,
                        QueryString = query,
                        SearchInMail = true,
                        SearchInMessengers = true,
                        SearchInWeb = true,
                        SearchInFiles = true,
                        ResultCount = 10000
                    };
                var statisticalOperation = operation as StatisticalOperation;
                if (statisticalOperation != null)
                    restriction = StatisticalRestriction(statisticalOperation.Condition, searchRequest, restriction);
                searchRequest.SetRestrictionsString(new RequestRestrictionsProcessor { RequestRestrictionsTree = restriction }.BuildRequestRestrictionString());

                using (SearchSession searchSession = searchServer.ExecuteSearch(searchRequest))
                {
                    if (searchSession == null || !searchSession.SearchSuccessful)
                    {
                        _logger.Add(LoggerLevel.Warning, "Security rule \"" + rule.Name + "\" could not be checked.");
                        continue;
                    }
                    // A statistical rule counts for each local user when it says so, else all together.
                    Dictionary<string, List<DocumentID>> found = searchSession.GetDocuments()
                        .GroupBy(document => statisticalOperation != null && statisticalOperation.Condition.PerUser ? document.FieldValue("local_user") : string.Empty)
                        .ToDictionary(group => group.Key, group => group.Select(document => new DocumentID { Index = document.IndexID, SerializedData = document.GetSerializedData() }).ToList());
                    AddAlerts(rule, operation, found);
                }
            }
            searchServer.Disconnect();
        }

        /// <summary>
        /// A statistical rule looks in the areas of its condition type, over its period back from
        /// now (or today's time range) and in its direction only.
        /// </summary>
        private static IRequestRestriction StatisticalRestriction(StatisticalAlertCondition condition, SearchRequestGenerator searchRequest, IRequestRestriction restriction)
        {
            bool anyActivity = condition.ConditionType == StatisticalAlertConditionType.AnyActivity;
            searchRequest.SearchInMail = anyActivity || condition.ConditionType == StatisticalAlertConditionType.Mails;
            searchRequest.SearchInMessengers = anyActivity || condition.ConditionType == StatisticalAlertConditionType.Conversations;
            searchRequest.SearchInWeb = anyActivity || condition.ConditionType == StatisticalAlertConditionType.Web;
            searchRequest.SearchInFiles = anyActivity || condition.ConditionType == StatisticalAlertConditionType.Files;

            DateTime now = DateTime.Now;
            IRequestRestrictionOperationDateRangeSearch period = RequestRestrictionsProcessor.Create_DateTimeRangeSearch_RequestRestriction();
            period.FieldName = SearchServerAPIClass.InterceptDateUnix;
            period.EndValue = now;
            switch (condition.Period)
            {
                case StatisticalAlertPeriod.NMinutes:
                    period.StartValue = now.AddMinutes(-condition.NValue);
                    break;
                case StatisticalAlertPeriod.NHours:
                    period.StartValue = now.AddHours(-condition.NValue);
                    break;
                case StatisticalAlertPeriod.NDays:
                    period.StartValue = now.AddDays(-condition.NValue);
                    break;
                case StatisticalAlertPeriod.NWeeks:
                    period.StartValue = now.AddDays(-7 * condition.NValue);
                    break;
                default:
                    period.StartValue = now.Date + condition.FromTime.GetValueOrDefault();
                    period.EndValue = now.Date + condition.ToTime.GetValueOrDefault(TimeSpan.FromDays(1));
                    break;
            }
            restriction = RequestRestrictionsProcessor.CombineRestrictionByAND(restriction, period);

            if (condition.Direction == StatisticalAlertDirection.AnyDirection)
                return restriction;
            IRequestRestrictionOperationTextSearch direction = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
            direction.FieldName = "received";
            direction.Strings = new List<string> { condition.Direction == StatisticalAlertDirection.OnlyIncoming ? "yes" : "no" };
            return RequestRestrictionsProcessor.CombineRestrictionByAND(restriction, direction);
        }

        private void AddAlerts(SearchRule rule, OperationBase operation, Dictionary<string, List<DocumentID>> found)
        {
            lock (_locker)
            {
                if (!_alerts.ContainsKey(rule.ID))
                    _alerts[rule.ID] = new List<AlertResultBase>();
                List<AlertResultBase> alerts = _alerts[rule.ID];
                int before = alerts.Count;

                var statisticalOperation = operation as StatisticalOperation;
                if (statisticalOperation != null)
                {
                    // Nothing found is a count of none; a check that finds just what the last alert
                    // of that user holds adds no new one.
                    if (found.Count == 0)
                        found[string.Empty] = new List<DocumentID>();
                    foreach (KeyValuePair<string, List<DocumentID>> documents in found)
                    {
                        string key = rule.ID + "|" + documents.Key;
                        StatisticalAlertResult last;
                        if (!CountMet(statisticalOperation.Condition, documents.Value.Count) ||
                            (_lastStatisticalAlerts.TryGetValue(key, out last) && SameDocuments(last.DocumentIDs, documents.Value)))
                            continue;
                        _lastStatisticalAlerts[key] = new StatisticalAlertResult { SearchRuleNodeID = rule.ID, DocumentIDs = documents.Value };
                        alerts.Add(_lastStatisticalAlerts[key]);
                    }
                }
                else
                {
                    foreach (DocumentID documentID in found.Values.SelectMany(documents => documents))
                    {
                        if (!alerts.OfType<GeneralAlertResult>().Any(alert => alert.DocumentID.SerializedData.SequenceEqual(documentID.SerializedData)))
                            alerts.Add(new GeneralAlertResult { SearchRuleNodeID = rule.ID, DocumentID = documentID });
                    }
                }

                rule.LastSearch = DateTime.Now;
                rule.AlertsCount = alerts.Count;
                if (alerts.Count != before)
                {
                    _revisionAlerts++;
                    _logger.Add(LoggerLevel.Message, string.Format("Security rule \"{0}\": {1} new alerts.", rule.Name, alerts.Count - before));
                }
            }
        }

        private static bool SameDocuments(List<DocumentID> first, List<DocumentID> second)
        {
            return first.Count == second.Count && first.Zip(second, (one, other) => one.SerializedData.SequenceEqual(other.SerializedData)).All(same => same);
        }

        private static bool CountMet(StatisticalAlertCondition condition, int count)
        {
            switch (condition.CountType)
            {
                case StatisticalAlertCountType.Equal:
                    return count == condition.Count;
                case StatisticalAlertCountType.Less:
                    return count < condition.Count;
                default:
                    return count > condition.Count;
            }
        }

        private List<AlertResultBase> AlertsOf(SearchRuleBase rule)
        {
            var group = rule as SearchRuleGroup;
            IEnumerable<SearchRule> rules = group != null ? Rules(group) : new[] { (SearchRule)rule };
            return rules.Where(item => _alerts.ContainsKey(item.ID)).SelectMany(item => _alerts[item.ID]).ToList();
        }

        private static IEnumerable<SearchRule> Rules(SearchRuleGroup group)
        {
            foreach (SearchRuleBase child in group.Children)
            {
                var childGroup = child as SearchRuleGroup;
                if (childGroup != null)
                {
                    foreach (SearchRule rule in Rules(childGroup))
                        yield return rule;
                }
                else
                {
                    yield return (SearchRule)child;
                }
            }
        }

        private static SearchRuleBase Find(SearchRuleGroup group, int id)
        {
            if (group.ID == id)
                return group;
            foreach (SearchRuleBase child in group.Children)
            {
                if (child.ID == id)
                    return child;
                var childGroup = child as SearchRuleGroup;
                SearchRuleBase found = childGroup == null ? null : Find(childGroup, id);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static void Remove(SearchRuleGroup group, int id)
        {
            SearchRuleBase child = group.Children.FirstOrDefault(item => item.ID == id);
            if (child != null)
            {
                group.Children.Remove(child);
                return;
            }
            foreach (SearchRuleGroup childGroup in group.Children.OfType<SearchRuleGroup>())
                Remove(childGroup, id);
        }
    }

    /// <summary>
    /// The server's log as the client's log window reads it.
    /// </summary>
    public class ServerLogger : MarshalByRefObject, ILogger
    {
        private readonly List<LoggerMessage> _messages = new List<LoggerMessage>();

        public void Add(LoggerLevel level, string message)
        {
            lock (_messages)
                _messages.Add(new LoggerMessage { Level = level, Message = message });
        }

        public int MessgesCount
        {
            get { lock (_messages) return _messages.Count; }
        }

        public List<LoggerMessage> GetAllMessages()
        {
            lock (_messages)
                return _messages.ToList();
        }

        /// <summary>
        /// The messages after the one numbered num; -1 gives all.
        /// </summary>
        public List<LoggerMessage> GetNextMessages(int num)
        {
            lock (_messages)
                return _messages.Where(message => message.Num > num).ToList();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
