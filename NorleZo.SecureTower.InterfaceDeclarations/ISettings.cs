using System.Windows;

namespace NorleZo.SecureTower.InterfaceDeclarations
{
    /// <summary>
    /// A store of settings kept in a file: named nodes of values, and the placement of windows.
    /// </summary>
    public interface ISettings
    {
        ISettingsNode this[string nodeName] { get; }

        void Save();

        void ReLoad();

        void LoadFromFile(string fileName);

        void SaveToFile(string fileName);

        void SaveWindowState(Window window);

        void RestoreWindowState(Window window);
    }
}
