/*
 * Runs CommandExecutor through the machine's shell and the analyzer over real files in temporary
 * folders, checking failure, output captured through a file, and how manifests are chosen and
 * ordered.
 */
using Peldera.SourceResolver.CommandExecution;
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;
using Peldera.SourceResolver.Infrastructure.FeatureFlags;
using Peldera.SourceResolver.Infrastructure.ScanArgumentsConfiguration;
using Peldera.SourceResolver.Infrastructure.ScanConfiguration;
using Peldera.SourceResolver.Pip.CommandExecution;

namespace Peldera.SourceResolver.Pip.Tests;

public sealed class CommandExecutionTests
{
    [Fact]
    public async Task CommandExecutorRunsThroughBash()
    {
        var executor = new CommandExecutor(Wiring.Logger);
        // An empty working directory starts the process in the current one; an unknown command
        // exits non-zero, so Success is false.
        Assert.False((await executor.ExecuteCommand(new CommandRequest("", "no-such-command", ExecutionEnvironment.Default))).Success);

        var folder = Wiring.TempFolder();
        // The shell expands $GREETING from the request's variables; echo >&2 sits inside the
        // redirected group, yet its text goes to standard error, which stays on the pipe.
        var result = await executor.ExecuteCommandAndReadOutputFile(new CommandRequest(folder, "echo $GREETING; pwd; echo oops >&2",
            new Dictionary<string, string> { ["GREETING"] = "hi" }, ExecutionEnvironment.Default));
        Assert.Equal(($"hi\n{folder}\n", "oops\n"), (result.Output, result.Error));
    }

    [Fact]
    public async Task AnalyzerReadsEachManifestOnceAndOnlyKnownVersions()
    {
        // setup.cfg gives 3.9, not in the table; pyproject.toml gives 3.11; Pipfile repeats 3.11;
        // setup.py gives 2.7; README is no manifest and is never read.
        var folder = Wiring.TempFolder(("setup.cfg", "[options]\npython_requires = >=3.9"), ("pyproject.toml", "requires-python = \">=3.11\""),
            ("Pipfile", "[requires]\npython_version = \"3.11\""), ("setup.py", "setup(python_requires='==2.7.*')"), ("README", "python_version = 3.13"));
        var analyzer = new PipExecutionEnvironmentAnalyzer(new System.IO.Abstractions.FileSystem(), Wiring.Logger, new ScanArgumentsProvider(),
            new FeatureFlagsProvider(), new CancellationTokenProvider());

        var environments = await analyzer.GetExecutionEnvironment(["setup.cfg", "pyproject.toml", "Pipfile", "setup.py", "README"], folder);
        Assert.Equal([ExecutionEnvironment.PipPython311, ExecutionEnvironment.PipPython27], environments);
    }
}
