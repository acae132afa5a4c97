using System;
using System.Linq;
using System.Text;
using System.Threading;
using CarSimulator;
using DiagProtocolInterface;
using Xunit;
using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;

namespace DortaVan.Tests.CarLink
{
    /// <summary>UDS_BMW over the ENET cable (BmwEnet) against the simulated car on loopback.</summary>
    [Collection("UdsBmw")]
    public class UdsBmwOverEnetTests : IDisposable
    {
        private readonly SimulatorHost _car = new SimulatorHost(Car.Create("dual")).Start(0, 0);
        private readonly UDS_BMW _uds = new UDS_BMW();

        public UdsBmwOverEnetTests()
        {
            Assert.True(_uds.Connect("127.0.0.1", _car.TcpPort));
        }

        public void Dispose()
        {
            _uds.Dispose();
            _car.Dispose();
        }

        [Fact]
        public void ReadsVinAndSvk()
        {
            Assert.True(_uds.Initialize(ModuleIds.DME_SLAVE, false, true));

            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.ReadDataByIdentifier((ushort)UDS_RecordIdentifier.UDS_RID_VIN, out var vin));
            uint blockLength = 0, responseEcuId = 0;
            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.ReadDataByIdentifier(UDS_RecordIdentifier.UDS_RID_SVKIdentification, out var svk, ref blockLength, ref responseEcuId, true));

            Assert.Equal(_car.Car.Vin, Encoding.ASCII.GetString(vin));
            Assert.Equal(_car.Car[Car.DmeSlave].Identifiers[0xF101], svk);
            Assert.Equal((uint)ModuleIds.DME_SLAVE, responseEcuId);
            Assert.Equal(17 + 8 * svk[3], (int)blockLength);
        }

        [Fact]
        public void ReadsAndClearsDtcs()
        {
            _uds.UpdateActiveModuleId(ModuleIds.DME_MASTER);

            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.ReadDtc(out var stored, out var shadow));
            Assert.Equal(new uint[] { 0x1F2E01, 0x120308 }, stored);
            Assert.Equal(new uint[] { 0x480A12 }, shadow);

            // Functional clear: every module answers; the next request must not take those answers.
            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.ClearDiagnosticInformation(0xDF, UDS_DtcGroup.DTC_GROUP_ALL));
            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.ReadDtc(out stored));
            Assert.Empty(stored);
            Assert.Empty(_car.Car[Car.DmeSlave].Dtcs);
        }

        [Fact]
        public void NegativeResponseGivesItsCodeAndNoData()
        {
            _uds.UpdateActiveModuleId(ModuleIds.DME_MASTER);

            Assert.Equal(UDS_ErrorCodes.UDS_ERR_REQUEST_OUT_OF_RANGE, _uds.ReadDataByIdentifier(0x1234, out var data));
            Assert.Empty(data);
            Assert.Equal(UDS_ErrorCodes.UDS_ERR_FUNCTION_NOT_SUPPORTED_IN_ACTIVE_SESSION, _uds.WriteDataByIdentifier(0x3000, new byte[] { 1 }));
            // Refused requests are not repeated.
            Assert.Equal(2, _car.Gateway.Requests.Count);
        }

        [Fact]
        public void ModuleMissingFromTheCarIsNackedByTheGateway()
        {
            _uds.SetRepeatCount(0);

            Assert.False(_uds.Initialize((ModuleIds)0x29, false, true));
            Assert.True(_uds.Initialize(ModuleIds.CAS, false, true));
        }

        [Fact]
        public void AliveCheckOfTheGatewayIsAnswered()
        {
            _car.Gateway.SendAliveCheck();

            SpinWait.SpinUntil(() => _car.Gateway.AliveCheckResponses.Count > 0, 2000);
            Assert.Equal(new byte[] { 0x00, 0xF4 }, Assert.Single(_car.Gateway.AliveCheckResponses));
        }

        [Fact]
        public void DownloadLandsInFlashAfterSecurityAccess()
        {
            var image = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            _uds.UpdateActiveModuleId(ModuleIds.DME_MASTER);
            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.DiagnosticSessionControl(UDS_DiagMode.ECUPM));
            Assert.Equal((UDS_ErrorCodes)0x33, _uds.RequestDownload(0x80000100, (uint)image.Length, out _));

            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.SecurityAccessRequestSeed(0x11, out var seed));
            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.SecurityAccessSendKey(0x11, seed.Select(b => (byte)(b ^ 0x5A)).ToArray()));
            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.RequestDownload(0x80000100, (uint)image.Length, out var maxBlock));
            byte sequence = 1;
            foreach (var block in image.Chunk((int)maxBlock - 2))
                Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.TransferData(sequence++, block));
            Assert.Equal(UDS_ErrorCodes.UDS_NRC_NONE, _uds.RequestTransferExit());

            Assert.Equal(image, _car.Car[Car.DmeMaster].ReadMemory(0x80000100, (uint)image.Length));
        }
    }
}
