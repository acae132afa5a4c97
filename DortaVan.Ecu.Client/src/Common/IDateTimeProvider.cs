using System;

namespace DortaVan.Ecu.Common
{
    /// <summary>
    /// Source of the current time, so timers can be driven from outside.
    /// </summary>
    public interface IDateTimeProvider
    {
        DateTime GetUtcNow();
    }
}
