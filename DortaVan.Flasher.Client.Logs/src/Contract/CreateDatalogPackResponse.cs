/*
 * Result of creating a pack: the new datalog's id and the ids of its files.
 */
namespace DortaVan.Flasher.Client.Logs.Contract
{
    public class CreateDatalogPackResponse
    {
        public string DatalogId { get; set; }
        public string[] DatalogFileIds { get; set; }
    }
}
