/*
 * Keeps developer toggles, a logger file buffer size and an ENET IP in Xamarin.Essentials
 * Preferences, and caches each one in a field once it has been read. Getters load a value from
 * Preferences only while its cache is empty; setters write Preferences first and then the cache,
 * so later reads skip storage. Init calls every getter once to fill all caches up front. The ENET
 * IP is returned only while dev mode is on.
 */
using Xamarin.Essentials;

namespace DortaVan.Flasher.Services.DevMode
{
    public class DevModeService : IDevModeService, IDevModeAccessor
    {
        private const string EnetIpKey = "dev_mode_enet_ip";
        private const string DevModeKey = "dev_mode";
        private const string DevLoggingKey = "dev_logging";
        private const string DevUploadLoggerVariablesCsvKey = "dev_upload_logger_variables_csv";
        private const string FakeLoggingKey = "dev_fake_logging";
        private const string MasterAsSlaveLoggingKey = "dev_master_as_slave_logging";
        private const string LogEcuCommunicationKey = "dev_log_ecu_communication";
        private const string LoggerFileBufferSizeKey = "dev_logger_file_buffer_size";
        private const int DefaultLoggerFileBufferSize = 10_000;

        /// <summary>
        /// Null means not read yet; after the first read or any set, the cached value is returned
        /// and Preferences is not consulted again, so changes made to Preferences elsewhere are not
        /// seen.
        /// </summary>
        private bool? _devMode;
        private bool? _devLogging;
        private bool? _devUploadLoggerVariablesCsv;
        private string _enetIp;
        private bool? _fakeLogging;
        private bool? _masterAsSlaveLogging;
        private bool? _logEcuCommunication;
        private int? _loggerFileBufferSize;

        /// <summary>
        /// Discards each result; the calls are made only for their side effect of filling every
        /// cache. Order does not matter, because GetEnetIp calls IsDevMode itself.
        /// </summary>
        public void Init()
        {
            IsDevMode();
            IsDevLogging();
            IsDevUploadLoggerVariablesCsv();
            GetEnetIp();
            IsFakeLogging();
            ShouldLogMasterAsSlave();
            ShouldLogEcuCommunication();
            GetLoggerFileBufferSize();
        }

        public bool IsFakeLogging() => (_fakeLogging ??= Preferences.Get(FakeLoggingKey, false));

        public bool ShouldLogMasterAsSlave() => (_masterAsSlaveLogging ??= Preferences.Get(MasterAsSlaveLoggingKey, false));

        public bool ShouldLogEcuCommunication() => (_logEcuCommunication ??= Preferences.Get(LogEcuCommunicationKey, false));

        /// <summary>
        /// The size is stored as text and parsed once: with nothing stored, the default "10000"
        /// parses to 10000, while stored text that is not an integer makes int.Parse throw.
        /// </summary>
        public int GetLoggerFileBufferSize() => (_loggerFileBufferSize ??= int.Parse(Preferences.Get(LoggerFileBufferSizeKey, DefaultLoggerFileBufferSize.ToString())));

        /// <summary>
        /// Each setter persists the value and also updates the cache, so the next getter returns
        /// the new value without rereading storage.
        /// </summary>
        public void SetFakeLogging(bool value)
        {
            Preferences.Set(FakeLoggingKey, value);
            _fakeLogging = value;
        }

        public void SetMasterAsSlaveLogging(bool value)
        {
            Preferences.Set(MasterAsSlaveLoggingKey, value);
            _masterAsSlaveLogging = value;
        }

        public void SetLogEcuCommunication(bool value)
        {
            Preferences.Set(LogEcuCommunicationKey, value);
            _logEcuCommunication = value;
        }

        public void SetLoggerFileBufferSize(int value)
        {
            Preferences.Set(LoggerFileBufferSizeKey, value.ToString());
            _loggerFileBufferSize = value;
        }

        public string GetEnetIp()
        {
            // With dev mode off this returns null even when an IP is stored, and it leaves the
            // cache untouched.
            if (!IsDevMode())
            {
                return null;
            }

            // A null or empty cache counts as unset, so while nothing usable is stored, each call
            // reads Preferences again.
            if (string.IsNullOrEmpty(_enetIp))
            {
                _enetIp = Preferences.Get(EnetIpKey, null);    
            }

            return _enetIp;
        }
        
        /// <summary>
        /// Stores the IP whatever the dev mode state; GetEnetIp returns it only after dev mode is
        /// switched on.
        /// </summary>
        public void SetEnetIp(string ip)
        {
            Preferences.Set(EnetIpKey, ip);  
            _enetIp = ip;
        }

        public bool IsDevMode()
        {
            if (_devMode == null)
            {
                _devMode = Preferences.Get(DevModeKey, false);  
            }

            return _devMode.Value;
        }
        
        public void SetDevMode(bool value)
        {
            Preferences.Set(DevModeKey, value);  
            _devMode = value;
        }

        public bool IsDevLogging()
        {
            if (_devLogging == null)
            {
                _devLogging = Preferences.Get(DevLoggingKey, false);  
            }

            return _devLogging.Value;
        }
        
        public bool IsDevUploadLoggerVariablesCsv()
        {
            if (_devUploadLoggerVariablesCsv == null)
            {
                _devUploadLoggerVariablesCsv = Preferences.Get(DevUploadLoggerVariablesCsvKey, false);  
            }

            return _devUploadLoggerVariablesCsv.Value;
        }

        public void SetDevLogging(bool value)
        {
            Preferences.Set(DevLoggingKey, value);  
            _devLogging = value;
        }

        public void SetDevUploadLoggerVariablesCsv(bool value)
        {
            Preferences.Set(DevUploadLoggerVariablesCsvKey, value);  
            _devUploadLoggerVariablesCsv = value;
        }
    }
}
