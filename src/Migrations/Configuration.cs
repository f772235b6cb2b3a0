using System.Data.Entity.Migrations;

namespace Obravel.Scheduler.DAL.Migrations
{
    /// <summary>
    /// Migrations configuration: the schema comes only from explicit migrations.
    /// </summary>
    public sealed class Configuration : DbMigrationsConfiguration<SchedulerContext>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
        }
    }
}
