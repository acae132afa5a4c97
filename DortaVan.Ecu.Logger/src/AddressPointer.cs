/*
 * Pairs a logger definition with its locator for a parameter read by memory address, reading the
 * address from the locator on each access. Slice and Convert come from IPointer's default methods,
 * so they are reached through an IPointer reference.
 */
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Ecu.Logger
{
    public class AddressPointer : IPointer
    {
        public LoggerDefinitionRecord Definition { get; }

        public LoggerDefinitionLocatorRecord Locator { get; }

        public uint Address => Locator.EcuParamAddress.Value;

        public AddressPointer(LoggerDefinitionRecord definition, LoggerDefinitionLocatorRecord locator)
        {
            Definition = definition;
            Locator = locator;
        }

        public override string ToString()
        {
            return $"{Definition.Code} Address->{Address:X2}";
        }
    }
}
