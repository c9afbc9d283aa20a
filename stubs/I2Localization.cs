// Stands in for I2 Localization: the terms' texts come from the terms file the game ships
// (src/Localization.csv, "Key,English"), in English.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        static readonly Dictionary<string, string> terms = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.csv"))
            .Skip(1).Select(l => l.Split(',')).ToDictionary(p => p[0], p => p[1]);

        // The term's text; null for a term the file doesn't hold.
        public static string Get(string term)
        {
            string text;
            return terms.TryGetValue(term, out text) ? text : null;
        }
    }
}
