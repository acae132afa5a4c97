using System.Collections.Generic;
using static DiagProtocolInterface.DiagProtocolBase;

namespace UNI_Flash
{
    /// <summary>
    /// What one module reported when it was read: identity, SVK, coding-relevant ids and the
    /// variant data. Field names follow the readers and callers.
    /// </summary>
    public class ModuleInfo
    {
        public int SGBDIndex;
        public string name;
        public string supplierTypeName;
        public string processorType;
        public ModuleIds moduleId;
        public bool master;
        public bool bootMode;
        public bool dualEcus;

        public string VIN;
        public string serialNo;
        public string progDate;
        public byte[] currentFingerprint;
        public byte[] btldId = new byte[8];
        public byte[] swflId = new byte[8];
        public byte[] swfkId = new byte[8];
        public byte[] cafdId = new byte[8];
        public List<string> svkActualXweList = new List<string>();
        public List<EcuSvkHistoryItem> sweBackupList = new List<EcuSvkHistoryItem>();
        public List<DifVariante> difVarianteList = new List<DifVariante>();

        public string Region;
        public string customCodeVersionInstalled;
        public string calid;
        public string cvn;
        public string ILevel;
        public string A2Lstring;
        public string unlocked;
        public string logistikbereich;

        public string engineCode;
        public string engineConfiguration;
        public string engineProductionYears;
        public string engineDisplacment;
    }

    /// <summary>An older SVK record the module keeps (the SVK before an earlier programming).</summary>
    public class EcuSvkHistoryItem
    {
        public string CommandId { get; set; }
        public List<string> SweList { get; set; }
    }

    /// <summary>The DIF variant text of one software element, by its process class name.</summary>
    public class DifVariante
    {
        public string SweArt { get; set; }
        public byte[] Data { get; set; }
    }
}
