// Stand-in for the maker's base category assembly, which can't be had: only the members the crawler calls.
using System;
using System.Threading.Tasks;

namespace GALREVAN.BaseCategory.Business
{
    /// <summary>
    /// Looks categories up by application, type and alias.
    /// </summary>
    public interface IBaseCategoryService
    {
        Task<BaseCategoryEntity> FindByAliasAsync(Guid applicationId, string type, string alias);
    }
}
