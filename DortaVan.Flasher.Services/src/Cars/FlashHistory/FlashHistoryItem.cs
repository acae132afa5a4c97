/*
 * Holds the record of one flash attempt and converts it to and from the backend transfer object,
 * copying each field across in both directions.
 */
using System;
using System.Collections.Generic;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.Cars.FlashHistory
{
    public class FlashHistoryItem
    {
        /// <summary>
        /// Empty or null while the item waits to be uploaded; the collection fills it with a new
        /// GUID string just before upload.
        /// </summary>
        public string Id { get; set; }
        public StageType? StageType { get; set; }
        public string VersionName { get; set; }
        public string VersionNumber { get; set; }
        public int? MapId { get; set; }
        /// <summary>
        /// ToDto converts this with ToUniversalTime, so a value whose Kind is Local or Unspecified
        /// is shifted from local time, while a Utc value is sent unchanged.
        /// </summary>
        public DateTime StartedAtUtc { get; set; }
        public DateTime FinishedAtUtc { get; set; }
        public bool Success { get; set; }
        public string Details { get; set; }
        public int? ChangesetId { get; set; }
        public bool MasterEcu { get; set; }

        public string CustomCodeVersion { get; set; }

        public string AppInfo { get; set; }

        public string CustomOptions { get; set; }

        /// <summary>
        /// Assigned by reference in both conversions, so the item and its transfer object share the
        /// same list.
        /// </summary>
        public List<int> ChangesetPatchIds { get; set; }

        /// <summary>Sent to the backend: an item gets its Id when it is synced.</summary>
        public bool Synced => !string.IsNullOrEmpty(Id);

        public FlashHistoryItemDto ToDto()
        {
            // StageType is sent in its string form, or as null when it is unset.
            return new FlashHistoryItemDto
            {
                Id = Id,
                StageType = StageType?.ToString(),
                MapId = MapId,
                StartedAtUtc = StartedAtUtc.ToUniversalTime(),
                FinishedAtUtc = FinishedAtUtc.ToUniversalTime(),
                Success = Success,
                Details = Details,
                ChangesetId = ChangesetId,
                VersionName = VersionName,
                VersionNumber = VersionNumber,
                MasterEcu = MasterEcu,
                CustomCodeVersion = CustomCodeVersion,
                AppInfo = AppInfo,
                CustomOptions = CustomOptions,
                ChangesetPatchIds = ChangesetPatchIds
            };
        }

        public static FlashHistoryItem FromDto(FlashHistoryItemDto dto)
        {
            // A null transfer object yields null rather than an empty item.
            if (dto == null)
                return null;

            return new FlashHistoryItem
            {
                MasterEcu = dto.MasterEcu,
                ChangesetId = dto.ChangesetId,
                Details = dto.Details,
                FinishedAtUtc = dto.FinishedAtUtc,
                Id = dto.Id,
                MapId = dto.MapId,
                StageType = dto.StageType.ToStageType(),
                StartedAtUtc = dto.StartedAtUtc,
                Success = dto.Success,
                VersionName = dto.VersionName,
                VersionNumber = dto.VersionNumber,
                CustomCodeVersion = dto.CustomCodeVersion,
                AppInfo = dto.AppInfo,
                CustomOptions = dto.CustomOptions,
                ChangesetPatchIds = dto.ChangesetPatchIds
            };
        }
    }
}
