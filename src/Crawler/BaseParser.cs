/*
 * Supplies the shared article-building flow for site parsers. GetArticle looks up the link's
 * category and fills an ArticleEntity with application, category and source fields. It then hands
 * the entity to the subclass's GetArticleContent to fill in the rest. Subclasses also supply link
 * discovery and date parsing, and can fetch page HTML through GetRawHtmlContent.
 */
using RestSharp;
using GALREVAN.BaseCategory.Business;
using GALREVAN.ContentService.Entities;
using GALREVAN.Framework.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.ContentService.Crawler
{
    public abstract class BaseParser : IParser
    {
        protected readonly IBaseCategoryService _baseCategory;

        public abstract Task<IEnumerable<CrawlUrl>> GetArticleLinks(CrawlUrl startUrl);
        protected abstract Task GetArticleContent(ArticleEntity article, CrawlUrl crawlUrl);
        protected abstract DateTime? GetPublishOnDate(string publishOnDateText);

        protected BaseParser(IBaseCategoryService baseCategory)
        {
            this._baseCategory = baseCategory;
        }

        public virtual async Task<ArticleEntity> GetArticle(CrawlUrl link)
        {
            // When no category matches the alias, MainCategoryId becomes Guid.Empty and the
            // article is still built.
            var category = await _baseCategory.FindByAliasAsync(link.ApplicationId, "ArticleCategory", link.CategoryAlias);
            var article = new ArticleEntity
            {
                ApplicationId = link.ApplicationId,
                MainCategoryId = category == null ? Guid.Empty : category.Id,
                MainCategoryAlias = link.CategoryAlias,
                Source = this.GetType().Name.Replace("parser", "", StringComparison.OrdinalIgnoreCase),
                SourceUrl = link.Url
            };

            await GetArticleContent(article, link);

            return article;
        }

        protected async Task<string> GetRawHtmlContent(string url)
        {
            // A new client is created and disposed on each call, and the body is returned as text.
            using var client = new RestClient();
            var request = new RestRequest(url, Method.Get);
            var response = await client.GetAsync(request);
            return response.Content;
        }
    }
}
