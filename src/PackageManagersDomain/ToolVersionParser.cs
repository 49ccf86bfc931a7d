/*
 * Returns the trimmed "version" group of the regex's first match in a tool's output; without a
 * match it logs a warning and returns an empty string.
 */
using System.Text.RegularExpressions;
using Peldera.Logging.Abstractions.Interfaces;

namespace Peldera.SourceResolver.PackageManagersDomain;

internal static class ToolVersionParser
{
    public static string ParseToolVersion(IExtendedLogger logger, string tool, string output, Regex regex)
    {
        var match = regex.Match(output);
        if (match.Success)
        {
            return match.Groups["version"].Value.Trim();
        }

        logger.Warning($"Could not read the {tool} version from: {output}");
        return string.Empty;
    }
}
