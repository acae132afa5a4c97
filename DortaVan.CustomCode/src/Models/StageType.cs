namespace DortaVan.CustomCode.Models
{
    /// <summary>
    /// Copy of DortaVan.Flasher.Services.Models.StageType, which this part cannot reference.
    /// </summary>
    public enum StageType
    {
        None = 0,
        Stock = 1,
        Activated = 2,
        Custom = 3,
        Stage1 = 4,
        Stage2 = 5,
        Stage3 = 6,
        CustomStock = 7,
        Stage2_5 = 8
    }
}
