using System;
using System.Data.Entity;
using Obravel.Scheduler.DAL.Models;

namespace Obravel.Scheduler.DAL.Interfaces
{
    /// <summary>
    /// Exposes SaveChanges so that services can stay free of DbContext; the caller that creates an
    /// implementation owns it and must dispose it.
    /// </summary>
    public interface ISchedulerContext : IDisposable
    {
        /// <summary>
        /// Jobs properties
        /// </summary>
        DbSet<Job> Jobs { get; set; }

        /// <summary>
        /// Save context changes.
        /// </summary>
        /// <returns>Count of effected records</returns>
        int SaveChanges();
    }
}
