using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SkypeViewerPlugin
{
    /// <summary>
    /// Plays the sound of a call: the two recordings of its sides, merged into one file, or the
    /// document's own recording.
    /// </summary>
    public partial class PlayerUserControl : UserControl
    {
        private string _mergedFileName;

        public PlayerUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Uri is built as absolute, so the document's file name must be a full path.
        /// </summary>
        public void SetDocument(ISearchDocument document)
        {
            string fileName = document.FileName(WithContentTypes.Original);
            ISearchDocumentChildren children = document.Children;
            // Exactly two children are taken as the two sides of a call; any other count plays the
            // document's own file.
            if (children.Count == 2)
            {
                // A fresh name per call, kept so that Close can delete this file.
                _mergedFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
                // The child documents are disposed as soon as the merge has read their files.
                using (ISearchDocument first = children.Child(0).Document)
                using (ISearchDocument second = children.Child(1).Document)
                {
                    WAVFile.MergeAudioFiles(new[] { first.FileName(WithContentTypes.Original), second.FileName(WithContentTypes.Original) },
                        _mergedFileName, ProjectCommonInformation.CurrentUserDataPath);
                }
                fileName = _mergedFileName;
            }
            mediaElement.Source = new Uri(fileName, UriKind.Absolute);
        }

        /// <summary>
        /// Stops playing and deletes the merged recording.
        /// </summary>
        public void Close()
        {
            // MediaElement.Close releases the media before the file it plays is deleted.
            mediaElement.Stop();
            mediaElement.Close();
            // Nothing to delete when the document's own recording was played.
            if (_mergedFileName != null && File.Exists(_mergedFileName))
                File.Delete(_mergedFileName);
        }

        private void playButton_Click(object sender, RoutedEventArgs e)
        {
            mediaElement.Play();
        }

        private void pauseButton_Click(object sender, RoutedEventArgs e)
        {
            mediaElement.Pause();
        }

        private void stopButton_Click(object sender, RoutedEventArgs e)
        {
            mediaElement.Stop();
        }
    }
}
