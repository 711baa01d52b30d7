using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace NorleZo.SecureTower.ISFViewerPlugin
{
    using NorleZo.SecureTower.ViewerPluginInterface;

    using SearchServerAPI;

    /// <summary>
    /// Plug-in для просмотра файлов рукописного ввода (*.isf).
    /// </summary>
    public partial class ISFViewerPlugin : UserControl, IViewerPlugin, IDisposable, INotifyPropertyChanged
    {
        #region Поля

        private readonly IManagersCoordinator _managersCoordinator;

        private ISearchDocument _document = null;

        private int _deepLevel;

        #endregion

        #region События

        /// <summary>
        /// Событие изменения свойства.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Главный и единственный конструктор для класса ISFViewerPlugin.
        /// </summary>
        public ISFViewerPlugin(IManagersCoordinator managersCoordinator)
        {
            InitializeComponent();

            _managersCoordinator = managersCoordinator;

            // Установка кнопок панели задач.
            //
            this.toolBarControl.ViewDocumentInNativeFormatButtonVisible = false;
            // The coordinator is dereferenced here, so it must not be null.
            this.toolBarControl.SetCommandsManager(_managersCoordinator.CommandsManager);

            this.parentLineControl.SetCommandsManager(_managersCoordinator.CommandsManager);

            // The image's Source binding resolves ImageFileName against this control.
            imageViewer.DataContext = this;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Скриншот страницы документа, передается из менеджера автоматом.
        /// </summary>
        public BitmapImage ImageFileName { get; set; }

        /// <summary>
        /// Видимость информации о пользователях в зависимости от подключения к серверу авторизации.
        /// </summary>
        public virtual Visibility IsUserResolveManagerAvailable
        {
            get
            {
                // Read on every get, so the value reflects the connection at the moment the
                // binding evaluates it.
                if (!_managersCoordinator.IsUsersAuthServerConnected)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// This method invokes after document is opened by file type intercepter.
        /// </summary>
        private void ViewDocument()
        {
            // Prefer the file with extracted content when the document has one; otherwise use the
            // file without content.
            var fileName = _document.IsHasExtractedContent ? _document.FileName(WithContentTypes.Extracted) : _document.FileName(WithContentTypes.Original);

            var convertor = new ISFToPNG();

            // The PNG is written next to the source file with ".png" appended, so "note.isf"
            // becomes "note.isf.png". It must exist before the BitmapImage below is created from
            // that path.
            convertor.OpenInkAsISF(fileName);
            convertor.SaveInkAsBitmap(null, fileName + ".png");

            ImageFileName = new BitmapImage(new Uri(fileName + ".png", UriKind.RelativeOrAbsolute));

            // ImageFileName is an auto-property without notification, so the image binding only
            // picks up the new picture through this event.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(@"ImageFileName"));

        }

        /// <summary>
        /// Свойство вернет принимаемые форматы для просмотра
        /// </summary>
        /// <value>The accepted format.</value>
        public string AcceptedFormat { get { return ISFViewerPluginFactory.AcceptedFormats + ","; } }

        /// <summary>
        /// Установка документа для просмотра.
        /// </summary>
        /// <param name="document">
        /// Документ для просмотра.
        /// </param>
        public void SetDocument(ISearchDocument document)
        {
            _document = document;
            this.toolBarControl.SetDocument(_document);
            this.parentLineControl.SetDocument(_document);
            this.interceptDateControl.SetDocument(_document);
            this.userInformationUserControl.ResolveUserInformationsByDocument(_document);

            // Child controls get the document first. ViewDocument dereferences _document, so it
            // must run only after the assignment above; a null document fails there.
            ViewDocument();
        }

        /// <summary>
        /// Установка уровня вложенности просмотра.
        /// </summary>
        /// <param name="deepLevel">
        /// Уровень вложенности просмотра.
        /// </param>
        public void SetDeepLevel(int deepLevel)
        {
            _deepLevel = deepLevel;
            // Level zero is the top-level view. It keeps the full layout and only hides the
            // open-in-new-tab button.
            if (_deepLevel == 0)
            {
                this.toolBarControl.OpenAtNewTabButtonVisible = false;
                return;
            }

            // Any other level, including a negative one, is treated as nested: dimmed toolbar
            // without captions, and no parent line, user information or intercept date.
            this.toolBarControl.ToolBarOpacity = FormatViewerPluginsParameters.ToolBarOpacityForNonZeroLevel;
            this.toolBarControl.ShowButtonCaptions = false;

            this.parentLineControl.Visible = false;

            this.userInformationUserControl.Visibility = Visibility.Collapsed;
            this.interceptDateControl.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Установка параметров просмотра.
        /// </summary>
        /// <param name="parameters">
        /// Параметры просмотра.
        /// </param>
        public void SetParameters(IViewerParameters parameters)
        {
        }

        /// <summary>
        /// Метод вернет форму для интерфейса.
        /// </summary>
        /// <returns>Вернет форму.</returns>
        public UserControl Viewer()
        {
            return this;
        }

        /// <summary>
        /// Признак того, что документ установлен или нет.
        /// </summary>
        public bool IsDocumentSet
        {
            get
            {
                return _document != null;
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        public void Dispose()
        {
            this.userInformationUserControl.Dispose();
        }

        #endregion
    }
}
