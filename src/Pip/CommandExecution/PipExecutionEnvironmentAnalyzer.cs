/*
 * Works out which execution environments a project asks for, in order. A Python version from the
 * scan arguments comes first when the language versions flag is on. Next, each given path whose
 * file name is a known manifest is read from the base directory, and its declared version is taken
 * from the first match of that manifest's regex. Versions map through a fixed table: unknown ones
 * are logged and dropped, repeats keep their first place, and the list may be empty.
 */
using System.IO.Abstractions;
using System.Text.RegularExpressions;
using Peldera.Logging.Abstractions.Interfaces;
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;
using Peldera.SourceResolver.Infrastructure.FeatureFlags;
using Peldera.SourceResolver.Infrastructure.ScanArgumentsConfiguration;
using Peldera.SourceResolver.Infrastructure.ScanConfiguration;

namespace Peldera.SourceResolver.Pip.CommandExecution;

internal sealed class PipExecutionEnvironmentAnalyzer
{
    /// <summary>
    /// Lookups use the file name alone and are case-sensitive, so sub/setup.py is read but Setup.py
    /// is not.
    /// </summary>
    private static readonly Dictionary<string, Regex> VersionRegexByFileName = new()
    {
        ["setup.py"] = VersionRegex("python_requires"),
        ["setup.cfg"] = VersionRegex("python_requires"),
        ["pyproject.toml"] = VersionRegex("requires-python"),
        ["Pipfile"] = VersionRegex("python_version")
    };

    /// <summary>
    /// Matched as exact strings: "3.9" or "3.10" find no environment.
    /// </summary>
    private static readonly Dictionary<string, ExecutionEnvironment> EnvironmentByVersion = new()
    {
        ["2.7"] = ExecutionEnvironment.PipPython27,
        ["3.11"] = ExecutionEnvironment.PipPython311,
        ["3.12"] = ExecutionEnvironment.PipPython312,
        ["3.13"] = ExecutionEnvironment.PipPython313
    };

    private readonly IFileSystem _fileSystem;
    private readonly IExtendedLogger _logger;
    private readonly IScanArguments _scanArguments;
    private readonly IFeatureFlags _featureFlags;
    private readonly ICancellationTokenProvider _cancellationTokenProvider;

    public PipExecutionEnvironmentAnalyzer(IFileSystem fileSystem, IExtendedLogger logger, IScanArgumentsProvider scanArgumentsProvider,
        IFeatureFlagsProvider featureFlagsProvider, ICancellationTokenProvider cancellationTokenProvider)
    {
        _fileSystem = fileSystem;
        _logger = logger;
        // Both providers are asked once; ScanArgumentsProvider and FeatureFlagsProvider return
        // themselves, so later property changes still reach this analyzer.
        _scanArguments = scanArgumentsProvider.GetScanArguments();
        _featureFlags = featureFlagsProvider.GetFeatureFlags();
        _cancellationTokenProvider = cancellationTokenProvider;
    }

    public async Task<IReadOnlyList<ExecutionEnvironment>> GetExecutionEnvironment(IEnumerable<string> relativeFilePaths, string baseDirectory)
    {
        var environments = new List<ExecutionEnvironment>();
        var requestedVersion = _scanArguments.ProjectSettings.LanguageVersions.PythonLanguageVersion;
        if (_featureFlags.LanguageVersionsEnable && !string.IsNullOrEmpty(requestedVersion))
        {
            Add(environments, requestedVersion, "the scan arguments");
        }

        foreach (var relativeFilePath in relativeFilePaths)
        {
            if (VersionRegexByFileName.TryGetValue(_fileSystem.Path.GetFileName(relativeFilePath), out var regex))
            {
                // A listed manifest that is absent makes ReadAllTextAsync throw, and the exception
                // passes to the caller.
                var text = await _fileSystem.File.ReadAllTextAsync(_fileSystem.Path.Combine(baseDirectory, relativeFilePath), _cancellationTokenProvider.CancellationToken);
                var match = regex.Match(text);
                if (match.Success)
                {
                    Add(environments, match.Groups["version"].Value, relativeFilePath);
                }
            }
        }

        return environments;
    }

    private void Add(List<ExecutionEnvironment> environments, string version, string source)
    {
        var found = EnvironmentByVersion.GetValueOrDefault(version);
        _logger.Info($"Python {version} is asked for by {source}: execution environment {found?.Name ?? "none"}");
        if (found != null && !environments.Contains(found))
        {
            environments.Add(found);
        }
    }

    /// <summary>
    /// Key, optional spaces, '=', any non-digits on the same line, then the first major.minor pair:
    /// "==2.7.*" gives 2.7, "&gt;=3.9" gives 3.9, and a bare "3" with no dot gives no version at
    /// that key.
    /// </summary>
    private static Regex VersionRegex(string key) => new(key + @"\s*=[^\d\n]*(?<version>\d+\.\d+)", RegexOptions.Compiled);
}
