using System.Linq;
using NorleZo.SecureTower.SearchClient;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    public class SearchClientTests
    {
        [Fact]
        public void ARecentDocumentIsKeptAsTextAndReadBack()
        {
            var document = new RecentDocument { Title = "Quarterly figures", DocumentID = "fgst://localhost|mail|mail1", Image = new byte[] { 1, 2, 3 } };

            // ToString gives the text form that FromBase64 reads back.
            RecentDocument readBack = RecentDocument.FromBase64(document.ToString());

            Assert.Equal(document.Title, readBack.Title);
            Assert.Equal(document.DocumentID, readBack.DocumentID);
            Assert.Equal(document.Image, readBack.Image);
            // Fields never set come back null, and an empty title stays empty.
            RecentDocument empty = RecentDocument.FromBase64(new RecentDocument { Title = string.Empty }.ToString());
            Assert.Equal(string.Empty, empty.Title);
            Assert.Null(empty.DocumentID);
            Assert.Null(empty.Image);
        }

        [Fact]
        public void TheQueryHistoryKeepsTheTenNewestQueriesOnceEach()
        {
            // Twelve queries leave the ten newest, 11 down to 2. Adding "query 5" again moves it
            // to the front without a second copy.
            for (int i = 0; i < 12; i++)
                SearchQueryCollection.Instance.AddQuery("query " + i);
            SearchQueryCollection.Instance.AddQuery("query 5");

            Assert.Equal(10, SearchQueryCollection.Instance.Count);
            Assert.Equal("query 5", SearchQueryCollection.Instance[0]);
            Assert.Equal(new[] { "query 11", "query 10", "query 9" }, SearchQueryCollection.Instance.Skip(1).Take(3));
            Assert.Single(SearchQueryCollection.Instance, query => query == "query 5");
        }
    }
}
