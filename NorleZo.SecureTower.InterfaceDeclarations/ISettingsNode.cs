using System.Collections.Generic;

namespace NorleZo.SecureTower.InterfaceDeclarations
{
    /// <summary>
    /// One node of the settings: named sub-nodes and named values.
    /// </summary>
    public interface ISettingsNode
    {
        ISettingsNode this[string nodeName] { get; }

        object GetAttribute(string attributeName);

        string GetStringAttribute(string attributeName);

        void SetAttribute(string attributeName, object value);

        void GetStringCollection(string attributeName, string paramName, ICollection<string> value);

        void SetStringCollection(string attributeName, string paramName, ICollection<string> value);
    }
}
