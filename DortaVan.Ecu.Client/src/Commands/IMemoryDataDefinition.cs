/*
 * Describes a memory region by start address and a byte length, so at most 255.
 */
namespace DortaVan.Ecu.Client.Commands;

public interface IMemoryDataDefinition
{
    uint StartAddress { get; }
    byte Length { get; }
}
