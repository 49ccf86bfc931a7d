/*
 * A memberless interface; as T in GetResourceStream it would look under the Pip namespace.
 */
namespace Peldera.SourceResolver.Pip;

internal interface IAssemblyAnchor;
