/*
 * Parses a job name and a project folder from the command line, builds a pip command executor for
 * that folder and runs the one job asked for. The factory gets the folder and the bare names of
 * its top-level files. It is wired with Python 3.8 and 2.7 executable services, console logging,
 * the real file system, and partial results and language versions turned on. Exit codes: 2 for a
 * usage error, 1 for a null executor or any exception, and 0 for a finished job, after its
 * CommandResult output and error are echoed.
 */
using System.IO.Abstractions;
using Peldera.Logging.Abstractions.Interfaces;
using Peldera.SourceResolver.CommandExecution;
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;
using Peldera.SourceResolver.Infrastructure.EmbeddedResources;
using Peldera.SourceResolver.Infrastructure.FeatureFlags;
using Peldera.SourceResolver.Infrastructure.OperatingSystem;
using Peldera.SourceResolver.Infrastructure.ScanArgumentsConfiguration;
using Peldera.SourceResolver.Infrastructure.ScanConfiguration;
using Peldera.SourceResolver.PackageManagersDomain.ExecutionEnvironmentInfo;
using Peldera.SourceResolver.Pip.CommandExecution;

const string usage = "Usage: <job> <project folder> [arguments], one job of: info, venv, tools, requirements FILE [pip parameters], "
                     + "setuptools OPTIONS, one-by-one REQUIREMENT..., tree [PROJECT], graph [PROJECT], metadata PROJECT";
if (args.Length < 2)
{
    Console.Error.WriteLine(usage);
    return 2;
}

// With exactly two arguments rest is empty; the full path makes every later Path.Combine absolute,
// so "tools ." installs into the current directory's env folder.
var (job, folder, rest) = (args[0], Path.GetFullPath(args[1]), args[2..]);
var venv = Path.Combine(folder, "env");
var proxy = new Dictionary<string, string>();
var logger = new ConsoleLogger();
var factory = new PipCommandExecutorFactory([new PipExecutableService(PythonVersion.Python38), new PipExecutableService(PythonVersion.Python27)],
    new OperatingSystemProvider(), new ScanArgumentsProvider { ShouldResolvePartialResults = true }, new CommandExecutor(logger), logger,
    new EmbeddedResourceProvider(), new FileSystem(), new FeatureFlagsProvider { LanguageVersionsEnable = true }, new CancellationTokenProvider());
try
{
    // GetFiles does not recurse, so manifests in subfolders are not offered to the factory.
    var executor = await factory.Create(folder, Directory.GetFiles(folder).Select(Path.GetFileName)!);
    if (executor == null)
    {
        Console.Error.WriteLine("No Python with pip was found.");
        return 1;
    }

    CommandResult? result = null;
    switch (job)
    {
        case "info":
            Console.WriteLine(await ((IExecutionEnvironmentInfoCommandExecutor)executor).GetExecutionEnvironmentInfo(ExecutionEnvironment.Default));
            break;
        case "venv":
            await executor.CreateVirtualEnv("env", folder);
            break;
        case "tools":
            await executor.InstallPipDependencyTreeModule(proxy, venv, folder);
            await executor.InstallGraphvizModule(proxy, venv, folder);
            break;
        case "requirements":
            // rest[0] names the file under the folder and the remaining words become pip
            // parameters: "requirements /p r.txt -q --no-deps" reads /p/r.txt with "-q --no-deps";
            // a missing FILE throws and ends with exit code 1.
            result = await executor.InstallRequirementsFile(proxy, string.Join(' ', rest[1..]), Path.Combine(folder, rest[0]), folder, venv);
            break;
        case "setuptools":
            result = await executor.InstallUsingSetupTools(proxy, "", folder, string.Join(' ', rest), venv);
            break;
        case "one-by-one":
            // Duplicate requirements make ToDictionary throw, ending with exit code 1.
            result = await executor.ExecuteScriptCommand(proxy, rest.ToDictionary(requirement => requirement, _ => ""), "", folder, venv, default);
            break;
        case "tree":
            result = await executor.GenerateDependencyTree(venv, folder, rest.FirstOrDefault());
            break;
        case "graph":
            result = await executor.GenerateDependencyGraph(venv, folder, rest.FirstOrDefault());
            break;
        case "metadata":
            result = await executor.GetProjectMetadataFromSetupTools(proxy, folder, rest[0], venv);
            break;
        // An unknown job is only noticed after the executor has been created.
        default:
            Console.Error.WriteLine(usage);
            return 2;
    }

    Console.Write(result?.Output);
    Console.Error.Write(result?.Error);
    return 0;
}
catch (Exception e)
{
    Console.Error.WriteLine(e.Message);
    return 1;
}
