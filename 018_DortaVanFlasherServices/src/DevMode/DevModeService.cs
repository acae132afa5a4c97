using Xamarin.Essentials;

namespace DortaVan.Flasher.Services.DevMode
{
    /// <summary>
    /// Each setting is read from Preferences once and then served from the field; setters write
    /// both so they stay in step.
    /// </summary>
    public class DevModeService : IDevModeService, IDevModeAccessor
    {
        private const string EnetIpKey = "dev_mode_enet_ip";
        private const string DevModeKey = "dev_mode";
        private const string DevLoggingKey = "dev_logging";
        private const string DevUploadLoggerVariablesCsvKey = "dev_upload_logger_variables_csv";

        private bool? _devMode;
        private bool? _devLogging;
        private bool? _devUploadLoggerVariablesCsv;
        private string _enetIp;

        /// <summary>
        /// Returns null whenever dev mode is off, even if an address is stored.
        /// </summary>
        public string GetEnetIp()
        {
            if (!IsDevMode())
            {
                return null;
            }

            // An empty cached value also triggers a re-read, unlike the bool flags which are
            // cached after the first read.
            if (string.IsNullOrEmpty(_enetIp))
            {
                _enetIp = Preferences.Get(EnetIpKey, null);    
            }

            return _enetIp;
        }
        
        public void SetEnetIp(string ip)
        {
            Preferences.Set(EnetIpKey, ip);  
            _enetIp = ip;
        }

        /// <summary>
        /// A missing key counts as off.
        /// </summary>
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
