/*
 * Plain data edited on the user details page, where UserType is bound as the selected index into
 * the UserTypes list. The constructor sets UserName to empty and Studio to "unknown"; Email and
 * UserTypes start null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RSG.Base.ConfigParser;

namespace Installer.Model
{
    internal class UserConfig
    {
        public string UserName
        {
            get;
            set;
        }
        public string Email
        {
            get;
            set;
        }
        public List<string> UserTypes
        {
            get;
            set;
        }
        public int UserType
        {
            get;
            set;
        }
        public string Studio
        {
            get;
            set;
        }
        public bool IsSuperUser
        {
            get;
            set;
        }

        public UserConfig()
        {
            this.UserName = String.Empty;
            this.Studio = "unknown";
        }
    }
} // Installer.Model
