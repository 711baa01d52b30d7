using System;
using System.Collections.Generic;
using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// Holds the query, the restrictions and the result count for a search request. It also builds
    /// the null-separated list of indexes to search, chosen by the enabled source kinds.
    /// </summary>
    public abstract class SearchRequestGenerator
    {
        private const string mailPluginID = "8B0C4BC6-66CD-4d6d-A2F4-09B00E22E837";
        private const string outlookPluginID = "2525C4F2-BC1E-4bba-A08F-E358FA3AADEB";
        private const string thunderBirdPluginID = "98F2C35D-5714-4587-A5FA-CF141E1E70D4";
        private const string msnPluginID = "BD327130-8CC4-4959-955B-C1DC7239B8E5";
        private const string skypePluginID = "F627CFCF-02EB-4993-AD6B-0B5FEFD300B9";
        private const string qipPluginID = "33078AEF-0595-4e2d-ADDF-826E4AFAEA3F";
        private const string webPluginID = "C7805B85-458B-40e1-9168-8C2C7DB2F913";
        private const string filesPluginID = "B4AD4606-B27A-4e42-9237-6DC935CABF22";

        protected SearchRequestGenerator(SearchIndexes indexes) : this()
        {
            AvailableIndexes = indexes;
        }

        protected SearchRequestGenerator()
        {
            // The default is 100 results.
            ResultCount = 100;
            Processor = new RequestRestrictionsProcessor();
        }

        public virtual string QueryString { get; set; }

        public RequestRestrictionsProcessor Processor { get; private set; }

        public bool SearchWithinResults { get; set; }

        public virtual string RestrictionsString
        {
            get
            {
                return Processor.BuildRequestRestrictionString();
            }
        }

        public SearchIndexes AvailableIndexes { get; set; }

        public List<int> SearchInIndexesFilter { get; set; }

        public int ResultCount { get; set; }

        public bool SearchInWeb { get; set; }

        public bool SearchInMail { get; set; }

        public bool SearchInMessengers { get; set; }

        public bool SearchInFiles { get; set; }

        public string SearchIndexes
        {
            get
            {
                var totalIndexesString = string.Empty;

                // AvailableIndexes must be set before this is read, because the parameterless
                // constructor leaves it null.
                for (int i = 0; i < AvailableIndexes.Count; ++i)
                {
                    // A null filter means every index is considered. Otherwise only the positions
                    // it lists are used, and numbers outside the range are ignored.
                    if (SearchInIndexesFilter != null && !SearchInIndexesFilter.Contains(i))
                    {
                        continue;
                    }

                    var index = AvailableIndexes[i];

                    for (int j = 0; j < index.DocumentSources.Count; ++j)
                    {
                        var source = index.DocumentSources[j];

                        // A source matches when its plugin ID is in the set for any enabled kind,
                        // compared case-insensitively. The file set also includes the web and
                        // messenger plugins, so SearchInFiles alone can select those indexes too.
                        if (SearchInMail
                            && (string.Compare(source.PluginID, mailPluginID, true) == 0 ||
                                string.Compare(source.PluginID, outlookPluginID, true) == 0 ||
                                string.Compare(source.PluginID, thunderBirdPluginID, true) == 0)
                            || SearchInMessengers
                            && (string.Compare(source.PluginID, msnPluginID, true) == 0 ||
                                string.Compare(source.PluginID, skypePluginID, true) == 0 ||
                                string.Compare(source.PluginID, qipPluginID, true) == 0)
                            || SearchInWeb && (string.Compare(source.PluginID, webPluginID, true) == 0)
                            || SearchInFiles
                            && (string.Compare(source.PluginID, filesPluginID, true) == 0 ||
                                string.Compare(source.PluginID, webPluginID, true) == 0 ||
                                string.Compare(source.PluginID, msnPluginID, true) == 0 ||
                                string.Compare(source.PluginID, skypePluginID, true) == 0 ||
                                string.Compare(source.PluginID, qipPluginID, true) == 0))
                        {
                            // Appends the index ID followed by a null separator, then breaks so
                            // each index is listed at most once, even when several of its sources
                            // match.
                            totalIndexesString = totalIndexesString + index.ID + "\0";
                            break;
                        }
                    }
                }

                // A second null ends the list, so two indexes give "A\0B\0\0". When nothing
                // matches, the result is just "\0".
                totalIndexesString += '\0';

                return totalIndexesString;
            }
        }
    }
}
