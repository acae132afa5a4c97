/*
 * Builds a Car model from the module info and coding data of a master and a slave module.
 */
using static DiagProtocolInterface.DiagProtocolBase;

namespace DortaVan.Flasher.Services.Cars
{
    public interface ICarFactory
    {
        Models.Car Create(
            UniFlashModuleInfo moduleInfoMaster, byte[] codingDataMaster,
            UniFlashModuleInfo moduleInfoSlave, byte[] codingDataSlave);
    }
}
