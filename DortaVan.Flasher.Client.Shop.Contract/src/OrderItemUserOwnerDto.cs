namespace DortaVan.Flasher.Client.Shop.Contract
{
    /// <summary>
    /// The customer who bought the order item.
    /// </summary>
    public class OrderItemUserOwnerDto
    {
        public string CustomerId { get; set; }

        public string Email { get; set; }
    }
}
