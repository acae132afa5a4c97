/*
 * Request body for creating a datalog pack: the user's email, a title, the VIN and the files to
 * upload.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Logs.Contract
{
    public class CreateDatalogPackRequest
    {
        public string UserEmail { get; set; }
        public string Title { get; set; }
        public string VIN { get; set; }
        public List<DatalogPackFileDto> Files { get; set; }
    }
}
