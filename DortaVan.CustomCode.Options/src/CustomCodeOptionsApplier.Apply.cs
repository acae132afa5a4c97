using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Extensions;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.CustomCode.Options.Extensions;
using NLog;

namespace DortaVan.CustomCode.Options
{
    public partial class CustomCodeOptionsApplier
    {
        /// <summary>
        /// Writes the user's options into the map in place: tables from the option template, addresses from the
        /// address resolver.
        /// </summary>
        public async Task ApplyAsync(CustomOptionsUserConfiguration CustomOptions, CustomCodeContext moduleInfo, byte[] data)
        {
            bool _boolUpdateCrcs = true;

            Logger.Info("applying custom options...");
            if (CustomOptions != null)
            {
                if (CustomOptions is CustomOptionsUserConfiguration)
                {
                    ReferenceFileVersion _fileModuleInfo = _mapDescriptorExtractor.Extract(data, moduleInfo.ProcessorType);
                    CustomOptionsUserConfiguration _customOptions = CustomOptions;

                    if (_customOptions.TunerOverrideDst)
                    {
                        Logger.Info("Tuner Override Dst is enabled, not flashing custom code dst region!!!");
                    }
                    else
                    {
                        Logger.Info("Tuner Override Dst is NOT enabled, flashing custom code dst region...");

                        if (!string.IsNullOrEmpty(moduleInfo.TargetCustomCodeVersion))
                        {
                            await ApplyStockBurbleDataForCustomCodeAsync(data, _fileModuleInfo, moduleInfo);
                        }
                    }

                    if (_customOptions.OpfDelete)
                    {
                        Logger.Info("applying OPF Delete...");
                        string _featureName = "OPF Delete";

                        byte[] _opfStatus = new byte[1];
                        byte[] _opfType = new byte[1];

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "PFlt_stActv_C", _opfStatus, 8, false, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "PFlt_stPfilTyp_C", _opfType, 8, false, false, _featureName);
                    }
                    else
                    {
                        Logger.Info("OPF delete is not enabled");
                    }

                    if (_customOptions.ColdStartDelete)
                    {
                        Logger.Info("applying cold start delete...");
                        string _featureName = "Cold Start Delete";

                        byte[] _coldStartDriver = new byte[64];
                        byte[] _coldStartDriverRelease = new byte[2];

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWchas_st_OpmBasc_M", _coldStartDriver, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWchst_t_CatMax_C", _coldStartDriverRelease, 16, true, true, _featureName);
                    }
                    else
                    {
                        Logger.Info("Cold start delete is not enabled");
                    }

                    if (_customOptions.Dcat)
                    {
                        Logger.Info("applying dcat...");
                        string _featureName = "Dcat";

                        byte[] _ebden = new byte[1];
                        byte[] O2Heating = new byte[1];

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CDKAT", _ebden, 8, false, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CDLSH", O2Heating, 8, false, false, _featureName);

                        // US up
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls.DFC_EGSDUS2B1LtrPT1_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[0].DFC_EGSDUS2B1LtrPT1_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[1].DFC_EGSDUS2B1LtrPT1_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2.DFC_EGSDUS2B1LtrPT1_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[0].DFC_EGSDUS2B1LtrPT1_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[1].DFC_EGSDUS2B1LtrPT1_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);

                        // Eo up
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls.DFC_HEGOS2B1ElecSig_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[0].DFC_HEGOS2B1ElecSig_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[1].DFC_HEGOS2B1ElecSig_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2.DFC_HEGOS2B1ElecSig_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[0].DFC_HEGOS2B1ElecSig_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[1].DFC_HEGOS2B1ElecSig_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);

