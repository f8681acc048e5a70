/*
 * Second page of the wizard, where the user picks a branch and switches its targets on or off. The
 * combo box lists config.BranchConfigs and binds its selected index to Config's BranchConfig. On a
 * selection change, the targets grid is filled from the chosen branch. Clicks in the grid's second
 * column flip a target's Enabled flag. Next moves on to the Additional page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Navigation;
using Installer.Model;

namespace Installer.View
{
    /// <summary>
    /// Interaction logic for Project.xaml
    /// </summary>
    public partial class Project : Page
    {
        #region Controller Methods
        public Project() : base()
        {
            this.InitializeComponent();

            Installer.Model.Config config = (Installer.Model.Config)Application.Current.Properties["Config"];
            
            
            this.DataContext = config;
            this.comboBranch.ItemsSource = config.BranchConfigs;
            // SelectedIndex is bound to the BranchConfig path on Config, the page's DataContext,
            // so the chosen branch is held as an index into BranchConfigs.
            this.comboBranch.SetBinding( ComboBox.SelectedIndexProperty, new System.Windows.Data.Binding( "BranchConfig" ) );

            // A negative PreviousBranchIndex means none is stored; otherwise, for example, 2
            // selects the third branch.
            if (config.PreviousBranchIndex >= 0)
            {
                this.comboBranch.SelectedIndex = config.PreviousBranchIndex;
            }
        }
        #endregion // Controller Methods

        #region UI EventHandlers
        private void next_Click(object sender, RoutedEventArgs e)
        {
            NavigationService NavService = NavigationService.GetNavigationService(this);
            Additional add = new Additional();
            NavService.Navigate(add);
        }

        private void branchCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared; the grid is then emptied.
            if (comboBranch.SelectedItem != null)
            {
                gridTargets.ItemsSource = ((Installer.Model.BranchConfig)comboBranch.SelectedItem).Targets;
                gridTargets.DataContext = ((Installer.Model.BranchConfig)comboBranch.SelectedItem).Targets;
                // Columns are rebound on every change: the first column is text bound to Name, the
                // second is a check box bound to Enabled.
                Binding bindName = new Binding("Name");
                ((DataGridTextColumn)gridTargets.Columns[0]).Binding = bindName;
                Binding bindEnabled = new Binding("Enabled");
                ((DataGridCheckBoxColumn)gridTargets.Columns[1]).Binding = bindEnabled;
                gridTargets.CanUserAddRows = false;
            }
            else
            {
                gridTargets.ItemsSource = null;
            }
        }

        //HACK-- use mouse clicks to check boxes
        //ComboboxColumns need one click to activate, check box needs two
        private void gridTargets_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // e.Source is cast to DataGrid, so this handler expects events raised by a DataGrid.
            DataGrid grid = (DataGrid)e.Source;
            // Iterate all cells that were "selected" by the single click.  
            // Use this to identify cell that was hit.  
            foreach (DataGridCellInfo cell in grid.SelectedCells)
            {
                // Only cells in the second column toggle; a target with Enabled true becomes false
                // and the reverse.
                if (cell.Column == gridTargets.Columns[1])
                {
                    TargetConfig target = (TargetConfig)cell.Item;
                    target.Enabled = !target.Enabled;
                }

            }
        }

        private void gridTarget_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // AddedCells holds only cells newly added to the selection, so clicking a cell that is
            // already selected does not reach this loop.
            foreach (DataGridCellInfo cell in e.AddedCells)
            {
                if (cell.Column == gridTargets.Columns[1])
                {
                    TargetConfig target = (TargetConfig)cell.Item;
                    target.Enabled = !target.Enabled;
                }
            }
        }
        #endregion // UI EventHandlers
    }
}
