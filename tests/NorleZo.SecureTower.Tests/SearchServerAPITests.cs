using System;
using System.IO;
using System.Linq;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.SecurityCenterServerAPI;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    /// <summary>
    /// Runs the search server API on the stand-in of its native library over an index that the
    /// test writes: a mail on 1 December with an attachment, an older mail, and a chat.
    /// </summary>
    public class SearchServerAPITests : IDisposable
    {
        /// <summary>
        /// The index file lists this ID as its source, and Indexes reports it back unchanged.
        /// </summary>
        private const string MailPluginID = "8B0C4BC6-66CD-4d6d-A2F4-09B00E22E837";
        private readonly SearchDataFolder _data = new SearchDataFolder();
        private readonly SearchServerAPIClass _searchServer = new SearchServerAPIClass();

        public SearchServerAPITests()
        {
            // A source line is the protocol and the plugin ID joined by '|'.
            _data.WriteFile("mail/index.txt", "name=Mail\nsource=pop3|" + MailPluginID + "\n");
            // Only mail1 has both words and a date in the searched range. mail2 is dated November,
            // and chat1 lacks "quarterly".
            _data.WriteDocument("mail/mail1", "subject=Quarterly figures\nintercept_date=20261201\nintercept_time=100000",
                "letter.eml", "message/rfc822", "letter.txt", "Here is the quarterly report that you asked for last week");
            // A subfolder of mail1 becomes its child. It has no intercept date and no extracted
            // text.
            _data.WriteDocument("mail/mail1/att1", "original_name=report.xls", "report.xls", "application/vnd.ms-excel", null, "quarterly report sheet");
            _data.WriteDocument("mail/mail2", "subject=Old figures\nintercept_date=20261101\nintercept_time=100000",
                "old.eml", "message/rfc822", null, "the quarterly report of October");
            _data.WriteDocument("mail/chat1", "subject=Chat\nintercept_date=20261202\nintercept_time=100000",
                "chat.txt", "text/plain", null, "the report is late");
            _searchServer.Connect("localhost", ProjectCommonInformation.SearchServerDefaultPort);
        }

        public void Dispose()
        {
            // Disconnect before the folder is deleted.
            _searchServer.Disconnect();
            _data.Dispose();
        }

        [Fact]
        public void ConnectListsTheIndexesWithTheirDocumentSources()
        {
            Assert.True(_searchServer.IsConnected);
            SearchIndex index = Assert.Single(_searchServer.Indexes);
            Assert.Equal("mail", index.ID);
            Assert.Equal(MailPluginID, Assert.Single(index.DocumentSources).PluginID);
        }

        [Fact]
        public void SearchWithWordsAndDatesFindsJustTheMatchingDocuments()
        {
            var searchRequest = new AdvancedSearchRequestGenerator(_searchServer.Indexes)
            {
                SearchInMail = true,
                QueryString = "quarterly report",
                FromDate = new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc),
                ToDate = new DateTime(2026, 12, 10, 0, 0, 0, DateTimeKind.Utc)
            };

            using (SearchSession searchSession = _searchServer.ExecuteSearch(searchRequest))
            {
                Assert.True(searchSession.SearchSuccessful);
                SearchDocument found = Assert.Single(searchSession.GetDocuments());
                Assert.Equal("ds://mail1", found.ID);
                Assert.Equal("Quarterly figures", found.FieldValue("subject"));
                // An intercept_time of 100000 is read as 10:00 on the intercept date.
                Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc), found.InterceptDate.ToUniversalTime());
                // Words that hit are wrapped in the highlight markers inside the synopsis.
                Assert.Contains(ProjectCommonInformation.SynopsisHighlightBegin + "quarterly" + ProjectCommonInformation.SynopsisHighlightEnd, found.Synopsis);
                // The content files are reached only after Open.
                Assert.True(found.Open());
                Assert.True(found.IsHasExtractedContent);
                Assert.Equal("Here is the quarterly report that you asked for last week", File.ReadAllText(found.FileName(WithContentTypes.Extracted)));
                Assert.Equal("message/rfc822", found.MimeType(WithContentTypes.Original));
            }
        }

        [Fact]
        public void DocumentOpenedByIDHasItsChildrenAndItsParent()
        {
            using (SearchDocument mail = _searchServer.GetDocumentByID("mail", "ds://mail1"))
            {
                Assert.False(mail.IsParentExist);
                Assert.Equal(1, mail.Children.Count);
                ISearchDocumentChild child = mail.Children.Child(0);
                Assert.Equal("report.xls", child.Name);

                using (ISearchDocument attachment = child.Document)
                {
                    Assert.Equal("ds://mail1/att1", attachment.ID);
                    Assert.True(attachment.IsParentExist);
                    Assert.Equal("ds://mail1", attachment.Parent.ID);
                    Assert.Equal("Quarterly figures", attachment.Parent.FieldValue("subject"));
                }
            }
        }

        [Fact]
        public void AnUnknownDocumentIDGivesNull()
        {
            // An unknown ID gives null rather than an exception.
            Assert.Null(_searchServer.GetDocumentByID("mail", "ds://nothing"));
        }

        [Fact]
        public void DocumentsOfAlertsAreFoundAgainByTheirSerializedData()
        {
            var searchRequest = new AdvancedSearchRequestGenerator(_searchServer.Indexes) { SearchInMail = true, QueryString = "late" };
            byte[] serializedData;
            using (SearchSession searchSession = _searchServer.ExecuteSearch(searchRequest))
            {
                // The data is taken while the search session is still open. It is replayed later
                // into a separate session over the same index.
                serializedData = searchSession.GetDocuments().Single().GetSerializedData();
            }

            using (SearchSession alertsSession = _searchServer.CreateSearchSession(new[] { "mail" }.ToList()))
            {
                alertsSession.AddDocumentToSearchSession(serializedData);
                Assert.Equal("ds://chat1", alertsSession.GetDocuments().Single().ID);
            }
        }

        [Fact]
        public void TheViewerFormatComesFromTheMimeTypeElseFromTheName()
        {
            // Written after Connect and still found by ID. The name has no extension, so "html"
            // can only come from the MIME type.
            _data.WriteDocument("mail/page1", "subject=Page", "page", MimeTypes.HtmlText, null, "<html></html>");
            using (SearchDocument mail = _searchServer.GetDocumentByID("mail", "ds://mail1"))
            using (SearchDocument page = _searchServer.GetDocumentByID("mail", "ds://page1"))
            using (SearchDocument sheet = _searchServer.GetDocumentByID("mail", "ds://mail1/att1"))
            {
                Assert.True(mail.Open() && page.Open() && sheet.Open());
                Assert.Equal(InternalViewerFormats.MailMessage, SearchDocumentHelper.RecognizeDocumentFormat(mail));
                Assert.Equal("html", SearchDocumentHelper.RecognizeDocumentFormat(page));
                Assert.Equal("xls", SearchDocumentHelper.RecognizeDocumentFormat(sheet));
            }
        }

        [Fact]
        public void TextPatternsOfTheSecurityRulesMatchDigitsPhrasesAndRegularExpressions()
        {
            _data.WriteDocument("mail/card", "subject=Order", "card.txt", "text/plain", null, "pay with 4111 1111 1111 1111 please");
            _data.WriteDocument("mail/zip", "subject=Address", "zip.txt", "text/plain", null, "post code 123456, write to anna@example.com");
            // 7000 copies of "text" joined by spaces come to 34,999 characters. The address
            // therefore sits far into the text.
            _data.WriteDocument("mail/long", "subject=Long", "long.txt", "text/plain", null,
                string.Join(" ", Enumerable.Repeat("text", 7000)) + "\nReply to petr@example.ru");

            // In these patterns '=' stands for one digit, quoted text is a phrase, and "##" starts
            // a regular expression. Each pattern matches only where the digits run in exactly its
            // groups.
            Assert.Equal(new[] { "ds://card" }, FindByText("(\"==== ==== ==== ====\") or (\"================\")"));
            // Six digits in a row appear only in the post code. The card number comes in groups of
            // four.
            Assert.Equal(new[] { "ds://zip" }, FindByText("======"));
            Assert.Equal(new[] { "ds://long", "ds://zip" }, FindByText("\"##[^@]+@[^@]+\""));
            // "report that" matches mail1 but not mail2, whose text reads "report of". A phrase
            // has to match word for word.
            Assert.Equal(new[] { "ds://card", "ds://mail1" }, FindByText("\"pay\" or \"report that\""));
            Assert.Empty(FindByText("\"=== == ====\""));
        }

        private string[] FindByText(string pattern)
        {
            IRequestRestrictionOperationDocumentTextSearch text = RequestRestrictionsProcessor.Create_DocumentTextSearch_RequestRestriction();
            text.Text = pattern;
            var searchRequest = new SecurityCenterSearchRequestGenerator { AvailableIndexes = _searchServer.Indexes, SearchInMail = true };
            searchRequest.SetRestrictionsString(new RequestRestrictionsProcessor { RequestRestrictionsTree = text }.BuildRequestRestrictionString());
            using (SearchSession searchSession = _searchServer.ExecuteSearch(searchRequest))
                return searchSession.GetDocuments().Select(document => document.ID).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void ConnectingToAnotherMachineThrows()
        {
            var searchServer = new SearchServerAPIClass();
            // Only localhost is served here. Another host throws ApplicationException and leaves
            // the client disconnected.
            Assert.Throws<ApplicationException>(() => searchServer.Connect("search-server.example", ProjectCommonInformation.SearchServerDefaultPort));
            Assert.False(searchServer.IsConnected);
        }
    }

    /// <summary>
    /// A data folder of the search server's stand-in, named by its setting while the test runs.
    /// </summary>
    public class SearchDataFolder : IDisposable
    {
        /// <summary>
        /// A new folder for each instance keeps tests from reading each other's documents.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public SearchDataFolder()
        {
            // The variable is process-wide, so the search server reads the folder of the most
            // recently created SearchDataFolder.
            Environment.SetEnvironmentVariable("SECURETOWER_SEARCH_DATA", _folder);
        }

        public void WriteFile(string path, string text)
        {
            string fileName = Path.Combine(_folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            File.WriteAllText(fileName, text);
        }

        /// <summary>
        /// document.txt lists stored fields, then content lines of file|MIME type|charset. When
        /// extracted is null, only the original file is written. Otherwise both files hold the same
        /// text.
        /// </summary>
        public void WriteDocument(string folder, string storedFields, string original, string mimeType, string extracted, string text)
        {
            WriteFile(folder + "/" + original, text);
            string content = "original=" + original + "|" + mimeType + "|utf-8\n";
            if (extracted != null)
            {
                WriteFile(folder + "/" + extracted, text);
                content += "extracted=" + extracted + "|text/plain|utf-8\n";
            }
            WriteFile(folder + "/document.txt", "[stored]\n" + storedFields + "\n[content]\n" + content);
        }

        public void Dispose()
        {
            // Recursive, since documents sit in nested folders.
            Directory.Delete(_folder, true);
        }
    }
}
