/*
 * Keeps the host and port fixed from construction and tracks which module is active; ActiveModule
 * stays null until UpdateActiveModule is first called.
 */
namespace DortaVan.Ecu.Client.Connection.Contract;

public class EcuConnectionContext
{
    public ModuleId? ActiveModule { get; private set; }
    public string ConnectionHost { get; }
    public int ConnectionPort { get; }
    
    public EcuConnectionContext(string host, int port)
    {
        ConnectionHost = host;
        ConnectionPort = port;
    }
    
    public void UpdateActiveModule(ModuleId moduleId)
    {
        ActiveModule = moduleId;
    }
}
