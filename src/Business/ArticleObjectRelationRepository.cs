/*
 * Stores article-category relations: SaveAsync opens one connection per call and runs one
 * parameterised INSERT OR REPLACE per relation, so a row whose key matches an earlier one replaces
 * it. Every row gets the applicationId argument; each relation's own ApplicationId is never read.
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
    /// Saves article-category relations to the SQLite database of the connection string
    /// "ContentService"; a relation of the same article and category replaces the earlier row.
    /// </summary>
    public class ArticleObjectRelationRepository : IArticleObjectRelationRepository
    {
        private readonly IConfiguration _configuration;

        public ArticleObjectRelationRepository(IConfiguration configuration)
        {
            this._configuration = configuration;
        }

        public async Task SaveAsync(Guid applicationId, IEnumerable<ArticleObjectRelation> relations)
        {
            using (var connection = new SqliteConnection(this._configuration.GetConnectionString("ContentService")))
            {
                await connection.OpenAsync();
                // Each statement commits on its own, so an exception midway leaves the earlier
                // relations saved. An empty sequence only opens and closes the connection.
                foreach (var relation in relations)
                {
                    // A new command per relation keeps parameters from piling up, since
                    // AddWithValue appends to the command's collection.
                    var command = connection.CreateCommand();
                    command.CommandText = "INSERT OR REPLACE INTO ArticleObjectRelations (ApplicationId, ArticleId, CategoryId, IsMainCategory, PublishOnDate)"
                        + " VALUES ($applicationId, $articleId, $categoryId, $isMainCategory, $publishOnDate)";
                    command.Parameters.AddWithValue("$applicationId", applicationId);
                    command.Parameters.AddWithValue("$articleId", relation.ArticleId);
                    command.Parameters.AddWithValue("$categoryId", relation.CategoryId);
                    command.Parameters.AddWithValue("$isMainCategory", relation.IsMainCategory);
                    // A null date becomes DBNull.Value, stored as SQL NULL.
                    command.Parameters.AddWithValue("$publishOnDate", (object)relation.PublishOnDate ?? DBNull.Value);
                    await command.ExecuteNonQueryAsync();
                }
            }
        }
    }
}
