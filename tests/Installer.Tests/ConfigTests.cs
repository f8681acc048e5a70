/*
 * Exercises Config end to end against a throwaway tools root: what it reads, the environment it
 * builds, target validation, the three install paths and the MotionBuilder plug-in section
 * rewrite. xUnit builds a new ConfigTests for every test, so each test gets its own random folder
 * tree, which Dispose deletes. Parallel runs are turned off because the tests set process-wide
 * environment variables and read them back. The expected branch, target, server and list values
 * come from the config.xml copied beside the test assembly.
 */
using System;
using System.IO;
using Installer.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Installer.Tests
{
    /// <summary>
    /// Drives Config as App and the pages do, on a temporary copy of tools/config.xml, a temporary
    /// home folder and two 3ds Max installs: version 14, checked in the config, and 13, not.
    /// </summary>
    public class ConfigTests : IDisposable
    {
        #region Member Data
        private String Root;
        private String ToolsRoot;
        private String Max2012;
        private String Max2011;
        private String MotionbuilderConfig;
        #endregion // Member Data

        #region Constructor(s)
        public ConfigTests()
        {
            // A random name keeps each test's files apart from other tests and from earlier runs.
            this.Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            this.ToolsRoot = Path.Combine(this.Root, "tools");
            this.Max2012 = this.MaxInstall("max2012");
            this.Max2011 = this.MaxInstall("max2011");
            Directory.CreateDirectory(this.ToolsRoot);
            // config.xml must be in the test output folder; its branches, targets, Perforce server
            // and lists are what the assertions expect.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "config.xml"), Path.Combine(this.ToolsRoot, "config.xml"));

            // Config's constructor reads the tools root from RS_TOOLSROOT, so it must be set
            // before any Config is built.
            Environment.SetEnvironmentVariable("RS_TOOLSROOT", this.ToolsRoot);
            // On platforms that derive the Personal folder from HOME, this keeps the MotionBuilder
            // file inside the temporary root rather than the real home.
            Environment.SetEnvironmentVariable("HOME", Path.Combine(this.Root, "home"));
            // Version 14 maps to max2012 and 13 to max2011, in the version=folder pairs separated
            // by ';' that the 3ds Max lookup splits.
            Environment.SetEnvironmentVariable("MAX_X64_INSTALLS", "14=" + this.Max2012 + ";13=" + this.Max2011);

            // DoNotVerify returns the path even though the folder doesn't exist yet.
            String documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
            String mbFolder = Path.Combine(documents, @"MB\2012-x64\config");
            Directory.CreateDirectory(mbFolder);
            // Only the folder is created here; tests that need the file write it themselves.
            this.MotionbuilderConfig = Path.Combine(mbFolder, Environment.MachineName + ".Application.txt");
        }

        public void Dispose()
        {
            // RS_TOOLSROOT, HOME and MAX_X64_INSTALLS are set again by the next test's
            // constructor, but variables written by an install stay set.
            Directory.Delete(this.Root, true);
        }
        #endregion // Constructor(s)

        #region Tests
        [Fact]
        public void LoadsToolsRootWithNoPreviousInstall()
        {
            // The new tools root has no local.xml, so nothing is reloaded and Math.Max(-1, 0)
            // selects the first branch.
            Config config = new Config();

            Assert.False(config.CanReinstall());
            Assert.Equal(-1, config.PreviousBranchIndex);
            Assert.Equal(0, config.BranchConfig);
            Assert.Equal(new String[] { "dev", "release" }, config.BranchConfigs.ConvertAll(b => b.Name));
            Assert.Equal(new String[] { "win64", "ps3" }, config.BranchConfigs[0].Targets.ConvertAll(t => t.Name));
            // In the copied config, dev's win64 target starts enabled and ps3 disabled.
            Assert.Equal(new bool[] { true, false }, config.BranchConfigs[0].Targets.ConvertAll(t => t.Enabled));
            Assert.Equal("localhost:1666", config.PerforceConfigs[0].Server);
            Assert.Equal(new String[] { "Artist", "Animator", "Programmer" }, config.UserConfig.UserTypes);
            Assert.Equal("North", config.UserConfig.Studio);
            Assert.Equal(new String[] { "Default", "Character" }, config.PipelineConfig.MaxToolsets);
            Assert.Equal(new String[] { "Error", "Warning", "Info" }, config.PipelineConfig.LogLevels);
        }

        [Fact]
        public void EnvironmentNamesBranchAndPerforceOnlyWhenIntegrated()
        {
            Config config = new Config();
            // Index 1 is release. The Perforce variables appear only after integration is switched
            // on, and the workspace set below reaches P4CLIENT because each call reads
            // PerforceConfigs[0] afresh.
            config.BranchConfig = 1;
            config.GenerateTempEnvironment();
            Assert.Equal("release", config.Environment["RS_BUILDBRANCH"]);
            Assert.Equal("sample", config.Environment["RS_PROJECT"]);
            Assert.False(config.Environment.ContainsKey("P4PORT"));

            config.PerforceIntegration = true;
            config.PerforceConfigs[0].Workspace = "jo_dev";
            config.GenerateTempEnvironment();
            Assert.Equal("localhost:1666", config.Environment["P4PORT"]);
            Assert.Equal("jo_dev", config.Environment["P4CLIENT"]);
        }

        [Fact]
        public void ValidatesTargetsOfSelectedBranch()
        {
            Config config = new Config();
            // The default branch, dev, has an enabled target. Release has none, so its error names
            // it, and -1 selects no branch at all.
            Assert.True(config.ValidateSetTargets());

            config.BranchConfig = 1;
            Assert.False(config.ValidateSetTargets());
            Assert.Contains("release", config.Error);

            config.BranchConfig = -1;
            Assert.False(config.ValidateSetTargets());
        }

        [Fact]
        public void InstallWritesChoicesAndSetsUpMaxAndMotionbuilder()
        {
            // The section ends in a blank line, which the rewrite needs (see the last test), and
            // holds one foreign path.
            File.WriteAllText(this.MotionbuilderConfig, "[AdditionnalPluginPath]\r\nCount = 1\r\nPlugInPath0 = C:\\a\r\n\r\n");
            Config config = new Config();
            config.UserConfig.Email = "jo@studio.example";
            config.UserConfig.UserType = 2;
            config.PerforceIntegration = true;
            config.PerforceConfigs[0].Workspace = "jo_dev";
            config.BranchConfig = 1;
            // Enabling release's second target lets ValidateSetTargets pass for branch 1.
            config.BranchConfigs[1].Targets[1].Enabled = true;
            // MaxToolset 1 picks the second tools-config variant, which the startup script is
            // expected to name as character.
            config.PipelineConfig.MaxToolset = 1;
            config.PipelineConfig.UseXge = true;

            Assert.True(config.ValidateSetTargets());
            Assert.True(config.Install(), config.Error);

            // A second Config reads the local.xml just written, so each assertion checks that one
            // choice survived the round trip.
            Config previous = new Config();
            Assert.True(previous.CanReinstall());
            Assert.Equal(1, previous.PreviousBranchIndex);
            Assert.Equal(1, previous.BranchConfig);
            Assert.True(previous.BranchConfigs[1].Targets[1].Enabled);
            Assert.Equal("jo@studio.example", previous.UserConfig.Email);
            Assert.Equal(2, previous.UserConfig.UserType);
            Assert.True(previous.PerforceIntegration);
            Assert.Equal("jo_dev", previous.PerforceConfigs[0].Workspace);
            Assert.Equal(1u, previous.PipelineConfig.MaxToolset);
            Assert.True(previous.PipelineConfig.UseXge);

            // Only version 14, the one checked in the config, is set up: its folder gets a
            // 3dsmax.log naming the tools root and a startup script, while the max2011 folder
            // stays untouched.
            Assert.Contains("RS_NEW_TOOLSROOT=" + this.ToolsRoot, File.ReadAllText(Path.Combine(this.Max2012, "3dsmax.log")));
            Assert.False(File.Exists(Path.Combine(this.Max2011, "3dsmax.log")));
            String script = File.ReadAllText(Path.Combine(this.Max2012, "scripts", "startup", "solvitra_max_init.ms"));
            Assert.Contains("toolset:\"character\"", script);
            Assert.Contains(this.ToolsRoot, script);

            // The tools' own plug-in folder is now entry 0 of the MotionBuilder section.
            Assert.Contains("PlugInPath0 = " + this.MotionbuilderPath(), File.ReadAllText(this.MotionbuilderConfig));
        }

        [Fact]
        public void QuickReinstallWritesEnvironmentWithoutMax()
        {
            Config config = new Config();
            // QuickReinstall skips the application steps, so no 3dsmax.log appears, but the
            // variables and local.xml are written, with dev as the default branch.
            Assert.True(config.QuickReinstall(), config.Error);

            Assert.Equal("dev", Environment.GetEnvironmentVariable("RS_BUILDBRANCH"));
            Assert.True(File.Exists(Path.Combine(this.ToolsRoot, "local.xml")));
            Assert.False(File.Exists(Path.Combine(this.Max2012, "3dsmax.log")));
        }

        [Fact]
        public void FullReinstallRemovesPreviousVariables()
        {
            Config config = new Config();
            config.PerforceIntegration = true;
            // The first install records P4PORT in local.xml's environment, and the second Config
            // reads it back as the previous environment.
            Assert.True(config.QuickReinstall(), config.Error);
            Assert.Equal("localhost:1666", Environment.GetEnvironmentVariable("P4PORT"));

            Config again = new Config();
            again.PerforceIntegration = false;
            // FullReinstall clears every previous variable before setting the new ones: with
            // integration off, P4PORT stays removed, while RS_TOOLSROOT is set again.
            Assert.True(again.FullReinstall(), again.Error);
            Assert.Null(Environment.GetEnvironmentVariable("P4PORT"));
            Assert.Equal(this.ToolsRoot, Environment.GetEnvironmentVariable("RS_TOOLSROOT"));
        }

        [Fact]
        public void InstallFailsWhenMaxCannotStart()
        {
            // Without 3dsmax.exe in the version 14 folder, the 3ds Max step fails, and Install
            // reports this through false and a non-empty Error.
            File.Delete(Path.Combine(this.Max2012, "3dsmax.exe"));
            Config config = new Config();

            Assert.False(config.Install());
            Assert.False(String.IsNullOrEmpty(config.Error));
        }

        /// <summary>
        /// {0} becomes the tools plug-in path, and the expected lines are joined with |. In the
        /// first case the tools path moves to entry 0 and the old entries shift down, Count stays
        /// 3, and PlugInPath3, past Count, is dropped; C:\\a comes back as C:\a, while \\srv\b
        /// keeps its prefix. In the second case, Count 0 means the leftover PlugInPath0 is ignored,
        /// leaving only the tools path and Count 1.
        /// </summary>
        [Theory]
        [InlineData("Count = 3\r\nPlugInPath0 = C:\\\\a\r\nPlugInPath1 = {0}\r\nPlugInPath2 = \\\\srv\\b\r\nPlugInPath3 = E:\\c",
                    "Count = 3|PlugInPath0 = {0}|PlugInPath1 = C:\\a|PlugInPath2 = \\\\srv\\b")]
        [InlineData("Count = 0\r\nPlugInPath0 = C:\\a",
                    "Count = 1|PlugInPath0 = {0}")]
        public void MotionbuilderSectionRewritten(String entries, String expected)
        {
            // Sections before and after the plug-in section check that the rewrite leaves them as
            // they were.
            String text = "[Main]\r\nX = 1\r\n\r\n[AdditionnalPluginPath]\r\n" + String.Format(entries, this.MotionbuilderPath()) + "\r\n\r\n[Other]\r\n";
            File.WriteAllText(this.MotionbuilderConfig, text);
            new AutodeskMotionbuilder().UpdateMotionbuilderConfigs();

            // Carriage returns are removed before comparing, so only line content is checked, not
            // the line-ending style.
            String written = File.ReadAllText(this.MotionbuilderConfig).Replace("\r", "");
            String section = "[AdditionnalPluginPath]\n" + String.Format(expected, this.MotionbuilderPath()).Replace("|", "\n") + "\n\n[Other]\n";
            Assert.Equal("[Main]\nX = 1\n\n" + section, written);
        }

        [Fact]
        public void MotionbuilderSectionWithoutBlankLineLeftUnchanged()
        {
            // With no blank line after the section, the file must come back byte for byte.
            String text = "[AdditionnalPluginPath]\r\nCount = 1\r\nPlugInPath0 = C:\\a";
            File.WriteAllText(this.MotionbuilderConfig, text);
            new AutodeskMotionbuilder().UpdateMotionbuilderConfigs();

            Assert.Equal(text, File.ReadAllText(this.MotionbuilderConfig));
        }
        #endregion // Tests

        #region Private Methods
        /// <summary>
        /// A 3ds Max install folder holding the stand-in program and scripts/startup.
        /// </summary>
        private String MaxInstall(String name)
        {
            String folder = Path.Combine(this.Root, name);
            Directory.CreateDirectory(Path.Combine(folder, "scripts", "startup"));
            // 3dsmax.exe must be in the test output folder; InstallFailsWhenMaxCannotStart deletes
            // this copy to make the 3ds Max step fail.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "3dsmax.exe"), Path.Combine(folder, "3dsmax.exe"));
            return folder;
        }

        /// <summary>
        /// The tools' own MotionBuilder 2012 plug-in folder, entry 0 of the section.
        /// </summary>
        private String MotionbuilderPath()
        {
            // Built from the per-test tools root, so the expected entry 0 changes with each test's
            // random folder.
            return Path.Combine(this.ToolsRoot, @"dcc\current", "motionbuilder2012", "plugins", "x64");
        }
        #endregion // Private Methods
    } // ConfigTests
} // Installer.Tests
