/*
 * Shows a viewer plugin's control inside previewGrid and disposes plugins when their controls are
 * removed. Each plugin is kept in its control's Tag, so CloseActiveViewer can find it again.
 * SetContent and Dispose both clear the grid first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NorleZo.SecureTower.ViewerPluginInterface;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SearchClient {
    /// <summary>
    /// Interaction logic for PreviewUserControl.xaml
    /// </summary>
    public partial class PreviewUserControl : UserControl, IDisposable {

        public PreviewUserControl() {
            InitializeComponent();
        }

        public void SetContent(IViewerPlugin viewer) {
            CloseActiveViewer();
            if (viewer != null) {
                UserControl window = viewer.Viewer() as UserControl;
                // Without this Tag, CloseActiveViewer would remove the control but never dispose
                // its plugin.
                window.Tag = viewer;
                previewGrid.Children.Add(window);
            }
        }

        public void CloseActiveViewer() {
            // Disposing during the loop and clearing afterwards avoids changing Children while
            // enumerating it; children with no plugin in Tag are removed without disposal.
            foreach (object o in previewGrid.Children) {
                if (o is UserControl) {
                    UserControl viewerControl = (UserControl)o;
                    IViewerPlugin plugin = viewerControl.Tag as IViewerPlugin;
                    if (plugin != null) {
                        plugin.Dispose();
                    }
                }
            }
            previewGrid.Children.Clear();
        }

        #region IDisposable Members

        public void Dispose() {
            CloseActiveViewer();
        }

        #endregion
    }
}
