using System;
using Obravel.Scheduler.Common.Enums;
using Obravel.Scheduler.DAL.Interfaces;

namespace Obravel.Scheduler.DAL.Models
{
    /// <summary>
    /// Job Entity.
    /// </summary>
    public class Job
    {
        /// <summary>
        /// Job Id.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Job type.
        /// </summary>
        public short Type { get; set; }

        /// <summary>
        /// Job subtype.
        /// </summary>
        public short SubType { get; set; }

        /// <summary>
        /// Job priority.
        /// </summary>
        public JobPriority Priority { get; set; }

        /// <summary>
        /// Job description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Job status.
        /// </summary>
        public JobStatus Status { get; set; }

        /// <summary>
        /// Job enqueue time.
        /// </summary>
        public DateTime EnqueuedTime { get; set; }

        /// <summary>
        /// Job start time.
        /// </summary>
        public DateTime? StartedTime { get; set; }

        /// <summary>
        /// Job finish time.
        /// </summary>
        public DateTime? FinishedTime { get; set; }
  
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Job()
        {
            // Every job begins as New with its enqueue time set, including rows that EF builds
            // through this constructor before it fills in stored values.
            Status = JobStatus.New;
            // The time is UTC, so filters on EnqueuedTime should pass UTC values.
            EnqueuedTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Constructor with base params.
        /// </summary>
        /// <param name="type">Job type.</param>
        /// <param name="subType">Job subtype.</param>
        /// <param name="priority">Job priority.</param>
        /// <param name="description">Job description.</param>
        public Job(short type, short subType, JobPriority priority, string description) : this()
        {
            // Runs after the default constructor, so Status and EnqueuedTime already hold their
            // starting values.
            this.Type = type;
            this.SubType = subType;
            this.Priority = priority;
            this.Description = description;
        }
    }
}
