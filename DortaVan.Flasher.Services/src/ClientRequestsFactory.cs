/*
 * Maps app-side models into the request and DTO objects sent to the backend: cars with their ECUs,
 * in-app purchases, credentials and user contexts, flash history items and coding backups. Each
 * public Create method builds one request. Two private helpers are shared. GetEcuInfoDto converts
 * each ECU and calls ConvertEcuSweBackupInfoClassItems for its backup list. CreateRequestContext
 * copies a user context's credentials and customer id for the context-based requests. Values are
 * copied field by field, so a field renamed on either side must be remapped here.
 */
using DortaVan.Files;
using System.Collections.Generic;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services.User;
using Newtonsoft.Json;
using System.Linq;
using DortaVan.Flasher.Client.Shop.Contract;
using UNI_Flash;


namespace DortaVan.Flasher.Services
{
    public class ClientRequestsFactory : IClientRequestsFactory
    {
        /// <summary>
        /// Combines the car's identity fields with master and slave ECU details. Either ECU entry
        /// is null when the car has no such ECU object; for example, a car with only EcuMaster set
        /// sends EcuInfoSlave as null.
        /// </summary>
        public CarInfoRequest CreateCarInfoRequest(DortaVan.Flasher.Services.Models.Car target, string customerId, string customerEmail)
        {
            var ecuInfoMaster = GetEcuInfoDto(target, target.EcuMaster);
            var ecuInfoSlave = GetEcuInfoDto(target, target.EcuSlave);

            var request = new CarInfoRequest
            {
                Fingerprint = target.Fingerprint,
                Vin = target.VIN,
                EcuArchitecture = target.EcuArchitecture,
                EngineCode = target.EngineCode,
                EcuInfoMaster = ecuInfoMaster,
                EcuInfoSlave = ecuInfoSlave,
                CustomerId = customerId,
                CustomerEmail = customerEmail
            };

            return request;
        }

        /// <summary>
        /// The purchase fields go to the redeem DTO under different names: PurchaseToken becomes
        /// OrderItemId, UserContext becomes Context and OrderUserOwner becomes Owner.
        /// </summary>
        public RedeemPurchaseDto CreateRedeemPurchaseRequest(string fingerprint, InAppPurchase purchase)
        {
            return new RedeemPurchaseDto
            {
                 Fingerprint = fingerprint,
                 OrderItemId = purchase.PurchaseToken,
                 ProductId = purchase.ProductId,
                 Context = purchase.UserContext,
                 Owner = purchase.OrderUserOwner
            };
        }

        /// <summary>
        /// All four credential fields are copied as given, null or not, into a new UserCredentials
        /// inside the check request.
        /// </summary>
        public CustomerCheckRequest CreateCustomerCheckRequest(UserCredentialsDto userCredentials)
        {
            return new CustomerCheckRequest
            {
                Credentials = new UserCredentials()
                {
                    Email = userCredentials.Email,
                    Password = userCredentials.Password,
                    ExternalAuthId = userCredentials.ExternalAuthId,
                    ExternalAuthType = userCredentials.ExternalAuthType
                }
            };
        }

        public SmsAuthorizationRequest CreateSmsAuthorizationRequest(string phoneNumber, string verificationCode)
        {
            return new SmsAuthorizationRequest
            {
                PhoneNumber = phoneNumber,
                VerificationCode = verificationCode
            };
        }

        /// <summary>
        /// The items are projected with ToDto and turned into a list here, so the sequence is
        /// enumerated once, at call time. A null items argument throws from Select.
        /// </summary>
        public AppendFlashHistoryRequest CreateAppendFlashHistoryRequest(string fingerprint, IEnumerable<FlashHistoryItem> items)
        {
            return new AppendFlashHistoryRequest
            {
                Fingerprint = fingerprint,
                History = items.Select(s => s.ToDto()).ToList()
            };
        }

        /// <summary>
        /// The master backup always comes from the second argument. The slave backup stays null
        /// when it is omitted.
        /// </summary>
        public SaveCodingBackupRequest CreateSaveCodingBackupRequest(string fingerprint, byte[] codingBackupMaster, byte[] codingBackupSlave = null)
        {
            return new SaveCodingBackupRequest
            {
                CodingBackup = codingBackupMaster,
                CodingBackupSlave = codingBackupSlave,
                Fingerprint = fingerprint
            };
        }

        public RestoreCarPurchaseLocksDto CreateRestoreCarPurchaseLocksReqyesr(string fingerprint)
        {
            return new RestoreCarPurchaseLocksDto
            {
                Fingerprint = fingerprint
            };
        }

