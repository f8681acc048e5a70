/*
 * Runs a MAXScript configuration step inside each installed 3ds Max version that the game config
 * marks as checked. DoInstall stores the environment it is given, then walks the 64-bit and then
 * the 32-bit version maps from Autodesk3dsmax, asks the config for each version's check flag, and
 * calls DoInstallSingle for every flagged one. DoInstallSingle writes a startup script into that
 * install's scripts\startup folder, launches 3dsmax.exe to run it and quit, and waits for the
 * process to end. PreviousEnvironment is the shared state: DoInstall must set it before
 * DoInstallSingle copies it into the child process, and DoInstall returns true whatever happens
 * per version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

using RSG.Interop.Autodesk3dsmax;
using RSG.Base.Logging;
using RSG.Base.ConfigParser;

namespace Installer.Model
{
    internal class AutodeskMax
    {
        #region Member Data
        Config Config;
        Dictionary<String, String> PreviousEnvironment;
        /// <summary>
        /// Maps the numeric version key to the versionSubdir passed to the script; DoInstallSingle
        /// parses the key with Double.Parse, so "14" gives "max2012", and a key missing here throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<double, string> VERSION_DIRS = new Dictionary<double, string>()
        {
            { 0, "maxBlank" },
            { 11, "max2009" },
            { 12, "max2010" },
            { 13, "max2011" },
            { 14, "max2012" }
        };
        #endregion // Member Data

        #region Constructor(s)

        public AutodeskMax(Config config)
        {
            this.Config = config;
        }

        #endregion // Constructor(s)

        #region Public Methods

        /// <summary>
        /// Setup script start to kick off the config switch for each of the wanted
        /// 3dsmax versions.
        /// </summary>
        public bool DoInstall(bool uninstall, bool force, Dictionary<String, String> prevEnvironment)
        {
            this.PreviousEnvironment = prevEnvironment;
            ConfigCoreView coreView = this.Config.GameConfig.ConfigCoreView;

            // Either version map may be null, in which case that architecture is skipped.
            if (Autodesk3dsmax.X64Versions != null)
            {
                foreach (KeyValuePair<String, String> kvp in Autodesk3dsmax.X64Versions)
                {
                    bool check = false;
                    if (null != kvp.Key)
                    {
                        // For key "14" the query path is
                        // /config/install/maxinstalls/max[@version=14]/@check.
                        coreView.query(String.Format("/config/install/maxinstalls/max[@version={0}]/@check", kvp.Key), out check);
                        if (check)
                            DoInstallSingle(kvp.Value, kvp.Key, true);
                    }
                }
            }

            if (Autodesk3dsmax.X86Versions != null)
            {
                foreach (KeyValuePair<String, String> kvp in Autodesk3dsmax.X86Versions)
                {
                    bool check = false;
                    if (null != kvp.Key)
                    {
                        // Same lookup as for 64-bit, but the install is run with is64 false.
                        coreView.query(String.Format("/config/install/maxinstalls/max[@version={0}]/@check", kvp.Key), out check);
                        if (check)
                            DoInstallSingle(kvp.Value, kvp.Key, false);
                    }
                }
            }

            return true;
        }

        #endregion // Public Methods

        #region Private Methods

        /// <summary>
        /// Setup script start to kick off the config switch.
        /// </summary>
        private void DoInstallSingle(String maxpath, String version, bool is64)
        {
            // MaxVariant is cast to an int and used as the index into MaxVariants to pick the
            // toolset name.
            int variantIdx = (int)this.Config.GameConfig.MaxVariant;
            String toolset = this.Config.GameConfig.MaxVariants[variantIdx];
            String verDir = VERSION_DIRS[Double.Parse(version)];

            String startupFolder = System.IO.Path.Combine(maxpath, "scripts", "startup");
            String tempScriptFile = System.IO.Path.Combine(startupFolder, "solvitra_max_init.ms");
            String cleanFile = System.IO.Path.Combine(this.Config.GameConfig.ToolsRootDir, "dcc", "common", "configswitch_clean.ms");
            // The path is embedded in a MAXScript string literal, where a backslash would start an
            // escape, so it is written with forward slashes.
            cleanFile = cleanFile.Replace(@"\", @"/");
            String fileIn = String.Format("RsUpdateMaxSystemPaths \"UNUSED\" versionSubdir:\"{0}\" isX64:", verDir);
            // ToLower applies only to this appended part, so True becomes "true" and the toolset
            // name is lowercased too. With is64 true and toolset "Foo", fileIn ends with
            // isX64:true toolset:"foo".
            fileIn += String.Format("{0} toolset:\"{1}\"", is64, toolset).ToLower();

            // A stale script from an earlier run is removed first.
            if (File.Exists(tempScriptFile))
            {
                try
                {
                    File.Delete(tempScriptFile);
                }
                catch (Exception ex)
                {
                    Log.Log__Exception(ex, "Failed to delete old initialisation script: {0}.  Clearing readonly flag.", tempScriptFile);
                    // Delete is not retried; clearing the attributes lets the StreamWriter below
                    // overwrite the file instead.
                    File.SetAttributes(tempScriptFile, FileAttributes.Normal);
                }
            }

            // No startup folder is taken to mean the version is no longer installed, so nothing is
            // written or launched.
            if (System.IO.Directory.Exists(startupFolder))
            {
                StreamWriter sw = new StreamWriter(tempScriptFile);
                // The clean script is loaded before the RsUpdateMaxSystemPaths call, so the call
                // runs after it.
                sw.Write(String.Format("filein \"{0}\"\n\n", cleanFile));
                sw.Write(String.Format(fileIn));
                sw.Close();

                String maxExe = System.IO.Path.Combine(maxpath, "3dsmax.exe");
                // The script runs at startup, quitMax #noPrompt closes Max afterwards, and -silent
                // keeps dialogs from blocking the unattended run.
                String maxArgs = String.Format("-U MAXScript \"{0}\" -mxs \"quitMax #noPrompt\" -silent", tempScriptFile);

                Process maxProcess = new Process();
                maxProcess.StartInfo.FileName = maxExe;
                maxProcess.StartInfo.Arguments = maxArgs;
                // EnvironmentVariables can only be applied to the child when UseShellExecute is
                // false.
                maxProcess.StartInfo.UseShellExecute = false;

                // Set process environment
                foreach (KeyValuePair<String, String> entry in this.PreviousEnvironment)
                {
                    // The saved environment overwrites matching inherited variables;
                    // PreviousEnvironment must be non-null here.
                    maxProcess.StartInfo.EnvironmentVariables[entry.Key] = entry.Value;
                }

                // We are installing 3dsmax, so any previous RS_TOOLSROOT? This is possible
                // in SIT where we shadow our production installations.
                if (maxProcess.StartInfo.EnvironmentVariables.ContainsKey("RS_PREV_TOOLSROOT"))
                {
                    maxProcess.StartInfo.EnvironmentVariables["RS_TOOLSROOT"] = 
                        maxProcess.StartInfo.EnvironmentVariables["RS_PREV_TOOLSROOT"];
                }
                // Add, unlike the indexer above, throws if RS_NEW_TOOLSROOT is already in the
                // copied environment.
                maxProcess.StartInfo.EnvironmentVariables.Add("RS_NEW_TOOLSROOT", this.Config.GameConfig.ToolsRootDir);
                maxProcess.Start();
                // Waiting makes each version's Max run finish before the next one starts.
                maxProcess.WaitForExit();
                maxProcess.Dispose();
            }
            else
            {
                Log.Log__Warning("Autodesk 3dsmax install startup path {0} does not exist.  Version uninstalled?  Ignoring.", startupFolder);
            }
        }

        #endregion // Private Methods
    } // AutodeskMax
} // Installer.Model
