/*
 * Reads package manager and language version details for a given execution environment.
 */
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;

namespace Peldera.SourceResolver.PackageManagersDomain.ExecutionEnvironmentInfo;

internal interface IExecutionEnvironmentInfoCommandExecutor
{
    Task<ExecutionEnvironmentInfo> GetExecutionEnvironmentInfo(ExecutionEnvironment executionEnvironment);
}
