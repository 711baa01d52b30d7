/*
 * Builds restriction trees out of And, Or and Not nodes over typed search leaves, and renders a
 * tree as a query string. The static Create_ factories make fresh nodes whose Type drives the
 * switch in the renderer. The Combine and MakeRestrictionByNOT helpers join nodes and pass nulls
 * through. A caller assigns the finished tree to RequestRestrictionsTree and then calls
 * BuildRequestRestrictionString, which walks the tree depth-first. Leaves missing required data
 * render as an empty string and parents drop empty children, so incomplete branches vanish instead
 * of failing; rendering a time range whose bounds are equal changes that node's EndValue.
 */
using System;

using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public class RequestRestrictionsProcessor
    {
        /// <summary>
        /// Returns an empty string when no tree has been assigned; otherwise the rendered tree,
        /// which can still be empty if every leaf lacks its required data.
        /// </summary>
        public string BuildRequestRestrictionString()
        {
            if (RequestRestrictionsTree == null)
                return String.Empty;

            return BuildRequestRestrictionStringRecursive(RequestRestrictionsTree);
        }

        /// <summary>
        /// Root of the tree to render; only BuildRequestRestrictionString reads it, so it must be
        /// set before that call.
        /// </summary>
        public IRequestRestriction RequestRestrictionsTree { get; set; }

        /// <summary>
        /// Each factory returns a new, empty node whose Type is fixed by its constructor. The
        /// renderer picks the format from that Type and casts to the matching interface, so the
        /// class and Type must stay paired.
        /// </summary>
        public static IRequestRestrictionBinary Create_AND_RequestRestriction()
        {
            return new RequestRestrictionBinary(RequestRestrictionType.And);
        }

        public static IRequestRestrictionBinary Create_OR_RequestRestriction()
        {
            return new RequestRestrictionBinary(RequestRestrictionType.Or);
        }

        public static IRequestRestrictionUnary Create_NOT_RequestRestriction()
        {
            return new RequestRestrictionUnary(RequestRestrictionType.Not);
        }

        public static IRequestRestrictionOperationTextSearch Create_TextSearch_RequestRestriction()
        {
            return new RequestRestrictionOperationTextSearch(RequestRestrictionType.TextSearch);
        }

        public static IRequestRestrictionOperationDocumentTextSearch Create_DocumentTextSearch_RequestRestriction()
        {
            return new RequestRestrictionOperationDocumentTextSearch(RequestRestrictionType.DocumentTextSearch);
        }

        public static IRequestRestrictionOperationIntSearch Create_IntSearch_RequestRestriction()
        {
            return new RequestRestrictionOperationIntSearch(RequestRestrictionType.IntSearch);
        }

        public static IRequestRestrictionOperationIntRangeSearch Create_IntRangeSearch_RequestRestriction()
        {
            return new RequestRestrictionOperationIntRangeSearch(RequestRestrictionType.IntRangeSearch);
        }

        public static IRequestRestrictionOperationTimeRangeSearch Create_TimeRangeSearch_RequestRestriction()
        {
            return new RequestRestrictionOperationTimeRangeSearch(RequestRestrictionType.TimeRangeSearch);
        }

        /// <summary>
        /// The date-range node class is paired with DateTimeRangeSearch, which is the Type the
        /// renderer formats with ToUnixDateTime.
        /// </summary>
        public static IRequestRestrictionOperationDateRangeSearch Create_DateTimeRangeSearch_RequestRestriction()
        {
            return new RequestRestrictionOperationDateRangeSearch(RequestRestrictionType.DateTimeRangeSearch);
        }

        public static IRequestRestrictionOperationIPAddressSearch Create_IPAddressSearch_RequestRestriction()
        {
            return new RequestRestrictionOperationIPAddressSearch(RequestRestrictionType.IPAddressSearch);
        }

        public static IRequestRestrictionOperationIPAddressRangeSearch Create_IPAddressRangeSearch_RequestRestriction()
        {
            return new RequestRestrictionOperationIPAddressRangeSearch(RequestRestrictionType.IPAddressRangeSearch);
        }

        /// <summary>
        /// Null-tolerant AND: returns first when second is null (so null if both are), second when
        /// only first is null, and a new And node only when both are set.
        /// </summary>
        public static IRequestRestriction CombineRestrictionByAND(IRequestRestriction first, IRequestRestriction second)
        {
            if (second == null) 
                return first;
            
            if (first != null)
            {
                // Operand order is kept, so first renders to the left of AND.
                var restriction = Create_AND_RequestRestriction();

                restriction.Operand1 = first;
                restriction.Operand2 = second;

                return restriction;
            }

            return second;
        }

        /// <summary>
        /// Same null rules as CombineRestrictionByAND, but builds an Or node.
        /// </summary>
        public static IRequestRestriction CombineRestrictionByOR(IRequestRestriction first, IRequestRestriction second)
        {
            if (second == null)
                return first;

            if (first != null)
            {
                var restriction = Create_OR_RequestRestriction();

                restriction.Operand1 = first;
                restriction.Operand2 = second;

                return restriction;
            }

            return second;
        }

        /// <summary>
        /// Folds the array into a left-nested chain of binary nodes of the given type, so [A, B, C]
        /// becomes ((A op B) op C). Null or empty input gives null, and a single element is
        /// returned as is, with no wrapper node.
        /// </summary>
        public static IRequestRestriction CombineRestrictions(IRequestRestriction[] restrictions, RequestRestrictionType requestRestrictionType)
        {
            if (restrictions == null || restrictions.Length == 0)
                return null;

            if (restrictions.Length == 1)
                return restrictions[0];

            IRequestRestrictionBinary binaryRestriction = null;

            // Each later element fills Operand2 of the current node, which is then wrapped as
            // Operand1 of a new node. For [A, B] the loop leaves X2 { Operand1 = X1 { A, B } }.
            foreach (var restriction in restrictions)
            {
                if (binaryRestriction == null)
                    binaryRestriction = new RequestRestrictionBinary(requestRestrictionType) { Operand1 = restriction };
                else
                {
                    binaryRestriction.Operand2 = restriction;
                    binaryRestriction = new RequestRestrictionBinary(requestRestrictionType) { Operand1 = binaryRestriction};
                }
            }

            // Skips the final wrapper, whose Operand2 is never set, and returns the completed
            // chain. Null elements stay as null operands, which the renderer drops.
            return binaryRestriction.Operand1;
        }

        /// <summary>
        /// Null input comes back as null, so negating an absent restriction adds nothing to the
        /// tree.
        /// </summary>
        public static IRequestRestriction MakeRestrictionByNOT(IRequestRestriction first)
        {
            if (first == null)
                return first;

            var restriction = Create_NOT_RequestRestriction();

            restriction.Operand1 = first;

            return restriction;
        }

        /// <summary>
        /// Renders one node and recurses into the children of And, Or and Not nodes; an empty
        /// result means the node adds nothing to the query.
        /// </summary>
        private static String BuildRequestRestrictionStringRecursive(IRequestRestriction requestRestrictionsSubTree)
        {
            if (requestRestrictionsSubTree == null)
                return String.Empty;

            switch (requestRestrictionsSubTree.Type)
            {
                case RequestRestrictionType.And:
                    {
                        // The cast fails if a node's Type does not match its class; such a node
                        // renders as empty instead of throwing.
                        var binaryRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionBinary;

                        if (binaryRequestRestriction == null)
                            return String.Empty;

                        // When both operands are null the node renders empty. When only one is
                        // null, that side renders empty below and only the other side is kept.
                        if (binaryRequestRestriction.Operand1 == null && binaryRequestRestriction.Operand2 == null)
                            return String.Empty;

                        var operand1 = BuildRequestRestrictionStringRecursive(binaryRequestRestriction.Operand1);
                        var operand2 = BuildRequestRestrictionStringRecursive(binaryRequestRestriction.Operand2);

                        // Each non-empty side is parenthesised so nested text keeps its grouping:
                        // leaves x and y give (x) AND (y).
                        if (operand1 != String.Empty)
                            operand1 = "(" + operand1 + ")";

                        if (operand2 != String.Empty)
                            operand2 = "(" + operand2 + ")";

                        if (operand1 != String.Empty && operand2 != String.Empty)
                            return operand1 + " AND " + operand2;

                        // With one side empty, the other side is returned alone, still in its
                        // parentheses and with no AND.
                        if (operand1 != String.Empty)
                            return operand1;

                        return operand2;
                    }

                case RequestRestrictionType.Or:
                    {
                        // Same handling as the And case, but the sides are joined with OR.
                        var binaryRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionBinary;

                        if (binaryRequestRestriction == null)
                            return String.Empty;

                        if (binaryRequestRestriction.Operand1 == null && binaryRequestRestriction.Operand2 == null)
                            return String.Empty;

                        var operand1 = BuildRequestRestrictionStringRecursive(binaryRequestRestriction.Operand1);
                        var operand2 = BuildRequestRestrictionStringRecursive(binaryRequestRestriction.Operand2);

                        if (operand1 != String.Empty)
                            operand1 = "(" + operand1 + ")";

                        if (operand2 != String.Empty)
                            operand2 = "(" + operand2 + ")";

                        if (operand1 != String.Empty && operand2 != String.Empty)
                            return operand1 + " OR " + operand2;

                        if (operand1 != String.Empty)
                            return operand1;

                        return operand2;
                    }

                case RequestRestrictionType.Not:
                    {
                        var unaryRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionUnary;

                        if (unaryRequestRestriction == null)
                            return String.Empty;

                        if (unaryRequestRestriction.Operand1 == null)
                            return String.Empty;

                        var operand1 = BuildRequestRestrictionStringRecursive(unaryRequestRestriction.Operand1);

                        // An empty inner result yields empty rather than NOT (), so a Not over an
                        // incomplete leaf disappears.
                        if (operand1 == String.Empty)
                            return String.Empty;

                        operand1 = "NOT (" + operand1 + ")";

                        return operand1;
                    }

                case RequestRestrictionType.TextSearch:
                    {
                        var textSearchRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionOperationTextSearch;

                        if (textSearchRequestRestriction == null)
                            return String.Empty;

                        // An empty field name or a missing or empty string list renders nothing.
                        if (textSearchRequestRestriction.FieldName == String.Empty)
                            return String.Empty;

                        if (textSearchRequestRestriction.Strings == null)
                            return String.Empty;

                        if (textSearchRequestRestriction.Strings.Count == 0)
                            return String.Empty;

                        var operandStr = String.Empty;

                        // Each string is quoted as given and joined by OR: ["a", "b"] under field
                        // F gives F contains ("a" OR "b").
                        for (int i = 0; i < textSearchRequestRestriction.Strings.Count; i++)
                        {
                            if (operandStr != String.Empty)
                                operandStr += " OR ";

                            operandStr += "\"" + textSearchRequestRestriction.Strings[i] + "\"";
                        }

                        operandStr = textSearchRequestRestriction.FieldName + " contains (" + operandStr + ")";

                        return operandStr;
                    }

                case RequestRestrictionType.DocumentTextSearch:
                    {
                        var textSearchRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionOperationDocumentTextSearch;

                        if (textSearchRequestRestriction == null)
                            return String.Empty;

                        // Only Text is required. It is inserted inside the parentheses as given,
                        // without quotes, under the fixed //text path instead of a field name.
                        if (textSearchRequestRestriction.Text == null)
                            return String.Empty;

                        return "//text contains (" + textSearchRequestRestriction.Text + ")";
                    }

                case RequestRestrictionType.IntSearch:
                    {
                        var intSearchRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionOperationIntSearch;

                        if (intSearchRequestRestriction == null)
                            return String.Empty;

                        if (intSearchRequestRestriction.FieldName == String.Empty)
                            return String.Empty;

                        // A null Value renders empty. Otherwise the output is FieldName
                        // contains(Value) with no space, such as F contains(5).
                        if (!intSearchRequestRestriction.Value.HasValue)
                            return String.Empty;

                        return intSearchRequestRestriction.FieldName + " contains(" + intSearchRequestRestriction.Value + ")";
                    }

                case RequestRestrictionType.IntRangeSearch:
                    {
                        var intRangeSearchRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionOperationIntRangeSearch;

                        if (intRangeSearchRequestRestriction == null)
                            return String.Empty;

                        if (intRangeSearchRequestRestriction.FieldName == String.Empty)
                            return String.Empty;

                        // At least one bound is required. A missing start becomes 0 and a missing
                        // end becomes 1000000, so an EndValue of 50 alone gives F contains
                        // (0~~50).
                        if (intRangeSearchRequestRestriction.StartValue == null && intRangeSearchRequestRestriction.EndValue == null)
                            return String.Empty;

                        var operandStr = intRangeSearchRequestRestriction.FieldName + " contains (" +
                                             (intRangeSearchRequestRestriction.StartValue == null ? "0" : intRangeSearchRequestRestriction.StartValue.ToString()) + "~~" +
                                             (intRangeSearchRequestRestriction.EndValue == null ? "1000000" : intRangeSearchRequestRestriction.EndValue.ToString()) +
                                             ")";

                        return operandStr;
                    }

                case RequestRestrictionType.TimeRangeSearch:
                    {
                        var timeRangeSearchRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionOperationTimeRangeSearch;

                        if (timeRangeSearchRequestRestriction == null)
                            return String.Empty;

                        if (timeRangeSearchRequestRestriction.FieldName == String.Empty)
                            return String.Empty;

                        if (timeRangeSearchRequestRestriction.StartValue == null && timeRangeSearchRequestRestriction.EndValue == null)
                            return String.Empty;

                        // Equal bounds are reached only when both are set, because both null has
                        // already returned. Equal bounds widen the range by 59 seconds, so
                        // 10:00:00 to 10:00:00 covers 100000~~100059. The change is written back
                        // to the node, so a later rebuild sees the widened EndValue and skips this
                        // step.
                        if (timeRangeSearchRequestRestriction.StartValue == timeRangeSearchRequestRestriction.EndValue)
                            timeRangeSearchRequestRestriction.EndValue = timeRangeSearchRequestRestriction.EndValue.Value.Add(new TimeSpan(0, 0, 59));

                        var operandStr = String.Empty;

                        // One open bound, or an ordered pair, gives a single range; 0 and 240000
                        // stand in for a missing start or end.
                        if (timeRangeSearchRequestRestriction.StartValue == null ||
                            timeRangeSearchRequestRestriction.EndValue == null ||
                            timeRangeSearchRequestRestriction.StartValue <= timeRangeSearchRequestRestriction.EndValue)
                        {
                            // Each TimeSpan is encoded as the decimal HHMMSS value Hours * 10000 +
                            // Minutes * 100 + Seconds, so 13:45:30 becomes 134530. The day
                            // component of a TimeSpan is not part of the value.
                            operandStr = timeRangeSearchRequestRestriction.FieldName + " contains (" +
                                                (timeRangeSearchRequestRestriction.StartValue != null ?
                                                    (timeRangeSearchRequestRestriction.StartValue.Value.Hours * 10000 + timeRangeSearchRequestRestriction.StartValue.Value.Minutes * 100 + timeRangeSearchRequestRestriction.StartValue.Value.Seconds).ToString() : "0") + "~~" +
                                                (timeRangeSearchRequestRestriction.EndValue != null ?
                                                    (timeRangeSearchRequestRestriction.EndValue.Value.Hours * 10000 + timeRangeSearchRequestRestriction.EndValue.Value.Minutes * 100 + timeRangeSearchRequestRestriction.EndValue.Value.Seconds).ToString() : "240000") +
                                                ")";

                        }
                        else
                        {
                            // Reached only when both bounds are set and start is later than end.
                            // The range is split into two clauses joined by OR: from start up to a
                            // fixed upper bound, and from 0 up to end. For example, 22:00:00 to
                            // 02:00:00 gives one clause starting at 220000 and one ending at
                            // 20000.
                            if (timeRangeSearchRequestRestriction.StartValue != null)
                                operandStr = "(" + timeRangeSearchRequestRestriction.FieldName + " contains (" +
                                             (timeRangeSearchRequestRestriction.StartValue != null ?
                                                 (timeRangeSearchRequestRestriction.StartValue.Value.Hours * 10000 + timeRangeSearchRequestRestriction.StartValue.Value.Minutes * 100 + timeRangeSearchRequestRestriction.StartValue.Value.Seconds).ToString() : "0") +
                                             "~~2400000))";

                            if (timeRangeSearchRequestRestriction.EndValue != null)
                            {
                                if (operandStr != String.Empty)
                                    operandStr += " OR ";

                                operandStr = operandStr + "(" + timeRangeSearchRequestRestriction.FieldName + " contains (" +
                                             "0" + "~~" +
                                             (timeRangeSearchRequestRestriction.EndValue != null ?
                                                 (timeRangeSearchRequestRestriction.EndValue.Value.Hours * 10000 + timeRangeSearchRequestRestriction.EndValue.Value.Minutes * 100 + timeRangeSearchRequestRestriction.EndValue.Value.Seconds).ToString() : "240000") +
                                             "))";
                            }
                        }

                        // The split result has no outer parentheses of its own; an And, Or or Not
                        // parent adds them.
                        return operandStr;
                    }

                case RequestRestrictionType.DateTimeRangeSearch:
                    {
                        var dateRangeSearchRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionOperationDateRangeSearch;

                        if (dateRangeSearchRequestRestriction == null)
                            return String.Empty;

                        if (dateRangeSearchRequestRestriction.FieldName == String.Empty)
                            return String.Empty;

                        // At least one bound is required. Each bound is converted with
                        // ToUnixDateTime; a missing start becomes 0 and a missing end becomes the
                        // converted value of a fixed DateTime constant.
                        if (dateRangeSearchRequestRestriction.StartValue == null && dateRangeSearchRequestRestriction.EndValue == null)
                            return String.Empty;

                        var operandStr = dateRangeSearchRequestRestriction.FieldName + " contains (" +
                                        (dateRangeSearchRequestRestriction.StartValue == null ? "0" : dateRangeSearchRequestRestriction.StartValue.Value.ToUnixDateTime().ToString()) + "~~" +
                                        (dateRangeSearchRequestRestriction.EndValue == null ? new DateTime(2035, 1, 1, 0, 0, 0).ToUnixDateTime().ToString() : dateRangeSearchRequestRestriction.EndValue.Value.ToUnixDateTime().ToString()) +
                                         ")";

                        return operandStr;
                    }

                case RequestRestrictionType.IPAddressSearch:
                    {
                        var ipAddressSearchRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionOperationIPAddressSearch;

                        if (ipAddressSearchRequestRestriction == null)
                            return String.Empty;

                        if (ipAddressSearchRequestRestriction.FieldName == String.Empty)
                            return String.Empty;

                        // An empty field name or a null IPAddress1 renders nothing.
                        if (ipAddressSearchRequestRestriction.IPAddress1 == null)
                            return String.Empty;

                        // A date bound without DateFieldName cannot be written, so the whole
                        // restriction renders empty rather than quietly dropping the date filter.
                        if (ipAddressSearchRequestRestriction.DateFieldName == null)
                            if (ipAddressSearchRequestRestriction.StartDate != null || ipAddressSearchRequestRestriction.EndDate != null)
                                return String.Empty;

                        // ParseIPAddress returns one int per address part, and a part equal to -1
                        // is left out of the query.
                        var partsOfAddress = IPAddressFunctions.ParseIPAddress(ipAddressSearchRequestRestriction.IPAddress1);

                        // The date bounds are converted with ToIDate up front, with defaults of 0
                        // and the converted constant, but they are only used when a date bound is
                        // set.
                        var startValue = 0;
                        if (ipAddressSearchRequestRestriction.StartDate != null)
                            startValue = ipAddressSearchRequestRestriction.StartDate.Value.ToIDate();

                        var endValue = new DateTime(2035, 1, 1, 0, 0, 0).ToIDate();
                        if (ipAddressSearchRequestRestriction.EndDate != null)
                            endValue = ipAddressSearchRequestRestriction.EndDate.Value.ToIDate();

                        var operandStr = String.Empty;
                        // Each kept part i becomes a clause on the indexed field FieldName + i,
                        // joined by AND: field ip with parts [10, -1, 5] gives (ip0 contains (10))
                        // AND (ip2 contains (5)).
                        for (int i = 0; i < partsOfAddress.Length; i++)
                        {
                            if(partsOfAddress[i] != -1)
                            {
                                if (operandStr != String.Empty)
                                    operandStr += " AND ";

                                operandStr = operandStr + "(" + ipAddressSearchRequestRestriction.FieldName + i + " contains (" + partsOfAddress[i] + "))";
                            }
                        }

                        // The date clause is prepended only when at least one address clause
                        // exists. If every part is -1, the result is empty and the date bounds are
                        // dropped with it.
                        if (ipAddressSearchRequestRestriction.StartDate != null || ipAddressSearchRequestRestriction.EndDate != null)
                        {
                            if (operandStr != String.Empty)
                                operandStr = "(" + ipAddressSearchRequestRestriction.DateFieldName + " contains (" + startValue + "~~" + endValue + ")) AND (" + operandStr + ")";
                        }

                        return operandStr;
                    }
                        
                case RequestRestrictionType.IPAddressRangeSearch:
                    {
                        var ipAddressRangeSearchRequestRestriction = requestRestrictionsSubTree as IRequestRestrictionOperationIPAddressRangeSearch;

                        if (ipAddressRangeSearchRequestRestriction == null)
                            return String.Empty;

                        if (ipAddressRangeSearchRequestRestriction.FieldName == String.Empty)
                            return String.Empty;

                        // Both addresses are required, even though a given part may be set in only
                        // one of them.
                        if (ipAddressRangeSearchRequestRestriction.IPAddress1 == null || ipAddressRangeSearchRequestRestriction.IPAddress2 == null)
                            return String.Empty;

                        var partsOfAddress1 = IPAddressFunctions.ParseIPAddress(ipAddressRangeSearchRequestRestriction.IPAddress1);
                        var partsOfAddress2 = IPAddressFunctions.ParseIPAddress(ipAddressRangeSearchRequestRestriction.IPAddress2);

                        var operandStr = String.Empty;
                        // The loop runs over the parts of the first address and indexes the second
                        // at the same positions, so the second parse must yield at least as many
                        // parts.
                        for (int i = 0; i < partsOfAddress1.Length; i++)
                        {
                            var value1 = partsOfAddress1[i];
                            var value2 = partsOfAddress2[i];

                            // A part that is -1 in both addresses is skipped; the clauses are
                            // joined by a lowercase and.
                            if (value1 != -1 || value2 != -1)
                            {
                                if (operandStr != String.Empty)
                                    operandStr += " and ";
                                
                                // Both parts set gives a range and one part set gives that single
                                // value: [10, 0] and [10, 255] under field f give (f0 contains
                                // (10~~10)) and (f1 contains (0~~255)).
                                if (value1 != -1 && value2 != -1)
                                {
                                    operandStr = operandStr + "(" + ipAddressRangeSearchRequestRestriction.FieldName + i + " contains (" + value1 + "~~" + value2 + "))";
                                }
                                else if (value1 != -1)
                                {
                                    operandStr = operandStr + "(" + ipAddressRangeSearchRequestRestriction.FieldName + i + " contains (" + value1 + "))" ;
                                }
                                else
                                {
                                    operandStr = operandStr + "(" + ipAddressRangeSearchRequestRestriction.FieldName + i + " contains (" + value2 + "))";
                                }
                            }
                        }

                        return operandStr;
                    }

                // Any other Type renders as empty, which an And or Or parent drops.
                default:
                    return "";
            }
        }
    }
}
