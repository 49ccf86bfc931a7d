/*
 * Pip jobs run against a project's virtual environment: checking pip, creating the environment,
 * installing helper modules, requirements files, setuptools projects or single requirements, and
 * producing a dependency tree, graph or project metadata.
 */
using Peldera.SourceResolver.CommandExecution;

namespace Peldera.SourceResolver.Pip.CommandExecution;

internal interface IPipCommandExecutor
{
    Task<bool> IsInstalled();
    Task CreateVirtualEnv(string envName, string workingDirectory);
    Task InstallPipDependencyTreeModule(IDictionary<string, string> proxyEnvVars, string venvPath, string workingFolder);
    Task InstallGraphvizModule(IDictionary<string, string> proxyEnvVars, string venvPath, string workingFolder);
    Task<CommandResult> ExecuteScriptCommand(IDictionary<string, string> proxyEnvVars, Dictionary<string, string> dependencyList, string additionalParameters, string workingFolder, string venvPath, CancellationToken cancellationToken);
    Task<CommandResult> GenerateDependencyTree(string venvPath, string workingFolder, string? projectName = null);
    Task<CommandResult> GenerateDependencyGraph(string venvPath, string workingFolder, string? projectName = null);
    /// <summary>
    /// String parameters sit in different orders from method to method, so a swapped path and
    /// folder still compiles; here the requirements file comes before the working folder.
    /// </summary>
    Task<CommandResult> InstallRequirementsFile(IDictionary<string, string> proxyEnvVars, string pipAdditionalParameters, string requirementsFilePath, string workingFolder, string venvPath);
    /// <summary>
    /// Here the working folder comes before the options.
    /// </summary>
    Task<CommandResult> InstallUsingSetupTools(IDictionary<string, string> proxyEnvVars, string pipAdditionalParameters, string workingFolder, string options, string venvPath);
    Task<CommandResult> GetProjectMetadataFromSetupTools(IDictionary<string, string> proxyEnvVars, string workingFolder, string projectName, string venvPath);
}
