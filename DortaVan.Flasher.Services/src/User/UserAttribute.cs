/*
 * Key/value user attribute whose Value holds JSON. GetTypedValue falls back to a new T when Value
 * is null, empty or "null". SetTypedValue clears Synced only when the serialized value differs
 * from the stored one.
 */
using Newtonsoft.Json;

namespace DortaVan.Flasher.Services.User
{
    public class UserAttribute
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public bool Synced { get; set; }

        public T GetTypedValue<T>() where T: class, new()
        {
            return JsonConvert.DeserializeObject<T>(Value ?? string.Empty) ?? new T();
        }

        public void SetTypedValue<T>(T value)
        {
            var newValue = JsonConvert.SerializeObject(value);
            Synced &= newValue == Value;
            Value = newValue;
        }
    }
}
