/*
 * Contract for a site parser: list article links from a start page, then build one article per
 * link.
 */
using GALREVAN.ContentService.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.ContentService.Crawler
{
    public interface IParser
    {
        Task<IEnumerable<CrawlUrl>> GetArticleLinks(CrawlUrl startUrl);
        Task<ArticleEntity> GetArticle(CrawlUrl link);
    }
}
