/*
 * Shows one resolved user in a WPF user control and passes clicks on it to the shared
 * UserResolverManager. The UserInformation dependency property sets the inner data grid's
 * DataContext through its change callback. TextFontColor likewise pushes its brush to the
 * user-name hyperlink, while BackgroundColor and TextFontSize write straight to named elements.
 * Clicking the user opens the link-user window for the current information. A menu item opens a
 * user card and, when that call returns true, tells the manager to raise its information-change
 * event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorleZo.SecureTower.UsersAuthServerAPI;
using System.Windows.Media;
using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.UserResolveManager
{
    /// <summary>
    /// Interaction logic for ResolvedUserView.xaml
    /// </summary>
    public partial class ResolvedUserView : UserControl
    {
        public ResolvedUserView()
        {
            InitializeComponent();
        }

        public ResolvedUserInformation UserInformation
        {
            get
            {
                // Never returns null: when nothing is set, it stores a new empty
                // ResolvedUserInformation through the setter, which also runs the change callback
                // and binds the grid, then reads the stored value back.
                var user = (ResolvedUserInformation)GetValue(ResolvedUserInformationProperty);
                if (user == null)
                    UserInformation = new ResolvedUserInformation();
                return (ResolvedUserInformation)GetValue(ResolvedUserInformationProperty);
            }
            set { SetValue(ResolvedUserInformationProperty, value); }
        }

        public static readonly DependencyProperty ResolvedUserInformationProperty =
            DependencyProperty.Register("UserInformation", typeof(ResolvedUserInformation), typeof(ResolvedUserView),
                new PropertyMetadata((dependencyObject, e) =>
                {
                    ResolvedUserView resolvedUserView = dependencyObject as ResolvedUserView;

                    if (null == resolvedUserView)
                    {
                        return;
                    }

                    // A null new value is skipped, so clearing the property leaves the grid
                    // showing the previous user.
                    if (e.NewValue != null)
                        resolvedUserView.dataGrid.DataContext = e.NewValue as ResolvedUserInformation;
                }));

        /// <summary>
        /// This is a plain wrapper over the grid's own Background, not a dependency property, so it
        /// cannot be a binding target in XAML and stores no value of its own; TextFontSize works
        /// the same way.
        /// </summary>
        public Brush BackgroundColor
        {
            get { return dataGrid.Background; }
            set { dataGrid.Background = value; }
        }

        public double TextFontSize
        {
            get { return userNameTextBlock.FontSize; }
            set { userNameTextBlock.FontSize = value; }
        }

        public Brush TextFontColor
        {
            get { return (Brush)GetValue(TextFontColorProperty); }
            set { SetValue(TextFontColorProperty, value); }
        }

        public static readonly DependencyProperty TextFontColorProperty =
            DependencyProperty.Register("TextFontColor", typeof(Brush), typeof(ResolvedUserView),
                new PropertyMetadata((dependencyObject, e) =>
                {
                    ResolvedUserView resolvedUserView = dependencyObject as ResolvedUserView;

                    if (null == resolvedUserView)
                    {
                        return;
                    }

                    resolvedUserView.userNameHyperlink.Foreground = e.NewValue as Brush;
                }));

        private void UserPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This goes through the getter, so a view with nothing set passes a newly created
            // empty ResolvedUserInformation.
            UserResolverManager.Instance.ShowLinkUserWindow(UserInformation);
        }

        private void UserCardMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;

            if (menuItem == null)
            {
                return;
            }

            // The user comes from the menu item's DataContext; clicks from any other source, or on
            // items without a User, do nothing.
            User user = menuItem.DataContext as User;

            if (user == null)
            {
                return;
            }

            // ViewUserCard receives the user by ref, so it may replace the local reference; the
            // change event is raised only when it returns true.
            if (UserResolverManager.Instance.UsersAuthServerAPIObject.ViewUserCard(ref user))
            {
                UserResolverManager.Instance.RaiseInformationChangeEvent();
            }
        }
    }
}
