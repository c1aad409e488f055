using System;

namespace GALREVAN.ContentService.Entities
{
    /// <summary>
    /// Links an article to a category of its application.
    /// </summary>
    public class ArticleObjectRelation
    {
        public Guid ApplicationId { get; set; }
        public Guid ArticleId { get; set; }
        public Guid CategoryId { get; set; }
        public bool IsMainCategory { get; set; }
        public DateTime? PublishOnDate { get; set; }
    }
}
