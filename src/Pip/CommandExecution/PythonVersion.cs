/*
 * Python versions an executable service targets; only Python27 maps to python2.
 */
namespace Peldera.SourceResolver.Pip.CommandExecution;

internal enum PythonVersion
{
    Python27,
    Python38
}
