/*
 * Picks the registered parser whose class name, minus "parser", appears in the URL, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALREVAN.ContentService.Crawler
{
    public class ParserResolver : IParserResolver
    {
        private readonly IEnumerable<IParser> _parsers;

        public ParserResolver(IEnumerable<IParser> parsers)
        {
            this._parsers = parsers;
        }

        public IParser GetParser(string url)
        {
            // A null or blank URL returns null without scanning the parsers.
            if (string.IsNullOrWhiteSpace(url))
                return default(IParser);

            // The first match in registration order wins; a class named NewsParser matches any URL
            // containing "news", and null results when none match.
            return this._parsers.FirstOrDefault(x => url.Contains(x.GetType().Name.Replace("parser", "", StringComparison.OrdinalIgnoreCase), StringComparison.OrdinalIgnoreCase));
        }
    }
}
