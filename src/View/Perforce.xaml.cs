/*
 * First page of the wizard. It binds the Perforce integration check box to the shared Config and
 * the server, workspace and user name text boxes to the first entry of config.PerforceConfigs.
 * Next moves on to the Project page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using Installer.Model;

namespace Installer.View
{
    /// <summary>
    /// Interaction logic for Perforce.xaml
    /// </summary>
    public partial class Perforce : Page
    {
        #region Controller Methods
        public Perforce() : base()
        {
            this.InitializeComponent();
            Installer.Model.Config config = (Installer.Model.Config)Application.Current.Properties["Config"];

            Binding bindPerforce = new Binding("PerforceIntegration");
            // Each control gets its own DataContext, so the integration flag binds to Config while
            // the text fields bind to a Perforce entry.
            this.chkPerforceIntegration.DataContext = config;
            this.chkPerforceIntegration.SetBinding(CheckBox.IsCheckedProperty, bindPerforce);

            Binding bindServer = new Binding("Server");
            // Only entry 0 is edited, so PerforceConfigs needs at least one entry when this page
            // is built.
            this.textServer.DataContext = config.PerforceConfigs[0];
            this.textServer.SetBinding(TextBox.TextProperty, bindServer);

            Binding bindWorkspace = new Binding("Workspace");
            this.textWorkspace.DataContext = config.PerforceConfigs[0];
            this.textWorkspace.SetBinding(TextBox.TextProperty, bindWorkspace);

            Binding bindUsername = new Binding("Username");
            this.textUsername.DataContext = config.PerforceConfigs[0];
            this.textUsername.SetBinding(TextBox.TextProperty, bindUsername);
        }
        #endregion // Controller Methods

        #region UI EventHandlers
        /// <summary>
        /// Values typed into the text boxes reach the bound entry through the bindings, so no
        /// copying is done here before moving on.
        /// </summary>
        private void next_Click(object sender, RoutedEventArgs e)
        {
            NavigationService NavService = NavigationService.GetNavigationService(this);
            Project project = new Project();
            NavService.Navigate(project);
        }
        #endregion // UI EventHandlers
    }
}
