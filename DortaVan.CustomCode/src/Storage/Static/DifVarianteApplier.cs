using System;
using System.Linq;
using System.Text;
using DortaVan.CustomCode.Models;
using NLog;

namespace DortaVan.CustomCode.Storage.Static
{
    /// <summary>
    /// Appends a tag, after a space, to the DifVariante text of the PST or DST SWE info field (the
    /// field ReferenceFileVersionExtractor reads: size byte, count of 8-byte blocks, text). The
    /// field keeps its size, so the tag must fit in the padding behind the text.
    /// </summary>
    public class DifVarianteApplier : IDifVarianteApplier
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public void Apply(byte[] data, string ecuArchitecture, EcuSection section, string tag)
        {
            var fieldAddress = (ecuArchitecture, section) switch
            {
                ("PPC", EcuSection.PST) => 0x67FE0C,
                ("PPC", EcuSection.DST) => 0x77FE0C,
                ("AURIX", EcuSection.PST) => 0x6FFE0C,
                ("AURIX", EcuSection.DST) => 0x7FFE0C,
                _ => throw new InvalidOperationException($"No DifVariante field for [{ecuArchitecture}] [{section}]")
            };

            var textStart = fieldAddress + data[fieldAddress + 1] * 8 + 2;
            var textLength = Math.Min(0xFF, data[fieldAddress] - (textStart - fieldAddress));
            var text = Encoding.ASCII.GetString(data, textStart, textLength);
            var usedLength = text.TrimEnd(' ', '\0', '\xFF').Length;

            if (text.Substring(0, usedLength).Split(' ').Contains(tag))
            {
                Logger.Info("DifVariante of [{Section}] already has tag [{Tag}]", section, tag);
                return;
            }

            var bytes = Encoding.ASCII.GetBytes(" " + tag);

            if (usedLength + bytes.Length > textLength)
            {
                throw new CustomCodeException("DifVarianteTagDoesNotFit", $"{section}: {tag}");
            }

            Array.Copy(bytes, 0, data, textStart + usedLength, bytes.Length);
            Logger.Info("Tag [{Tag}] added to DifVariante of [{Section}] at [0x{Address:X6}]", tag, section, textStart + usedLength);
        }
    }
}
