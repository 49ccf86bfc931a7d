/*
 * Maps Python27 to the python2 executable and the PipPython27 environment, and any other version
 * to python3 and Default; the check runs pip as a module, e.g. "python3 -m pip --version".
 */
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;

namespace Peldera.SourceResolver.Pip.CommandExecution;

internal sealed class PipExecutableService : IPipExecutableService
{
    public PipExecutableService(PythonVersion pythonVersion)
    {
        PythonVersion = pythonVersion;
        ExecutionEnvironment = pythonVersion == PythonVersion.Python27 ? ExecutionEnvironment.PipPython27 : ExecutionEnvironment.Default;
    }

    public PythonVersion PythonVersion { get; }
    /// <summary>
    /// The setter lets the environment change after construction, so the constructor's value is
    /// only a starting point.
    /// </summary>
    public ExecutionEnvironment ExecutionEnvironment { get; set; }

    public string GetExecutable() => PythonVersion == PythonVersion.Python27 ? "python2" : "python3";
    public string GetInstallationVerificationCommand() => GetExecutable() + " -m pip --version";
    public string GetPipDepTreeDefaultVersion() => "2.2.0";
    public string GetGraphvizDefaultVersion() => "0.17";
}
