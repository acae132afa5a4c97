/*
 * Base for synthetic diagnostic measurements. Subclasses supply metadata and a value, and
 * ProduceMeasurement packages them in the StaticUnits group, passing Name as both the display name
 * and the A2L name.
 */
namespace DortaVan.Ecu.Logger.Configuration.Dev;

public abstract class DevLoggerDefinitionRecord
{
    public abstract int Order { get; }
    public abstract string Code { get; }
    public abstract string Name { get; }
    public abstract string Unit { get; }
    public abstract int Precision { get; }

    public string Group => "StaticUnits";

    protected abstract double ProduceValue();
        
    public LogMeasurement ProduceMeasurement()
    {
        var value = ProduceValue();
        return new LogMeasurement(Code, Name, Name, Group, Unit, value, Precision, Order);
    }
}
