/*
 * Quotes a path for the shell: Windows gets plain double quotes, elsewhere single quotes with each
 * ' written as '\'', so team's becomes 'team'\''s'; an empty string stays unquoted.
 */
using Peldera.SourceResolver.Infrastructure.OperatingSystem;

namespace Peldera.SourceResolver.Infrastructure.Utils;

internal static class PathUtil
{
    public static string SanitizeFilePath(IOperatingSystemProvider operatingSystemProvider, string path) =>
        operatingSystemProvider.IsWindows() ? $"\"{path}\"" : QuoteForBash(path);

    public static string QuoteForBash(string text) => text.Length == 0 ? text : "'" + text.Replace("'", "'\\''") + "'";
}
