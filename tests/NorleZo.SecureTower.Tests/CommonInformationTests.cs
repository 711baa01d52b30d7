using System;
using System.IO;
using NorleZo.SecureTower.CommonInformation;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    public class CommonInformationTests
    {
        [Fact]
        public void MainLogWritesTheMessageAndItsCallerToTheLogFile()
        {
            // A new log file for each run, so the text read back holds only this test's line.
            Log.LogPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");

            Log.MainLog.InfoFormat("Search server {0} connected", "localhost");

            string written = File.ReadAllText(Log.LogPath);
            // The caller appears in brackets as the full type name and method name, between the
            // level and the message.
            Assert.Contains("INFO  [NorleZo.SecureTower.Tests.CommonInformationTests.MainLogWritesTheMessageAndItsCallerToTheLogFile] Search server localhost connected", written);
        }

        [Fact]
        public void DocumentUrlLinkDropsTheDocumentScheme()
        {
            Assert.Equal("fgst://server|index1|42", Utilities.CreateDocumentUrlLink("server", "index1", "ds://42"));
            Assert.Equal("fgst://server|index1|42", Utilities.CreateDocumentUrlLink("server", "index1", "42"));
        }

        [Fact]
        public void BuildDateTimeIsReadFromTheAssembly()
        {
            // Day, month and four-digit year, then hours and minutes, with a trailing space.
            Assert.Matches(@"^\d\d\.\d\d\.\d{4} \d\d:\d\d $", BuildDateTime.StringDateTime);
        }
    }
}
