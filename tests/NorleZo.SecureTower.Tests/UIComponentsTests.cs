using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.UIComponents;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    public class UIComponentsTests
    {
        // SettingsXMLStorageClass names WPF's Window and does not load under Mono, so its nodes are
        // reached here over the same document that it keeps.
        private static ISettingsNode LoadSettings(string fileName)
        {
            var document = new XmlDocument();
            document.Load(fileName);
            return new SettingsXMLNode(document.DocumentElement);
        }

        [Fact]
        public void SettingsNodesAreReadBackFromTheSavedFile()
        {
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            var document = new XmlDocument();
            document.LoadXml("<ApplicationSettings></ApplicationSettings>");
            ISettingsNode preferences = new SettingsXMLNode(document.DocumentElement);
            // Indexing a name that is not in the document yet still gives a node to write to.
            preferences["UILanguage"].SetAttribute("Language", "German");
            preferences["RecentDocuments"].SetStringCollection("RecentDocuments", "RecentDocument", new List<string> { "first", "second" });
            document.Save(fileName);

            ISettingsNode reloaded = LoadSettings(fileName);
            var documents = new List<string>();
            reloaded["RecentDocuments"].GetStringCollection("RecentDocuments", "RecentDocument", documents);

            Assert.Equal("German", reloaded["UILanguage"].GetStringAttribute("Language"));
            // A missing attribute reads as an empty string here but as null from GetAttribute.
            Assert.Equal(string.Empty, reloaded["UILanguage"].GetStringAttribute("Image"));
            Assert.Null(reloaded["UILanguage"].GetAttribute("Image"));
            Assert.Equal(new[] { "first", "second" }, documents);

            // Setting the collection replaces the stored list, not adds to it.
            reloaded["RecentDocuments"].SetStringCollection("RecentDocuments", "RecentDocument", new List<string> { "third" });
            // Reading fills the list with the stored items only, dropping "first" and "second"
            // already in it.
            reloaded["RecentDocuments"].GetStringCollection("RecentDocuments", "RecentDocument", documents);
            Assert.Equal(new[] { "third" }, documents);
        }
    }
}
