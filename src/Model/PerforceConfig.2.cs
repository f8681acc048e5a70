namespace Installer.Model
{
    /// <summary>
    /// Plain data holder with no change notification. The Perforce page binds to it directly, and
    /// PerforceConfigViewModel wraps it.
    /// </summary>
    class PerforceConfig
    {
        private string name;
        private string server;
        private string username;
        private string workspace;

        /// <summary>
        /// Unlike Server, Workspace and Username, this value has no field on the Perforce page.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public string Server
        {
            get
            {
                return this.server;
            }

            set
            {
                this.server = value;
            }
        }

        public string Username
        {
            get
            {
                return this.username;
            }

            set
            {
                this.username = value;
            }
        }

        public string Workspace
        {
            get
            {
                return this.workspace;
            }

            set
            {
                this.workspace = value;
            }
        }
    }
}
