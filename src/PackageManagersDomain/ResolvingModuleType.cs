/*
 * The package manager an exception refers to; Pip is the one member.
 */
namespace Peldera.SourceResolver.PackageManagersDomain;

internal enum ResolvingModuleType
{
    Pip
}
