/*
 * Dev measurement whose information travels in its Name, which is built once from the
 * environment's version, build and runtime plus any installed custom code version. Its value is
 * always 0.
 */
namespace DortaVan.Ecu.Logger.Configuration.Dev;

public class LoggerContextDevLoggerDefinitionRecord : DevLoggerDefinitionRecord
{
    public override int Order => 50000;
    public override string Code => "LoggerContext";
    public override string Name { get; }
    public override string Unit => string.Empty;
    public override int Precision => 0;

    /// <summary>
    /// When custom code version 5 is installed, the name gains a trailing " CC5"; a null or empty
    /// version adds nothing.
    /// </summary>
    public LoggerContextDevLoggerDefinitionRecord(LoggerEnvironmentContext environmentContext, LoggerCarModuleInfo moduleInfo)
    {
        // Example: version 2.1, build 7, runtime X and no custom code give "WELTENEX v2.1b7 X".
        Name = "WELTENEX v" + environmentContext.Version + "b" + environmentContext.Build +
               " " +
               environmentContext.Runtime +
               (!string.IsNullOrEmpty(moduleInfo.CustomCodeVersionInstalled)
                   ?
                   " CC" + moduleInfo.CustomCodeVersionInstalled
                   : "");
    }
    
    protected override double ProduceValue()
    {
        return 0;
    }
}
