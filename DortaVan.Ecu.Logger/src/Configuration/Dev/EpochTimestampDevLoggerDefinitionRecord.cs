/*
 * Dev measurement of the current UTC time in milliseconds since the Unix epoch, stored as a
 * double; its Order of 49997 places it near the end.
 */
using System;

namespace DortaVan.Ecu.Logger.Configuration.Dev;

public class EpochTimestampDevLoggerDefinitionRecord : DevLoggerDefinitionRecord
{
    public override int Order => 49997;
    public override string Code => "EpochTime";
    public override string Name => "Epoch Time";
    public override string Unit => "ms";
    public override int Precision => 0;
    protected override double ProduceValue()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
