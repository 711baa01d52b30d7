/*
 * Groups child operations and joins their outputs with one logical operator: the text requests
 * with " and " or " or ", and the restrictions through CombineRestrictions. Because a block is
 * itself an OperationBase, blocks can nest, and GetSearchRequest and GetErrorsList recurse through
 * the whole tree in child order.
 */
using System.Collections.Generic;
using System.Windows;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [System.Serializable]
    public class OperationBlock : OperationBase
    {
        private BlockModificator _modificator;
        /// <summary>
        /// Readonly, so the list object stays the same; callers add and remove children through
        /// Operations.
        /// </summary>
        private readonly List<OperationBase> _operations = new List<OperationBase>();

        public OperationBlock() { }

        public List<OperationBase> Operations { get { return _operations; } }

        public BlockModificator Modificator
        {
            get { return _modificator; }
            set { _modificator = value; }
        }

        /// <summary>
        /// Builds the entire request and its restriction string on every read, so the cost grows
        /// with the size of the tree.
        /// </summary>
        public bool IsEmptySearchRequest
        {
            get
            {
                string request;
                IRequestRestriction requestRestriction;
                GetSearchRequest(out request, out requestRestriction);

                var requestRestrictionsProcessor = new RequestRestrictionsProcessor() { RequestRestrictionsTree = requestRestriction };                                
                string requestRestrictionString = requestRestrictionsProcessor.BuildRequestRestrictionString();
                // A block with search text alone is not empty.
                return string.IsNullOrEmpty(request) && string.IsNullOrEmpty(requestRestrictionString);
            }
        }

        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
        {
            string separator;
            RequestRestrictionType requestRestrictionType;
            // Any value other than And selects OR.
            if (_modificator == BlockModificator.And)
            {
                separator = " and ";
                requestRestrictionType = RequestRestrictionType.And;
            }
            else
            {
                separator = " or ";
                requestRestrictionType = RequestRestrictionType.Or;
            }


            var requestList = new List<string>();
            var restrictionsList = new List<IRequestRestriction>();

            foreach (OperationBase operation in Operations)
            {
                string localRequest;
                IRequestRestriction localRestrictions;
                operation.GetSearchRequest(out localRequest, out localRestrictions);

                // Children with no text or no restriction are left out, so they add neither an
                // empty term nor a null to the combination.
                if (!string.IsNullOrEmpty(localRequest))
                    requestList.Add(localRequest);

                if (localRestrictions != null)
                    restrictionsList.Add(localRestrictions);
            }
            
            // Parentheses are added only when two or more terms are joined. For example, "a" and
            // "b" under And give "(a) and (b)", a lone "a" stays bare, and no terms give an empty
            // string.
            if (requestList.Count > 1)
            {
                for (int i = 0; i < requestList.Count; i++)
                {
                    requestList[i] = "(" + requestList[i] + ")";
                }
            }

            request = string.Join(separator, requestList.ToArray());
            
            requestRestriction = RequestRestrictionsProcessor.CombineRestrictions(restrictionsList.ToArray(), requestRestrictionType);
        }

        public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList()
        {
            var result = new List<KeyValuePair<FrameworkElement, string>>();

            foreach (OperationBase operationBase in Operations)
            {
               List<KeyValuePair<FrameworkElement, string>> errors = operationBase.GetErrorsList();
               result.AddRange(errors);
            }
            return result;
        }
    }
}
