/*
 * Maps the Company entity onto the "Company" table for Entity Framework, with a database-generated
 * identity key. Name is required, length-capped and checked for concurrency. Telephone, fax and
 * website are optional but capped, and IsVelbevo is required. The caps are public constants.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace QuaraRen.Data.Domain.Mapping
{
    public class CompanyMapping : EntityTypeConfiguration<Company>
    {
        public const int NameMaxLength = 200;
        public const int PhoneMaxLength = 20;
        public const int WebsiteMaxLength = 200;

        public CompanyMapping()
        {
            // Primary Key
            this.HasKey(t => t.CompanyID);

            // Properties
            this.Property(t => t.CompanyID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);            

            // As a concurrency token, Name's original value joins the WHERE clause of updates and
            // deletes, so a row renamed meanwhile matches nothing and the save throws.
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(NameMaxLength).IsConcurrencyToken();

            this.Property(t => t.IsCustomer); 

            // Telephone and Fax share PhoneMaxLength, so changing it resizes both columns.
            this.Property(t => t.Telephone)
                .HasMaxLength(PhoneMaxLength);

            this.Property(t => t.Fax)
                .HasMaxLength(PhoneMaxLength);


            this.Property(t => t.Website)
                .HasMaxLength(WebsiteMaxLength);


            // IsVelbevo must have a value, unlike the optional phone, fax and website.
            this.Property(t => t.IsVelbevo)
                .IsRequired();
            
              // Table & Column Mappings
            this.ToTable("Company");
        }
    }
}
