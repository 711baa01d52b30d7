using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// A search for words in the chosen areas, optionally within a period of interception dates;
    /// further conditions can be set on Processor.
    /// </summary>
    public class AdvancedSearchRequestGenerator : SearchRequestGenerator
    {
        public AdvancedSearchRequestGenerator(SearchIndexes indexes) : base(indexes)
        {
        }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        public override string RestrictionsString
        {
            get
            {
                return new RequestRestrictionsProcessor { RequestRestrictionsTree = BuildRestrictions() }.BuildRequestRestrictionString();
            }
        }

        /// <summary>
        /// The conditions set on Processor and the period, all of which a document must meet.
        /// </summary>
        protected virtual IRequestRestriction BuildRestrictions()
        {
            if (FromDate == null && ToDate == null)
                return Processor.RequestRestrictionsTree;

            IRequestRestrictionOperationDateRangeSearch period = RequestRestrictionsProcessor.Create_DateTimeRangeSearch_RequestRestriction();
            period.FieldName = SearchServerAPIClass.InterceptDateUnix;
            period.StartValue = FromDate;
            period.EndValue = ToDate;
            return RequestRestrictionsProcessor.CombineRestrictionByAND(Processor.RequestRestrictionsTree, period);
        }
    }
}
