/*
 * Dev measurement of the milliseconds since this instance's first sample. The first call starts
 * the stopwatch and returns 0, and later calls return the total elapsed time without restarting
 * it.
 */
using System.Diagnostics;

namespace DortaVan.Ecu.Logger.Configuration.Dev;

public class TimestampDevLoggerDefinitionRecord : DevLoggerDefinitionRecord
{
    private Stopwatch _stopwatch;
    public override int Order => 0;
    public override string Code => "Time";
    public override string Name => "Time";
    public override string Unit => "ms";
    public override int Precision => 0;

    protected override double ProduceValue()
    {
        if (_stopwatch == null)
        {
            _stopwatch = Stopwatch.StartNew();
            return 0;
        }

        return _stopwatch.ElapsedMilliseconds;
    }
}
