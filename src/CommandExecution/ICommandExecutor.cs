/*
 * Runs a command request, capturing standard output either from the pipe or through a file.
 */
namespace Peldera.SourceResolver.CommandExecution;

internal interface ICommandExecutor
{
    Task<CommandResult> ExecuteCommand(CommandRequest request);
    Task<CommandResult> ExecuteCommandAndReadOutputFile(CommandRequest request);
}
