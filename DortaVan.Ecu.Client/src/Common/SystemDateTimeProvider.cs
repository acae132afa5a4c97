using System;

namespace DortaVan.Ecu.Common
{
    public class SystemDateTimeProvider : IDateTimeProvider
    {
        public DateTime GetUtcNow()
        {
            return DateTime.UtcNow;
        }
    }
}
