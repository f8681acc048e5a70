/*
 * Builds the installer's choices from the tools config and, when present, from local.xml in the
 * tools root, and then applies them. The constructor fills the user, Perforce, pipeline and branch
 * settings from the tools config. It then lets local.xml's values override them, and remembers the
 * previous install's branch index and environment. Callers may change these objects;
 * GenerateTempEnvironment turns the current choices into variables, and all three install methods
 * go through DoInstall, which sets those variables, rewrites local.xml and can run the 3ds Max and
 * MotionBuilder steps. Any failure inside DoInstall becomes a false result, with Error holding the
 * exception message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using RSG.Base.ConfigParser;
using RSG.Base.Logging;

namespace Installer.Model
{
    /// <summary>
    /// The installer's choices: read from the tools config and from local.xml, the record of the
    /// previous install, and written back by the install.
    /// </summary>
    internal class Config
    {
        #region Constants
        private static readonly String LOCAL_FILE = "local.xml";
        #endregion // Constants

        #region Member Data
        /// <summary>
        /// The environment of the previous install, as read from local.xml; empty when none.
        /// </summary>
        private Dictionary<String, String> PreviousEnvironment;
        /// <summary>
        /// Set once by the constructor: true only when local.xml existed; a local.xml that fails to
        /// parse makes the constructor throw instead.
        /// </summary>
        private bool LocalConfigRead;
        #endregion // Member Data

        #region Properties
        public ConfigGameView GameConfig
        {
            get;
            private set;
        }

        public UserConfig UserConfig
        {
            get;
            private set;
        }

        public List<PerforceConfig> PerforceConfigs
        {
            get;
            private set;
        }

        public bool PerforceIntegration
        {
            get;
            set;
        }

        public PipelineConfig PipelineConfig
        {
            get;
            private set;
        }

        public List<BranchConfig> BranchConfigs
        {
            get;
            private set;
        }

        /// <summary>
        /// The selected index into BranchConfigs.
        /// </summary>
        public int BranchConfig
        {
            get;
            set;
        }

        /// <summary>
        /// The index into BranchConfigs of local.xml's branch, -1 if none.
        /// </summary>
        public int PreviousBranchIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// The variables the install sets, made by GenerateTempEnvironment.
        /// </summary>
        public Dictionary<String, String> Environment
        {
            get;
            private set;
        }

        public String Error
        {
            get;
            private set;
        }
        #endregion // Properties

        #region Constructor(s)
        /// <summary>
        /// The order matters: the tools config supplies every default first, and only afterwards
        /// does local.xml overwrite the fields it names, so an attribute missing from local.xml
        /// keeps the tools-config default. Throws when config.xml or local.xml can't be read, or
        /// when a numeric attribute of local.xml isn't a number.
        /// </summary>
        public Config()
        {
            this.GameConfig = new ConfigGameView();
            ConfigCoreView core = this.GameConfig.ConfigCoreView;
            String localFile = Path.Combine(this.GameConfig.ToolsRootDir, LOCAL_FILE);
            ConfigCoreView local = null;
            // local stays null when there is no previous install, and every local.xml step below
            // is skipped.
            if (File.Exists(localFile))
                local = new ConfigCoreView(localFile);
            this.LocalConfigRead = (null != local);

            String value;
            bool flag;
            List<String> values;

            this.UserConfig = new UserConfig();
            // The list overload of query gives an empty list, not null, when nothing matches, so
            // UserTypes, LogLevels and the branch loop need no null checks.
            core.query("/config/usertypes/usertype/@name", out values);
            this.UserConfig.UserTypes = values;
            if (core.query("/config/studio/@name", out value))
                this.UserConfig.Studio = value;
            // The login name is only a default; local.xml's user name replaces it below.
            this.UserConfig.UserName = System.Environment.UserName;

            this.PerforceConfigs = new List<PerforceConfig>();
            foreach (ConfigPerforceInfo info in this.GameConfig.PerforceInfos)
                this.PerforceConfigs.Add(new PerforceConfig(info));

            this.PipelineConfig = new PipelineConfig();
            core.query("/config/loglevels/level/@name", out values);
            this.PipelineConfig.LogLevels = values;
            // MaxToolsets gets the variant names and MaxToolset the default index; local.xml may
            // override the index below.
            this.PipelineConfig.MaxToolsets = this.GameConfig.MaxVariants;
            this.PipelineConfig.MaxToolset = this.GameConfig.MaxVariant;

            this.BranchConfigs = new List<BranchConfig>();
            core.query("/config/branches/branch/@name", out values);
            for (int n = 0; n < values.Count; ++n)
            {
                BranchConfig branch = new BranchConfig();
                branch.Name = values[n];
                List<String> targets;
                // XPath positions start at 1, so the n-th name counted from 0 is addressed as
                // branch[n + 1]; with branches dev and release, n = 1 queries branch[2].
                core.query(String.Format("/config/branches/branch[{0}]/target/@name", n + 1), out targets);
                for (int t = 0; t < targets.Count; ++t)
                {
                    TargetConfig target = new TargetConfig();
                    target.Name = targets[t];
                    // A missing or non-boolean enabled attribute leaves flag false, so such a
                    // target starts disabled.
                    core.query(String.Format("/config/branches/branch[{0}]/target[{1}]/@enabled", n + 1, t + 1), out flag);
                    target.Enabled = flag;
                    branch.Targets.Add(target);
                }
                this.BranchConfigs.Add(branch);
            }

            this.PreviousEnvironment = new Dictionary<String, String>();
            // -1 remains when there is no local.xml, or when its branch name isn't among the tools
            // config's branches.
            this.PreviousBranchIndex = -1;
            if (null != local)
            {
                if (local.query("/local/user/@name", out value))
                    this.UserConfig.UserName = value;
                if (local.query("/local/user/@email", out value))
                    this.UserConfig.Email = value;
                if (local.query("/local/user/@type", out value))
                    this.UserConfig.UserType = int.Parse(value);
                // The bool overload sets flag to false when the attribute is absent, so a missing
                // superuser, integration or xge attribute turns that setting off.
                local.query("/local/user/@superuser", out flag);
                this.UserConfig.IsSuperUser = flag;

                local.query("/local/perforce/@integration", out flag);
                this.PerforceIntegration = flag;
                // Only the first Perforce entry is overridden, and this indexing needs the tools
                // config to list at least one server.
                if (local.query("/local/perforce/@server", out value))
                    this.PerforceConfigs[0].Server = value;
                if (local.query("/local/perforce/@workspace", out value))
                    this.PerforceConfigs[0].Workspace = value;
                if (local.query("/local/perforce/@username", out value))
                    this.PerforceConfigs[0].Username = value;

                if (local.query("/local/pipeline/@loglevel", out value))
                    this.PipelineConfig.LogLevel = int.Parse(value);
                local.query("/local/pipeline/@xge", out flag);
                this.PipelineConfig.UseXge = flag;
                if (local.query("/local/pipeline/@maxtoolset", out value))
                    this.PipelineConfig.MaxToolset = uint.Parse(value);

                // With no branch element, value is an empty name that normally matches no branch,
                // so FindIndex returns -1.
                local.query("/local/branch/@name", out value);
                this.PreviousBranchIndex = this.BranchConfigs.FindIndex(delegate(BranchConfig branch) { return branch.Name == value; });
                if (this.PreviousBranchIndex >= 0)
                {
                    // Targets are matched by name, not position, so a target added to the tools
                    // config since the previous install keeps its default, and one no longer
                    // listed is ignored.
                    foreach (TargetConfig target in this.BranchConfigs[this.PreviousBranchIndex].Targets)
                    {
                        if (local.query(String.Format("/local/branch/target[@name='{0}']/@enabled", target.Name), out flag))
                            target.Enabled = flag;
                    }
                }

                // Names and values pair by position: the n-th name's value is read from variable[n
                // + 1]. A repeated name keeps its last value.
                local.query("/local/environment/variable/@name", out values);
                for (int n = 0; n < values.Count; ++n)
                {
                    local.query(String.Format("/local/environment/variable[{0}]/@value", n + 1), out value);
                    this.PreviousEnvironment[values[n]] = value;
                }
            }
            // Math.Max maps -1 to 0, so a local.xml naming release gives 1 and no previous branch
            // gives 0, the first branch. With no branches at all, 0 is out of range and
            // SelectedBranch returns null.
            this.BranchConfig = Math.Max(this.PreviousBranchIndex, 0);
        }
        #endregion // Constructor(s)

        #region Public Methods
        /// <summary>
        /// True when a previous install's local.xml was read.
        /// </summary>
        public bool CanReinstall()
        {
            return this.LocalConfigRead;
        }

        /// <summary>
        /// Makes the variables the install sets from the branch and Perforce choices.
        /// </summary>
        public void GenerateTempEnvironment()
        {
            String project;
            // A missing project attribute yields an empty RS_PROJECT, not a missing key.
            this.GameConfig.ConfigCoreView.query("/config/project/@name", out project);

            // A new dictionary on each call, so a variable from an earlier call, such as P4PORT
            // before integration was switched off, doesn't linger.
            this.Environment = new Dictionary<String, String>();
            this.Environment["RS_TOOLSROOT"] = this.GameConfig.ToolsRootDir;
            this.Environment["RS_PROJECT"] = project;
            // With no branch selected, RS_BUILDBRANCH is left out rather than set empty.
            if (null != this.SelectedBranch)
                this.Environment["RS_BUILDBRANCH"] = this.SelectedBranch.Name;
            if (this.PerforceIntegration)
            {
                this.Environment["P4PORT"] = this.PerforceConfigs[0].Server;
                this.Environment["P4CLIENT"] = this.PerforceConfigs[0].Workspace;
                this.Environment["P4USER"] = this.PerforceConfigs[0].Username;
            }
        }

        /// <summary>
        /// False, with Error set, when no branch is selected or none of its targets is enabled.
        /// </summary>
        public bool ValidateSetTargets()
        {
            BranchConfig branch = this.SelectedBranch;
            if (null == branch)
            {
                this.Error = "No branch is selected.";
            }
            else
            {
                // The first enabled target is enough. Error is not cleared on success, so it may
                // still hold an earlier message.
                foreach (TargetConfig target in branch.Targets)
                {
                    if (target.Enabled)
                        return true;
                }
                this.Error = String.Format("No target of branch {0} is enabled.", branch.Name);
            }
            // Both failure paths reach this warning with their own Error text.
            Log.Log__Warning("{0}", this.Error);
            return false;
        }

        /// <summary>
        /// Sets the environment, writes local.xml and sets up 3ds Max and MotionBuilder.
        /// </summary>
        public bool Install()
        {
            return this.DoInstall(false, true);
        }

        /// <summary>
        /// Sets the environment and writes local.xml only.
        /// </summary>
        public bool QuickReinstall()
        {
            return this.DoInstall(false, false);
        }

        /// <summary>
        /// Removes the previous install's variables, then installs as Install does.
        /// </summary>
        public bool FullReinstall()
        {
            return this.DoInstall(true, true);
        }
        #endregion // Public Methods

        #region Private Methods
        /// <summary>
        /// The selected branch, null when none is.
        /// </summary>
        private BranchConfig SelectedBranch
        {
            get
            {
                // BranchConfig is freely settable, so -1 or any value past the end, as with an
                // empty branch list, means no selection.
                if (this.BranchConfig < 0 || this.BranchConfig >= this.BranchConfigs.Count)
                    return null;
                return this.BranchConfigs[this.BranchConfig];
            }
        }

        private bool DoInstall(bool uninstall, bool applications)
        {
            try
            {
                // Old variables are cleared before the new ones are set. A name in both, like
                // RS_TOOLSROOT, ends with its new value, while one only in the old install, like
                // P4PORT after integration is switched off, ends removed.
                if (uninstall)
                {
                    foreach (String name in this.PreviousEnvironment.Keys)
                    {
                        // A null value deletes the variable, here for this process and on the next
                        // line for the user's persistent environment.
                        System.Environment.SetEnvironmentVariable(name, null);
                        System.Environment.SetEnvironmentVariable(name, null, EnvironmentVariableTarget.User);
                    }
                }

                // Must run before WriteLocalConfig, which saves this.Environment.
                this.GenerateTempEnvironment();
                foreach (KeyValuePair<String, String> entry in this.Environment)
                {
                    // Setting the process copy lets this process, and programs it starts
                    // afterwards, see the values at once; the User target keeps them for later
                    // sessions.
                    System.Environment.SetEnvironmentVariable(entry.Key, entry.Value);
                    System.Environment.SetEnvironmentVariable(entry.Key, entry.Value, EnvironmentVariableTarget.User);
                }
                // Nothing is rolled back: if a later step throws, the variables already set and
                // the local.xml already written stay.
                this.WriteLocalConfig();
                // Copies the chosen toolset index onto GameConfig before the application steps
                // receive this Config.
                this.GameConfig.MaxVariant = this.PipelineConfig.MaxToolset;

                if (applications)
                {
                    // The uninstall flag fills both of the 3ds Max step's first two parameters,
                    // along with the previous install's variables.
                    new AutodeskMax(this).DoInstall(uninstall, uninstall, this.PreviousEnvironment);
                    new AutodeskMotionbuilder().UpdateMotionbuilderConfigs();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends here, including the one WriteLocalConfig
                // raises when no branch is selected; it is logged, its message becomes Error, and
                // the caller gets false.
                Log.Log__Exception(ex, "Install failed.");
                this.Error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes the choices and the environment to local.xml in the tools root.
        /// </summary>
        private void WriteLocalConfig()
        {
            // Only the first Perforce entry and the selected branch are written, matching what the
            // constructor reads back. With no branch selected, SelectedBranch.Name throws.
            PerforceConfig perforce = this.PerforceConfigs[0];
            XElement branch = new XElement("branch", new XAttribute("name", this.SelectedBranch.Name));
            foreach (TargetConfig target in this.SelectedBranch.Targets)
                branch.Add(new XElement("target", new XAttribute("name", target.Name), new XAttribute("enabled", target.Enabled)));
            XElement environment = new XElement("environment");
            foreach (KeyValuePair<String, String> entry in this.Environment)
                environment.Add(new XElement("variable", new XAttribute("name", entry.Key), new XAttribute("value", entry.Value ?? String.Empty)));

            // The element and attribute names must match the paths the constructor queries, for
            // example /local/pipeline/@maxtoolset, or the values won't be restored next time.
            XElement local = new XElement("local",
                new XElement("user",
                    new XAttribute("name", this.UserConfig.UserName),
                    new XAttribute("email", this.UserConfig.Email ?? String.Empty),
                    new XAttribute("type", this.UserConfig.UserType),
                    new XAttribute("superuser", this.UserConfig.IsSuperUser)),
                new XElement("perforce",
                    new XAttribute("integration", this.PerforceIntegration),
                    new XAttribute("server", perforce.Server ?? String.Empty),
                    new XAttribute("workspace", perforce.Workspace ?? String.Empty),
                    new XAttribute("username", perforce.Username ?? String.Empty)),
                branch,
                new XElement("pipeline",
                    new XAttribute("xge", this.PipelineConfig.UseXge),
                    new XAttribute("loglevel", this.PipelineConfig.LogLevel),
                    new XAttribute("maxtoolset", this.PipelineConfig.MaxToolset)),
                environment);
            // Save replaces any earlier local.xml completely.
            local.Save(Path.Combine(this.GameConfig.ToolsRootDir, LOCAL_FILE));
        }
        #endregion // Private Methods
    } // Config
} // Installer.Model
