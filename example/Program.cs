/*
 * Runs the scheduler library end to end. It applies the migrations, then opens one context that
 * enqueues three jobs and reads them back by id, by list filter and by optional filter, then moves
 * two of them on and lists jobs by status.
 */
using System;
using System.Linq;
using Obravel.Scheduler.Common.Enums;
using Obravel.Scheduler.DAL;
using Obravel.Scheduler.DAL.Models;
using Obravel.Scheduler.DAL.Services;

namespace Obravel.Scheduler.Example
{
    /// <summary>
    /// Applies the schema, then enqueues, reads, searches and updates jobs.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Applied before any context is opened, so the Jobs table exists for the inserts
            // below.
            Migrate.RunMigrations();

            using (var context = SchedulerContext.Create())
            {
                var first = JobService.AddJob(1, 1, "import", JobPriority.High, context);
                var second = JobService.AddJob(1, 2, "report", JobPriority.Normal, context);
                JobService.AddJob(2, 1, "cleanup", JobPriority.Low, context);
                // The database assigns ids at this save, so first.Id and second.Id are only usable
                // after it.
                context.SaveChanges();

                Print("GetJob", JobService.GetJob(first.Id, context));
                // A type list of 1 matches the import and report jobs, and each null leaves that
                // filter off.
                JobService.Find(context, null, new[] { (short)1 }.ToList(), null, null, null, null, null, null, null, null, null).ToList().ForEach(j => Print("Find type 1", j));
                JobService.Query(context, priority: JobPriority.Low).ToList().ForEach(j => Print("Query low", j));

                JobService.UpdateJob(first.Id, JobStatus.Started, DateTime.UtcNow, null, null, context);
                JobService.UpdateJob(second.Id, JobStatus.Finished, DateTime.UtcNow, DateTime.UtcNow, "report sent", context);
                // Saved before the status queries, because those queries run against stored rows.
                context.SaveChanges();

                JobService.GetJobsWithStatus(JobStatus.Started, context).ToList().ForEach(j => Print("Started", j));
                JobService.GetJobsWithStatus(JobStatus.Finished, context).ToList().ForEach(j => Print("Finished", j));
            }
        }

        private static void Print(string title, Job job)
        {
            // An unset StartedTime or FinishedTime is null, so it prints as nothing after its
            // label.
            Console.WriteLine($"{title}: #{job.Id} type {job.Type}/{job.SubType} {job.Priority} {job.Status} \"{job.Description}\" enqueued {job.EnqueuedTime:u} started {job.StartedTime:u} finished {job.FinishedTime:u}");
        }
    }
}
