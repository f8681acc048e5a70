using System;
using System.Windows;
using Installer.Model;
using RSG.Base.Logging;
using RSG.Base.Logging.Universal;
using RSG.Base.Windows;
using RSG.Base;
using Environment = System.Environment;
using System.IO;
using System.Text;
using Installer.Properties;
using System.Windows.Threading;

namespace Installer.View
{
    /// <summary>
    /// Installer application entry class
    /// </summary>
    public partial class App : Application
    {
        #region Constants
        private static readonly String AUTHOR = "Tools";
        private static readonly String EMAIL = "*tools@toolsteam.example";
        private static readonly String LOG_FILE = "installer.ulog";
        #endregion // Constants

        #region Constructor(s)

        public App()
        {
            try
            {
                // If building the config or the log throws, "Config" is never stored, and
                // OnStartup shuts the application down.
                Model.Config config = new Model.Config();

                // Setup log file
                String logfilename = Path.Combine(config.GameConfig.ToolsRootDir, "logs", LOG_FILE);
                LogFactory.Initialize();
                IUniversalLog log = LogFactory.CreateUniversalLog(logfilename);
                LogFactory.CreateUniversalLogFile(log);

                this.Properties["Config"] = config;
            }
            catch (Exception ex)
            {
                Log.Log__Exception(ex, "Unhandled exception in App constructor.");
                ExceptionStackTraceDlg dlg = new ExceptionStackTraceDlg(ex, AUTHOR, EMAIL);
                dlg.ShowDialog();
            }
        }

        #endregion // Constructor(s)

        /// <summary>
        /// Override the OnStartup handler, so when it is an automated install we can quit.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Arguments are joined back into one line with spaces for the parser.
            StringBuilder cmdLine = new StringBuilder();
            foreach (String arg in e.Args)
                cmdLine.AppendFormat("{0} ", arg);

            CommandLineParser parser = new CommandLineParser(cmdLine.ToString());

            // Check the configuration to see what we should do.
            // If we have arguments, and a previous Toolkit installation then we do not show UI.
            Model.Config config = (Model.Config)Application.Current.Properties["Config"];
            if (null == config)
            {
                // The constructor failed and showed why: open no page, and exit with -1.
                this.StartupUri = null;
                Application.Current.Shutdown(-1);
                return;
            }
            // The branch must be chosen before any unattended install so that install uses it.
            SetBranchConfig(parser, ref config);

            int result = 0;
            // Only with a previous install can the quickinstall, install or reinstall switches run
            // without UI. Only the first matching switch runs, checked in that order.
            if (config.CanReinstall())
            {
                bool earlyExit = false;
                if (parser.Parameters.ContainsKey("quickinstall"))
                {
                    if (!config.ValidateSetTargets())
                    {
                        // Exit code -1 for invalid targets or a failed install; 0 on success.
                        result = -1;
                    }
                    else if (!config.QuickReinstall())
                    {
                        result = -1;
                    }
                    earlyExit = true;
                }
                else if (parser.Parameters.ContainsKey("install"))
                {
                    if (!config.ValidateSetTargets())
                    {
                        result = -1;
                    }
                    else if (!config.Install())
                    {
                        result = -1;
                    }
                    earlyExit = true;
                }
                else if (parser.Parameters.ContainsKey("reinstall"))
                {
                    if (!config.ValidateSetTargets())
                    {
                        result = -1;
                    }
                    else if (!config.FullReinstall())
                    {
                        result = -1;
                    }
                    earlyExit = true;
                }

                // Without a matching switch the window opens as usual.
                if (earlyExit)
                    Application.Current.Shutdown(result);
            }
        }

        /// <summary>
        /// Selects the branch configuration named on the command line, if any.
        /// </summary>
        /// <param name="parser"></param>
        private void SetBranchConfig(CommandLineParser parser, ref Model.Config config)
        {
            if (parser.Parameters.ContainsKey("branch"))
            {
                int index = config.BranchConfig;
                String branch = parser.Parameters["branch"];
                System.Console.WriteLine(branch);

                for (int n = 0; n < config.BranchConfigs.Count; ++n)
                {
                    if (0 == String.Compare(config.BranchConfigs[n].Name, branch, true))
                    {
                        index = n;
                        break;
                    }
                }
            
                config.BranchConfig = index;
            }
        }

        /// <summary>
        /// Handles the DispatcherUnhandledException event. Brings up the exception stack trace dialog
        /// with the unhandled exception.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Log.Log__Exception(e.Exception, "Unhandled dispatcher exception.");
            ExceptionStackTraceDlg dlg = new ExceptionStackTraceDlg(e.Exception, AUTHOR, EMAIL);
            dlg.ShowDialog();
        }

    } // App
} // Installer.View
