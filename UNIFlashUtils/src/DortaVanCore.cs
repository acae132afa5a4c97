using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DiagProtocolInterface;
using NLog;

namespace UNI_Flash
{
    /// <summary>
    /// The shared link to the car (the UDS handler the connection service opened) and the helpers
    /// the module readers use.
    /// </summary>
    public static class DortaVanCore
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly Lazy<Dictionary<int, string[]>> SgbdIndexes = new Lazy<Dictionary<int, string[]>>(LoadSgbdIndexes);

        public static UDS_BMW _UDSDiagIf = new UDS_BMW();

        /// <summary>Progress texts of the readers and flash checks; they go to the log.</summary>
        public static TextWriter _outputWriter = new LogWriter();

        public static UDS_BMW.UDS_ErrorCodes FetchModuleActiveDiagnosticSession(ref ushort activeDiagSession)
        {
            var result = _UDSDiagIf.ReadDataByIdentifier((ushort)UDS_BMW.UDS_RecordIdentifier.UDS_RID_ActiveDiagnosticSession, out var data);
            if (result == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
                activeDiagSession = data.Length >= 2 ? ByteArrayParseUshortBigEndian(data, 0) : data.Length == 1 ? data[0] : (ushort)0;
            return result;
        }

        /// <summary>The module runs its boot loader while it is in the programming session.</summary>
        public static bool IsBootMode(ushort activeDiagSession)
        {
            return (byte)activeDiagSession == (byte)UDS_BMW.UDS_DiagMode.ECUPM;
        }

        /// <summary>Name, supplier type and processor of the module variant; an unknown index gives empty names.</summary>
        public static ModuleInfo DecodeModuleInfoFromSGBDIndex(int sgbdIndex)
        {
            SgbdIndexes.Value.TryGetValue(sgbdIndex, out var row);
            return new ModuleInfo
            {
                SGBDIndex = sgbdIndex,
                name = row?[1] ?? string.Empty,
                supplierTypeName = row?[2] ?? string.Empty,
                processorType = row?[3] ?? string.Empty,
            };
        }

        public static string GetXweString(byte[] xwe) => new SweVersion(xwe).GetXweString();

        public static ushort ByteArrayParseUshortBigEndian(byte[] data, int offset)
        {
            return (ushort)((data[offset] << 8) | data[offset + 1]);
        }

        private static Dictionary<int, string[]> LoadSgbdIndexes()
        {
            using var stream = typeof(DortaVanCore).Assembly.GetManifestResourceStream("UNI_Flash.SgbdIndexes.csv");
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd().Split('\n')
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split(';'))
                .ToDictionary(r => int.Parse(r[0], NumberStyles.HexNumber), r => r);
        }

        private class LogWriter : StringWriter
        {
            public override void WriteLine(string value) => Logger.Info(value);
        }
    }
}
