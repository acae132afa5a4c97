/*
 * Immutable car and connection details for one logging session; ToLogObject copies the five values
 * into an anonymous object for structured logging.
 */
namespace DortaVan.Ecu.Logger
{
    public class LoggerCarInfo
    {
        public string EcuArchitecture { get; }
        public string EngineCode { get; }
        public string ConnectionHost { get; }
        public int ConnectionPort { get; }
        public string VIN { get; }

        /// <summary>
        /// The parameter order (host, port, VIN, engine code, architecture) differs from the
        /// property order, so positional callers must follow this signature.
        /// </summary>
        public LoggerCarInfo(string connectionHost, int connectionPort, string vin, string engineCode, string ecuArchitecture)
        {
            EcuArchitecture = ecuArchitecture;
            EngineCode = engineCode;
            ConnectionHost = connectionHost;
            ConnectionPort = connectionPort;
            VIN = vin;
        }

        public object ToLogObject()
        {
            return new
            {
                EcuArchitecture,
                EngineCode,
                VIN,
                ConnectionHost,
                ConnectionPort
            };
        }
    }
}
