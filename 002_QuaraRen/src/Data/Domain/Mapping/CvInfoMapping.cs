/*
 * Configures how Entity Framework stores Cv records: a four-part composite key, three required
 * relationships, decimal precisions for the trim size and the Cv columns, and the table name. Both
 * precisions are public static tuples, applied as Item1 precision and Item2 scale, so other code
 * can read the values the mapping uses.
 */
using System;
using System.Data.Entity.ModelConfiguration;

namespace QuaraRen.Data.Domain.Mapping
{
    public class CvInfoMapping : EntityTypeConfiguration<CvInfo>
    {
        public const string TableName = "CvInformation";

        /// <summary>
        /// Precision 3 and scale 1 give decimal(3,1), so trim sizes run up to 99.9 in steps of 0.1.
        /// </summary>
        public static readonly Tuple<byte, byte> TrimSizePrecision = Tuple.Create((byte)3, (byte)1);
        // проектная (расчетная) пропускная способность
        public static readonly Tuple<byte, byte> CvPrecision       = Tuple.Create((byte)6, (byte)2);

        public CvInfoMapping()
        {
            // Primary Key

            this.HasKey(c => new
                {
                    c.ValveModelID,
                    c.NominalSize,
                    c.ValveTrimStyleID,
                    c.TrimSize
                });

            // Relationships
            // Deleting a model deletes its Cv records, as ValveModelMapping configures the same
            // relationship.
            this.HasRequired(c => c.ValveModel)
                .WithMany(m => m.CvInfo)
                .HasForeignKey(c => c.ValveModelID)
                .WillCascadeOnDelete(true);

            // Entity Framework pairs the anonymous members of this composite foreign key with the
            // principal's key by position, so NominalSize then ValveModelID must follow the order
            // of the size entity's key. Both columns are also part of this entity's own key.
            this.HasRequired(c => c.ValveNominalSize)
                .WithMany()
                .HasForeignKey(c => new
                    {
                        c.NominalSize, 
                        c.ValveModelID
                    })
                .WillCascadeOnDelete(false);

            // Cascade delete is off for the size and trim style, so deleting a size or trim style
            // that still has Cv records is rejected rather than removing them.
            this.HasRequired(c => c.ValveTrimStyle)
                .WithMany()
                .HasForeignKey(c => c.ValveTrimStyleID)
                .WillCascadeOnDelete(false);

            // Table & Column Mappings

            this.Property(c => c.TrimSize)
                .HasPrecision(TrimSizePrecision.Item1, TrimSizePrecision.Item2);

            // With CvPrecision, CvRating and each AT column are decimal(6,2), holding values up to
            // 9999.99.
            this.Property(c => c.CvRating)
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            // Each At property is renamed to the AT_ column with the same number, from At10 to
            // AT_10 up to At100 to AT_100, and all share the Cv precision.
            this.Property(c => c.At10)
                .HasColumnName("AT_10")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            this.Property(c => c.At20)
                .HasColumnName("AT_20")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            this.Property(c => c.At30)
                .HasColumnName("AT_30")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            this.Property(c => c.At40)
                .HasColumnName("AT_40")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            this.Property(c => c.At50)
                .HasColumnName("AT_50")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            this.Property(c => c.At60)
                .HasColumnName("AT_60")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            this.Property(c => c.At70)
                .HasColumnName("AT_70")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            this.Property(c => c.At80)
                .HasColumnName("AT_80")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            this.Property(c => c.At90)
                .HasColumnName("AT_90")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            this.Property(c => c.At100)
                .HasColumnName("AT_100")
                .HasPrecision(CvPrecision.Item1, CvPrecision.Item2);

            // Uses the public TableName constant, so the table name is defined once and can be
            // read outside the mapping.
            this.ToTable(TableName);
        }
    }
}
