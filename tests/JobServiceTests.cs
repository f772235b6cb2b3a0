/*
 * Exercises the job service against a live, migrated database. Each test gets a fresh class
 * instance whose constructor migrates, opens a context and empties the Jobs table, and Dispose
 * closes that context. The Add helper saves a job with a pinned enqueue day, and tests then call
 * JobService through the shared context. Read-back checks open a second context so they see stored
 * values rather than tracked objects.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Linq;
using Obravel.Scheduler.Common.Enums;
using Obravel.Scheduler.DAL;
using Obravel.Scheduler.DAL.Interfaces;
using Obravel.Scheduler.DAL.Migrations;
using Obravel.Scheduler.DAL.Models;
using Obravel.Scheduler.DAL.Services;
using Xunit;

namespace Obravel.Scheduler.Tests
{
    /// <summary>
    /// The library's jobs on the database that stubs/postgres.sh starts. Each test uses Type values of its own.
    /// </summary>
    public class JobServiceTests : IDisposable
    {
        /// <summary>
        /// UTC kind matches the enqueue times the service stores, and Add offsets it by whole days,
        /// so day 2 is two days later.
        /// </summary>
        private static readonly DateTime Day1 = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly ISchedulerContext _context;

        public JobServiceTests()
        {
            DAL.Migrate.RunMigrations();
            _context = SchedulerContext.Create();
            // Rows left by an earlier run would match these tests' filters.
            ((SchedulerContext)_context).Database.ExecuteSqlCommand("DELETE FROM dbo.\"Jobs\"");
        }

        public void Dispose() => _context.Dispose();

        private Job Add(short type, short subType = 1, JobPriority priority = JobPriority.Normal, int day = 0)
        {
            var job = JobService.AddJob(type, subType, "job", priority, _context);
            // Overrides the enqueue time that AddJob sets, so date-range filters have fixed
            // values, and the save below writes both in one insert.
            job.EnqueuedTime = Day1.AddDays(day);
            _context.SaveChanges();
            return job;
        }

        private static List<T> ListOf<T>(params T[] items) => items.ToList();

        /// <summary>
        /// Sorted so comparisons don't depend on the order in which the query returns rows.
        /// </summary>
        private static long[] Ids(IEnumerable<Job> jobs) => jobs.Select(j => j.Id).OrderBy(id => id).ToArray();

        [Fact]
        public void MigrationsApplyOnceAndASecondRunChangesNothing()
        {
            var migrator = new DbMigrator(new Configuration());
            var applied = migrator.GetDatabaseMigrations().ToList();
            Assert.Single(applied, id => id.EndsWith("_Initial"));

            // The constructor already applied the migrations, so this second run must find nothing
            // pending and add no history row.
            DAL.Migrations.Migrate.RunMigrations();

            Assert.Equal(applied, migrator.GetDatabaseMigrations());
            Assert.Empty(migrator.GetPendingMigrations());
        }

        [Fact]
        public void AddJobIsStoredAsNewWithAUtcEnqueueTime()
        {
            var job = JobService.AddJob(10, 2, "enqueued", JobPriority.High, _context);
            // Still zero because the identity key is only filled in when SaveChanges inserts the
            // row.
            Assert.Equal(0, job.Id);
            _context.SaveChanges();

            using (var other = SchedulerContext.Create())
            {
                var stored = JobService.GetJob(job.Id, other);
                Assert.Equal((10, 2, JobPriority.High, "enqueued", JobStatus.New), (stored.Type, stored.SubType, stored.Priority, stored.Description, stored.Status));
                Assert.Equal(DateTimeKind.Utc, stored.EnqueuedTime.Kind);
                Assert.InRange(stored.EnqueuedTime, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
            }
        }

        [Fact]
        public void GetJobFindsByIdAndReturnsNullForAnUnknownId()
        {
            var job = Add(20);

            // A lookup in the context that added the job returns the same tracked object.
            Assert.Same(job, JobService.GetJob(job.Id, _context));
            Assert.Null(JobService.GetJob(-1, _context));
        }

        [Fact]
        public void FindFiltersByIdsAloneOrByEveryOtherFilterTogether()
        {
            var high = Add(30, 1, JobPriority.High, 1);
            var low = Add(30, 2, JobPriority.Low, 2);
            var other = Add(31, 1, JobPriority.High, 3);
            var types = ListOf<short>(30, 31);

            // An id list wins over the other filters. Type 31, status Finished and a one-day
            // enqueue range would each exclude this job, yet it is returned.
            Assert.Equal(new[] { low.Id }, Ids(JobService.Find(_context, ListOf(low.Id), ListOf<short>(31), null, null, ListOf(JobStatus.Finished), Day1, Day1, null, null, null, null)));
            // Empty lists act like null and filter nothing, so every row comes back.
            Assert.Equal(_context.Jobs.Count(), JobService.Find(_context, new List<long>(), new List<short>(), new List<short>(), new List<JobPriority>(), new List<JobStatus>(), null, null, null, null, null, null).Count());
            Assert.Equal(new[] { high.Id }, Ids(JobService.Find(_context, null, types, ListOf<short>(1), ListOf(JobPriority.High), ListOf(JobStatus.New), null, Day1.AddDays(2), null, null, null, null)));
            // Enqueue bounds are inclusive, so jobs on day 2 and day 3 both match a day 2 to day 3
            // range.
            Assert.Equal(new[] { low.Id, other.Id }, Ids(JobService.Find(_context, null, types, null, null, null, Day1.AddDays(2), Day1.AddDays(3), null, null, null, null)));
        }

        [Fact]
        public void FindByStartTimeLeavesOutJobsNotStarted()
        {
            var started = Add(40);
            Add(40);
            JobService.UpdateJob(started.Id, JobStatus.Started, Day1, null, null, _context);
            _context.SaveChanges();

            // The ninth and tenth arguments bound the start time, and the job that never started
            // has no StartedTime, so it is left out.
            Assert.Equal(new[] { started.Id }, Ids(JobService.Find(_context, null, ListOf<short>(40), null, null, null, null, null, Day1, Day1, null, null)));
        }

        [Fact]
        public void QueryAppliesOnlyTheGivenFilters()
        {
            var first = Add(50, 1, JobPriority.Low);
            var second = Add(50, 2, JobPriority.High);
            // With null times and a null description, only the status changes.
            JobService.UpdateJob(second.Id, JobStatus.Finished, null, null, null, _context);
            _context.SaveChanges();

            Assert.Equal(_context.Jobs.Count(), JobService.Query(_context).Count());
            Assert.Equal(2, JobService.Query(_context, 50).Count());
            // Positional arguments after the context are type and then subtype, while priority and
            // status are passed by name.
            Assert.Equal(new[] { second }, JobService.Query(_context, 50, 2));
            Assert.Equal(new[] { first }, JobService.Query(_context, 50, priority: JobPriority.Low));
            Assert.Equal(new[] { second }, JobService.Query(_context, 50, status: JobStatus.Finished));
            Assert.Contains(second, JobService.GetJobsWithStatus(JobStatus.Finished, _context));
            Assert.DoesNotContain(first, JobService.GetJobsWithStatus(JobStatus.Finished, _context));
        }

        [Fact]
        public void UpdateJobAlwaysSetsStatusAndKeepsWhatIsNotGiven()
        {
            var job = Add(60);
            JobService.UpdateJob(job.Id, JobStatus.Started, Day1, null, "running", _context);
            _context.SaveChanges();
            // A null start time and description keep the values from the first update, which the
            // read-back below checks.
            JobService.UpdateJob(job.Id, JobStatus.Finished, null, Day1.AddDays(1), null, _context);
            _context.SaveChanges();

            using (var other = SchedulerContext.Create())
            {
                var stored = JobService.GetJob(job.Id, other);
                Assert.Equal((JobStatus.Finished, Day1, Day1.AddDays(1), "running"), (stored.Status, stored.StartedTime, stored.FinishedTime, stored.Description));
            }
        }
    }
}
