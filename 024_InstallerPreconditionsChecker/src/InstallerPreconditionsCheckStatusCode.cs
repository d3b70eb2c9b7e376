namespace InstallerPreconditionsChecker
{
    public enum InstallerPreconditionsCheckStatusCode
    {
        Continue = 0,
        PortInUse = 1,
        NetFrameworkUserExit = 2,
        NotValidWindowPlatform = 4,
        Downgrading = 5
    }
}
