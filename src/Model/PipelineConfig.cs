/*
 * Holds the settings shown on the Additional page: the XGE flag and two choice lists, each paired
 * with a number that records which entry is selected. That page binds each list to a combo box's
 * items and its number to the combo box's SelectedIndex, so both lists must be set before the page
 * is built.
 */
using System.Collections.Generic;

namespace Installer.Model
{
    //custom config container
    class PipelineConfig
    {
        private bool useXge;
        private List<string> logLevels;
        /// <summary>
        /// Index into LogLevels, not a level value; for example, 1 picks the second string in
        /// LogLevels.
        /// </summary>
        private int logLevel;
        private List<string> maxToolsets;
        /// <summary>
        /// Index into MaxToolsets, held as uint, so it cannot hold the -1 a combo box uses for no
        /// selection.
        /// </summary>
        private uint maxToolset;
        
        public bool UseXge
        {
            get
            {
                return this.useXge;
            }

            set
            {
                this.useXge = value;
            }
        }

        public List<string> LogLevels
        {
            get
            {
                return this.logLevels;
            }

            set
            {
                this.logLevels = value;
            }
        }

        public int LogLevel
        {
            get
            {
                return this.logLevel;
            }

            set
            {
                this.logLevel = value;
            }
        }

        public List<string> MaxToolsets
        {
            get
            {
                return this.maxToolsets;
            }

            set
            {
                this.maxToolsets = value;
            }
        }

        public uint MaxToolset
        {
            get
            {
                return this.maxToolset;
            }

            set
            {
                this.maxToolset = value;
            }
        }
    }
}