                        // cat eff
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls.DFC_TWCDPriCatB1_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[0].DFC_TWCDPriCatB1_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[1].DFC_TWCDPriCatB1_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2.DFC_TWCDPriCatB1_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[0].DFC_TWCDPriCatB1_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[1].DFC_TWCDPriCatB1_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);

                        // Eo heat Max
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls.DFC_HEGOS2B1HtrPsMax_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[0].DFC_HEGOS2B1HtrPsMax_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[1].DFC_HEGOS2B1HtrPsMax_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2.DFC_HEGOS2B1HtrPsMax_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[0].DFC_HEGOS2B1HtrPsMax_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[1].DFC_HEGOS2B1HtrPsMax_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);

                        // Eo heat min
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls.DFC_HEGOS2B1HtrPsMin_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[0].DFC_HEGOS2B1HtrPsMin_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[1].DFC_HEGOS2B1HtrPsMin_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2.DFC_HEGOS2B1HtrPsMin_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[0].DFC_HEGOS2B1HtrPsMin_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[1].DFC_HEGOS2B1HtrPsMin_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);

                        // Eo high sig
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls.DFC_HEGOS2B1HtrPsSig_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[0].DFC_HEGOS2B1HtrPsSig_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[1].DFC_HEGOS2B1HtrPsSig_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2.DFC_HEGOS2B1HtrPsSig_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[0].DFC_HEGOS2B1HtrPsSig_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[1].DFC_HEGOS2B1HtrPsSig_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);


                        // EGSDUS2B1LtrDly_C

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls.DFC_EGSDUS2B1LtrDly_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[0].DFC_EGSDUS2B1LtrDly_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[1].DFC_EGSDUS2B1LtrDly_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2.DFC_EGSDUS2B1LtrDly_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[0].DFC_EGSDUS2B1LtrDly_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[1].DFC_EGSDUS2B1LtrDly_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);


                        // HEGOS2B1ElecMin
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls.DFC_HEGOS2B1ElecMin_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[0].DFC_HEGOS2B1ElecMin_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFES_Cls[1].DFC_HEGOS2B1ElecMin_C", new byte[] { 0x00 }, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2.DFC_HEGOS2B1ElecMin_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[0].DFC_HEGOS2B1ElecMin_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "DFC_DisblMsk2[1].DFC_HEGOS2B1ElecMin_C", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 32, false, true, _featureName);

                    }
                    else
                    {
                        Logger.Info("D-Cat is not enabled");
                    }

                    if (_customOptions.Vmax)
                    {
                        Logger.Info("applying Vmax...");
                        string _featureName = "Vmax";

                        byte[] _Vmax_VLIM_APPLI = new byte[] { 0x44, 0x5C };
                        byte[] _Vmax_VMAX_SPA = new byte[] { 0x0D, 0xAC };
                        byte[] _Vmax_CWVMAXCOD = new byte[1];
                        byte[] _Vmax_VMAXOVC = new byte[] { 0xAF, 0x00 };
                        byte[] _Vmax_K_BZA_FAHRER_RANGV = new byte[] { 0x00, 0x00 };
                        byte[] _Vmax_K_SCH_VSICHKK = new byte[] { 0x01, 0x5e };
                        byte[] _Vmax_VROHMAX = new byte[] { 0xc0, 0x80 };

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_VLIM_APPLI", _Vmax_VLIM_APPLI, 16, true, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_VMAX_SPA", _Vmax_VMAX_SPA, 16, false, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWVMAXCOD", _Vmax_CWVMAXCOD, 8, false, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "VMAXOVC", _Vmax_VMAXOVC, 16, false, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_BZA_FAHRER_RANGV", _Vmax_K_BZA_FAHRER_RANGV, 16, true, false, _featureName); // Signed byte array..
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_SCH_VSICHKK", _Vmax_K_SCH_VSICHKK, 16, false, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "VROHMAX", _Vmax_VROHMAX, 16, false, false, _featureName);
                    }
                    else
                    {
                        Logger.Info("Vmax is not enabled");
                    }

                    if (_customOptions.ExhaustFlapAlwaysOpen)
                    {
                        Logger.Info("applying exhaust flap always open...");
                        string _featureName = "Exhaust Flap Always Open";

                        byte[] ACCMAP = new byte[240];
                        byte[] ATMMAP = new byte[128];
                        byte[] TUMMAP = new byte[96];
                        byte[] FSSMAP = new byte[] { 0x4D };

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC[0]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC[1]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT[0]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT[1]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM[0]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM[1]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM[0]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM[1]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCO", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCO[0]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCO[1]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOAT", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOAT[0]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOAT[1]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOATM", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOATM[0]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOATM[1]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOM", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOM[0]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOM[1]", ACCMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM_VAR1", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM_VAR1[0]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM_VAR1[1]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM_VAR2", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM_VAR2[0]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM_VAR2[1]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM_VAR3", ATMMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM_VAR3[0]", ATMMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCATM_VAR3[1]", ATMMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT_VAR1", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT_VAR1[0]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT_VAR1[1]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT_VAR2", ATMMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT_VAR2[0]", ATMMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT_VAR2[1]", ATMMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT_VAR3", ATMMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT_VAR3[0]", ATMMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCAT_VAR3[1]", ATMMAP, 8 /* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOATM_VAR1", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOATM_VAR1[0]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOATM_VAR1[1]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOAT_VAR1", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOAT_VAR1[0]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOAT_VAR1[1]", ATMMAP, 8/* MD31 and 16 zero fill MEV17 */, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM_VAR1", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM_VAR1[0]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM_VAR1[1]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM_VAR2", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM_VAR2[0]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM_VAR2[1]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM_VAR3", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM_VAR3[0]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCCM_VAR3[1]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC_VAR1", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC_VAR1[0]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC_VAR1[1]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC_VAR2", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC_VAR2[0]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC_VAR2[1]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC_VAR3", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC_VAR3[0]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCC_VAR3[1]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOM_VAR1", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOM_VAR1[0]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCOM_VAR1[1]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCO_VAR1", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCO_VAR1[0]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AKRGRCO_VAR1[1]", TUMMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR[0]", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR[1]", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR_VAR1", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR_VAR1[0]", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR_VAR1[1]", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR_VAR2", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR_VAR2[0]", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR_VAR2[1]", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR_VAR3", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR_VAR3[0]", FSSMAP, 8, false, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CWAKR_VAR3[1]", FSSMAP, 8, false, true, _featureName);

                    }
                    else
                    {
                        Logger.Info("Exhaust Flap Always Open is not enabled");
                    }

                    if (_customOptions.PowerGauge)
                    {
                        Logger.Info("applying power gauges...");
                        string _featureName = "Power Gauge";
                        if ((_customOptions.PowerGaugeMax_kW <= 800) && (_customOptions.PowerGaugeMax_kW >= 80))
                        {
                            byte[] _powerGaugeMax_kW = new byte[] { (byte)(Math.Ceiling(((_customOptions.PowerGaugeMax_kW / 8) / 10.0)) * 10) };
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_EDA_P_ANZ_SPORT_BS_SCAL_CODE0", _powerGaugeMax_kW, 8, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_EDA_P_ANZ_SPORT_BS_SCAL_CODE1", _powerGaugeMax_kW, 8, false, true, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_EDA_P_ANZ_SPORT_BS_SCAL_CODE3", _powerGaugeMax_kW, 8, false, true, _featureName);
                        }
                        if ((_customOptions.PowerGaugeMax_hp <= 960) && (_customOptions.PowerGaugeMax_hp >= 80))
                        {
                            byte[] _powerGaugeMax_hp = new byte[] { (byte)(Math.Ceiling(((_customOptions.PowerGaugeMax_hp / 8) / 10.0)) * 10) };
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_EDA_P_ANZ_SPORT_BS_SCAL_CODE2", _powerGaugeMax_hp, 8, false, true, _featureName);
                        }
                    }
                    else
                    {
                        Logger.Info("Power gauge option is not enabled");
                    }

                    if (_customOptions.TorqueGauge)
                    {
                        Logger.Info("applying torque gauges...");
                        string _featureName = "Torque Gauge";
                        if ((_customOptions.TorqueGaugeMax_Nm <= 960) && (_customOptions.TorqueGaugeMax_Nm >= 80))
                        {
                            byte[] _torqueGaugeMax_Nm = new byte[] { (byte)(Math.Ceiling(((_customOptions.TorqueGaugeMax_Nm / 8) / 10.0)) * 10) };
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_EDA_MD_ANZ_BS_SCAL_CODE0", _torqueGaugeMax_Nm, 8, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_EDA_MD_ANZ_BS_SCAL_CODE1", _torqueGaugeMax_Nm, 8, false, true, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_EDA_MD_ANZ_BS_SCAL_CODE4", _torqueGaugeMax_Nm, 8, false, true, _featureName);
                        }
                        if ((_customOptions.TorqueGaugeMax_lbft <= 800) && (_customOptions.TorqueGaugeMax_lbft >= 80))
                        {
                            byte[] _torqueGaugeMax_lbft = new byte[] { (byte)(Math.Ceiling(((_customOptions.TorqueGaugeMax_lbft / 8) / 10.0)) * 10) };
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_EDA_MD_ANZ_BS_SCAL_CODE2", _torqueGaugeMax_lbft, 8, false, true, _featureName);
                        }
                        if ((_customOptions.TorqueGaugeMax_kgm <= 160) && (_customOptions.TorqueGaugeMax_kgm >= 40))
                        {
                            byte[] _torqueGaugeMax_kgm = new byte[] { (byte)(Math.Ceiling(((_customOptions.TorqueGaugeMax_kgm / 8) / 5.0)) * 5) };
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_EDA_MD_ANZ_BS_SCAL_CODE3", _torqueGaugeMax_kgm, 8, false, true, _featureName);
                        }
                    }
                    else
                    {
                        Logger.Info("Torque gauge option is not enabled");
                    }

                    if (_customOptions.Cooling)
                    {
                        Logger.Info("applying cooling settings... Regular Target Engine Temp");
                        string _featureName = "Cooling";

                        byte[] _coolingTargetEngineTemp = new byte[2];
                        _coolingTargetEngineTemp[0] = (byte)((_customOptions.MaxCoolingRegularTargetEngineTemperature * 100) >> 8);
                        _coolingTargetEngineTemp[1] = (byte)(_customOptions.MaxCoolingRegularTargetEngineTemperature * 100);

                        byte[] _coolingTargetIntercoolerCoolantVolumeFlow = new byte[] { _coolingTargetEngineTemp[0], _coolingTargetEngineTemp[1] };

                        byte[] _coolingTargetEngineTempCurve = new byte[] { _coolingTargetEngineTemp[0], _coolingTargetEngineTemp[1], _coolingTargetEngineTemp[0], _coolingTargetEngineTemp[1], _coolingTargetEngineTemp[0], _coolingTargetEngineTemp[1], _coolingTargetEngineTemp[0], _coolingTargetEngineTemp[1] };

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_TKW_NO", _coolingTargetEngineTempCurve, 16, true, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_TKW_HI", _coolingTargetEngineTempCurve, 16, true, false, _featureName);

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_TKW_VWM_MX", _coolingTargetIntercoolerCoolantVolumeFlow, 16, true, true, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_TKW_EC", _coolingTargetIntercoolerCoolantVolumeFlow, 16, true, true, _featureName);

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_TKW_EC", _coolingTargetEngineTempCurve, 16, true, true, _featureName);

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_TKW_WA", _coolingTargetIntercoolerCoolantVolumeFlow, 16, true, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_TKW_HZ", _coolingTargetIntercoolerCoolantVolumeFlow, 16, true, false, _featureName);

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_WA_VSKR_TMOT", _coolingTargetIntercoolerCoolantVolumeFlow, 16, true, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_WA_TMOT_MX", _coolingTargetIntercoolerCoolantVolumeFlow, 16, true, false, _featureName);

                        if (_customOptions.MaxCooling)
                        {
                            Logger.Info("applying Max Cooling settings... first two bytes are Max Cooling Target Engine Temp, followed by two bytes of Target Intercooler Coolant Volume Flow");

                            byte[] _coolingMaxCoolingTargetEngineTemp = new byte[2];
                            _coolingMaxCoolingTargetEngineTemp[0] = (byte)((_customOptions.MaxCoolingTargetEngineTemperature * 100) >> 8);
                            _coolingMaxCoolingTargetEngineTemp[1] = (byte)(_customOptions.MaxCoolingTargetEngineTemperature * 100);

                            byte[] _coolingMaxCoolingTargetIntercoolerCoolantVolumeFlow = new byte[2];
                            _coolingMaxCoolingTargetIntercoolerCoolantVolumeFlow[0] = (byte)((_customOptions.MaxCoolingTargetIntercoolerCoolantVolumeFlow * 2) >> 8);
                            _coolingMaxCoolingTargetIntercoolerCoolantVolumeFlow[1] = (byte)(_customOptions.MaxCoolingTargetIntercoolerCoolantVolumeFlow * 2);

                            if (CustomCodeVersions.IsAtLeastCustomCodev6x(moduleInfo.TargetCustomCodeVersion))
                            {
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev60_TargetEngineTemperature", _coolingMaxCoolingTargetEngineTemp, 16, true, true, _featureName);
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev60_TargetIntercoolerPumpSpeed", _coolingMaxCoolingTargetIntercoolerCoolantVolumeFlow, 16, true, true, _featureName);
                            }
                            else
                            {
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev54_TargetEngineTemperature", _coolingMaxCoolingTargetEngineTemp, 16, true, true, _featureName);
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev54_TargetIntercoolerPumpSpeed", _coolingMaxCoolingTargetIntercoolerCoolantVolumeFlow, 16, true, true, _featureName);
                            }

                        }
                        else
                        {
                            Logger.Info("Max Cooling is not enabled");
                        }
                    }
                    else
                    {
                        Logger.Info("Cooling is not enabled");
                    }

                    if (_customOptions.HPFPInstalled)
                    {
                        Logger.Info("applying HPFP maps...");
                        string _featureName = "HPFP";

                        if (_customOptions.SpoolPerformance_Installed)
                        {
                            Logger.Info("applying SpoolPerformance pump changes...");

                            //ACV
                            byte[] __MfVlv_iHold_C = new byte[] { 0x5A };
                            byte[] __MfVDTypC_iPullin_MAP_1 = new byte[] { 0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B,
										0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B,
										0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B,
										0x9B, 0x9B, 0x9B, 0x9B, 0x9B, 0x9B };
                            byte[] __MfVDTypC_TMSVRECURO_1 = new byte[] { 0x0A, 0xAB };
                            byte[] __MfVDTypC_TMSVRECURU_1 = new byte[] { 0x0A, 0xAB };
                            byte[] __MfVDTypC_KLVZMSVUB_1 = new byte[] { 0x0E, 0x10, 0x09, 0x60, 0x09, 0x2E, 0x08, 0xFC, 0x08, 0x98 };

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVlv_iHold_C", __MfVlv_iHold_C, 8, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_iPullin_MAP", __MfVDTypC_iPullin_MAP_1, 8, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_TMSVRECURO", __MfVDTypC_TMSVRECURO_1, 16, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_TMSVRECURU", __MfVDTypC_TMSVRECURU_1, 16, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_KLVZMSVUB", __MfVDTypC_KLVZMSVUB_1, 16, false, false, _featureName);
                        }
                        else if (_customOptions.Dorch_Stage1_Installed)
                        {
                            Logger.Info("applying Dorch Stage1 pump changes...");

                            // PRESSURE CONTROL VALVE
                            byte[] __BMWgpfheat_p_RailTstrPcg_C = new byte[] { 0x60, 0x00 };
                            byte[] __BMWgpfheat_p_RailInjSng_M = new byte[] { 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A };
                            byte[] __BMWgpfheat_p_RailInjMpl_M = new byte[] { 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A,
												0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x6C, 0xCC, 0x79, 0x9A };

                            byte[] __KF_PRAIL_H_K = new byte[] { 0x39, 0x9A, 0x39, 0x9A, 0x53, 0x33, 0x56, 0x66, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x39, 0x9A, 0x39, 0x9A, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x68, 0xF6,
											 0x39, 0x9A, 0x39, 0x9A, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x7A, 0x3D,
											 0x39, 0x9A, 0x39, 0x9A, 0x40, 0x00, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x60, 0x00, 0x80, 0x00,
											 0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x53, 0x33, 0x59, 0x9A, 0x59, 0x9A, 0x66, 0x66, 0x80, 0x00,
											 0x53, 0x33, 0x53, 0x33, 0x53, 0x33, 0x59, 0x9A, 0x5C, 0xCD, 0x5C, 0xCD, 0x6C, 0xCD, 0x80, 0x00,
											 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x73, 0x33, 0x80, 0x00,
											 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x73, 0x33, 0x80, 0x00, 0x80, 0x00, 0x80, 0x00};

                            byte[] __KF_PRAIL_HGD_K = new byte[] { 0x39, 0x9A, 0x39, 0x9A, 0x53, 0x33, 0x56, 0x66, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x39, 0x9A, 0x39, 0x9A, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x68, 0xF6,
											   0x39, 0x9A, 0x39, 0x9A, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x7A, 0x3D,
											   0x39, 0x9A, 0x39, 0x9A, 0x40, 0x00, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x60, 0x00, 0x80, 0x00,
											   0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x53, 0x33, 0x59, 0x9A, 0x59, 0x9A, 0x66, 0x66, 0x80, 0x00,
											   0x53, 0x33, 0x53, 0x33, 0x53, 0x33, 0x59, 0x9A, 0x5C, 0xCD, 0x5C, 0xCD, 0x6C, 0xCD, 0x80, 0x00,
											   0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x73, 0x33, 0x80, 0x00,
											   0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x73, 0x33, 0x80, 0x00, 0x80, 0x00, 0x80, 0x00};

                            byte[] __KF_PRAIL_HGD = new byte[] { 0x40, 0x00, 0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x60, 0x00,
											  0x40, 0x00, 0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x68, 0xF6,
											  0x40, 0x00, 0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x7A, 0x3D,
											  0x40, 0x00, 0x40, 0x00, 0x40, 0x00, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x60, 0x00, 0x80, 0x00,
											  0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x53, 0x33, 0x59, 0x9A, 0x59, 0x9A, 0x66, 0x66, 0x80, 0x00,
											  0x53, 0x33, 0x53, 0x33, 0x53, 0x33, 0x59, 0x9A, 0x5C, 0xCD, 0x5C, 0xCD, 0x6C, 0xCD, 0x80, 0x00,
											  0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x73, 0x33, 0x80, 0x00,
											  0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x73, 0x33, 0x80, 0x00, 0x80, 0x00, 0x80, 0x00};

                            byte[] __KF_PRAIL_H = new byte[] { 0x40, 0x00, 0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x60, 0x00,
										   0x40, 0x00, 0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x68, 0xF6,
										   0x40, 0x00, 0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x7A, 0x3D,
										   0x40, 0x00, 0x40, 0x00, 0x40, 0x00, 0x4C, 0xCD, 0x53, 0x33, 0x59, 0x9A, 0x60, 0x00, 0x80, 0x00,
										   0x40, 0x00, 0x40, 0x00, 0x46, 0x66, 0x53, 0x33, 0x59, 0x9A, 0x59, 0x9A, 0x66, 0x66, 0x80, 0x00,
										   0x53, 0x33, 0x53, 0x33, 0x53, 0x33, 0x59, 0x9A, 0x5C, 0xCD, 0x5C, 0xCD, 0x6C, 0xCD, 0x80, 0x00,
										   0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x73, 0x33, 0x80, 0x00,
										   0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x73, 0x33, 0x80, 0x00, 0x80, 0x00, 0x80, 0x00};

                            byte[] __BMWchas_p_RailInjSng_M = new byte[] { 0x33, 0x33, 0x4C, 0xCD, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A,
												 0x40, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A,
												 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A,
												 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A,
												 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A,
												 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A,
												 0x66, 0x66, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A};
                            byte[] __BMWchas_p_RailInjMpl_M = new byte[] { 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A,
												 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A,
												 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A,
												 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x60, 0x00, 0x79, 0x9A, 0x79, 0x9A,
												 0x6C, 0xCD, 0x6C, 0xCD, 0x6C, 0xCD, 0x6C, 0xCD, 0x79, 0x9A, 0x79, 0x9A,
												 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A, 0x79, 0x9A };
                            byte[] __K_MSVANST_DIFFPRAIL = new byte[] { 0xFF, 0xFF };
                            byte[] __K_PRAIL_ST_MAX = new byte[] { 0x60, 00 };
                            byte[] __S_PRAIL_GL_LA1 = new byte[] { 0x01 };
                            byte[] __MfVDTypC_iPullin_MAP_2 = new byte[] { 0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D,
										0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D,
										0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D,
										0x9D, 0x9D, 0x9D, 0x9D, 0x9D, 0x9D };

                            byte[] __MfVDTypC_KLVZMSVUB_2 = new byte[] { 0x0B, 0x22, 0x08, 0xFC, 0x08, 0x98, 0x08, 0x34, 0x07, 0xD0 };
                            byte[] __MfVDTypC_TMSVRECURO_2 = new byte[] { 0x06, 0xC3 };
                            byte[] __MfVlv_iHold_C_2 = new byte[] { 0x4B };

                            //common
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWgpfheat_p_RailTstrPcg_C", __BMWgpfheat_p_RailTstrPcg_C, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWgpfheat_p_RailInjSng_M", __BMWgpfheat_p_RailInjSng_M, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWgpfheat_p_RailInjMpl_M", __BMWgpfheat_p_RailInjMpl_M, 16, false, false, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KF_PRAIL_H_K", __KF_PRAIL_H_K, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KF_PRAIL_HGD_K", __KF_PRAIL_HGD_K, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KF_PRAIL_HGD", __KF_PRAIL_HGD, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KF_PRAIL_H", __KF_PRAIL_H, 16, false, false, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWchas_p_RailInjSng_M", __BMWchas_p_RailInjSng_M, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWchas_p_RailInjMpl_M", __BMWchas_p_RailInjMpl_M, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_MSVANST_DIFFPRAIL", __K_MSVANST_DIFFPRAIL, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_PRAIL_ST_MAX", __K_PRAIL_ST_MAX, 16, false, false, _featureName);

                            //ACV
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "S_PRAIL_GL_LA1", __S_PRAIL_GL_LA1, 8, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_iPullin_MAP", __MfVDTypC_iPullin_MAP_2, 8, false, false, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_KLVZMSVUB", __MfVDTypC_KLVZMSVUB_2, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_TMSVRECURO", __MfVDTypC_TMSVRECURO_2, 16, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVlv_iHold_C", __MfVlv_iHold_C_2, 8, false, false, _featureName);
                        }
                        else if (_customOptions.Dorch_Stage2_Installed)
                        {
                            Logger.Info("applying Dorch Stage2 pump changes...");

                            byte[] __K_MSVANST_DIFFPRAIL = new byte[] { 0xFF, 0xFF };

                            byte[] FWIHDR = new byte[] { 179, 166, 166, 115, 90, 90, 90, 90 };
                            byte[] FWPHDR = new byte[] { 64, 64, 64, 64, 51, 38, 32, 32 };

                            byte[] KLIHDR = new byte[] { 43, 51, 72, 00, 86, 102, 86, 102, 72, 00, 43, 51 };
                            byte[] KLPHDR = new byte[] { 96, 00, 38, 102, 24, 00, 24, 00, 38, 102, 96, 00 };
                            byte[] NMXHDR = new byte[] { 62, 128 };

                            byte[] __MfVDTypC_iPullin_MAP_2 = new byte[] { 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157, 157 };
                            byte[] __MfVDTypC_KLVZMSVUB_2 = new byte[] { 11, 34, 8, 252, 8, 152, 8, 52, 7, 208 };
                            byte[] __MfVDTypC_TMSVRECURO_2 = new byte[] { 6, 195 };
                            byte[] __MfVlv_iHold_C_2 = new byte[] { 75 };

                            byte[] KLVSTMSVG = new byte[] { 19, 051, 17, 72, 15, 92, 14, 184, 15, 92, 14, 20, 14, 20, 14, 184 };

                            //ACV
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_MSVANST_DIFFPRAIL", __K_MSVANST_DIFFPRAIL, 16, false, false, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "FWIHDR", FWIHDR, 8, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "FWPHDR", FWPHDR, 8, false, false, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KLIHDR", KLIHDR, 16, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KLPHDR", KLPHDR, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "NMXHDR", NMXHDR, 16, true, false, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_iPullin_MAP", __MfVDTypC_iPullin_MAP_2, 8, false, false, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_KLVZMSVUB", __MfVDTypC_KLVZMSVUB_2, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVDTypC_TMSVRECURO", __MfVDTypC_TMSVRECURO_2, 16, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "MfVlv_iHold_C", __MfVlv_iHold_C_2, 8, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KLVSTMSVG", KLVSTMSVG, 16, false, false, _featureName);
                        }
                        else
                        {
                            Logger.Info("B58 TU pump selected (uses OEM mapping, so no actual changes)");
                        }
                    }
                    else
                    {
                        Logger.Info("HPFP is not enabled");
                    }

                    if (_customOptions.StartupRoar)
                    {
                        Logger.Info("applying startup roar...");
                        string _featureName = "Startup Roar";

                        byte[] _mdResNstKey = new byte[2];
                        byte[] _mdResNstKeyNormalizationP = new byte[2];
                        byte[] _mdResNstKeyNormalizationD = new byte[2];
                        byte[] _mdResNstKeyStartDuration = new byte[2];

                        if (_customOptions.StartupRoarAggression > 0)
                        {
                            double _torqueValue = 200;
                            double _normalizationCoefficient = (_customOptions.StartupRoarAggression - 2) / 100.0;
                            if (_normalizationCoefficient <= 0)
                            {
                                _normalizationCoefficient = 0;
                            }
                            else if (_normalizationCoefficient > 1)
                            {
                                _normalizationCoefficient = 1;
                            }

                            _torqueValue = _torqueValue * _normalizationCoefficient;
                            _torqueValue = Math.Ceiling(_torqueValue * 10) / 10; // round up to the nearest single decimal place

                            double _normalizationCoefficientProportional = Math.Ceiling((_torqueValue * 0.55) * 10) / 10; // round up to the nearest single decimal place
                            double _normalizationCoefficientDerivative = Math.Ceiling((_torqueValue * 0.33) * 10) / 10; // round up to the nearest single decimal place
                            double _ratePlus = Math.Ceiling((_torqueValue * 0.11) * 10) / 10; // round up to the nearest single decimal place

                            short _helpShort = Convert.ToInt16(_torqueValue * 10);
                            short _helpShortNormalizationP = Convert.ToInt16(_normalizationCoefficientProportional * 10);
                            short _helpShortNormalizationD = Convert.ToInt16(_normalizationCoefficientDerivative * 10);
                            short _helpShortdX = Convert.ToInt16(_ratePlus * 10);

                            _mdResNstKey[0] = (byte)(_helpShort >> 8);
                            _mdResNstKey[1] = (byte)(_helpShort);

                            _mdResNstKeyNormalizationP[0] = (byte)(_helpShortNormalizationP >> 8);
                            _mdResNstKeyNormalizationP[1] = (byte)(_helpShortNormalizationP);

                            _mdResNstKeyNormalizationD[0] = (byte)(_helpShortNormalizationD >> 8);
                            _mdResNstKeyNormalizationD[1] = (byte)(_helpShortNormalizationD);

                            _mdResNstKeyStartDuration[0] = (byte)(_helpShortdX >> 8);
                            _mdResNstKeyStartDuration[1] = (byte)(_helpShortdX);

                            Logger.Info("startup roar aggression set to a max of {_torqueValue} Nm", _torqueValue);
                        }

                        byte[] _mdResNstKeyEntry = new byte[] { 0, 0, 0, 20, 0, 10, 0, 0, 0, 0, 0, 20, 0, 10, 0, 0, _mdResNstKeyNormalizationP[0], _mdResNstKeyNormalizationP[1], _mdResNstKeyNormalizationP[0], _mdResNstKeyNormalizationP[1], _mdResNstKeyStartDuration[0], _mdResNstKeyStartDuration[1], 0, 0, _mdResNstKey[0], _mdResNstKey[1], _mdResNstKey[0], _mdResNstKey[1], _mdResNstKeyNormalizationD[0], _mdResNstKeyNormalizationD[1], 0, 0 };

                        byte[] _axxdXNstDly = new byte[] { 0x00, 0x64 };
                        byte[] _axxdXNstDlyTMFinished = new byte[] { 0x00, 0xC8 };

                        if (_customOptions.StartupRoarDuration > 0)
                        {
                            double _dXNstDlyTime = _customOptions.StartupRoarDuration / 10.0;
                            if (_dXNstDlyTime <= 0.1)
                            {
                                _dXNstDlyTime = 0.1;
                            }
                            else if (_dXNstDlyTime >= 1)
                            {
                                _dXNstDlyTime = 1;
                            }

                            double _dXNstDlyTimeTMFinished = _dXNstDlyTime * 2;
                            _axxdXNstDly[0] = (byte)((int)(_dXNstDlyTime * 100) >> 8);
                            _axxdXNstDly[1] = (byte)((int)(_dXNstDlyTime * 100));

                            _axxdXNstDlyTMFinished[0] = (byte)((int)(_dXNstDlyTimeTMFinished * 100) >> 8);
                            _axxdXNstDlyTMFinished[1] = (byte)((int)(_dXNstDlyTimeTMFinished * 100));

                            Logger.Info("startup roar duration set to {duration} s", _dXNstDlyTime);
                        }

                        byte[] _axxmdResNstKey = new byte[] { 0x00, 0x00, _axxdXNstDly[0], _axxdXNstDly[1], _axxdXNstDlyTMFinished[0], _axxdXNstDlyTMFinished[1], 0x01, 0xF4 };

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KF_MD_RES_NST_KEY", _mdResNstKeyEntry, 16, true, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXX_KF_MD_RES_NST_KEY", _axxmdResNstKey, 16, false, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXY_KF_MD_RES_NST_KEY", await GetValueAsync(_featureName, "AXY_KF_MD_RES_NST_KEY", "StartupRoarTemperatureAxis"), 16, false, false, _featureName);

                    }
                    else
                    {
                        Logger.Info("StartupRoar is not enabled");
                    }

                    if (_customOptions.TorqueByGear)
                    {
                        Logger.Info("applying torque by gear...");
                        string _featureName = "Torque By Gear";

                        Logger.Info("applying torque by gear codewords...");
                        byte[] _cwPwMaxSft_x = await SetBitsAsync(data, _fileModuleInfo, moduleInfo, "CW_TQGMXLMSRCHAXLPRONENAMXDYNTQC", 0x800);
                        byte[] _cwPwMaxSftDly_x = await SetBitsAsync(data, _fileModuleInfo, moduleInfo, "CW_TQGMXLMSRCHAXLPRONMXSTATTQC", 0x800);

                        byte[] _cwPwGwkDmPlsSftDly_x = await SetBitsAsync(data, _fileModuleInfo, moduleInfo, "CW_TQGMXLMSRCHAXLPRONENAMXDYN", 0x800);
                        byte[] _cwPwGwkOscrMax1stShh_x = await SetBitsAsync(data, _fileModuleInfo, moduleInfo, "CW_TQGMXLMSRCHAXLPRONENAMXSTAT", 0x800);


                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CW_TQGMXLMSRCHAXLPRONENAMXDYNTQC", _cwPwMaxSft_x, 16, false, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CW_TQGMXLMSRCHAXLPRONMXSTATTQC", _cwPwMaxSftDly_x, 16, false, false, _featureName);

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CW_TQGMXLMSRCHAXLPRONENAMXDYN", _cwPwGwkDmPlsSftDly_x, 16, false, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CW_TQGMXLMSRCHAXLPRONENAMXSTAT", _cwPwGwkOscrMax1stShh_x, 16, false, false, _featureName);

                        Logger.Info("applying torque by gear limiters...");
                        byte[] _txGangMaxTqTrnainMdg_Nm = new byte[] { 0x7f, 0xff }; // PWRTRAIN_TorqueLimit_C.Gear1
                        byte[] _txGangMaxTqTrnainMdg_Gear2 = new byte[] { 0x7f, 0xff };
                        byte[] _txGangMaxTqTrnainMdg_Gear3 = new byte[] { 0x7f, 0xff };
                        byte[] _txGangMaxTqTrnainMdg_Gear4 = new byte[] { 0x7f, 0xff };
                        byte[] _txGangMaxTqTrnainMdg_Gear5 = new byte[] { 0x7f, 0xff };
                        byte[] _txGangMaxTqTrnainMdg_Gear6 = new byte[] { 0x7f, 0xff };
                        byte[] _txGangMaxTqTrnainMdg_Gear7 = new byte[] { 0x7f, 0xff };
                        byte[] _txGangMaxTqTrnainMdg_Gear8 = new byte[] { 0x7f, 0xff };
                        byte[] _txGangMaxTqTrnainMdg_Gear9 = new byte[] { 0x7f, 0xff };
                        byte[] _txGangMaxTqTrnainMdg_Gear10 = new byte[] { 0x7f, 0xff }; // PWRTRAIN_TorqueLimit_C.Gear10

                        int _lowerBound = 200; // 200nm
                        int _defaultUpperBound = 1000; // 1000nm
                        int _flatMapUpperBound = 3000; // 3000nm

                        // PWRTRAIN_TorqueLimit_C.Gear1
                        int _torqueByGearGear1 = _customOptions.TorqueByGear_Gear0_MaxTorque;

                        if (_torqueByGearGear1 <= _lowerBound)
                        {
                            _torqueByGearGear1 = _lowerBound;
                        }
                        else if (_torqueByGearGear1 >= _defaultUpperBound)
                        {
                            _torqueByGearGear1 = _flatMapUpperBound;
                        }

                        short _helpShortGear1 = Convert.ToInt16(_torqueByGearGear1 * 10);
                        _txGangMaxTqTrnainMdg_Nm[0] = (byte)(_helpShortGear1 >> 8);
                        _txGangMaxTqTrnainMdg_Nm[1] = (byte)(_helpShortGear1);
                        Logger.Info("torque by gear 0 set to a max of {_torqueByGearX} Nm", _torqueByGearGear1);

                        // PWRTRAIN_TorqueLimit_C.Gear2
                        int _torqueByGearGear2 = _customOptions.TorqueByGear_Gear1_MaxTorque;

                        if (_torqueByGearGear2 <= _lowerBound)
                        {
                            _torqueByGearGear2 = _lowerBound;
                        }
                        else if (_torqueByGearGear2 >= _defaultUpperBound)
                        {
                            _torqueByGearGear2 = _flatMapUpperBound;
                        }

                        short _helpShortGear2 = Convert.ToInt16(_torqueByGearGear2 * 10);
                        _txGangMaxTqTrnainMdg_Gear2[0] = (byte)(_helpShortGear2 >> 8);
                        _txGangMaxTqTrnainMdg_Gear2[1] = (byte)(_helpShortGear2);
                        Logger.Info("torque by gear 1 set to a max of {_torqueByGearX} Nm", _torqueByGearGear2);

                        // PWRTRAIN_TorqueLimit_C.Gear3
                        int _torqueByGearGear3 = _customOptions.TorqueByGear_Gear2_MaxTorque;

                        if (_torqueByGearGear3 <= _lowerBound)
                        {
                            _torqueByGearGear3 = _lowerBound;
                        }
                        else if (_torqueByGearGear3 >= _defaultUpperBound)
                        {
                            _torqueByGearGear3 = _flatMapUpperBound;
                        }

                        short _helpShortGear3 = Convert.ToInt16(_torqueByGearGear3 * 10);
                        _txGangMaxTqTrnainMdg_Gear3[0] = (byte)(_helpShortGear3 >> 8);
                        _txGangMaxTqTrnainMdg_Gear3[1] = (byte)(_helpShortGear3);
                        Logger.Info("torque by gear 2 set to a max of {_torqueByGearX} Nm", _torqueByGearGear3);

                        // PWRTRAIN_TorqueLimit_C.Gear4
                        int _torqueByGearGear4 = _customOptions.TorqueByGear_Gear3_MaxTorque;

                        if (_torqueByGearGear4 <= _lowerBound)
                        {
                            _torqueByGearGear4 = _lowerBound;
                        }
                        else if (_torqueByGearGear4 >= _defaultUpperBound)
                        {
                            _torqueByGearGear4 = _flatMapUpperBound;
                        }

                        short _helpShortGear4 = Convert.ToInt16(_torqueByGearGear4 * 10);
                        _txGangMaxTqTrnainMdg_Gear4[0] = (byte)(_helpShortGear4 >> 8);
                        _txGangMaxTqTrnainMdg_Gear4[1] = (byte)(_helpShortGear4);
                        Logger.Info("torque by gear 3 set to a max of {_torqueByGearX} Nm", _torqueByGearGear4);

                        // PWRTRAIN_TorqueLimit_C.Gear5
                        int _torqueByGearGear5 = _customOptions.TorqueByGear_Gear4_MaxTorque;

                        if (_torqueByGearGear5 <= _lowerBound)
                        {
                            _torqueByGearGear5 = _lowerBound;
                        }
                        else if (_torqueByGearGear5 >= _defaultUpperBound)
                        {
                            _torqueByGearGear5 = _flatMapUpperBound;
                        }

                        short _helpShortGear5 = Convert.ToInt16(_torqueByGearGear5 * 10);
                        _txGangMaxTqTrnainMdg_Gear5[0] = (byte)(_helpShortGear5 >> 8);
                        _txGangMaxTqTrnainMdg_Gear5[1] = (byte)(_helpShortGear5);
                        Logger.Info("torque by gear 4 set to a max of {_torqueByGearX} Nm", _torqueByGearGear5);

                        // PWRTRAIN_TorqueLimit_C.Gear6
                        int _torqueByGearGear6 = _customOptions.TorqueByGear_Gear5_MaxTorque;

                        if (_torqueByGearGear6 <= _lowerBound)
                        {
                            _torqueByGearGear6 = _lowerBound;
                        }
                        else if (_torqueByGearGear6 >= _defaultUpperBound)
                        {
                            _torqueByGearGear6 = _flatMapUpperBound;
                        }

                        short _helpShortGear6 = Convert.ToInt16(_torqueByGearGear6 * 10);
                        _txGangMaxTqTrnainMdg_Gear6[0] = (byte)(_helpShortGear6 >> 8);
                        _txGangMaxTqTrnainMdg_Gear6[1] = (byte)(_helpShortGear6);
                        Logger.Info("torque by gear 5 set to a max of {_torqueByGearX} Nm", _torqueByGearGear6);

                        // PWRTRAIN_TorqueLimit_C.Gear7
                        int _torqueByGearGear7 = _customOptions.TorqueByGear_Gear6_MaxTorque;

                        if (_torqueByGearGear7 <= _lowerBound)
                        {
                            _torqueByGearGear7 = _lowerBound;
                        }
                        else if (_torqueByGearGear7 >= _defaultUpperBound)
                        {
                            _torqueByGearGear7 = _flatMapUpperBound;
                        }

                        short _helpShortGear7 = Convert.ToInt16(_torqueByGearGear7 * 10);
                        _txGangMaxTqTrnainMdg_Gear7[0] = (byte)(_helpShortGear7 >> 8);
                        _txGangMaxTqTrnainMdg_Gear7[1] = (byte)(_helpShortGear7);
                        Logger.Info("torque by gear 6 set to a max of {_torqueByGearX} Nm", _torqueByGearGear7);

                        // PWRTRAIN_TorqueLimit_C.Gear8
                        int _torqueByGearGear8 = _customOptions.TorqueByGear_Gear7_MaxTorque;

                        if (_torqueByGearGear8 <= _lowerBound)
                        {
                            _torqueByGearGear8 = _lowerBound;
                        }
                        else if (_torqueByGearGear8 >= _defaultUpperBound)
                        {
                            _torqueByGearGear8 = _flatMapUpperBound;
                        }

                        short _helpShortGear8 = Convert.ToInt16(_torqueByGearGear8 * 10);
                        _txGangMaxTqTrnainMdg_Gear8[0] = (byte)(_helpShortGear8 >> 8);
                        _txGangMaxTqTrnainMdg_Gear8[1] = (byte)(_helpShortGear8);
                        Logger.Info("torque by gear 7 set to a max of {_torqueByGearX} Nm", _torqueByGearGear8);

                        // PWRTRAIN_TorqueLimit_C.Gear9
                        int _torqueByGearGear9 = _customOptions.TorqueByGear_Gear8_MaxTorque;

                        if (_torqueByGearGear9 <= _lowerBound)
                        {
                            _torqueByGearGear9 = _lowerBound;
                        }
                        else if (_torqueByGearGear9 >= _defaultUpperBound)
                        {
                            _torqueByGearGear9 = _flatMapUpperBound;
                        }

                        short _helpShortGear9 = Convert.ToInt16(_torqueByGearGear9 * 10);
                        _txGangMaxTqTrnainMdg_Gear9[0] = (byte)(_helpShortGear9 >> 8);
                        _txGangMaxTqTrnainMdg_Gear9[1] = (byte)(_helpShortGear9);
                        Logger.Info("torque by gear 8 set to a max of {_torqueByGearX} Nm", _torqueByGearGear9);

                        // PWRTRAIN_TorqueLimit_C.Gear10
                        int _torqueByGearGear10 = _customOptions.TorqueByGear_Gear9_MaxTorque;

                        if (_torqueByGearGear10 <= _lowerBound)
                        {
                            _torqueByGearGear10 = _lowerBound;
                        }
                        else if (_torqueByGearGear10 >= _defaultUpperBound)
                        {
                            _torqueByGearGear10 = _flatMapUpperBound;
                        }

                        short _helpShortGear10 = Convert.ToInt16(_torqueByGearGear10 * 10);
                        _txGangMaxTqTrnainMdg_Gear10[0] = (byte)(_helpShortGear10 >> 8);
                        _txGangMaxTqTrnainMdg_Gear10[1] = (byte)(_helpShortGear10);
                        Logger.Info("torque by gear 9 set to a max of {_torqueByGearX} Nm", _torqueByGearGear10);

                        byte[] _torqueByGearLimits = new byte[] { _txGangMaxTqTrnainMdg_Nm[0], _txGangMaxTqTrnainMdg_Nm[1], _txGangMaxTqTrnainMdg_Gear2[0], _txGangMaxTqTrnainMdg_Gear2[1], _txGangMaxTqTrnainMdg_Gear3[0], _txGangMaxTqTrnainMdg_Gear3[1], _txGangMaxTqTrnainMdg_Gear4[0], _txGangMaxTqTrnainMdg_Gear4[1], _txGangMaxTqTrnainMdg_Gear5[0], _txGangMaxTqTrnainMdg_Gear5[1], _txGangMaxTqTrnainMdg_Gear6[0], _txGangMaxTqTrnainMdg_Gear6[1], _txGangMaxTqTrnainMdg_Gear7[0], _txGangMaxTqTrnainMdg_Gear7[1], _txGangMaxTqTrnainMdg_Gear8[0], _txGangMaxTqTrnainMdg_Gear8[1], _txGangMaxTqTrnainMdg_Gear9[0], _txGangMaxTqTrnainMdg_Gear9[1], _txGangMaxTqTrnainMdg_Gear10[0], _txGangMaxTqTrnainMdg_Gear10[1] };

                        // PWRTRAIN_TorqueLimit_C.Gears, BMWwade_t_CoEgTqLmtGtSelGear_C, BMWtqe_n_TrnsmLimMax_T
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_MDG_MAX_GANG_AT", _torqueByGearLimits, 16, true, false, _featureName);
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_MDG_MAX_GANG_HS", _torqueByGearLimits, 16, true, false, _featureName);
                    }
                    else
                    {
                        Logger.Info("TorqueByGear is not enabled");
                    }

                    if (_customOptions.DtcCodeMasking)
                    {
                        await _dtcRemover.RemoveAsync(data, _fileModuleInfo.A2L, _customOptions.GeneralDtcCodesToRemove);
                    }
                    else
                    {
                        Logger.Info("DTC code masking not enabled");
                    }

                    if (_customOptions.UserDtcCodesDeletion)
                    {
                        await _dtcRemover.RemoveAsync(data, _fileModuleInfo.A2L, _customOptions.UserDtcCodesToRemove);
                    }

                    if (_customOptions.Burble)
                    {
                        Logger.Info("applying burble... Aurix is using stock location until CC is released");
                        string _featureName = "Burble";

                        byte[] _burbleFactoryTable = await GetValueAsync(_featureName, "KF_ZWMIN_KSOT", "BurbleOffAggressiveness");
                        byte[] _burbleDeltaNormalMap = await GetValueAsync(_featureName, "KF_DZWMIN_SPORT_SOT", "BurbleDeltaNormalMap");
                        byte[] _burbleDeltaNormalMap2 = await GetValueAsync(_featureName, "KF_DZWMIN_NORMAL_SOT", "BurbleDeltaNormalMap");

                        if (_customOptions.BurbleAggressionStyle == "Off")
                        {
                            _customOptions.Burble_CW_SOUND = true;
                            _customOptions.Burble_CW_SOUND_Value = 0;
                            _customOptions.BurbleDurationSport = 1;
                            _customOptions.BurbleDurationSportPlus = 1;
                        }
                        else if (_customOptions.BurbleAggressionStyle == "Style 3")
                        {
                            _burbleFactoryTable = await GetValueAsync(_featureName, "KF_ZWMIN_KSOT", "BurbleStyle3Aggressiveness", 1);

                            if (_customOptions.BurbleStyle3SportAggressiveness > 0 || _customOptions.BurbleStyle3NormalAggressiveness > 0)
                            {
                                Logger.Info("applying burble delta maps...");
                                double _deltaFloor = -10.0;
                                double _deltaCeiling = -10.0;
                                double _smallestDelta = _deltaFloor;
                                double _smallestDeltaSport2 = _deltaFloor;

                                for (int i = 0; i < _burbleDeltaNormalMap.Length; i++)
                                {
                                    double _deltaMapCell = ((sbyte)_burbleDeltaNormalMap[i] * 0.5);
                                    if (_deltaMapCell > _smallestDelta)
                                    {
                                        _smallestDelta = _deltaMapCell;
                                    }
                                    double _deltaMapCell2 = ((sbyte)_burbleDeltaNormalMap2[i] * 0.5);
                                    if (_deltaMapCell2 > _smallestDeltaSport2)
                                    {
                                        _smallestDeltaSport2 = _deltaMapCell2;
                                    }
                                }

                                for (int i = 0; i < _burbleDeltaNormalMap.Length; i++)
                                {
                                    double SportComputed = _customOptions.BurbleStyle3SportAggressiveness / 100.0;
                                    if (SportComputed > 1)
                                    {
                                        SportComputed = 1;
                                    }
                                    else if (SportComputed < 0)
                                    {
                                        SportComputed = 0;
                                    }
                                    double _deltaMapCell = ((sbyte)_burbleDeltaNormalMap[i] * 0.5);
                                    double _deltaShiftCell = (((_deltaFloor - (_deltaMapCell - _smallestDelta)) * SportComputed) + (_deltaMapCell - _smallestDelta));
                                    _deltaShiftCell = Math.Ceiling(_deltaShiftCell * 2) / 2;
                                    if (_deltaShiftCell < _deltaFloor)
                                    {
                                        _deltaShiftCell = _deltaFloor;
                                    }
                                    else if (_deltaShiftCell > 0)
                                    {
                                        _deltaShiftCell = 0;
                                    }

                                    _burbleDeltaNormalMap[i] = (byte)Convert.ToSByte(_deltaShiftCell * 2);

                                    double Sport2Computed = _customOptions.BurbleStyle3NormalAggressiveness / 100.0;
                                    if (Sport2Computed > 1)
                                    {
                                        Sport2Computed = 1;
                                    }
                                    else if (Sport2Computed < 0)
                                    {
                                        Sport2Computed = 0;
                                    }
                                    double _deltaMapCell2 = ((sbyte)_burbleDeltaNormalMap2[i] * 0.5);
                                    double _deltaShiftCell2 = (((_deltaCeiling - (_deltaMapCell2 - _smallestDeltaSport2)) * Sport2Computed) + (_deltaMapCell2 - _smallestDeltaSport2));
                                    _deltaShiftCell2 = Math.Ceiling(_deltaShiftCell2 * 2) / 2;
                                    if (_deltaShiftCell2 < _deltaCeiling)
                                    {
                                        _deltaShiftCell2 = _deltaCeiling;
                                    }
                                    else if (_deltaShiftCell2 > 0)
                                    {
                                        _deltaShiftCell2 = 0;
                                    }

                                    _burbleDeltaNormalMap2[i] = (byte)Convert.ToSByte(_deltaShiftCell2 * 2);
                                }
                            }

                        }
                        else if (_customOptions.BurbleAggressionStyle == "Style 2")
                        {
                            _burbleFactoryTable = await GetValueAsync(_featureName, "KF_ZWMIN_KSOT", "BurbleStyle2Aggressiveness", _customOptions.BurbleStyle2Aggressiveness);
                        }
                        else if (_customOptions.BurbleAggressionStyle == "Style 1")
                        {
                            _burbleFactoryTable = await GetValueAsync(_featureName, "KF_ZWMIN_KSOT", "BurbleStyle1Aggressiveness", _customOptions.BurbleStyle1Aggressiveness);
                        }

                        byte[] _BurbleTargetLambda = new byte[] { 0x10, 0x00 };

                        if ((_customOptions.BurbleAggressionStyle != "Off") && (_customOptions.Dcat && _customOptions.BurbleFlameTiming > 0 && _customOptions.BurbleFlame))
                        {
                            Logger.Info("applying burble extra aggression (flame map)...");
                            int _mapWidth = _burbleFactoryTable.Length / 8;
                            int burbleRowShiftCounter = 0;
                            int ARC = 0;
                            for (int burbleTimingLoop = 0; burbleTimingLoop < _burbleFactoryTable.Length; burbleTimingLoop++)
                            {
                                if (burbleTimingLoop >= _mapWidth && (burbleTimingLoop % _mapWidth == 0))
                                {
                                    burbleRowShiftCounter++;
                                }

                                ARC = burbleTimingLoop - (burbleRowShiftCounter * _mapWidth);

                                if (burbleRowShiftCounter <= 2 && ARC >= 3 && ARC <= 7)
                                {
                                    double _burbleFactoryTables = ((sbyte)_burbleFactoryTable[burbleTimingLoop] * 0.5);
                                    double _burbleFactoryTableModifier = (_customOptions.BurbleFlameTiming - 1) / 100.0;
                                    if (_burbleFactoryTableModifier > 1)
                                    {
                                        _burbleFactoryTableModifier = 1;
                                    }
                                    else if (_burbleFactoryTableModifier < 0)
                                    {
                                        _burbleFactoryTableModifier = 0;
                                    }

                                    double _burbleFactoryTableComputedFloor = -35;
                                    if (_customOptions.BurbleAggressionStyle == "Style 3")
                                    {
                                        _burbleFactoryTableComputedFloor = -27;

                                    }

                                    double _burbleFactoryTableComputed = (((_burbleFactoryTableComputedFloor - _burbleFactoryTables) * _burbleFactoryTableModifier) + _burbleFactoryTables);
                                    _burbleFactoryTableComputed = Math.Ceiling(_burbleFactoryTableComputed * 2) / 2;
                                    if (_burbleFactoryTableComputed < _burbleFactoryTableComputedFloor)
                                    {
                                        _burbleFactoryTableComputed = _burbleFactoryTableComputedFloor;
                                    }
                                    else if (_burbleFactoryTableComputed > 0)
                                    {
                                        _burbleFactoryTableComputed = 0;
                                    }

                                    _burbleFactoryTable[burbleTimingLoop] = (byte)Convert.ToSByte(_burbleFactoryTableComputed * 2);
                                }
                            }

                            Logger.Info("applying burble extra fuel (flame map)...");
                            if (_customOptions.BurbleFlameFuel > 0)
                            {
                                double _burbleLambda = 0.690 + (_customOptions.BurbleFlameFuel * 0.01);
                                if (_customOptions.BurbleFlameFuel >= 32 || _customOptions.BurbleFlameFuel < 1)
                                {
                                    _burbleLambda = 1;
                                }
                                int _burbleLambdaValue = (int)Math.Floor(_burbleLambda * 4096);
                                _BurbleTargetLambda[0] = (byte)(_burbleLambdaValue >> 8);
                                _BurbleTargetLambda[1] = (byte)(_burbleLambdaValue);

                                Logger.Info("burble lambda target set to {_lambda} lambda", _burbleLambda);
                            }
                        }

                        byte[] _burbleTargetLambdaCurve = new byte[] { 0x10, 0x00, _BurbleTargetLambda[0], _BurbleTargetLambda[1], _BurbleTargetLambda[0], _BurbleTargetLambda[1], _BurbleTargetLambda[0], _BurbleTargetLambda[1], _BurbleTargetLambda[0], _BurbleTargetLambda[1], 0x10, 0x00 };

                        byte[] _burbleEnable = await GetValueAsync(_featureName, "CW_SOUND", "BurbleEnable");

                        if (_customOptions.Burble_CW_SOUND)
                        {
                            if ((_customOptions.Burble_CW_SOUND_Value >= 0) && (_customOptions.Burble_CW_SOUND_Value <= 255))
                            {
                                _burbleEnable[0] = (byte)(_customOptions.Burble_CW_SOUND_Value);
                            }
                            else
                            {
                                _burbleEnable[0] = 0x00;
                            }
                        }
                        Logger.Info("burble CW_SOUND set to {CW_SOUND} [decimal]", _burbleEnable[0]);

                        byte[] _burbleDurationSportValue = new byte[2];
                        if (_customOptions.BurbleDurationSport > 0)
                        {
                            int _burbleDuration = ((_customOptions.BurbleDurationSport) - 1);
                            if (_customOptions.BurbleDurationSport == 1)
                            {
                                _burbleDuration = 40;
                            }
                            _burbleDurationSportValue[0] = (byte)((_burbleDuration * 10) >> 8);
                            _burbleDurationSportValue[1] = (byte)((_burbleDuration * 10));
                            Logger.Info("burble duration sport set to {duration}s", _burbleDuration / 10);
                        }
                        byte[] _burbleDurationSportCurve = new byte[] { _burbleDurationSportValue[0], _burbleDurationSportValue[1], _burbleDurationSportValue[0], _burbleDurationSportValue[1], _burbleDurationSportValue[0], _burbleDurationSportValue[1], _burbleDurationSportValue[0], _burbleDurationSportValue[1] };
                        byte[] _burbleDurationSportPlusValue = new byte[2];

                        if (_customOptions.BurbleDurationSportPlus > 0)
                        {
                            int _burbleDuration = ((_customOptions.BurbleDurationSportPlus) - 1);
                            if (_customOptions.BurbleDurationSportPlus == 1)
                            {
                                _burbleDuration = 40;
                            }
                            _burbleDurationSportPlusValue[0] = (byte)((_burbleDuration * 10) >> 8);
                            _burbleDurationSportPlusValue[1] = (byte)((_burbleDuration * 10));
                            Logger.Info("burble duration sport plus set to {duration}s", _burbleDuration / 10);
                        }
                        byte[] _burbleDurationSportPlusCurve = new byte[] { _burbleDurationSportPlusValue[0], _burbleDurationSportPlusValue[1], _burbleDurationSportPlusValue[0], _burbleDurationSportPlusValue[1], _burbleDurationSportPlusValue[0], _burbleDurationSportPlusValue[1], _burbleDurationSportPlusValue[0], _burbleDurationSportPlusValue[1] };

                        byte[] _burbleRpmMaxValue = new byte[] { 0x05, 0xDC };

                        if (_customOptions.BurbleRpmMax > 0)
                        {
                            int _burbleRpmMax = ((_customOptions.BurbleRpmMax) * 100) + 800;
                            if (_customOptions.BurbleRpmMax >= 62)
                            {
                                _burbleRpmMax = 7000;
                            }
                            if (_customOptions.BurbleRpmMax <= 0)
                            {
                                _burbleRpmMax = 900;
                            }
                            _burbleRpmMaxValue[0] = (byte)(_burbleRpmMax >> 8);
                            _burbleRpmMaxValue[1] = (byte)(_burbleRpmMax);
                            Logger.Info("burble RPM max set to {_rpmMax} RPM", _burbleRpmMax);
                        }
                        byte[] _burbleRpmMaxCurve = new byte[] { _burbleRpmMaxValue[0], _burbleRpmMaxValue[1], _burbleRpmMaxValue[0], _burbleRpmMaxValue[1], _burbleRpmMaxValue[0], _burbleRpmMaxValue[1], _burbleRpmMaxValue[0], _burbleRpmMaxValue[1], _burbleRpmMaxValue[0], _burbleRpmMaxValue[1], _burbleRpmMaxValue[0], _burbleRpmMaxValue[1], _burbleRpmMaxValue[0], _burbleRpmMaxValue[1], _burbleRpmMaxValue[0], _burbleRpmMaxValue[1] };

                        byte[] _burbleRpmMinValue = new byte[] { 0x17, 0x70 };

                        if (_customOptions.BurbleRpmMin > 0)
                        {
                            int _burbleRpmMin = ((_customOptions.BurbleRpmMin) * 100) + 800;
                            if (_customOptions.BurbleRpmMin >= 62)
                            {
                                _burbleRpmMin = 7000;
                            }
                            if (_customOptions.BurbleRpmMin <= 0)
                            {
                                _burbleRpmMin = 900;
                            }
                            _burbleRpmMinValue[0] = (byte)(_burbleRpmMin >> 8);
                            _burbleRpmMinValue[1] = (byte)(_burbleRpmMin);
                            Logger.Info("burble RPM min set to {_rpmMin} RPM", _burbleRpmMin);
                        }
                        byte[] _burbleRpmMinCurve = new byte[] { _burbleRpmMinValue[0], _burbleRpmMinValue[1], _burbleRpmMinValue[0], _burbleRpmMinValue[1], _burbleRpmMinValue[0], _burbleRpmMinValue[1], _burbleRpmMinValue[0], _burbleRpmMinValue[1], _burbleRpmMinValue[0], _burbleRpmMinValue[1], _burbleRpmMinValue[0], _burbleRpmMinValue[1], _burbleRpmMinValue[0], _burbleRpmMinValue[1], _burbleRpmMinValue[0], _burbleRpmMinValue[1] };

                        byte[] _burbleSpeedMaxValue = new byte[] { 0x7f, 0xff };

                        if (_customOptions.BurbleSpeedMax > 0)
                        {
                            int _burbleSpeedMax = ((_customOptions.BurbleSpeedMax) * 5) - 5;
                            if (_customOptions.BurbleSpeedMax >= 62)
                            {
                                _burbleSpeedMax = 350;
                            }
                            if (_customOptions.BurbleSpeedMax <= 0)
                            {
                                _burbleSpeedMax = 0;
                            }
                            _burbleSpeedMaxValue[0] = (byte)((_burbleSpeedMax * 50) >> 8);
                            _burbleSpeedMaxValue[1] = (byte)((_burbleSpeedMax * 50));
                            Logger.Info("burble Speed max set to {_speedMax} km/h", _burbleSpeedMax);
                        }
                        byte[] _burbleSpeedMaxCurve = new byte[] { _burbleSpeedMaxValue[0], _burbleSpeedMaxValue[1] };

                        byte[] _burbleSpeedMinValue = new byte[2];

                        if (_customOptions.BurbleSpeedMin > 0)
                        {
                            int _burbleSpeedMin = ((_customOptions.BurbleSpeedMin) * 5) - 5;
                            if (_customOptions.BurbleSpeedMin >= 61)
                            {
                                _burbleSpeedMin = 300;
                            }
                            if (_customOptions.BurbleSpeedMin <= 0)
                            {
                                _burbleSpeedMin = 0;
                            }
                            _burbleSpeedMinValue[0] = (byte)((_burbleSpeedMin * 50) >> 8);
                            _burbleSpeedMinValue[1] = (byte)((_burbleSpeedMin * 50));
                            Logger.Info("burble Speed min set to {_speedMin} km/h", _burbleSpeedMin);
                        }
                        byte[] _burbleSpeedMinCurve = new byte[] { _burbleSpeedMinValue[0], _burbleSpeedMinValue[1] };

                        Logger.Info("looking up driving modes...");
                        var FES35Byte = (int)(await _addressResolver.TryResolveAsync(_fileModuleInfo.A2L, moduleInfo.TargetCustomCodeVersion, "BMW_FES35_SC") ?? 0);
                        var K_ASM_UC_MAPPING_ANTR = (int)(await _addressResolver.TryResolveAsync(_fileModuleInfo.A2L, moduleInfo.TargetCustomCodeVersion, "K_ASM_UC_MAPPING_ANTR") ?? 0);
                        var K_ASM_UC_FIND_ANTR = (int)(await _addressResolver.TryResolveAsync(_fileModuleInfo.A2L, moduleInfo.TargetCustomCodeVersion, "K_ASM_UC_FIND_ANTR") ?? 0);

                        var ASM_ST_FES_PIA_MD_Address = (int)(await _addressResolver.TryResolveAsync(_fileModuleInfo.A2L, moduleInfo.TargetCustomCodeVersion, "KL_ASM_ST_FES_PIA_MD") ?? 0);
                        var AXX_KL_ASM_ST_FES_PIA = (int)(await _addressResolver.TryResolveAsync(_fileModuleInfo.A2L, moduleInfo.TargetCustomCodeVersion, "AXX_KL_ASM_ST_FES_PIA_MD") ?? 0);

                        var ASM_ST_FES_Address = (int)(await _addressResolver.TryResolveAsync(_fileModuleInfo.A2L, moduleInfo.TargetCustomCodeVersion, "KL_ASM_ST_FES") ?? 0);
                        var AXX_KL_ASM_ST_FES = (int)(await _addressResolver.TryResolveAsync(_fileModuleInfo.A2L, moduleInfo.TargetCustomCodeVersion, "AXX_KL_ASM_ST_FES") ?? 0);

                        int FES35_KL_ASM_ST_FES_PIA_MD = 0;
                        int FES35_AXX_KL_ASM_ST_FES_PIA_MD = 0;

                        if (FES35Byte == 1)
                        {
                            FES35_KL_ASM_ST_FES_PIA_MD = ASM_ST_FES_PIA_MD_Address;
                            FES35_AXX_KL_ASM_ST_FES_PIA_MD = AXX_KL_ASM_ST_FES_PIA;
                        }
                        else if (FES35Byte == 0)
                        {
                            FES35_KL_ASM_ST_FES_PIA_MD = ASM_ST_FES_Address;
                            FES35_AXX_KL_ASM_ST_FES_PIA_MD = AXX_KL_ASM_ST_FES;
                        }
                        else
                        {
                            Logger.Info("Unable to determine BMW_FES35_SC!");
                        }

                        Dictionary<DrivingMode, int[]> allSettings = GetDrivingModesFromBinary(
                            data,
                            moduleInfo,
                            ((uint)K_ASM_UC_MAPPING_ANTR),
                            ((uint)K_ASM_UC_FIND_ANTR),
                            ((uint)FES35_KL_ASM_ST_FES_PIA_MD),
                            ((uint)FES35_AXX_KL_ASM_ST_FES_PIA_MD),
                            false
                        );

                        allSettings.TryGetValue(DrivingMode.Eco, out int[] PWsaPsdeECOKA);
                        allSettings.TryGetValue(DrivingMode.EcoPlus, out int[] PWsaPsdeECOPLUSKA);
                        allSettings.TryGetValue(DrivingMode.Comfort, out int[] PWsaPsdeKOMFORTKA);
                        allSettings.TryGetValue(DrivingMode.ComfortPlus, out int[] PWsaPsdeKOMFORTPLUSKA);
                        allSettings.TryGetValue(DrivingMode.Sport, out int[] PWsaPsdeSPORTKA);
                        allSettings.TryGetValue(DrivingMode.SportPlus, out int[] PWsaPsdeSPORTPLUSKA);

                        bool NoiseENAEco = false;
                        bool NoiseENAEcoPlus = false;
                        bool NoiseENAComfort = false;
                        bool NoiseENAComfortPlus = false;
                        bool NoiseENASport = true;
                        bool NoiseENASportPlus = true;

                        if (_customOptions.BurbleSpecifyDrivingModes)
                        {
                            NoiseENAEco = _customOptions.BurbleEnableEcoDrivingMode;
                            NoiseENAEcoPlus = _customOptions.BurbleEnableEcoPlusDrivingMode;
                            NoiseENAComfort = _customOptions.BurbleEnableComfortDrivingMode;
                            NoiseENAComfortPlus = _customOptions.BurbleEnableComfortPlusDrivingMode;
                            NoiseENASport = _customOptions.BurbleEnableSportDrivingMode;
                            NoiseENASportPlus = _customOptions.BurbleEnableSportPlusDrivingMode;
                        }

                        Logger.Info("enabled burble modes: Eco = {Eco}, EcoPlus = {EcoPlus}, Comfort = {Comfort}, ComfortPlus = {ComfortPlus}, Sport = {Sport}, SportPlus = {SportPlus}...",
                            NoiseENAEco, NoiseENAEcoPlus, NoiseENAComfort, NoiseENAComfortPlus, NoiseENASport, NoiseENASportPlus);
                        Logger.Info("applying burble duration selection map...");

                        byte[] _BurbleModeDuration = await GetValueAsync(_featureName, "BMWtqe_swi_NoiseDur_T", "BurbleModesDuration");

                        for (int loopModes = 0; loopModes < _BurbleModeDuration.Length; loopModes++)
                        {
                            if ((PWsaPsdeECOPLUSKA.Contains(loopModes)) && (NoiseENAEcoPlus))
                            {
                                _BurbleModeDuration[loopModes] = 0x02;
                            }
                            else if ((PWsaPsdeECOKA.Contains(loopModes)) && (NoiseENAEco))
                            {
                                _BurbleModeDuration[loopModes] = 0x02;
                            }
                            else if ((PWsaPsdeKOMFORTPLUSKA.Contains(loopModes)) && (NoiseENAComfortPlus))
                            {
                                _BurbleModeDuration[loopModes] = 0x02;
                            }
                            else if ((PWsaPsdeKOMFORTKA.Contains(loopModes)) && (NoiseENAComfort))
                            {
                                _BurbleModeDuration[loopModes] = 0x02;
                            }
                            else if ((PWsaPsdeSPORTPLUSKA.Contains(loopModes)) && (NoiseENASportPlus))
                            {
                                _BurbleModeDuration[loopModes] = 0x01;
                            }
                            else if ((PWsaPsdeSPORTKA.Contains(loopModes)) && (NoiseENASport))
                            {
                                _BurbleModeDuration[loopModes] = 0x02;
                            }

                            if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x32 && _fileModuleInfo.Pst.Raw[6] == 0x06 && _fileModuleInfo.Pst.Raw[7] == 0x02)
                            {
                                if (loopModes == 3)
                                {
                                    _BurbleModeDuration[loopModes] = 1;
                                }
                            }

                        }

                        if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x32 && _fileModuleInfo.Pst.Raw[6] == 0x06 && _fileModuleInfo.Pst.Raw[7] == 0x02)
                        {
                            Logger.Info("applied additional burble maps just for Pat's hybrid:");
                            Logger.Info("   for swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}...", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                        }

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_swi_NoiseDur_T", _BurbleModeDuration, 8, false, true, _featureName);

                        byte[] burbleBrakeModeDuration = await GetValueAsync(_featureName, "BMWtqe_swi_NoiseDurBrkgSou_T", "BurbleModesDurationAurixSpare");

                        for (int loopModes = 0; loopModes < burbleBrakeModeDuration.Length; loopModes++)
                        {
                            if ((PWsaPsdeECOPLUSKA.Contains(loopModes)) && (NoiseENAEcoPlus))
                            {
                                burbleBrakeModeDuration[loopModes] = 0x02;
                            }
                            else if ((PWsaPsdeECOKA.Contains(loopModes)) && (NoiseENAEco))
                            {
                                burbleBrakeModeDuration[loopModes] = 0x02;
                            }
                            else if ((PWsaPsdeKOMFORTPLUSKA.Contains(loopModes)) && (NoiseENAComfortPlus))
                            {
                                burbleBrakeModeDuration[loopModes] = 0x02;
                            }
                            else if ((PWsaPsdeKOMFORTKA.Contains(loopModes)) && (NoiseENAComfort))
                            {
                                burbleBrakeModeDuration[loopModes] = 0x02;
                            }
                            else if ((PWsaPsdeSPORTPLUSKA.Contains(loopModes)) && (NoiseENASportPlus))
                            {
                                burbleBrakeModeDuration[loopModes] = 0x01; // default sport plus mode is 0x02, so set to 0x01
                            }
                            else if ((PWsaPsdeSPORTKA.Contains(loopModes)) && (NoiseENASport))
                            {
                                burbleBrakeModeDuration[loopModes] = 0x02;
                            }
                        }

                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_swi_NoiseDurBrkgSou_T", burbleBrakeModeDuration, 8, false, true, _featureName);

                        if (moduleInfo.EcuArchitecture == "PPC")
                        {
                            Logger.Info("applying burbles in specific driving modes...");

                            byte[] _swaSptDetXNoiseEna = await GetValueAsync(_featureName, "BMWtqe_b_SptDet4NoiseAcvn_M", "BurbleModesEnabledPPC");

                            int _burbleModesMapWidth = (_swaSptDetXNoiseEna.Length / 4);
                            int burbleModesRowShiftCounter = 0;
                            for (int loopModes = 0; loopModes < _swaSptDetXNoiseEna.Length; loopModes++)
                            {
                                if (loopModes >= _burbleModesMapWidth && (loopModes % _burbleModesMapWidth == 0))
                                {
                                    burbleModesRowShiftCounter++;
                                }

                                int ModesARC = loopModes - (burbleModesRowShiftCounter * _burbleModesMapWidth);

                                if ((PWsaPsdeECOPLUSKA.Contains(ModesARC)) && (NoiseENAEcoPlus))
                                {
                                    _swaSptDetXNoiseEna[loopModes] = 0x01;
                                }
                                else if ((PWsaPsdeECOKA.Contains(ModesARC)) && (NoiseENAEco))
                                {
                                    _swaSptDetXNoiseEna[loopModes] = 0x01;
                                }
                                else if ((PWsaPsdeKOMFORTPLUSKA.Contains(ModesARC)) && (NoiseENAComfortPlus))
                                {
                                    _swaSptDetXNoiseEna[loopModes] = 0x01;
                                }
                                else if ((PWsaPsdeKOMFORTKA.Contains(ModesARC)) && (NoiseENAComfort))
                                {
                                    _swaSptDetXNoiseEna[loopModes] = 0x01;
                                }
                                else if ((PWsaPsdeSPORTPLUSKA.Contains(ModesARC)) && (NoiseENASportPlus))
                                {
                                    _swaSptDetXNoiseEna[loopModes] = 0x01;
                                }
                                else if ((PWsaPsdeSPORTKA.Contains(ModesARC)) && (NoiseENASport))
                                {
                                    _swaSptDetXNoiseEna[loopModes] = 0x01;
                                }

                                if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x32 && _fileModuleInfo.Pst.Raw[6] == 0x06 && _fileModuleInfo.Pst.Raw[7] == 0x02)
                                {
                                    if (ModesARC == 3)
                                    {
                                        _swaSptDetXNoiseEna[loopModes] = 1;
                                    }
                                }
                            }

                            if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x32 && _fileModuleInfo.Pst.Raw[6] == 0x06 && _fileModuleInfo.Pst.Raw[7] == 0x02)
                            {
                                Logger.Info("applied additional burble maps just for Pat's hybrid:");
                                Logger.Info("   for swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}...", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                            }

                            // NOTE! True SwaSptdet4_X_NoiseEna table name is BMWtqe_b_SptDet4NoiseAcvn_M, but because the code is the same, treating like a Map data apply to simplify the solution
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_b_SptDet4NoiseAcvn_M", _swaSptDetXNoiseEna, 8, false, false, _featureName);
                        }

                        if (moduleInfo.EcuArchitecture == "AURIX")
                        {
                            Logger.Info("applying burbles in specific driving modes [enable threshold]...");

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWign_st_SptDet4NoiseAcvnThd_C", await GetValueAsync(_featureName, "BMWign_st_SptDet4NoiseAcvnThd_C", "BurbleModesEnabledThresholdAurix"), 8, false, false, _featureName);

                            Logger.Info("applying burbles in specific driving modes [enable Aurix old]...");

                            byte[] _tBtawSptDetXNoiseEna = await GetValueAsync(_featureName, "BMWtqe_st_SptDet4NoiseAcvn_M", "BurbleModesEnabledAurixOld");

                            int _burbleModesMapWidth = (_tBtawSptDetXNoiseEna.Length / 4);
                            int burbleModesRowShiftCounter = 0;
                            for (int loopModes = 0; loopModes < _tBtawSptDetXNoiseEna.Length; loopModes++)
                            {
                                if (loopModes >= _burbleModesMapWidth && (loopModes % _burbleModesMapWidth == 0))
                                {
                                    burbleModesRowShiftCounter++;
                                }

                                int ModesARC = loopModes - (burbleModesRowShiftCounter * _burbleModesMapWidth);

                                if ((PWsaPsdeECOPLUSKA.Contains(ModesARC)) && (NoiseENAEcoPlus))
                                {
                                    _tBtawSptDetXNoiseEna[loopModes] = 0x01;
                                }
                                else if ((PWsaPsdeECOKA.Contains(ModesARC)) && (NoiseENAEco))
                                {
                                    _tBtawSptDetXNoiseEna[loopModes] = 0x01;
                                }
                                else if ((PWsaPsdeKOMFORTPLUSKA.Contains(ModesARC)) && (NoiseENAComfortPlus))
                                {
                                    _tBtawSptDetXNoiseEna[loopModes] = 0x01;
                                }
                                else if ((PWsaPsdeKOMFORTKA.Contains(ModesARC)) && (NoiseENAComfort))
                                {
                                    _tBtawSptDetXNoiseEna[loopModes] = 0x01;
                                }
                                else if ((PWsaPsdeSPORTPLUSKA.Contains(ModesARC)) && (NoiseENASportPlus))
                                {
                                    _tBtawSptDetXNoiseEna[loopModes] = 0x02; // default sport plus mode is 0x02, so set to 0x02, aurix has two more modes
                                }
                                else if ((PWsaPsdeSPORTKA.Contains(ModesARC)) && (NoiseENASport))
                                {
                                    _tBtawSptDetXNoiseEna[loopModes] = 0x01;
                                }
                            }

                            bool isSecondNoiseEnaTable = false;
                            if (await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_st_SptDet4NoiseAcvn_M", _tBtawSptDetXNoiseEna, 8, false, false, _featureName))
                            {
                                isSecondNoiseEnaTable = true;
                            }

                            Logger.Info("applying burbles in specific driving modes [enable Aurix new]...");

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_st_BrkgSou4NoiseAcvn_T", await GetValueAsync(_featureName, "BMWtqe_st_BrkgSou4NoiseAcvn_T", "BurbleModesEnabledAurixNew"), 8, false, isSecondNoiseEnaTable, _featureName);
                        }

                        if (_customOptions.BurbleUpShift)
                        {
                            byte[] _vbsAgUpShiftAct = new byte[1];
                            byte[] _vbsAgDwnShiftAct = new byte[1];

                            if (_customOptions.BurbleUpShift)
                            {
                                _vbsAgUpShiftAct = new byte[] { 0x01 };
                            }

                            byte[] _vbsAgLmtLo = new byte[] { 0x01 };
                            byte[] _vbsAgLmtNo = new byte[] { 0x10 };

                            byte[] _vbsAgChgAltnOptpRatReq_T = new byte[] { 0x00, 0x01, 0x01, 0x01, 0x01, 0x01, 0x00, 0x00, 0x00 }; // timing each grear starting with 2, 0 doesn't matter here
                            byte[] _vbsAgSptDetSeln_T = new byte[] { 0x09, 0x09, 0x09, 0x09, 0x09, 0x09, 0x09, 0x09 }; // 0 doesn't matter here, 1 (off, comfort = 1) == updownshift = 0x09, 2 (normal = 2) or 3 (sport = 3) for avg transmission mode updownshift = block 0x0F, 4 or 5  (sport+ = 4) (y axis = 5?) for sporty updownshift 0x0F
                            byte[] _vbsAgEcoLimHi_v = new byte[] { 0x09, 0x09, 0x09, 0x09, 0x09, 0x09, 0x09, 0x09, 0x09, 0x09, 0x09, 0x09 }; // 0 doesn't matter here, 1 (off, comfort = 1) == updownshift = 0x09, 2 (normal = 2) or 3 (sport = 3) for avg transmission mode updownshift = block 0x0F, 4 or 5 (sport+ = 4) (y axis = 5?) for sporty updownshift 0x0F

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "S_VBSAGS_ENABLE", _vbsAgLmtLo, 8, false, true, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "S_VBSAGS_UP", _vbsAgUpShiftAct, 8, false, true, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "S_VBSAGS_DOWN", _vbsAgDwnShiftAct, 8, false, true, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CW_VBSAGS", _vbsAgLmtNo, 8, false, true, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_b_ProgGbxDiDfcoGc_T", _vbsAgChgAltnOptpRatReq_T, 8, false, true, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_gear_DiDfcoGcModDyn_T", _vbsAgSptDetSeln_T, 8, false, true, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_gear_DiDfcoGc_T", _vbsAgEcoLimHi_v, 8, false, true, _featureName);
                        }

                        if ((_customOptions.BurbleFlame && (_customOptions.BurbleAggressionStyle != "Off")) && (_customOptions.Dcat))
                        {
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CW_LAMCO", await GetValueAsync(_featureName, "CW_LAMCO", "BurbleTargetLambdaCodeword"), 8, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXX_KL_LA_SBL", await GetValueAsync(_featureName, "AXX_KL_LA_SBL", "BurbleAxisTargetLambda"), 16, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_LA_SBL", _burbleTargetLambdaCurve, 16, false, false, _featureName);
                        }

                        Logger.Info("applying burble enable codeword...");
                        await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CW_SOUND", _burbleEnable, 8, false, false, _featureName);

                        if (_customOptions.BurbleAggressionStyle == "Off" || _customOptions.BurbleStyle1Aggressiveness > 0 || _customOptions.BurbleStyle2Aggressiveness > 0 || _customOptions.BurbleStyle3NormalAggressiveness > 0 || _customOptions.BurbleStyle3SportAggressiveness > 0)
                        {

                            Logger.Info("applying faster rate of ignition timing decrease during burbles (required for F-series B48 hybrids)...");

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_ag_gra_IgDfco_T", await GetValueAsync(_featureName, "BMWtqe_ag_gra_IgDfco_T", "BurbleIgnitionTimingDecreaseCurve"), 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "BMWtqe_ag_gra_IgDfcoNoise_C", await GetValueAsync(_featureName, "BMWtqe_ag_gra_IgDfcoNoise_C", "BurbleIgnitionTimingDecreaseFactor"), 8, false, false, _featureName);

                            Logger.Info("applying burble aggressiveness...");
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KF_ZWMIN_WSOT", _burbleFactoryTable, 8, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KF_ZWMIN_KSOT", _burbleFactoryTable, 8, true, false, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXX_KF_ZWMIN_WSOT", await GetValueAsync(_featureName, "AXX_KF_ZWMIN_WSOT", "BurbleXAxisAggressiveness"), 16, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXX_KF_ZWMIN_KSOT", await GetValueAsync(_featureName, "AXX_KF_ZWMIN_KSOT", "BurbleXAxisAggressiveness"), 16, true, false, _featureName);

                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXY_KF_ZWMIN_WSOT", await GetValueAsync(_featureName, "AXY_KF_ZWMIN_WSOT", "BurbleYAxisAggressiveness"), 16, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXY_KF_ZWMIN_KSOT", await GetValueAsync(_featureName, "AXY_KF_ZWMIN_KSOT", "BurbleYAxisAggressiveness"), 16, true, false, _featureName);

                            if (CustomCodeVersions.IsAtLeastCustomCodev6x(moduleInfo.TargetCustomCodeVersion))
                            {
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev60_KF_ZWMIN_KSOT", _burbleFactoryTable, 8, true, true, _featureName);
                            }
                            else
                            {
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev54_KF_ZWMIN_KSOT", _burbleFactoryTable, 8, true, true, _featureName);
                            }

                            if (_customOptions.BurbleAggressionStyle == "Style 3")
                            {
                                // KF_DZWMIN_SPORT_SOT is the winter/normal/sport mode
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KF_DZWMIN_SPORT_SOT", _burbleDeltaNormalMap, 8, true, false, _featureName);

                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXX_KF_DZWMIN_SPORT_SOT", await GetValueAsync(_featureName, "AXX_KF_DZWMIN_SPORT_SOT", "BurbleDeltaXAxis"), 16, true, false, _featureName);

                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXY_KF_DZWMIN_SPORT_SOT", await GetValueAsync(_featureName, "AXY_KF_DZWMIN_SPORT_SOT", "BurbleDeltaYAxis"), 16, false, false, _featureName);

                                // KF_DZWMIN_NORMAL_SOT is the normal/sport mode
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KF_DZWMIN_NORMAL_SOT", _burbleDeltaNormalMap2, 8, true, false, _featureName);

                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXX_KF_DZWMIN_NORMAL_SOT", await GetValueAsync(_featureName, "AXX_KF_DZWMIN_NORMAL_SOT", "BurbleDeltaXAxis"), 16, true, false, _featureName);

                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "AXY_KF_DZWMIN_NORMAL_SOT", await GetValueAsync(_featureName, "AXY_KF_DZWMIN_NORMAL_SOT", "BurbleDeltaYAxis"), 16, false, false, _featureName);
                            }
                        }

                        if (_customOptions.BurbleAggressionStyle == "Style 3")
                        {
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_V_SOT_MN", await GetValueAsync(_featureName, "K_V_SOT_MN", "BurbleDelta_RequirementA"), 16, true, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_F_SOT_RUECKBLICK_STAND", await GetValueAsync(_featureName, "K_F_SOT_RUECKBLICK_STAND", "BurbleDelta_RequirementB"), 8, false, false, _featureName);
                        }

                        if (_customOptions.BurbleDurationSport > 0)
                        {
                            Logger.Info("applying burble duration...");
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_TD_SOUND_MX_SPORT", _burbleDurationSportPlusCurve, 16, false, false, _featureName);
                        }

                        if (_customOptions.BurbleDurationSportPlus > 0)
                        {
                            Logger.Info("applying burble duration...");
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_TD_SOUND_MX_FREI", _burbleDurationSportCurve, 16, false, false, _featureName);
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_TD_SOUND_MX", _burbleDurationSportCurve, 16, false, false, _featureName);
                        }

                        if (_customOptions.BurbleRpmMin > 0)
                        {
                            Logger.Info("applying burble rpm min...");
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_NKW_SOUND_MN", _burbleRpmMinCurve, 16, true, false, _featureName);
                        }

                        if (_customOptions.BurbleRpmMax > 0)
                        {
                            Logger.Info("applying burble rpm max...");
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "KL_NKW_SOUND_MX", _burbleRpmMaxCurve, 16, true, false, _featureName);
                        }

                        if (_customOptions.BurbleSpeedMin > 0)
                        {
                            Logger.Info("applying burble speed min...");
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_V_SOUND_MN", _burbleSpeedMinCurve, 16, false, false, _featureName);
                        }

                        if (_customOptions.BurbleSpeedMax > 0)
                        {
                            Logger.Info("applying burble speed max...");
                            await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "K_V_SOUND_MX", _burbleSpeedMaxCurve, 16, false, false, _featureName);
                        }
                    }
                    else
                    {
                        Logger.Info("Burbles are not enabled");
                    }

                    if (_customOptions.TunerOverrideDst && moduleInfo.Stage == StageType.Custom)
                    {
                        Logger.Info("TunerOverrideDst uses code words from custom DST for switchable maps (and ethanol), app is not overriding values");
                    }
                    else
                    {
                        Logger.Info("applying code words to DST for switchable maps (and ethanol)...");

                        byte _ethSwitchableEnableByte;
                        byte _switchableMapsEnableByte;

                        if (moduleInfo.Stage == StageType.Stock)
                        {
                            Logger.Info("Flashing stock, disabling switchable maps (and ethanol)");
                            _switchableMapsEnableByte = 0;
                            _ethSwitchableEnableByte = 0;
                        }
                        else if (_customOptions.SwitchableMaps == true)
                        {
                            Logger.Info("Switchable maps (and ethanol) are enabled");
                            _switchableMapsEnableByte = 1;
                            _ethSwitchableEnableByte = 1;
                            Logger.Info("overwritting default state with value in custom options (sliders/toggles)");
                        }
                        else
                        {
                            Logger.Info("Switchable maps (and ethanol) are NOT enabled");
                            _switchableMapsEnableByte = 0;
                            _ethSwitchableEnableByte = 0;
                            Logger.Info("overwritting default state with value in custom options (sliders/toggles)");
                        }

                        if (CustomCodeVersions.IsAtLeastCustomCodev6x(moduleInfo.TargetCustomCodeVersion))
                        {
                            Logger.Info("applying at Custom Code v6.0+ uniform addresses...");
                            data.ApplyValues(new object[][] { new object[] { 7799110u, 7799110u, new byte[] { _switchableMapsEnableByte } }, new object[] { 7799111u, 7799111u, new byte[] { _ethSwitchableEnableByte } } });
                        }
                        else if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x50 && _fileModuleInfo.Pst.Raw[6] == 0x11 && _fileModuleInfo.Pst.Raw[7] == 0x03)
                        {
                            Logger.Info("applying for swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}...", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                            data.ApplyValues(new object[][] { new object[] { 7308334u, 7308334u, new byte[] { _switchableMapsEnableByte } }, new object[] { 7308335u, 7308335u, new byte[] { _ethSwitchableEnableByte } } });
                        }
                        else if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x50 && _fileModuleInfo.Pst.Raw[6] == 0x1D && _fileModuleInfo.Pst.Raw[7] == 0x02)
                        {
                            Logger.Info("applying for swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}...", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                            data.ApplyValues(new object[][] { new object[] { 7314174u, 7314174u, new byte[] { _switchableMapsEnableByte } }, new object[] { 7314175u, 7314175u, new byte[] { _ethSwitchableEnableByte } } });
                        }
                        else if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x5A && _fileModuleInfo.Pst.Raw[6] == 0x14 && _fileModuleInfo.Pst.Raw[7] == 0x03)
                        {
                            Logger.Info("applying for swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}...", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                            data.ApplyValues(new object[][] { new object[] { 7317118u, 7317118u, new byte[] { _switchableMapsEnableByte } }, new object[] { 7317119u, 7317119u, new byte[] { _ethSwitchableEnableByte } } });
                        }
                        else
                        {
                            Logger.Info("not applying (swfl not matching). Current swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}.", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                        }
                    }

                    if (_customOptions.TunerOverrideDst && moduleInfo.Stage == StageType.Custom)
                    {
                        Logger.Info("TunerOverrideDst uses code words from custom DST for antilag, app is not overriding values");
                    }
                    else
                    {
                        Logger.Info("applying code words to DST for Antilag...");
                        byte _antilagEnableByte = 0;

                        if (moduleInfo.Stage == StageType.Stock)
                        {
                            Logger.Info("Flashing stock, disabling Antilag");
                            _antilagEnableByte = 0;
                        }
                        else
                        {
                            Logger.Info("overwritting default state with value in custom options (sliders/toggles)");
                            if (_customOptions.Antilag && _customOptions.Dcat)
                            {
                                Logger.Info("Antilag is enabled");
                                _antilagEnableByte = 1;
                            }
                            else
                            {
                                Logger.Info("Antilag is NOT enabled");
                                _antilagEnableByte = 0;
                            }
                        }

                        if (CustomCodeVersions.IsAtLeastCustomCodev6x(moduleInfo.TargetCustomCodeVersion))
                        {
                            Logger.Info("applying at Custom Code v6.0+ uniform addresses...");
                            data.ApplyValues(new object[][] { new object[] { 7818872u, 7818872u, new byte[] { _antilagEnableByte } } });

                            if (_antilagEnableByte == 1)
                            {
                                string _featureName = "Antilag";

                                int _rpmSetpoint = _customOptions.AntilagRpmSetpoint * 100 * 2;
                                byte[] _rpmSetpointBytes = new byte[] { (byte)(_rpmSetpoint >> 8), (byte)_rpmSetpoint };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagRpmSetpoint", _rpmSetpointBytes, 16, true, false, _featureName);

                                int _rollingSpeedThreshold = _customOptions.AntilagRollingSpeedThreshold * 64;
                                byte[] _rollingSpeedThresholdBytes = new byte[] { (byte)(_rollingSpeedThreshold >> 8), (byte)_rollingSpeedThreshold };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagRollingSpeedThreshold", _rollingSpeedThresholdBytes, 16, false, false, _featureName);

                                int _rollRpmMin = _customOptions.AntilagRollRpmMin * 100 * 2;
                                byte[] _rollRpmMinBytes = new byte[] { (byte)(_rollRpmMin >> 8), (byte)_rollRpmMin };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagRollRpmMin", _rollRpmMinBytes, 16, false, false, _featureName);

                                int _rollRpmMax = _customOptions.AntilagRollRpmMax * 100 * 2;
                                byte[] _rollRpmMaxBytes = new byte[] { (byte)(_rollRpmMax >> 8), (byte)_rollRpmMax };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagRollRpmMax", _rollRpmMaxBytes, 16, false, false, _featureName);

                                int _targetBoostRoll = _customOptions.AntilagTargetBoostRoll * 50 * 8;
                                byte[] _targetBoostRollBytes = new byte[] { (byte)(_targetBoostRoll >> 8), (byte)_targetBoostRoll };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagTargetBoostRoll", _targetBoostRollBytes, 16, false, false, _featureName);

                                int _targetBoostStand = _customOptions.AntilagTargetBoostStand * 50 * 8;
                                byte[] _targetBoostStandBytes = new byte[] { (byte)(_targetBoostStand >> 8), (byte)_targetBoostStand };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagTargetBoostStand", _targetBoostStandBytes, 16, false, false, _featureName);

                                int _rpmDiffRoll = _customOptions.AntilagRpmDiffRoll * 2;
                                byte[] _rpmDiffRollBytes = new byte[] { (byte)(_rpmDiffRoll >> 8), (byte)_rpmDiffRoll };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagRpmDiffRoll", _rpmDiffRollBytes, 16, false, false, _featureName);

                                int _rpmDiffStand = _customOptions.AntilagRpmDiffStand * 2;
                                byte[] _rpmDiffStandBytes = new byte[] { (byte)(_rpmDiffStand >> 8), (byte)_rpmDiffStand };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagRpmDiffStand", _rpmDiffStandBytes, 16, false, false, _featureName);

                                int _overBoostThreshold = _customOptions.AntilagOverBoostThreshold * 8;
                                byte[] _overBoostThresholdBytes = new byte[] { (byte)(_overBoostThreshold >> 8), (byte)_overBoostThreshold };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagOverBoostThreshold", _overBoostThresholdBytes, 16, false, false, _featureName);

                                int _antilagPedal = Math.Min((int)((((double)_customOptions.AntilagPedal) / 100) * 256), byte.MaxValue);
                                byte[] _antilagPedalBytes = new byte[] { (byte)_antilagPedal };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagPedal", _antilagPedalBytes, 8, false, false, _featureName);

                                int _coolantTempMin = _customOptions.AntilagCoolantTempMin * 100;
                                byte[] _coolantTempMinBytes = new byte[] { (byte)(_coolantTempMin >> 8), (byte)_coolantTempMin };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagCoolantTempMin", _coolantTempMinBytes, 16, false, false, _featureName);

                                int _coolantTempMax = _customOptions.AntilagCoolantTempMax * 100;
                                byte[] _coolantTempMaxBytes = new byte[] { (byte)(_coolantTempMax >> 8), (byte)_coolantTempMax };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagCoolantTempMax", _coolantTempMaxBytes, 16, false, false, _featureName);

                                int _egtTempMax = _customOptions.AntilagEgtTempMax * 50 * 10;
                                byte[] _egtTempMaxBytes = new byte[] { (byte)(_egtTempMax >> 8), (byte)_egtTempMax };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagEgtTempMax", _egtTempMaxBytes, 16, false, false, _featureName);

                                int _iatTempMax = (int)((_customOptions.AntilagIatTempMax + 48) / 0.75);
                                byte[] _iatTempMaxBytes = new byte[] { (byte)(_iatTempMax) };
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagIatTempMax", _iatTempMaxBytes, 8, false, false, _featureName);

                                if (_customOptions.AntilagDevOptions && _customOptions.AntilagExpertOptions)
                                {
                                    Logger.Info("Antilag Dev mode enabled, setting flat maps");

                                    int safetyTorqueCap = _customOptions.AntilagFlatSafetyTorqueCap * 10;
                                    byte safetyTorqueCapHigh = (byte)(safetyTorqueCap >> 8);
                                    byte safetyTorqueCapLow = (byte)(safetyTorqueCap);
                                    byte[] AntilagFlatSafetyTorqueCapBytes = new byte[] {
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow,
                                        safetyTorqueCapHigh, safetyTorqueCapLow
                                    };
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagSafetyTorqueCap", AntilagFlatSafetyTorqueCapBytes, 16, true, false, _featureName);

                                    int ignStand = (int)(Math.Round(_customOptions.AntilagFlatIgnStand, 1) * 10.0);
                                    byte ignStandHigh = (byte)(ignStand >> 8);
                                    byte ignStandLow = (byte)(ignStand);
                                    byte[] AntilagFlatIgnStandBytes = new byte[] {
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow,
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow,
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow,
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow,
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow,
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow,
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow,
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow,
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow,
                                        ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow, ignStandHigh, ignStandLow
                                    };
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagIgnStand", AntilagFlatIgnStandBytes, 16, true, false, _featureName);

                                    int ignRoll = (int)(Math.Round(_customOptions.AntilagFlatIgnRoll, 1) * 10.0);
                                    byte ignRollHigh = (byte)(ignRoll >> 8);
                                    byte ignRollLow = (byte)(ignRoll);
                                    byte[] AntilagFlatIgnRollBytes = new byte[] {
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow,
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow,
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow,
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow,
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow,
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow,
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow,
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow,
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow,
                                        ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow, ignRollHigh, ignRollLow
                                    };
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagIgnRoll", AntilagFlatIgnRollBytes, 16, true, false, _featureName);

                                    int lambdaStand = ((int)((Math.Round(_customOptions.AntilagFlatLambdaStand, 1) * 4096.0)));
                                    byte lambdaStandHigh = (byte)(lambdaStand >> 8);
                                    byte lambdaStandLow = (byte)(lambdaStand);

                                    byte[] AntilagFlatLambdaStandBytes = new byte[] {
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow,
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow,
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow,
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow,
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow,
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow,
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow,
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow,
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow,
                                        lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow, lambdaStandHigh, lambdaStandLow
                                    };
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagLambdaStand", AntilagFlatLambdaStandBytes, 16, true, false, _featureName);

                                    int lambdaRoll = ((int)((Math.Round(_customOptions.AntilagFlatLambdaRoll, 1) * 4096.0)));
                                    byte lambdaRollHigh = (byte)(lambdaRoll >> 8);
                                    byte lambdaRollLow = (byte)(lambdaRoll);

                                    byte[] AntilagFlatLambdaRollBytes = new byte[] {
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow,
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow,
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow,
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow,
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow,
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow,
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow,
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow,
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow,
                                        lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow, lambdaRollHigh, lambdaRollLow
                                    };
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagLambdaRoll", AntilagFlatLambdaRollBytes, 16, true, false, _featureName);
                                }
                                else
                                {

                                    Logger.Info("Antilag Dev mode disbled, setting curve maps");

                                    Logger.Info("Setting AntilagSafetyTorqueCap");
                                    byte[] AntilagCurveSafetyTorqueCapBytes = GetCurveFromPercentageInterpolation_16bit(await GetValueAsync(_featureName, "CustomCodev69_AntilagSafetyTorqueCap", "AntilagCurveSafetyTorqueCap"), await GetValueAsync(_featureName, "CustomCodev69_AntilagSafetyTorqueCap", "AntilagCurveSafetyTorqueCap", 1), _customOptions.AntilagCurveSafetyTorqueCap, 0.1, 10, 1, 1, 2);
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagSafetyTorqueCap", AntilagCurveSafetyTorqueCapBytes, 16, true, false, _featureName);

                                    Logger.Info("Setting AntilagCurveIgnStand");
                                    byte[] AntilagCurveIgnStandBytes = GetCurveFromPercentageInterpolation_16bit(await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnStand", "AntilagCurveIgn"), await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnStand", "AntilagCurveIgn", 1), _customOptions.AntilagCurveIgnStand, 0.1, 10, 1, 10, 2);
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagIgnStand", AntilagCurveIgnStandBytes, 16, true, false, _featureName);

                                    Logger.Info("Setting AntilagCurveIgnRoll");
                                    byte[] AntilagCurveIgnRollBytes = GetCurveFromPercentageInterpolation_16bit(await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnRoll", "AntilagCurveIgn"), await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnRoll", "AntilagCurveIgn", 1), _customOptions.AntilagCurveIgnRoll, 0.1, 10, 1, 10, 2);
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagIgnRoll", AntilagCurveIgnRollBytes, 16, true, false, _featureName);

                                    Logger.Info("Setting AntilagCurveLambdaStand");
                                    byte[] AntilagCurveLambdaStand = GetCurveFromPercentageInterpolation_16bit(await GetValueAsync(_featureName, "CustomCodev69_AntilagLambdaStand", "AntilagCurveLambda"), await GetValueAsync(_featureName, "CustomCodev69_AntilagLambdaStand", "AntilagCurveLambda", 1), _customOptions.AntilagCurveLambdaStand, 0.000244140625, 4096, 3, 10, 2);
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagLambdaStand", AntilagCurveLambdaStand, 16, true, false, _featureName);

                                    Logger.Info("Setting AntilagCurveLambdaRoll");
                                    byte[] AntilagCurveLambdaRoll = GetCurveFromPercentageInterpolation_16bit(await GetValueAsync(_featureName, "CustomCodev69_AntilagLambdaRoll", "AntilagCurveLambda"), await GetValueAsync(_featureName, "CustomCodev69_AntilagLambdaRoll", "AntilagCurveLambda", 1), _customOptions.AntilagCurveLambdaRoll, 0.000244140625, 4096, 3, 10, 2);
                                    await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagLambdaRoll", AntilagCurveLambdaRoll, 16, true, false, _featureName);
                                }

                                byte[] _antilagIgnActualBoostRollAxis = await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnRoll_ActualBoostAxis", "AntilagIgn_ActualBoostAxis");
                                _antilagIgnActualBoostRollAxis = ApplyAxisScaling_16bit_10row(await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnRoll_ActualBoostAxis", "AntilagIgn_ActualBoostAxis"), 8, 0, _customOptions.AntilagTargetBoostRoll * 50);

                                byte[] _antilagIgnActualBoostStandAxis = await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnStand_ActualBoostAxis", "AntilagIgn_ActualBoostAxis");
                                _antilagIgnActualBoostStandAxis = ApplyAxisScaling_16bit_10row(await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnStand_ActualBoostAxis", "AntilagIgn_ActualBoostAxis"), 8, 0, _customOptions.AntilagTargetBoostStand * 50);

                                byte[] _antilagLambdaEgtAxis = await GetValueAsync(_featureName, "CustomCodev69_AntilagLambdaStand_EgtAxis", "AntilagLambda_EgtAxis");
                                _antilagLambdaEgtAxis = ApplyAxisScaling_16bit_10row(await GetValueAsync(_featureName, "CustomCodev69_AntilagLambdaStand_EgtAxis", "AntilagLambda_EgtAxis"), 10, 1, _customOptions.AntilagEgtTempMax * 50, 200);

                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagIgnStand_EngineSpeedAxis", await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnStand_EngineSpeedAxis", "AntilagIgn_EngineSpeedAxis"), 16, true, false, _featureName);
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagIgnStand_ActualBoostAxis", _antilagIgnActualBoostStandAxis, 16, true, false, _featureName);

                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagIgnRoll_EngineSpeedAxis", await GetValueAsync(_featureName, "CustomCodev69_AntilagIgnRoll_EngineSpeedAxis", "AntilagIgn_EngineSpeedAxis"), 16, true, false, _featureName);
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagIgnRoll_ActualBoostAxis", _antilagIgnActualBoostRollAxis, 16, true, false, _featureName);

                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagLambdaStand_EngineSpeedAxis", await GetValueAsync(_featureName, "CustomCodev69_AntilagLambdaStand_EngineSpeedAxis", "AntilagLambda_EngineSpeedAxis"), 16, true, false, _featureName);
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagLambdaStand_EgtAxis", _antilagLambdaEgtAxis, 16, true, false, _featureName);

                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagLambdaRoll_EngineSpeedAxis", await GetValueAsync(_featureName, "CustomCodev69_AntilagLambdaRoll_EngineSpeedAxis", "AntilagLambda_EngineSpeedAxis"), 16, true, false, _featureName);
                                await ApplyMapDataAsync(data, moduleInfo, _fileModuleInfo, "CustomCodev69_AntilagLambdaRoll_EgtAxis", _antilagLambdaEgtAxis, 16, true, false, _featureName);
                            }
                        }
                        else if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x50 && _fileModuleInfo.Pst.Raw[6] == 0x11 && _fileModuleInfo.Pst.Raw[7] == 0x03)
                        {
                            Logger.Info("applying for swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}...", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                            data.ApplyValues(new object[][] { new object[] { 7328096u, 7328096u, new byte[] { _antilagEnableByte } } });
                        }
                        else if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x50 && _fileModuleInfo.Pst.Raw[6] == 0x1D && _fileModuleInfo.Pst.Raw[7] == 0x02)
                        {
                            Logger.Info("applying for swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}...", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                            data.ApplyValues(new object[][] { new object[] { 7333936u, 7333936u, new byte[] { _antilagEnableByte } } });
                        }
                        else if (_fileModuleInfo.Pst.Id == 0x3076 && _fileModuleInfo.Pst.Raw[5] == 0x5A && _fileModuleInfo.Pst.Raw[6] == 0x14 && _fileModuleInfo.Pst.Raw[7] == 0x03)
                        {
                            Logger.Info("applying for swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}...", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                            data.ApplyValues(new object[][] { new object[] { 7336880u, 7336880u, new byte[] { _antilagEnableByte } } });
                        }
                        else
                        {
                            Logger.Info("not applying (swfl not matching). Current swfl 0x{PstFileId} major: {PstFile5}, minor: {PstFile6}, patch: {PstFile7}.", _fileModuleInfo.Pst.Id.ToString("X4"), _fileModuleInfo.Pst.Raw[5], _fileModuleInfo.Pst.Raw[6], _fileModuleInfo.Pst.Raw[7]);
                        }
                    }

                    Logger.Info("applying torque limit (Com_Rx_LimTorqCrshGrbProte) to custom location in DST...");

                    byte[] _gbxCrashCal = new byte[2];

                    if (_customOptions.TcuLimiterStatic)
                    {
                        Logger.Info("TcuLimiter removal is enabled");
                        _gbxCrashCal[0] = (byte)((_customOptions.TcuLimiterStaticTorque * 2 + 2047) >> 8);
                        _gbxCrashCal[1] = (byte)(_customOptions.TcuLimiterStaticTorque * 2 + 2047);

                    }
                    else
                    {
                        Logger.Info("TcuLimiter removal is NOT enabled, using OEM limits");
                        _gbxCrashCal[0] = (byte)((_customOptions.TcuLimiterTorqueStock * 2 + 2047) >> 8);
                        _gbxCrashCal[1] = (byte)(_customOptions.TcuLimiterTorqueStock * 2 + 2047);

                    }

                    if (moduleInfo.Stage == StageType.Stock)
                    {
                        Logger.Info("Flashing stock, using OEM limits");
                        _gbxCrashCal[0] = (byte)((_customOptions.TcuLimiterTorqueStock * 2 + 2047) >> 8);
                        _gbxCrashCal[1] = (byte)(_customOptions.TcuLimiterTorqueStock * 2 + 2047);

                    }

                    if (moduleInfo.EcuArchitecture == "PPC")
                    {
                        Logger.Info("PPC NOT SUPPORTED!!");
                    }
                    else if (moduleInfo.EcuArchitecture == "AURIX")
                    {
                        Logger.Info("applying for aurix at 0x807FF7D0");
                        data.ApplyValues(new object[][] { new object[] { 8386512u, 8386512u, _gbxCrashCal.ChangeMapEndianness(16, false) } }); // 807FF7D0, 2048 word (2 bytes)
                    }
                    else
                    {
                        Logger.Info("ECU not supported");
                    }

                    if (_customOptions.PrepareFileWithoutFlashing)
                    {
                        _boolUpdateCrcs = false;
                    }
                }
            }
            else
            {
                Logger.Info("custom options is null");
            }

            Logger.Info("ApplyCustomOptions: {result}", _boolUpdateCrcs);
        }

        private Task<bool> ApplyMapDataAsync(byte[] data, CustomCodeContext moduleInfo, ReferenceFileVersion fileInfo, string a2lCharacteristic,
            byte[] inputData, uint valueBitSize, bool signedData, bool optionalExclusion, string customOptionName)
        {
            return data.ApplyMapDataAsync(fileInfo, moduleInfo, a2lCharacteristic, inputData, valueBitSize, signedData, _addressResolver, optionalExclusion, customOptionName);
        }

        /// <summary>
        /// Value "valueName" (index 0) or "valueName[index]" of the option template.
        /// </summary>
        private Task<byte[]> GetValueAsync(string customOptionName, string a2lCharacteristic, string valueName, int index = 0)
        {
            return _valueResolver.GetAsync(customOptionName, a2lCharacteristic, index == 0 ? valueName : $"{valueName}[{index}]");
        }
    }
}
