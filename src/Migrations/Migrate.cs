using System.Data.Entity.Migrations;
using System.Linq;

namespace Obravel.Scheduler.DAL.Migrations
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
            RunMigrations<Configuration>();
        }

        /// <summary>
        /// Same logic as in Obravel.Scheduler.DAL.Migrate. This class is named Migrate in the
        /// Migrations namespace, so callers must pick one by its namespace.
        /// </summary>
        protected static void RunMigrations<T>()
            where T : DbMigrationsConfiguration, new()
        {
            var migrator = new DbMigrator(new T());

            if (migrator.GetPendingMigrations().Any())
            {
                migrator.Update();
            }
        }
    }
}
