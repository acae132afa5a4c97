/*
 * Reads up to three SVK records from the module, two backups first and then the current one, and
 * parses each into a list of software entries. A failed backup read is logged and skipped, while a
 * failed read of the current record throws. From the current record Handle also copies a 13-byte
 * fingerprint and checks its entries for a fixed bootloader marker to set DualEcus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Common.Extensions;
using DortaVan.Ecu.Common.Models;
using NLog;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetSvkRecordQueryHandler : IRequestHandler<GetSvkRecordQuery, GetSvkRecordResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public GetSvkRecordQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<GetSvkRecordResult> Handle(
            GetSvkRecordQuery request,
            CancellationToken cancellationToken)
        {
            // The current record is read last, so its failure throws only after both backups have
            // been tried. Items lists the records in this order.
            var svkRecords = new List<UDS_RecordIdentifier>
            {
                UDS_RecordIdentifier.SVK_BACKUP_01,
                UDS_RecordIdentifier.SVK_BACKUP_02,
                UDS_RecordIdentifier.SVK_AKTUELL
            };

            // Starts as successful; the only failure path is the exception for the current record,
            // so missing backups still give success with fewer Items.
            var result = new GetSvkRecordResult(true);

            foreach (var svk in svkRecords)
            {
                var ecuReadSvkRecord = _ecuRequestBuilder
                    .Create(request.EcuConnection.Context)
                    .ReadDataByIdentifier(svk)
                    .Build();

                var ecuReadSvkResponse = await request.EcuConnection.Send(ecuReadSvkRecord);

                if (!ecuReadSvkResponse.Success)
                {
                    if (svk == UDS_RecordIdentifier.SVK_AKTUELL)
                    {
                        throw new Exception($"Could not read {UDS_RecordIdentifier.SVK_AKTUELL} from module, exiting");
                    }

                    Logger.Info("Could not read {svk_recordId} from module, exiting", svk);
                    continue;
                }

                var versions = ParseSvkInformation(svk, ecuReadSvkResponse.Data);

                // Only the current record sets the fingerprint and the dual-ECU flag; backup
                // records only add to Items.
                if (svk == UDS_RecordIdentifier.SVK_AKTUELL)
                {
                    result.CurrentFingerprint = GetCurrentFingerprint(ecuReadSvkResponse.Data);
                    result.DualEcus = CheckBootloaderStringForDualEcus(versions.SweVersions);
                }

                var r = ParseSvkInformation(svk, ecuReadSvkResponse.Data);
                result.Items.Add(r);
            }

            return result;
        }

        /// <summary>
        /// True when any entry's string contains the fixed bootloader marker; an empty entry list
        /// gives false.
        /// </summary>
        private bool CheckBootloaderStringForDualEcus(IEnumerable<SweVersion> sweVersions)
        {
            return sweVersions.Select(x => x.GetXweString()).Any(x => x.Contains("BTLD-000048D9"));
        }

        /// <summary>
        /// Header layout as read here: byte 0 is the SVK version, byte 1 the programming-dependency
        /// code, byte 3 the entry count, and bytes 4 to 6 a programming date logged in hex in the
        /// order 6.5.4. Entries follow from offset 17.
        /// </summary>
        private EcuSoftwareVersions ParseSvkInformation(
            UDS_RecordIdentifier svk,
            byte[] recordData)
        {
            List<SweVersion> sweVersions = new List<SweVersion>();
            EcuSoftwareVersions items = new EcuSoftwareVersions(svk.ToString(), sweVersions);
            var xweCount = recordData[3];
            // Each entry section is read at the current offset with a length of 8, and the offset
            // then advances by 8. With three entries the sections start at 17, 25 and 33, so the
            // record needs at least 17 + 8 × count bytes.
            byte index = 17;

            Logger.Info("  SVKVersion: {0}", recordData[0]);
            Logger.Info("  ProgDeps: {0} {1}", recordData[1], GetCheckProgrammingDependenciesDescription(recordData[1]));
            Logger.Info("  XweCount: {0}", xweCount);
            Logger.Info("  ProgDate: {0:X02}.{1:X02}.{2:X02}\n", recordData[6], recordData[5], recordData[4]);

            for (byte j = 0; j < xweCount; j++)
            {
                var sweVersion = new SweVersion(recordData.ExtractSectionArray(index, 8));

                sweVersions.Add(sweVersion);
                Logger.Info("  Xwe_Id {0, 2}: {1}", j, sweVersion.GetXweString());
                index += 8;
            }

            return items;
        }

        /// <summary>
        /// Copies bytes 4 to 16, the 13 bytes just before the entry table at offset 17. Data
        /// shorter than 17 bytes throws IndexOutOfRangeException.
        /// </summary>
        private byte[] GetCurrentFingerprint(byte[] data)
        {
            var fingerprint = new byte[13];

            for (int i = 0; i < fingerprint.Length; i++)
            {
                fingerprint[i] = data[4 + i];
            }

            return fingerprint;
        }

        /// <summary>
        /// Maps codes 0 to 4 to text used only in the log; any other value gives "---".
        /// </summary>
        private string GetCheckProgrammingDependenciesDescription(byte programmingDependencies)
        {
            switch (programmingDependencies)
            {
                case 0:
                    return "Invalid";
                case 1:
                    return "OK";
                case 2:
                    return "minimum one SWE does not have the programming status CheckSignatureOK or the check on the programmingDependencies was not performed.";
                case 3:
                    return "minimum one SWE does not match up with one HWE.";
                case 4:
                    return "minimum one SWE does not match up with one SWE.";
                default:
                    return "---";
            }
        }
    }
}
