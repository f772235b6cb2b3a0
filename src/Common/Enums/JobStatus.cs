namespace Obravel.Scheduler.Common.Enums
{
    /// <summary>
    /// Job status, stored as an integer.
    /// </summary>
    public enum JobStatus
    {
        /// <summary>
        /// Enqueued, not yet started.
        /// </summary>
        New,

        /// <summary>
        /// Started, not yet finished.
        /// </summary>
        Started,

        /// <summary>
        /// Finished.
        /// </summary>
        Finished
    }
}
