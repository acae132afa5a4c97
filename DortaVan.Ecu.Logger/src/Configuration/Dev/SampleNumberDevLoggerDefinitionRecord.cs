/*
 * Dev measurement counting the samples produced by this instance; the pre-increment makes the
 * values 1, 2, 3 and so on.
 */
namespace DortaVan.Ecu.Logger.Configuration.Dev;

public class SampleNumberDevLoggerDefinitionRecord : DevLoggerDefinitionRecord
{
    private int _sampleNumber;

    public override int Order => 49998;
    public override string Code => "SampleNumber";
    public override string Name => "Sample Number";
    public override string Unit => string.Empty;
    public override int Precision => 0;
    
    protected override double ProduceValue()
    {
        return ++_sampleNumber;
    }
}
