/*
 * Registers the parser resolver and crawler service with the dependency container as transient
 * services, so each resolution gets new instances, and returns the same collection for chaining.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.ContentService.Crawler;

namespace GALREVAN.ContentService.Business
{
    public static class CrawlerServiceCollectionExtensions
    {
        public static IServiceCollection RegisterCrawlerServiceComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddTransient<IParserResolver, ParserResolver>();
            services.AddTransient<ICrawlerService, CrawlerService>();

            return services;
        }
    }
}
