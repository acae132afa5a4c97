/*
 * Reads the development-info text of selected software modules over an ECU connection and extracts
 * a custom code version, an A2L string and a region from it. Handle filters the requested
 * SweVersions, sends one RoutineControl request per module in turn, replaces non-printable bytes
 * and trims the text. It then parses the brake-system entry for version and A2L string and the
 * engine entry for region. Modules whose request fails are left out, and a missing entry gives
 * null text that the parsing helpers turn into their empty results.
 */
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Common.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetDifVarianteQueryHandler : IRequestHandler<GetDifVarianteQuery, GetDifVarianteResult>
    {
        private static NLog.ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public GetDifVarianteQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<GetDifVarianteResult> Handle(GetDifVarianteQuery request, CancellationToken cancellationToken)
        {
            var sweVersionsToQuery = GetSweVersions(request);

            var sweVersionsWithDifVariante = await GetSweVersionsWithDifVariante(request.EcuConnection, sweVersionsToQuery);

            // FirstOrDefault on a tuple list yields a tuple with null members when no module of
            // that class answered.
            var engineModuleInformation = sweVersionsWithDifVariante.FirstOrDefault(x => x.sweVersion.ProcessClass == ProcessClass.ENGINE);
            var brakeModuleInformation = sweVersionsWithDifVariante.FirstOrDefault(x => x.sweVersion.ProcessClass == ProcessClass.BRAKE_SYSTEM);

            string customCodeVersionInstalled = GetCustomCodeVersionInstalled(brakeModuleInformation.difVarianteString);
            string a2lString = GetA2lString(brakeModuleInformation.difVarianteString);
            string region = GetRegion(engineModuleInformation.difVarianteString);


            // Success is always true; ToDictionary throws if two answered modules share a
            // ProcessClass.
            return new GetDifVarianteResult(true, customCodeVersionInstalled, a2lString, region, sweVersionsWithDifVariante.ToDictionary(x => x.sweVersion.ProcessClass, x => (x.difVariante, x.difVarianteString)));
        }

        private string GetRegion(string difVarianteStr)
        {

            // Matches "-CHN" anywhere in the text, ignoring case; null or any other text gives
            // null.
            if (Regex.IsMatch(difVarianteStr ?? "", @"\-CHN", RegexOptions.IgnoreCase))
            {
                return "CHN";
            }

            return null;
        }

        private string GetA2lString(string difVarianteStr)
        {
            if (string.IsNullOrEmpty(difVarianteStr))
            {
                return "";
            }
            // First run of eight letters or digits followed by B, e.g. "8652731AB"; empty string
            // when none or when the input is empty.
            var regeXpattern = "([a-zA-Z0-9]){8}[B]" ;
            Regex rgx = new Regex(regeXpattern, RegexOptions.Compiled);
            MatchCollection matches = rgx.Matches(difVarianteStr);

            var a2lStr = matches.Count > 0 ? matches[0].Value : string.Empty;

            Logger.Info("A2Lstring: '{moduleInfo.A2Lstring}'", a2lStr);
            return a2lStr;
        }

        /// <summary>
        /// Takes the text between the first "CCv" (any case) and the next "_" and prefixes "v",
        /// e.g. "#X_CCv10-8-2838K_Y" gives "v10-8-2838K"; without "CCv" the result is "NotFound".
        /// </summary>
        private string GetCustomCodeVersionInstalled(string difVarianteStr)
        {
            if (string.IsNullOrEmpty(difVarianteStr))
            {
                return "NotFound";
            }


            string ccVersion = string.Empty;
            string customCodeVersionInstalled = $"NotFound";
            try
            {
                if (difVarianteStr.IndexOf("CCv", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    ccVersion = difVarianteStr.Substring(difVarianteStr.IndexOf("CCv", StringComparison.OrdinalIgnoreCase) + "CCv".Length);
                    // With no "_" after "CCv", IndexOf returns -1 and Substring throws, which the
                    // catch turns into "NotFound".
                    ccVersion = ccVersion.Substring(0, ccVersion.IndexOf("_", StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    customCodeVersionInstalled = $"NotFound";
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Exception while parsing custom code version from {difVarianteStr}", difVarianteStr);
                ccVersion = string.Empty;
            }
            finally
            {
                // Runs on both the normal and the exception path; an empty version, as from
                // "CCv_", keeps "NotFound".
                if (!string.IsNullOrEmpty(ccVersion))
                {
                    customCodeVersionInstalled = "v" + ccVersion;
                }
            }

            Logger.Info("CustomCodeVersionInstalled: '{moduleInfo.customCodeVersionInstalled}'", customCodeVersionInstalled);
            return customCodeVersionInstalled;
        }

        private async Task<List<(SweVersion sweVersion, byte[] difVariante, string difVarianteString)>> GetSweVersionsWithDifVariante(IEcuConnection ecuConnection, List<SweVersion> sweVersions)
        {
            List<(SweVersion sweVersion, byte[] difVariante, string difVarianteString)> result = new List<(SweVersion sweVersion, byte[] difVariante, string difVarianteString)>();



            foreach (SweVersion sweVersion in sweVersions)
            {
                byte[] moduleSweVersion = sweVersion.GetXweBytes();

                // Modules are queried in list order, each awaited before the next, with the
                // module's Xwe bytes as the routine argument.
                var request = _ecuRequestBuilder.Create(ecuConnection.Context).RoutineControl(UDS_RoutineAction.startRoutine, UDS_RoutineIdentifier.ReadDevelopmentInfo, moduleSweVersion).Build();
                var response = await ecuConnection.Send(request);

                if (!response.Success)
                {
                    Logger.Error("Error: Could not read Dif Variante from module: {SweVersion}", sweVersion);
                    continue;
                }

                byte[] fixedData = FixDifVariante(response.Data);

                string difVarianteString = GetDifVarianteString(fixedData);

                result.Add((sweVersion, fixedData, difVarianteString));
            }

            return result;
        }

        private string GetDifVarianteString(byte[] difVariante)
        {
            // Drops everything before the first "#" unless it is at position 0, then collapses
            // runs of three or more underscores or spaces to one, e.g. "ab#X____Y   Z" becomes
            // "#X_Y Z"; runs of two are kept.
            string difVarianteString = Encoding.ASCII.GetString(difVariante);
            int i = difVarianteString.IndexOf("#");
            if (i > 0)
            {
                difVarianteString = difVarianteString.Substring(i, difVarianteString.Length - i);
            }


            difVarianteString = Regex.Replace(difVarianteString, @"(_){3,}", "$1", RegexOptions.Compiled);
            difVarianteString = Regex.Replace(difVarianteString, @"( ){3,}", "$1", RegexOptions.Compiled);

            return difVarianteString;
        }

        private byte[] FixDifVariante(byte[] data)
        {
            // Works on a copy, so response.Data is left unchanged; each byte below 32 or above 127
            // becomes 95, the underscore, so the later collapsing treats such runs like
            // underscores.
            byte[] result = data.ToArray();
            for (var i = 0; i < result.Length; i++)
            {
                if (result[i] < 32 || result[i] > 127)
                {
                    result[i] = 95;
                }
            }

            return result;
        }

        private static List<SweVersion> GetSweVersions(GetDifVarianteQuery request)
        {
            // Keeps the request order and drops null and empty versions and every process class
            // other than the five listed.
            return request.SweVersions
                .Where(x => x != null)
                .Where(x => !x.IsEmpty)
                .Where(x =>
                    x.ProcessClass == ProcessClass.ECU_CONTROL
                    || x.ProcessClass == ProcessClass.ECU_DIAG
                    || x.ProcessClass == ProcessClass.IP_APP
                    || x.ProcessClass == ProcessClass.BRAKE_SYSTEM
                    || x.ProcessClass == ProcessClass.ENGINE)
                .ToList();
        }
    }
}
