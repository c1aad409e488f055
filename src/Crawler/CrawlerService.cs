/*
 * Runs one crawl: picks a parser by the start URL, collects article links from it, fetches each
 * article, and saves articles with their main-category relations in batches. If no parser or no
 * links are found, the crawl ends with a log entry. A failure on one article is logged and skips
 * only that article. Within each batch, articles are saved before their relations, and a final
 * partial batch is saved after the loop.
 */
using Microsoft.Extensions.Logging;
using GALREVAN.BaseCategory.Business;
using GALREVAN.ContentService.Business;
using GALREVAN.ContentService.Entities;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.ContentService.Crawler
{
    public class CrawlerService : ICrawlerService
    {
        private readonly IArticleObjectRelationRepository _relationRepository;
        private readonly IBaseCategoryService _categoryService;
        private readonly IArticleService _articleService;
        private readonly IParserResolver _parserResolver;
        private readonly ILogger<CrawlerService> _logger;

        public CrawlerService(
            IParserResolver parserResolver
            , IBaseCategoryService categoryService
            , IArticleService articleService
            , IArticleObjectRelationRepository relationRepository
            , ILogger<CrawlerService> logger)
        {
            this._parserResolver = parserResolver;
            this._articleService = articleService;
            this._logger = logger;
            this._categoryService = categoryService;
            this._relationRepository = relationRepository;
        }
        public async Task Crawl(CrawlUrl startUrl)
        {
            // Articles and relations are flushed every 15 collected articles; with 40 good links,
            // saves happen at 15 and 30, and the last 10 are saved after the loop.
            var packSize = 15;
            var parser = this._parserResolver.GetParser(startUrl.Url);
            if (parser == null)
            {
                this._logger.LogInformation($"Cannot get parser {startUrl.Url}.");
                return;
            }

            // Looked up once, and its Id becomes the CategoryId of every relation built below.
            var category = await this._categoryService.FindByAliasAsync(startUrl.ApplicationId, "ArticleCategory", startUrl.CategoryAlias);

            IEnumerable<CrawlUrl> links;
            // Only link discovery is guarded here; an exception ends the whole crawl after
            // logging.
            try
            {
                links = await parser.GetArticleLinks(startUrl);
                if (links == null || !links.Any())
                {
                    this._logger.LogInformation($"Cannot get article link from {startUrl.Url} for {startUrl.CategoryAlias}.");
                    return;
                }
            }
            catch (Exception ex)
            {
                this._logger.LogError(ex, ex.Message);
                return;
            }

            this._logger.LogInformation($"Get {links.Count()} from {startUrl.Url} for {startUrl.CategoryAlias}.");
            List<ArticleEntity> articles = new List<ArticleEntity>();
            List<ArticleObjectRelation> relations = new List<ArticleObjectRelation>();
            foreach (var link in links)
            {
                // Each link inherits the start URL's application so that GetArticle's category
                // lookup and the saved article use the same application.
                link.ApplicationId = startUrl.ApplicationId;
                try
                {
                    this._logger.LogInformation($"Getting content from {link.Url}.");
                    var article = await parser.GetArticle(link);
                    // A missing title is treated as a page the parser could not read, so the link
                    // is skipped and nothing is added.
                    if (article == null || string.IsNullOrWhiteSpace(article.Title))
                    {
                        this._logger.LogInformation($"The {link.Url} content have different format.");
                        continue;
                    }

                    // The Id is computed from SourceUrl and must be set before the relation below
                    // copies it.
                    article.Id = Utils.GenerateGuidFromString(article.SourceUrl);

                    var relation = new ArticleObjectRelation
                    {
                        ApplicationId = article.ApplicationId,
                        ArticleId = article.Id,
                        CategoryId = category.Id,
                        IsMainCategory = true,
                        PublishOnDate = article.PublishOnDate
                    };

                    articles.Add(article);
                    relations.Add(relation);
                }
                catch (Exception ex)
                {
                    this._logger.LogError(ex, $"-- Error reading article from {link.Url}.");
                    continue;
                }

                // Checked only after a successful add, so the count reaches exactly packSize
                // before a flush; skipped or failed links never trigger it.
                if (articles.Count == packSize)
                {
                    _logger.LogInformation($"Saving {packSize} articles from {startUrl.Url} for {startUrl.CategoryAlias}.");
                    // Articles are saved before the relations that reference their Ids.
                    await this._articleService.SaveAsync(startUrl.ApplicationId, articles, Constants.UserConstants.AdministratorId);
                    await this._relationRepository.SaveAsync(startUrl.ApplicationId, relations);
                    _logger.LogInformation($"Saved {packSize} articles from {startUrl.Url} for {startUrl.CategoryAlias}.");

                    // New lists are assigned instead of clearing, so the lists just handed to the
                    // save calls are not emptied.
                    articles = new List<ArticleEntity>();
                    relations = new List<ArticleObjectRelation>();
                }
            }

            // Flushes the remainder smaller than packSize; nothing is saved when every link was
            // skipped.
            if (articles.Any())
            {
                await this._articleService.SaveAsync(startUrl.ApplicationId, articles, Constants.UserConstants.AdministratorId);
                await this._relationRepository.SaveAsync(startUrl.ApplicationId, relations);
                _logger.LogInformation($"Saved last {articles.Count} articles from {startUrl.Url} for {startUrl.CategoryAlias}.");
            }
        }
    }
}
