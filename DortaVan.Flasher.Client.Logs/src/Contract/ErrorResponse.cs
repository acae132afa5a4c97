/*
 * Error body with a type name and a message text.
 */
namespace DortaVan.Flasher.Client.Logs.Contract
{
    public class ErrorResponse
    {
        public string Type { get; set; }
        public string ErrorMessage { get; set; }
    }
}
