/*
 * Keeps named viewer parameters in insertion order; callers add them with AddParameter and plugins
 * read them by index through ParamCount, ParamName and ParamValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Contains optional parameters for plugin initialization
    /// </summary>
    public class ViewerParameters : IViewerParameters
    {
        private readonly List<ViewerParameter> _parameters = new List<ViewerParameter>();
        /// <summary>
        /// Selected hour parameter
        /// </summary>
        public const string SelectedHourParameter = "SelectedHour";

        public int ParamCount
        {
            get { return _parameters.Count; }
        }

        public string ParamName(int index)
        {
            // Indexes outside 0..Count-1, such as -1 or Count, return null instead of throwing.
            if (index < 0 || index >= _parameters.Count) return null;
            return _parameters[index].Name;
        }

        public object ParamValue(int index)
        {
            if (index < 0 || index >= _parameters.Count) return null;
            return _parameters[index].Value;
        }

        public void AddParameter(ViewerParameter parameter)
        {
            _parameters.Add(parameter);
        }
        public void DeleteParameter(ViewerParameter parameter)
        {
            // ViewerParameter does not override Equals, so only the first entry that is this same
            // instance is removed.
            _parameters.Remove(parameter);
        }

        public void DeleteParameterByName(string parameterName)
        {
            // The name match ignores case and removes every match, so "selectedhour" also removes
            // "SelectedHour".
            _parameters.RemoveAll(a => string.Compare(a.Name, parameterName, true) == 0);
        }
    }
}
