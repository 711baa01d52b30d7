/*
 * Holds application settings in one XmlDocument with an ApplicationSettings root, read from and
 * written to FileName. Top-level sections are created under the root on demand, and each is
 * wrapped as a SettingsXMLNode. Window geometry and state are stored under Windows/<window name>
 * and applied back to a window later. Save swallows errors. LoadFromFile and SaveToFile let errors
 * propagate and change FileName only after success.
 */
using System;
using System.Windows;
using System.Xml;
using NorleZo.SecureTower.InterfaceDeclarations;
using System.IO;

namespace NorleZo.SecureTower.UIComponents
{
    public class SettingsXMLStorageClass : ISettings
    {
        private readonly XmlDocument _settingsDocument;
        /// <summary>
        /// Chaining to this() creates the document before ReLoad uses it.
        /// </summary>
        public SettingsXMLStorageClass(string fileName) : this()
        {
            // A bare file name has no directory part, so nothing is created.
            string directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);
                
            FileName = fileName;
            ReLoad();
        }
        
        void CreateEmpty()
        {
            // LoadXml replaces the whole current content with an empty root.
            _settingsDocument.LoadXml("<ApplicationSettings></ApplicationSettings>");
        }

        public SettingsXMLStorageClass()
        {
            FileName = string.Empty;
            _settingsDocument = new XmlDocument();
            // With no resolver, external resources such as DTDs are not fetched while loading.
            _settingsDocument.XmlResolver = null;
            CreateEmpty();
        }

        public string FileName { get; set; }

    #region Implementation of ISettings

        public void ReLoad()
        {
            // A missing file resets to an empty root rather than failing.
            if (!File.Exists(FileName))
            {
                CreateEmpty();
                return;
            }
            
            // Malformed XML raises an exception from Load to the caller.
            _settingsDocument.Load(FileName);
        }

        public void Save()
        {
            try
            {
                // Any failure is silently ignored, so callers get no signal that nothing was
                // written.
                _settingsDocument.Save(FileName);
            }
            catch
            {
                // Error saving (probably not logged in with enough rights)
            }
        }

        public void LoadFromFile(string fileName)
        {
            _settingsDocument.Load(fileName);
            // FileName is set only after Load succeeds, so a failed load keeps the previous name.
            FileName = fileName;
        }

        public void SaveToFile(string fileName)
        {
            _settingsDocument.Save(fileName);
            FileName = fileName;
        }

        public ISettingsNode this[string xmlNodeName]
        {
            get
            {
                // Without a root element there is nowhere to add sections, so null is returned.
                if (_settingsDocument.DocumentElement == null)
                    return null;
                if (_settingsDocument.DocumentElement.SelectSingleNode(xmlNodeName) == null)
                    _settingsDocument.DocumentElement.AppendChild(_settingsDocument.CreateElement(xmlNodeName));
                return new SettingsXMLNode(_settingsDocument.DocumentElement.SelectSingleNode(xmlNodeName));
            }
        }

        public void SaveWindowState(Window window)
        {
            ISettingsNode settings = this["Windows"];
            // The window's Name becomes an element name and an XPath step, so it must be a valid
            // XML name.
            settings = settings[window.Name];
            // RestoreBounds holds the normal-state size and position even while maximized. The int
            // casts drop fractions, so 10.7 is stored as 10.
            settings.SetAttribute("Position-Left", (int) window.RestoreBounds.Left);
            settings.SetAttribute("Position-Top", (int) window.RestoreBounds.Top);
            settings.SetAttribute("Position-Width", (int) window.RestoreBounds.Width);
            settings.SetAttribute("Position-Height", (int) window.RestoreBounds.Height);

            // If we're minimized, restore instead
            var windowState = window.WindowState;
            if (windowState == WindowState.Minimized)
                windowState = WindowState.Normal;
            // The enum is stored as its number, such as 2 for Maximized. Minimized has been
            // replaced with Normal above.
            settings.SetAttribute("WindowState", (int) windowState);
        }

        public void RestoreWindowState(Window window)
        {
            ISettingsNode settings = this["Windows"];
            settings = settings[window.Name];

            // All four positions must exist, otherwise the window is left unchanged.
            if (settings.GetAttribute("Position-Left") == null ||
                settings.GetAttribute("Position-Top") == null ||
                settings.GetAttribute("Position-Width") == null ||
                settings.GetAttribute("Position-Height") == null)
                return;

            // A parse error stops the remaining assignments, but values already set stay applied.
            try
            {
                window.Left = int.Parse((string) settings.GetAttribute("Position-Left"));
                window.Top = int.Parse((string)settings.GetAttribute("Position-Top"));
                window.Width = int.Parse((string)settings.GetAttribute("Position-Width"));
                window.Height = int.Parse((string)settings.GetAttribute("Position-Height"));
                // The state is optional, so older entries with geometry only still restore.
                if (settings.GetAttribute("WindowState") != null)
                    window.WindowState = (WindowState)int.Parse((string)settings.GetAttribute("WindowState"));
            }
            catch (Exception)
            {
                // Some error occured, ignore it
            }
        }

    #endregion
    }
}
