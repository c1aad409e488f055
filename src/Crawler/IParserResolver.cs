/*
 * Chooses a parser for a URL; callers treat null as no match.
 */
namespace GALREVAN.ContentService.Crawler
{
    public interface IParserResolver
    {
        IParser GetParser(string url);
    }
}
