/*
 * Immutable holder for one custom code release's data, as consumed by ChangesetCustomCode. The
 * changeset bytes are not stored; they are fetched through ContentFunc on demand. The VIN address
 * list and the Labas offset map are kept as the given mutable collections.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Storage.Changesets
{
    public class CustomCodeChangesetContent
    {
        public CustomCodeId Key { get; }
        /// <summary>
        /// Invoked once per ApplyAsync, and only when PST changes are switched on.
        /// </summary>
        public Func<Task<byte[]>> ContentFunc { get; }
        public bool Deprecated { get; }
        public List<uint> VinAddresses { get; }
        public Dictionary<uint, uint> LabasOffset { get; }
        public string ReleaseNotes { get; }
        public string ReleasedAtUtc { get; }
        public int CustomCodeServerId { get; }

        public CustomCodeChangesetContent(CustomCodeId key, 
            Func<Task<byte[]>> contentFunc, 
            bool deprecated,
            List<uint> vinAddresses,
            string releaseNotes,
            Dictionary<uint, uint> labasOffset, 
            string releasedAtUtc, 
            int serverMapId)
        {
            Key = key;
            ContentFunc = contentFunc;
            Deprecated = deprecated;
            VinAddresses = vinAddresses;
            ReleaseNotes = releaseNotes;
            LabasOffset = labasOffset;
            ReleasedAtUtc = releasedAtUtc;
            CustomCodeServerId = serverMapId;
        }
    }
}
