/*
 * Mutable outcome of building a custom code map: a success flag, the produced bytes, issue texts,
 * and an optional server id.
 */
using System.Collections.Generic;

namespace DortaVan.CustomCode.Models
{
    public class CustomCodeMapBuilderResult
    {
        public bool Success { get; set; }
        public byte[] Content { get; set; }
        public List<string> Issues { get; set; }
        public int? CustomCodeServerId { get; set; }
    }
}
