using System;

namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Viewer parameters
    /// </summary>
    public interface IViewerParameters
    {
        /// <summary>
        /// Count of parameters
        /// </summary>
        int ParamCount { get; }
        /// <summary>
        /// Returns a specific parameter name
        /// </summary>
        /// <param name="index">Index of parameter</param>
        /// <returns>Parameter name</returns>
        string ParamName(int index);
        /// <summary>
        /// Returns a specific parameter value
        /// </summary>
        /// <param name="index">Index of parameter</param>
        /// <returns>Parameter value</returns>
        object ParamValue(int index);
    }
}
