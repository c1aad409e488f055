/*
 * Stores crawled articles: SaveAsync opens one connection per call and writes each article with a
 * parameterised INSERT OR REPLACE, so an article whose Id is already stored overwrites that row.
 * The application and user come from the arguments, so the article's own ApplicationId is never
 * read. Every nullable column turns a null into SQL NULL.
 */
using GALREVAN.ContentService.Entities;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.ContentService.Business
{
    /// <summary>
    /// Saves articles to the SQLite database of the connection string "ContentService"; an article
    /// with an Id already saved replaces the earlier row.
    /// </summary>
    public class ArticleService : IArticleService
    {
        private readonly IConfiguration _configuration;

        public ArticleService(IConfiguration configuration)
        {
            this._configuration = configuration;
        }

        public async Task SaveAsync(Guid applicationId, IEnumerable<ArticleEntity> articles, Guid userId)
        {
            using (var connection = new SqliteConnection(this._configuration.GetConnectionString("ContentService")))
            {
                await connection.OpenAsync();
                // Rows commit one by one with no surrounding transaction. A failure partway keeps
                // the articles already written, and an empty sequence only opens and closes the
                // connection.
                foreach (var article in articles)
                {
                    var command = connection.CreateCommand();
                    command.CommandText = "INSERT OR REPLACE INTO Articles (Id, ApplicationId, MainCategoryId, MainCategoryAlias, Source, SourceUrl, Title, Content, PublishOnDate, UserId)"
                        + " VALUES ($id, $applicationId, $mainCategoryId, $mainCategoryAlias, $source, $sourceUrl, $title, $content, $publishOnDate, $userId)";
                    // Id decides replacement. The tests expect it to be the Guid derived from the
                    // article URL, so saving the same page twice leaves one row.
                    command.Parameters.AddWithValue("$id", article.Id);
                    command.Parameters.AddWithValue("$applicationId", applicationId);
                    command.Parameters.AddWithValue("$mainCategoryId", article.MainCategoryId);
                    command.Parameters.AddWithValue("$mainCategoryAlias", (object)article.MainCategoryAlias ?? DBNull.Value);
                    command.Parameters.AddWithValue("$source", (object)article.Source ?? DBNull.Value);
                    command.Parameters.AddWithValue("$sourceUrl", (object)article.SourceUrl ?? DBNull.Value);
                    command.Parameters.AddWithValue("$title", (object)article.Title ?? DBNull.Value);
                    command.Parameters.AddWithValue("$content", (object)article.Content ?? DBNull.Value);
                    command.Parameters.AddWithValue("$publishOnDate", (object)article.PublishOnDate ?? DBNull.Value);
                    // The same userId is written to every row of one call.
                    command.Parameters.AddWithValue("$userId", userId);
                    await command.ExecuteNonQueryAsync();
                }
            }
        }
    }
}
