/*
 * Dev measurement of the milliseconds elapsed since the previous sample. The first call returns 0,
 * and every call restarts the stopwatch for the next interval.
 */
using System.Diagnostics;

namespace DortaVan.Ecu.Logger.Configuration.Dev;

public class DeltaDevLoggerDefinitionRecord : DevLoggerDefinitionRecord
{
    private Stopwatch _stopwatch;

    public override int Order => 1;
    public override string Code => "DeltaTime";
    public override string Name => "Delta Time";
    public override string Unit => "ms";
    public override int Precision => 0;
    protected override double ProduceValue()
    {
        var result = _stopwatch == null ? 0 : _stopwatch.ElapsedMilliseconds;
        _stopwatch = Stopwatch.StartNew();
        return result;
    }
}
