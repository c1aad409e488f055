/*
 * Runs the crawler end to end through Program.BuildServices. Each test instance starts an
 * HttpListener serving generated demo pages on a free localhost port and points "ContentService"
 * at a fresh temporary SQLite file. It also maps the alias "news" to a random category and reads
 * saved rows back with plain SQL. xUnit builds a new instance per test, so each test gets its own
 * site and database, torn down in Dispose.
 */
using Example;
using GALREVAN.ContentService.Crawler;
using GALREVAN.Framework.Common;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the crawler as the example host wires it, against demo pages served on localhost and a
    /// temporary SQLite file.
    /// </summary>
    public class CrawlerTests : IDisposable
    {
        /// <summary>
        /// These are static, so all tests share one application and category Id; separation comes
        /// from the per-instance database.
        /// </summary>
        private static readonly Guid ApplicationId = Guid.NewGuid();
        private static readonly Guid NewsId = Guid.NewGuid();
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        /// <summary>
        /// FreePort only finds a port that is free at that moment; the listener binds it a little
        /// later.
        /// </summary>
        private readonly string _site = $"http://localhost:{FreePort()}/demonews/";
        private readonly ServiceProvider _services;

        public CrawlerTests()
        {
            this._listener.Prefixes.Add(this._site);
            this._listener.Start();
            // Serve runs on the thread pool while the listener is open, answering the crawler's
            // requests as the test awaits.
            Task.Run(this.Serve);
            // Pooling=False makes each closed connection release the file, so Dispose can delete
            // it. The single BaseCategories entry means any alias other than "news" finds no
            // category.
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:ContentService"] = $"Data Source={this._database};Pooling=False",
                ["BaseCategories:0:Id"] = NewsId.ToString(),
                ["BaseCategories:0:ApplicationId"] = ApplicationId.ToString(),
                ["BaseCategories:0:Type"] = "ArticleCategory",
                ["BaseCategories:0:Alias"] = "news"
            }).Build();
            // The empty action registers logging with no providers, keeping crawler output out of
            // the test run.
            this._services = Program.BuildServices(configuration, logging => { });
        }

        public void Dispose()
        {
            this._services.Dispose();
            this._listener.Close();
            File.Delete(this._database);
        }

        [Fact]
        public async Task CrawlSavesTitledArticlesWithTheirRelationAndReplacesThemOnASecondCrawl()
        {
            var crawler = this._services.GetRequiredService<ICrawlerService>();
            await crawler.Crawl(new CrawlUrl(ApplicationId, "news", this._site + "index.html"));
            // The second identical crawl checks replacement: the counts below stay those of one
            // crawl only if its rows overwrite the first's.
            await crawler.Crawl(new CrawlUrl(ApplicationId, "news", this._site + "index.html"));

            var articles = this.Rows("SELECT Id, Source, MainCategoryId, Title FROM Articles");
            // The index links 17 pages, but untitled.html has no h1. The expected 16 rows
            // therefore mean that an article without a title is not saved.
            Assert.Equal(16, articles.Count);
            for (var i = 1; i <= 16; i++)
                Assert.Contains(new[] { Text(Utils.GenerateGuidFromString($"{this._site}article-{i}.html")), "DemoNews", Text(NewsId), $"Article {i}" }, articles);

            var relations = this.Rows("SELECT ArticleId, CategoryId FROM ArticleObjectRelations");
            // Concatenating article and category Ids per row and sorting both sides requires
            // exactly one relation per article, pointing at its main category.
            Assert.Equal(articles.Select(x => x[0] + x[2]).Order(), relations.Select(x => x[0] + x[1]).Order());
        }

        [Fact]
        public async Task CrawlSavesNothingForAnUnknownStartCategoryOrAnUnreachableStartPage()
        {
            var crawler = this._services.GetRequiredService<ICrawlerService>();
            await crawler.Crawl(new CrawlUrl(ApplicationId, "sport", this._site + "index.html"));
            // A fresh free port has no listener, so this start page cannot be reached.
            await crawler.Crawl(new CrawlUrl(ApplicationId, "news", $"http://localhost:{FreePort()}/demonews/index.html"));

            Assert.Empty(this.Rows("SELECT Id FROM Articles"));
            Assert.Empty(this.Rows("SELECT ArticleId FROM ArticleObjectRelations"));
        }

        [Fact]
        public void ResolverFromTheHostPicksTheParserWhoseNameIsInTheUrl()
        {
            var resolver = this._services.GetRequiredService<IParserResolver>();

            // DEMONEWS in the path must pick DemoNewsParser, so the match ignores case; an empty
            // URL or othernews must give null.
            Assert.IsType<DemoNewsParser>(resolver.GetParser("http://example.test/DEMONEWS/index.html"));
            Assert.Null(resolver.GetParser(""));
            Assert.Null(resolver.GetParser("http://example.test/othernews/index.html"));
        }

        private List<string[]> Rows(string sql)
        {
            using (var connection = new SqliteConnection($"Data Source={this._database};Pooling=False"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                var rows = new List<string[]>();
                using (var reader = command.ExecuteReader())
                {
                    // GetString reads every column as text, so Guid columns are compared against
                    // the uppercase strings that Text produces.
                    while (reader.Read())
                        rows.Add(Enumerable.Range(0, reader.FieldCount).Select(reader.GetString).ToArray());
                }

                return rows;
            }
        }

        private async Task Serve()
        {
            while (this._listener.IsListening)
            {
                var context = await this._listener.GetContextAsync();
                var page = context.Request.Url.Segments.Last();
                // page[8..^5] strips "article-" and ".html", so "article-12.html" serves the title
                // "Article 12". Any other page has no h1.
                var html = page == "index.html"
                    ? string.Concat(Enumerable.Range(1, 16).Select(i => $"<a href=\"article-{i}.html\">{i}</a>")) + "<a href=\"untitled.html\">x</a>"
                    : page.StartsWith("article-")
                        ? $"<h1 class=\"title\">Article {page[8..^5]}</h1><time>2026-12-01</time><article>Body</article>"
                        : "<p>No title here</p>";
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(html));
                context.Response.Close();
            }
        }

        private static string Text(Guid id)
        {
            return id.ToString().ToUpperInvariant();
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port, read back from the bound
            // endpoint before the listener stops.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
