/*
 * Applies any pending Entity Framework code-first migrations to the database using the
 * Migrations.Configuration settings, through a generic helper that checks for pending migrations
 * first.
 */
using System.Data.Entity.Migrations;
using System.Linq;

namespace Obravel.Scheduler.DAL
{
    /// <summary>
    /// Migrator.
    /// </summary>
    public class Migrate
    {
        /// <summary>
        /// Run Migrations.
        /// </summary>
        public static void RunMigrations()
        {
            RunMigrations<Migrations.Configuration>();
        }

        protected static void RunMigrations<T>()
            where T : DbMigrationsConfiguration, new()
        {
            var migrator = new DbMigrator(new T());

            // Update runs only when at least one migration is pending.
            if (migrator.GetPendingMigrations().Any())
            {
                migrator.Update();
            }
        }
    }
}
