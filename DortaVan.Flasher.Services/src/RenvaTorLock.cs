/*
 * Shares one semaphore with a single slot, so only one caller can hold it at a time.
 */
using System.Threading;

namespace DortaVan.Flasher.Services
{            
    public static class RenvaTorLock
    {
        public static readonly SemaphoreSlim Sem = new SemaphoreSlim(1);
    }
}
