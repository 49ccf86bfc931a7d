/*
 * Creates a pip executor either for a given environment or from a project folder, its file paths
 * and preferred Python versions; callers read null as no usable Python.
 */
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;

namespace Peldera.SourceResolver.Pip.CommandExecution;

internal interface IPipCommandExecutorFactory
{
    Task<IPipCommandExecutor?> Create(ExecutionEnvironment executionEnvironment);
    Task<IPipCommandExecutor?> Create(string? baseDirectory = null, IEnumerable<string>? relativeFilePaths = null, IEnumerable<PythonVersion>? versionsByPriority = null);
}
