// Stand-in for the localisation package: Language.Get reads `key=value` lines from Resources/Strings.txt beside the
// program (the game's strings file, src/Resources) and answers a missing key with the key itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class Language
{
    private static readonly Dictionary<string, string> strings = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Strings.txt"))
        .Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);

    public static string Get(string key)
    {
        return strings.TryGetValue(key, out string value) ? value : key;
    }
}
