/*
 * Collects the parsed SVK records in read order, the current record's fingerprint and the dual-ECU
 * flag. Items starts empty and CurrentFingerprint starts as 13 zero bytes.
 */
using System.Collections.Generic;
using DortaVan.Ecu.Common.Models;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetSvkRecordResult : EcuCommandResultBase
    {
        public bool DualEcus { get; set; }
        public List<EcuSoftwareVersions> Items { get; set; } = new List<EcuSoftwareVersions>();
        public byte[] CurrentFingerprint { get; set; } = new byte[13];

        public GetSvkRecordResult(bool success) : base(success)
        {
        }
    }
}
