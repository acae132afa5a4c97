/*
 * Running average of the per-sample delta. It reuses the base class's delta and folds each new
 * value into the mean.
 */
namespace DortaVan.Ecu.Logger.Configuration.Dev;

public class DeltaMeanDevLoggerDefinitionRecord : DeltaDevLoggerDefinitionRecord
{
    private double _mean;
    private int _count;

    public override int Order => 49999;
    public override string Code => "MeanDeltaTime";
    public override string Name => "Mean Delta Time";
    public override string Unit => "ms";
    public override int Precision => 0;

    protected override double ProduceValue()
    {
        var delta = base.ProduceValue();
        return CalculateMean(delta);
    }

    private double CalculateMean(double currentDelta)
    {
        // The first delta is always 0, so the mean restarts from the second delta. Deltas of 0, 10
        // and 20 yield 0, then 10, then (10*1+20)/2 = 15.
        if (_mean == 0)
        {
            _mean = currentDelta;
            _count = 1;
            return _mean;
        }

        _mean = (_mean * _count + currentDelta) / (_count + 1);
        _count++;
        return _mean;
    }
}
