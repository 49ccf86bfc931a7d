/*
 * Carries a resolver name; version priority is fixed at Python38, then Python27.
 */
namespace Peldera.SourceResolver.Pip.CommandExecution;

internal sealed record PipResolveOptions(string ResolverName)
{
    public IEnumerable<PythonVersion> VersionsByPriority { get; } = [PythonVersion.Python38, PythonVersion.Python27];
}
