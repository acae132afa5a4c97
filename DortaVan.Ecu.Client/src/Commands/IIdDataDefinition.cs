/*
 * Describes a data item by identifier and length; Position defaults to 1 unless an implementer
 * overrides it.
 */
namespace DortaVan.Ecu.Client.Commands
{
    public interface IIdDataDefinition
    {
        ushort Id { get; }
        byte Length { get; }
        byte Position => 1;
    }
}
