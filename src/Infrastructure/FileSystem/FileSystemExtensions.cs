/*
 * Deletes a file through the abstract file system, turning any exception into a logged warning so
 * the caller carries on.
 */
using System.IO.Abstractions;
using Peldera.Logging.Abstractions.Interfaces;

namespace Peldera.SourceResolver.Infrastructure.FileSystem;

internal static class FileSystemExtensions
{
    public static void DeleteFile(this IFileSystem fileSystem, string path, IExtendedLogger logger)
    {
        try
        {
            fileSystem.File.Delete(path);
        }
        catch (Exception e)
        {
            logger.Warning($"Failed to delete {path}: {e.Message}");
        }
    }
}
