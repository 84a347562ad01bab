/*
 * Configures how Entity Framework stores Person entities: a database-generated key, 50-character
 * text columns and an optional Company link with no collection on the Company side.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaraRen.Data.Domain.Mapping
{
    public class PersonMapping : EntityTypeConfiguration<Person>
    {
        public PersonMapping()
        {
            // Primary Key
            HasKey(p => p.PersonID);
            // Identity means the database assigns PersonID on insert, so a new Person needs no key
            // set.
            Property(p => p.PersonID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Properties
            Property(p => p.UserName).HasMaxLength(50);
            // Each of these text columns is capped at 50 characters, and Entity Framework
            // validation rejects longer values when saving.
            Property(p => p.FirstName).HasMaxLength(50);
            Property(p => p.MiddleName).HasMaxLength(50);
            Property(p => p.LastName).HasMaxLength(50);
            Property(p => p.Initials).HasMaxLength(50);
            Property(p => p.Telephone).HasMaxLength(50);
            Property(p => p.TelephoneExtension).HasMaxLength(50);
            Property(p => p.Fax).HasMaxLength(50);
            Property(p => p.Email).HasMaxLength(50);

            // Relationships
            HasOptional(t => t.Company)
                .WithMany()
                .HasForeignKey(d => d.CompanyID);

            // Table & Column Mappings
            this.ToTable("Person");
        }
    }
}
