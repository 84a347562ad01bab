/*
 * Maps Project to the Projects table for Entity Framework, with a database-generated ProjectID
 * key, length limits on the text columns and optional links to a customer, a contact and an agent.
 */
using System.Data.Entity.ModelConfiguration;

namespace QuaraRen.Data.Domain.Mapping
{
    public class ProjectMapping : EntityTypeConfiguration<Project>
    {
        /// <summary>
        /// These limits are public constants, so other code can check input against the same sizes
        /// the schema sets.
        /// </summary>
        public const int NameMaxLength = 128;
        public const int QuoteReferenceMaxLength = 32;
        public const int PIDNumberMaxLength = 32;
        public const int NotesMaxLength = 4000;
        public const int CreatedByMaxLength = 128;
        public const int ModifiedByMaxLength = 128;

        /// <summary>
        /// Because ProjectID is marked Identity, Entity Framework leaves it out of inserts and
        /// reads the database-assigned value back after saving.
        /// </summary>
        public ProjectMapping()
        {
            // Set the primary key
            this.HasKey(t => t.ProjectID);

            // Genrated via an SP
            this.Property(t => t.ProjectID).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);


            // Set the property info
            this.Property(t => t.Name).IsRequired().HasMaxLength(NameMaxLength);
            // Name and QuoteReference are the only required text columns here; the other four may
            // be left empty.
            this.Property(t => t.QuoteReference).IsRequired().HasMaxLength(QuoteReferenceMaxLength);
            this.Property(t => t.PIDNumber).HasMaxLength(PIDNumberMaxLength);
            this.Property(t => t.Notes).HasMaxLength(NotesMaxLength);
            this.Property(t => t.CreatedBy).HasMaxLength(CreatedByMaxLength);
            this.Property(t => t.ModifiedBy).HasMaxLength(ModifiedByMaxLength);

            // Relfections
            this.HasOptional(t => t.Customer).WithMany().HasForeignKey(p => p.CustomerID);
            // WithMany() takes no argument, so the related types need no collection property
            // pointing back to their projects.
            this.HasOptional(t => t.Contact).WithMany().HasForeignKey(p => p.ContactID);
            this.HasOptional(t => t.Agent).WithMany().HasForeignKey(p => p.AgentID);

            // Tables
            this.ToTable("Projects");

        }
    }
}
