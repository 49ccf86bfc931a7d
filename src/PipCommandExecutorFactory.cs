/*
 * Picks the first Python toolchain whose pip is installed and wraps it in a PipCommandExecutor.
 * Both public Create overloads funnel into CreatePipCommandExecutor, which first resolves an
 * execution environment when needed. It then walks the Python versions in priority order, attaches
 * the environment to the matching executable service when the pairing is valid, and probes with
 * IsInstalled. It returns the first executor that answers, or null when none does.
 */
using System.IO.Abstractions;
using Peldera.Logging.Abstractions.Interfaces;
using Peldera.SourceResolver.CommandExecution;
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;
using Peldera.SourceResolver.Infrastructure.EmbeddedResources;
using Peldera.SourceResolver.Infrastructure.FeatureFlags;
using Peldera.SourceResolver.Infrastructure.OperatingSystem;
using Peldera.SourceResolver.Infrastructure.ScanArgumentsConfiguration;
using Peldera.SourceResolver.Infrastructure.ScanConfiguration;

namespace Peldera.SourceResolver.Pip.CommandExecution;

internal sealed class PipCommandExecutorFactory : IPipCommandExecutorFactory
{
    private readonly IEnumerable<IPipExecutableService> _commandsProviders;
    private readonly IOperatingSystemProvider _operatingSystemProvider;
    private readonly IScanArgumentsProvider _scanArgumentsProvider;
    private readonly IScanArguments _scanArguments;
    private readonly ICommandExecutor _commandExecutor;
    private readonly IExtendedLogger _logger;
    private readonly IEmbeddedResourceProvider _embeddedResourceProvider;
    private readonly IFileSystem _fileSystem;
    private readonly IFeatureFlagsProvider _featureFlagsProvider;
    private readonly PipExecutionEnvironmentAnalyzer _executionEnvironmentAnalyzer;

    public PipCommandExecutorFactory(IEnumerable<IPipExecutableService> commandsProviders, IOperatingSystemProvider operatingSystemProvider, IScanArgumentsProvider scanArgumentsProvider, ICommandExecutor commandExecutor, IExtendedLogger logger, IEmbeddedResourceProvider embeddedResourceProvider, IFileSystem fileSystem, IFeatureFlagsProvider featureFlagsProvider, ICancellationTokenProvider cancellationTokenProvider)
    {
        _operatingSystemProvider = operatingSystemProvider;
        _scanArgumentsProvider = scanArgumentsProvider;
        _scanArguments = scanArgumentsProvider.GetScanArguments();
        _commandsProviders = commandsProviders;
        _commandExecutor = commandExecutor;
        _logger = logger;
        _embeddedResourceProvider = embeddedResourceProvider;
        _fileSystem = fileSystem;
        _featureFlagsProvider = featureFlagsProvider;
        // The environment analyzer is built once from the same file system, logger and providers,
        // and is reused by every Create call.
        _executionEnvironmentAnalyzer = new PipExecutionEnvironmentAnalyzer(_fileSystem, _logger, scanArgumentsProvider, _featureFlagsProvider, cancellationTokenProvider);
    }

    public async Task<IPipCommandExecutor?> Create(
        ExecutionEnvironment executionEnvironment)
    {
       return await CreatePipCommandExecutor(executionEnvironment);
    }

    public async Task<IPipCommandExecutor?> Create(
        string? baseDirectory = null, IEnumerable<string>? relativeFilePaths = null,
        IEnumerable<PythonVersion>? versionsByPriority = null)
    {
        return await CreatePipCommandExecutor( null, baseDirectory, relativeFilePaths, versionsByPriority);
    }
    private async Task<IPipCommandExecutor?> CreatePipCommandExecutor(
        ExecutionEnvironment? executionEnvironment = null, string? baseDirectory = null, IEnumerable<string>? relativeFilePaths = null,
        IEnumerable<PythonVersion>? versionsByPriority = null)
    {
        // The environment is looked up only when none was passed and both baseDirectory and
        // relativeFilePaths are given; otherwise it stays as passed, possibly null. With partial
        // results enabled the analyzer's first result is used, else ExecutionEnvironment.Default.
        if (executionEnvironment == null && baseDirectory != null && relativeFilePaths != null)
        {
            executionEnvironment = _scanArguments.ShouldResolvePartialResults
                ? (await _executionEnvironmentAnalyzer.GetExecutionEnvironment(relativeFilePaths, baseDirectory))
                .FirstOrDefault() : ExecutionEnvironment.Default;
        }

        // Versions supplied by the caller replace the PipResolveOptions defaults, and the array
        // order is the probing order.
        var versionRangeToResolve = versionsByPriority != null
            ? versionsByPriority.ToArray()
            : new PipResolveOptions("PipRequirementsDependencyResolver").VersionsByPriority.ToArray();

        foreach (var resolveVersion in versionRangeToResolve)
        {
            // Single throws if no service, or more than one, is registered for this version.
            var commandProvider = _commandsProviders.Single(x => x.PythonVersion == resolveVersion);
            // The environment is attached only for a valid pairing; otherwise the service keeps
            // whatever environment it had. The assignment changes the service object itself, which
            // the executor built below reads in IsInstalled and in every command.
            if (executionEnvironment != null && ValidExecutionEnvironment(resolveVersion, executionEnvironment))
            {
                commandProvider.ExecutionEnvironment = executionEnvironment;
            }

            var pipCommandExecutor = new PipCommandExecutor(
                _operatingSystemProvider,
                _scanArgumentsProvider,
                commandProvider,
                _commandExecutor,
                _logger,
                _embeddedResourceProvider,
                _fileSystem,
                _featureFlagsProvider);

            // The first installed version wins, and later versions are not probed.
            if (await pipCommandExecutor.IsInstalled())
            {
                return pipCommandExecutor;
            }

            _logger.Debug($"No installed tool was found for Python {resolveVersion}.");
        }

        return null;
    }

    /// <summary>
    /// Python27 pairs only with PipPython27, and Python38 pairs with PipPython311, PipPython312 or
    /// PipPython313; every other version gets false. Example: Python38 with PipPython27 is
    /// rejected.
    /// </summary>
    private static bool ValidExecutionEnvironment(PythonVersion version, ExecutionEnvironment executionEnvironment) => version switch
    {
        PythonVersion.Python27 => executionEnvironment == ExecutionEnvironment.PipPython27,
        PythonVersion.Python38 => executionEnvironment == ExecutionEnvironment.PipPython311 || executionEnvironment == ExecutionEnvironment.PipPython312 || executionEnvironment == ExecutionEnvironment.PipPython313,
        _ => false
    };
}
