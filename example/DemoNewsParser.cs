/*
 * Gives the crawler the demo site's pages. GetArticleLinks turns each double-quoted anchor href on
 * the start page into an absolute link that keeps the start URL's category alias.
 * GetArticleContent reads an article's title, body and time out of its own page by regex, and any
 * element that is missing leaves null.
 */
using GALREVAN.BaseCategory.Business;
using GALREVAN.ContentService.Crawler;
using GALREVAN.ContentService.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Example
{
    /// <summary>
    /// Parser of the demo news site: links are the start page's anchors, an article is its
    /// h1 title, its article body and its time.
    /// </summary>
    public class DemoNewsParser : BaseParser
    {
        public DemoNewsParser(IBaseCategoryService baseCategory) : base(baseCategory)
        {
        }

        public override async Task<IEnumerable<CrawlUrl>> GetArticleLinks(CrawlUrl startUrl)
        {
            var html = await this.GetRawHtmlContent(startUrl.Url);
            var start = new Uri(startUrl.Url);
            return Regex.Matches(html, "<a [^>]*href=\"([^\"]+)\"")
                .Select(x => new CrawlUrl(startUrl.CategoryAlias, new Uri(start, x.Groups[1].Value).ToString()))
                .ToList();
        }

        protected override async Task GetArticleContent(ArticleEntity article, CrawlUrl crawlUrl)
        {
            var html = await this.GetRawHtmlContent(crawlUrl.Url);
            article.Title = Find(html, "<h1 class=\"title\">(.*?)</h1>");
            article.Content = Find(html, "<article>(.*?)</article>");
            article.PublishOnDate = this.GetPublishOnDate(Find(html, "<time>(.*?)</time>"));
        }

        protected override DateTime? GetPublishOnDate(string publishOnDateText)
        {
            // A missing time element gives null text, which TryParse rejects, so the date is null;
            // "2026-12-01" gives midnight of that day.
            return DateTime.TryParse(publishOnDateText, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;
        }

        private static string Find(string html, string pattern)
        {
            // Singleline lets the lazy group span line breaks and stop at the first closing tag.
            // Only the first match on the page counts.
            var match = Regex.Match(html, pattern, RegexOptions.Singleline);
            return match.Success ? match.Groups[1].Value.Trim() : null;
        }
    }
}
