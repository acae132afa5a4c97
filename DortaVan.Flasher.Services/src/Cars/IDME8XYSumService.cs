/*
 * Computes a DME8XYSum result from a byte buffer, a size and a read-only flag.
 */
using DortaVan.Flasher.Commands;
using System.Runtime.InteropServices;

namespace DortaVan.Flasher.Services.Cars
{
    public interface IDME8XYSumService
    {
        DME8XYSum Execute([In] byte[] input, int size, bool readOnly);
    }
}
