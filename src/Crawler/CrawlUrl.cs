/*
 * Carries one crawl target: the application it belongs to, the category alias that articles are
 * filed under, and the page URL. Each constructor sets a subset, and CrawlerService overwrites
 * ApplicationId on every discovered link.
 */
using System;

namespace GALREVAN.ContentService.Crawler
{
    public class CrawlUrl
    {
        public Guid ApplicationId { get; set; }
        public string CategoryAlias { get; set; }
        public string Url { get; set; }
        public CrawlUrl()
        {

        }

        public CrawlUrl(string category)
        {
            this.CategoryAlias = category;
        }

        public CrawlUrl(string category, string url)
        {
            this.CategoryAlias = category;
            this.Url = url;
        }

        public CrawlUrl(Guid applicationId, string category, string url)
        {
            this.ApplicationId = applicationId;
            this.CategoryAlias = category;
            this.Url = url;
        }
    }
}
