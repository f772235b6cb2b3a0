/*
 * Provides static read and write helpers for Job entities over an ISchedulerContext. Find and
 * Query add filters to the Jobs set and return an IQueryable, so no database query runs until the
 * caller enumerates the result. AddJob and UpdateJob only change entities tracked by the context,
 * and the caller must call SaveChanges on that same context to store them. GetJobsWithStatus
 * delegates to Query, and UpdateJob loads its job through GetJob.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obravel.Scheduler.Common.Enums;
using Obravel.Scheduler.DAL.Interfaces;
using Obravel.Scheduler.DAL.Models;

namespace Obravel.Scheduler.DAL.Services
{
    /// <summary>
    /// Job Service.
    /// </summary>
    public static class JobService
    {
        /// <summary>
        /// Receiving completed job.
        /// </summary>
        /// <param name="id">Job Id.</param>
        /// <returns>Completed job.</returns>
        public static Job GetJob(long id, ISchedulerContext entityContext)
        {
            // FirstOrDefault runs the query at once and returns null when no job has this id.
            return entityContext.Jobs.FirstOrDefault(x => x.Id == id);
        }

        public static readonly char[] Separate = new[] {' ', ',', '/', ';', '\n', '\r'};

        public static IQueryable<Job> Find(ISchedulerContext context, List<long> jobIds, List<short> jobTypes, List<short> jobSubTypes, List<JobPriority> priorityes, List<JobStatus> statuses, DateTime? enqueuedFrom, DateTime? enqueuedTo, DateTime? startFrom, DateTime? startTo, DateTime? finishedFrom, DateTime? finishedTo)
        {
            IQueryable<Job> jobs = context.Jobs;

            // A non-empty id list takes precedence: the method returns at once and ignores every
            // other filter. For example, ids {5, 7} with a status list still match jobs 5 and 7
            // whatever their status.
            if (jobIds !=null && jobIds.Count > 0)
            {
                // Contains on a captured list is translated into an IN clause in the generated
                // SQL.
                return jobs.Where(x => jobIds.Contains(x.Id));
            }

            // Each remaining filter applies only when its list is non-null and non-empty, and the
            // filters combine with AND. A null or empty list puts no restriction on that column.
            if (jobTypes != null && jobTypes.Count > 0)
            {
                jobs = jobs.Where(x => jobTypes.Contains(x.Type));
            }

            if (jobSubTypes != null && jobSubTypes.Count > 0)
            {
                jobs = jobs.Where(x => jobSubTypes.Contains(x.SubType));
            }

            if (priorityes != null && priorityes.Count > 0)
            {
                jobs = jobs.Where(x => priorityes.Contains(x.Priority));
            }

            if (statuses != null && statuses.Count > 0)
            {
                jobs = jobs.Where(x => statuses.Contains(x.Status));
            }

            // Date bounds are inclusive at both ends, and either bound may be given alone to leave
            // the range open on one side.
            if (enqueuedFrom != null)
            {
                jobs = jobs.Where(x => x.EnqueuedTime >= enqueuedFrom.Value);
            }

            if (enqueuedTo != null)
            {
                jobs = jobs.Where(x => x.EnqueuedTime <= enqueuedTo.Value);
            }

            if (startFrom != null)
            {
                // StartedTime and FinishedTime are nullable, so a job with no recorded time fails
                // these comparisons and drops out once any bound on that column is given.
                jobs = jobs.Where(x => x.StartedTime >= startFrom.Value);
            }

            if (startTo != null)
            {
                jobs = jobs.Where(x => x.StartedTime <= startTo.Value);
            }

            if (finishedFrom != null)
            {
                jobs = jobs.Where(x => x.FinishedTime >= finishedFrom.Value);
            }

            if (finishedTo != null)
            {
                jobs = jobs.Where(x => x.FinishedTime <= finishedTo.Value);
            }

            return jobs;
        }

        /// <summary>
        /// Request to get jobs that conform to the parameters
        /// </summary>
        public static IQueryable<Job> Query(ISchedulerContext context, short? type = null, short? subType = null, JobPriority? priority = null, JobStatus? status = null)
        {
            IQueryable<Job> jobs = context.Jobs;

            // An argument adds an equality filter only when it has a value, so a call with no
            // arguments returns every job.
            if (type.HasValue)
            {
                jobs = jobs.Where(x => x.Type == type.Value);
            }

            if (subType.HasValue)
            {
                jobs = jobs.Where(x => x.SubType == subType.Value);
            }

            if (priority.HasValue)
            {
                jobs = jobs.Where(x => x.Priority == priority);
            }

            if (status.HasValue)
            {
                jobs = jobs.Where(x => x.Status == status);
            }

            return jobs;

        }
        
        /// <summary>
        /// Receiving jobs statuse.
        /// </summary>
        /// <param name="status">Status of job.</param>
        /// <returns>Queryable Collection of jobs.</returns>
        public static IQueryable<Job> GetJobsWithStatus(JobStatus status, ISchedulerContext entityContext)
        {
            // The named argument passes only the status, which leaves type, subtype and priority
            // unfiltered.
            return Query(entityContext, status: status);
        }

        /// <summary>
        /// Add Job.
        /// </summary>
        /// <param name="type">Job type.</param>
        /// <param name="subType">Job subtype.</param>
        /// <param name="description">Job description</param>
        /// <param name="priority">Job priority.</param>
        /// <returns>Added job.</returns>
        public static Job AddJob(short type, short subType, string description, JobPriority priority, ISchedulerContext entityContext)
        {
            // Add only marks the job for insertion, and the constructor sets its status to New and
            // its EnqueuedTime to the current UTC time.
            return entityContext.Jobs.Add(new Job(type, subType, priority, description));
        }

        /// <summary>
        /// Update job.
        /// </summary>
        /// <param name="id">Job id.</param>
        /// <param name="status">Job status</param>
        /// <param name="startedTime">Job start time.</param>
        /// <param name="finishedTime">Job finish time.</param>
        /// <param name="description">Job description.</param>
        public static Job UpdateJob(long id, JobStatus status, DateTime? startedTime, DateTime? finishedTime, string description, ISchedulerContext entityContext)
        {
            var job = GetJob(id, entityContext);
            // The status is always overwritten, but the times and description below change only
            // for non-null values, so passing null keeps the stored value instead of clearing it.
            job.Status = status;

            if (startedTime != null)
            {
                job.StartedTime = startedTime;
            }

            if (finishedTime != null)
            {
                job.FinishedTime = finishedTime;
            }

            if (description != null)
            {
                job.Description = description;
            }

            return job;
        }
    }
}
