/*
 * Points to a parameter by its ECU parameter id rather than an address, exposing the id cut to a
 * ushort and DataLength as its read length. Slicing and scaling come from IPointer's default
 * methods.
 */
using DortaVan.Ecu.Client.Commands;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Ecu.Logger
{
    public class IdPointer : IPointer, IIdDataDefinition
    {
        public ushort Id => (ushort)Locator.EcuParamId.Value;
        public byte Length => Locator.DataLength;

        public LoggerDefinitionRecord Definition { get; }

        public LoggerDefinitionLocatorRecord Locator { get; }

        public IdPointer(LoggerDefinitionRecord definition, LoggerDefinitionLocatorRecord locator)
        {
            Definition = definition;
            Locator = locator;
        }

        public override string ToString()
        {
            return $"{Definition.Code} Id->{Id:X2} Length->{Length}";
        }
    }
}
