using System;
using System.Collections.Generic;
using NorleZo.SecureTower.SearchServerAPI;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    public class RequestRestrictionsProcessorTests
    {
        /// <summary>
        /// Builds the restriction string for a tree holding just this restriction.
        /// </summary>
        private static string Build(IRequestRestriction restriction)
        {
            return new RequestRestrictionsProcessor { RequestRestrictionsTree = restriction }.BuildRequestRestrictionString();
        }

        [Fact]
        public void AnIPAddressIsSearchedPartByPartWithinItsLeaseDates()
        {
            IRequestRestrictionOperationIPAddressSearch address = RequestRestrictionsProcessor.Create_IPAddressSearch_RequestRestriction();
            address.FieldName = "local_ip";
            // -1 marks an unknown part and gives no clause. Parts are numbered from the last one,
            // so 5 goes to local_ip0 and 192 goes to local_ip3.
            address.IPAddress1 = "192.168.-1.5";
            address.DateFieldName = "lease_date";
            // With no end date set, the date range runs to 20350101.
            address.StartDate = new DateTime(2026, 12, 1);

            Assert.Equal("(lease_date contains (20261201~~20350101)) AND ((local_ip0 contains (5)) AND (local_ip2 contains (168)) AND (local_ip3 contains (192)))",
                Build(address));
        }

        [Fact]
        public void AnIPAddressRangeGivesARangeForEveryKnownPart()
        {
            IRequestRestrictionOperationIPAddressRangeSearch range = RequestRestrictionsProcessor.Create_IPAddressRangeSearch_RequestRestriction();
            range.FieldName = "remote_ip";
            range.IPAddress1 = "10.0.0.1";
            // Each part becomes a range from the first address to the second. The unknown last
            // part of the second address leaves only the first address's value, 1.
            range.IPAddress2 = "10.0.255.-1";

            Assert.Equal("(remote_ip0 contains (1)) and (remote_ip1 contains (0~~255)) and (remote_ip2 contains (0~~0)) and (remote_ip3 contains (10~~10))",
                Build(range));
        }

        [Fact]
        public void DatesGoOutAsUnixTimes()
        {
            IRequestRestrictionOperationDateRangeSearch period = RequestRestrictionsProcessor.Create_DateTimeRangeSearch_RequestRestriction();
            period.FieldName = SearchServerAPIClass.InterceptDateUnix;
            // No start gives 0. The end is written as seconds since 1970 UTC, so 1 Dec 2026
            // becomes 1796083200.
            period.EndValue = new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc);

            Assert.Equal("intercept_date_unix contains (0~~1796083200)", Build(period));
        }

        [Fact]
        public void ATimeRangeOverMidnightIsSplitInTwo()
        {
            IRequestRestrictionOperationTimeRangeSearch night = RequestRestrictionsProcessor.Create_TimeRangeSearch_RequestRestriction();
            night.FieldName = "intercept_time";
            night.StartValue = new TimeSpan(22, 0, 0);
            night.EndValue = new TimeSpan(2, 0, 0);

            // Times are written as hhmmss without leading zeros. A range that crosses midnight
            // becomes two ranges: from 220000 to the end bound, OR from 0 to 20000.
            Assert.Equal("(intercept_time contains (220000~~2400000)) OR (intercept_time contains (0~~20000))", Build(night));
        }

        [Fact]
        public void NotWrapsItsOperandAndAnEmptyOperandIsDropped()
        {
            IRequestRestrictionOperationTextSearch subject = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
            subject.FieldName = "subject";
            subject.Strings = new List<string> { "salary", "bonus" };
            IRequestRestrictionOperationTextSearch empty = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
            empty.FieldName = "to";
            empty.Strings = new List<string>();

            // The empty text search produces no clause, so the AND keeps only the NOT.
            IRequestRestriction restriction = RequestRestrictionsProcessor.CombineRestrictionByAND(
                RequestRestrictionsProcessor.MakeRestrictionByNOT(subject), empty);

            Assert.Equal("(NOT (subject contains (\"salary\" OR \"bonus\")))", Build(restriction));
        }
    }
}
