/*
 * Describes one Python interpreter: its version, a changeable execution environment, its
 * executable, the command that checks pip, and default versions of two helper tools.
 */
using Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;

namespace Peldera.SourceResolver.Pip.CommandExecution;

internal interface IPipExecutableService
{
    PythonVersion PythonVersion { get; }
    ExecutionEnvironment ExecutionEnvironment { get; set; }
    string GetExecutable();
    string GetInstallationVerificationCommand();
    string GetPipDepTreeDefaultVersion();
    string GetGraphvizDefaultVersion();
}
