/*
 * Configures Entity Framework to store PipeSchedule in the PipeSchedules table, keyed by Name,
 * which the application must set itself because the database generates no value for it.
 */
using System.Data.Entity.ModelConfiguration;

namespace QuaraRen.Data.Domain.Mapping
{
    public class PipeScheduleMapping : EntityTypeConfiguration<PipeSchedule>
    {
        /// <summary>
        /// The maximum length of Name comes from the PipeSchedule.sqlName constant.
        /// </summary>
        public PipeScheduleMapping()
        {
            // Set the primary key
            this.HasKey(t => t.Name);

            // Set the property info
            this.Property(t => t.Name).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasMaxLength(PipeSchedule.sqlName);

            // Tables
            this.ToTable("PipeSchedules");
        }
    }
}
