/*
 * Carries a result code plus counts of errors found and corrected, and ToString prints all three.
 */
namespace DortaVan.Flasher.Commands
{
    public struct DME8XYSum
    {
        public int ResultCode;
        public int ErrorsFound;
        public int ErrorsCorrected;

        public override string ToString()
        {
            return $"DME8XYSum(ResultCode={this.ResultCode},ErrorsFound={this.ErrorsFound},ErrorsCorrected={this.ErrorsCorrected})";
        }
    }
}
