/*
 * Rewrites the [AdditionnalPluginPath] section of the MotionBuilder 2010 and 2012 per-machine
 * application configs so that entry 0 points at the tools root's dcc\current\<version>\plugins\x64
 * folder. UpdateMotionbuilderConfigs builds both file paths and calls UpdateMotionbuilderConfig,
 * which cuts the section out up to the first blank line. GetAdditionalPlugInPathEntries keeps the
 * other entries, dropping those already pointing at that version's plugins\x64 folder. The kept
 * entries are renumbered after the new one, the file is rewritten and a .bak copy of the old one
 * is kept; any failure, including a missing file, is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using RSG.Interop.Autodesk3dsmax;
using RSG.Base.Logging;
using System.Security.Principal;
using RSG.Base.ConfigParser;

namespace Installer.Model
{
    class AutodeskMotionbuilder
    {
        #region Constructor(s)
        public AutodeskMotionbuilder()
        {
        }
        #endregion // Constructor(s)

        #region Public Functions

        /// <summary>
        /// Update the architecture configs
        /// </summary>
        public void UpdateMotionbuilderConfigs()
        {
            // The 2012 config lives under Documents and the 2010 one under local application data,
            // both named after the machine.
            string strMB2012Config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"MB\2012-x64\config", Environment.MachineName + ".Application.txt");
            string strMB2010Config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Autodesk\MB2010\config", Environment.MachineName + ".Application.txt");

            UpdateMotionbuilderConfig(strMB2010Config, "motionbuilder2010");
            UpdateMotionbuilderConfig(strMB2012Config, "motionbuilder2012");
        }

        #endregion // Public Functions

        #region Private Functions

        /// <summary>
        /// Returns the section's PlugInPath lines, each with its "PlugInPathN = " prefix, and stops
        /// after the number given on the Count line. With "Count = 2" and three PlugInPath lines
        /// only the first two are read; if no Count line comes first the total stays -1, never
        /// matches, and every PlugInPath line is read.
        /// </summary>
        private string[] GetAdditionalPlugInPathEntries(string strPluginText, string strVersion)
        {
            // parse the section
            List<string> strOutputText = new List<string>();
            // Environment.NewLine is "\r\n" on Windows, the same separator the caller uses to find
            // the section's end.
            string[] strEntries = strPluginText.Split(new string[] { Environment.NewLine }, System.StringSplitOptions.None);

            // loop through entries
            int iParsedCounted = 0;
            int iTotalCounted = -1;
            foreach (string strEntry in strEntries)
            {
                if (strEntry.StartsWith("Count"))
                {
                    // The first digit run is the count; a Count line with no digits fails to
                    // parse, which sets the total to 0 and stops the loop.
                    int.TryParse(Regex.Match(strEntry, @"\d+").Value, out iTotalCounted);
                    if (iTotalCounted == 0)
                        break;
                }

                if (strEntry.StartsWith("PlugInPath"))
                {
                    // break if we have parsed the total
                    if (iParsedCounted == iTotalCounted)
                        break;

                    // process path entry
                    string strNewPathEntry = RePathDirectory(strEntry);
                    // Entries already naming, for example, motionbuilder2012\plugins\x64 are
                    // dropped, since the caller writes that path again as entry 0.
                    if (!strNewPathEntry.Contains(Path.Combine(strVersion, "plugins", "x64")))
                        strOutputText.Add(strNewPathEntry);

                    ++iParsedCounted;
                }
            }

            return strOutputText.ToArray();
        }

        /// <summary>
        /// Collapses runs of backslashes and drops trailing ones, e.g. "a\\b\" becomes "a\b". A
        /// "\\" share prefix at the start of the path, after "= ", is kept.
        /// </summary>
        private string RePathDirectory(string strDirectory)
        {
            // The lookbehind skips a run directly after "=" and optional spaces, which keeps a
            // leading share prefix.
            string strCollapsed = Regex.Replace(strDirectory, @"(?<!=\s*)\\{2,}", @"\");

            return strCollapsed.TrimEnd('\\');
        }

        private void UpdateMotionbuilderConfig(string strConfig, string strVersion)
        {
            // open the configuration file
            try
            {
                StreamReader sr = new StreamReader(strConfig);
                string strConfigText = sr.ReadToEnd();
                sr.Close();

                // The header is matched with this exact spelling.
                int iStart = strConfigText.IndexOf("[AdditionnalPluginPath]");
                if (iStart != -1)
                {
                    // The section ends at the first blank line; if none follows it, the file is
                    // left unchanged.
                    int iEnd = strConfigText.IndexOf("\r\n\r\n", iStart);
                    if (iEnd != -1)
                    {
                        string strSubText = strConfigText.Substring(iStart, iEnd - iStart);
                        string[] strAdditionalPlugInEntries = GetAdditionalPlugInPathEntries(strSubText, strVersion);

                        string strPlugInPath = String.Empty;
                        strPlugInPath += "[AdditionnalPluginPath]\r\n";
                        // The new entry adds one, so two kept entries give Count = 3, with the new
                        // path as PlugInPath0 and the kept ones as 1 and 2.
                        strPlugInPath += "Count = " + (strAdditionalPlugInEntries.Length + 1) + "\r\n";
                        // If RS_TOOLSROOT is unset, Path.Combine throws and the catch below logs
                        // it.
                        strPlugInPath += "PlugInPath" + 0 + " = " + Path.Combine(Environment.GetEnvironmentVariable("RS_TOOLSROOT"), @"dcc\current", strVersion, "plugins", "x64");

                        for (int iLp = 0; iLp < strAdditionalPlugInEntries.Length; ++iLp)
                        {
                            // The old number is replaced by its new position, so kept entries stay
                            // numbered 1, 2, … with no gaps.
                            strPlugInPath +=  "\r\n" + Regex.Replace(strAdditionalPlugInEntries[iLp], @"^PlugInPath\d*", "PlugInPath" + (iLp + 1));
                        }

                        // replace section in file
                        strConfigText = strConfigText.Replace(strSubText, strPlugInPath);

                        // overwrite the file
                        if (File.Exists(strConfig))
                        {
                            // The backup is overwritten on every run.
                            File.Copy(strConfig, strConfig + ".bak", true);
                            File.Delete(strConfig);
                        }

                        StreamWriter sw = new StreamWriter(strConfig);
                        sw.Write(strConfigText);
                        sw.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure lands here, a missing file included, and the config is left as it
                // was.
                Log.Log__Exception(e, "Failed to open Motionbuilder config file: {0}.", strConfig);
            }
        }
        #endregion // Private Functions
    } // AutodeskMotionbuilder
} // Installer.Model
