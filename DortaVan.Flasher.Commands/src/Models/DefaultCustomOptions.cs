/*
 * Flat bag of feature switches and tuning values that extends BaseCustomOptions, so it can be
 * passed to any Init taking that base type. Bool properties switch features on, and nearby int or
 * string properties hold the values those features use. The antilag and burble parameter groups
 * start from preset values. Every other member starts at false, 0 or null. The class performs no
 * validation and does not link related values.
 */
namespace DortaVan.Flasher.Commands.Models
{
    public class DefaultCustomOptions : BaseCustomOptions
    {
        public bool PrepareFileWithoutFlashing { get; set; }
        public bool FlashingSegmentOptions { get; set; }
        /// <summary>
        /// ForceFlashPST, ForceFlashPST_WithCustomCode and PreventPSTFlash are independent bools,
        /// and nothing here stops them from being true at the same time.
        /// </summary>
        public bool ForceFlashPST { get; set; }
        public bool ForceFlashPST_WithCustomCode { get; set; }
        public bool PreventPSTFlash { get; set; }
        public bool DtcCodeMasking { get; set; }
        public bool TunerOverrideDst { get; set; }
        public bool Antilag { get; set; }
        /// <summary>
        /// AntilagExpertOptions and AntilagDevOptions are flags separate from Antilag itself, and
        /// each starts as false.
        /// </summary>
        public bool AntilagExpertOptions { get; set; }
        public bool AntilagDevOptions { get; set; }
        public bool SwitchableMaps { get; set; }
        public bool HPFPInstalled { get; set; }
        public bool B58TU_Installed { get; set; }
        public bool OpfDelete { get; set; }
        public bool T8HPNotInstalled { get; set; }

        /// <summary>
        /// TcuLimiterTorque and TcuLimiterTorqueStock are plain ints that start at 0 and sit beside
        /// the TcuLimiter switch.
        /// </summary>
        public bool TcuLimiter { get; set; }
        public int TcuLimiterTorque { get; set; }
        public int TcuLimiterTorqueStock { get; set; }
        public bool ColdStartDelete { get; set; }

        public bool Dcat { get; set; }
        public bool Vmax { get; set; }

        public bool ExhaustFlapAlwaysOpen { get; set; }

        public bool SpoolPerformance_Installed { get; set; }
        public bool Dorch_Stage1_Installed { get; set; }
        public bool Dorch_Stage2_Installed { get; set; }


        /// <summary>
        /// The torque gauge maximum is stored three times, once per unit, with no conversion
        /// between them, so each must be set separately.
        /// </summary>
        public bool TorqueGauge { get; set; }
        public int TorqueGaugeMax_Nm { get; set; }
        public int TorqueGaugeMax_lbft { get; set; }
        public int TorqueGaugeMax_kgm { get; set; }

        /// <summary>
        /// The power gauge maximum likewise has separate kW and hp fields, with no conversion
        /// between them.
        /// </summary>
        public bool PowerGauge { get; set; }
        public int PowerGaugeMax_kW { get; set; }
        public int PowerGaugeMax_hp { get; set; }

        public bool Burble { get; set; }
        /// <summary>
        /// The six per-mode burble flags that follow match the six named DrivingMode members by
        /// name. BurbleSpecifyDrivingModes is a separate switch beside them.
        /// </summary>
        public bool BurbleSpecifyDrivingModes { get; set; }
        public bool BurbleEnableEcoDrivingMode { get; set; }
        public bool BurbleEnableEcoPlusDrivingMode { get; set; }
        public bool BurbleEnableComfortDrivingMode { get; set; }
        public bool BurbleEnableComfortPlusDrivingMode { get; set; }
        public bool BurbleEnableSportDrivingMode { get; set; }
        public bool BurbleEnableSportPlusDrivingMode { get; set; }
        public bool BurbleUpShift { get; set; }
        public bool BurbleDownShift { get; set; }
        public bool Burble_CW_SOUND { get; set; }
        public int Burble_CW_SOUND_Value { get; set; }
        /// <summary>
        /// Only style 3 has separate Sport and Normal aggressiveness values; styles 1 and 2 have
        /// one value each.
        /// </summary>
        public int BurbleStyle1Aggressiveness { get; set; }
        public int BurbleStyle2Aggressiveness { get; set; }
        public int BurbleStyle3SportAggressiveness { get; set; }
        public int BurbleStyle3NormalAggressiveness { get; set; }
        /// <summary>
        /// The style name string and the selected index are stored independently, so nothing keeps
        /// them in step.
        /// </summary>
        public string BurbleAggressionStyle { get; set; }
        public int BurbleAggressionStyleIndex_Selected { get; set; }
        public bool BurbleFlame { get; set; }
        public int BurbleFlameTiming { get; set; }
        public int BurbleFlameFuel { get; set; }


