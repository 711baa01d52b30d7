/*
 * Finds viewer plugin factories in the Plugins folder next to the executing assembly, creates one
 * instance of each, hands each the shared coordinator and keeps them in load order. Lookups then
 * pick the first factory that accepts a data format, or one by index. Load errors are logged as
 * warnings and never escape the constructor, so the list can be partly filled or empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using static NorleZo.SecureTower.CommonInformation.Log;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.SearchClient
{
    public class FormatViewerPluginsManager : IFormatViewerPluginsManager
    {
        #region IFormatViewerPluginsManager Members

        // List of all viewer plugins
        public IList<IViewerPluginFactory> AvailableViewerPlugins { get; private set; }

        // Creates plugins with search client's managers
        public FormatViewerPluginsManager(IManagersCoordinator managersCoordinator)
        {
            AvailableViewerPlugins = new List<IViewerPluginFactory>();
            try
            {
                var pluginsDirectory = Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    "Plugins");
                // A missing folder is created and loading stops there, leaving the list empty.
                var dirInfo = new DirectoryInfo(pluginsDirectory);
                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                    return;
                }

                var pluginFiles = dirInfo.GetFiles("*.dll");
                foreach (var file in pluginFiles)
                {
                    try
                    {
                        // Any SystemException while loading or scanning a file is logged and the
                        // loop moves to the next file; factories already added from that file stay
                        // in the list.
                        var pluginAssembly = Assembly.LoadFile(file.FullName);
                        foreach (var loadType in pluginAssembly.GetTypes())
                        {
                            // A type qualifies when it is public, not abstract, and implements an
                            // interface named IViewerPluginFactory, matched by name without regard
                            // to case; CreateInstance then needs a public parameterless
                            // constructor.
                            if (!loadType.IsPublic || loadType.IsAbstract) 
                                continue;
                            var pluginType = loadType.GetInterface("IViewerPluginFactory", true);
                            if (pluginType == null) 
                                continue;
                            
                            var uncastedPlugin = 
                                Activator.CreateInstance(
                                    pluginAssembly.GetType(loadType.ToString())
                                    );
                            var plugin = (IViewerPluginFactory)uncastedPlugin;
                            if (plugin == null) 
                                continue;
                            
                            // Each factory receives the coordinator before it is made available.
                            plugin.SetCoordinator(managersCoordinator);
                            AvailableViewerPlugins.Add(plugin);
                        }
                    }
                    catch (System.SystemException ex)
                    {
                        MainLog.WarnFormat("Can't load plugin assembly ({0}): {1}.", file, ex.Message);
                    }
                }
            }
            catch (System.SystemException exception)
            {
                MainLog.Warn("Can't load plugins.", exception);
            }
        }

        // Return viewer plugin factory assosiated with the specified format type.
        public IViewerPluginFactory AssociatedViewer(string dataFormat)
        {
            // Returns the first factory in load order that accepts the format, or null when none
            // does.
            foreach (var viewerFactory in AvailableViewerPlugins)
            {
                if (viewerFactory.IsFormatAccepted(dataFormat))
                    return viewerFactory;
            }
            return null;
        }

        // Returns count of viewer plugins.
        public int Count { get { return AvailableViewerPlugins.Count; } }

        // Get viewer plugin at specified index.
        // <exception cref="ArgumentOutOfRangeException">.</exception>
        public IViewerPluginFactory Item(int index)
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
            return AvailableViewerPlugins[index];
        }

        #endregion
    }
}
