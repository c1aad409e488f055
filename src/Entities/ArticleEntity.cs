using System;

namespace GALREVAN.ContentService.Entities
{
    /// <summary>
    /// An article read from a source site; Content holds its body.
    /// </summary>
    public class ArticleEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid MainCategoryId { get; set; }
        public string MainCategoryAlias { get; set; }
        public string Source { get; set; }
        public string SourceUrl { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime? PublishOnDate { get; set; }
    }
}
