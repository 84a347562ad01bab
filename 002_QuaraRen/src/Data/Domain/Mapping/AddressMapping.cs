/*
 * Configures the Address complex type for Entity Framework, limiting each text part of an address
 * to the same maximum length.
 */
namespace QuaraRen.Data.Domain.Mapping
{
    //====================
    public class AddressMapping : System.Data.Entity.ModelConfiguration.ComplexTypeConfiguration<QuaraRen.Data.Domain.ComplexTypes.Address>
    {
        /// <summary>
        /// This one limit applies to all six properties, so changing it changes every address
        /// column's length together.
        /// </summary>
        public const int ValueMaxLength = 200;

        public AddressMapping()
        {
            // Properties
            Property(t => t.Street).HasMaxLength(ValueMaxLength);
            Property(t => t.Street2).HasMaxLength(ValueMaxLength);
            Property(t => t.City).HasMaxLength(ValueMaxLength);
            Property(t => t.State).HasMaxLength(ValueMaxLength);
            Property(t => t.Country).HasMaxLength(ValueMaxLength);
            Property(t => t.PostalCode).HasMaxLength(ValueMaxLength);
        }
    }
}
