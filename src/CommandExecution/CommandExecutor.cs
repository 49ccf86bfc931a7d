/*
 * Runs one command line as a child process through this machine's shell and returns its exit code,
 * standard output and standard error. Windows uses cmd.exe /c; elsewhere bash -c receives the
 * command inside double quotes. ExecuteCommandAndReadOutputFile reuses ExecuteCommand but sends
 * standard output to a temporary file and reads it back.
 */
using System.Diagnostics;
using Peldera.Logging.Abstractions.Interfaces;

namespace Peldera.SourceResolver.CommandExecution;

// Every execution environment runs on this machine: separate environment hosts are not rebuilt.
internal sealed class CommandExecutor : ICommandExecutor
{
    private readonly IExtendedLogger _logger;

    public CommandExecutor(IExtendedLogger logger) => _logger = logger;

    public async Task<CommandResult> ExecuteCommand(CommandRequest request)
    {
        _logger.Debug($"Running in {request.ExecutionEnvironment.Name}: {request.Command}");
        var startInfo = OperatingSystem.IsWindows()
            ? new ProcessStartInfo("cmd.exe", "/c " + request.Command)
            : new ProcessStartInfo("bash", $"-c \"{request.Command}\"");
        startInfo.WorkingDirectory = request.WorkingDirectory;
        startInfo.RedirectStandardOutput = true;
        startInfo.RedirectStandardError = true;
        foreach (var (name, value) in request.EnvironmentVariables)
        {
            startInfo.Environment[name] = value;
        }

        using var process = Process.Start(startInfo)!;
        // Both pipes are drained before waiting for exit, so a child that fills one pipe buffer
        // cannot stall.
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        await process.WaitForExitAsync();
        return new CommandResult(process.ExitCode, await output, await error);
    }

    public async Task<CommandResult> ExecuteCommandAndReadOutputFile(CommandRequest request)
    {
        var outputFile = Path.GetTempFileName();
        try
        {
            // Parentheses make the redirect cover the whole line: "echo a; pwd" becomes "(echo a;
            // pwd) > /tmp/f", while standard error still arrives through the pipe.
            var result = await ExecuteCommand(request with { Command = $"({request.Command}) > {outputFile}" });
            return result with { Output = await File.ReadAllTextAsync(outputFile) };
        }
        finally
        {
            File.Delete(outputFile);
        }
    }
}
