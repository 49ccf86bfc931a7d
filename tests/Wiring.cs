/*
 * Builds a pip command executor factory from concrete services (console logger, real file system,
 * OS provider, command executor) and writes test inputs as named text files into a fresh temp
 * directory.
 */
using System.IO.Abstractions;
using Peldera.Logging.Abstractions.Interfaces;
using Peldera.SourceResolver.CommandExecution;
using Peldera.SourceResolver.Infrastructure.EmbeddedResources;
using Peldera.SourceResolver.Infrastructure.FeatureFlags;
using Peldera.SourceResolver.Infrastructure.OperatingSystem;
using Peldera.SourceResolver.Infrastructure.ScanArgumentsConfiguration;
using Peldera.SourceResolver.Infrastructure.ScanConfiguration;
using Peldera.SourceResolver.Pip.CommandExecution;

namespace Peldera.SourceResolver.Pip.Tests;

// The library's classes joined as a program joins them, nothing mocked.
internal sealed class Wiring
{
    public static readonly IExtendedLogger Logger = new ConsoleLogger();
    public readonly ScanArgumentsProvider ScanArguments = new() { ShouldResolvePartialResults = true };
    public readonly FeatureFlagsProvider FeatureFlags = new();
    public readonly PipExecutableService Python3 = new(PythonVersion.Python38);

    /// <summary>
    /// Each read builds a new factory, with the 3.8 service listed before a 2.7 one, reusing this
    /// instance's fields so changes made to ScanArguments or FeatureFlags beforehand apply.
    /// </summary>
    public PipCommandExecutorFactory Factory => new([Python3, new PipExecutableService(PythonVersion.Python27)], new OperatingSystemProvider(),
        ScanArguments, new CommandExecutor(Logger), Logger, new EmbeddedResourceProvider(), new FileSystem(), FeatureFlags, new CancellationTokenProvider());

    /// <summary>
    /// Names are combined with the folder as given, so a repeated name overwrites the earlier text;
    /// nothing here deletes the folder.
    /// </summary>
    public static string TempFolder(params (string Name, string Text)[] files)
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        foreach (var (name, text) in files)
        {
            File.WriteAllText(Path.Combine(folder, name), text);
        }
        return folder;
    }
}
