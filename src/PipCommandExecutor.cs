/*
 * Builds and runs pip shell commands for one Python toolchain, which is chosen through the
 * injected executable service, and turns their results into return values or typed exceptions.
 * Most install and query methods wrap their pip call with CombineCommandWithActivation so that it
 * runs inside a given virtual environment. They then hand a CommandRequest to the command
 * executor, using that service's execution environment. Installs from a requirements file, from
 * setuptools and from the one-by-one script all pass through
 * CheckPythonVersionSupportOnCommandResult, which separates language-version failures from other
 * pip failures. Version probing shares GetToolVersionOutput, which yields null rather than
 * throwing when the verification command fails.
 */
using System.IO.Abstractions;
using System.Text;
using System.Text.RegularExpressions;
using Peldera.Logging.Abstractions.Interfaces;
using Peldera.SourceResolver.CommandExecution;
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;
using Peldera.SourceResolver.Infrastructure.EmbeddedResources;
using Peldera.SourceResolver.Infrastructure.FeatureFlags;
using Peldera.SourceResolver.Infrastructure.FileSystem;
using Peldera.SourceResolver.Infrastructure.OperatingSystem;
using Peldera.SourceResolver.Infrastructure.ScanArgumentsConfiguration;
using Peldera.SourceResolver.Infrastructure.Utils;
using Peldera.SourceResolver.PackageManagersDomain;
using Peldera.SourceResolver.PackageManagersDomain.Exceptions;
using Peldera.SourceResolver.PackageManagersDomain.ExecutionEnvironmentInfo;
using Peldera.SourceResolver.PackageManagersDomain.Extensions;

namespace Peldera.SourceResolver.Pip.CommandExecution;

internal sealed class PipCommandExecutor : IPipCommandExecutor, IExecutionEnvironmentInfoCommandExecutor
{
    /// <summary>
    /// These templates follow the executable name and are filled with string.Format. The
    /// placeholders are positional, so InstallCommand puts the version value before the package
    /// value.
    /// </summary>
    private const string CreateVirtualEnvCommand = "-m virtualenv {0}";
    private const string InstallCommand = "-m pip install {0} {1} --no-input";
    private const string InstallSetupToolsCommand = "-m pip install {0} --no-input";
    private const string InstallRequirementsFileCommand = "-m pip install -r {0} --no-input";
    private const string InstallGraphvizModuleCommand = "-m pip install graphviz=={0}";
    private const string InstallPipDepTreeModuleCommand = "-m pip install pipdeptree=={0}";
    private const string InstallMetadataModuleCommand = "-m pip install importlib_metadata --no-input";
    private const string UninstallMetadataModuleCommand = "-m pip uninstall importlib_metadata zipp --yes";
    /// <summary>
    /// The -e list keeps the tooling itself out of pipdeptree output. GenerateDependencyTree and
    /// GenerateDependencyGraph append ",name" to this list, so the list must stay last in both
    /// strings.
    /// </summary>
    private const string GetDependenciesTreeCommand = "-m pipdeptree -e pip,pipdeptree,setuptools,wheel,graphviz";
    private const string GetDependenciesGraphCommand = "-m pipdeptree --graph-output dot -e pip,pipdeptree,setuptools,wheel,graphviz";
    private const string Language = "Python";
    private const string PackageManager = "Pip";

