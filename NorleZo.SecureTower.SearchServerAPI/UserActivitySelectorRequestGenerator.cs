using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// The documents of one hour of a user's activity report. Hour is the hour of the day shown
    /// to the user, HourGMT the same hour in GMT, which the server stores; -1 means the whole day.
    /// </summary>
    public class UserActivitySelectorRequestGenerator : AdvancedSearchRequestGenerator
    {
        public UserActivitySelectorRequestGenerator(SearchIndexes indexes) : base(indexes)
        {
            Hour = -1;
            HourGMT = -1;
        }

        public int Hour { get; set; }

        public int HourGMT { get; set; }

        protected override IRequestRestriction BuildRestrictions()
        {
            if (HourGMT == -1)
                return base.BuildRestrictions();

            IRequestRestrictionOperationTimeRangeSearch hour = RequestRestrictionsProcessor.Create_TimeRangeSearch_RequestRestriction();
            hour.FieldName = "intercept_time";
            hour.StartValue = new TimeSpan(HourGMT, 0, 0);
            hour.EndValue = new TimeSpan(HourGMT, 59, 59);
            return RequestRestrictionsProcessor.CombineRestrictionByAND(base.BuildRestrictions(), hour);
        }
    }
}
