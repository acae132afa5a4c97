/*
 * Per-user review prompt state, stored as a user attribute.
 */
using System;

namespace DortaVan.Flasher.Services.Rating
{
    public class RateAppUserConfig
    {
        public bool UserReviewedApp { get; set; }

        public DateTime? RatePromptLock { get; set; }
    }
}
