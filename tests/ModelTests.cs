using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace ZenroZo.v2.Database.Tests
{
    /// <summary>
    /// Saves each entity through DatabaseContext and reads it back in a fresh context, through the proxies.
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// Creates the database once for all tests.
        /// </summary>
        static ModelTests()
        {
            using (var context = NewContext())
            {
                context.Database.EnsureCreated();
            }
        }

        /// <summary>
        /// A new context on the database named by DATABASE_CONNECTION_STRING.
        /// </summary>
        private static DatabaseContext NewContext()
        {
            return new DatabaseContext(Environment.GetEnvironmentVariable("DATABASE_CONNECTION_STRING"));
        }

        /// <summary>
        /// A fixed UTC time, as Npgsql stores timestamptz only with offset zero.
        /// </summary>
        private static readonly DateTimeOffset Noon = new DateTimeOffset(2026, 12, 13, 12, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// Job 1: an Article keeps its User, Tags, SubSections (one link for a twice-linked one) and Gallery; one in no SubSection saves too.
        /// </summary>
        [Fact]
        public void ArticleSavesAndLoadsWithItsRelations()
        {
            var user = new User();
            var subSection = new SubSection { Name = "News", ContentSection = new ContentSection() };
            var article = new Article { Title = "Opening", CreatedOn = Noon, User = user, Gallery = new Gallery() };
            article.Tags.Add(new Tag { Name = "city" });
            article.SubSections.Add(subSection);
            article.SubSections.Add(subSection);
            subSection.Articles.Add(article);
            var loner = new Article { Title = "Alone", CreatedOn = Noon, User = user };
            using (var context = NewContext())
            {
                context.Articles.AddRange(article, loner);
                context.SaveChanges();
            }
            Assert.NotEqual(0, article.Id);

            using (var context = NewContext())
            {
                var loaded = context.Articles.Single(a => a.Id == article.Id);
                Assert.Equal("Opening", loaded.Title);
                Assert.Equal(user.Id, loaded.User.Id);
                Assert.Equal(article.Gallery.Id, loaded.Gallery.Id);
                Assert.Equal("city", Assert.Single(loaded.Tags).Name);
                Assert.Equal("News", Assert.Single(loaded.SubSections).Name);
                Assert.Empty(context.Articles.Single(a => a.Id == loner.Id).SubSections);
            }
        }

        /// <summary>
        /// Job 2: an Event keeps its User, Tags, Gallery, times and Location.
        /// </summary>
        [Fact]
        public void EventSavesAndLoadsWithItsRelations()
        {
            var item = new Event
            {
                Title = "Concert", CreatedOn = Noon, StartsOn = Noon.AddDays(1), EndsOn = Noon.AddDays(2),
                Location = "Hall", User = new User(), Gallery = new Gallery()
            };
            item.Tags.Add(new Tag { Name = "music" });
            using (var context = NewContext())
            {
                context.Events.Add(item);
                context.SaveChanges();
            }

            using (var context = NewContext())
            {
                var loaded = context.Events.Single(e => e.Id == item.Id);
                Assert.Equal(Noon.AddDays(1), loaded.StartsOn);
                Assert.Equal(Noon.AddDays(2), loaded.EndsOn);
                Assert.Equal("Hall", loaded.Location);
                Assert.Equal(item.UserId, loaded.User.Id);
                Assert.Equal(item.Gallery.Id, loaded.Gallery.Id);
                Assert.Equal("music", Assert.Single(loaded.Tags).Name);
            }
        }

        /// <summary>
        /// Job 3: a Tag finds the Article and the Event it is put on.
        /// </summary>
        [Fact]
        public void TagFindsItsArticlesAndEvents()
        {
            var user = new User();
            var tag = new Tag { Name = "shared" };
            var article = new Article { Title = "Report", CreatedOn = Noon, User = user };
            var item = new Event { Title = "Fair", CreatedOn = Noon, StartsOn = Noon, EndsOn = Noon, User = user };
            article.Tags.Add(tag);
            item.Tags.Add(tag);
            using (var context = NewContext())
            {
                context.AddRange(article, item);
                context.SaveChanges();
            }

            using (var context = NewContext())
            {
                var loaded = context.Tags.Single(t => t.Id == tag.Id);
                Assert.Equal(article.Id, Assert.Single(loaded.Articles).Id);
                Assert.Equal(item.Id, Assert.Single(loaded.Events).Id);
            }
        }

        /// <summary>
        /// Job 4: a SubSection loads its Articles, and one without a ContentSection is refused.
        /// </summary>
        [Fact]
        public void SubSectionLoadsItsArticlesAndNeedsAContentSection()
        {
            var subSection = new SubSection { Name = "Sport", ContentSection = new ContentSection() };
            var article = new Article { Title = "Match", CreatedOn = Noon, User = new User() };
            article.SubSections.Add(subSection);
            using (var context = NewContext())
            {
                context.Articles.Add(article);
                context.SaveChanges();
            }

            using (var context = NewContext())
            {
                var loaded = context.SubSections.Single(s => s.Id == subSection.Id);
                Assert.Equal(subSection.ContentSectionId, loaded.ContentSection.Id);
                Assert.Equal(article.Id, Assert.Single(loaded.Articles).Id);

                context.SubSections.Add(new SubSection { Name = "Orphan" });
                Assert.Throws<DbUpdateException>(() => context.SaveChanges());
            }
        }

        /// <summary>
        /// Job 5: a token is unused until UsedOn is saved, and stays with its User.
        /// </summary>
        [Fact]
        public void PasswordResetTokenIsSpentOnceUsed()
        {
            var token = new PasswordResetToken { TokenValue = "abc123", CreatedOn = Noon, User = new User() };
            using (var context = NewContext())
            {
                context.PasswordResetTokens.Add(token);
                context.SaveChanges();
            }

            using (var context = NewContext())
            {
                var loaded = context.PasswordResetTokens.Single(t => t.Id == token.Id);
                Assert.Null(loaded.UsedOn);
                loaded.UsedOn = Noon.AddHours(1);
                context.SaveChanges();
            }

            using (var context = NewContext())
            {
                var loaded = context.PasswordResetTokens.Single(t => t.Id == token.Id);
                Assert.Equal(Noon.AddHours(1), loaded.UsedOn);
                Assert.Equal(token.UserId, loaded.User.Id);
            }
        }
    }
}
