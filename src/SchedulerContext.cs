using System.Data.Entity;
using Obravel.Scheduler.DAL.Interfaces;
using Obravel.Scheduler.DAL.Migrations;
using Obravel.Scheduler.DAL.Models;

namespace Obravel.Scheduler.DAL
{
    /// <summary>
    /// Entity Framework Context. Can generate new instance by static (Create).
    /// </summary>
    public class SchedulerContext: DbContext, ISchedulerContext
    {
        /// <summary>
        /// Runs once per AppDomain, before any context is built, so the initializer setting is in
        /// place for every instance.
        /// </summary>
        static SchedulerContext()
        {
            // With no initializer, EF never creates or checks the database on first use; the
            // schema comes only from the migrations that Migrate applies.
            Database.SetInitializer<SchedulerContext>(null);
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SchedulerContext()
            : this("SchedulerEntities")
        {
        }

        /// <summary>
        /// Construnctor with database connection string.
        /// </summary>
        /// <param name="nameOrConnectionString">Connection string.</param>
        public SchedulerContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
            // Lazy loading only takes effect for navigation properties marked virtual; Job has
            // none, so this setting currently changes nothing.
            Configuration.LazyLoadingEnabled = true;
        }

        #region Properties
        /// <summary>
        /// Jobs properties
        /// </summary>
        public DbSet<Job> Jobs { get; set; }
        #endregion Properties

        /// <summary>
        /// On model creating.
        /// </summary>
        /// <param name="modelBuilder">Model bilder.</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Tables and the migrations history are placed in the "dbo" schema whatever the
            // connecting user's default schema is.
            modelBuilder.HasDefaultSchema("dbo");
        }

        #region Static
        /// <summary>
        /// Create new context.
        /// </summary>
        /// <returns>New instance of DbContext implement ISchedulerContext.</returns>
        public static ISchedulerContext Create()
        {
            // Every call returns a new context; the caller owns it and must dispose it.
            return new SchedulerContext();
        }

        /// <summary>
        /// Inializer 
        /// </summary>
        public class Initializer : IDatabaseInitializer<SchedulerContext>
        {
            /// <summary>
            /// Doing nothing here leaves the database untouched, the same effect as the null
            /// initializer set in the static constructor.
            /// </summary>
            public void InitializeDatabase(SchedulerContext context)
            {
            }
        }
        #endregion Static
    }
}
