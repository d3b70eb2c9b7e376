namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Ping
{
    /// <summary>
    /// Indicates the result of the Ping operation.
    /// </summary>
    public enum PingResult
    {
        Initial,
        Succeeded,
        Failed,
        TimedOut
    }
}
