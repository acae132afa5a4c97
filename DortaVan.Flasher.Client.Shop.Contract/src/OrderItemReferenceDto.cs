namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class OrderItemReferenceDto
    {
        public string OrderItemId { get; set; }

        public int Quantity { get; set; }

        public OrderItemUserOwnerDto UserOwner { get; set; }
    }
}
