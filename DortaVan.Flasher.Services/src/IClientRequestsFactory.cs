/*
 * Builds the request objects for backend and shop calls from app data: cars, purchases, flash
 * history items, credentials, phone verification and user context. Each method takes domain values
 * and returns one contract object for the client layers.
 */
using System.Collections.Generic;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services.User;

namespace DortaVan.Flasher.Services
{
    public interface IClientRequestsFactory
    {
        CarInfoRequest CreateCarInfoRequest(Car target, string customerId, string customerEmail);
        RedeemPurchaseDto CreateRedeemPurchaseRequest(string fingerprint, InAppPurchase purchase);
        CustomerCheckRequest CreateCustomerCheckRequest(UserCredentialsDto userCredentials);
        SmsAuthorizationRequest CreateSmsAuthorizationRequest(string phoneNumber, string verificationCode);
        AppendFlashHistoryRequest CreateAppendFlashHistoryRequest(string fingerprint, IEnumerable<FlashHistoryItem> items);
        /// <summary>
        /// Master and slave coding backups travel together in one request for a single fingerprint.
        /// </summary>
        SaveCodingBackupRequest CreateSaveCodingBackupRequest(string fingerprint, byte[] codingBackupMaster, byte[] codingBackupSlave);
        RestoreCarPurchaseLocksDto CreateRestoreCarPurchaseLocksReqyesr(string fingerprint);
        GetOrderItemsToRedeemRequestV2 CreateGetOrderItemsToRedeemRequest(UserContextDto context,
            List<UserConsumerDto> consumers);
        GetSpecificFlashHistoryRequest CreateGetSpecificFlashHistoryRequest(List<string> ids);
        RegisterCustomerAttributesRequest CreateRegisterCustomerAttributesRequest(UserContextDto context, List<UserAttribute> attributes);
    }
}
