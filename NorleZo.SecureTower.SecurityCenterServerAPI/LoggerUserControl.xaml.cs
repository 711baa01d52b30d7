using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Логгер.
    /// </summary>
    public partial class LoggerUserControl : UserControl, INotifyPropertyChanged
    {
        private ISecurityCenterServerAPI _securityCenterServerAPI = null;

        /// <summary>
        /// Логгер, связанный с диспетчером безопасности.
        /// </summary>
        private ILogger _logger = null;

        /// <summary>
        /// Created on Loaded and discarded on Unloaded, so polling runs only while the control is
        /// in the visual tree.
        /// </summary>
        private DispatcherTimer _dispatcherTimer = null;

        private bool _showHideButton = false;

        /// <summary>
        /// Конструктор
        /// </summary>
        public LoggerUserControl()
        {
            InitializeComponent();

            DataContext = this;

            loggerListView.Focus();
        }

        /// <summary>
        /// Номер последнего сообщения лога, загруженного логгером.
        /// </summary>
        private int _lastLoggerMessageNum = -1;

        /// <summary>
        /// Логгер.
        /// </summary>
        public ILogger Logger
        {
            get
            {
                return _logger;
            }
            set
            { 
                _logger = value;

                if (_logger != null)
                {
                    // Starting the cursor 500 before the end limits the initial load, e.g. 1200
                    // messages gives a cursor of 700. With 500 or fewer messages the cursor starts
                    // again before the first one, whatever an earlier logger left in it.
                    int messagesCount = _logger.MessgesCount;

                    if (messagesCount > 500)
                        _lastLoggerMessageNum = messagesCount - 500;
                    else
                        _lastLoggerMessageNum = -1;
                }

                // Assigning null also calls UpdateLogger, which returns at once.
                UpdateLogger();
            }
        }

        /// <summary>
        /// Показывать кнопку скрытия логгера.
        /// </summary>
        public bool ShowHideButton
        {
            get
            {
                return _showHideButton;
            }
            set
            {
                if (_showHideButton != value)
                {
                    _showHideButton = value;

                    //Вызываем событие изменения свойства.
                    if (PropertyChanged != null)
                    {
                        // The notification names ShowHideButtonVisibility, not ShowHideButton;
                        // that property must exist for a binding on it to refresh.
                        PropertyChanged(this, new PropertyChangedEventArgs("ShowHideButtonVisibility"));
                    }
                }
            }
        }

        /// <summary>
        /// Событие изменения свойства.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Обрабатывает событие загрузки контрола.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once when the control is re-parented; the null check
            // prevents a second timer.
            if (_dispatcherTimer == null)
            {
                _dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer.Tick += new EventHandler(_dispatcherTimer_Tick);

                // Polls every 10 seconds.
                _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 10);
                _dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// Обрабатывает событие выгрузки контрола.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Stop();
                // The handler is detached and the timer released, so a stopped timer does not keep
                // this control alive.
                _dispatcherTimer.Tick -= _dispatcherTimer_Tick;

                _dispatcherTimer = null;
            }
        }


        /// <summary>
        /// Обработка события загрузки toolbar
        /// </summary>
        private void toolBar_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Пришло событие срабатывания таймера.
        /// </summary>
        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Polling is skipped while the control is hidden or collapsed; fetched messages are
            // not lost because the cursor only advances on a read.
            if (Visibility == Visibility.Visible)
            {
                UpdateLogger();
            }
        }

        /// <summary>
        /// Задать связанный с логгером диспетчер безопасности.
        /// </summary>
        public void SetSecurityCenterServerAPI(ISecurityCenterServerAPI securityCenterServerAPI)
        {
            _securityCenterServerAPI = securityCenterServerAPI;

            try
            {
                // Reading the proxy's Logger property may contact the server, so failure is
                // reported in the list instead of thrown.
                Logger = _securityCenterServerAPI.Logger;
            }
            catch (Exception ex)
            {
                Log.MainLog.Warn("Could not connect to logger: ", ex);

                var loggerMessage = new LoggerMessage()
                {
                    Level = LoggerLevel.Warning,
                    Message = "Could not connect to logger: " + ex.Message,
                };

                AddLoggerMessageToListView(loggerMessage);
            }
        }

        /// <summary>
        /// Нажали на кнопку Обновить.
        /// </summary>
        private void refreshButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateLogger();
        }

        /// <summary>
        /// Нажали на кнопку Очистить.
        /// </summary>
        private void clearButton_Click(object sender, RoutedEventArgs e)
        {
            // This clears only the display; the cursor is unchanged, so cleared messages are not
            // fetched again.
            loggerListView.Items.Clear();
        }

        /// <summary>
        /// Событие скрытия логгера.
        /// </summary>
        public event EventHandler ClickHide;

        /// <summary>
        /// Нажали на кнопку в виде треугольника для скрытия логгера.
        /// </summary>
        private void hideButton_Click(object sender, RoutedEventArgs e)
        {
            if (ClickHide != null)
            {
                ClickHide(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Прочесть сообщения лога и отобразить их в списке.
        /// </summary>
        private void UpdateLogger()
        {
            if (Logger == null)
            {
                return;
            }
            
            List<LoggerMessage> loggerMessages = null;

            try
            {
                // Given the number of the last message already shown, this fetches the messages
                // after it; -1 means none has been shown yet.
                loggerMessages = Logger.GetNextMessages(_lastLoggerMessageNum);
            }
            catch (Exception e)
            {
                Log.MainLog.Warn("Connection to server has been lost: ", e);

                var loggerMessage = new LoggerMessage()
                {
                    Level = LoggerLevel.Warning,
                    Message = "Connection to server has been lost: " + e.Message
                };

                AddLoggerMessageToListView(loggerMessage);

                // After a failure the logger is dropped, so later ticks do nothing until a new
                // logger or API is set.
                Logger = null;
            }

            if (loggerMessages != null && loggerMessages.Count > 0)
            {
                foreach (LoggerMessage loggerMessage in loggerMessages)
                {
                    AddLoggerMessageToListView(loggerMessage);
                }

                // The last element is taken as the newest, so the server must return messages in
                // ascending order.
                _lastLoggerMessageNum = loggerMessages.Last().Num;
            }
        }

        private void AddLoggerMessageToListView(LoggerMessage message)
        {
            // Inserting at index 0 keeps the newest message on top; each batch is inserted in
            // order, so later items appear above earlier ones.
            loggerListView.Items.Insert(0, message);
        }
    }
}
