using GALREVAN.ContentService.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.ContentService.Business
{
    /// <summary>
    /// Saves articles of an application on behalf of a user.
    /// </summary>
    public interface IArticleService
    {
        Task SaveAsync(Guid applicationId, IEnumerable<ArticleEntity> articles, Guid userId);
    }
}
