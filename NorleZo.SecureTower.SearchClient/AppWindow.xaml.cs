/*
 * Declares a delegate that takes a search document and a makeActive flag and returns nothing.
 */
using System.Windows;
using System.Windows.Controls;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UserResolveManager;

namespace NorleZo.SecureTower.SearchClient
{
    public delegate void OpenAtNewTabHandler(ISearchDocument searchDocument, bool makeActive);
}