        /// <summary>
        /// The consumers list is attached as is, not copied, so later changes the caller makes to
        /// it also appear in the request.
        /// </summary>
        public GetOrderItemsToRedeemRequestV2 CreateGetOrderItemsToRedeemRequest(UserContextDto context, List<UserConsumerDto> consumers)
        {
            var request = new GetOrderItemsToRedeemRequestV2
            {
                Context = CreateRequestContext(context),
                UserConsumers = consumers
            };

            return request;
        }

        public GetSpecificFlashHistoryRequest CreateGetSpecificFlashHistoryRequest(List<string> ids)
        {
            return new GetSpecificFlashHistoryRequest()
            {
                Ids = ids
            };
        }
        
        /// <summary>
        /// A null attributes list becomes an empty list rather than null; for example, attributes =
        /// null gives Attributes.Count == 0. Each entry is copied into a new CustomerAttribute with
        /// its key and value.
        /// </summary>
        public RegisterCustomerAttributesRequest CreateRegisterCustomerAttributesRequest(UserContextDto context, List<UserAttribute> attributes)
        {
            var request = new RegisterCustomerAttributesRequest
            {
                Context = CreateRequestContext(context),
                Attributes = attributes?.Select(x => new CustomerAttribute
                {
                    Key = x.Key,
                    Value = x.Value
                }).ToList()  ?? new()
            };

            return request;
        }

        /// <summary>
        /// Each credential field is read through ?., so a context with null Credentials still
        /// yields a non-null UserCredentials with four null fields. A null context itself throws.
        /// </summary>
        private static RequestContextDto CreateRequestContext(UserContextDto context)
        {
            return new RequestContextDto()
            {
                Credentials = new UserCredentials()
                {
                    Email = context.Credentials?.Email,
                    ExternalAuthId = context.Credentials?.ExternalAuthId,
                    ExternalAuthType = context.Credentials?.ExternalAuthType,
                    Password = context.Credentials?.Password
                },
                CustomerId = context.CustomerId
            };
        }

        private static EcuInfoDto GetEcuInfoDto(Models.Car target, Cars.Ecu ecu)
        {
            // A missing ECU maps to null, which the car info request passes on as a null master or
            // slave entry.
            if (ecu == null)
            {
                return null;
            }
            // CustomCodeApplied takes the installed custom code version unless it is the literal
            // "NotFound", in which case it falls back to the ECU's CustomCodeApplied value.
            // DifVarianteData stays null when the ECU has no variant list.
            return new EcuInfoDto
            {
                Active = ecu.IsActive,
                FemtoUnlock = ecu.FemtoUnlock,
                ThirdPartyUnlock = ecu.ThirdPartyUnlock,
                ThirdPartyUnlockName = ecu.ThirdPartyUnlockName,
                HasNewBtldSecurity = ecu.HasNewBtldSecurity,
                SweList = ecu.SweList,
                SweBackupList = ConvertEcuSweBackupInfoClassItems(target.Supported, ecu.SweBackupList),
                ManufacturingDate = ecu.ManufacturingDate,
                DifVarianteData = ecu.DifVarianteList?.Select(x => new DifVarianteDto { SweArt = x.SweArt, Data = x.Data }).ToList(),
                CustomCodeApplied = ecu.CustomCodeVersionInstalled != "NotFound" ? ecu.CustomCodeVersionInstalled : ecu.CustomCodeApplied,
                ILevel = ecu.ILevel,
                A2Lstring = ecu.A2Lstring,
                BootctrlVersion = ecu.BootctrlVersion,
            };
        }

        /// <summary>
        /// Returns null when the car's Supported flag is true, so the backend gets no backup list.
        /// When the flag is false or null, the result is always a non-null list.
        /// </summary>
        private static List<EcuSweBackupInfoDto> ConvertEcuSweBackupInfoClassItems(
            bool? supported,
            List<EcuSvkHistoryItem> uni_items)
        {
            if (supported == true)
            {
                return null;
            }

            // For example, uni_items = null gives an empty list, and an item whose SweList is null
            // is sent with an empty SweList.
            return uni_items?
                .Select(x => new EcuSweBackupInfoDto
                {
                    CommandId = x.CommandId,
                    SweList = x.SweList ?? new List<string>()
                })
                .ToList() ?? new List<EcuSweBackupInfoDto>();
            // To avoid checks on backend side and resolve null vs empty issues
        }
    }
}
