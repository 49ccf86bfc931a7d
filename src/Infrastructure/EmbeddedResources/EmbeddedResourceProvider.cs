/*
 * Opens the resource in T's assembly named by T's namespace, a dot and the name, e.g. A.B plus
 * x.py gives A.B.x.py; a missing one throws FileNotFoundException.
 */
namespace Peldera.SourceResolver.Infrastructure.EmbeddedResources;

internal interface IEmbeddedResourceProvider
{
    Stream GetResourceStream<T>(string name);
}

internal sealed class EmbeddedResourceProvider : IEmbeddedResourceProvider
{
    public Stream GetResourceStream<T>(string name) =>
        typeof(T).Assembly.GetManifestResourceStream($"{typeof(T).Namespace}.{name}")
        ?? throw new FileNotFoundException($"No embedded resource {name} beside {typeof(T).Name}.");
}
