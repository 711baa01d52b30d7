using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.UICommonParts
{
    /// <summary>
    /// Предсталяет область поиска для всех видов поисковых запросов. Поддерживает выбор областей поиска.
    /// </summary>
	public partial class AvailableSearchAreas : UserControl, INotifyPropertyChanged
	{
		#region FIELDS

        //Состояние получения информации о наличии распределённых индексов и возможностей поиска по ним 
	    private bool _isReady = false;

		#endregion

		#region CONSTRUCTORS

        /// <summary>
        /// Создаёт экземпляр объекта AvailableSearchAreas.
        /// </summary>
		public AvailableSearchAreas()
		{
			// Must run first, because the setters below write to the named elements it creates.
			InitializeComponent();

			//Отключаем отображение данных
			IsSearchAreaTextVisible = false;

            // All areas start hidden and unticked until one of the init methods is called.
            IsMailAreaAvailable = false;
            IsMessengersAreaAvailable = false;
            IsWebAreaAvailable = false;
            IsFilesAreaAvailable = false;

            IsMailAreaChecked = false;
            IsMessengersAreaChecked = false;
            IsWebAreaChecked = false;
            IsFilesAreaChecked = false;
		}

		#endregion

		#region PROPERTIES

        /// <summary>Возвращает или задаёт, отображать или нет поясняющий текст поисковых областей.</summary>
        public bool IsSearchAreaTextVisible
        {
            // As with the area getters, this reads IsVisible, not the Visibility set below.
            get { return (searchInTextBlock.IsVisible); }
            set { searchInTextBlock.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>Возвращает или задаёт, доступна ли область поиска "Сообщения по почте".</summary>
        public bool IsMailAreaAvailable
        {
            // IsVisible is also false when an ancestor is hidden or the control is not yet in a
            // visual tree. So this can read false right after the setter was given true.
            get { return (mailCheckBox.IsVisible); }
            // The icon and the box are shown or collapsed together, so an unavailable area leaves
            // no gap in the wrap panel.
            set { mailImage.Visibility = mailCheckBox.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed; }
        }
        /// <summary>Возвращает ссылку на контрол, управляющий областью поиска "Сообщения по почте".</summary>
        public CheckBox IsMailAreaControl
        {
            get { return (mailCheckBox); }
        }
        /// <summary>Возвращает или задаёт, выбрана или нет область поиска "Сообщения по почте".</summary>
        public bool IsMailAreaChecked
        {
            // The cast throws if IsChecked is null, so the boxes must stay two-state. The markup
            // does not set IsThreeState, so user clicks never produce null.
            get { return ((bool)(mailCheckBox.IsChecked)); }
            // OnPropertyChanged always raises the event for IsAnySearchAreaSelected, whichever box
            // changed.
            set { mailCheckBox.IsChecked = value; OnPropertyChanged(); }
        }

        /// <summary>Возвращает или задаёт, доступна ли область поиска "Сообщения в мессенджерах".</summary>
        public bool IsMessengersAreaAvailable
        {
            get { return (messengersCheckBox.IsVisible); }
            set { messengersImage.Visibility = messengersCheckBox.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed; }
        }
        /// <summary>Возвращает ссылку на контрол, управляющий областью поиска "Сообщения в мессенджерах".</summary>
        public CheckBox IsMessengersAreaControl
        {
            get { return (messengersCheckBox); }
        }
        /// <summary>Возвращает или задаёт, выбрана или нет область поиска "Сообщения в мессенджерах".</summary>
        public bool IsMessengersAreaChecked
        {
            get { return ((bool)(messengersCheckBox.IsChecked)); }
            set { messengersCheckBox.IsChecked = value; OnPropertyChanged(); }
        }

        /// <summary>Возвращает или задаёт, доступна ли область поиска "Обращения к веб-ресурсам".</summary>
        public bool IsWebAreaAvailable
        {
            get { return (webCheckBox.IsVisible); }
            set { webImage.Visibility = webCheckBox.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed; }
        }
        /// <summary>Возвращает ссылку на контрол, управляющий областью поиска "Обращения к веб-ресурсам".</summary>
        public CheckBox IsWebAreaControl
        {
            get { return (webCheckBox); }
        }
        /// <summary>Возвращает или задаёт, выбрана или нет область поиска "Обращения к веб-ресурсам".</summary>
        public bool IsWebAreaChecked
        {
            get { return ((bool)(webCheckBox.IsChecked)); }
            set { webCheckBox.IsChecked = value; OnPropertyChanged(); }
        }

        /// <summary>Возвращает или задаёт, доступна ли область поиска "Файлы".</summary>
        public bool IsFilesAreaAvailable
        {
            get { return (filesCheckBox.IsVisible); }
            set { filesImage.Visibility = filesCheckBox.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed; }
        }
        /// <summary>Возвращает ссылку на контрол, управляющий областью поиска "Файлы".</summary>
        public CheckBox IsFilesAreaControl
        {
            get { return (filesCheckBox); }
        }
        /// <summary>Возвращает или задаёт, выбрана или нет область поиска "Файлы".</summary>
        public bool IsFilesAreaChecked
        {
            get { return ((bool)(filesCheckBox.IsChecked)); }
            set { filesCheckBox.IsChecked = value; OnPropertyChanged(); }
        }

        /// <summary>Возвращает, выбрана ли хотя бы одна область поиска.</summary>
        public bool IsAnySearchAreaSelected
        {
            // While _isReady is false this reports true, so a caller gets "selected" during setup
            // and before any init call. Once ready, it is true only if at least one box is ticked.
            get { return ((IsMailAreaChecked == true) || (IsMessengersAreaChecked == true) || (IsWebAreaChecked == true) || (IsFilesAreaChecked == true) || (_isReady == false)); }
        }

		#endregion

		#region EVENTS

		/// <summary>Генерируется, когда какое-либо из свойств класса изменяется.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region METHODS

        /// <summary>Инициализирует доступные области поиска.</summary>
        /// <param name="searchIndexes">Разделы индекса.</param>
        public void InitAvailableSearchAreas(SearchIndexes searchIndexes)
        {
            //Начинаем настраивать контрол
            _isReady = false;

            // The warning of an earlier call with no usable source is hidden again.
            firstImage.Visibility = Visibility.Collapsed;
            IsSearchAreaTextVisible = false;

            //Доступных областей пока что нет
            IsMailAreaAvailable    = false;
            // Reset everything before scanning, so areas found on an earlier call do not survive a
            // new set of indexes.
            IsMessengersAreaAvailable = false;
            IsWebAreaAvailable     = false;
            IsFilesAreaAvailable   = false;

            // Each of these setters raises PropertyChanged. Because _isReady is false here,
            // handlers still see IsAnySearchAreaSelected as true.
            IsMailAreaChecked      = false;
            IsMessengersAreaChecked   = false;
            IsWebAreaChecked       = false;
            IsFilesAreaChecked     = false;

            // Set if any recognised source is found in any index. Unknown plugin IDs are skipped,
            // and an empty collection leaves this false.
            Boolean areaAvailable = false;

            //Для каждого раздела индекса...
            for (Int32 i = 0; i < searchIndexes.Count; i++)
            {
                SearchIndex searchIndex = searchIndexes[i];

                //Для каждого источника документов, обрабатываемого данным разделом индекса...
                for (Int32 j = 0; j < searchIndex.DocumentSources.Count; j++)
                {
                    // IDs are compared ignoring case, so the mixed-case constants match either
                    // spelling.
                    SearchDocumentSource searchSource = searchIndex.DocumentSources[j];
                        
                    //Если нашелся источник получения писем...
                    if (String.Compare(searchSource.PluginID, AvailableProtocols.POP3Protocol, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                        String.Compare(searchSource.PluginID, AvailableProtocols.SMTPProtocol, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                        String.Compare(searchSource.PluginID, AvailableProtocols.IMAPProtocol, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        //Разрешаем область поиска сообщений по почте
                        IsMailAreaAvailable = true;
                        IsMailAreaChecked   = true;

                        //Разрешаем область поиска файлов
                        IsFilesAreaAvailable = true;
                        // Every recognised source kind also enables the file area, so files are
                        // offered whenever any area is.
                        IsFilesAreaChecked   = true;

                        //Данный раздел будет доступен для поиска
                        areaAvailable = true;
                    }
                    //Если нашелся источник получения сообщений мессенджеров...
                    else if (String.Compare(searchSource.PluginID, AvailableProtocols.OSCARProtocol, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                             String.Compare(searchSource.PluginID, AvailableProtocols.MSNProtocol, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                             String.Compare(searchSource.PluginID, AvailableProtocols.SkypeProtocol, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        //Разрешаем область поиска сообщений мессенджеров
                        IsMessengersAreaAvailable = true;
                        IsMessengersAreaChecked   = true;

                        //Разрешаем область поиска файлов
                        IsFilesAreaAvailable = true;
                        IsFilesAreaChecked   = true;

                        //Данный раздел будет доступен для поиска
                        areaAvailable = true;
                    }
                    //Если нашелся источник получения посещений веб-страниц...
                    else if (String.Compare(searchSource.PluginID, AvailableProtocols.HTTPProtocol, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        //Разрешаем область поиска Интернет-страниц
                        IsWebAreaAvailable = true;
                        IsWebAreaChecked   = true;

                        //Разрешаем область поиска файлов
                        IsFilesAreaAvailable = true;
                        IsFilesAreaChecked   = true;

                        //Данный раздел будет доступен для поиска
                        areaAvailable = true;
                    }
                    //Если нашелся источник получения перемещённых файлов...
                    else if (String.Compare(searchSource.PluginID, AvailableProtocols.FTPProtocol, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        //Разрешаем область поиска файлов
                        IsFilesAreaAvailable = true;
                        // This source enables only the file area.
                        IsFilesAreaChecked   = true;

                        //Данный раздел будет доступен для поиска
                        areaAvailable = true;
                    }
                }
            }
            
            //Если доступные для поиска разделы не обнаружены...
            if (!areaAvailable)
            {
                firstImage.Source     = new BitmapImage(Images.Image32_Warning);
                firstImage.Visibility = Visibility.Visible;

                // Setting Text replaces all inlines, so runs added by an earlier call are cleared
                // before the two new ones are added.
                searchInTextBlock.Text = string.Empty;

                // The bold run holds the headline. The plain run after it gives the reason.
                Run headlineRun = new Run
                {
                    Text = TranslationManager.Instance.Translate("UICommonParts.AvailableSearchAreas.MessageSearchNotAvailableNow"),
                    FontWeight = FontWeights.Bold
                };

                Run reasonRun = new Run
                {
                    Text = TranslationManager.Instance.Translate("UICommonParts.AvailableSearchAreas.MessageSearchNotAvailableReason")
                };

                searchInTextBlock.Inlines.Add(headlineRun);
                searchInTextBlock.Inlines.Add(reasonRun);

                // The constructor hides this text. It is shown only when no area could be enabled.
                IsSearchAreaTextVisible = true;
            }

            //Заканчиваем настраивать контрол
            _isReady = true;
        }

        /// <summary>Инициализирует все области поиска.</summary>
        public void InitAllAvailableSearchAreas()
        {
            firstImage.Visibility = Visibility.Collapsed;
            IsSearchAreaTextVisible = false;

            //Разрешаем все области поиска
            IsMailAreaAvailable = true;
            // Unlike InitAvailableSearchAreas, this enables every area without looking at any
            // index. Setting _isReady at the end makes the selection depend only on the boxes.
            IsMailAreaChecked = true;

            IsMessengersAreaAvailable = true;
            IsMessengersAreaChecked = true;

            IsWebAreaAvailable = true;
            IsWebAreaChecked = true;

            IsFilesAreaAvailable = true;
            IsFilesAreaChecked = true;

            //Заканчиваем настраивать контрол
            _isReady = true;
        }

        /// <summary>Заставляет мигать все доступные области поиска.</summary>
        public void BlinkAreas()
        {
            //Активируем мигание
            BlinkControlClass.BlinkControl(filesCheckBox);
            // All four boxes blink, whether or not their area is available.
            BlinkControlClass.BlinkControl(mailCheckBox);
            BlinkControlClass.BlinkControl(messengersCheckBox);
            BlinkControlClass.BlinkControl(webCheckBox);
        }
		
		#endregion

        #region PRIVATE METHODS

        /// <summary>Происходит при изменении какого-либо свойства класса.</summary>
        private void OnPropertyChanged()
        {
			//Если перед этим кто-то зарегистрировался на события... 
            if (PropertyChanged != null)
			{
				//Генерируем событие на изменение какого-либо свойства
                PropertyChanged(this, new PropertyChangedEventArgs("IsAnySearchAreaSelected"));
			}
        }

        /// <summary>
        /// All four check boxes share this handler. Click fires only on user action, while changes
        /// made in code go through the Checked setters.
        /// </summary>
        private void mailCheckBox_Click(object sender, RoutedEventArgs e)
        {
            OnPropertyChanged();
        }
        #endregion
    }
}
