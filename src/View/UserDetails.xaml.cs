/*
 * WPF page where the user edits the UserConfig held by the application's Config. The constructor
 * binds the text boxes and combo box to it and enables quick reinstall only when
 * Config.CanReinstall is true. Next moves on to the Perforce page. Quick reinstall validates the
 * targets, runs QuickReinstall, and exits with code 0 on success or shows Config.Error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using Installer.Model;

namespace Installer.View
{
    /// <summary>
    /// Interaction logic for UserDetails.xaml
    /// </summary>
    public partial class UserDetails : Page
    {
        public UserDetails()
        {
            InitializeComponent();

            // App has stored the Config under "Config"; without one, App opens no page.
            Config config = (Config)Application.Current.Properties["Config"];
            // The Bindings below carry only a property name, so they resolve against this
            // DataContext.
            DataContext = config.UserConfig;
            textUsername.SetBinding(TextBox.TextProperty, new Binding("UserName"));
            textEmail.SetBinding(TextBox.TextProperty, new Binding("Email"));
            comboUserTypes.SetBinding(ComboBox.ItemsSourceProperty, new Binding("UserTypes"));
            // SelectedIndex is written back into UserType, and -1 means nothing is chosen.
            comboUserTypes.SetBinding(ComboBox.SelectedIndexProperty, new Binding("UserType"));
            // Studio is copied once, not bound, so later changes to it do not show here.
            labelStudio.Content = config.UserConfig.Studio;

            btnQuickReinstall.IsEnabled = config.CanReinstall();
        }

        private void next_Click(object sender, RoutedEventArgs e)
        {
            NavigationService nav = NavigationService.GetNavigationService(this);
            Perforce p = new Perforce();
            nav.Navigate(p);
        }

        private void btnQuickReinstall_Click(object sender, RoutedEventArgs e)
        {
            Config config = (Config)Application.Current.Properties["Config"];
            // Failed validation returns here without showing a message on this page.
            if (!config.ValidateSetTargets())
            {
                return;
            }

            if (config.QuickReinstall())
            {
                Application.Current.Shutdown(0);
            }
            else if (!String.IsNullOrWhiteSpace(config.Error))
            {
                // A message is shown only when Error holds text, so a failed reinstall with no
                // error text leaves the page as it is.
                MessageBox.Show(config.Error, "Install Error");
            }
        }
    } // UserDetails
} // Installer.View
