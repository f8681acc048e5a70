/*
 * Last page of the wizard. It shows the environment that Config generates in a two-column grid and
 * offers Finish and Full Reinstall. Both buttons run config.ValidateSetTargets first, then Install
 * or FullReinstall. On success the application shuts down; otherwise Config's Error text appears
 * in a message box and the page stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Installer.Model;
using RSG.Base.ConfigParser;

namespace Installer.View
{
    /// <summary>
    /// Interaction logic for Info.xaml
    /// </summary>
    public partial class Info : Page
    {
        #region Controller Methods
        public Info() : base()
        {
            this.InitializeComponent();

            Installer.Model.Config config = (Installer.Model.Config)Application.Current.Properties["Config"];

            // Runs before the grid reads config.Environment, so the rows show what
            // GenerateTempEnvironment just produced.
            config.GenerateTempEnvironment();
            this.gridEnvironment.ItemsSource = config.Environment;
            this.gridEnvironment.DataContext = config.Environment;
            // Columns are bound in code, so the page's markup must define at least two
            // DataGridTextColumns: the first for each item's Key, the second for its Value.
            Binding bindName = new Binding("Key");
            ((DataGridTextColumn)this.gridEnvironment.Columns[0]).Binding = bindName;
            Binding bindValue = new Binding("Value");
            ((DataGridTextColumn)this.gridEnvironment.Columns[1]).Binding = bindValue;
            this.gridEnvironment.CanUserAddRows = false;

            // The reinstall button can be clicked only when config.CanReinstall returns true.
            btnFullReinstall.IsEnabled = config.CanReinstall();
        }
        #endregion // Controller Methods

        #region UI EventHandlers
        private void btnFullReinstall_Click(object sender, RoutedEventArgs e)
        {
            Installer.Model.Config config = (Installer.Model.Config)Application.Current.Properties["Config"];
            // A false result returns without installing and leaves the page open; any message to
            // the user is up to ValidateSetTargets.
            if (!config.ValidateSetTargets())
            {
                return;
            }

            bool success = config.FullReinstall();
            if (success)
            {
                // Exit code 0 ends the wizard once the install has succeeded.
                Application.Current.Shutdown(0);
            }
            else
            {
                MessageBox.Show(config.Error, "Install Error");
            }
        }

        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            Installer.Model.Config config = (Installer.Model.Config)Application.Current.Properties["Config"];

            if (!config.ValidateSetTargets())
            {
                return;
            }

            bool success = config.Install();
            if (success)
            {
                Application.Current.Shutdown(0);
            }
            else
            {
                MessageBox.Show(config.Error, "Install Error");
            }
        }
        #endregion // UI EventHandlers
    }
}
