// Stand-in for the studio's RSG.Interop.Autodesk3dsmax library, which can't be had here: the real
// one reads the installed versions from the Windows registry, this one from MAX_X64_INSTALLS and
// MAX_X86_INSTALLS, written "14=/opt/max2012;13=/opt/max2011".
using System;
using System.Collections.Generic;

namespace RSG.Interop.Autodesk3dsmax
{
    /// <summary>
    /// The installed 3ds Max versions, version to install folder.
    /// </summary>
    public static class Autodesk3dsmax
    {
        #region Properties
        public static Dictionary<String, String> X64Versions
        {
            get { return Read("MAX_X64_INSTALLS"); }
        }

        public static Dictionary<String, String> X86Versions
        {
            get { return Read("MAX_X86_INSTALLS"); }
        }
        #endregion // Properties

        #region Private Methods
        /// <summary>
        /// Null when the variable is unset.
        /// </summary>
        private static Dictionary<String, String> Read(String variable)
        {
            String text = Environment.GetEnvironmentVariable(variable);
            if (null == text)
                return null;

            Dictionary<String, String> versions = new Dictionary<String, String>();
            foreach (String entry in text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                String[] pair = entry.Split(new char[] { '=' }, 2);
                versions[pair[0]] = pair[1];
            }
            return versions;
        }
        #endregion // Private Methods
    } // Autodesk3dsmax
} // RSG.Interop.Autodesk3dsmax
