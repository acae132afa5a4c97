/*
 * Pairs a template file's stream with its TemplateFileOptions, so both travel as one value.
 */
using System.IO;

namespace DortaVan.Ecu.Logger.Configuration.Templates.Files
{
    public class TemplateFileStream
    {
        public Stream Stream { get; }
        public TemplateFileOptions Options { get; }

        public TemplateFileStream(Stream stream, TemplateFileOptions options)
        {
            Stream = stream;
            Options = options;
        }
    }
}
