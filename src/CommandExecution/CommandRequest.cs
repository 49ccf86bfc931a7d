/*
 * Describes one command run: working directory, command text, extra environment variables and
 * execution environment; the short constructor supplies a new empty variable dictionary.
 */
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;

namespace Peldera.SourceResolver.CommandExecution;

internal sealed record CommandRequest(string WorkingDirectory, string Command, IDictionary<string, string> EnvironmentVariables, ExecutionEnvironment ExecutionEnvironment)
{
    public CommandRequest(string workingDirectory, string command, ExecutionEnvironment executionEnvironment)
        : this(workingDirectory, command, new Dictionary<string, string>(), executionEnvironment)
    {
    }
}