        public bool Cooling { get; set; }
        public bool MaxCooling { get; set; }
        public int MaxCoolingRegularTargetEngineTemperature { get; set; }
        public int MaxCoolingTargetEngineTemperature { get; set; }
        public int MaxCoolingTargetIntercoolerCoolantVolumeFlow { get; set; }

        public bool StartupRoar { get; set; }
        public int StartupRoarDuration { get; set; }
        public int StartupRoarAggression { get; set; }

        public bool TorqueByGear { get; set; }

        /// <summary>
        /// Ten per-gear torque caps, Gear0 through Gear9, each an int starting at 0. They are not
        /// held in an array, so code must read each property by name.
        /// </summary>
        public int TorqueByGear_Gear0_MaxTorque { get; set; }
        public int TorqueByGear_Gear1_MaxTorque { get; set; }
        public int TorqueByGear_Gear2_MaxTorque { get; set; }
        public int TorqueByGear_Gear3_MaxTorque { get; set; }
        public int TorqueByGear_Gear4_MaxTorque { get; set; }
        public int TorqueByGear_Gear5_MaxTorque { get; set; }

        public int TorqueByGear_Gear6_MaxTorque { get; set; }

        public int TorqueByGear_Gear7_MaxTorque { get; set; }

        public int TorqueByGear_Gear8_MaxTorque { get; set; }

        public int TorqueByGear_Gear9_MaxTorque { get; set; }

        // Antilag Tuning Parameters
        public int AntilagTargetBoostRoll { get; set; } = 44;
        /// <summary>
        /// Unlike the members above, these Roll/Stand pairs have preset values. A new instance
        /// therefore already holds them without any setter being called.
        /// </summary>
        public int AntilagTargetBoostStand { get; set; } = 40;
        public int AntilagRpmSetpoint { get; set; } = 35;
        public int AntilagRollingSpeedThreshold { get; set; } = 10;
        public int AntilagRollRpmMin { get; set; } = 30;
        public int AntilagRollRpmMax { get; set; } = 60;
        public int AntilagAggressionRoll { get; set; } = 15;
        public int AntilagAggressionStand { get; set; } = 30;
        public int AntilagPedal { get; set; } = 5;
        public int AntilagCutTimeRoll { get; set; } = 10;
        public int AntilagCutTimeStand { get; set; } = 15;
        public int AntilagRpmDiffRoll { get; set; } = 200;
        public int AntilagRpmDiffStand { get; set; } = 250;
        public int AntilagOverBoostThreshold { get; set; } = 400;
        public int AntilagCoolantTempMin { get; set; } = 75;
        public int AntilagCoolantTempMax { get; set; } = 125;
        public int AntilagEgtTempMax { get; set; } = 23;
        public int AntilagIatTempMax { get; set; } = 90;
        public int AntilagTargetBoostHystRoll { get; set; } = 300;
        public int AntilagTargetBoostHystStand { get; set; } = 300;
        public int AntilagCurveSafetyTorqueCap { get; set; } = 100;
        public int AntilagCurveIgnRoll { get; set; } = 15;
        public int AntilagCurveIgnStand { get; set; } = 30;
        public int AntilagCurveLambdaRoll { get; set; } = 60;
        public int AntilagCurveLambdaStand { get; set; } = 60;
        /// <summary>
        /// The flat group mixes types: the safety torque cap is an int that starts negative (-50,
        /// against 100 for the curve cap), while the ignition and lambda values are doubles.
        /// </summary>
        public int AntilagFlatSafetyTorqueCap { get; set; } = -50;
        public double AntilagFlatIgnStand { get; set; } = -10;
        public double AntilagFlatIgnRoll { get; set; } = -10;
        public double AntilagFlatLambdaStand { get; set; } = 0.90;
        public double AntilagFlatLambdaRoll { get; set; } = 0.90;

        // Burble Tuning Parameters
        public int BurbleDurationSport { get; set; } = 21;
        /// <summary>
        /// Sport and SportPlus share a preset duration of 21. The Min/Max pairs below are not
        /// checked against each other, so a Min above its Max is accepted.
        /// </summary>
        public int BurbleDurationSportPlus { get; set; } = 21;
        public int BurbleRpmMin { get; set; } = 7;
        public int BurbleRpmMax { get; set; } = 42;
        public int BurbleSpeedMin { get; set; } = 1;
        public int BurbleSpeedMax { get; set; } = 25;
    }
}
