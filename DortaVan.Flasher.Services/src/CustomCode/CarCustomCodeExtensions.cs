/*
 * Converts a flasher-side car model into the context object used by the custom code library. Along
 * the way it translates the flasher's stage enum into the library's enum, which has the same
 * member names.
 */
using DortaVan.CustomCode.Models;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.CustomCode
{
    public static class CarCustomCodeExtensions
    {
        /// <summary>
        /// Copies architecture, master processor type and VIN from the car and passes the target
        /// version through unchanged. A null car throws ArgumentNullException, while car.EcuMaster
        /// is read without a check.
        /// </summary>
        public static CustomCodeContext ToCustomCodeOptionsContext(
            this Car car, 
            Models.StageType? stage, 
            string targetCustomCodeVersion)
        {
            if (car == null)
            {
                throw new System.ArgumentNullException(nameof(car));
            }

            return new CustomCodeContext(          
                car.EcuArchitecture,
                car.EcuMaster.ProcessorType,
                car.VIN, 
                GetCustomCodeStage(stage),
                targetCustomCodeVersion
            );
        }

        private static DortaVan.CustomCode.Models.StageType GetCustomCodeStage(Models.StageType? stageType)
        {
            // Maps member by member because the two enums are separate types. Null becomes None.
            // Any value without a case, such as one cast from an unlisted integer, throws
            // InvalidOperationException.
            return stageType switch
            {
                null => DortaVan.CustomCode.Models.StageType.None,
                Models.StageType.None => DortaVan.CustomCode.Models.StageType.None,
                Models.StageType.Stock => DortaVan.CustomCode.Models.StageType.Stock,
                Models.StageType.Activated => DortaVan.CustomCode.Models.StageType.Activated,
                Models.StageType.Custom => DortaVan.CustomCode.Models.StageType.Custom,
                Models.StageType.Stage1 => DortaVan.CustomCode.Models.StageType.Stage1,
                Models.StageType.Stage2 => DortaVan.CustomCode.Models.StageType.Stage2,
                Models.StageType.Stage3 => DortaVan.CustomCode.Models.StageType.Stage3,
                Models.StageType.CustomStock => DortaVan.CustomCode.Models.StageType.CustomStock,
                Models.StageType.Stage2_5 => DortaVan.CustomCode.Models.StageType.Stage2_5,
                _ => throw new System.InvalidOperationException("not supported stage type"),
            };
        }
    }
}
