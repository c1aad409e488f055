// Stand-in for the maker's base category assembly, which can't be had: categories come from the
// configuration section "BaseCategories" (Id, ApplicationId, Type, Alias).
using Microsoft.Extensions.Configuration;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.BaseCategory.Business
{
    /// <summary>
    /// A category of an application.
    /// </summary>
    public class BaseCategoryEntity
    {
        public Guid Id { get; set; }
    }

    /// <summary>
    /// Finds the configured category that matches application, type and alias, or null.
    /// </summary>
    public class BaseCategoryService : IBaseCategoryService
    {
        private readonly IConfiguration _configuration;

        public BaseCategoryService(IConfiguration configuration)
        {
            this._configuration = configuration;
        }

        public Task<BaseCategoryEntity> FindByAliasAsync(Guid applicationId, string type, string alias)
        {
            var match = this._configuration.GetSection("BaseCategories").GetChildren().FirstOrDefault(x =>
                Guid.Parse(x["ApplicationId"]) == applicationId && x["Type"] == type && x["Alias"] == alias);
            return Task.FromResult(match == null ? null : new BaseCategoryEntity { Id = Guid.Parse(match["Id"]) });
        }
    }
}
