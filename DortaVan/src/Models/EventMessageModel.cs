/*
 * Wraps one text message as an immutable event payload.
 */
namespace DortaVan.Models
{
    public class EventMessageModel
    {
        public string Text { get; }

        public EventMessageModel(string text)
        {
            Text = text;
        }
    }
}