    private static readonly string MatchPipErrorManifestRequireDifferentPython = "(?:ERROR: Could not find a version that satisfies the requirement python)";
    private static readonly string MatchPipErrorPackageRequireDifferentPython = "(?:ERROR: Ignored the following versions that require a different python version)";
    private static readonly string MatchSetupToolsErrorManifestRequireDifferentPython = "(?:ERROR: Package (?:.*) requires a different Python)";
    /// <summary>
    /// Matches any one of three pip or setuptools error lines that report a Python version
    /// mismatch. The pattern is not anchored, so it is found anywhere in the text.
    /// </summary>
    private static readonly Regex PythonVersionNotSupportedRegex = new($"{MatchPipErrorManifestRequireDifferentPython}|{MatchPipErrorPackageRequireDifferentPython}|{MatchSetupToolsErrorManifestRequireDifferentPython}", RegexOptions.Compiled);
    /// <summary>
    /// Takes the text inside "(python ...)" in the verification output; for example, "(python
    /// 3.11)" yields "3.11". The greedy group runs to the last closing parenthesis on that line.
    /// </summary>
    private static readonly Regex ParsePythonVersionRegex = new(@"\(python\s(?<version>.*)\)",RegexOptions.Compiled);
    /// <summary>
    /// Reads the word after a leading "pip " up to the next whitespace; for example, "pip 24.0 from
    /// ..." yields "24.0". Without RegexOptions.Multiline, ^ matches only at the start of the whole
    /// output.
    /// </summary>
    private static readonly Regex ParsePipVersionRegex = new(@"^pip\s(?<version>.*?)\s",RegexOptions.Compiled);
    /// <summary>
    /// Accepts a name made only of letters, digits, '.', '_' and '-', which must start and end with
    /// a letter or digit. A single character is allowed, and \z rejects a trailing newline that $
    /// would let through.
    /// </summary>
    private static readonly Regex DistributionNameRegex = new(@"^(?:[A-Z0-9]|[A-Z0-9][A-Z0-9._-]*[A-Z0-9])\z", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    private readonly IOperatingSystemProvider _operatingSystemProvider;
    private readonly IPipExecutableService _commandsProvider;
    private readonly ICommandExecutor _commandExecutor;
    private readonly IExtendedLogger _logger;
    private readonly IEmbeddedResourceProvider _embeddedResourceProvider;
    private readonly IFileSystem _fileSystem;
    private readonly IScanArguments _scanArguments;
    private readonly IFeatureFlags _featureFlags;

    public PipCommandExecutor(IOperatingSystemProvider operatingSystemProvider,
        IScanArgumentsProvider scanArgumentsProvider,
        IPipExecutableService commandsProvider,
        ICommandExecutor commandExecutor,
        IExtendedLogger logger,
        IEmbeddedResourceProvider embeddedResourceProvider,
        IFileSystem fileSystem,
        IFeatureFlagsProvider featureFlagsProvider)
    {
        // Scan arguments and feature flags are read once here and kept for the executor's
        // lifetime.
        _scanArguments = scanArgumentsProvider.GetScanArguments();
        _operatingSystemProvider = operatingSystemProvider;
        _commandsProvider = commandsProvider;
        _commandExecutor = commandExecutor;
        _logger = logger;
        _embeddedResourceProvider = embeddedResourceProvider;
        _fileSystem = fileSystem;
        _featureFlags = featureFlagsProvider.GetFeatureFlags();
    }

    /// <summary>
    /// Runs the verification command in the given environment and parses both the pip and the
    /// Python version from the same output. When the command fails, both versions stay empty
    /// strings instead of throwing.
    /// </summary>
    public async Task<PackageManagersDomain.ExecutionEnvironmentInfo.ExecutionEnvironmentInfo> GetExecutionEnvironmentInfo(
        ExecutionEnvironment executionEnvironment)
    {
        var command = _commandsProvider.GetInstallationVerificationCommand();
        var output = await GetToolVersionOutput(executionEnvironment, PackageManager, command);
        var packageManagerVersion = output == null
            ? string.Empty
            : ToolVersionParser.ParseToolVersion(_logger, PackageManager, output, ParsePipVersionRegex);
        var languageVersion = output == null
            ? string.Empty
            : ToolVersionParser.ParseToolVersion(_logger, Language, output, ParsePythonVersionRegex);
        var defaultLanguageVersion = _featureFlags.LanguageVersionsEnable ? "3.13" : "3.11";
        var requestedLanguageVersion = _scanArguments.ProjectSettings.LanguageVersions.PythonLanguageVersion;
        // The default version depends only on the feature flag, and the requested version counts
        // only when the flag is on and the value is non-empty. Example: flag on with "3.12"
        // requested gives 3.12; flag on with nothing requested gives 3.13; flag off gives 3.11
        // whatever was requested.
        var configuredProjectLanguageVersion = _featureFlags.LanguageVersionsEnable && !string.IsNullOrEmpty(requestedLanguageVersion) ? requestedLanguageVersion : defaultLanguageVersion;

        return PackageManagersDomain.ExecutionEnvironmentInfo.ExecutionEnvironmentInfo.Empty
            .WithPackageManagerInfo(PackageManager, packageManagerVersion)
            .WithLanguageInfo(Language, languageVersion, defaultLanguageVersion, requestedLanguageVersion, configuredProjectLanguageVersion);
    }

    /// <summary>
    /// Reports installed when the verification command succeeds in the service's own execution
    /// environment, which the factory may set just before calling this. The output text itself is
    /// not inspected.
    /// </summary>
    public async Task<bool> IsInstalled()
    {
        var output = await GetToolVersionOutput(_commandsProvider.ExecutionEnvironment, PackageManager,
            _commandsProvider.GetInstallationVerificationCommand());
        return output != null;
    }
    public async Task CreateVirtualEnv(string envName, string workingDirectory)
    {
        // Runs the executable directly, without activation, because the environment is being
        // created here, and passes no proxy variables. A non-zero exit becomes a
        // PrerequisiteException carrying the command, error and output.
        var createVirtualEnvCommand = _commandsProvider.GetExecutable() + " " + string.Format(CreateVirtualEnvCommand, envName);
        var result = await _commandExecutor.ExecuteCommand(new CommandRequest(workingDirectory, createVirtualEnvCommand, _commandsProvider.ExecutionEnvironment));
        if (result.ExitCode != 0)
        {
            throw new PrerequisiteException("Failed to create virtual env.", ResolvingModuleType.Pip, createVirtualEnvCommand, result.Error, result.Output);
        }
    }

    public async Task InstallPipDependencyTreeModule(IDictionary<string, string> proxyEnvVars, string venvPath, string workingFolder)
    {
        // A version given in the scan arguments wins; otherwise the service's default is used.
        // Either way pip pins it exactly with ==.
        var pipDepTreeVersion = _scanArguments.PipDepTreeVersion ?? _commandsProvider.GetPipDepTreeDefaultVersion();
        var command = string.Format(InstallPipDepTreeModuleCommand, pipDepTreeVersion);
        var installDependencyTreeModuleCommand = CombineCommandWithActivation(venvPath, command);
        var result = await _commandExecutor.ExecuteCommand(new CommandRequest(workingFolder, installDependencyTreeModuleCommand, proxyEnvVars, _commandsProvider.ExecutionEnvironment));
        if (result.ExitCode != 0)
        {
            throw new PrerequisiteException("Failed to install pip dependency tree", ResolvingModuleType.Pip, installDependencyTreeModuleCommand, result.Error, result.Output);
        }
    }

    public async Task InstallGraphvizModule(IDictionary<string, string> proxyEnvVars, string venvPath, string workingFolder)
    {
        // Uses the same rule as for pipdeptree: the scan argument if set, else the service
        // default, pinned with ==.
        var graphvizForPipVersion = _scanArguments.GraphvizVersion ?? _commandsProvider.GetGraphvizDefaultVersion();
        var command = string.Format(InstallGraphvizModuleCommand, graphvizForPipVersion);
        var installGraphvizModuleCommand = CombineCommandWithActivation(venvPath, command);
        var result = await _commandExecutor.ExecuteCommand(new CommandRequest(workingFolder, installGraphvizModuleCommand, proxyEnvVars, _commandsProvider.ExecutionEnvironment));
        if (result.ExitCode != 0)
        {
            throw new PrerequisiteException("Failed to install graphviz", ResolvingModuleType.Pip, installGraphvizModuleCommand, result.Error, result.Output);
        }
    }

    public async Task<CommandResult> ExecuteScriptCommand(IDictionary<string, string> proxyEnvVars, Dictionary<string, string> dependencyList, string additionalParameters, string workingFolder, string venvPath, CancellationToken cancellationToken)
    {
        // Loads the embedded bash template that installs packages one at a time. The reader is
        // disposed when the method ends.
        using var scriptReader = new StreamReader(_embeddedResourceProvider.GetResourceStream<IAssemblyAnchor>("Templates.InstallOneByOne.sh"));
        var scriptContent = await scriptReader.ReadToEndAsync(cancellationToken);
        // The script gets a random name inside workingFolder. Disposable wraps DeleteFile so the
        // file is removed on disposal, and the existence check in DeleteFile means a second run of
        // the delete action does nothing.
        var scriptFile = _fileSystem.Path.Combine(workingFolder, _fileSystem.Path.GetRandomFileName());
        using var disposableScriptFile = new Disposable(DeleteFile(scriptFile), _logger);

        StringBuilder packageList = new();
        var packageCount = 0;
        // Each entry becomes two bash array lines keyed by index: packages[i:0] holds the package
        // name and packages[i:1] holds the full activated install command. Example: with two
        // entries the loop writes indices 0 and 1 and leaves packageCount at 2, which then fills
        // {packagesCount}.
        foreach (var (package, version) in dependencyList)
        {
            // Version and package are quoted for bash separately, but additionalParameters is
            // appended unquoted. TrimEnd drops the trailing space when additionalParameters is
            // empty.
            var command = string.Format(InstallCommand, PathUtil.QuoteForBash(version), PathUtil.QuoteForBash(package));
            var commandLine = (CombineCommandWithActivation(venvPath, command) + " " + additionalParameters).TrimEnd();
            // Backslashes are stripped only from the name entry; the command line keeps the
            // package value as given.
            packageList.Append("packages[").Append(packageCount).Append(":0]=").AppendLine(PathUtil.QuoteForBash(package.Replace("\\", "")));
            packageList.Append("packages[").Append(packageCount).Append(":1]=").AppendLine(PathUtil.QuoteForBash(commandLine));
            packageCount++;
        }

        scriptContent = scriptContent.Replace("{packages}", packageList.ToString());
        scriptContent = scriptContent.Replace("{packagesCount}", packageCount.ToString());
        // The cancellation token covers reading the template and writing the script. The command
        // request below is built without it.
        await _fileSystem.File.WriteAllTextAsync(scriptFile, scriptContent, cancellationToken);
        var runScriptCommand = "bash " + scriptFile;
        _logger.Info($"Executing `{runScriptCommand}` in {nameof(workingFolder)}={workingFolder}");
        var request = new CommandRequest(workingFolder, runScriptCommand, proxyEnvVars, _commandsProvider.ExecutionEnvironment);
        var result = await _commandExecutor.ExecuteCommand(request);
        // Deletes the script right after execution and before the result is checked, so the file
        // is gone even when the check below throws.
        disposableScriptFile.Dispose();

        // Throws on a non-zero exit. A zero exit returns the result even if a version warning was
        // logged.
        CheckPythonVersionSupportOnCommandResult(result, runScriptCommand);

        return result;
    }

    /// <summary>
    /// Appending ",projectName" extends pipdeptree's -e exclusion list, so a project name that
    /// passes DistributionNameRegex is left out of the tree, while a name that fails the check is
    /// simply not excluded. The output is obtained through ExecuteCommandAndReadOutputFile, not
    /// ExecuteCommand.
    /// </summary>
    public async Task<CommandResult> GenerateDependencyTree(string venvPath, string workingFolder, string? projectName = null)
    {
        var dependencyTreeResolveCommand = CombineCommandWithActivation(venvPath, GetDependenciesTreeCommand);
        if (!string.IsNullOrEmpty(projectName) && DistributionNameRegex.IsMatch(projectName))
        {
            dependencyTreeResolveCommand += "," + projectName;
        }
        var result = await _commandExecutor.ExecuteCommandAndReadOutputFile(new CommandRequest(workingFolder, dependencyTreeResolveCommand, _commandsProvider.ExecutionEnvironment));
        // A non-zero exit raises BuildDependenciesHierarchyException carrying the full activated
        // command.
        if (result.ExitCode != 0)
        {
            throw new BuildDependenciesHierarchyException("Failed to resolve pip dependency tree", ResolvingModuleType.Pip, dependencyTreeResolveCommand, result.Error, result.Output);
        }
        return result;
    }

    /// <summary>
    /// Follows the same steps as GenerateDependencyTree, including the project-name exclusion, but
    /// asks pipdeptree for dot graph output.
    /// </summary>
    public async Task<CommandResult> GenerateDependencyGraph(string venvPath, string workingFolder, string? projectName = null)
    {
        var dependencyGraphResolveCommand = CombineCommandWithActivation(venvPath, GetDependenciesGraphCommand);
        if (!string.IsNullOrEmpty(projectName) && DistributionNameRegex.IsMatch(projectName))
        {
            dependencyGraphResolveCommand += "," + projectName;
        }
        var result = await _commandExecutor.ExecuteCommandAndReadOutputFile(new CommandRequest(workingFolder, dependencyGraphResolveCommand, _commandsProvider.ExecutionEnvironment));
        if (result.ExitCode != 0)
        {
            throw new BuildDependenciesHierarchyException("Failed to resolve pip dependency tree", ResolvingModuleType.Pip, dependencyGraphResolveCommand, result.Error, result.Output);
        }
        return result;
    }

    public async Task<CommandResult> InstallRequirementsFile(IDictionary<string, string> proxyEnvVars,
        string pipAdditionalParameters, string requirementsFilePath, string workingFolder,
        string venvPath)
    {
        // The path is made relative to workingFolder, which is also the command's working
        // directory, so the file resolves from there. This uses System.IO.Path rather than the
        // injected file system.
        requirementsFilePath = Path.GetRelativePath(workingFolder, requirementsFilePath);
        var installRequirementsFileCommand = string.Format(InstallRequirementsFileCommand, PathUtil.SanitizeFilePath(_operatingSystemProvider, requirementsFilePath));
        var installRequirementsFileCommandWithActivation = CombineCommandWithActivation(venvPath, installRequirementsFileCommand);
        // pipAdditionalParameters is appended after a space without trimming, so an empty value
        // leaves a trailing space.
        var installCommand = installRequirementsFileCommandWithActivation + " " + pipAdditionalParameters;

        _logger.Info($"Executing `{installCommand}` in {nameof(workingFolder)}={workingFolder}");
        var result = await _commandExecutor.ExecuteCommand(new CommandRequest(workingFolder, installCommand, proxyEnvVars, _commandsProvider.ExecutionEnvironment));

        // On a non-zero exit this throws LanguageVersionException or
        // InstallDependenciesFailureException, chosen by the pip error text.
        CheckPythonVersionSupportOnCommandResult(result, installCommand);
        return result;
    }

    public async Task<CommandResult> InstallUsingSetupTools(IDictionary<string, string> proxyEnvVars, string pipAdditionalParameters, string workingFolder, string options, string venvPath)
    {
        // options is inserted unquoted, as given, in the install-target position of
        // InstallSetupToolsCommand.
        var installSetupToolsCommand = string.Format(InstallSetupToolsCommand, options);
        var installSetupToolsCommandWithActivation = CombineCommandWithActivation(venvPath, installSetupToolsCommand);
        var installCommand = installSetupToolsCommandWithActivation + " " + pipAdditionalParameters;

        _logger.Info($"Executing `{installCommand}` in {nameof(workingFolder)}={workingFolder}");
        var result = await _commandExecutor.ExecuteCommand(new CommandRequest(workingFolder, installCommand, proxyEnvVars, _commandsProvider.ExecutionEnvironment));

        CheckPythonVersionSupportOnCommandResult(result, installCommand);
        return result;
    }

    public async Task<CommandResult> GetProjectMetadataFromSetupTools(IDictionary<string, string> proxyEnvVars, string workingFolder, string projectName,
        string venvPath)
    {
        // Order matters: importlib_metadata must be installed before the script that imports it
        // runs, and it is uninstalled together with zipp afterwards. A failed install or uninstall
        // throws PrerequisiteException, and an uninstall failure discards the result already
        // obtained.
        await InstallPipMetadataModule(proxyEnvVars, venvPath, workingFolder);

        var getProjectMetadataCommand = ScriptToGetProjectMetadata(projectName);
        var getProjectMetadataCommandWithActivation = CombineCommandWithActivation(venvPath, getProjectMetadataCommand);
        _logger.Info($"Executing `{getProjectMetadataCommandWithActivation}` in {nameof(workingFolder)}={workingFolder}");
        // The metadata script's exit code is not checked here; the caller receives the raw result.
        var commandResult = await _commandExecutor.ExecuteCommand(new CommandRequest(workingFolder, getProjectMetadataCommandWithActivation, proxyEnvVars, _commandsProvider.ExecutionEnvironment));

        await UninstallPipMetadataModule(proxyEnvVars, venvPath, workingFolder);

        return commandResult;
    }

    private async Task InstallPipMetadataModule(IDictionary<string, string> proxyEnvVars, string venvPath, string workingFolder)
    {
        var installMetadataModuleCommandWithActivation = CombineCommandWithActivation(venvPath, InstallMetadataModuleCommand);
        var result = await _commandExecutor.ExecuteCommand(new CommandRequest(workingFolder, installMetadataModuleCommandWithActivation, proxyEnvVars, _commandsProvider.ExecutionEnvironment));

        if (result.ExitCode != 0)
        {
            throw new PrerequisiteException("Failed to install pip metadata module", ResolvingModuleType.Pip, InstallMetadataModuleCommand, result.Error, result.Output);
        }
    }

    private async Task UninstallPipMetadataModule(IDictionary<string, string> proxyEnvVars, string venvPath, string workingFolder)
    {
        var uninstallMetadataModuleCommandWithActivation = CombineCommandWithActivation(venvPath, UninstallMetadataModuleCommand);
        var result = await _commandExecutor.ExecuteCommand(new CommandRequest(workingFolder, uninstallMetadataModuleCommandWithActivation, proxyEnvVars, _commandsProvider.ExecutionEnvironment));

        if (result.ExitCode != 0)
        {
            throw new PrerequisiteException("Failed to uninstall pip metadata module", ResolvingModuleType.Pip, UninstallMetadataModuleCommand, result.Error, result.Output);
        }
    }

    private string ScriptToGetProjectMetadata(string projectName)
    {
        // The project name is passed as hex and decoded in Python with bytes.fromhex, so quotes or
        // other characters in the name never appear in the script text. Example: "ab" becomes
        // "6162".
        var projectNameHex = Convert.ToHexString(Encoding.UTF8.GetBytes(projectName));
        // The script prints two lines, "Provides-Extra: ..." and "Requires-Dist: ...", each
        // followed by the list returned by get_all.
        var script = "import importlib_metadata; metadata = importlib_metadata.metadata(bytes.fromhex('" + projectNameHex + "').decode('utf-8')); providesExtra = metadata.get_all('Provides-Extra'); print(f'Provides-Extra: {providesExtra}'); requiresDist = metadata.get_all('Requires-Dist'); print(f'Requires-Dist: {requiresDist}');";

        // On non-Windows the double quotes around the script are emitted backslash-escaped; on
        // Windows they are plain quotes.
        if (!_operatingSystemProvider.IsWindows())
        {
            return "-c \\\"" + script + "\\\"";
        }
        else
        {
            return "-c \"" + script + "\"";
        }
    }

    /// <summary>
    /// Prefixes the command with the platform's activation step, chained with &amp;&amp; so the
    /// command runs only if activation succeeds. Example on non-Windows with venvPath ".venv":
    /// "source .venv/bin/activate &amp;&amp; &lt;executable&gt; -m pipdeptree ...".
    /// </summary>
    private string CombineCommandWithActivation(string venvPath, string command)
    {
        if(!_operatingSystemProvider.IsWindows())
        {
            return $"source {venvPath}/bin/activate && {_commandsProvider.GetExecutable()} {command}";
        }

        return $"{venvPath}\\Scripts\\activate && {_commandsProvider.GetExecutable()} {command}";
    }

    /// <summary>
    /// Returns a deferred delete instead of deleting, so that Disposable can run it when disposed.
    /// </summary>
    private Action DeleteFile(string file)
    {
        return () =>
        {
            if (_fileSystem.File.Exists(file))
            {
                _fileSystem.DeleteFile(file, _logger);
            }
        };
    }

    /// <summary>
    /// Runs the command with an empty working directory, and tool appears only in log messages.
    /// Returns the output on success and null on failure, which callers treat as "not available".
    /// </summary>
    private async Task<string?> GetToolVersionOutput(ExecutionEnvironment executionEnvironment, string packageManager, string command, string? tool = null)
    {
        _logger.PackageManagerExecutingCommand(packageManager, command, tool);
        var result = await _commandExecutor.ExecuteCommand(new CommandRequest(string.Empty, command, executionEnvironment));
        if (result.Success)
        {
            return result.Output;
        }
        _logger.PackageManagerExecutingCommandFailed(packageManager, command, tool);
        return null;
    }

    private void CheckPythonVersionSupportOnCommandResult(CommandResult result, string command)
    {
        // Both streams are searched because the mismatch message may appear in either one.
        var notSupportedByPip = PythonVersionNotSupportedRegex.Match(result.Error).Success
                                || PythonVersionNotSupportedRegex.Match(result.Output).Success;

        // A failed run always throws: LanguageVersionException when a mismatch message was found,
        // InstallDependenciesFailureException otherwise.
        if (result.ExitCode != 0)
        {
            if (!notSupportedByPip)
            {
                throw new InstallDependenciesFailureException("Pip package manager failed", ResolvingModuleType.Pip, command, result.Error, result.Output);
            }

            _logger.Warning("Python language version installed is not supported for this project");
            throw new LanguageVersionException("Pip package manager failed - Python language version installed is not supported for this project",
                ResolvingModuleType.Pip,
                Language,
                command,
                result.Error, result.Output);
        }

        // When pip exited with 0, a mismatch message only produces a warning and the caller still
        // gets the result.
        if (notSupportedByPip)
        {
            _logger.Warning("Python language version installed is not supported for this project");
        }

    }
}
