namespace MISATIX.EVDATRA.PSL.External.Entities
{
    /// <summary>
    /// State of a task in the PSL task list (stored as its number in Task.State).
    /// </summary>
    public enum TaskState : long
    {
        READY = 0,
        Waiting = 1
    }
}
