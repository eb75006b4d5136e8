/*
 * Carries a version string together with a user name and password, with no behaviour of its own.
 */
using System;

namespace RTDataManager.Data
{
    public class RTDataAttachInfo
    {
        public string Version { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
