using GALREVAN.ContentService.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.ContentService.Business
{
    /// <summary>
    /// Saves the category relations of articles of an application.
    /// </summary>
    public interface IArticleObjectRelationRepository
    {
        Task SaveAsync(Guid applicationId, IEnumerable<ArticleObjectRelation> relations);
    }
}
