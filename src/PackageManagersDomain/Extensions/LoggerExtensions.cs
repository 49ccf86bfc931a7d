/*
 * Formats debug and warning lines for package manager commands, adding the tool in parentheses
 * only when one is given: ("pip", "pip list", "pipdeptree") logs "pip (pipdeptree): executing `pip
 * list`".
 */
using Peldera.Logging.Abstractions.Interfaces;

namespace Peldera.SourceResolver.PackageManagersDomain.Extensions;

internal static class LoggerExtensions
{
    public static void PackageManagerExecutingCommand(this IExtendedLogger logger, string packageManager, string command, string? tool = null) =>
        logger.Debug($"{packageManager}{(tool == null ? "" : $" ({tool})")}: executing `{command}`");

    public static void PackageManagerExecutingCommandFailed(this IExtendedLogger logger, string packageManager, string command, string? tool = null) =>
        logger.Warning($"{packageManager}{(tool == null ? "" : $" ({tool})")}: `{command}` failed");
}
