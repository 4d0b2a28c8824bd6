using System;
using Microsoft.EntityFrameworkCore;

namespace ZenroZo.v2.Database
{
    /// <summary>
    /// Entity Framework Core context, that stores the Content/Database model in PostgreSQL.
    /// The keys, foreign keys and many-to-many joins follow Entity Framework Core's conventions.
    /// </summary>
    public class DatabaseContext : DbContext
    {
        /// <summary>
        /// Npgsql connection string of the PostgreSQL database.
        /// </summary>
        private readonly String connectionString;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connectionString">Npgsql connection string of the PostgreSQL database.</param>
        public DatabaseContext(String connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// All Articles.
        /// </summary>
        public DbSet<Article> Articles { get; set; }

        /// <summary>
        /// All Events.
        /// </summary>
        public DbSet<Event> Events { get; set; }

        /// <summary>
        /// All Tags.
        /// </summary>
        public DbSet<Tag> Tags { get; set; }

        /// <summary>
        /// All SubSections.
        /// </summary>
        public DbSet<SubSection> SubSections { get; set; }

        /// <summary>
        /// All PasswordResetTokens.
        /// </summary>
        public DbSet<PasswordResetToken> PasswordResetTokens { get; set; }

        /// <summary>
        /// Loads the entities through lazy-loading proxies and connects to PostgreSQL.
        /// </summary>
        /// <param name="optionsBuilder">Builder of the context's options.</param>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseLazyLoadingProxies().UseNpgsql(this.connectionString);
        }
    }
}
