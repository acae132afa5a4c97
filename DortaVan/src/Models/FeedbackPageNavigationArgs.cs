/*
 * Settable arguments for the feedback page: a system subject, a free subject and message, and
 * extra key-value properties.
 */
using System.Collections.Generic;

namespace DortaVan.Models
{
    public class FeedbackPageNavigationArgs
    {
        public SystemFeedbackSubject SystemSubject { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public Dictionary<string, string> AdditionalProperties { get; set; }
    }
}
