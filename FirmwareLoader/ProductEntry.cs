namespace FirmwareLoader
{
    /// <summary>
    /// Menu item tag that carries the three keys used for every product lookup.
    /// </summary>
    public class ProductEntry
    {
        // Holds the equipment name
        public string Product { get; set; }
        // Holds the typename
        public string ProductType { get; set; }
        // Holds the product component name
        public string Component { get; set; }

        /// <summary>
        /// The type is stored even when the product has only one type, so lookups always get a type
        /// name.
        /// </summary>
        public ProductEntry(string product, string productType, string component)
        {
            Product = product;
            ProductType = productType;
            Component = component;
        }
    }
}
