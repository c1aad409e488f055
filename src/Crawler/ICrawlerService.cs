/*
 * Declares the single entry point that crawls one start URL.
 */
using System.Threading.Tasks;

namespace GALREVAN.ContentService.Crawler
{
    public interface ICrawlerService
    {
        Task Crawl(CrawlUrl startUrl);
    }
}
