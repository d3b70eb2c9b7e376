using System;

namespace InstallerPreconditionsChecker
{

    public class DavieVersionCheckResult
    {

        public Version OldVersion { get; set; }

        public Version NewVersion { get; set; }
        public bool IsDownGrading = false;
    }

}
