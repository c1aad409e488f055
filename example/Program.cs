/*
 * Builds the console host: configuration comes from appsettings.json beside the binary.
 * BuildServices prepares the "ContentService" SQLite database from Schema.sql and registers
 * storage, category lookup, the demo parser and the crawler components. Main then resolves the
 * crawler and crawls one start URL. Tests call BuildServices directly with their own
 * configuration.
 */
using GALREVAN.BaseCategory.Business;
using GALREVAN.ContentService.Business;
using GALREVAN.ContentService.Crawler;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Example
{
    /// <summary>
    /// Stands in for the host: wires the crawler with the demo parser; Main crawls args[0] for alias args[1].
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var configuration = new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("appsettings.json")
                .Build();
            // Disposing the provider at the end of the block also disposes the disposable services
            // it created.
            using (var services = BuildServices(configuration, logging => logging.AddConsole()))
            {
                // Guid.Parse throws when ApplicationId is missing or malformed, before anything is
                // crawled.
                var applicationId = Guid.Parse(configuration["ApplicationId"]);
                // args[0] is the start URL and args[1] the category alias; fewer than two
                // arguments throw here.
                await services.GetRequiredService<ICrawlerService>().Crawl(new CrawlUrl(applicationId, args[1], args[0]));
            }
        }

        /// <summary>
        /// Readies the database from Schema.sql and registers what the crawler needs.
        /// </summary>
        public static ServiceProvider BuildServices(IConfiguration configuration, Action<ILoggingBuilder> logging)
        {
            using (var connection = new SqliteConnection(configuration.GetConnectionString("ContentService")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // The whole script runs on every call, so it must succeed against a database file
                // that already holds its tables.
                command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql"));
                command.ExecuteNonQuery();
            }

            var services = new ServiceCollection();
            // The inferred type is IConfiguration, the type the storage and category services take
            // in their constructors.
            services.AddSingleton(configuration);
            services.AddLogging(logging);
            services.AddTransient<IBaseCategoryService, BaseCategoryService>();
            services.AddTransient<IArticleService, ArticleService>();
            services.AddTransient<IArticleObjectRelationRepository, ArticleObjectRelationRepository>();
            services.AddTransient<IParser, DemoNewsParser>();
            services.RegisterCrawlerServiceComponents(configuration);
            return services.BuildServiceProvider();
        }
    }
}
