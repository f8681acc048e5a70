// Stand-in for the studio's RSG.Base command-line parser, which can't be had here: only the
// members this program calls.
using System;
using System.Collections.Generic;

namespace RSG.Base
{
    /// <summary>
    /// Splits a command line into switches: "-name value" gives name to value, and a "-name"
    /// followed by another switch or by nothing gives name to "".
    /// </summary>
    public class CommandLineParser
    {
        #region Properties
        public Dictionary<String, String> Parameters
        {
            get;
            private set;
        }
        #endregion // Properties

        #region Constructor(s)
        public CommandLineParser(String commandLine)
        {
            this.Parameters = new Dictionary<String, String>();
            String[] words = commandLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            for (int n = 0; n < words.Length; ++n)
            {
                if (!words[n].StartsWith("-"))
                    continue;

                String name = words[n].Substring(1);
                String value = String.Empty;
                if (n + 1 < words.Length && !words[n + 1].StartsWith("-"))
                    value = words[++n];
                this.Parameters[name] = value;
            }
        }
        #endregion // Constructor(s)
    } // CommandLineParser
} // RSG.Base
