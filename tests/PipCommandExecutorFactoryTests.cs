/*
 * Exercises the factory against the Python installed on this machine: executor creation, reported
 * versions, environment choice from a manifest and scan arguments, and virtual environment
 * creation. Tests change the flags and scan arguments held by a Wiring instance and read the
 * Python 3 service it shares with the factory.
 */
using Peldera.SourceResolver.CommandExecution;
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;
using Peldera.SourceResolver.PackageManagersDomain.Exceptions;
using Peldera.SourceResolver.PackageManagersDomain.ExecutionEnvironmentInfo;
using Peldera.SourceResolver.Pip.CommandExecution;

namespace Peldera.SourceResolver.Pip.Tests;

public sealed class PipCommandExecutorFactoryTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so flag and scan argument changes do not
    /// carry into other tests.
    /// </summary>
    private readonly Wiring _wiring = new();

    [Fact]
    public async Task CreateGivesAnInstalledPython3AndNoPython27()
    {
        var executor = await _wiring.Factory.Create(ExecutionEnvironment.Default);

        Assert.True(await executor!.IsInstalled());
        // Asking only for Python 2.7 is expected to give no executor on this machine.
        Assert.Null(await _wiring.Factory.Create(versionsByPriority: [PythonVersion.Python27]));
    }

    [Fact]
    public async Task ExecutionEnvironmentInfoReadsPipAndPythonVersions()
    {
        // The expected values come straight from python3: output "P M N" gives pip version P and
        // language version "M.N".
        var expected = await new CommandExecutor(Wiring.Logger).ExecuteCommand(new CommandRequest("",
            "python3 -c 'import pip, sys; print(pip.__version__, *sys.version_info[:2])'", ExecutionEnvironment.Default));
        var versions = expected.Output.Split();

        var info = await GetInfo();
        Assert.Equal((versions[0], $"{versions[1]}.{versions[2]}"), (info.PackageManagerVersion, info.LanguageVersion));
        Assert.Equal(("3.11", "3.11"), (info.DefaultLanguageVersion, info.ConfiguredLanguageVersion));

        // Enabling the flag and requesting 3.12 is expected to change the configured version to
        // 3.12 and the default version to 3.13.
        _wiring.FeatureFlags.LanguageVersionsEnable = true;
        _wiring.ScanArguments.ProjectSettings.LanguageVersions.PythonLanguageVersion = "3.12";
        info = await GetInfo();
        Assert.Equal(("3.13", "3.12"), (info.DefaultLanguageVersion, info.ConfiguredLanguageVersion));
    }

    [Fact]
    public async Task CreateTakesTheEnvironmentTheProjectAsksFor()
    {
        var folder = Wiring.TempFolder(("setup.py", "setup(name='demo', python_requires=\">=3.12\")"));

        await _wiring.Factory.Create(folder, ["setup.py"]);
        Assert.Same(ExecutionEnvironment.PipPython312, _wiring.Python3.ExecutionEnvironment);

        // The scan argument's 3.13 is added before the manifest's 3.12, and the test expects it to
        // win.
        _wiring.FeatureFlags.LanguageVersionsEnable = true;
        _wiring.ScanArguments.ProjectSettings.LanguageVersions.PythonLanguageVersion = "3.13";
        await _wiring.Factory.Create(folder, ["setup.py"]);
        Assert.Same(ExecutionEnvironment.PipPython313, _wiring.Python3.ExecutionEnvironment);
    }

    [Fact]
    public async Task CreateVirtualEnvMakesTheEnvironmentOrThrows()
    {
        var folder = Wiring.TempFolder();
        var executor = (await _wiring.Factory.Create(ExecutionEnvironment.Default))!;

        await executor.CreateVirtualEnv("env", folder);
        Assert.True(File.Exists(Path.Combine(folder, "env/bin/activate")));
        // A failed creation is expected to throw PrerequisiteException rather than return a
        // result.
        await Assert.ThrowsAsync<PrerequisiteException>(() => executor.CreateVirtualEnv("a:b", folder));
    }

    private async Task<ExecutionEnvironmentInfo> GetInfo() =>
        await ((IExecutionEnvironmentInfoCommandExecutor)(await _wiring.Factory.Create(ExecutionEnvironment.Default))!)
            .GetExecutionEnvironmentInfo(ExecutionEnvironment.Default);
}
