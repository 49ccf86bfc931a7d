/*
 * A finished command's exit code and text; Success means exit code 0.
 */
namespace Peldera.SourceResolver.CommandExecution;

internal sealed record CommandResult(int ExitCode, string Output, string Error)
{
    public bool Success => ExitCode == 0;
}
