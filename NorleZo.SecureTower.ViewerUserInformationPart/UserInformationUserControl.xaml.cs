using System;
using System.Windows.Controls;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.ViewerUserInformationPart
{
    /// <summary>
    /// Shows the user cards of the local and the remote users of a document, and leads to them
    /// and to the link window.
    /// </summary>
    public partial class UserInformationUserControl : UserControl, IDisposable
    {
        public UserInformationUserControl()
        {
            InitializeComponent();
        }

        public void ResolveUserInformationsByDocument(ISearchDocument document)
        {
            localUserResolvedInformation.UserInformation.ResolveLocalUserInformationByDocument(document);
            remoteUserResolvedInformation.UserInformation.ResolveRemoteUserInformationByDocument(document);
        }

        public void Dispose()
        {
            localUserResolvedInformation.UserInformation.Dispose();
            remoteUserResolvedInformation.UserInformation.Dispose();
        }
    }
}
