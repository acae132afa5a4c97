/*
 * Exception type carrying a message string and an optional inner exception.
 */
using System;

namespace DortaVan.Flasher.Services.Models
{
    public class DortaVanException : Exception
    {
        public DortaVanException(string resourceString, Exception inner = null)
            : base(resourceString, inner)
        {

        }
    }
}
