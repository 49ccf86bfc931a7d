/*
 * Tests pip jobs in one virtual environment per test class. xUnit builds VirtualEnvFixture once;
 * its constructor creates the environment and installs the dependency tree module, and all three
 * tests reuse it, so packages one test installs stay for the others. The tests cover a
 * requirements file with its tree and graph, a setuptools project with its metadata, and a
 * one-by-one install that keeps going after a failure.
 */
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;
using Peldera.SourceResolver.PackageManagersDomain.Exceptions;
using Peldera.SourceResolver.Pip.CommandExecution;

namespace Peldera.SourceResolver.Pip.Tests;

public sealed class VirtualEnvFixture
{
    /// <summary>
    /// Field initializers run before the constructor body, and a constructor cannot await, so each
    /// call blocks with GetAwaiter().GetResult().
    /// </summary>
    internal readonly IPipCommandExecutor Executor = new Wiring().Factory.Create(ExecutionEnvironment.Default).GetAwaiter().GetResult()!;
    internal readonly string Folder = Wiring.TempFolder();
    internal string Env => Path.Combine(Folder, "env");

    public VirtualEnvFixture()
    {
        Executor.CreateVirtualEnv("env", Folder).GetAwaiter().GetResult();
        Executor.InstallPipDependencyTreeModule(new Dictionary<string, string>(), Env, Folder).GetAwaiter().GetResult();
    }
}

public sealed class PipJobsTests(VirtualEnvFixture fixture) : IClassFixture<VirtualEnvFixture>
{
    private static readonly Dictionary<string, string> NoProxy = new();
    private readonly IPipCommandExecutor _executor = fixture.Executor;

    [Fact]
    public async Task RequirementsFileGivesTreeAndGraph()
    {
        // The graph job needs the Graphviz module, which the fixture does not install.
        await _executor.InstallGraphvizModule(NoProxy, fixture.Env, fixture.Folder);
        // A file name with an apostrophe and a space must be quoted for the shell;
        // PathUtil.QuoteForBash would give 'team'\''s requirements.txt'.
        var requirements = Path.Combine(Wiring.TempFolder(("team's requirements.txt", "importlib-metadata==4.12.0")), "team's requirements.txt");
        Assert.True((await _executor.InstallRequirementsFile(NoProxy, "", requirements, fixture.Folder, fixture.Env)).Success);

        var tree = (await _executor.GenerateDependencyTree(fixture.Env, fixture.Folder)).Output;
        Assert.Matches(@"importlib-metadata==4\.12\.0\n\s+- zipp .*\n\s+- more-itertools", tree);
        Assert.Contains("\"importlib-metadata\" -> \"zipp\"", (await _executor.GenerateDependencyGraph(fixture.Env, fixture.Folder)).Output);

        File.WriteAllText(requirements, "no-such-package");
        // An unknown package is expected to surface as InstallDependenciesFailureException, not as
        // a failed result.
        await Assert.ThrowsAsync<InstallDependenciesFailureException>(() => _executor.InstallRequirementsFile(NoProxy, "", requirements, fixture.Folder, fixture.Env));
    }

    [Fact]
    public async Task SetupToolsProjectInstallsAndGivesItsMetadata()
    {
        var project = Wiring.TempFolder(("setup.py", "from setuptools import setup\nsetup(name='demo', install_requires=['zipp'], extras_require={'fast': ['more-itertools']})"));
        await _executor.InstallUsingSetupTools(NoProxy, "", project, ".", fixture.Env);
        // With the project name given, the tree is expected to list its requirement zipp but not
        // the project itself.
        var tree = (await _executor.GenerateDependencyTree(fixture.Env, project, "demo")).Output;
        Assert.Contains("zipp", tree);
        Assert.DoesNotContain("demo", tree);

        var metadata = await _executor.GetProjectMetadataFromSetupTools(NoProxy, project, "demo", fixture.Env);
        Assert.Contains("Provides-Extra: ['fast']", metadata.Output);
        Assert.DoesNotContain("importlib", (await _executor.GenerateDependencyTree(fixture.Env, project)).Output);

        File.WriteAllText(Path.Combine(project, "setup.py"), "from setuptools import setup\nsetup(name='demo', python_requires='>=4')");
        await Assert.ThrowsAsync<LanguageVersionException>(() => _executor.InstallUsingSetupTools(NoProxy, "", project, ".", fixture.Env));
    }

    [Fact]
    public async Task OneByOneInstallGoesOnPastAFailure()
    {
        var result = await _executor.ExecuteScriptCommand(NoProxy, new() { ["zipp>=1"] = "", ["no-such-package"] = "" }, "", fixture.Folder, fixture.Env, default);

        Assert.Contains("Installing zipp>=1", result.Output);
        // Unquoted, the > in zipp>=1 would be a shell redirect creating a file named =1 in the
        // folder.
        Assert.False(File.Exists(Path.Combine(fixture.Folder, "=1")));
        // The failure lands in Error while the run carries on, so zipp is still installed.
        Assert.Contains("Failed to install no-such-package", result.Error);
        Assert.Contains("zipp", (await _executor.GenerateDependencyTree(fixture.Env, fixture.Folder)).Output);
    }
}
