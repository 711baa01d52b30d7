using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace NorleZo.SecureTower.SearchClient
{
    public partial class ProgressWindow
    {
        #region Constructing

        private readonly WorkDelegate _workMethod; 
        private readonly object[] _parameters;
        private Exception _workException;

        /// <summary>
        /// When parameters are given, this window is appended as the last element, so the work
        /// method can report progress through it.
        /// </summary>
        public ProgressWindow(WorkDelegate workMethod, params object[] parameters)
        {
            InitializeComponent();
            HideProgressOnOperationComplete 
                = ShowProgressWindow
                = true;
            ShowNumbers = false;

            _workMethod = workMethod;
            _parameters = parameters;

            // A null array gets no window appended, so the work method sees null.
            if (_parameters != null)
            {
                Array.Resize(ref _parameters, _parameters.Length + 1);
                _parameters[_parameters.Length - 1] = this;
            }
        }
        #endregion


        #region Progress Operations

        /// <summary>
        /// The worker starts before ShowDialog, so it may finish first; HideProgress runs through
        /// the dispatcher and waits until the dialog loop is running.
        /// </summary>
        public void Start()
        {
            System.Threading.Thread workThread = new System.Threading.Thread(DoWorkInThread);
            workThread.Start();

            Cursor prevCursor = Cursor;
            Cursor = Cursors.Wait;
            // With ShowProgressWindow false the call returns at once while the work still runs,
            // and Result is not yet set.
            if (ShowProgressWindow)
            {
                ShowDialog();
            }
            // Restored only after the modal dialog closes, so the wait cursor stays for the whole
            // operation when the window is shown.
            Cursor = prevCursor;
            if (_workException != null)
            {
                throw new TargetInvocationException(_workException);
            }
        }

        /// <summary>
        /// When false the dialog stays open after the work ends, and the caller must call
        /// HideProgress itself.
        /// </summary>
        public bool HideProgressOnOperationComplete { get; set; }
        /// <summary>
        /// Written by the worker thread; read it only after Start has returned with the dialog
        /// shown.
        /// </summary>
        public object Result { get; private set; }

        #endregion

        #region Info on Progress Window

        public string WindowTitle
        {
            get { return Title; }
            set { Title = value; }
        }

        public string InformationText
        {
            get { return informationTextBlock.Text; }
            set { informationTextBlock.Text = value; }
        }

        public bool ShowProgressWindow { get; set; }

        public bool ShowProgress
        {
            get { return progressBar.Visibility == Visibility.Visible; }
            set
            {
                if (ShowProgress == value) return;
                progressBar.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool ShowNumbers
        {
            get { return numberTextBlock.Visibility == Visibility.Visible; }
            set
            {
                if (ShowNumbers == value) return;
                numberTextBlock.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Callable from any thread; e.g. SetNumber(3, 10) shows "3/10". Visible only when
        /// ShowNumbers is true.
        /// </summary>
        public void SetNumber(int current, int maximum)
        {
            // If the calling thread is not the thread associated with this Window's Dispatcher,
            // then DO invoke through the Dispatcher, otherwise it's chill...
            if (!Dispatcher.CheckAccess())
            {
                // Invoke within the context of the window's dispatcher
                Dispatcher.Invoke(
                    new ActionDelegate(
                        () =>
                        {
                            // Now we're in the window's thread...
                            numberTextBlock.Text = current + "/" + maximum;
                        }), DispatcherPriority.SystemIdle, null);
            }
            else
            {
                numberTextBlock.Text = current + "/" + maximum;
            }
            
        }

        #endregion

        #region Do Work

        /// <summary>
        /// Blocks every close by the user so the dialog cannot end before the work does.
        /// </summary>
        void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        public void HideProgress()
        {
            // If the calling thread is not the thread associated with this Window's Dispatcher,
            // then DO invoke through the Dispatcher, otherwise it's chill...
            if (!Dispatcher.CheckAccess())
            {
                // Invoke within the context of the window's dispatcher
                Dispatcher.Invoke(
                    new ActionDelegate(
                        () =>
                        {
                            // The handler is removed first, or Window_Closing would cancel this
                            // Close too.
                            Closing -= Window_Closing;

                            Close();
                        }), DispatcherPriority.SystemIdle, null);
            }
            else
            {
                Closing -= Window_Closing;

                Close();
            }
        }

        /// <summary>
        /// Runs on a worker thread; an exception from the work method closes the dialog and is
        /// thrown again by Start.
        /// </summary>
        void DoWorkInThread()
        {
            // Invoke the method that does work in this dialog, 
            // and pass any given parameters.
            try
            {
                Result = _workMethod(_parameters);
            }
            catch (Exception ex)
            {
                _workException = ex;
                HideProgress();
                return;
            }
            
            // Hide the modal dialog when work method returns.
            if (HideProgressOnOperationComplete)
            {
                HideProgress();
            }
        }

        public delegate object WorkDelegate(params object[] parameters);
        public delegate void ActionDelegate();

        #endregion
    }
}
