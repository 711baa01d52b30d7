/*
 * Builds the parts of a search request: the query text, a restriction string taken from a
 * RequestRestrictionsProcessor, and a list of index IDs to search. The index list comes from
 * AvailableIndexes, narrowed by an optional position filter and by the mail, messenger, web and
 * file switches matched against each document source's plugin ID. Subclasses can override the
 * query and restriction properties.
 */
using System;
using System.Collections.Generic;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public abstract class SearchRequestGenerator
    {
        /// <summary>
        /// Chains to the parameterless constructor first, so the default result count and processor
        /// are set before the indexes are stored.
        /// </summary>
        protected SearchRequestGenerator(SearchIndexes indexes) : this()
        {
            AvailableIndexes = indexes;
        }

        protected SearchRequestGenerator()
        {
            // Default cap on returned results unless a caller sets ResultCount.
            ResultCount = 100;
            Processor = new RequestRestrictionsProcessor();
        }

        public virtual string QueryString { get; set; }

        public RequestRestrictionsProcessor Processor { get; private set; }

        public bool SearchWithinResults { get; set; }

        /// <summary>
        /// Rebuilt from Processor on every read, so restrictions added to the processor show up at
        /// the next read.
        /// </summary>
        public virtual string RestrictionsString
        {
            get
            {
                return Processor.BuildRequestRestrictionString();
            }
        }

        public SearchIndexes AvailableIndexes { get; set; }

        /// <summary>
        /// Holds positions in AvailableIndexes, not index IDs; null means every index is
        /// considered.
        /// </summary>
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
                // AvailableIndexes must be set first, because the parameterless constructor leaves
                // it null and the loop reads its Count.
                var totalIndexesString = string.Empty;

                for (int i = 0; i < AvailableIndexes.Count; ++i)
                {
                    // With three indexes and a filter of [0, 2], the index at position 1 is
                    // skipped.
                    if (SearchInIndexesFilter != null && !SearchInIndexesFilter.Contains(i))
                    {
                        continue;
                    }

                    var index = AvailableIndexes[i];

                    for (int j = 0; j < index.DocumentSources.Count; ++j)
                    {
                        var source = index.DocumentSources[j];

                        // Plugin IDs are compared ignoring case. An HTTP source qualifies under
                        // either SearchInWeb or SearchInFiles, and OSCAR, MSN or Skype sources
                        // qualify under either SearchInMessengers or SearchInFiles.
                        if (SearchInMail
                            && (string.Compare(source.PluginID, AvailableProtocols.POP3Protocol, true) == 0 ||
                                string.Compare(source.PluginID, AvailableProtocols.SMTPProtocol, true) == 0 ||
                                string.Compare(source.PluginID, AvailableProtocols.IMAPProtocol, true) == 0)
                            || SearchInMessengers
                            && (string.Compare(source.PluginID, AvailableProtocols.OSCARProtocol, true) == 0 ||
                                string.Compare(source.PluginID, AvailableProtocols.MSNProtocol, true) == 0 ||
                                string.Compare(source.PluginID, AvailableProtocols.SkypeProtocol, true) == 0)
                            || SearchInWeb && (string.Compare(source.PluginID, AvailableProtocols.HTTPProtocol, true) == 0)
                            || SearchInFiles
                            && (string.Compare(source.PluginID, AvailableProtocols.FTPProtocol, true) == 0 ||
                                string.Compare(source.PluginID, AvailableProtocols.HTTPProtocol, true) == 0 ||
                                string.Compare(source.PluginID, AvailableProtocols.OSCARProtocol, true) == 0 ||
                                string.Compare(source.PluginID, AvailableProtocols.MSNProtocol, true) == 0 ||
                                string.Compare(source.PluginID, AvailableProtocols.SkypeProtocol, true) == 0))
                        {
                            totalIndexesString = totalIndexesString + index.ID + "\0";
                            // Stops at the first matching source, so each index ID is added at
                            // most once.
                            break;
                        }
                    }
                }

                // Adds a final terminator: indexes "A" and "B" give "A\0B\0\0", and no match gives
                // "\0".
                totalIndexesString += '\0';

                return totalIndexesString;
            }
        }
    }
}
