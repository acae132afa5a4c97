/*
 * Holds two template file settings: a read-only cap on initially visible display records, fixed at
 * construction and 1000 by default, and a settable definition code prefix.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates.Files;

public class TemplateFileOptions
{
    public TemplateFileOptions(int maximumDisplayInitiallyVisibleRecords = 1000)
    {
        MaximumDisplayInitiallyVisibleRecords = maximumDisplayInitiallyVisibleRecords;
    }

    public int MaximumDisplayInitiallyVisibleRecords { get; }
    public string DefinitionCodePrefix { get; set; } = string.Empty;
    /// <summary>
    /// Default is one shared instance, so setting its prefix changes it for every user of Default.
    /// </summary>
    public static readonly TemplateFileOptions Default = new(1000);
}
