namespace Obravel.Scheduler.Common.Enums
{
    /// <summary>
    /// Job priority, stored as an integer.
    /// </summary>
    public enum JobPriority
    {
        /// <summary>
        /// Low priority.
        /// </summary>
        Low,

        /// <summary>
        /// Normal priority.
        /// </summary>
        Normal,

        /// <summary>
        /// High priority.
        /// </summary>
        High
    }
}
