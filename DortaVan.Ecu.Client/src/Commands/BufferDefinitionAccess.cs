/*
 * Wraps a list of definitions and exposes that same list as Definitions.
 */
using System.Collections.Generic;

namespace DortaVan.Ecu.Client.Commands;

public class BufferDefinitionAccess<T>(List<T> definitions)
{
    public List<T> Definitions { get; } = definitions;
}
