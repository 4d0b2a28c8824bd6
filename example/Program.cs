/*
 * Builds a small graph in memory, with one User shared by an Article, an Event and a
 * password-reset token, and one Tag shared by the Article and the Event, then saves it through
 * DatabaseContext. A second save marks the token used. A fresh context then reads each entity back
 * by the Ids the saves assigned and prints it, so related objects are fetched from the database
 * through the lazy-loading proxies rather than taken from the instances built here.
 */
using System;
using System.Linq;

namespace ZenroZo.v2.Database.Example
{
    /// <summary>
    /// Saves one of each entity into the database named by DATABASE_CONNECTION_STRING and prints what it reads back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point.
        /// </summary>
        public static void Main()
        {
            var connectionString = Environment.GetEnvironmentVariable("DATABASE_CONNECTION_STRING");
            var now = DateTimeOffset.UtcNow;
            var user = new User();
            var city = new Tag { Name = "city" };
            var article = new Article { Title = "New bridge opens", CreatedOn = now, User = user, Gallery = new Gallery() };
            article.Tags.Add(city);
            article.Tags.Add(new Tag { Name = "traffic" });
            article.SubSections.Add(new SubSection { Name = "News", ContentSection = new ContentSection() });
            var item = new Event
            {
                Title = "Bridge walk", CreatedOn = now, StartsOn = now.AddDays(7), EndsOn = now.AddDays(7).AddHours(2),
                Location = "Old town", User = user
            };
            // Reusing the city instance links one Tag row to both the Article and the Event, so
            // the Tag read back reports one article and one event.
            item.Tags.Add(city);
            // Format "N" gives 32 hex digits with no hyphens.
            var token = new PasswordResetToken { TokenValue = Guid.NewGuid().ToString("N"), CreatedOn = now, User = user };

            using (var context = new DatabaseContext(connectionString))
            {
                context.Database.EnsureCreated();
                // AddRange on the context also tracks the objects reachable from these three, so
                // the User, Tags, SubSection, ContentSection and Gallery are inserted too, and the
                // shared User only once.
                context.AddRange(article, item, token);
                context.SaveChanges();
                // The token is still tracked after the first save, so the second SaveChanges sends
                // this change as an update.
                token.UsedOn = DateTimeOffset.UtcNow;
                context.SaveChanges();
            }

            // A new context has no tracked instances, so the queries below read rows from the
            // database.
            using (var context = new DatabaseContext(connectionString))
            {
                var loadedArticle = context.Articles.Single(a => a.Id == article.Id);
                // Tag names are sorted so the output does not depend on the order in which the
                // database returns them.
                Console.WriteLine($"Article {loadedArticle.Id} \"{loadedArticle.Title}\" by User {loadedArticle.User.Id}, " +
                    $"tags [{String.Join(", ", loadedArticle.Tags.Select(t => t.Name).OrderBy(n => n))}], " +
                    $"sub-sections [{String.Join(", ", loadedArticle.SubSections.Select(s => s.Name + " in ContentSection " + s.ContentSection.Id))}], " +
                    $"Gallery {loadedArticle.Gallery.Id}");
                var loadedEvent = context.Events.Single(e => e.Id == item.Id);
                Console.WriteLine($"Event {loadedEvent.Id} \"{loadedEvent.Title}\" at {loadedEvent.Location}, " +
                    $"{loadedEvent.StartsOn:u} to {loadedEvent.EndsOn:u}, tags [{String.Join(", ", loadedEvent.Tags.Select(t => t.Name))}]");
                var loadedTag = context.Tags.Single(t => t.Id == city.Id);
                Console.WriteLine($"Tag \"{loadedTag.Name}\" is on {loadedTag.Articles.Count} article(s) and {loadedTag.Events.Count} event(s)");
                var loadedToken = context.PasswordResetTokens.Single(t => t.Id == token.Id);
                Console.WriteLine($"PasswordResetToken {loadedToken.Id} of User {loadedToken.User.Id}: " +
                    (loadedToken.UsedOn == null ? "unused" : $"used on {loadedToken.UsedOn:u}"));
            }
        }
    }
}
