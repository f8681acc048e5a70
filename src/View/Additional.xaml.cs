/*
 * Third page of the wizard. It reads the shared Config from the application properties and binds
 * two combo boxes to PipelineConfig, then binds the advanced group box to UserConfig. Next moves
 * on to the Info page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using Installer.Model;

namespace Installer.View
{
    /// <summary>
    /// Interaction logic for Additional.xaml
    /// </summary>
    public partial class Additional : Page
    {
        #region Controller Methods
        public Additional() : base()             
        {
            this.InitializeComponent();

            // Config must already be stored under "Config" in Application.Current.Properties
            // before this page is built.
            Installer.Model.Config config = (Installer.Model.Config)Application.Current.Properties["Config"];
            this.DataContext = config.PipelineConfig;
             // ItemsSource supplies the strings, and SelectedIndex is bound to the stored index,
             // so LogLevel 0 selects the first entry of LogLevels.
             comboLogLevel.SetBinding(ComboBox.ItemsSourceProperty, new System.Windows.Data.Binding("LogLevels"));
             comboLogLevel.SetBinding(ComboBox.SelectedIndexProperty, new System.Windows.Data.Binding("LogLevel"));
             comboMaxToolset.SetBinding(ComboBox.ItemsSourceProperty, new System.Windows.Data.Binding("MaxToolsets"));
             comboMaxToolset.SetBinding(ComboBox.SelectedIndexProperty, new System.Windows.Data.Binding("MaxToolset"));
            
            // Overrides the page's DataContext for the group box and everything inside it, so
            // bindings there resolve against UserConfig.
            this.GroupBoxAdvanced.DataContext = config.UserConfig;
            this.MaxSuperUserCheck.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding("IsSuperUser"));
            // This path resolves against the check box's inherited DataContext: PipelineConfig if
            // it sits outside GroupBoxAdvanced, UserConfig if inside.
            this.checkXGE.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding("UseXge"));
        }
        #endregion // Controller Methods

        #region UI EventHandlers
        /// <summary>
        /// A new Info page is created on each click, so the Info constructor runs again and its
        /// environment is regenerated.
        /// </summary>
        private void next_Click(object sender, RoutedEventArgs e)
        {
            NavigationService NavService = NavigationService.GetNavigationService(this);
            Info info = new Info();
            NavService.Navigate(info);
        }
        #endregion // UI EventHandlers
    }
}
